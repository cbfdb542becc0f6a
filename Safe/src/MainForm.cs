/*
 * Main full-screen window that lists password records in a passListControl and works on them
 * through a row of five ImageButtons and the keyboard. The constructor hides the shell chrome,
 * builds the controls, loads embedded images, rearranges the layout on non-portrait screens and
 * fills the list from Settings. Adding goes through the trial or activation check and a modal
 * entry dialog. Deleting removes the record from both the list control and RecordList. Closing
 * saves settings and marks the password file read-only. Every repaint draws the background for the
 * current orientation and resets the Settings timer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Safe
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Flags passed to SHFullScreen in aygshell.dll to hide the taskbar and the Start icon.
        /// </summary>
        protected const uint SHFS_HIDETASKBAR = 0x0002;
        protected const uint SHFS_HIDESTARTICON = 0x0020;
        private System.ComponentModel.IContainer components;
        private ImageButton imgBtnNew;
        private ImageButton imgBtnDelete;
        private ImageButton imgBtnUp;
        private ImageButton imgBtnDown;
        private ImageButton imgBtnClose;
        public passListControl plcPass;
        private Bitmap bmpBackground;
        private Settings settings;

        [DllImport("aygshell.dll")]
        protected static extern bool SHFullScreen(System.IntPtr hwndRequester, uint dwState);

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.imgBtnClose = new ImageButton();
            this.imgBtnDown = new ImageButton();
            this.imgBtnUp = new ImageButton();
            this.imgBtnDelete = new ImageButton();
            this.imgBtnNew = new ImageButton();
            this.plcPass = new passListControl();
            this.SuspendLayout();
            // 
            // imgBtnClose
            // 
            this.imgBtnClose.Location = new System.Drawing.Point(193, 256);
            this.imgBtnClose.Name = "imgBtnClose";
            this.imgBtnClose.Size = new System.Drawing.Size(46, 46);
            this.imgBtnClose.TabIndex = 22;
            this.imgBtnClose.UseTransparency = false;
            this.imgBtnClose.Click += new System.EventHandler(this.imgBtnClose_Click);
            // 
            // imgBtnDown
            // 
            this.imgBtnDown.Location = new System.Drawing.Point(145, 256);
            this.imgBtnDown.Name = "imgBtnDown";
            this.imgBtnDown.Size = new System.Drawing.Size(46, 46);
            this.imgBtnDown.TabIndex = 21;
            this.imgBtnDown.Click += new System.EventHandler(this.imgBtnDown_Click);
            // 
            // imgBtnUp
            // 
            this.imgBtnUp.Location = new System.Drawing.Point(97, 256);
            this.imgBtnUp.Name = "imgBtnUp";
            this.imgBtnUp.Size = new System.Drawing.Size(46, 46);
            this.imgBtnUp.TabIndex = 20;
            this.imgBtnUp.Click += new System.EventHandler(this.imgBtnUp_Click);
            // 
            // imgBtnDelete
            // 
            this.imgBtnDelete.Location = new System.Drawing.Point(49, 256);
            this.imgBtnDelete.Name = "imgBtnDelete";
            this.imgBtnDelete.Size = new System.Drawing.Size(46, 46);
            this.imgBtnDelete.TabIndex = 19;
            this.imgBtnDelete.Click += new System.EventHandler(this.imgBtnDelete_Click);
            // 
            // imgBtnNew
            // 
            this.imgBtnNew.Location = new System.Drawing.Point(1, 256);
            this.imgBtnNew.Name = "imgBtnNew";
            this.imgBtnNew.Size = new System.Drawing.Size(46, 46);
            this.imgBtnNew.TabIndex = 18;
            this.imgBtnNew.Click += new System.EventHandler(this.imgBtnNew_Click);
            // 
            // plcPass
            // 
            this.plcPass.BackgroundImage = null;
            this.plcPass.ItemHeight = 59;
            this.plcPass.Location = new System.Drawing.Point( 8, 8 );
            this.plcPass.Name = "plcPass";
            this.plcPass.Size = new System.Drawing.Size( 224, 236 );
            this.plcPass.TabIndex = 17;
            this.plcPass.Text = "passListControl1";
            this.plcPass.Click += new System.EventHandler( this.plcPass_Click );
            this.plcPass.KeyDown += new System.Windows.Forms.KeyEventHandler( this.MainForm_KeyDown );
            // 
            // MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size( 240, 322 );
            this.ControlBox = false;
            this.Controls.Add( this.imgBtnClose );
            this.Controls.Add( this.imgBtnDown );
            this.Controls.Add( this.imgBtnUp );
            this.Controls.Add( this.imgBtnDelete );
            this.Controls.Add( this.imgBtnNew );
            this.Controls.Add( this.plcPass );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.Text = "easySafe";
            this.Closing += new System.ComponentModel.CancelEventHandler( this.MainForm_Closing );
            this.KeyDown += new System.Windows.Forms.KeyEventHandler( this.MainForm_KeyDown );
            this.ResumeLayout( false );
		}
		#endregion
 
        /// <summary>
        /// The shell calls use this.Handle, so the window handle is created before
        /// InitializeComponent runs. The calls are issued again after the form properties change.
        /// </summary>
        private void DisplayFullScreen()
        {
            SHFullScreen( this.Handle, SHFS_HIDETASKBAR );
            SHFullScreen( this.Handle, SHFS_HIDESTARTICON );
            this.Text = string.Empty;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            this.Menu = null;
            SHFullScreen( this.Handle, SHFS_HIDETASKBAR );
            SHFullScreen( this.Handle, SHFS_HIDESTARTICON );
        }
        /// <summary>
        /// Picks one of three embedded backgrounds by Settings.iScreenOrientation. Any value other
        /// than portrait or landscape gets the square image.
        /// </summary>
        private void setBackground()
        {
            Assembly assembly = Assembly.Load(Configuration.AssemblyName);

            if (Settings.iScreenOrientation == (int)ScreenOrientationEnum.PORTRAIT)
            {
                bmpBackground = new Bitmap(assembly.GetManifestResourceStream(Configuration.AssemblyImages + "240_320px_full.jpg"));
            }
            else if (Settings.iScreenOrientation == (int)ScreenOrientationEnum.LANDSCAPE)
            {
                bmpBackground = new Bitmap(assembly.GetManifestResourceStream(Configuration.AssemblyImages + "320_240px_full.jpg"));
            }
            else
            {
                bmpBackground = new Bitmap(assembly.GetManifestResourceStream(Configuration.AssemblyImages + "240_240px_full.jpg"));
            }
        }


        public MainForm( Settings s )
		{
            Cursor.Current = Cursors.WaitCursor;

            this.DisplayFullScreen();
			settings = s;
         
            InitializeComponent();

            setBackground();

            Assembly assembly = Assembly.Load(Configuration.AssemblyName);

            this.imgBtnNew.Image = new Bitmap(assembly.GetManifestResourceStream(Configuration.AssemblyImages + "add.jpg"));
            this.imgBtnDelete.Image = new Bitmap(assembly.GetManifestResourceStream(Configuration.AssemblyImages + "trashcan.jpg"));
            this.imgBtnDown.Image = new Bitmap(assembly.GetManifestResourceStream(Configuration.AssemblyImages + "down.jpg"));
            this.imgBtnUp.Image = new Bitmap(assembly.GetManifestResourceStream(Configuration.AssemblyImages + "up.jpg"));
            this.imgBtnClose.Image = new Bitmap(assembly.GetManifestResourceStream(Configuration.AssemblyImages + "close.jpg"));

            // Non-portrait screens get a shorter list and a button row placed right under it.
            // Example on a 320-pixel-wide screen: the list moves to X = (320 - 224) / 2 = 48 and
            // iY = 8 + 177 + 5 = 190. The buttons then land at X = 41, 89, 137, 185 and 233, each
            // 46 wide with a 2-pixel gap.
            if (Settings.iScreenOrientation != (int)ScreenOrientationEnum.PORTRAIT)
            {
                plcPass.Height = 177;

                int iY = plcPass.Location.Y + plcPass.Height + 5;

                plcPass.Location = new Point((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - plcPass.Size.Width) / 2, plcPass.Location.Y);

                imgBtnNew.Location = new Point(plcPass.Location.X - 7, iY);
                imgBtnDelete.Location = new Point(imgBtnNew.Location.X + imgBtnDelete.Size.Width + 2, iY);
                imgBtnUp.Location = new Point(imgBtnDelete.Location.X + imgBtnUp.Size.Width + 2, iY);
                imgBtnDown.Location = new Point(imgBtnUp.Location.X + imgBtnDown.Size.Width + 2, iY);
                imgBtnClose.Location = new Point(imgBtnDown.Location.X + imgBtnClose.Size.Width + 2, iY);
            }

            // Overrides the designer's per-button values: every ImageButton is drawn without color
            // keying and with white text.
            foreach (Control c in this.Controls)
            {
                if (c is ImageButton)
                {
                    ImageButton imgbtn = c as ImageButton;
                    imgbtn.UseTransparency = false;
                    imgbtn.ForeColor = Color.White;
                }
            }

            // Must follow InitializeComponent, which creates plcPass.
            s.Populate(this.plcPass);
            s.SetTimerSettings();
            this.MinimizeBox = true;

            Settings.showSIPButton(false);
            
            Cursor.Current = Cursors.Default;
        }

		/**************************************************************\ 
		*                   MENU HANDLING
		\**************************************************************/

		/// <summary>
		/// Add new record
		/// </summary>
		private void addNewRecordFrm()
		{
			// The dialog fills in this record. It reaches settings and the list only when the
			// dialog returns OK and AddRecord accepts it; otherwise the RecordExists message is
			// shown.
			Record rec = new Record(this.settings);

			frmNewPwd f = new frmNewPwd(rec, false);

			if (DialogResult.OK == f.ShowDialog())
			{
				if (settings.AddRecord(rec))
				{
					plcPass.Add(rec);
					settings.Save();
				}
				else
				{
					MessageBox.Show(Language.RecordExists, Configuration.AssemblyName);
				}
			}		
			// Reached on every path, so the dialog is released whether it was confirmed or
			// cancelled.
			f.Dispose();
		}

		private void imgBtnNew_Click(object sender, System.EventArgs e)
		{
            // An unactivated copy with no trial days left gets the activation dialog instead of
            // the entry dialog. Activated copies and copies still in trial go on to add a record.
            if (!Safe.Activate.isActivated())
            {
                if (Settings.iDaysLeftOfTrialPeriod <= 0)
                {
                    ActivateFrm f = new ActivateFrm();
                    f.ShowDialog();
                    f.Dispose();

                    this.Focus();
                }
                else
                {
                    addNewRecordFrm();
                }
            }
            else
            {
                addNewRecordFrm();
            }
		}

		/// <summary>
		/// Show password
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void plcPass_Click(object sender, System.EventArgs e)
		{
			// A SelectedIndex of -1 means nothing is selected. The password form is shown
			// modeless.
			if (plcPass.SelectedIndex != -1)
			{
				Record r = plcPass.GetSelectedItem() as Record;

				ShowPwdForm f = new ShowPwdForm(r);
				f.Show();
                
			}
		}

		private void imgBtnDelete_Click(object sender, System.EventArgs e)
		{
			if (plcPass.SelectedIndex != -1)
			{
				// Button2 makes No the default answer. The record is removed from the control by
				// index and from RecordList by name and login.
				if (DialogResult.Yes == MessageBox.Show(Language.DeleteRecord, Configuration.AssemblyName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
				{
					Record r = plcPass.GetSelectedItem() as Record;
					plcPass.RemoveAt(plcPass.SelectedIndex);
					RecordList.Delete(r.Name, r.Login);

					// repaint
					plcPass.Refresh();
				}
			}
		}

        private void imgBtnUp_Click(object sender, EventArgs e)
        {
            plcPass.goUp();
        }

        private void imgBtnDown_Click(object sender, EventArgs e)
        {
            plcPass.goDown();
        }

        private void imgBtnClose_Click( object sender, EventArgs e )
        {
            // Settings are written before Close, so the Closing handler runs after the save.
            settings.Save();
            this.Close();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            if (bmpBackground == null)
            {
                setBackground();
            }

            // Stretches the background bitmap over the whole client rectangle.
            e.Graphics.DrawImage(bmpBackground, this.ClientRectangle, new Rectangle(0, 0, bmpBackground.Width, bmpBackground.Height), GraphicsUnit.Pixel);

            // Each repaint counts as activity for the Settings timer.
            Settings.ResetTimer();

        }


        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, including through the close button: the password file becomes
            // read-only and the input panel button stays hidden.
            this.settings.ChangePwdFileAttributes(System.IO.FileAttributes.ReadOnly);
            Settings.showSIPButton(false); 
        }

        /// <summary>
        /// Shared by the form and the list control. Each key reuses a click handler and passes null
        /// arguments, which those handlers do not read.
        /// </summary>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                plcPass.goUp();
            }

            if (e.KeyCode == Keys.Down)
            {
                plcPass.goDown();
            }

            if (e.KeyCode == Keys.Add)
            {
                imgBtnNew_Click(this, null);
            }

            if (e.KeyCode == Keys.Delete)
            {
                imgBtnDelete_Click(this, null);
            }

            if (e.KeyCode == Keys.Enter)
            {
                plcPass_Click(this, null);
            }
        }
    }
}
