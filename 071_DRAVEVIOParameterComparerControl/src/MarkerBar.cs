/*
 * Paints a vertical stack of fixed-height rows, one row per marker, each covering a range of list
 * items and split sideways into colored segments, and lets the user place and drag a translucent
 * highlight over the rows. Row i covers pixels i*MarkerHeight up to (i+1)*MarkerHeight. The nested
 * Selection keeps its span as pixel positions plus the markers under its top and bottom edges,
 * using the owner's position/marker helpers to move between the two. Select sets the span from
 * item indices. Mouse down then either grabs the span or jumps it to the click, and mouse move
 * drags it while the button is held; these mouse paths raise SelectionChanged with the first and
 * last item index and repaint.
 */
namespace DRAVEVIO.ParameterComparer.Controls
{
    using System;
    using System.Linq;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    using DRAVEVIO.DriveStartup.Forms;
    using DRAVEVIO.DriveStartup.Controls;

    /// <summary>
    /// Displays <see cref="Marker"/> list and allows selecting a range of markers (<see cref="Selection"/>).
    /// </summary>
    public class MarkerBar : Control
    {
        /// <summary>
        /// Starts as an empty array so painting and lookups work before any markers are assigned;
        /// row i of the bar draws _markers[i].
        /// </summary>
        private Marker[] _markers = new Marker[] { };
        /// <summary>
        /// Pixel height of one marker row; the MarkerHeight setter ignores values below 1, so the
        /// division in PositionToMarker never divides by zero.
        /// </summary>
        private int _markerHeight = 4;
        private int _itemsPerMarker;
        private int _itemsExcess;

        /// <summary>
        /// Mouse position of an active drag; Point.Empty means no drag is in progress. It is set on
        /// mouse down, updated on each move and cleared on mouse up.
        /// </summary>
        private Point _startMouseLocation = Point.Empty;
        private Selection _selection;
        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event EventHandler<SelectionEventArgs> SelectionChanged = ( s, e ) => { };
        private Padding _borderPadding;

        private IContainer components;
        private DRAVEVIO.DriveStartup.Forms.ToolTip _toolTip;
        
        /// <summary>
        /// Gets array of <see cref="Marker"/>s matching current parameter list
        /// </summary>
        protected Marker[] Markers { get { return _markers; } set { _markers = value; } }
        /// <summary>
        /// Gets number of items each one marker refers to
        /// </summary>
        protected int ItemsPerMarker { get { return _itemsPerMarker; } set { _itemsPerMarker = value; } }
        protected int ItemsExcess { get { return _itemsExcess; } set { _itemsExcess = value; } }
        /// <summary>
        /// Pixel height used as the lower limit when moving the selection. With _itemsPerMarker
        /// nonzero it is rows times row height, e.g. 25 markers at 4 px give 100; otherwise
        /// _itemsExcess is used as the row count.
        /// </summary>
        internal int GetTotalHeight () { return ( _itemsPerMarker != 0 ) ? _markers.Length * _markerHeight : _itemsExcess * _markerHeight; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public MarkerBar ()
        {
            InitializeComponent();
            // Segment positions depend on Width, so a resize must repaint the whole control.
            ResizeRedraw = true;

            BorderPadding = new Padding( 10 ); 

            // The selection needs its owner to convert between pixel positions and markers; it
            // starts empty, so mouse down does nothing until Select has set both markers.
            _selection = new Selection( this );

            // Together with double buffering this keeps the repaint on every drag step from
            // flickering.
            SetStyle( ControlStyles.AllPaintingInWmPaint, true );
            SetStyle( ControlStyles.DoubleBuffer, true );
        }

        /// <summary>
        /// Paints <see cref="Markers"/> and <see cref="Selection"/>
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaint ( PaintEventArgs e )
        {
            Graphics gr = e.Graphics;

            // Drawable width leaves out the horizontal padding. Segment j of a row starts at width
            // / count * j + BorderPadding.Left, in integer math, so with width 200 and 4 colors
            // the starts are Left+0, 50, 100 and 150.
            int width = Width - BorderPadding.Horizontal;
            // Marker i is painted as the row starting at y = i * _markerHeight.
            for ( int i = 0; i < _markers.Length; ++i )
            {
                for ( int j = 0; j < _markers[i].ColorMarkers.Count; ++j )
                {
                    using ( SolidBrush brush = new SolidBrush( _markers[i].ColorMarkers.ElementAt( j ) ) )
                        gr.FillRectangle( brush, width / _markers[i].ColorMarkers.Count * j + BorderPadding.Left, _markerHeight * i, width / ( j + 1 ), _markerHeight );
                }
            }

            // The highlight is drawn after the rows so it lies over them.
            PaintSelection( e );
        }

        /// <summary>
        /// Selects the range of <see cref="Markers"/>
        /// </summary>
        /// <param name="startIndex">index of the first marker in a range to be selected</param>
        /// <param name="endIndex">index of last marker in a range to be selected</param>
        public void Select ( int startIndex, int endIndex )
        {
            // Both indices are item indices, not marker indices, and must be in order.
            if ( endIndex < startIndex )
                throw new ArgumentException( Resources.Strings.Instance.GetString( "MarkerBar_StartIndexIsGreaterThanEndIndex" ));
            // Finds the marker whose item range holds each index. If either index falls outside
            // every marker, UpdateIndices leaves the selection unchanged. Example: with markers
            // for items 0–2 and 3–5 and a height of 4, Select(1, 4) spans pixels 0 to 8.
            var startMarker = _markers.Where( x => ( x.StartIndex <= startIndex && x.EndIndex >= startIndex ) ).SingleOrDefault();
            var endMarker = _markers.Where( x => ( x.StartIndex <= endIndex && x.EndIndex >= endIndex ) ).FirstOrDefault();
            _selection.UpdateIndices( startMarker, endMarker );
            // No SelectionChanged is raised here, unlike the mouse paths; the control is only
            // repainted.
            Refresh();
        }

        /// <summary>
        /// Adds highlight to selected markers
        /// </summary>
        private void PaintSelection ( PaintEventArgs c )
        {
            // Stays empty until the first UpdateIndices call that finds both markers.
            if ( _selection.IsEmpty )
                return;
            using ( Brush tlBr = new SolidBrush( Color.FromArgb( 100, Color.RoyalBlue ) ) )
            {
                // The highlight spans the full control width, padding included, from StartPosition
                // down Height pixels.
                Rectangle r = new Rectangle( 0, _selection.StartPosition, Width, _selection.Height );
                c.Graphics.FillRectangle( tlBr, r );
                c.Graphics.DrawRectangle( Pens.RoyalBlue, r );
            }
        }

        #region Mouse Events

        protected override void OnMouseMove ( MouseEventArgs e )
        {
            base.OnMouseMove( e );

            if ( _markers == null )
                return;

            // The hand cursor and tooltip appear only over a marker that has at least one color
            // segment.
            Marker m = PositionToMarker( e.Y );
            
            if ( ( m != null ) && ( m.ColorMarkers.Count > 0 ) )
            {
                Cursor = Cursors.Hand;

                // Items are shown 1-based, so StartIndex 0 displays as "1".
                if ( m.ItemsCount == 1 )
                    _toolTip.SetToolTip( this, "" + ( m.StartIndex + 1 ).ToString() );
                else
                    _toolTip.SetToolTip( this, string.Format( "{0}", m.StartIndex + 1, m.EndIndex + 1 ) );
                _toolTip.Active = true;
            }
            else
            {
                Cursor = Cursors.Default;
                _toolTip.Active = false;
            }

            if ( _startMouseLocation != Point.Empty )
            {
                // The drag is incremental: each move shifts by the distance since the last move,
                // then stores the current point. Example: moving from y=20 to y=26 shifts the span
                // by 6.
                int dy = e.Y - _startMouseLocation.Y;

                _selection.ShiftPosition( dy );

                // Reports the first item of the start marker and the last item of the end marker,
                // not pixel positions.
                OnSelectionChanged( new SelectionEventArgs( _selection.StartMarker.StartIndex, _selection.EndMarker.EndIndex ) );

                _startMouseLocation = e.Location;
            }
        }

        protected override void OnMouseDown ( MouseEventArgs e )
        {
            base.OnMouseDown( e );

            // There is nothing to grab until Select has set both markers.
            if ( _selection.StartMarker == null )
                return;
            if ( _selection.EndMarker == null )
                return;

            _startMouseLocation = e.Location;

            // A click inside the highlight only starts a drag; a click elsewhere moves the top
            // edge to the click and keeps the height.
            if ( !_selection.HitTest( e.Location ) )
                _selection.UpdatePosition( e.Y );

            OnSelectionChanged( new SelectionEventArgs( _selection.StartMarker.StartIndex, _selection.EndMarker.EndIndex ) );
        }

        protected override void OnMouseUp ( MouseEventArgs e )
        {
            base.OnMouseUp( e );
            // Ends the drag so later mouse moves only update the cursor and tooltip.
            _startMouseLocation = Point.Empty;
        }

        #endregion

        #region Events Handlers

        /// <summary>
        /// Rises SelectionChanged event.
        /// </summary>
        protected virtual void OnSelectionChanged ( SelectionEventArgs e )
        {
            // Refresh repaints at once, after all handlers have run.
            SelectionChanged( this, e );
            Refresh();
        }

        #endregion

        #region Position / Index Conversion

        private Int32 MarkerToPosition ( Marker c )
        {
            // Top pixel of the marker's row, taken from its array index. A marker not in the array
            // gives -_markerHeight.
            return Array.IndexOf( _markers, c ) * _markerHeight;
        }

        private Int32 MarkerToPositionEnd ( Marker c )
        {
            // Bottom edge, one row height below the top.
            return MarkerToPosition( c ) + _markerHeight;
        }

        private Marker PositionToMarker ( Int32 c )
        {
            if ( _markers.Any() )
            {
                // Integer division gives the row, e.g. y=9 at 4 px is row 2. Positions past either
                // end clamp to the first or last marker, and an empty array gives null.
                Int32 i = c / _markerHeight;

                if ( i < 0 )
                    return _markers.FirstOrDefault();
                if ( i >= _markers.Length )
                    return _markers.LastOrDefault();

                return _markers[i];
            }

            return _markers.FirstOrDefault();
        }

        /// <summary>
        /// Gets index of item that is under the cursor position
        /// </summary>
        public int PositionToItemIndex ( int clickPositionY )
        {
            // Maps the Y position to a marker and returns the first item that marker covers.
            var m = PositionToMarker( clickPositionY );

            return m.StartIndex;
        }

        #endregion

        /// <summary>
        /// Values below 1 are ignored, which keeps row height positive for the divisions and
        /// products above.
        /// </summary>
        public Int32 MarkerHeight { get { return _markerHeight; } set { if ( value < 1 ) return;  _markerHeight = value; } }
        public Padding BorderPadding { get { return _borderPadding; } set { _borderPadding = value; } }

        #region Utility

        protected override void Dispose ( bool disposing )
        {
            if ( disposing && ( components != null ) )
                components.Dispose();

            base.Dispose( disposing );
        }

        private void InitializeComponent ()
        {
            this._toolTip = new DRAVEVIO.DriveStartup.Forms.ToolTip();
            SuspendLayout();
            Name = "MarkerBar";
            ResumeLayout( false );
        }

        #endregion

        /// <summary>
        /// Each marker points to one or more items on a parameter list
        /// </summary>
        protected class Marker
        {
            public Int32 StartIndex { get; private set; }
            public Int32 ItemsCount { get; private set; }
            public Int32 EndIndex
            {
                get
                {
                    // EndIndex is inclusive: start 5 with count 3 gives 7, and a count of 0 gives
                    // StartIndex.
                    return ( ItemsCount > 0 ) ? StartIndex + ItemsCount - 1 : StartIndex;
                }
            }
            /// <summary>
            /// Each color is painted as one sideways segment of this marker's row.
            /// </summary>
            public List<Color> ColorMarkers { get; private set; }

            public Marker ( int startIndex, int count )
            {
                StartIndex = startIndex;
                ItemsCount = count;
                ColorMarkers = new List<Color>();
            }
        }

        /// <summary>
        /// Selection object referenced by start and end Markers. Start and end Positions are represent its height
        /// </summary>
        private class Selection
        {
            /// <summary>
            /// Gets MarkerBar object containing this selection
            /// </summary>
            private Object m_owner;
            /// <summary>
            /// Gets Marker pointing to first item in the selection
            /// </summary>
            internal Marker StartMarker { get; private set; }
            /// <summary>
            /// Gets start position of selected markers 
            /// </summary>
            internal Int32 StartPosition { get; private set; }
            /// <summary>
            /// Gets Marker pointing to last item in the selection
            /// </summary>
            internal Marker EndMarker { get; private set; }
            /// <summary>
            /// Gets end position of selected markers
            /// </summary>
            internal Int32 EndPosition { get; private set; }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="owner">MarkerBar owning this object</param>
            internal Selection ( MarkerBar owner )
            {
                StartMarker = null;
                EndMarker = null;
                // Both positions at -1 is the empty state that IsEmpty checks.
                StartPosition = -1;
                EndPosition = -1;
                m_owner = owner;
            }

            /// <summary>
            /// Updates selection indices
            /// </summary>
            /// <param name="startMarker">Object Marker to start of selection</param>
            /// <param name="endMarker">Object Marker to end of selection</param>
            internal void UpdateIndices ( Marker startMarker, Marker endMarker )
            {
                if ( startMarker == null )
                    return;

                if ( endMarker == null )
                    return;

                // Pixel span from the top of the start marker's row to the bottom of the end
                // marker's row.
                StartPosition = ( (MarkerBar)m_owner ).MarkerToPosition( startMarker );
                EndPosition = ( (MarkerBar)m_owner ).MarkerToPositionEnd( endMarker );

                // Spans under 2 px are widened by one pixel each way so the outline stays visible;
                // e.g. 0..1 becomes -1..2, a height of 3.
                if ( Height < 2 )
                {
                    EndPosition += 1;
                    StartPosition -= 1;
                }

                // The markers are stored only when both were found, so a failed update keeps the
                // old selection.
                StartMarker = startMarker;
                EndMarker = endMarker;
            }

            /// <summary>
            /// Shifts position of selection (doesn't alter its size)
            /// </summary>
            /// <param name="dy">number of pixels to shift</param>
            internal void ShiftPosition ( int dy )
            {
                var sp = StartPosition + dy;
                var ep = EndPosition + dy;

                // Clamping keeps the height. If sp would be -3, ep gains 3 and sp becomes 0. Past
                // the bottom, both move back by the excess: with a total of 100, span 90..98 and
                // dy 5 gives 95..103, then 92..100.
                if ( sp < 0 )
                {
                    ep -= sp;
                    sp = 0;
                }
                else if ( ep > ( (MarkerBar)m_owner ).GetTotalHeight() )
                {
                    sp -= ep - ( (MarkerBar)m_owner ).GetTotalHeight();
                    ep = ( (MarkerBar)m_owner ).GetTotalHeight();
                }

                StartPosition = sp;
                // Markers are taken again from the clamped pixel edges; PositionToMarker clamps
                // out-of-range edges to the first or last marker.
                StartMarker = ( (MarkerBar)m_owner ).PositionToMarker( StartPosition );

                EndPosition = ep;
                EndMarker = ( (MarkerBar)m_owner ).PositionToMarker( EndPosition );
            }

            /// <summary>
            /// Updates height of selection and its positions
            /// </summary>
            /// <param name="y">new position (is a top-left corner's Y of a new position)</param>
            internal void UpdatePosition ( int y )
            {
                // Like ShiftPosition, but y is the new top. Example: total 100, height 12, y 95
                // gives 95..107, clamped to 88..100.
                int height = Height;
                int newStartPosition = y;
                int newEndPosition = y + height;
                if ( newStartPosition < 0 )
                {
                    newStartPosition = 0;
                    newEndPosition = newStartPosition + height;
                }
                else if ( newEndPosition > ( (MarkerBar)m_owner ).GetTotalHeight() )
                {
                    newEndPosition = ( (MarkerBar)m_owner ).GetTotalHeight();
                    newStartPosition = newEndPosition - height;
                }

                StartPosition = newStartPosition;
                EndPosition = newEndPosition;
                StartMarker = ( (MarkerBar)m_owner ).PositionToMarker( StartPosition );
                EndMarker = ( (MarkerBar)m_owner ).PositionToMarker( EndPosition );
            }

            internal bool IsEmpty { get { return ( ( StartPosition == -1 ) && ( EndPosition == -1 ) ); } }

            internal bool HitTest ( Point point )
            {
                // Both edges count as inside.
                return ( ( point.Y >= StartPosition ) && ( point.Y <= EndPosition ) ); 
            }

            /// <summary>
            /// Pixel span between the edges; the move methods keep it constant.
            /// </summary>
            internal int Height { get { return EndPosition - StartPosition; } }
            
        }
    }
}
