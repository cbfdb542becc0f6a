/*
 * Shows a scrollable list of records. Each paint draws the visible rows into an off-screen bitmap,
 * copies it to the screen, and uses a vertical scroll bar docked on the right. Items live in
 * _list. When _itemCollection is non-null, selection, count, scroll range and keys use it instead,
 * but DrawItems still reads _list. A paint runs CreateMemoryBitmap, then RecalcItems, then
 * DrawItems. The scroll bar's ValueChanged handler copies its value into _scrollValue, which
 * becomes the top row, and mouse or key input moves _selIndex and repaints.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;


namespace Safe
{
	/// <summary>
	/// Summary description for passListControl.
	/// </summary>
	public class passListControl : System.Windows.Forms.Control
	{
		/// <summary>
		/// -1 means no selection. Otherwise this is an index into _itemCollection when that is set,
		/// or into _list.
		/// </summary>
		protected int _selIndex = -1;
		/// <summary>
		/// Set whenever the item count or scroll position is reset, so the next paint rebuilds the
		/// scroll bar range; RecalcScrollBar clears it.
		/// </summary>
		protected bool _scrollDirty = true;

		// constants for colors
		protected static Color FORECOLOR = SystemColors.WindowText;
		protected static Color BACKCOLOR = SystemColors.Window;
		protected static Color SELECTED_BACKCOLOR = SystemColors.Highlight;
		protected static Color SELECTED_FORECOLOR = SystemColors.HighlightText;
		protected static Color CLOSED_FORECOLOR = Color.Gray;
		protected static Color SEP_LINE = Color.Gray;
		protected static Color OVERDUE_COLOR = Color.Red;

        // default font 
        protected string FONT_NAME = "Arial";
        protected float FONT_SIZE = 10.0F;

		// constants for drawing
        protected const int COL_NAME = 5;
        protected const int COL_DETAILS = 10;
        /// <summary>
        /// Width kept free on the right of the bitmap and given to the scroll bar.
        /// </summary>
        protected const int SCROLLBAR_WIDTH = 16;
        protected const int COL_REMINDER_DATE = 130;
        protected const int FILEAS_TEXT_LIMIT = 20;

		/// <summary>
		/// _list holds the items that are drawn; _itemCollection, when non-null, takes over
		/// selection, Count and keyboard ranges.
		/// </summary>
		protected ArrayList _list, _itemCollection;		
		/// <summary>
		/// _topItem equals the scroll value at paint time, _visibleCount counts rows that fit
		/// including a partial one, and _textHeight is the measured line height. _itemHeight
		/// divides in RecalcItems and OnMouseDown, so it must be nonzero before the first paint or
		/// click.
		/// </summary>
		protected int _topItem, _visibleCount, _itemHeight, _textHeight;		
		protected VScrollBar _scrollBar;
		/// <summary>
		/// Index of the first visible item, updated from the scroll bar's ValueChanged event.
		/// </summary>
		protected int _scrollValue;

		// GDI objects
		protected Color _lineColor;
		protected Image _backgroundImage;
		/// <summary>
		/// Off-screen buffer of size (Width - SCROLLBAR_WIDTH) x Height, redrawn on every paint.
		/// </summary>
		protected Bitmap _bmp;
		protected Font _fontName;
		protected Font _fontDetails;
		protected Pen _penSep, _penLine;
		protected SolidBrush _brushText;
		protected SolidBrush _brushClosedText;
		protected SolidBrush _brushSelText, _brushSelBack;
        protected SolidBrush _brushOverdue;

		#region Properties

        public System.Drawing.Image BackgroundImage
        {
            get { return _backgroundImage; }
            set {
                _backgroundImage = value;
                Invalidate();
            }
        }

		/// <summary>
		/// Selected Item
		/// </summary>
		public object SelectedItem
		{
			// Throws when nothing valid is selected, while GetSelectedItem returns null in the
			// same case.
			get { 
					if(null != _itemCollection){
						if(_selIndex >= 0 && _selIndex < _itemCollection.Count ){
							return _itemCollection[_selIndex];
						}
						else
							throw new NullReferenceException("Nothing is Selected");

					}else{
						if(_selIndex >= 0 && _selIndex < _list.Count )
							return _list[_selIndex];
						else
							throw new NullReferenceException("Nothing is Selected");
					}
			}
		}

		public virtual int SelectedIndex
		{
			get {
				return _selIndex;
			}
			set { 
                 if(null != _itemCollection) {

					// Out-of-range or unchanged values are ignored. Setting the scroll bar value
					// scrolls the selected item to the top row, and the ValueChanged handler then
					// updates _scrollValue.
					if(value >= 0 && value < _itemCollection.Count && value != _selIndex ){
						_scrollBar.Value = value;
						_selIndex = value;
						Invalidate();
					}
				}else {
					if(value >= 0 && value < _list.Count && value != _selIndex ){
						_scrollBar.Value = value;
						_selIndex = value;
						Invalidate();
					}
				}
			}
		}


		/// <summary>
		/// Gets or sets the current scroll position
		/// </summary>
		public int ScrollIndex
		{
			get { return _scrollValue; }
			// Only the scroll bar is set here; _scrollValue follows through the ValueChanged
			// handler.
			set { _scrollBar.Value = value; }
		}		

		public int ItemHeight
		{
			get { return _itemHeight; }
			// No repaint or scroll recalculation is triggered, so a new height takes effect on the
			// next paint.
			set { _itemHeight = value; }
		}

		/// <summary>
		/// Number of items in the grid
		/// </summary>
		public int Count
		{
			get { 
					if(_itemCollection != null)
						return _itemCollection.Count; 

					return _list.Count;
				}
		}

		/// <summary>
		/// Color of the lines
		/// </summary>
		public Color LineColor
		{
			get { return _lineColor; }
			// The previous pen is disposed before the replacement is created, and only a changed
			// color rebuilds it.
			set { 
						if (_lineColor != value) {
							_lineColor = value;
							if (_penLine != null) 
								_penLine.Dispose();
							
							_penLine = new Pen(value);
							Invalidate();
						}
					}

		}
		#endregion

		#region  Public Methods

		/// <summary>
		/// Adds a new Item
		/// </summary>
		public void Add(object item)
		{
			// No repaint here; the item shows on the next paint, where _scrollDirty makes the
			// scroll range grow.
			_list.Add(item);
			_scrollDirty = true;
            System.GC.Collect();
		}

		/// <summary>
		/// Removes an Item
		/// </summary>
		public void RemoveAt(int index)
		{
			_list.RemoveAt(index);

			// Keeps the selection valid when the last item is removed. Example: 3 items with
			// _selIndex 2, remove index 2, count becomes 2, so _selIndex becomes 1. A selection
			// before the removed index is left as it is.
			if (_list.Count == _selIndex ) 
				_selIndex--;
			
			_scrollDirty = true;
		}

		/// <summary>
		/// Gets the selected Item
		/// </summary>
		public object GetSelectedItem()
		{			
			if(null != _itemCollection)
			{
				if (-1 != _selIndex && _selIndex < _itemCollection.Count) 
					return _itemCollection[_selIndex];
				else
					return null;
			}
			else
			{
				if (-1 != _selIndex && _selIndex < _list.Count) 
					return _list[_selIndex];
				else
					return null;
			}				
		}

		/// <summary>
		/// Clears the Internal Collection 
		/// </summary>
		public void Clear()
		{
			// The scroll position is kept; only ResetScrollPos sets it back to 0.
			_list.Clear();
			_selIndex = -1;
			_scrollDirty = true;
			Invalidate();
		}

		/// <summary>
		/// Resets the Scroll Position
		/// </summary>
		protected void ResetScrollPos()
		{
			// Sets _scrollValue without going through the scroll bar. The bar receives the value
			// in RecalcScrollBar on the next paint, because _scrollDirty is set.
			_scrollValue = 0;
			_selIndex = -1;
			_scrollDirty = true;
			Invalidate();
		}

        public void goUp()
        {
            // Wraps upward over _list. With 5 items, index 0 goes to -1 and then to 4. No
            // selection (-1) goes to -2 and then to 4, so the first press selects the last item.
            int idx = this.SelectedIndex;
            if (idx >= 0 || idx == -1)
            {
                idx--;
                if (idx < 0)
                    idx = _list.Count - 1;
            }
            if (idx < 0)
                idx = _list.Count - 1;
            SelectedIndex = idx;
        }

        public void goDown()
        {
            // Wraps downward. No selection (-1) becomes 0, and with 5 items index 4 becomes 5 and
            // then 0. On an empty list the result 0 is rejected by the SelectedIndex setter.
            int idx = this.SelectedIndex;
            if (idx <= _list.Count || idx == -1)
            {
                idx++;
                if (idx > _list.Count -1)
                    idx = 0;
            }
            SelectedIndex = idx;

        }

		#endregion

		#region Overriden Methods

        /// <summary>
        /// Backed by the bold name font. Setting it changes only the name font and the measured
        /// text height, and shows on the next paint.
        /// </summary>
        public override Font Font
        {
            get
            {

                return this._fontName;
            }
            set
            {
                this._fontName = value;
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // The bitmap must match the current size before drawing. RecalcItems measures with the
            // screen Graphics and sets _topItem and _visibleCount, which DrawItems needs.
            this.CreateMemoryBitmap();
            this.RecalcItems(e.Graphics);

            Graphics g = Graphics.FromImage(_bmp);
            this.DrawItems(g);
            g.Dispose();

            // Copying the finished bitmap in one call, with OnPaintBackground left empty, keeps
            // the control from flashing.
            e.Graphics.DrawImage(_bmp, 0, 0);

            Settings.ResetTimer();

        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // obvioulsly don't draw anything
            // this avoids flashing control
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Hit test by row. With _itemHeight 40, scroll 3 and a click at y 95, the index is 3 +
			// 95/40 = 5. This bypasses SelectedIndex, so the scroll bar does not move. Update
			// paints at once, before a click past the last item resets the selection to -1.
			_selIndex = _scrollValue + e.Y / _itemHeight;
			Invalidate();
			Update();

			if (null != _itemCollection) {
				if (_selIndex > _itemCollection.Count - 1) 
					_selIndex = -1;
			}else {
				if (_selIndex > _list.Count - 1) 
					_selIndex = -1;
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
        {

            // Up and Down wrap like goUp and goDown. PageUp and PageDown move by 4 and clamp: with
            // 10 items, 3 goes to 7 and 6 goes to 9, and PageUp from -1 goes to 0. Home and End
            // jump to the ends.
            int idx = this.SelectedIndex;
			if(null != _itemCollection)
			{
				if ( 0 == _itemCollection.Count )
					return;

				switch (e.KeyCode) {
					case Keys.Up:
						if (idx >= 0 || idx == -1)
						{
							idx--;
							if (idx < 0)
								idx = _itemCollection.Count - 1;
						}
						if (idx < 0)
							idx = _itemCollection.Count - 1;
						SelectedIndex = idx;
						break;
					case Keys.Down:						
						if (idx <= _itemCollection.Count || idx == -1)
						{
							idx++ ;
							if (idx > _itemCollection.Count - 1)
								idx = 0;
						}
						SelectedIndex = idx;
						break;
					case Keys.PageUp:
						if (idx >= 0 || idx == -1) {
							if (idx - 4 >= 0) {
								idx -= 4;
							}else {
								idx = 0;
							}
						}
						SelectedIndex = idx;
						break;
					case Keys.PageDown:
						if (idx <= _itemCollection.Count + 4 || idx == -1) {

							if (idx + 4 <  _itemCollection.Count - 1) 
								idx += 4;
							else 
								idx = _itemCollection.Count - 1;						
							}
						SelectedIndex = idx;
						break;
					case Keys.Home:
						if (_itemCollection.Count > 0) 
							SelectedIndex = 0;
						break;
					case Keys.End:
						if (_itemCollection.Count > 0) 
							SelectedIndex =_itemCollection.Count - 1;
						break;

				}
			}

            else
            {
                if (_list == null || _list.Count == 0)
                    return;

                switch (e.KeyCode)
                {
                    case Keys.Up:
                        if (idx >= 0 || idx == -1)
                        {
                            idx--;
                            if (idx < 0)
                                idx = _list.Count - 1;
                        }
                        if (idx < 0)
                            idx = _list.Count - 1;
                        SelectedIndex = idx;
                        break;
                    case Keys.Down:
                        if (idx <= _list.Count || idx == -1)
                        {
                            idx++;
                            if (idx > _list.Count - 1)
                                idx = 0;
                        }
                        SelectedIndex = idx;
                        break;

                    case Keys.PageUp:
                        if (idx >= 0 || idx == -1) 	{
                            if (idx - 4 >= 0) {
                                idx -= 4;
                            }else {
                                idx = 0;
                            }
                        }
                        SelectedIndex = idx;
                        break;
                    case Keys.PageDown:
                        if (idx <= _list.Count + 4 || idx == -1) {
                            if (idx + 4 <  _list.Count - 1) 
                                idx += 4;
                            else 
                                idx = _list.Count - 1;						
                        }
                        SelectedIndex = idx;
                        break;
                    case Keys.Home:
                        if (_list.Count > 0) 
                            SelectedIndex = 0;
                        break;
                    case Keys.End:
                        if (_list.Count > 0) 
                            SelectedIndex = _list.Count - 1;
                        break;

                }			
            }

			// Forces an immediate repaint after any key, including keys the switch ignores.
			Invalidate();
			Update();
        }


		/// <summary>
		/// ValueChanged delegate
		/// </summary>
		protected void scrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			// _scrollValue changes only here, so every scroll bar move, whether by the user or by
			// code, redraws from the new top item.
			_scrollValue = _scrollBar.Value;
			Invalidate();
            
            System.GC.Collect();
		}
		#endregion

		#region Create Methods

		/// <summary>
		/// Recalculates sizes
		/// </summary>
		protected void RecalcItems(Graphics g)
		{
			// Height of "W" in the name font; it spaces the login line and the reminder line below
			// the name.
			_textHeight = g.MeasureString("W", _fontName).ToSize().Height;			
			
			_topItem = _scrollValue;
            // Ceiling division counts a partially visible row. With Height 100 and _itemHeight 40,
            // (100 + 39) / 40 = 3 rows.
            _visibleCount = ( Height + _itemHeight -1 ) / _itemHeight;			

			if (_scrollDirty ) 
                RecalcScrollBar();
		}


		/// <summary>
		/// Recalculates scroll bar dimentions
		/// </summary>
		protected virtual void RecalcScrollBar()
		{
			if(null != _itemCollection)
			{                
                // Maximum is the last index, or 0 when empty. A WinForms scroll bar can be dragged
                // only to Maximum - LargeChange + 1, so with 10 items and 3 visible rows the top
                // row stops at 7.
                _scrollBar.Maximum = _itemCollection.Count > 0 ? _itemCollection.Count - 1 : _itemCollection.Count;
				_scrollBar.LargeChange = Math.Max(_visibleCount, 1);
				// Disabled when every item fits.
				_scrollBar.Enabled = _visibleCount < _itemCollection.Count;
			}else
			{
                _scrollBar.Maximum = _list.Count > 0 ? _list.Count - 1 : _list.Count;
				_scrollBar.LargeChange = Math.Max(_visibleCount, 1);
			   _scrollBar.Enabled = _visibleCount < _list.Count;
			}
			// Pushes back a _scrollValue set directly, for example by ResetScrollPos. That fires
			// ValueChanged only if the value differs.
			_scrollBar.Value = _scrollValue;
			_scrollDirty = false;
		}

		/// <summary>
		/// Creates GDI objects
		/// </summary>
		protected void CreateGdiObjects()
		{
            _fontName = new Font(FONT_NAME, FONT_SIZE + 2.0F, FontStyle.Bold);
            _fontDetails = new Font(FONT_NAME, FONT_SIZE, FontStyle.Regular);
			_brushClosedText = new SolidBrush(CLOSED_FORECOLOR);			
			_brushSelText = new SolidBrush(SELECTED_FORECOLOR);
			_brushSelBack = new SolidBrush(SELECTED_BACKCOLOR);
			_penSep = new Pen(SEP_LINE);
			// Captures ForeColor once. The constructor sets ForeColor before calling this, and
			// later ForeColor changes do not reach this brush.
			_brushText = new SolidBrush(ForeColor);
            _brushOverdue = new SolidBrush(OVERDUE_COLOR);
		}

		/// <summary>
		/// Creates the memory bitmap
		/// </summary>
		protected void CreateMemoryBitmap()
		{
			// we need to check dimentions because control can be resized
			if (_bmp == null || _bmp.Width != Width - SCROLLBAR_WIDTH || _bmp.Height != Height) {
				if (_bmp != null)
					_bmp.Dispose();
				// Rebuilt only when the size changed, and the old bitmap is disposed first. The
				// scroll bar is placed against the right edge at full height.
				_bmp = new Bitmap(Width - SCROLLBAR_WIDTH, Height);                
                _scrollBar.Left = Width - SCROLLBAR_WIDTH;
                _scrollBar.Top = 0;
                _scrollBar.Width = SCROLLBAR_WIDTH;
                _scrollBar.Height = Height;                
			}
		}

		/// <summary>
		/// Draws all items
		/// </summary>
		protected virtual void DrawItems(Graphics g)
		{
			int y;			

		
			// Clears to BackColor, then draws the optional background image at x = 1 under the
			// rows.
			g.Clear(BackColor);
            if (null != _backgroundImage)
            {
                g.DrawImage(_backgroundImage, 1, 0);
            }
			Rectangle rc = new Rectangle(0, 0, Width - SCROLLBAR_WIDTH, Height - 1);

			y = 0;
			// draw all items which are visible
			int index = 0;
			for (int i = 0; i < _visibleCount; i++) {								
				// Rows start at _topItem. Rows past the end of _list stay blank.
				index = i + _topItem ;
				if (index < _list.Count) {
					bool bSel = _selIndex == index;
					if (bSel) 
						g.FillRectangle(_brushSelBack, 0, y, rc.Width, _itemHeight);

					// Items are read as Record; Name, Login, ReminderDays and NextRemind supply
					// the row text.
					Record r = _list[index] as Record;
					// Row layout: name at y + 3, login one text height lower, reminder date two
					// text heights lower, all at COL_NAME.
					g.DrawString(r.Name, _fontName, bSel ? _brushSelText : _brushText, COL_NAME, y + 3);
					g.DrawString(r.Login, _fontDetails, bSel ? _brushSelText : _brushText, COL_NAME, y + _textHeight + 3);
                    // The date is shown only when ReminderDays is nonzero. A date at or before now
                    // is red even on a selected row.
                    if(0 != r.ReminderDays)
                    {
                        if (r.NextRemind <= DateTime.Now)
                        {
                            g.DrawString(r.NextRemind.ToShortDateString(),
                                    _fontDetails, _brushOverdue,
                                    COL_NAME,y + (_textHeight * 2) + 2
                                 );
                        }
                        else
                        {
                            g.DrawString(r.NextRemind.ToShortDateString(),
                                    _fontDetails, bSel ? _brushSelText : _brushText,
                                    COL_NAME, y + (_textHeight * 2) + 2
                                 );
                        }
                    }

					// A two-pixel separator at each row's bottom edge, skipped once it would fall
					// below the control.
					y = y + _itemHeight;
					// draw line
					if (y < Height) {
						g.DrawLine(_penSep, 0, y, rc.Width, y);
						g.DrawLine(_penSep, 0, y+1, rc.Width, y+1);
					}
				}
			}

			// draw outer border line
			g.DrawRectangle(Pens.Black, rc);

            // Forces a full collection after every draw, as Add and the scroll handler also do.
            System.GC.Collect();
		}
		#endregion 

		#region Constructor
		public passListControl()
		{	
			// Colors are set before CreateGdiObjects so the text brush picks up ForeColor.
			BackColor = BACKCOLOR;
			ForeColor = FORECOLOR;
            CreateGdiObjects();
			_list = new ArrayList();
			_scrollBar = new VScrollBar();
			// The scroll bar is a child control, and its ValueChanged event drives _scrollValue
			// and repainting.
			_scrollBar.ValueChanged += new EventHandler(scrollBar_ValueChanged);
			Controls.Add(_scrollBar);
			InitializeComponent();
		}

		/// <summary>
		/// Control Cleanup
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// GDI objects from CreateGdiObjects, plus the lazily created line pen and bitmap, are
			// released only on the disposing path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				_fontName.Dispose();
				_fontDetails.Dispose();
				_brushClosedText.Dispose();
				_brushSelText.Dispose();
				_brushSelBack.Dispose();
				_penSep.Dispose();
				_brushText.Dispose();
				_brushOverdue.Dispose();
				if (_penLine != null)
					_penLine.Dispose();
				if (_bmp != null)
					_bmp.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion		

		#region Wimdows generated code

		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
