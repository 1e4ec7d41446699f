/*
 * Event timeline used by the sequence editor. A ruler in seconds or frames runs over a viewport of
 * the graph, which a scroll bar moves along the graph length. Widgets sit at their values; each
 * wraps one object (ParentObj) or, once merged, several at the same value (ParentObjList), and a
 * drag writes the named property of every wrapped object by reflection. Clicking empty space asks
 * the owner to create an object through the creation callbacks; ctrl-dragging clones through the
 * clone callback. Immovable markers (the playback time) are moved by the owner only.
 */
namespace LanroRen {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Widget values and the viewport are both in graph units: m_viewStart and m_viewWidth pick the
    /// span shown across the full client width, and the scroll bar carries the same span in
    /// hundredths of a unit.
    /// </summary>
    public class hkClipTimeline : UserControl {
        #region types

        /// <summary>
        /// Current is drawn as a plain red box with no selection colour or count; GenericSelected
        /// is drawn orange even when the widget is not in the selection; GenericMerged is drawn
        /// darker blue unless selected.
        /// </summary>
        public enum WidgetDrawType { Generic, GenericSelected, GenericMerged, Current }

        public delegate void Callback( hkClipTimeline timeline, TimelineWidget widget );
        public delegate void CreationCallback( hkClipTimeline timeline, float value );
        public delegate TimelineWidget CloneCallback( hkClipTimeline timeline, TimelineWidget widget );

        /// <summary>
        /// hitRect is not absolute: WidgetRect offsets it by the x of Value and by the top of the
        /// widget's row, so one rectangle serves at any time.
        /// </summary>
        public class TimelineWidget {
            public WidgetDrawType drawType;
            public Object ParentObj;
            /// <summary>Every object of a merged widget, ParentObj first; null for a single one.</summary>
            public List<Object> ParentObjList;
            public Object UserData;
            public Rectangle hitRect;
            public Callback selectionCallback, postChangeCallback, preChangeCallback, dragCallback;
            public String propertyName, undoName, name;
            /// <summary>
            /// realMin and realMax only bound values written through SetWidgetValue; the Value read
            /// at hookup is taken as it is, without clamping.
            /// </summary>
            public float Value, realMin, realMax;
            /// <summary>
            /// When true the widget is drawn as a black outline with no fill.
            /// </summary>
            public Boolean m_negated;
            public Boolean immovable;
            /// <summary>
            /// Row picks the vertical slot: top = RulerHeight + 4 + row * RowHeight, so row 2
            /// starts at 18 + 4 + 32 = 54 pixels; immovable widgets ignore it and start at 0.
            /// </summary>
            public int row;
        }

        #endregion

        #region fields

        public Boolean showCropMarkers;
        public Boolean showGroupings;
        /// <summary>
        /// Draw types whose merged widgets show their object count beside them, only while
        /// showGroupings is set.
        /// </summary>
        public List<WidgetDrawType> GroupingsFilter = new List<WidgetDrawType>();

        public CreationCallback beforeCreationCallback, afterCreationCallback;
        public Callback applyingSelectionCallback, widgetDeleteCallback;
        public CloneCallback cloneCallback;

        /// <summary>
        /// Order matters: later widgets are painted over earlier ones, and HitTest walks backwards
        /// so the one on top is hit first.
        /// </summary>
        private readonly List<TimelineWidget> m_widgets = new List<TimelineWidget>();
        private readonly List<TimelineWidget> m_selected = new List<TimelineWidget>();
        /// <summary>
        /// The widget added to the selection last, whose selection callback runs in ApplySelection.
        /// </summary>
        private TimelineWidget m_primary;
        /// <summary>
        /// Non-null only inside Create; it is painted but never in m_widgets, so it cannot be hit
        /// or selected.
        /// </summary>
        private TimelineWidget m_preview;

        private Boolean m_showAbsoluteValues;
        private float m_graphLength = 100f, m_viewStart, m_viewWidth = 10f, m_defaultViewWidth = 10f;
        private float m_timeMultiplier = 1f;
        private Boolean m_useIntegralTime;

        /// <summary>
        /// Mouse presses above this line are ignored, while immovable markers are drawn from the
        /// top into the ruler.
        /// </summary>
        private const int RulerHeight = 18;
        private const int RowHeight = 16;
        /// <summary>
        /// Its values are graph units times 100, so a view start of 2.5 is position 250.
        /// </summary>
        private readonly HScrollBar m_scroll = new HScrollBar();

        // Drag state: the widgets moved and their values when the mouse went down.
        private Boolean m_mouseDown, m_dragging, m_cloneOnDrag;
        /// <summary>
        /// Mouse x at press; drag deltas are measured from it, not from the previous move.
        /// </summary>
        private int m_downX;
        private TimelineWidget m_downWidget;
        private readonly List<TimelineWidget> m_dragWidgets = new List<TimelineWidget>();
        private readonly List<float> m_dragStartValues = new List<float>();

        #endregion

        #region Regular code

        public hkClipTimeline() {
            DoubleBuffered = true;
            ResizeRedraw = true;
            m_scroll.Dock = DockStyle.Bottom;
            // Converts the hundredths back to graph units; only the view start changes, the width
            // stays.
            m_scroll.Scroll += delegate { m_viewStart = m_scroll.Value / 100f; Invalidate(); };
            Controls.Add( m_scroll );
            UpdateScrollBar();
        }

        [DefaultValue( 1f )]
        public float TimeMultiplier {
            get { return m_timeMultiplier; }
            // A zero or negative multiplier falls back to 1, since XToTime, the drag snapping and
            // DrawRuler divide by it.
            set { m_timeMultiplier = value > 0 ? value : 1f; Invalidate(); }
        }

        [DefaultValue( false )]
        public Boolean UseIntegralTime {
            get { return m_useIntegralTime; }
            set { m_useIntegralTime = value; Invalidate(); }
        }

        public void setShowAbsoluteValues( Boolean show ) { m_showAbsoluteValues = show; }

        public void setGraphLength( float length ) { m_graphLength = length; UpdateScrollBar(); }

        public void setViewportGraphspaceWidth( float width ) { m_viewWidth = width; UpdateScrollBar(); }

        public void setDefaultViewportGraphspaceWidth( float width ) { m_defaultViewWidth = width; }

        /// <summary>
        /// For a graph of 100 and a view of 10: LargeChange 1000, SmallChange 100, Maximum 10000.
        /// </summary>
        private void UpdateScrollBar() {
            m_scroll.Minimum = 0;
            m_scroll.LargeChange = Math.Max( 1, (int)( m_viewWidth * 100 ) );
            m_scroll.SmallChange = Math.Max( 1, m_scroll.LargeChange / 10 );
            m_scroll.Maximum = Math.Max( 0, (int)( m_graphLength * 100 ) );
            // Keeps the view from starting past the graph end: with those numbers a start of 95
            // becomes 90; a view wider than the graph starts at 0.
            m_viewStart = Math.Min( m_viewStart, Math.Max( 0f, m_graphLength - m_viewWidth ) );
            // Bounded by Maximum because assigning a Value outside Minimum..Maximum throws.
            m_scroll.Value = Math.Min( m_scroll.Maximum, (int)( m_viewStart * 100 ) );
            Invalidate();
        }

        /// <summary>Removes every widget but the immovable markers and clears the selection.</summary>
        public void Reset() {
            // Immovable markers keep their place across a reset; only the object widgets go.
            m_widgets.RemoveAll( w => !w.immovable );
            m_selected.Clear();
            m_primary = null;
            m_preview = null;
            Invalidate();
        }

        /// <summary>
        /// Adds a widget for parentObj, at the value of its property propertyName, movable between
        /// realMin and realMax; insertIndex -1 appends it.
        /// </summary>
        public TimelineWidget HookupTimelineWidget( WidgetDrawType drawType, Object parentObj, Object userData, Rectangle hitRect,
            Callback selectionCallback, Callback postChangeCallback, Callback preChangeCallback, Callback dragCallback,
            String propertyName, String undoName, int insertIndex, float realMin, float realMax, Boolean selected, int row ) {

            TimelineWidget widget = new TimelineWidget();
            widget.drawType = drawType;
            widget.ParentObj = parentObj;
            widget.UserData = userData;
            widget.hitRect = hitRect;
            widget.selectionCallback = selectionCallback;
            widget.postChangeCallback = postChangeCallback;
            widget.preChangeCallback = preChangeCallback;
            widget.dragCallback = dragCallback;
            widget.propertyName = propertyName;
            widget.undoName = undoName;
            widget.realMin = realMin;
            widget.realMax = realMax;
            widget.row = row;
            // Read by reflection from the property, or a field of that name; a missing member
            // gives 0.
            widget.Value = ReadProperty( parentObj, propertyName );

            // Any index outside 0..Count appends; an earlier index makes the widget paint beneath
            // later ones and be hit after them.
            if ( insertIndex < 0 || insertIndex > m_widgets.Count )
            { m_widgets.Add( widget ); }
            else
            { m_widgets.Insert( insertIndex, widget ); }

            // Joins the current selection without clearing it and without running any selection
            // callback.
            if ( selected )
            {
                m_selected.Add( widget );
                m_primary = widget;
            }
            Invalidate();
            return widget;
        }

        /// <summary>
        /// As HookupTimelineWidget, but when a movable widget of the same row already stands at the
        /// object's value, the object joins that widget, which is returned.
        /// </summary>
        public TimelineWidget HookupAndMaybeMergeTimelineWidget( WidgetDrawType drawType, Object parentObj, Object userData, Rectangle hitRect,
            Callback selectionCallback, Callback postChangeCallback, Callback preChangeCallback, Callback dragCallback,
            String propertyName, String undoName, int insertIndex, float realMin, float realMax, Boolean selected, int row ) {

            float value = ReadProperty( parentObj, propertyName );
            foreach ( TimelineWidget existing in m_widgets )
            {
                // Values must match exactly as floats and the property must be the same; immovable
                // markers never take part.
                if ( !existing.immovable && existing.row == row && existing.Value == value && existing.propertyName == propertyName )
                { return MergeWithExistingWidget( existing, parentObj ); }
            }
            return HookupTimelineWidget( drawType, parentObj, userData, hitRect, selectionCallback, postChangeCallback, preChangeCallback,
                dragCallback, propertyName, undoName, insertIndex, realMin, realMax, selected, row );
        }

        /// <summary>Adds obj to the widget's objects and draws it as merged.</summary>
        public TimelineWidget MergeWithExistingWidget( TimelineWidget widget, Object obj ) {
            // The list starts with the original ParentObj so it holds every object; from then on
            // SetWidgetValue writes through the list instead of ParentObj.
            if ( widget.ParentObjList == null )
            { widget.ParentObjList = new List<Object> { widget.ParentObj }; }
            widget.ParentObjList.Add( obj );
            widget.drawType = WidgetDrawType.GenericMerged;
            Invalidate();
            return widget;
        }

        /// <summary>A marker that the user cannot select or drag; its owner moves it through Value.</summary>
        public TimelineWidget HookupImmovableWidgetMarker( WidgetDrawType drawType, Object obj, Rectangle hitRect, String name, float value ) {
            TimelineWidget widget = new TimelineWidget();
            widget.drawType = drawType;
            widget.ParentObj = obj;
            widget.hitRect = hitRect;
            widget.name = name;
            widget.Value = value;
            // Immovable widgets are skipped by HitTest and StartDrag, survive Reset and are never
            // merged into.
            widget.immovable = true;
            m_widgets.Add( widget );
            Invalidate();
            return widget;
        }

        /// <summary>Shows a preview widget of this look at the clicked time while the object is created.</summary>
        public void SetPreCreationWidgetProperties( WidgetDrawType drawType, Rectangle hitRect ) {
            // Has effect only while Create runs beforeCreationCallback, the one time m_preview is
            // non-null; at other times nothing changes.
            if ( m_preview != null )
            {
                m_preview.drawType = drawType;
                m_preview.hitRect = hitRect;
            }
        }

        /// <summary>The widget selected last, or null.</summary>
        public TimelineWidget GetSelectedWidget() { return m_primary; }

        /// <summary>A copy of the selection.</summary>
        public List<TimelineWidget> GetSelectedWidgets() { return new List<TimelineWidget>( m_selected ); }

        public void SelectWidget( TimelineWidget widget ) {
            SelectWidgets( new List<TimelineWidget> { widget } );
        }

        /// <summary>Replaces the selection and runs the selection callbacks for the last widget.</summary>
        public void SelectWidgets( List<TimelineWidget> widgets ) {
            // Nulls and duplicates are skipped; an empty list clears the selection and still calls
            // applyingSelectionCallback, with null.
            m_selected.Clear();
            m_primary = null;
            foreach ( TimelineWidget w in widgets )
            {
                if ( w != null && !m_selected.Contains( w ) )
                {
                    m_selected.Add( w );
                    m_primary = w;
                }
            }
            ApplySelection();
        }

        private void ApplySelection() {
            // The timeline-wide callback runs before the primary widget's own one.
            if ( applyingSelectionCallback != null )
            { applyingSelectionCallback( this, m_primary ); }
            if ( m_primary != null && m_primary.selectionCallback != null )
            { m_primary.selectionCallback( this, m_primary ); }
            Invalidate();
        }

        /// <summary>Moves every selected widget to value, writes it into their objects and, unless spinning, runs their post-change callbacks.</summary>
        public void UpdateSelectedWidgets( float value, Boolean spinning ) {
            // Each widget gets its own pre-change, write and post-change in turn, and
            // SetWidgetValue opens a separate undo group for each; the value is clamped per
            // widget, so widgets with different ranges can end at different values.
            foreach ( TimelineWidget w in m_selected )
            {
                if ( w.preChangeCallback != null ) { w.preChangeCallback( this, w ); }
                SetWidgetValue( w, value );
                if ( !spinning && w.postChangeCallback != null ) { w.postChangeCallback( this, w ); }
            }
            Invalidate();
        }

        /// <summary>Hands the widget to widgetDeleteCallback and takes it off the timeline.</summary>
        public void DeleteWidget( TimelineWidget widget ) {
            // The callback runs while the widget is still listed and selected; it is removed only
            // afterwards.
            if ( widgetDeleteCallback != null )
            { widgetDeleteCallback( this, widget ); }
            m_widgets.Remove( widget );
            m_selected.Remove( widget );
            if ( m_primary == widget )
            { m_primary = m_selected.Count > 0 ? m_selected[m_selected.Count - 1] : null; }
            Invalidate();
        }

        #endregion

        #region values

        private static float ReadProperty( Object obj, String name ) {
            // A null object or name reads as 0; a property wins over a field of the same name.
            if ( obj == null || name == null ) { return 0f; }
            PropertyInfo p = obj.GetType().GetProperty( name );
            // Convert.ToSingle accepts any numeric member type, so int or double members read as
            // well.
            if ( p != null ) { return Convert.ToSingle( p.GetValue( obj, null ) ); }
            FieldInfo f = obj.GetType().GetField( name );
            return f != null ? Convert.ToSingle( f.GetValue( obj ) ) : 0f;
        }

        private static void WriteProperty( Object obj, String name, float value ) {
            if ( obj == null || name == null ) { return; }
            PropertyInfo p = obj.GetType().GetProperty( name );
            // The value is passed as a boxed float, so reflection rejects a property whose type
            // differs with an ArgumentException.
            if ( p != null ) { p.SetValue( obj, value, null ); return; }
            FieldInfo f = obj.GetType().GetField( name );
            if ( f != null ) { f.SetValue( obj, value ); }
        }

        /// <summary>Clamps the value to the widget's range and writes it into each of its objects in one undo group.</summary>
        private void SetWidgetValue( TimelineWidget w, float value ) {
            // Clamps into the widget's range: with realMin 0 and realMax 5, a value of 7 becomes 5
            // and -1 becomes 0.
            w.Value = Math.Max( w.realMin, Math.Min( w.realMax, value ) );
            // While the group is open hkDataStore.RefsChanged sends no DataChanged, so writing to
            // several merged objects gives no message per object.
            hkUndoSystem.BeginGroup( w.undoName );
            if ( w.ParentObjList != null )
            {
                foreach ( Object obj in w.ParentObjList )
                { WriteProperty( obj, w.propertyName, w.Value ); }
            }
            else
            { WriteProperty( w.ParentObj, w.propertyName, w.Value ); }
            hkUndoSystem.EndGroup( w.undoName );
        }

        /// <summary>
        /// The floor of 0.0001 keeps a zero view width from dividing by zero; an 800-pixel control
        /// showing 10 units gives 80 pixels per unit.
        /// </summary>
        private float PixelsPerSecond { get { return ClientSize.Width / Math.Max( 0.0001f, m_viewWidth ); } }

        /// <summary>
        /// With 80 pixels per unit and a view start of 10, time 12.5 lands at x = 2.5 * 80 = 200;
        /// times before the view give negative x.
        /// </summary>
        private int TimeToX( float time ) { return (int)Math.Round( ( time - m_viewStart ) * PixelsPerSecond ); }

        /// <summary>The time under x, on a whole frame when the time is integral.</summary>
        private float XToTime( int x ) {
            // With integral time and a multiplier of 30, a raw 1.02 becomes round(30.6) / 30 = 31
            // / 30, about 1.033, the nearest frame.
            float time = m_viewStart + x / PixelsPerSecond;
            if ( m_useIntegralTime )
            { time = (float)Math.Round( time * m_timeMultiplier ) / m_timeMultiplier; }
            return time;
        }

        private Rectangle WidgetRect( TimelineWidget w ) {
            // Immovable markers start at 0 and so cross the ruler; the others sit below it in
            // their row.
            int top = w.immovable ? 0 : RulerHeight + 4 + w.row * RowHeight;
            // The preview's hitRect of (-5, 0, 10, 13) gives a 10-pixel box centred on the value.
            return new Rectangle( TimeToX( w.Value ) + w.hitRect.X, top + w.hitRect.Y, w.hitRect.Width, w.hitRect.Height );
        }

        private TimelineWidget HitTest( Point p ) {
            // Walks from the last widget so the one painted on top wins where boxes overlap;
            // immovable ones are passed over.
            for ( int i = m_widgets.Count - 1 ; i >= 0 ; i-- )
            {
                if ( !m_widgets[i].immovable && WidgetRect( m_widgets[i] ).Contains( p ) )
                { return m_widgets[i]; }
            }
            return null;
        }

        #endregion

        #region mouse

        protected override void OnMouseDown( MouseEventArgs e ) {
            base.OnMouseDown( e );
            Focus();
            // Only the left button below the ruler acts; presses in the ruler only take focus.
            if ( e.Button != MouseButtons.Left || e.Y < RulerHeight )
            { return; }

            // Shift or ctrl makes the press additive.
            Boolean add = ( ModifierKeys & ( Keys.Shift | Keys.Control ) ) != 0;
            TimelineWidget hit = HitTest( e.Location );
            if ( hit == null )
            {
                // An additive press on empty space does nothing, leaving the selection as it was;
                // a plain one creates an object there.
                if ( !add )
                { Create( XToTime( e.X ) ); }
                return;
            }

            // An additive press adds the widget if needed and makes it primary; a widget already
            // selected stays selected, there is no toggle.
            if ( add )
            {
                if ( !m_selected.Contains( hit ) ) { m_selected.Add( hit ); }
                m_primary = hit;
                ApplySelection();
            }
            else if ( !m_selected.Contains( hit ) )
            { SelectWidget( hit ); }

            m_mouseDown = true;
            m_dragging = false;
            // Cloning is decided at press time: ctrl must be held then and a clone callback set.
            m_cloneOnDrag = ( ModifierKeys & Keys.Control ) != 0 && cloneCallback != null;
            m_downX = e.X;
            m_downWidget = hit;
        }

        /// <summary>Clears the selection, shows a preview at time and lets the owner create the object there.</summary>
        private void Create( float time ) {
            // Clears the selection first, which runs the selection callbacks with null.
            SelectWidgets( new List<TimelineWidget>() );
            // Negative times, from presses left of the graph start, are moved to 0.
            time = Math.Max( 0f, time );
            m_preview = new TimelineWidget();
            m_preview.Value = time;
            m_preview.hitRect = new Rectangle( -5, 0, 10, 13 );
            if ( beforeCreationCallback != null ) { beforeCreationCallback( this, time ); }
            // Refresh paints at once, so the preview is on screen before afterCreationCallback
            // runs; it is taken away right after.
            Refresh();
            if ( afterCreationCallback != null ) { afterCreationCallback( this, time ); }
            m_preview = null;
            Invalidate();
        }

        protected override void OnMouseMove( MouseEventArgs e ) {
            base.OnMouseMove( e );
            if ( !m_mouseDown )
            { return; }
            if ( !m_dragging )
            {
                // Under 3 pixels of movement the press still counts as a click.
                if ( Math.Abs( e.X - m_downX ) < 3 )
                { return; }
                StartDrag();
            }
            // The offset is taken from the press position and added to each widget's start value,
            // so moves do not build up rounding: 40 pixels at 80 pixels per unit adds 0.5.
            float delta = ( e.X - m_downX ) / PixelsPerSecond;
            for ( int i = 0 ; i < m_dragWidgets.Count ; i++ )
            {
                TimelineWidget w = m_dragWidgets[i];
                float value = m_dragStartValues[i] + delta;
                // Snapping is applied to each widget's final value, the same frame rounding as in
                // XToTime.
                if ( m_useIntegralTime )
                { value = (float)Math.Round( value * m_timeMultiplier ) / m_timeMultiplier; }
                SetWidgetValue( w, value );
                // The drag callback runs after every move, once per widget.
                if ( w.dragCallback != null ) { w.dragCallback( this, w ); }
            }
            Invalidate();
        }

        /// <summary>Collects the selected widgets to move; with ctrl held their clones are moved instead and become the selection.</summary>
        private void StartDrag() {
            m_dragging = true;
            m_dragWidgets.Clear();
            m_dragStartValues.Clear();
            // A copy, since cloning replaces the contents of m_selected below.
            List<TimelineWidget> moving = GetSelectedWidgets();
            if ( m_cloneOnDrag )
            {
                List<TimelineWidget> clones = new List<TimelineWidget>();
                foreach ( TimelineWidget w in moving )
                {
                    // Null returns are skipped; the clones become the selection at once, but the
                    // selection callbacks run only at mouse up.
                    TimelineWidget clone = cloneCallback( this, w );
                    if ( clone != null ) { clones.Add( clone ); }
                }
                moving = clones;
                m_selected.Clear();
                m_selected.AddRange( clones );
                m_primary = clones.Count > 0 ? clones[clones.Count - 1] : null;
            }
            foreach ( TimelineWidget w in moving )
            {
                // Pre-change callbacks run once when the drag starts, not per move; immovable
                // widgets are left out.
                if ( w.immovable ) { continue; }
                if ( w.preChangeCallback != null ) { w.preChangeCallback( this, w ); }
                m_dragWidgets.Add( w );
                m_dragStartValues.Add( w.Value );
            }
        }

        protected override void OnMouseUp( MouseEventArgs e ) {
            base.OnMouseUp( e );
            if ( !m_mouseDown )
            { return; }
            m_mouseDown = false;
            if ( m_dragging )
            {
                // Post-change callbacks run once per widget when the drag ends, though each move
                // wrote the value in its own undo group.
                foreach ( TimelineWidget w in m_dragWidgets )
                {
                    if ( w.postChangeCallback != null ) { w.postChangeCallback( this, w ); }
                }
                m_dragWidgets.Clear();
                m_dragStartValues.Clear();
                // Selection callbacks for the clones, which were selected silently in StartDrag.
                if ( m_cloneOnDrag ) { ApplySelection(); }
            }
            else if ( ( ModifierKeys & ( Keys.Shift | Keys.Control ) ) == 0 && m_selected.Count > 1 )
            { SelectWidget( m_downWidget ); }
            m_dragging = false;
            Invalidate();
        }

        #endregion

        #region drawing

        protected override void OnPaint( PaintEventArgs e ) {
            base.OnPaint( e );
            Graphics g = e.Graphics;
            DrawRuler( g );

            // The preview is added last so it is painted over every widget.
            List<TimelineWidget> draw = new List<TimelineWidget>( m_widgets );
            if ( m_preview != null ) { draw.Add( m_preview ); }
            foreach ( TimelineWidget w in draw )
            {
                Rectangle r = WidgetRect( w );
                // Current widgets skip the selection colour, outline and count.
                if ( w.drawType == WidgetDrawType.Current )
                {
                    g.FillRectangle( Brushes.Red, r );
                    continue;
                }
                // Selection colour wins over the merged colour.
                Boolean selected = m_selected.Contains( w ) || w.drawType == WidgetDrawType.GenericSelected;
                Brush fill = selected ? Brushes.Orange : ( w.drawType == WidgetDrawType.GenericMerged ? Brushes.SteelBlue : Brushes.LightSteelBlue );
                if ( w.m_negated )
                { g.DrawRectangle( Pens.Black, r ); }
                else
                {
                    g.FillRectangle( fill, r );
                    g.DrawRectangle( Pens.DimGray, r );
                }
                // A count shows only for merged widgets whose draw type is in GroupingsFilter.
                if ( showGroupings && w.ParentObjList != null && GroupingsFilter.Contains( w.drawType ) )
                { g.DrawString( w.ParentObjList.Count.ToString(), Font, Brushes.Black, r.Right + 1, r.Top ); }
            }
        }

        /// <summary>Ticks every 1, 2 or 5 times a power of ten of the shown unit (frames when integral), at least 50 pixels apart.</summary>
        private void DrawRuler( Graphics g ) {
            // With integral time the ruler counts frames, so one unit is 1 / multiplier of graph
            // space.
            float multiplier = m_useIntegralTime ? m_timeMultiplier : 1f;
            float pixelsPerUnit = PixelsPerSecond / multiplier;
            // Starts from the power of ten under the needed spacing, then tries double and five
            // times: at 20 pixels per unit, 50 / 20 = 2.5 gives step 1, then 2 at 40 pixels, then
            // 5 at 100 pixels.
            double step = Math.Pow( 10, Math.Floor( Math.Log10( 50 / pixelsPerUnit ) ) );
            if ( step * pixelsPerUnit < 50 ) { step *= 2; }
            if ( step * pixelsPerUnit < 50 ) { step *= 2.5; }
            // Frame steps are whole numbers and never below 1.
            if ( m_useIntegralTime ) { step = Math.Max( 1, Math.Round( step ) ); }

            using ( Pen pen = new Pen( ForeColor ) )
            {
                g.DrawLine( pen, 0, RulerHeight, ClientSize.Width, RulerHeight );
                // The first tick is the first multiple of step at or after the view start, in
                // ruler units.
                double first = Math.Ceiling( m_viewStart * multiplier / step ) * step;
                // Ticks go on until one falls past the right edge of the control.
                for ( double unit = first ; ( unit / multiplier - m_viewStart ) * PixelsPerSecond <= ClientSize.Width ; unit += step )
                {
                    int x = TimeToX( (float)( unit / multiplier ) );
                    g.DrawLine( pen, x, RulerHeight - 6, x, RulerHeight );
                    // Frame labels are whole numbers; second labels keep up to three decimals.
                    g.DrawString( unit.ToString( m_useIntegralTime ? "0" : "0.###" ), Font, Brushes.Black, x + 1, 0 );
                }
            }
        }

        #endregion
    }
}
