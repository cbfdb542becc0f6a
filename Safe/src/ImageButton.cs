/*
 * A button-like control that paints an optional image, centered text, and header and footer lines
 * into an offscreen bitmap, then copies that bitmap to the screen in one draw. Mouse down and up
 * set or clear a pushed flag and invalidate the control. OnPaint reads that flag to shift the
 * image, pick the fill color and draw the border. The transparency settings decide which single
 * image color is keyed out when the image is drawn. The image assigned through Image and the
 * offscreen bitmap are disposed with the control.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace Safe
{
	/// <summary>
	/// Summary description for ImageButton.
	/// </summary>
	public class ImageButton : System.Windows.Forms.Control
	{
		/// <summary>
		/// Pixel offset added to both image coordinates while pushed, when the click movement
		/// effect is on.
		/// </summary>
		private int _movementSize = 1;
		private bool _onClickMovement = true;
		private bool _useTransparency = true;
	    /// <summary>
	    /// When true, each paint replaces the transparency key with the color of the image's
	    /// top-left pixel.
	    /// </summary>
	    private bool _useBackgroundColorAsTransparency = true;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Drawing.Imaging.ImageAttributes imageAttr;

		private System.Drawing.Image image;
		private bool bPushed;
		/// <summary>
		/// Created on the first paint at the client size of that moment, then reused by every later
		/// paint.
		/// </summary>
		private Bitmap m_bmpOffscreen = null;
		private bool _drawBorder;
		private System.Drawing.Color _borderColor;
		private System.Drawing.Color _backgroundColor;
		private bool _drawBoxOnClick;
		private System.Drawing.Color _transparencyKey;
		private string _footerText;
		private int _textOffset;
		private string _headerText;
		private System.Windows.Forms.DialogResult _dialogResult;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// The image handed to Image is disposed here too, so the control owns it once
				// assigned.
				if (image != null)
					image.Dispose();
				if (m_bmpOffscreen != null)
					m_bmpOffscreen.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		public ImageButton()
		{
			this.bPushed = false;
			this._backgroundColor = Color.LightGray;
			this._borderColor = this.BorderColor;
			// Magenta is the default key color, used only while background-color keying is off.
			this._transparencyKey = Color.FromArgb(255, 0, 255);
			this._textOffset = 0;
			this._footerText = string.Empty;
			this._headerText = string.Empty;
			this.ForeColor = Color.FromArgb(78, 78, 78);
		}

		public Image Image
		{
			get{return image;}
			set{image = value;}
		}

		public DialogResult DialogResult
		{
			get{return _dialogResult;}
			set{_dialogResult = value;}
		}

		public bool DrawBorder
		{
			get{return _drawBorder;}
			set{_drawBorder = value;}
		}
		public Color BorderColor
		{
			get{return _borderColor;}
			set{_borderColor = value;}
		}
		public Color BackgroundColor
		{
			get{return _backgroundColor;}
			set{_backgroundColor = value;}
		}
		public int OnClickMovementSize
		{
			get{return _movementSize;}
			set{_movementSize = value;}
		}
		public bool OnClickMovementEffectEnabled
		{
			get{return _onClickMovement;}
			set{_onClickMovement = value;}
		}

		public bool DrawBoxOnClick
		{
			get{return _drawBoxOnClick;}
			set{_drawBoxOnClick = value;}
		}

	public bool UseTransparency
	{
		get{return _useTransparency;}
		set{_useTransparency = value;}
	}

	/// <summary>
	/// Setting an explicit key also turns transparency on and switches off background-color keying,
	/// so this exact color is the one keyed out at paint time.
	/// </summary>
	public Color TransparencyKey
	{
		get{return _transparencyKey;}
		set
		{
			_transparencyKey = value;
			_useTransparency = true;
			_useBackgroundColorAsTransparency = false;
		}
	}

	public bool UseBackgroundColorAsTransparency
	{
		get
		{
			return _useBackgroundColorAsTransparency;
		}
		set
		{
			_useBackgroundColorAsTransparency = value;
			// Turning this on forces transparency on, but turning it off leaves UseTransparency as
			// it is, so an explicit TransparencyKey then applies.
			if(_useBackgroundColorAsTransparency)
			{
				_useTransparency = true;
			}
		}
	}

		public string FooterText
		{
			get{return _footerText;}
			set{_footerText = value;}
		} 
		public int TextOffset
		{
			get{return _textOffset;}
			set{_textOffset = value;}
		} 

		public string HeaderText
		{
			get{return _headerText;}
			set{_headerText = value;}
		} 

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics gOffscreen;
			Rectangle rDest;
			Brush bkColor;

			// Centers the image: a 46-pixel-wide control with a 40-pixel-wide image gives x = (46
			// - 40) / 2 = 3. With no image both are 0.
			int x = image != null ? (Width - image.Width) / 2 : 0;
			int y = image != null ? (Height - image.Height) / 2 : 0;

			
			if (m_bmpOffscreen == null)
			{
				m_bmpOffscreen = new Bitmap(ClientSize.Width, ClientSize.Height);
			}
			
			gOffscreen = Graphics.FromImage(m_bmpOffscreen);
			gOffscreen.Clear (BackColor);

			
			// The fill differs from the parent's back color only when DrawBoxOnClick is set and
			// the button is pushed.
			if(!_drawBoxOnClick)
			{
				if(!bPushed)
				{
					bkColor = new SolidBrush(this.Parent.BackColor);
				} 
				else 
				{
					bkColor = new SolidBrush(this.Parent.BackColor);
				} 
			}
			else
			{
				if(!bPushed)
				{
					bkColor = new SolidBrush(this.Parent.BackColor);
				} 
				else 
				{
					bkColor = new SolidBrush(_backgroundColor);
				} 
			}


			gOffscreen.FillRectangle(bkColor, this.ClientRectangle);
			bkColor.Dispose();
			if (image != null)
				{
					if(_onClickMovement)
					{
						if(!bPushed)
						{
							rDest = new Rectangle(x, y, image.Width, image.Height);
						} 
						else 
						{
							// Example: with x = y = 3 and a movement size of 1, the pushed image
							// is drawn at (4, 4).
							rDest = new Rectangle(x+_movementSize, y+_movementSize, image.Width, image.Height);
						} 
					}
					else
					{
						rDest = new Rectangle(x, y, image.Width, image.Height);
					}

					imageAttr = new ImageAttributes();
                    
			if(_useTransparency)
			{
				if(_useBackgroundColorAsTransparency)
					_transparencyKey = BackgroundImageColor(image);
				// Using the same low and high key makes just that one color fully transparent in
				// the drawn image.
				imageAttr.SetColorKey(_transparencyKey, _transparencyKey);
			}

					gOffscreen.DrawImage(image, rDest, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttr);
					imageAttr.Dispose();
				}
		
		
			Rectangle rBorder;
			if(bPushed)
			{
				rBorder = this.ClientRectangle;
				// Shrinking by one keeps the right and bottom edges of the outline inside the
				// client area.
				rBorder.Width -= 1;
				rBorder.Height -= 1;
				if(_drawBorder)
				{
					using (Pen penBorder = new Pen(_borderColor))
						gOffscreen.DrawRectangle(penBorder, rBorder);
				}
			}

			SizeF fTextSize;
			SolidBrush brushText = new SolidBrush(ForeColor);


			if (Text != null && Text.Length > 0)
			{
				// Text is measured on the screen Graphics but drawn offscreen, with the same Font
				// on both.
				fTextSize = e.Graphics.MeasureString(Text, Font);
				gOffscreen.DrawString(Text, Font, brushText, (ClientSize.Width - fTextSize.Width) / 2, (ClientSize.Height - fTextSize.Height) / 2);
			}

			if(HeaderText != null && HeaderText.Length > 0)
			{
				fTextSize = e.Graphics.MeasureString(HeaderText, Font);
				// The header sits one text height plus TextOffset below the top, and the footer
				// mirrors it up from the bottom edge.
				gOffscreen.DrawString(HeaderText, Font, brushText, (ClientSize.Width - fTextSize.Width) / 2, fTextSize.Height+_textOffset);
			}

			if(FooterText != null && FooterText.Length > 0)
			{
				fTextSize = e.Graphics.MeasureString(FooterText, Font);
				gOffscreen.DrawString(FooterText, Font, brushText, (ClientSize.Width - fTextSize.Width) / 2, ClientSize.Height - fTextSize.Height - _textOffset);
			}
			brushText.Dispose();
			gOffscreen.Dispose();
			e.Graphics.DrawImage(m_bmpOffscreen, 0, 0);
			base.OnPaint (e);
		
		}

		/// <summary>
		/// Left empty so nothing is erased before OnPaint, whose offscreen copy covers the whole
		/// client area.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			bPushed = true;
			Invalidate();
		}
	
		protected override void OnMouseUp(MouseEventArgs e)
		{
			bPushed = false;
			Invalidate();
		}
		/// <summary>
		/// Copies the image into a temporary bitmap to read pixel (0, 0). The copy is disposed on
		/// return.
		/// </summary>
		private Color BackgroundImageColor(Image image)
		{
			using (Bitmap bmp=new Bitmap(image))
				return (bmp.GetPixel(0,0));
		}
	}
}
