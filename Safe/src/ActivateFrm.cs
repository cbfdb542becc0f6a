/*
 * Shows a full-screen keypad where the user builds an activation code made of the "SAFE-" prefix
 * and eight digits, over an orientation-specific background that also shows the trial days left.
 * Digits come from the on-screen buttons or the keyboard and are appended to a read-only text box
 * capped at 13 characters. Backspace, Delete and the delete button trim the text but never past
 * the five-character prefix. When the text reaches 13 characters it goes to Safe.Activate for
 * validation; a valid code is applied, Settings.bIsActivated is set and the form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace Safe
{
	/// <summary>
	/// Summary description for ActivateFrm.
	/// </summary>
	public class ActivateFrm : System.Windows.Forms.Form
	{
		#region data
		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu1;
		private Safe.ImageButton imgBtn1;
		private Safe.ImageButton imgBtnCancel;
		private Safe.ImageButton imgBtn7;
		private Safe.ImageButton imgBtn6;
		private Safe.ImageButton imgBtn5;
		private Safe.ImageButton imgBtn4;
		private Safe.ImageButton imgBtn3;
		private Safe.ImageButton imgBtn2;
		private Safe.ImageButton imgBtn8;
		private Safe.ImageButton imgBtn9;
		private Safe.ImageButton imgBtn0;
		private Safe.ImageButton imgBtnDelete;
		private TextBox tbNumber;
		#endregion

		#region data members
		/// <summary>
		/// Chosen in the constructor, painted stretched over the whole client area, and disposed in
		/// Dispose.
		/// </summary>
		private Bitmap bmpBackground;
		#endregion

		#region fullscreen
		protected const uint SHFS_HIDETASKBAR = 0x0002;
		protected const uint SHFS_HIDESTARTICON = 0x0020;
		[System.Runtime.InteropServices.DllImport("aygshell.dll")]
		protected static extern bool SHFullScreen(IntPtr hwndRequester, uint dwState);
		#endregion

		#region constructor/destructor
		public ActivateFrm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Images are read as embedded resources from the assembly named in Configuration,
			// under the Configuration.AssemblyImages prefix.
			Assembly thisExe = Assembly.Load(Configuration.AssemblyName);

			// Any orientation value other than the two enum cases falls back to the square image.
			if(Settings.iScreenOrientation == Convert.ToInt16(ScreenOrientationEnum.LANDSCAPE))
			{
				this.bmpBackground = new Bitmap(thisExe.GetManifestResourceStream(Configuration.AssemblyImages + "240px_320px_psw_screen.jpg"));
			}
			else if(Settings.iScreenOrientation == Convert.ToInt16(ScreenOrientationEnum.PORTRAIT))
			{
				this.bmpBackground = new Bitmap(thisExe.GetManifestResourceStream(Configuration.AssemblyImages + "320px_240px_psw_screen.jpg"));
			}
			else
			{
				this.bmpBackground = new Bitmap(thisExe.GetManifestResourceStream(Configuration.AssemblyImages + "240px_240px_psw_screen.jpg"));
			}

			#region initialize
			// Seeds the five-character prefix that the delete handler protects; with a
			// 13-character cap this leaves room for eight digits.
			this.tbNumber.Text="SAFE-";
			this.imgBtnDelete.Image = new Bitmap(thisExe.GetManifestResourceStream(Configuration.AssemblyImages + "delete_40px_40px.jpg"));
			this.imgBtnCancel.Image=new Bitmap(thisExe.GetManifestResourceStream(Configuration.AssemblyImages + "cancel.jpg"));
			
			Safe.ImageButton button;
			foreach (Control control in this.Controls)
			{
				if (control is Safe.ImageButton)
				{
					button=control as Safe.ImageButton;
					button.UseTransparency=false;
					button.ForeColor=Color.White;
					button.Font=new Font("Arial", 14, FontStyle.Bold);
					// Only the digit keys have a one-character Text; the delete and cancel buttons
					// have none, so they keep their own handlers and images.
					if(button.Text.Length==1)
					{
						button.Click += new EventHandler(cbNumber_Click);
						button.Image=new Bitmap(thisExe.GetManifestResourceStream(Configuration.AssemblyImages + "activate_rounded_icon.jpg"));

					}
				}
			}
			#endregion
		}
		#endregion

		#region destructor
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
				bmpBackground.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.tbNumber = new System.Windows.Forms.TextBox();
			this.imgBtnDelete = new ImageButton();
            this.imgBtn0 = new Safe.ImageButton();
            this.imgBtn9 = new Safe.ImageButton();
            this.imgBtn8 = new Safe.ImageButton();
            this.imgBtn2 = new Safe.ImageButton();
            this.imgBtn3 = new Safe.ImageButton();
            this.imgBtn4 = new Safe.ImageButton();
            this.imgBtn5 = new Safe.ImageButton();
            this.imgBtn6 = new Safe.ImageButton();
            this.imgBtn7 = new Safe.ImageButton();
            this.imgBtnCancel = new Safe.ImageButton();
            this.imgBtn1 = new Safe.ImageButton();
            this.SuspendLayout();
            // 
            // tbNumber
            // 
            this.tbNumber.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold);
            this.tbNumber.Location = new System.Drawing.Point(40, 16);
            this.tbNumber.MaxLength = 13;
            this.tbNumber.Name = "tbNumber";
            this.tbNumber.ReadOnly = true;
            this.tbNumber.Size = new System.Drawing.Size(184, 29);
            this.tbNumber.TabIndex = 12;
            this.tbNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbNumber_KeyPress);
            this.tbNumber.TextChanged += new System.EventHandler(this.tbNumber_TextChanged);
            this.tbNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbNumber_KeyDown);
            // 
            // imgBtnDelete
            // 
            this.imgBtnDelete.Location = new Point(136, 160);
            this.imgBtnDelete.Name = "imgBtnDelete";
            this.imgBtnDelete.Size = new System.Drawing.Size(40, 40);
            this.imgBtnDelete.TabIndex = 11;
            this.imgBtnDelete.Click +=new EventHandler(imgBtnDelete_Click);
            // 
            // imgBtn0
            // 
            this.imgBtn0.Location = new System.Drawing.Point(88, 160);
            this.imgBtn0.Name = "imgBtn0";
            this.imgBtn0.Size = new System.Drawing.Size(40, 40);
            this.imgBtn0.TabIndex = 10;
            this.imgBtn0.Text = "0";
            // 
            // imgBtn9
            // 
            this.imgBtn9.Location = new System.Drawing.Point(40, 160);
            this.imgBtn9.Name = "imgBtn9";
            this.imgBtn9.Size = new System.Drawing.Size(40, 40);
            this.imgBtn9.TabIndex = 9;
            this.imgBtn9.Text = "9";
            // 
            // imgBtn8
            // 
            this.imgBtn8.Location = new System.Drawing.Point(184, 112);
            this.imgBtn8.Name = "imgBtn8";
            this.imgBtn8.Size = new System.Drawing.Size(40, 40);
            this.imgBtn8.TabIndex = 8;
            this.imgBtn8.Text = "8";
            // 
            // imgBtn2
            // 
            this.imgBtn2.Location = new System.Drawing.Point(88, 64);
            this.imgBtn2.Name = "imgBtn2";
            this.imgBtn2.Size = new System.Drawing.Size(40, 40);
            this.imgBtn2.TabIndex = 7;
            this.imgBtn2.Text = "2";
            this.imgBtn2.TransparencyKey = System.Drawing.Color.White;
            this.imgBtn2.UseTransparency = true;
            // 
            // imgBtn3
            // 
            this.imgBtn3.Location = new System.Drawing.Point(136, 64);
            this.imgBtn3.Name = "imgBtn3";
            this.imgBtn3.Size = new System.Drawing.Size(40, 40);
            this.imgBtn3.TabIndex = 6;
            this.imgBtn3.Text = "3";
            // 
            // imgBtn4
            // 
            this.imgBtn4.Location = new System.Drawing.Point(184, 64);
            this.imgBtn4.Name = "imgBtn4";
            this.imgBtn4.Size = new System.Drawing.Size(40, 40);
            this.imgBtn4.TabIndex = 5;
            this.imgBtn4.Text = "4";
            // 
            // imgBtn5
            // 
            this.imgBtn5.Location = new System.Drawing.Point(40, 112);
            this.imgBtn5.Name = "imgBtn5";
            this.imgBtn5.Size = new System.Drawing.Size(40, 40);
            this.imgBtn5.TabIndex = 4;
            this.imgBtn5.Text = "5";
            // 
            // imgBtn6
            // 
            this.imgBtn6.Location = new System.Drawing.Point(88, 112);
            this.imgBtn6.Name = "imgBtn6";
            this.imgBtn6.Size = new System.Drawing.Size(40, 40);
            this.imgBtn6.TabIndex = 3;
            this.imgBtn6.Text = "6";
            // 
            // imgBtn7
            // 
            this.imgBtn7.Location = new System.Drawing.Point(136, 112);
            this.imgBtn7.Name = "imgBtn7";
            this.imgBtn7.Size = new System.Drawing.Size(40, 40);
            this.imgBtn7.TabIndex = 2;
            this.imgBtn7.Text = "7";
            // 
            // imgBtnCancel
            // 
            this.imgBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.imgBtnCancel.Location = new System.Drawing.Point(184, 160);
            this.imgBtnCancel.Name = "imgBtnCancel";
            this.imgBtnCancel.Size = new System.Drawing.Size(40, 40);
            this.imgBtnCancel.TabIndex = 1;
            this.imgBtnCancel.Click += new System.EventHandler(this.imgBtnCancel_Click);
            // 
            // imgBtn1
            // 
            this.imgBtn1.Location = new System.Drawing.Point(40, 64);
            this.imgBtn1.Name = "imgBtn1";
            this.imgBtn1.Size = new System.Drawing.Size(40, 40);
            this.imgBtn1.TabIndex = 0;
            this.imgBtn1.Text = "1";
            this.imgBtn1.TransparencyKey = System.Drawing.Color.Black;
            this.imgBtn1.UseBackgroundColorAsTransparency = true;
            this.imgBtn1.UseTransparency = true;
            // 
            // ActivateFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.tbNumber);
            this.Controls.Add(this.imgBtnDelete);
            this.Controls.Add(this.imgBtn0);
            this.Controls.Add(this.imgBtn9);
            this.Controls.Add(this.imgBtn8);
            this.Controls.Add(this.imgBtn2);
            this.Controls.Add(this.imgBtn3);
            this.Controls.Add(this.imgBtn4);
            this.Controls.Add(this.imgBtn5);
            this.Controls.Add(this.imgBtn6);
            this.Controls.Add(this.imgBtn7);
            this.Controls.Add(this.imgBtnCancel);
            this.Controls.Add(this.imgBtn1);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "ActivateFrm";
            this.Text = "ActivateFrm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbNumber_KeyPress);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbNumber_KeyDown);
            this.ResumeLayout(false);

		}
		#endregion


		#region cbNumber_Click
		private void cbNumber_Click(object sender, System.EventArgs e)
		{
			if (sender is ImageButton)
			{
				ImageButton button=sender as ImageButton;
				// Input past the 13th character is dropped here, because MaxLength does not limit
				// text assigned from code.
				if (tbNumber.TextLength<13) 
					tbNumber.Text+=button.Text;
			}				
		}
		#endregion

		#region mètode <<OnPaintBackground>>
		/*
		 * Sovreescribim el mètode <<OnPaintBackground>> que se
		 * ocupa del dibuixat per defecte del formulari.
		 */
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			/* 
			 * No fa res amb el formulari (deixa d'estar basat en la finestra de win32).
			 * Només pintarà nosaltres.
			 */
		}
		#endregion

		#region mètode <<OnPaint>>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint (e);

			/* Pintem la imatge. */
			e.Graphics.DrawImage
				(
					this.bmpBackground,
					this.ClientRectangle,
					new Rectangle(0, 0, this.bmpBackground.Width, this.bmpBackground.Height),
					GraphicsUnit.Pixel
				);

			// Draw trial version text
			Font fTrial = new Font("Arial", 10, FontStyle.Bold);
			SolidBrush bTrialBrush = new SolidBrush(Color.Black);
			e.Graphics.DrawString(Language.TrialVersion, fTrial, bTrialBrush, 40, 205);

			// Calculates days left and prints
			int iDaysLeft = Settings.DaysLeftOfTrialPeriod();
			// An expired trial may return zero or a negative count; both are shown as 0.
			if (iDaysLeft > 0)
				e.Graphics.DrawString(Language.DaysLeft + " "+iDaysLeft, fTrial, bTrialBrush, 40, 217);
			else
				e.Graphics.DrawString(Language.DaysLeft + " 0", fTrial, bTrialBrush, 40, 217);
		}
		#endregion



		#region imgBtnDelete_Click
		private void imgBtnDelete_Click(object sender, EventArgs e)
		{
			// A length above 5 means at least one digit follows "SAFE-", so only digits are ever
			// removed; for example "SAFE-12" becomes "SAFE-1".
			if (tbNumber.TextLength>5)
				tbNumber.Text=tbNumber.Text.Remove(tbNumber.TextLength-1, 1);
		}
		#endregion

		#region imgBtnCancel_Click
		private void imgBtnCancel_Click(object sender, EventArgs e)
		{
            this.Close();
		}
		#endregion

		#region activate
		private void tbNumber_TextChanged(object sender, EventArgs e)
		{
			// Validation runs only on a full 13-character code; an invalid one stays in the box
			// and the user must delete digits to try again.
			if (tbNumber.TextLength==13)
			{
				if (Safe.Activate.ValidateActivationCode(tbNumber.Text))
				{
					Safe.Activate.ActivateEasySafe(tbNumber.Text);
					Settings.bIsActivated=true;
					Close();
				}
			}
			
		}
		#endregion

		#region KeyPress
		private void tbNumber_KeyPress(object sender, KeyPressEventArgs e)
		{
			// This handler is wired to both the text box and the form; non-digit characters are
			// ignored.
			if (Char.IsDigit(e.KeyChar) && tbNumber.TextLength<13)
				tbNumber.Text+=e.KeyChar;
		}
		#endregion

		#region keydown
		private void tbNumber_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				// Backspace and Delete both remove the last digit; the delete handler ignores its
				// EventArgs, so null is passed.
				case Keys.Back:
					imgBtnDelete_Click(sender, null); break;
				case Keys.Delete:
					imgBtnDelete_Click(sender, null); break;		
			}

		}
		#endregion
	}
}
