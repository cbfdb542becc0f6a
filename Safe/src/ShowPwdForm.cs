/*
 * Full-screen view of one record: its name, login, password and, when the record has reminder
 * days, the next reminder date. The constructor loads the background for the current orientation
 * and the button images, then fills the labels through UpdateControls. The edit button opens
 * frmNewPwd on the same Record object, and UpdateControls runs again afterwards so that changes
 * made there show up.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Safe
{
    /// <summary>
    /// Shows a record with its decrypted password; its edit button opens frmNewPwd in edit mode.
    /// </summary>
    public class ShowPwdForm : System.Windows.Forms.Form
    {
        # region Consts
        protected const uint SHFS_HIDETASKBAR = 0x0002;
        protected const uint SHFS_HIDESTARTICON = 0x0020;
        # endregion
        # region Imports
        [DllImport("aygshell.dll", EntryPoint = "SHFullScreen")]
        protected static extern bool SHFullScreen(IntPtr hwndRequester, uint dwState);
        # endregion

        # region variables
        private System.Windows.Forms.Label lblRecordName;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Label lblLogin;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblPwd;
        private System.Windows.Forms.Label lblReminderDate;
        private System.Windows.Forms.Label lblNextRemind;
        private ImageButton imgBtnEdit;
        private ImageButton imgBtnClose;
        private Bitmap bmpBackground;
        /// <summary>
        /// The record shown here and handed to frmNewPwd for editing; the labels are refilled from
        /// it after each edit.
        /// </summary>
        private Record record;
        # endregion

        # region Methods
        /// <summary>
        /// UseMnemonic is off on the three value labels, so an ampersand in a name, login or
        /// password is shown as typed rather than taken as an accelerator.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblRecordName = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblUsername = new System.Windows.Forms.Label();
            this.lblLogin = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblPwd = new System.Windows.Forms.Label();
            this.lblReminderDate = new System.Windows.Forms.Label();
            this.lblNextRemind = new System.Windows.Forms.Label();
            this.imgBtnEdit = new Safe.ImageButton();
            this.imgBtnClose = new Safe.ImageButton();
            this.SuspendLayout();
            // 
            // lblRecordName
            // 
            this.lblRecordName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblRecordName.Location = new System.Drawing.Point(11, 5);
            this.lblRecordName.Name = "lblRecordName";
            this.lblRecordName.Size = new System.Drawing.Size(196, 15);
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(11, 21);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(222, 18);
            this.lblName.UseMnemonic = false;
            // 
            // lblUsername
            // 
            this.lblUsername.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblUsername.Location = new System.Drawing.Point(11, 43);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(196, 15);
            // 
            // lblLogin
            // 
            this.lblLogin.Location = new System.Drawing.Point(11, 59);
            this.lblLogin.Name = "lblLogin";
            this.lblLogin.Size = new System.Drawing.Size(222, 18);
            this.lblLogin.UseMnemonic = false;
            // 
            // lblPassword
            // 
            this.lblPassword.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblPassword.Location = new System.Drawing.Point(11, 82);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(196, 15);
            // 
            // lblPwd
            // 
            this.lblPwd.Location = new System.Drawing.Point(11, 98);
            this.lblPwd.Name = "lblPwd";
            this.lblPwd.Size = new System.Drawing.Size(222, 18);
            this.lblPwd.UseMnemonic = false;
            // 
            // lblReminderDate
            // 
            this.lblReminderDate.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblReminderDate.Location = new System.Drawing.Point(11, 122);
            this.lblReminderDate.Name = "lblReminderDate";
            this.lblReminderDate.Size = new System.Drawing.Size(196, 15);
            // 
            // lblNextRemind
            // 
            this.lblNextRemind.Location = new System.Drawing.Point(11, 138);
            this.lblNextRemind.Name = "lblNextRemind";
            this.lblNextRemind.Size = new System.Drawing.Size(222, 18);
            // 
            // imgBtnEdit
            // 
            this.imgBtnEdit.Location = new System.Drawing.Point(62, 163);
            this.imgBtnEdit.Name = "imgBtnEdit";
            this.imgBtnEdit.Size = new System.Drawing.Size(45, 45);
            this.imgBtnEdit.TabIndex = 1;
            this.imgBtnEdit.Click += new System.EventHandler(this.imgBtnEdit_Click);
            // 
            // imgBtnClose
            // 
            this.imgBtnClose.Location = new System.Drawing.Point(126, 163);
            this.imgBtnClose.Name = "imgBtnClose";
            this.imgBtnClose.Size = new System.Drawing.Size(45, 45);
            this.imgBtnClose.TabIndex = 2;
            this.imgBtnClose.Click += new System.EventHandler(this.imgBtnClose_Click);
            // 
            // ShowPwdForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.imgBtnClose);
            this.Controls.Add(this.imgBtnEdit);
            this.Controls.Add(this.lblNextRemind);
            this.Controls.Add(this.lblReminderDate);
            this.Controls.Add(this.lblPwd);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblLogin);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblRecordName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "ShowPwdForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        public ShowPwdForm(Record rec)
        {
            this.record = rec;
            this.InitializeComponent();
            SHFullScreen(Handle, SHFS_HIDETASKBAR | SHFS_HIDESTARTICON);

            Assembly resourceAssembly = Assembly.Load(Configuration.AssemblyName);
            string[] astrBackground = { "240_240px_full.jpg", "240_320px_full.jpg", "320_240px_full.jpg" };
            // Indexed by Settings.iScreenOrientation in ScreenOrientationEnum order, the same way
            // as in MasterPwdFrm.
            this.bmpBackground = new Bitmap(resourceAssembly.GetManifestResourceStream(Configuration.AssemblyImages + astrBackground[Settings.iScreenOrientation]));
            this.imgBtnEdit.Image = new Bitmap(resourceAssembly.GetManifestResourceStream(Configuration.AssemblyImages + "generate.jpg"));
            this.imgBtnClose.Image = new Bitmap(resourceAssembly.GetManifestResourceStream(Configuration.AssemblyImages + "cancel.jpg"));
            this.imgBtnEdit.UseTransparency = this.imgBtnClose.UseTransparency = false;

            this.lblRecordName.Text = Language.RecordName;
            this.lblUsername.Text = Language.Username;
            this.lblPassword.Text = Language.Password;
            this.lblReminderDate.Text = Language.ReminderDate;
            UpdateControls();
        }

        private void UpdateControls()
        {
            this.lblName.Text = this.record.Name;
            this.lblLogin.Text = this.record.Login;
            // Password is read again from the record on each refresh, so an edited password
            // appears after returning from frmNewPwd.
            this.lblPwd.Text = this.record.Password;
            this.lblNextRemind.Text = this.record.NextRemind.ToShortDateString();
            // ReminderDays of 0 hides the reminder caption and date, although the date text is
            // still set.
            this.lblReminderDate.Visible = this.lblNextRemind.Visible = (this.record.ReminderDays != 0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bmpBackground.Dispose();
            }
            base.Dispose(disposing);
        }

        # endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImage(bmpBackground, this.ClientRectangle, new Rectangle(0, 0, bmpBackground.Width, bmpBackground.Height), GraphicsUnit.Pixel);
            base.OnPaint(e);
        }

        private void imgBtnEdit_Click(object sender, System.EventArgs e)
        {
            frmNewPwd f = new frmNewPwd(this.record, true);
            // ShowDialog blocks until frmNewPwd closes. Its result is not checked, so the labels
            // are refilled whether or not the edit was kept.
            f.ShowDialog();
            f.Dispose();
            UpdateControls();
        }

        private void imgBtnClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
    }
}
