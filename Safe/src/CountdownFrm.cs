/*
 * Shows a full-screen ten-second countdown and exits the whole application when it reaches zero,
 * unless the user presses the button first. A one-second Timer subtracts its interval from the
 * remaining milliseconds and repaints. OnPaint draws the background, a message, the remaining
 * whole seconds in red and a seconds label, each centred horizontally. The button stops the timer
 * and closes only this form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace Safe
{
	/// <summary>
	/// Summary description for CountdownFrm.
	/// </summary>
	public class CountdownFrm : System.Windows.Forms.Form
	{
		#region data
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer timer1;
		#endregion

		#region data members
		/// <summary>
		/// Remaining time in milliseconds; the painted number is this value divided by 1000 with
		/// integer division.
		/// </summary>
		private int iCountDownTime;
		private Font font = new Font("Arial", 16, FontStyle.Bold);
		private Brush brush = new SolidBrush(Color.Black);
		private Brush bNumberBrush = new SolidBrush(Color.Red);
		private Bitmap bmpBackground;
		private Safe.ImageButton imgBtnCancel;
		private Assembly asm;
		#endregion
		#region fullscreen
		protected const uint SHFS_HIDETASKBAR = 0x0002;
		protected const uint SHFS_HIDESTARTICON = 0x0020;
		protected const uint SHFS_HIDESIPBUTTON = 0x0008;
		[System.Runtime.InteropServices.DllImport("aygshell.dll")]
		protected static extern bool SHFullScreen(IntPtr hwndRequester, uint dwState);
		#endregion

		#region constructor/destructor
		public CountdownFrm()
		{
			// SHFullScreen takes the window handle, so reading Handle here creates the window
			// before the call; the same call is repeated at the end of the constructor.
			DisplayFullScreen();
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			timer1.Interval = 1000; //One second
			// With a 1000 ms interval the timer fires ten times: 10000 drops to 9000, then 8000,
			// and so on, until the tenth tick leaves 0 and triggers the exit.
			iCountDownTime = 10000; //Ten seconds

			asm = Assembly.Load(Configuration.AssemblyName);

			this.imgBtnCancel.Image = new Bitmap(asm.GetManifestResourceStream(Configuration.AssemblyImages + "refresh.jpg"));

			if(Settings.iScreenOrientation == Convert.ToInt16(ScreenOrientationEnum.LANDSCAPE))
			{
				this.bmpBackground = new Bitmap(asm.GetManifestResourceStream(Configuration.AssemblyImages + "240px_320px_psw_screen.jpg"));
			}
			else if(Settings.iScreenOrientation == Convert.ToInt16(ScreenOrientationEnum.PORTRAIT))
			{
				this.bmpBackground = new Bitmap(asm.GetManifestResourceStream(Configuration.AssemblyImages + "320px_240px_psw_screen.jpg"));
			}
			else
			{
				this.bmpBackground = new Bitmap(asm.GetManifestResourceStream(Configuration.AssemblyImages + "240px_240px_psw_screen.jpg"));
			}

			//Set the buttons default colors
			Safe.ImageButton button;
			foreach (Control control in this.Controls)
			{
				if (control is Safe.ImageButton)
				{
					button=control as Safe.ImageButton;
					button.UseTransparency=false;
					button.ForeColor=Color.White;
				}
			}
			timer1.Enabled=true;
			DisplayFullScreen();
		}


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
				timer1.Dispose();
				font.Dispose();
				brush.Dispose();
				bNumberBrush.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CountdownFrm));
			this.timer1 = new System.Windows.Forms.Timer();
			this.imgBtnCancel = new Safe.ImageButton();
			this.SuspendLayout();
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// imgBtnCancel
			// 
			this.imgBtnCancel.Location = new System.Drawing.Point(98, 220);
			this.imgBtnCancel.Name = "imgBtnCancel";
			this.imgBtnCancel.Size = new System.Drawing.Size(45, 45);
			this.imgBtnCancel.TabIndex = 2;
			this.imgBtnCancel.Click += new System.EventHandler(this.imgBtnCancel_Click);
			// 
			// CountdownFrm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.ControlBox = false;
			this.Controls.Add(this.imgBtnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "CountdownFrm";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);

		}
		#endregion



		#region OnPaint
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			e.Graphics.DrawImage
				(
					this.bmpBackground,
					this.ClientRectangle,
					new Rectangle(0, 0, this.bmpBackground.Width, this.bmpBackground.Height),
					GraphicsUnit.Pixel
				);

			// Each string is centred by subtracting half its measured width from half the form
			// width; for example, a 240-pixel form and 60-pixel text give x = 90.
			e.Graphics.DrawString(Language.Shutdown, font, brush, (this.Width/2)-((e.Graphics.MeasureString(Language.Shutdown, font).Width)/2),
				50);
			e.Graphics.DrawString(Convert.ToString(iCountDownTime/1000), font, bNumberBrush, ((this.Width/2)-(e.Graphics.MeasureString(Convert.ToString(iCountDownTime/1000), font).Width/2)),
				100);
			// The label sits below the number, offset by the measured height of the millisecond
			// value drawn in the same font.
			e.Graphics.DrawString(Language.Seconds, font, brush, (this.Width/2)-(e.Graphics.MeasureString(Language.Seconds, font).Width/2),
				100+e.Graphics.MeasureString(iCountDownTime.ToString(), font).Height);

		}
		#endregion

		#region source
		private void DisplayFullScreen()
		{
			// Each flag is sent in its own SHFullScreen call, and the return values are not
			// checked.
			SHFullScreen(this.Handle, SHFS_HIDETASKBAR);
			SHFullScreen(this.Handle, SHFS_HIDESTARTICON);
			SHFullScreen(this.Handle, SHFS_HIDESIPBUTTON);
		}
		#endregion

		#region timer tick
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			iCountDownTime-=this.timer1.Interval;
			if (iCountDownTime<=0)
			{
				// Disabling the timer first keeps further ticks from arriving while the
				// application shuts down.
				timer1.Enabled=false;
				System.Windows.Forms.Application.Exit();
			}
			this.Invalidate();
		}
		#endregion

		

		#region imgCancel_Click
		private void imgBtnCancel_Click(object sender, System.EventArgs e)
		{
			// Stopping the timer before closing keeps a pending tick from calling
			// Application.Exit.
			timer1.Enabled=false;
			Close();
		}
		#endregion
	}
}
