/*
 * Full-screen dialog that asks for the master password; Settings.Initialize shows it until Open
 * accepts the password or the user cancels. The constructor picks the background that matches
 * Settings.iScreenOrientation and shows the repeat field only for a new file. For a new file OK
 * compares both entries; otherwise it just closes with DialogResult.OK, and the caller then reads
 * MasterPwd. Return and Escape released in either text box or on the form act as OK and Cancel.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Safe
{
    /// <summary>
    /// Asks the master password of the password file; a new file asks it twice.
    /// </summary>
    public class MasterPwdFrm : System.Windows.Forms.Form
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
        private System.Windows.Forms.Label lblMasterPwd;
        private System.Windows.Forms.TextBox tbMasterPwd;
        private System.Windows.Forms.Label lblRepeatMasterPwd;
        private System.Windows.Forms.TextBox tbRepeatMasterPwd;
        private ImageButton imgBtnOk;
        private ImageButton imgBtnCancel;
        private Bitmap bmpBackground;
        /// <summary>
        /// Set from the constructor argument before the controls are built; it decides both whether
        /// the repeat field is visible and whether OK compares the two entries.
        /// </summary>
        private bool bNewFile;
        # endregion

        /// <summary>
        /// Read after ShowDialog returns; after a mismatch it is empty, because both boxes were
        /// cleared.
        /// </summary>
        public string MasterPwd
        {
            get { return tbMasterPwd.Text; }
        }

        # region Methods
        private void InitializeComponent()
        {
            this.lblMasterPwd = new System.Windows.Forms.Label();
            this.tbMasterPwd = new System.Windows.Forms.TextBox();
            this.lblRepeatMasterPwd = new System.Windows.Forms.Label();
            this.tbRepeatMasterPwd = new System.Windows.Forms.TextBox();
            this.imgBtnOk = new Safe.ImageButton();
            this.imgBtnCancel = new Safe.ImageButton();
            this.SuspendLayout();
            // 
            // lblMasterPwd
            // 
            this.lblMasterPwd.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblMasterPwd.Location = new System.Drawing.Point(11, 5);
            this.lblMasterPwd.Name = "lblMasterPwd";
            this.lblMasterPwd.Size = new System.Drawing.Size(196, 15);
            // 
            // tbMasterPwd
            // 
            this.tbMasterPwd.Location = new System.Drawing.Point(3, 19);
            this.tbMasterPwd.MaxLength = 30;
            this.tbMasterPwd.Name = "tbMasterPwd";
            this.tbMasterPwd.PasswordChar = '*';
            this.tbMasterPwd.Size = new System.Drawing.Size(230, 21);
            this.tbMasterPwd.TabIndex = 1;
            this.tbMasterPwd.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MasterPwdFrm_KeyUp);
            // 
            // lblRepeatMasterPwd
            // 
            this.lblRepeatMasterPwd.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblRepeatMasterPwd.Location = new System.Drawing.Point(11, 43);
            this.lblRepeatMasterPwd.Name = "lblRepeatMasterPwd";
            this.lblRepeatMasterPwd.Size = new System.Drawing.Size(196, 15);
            // 
            // tbRepeatMasterPwd
            // 
            this.tbRepeatMasterPwd.Location = new System.Drawing.Point(3, 57);
            this.tbRepeatMasterPwd.MaxLength = 30;
            this.tbRepeatMasterPwd.Name = "tbRepeatMasterPwd";
            this.tbRepeatMasterPwd.PasswordChar = '*';
            this.tbRepeatMasterPwd.Size = new System.Drawing.Size(230, 21);
            this.tbRepeatMasterPwd.TabIndex = 2;
            this.tbRepeatMasterPwd.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MasterPwdFrm_KeyUp);
            // 
            // imgBtnOk
            // 
            this.imgBtnOk.Location = new System.Drawing.Point(62, 96);
            this.imgBtnOk.Name = "imgBtnOk";
            this.imgBtnOk.Size = new System.Drawing.Size(45, 45);
            this.imgBtnOk.TabIndex = 3;
            this.imgBtnOk.Click += new System.EventHandler(this.imgBtnOk_Click);
            // 
            // imgBtnCancel
            // 
            this.imgBtnCancel.Location = new System.Drawing.Point(126, 96);
            this.imgBtnCancel.Name = "imgBtnCancel";
            this.imgBtnCancel.Size = new System.Drawing.Size(45, 45);
            this.imgBtnCancel.TabIndex = 4;
            this.imgBtnCancel.Click += new System.EventHandler(this.imgBtnCancel_Click);
            // 
            // MasterPwdFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.imgBtnCancel);
            this.Controls.Add(this.imgBtnOk);
            this.Controls.Add(this.tbRepeatMasterPwd);
            this.Controls.Add(this.lblRepeatMasterPwd);
            this.Controls.Add(this.tbMasterPwd);
            this.Controls.Add(this.lblMasterPwd);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "MasterPwdFrm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MasterPwdFrm_KeyUp);
            this.ResumeLayout(false);
        }

        public MasterPwdFrm(bool bNewPwdFile)
        {
            bNewFile = bNewPwdFile;
            this.InitializeComponent();
            // Hides the taskbar and the Start icon of the device shell; reading Handle creates the
            // window handle if it doesn't exist yet.
            SHFullScreen(Handle, SHFS_HIDETASKBAR | SHFS_HIDESTARTICON);

            Assembly resourceAssembly = Assembly.Load(Configuration.AssemblyName);
            string[] astrBackground = { "240_240px_full.jpg", "240_320px_full.jpg", "320_240px_full.jpg" };
            // Settings.iScreenOrientation indexes the array in ScreenOrientationEnum order, so it
            // must be set before this form is built. A 240×320 screen gives PORTRAIT (1), which
            // selects 240_320px_full.jpg.
            this.bmpBackground = new Bitmap(resourceAssembly.GetManifestResourceStream(Configuration.AssemblyImages + astrBackground[Settings.iScreenOrientation]));
            this.imgBtnOk.Image = new Bitmap(resourceAssembly.GetManifestResourceStream(Configuration.AssemblyImages + "accept.jpg"));
            this.imgBtnCancel.Image = new Bitmap(resourceAssembly.GetManifestResourceStream(Configuration.AssemblyImages + "cancel.jpg"));
            this.imgBtnOk.UseTransparency = this.imgBtnCancel.UseTransparency = false;

            this.lblMasterPwd.Text = Language.MasterPwd;
            this.lblRepeatMasterPwd.Text = Language.RepeatMasterPwd;
            // For an existing file only one box is shown, and imgBtnOk_Click skips the comparison.
            this.lblRepeatMasterPwd.Visible = this.tbRepeatMasterPwd.Visible = bNewFile;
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

        private void imgBtnOk_Click(object sender, System.EventArgs e)
        {
            // Example: for a new file, entries "abc" and "abd" show the mismatch message, empty
            // both boxes and put focus back on the first. The dialog stays open because
            // DialogResult is not set.
            if (bNewFile && tbMasterPwd.Text != tbRepeatMasterPwd.Text)
            {
                MessageBox.Show(Language.PasswordMismatch, Configuration.AssemblyName);
                tbMasterPwd.Text = tbRepeatMasterPwd.Text = "";
                tbMasterPwd.Focus();
                return;
            }
            this.DialogResult = DialogResult.OK;
        }

        private void imgBtnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// KeyUp is hooked to both text boxes and to the form, so the keys work whichever of them
        /// has focus.
        /// </summary>
        private void MasterPwdFrm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Return:
                    imgBtnOk_Click(this, e);
                    break;
                case System.Windows.Forms.Keys.Escape:
                    imgBtnCancel_Click(this, e);
                    break;
            }
        }
    }
}
