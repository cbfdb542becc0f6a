/*
 * Full-screen splash window that draws a background image matching the screen's orientation and
 * can count elapsed time with a threading timer. Only the interval constructor hooks Load, which
 * starts the timer. Each tick increments a counter that GetUpMilliseconds turns into milliseconds.
 * KillMe releases the timer and closes the form.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;


namespace Safe
{
	/// <summary>
	/// Summary description for SplashFrm.
	/// </summary>
	public class SplashFrm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Used both as the delay before the first callback and as the period. It stays 0 with the
		/// parameterless constructor.
		/// </summary>
		private int timerInterval_ms;
		private System.Threading.Timer splashTimer;
		private int numUpdates;
		
		private System.ComponentModel.IContainer components;
		private Bitmap bmpBackground;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (splashTimer != null)
					splashTimer.Dispose();
				if (bmpBackground != null)
					bmpBackground.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // SplashFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "SplashFrm";
            this.Text = "SplashFrm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.SplashFrm_Load);
            this.ResumeLayout(false);
		}

        private void displayFullScreen()
        {
            this.Text = "";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            this.Menu = null;
        }
    
		public SplashFrm(int timerInterval)
		{
            Settings.showSIPButton(false);
			timerInterval_ms = timerInterval;
			InitializeComponent();
		}

        /// <summary>
        /// Applies the same layout as InitializeComponent but does not hook Load, so a form built
        /// this way never starts the timer.
        /// </summary>
        public SplashFrm()
        {
			Settings.showSIPButton(false);
        
            this.SuspendLayout();
            // 
            // SplashFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "SplashFrm";
            this.Text = "SplashFrm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

		protected override void OnPaint(PaintEventArgs e)
		{

            // Images are read from an Images folder beside the executable, not from embedded
            // resources.
            string strImagesDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Images") + Path.DirectorySeparatorChar;

            // Every paint reloads the image, so the previous bitmap is disposed first.
            if (bmpBackground != null)
                bmpBackground.Dispose();

            // A screen taller than it is wide gets the portrait image, a wider one the landscape
            // image, and equal sides the square image.
            if (Screen.PrimaryScreen.Bounds.Height > Screen.PrimaryScreen.Bounds.Width)
            {
                bmpBackground = new Bitmap(strImagesDir + "240px_320px_splashscreen.jpg");
            }
            else
            {
                if (Screen.PrimaryScreen.Bounds.Height < Screen.PrimaryScreen.Bounds.Width)
                {
                    bmpBackground = new Bitmap(strImagesDir + "320px_240px_splashscreen.jpg");
                }
                else
                {
                    bmpBackground = new Bitmap(strImagesDir + "240px_240px_splashscreen.jpg");
                }
            }
            e.Graphics.DrawImage(bmpBackground, this.ClientRectangle, new Rectangle(0, 0, bmpBackground.Width, bmpBackground.Height), GraphicsUnit.Pixel);

            base.OnPaint(e);
		}
        

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			Dispose();
		}

		/// <summary>
		/// Elapsed time estimate: 7 ticks at a 500 ms interval gives 3500 ms.
		/// </summary>
		public int GetUpMilliseconds()
		{
			return numUpdates * timerInterval_ms;
		}

		public void KillMe(object o, System.EventArgs e)
		{
			// The timer is released before the form closes.
			splashTimer.Dispose();
			this.Close();
		}

		#region ThreadingTimer Draw
		/// <summary>
		/// Runs on a thread-pool thread, not the UI thread, and only counts ticks.
		/// </summary>
		protected void Draw(Object state)
		{
			numUpdates++;
		}

		#endregion
		private void SplashFrm_Load(object sender, System.EventArgs e)
		{
			this.displayFullScreen();
			TimerCallback tcb = this.Draw;
			// The first callback comes after one interval, then one per interval.
			splashTimer = new System.Threading.Timer(tcb, null, this.timerInterval_ms, this.timerInterval_ms);
		}
	}
}
