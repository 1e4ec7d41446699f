/*
 * Curve graph used by the sequence editor. It holds a list of curves, each a list of (x, y) points
 * kept in the same order as the caller's point list, and draws them over a grid inside margins
 * given by the Border properties. Three mutually exclusive mouse modes add points, select and drag
 * points, or zoom to a dragged window; every change the user makes to a point is reported through
 * the add, delete and edit callbacks so the owner can write it back into its data.
 */
namespace LanroRen {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// Points are stored in graph units in m_curves. Screen pixels are worked out on demand from
    /// the current view and PlotRect, so resizing or zooming never rewrites stored points.
    /// </summary>
    public class hkSequenceEditor2Graph : UserControl {
        #region callbacks

        /// <summary>
        /// middleIndex is the index the new point was inserted before in the current curve, or -1
        /// when it was appended. x and y are graph units.
        /// </summary>
        public delegate void AddPointCallback( int graphMode, int curveIndex, int middleIndex, float x, float y );
        /// <summary>
        /// pointIndex is valid in the curve as it stood just before this deletion.
        /// </summary>
        public delegate void DelPointCallback( int graphMode, int curveIndex, int pointIndex );
        /// <summary>
        /// Reports the new position, in graph units, of one point moved by a drag; it is called
        /// once per moved point when the button is released.
        /// </summary>
        public delegate void EditPointCallback( int graphMode, int curveIndex, int pointIndex, float x, float y );
        /// <summary>
        /// Gives the position of the point just selected or moved, so the owner can show its
        /// values.
        /// </summary>
        public delegate void UpdateTextValsCallback( int graphMode, float x, float y );

        /// <summary>
        /// Any callback may be left null; each call site checks for null before calling.
        /// </summary>
        private AddPointCallback m_addPoint;
        private DelPointCallback m_delPoint;
        private EditPointCallback m_editPoint;
        private UpdateTextValsCallback m_updateTextVals;

        public void SetAddPointCallBack( AddPointCallback cb ) { m_addPoint = cb; }
        public void SetDelPointCallBack( DelPointCallback cb ) { m_delPoint = cb; }
        public void SetEditPointCallBack( EditPointCallback cb ) { m_editPoint = cb; }
        public void SetUpdateTextValsCallBack( UpdateTextValsCallback cb ) { m_updateTextVals = cb; }

        #endregion

        #region fields

        /// <summary>
        /// The outer index is the curve number returned by AddCurve. Each inner list keeps points
        /// in the order they were added or inserted, not sorted by x.
        /// </summary>
        private readonly List<List<PointF>> m_curves = new List<List<PointF>>();
        /// <summary>
        /// -1 means no current curve. Only the current curve gets dots, hit tests, marks and edits.
        /// </summary>
        private int m_currentCurve = -1;
        /// <summary>
        /// Indices into the current curve, in the order they were marked; GetMarkedIndices returns
        /// them sorted.
        /// </summary>
        private readonly List<int> m_marked = new List<int>();

        /// <summary>
        /// The setters keep at most one mode true. With all three false, a left press only takes
        /// focus.
        /// </summary>
        private Boolean m_addPointsMode;
        private Boolean m_selectPointsMode;
        private Boolean m_zoomWindow;

        // Designer ("home") view, restored by ResetGraph.
        private decimal m_homeX0 = 0, m_homeX1 = 10, m_homeY0 = 0, m_homeY1 = 10;
        private decimal m_homeXGrid = 1, m_homeYGrid = 1;
        /// <summary>
        /// Home grid parameters restored by ResetGraph; the XGrid, YGrid, magic and pow setters
        /// write both these and the current values.
        /// </summary>
        private int m_homeXMagic = 1, m_homeXPow = 0, m_homeYMagic = 1, m_homeYPow = 0;

        // Current view.
        private double m_x0 = 0, m_x1 = 10, m_y0 = 0, m_y1 = 10;
        /// <summary>
        /// Grid steps are decimal so multiples such as 0.1 * 3 print as exact labels.
        /// </summary>
        private decimal m_xGrid = 1, m_yGrid = 1;
        /// <summary>
        /// Written by NiceStep whenever the view changes and read back by the properties; drawing
        /// uses only the grid steps.
        /// </summary>
        private int m_xMagic = 1, m_xPow = 0, m_yMagic = 1, m_yPow = 0;

        /// <summary>
        /// Records what the current left-button press started. It stays None when no drag is in
        /// progress.
        /// </summary>
        private enum DragKind { None, ZoomBox, SelectBox, MovePoints }
        private DragKind m_drag = DragKind.None;
        /// <summary>
        /// Screen positions of the press and of the latest move; DragRect spans them for the dashed
        /// box.
        /// </summary>
        private Point m_dragStart;
        private Point m_dragNow;
        /// <summary>
        /// Graph position under the press; move deltas are measured from it.
        /// </summary>
        private PointF m_dragStartGraph;
        /// <summary>
        /// The original position of each point being moved, keyed by index and captured at the
        /// press. It is used both to place the points during the drag and to find which ones
        /// changed.
        /// </summary>
        private readonly Dictionary<int, PointF> m_dragOrig = new Dictionary<int, PointF>();

        private Font m_fontAxis = new Font( "Arial", 8F );
        private float m_elapsedTime;
        private Boolean m_drawTimeElapsed;
        /// <summary>
        /// Dot diameter in pixels; HitTest derives its pick radius from it.
        /// </summary>
        private int m_penDotWidth = 5;
        private int m_penLineWidth = 1;

        #endregion

        public hkSequenceEditor2Graph() {
            // ResizeRedraw is needed because the whole layout depends on ClientSize. Selectable
            // lets the control take focus, so it receives mouse wheel events.
            SetStyle( ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint |
                      ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true );
            DoubleBuffered = true;
            // The default margins leave room for y labels on the left and x labels underneath.
            BorderLeft = 30; BorderRight = 20; BorderTop = 10; BorderBottom = 25;
            // -1 means no point is selected.
            SelectedCoordIndex = -1;
        }

        #region properties

        /// <summary>
        /// The owning editor. This hides Control.Parent only by name: it is a plain reference and
        /// does not change where the control sits in the control tree.
        /// </summary>
        [Browsable( false )]
        public new hkSequenceEditor2 Parent { get; set; }

        /// <summary>
        /// Setting true clears the other two modes; setting false leaves them as they are.
        /// </summary>
        public Boolean AddPointsMode {
            get { return m_addPointsMode; }
            set { m_addPointsMode = value; if ( value ) { m_selectPointsMode = false; m_zoomWindow = false; } }
        }
        public Boolean SelectPointsMode {
            get { return m_selectPointsMode; }
            set { m_selectPointsMode = value; if ( value ) { m_addPointsMode = false; m_zoomWindow = false; } }
        }
        public Boolean ZoomWindow {
            get { return m_zoomWindow; }
            set { m_zoomWindow = value; if ( value ) { m_addPointsMode = false; m_selectPointsMode = false; } }
        }

        public int BorderBottom { get; set; }
        public int BorderLeft { get; set; }
        public int BorderRight { get; set; }
        public int BorderTop { get; set; }

        public Boolean DrawTimeElapsed {
            get { return m_drawTimeElapsed; }
            set { m_drawTimeElapsed = value; Invalidate(); }
        }
        /// <summary>
        /// Moving the elapsed-time marker repaints at once, so the owner can set this on every
        /// playback tick.
        /// </summary>
        public float ElapsedTime {
            get { return m_elapsedTime; }
            set { m_elapsedTime = value; Invalidate(); }
        }
        public Font FontAxis {
            get { return m_fontAxis; }
            // A null font is ignored and the previous font is kept.
            set { if ( value != null ) { m_fontAxis = value; Invalidate(); } }
        }

        /// <summary>
        /// Passed back unchanged as the first argument of every callback.
        /// </summary>
        public int GraphMode { get; set; }
        public int PenDotWidth {
            get { return m_penDotWidth; }
            // Clamped to at least 1, so 0 or a negative value becomes 1.
            set { m_penDotWidth = Math.Max( 1, value ); Invalidate(); }
        }
        public int PenLineWidth {
            get { return m_penLineWidth; }
            set { m_penLineWidth = Math.Max( 1, value ); Invalidate(); }
        }
        /// <summary>
        /// When true, wheel up zooms out and wheel down zooms in.
        /// </summary>
        public Boolean ReverseZoomDirection { get; set; }

        /// <summary>
        /// Index of the selected point in the current curve, or -1.
        /// </summary>
        public int SelectedCoordIndex { get; set; }

        /// <summary>
        /// The other graph receives the range through SetXView with sync off, so copying never
        /// chains on to that graph's own SyncedGraph.
        /// </summary>
        [Browsable( false )]
        public hkSequenceEditor2Graph SyncedGraph { get; set; }
        /// <summary>
        /// When true and SyncedGraph is set, every change of this graph's x range is copied to it.
        /// </summary>
        public Boolean SyncGraphs { get; set; }

        public decimal XGrid {
            get { return m_xGrid; }
            // Zero or negative steps are ignored. The value becomes the home step too, so
            // ResetGraph returns to it; the next view change replaces the current step with a
            // computed one.
            set { if ( value > 0 ) { m_xGrid = m_homeXGrid = value; Invalidate(); } }
        }
        public decimal YGrid {
            get { return m_yGrid; }
            set { if ( value > 0 ) { m_yGrid = m_homeYGrid = value; Invalidate(); } }
        }
        public int XMagicNum {
            get { return m_xMagic; }
            // Stored only: no repaint, because drawing does not read these values.
            set { m_xMagic = m_homeXMagic = value; }
        }
        public int XPow {
            get { return m_xPow; }
            set { m_xPow = m_homeXPow = value; }
        }
        public int YMagicNum {
            get { return m_yMagic; }
            set { m_yMagic = m_homeYMagic = value; }
        }
        public int YPow {
            get { return m_yPow; }
            set { m_yPow = m_homeYPow = value; }
        }

        /// <summary>
        /// The range properties hold the default view that ResetGraph returns to; setting one also
        /// moves the current view on that edge.
        /// </summary>
        public decimal XRangeStart {
            get { return m_homeX0; }
            // The decimal setting is converted to double for the current view, which all
            // coordinate maths uses.
            set { m_homeX0 = value; m_x0 = (double)value; Invalidate(); }
        }
        public decimal XRangeEnd {
            get { return m_homeX1; }
            set { m_homeX1 = value; m_x1 = (double)value; Invalidate(); }
        }
        public decimal YRangeStart {
            get { return m_homeY0; }
            set { m_homeY0 = value; m_y0 = (double)value; Invalidate(); }
        }
        public decimal YRangeEnd {
            get { return m_homeY1; }
            set { m_homeY1 = value; m_y1 = (double)value; Invalidate(); }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Called at each rebuild of the owner: drops selection, marks and any drag in progress;
        /// the view is kept.
        /// </summary>
        public void Configure() {
            m_marked.Clear();
            m_dragOrig.Clear();
            // Ending any drag here means a release after a rebuild commits nothing, because m_drag
            // is already None.
            m_drag = DragKind.None;
            SelectedCoordIndex = -1;
            Invalidate();
        }

        /// <summary>
        /// Removes every curve; the current curve index is kept so a rebuild keeps highlighting it.
        /// </summary>
        public void ClearAllCurves() {
            // Marks and SelectedCoordIndex are left alone here; Configure is what clears them.
            m_curves.Clear();
            Invalidate();
        }

        public int AddCurve() {
            m_curves.Add( new List<PointF>() );
            Invalidate();
            // The new curve's index is the last one: the first AddCurve on an empty graph returns
            // 0.
            return m_curves.Count - 1;
        }

        public void AddPoint( float x, float y, int curve ) {
            // An unknown curve index is ignored without error.
            if ( curve < 0 || curve >= m_curves.Count )
            { return; }
            // Points are appended in call order and never sorted, so the caller must add them in
            // its own list's order to keep indices aligned for the callbacks.
            m_curves[curve].Add( new PointF( x, y ) );
            Invalidate();
        }

        public void EraseCurve( int index ) {
            if ( index < 0 || index >= m_curves.Count )
            { return; }
            m_curves.RemoveAt( index );
            // Curves after the erased one move down by one, so the current index follows them:
            // with current 3, erasing curve 1 makes it 2; erasing the current curve leaves none
            // current.
            if ( m_currentCurve == index )
            { m_currentCurve = -1; }
            else if ( m_currentCurve > index )
            { m_currentCurve--; }
            // Marks are cleared because they indexed the old current curve, whose position may
            // have moved.
            Configure();
        }

        public void ChangeCurrentCurve( int index ) {
            // Choosing the same curve again keeps marks and selection. There is no range check: an
            // out-of-range index leaves nothing editable, since CurrentPoints returns null.
            if ( index != m_currentCurve )
            {
                m_currentCurve = index;
                Configure();
            }
        }

        /// <summary>
        /// Deletes the marked points of the current curve. The graph's list is updated first, then
        /// DelPointCallback runs once per point in descending index order, so every index is still
        /// valid in the caller's list when it is reported.
        /// </summary>
        public void DeleteMarked() {
            List<PointF> pts = CurrentPoints;
            if ( pts == null || m_marked.Count == 0 )
            { return; }

            // Captured before any callback runs, because an owner that rebuilds the graph may
            // change the current curve.
            int curve = m_currentCurve;
            List<int> indices = GetMarkedIndices();
            // Example: marks {3, 1} on a five-point curve are sorted to [1, 3] and reversed to [3,
            // 1]. Index 3 is removed, then index 1, and the callbacks report 3 and then 1 in the
            // same order.
            indices.Reverse();
            // Drops stale marks that no longer fit the list before anything is removed.
            indices.RemoveAll( i => i < 0 || i >= pts.Count );
            foreach ( int i in indices )
            { pts.RemoveAt( i ); }

            // Marks and selection are cleared before the callbacks, so a rebuild started by a
            // callback begins from a clean state.
            Configure();

            if ( m_delPoint != null )
            {
                foreach ( int i in indices )
                { m_delPoint( GraphMode, curve, i ); }
            }
        }

        /// <summary>
        /// Fits the view to the points of all curves on one axis ('x' or 'y'), with a small margin.
        /// </summary>
        public void ZoomExtents( char axis ) {
            // Any character other than 'x' or 'X' fits the y axis.
            Boolean isX = ( axis == 'x' || axis == 'X' );
            double min = double.MaxValue, max = double.MinValue;
            foreach ( List<PointF> curve in m_curves )
            {
                foreach ( PointF p in curve )
                {
                    double v = isX ? p.X : p.Y;
                    min = Math.Min( min, v );
                    max = Math.Max( max, v );
                }
            }
            // min is still above max only when no curve has any point; the view is then left
            // unchanged.
            if ( min > max )
            { return; }

            // Adds 5% on each side: points from 2 to 12 give a margin of 0.5 and a view from 1.5
            // to 12.5.
            double margin = ( max - min ) * 0.05;
            if ( margin <= 0 )
            { margin = Math.Max( Math.Abs( min ) * 0.1, 1.0 ); }

            if ( isX ) { SetXView( min - margin, max + margin, true ); }
            else { SetYView( min - margin, max + margin ); }
        }

        /// <summary>
        /// Returns to the designer ranges and grid steps.
        /// </summary>
        public void ResetGraph() {
            m_xGrid = m_homeXGrid; m_xMagic = m_homeXMagic; m_xPow = m_homeXPow;
            m_yGrid = m_homeYGrid; m_yMagic = m_homeYMagic; m_yPow = m_homeYPow;
            m_x0 = (double)m_homeX0; m_x1 = (double)m_homeX1;
            m_y0 = (double)m_homeY0; m_y1 = (double)m_homeY1;
            // Only the x range is copied to a synced graph; y stays independent.
            SyncX();
            Invalidate();
        }

        /// <summary>
        /// Sets the x (axis 0) or y (axis 1) of the selected point of the current curve. No callback
        /// is made: the caller writes the value itself.
        /// </summary>
        public void ChangePoint( float value, int axis ) {
            List<PointF> pts = CurrentPoints;
            // Does nothing without a current curve or a valid selection.
            if ( pts == null || SelectedCoordIndex < 0 || SelectedCoordIndex >= pts.Count )
            { return; }
            // PointF is a struct, so the list hands out a copy. The copy is changed and written
            // back, because a field of the list element cannot be assigned directly.
            PointF p = pts[SelectedCoordIndex];
            if ( axis == 0 ) { p.X = value; }
            else { p.Y = value; }
            pts[SelectedCoordIndex] = p;
            Invalidate();
        }

        /// <summary>
        /// Marked point indices of the current curve, ascending.
        /// </summary>
        public List<int> GetMarkedIndices() {
            // Callers get a sorted copy, so changing it does not affect the marks.
            List<int> list = new List<int>( m_marked );
            list.Sort();
            return list;
        }

        #endregion

        #region view and coordinates

        private List<PointF> CurrentPoints {
            get {
                // Every editing and drawing path checks for this null before using the points.
                if ( m_currentCurve < 0 || m_currentCurve >= m_curves.Count )
                { return null; }
                return m_curves[m_currentCurve];
            }
        }

        private Rectangle PlotRect {
            get {
                // The plot area inside the borders, at least 1 pixel wide and high so coordinate
                // conversion never divides by zero. A 300-pixel-wide control with borders 30 and
                // 20 gets a width of 250.
                return new Rectangle( BorderLeft, BorderTop,
                    Math.Max( 1, ClientSize.Width - BorderLeft - BorderRight ),
                    Math.Max( 1, ClientSize.Height - BorderTop - BorderBottom ) );
            }
        }

        private static double Span( double a, double b ) {
            double s = b - a;
            // A range narrower than 1e-12 counts as 1, so a collapsed view does not divide by
            // zero.
            return Math.Abs( s ) < 1e-12 ? 1.0 : s;
        }

        private float ToScreenX( double x ) {
            Rectangle r = PlotRect;
            // Linear map from graph to screen. With view 0..10, plot left 30 and width 250, x = 4
            // lands at 30 + 0.4 * 250 = 130.
            return (float)( r.Left + ( x - m_x0 ) / Span( m_x0, m_x1 ) * r.Width );
        }
        private float ToScreenY( double y ) {
            Rectangle r = PlotRect;
            // The y axis is flipped: m_y0 sits on the plot's bottom edge and values grow upward.
            return (float)( r.Bottom - ( y - m_y0 ) / Span( m_y0, m_y1 ) * r.Height );
        }
        private double ToGraphX( int sx ) {
            Rectangle r = PlotRect;
            // The inverse of ToScreenX: pixel 130 maps back to 4 in the example view.
            return m_x0 + (double)( sx - r.Left ) / r.Width * Span( m_x0, m_x1 );
        }
        private double ToGraphY( int sy ) {
            Rectangle r = PlotRect;
            return m_y0 + (double)( r.Bottom - sy ) / r.Height * Span( m_y0, m_y1 );
        }

        /// <summary>
        /// Picks a grid step MagicNum * 10^Pow (MagicNum 1, 2 or 5) that gives about five lines.
        /// </summary>
        private static decimal NiceStep( double range, out int magic, out int pow ) {
            // Aims at five steps across the range. Range 7 gives raw 1.4, so magic 1 and step 1;
            // range 13 gives 2.6, so step 2; range 0.3 gives 0.06, so pow -2 and step 0.05; range
            // 40 gives 8, which rounds up to step 10.
            double raw = Math.Abs( range ) / 5.0;
            // A zero, NaN or infinite range falls back to a step of 1.
            if ( raw <= 0 || double.IsNaN( raw ) || double.IsInfinity( raw ) )
            { raw = 1; }
            pow = (int)Math.Floor( Math.Log10( raw ) );
            double mant = raw / Math.Pow( 10, pow );
            if ( mant < 1.5 ) { magic = 1; }
            else if ( mant < 3.5 ) { magic = 2; }
            else if ( mant < 7.5 ) { magic = 5; }
            else { magic = 1; pow++; }
            // pow is clamped to -20..20 so the decimal step stays within decimal's range and
            // precision.
            pow = Math.Max( -20, Math.Min( 20, pow ) );

            decimal step = magic;
            // The step is built by multiplying or dividing a decimal by ten, so 0.1 or 0.05 is
            // exact rather than a binary fraction.
            for ( int i = 0; i < pow; i++ ) { step *= 10; }
            for ( int i = 0; i > pow; i-- ) { step /= 10; }
            return step;
        }

        /// <summary>
        /// Sets the x view and its grid step; with sync, the synced graph gets the same range.
        /// </summary>
        private void SetXView( double x0, double x1, Boolean sync ) {
            // Ranges narrower than 1e-9, and NaN ends, are rejected with the view unchanged; ends
            // given in reverse order are swapped.
            if ( Math.Abs( x1 - x0 ) < 1e-9 || double.IsNaN( x0 ) || double.IsNaN( x1 ) )
            { return; }
            m_x0 = Math.Min( x0, x1 );
            m_x1 = Math.Max( x0, x1 );
            // Every view change replaces the grid step with a computed one; the home step set
            // through XGrid is kept for ResetGraph.
            m_xGrid = NiceStep( m_x1 - m_x0, out m_xMagic, out m_xPow );
            if ( sync ) { SyncX(); }
            Invalidate();
        }

        private void SetYView( double y0, double y1 ) {
            if ( Math.Abs( y1 - y0 ) < 1e-9 || double.IsNaN( y0 ) || double.IsNaN( y1 ) )
            { return; }
            m_y0 = Math.Min( y0, y1 );
            m_y1 = Math.Max( y0, y1 );
            m_yGrid = NiceStep( m_y1 - m_y0, out m_yMagic, out m_yPow );
            Invalidate();
        }

        private void SyncX() {
            // SyncGraphs off, no synced graph, or a graph synced to itself all leave the other
            // view alone.
            if ( SyncGraphs && SyncedGraph != null && SyncedGraph != this )
            { SyncedGraph.SetXView( m_x0, m_x1, false ); }
        }

        #endregion

        #region painting

        /// <summary>
        /// Paint order: background, grid and labels, then curves clipped to the plot, the
        /// elapsed-time line and the drag box, and finally the frame without clipping.
        /// </summary>
        protected override void OnPaint( PaintEventArgs e ) {
            base.OnPaint( e );
            Graphics g = e.Graphics;
            Rectangle plot = PlotRect;

            using ( SolidBrush plotBrush = new SolidBrush( Color.FromArgb( 245, 245, 245 ) ) )
            { g.FillRectangle( plotBrush, plot ); }

            DrawGrid( g, plot );

            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Clipping keeps curves and markers that lie outside the view from spilling over the
            // axis labels.
            g.SetClip( plot );

            for ( int c = 0; c < m_curves.Count; c++ )
            {
                // Other curves are drawn first, so the current curve is painted on top of them.
                if ( c != m_currentCurve )
                { DrawCurve( g, m_curves[c], Color.FromArgb( 140, 140, 170 ), m_penLineWidth ); }
            }
            List<PointF> cur = CurrentPoints;
            if ( cur != null )
            {
                // The current curve is drawn one pixel thicker than the rest and is the only one
                // with dots.
                DrawCurve( g, cur, Color.FromArgb( 0, 70, 200 ), m_penLineWidth + 1 );
                DrawDots( g, cur );
            }

            if ( m_drawTimeElapsed )
            {
                // The elapsed time is in graph x units; a time outside the view is clipped away.
                float sx = ToScreenX( m_elapsedTime );
                using ( Pen timePen = new Pen( Color.FromArgb( 0, 160, 0 ), 1 ) )
                { g.DrawLine( timePen, sx, plot.Top, sx, plot.Bottom ); }
            }

            if ( m_drag == DragKind.ZoomBox || m_drag == DragKind.SelectBox )
            {
                using ( Pen boxPen = new Pen( Color.Black, 1 ) )
                {
                    boxPen.DashStyle = DashStyle.Dash;
                    g.DrawRectangle( boxPen, DragRect );
                }
            }

            // The clip is reset first so the frame along the plot edge is not cut off.
            g.ResetClip();
            g.SmoothingMode = SmoothingMode.None;
            g.DrawRectangle( Pens.Black, plot.Left, plot.Top, plot.Width - 1, plot.Height - 1 );
        }

        /// <summary>
        /// Grid lines at multiples of the grid step, zero lines darker, labels outside the plot.
        /// When the step would give an unreadable number of lines a coarser one is used for
        /// drawing only.
        /// </summary>
        private void DrawGrid( Graphics g, Rectangle plot ) {
            int magic, pow;
            decimal xs = m_xGrid, ys = m_yGrid;
            // A step giving more than 100 lines falls back, for this paint only, to one from
            // NiceStep: range 0..1000 with step 1 would draw 1000 lines, so step 200 is used.
            if ( xs <= 0 || ( m_x1 - m_x0 ) / (double)xs > 100 ) { xs = NiceStep( m_x1 - m_x0, out magic, out pow ); }
            if ( ys <= 0 || ( m_y1 - m_y0 ) / (double)ys > 100 ) { ys = NiceStep( m_y1 - m_y0, out magic, out pow ); }

            using ( Pen gridPen = new Pen( Color.FromArgb( 205, 205, 205 ), 1 ) )
            using ( Pen zeroPen = new Pen( Color.FromArgb( 120, 120, 120 ), 1 ) )
            using ( SolidBrush textBrush = new SolidBrush( ForeColor ) )
            {
                // k0..k1 are the step multiples inside the view. The 1e-9 slack keeps a line that
                // sits exactly on an edge despite rounding. View 0.5..10.2 with step 1 gives k
                // from 1 to 10.
                long k0 = (long)Math.Ceiling( m_x0 / (double)xs - 1e-9 );
                long k1 = (long)Math.Floor( m_x1 / (double)xs + 1e-9 );
                for ( long k = k0; k <= k1; k++ )
                {
                    // The value is computed in decimal so the label reads 0.3 and not a long
                    // binary rounding.
                    decimal v = k * xs;
                    float sx = ToScreenX( (double)v );
                    g.DrawLine( k == 0 ? zeroPen : gridPen, sx, plot.Top, sx, plot.Bottom );
                    // The format prints up to ten decimals and drops trailing zeros, so 2.50
                    // prints as 2.5.
                    string label = v.ToString( "0.##########" );
                    SizeF size = g.MeasureString( label, m_fontAxis );
                    // Each label is centred under its line, 2 pixels below the plot.
                    g.DrawString( label, m_fontAxis, textBrush, sx - size.Width / 2, plot.Bottom + 2 );
                }

                k0 = (long)Math.Ceiling( m_y0 / (double)ys - 1e-9 );
                k1 = (long)Math.Floor( m_y1 / (double)ys + 1e-9 );
                for ( long k = k0; k <= k1; k++ )
                {
                    decimal v = k * ys;
                    float sy = ToScreenY( (double)v );
                    g.DrawLine( k == 0 ? zeroPen : gridPen, plot.Left, sy, plot.Right, sy );
                    string label = v.ToString( "0.##########" );
                    SizeF size = g.MeasureString( label, m_fontAxis );
                    // Each label is right-aligned 2 pixels left of the plot and centred on its
                    // line.
                    g.DrawString( label, m_fontAxis, textBrush, plot.Left - size.Width - 2, sy - size.Height / 2 );
                }
            }
        }

        /// <summary>
        /// Draws a curve as a polyline through its points in time order; the stored list order,
        /// which mirrors the caller's list, is not changed.
        /// </summary>
        private void DrawCurve( Graphics g, List<PointF> pts, Color color, int width ) {
            // A curve with fewer than two points draws no line; a single point of the current
            // curve still shows as a dot.
            if ( pts.Count < 2 )
            { return; }
            // The line is drawn from a sorted copy, so it runs left to right even when the stored
            // order jumps back and forth in x.
            List<PointF> sorted = new List<PointF>( pts );
            sorted.Sort( ( a, b ) => a.X.CompareTo( b.X ) );
            PointF[] screen = new PointF[sorted.Count];
            for ( int i = 0; i < sorted.Count; i++ )
            { screen[i] = new PointF( ToScreenX( sorted[i].X ), ToScreenY( sorted[i].Y ) ); }
            using ( Pen pen = new Pen( color, width ) )
            { g.DrawLines( pen, screen ); }
        }

        private void DrawDots( Graphics g, List<PointF> pts ) {
            float d = m_penDotWidth;
            using ( SolidBrush normal = new SolidBrush( Color.FromArgb( 0, 70, 200 ) ) )
            using ( SolidBrush marked = new SolidBrush( Color.Red ) )
            {
                for ( int i = 0; i < pts.Count; i++ )
                {
                    float sx = ToScreenX( pts[i].X ), sy = ToScreenY( pts[i].Y );
                    // Marked points are red and the rest blue; the selected point also gets a
                    // black ring 2 pixels wider on each side.
                    g.FillEllipse( m_marked.Contains( i ) ? marked : normal, sx - d / 2, sy - d / 2, d, d );
                    if ( i == SelectedCoordIndex )
                    { g.DrawEllipse( Pens.Black, sx - d / 2 - 2, sy - d / 2 - 2, d + 4, d + 4 ); }
                }
            }
        }

        #endregion

        #region mouse

        private Rectangle DragRect {
            get {
                // Normalised so that dragging up or left still gives a positive width and height.
                return Rectangle.FromLTRB( Math.Min( m_dragStart.X, m_dragNow.X ), Math.Min( m_dragStart.Y, m_dragNow.Y ),
                                           Math.Max( m_dragStart.X, m_dragNow.X ), Math.Max( m_dragStart.Y, m_dragNow.Y ) );
            }
        }

        /// <summary>
        /// Index of the current curve's point nearest to the screen position within a few pixels,
        /// or -1.
        /// </summary>
        private int HitTest( Point p ) {
            List<PointF> pts = CurrentPoints;
            if ( pts == null )
            { return -1; }
            // The pick radius is the larger of 4 and half the dot plus 3 (integer division): the
            // default dot of 5 gives 5 pixels. Distances are compared squared, so no square root
            // is needed.
            double best = Math.Max( 4, m_penDotWidth / 2 + 3 );
            best *= best;
            int hit = -1;
            for ( int i = 0; i < pts.Count; i++ )
            {
                double dx = ToScreenX( pts[i].X ) - p.X, dy = ToScreenY( pts[i].Y ) - p.Y;
                double d2 = dx * dx + dy * dy;
                // The radius shrinks to each hit, so the nearest point wins; on an exact tie the
                // later index wins, because the test uses <=.
                if ( d2 <= best ) { best = d2; hit = i; }
            }
            return hit;
        }

        protected override void OnMouseDown( MouseEventArgs e ) {
            base.OnMouseDown( e );
            // Taking focus on any press lets the wheel zoom work afterwards; buttons other than
            // the left only focus.
            Select();
            Focus();
            if ( e.Button != MouseButtons.Left )
            { return; }

            m_dragStart = m_dragNow = e.Location;
            if ( m_zoomWindow )
            { m_drag = DragKind.ZoomBox; }
            else if ( m_addPointsMode )
            { AddPointAt( e.Location ); }
            else if ( m_selectPointsMode )
            {
                int hit = HitTest( e.Location );
                if ( hit < 0 )
                { m_drag = DragKind.SelectBox; }
                else
                {
                    // Pressing on an already-marked point keeps the whole marked group, so all of
                    // them move together; pressing on an unmarked point makes it the only mark.
                    if ( !m_marked.Contains( hit ) )
                    {
                        m_marked.Clear();
                        m_marked.Add( hit );
                    }
                    SelectedCoordIndex = hit;
                    List<PointF> pts = CurrentPoints;
                    if ( m_updateTextVals != null )
                    { m_updateTextVals( GraphMode, pts[hit].X, pts[hit].Y ); }

                    m_dragOrig.Clear();
                    // The i < pts.Count test skips stale marks beyond the end of the list.
                    foreach ( int i in m_marked )
                    { if ( i < pts.Count ) { m_dragOrig[i] = pts[i]; } }
                    // Moves are measured in graph units from this point, so a drag tracks the
                    // mouse at any zoom.
                    m_dragStartGraph = new PointF( (float)ToGraphX( e.X ), (float)ToGraphY( e.Y ) );
                    m_drag = DragKind.MovePoints;
                }
            }
            Invalidate();
        }

        protected override void OnMouseMove( MouseEventArgs e ) {
            base.OnMouseMove( e );
            if ( m_drag == DragKind.None )
            { return; }
            m_dragNow = e.Location;
            if ( m_drag == DragKind.MovePoints )
            {
                List<PointF> pts = CurrentPoints;
                // If the current curve vanished during the drag, the move is abandoned without
                // committing.
                if ( pts == null ) { m_drag = DragKind.None; return; }
                // The total offset since the press is added to the original positions rather than
                // step by step, so rounding does not build up over many moves.
                float dx = (float)ToGraphX( e.X ) - m_dragStartGraph.X;
                float dy = (float)ToGraphY( e.Y ) - m_dragStartGraph.Y;
                foreach ( KeyValuePair<int, PointF> kv in m_dragOrig )
                {
                    // Points move live in the graph's own list; the owner hears about them only at
                    // release, through CommitMove.
                    if ( kv.Key < pts.Count )
                    { pts[kv.Key] = new PointF( kv.Value.X + dx, kv.Value.Y + dy ); }
                }
            }
            Invalidate();
        }

        protected override void OnMouseUp( MouseEventArgs e ) {
            base.OnMouseUp( e );
            DragKind drag = m_drag;
            // The drag is ended before handling the release, so the repaint no longer draws the
            // box.
            m_drag = DragKind.None;
            m_dragNow = e.Location;
            Rectangle box = DragRect;

            if ( drag == DragKind.ZoomBox )
            {
                // A zoom box of 3 pixels or less in either direction counts as a click and is
                // ignored.
                if ( box.Width > 3 && box.Height > 3 )
                {
                    double x0 = ToGraphX( box.Left ), x1 = ToGraphX( box.Right );
                    // The box's bottom edge gives the lower y, because the screen y axis is
                    // flipped.
                    double y0 = ToGraphY( box.Bottom ), y1 = ToGraphY( box.Top );
                    SetYView( y0, y1 );
                    SetXView( x0, x1, true );
                }
            }
            else if ( drag == DragKind.SelectBox )
            { SelectInBox( box ); }
            else if ( drag == DragKind.MovePoints )
            { CommitMove(); }
            // This runs after every release, even a release with no drag, so the dashed box
            // disappears.
            Invalidate();
        }

        protected override void OnMouseWheel( MouseEventArgs e ) {
            base.OnMouseWheel( e );
            if ( e.Delta == 0 )
            { return; }
            Boolean zoomIn = e.Delta > 0;
            if ( ReverseZoomDirection ) { zoomIn = !zoomIn; }
            // Each wheel event scales the view by 1.25 whatever the size of Delta.
            double f = zoomIn ? 1 / 1.25 : 1.25;

            double gx = ToGraphX( e.X ), gy = ToGraphY( e.Y );
            // The graph point under the cursor stays fixed. With view 0..10, the cursor at 5 and
            // zoom-in factor 0.8, the view becomes 5 - 4 = 1 to 5 + 4 = 9.
            SetYView( gy - ( gy - m_y0 ) * f, gy + ( m_y1 - gy ) * f );
            SetXView( gx - ( gx - m_x0 ) * f, gx + ( m_x1 - gx ) * f, true );
        }

        /// <summary>
        /// Add mode: the point goes before the first point with a greater x (the callback gets that
        /// index) or at the end (the callback gets -1), so both lists keep the same order.
        /// </summary>
        private void AddPointAt( Point p ) {
            List<PointF> pts = CurrentPoints;
            // Presses in the border margins add nothing.
            if ( pts == null || !PlotRect.Contains( p ) )
            { return; }
            float x = (float)ToGraphX( p.X ), y = (float)ToGraphY( p.Y );
            // The new point goes before the first point with a larger x, so a point with an equal
            // x lands after the existing ones. Example: for xs [1, 3, 5] and a click at 4, middle
            // is 2.
            int middle = pts.FindIndex( q => q.X > x );
            if ( middle < 0 ) { pts.Add( new PointF( x, y ) ); }
            else { pts.Insert( middle, new PointF( x, y ) ); }
            // Marks are dropped because the insertion shifted the indices they referred to.
            m_marked.Clear();
            SelectedCoordIndex = -1;
            Invalidate();

            if ( m_addPoint != null )
            { m_addPoint( GraphMode, m_currentCurve, middle, x, y ); }
        }

        private void SelectInBox( Rectangle box ) {
            // A click away from every point gives a zero-size box, which clears the marks and the
            // selection.
            m_marked.Clear();
            SelectedCoordIndex = -1;
            List<PointF> pts = CurrentPoints;
            if ( pts == null )
            { return; }
            for ( int i = 0; i < pts.Count; i++ )
            {
                float sx = ToScreenX( pts[i].X ), sy = ToScreenY( pts[i].Y );
                // The test uses screen positions, so the box catches the points drawn inside it,
                // edges included.
                if ( sx >= box.Left && sx <= box.Right && sy >= box.Top && sy <= box.Bottom )
                { m_marked.Add( i ); }
            }
            if ( m_marked.Count > 0 )
            {
                // Marks are collected in ascending order, so the lowest marked index becomes the
                // selected point.
                SelectedCoordIndex = m_marked[0];
                if ( m_updateTextVals != null )
                { m_updateTextVals( GraphMode, pts[m_marked[0]].X, pts[m_marked[0]].Y ); }
            }
        }

        /// <summary>
        /// Reports each moved point. The values are copied first because the owner may rebuild the
        /// graph from inside a callback.
        /// </summary>
        private void CommitMove() {
            List<PointF> pts = CurrentPoints;
            if ( pts == null )
            { return; }
            int curve = m_currentCurve;
            List<KeyValuePair<int, PointF>> moved = new List<KeyValuePair<int, PointF>>();
            // Only points whose position actually changed are reported; a press and release
            // without movement makes no callbacks.
            foreach ( int i in m_dragOrig.Keys )
            {
                if ( i < pts.Count && pts[i] != m_dragOrig[i] )
                { moved.Add( new KeyValuePair<int, PointF>( i, pts[i] ) ); }
            }
            m_dragOrig.Clear();
            if ( moved.Count == 0 )
            { return; }

            // The selection and its position are copied before the callbacks, because a callback
            // may rebuild the graph and reset SelectedCoordIndex.
            int selected = SelectedCoordIndex;
            PointF selectedPoint = ( selected >= 0 && selected < pts.Count ) ? pts[selected] : PointF.Empty;

            if ( m_editPoint != null )
            {
                foreach ( KeyValuePair<int, PointF> kv in moved )
                { m_editPoint( GraphMode, curve, kv.Key, kv.Value.X, kv.Value.Y ); }
            }
            // The final values go to the text callback from the copy taken before the edit
            // callbacks ran.
            if ( m_updateTextVals != null && selected >= 0 && selected < pts.Count )
            { m_updateTextVals( GraphMode, selectedPoint.X, selectedPoint.Y ); }
        }

        #endregion
    }
}
