/*
 * Edits one sequence object from the shared data store through two views: a curve graph whose add,
 * delete and edit callbacks write float-curve points back into the sequence, and an event timeline
 * whose create, clone, delete and selection callbacks create, remove, re-time or re-target event
 * triggers. Populate, handed to the scratch-pad base for both of its callbacks, rebuilds the
 * variables grid, the graph and the timeline from the sequence, so the views are redrawn from the
 * data rather than holding it. User edits to the data are bracketed by matching named undo
 * BeginGroup and EndGroup calls, while automatic cleanup deletions switch undo off around
 * themselves. The spinnerChanging flag keeps the time spinner and the timeline from feeding
 * changes back into each other. A global message pump delivers key presses, playback time and
 * configuration changes to MyOnMessage.
 */
namespace LanroRen {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Derives from the scratch-pad base; Init in the constructor passes it the sequence type and
    /// the Populate callback, and GetSequence reads the edited node back out of the base's
    /// m_nodeRef.
    /// </summary>
    public class hkSequenceEditor2 : hkScratchPadBase {
        #region editor2Code

        /// <summary>
        /// Re-entrancy guard: it is true while code writes to the spinner or pushes the spinner
        /// value into the timeline, so EventSpinnerValueChangedCallback and UpdateEventTabControls
        /// return early instead of triggering each other in a loop.
        /// </summary>
        private Boolean spinnerChanging = false;
        /// <summary>
        /// Set by TimeElapsedFocus when the graph is hovered in graph mode 0; while true,
        /// MyOnMessage forwards playback time to the graph.
        /// </summary>
        private Boolean m_graph1focused;
        /// <summary>
        /// Current-time marker on the event timeline, created lazily by the first playback-time
        /// message in MyOnMessage.
        /// </summary>
        private hkClipTimeline.TimelineWidget m_VerticalTimeBar;

        #region hkClipTimeline callbacks

        /// <summary>
        /// Timeline delete callback. A widget can carry several triggers (ParentObjList) or a
        /// single one (ParentObj); every trigger it carries is deleted inside one undo group, so a
        /// single undo brings back all of them. Objects that are not triggers are skipped.
        /// </summary>
        private void WidgetDeleteCallback( hkClipTimeline timeline, hkClipTimeline.TimelineWidget widget ) {

            if ( widget == null )
            { return; }

            hkUndoSystem.BeginGroup( "Remove Event Trigger Time from Event Sequence" );
            {
                if ( widget.ParentObjList != null )
                {
                    foreach ( Object obj in widget.ParentObjList )
                    {
                        var trigger = obj as hkEventTrigger;
                        if ( trigger != null )
                        { hkDataStore.DeleteObject( trigger ); }
                    }
                }
                else
                {
                    var trigger = widget.ParentObj as hkEventTrigger;
                    if ( trigger != null )
                    { hkDataStore.DeleteObject( trigger ); }
                }
            }
            hkUndoSystem.EndGroup( "Remove Event Trigger Time from Event Sequence" );

            hkEventTimeline.Invalidate();
        }

        /// <summary>
        /// Post-change callback for trigger widgets: after the timeline changes a widget, the
        /// selected-item controls are reloaded from it.
        /// </summary>
        private void EventPostChangeCallback( hkClipTimeline timeline, hkClipTimeline.TimelineWidget widget ) {

            UpdateEventTabControls( widget );
        }

        /// <summary>
        /// Selection callback: loads the controls from the given widget, then compares every other
        /// selected widget against it when more than one is selected. A differing time colours the
        /// spinner background and a differing event shows "(Multiple)". Example: triggers at 1.0,
        /// 1.0 and 2.5 turn the spinner coloured; if all use the same event the name stays as
        /// loaded.
        /// </summary>
        private void UpdateEventCallback( hkClipTimeline timeline, hkClipTimeline.TimelineWidget widget ) {
            UpdateEventTabControls( widget );
            // Reset to the plain background first, so a single selection, or several widgets at
            // one time, leaves no colour from an earlier mixed selection.
            timeSpinner.ShowPlainBG();

            var widgetList = timeline.GetSelectedWidgets();
            if ( widgetList.Count > 1 ) {
                var time = widget.Value;
                var trigger = widget.ParentObj as hkEventTrigger;
                var evt = trigger.Event.QuickDeref( 0 );
                foreach ( var wid in widgetList ) {
                    if ( time != wid.Value ) { timeSpinner.ShowColoredBG(); }
                    var evTrigger = wid.ParentObj as hkEventTrigger;
                    if ( evTrigger != null )
                    { if ( evTrigger.Event.QuickDeref( 0 ) != evt ) { eventNameTextBox.Text = "(Multiple)"; } }
                }
            }
        }

        /// <summary>
        /// Returns true only when the widget wraps a trigger. A null widget blanks the event name
        /// and zeroes the spinner; a widget that wraps something else returns false and leaves the
        /// controls as they are.
        /// </summary>
        private Boolean UpdateEventTabControls( hkClipTimeline.TimelineWidget widget ) {  //Boolean= true if proper
            if ( widget != null )
            {
                var trigger = widget.ParentObj as hkEventTrigger;
                if ( trigger != null )
                {
                    selectedItemGroupBox.Enabled = true;
                    eventNameTextBox.Text = trigger.Event.Deref( 0 ).Name;

                    // Skipped while the spinner is already being changed, so writing Value here
                    // does not re-enter EventSpinnerValueChangedCallback and move the selected
                    // widgets.
                    if ( !spinnerChanging )
                    {
                        spinnerChanging = true;
                        timeSpinner.ShowGraph = false;
                        // The spinner's current and default ranges are copied from the widget's
                        // real range; sensitivity is twenty times the upper bound, so a widget
                        // with realMax 10 gets a sensitivity of 200.
                        timeSpinner.CurrentMin = (Decimal)widget.realMin;
                        timeSpinner.CurrentMax = (Decimal)widget.realMax;
                        timeSpinner.DefaultMin = (Decimal)widget.realMin;
                        timeSpinner.DefaultMax = (Decimal)widget.realMax;
                        timeSpinner.Sensitivity = (Decimal)widget.realMax * 20;
                        // Maximum and Minimum are widened before Value is assigned, since the
                        // designer leaves them at 1 and 0 and trigger times can lie outside that.
                        timeSpinner.Maximum = 99999;
                        timeSpinner.Minimum = -99999;
                        timeSpinner.Value = (Decimal)trigger.Time;
                        spinnerChanging = false;
                    }
                    return true;
                }
            }
            else
            {
                eventNameTextBox.Text = "";
                if ( !spinnerChanging ) {
                    spinnerChanging = true;
                    timeSpinner.Value = 0;
                    spinnerChanging = false;
                }
            }
            return false;
        }

        #region eventTimeline buttons

        /// <summary>
        /// Spinner ValueChanged handler. When the user changes the value and a widget is selected,
        /// every selected widget is moved to the new time; changes made by code are ignored through
        /// the guard. With no selected widget nothing happens.
        /// </summary>
        private void EventSpinnerValueChangedCallback( Object sender, EventArgs e ) {
            if ( spinnerChanging ) { return; }
            hkClipTimeline.TimelineWidget widget = hkEventTimeline.GetSelectedWidget();
            if ( widget != null )
            {
                CustomControls.hkSpinnerControl spin = (CustomControls.hkSpinnerControl)sender;
                // The guard stays set across UpdateSelectedWidgets, so any selection callbacks it
                // raises do not rewrite the spinner mid-change.
                spinnerChanging = true;
                hkEventTimeline.UpdateSelectedWidgets( (float)spin.Value, spin.Spinning );
                spinnerChanging = false;
                hkEventTimeline.Invalidate();
            }
        }

        /// <summary>
        /// Runs before the timeline creates a widget, giving the preview the same generic draw type
        /// and the same 10-by-13 hit rectangle, offset 5 left of the time, that real trigger
        /// widgets use.
        /// </summary>
        private void preCreateEventCallback( hkClipTimeline timeline, float value ) {

            hkEventTimeline.SetPreCreationWidgetProperties( hkClipTimeline.WidgetDrawType.Generic, new Rectangle( -5, 0, 10, 13 ) );
            hkEventTimeline.Invalidate();
        }

        /// <summary>
        /// Clone callback. The source trigger's owning sequence is found through its first parent
        /// reference and its event through its event reference; if either is missing, null is
        /// returned and nothing is created. Otherwise a new trigger is created in the sequence's
        /// file, linked to the same event, appended to the sequence's trigger list and given the
        /// source widget's time, all inside one undo group, and a new widget is hooked up for it.
        /// </summary>
        private hkClipTimeline.TimelineWidget CloneCallback( hkClipTimeline timeline, hkClipTimeline.TimelineWidget widget ) {
            if ( widget == null )
            { return null; }

            // Upper time bound handed to the new widget; the lower bound passed alongside it is 0.
            float end = 99999f;
            hkEvent evnt = null;
            hkSequence seq = null;

            hkEventTrigger trigger = widget.ParentObj as hkEventTrigger;
            if ( trigger != null )
            {
                seq = trigger.ParentNodes.GetRef( 0 ).OwnerObj as hkSequence;
                evnt = trigger.Event.QuickDeref( 0 );
            }

            if ( seq == null || evnt == null )
            { return null; }

            hkClipTimeline.TimelineWidget newWidget = null;
            hkUndoSystem.BeginGroup( "Add New Event Time to Sequence" );
            {
                int cnt = 0;
                hkRefMaker<hkEventTrigger> refMaker = seq.EventTriggers;
                hkRefFile refFile = seq.ParentFile.Deref( 0 );

                hkEventTrigger newTrigger = (hkEventTrigger)( hkDataStore.CreateObjects( typeof( hkEventTrigger ), refFile, 50, ref cnt ) );
                // The new trigger is linked to the event and then appended to the sequence, so it
                // is complete before it joins the sequence's trigger list.
                newTrigger.Event.AddRef( evnt.ParentNodes );
                refMaker.AddRef( newTrigger.ParentNodes );

                newTrigger.Time = widget.Value;

                if ( newTrigger != null ) {
                    if ( newWidget != null )
                    { newWidget = hkEventTimeline.MergeWithExistingWidget( newWidget, newTrigger ); }

                    else
                    {
                        newWidget = hkEventTimeline.HookupTimelineWidget(
                            widget.drawType, newTrigger, null, new Rectangle( -5, 0, 10, 13 ),
                            new hkClipTimeline.Callback( UpdateEventCallback ), new hkClipTimeline.Callback( EventPostChangeCallback ),
                            null, null, "Time", "Time Value Changed", -1, 0f, end, true, 0 );
                    }

                    // A trigger at time 0 that is flagged relative-to-end is the one case where
                    // the new widget is marked negated.
                    if ( newTrigger.Time == 0 && newTrigger.UseRelativeToEnd )
                    { newWidget.m_negated = true; }
                }
            }
            hkUndoSystem.EndGroup( "Add New Event Time to Sequence" );

            return newWidget;
        }

        /// <summary>
        /// Creation callback: after the user creates a point on the timeline, a dialog lists the
        /// events of the sequence's file sorted by the item comparer. On OK with a selection, a
        /// trigger is created, appended to the sequence, linked to the chosen event and given the
        /// clicked time, then a widget is hooked up and selected. Cancel or an empty selection only
        /// disposes the dialog. UpdateTimelineProperties runs at the end in every case, even with
        /// no sequence.
        /// </summary>
        private void CreateEventCallback( hkClipTimeline timeline, float value ) {

            hkSequence seq = GetSequence();
            if ( seq != null )
            {

                hkRefMaker<hkEventTrigger> refMaker = seq.EventTriggers;
                hkRefFile refFile = seq.ParentFile.Deref( 0 );

                hkSelectObjectsForm form = new hkSelectObjectsForm( "Select Event", false, false, true, hkClassEnum.hkEvent, refFile );

                List<hkIRefFileItem> items = refFile.EnumItems( typeof( hkEvent ), "", 1, 1 );
                items.Sort( new hkIRefFileItemComparer() );
                hkSelectObjectsForm.AppendList( form.TargetList, items );

                if ( form.ShowDialog() == DialogResult.OK && form.NewSelectionTargets.Count > 0 &&
                    form.NewSelectionTargets[0] != null ) {

                    hkUndoSystem.BeginGroup( "Add New Event Time to Sequence" );

                    hkEvent evnt = form.NewSelectionTargets[0].OwnerObj as hkEvent;
                    string eventName = evnt.Name;

                    hkEventTrigger newTrigger = (hkEventTrigger)hkDataStore.CreateObject( typeof( hkEventTrigger ), refFile, 50 );

                    refMaker.AddRef( newTrigger.ParentNodes );

                    // The event is looked up again by name in the sequence's file and that item is
                    // linked, not the dialog's object; an empty result throws.
                    List<hkIRefFileItem> events = refFile.EnumItems( typeof( hkEvent ), eventName, 1, 1 );
                    if ( events.Count == 0 ) { throw new Exception( "Event could not be located, this should not happen." ); }
                    hkEvent newEvent = events[0] as hkEvent;
                    newTrigger.Event.AddRef( newEvent.ParentNodes );

                    // The trigger was appended last, so index RefCount - 1 reads it back: with 3
                    // triggers before the click it is index 3.
                    hkEventTrigger addedTrigger = refMaker.Deref( refMaker.RefCount - 1 );
                    addedTrigger.Time = value;

                    // The undo group closes here, before the widget is hooked up, so only the data
                    // changes belong to the undoable step.
                    hkUndoSystem.EndGroup( "Add New Event Time to Sequence" );

                    // Register the new widget with the timeline object visually
                    if ( addedTrigger != null ) {
                        // Create and put a widget in the timeline
                        float end = 99999f;
                        // Unlike the widgets made in CloneCallback and PopulateEventGraph, this
                        // one gets no post-change callback.
                        hkClipTimeline.TimelineWidget widget = hkEventTimeline.HookupTimelineWidget(
                            hkClipTimeline.WidgetDrawType.Generic, addedTrigger, null, new Rectangle( -5, 0, 10, 13 ),
                            new hkClipTimeline.Callback( UpdateEventCallback ), null, null, null, "Time", "Time Value Changed", -1, 0f, end, false, 0 );
                        hkEventTimeline.SelectWidget( widget );
                        hkEventTimeline.Invalidate();
                    }

                    form.Dispose();
                }
                else
                { form.Dispose(); }
            }
            UpdateTimelineProperties();
        }
        #endregion

        #endregion

        #region editor2GraphCallbacks
        /// <summary>
        /// Graph add-point callback, acting only in graph mode 0. A point is created in the
        /// sequence's file and either appended to the curve (middleIndex -1) or inserted at
        /// middleIndex, so the curve's list keeps the order the graph used; time and value are set
        /// after linking, all in one undo group.
        /// </summary>
        protected void AddPointCallback( int graphMode, int curveIndex, int middleIndex, float x, float y ) {
            hkSequence seq = GetSequence();

            if ( graphMode == 0 )
            {
                hkUndoSystem.BeginGroup( "Add Time/Value Pair to Sequence" );
                hkFloatCurve curve = seq.FloatCurves.Deref( curveIndex );
                hkFloatCurvePoint point = (hkFloatCurvePoint)( hkDataStore.CreateObject( typeof( hkFloatCurvePoint ), seq.ParentFile.Deref( 0 ), 50 ) );
                if ( middleIndex == -1 )
                { curve.CurvePoints.AddRef( point.ParentNodes ); }
                else { curve.CurvePoints.InsertRef( middleIndex, point.ParentNodes ); }
                point.Time = x;
                point.Value = y;

                hkUndoSystem.EndGroup( "Add Time/Value Pair to Sequence" );
            }
        }

        /// <summary>
        /// Graph delete-point callback, mode 0 only: the graph's curve and point indices are used
        /// directly on the sequence's curve list and that curve's point list, and the point is
        /// deleted inside an undo group.
        /// </summary>
        protected void DelPointCallback( int graphMode, int curveIndex, int pointIndex ) {
            hkSequence seq = GetSequence();

            if ( graphMode == 0 )
            {
                hkFloatCurve curve = seq.FloatCurves.Deref( curveIndex );

                hkUndoSystem.BeginGroup( "Remove Variable Point from Sequence" );
                hkFloatCurvePoint point = curve.CurvePoints.Deref( pointIndex );
                hkDataStore.DeleteObject( point );
                hkUndoSystem.EndGroup( "Remove Variable Point from Sequence" );
            }
        }

        /// <summary>
        /// Graph edit-point callback, mode 0 only: the indexed point takes the graph's new x as its
        /// time and y as its value in one undo group.
        /// </summary>
        protected void EditPointCallback( int graphMode, int curveIndex, int pointIndex, float x, float y ) {
            hkSequence seq = GetSequence();

            if ( graphMode == 0 )
            {
                hkUndoSystem.BeginGroup( "Edit Variable Point" );
                hkFloatCurve curve = seq.FloatCurves.Deref( curveIndex );
                hkFloatCurvePoint point = curve.CurvePoints.Deref( pointIndex );
                point.Time = x;
                point.Value = y;
                hkUndoSystem.EndGroup( "Edit Variable Point" );
            }
        }

        /// <summary>
        /// Mirrors the graph's coordinates into the two text boxes in mode 0; the string
        /// concatenation formats the floats with the current culture.
        /// </summary>
        protected void UpdateTextValsCallback( int graphMode, float x, float y ) {
            if ( graphMode == 0 )
            {
                textBox_varTime.Text = "" + x;
                textBox_varVal.Text = "" + y;
            }
        }
        #endregion
        #region eventTimelineCallbacks
        /// <summary>
        /// Receiver for the global message pump. A key press returns true when OnGlobalKeyDown
        /// handled it; every other path returns null. Playback messages carry the elapsed time as a
        /// float in parm1, and configuration messages reload zoom direction and time-display
        /// settings.
        /// </summary>
        public Object MyOnMessage( Object sender, String message, Object parm1, Object parm2, Object parm3 ) {
            if ( message == "KeyDown" )
            { if ( OnGlobalKeyDown( parm1 as KeyEventArgs ) ) { return true; } }
            else if ( message == "PlaybackControlElapsedTimeChange" ) {
                if ( m_graph1focused )
                { hkSequenceEditor2Graph1.ElapsedTime = (float)parm1; }

                // The first playback message only creates the marker, starting at 0, and does not
                // apply parm1; from the second message on the marker follows the playback time.
                if ( m_VerticalTimeBar == null )
                {
                    m_VerticalTimeBar =

                   hkEventTimeline.HookupImmovableWidgetMarker(
                        hkClipTimeline.WidgetDrawType.Current, null,
                        new Rectangle( 0, 0, 3, 60), "Current Time", 0.0f );

                    // The marker's range of 0 to 100000 is set on every message and matches the
                    // graph length given to the timeline in the constructor.
                    m_VerticalTimeBar.realMax = 100000;
                    m_VerticalTimeBar.realMin = 0;
                }
                else {
                    m_VerticalTimeBar.realMax = 100000;
                    m_VerticalTimeBar.realMin = 0;
                    m_VerticalTimeBar.Value = (float)parm1;
                    hkEventTimeline.Invalidate();
                }
            }
            else if ( message == "ConfigLoaded" || message == "ConfigEdited" ) {
                // The unboxing cast throws if the configuration holds anything other than a
                // Boolean under that key.
                hkSequenceEditor2Graph1.ReverseZoomDirection = (Boolean)hkDataStore.Config.GetValue( "General.ReverseZoomDirection" );

                UpdateTimelineProperties();

                //this line is here only to update the timeline when changing the playback options in the config file
                hkEventTimeline.Invalidate();
            }
            return null;
        }

        #endregion

        #endregion

        #region regular code

        hkClipTimeline hkEventTimeline;
        private System.Windows.Forms.GroupBox selectedItemGroupBox;
        private CustomControls.hkSpinnerControl timeSpinner;
        private CustomControls.hkLabel eventNameTextBox;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button LoadEventSequencesButton;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ImageList assignToCharButtonImageList1;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.DataGridViewTextBoxColumn NodeName;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.Button chooseButton;
        private System.Windows.Forms.CheckBox showEventNamesCheckBox;

        /// <summary>
        /// Triggers found in the global selection by callbackEventTriggerMonitor;
        /// PopulateEventGraph reads them to reselect their widgets after a rebuild and then empties
        /// the list.
        /// </summary>
        private List<hkBaseNode> lastSelectedTriggers = new List<hkBaseNode>();

        /// <summary>
        /// Builds the controls and wires every callback; undo recording is switched off before any
        /// of it runs, and this constructor does not switch it back on.
        /// </summary>
        public hkSequenceEditor2() {
            hkUndoSystem.Disable();

            InitializeComponent();

            #region editor2Graph Controls
            hkSequenceEditor2Graph1.SetAddPointCallBack( new hkSequenceEditor2Graph.AddPointCallback( AddPointCallback ) );
            hkSequenceEditor2Graph1.SetDelPointCallBack( new hkSequenceEditor2Graph.DelPointCallback( DelPointCallback ) );
            hkSequenceEditor2Graph1.SetEditPointCallBack( new hkSequenceEditor2Graph.EditPointCallback( EditPointCallback ) );
            hkSequenceEditor2Graph1.SetUpdateTextValsCallBack( new hkSequenceEditor2Graph.UpdateTextValsCallback( UpdateTextValsCallback ) );

            // The designer leaves this at null; it is set to the editor here after the graph
            // callbacks are attached.
            hkSequenceEditor2Graph1.Parent = this;

            variablesGrid.CurrentCellChanged += new EventHandler( VarCellChanged );
            hkSequenceEditor2Graph1.MouseHover += new EventHandler( TimeElapsedFocus );

            #endregion

            #region editor2Timeline controls

            // Crop markers are hidden and times are shown relative rather than absolute.
            hkEventTimeline.showCropMarkers = false;
            hkEventTimeline.setShowAbsoluteValues( false );

            // Callbacks
            hkEventTimeline.afterCreationCallback = new hkClipTimeline.CreationCallback( CreateEventCallback );
            hkEventTimeline.beforeCreationCallback = new hkClipTimeline.CreationCallback( preCreateEventCallback );
            hkEventTimeline.applyingSelectionCallback = new hkClipTimeline.Callback( UpdateEventCallback );
            hkEventTimeline.widgetDeleteCallback = new hkClipTimeline.Callback( WidgetDeleteCallback );
            hkEventTimeline.cloneCallback = new hkClipTimeline.CloneCallback( CloneCallback );

            //Graph Control
            hkEventTimeline.setGraphLength( 100000f );
            hkEventTimeline.setViewportGraphspaceWidth( 10f );
            hkEventTimeline.setDefaultViewportGraphspaceWidth( 10f );

            // Overlay
            hkEventTimeline.showGroupings = true;
            // Generic widgets in their plain, selected and merged draw states are the ones drawn
            // with groupings.
            hkEventTimeline.GroupingsFilter.Add( hkClipTimeline.WidgetDrawType.Generic );
            hkEventTimeline.GroupingsFilter.Add( hkClipTimeline.WidgetDrawType.GenericSelected );
            hkEventTimeline.GroupingsFilter.Add( hkClipTimeline.WidgetDrawType.GenericMerged );

            //Tab and spinner controls
            timeSpinner.SensitivityIsRelativeToRange = true;
            // In the decimal bit layout the fourth element holds the scale in its third byte;
            // 131072 is scale 2, so the increment is 1 / 100 = 0.01.
            timeSpinner.Increment = new Decimal( new int[] {
			1,
			0,
			0,
			131072});
            timeSpinner.DecimalPlaces = 3;
            // 65536 is scale 1 with a zero mantissa, so the value is 0.0.
            timeSpinner.Value = new decimal( new int[] {
			0,
			0,
			0,
			65536});

            // The handler is attached after the initial value is set, so that assignment does not
            // run EventSpinnerValueChangedCallback.
            timeSpinner.ValueChanged += new EventHandler( EventSpinnerValueChangedCallback );

            #endregion
            #region editor2TB controls
            textBox_varTime.KeyDown += new KeyEventHandler( VarTimeOnKeyDown );
            textBox_varVal.KeyDown += new KeyEventHandler( VarValOnKeyDown );
            #endregion

            hkMessagePump.AddReceiver( new hkMessagePump.Callback( MyOnMessage ) );

            // The same Populate method is passed for both base callbacks, so either one rebuilds
            // the whole panel.
            base.Init( typeof( LanroRen.hkSequence ), this.scratchPadBar, new hkScratchPadBase.Callback( Populate ), new hkScratchPadBase.Callback( Populate ) );

            #region event timeline callbacks
            base.SetNodeTestCallback( new hkScratchPadBase.NodeTestCallback( callbackEventTriggerMonitor ) );
            #endregion
        }

        /// <summary>
        /// Node-test callback: scans the global selection for triggers whose first parent is a
        /// sequence, records each such trigger and each owning sequence once, and returns the
        /// sequences. Example: two selected triggers in sequence A and one in B give [A, B] and
        /// three recorded triggers. With no match the trigger list is emptied and null is returned.
        /// </summary>
        private List<hkBaseNode> callbackEventTriggerMonitor() {
            lastSelectedTriggers.Clear();
            List<hkBaseNode> parents = new List<hkBaseNode>();

            for ( int i = 0 ; i < hkDataStore.Selections.RefCount ; i++ ) {

                hkBaseNode node = hkDataStore.Selections.QuickDeref( i );
                if ( node != null ) {

                    hkEventTrigger trigger = node as hkEventTrigger;
                    if ( trigger != null ) {


                        // Point to this hkSequence which owns this hkEventTrigger
                        hkBaseNode owner = trigger.ParentNodes.QuickDeref( 0 );
                        if ( owner is hkSequence ) {
                            if ( !parents.Contains( owner ) ) {
                                parents.Add( owner );
                            }
                            lastSelectedTriggers.Add( trigger );
                        }
                    }
                }
            }

            if ( parents.Count > 0 ) {
                return parents;
            }
            else {
                lastSelectedTriggers.Clear();
                return null;
            }
        }

        #region scratchPad callbacks
        /// <summary>
        /// Returns null when the base's first node reference is empty or is not a sequence.
        /// </summary>
        protected hkSequence GetSequence() { return m_nodeRef.QuickDeref( 0 ) as hkSequence; }
        #endregion
        #region populate and variable grid

        /// <summary>
        /// Rebuilds all views from the sequence. The grid row in use is remembered and restored,
        /// and m_initializing stays true for the whole rebuild. Corrupted trigger references are
        /// removed before the timeline is rebuilt, and time units are applied before the widgets
        /// are hooked up.
        /// </summary>
        protected void Populate() {
            hkSequence seq = GetSequence();

            int priorCurveRowIndex = -1;
            if ( variablesGrid.CurrentCell != null ) {
                priorCurveRowIndex = variablesGrid.CurrentCell.RowIndex;
            }

            m_initializing = true;
            hkCharacter activeCharacter = hkDataStore.CurrentCharacter.QuickDeref( 0 );
            // With no current character the button image is left unchanged; otherwise it shows the
            // un-assign image only when the character uses this exact sequence with UseSequence
            // on.
            if ( activeCharacter != null ) {
                hkSequence sequence = activeCharacter.Sequence.QuickDeref( 0 );
                if ( sequence == seq && activeCharacter.UseSequence ) {
                    assignToCharacterButton.ImageKey = "UnAssignSeqToChar";
                }
                else {
                    assignToCharacterButton.ImageKey = "AssignSeqToChar";
                }
            }
            PopulateVariablesGrid( priorCurveRowIndex, false );
            this.hkSequenceEditor2Graph1.Configure();
            this.PopulateVarGraph();

            CleanCorruptedEvents(); // gets rid of bad events in any sequence

            UpdateTimelineProperties();
            this.PopulateEventGraph();

            m_initializing = false;
        }

        /// <summary>
        /// Clears the graph, then adds one graph curve per curve reference, with the resolving
        /// points of a resolving curve in list order; a reference that does not resolve adds an
        /// empty curve so graph curves keep the grid's row indices.
        /// </summary>
        protected void PopulateVarGraph()
        {
            hkSequence seq = GetSequence();

            this.hkSequenceEditor2Graph1.ClearAllCurves();
            for (int i = 0; i < seq.FloatCurves.RefCount; i++)
            {
                hkFloatCurve curve = seq.FloatCurves.QuickDeref(i);

                int c = this.hkSequenceEditor2Graph1.AddCurve();
                if (curve != null)
                {
                    for (int j = 0; j < curve.CurvePoints.RefCount; j++)
                    {
                        hkFloatCurvePoint point = curve.CurvePoints.QuickDeref(j);
                        if (point != null)
                        {
                            this.hkSequenceEditor2Graph1.AddPoint(point.Time, point.Value, c);
                        }
                    }
                }
            }

            this.Invalidate();
        }

        /// <summary>
        /// Removes trigger references whose namespace is "Unknown" and whose target is missing,
        /// with undo switched off so the cleanup is not an undoable step.
        /// </summary>
        protected void CleanCorruptedEvents()
        {
            hkSequence seq = GetSequence();

            for (int i = 0; i < seq.EventTriggers.RefCount; i++)
            {
                seq.EventTriggers.QuickDeref(i);

                if (seq.EventTriggers.RefNamespace(i) == "Unknown" && seq.EventTriggers.RefMissing(i))
                {
                    hkUndoSystem.Disable();
                    seq.EventTriggers.RemoveRefAt(i);
                    hkUndoSystem.Enable();
                    // RemoveRefAt shifts later references down by one, so the index is stepped
                    // back to test the one that moved into this slot. Example: references [ok,
                    // bad, bad, ok] remove index 1, then index 1 again, ending as [ok, ok].
                    i--;
                }
            }
        }

        /// <summary>
        /// Resets the timeline and hooks up a widget for each trigger that resolves, letting the
        /// timeline merge triggers into a shared widget. Widgets whose triggers were recorded by
        /// callbackEventTriggerMonitor are collected once each and reselected afterwards.
        /// </summary>
        protected void PopulateEventGraph()
        {
            hkSequence seq = GetSequence();
            // clear the graph in prep for refreshing
            this.hkEventTimeline.Reset();

            List<hkClipTimeline.TimelineWidget> widgetsToReselect = new List<hkClipTimeline.TimelineWidget>();

            for (int i = 0; i < seq.EventTriggers.RefCount; i++)
            {
                hkEventTrigger trigger = seq.EventTriggers.QuickDeref(i);
                if (trigger != null)
                {
                    float end = 99999;
                    hkClipTimeline.TimelineWidget widget = hkEventTimeline.HookupAndMaybeMergeTimelineWidget(hkClipTimeline.WidgetDrawType.Generic, trigger, null, new Rectangle(-5, 0, 10, 13), new hkClipTimeline.Callback(UpdateEventCallback), new hkClipTimeline.Callback(EventPostChangeCallback), null, null, "Time", "Event Time Value Changed", -1, 0.0f, end, false, 0);

                    // Merged triggers return the same widget, so the Contains check stops one
                    // widget from being added twice.
                    if (lastSelectedTriggers.Contains(trigger) && !widgetsToReselect.Contains(widget))
                        widgetsToReselect.Add(widget);
                }
            }
            // Cleared so a later rebuild does not reselect from a stale selection.
            lastSelectedTriggers.Clear();
            hkEventTimeline.SelectWidgets(widgetsToReselect);

            hkEventTimeline.Invalidate();
            Invalidate();
        }

        /// <summary>
        /// Moves to column 0 of the given row when it exists, otherwise to row 0; an empty grid is
        /// left alone. Example: row 5 in a 3-row grid selects row 0.
        /// </summary>
        protected void SelectGridRow(CustomControls.hkDataGridView grid, int row) {
            if (row >= 0 && row < grid.Rows.Count)
                grid.MoveToCell(0, row, true);
            else if (grid.Rows.Count > 0)
                grid.MoveToCell(0, 0, true);
        }

        /// <summary>
        /// Two modes. With remove true the curve at idx is deleted in an undo group and the method
        /// returns at once without touching the grid; if idx is out of range nothing happens. With
        /// remove false the grid is cleared and refilled with one row per curve, missing references
        /// get a "(curve missing)" placeholder row, and curves whose variable reference does not
        /// resolve get no row and are deleted afterwards with undo off.
        /// </summary>
        protected void PopulateVariablesGrid(int idx, bool remove) {
            hkSequence seq = GetSequence();

            List<hkFloatCurve> dangleFloatCurves = new List<hkFloatCurve>();

            if (!remove) {
                variablesGrid.BackgroundColor = Color.FromArgb(155, 155, 155);
                variablesGrid.ClearAll();
            }

            if (seq.FloatCurves.RefCount > 0) {
                for (int i = 0; i < seq.FloatCurves.RefCount; i++) {
                    if (remove && i == idx) {
                        hkUndoSystem.BeginGroup("Remove Variable Curve from Sequence");
                        hkDataStore.DeleteObject(seq.FloatCurves.Deref(i));
                        hkUndoSystem.EndGroup("Remove Variable Curve from Sequence");
                        return;
                    }

                    if (!remove) {
                        if (seq.FloatCurves.RefMissing(i)) {
                            this.variablesGrid.Rows.Add(1);
                            this.variablesGrid[0, this.variablesGrid.Rows.Count - 1].Value = "(curve missing)";
                            continue;
                        }

                        hkFloatCurve curve = seq.FloatCurves.Deref(i);
                        hkFloatVariable floatVar = curve.Variable.QuickDeref(0);
                        if (floatVar == null) {
                            dangleFloatCurves.Add(seq.FloatCurves.Deref(i));
                            continue;
                        }

                        this.variablesGrid.Rows.Add(1);
                        hkVariableSelectorHelper.HookEmUp(variablesGrid, this.variablesGrid.Rows.Count - 1, 0, seq.FloatCurves.Deref(i), null, "", -1, "", "Variable", 0, "Sequence Variable Changed", null, null, null, 0.0f, 60.0f, 0.0f, 6000.0f, 0.0f, hkVariableTypeEnum.Unpinned);
                    }
                }
            }
            // remove curves whose variable is gone
            foreach (hkFloatCurve curve in dangleFloatCurves) {
                hkUndoSystem.Disable();
                hkDataStore.DeleteObject(curve);
                hkUndoSystem.Enable();
            }

            this.variablesGrid.Update();
            // Restores the caller's row, falling back to the first row through SelectGridRow.
            SelectGridRow(variablesGrid, idx);
        }

        /// <summary>
        /// Erases the current row's curve from the graph, deletes it from the sequence, then
        /// rebuilds the grid at the same row index, which then selects the next curve or the first.
        /// </summary>
        private void removeVariableButton_Click(object sender, EventArgs e)
        {
            if (variablesGrid.CurrentCell != null && variablesGrid.RowCount > 0)
                hkSequenceEditor2Graph1.EraseCurve(variablesGrid.CurrentCell.RowIndex);

            //remove the variable curve
            if (variablesGrid.CurrentCell != null)
            {
                PopulateVariablesGrid(variablesGrid.CurrentCell.RowIndex, true);
                PopulateVariablesGrid(variablesGrid.CurrentCell.RowIndex, false);
            }
            hkSequenceEditor2Graph1.Invalidate();
        }

        /// <summary>
        /// Returns the index of the first curve whose variable reference name equals name, skipping
        /// missing curves and curves without a variable; returns -1 when none matches.
        /// </summary>
        private int VariableExists(string name)
        {
            hkSequence seq = GetSequence();

            for (int i = 0; i < seq.FloatCurves.RefCount; i++)
            {
                if (seq.FloatCurves.RefMissing(i)) continue;
                if (seq.FloatCurves.Deref(i).Variable.RefCount <= 0) continue;
                if (seq.FloatCurves.Deref(i).Variable.RefName(0) == name)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Shows a dialog of the file's float variables. If a curve for the chosen variable already
        /// exists, that row is selected and nothing is created. Otherwise a curve is created,
        /// appended, linked to the variable and the panel is rebuilt; the new curve is then
        /// selected in the grid and graph, and the graph is switched into add-points mode with the
        /// toolbar checks matched.
        /// </summary>
        private void addVariableButton_Click(object sender, EventArgs e)
        {
            // Get the sequence data object
            hkSequence seq = GetSequence();

            hkRefFile refFile = seq.ParentFile.Deref(0);

            hkSelectObjectsForm form = new hkSelectObjectsForm("Select Variable", false, false, true, hkClassEnum.hkFloatVariable, refFile);

            List<hkIRefFileItem> items = refFile.EnumItems(typeof(hkFloatVariable), "", 1, -1);
            items.Sort(new hkIRefFileItemComparer());

            hkSelectObjectsForm.AppendList(form.TargetList, items);

            if (form.ShowDialog() == DialogResult.OK)
            {
                // Opened on every OK, so the early return and the empty-selection path both close
                // it.
                hkUndoSystem.BeginGroup("Add New Float Curve to Sequence");
                if (form.NewSelectionTargets.Count > 0)
                {
                    // select the existing curve of this variable if present
                    int variableExistsIndex = VariableExists((form.NewSelectionTargets[0].OwnerObj as hkBaseNode).Name);

                    if (variableExistsIndex != -1)
                    {
                        variablesGrid.MoveToCell(0, variableExistsIndex, true);
                        variablesGrid.Update();
                        hkUndoSystem.EndGroup("Add New Float Curve to Sequence");
                        form.Dispose();
                        return;
                    }

                    hkFloatCurve newCurve = (hkFloatCurve)hkDataStore.CreateObject(typeof(hkFloatCurve), seq.ParentFile.Deref(0), 50);

                    seq.FloatCurves.AddRef(newCurve.ParentNodes);

                    newCurve.Variable.AddRef((form.NewSelectionTargets[0].OwnerObj as hkBaseNode).ParentNodes);
                    Populate();

                    // The new curve was appended, so RefCount - 1 is its index in the sequence's
                    // curve list.
                    variablesGrid.MoveToCell(0, seq.FloatCurves.RefCount - 1, true);
                    variablesGrid.Update();

                    this.hkSequenceEditor2Graph1.ChangeCurrentCurve(seq.FloatCurves.RefCount - 1);

                    //add a point
                    this.hkSequenceEditor2Graph1.AddPointsMode = true;
                    this.varAddPointButton.Checked = true;
                    this.varSelectPointButton.Checked = false;
                    varZoomWindowButton.Checked = false;
                }

                hkUndoSystem.EndGroup("Add New Float Curve to Sequence");
            }

            form.Dispose();
        }

        private void variablesGrid_CurrentCellChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads the time display units and sample rate from the configuration. "Frames" sets
        /// integral time, a multiplier equal to the samples per second and 0 decimal places; any
        /// other value, or none, keeps fractional time, multiplier 1 and 5 decimal places. Example:
        /// frames at 30 samples per second give a multiplier of 30 on both the timeline and the
        /// spinner. Both casts throw if the configuration holds another type.
        /// </summary>
        public void UpdateTimelineProperties()
        {
            string timeType = (string)hkDataStore.Config.GetValue("Playback.TimeDisplayUnits");
            int frames = (int)hkDataStore.Config.GetValue("Playback.SamplesPerSecond");
            bool isIntegral = false;
            int multi = 1;
            int dp = 5;
            if (timeType != null)
            {
                if (timeType == "Frames")
                {
                    isIntegral = true;
                    multi = frames;
                    dp = 0;
                }
            }
            hkEventTimeline.UseIntegralTime = isIntegral;
            this.hkEventTimeline.TimeMultiplier = multi;
            this.timeSpinner.ValueMultiplier = multi;
            this.timeSpinner.SetDecimalPlaces(dp);
        }

        /// <summary>
        /// Returns the points of the curve at the current grid row sorted by ascending time. No
        /// current row, a row outside the curve list or a missing curve yields an empty list, and
        /// missing points are left out. Example: times 2.0, 0.5, 1.0 come back as 0.5, 1.0, 2.0;
        /// List.Sort is not stable, so equal times may change order.
        /// </summary>
        protected List<CurvePointNode> BuildSortedCurvePointList()
        {
            hkSequence seq = GetSequence();
            List<CurvePointNode> sortedList = new List<CurvePointNode>();
            int priorCurveRowIndex = -1;

            if (variablesGrid.CurrentCell != null)
            {
                priorCurveRowIndex = variablesGrid.CurrentCell.RowIndex;
            }
            if (priorCurveRowIndex < 0 || priorCurveRowIndex >= seq.FloatCurves.RefCount)
            { return sortedList; }

            if (seq.FloatCurves.RefMissing(priorCurveRowIndex))
            { return sortedList; }

            hkFloatCurve curve = seq.FloatCurves.Deref(priorCurveRowIndex);
            if (curve.CurvePoints.RefCount > 0)
            {
                for (int j = 0; j < curve.CurvePoints.RefCount; j++)
                {
                    if (curve.CurvePoints.RefMissing(j))
                    { continue; }
                    hkFloatCurvePoint currPoint = curve.CurvePoints.Deref(j);
                    CurvePointNode node = new CurvePointNode();
                    node.Curve = curve;
                    node.CurvePoint = currPoint;
                    node.Time = currPoint.Time;
                    sortedList.Add(node);
                }
            }
            sortedList.Sort(new CurvePointNodeComparer());
            return sortedList;
        }

        private void removeTimeButton_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Appends a point to the curve at the current row and sets its time to one past the
        /// truncated highest time; its value is left as created. The undo group opens whenever a
        /// cell is current, even if the row has no usable curve.
        /// </summary>
        private void addTimeButton_Click(object sender, EventArgs e)
        {
            hkSequence seq = GetSequence();

            if (variablesGrid.CurrentCell != null)
            {
                hkUndoSystem.BeginGroup("Add Time/Value Pair to Sequence");

                int curveIdx = variablesGrid.CurrentCell.RowIndex; //current row

                // only for an existing curve within bounds
                if (curveIdx >= 0 && curveIdx < seq.FloatCurves.RefCount && !seq.FloatCurves.RefMissing(curveIdx))
                {
                    hkFloatCurve curve = seq.FloatCurves.Deref(curveIdx);

                    //create a new point
                    hkFloatCurvePoint point = (hkFloatCurvePoint)hkDataStore.CreateObject(typeof(hkFloatCurvePoint), seq.ParentFile.Deref(0), 50);
                    curve.CurvePoints.AddRef(point.ParentNodes);

                    //set the value to max+1
                    float highestSeen = -1.0f;
                    // The scan runs after the new point is appended, so its initial time takes
                    // part as well.
                    for (int i = 0; i < curve.CurvePoints.RefCount; i++)
                    {
                        hkFloatCurvePoint p = curve.CurvePoints.Deref(i);
                        if (p.Time > highestSeen)
                            highestSeen = p.Time;
                    }
                    // The cast truncates toward zero before adding 1: highest 2.7 gives 3, highest
                    // 3.0 gives 4, and the starting value -1 gives 0.
                    point.Time = (int)highestSeen + 1;
                }

                hkUndoSystem.EndGroup("Add Time/Value Pair to Sequence");
            }
        }

        private void timesGrid_CurrentCellChanged(object sender, EventArgs e)
        {
        }

        private void button19_Click(object sender, EventArgs e)
        {
            hkSequenceEditor2Graph1.DeleteMarked();
        }

        private void button15_Click(object sender, EventArgs e)
        {
            hkSequenceEditor2Graph1.ZoomExtents('x');
        }

        private void button16_Click(object sender, EventArgs e)
        {
            hkSequenceEditor2Graph1.ZoomExtents('y');
        }
        #endregion

        #region Variable trunk

        /// <summary>
        /// Selecting a grid row makes the graph's current curve the one with the same index.
        /// </summary>
        private void VarCellChanged( object obj, EventArgs e ) {
            CustomControls.hkDataGridView grid = obj as CustomControls.hkDataGridView;
            if ( grid.CurrentCell != null )
            { hkSequenceEditor2Graph1.ChangeCurrentCurve( grid.CurrentCell.RowIndex ); }
        }

        /// <summary>
        /// Hover handler: in graph mode 0 elapsed-time drawing and forwarding are switched on; in
        /// any other mode both are switched off and the graph is refreshed to erase the line. The
        /// state then holds until the next hover.
        /// </summary>
        private void TimeElapsedFocus( object obj, EventArgs e ) {
            hkSequenceEditor2Graph graph = (hkSequenceEditor2Graph)obj;
            if ( graph.GraphMode == 0 )
            {
                hkSequenceEditor2Graph1.DrawTimeElapsed = true;
                m_graph1focused = true;
            }
            else
            {
                hkSequenceEditor2Graph1.DrawTimeElapsed = false;
                hkSequenceEditor2Graph1.Refresh();
                m_graph1focused = false;
            }

        }

        /// <summary>
        /// Enter in the value box. The comparison is on KeyData, so Enter with any modifier is
        /// ignored. A current row inside the curve list, a selected graph point and numeric text
        /// are all needed; the graph is changed first on axis 1, then the sequence point at the
        /// graph's selected index is given the new value in an undo group.
        /// </summary>
        public void VarValOnKeyDown( Object sender, KeyEventArgs e ) {
            hkSequence seq = GetSequence();

            if ( e.KeyData == Keys.Enter )
            {
                TextBox varValTextBox = (TextBox)sender;

                int priorCurveRowIndex = -1;
                if ( variablesGrid.CurrentCell != null )
                { priorCurveRowIndex = variablesGrid.CurrentCell.RowIndex; }

                if ( priorCurveRowIndex < 0 || priorCurveRowIndex >= seq.FloatCurves.RefCount )
                { return; }

                if ( hkSequenceEditor2Graph1.SelectedCoordIndex != -1 )
                {
                    float newValue;
                    if ( !float.TryParse( varValTextBox.Text, out newValue ) )
                    { return; }
                    hkSequenceEditor2Graph1.ChangePoint( newValue, 1 );
                    hkUndoSystem.BeginGroup( "Edit Variable Point" );

                    hkFloatCurve curve = seq.FloatCurves.Deref( priorCurveRowIndex );
                    hkFloatCurvePoint point = curve.CurvePoints.Deref( hkSequenceEditor2Graph1.SelectedCoordIndex );
                    point.Value = newValue;

                    hkUndoSystem.EndGroup( "Edit Variable Point" );
                }
            }
        }
        /// <summary>
        /// Enter in the time box: the same checks as VarValOnKeyDown, but the graph changes axis 0
        /// and the sequence point takes the parsed number as its time.
        /// </summary>
        public void VarTimeOnKeyDown( Object sender, KeyEventArgs e ) {
            hkSequence seq = GetSequence();

            if ( e.KeyData == Keys.Enter )
            {
                TextBox varTimeTextBox = (TextBox)sender;

                int priorCurveRowIndex = -1;
                if ( variablesGrid.CurrentCell != null )
                { priorCurveRowIndex = variablesGrid.CurrentCell.RowIndex; }

                if ( priorCurveRowIndex < 0 || priorCurveRowIndex >= seq.FloatCurves.RefCount )
                {
                    return;
                }

                if ( hkSequenceEditor2Graph1.SelectedCoordIndex != -1 )
                {
                    float newTime;
                    if ( !float.TryParse( varTimeTextBox.Text, out newTime ) )
                    { return; }
                    hkSequenceEditor2Graph1.ChangePoint( newTime, 0 );
                    hkUndoSystem.BeginGroup( "Edit Variable Point" );

                    hkFloatCurve curve = seq.FloatCurves.Deref( priorCurveRowIndex );
                    hkFloatCurvePoint point = curve.CurvePoints.Deref( hkSequenceEditor2Graph1.SelectedCoordIndex );
                    point.Time = newTime;

                    hkUndoSystem.EndGroup( "Edit Variable Point" );
                }
            }
        }

        /// <summary>
        /// The graph's SyncGraphs flag follows the check box.
        /// </summary>
        private void checkBox1_CheckedChanged( object sender, EventArgs e ) {
            CheckBox check = (CheckBox)sender;

            if ( check.Checked )
            {
                hkSequenceEditor2Graph1.SyncGraphs = true;
            }
            else { hkSequenceEditor2Graph1.SyncGraphs = false; }
        }
        #endregion

     
        #region public functions
        /// <summary>
        /// Walks every reference of the node. For each reference that is not a target, each node it
        /// points to that has no parent file is adopted by file f: an empty, null or "Unknown" name
        /// is replaced with a unique one, its parent-file link is cleared and added to f's
        /// children, and the node is walked in turn. Nodes that already have a parent file are not
        /// descended into. The smoothing and cache-import handlers call it on the sequence with
        /// data-change messages suspended.
        /// </summary>
        public static void ReparentChildRefsToFile( hkBaseNode node, hkRefFile f ) {
            List<hkIRefBase> refs = new List<hkIRefBase>();
            hkRefUtils.EnumAllRefs( node, refs, null );

            foreach ( hkIRefBase eRef in refs )
            {
                if ( !eRef.IsTarget )
                {
                    for ( int i = 0 ; i < eRef.RefCount ; ++i )
                    {
                        hkIRefBase iRef = eRef.GetRef( i );
                        if ( iRef != null )
                        {
                            hkBaseNode baseNode = iRef.OwnerObj as hkBaseNode;
                            if ( baseNode.ParentFile.QuickDeref( 0 ) == null )
                            {
                                if ( baseNode.Name == "Unknown" || baseNode.Name == "" || baseNode.Name == null )
                                { baseNode.Name = hkDataStore.ForceUniqueObjectName( f, baseNode.GetType(), baseNode.GetType().ToString(), false ); }

                                // Cleared first, so the only parent-file link the node keeps is
                                // the one to f.
                                baseNode.ParentFile.ClearRefs();
                                f.ChildItems.AddRef( baseNode.ParentFile );
                                ReparentChildRefsToFile( baseNode, f );
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region form specific controls click actions

		#region first column buttom of sqeuenceEditor

		private void toolStripButton1_Click(object sender, System.EventArgs e)
		{
			hkSequenceEditor2Graph1.ZoomExtents('x');
		}

		private void toolStripButton2_Click(object sender, System.EventArgs e)
		{
			hkSequenceEditor2Graph1.ZoomExtents('y');
		}

		/// <summary>
		/// The graph is invalidated after the base resize so it redraws at the new size.
		/// </summary>
		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			this.hkSequenceEditor2Graph1.Invalidate();
		}
		#endregion

		#region third column buttons of sequence editor
		
		private void toolStripButton4_Click(object sender, System.EventArgs e)
		{
			hkSequenceEditor2Graph1.DeleteMarked();
		}

		#endregion

		#region mouse wheel
		
		/// <summary>
		/// The base is not called, so the wheel neither scrolls this auto-scrolling panel nor
		/// raises its MouseWheel event.
		/// </summary>
		protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e)
		{
		}
		#endregion

		#region graph mode buttons
		/// <summary>
		/// Unchecks the other two mode buttons and toggles the graph's zoom-window flag; the
		/// graph's add and select flags are not reset here.
		/// </summary>
		private void toolStripZoomWindow1_Click(object sender, System.EventArgs e)
		{
			this.varAddPointButton.Checked = false;
			this.varSelectPointButton.Checked = false;

			this.hkSequenceEditor2Graph1.ZoomWindow = !this.hkSequenceEditor2Graph1.ZoomWindow;
		}

		private void toolStripResetGraph1_Click(object sender, System.EventArgs e)
		{
			this.hkSequenceEditor2Graph1.ResetGraph();
		}

		/// <summary>
		/// Unchecks the other mode buttons and toggles the graph's add-points flag.
		/// </summary>
		private void varAddPointButton_Click(object sender, System.EventArgs e)
		{
			this.varSelectPointButton.Checked = false;
			this.varZoomWindowButton.Checked = false;

			this.hkSequenceEditor2Graph1.AddPointsMode = !this.hkSequenceEditor2Graph1.AddPointsMode;
		}

		/// <summary>
		/// Unchecks the other mode buttons and toggles the graph's select-points flag.
		/// </summary>
		private void varSelectPointButton_Click(object sender, System.EventArgs e)
		{
			this.varAddPointButton.Checked = false;
			this.varZoomWindowButton.Checked = false;
			this.hkSequenceEditor2Graph1.SelectPointsMode = !this.hkSequenceEditor2Graph1.SelectPointsMode;
		}
		#endregion

		#region box dividor at the middle should be resized when I mouse it
		private void splitContainer1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			hkSequenceEditor2Graph1.Refresh();
		}
		#endregion

		#region second column buttom of sequence editor

		// smooth the selected curve
		private void toolStripButtonSmooth_Click(object sender, System.EventArgs e)
		{
			hkSequence seq = GetSequence();

			int priorCurveRowIndex = -1;

			if (variablesGrid.CurrentCell != null)
			{
				priorCurveRowIndex = variablesGrid.CurrentCell.RowIndex;
			}

			if (priorCurveRowIndex < 0 || priorCurveRowIndex >= seq.FloatCurves.RefCount)
			{ return; }

			if (seq.FloatCurves.RefMissing(priorCurveRowIndex))
			{ return; }

			List<int> selectedPoints = this.hkSequenceEditor2Graph1.GetMarkedIndices();
			hkFloatCurve curve = seq.FloatCurves.Deref(priorCurveRowIndex);

			hkUndoSystem.BeginGroup("Smooth Curve");
			hkSmoothPoints smoothpoints = new hkSmoothPoints();
			smoothpoints.Initialize(curve, selectedPoints);
			if (smoothpoints.ShowDialog() == DialogResult.OK)
			{
				Populate();
			}
			smoothpoints.Dispose();

			hkDataStore.DisableDataChangeMessages();
			ReparentChildRefsToFile(seq, seq.ParentFile.Deref(0));
			hkDataStore.EnableDataChangeMessages();

			hkUndoSystem.EndGroup("Smooth Curve");
		}

		// load variable from cache
		private void toolStripButtonLoadVarsFromCache_Click(object sender, System.EventArgs e)
		{
			hkSequence seq = GetSequence();

			// Lists the float variables of the sequence's file. On OK the owner names of the
			// selected entries are sent with the sequence as a cache variables request over the
			// message pump, under a wait cursor that the finally block restores even if a receiver
			// throws. New nodes are then adopted into the sequence's file, the undo group is
			// closed and the panel rebuilt; with nothing selected no request is sent but the rest
			// still runs.
			hkSelectObjectsForm form = new hkSelectObjectsForm("Select Variables to Import", false, true, false, hkClassEnum.Undefined, null);

			hkRefFile refFile = seq.ParentFile.QuickDeref(0);

            List<hkIRefFileItem> items = refFile.EnumItems(typeof(hkFloatVariable), "", 1, 1);
            items.Sort(new hkIRefFileItemComparer());
            hkSelectObjectsForm.AppendList(form.TargetList, items);

            if (form.ShowDialog() == DialogResult.OK)
			{

				hkUndoSystem.BeginGroup("Load Variables from Cache");

				Cursor cur = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;

				List<string> names = new List<string>();
				foreach (hkIRefBase refBase in form.NewSelectionTargets)
				{ names.Add(refBase.OwnerName); }

				try
				{
					if (names.Count > 0)
					{
						hkMessagePump.Send(this, "CacheVariablesRequest", seq, names, "");
					}
				}
				finally
				{ Cursor.Current = cur; }

				hkDataStore.DisableDataChangeMessages();
				ReparentChildRefsToFile(seq, seq.ParentFile.Deref(0));
				hkDataStore.EnableDataChangeMessages();

				hkUndoSystem.EndGroup("Load Variables from Cache");
				Populate();
			}

			form.Dispose();
		}
		#endregion

		/// <summary>
		/// The button's image key holds the state: "AssignSeqToChar" means the sequence is not
		/// assigned. Assigning turns off the gamepad, turns on the sequence and replaces the
		/// character's sequence reference with this one; un-assigning turns both off and clears the
		/// reference. Each path is one undo group, and Populate resets the key from the data. With
		/// no current character nothing happens.
		/// </summary>
		private void assignToCharacterButton_Click(object sender, EventArgs e)
		{
			hkSequence seq = GetSequence();

			hkCharacter character = hkDataStore.CurrentCharacter.QuickDeref(0);
			if (character != null)
			{
				if (assignToCharacterButton.ImageKey == "AssignSeqToChar")
				{
					hkUndoSystem.BeginGroup("Assign Sequence to Character");
					character.UseGamepad = false;
					character.UseSequence = true;
					character.Sequence.ClearRefs();
					character.Sequence.AddRef(seq.RefEntryPoint);
					hkUndoSystem.EndGroup("Assign Sequence to Character");
					assignToCharacterButton.ImageKey = "UnAssignSeqToChar";
				}
				else
				{
					hkUndoSystem.BeginGroup("Un-assign Sequence from Character");
					character.UseGamepad = false;
					character.UseSequence = false;
					character.Sequence.ClearRefs();
					hkUndoSystem.EndGroup("Un-assign Sequence from Character");
					assignToCharacterButton.ImageKey = "AssignSeqToChar";
				}
			}
		}

		/// <summary>
		/// Logs an error and stops when there is no sequence or it has no parent file. Otherwise a
		/// cache events request is sent over the message pump, new nodes are adopted into the
		/// sequence's file inside the same undo group, and the panel is rebuilt.
		/// </summary>
		private void LoadEventSequencesButton_Click(object sender, EventArgs e)
		{
			hkSequence seq = GetSequence();

			if (seq == null || seq.ParentFile.RefCount < 1)
			{
				hkDataStore.Log.AddError("Error getting sequence. Load Events failed.");
				return;
			}
			hkUndoSystem.BeginGroup("Import Cached Sequence");

			hkMessagePump.Send(this, "CacheEventsRequest", seq, "", "");
			hkDataStore.DisableDataChangeMessages();
			ReparentChildRefsToFile(seq, seq.ParentFile.Deref(0));
			hkDataStore.EnableDataChangeMessages();
			hkUndoSystem.EndGroup("Import Cached Sequence");
			Populate();
			// refresh the timeline object.
			hkEventTimeline.Invalidate();
		}

		/// <summary>
		/// Re-targets the selected triggers to another event. With no multi-selection the focused
		/// widget is used alone, and nothing happens when there is none. The dialog pre-selects the
		/// first trigger's current event and lists the events of its file. On OK every trigger of a
		/// merged widget, or the single trigger of a plain widget, has its event reference replaced
		/// by the file's event with the chosen name, all in one undo group, and the controls end up
		/// showing the last widget processed.
		/// </summary>
		private void chooseButton_Click(object sender, EventArgs e)
		{
			hkClipTimeline.TimelineWidget widget = hkEventTimeline.GetSelectedWidget();
			List<hkClipTimeline.TimelineWidget> selectedWidgets = hkEventTimeline.GetSelectedWidgets();

			if (selectedWidgets.Count == 0)
			{ selectedWidgets.Add(widget); }

			if (widget == null)
			{ return; }

			hkEventTrigger trigger = widget.ParentObj as hkEventTrigger;
			if (trigger != null)
			{
				hkRefFile refFile = trigger.ParentFile.QuickDeref(0);
				if (refFile == null)
				{ return; }

				hkSelectObjectsForm form = new hkSelectObjectsForm("Select Event", false, false, true, hkClassEnum.hkEvent, refFile);

				List<hkIRefFileItem> items = refFile.EnumItems(typeof(hkEvent), "", 1, 1);
				items.Sort(new hkIRefFileItemComparer());
				hkSelectObjectsForm.AppendList(form.TargetList, items);

				if (trigger.Event.QuickDeref(0) != null)
				{ form.OldSelectionTargets.Add(trigger.Event.GetRef(0)); }

				if (form.ShowDialog() == DialogResult.OK && form.NewSelectionTargets.Count > 0 &&
					form.NewSelectionTargets[0] != null)
				{
					hkUndoSystem.BeginGroup("Change Event for Trigger");
					hkEventTrigger trig;
					foreach (hkClipTimeline.TimelineWidget w in selectedWidgets)
					{
						trigger = w.ParentObj as hkEventTrigger;
						if (w.ParentObjList != null)
						{
							foreach (object o in w.ParentObjList)
							{
								trig = o as hkEventTrigger;
								if (trig != null)
								{
									hkEvent evnt = form.NewSelectionTargets[0].OwnerObj as hkEvent;
									string eventName = evnt.Name;
									List<hkIRefFileItem> events = refFile.EnumItems(typeof(hkEvent), eventName, 1, 1);
									if (events.Count == 0)
									{ throw new Exception("Event could not be located, this should not happen."); }
									hkEvent newEvent = events[0] as hkEvent;
									trig.Event.ClearRefs();
									trig.Event.AddRef(newEvent.ParentNodes);
								}
							}
						}
						else
						{
							hkEvent evnt = form.NewSelectionTargets[0].OwnerObj as hkEvent;
							string eventName = evnt.Name;
							List<hkIRefFileItem> events = refFile.EnumItems(typeof(hkEvent), eventName, 1, 1);
							if (events.Count == 0)
							{ throw new Exception("Event could not be located, this should not happen."); }
							hkEvent newEvent = events[0] as hkEvent;
							trigger.Event.ClearRefs();
							trigger.Event.AddRef(newEvent.ParentNodes);
						}
						UpdateEventTabControls(w);
					}
					hkUndoSystem.EndGroup("Change Event for Trigger");
					form.Dispose();
				}
				else
				{ form.Dispose(); }
			}
		}


		private void eventNameTextBox_Click(object sender, EventArgs e)
		{

		}

		#endregion

		#region global key event

		/// <summary>
		/// Handles Backspace and Delete only while this editor holds focus and neither Ctrl nor Alt
		/// is down. The timeline is tested before the graph: with timeline focus the selected
		/// widgets are deleted, falling back to the focused widget, and with graph focus the marked
		/// points are deleted. Returning true with Handled set makes MyOnMessage report the key as
		/// consumed.
		/// </summary>
		private Boolean OnGlobalKeyDown(KeyEventArgs e)
		{
			if (!this.ContainsFocus) return false;

			// check for ctrl and alt so we don't delete stuff when user is trying to ctrl+s
			if (!(e.Control || e.Alt))
			{
				if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
				{
					if (hkEventTimeline.ContainsFocus)
					{
						List<hkClipTimeline.TimelineWidget> selectedWidgets = hkEventTimeline.GetSelectedWidgets();
						if (selectedWidgets.Count == 0)
							selectedWidgets.Add(hkEventTimeline.GetSelectedWidget());

						if (selectedWidgets.Count > 0)
						{
							foreach (hkClipTimeline.TimelineWidget widget in selectedWidgets)
							{
								// The fallback can add a null widget, which is skipped here.
								if (widget != null)
									hkEventTimeline.DeleteWidget(widget);
							}
						}

						e.Handled = true;
						return true;
					}
					if (this.hkSequenceEditor2Graph1.ContainsFocus)
					{
						hkSequenceEditor2Graph1.DeleteMarked();
						e.Handled = true;
						return true;
					}
				}
			}
			return false;
		}
		#endregion
		#endregion

		#region visual design component initialization function

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel2;
		private CustomControls.hkDataGridView variablesGrid;
		private hkSequenceEditor2Graph hkSequenceEditor2Graph1;
		private hkScratchPadBar scratchPadBar;
		private System.Windows.Forms.Panel panel18;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBox_varTime;
		private System.Windows.Forms.TextBox textBox_varVal;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton toolStripButton1;
		private System.Windows.Forms.ToolStripButton toolStripButton2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton varZoomWindowButton;
		private System.Windows.Forms.ToolStripButton toolStripButton4;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.Button addVariableButton;
		private System.Windows.Forms.Button removeVariableButton;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.ToolStripButton toolStripResetGraph1;
		private System.Windows.Forms.ToolStripButton varAddPointButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripButton varSelectPointButton;
		private System.Windows.Forms.ToolStripButton toolStripButtonSmooth;
		private System.Windows.Forms.ToolStripButton toolStripButtonLoadVarsFromCache;
		private System.Windows.Forms.Button assignToCharacterButton;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Standard designer disposal: the component container is released only for an explicit
			// dispose before the base runs.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(hkSequenceEditor2));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.panel10 = new System.Windows.Forms.Panel();
			this.hkSequenceEditor2Graph1 = new LanroRen.hkSequenceEditor2Graph();
			this.panel8 = new System.Windows.Forms.Panel();
			this.variablesGrid = new CustomControls.hkDataGridView();
			this.NodeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.panel12 = new System.Windows.Forms.Panel();
			this.panel18 = new System.Windows.Forms.Panel();
			this.addVariableButton = new System.Windows.Forms.Button();
			this.assignToCharacterButton = new System.Windows.Forms.Button();
			this.assignToCharButtonImageList1 = new System.Windows.Forms.ImageList(this.components);
			this.removeVariableButton = new System.Windows.Forms.Button();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.varAddPointButton = new System.Windows.Forms.ToolStripButton();
			this.varSelectPointButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
			this.varZoomWindowButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripResetGraph1 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonLoadVarsFromCache = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonSmooth = new System.Windows.Forms.ToolStripButton();
            this.textBox_varVal = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox_varTime = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.scratchPadBar = new LanroRen.hkScratchPadBar();
            this.showEventNamesCheckBox = new System.Windows.Forms.CheckBox();
            this.selectedItemGroupBox = new System.Windows.Forms.GroupBox();
            this.chooseButton = new System.Windows.Forms.Button();
            this.timeSpinner = new CustomControls.hkSpinnerControl();
            this.eventNameTextBox = new CustomControls.hkLabel();
            this.label13 = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.hkEventTimeline = new LanroRen.hkClipTimeline();
            this.panel11 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.LoadEventSequencesButton = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.variablesGrid)).BeginInit();
            this.panel18.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.selectedItemGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeSpinner)).BeginInit();
            this.panel6.SuspendLayout();
            this.panel9.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.Gray;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.splitContainer1.Panel1.Controls.Add(this.panel10);
            this.splitContainer1.Panel1.Controls.Add(this.panel8);
            this.splitContainer1.Panel1.Controls.Add(this.panel18);
            this.splitContainer1.Panel1.Controls.Add(this.panel4);
            this.splitContainer1.Panel1.Controls.Add(this.panel3);
            this.splitContainer1.Panel1.Controls.Add(this.panel2);
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.splitContainer1.Panel2.Controls.Add(this.showEventNamesCheckBox);
            this.splitContainer1.Panel2.Controls.Add(this.selectedItemGroupBox);
            this.splitContainer1.Panel2.Controls.Add(this.panel6);
            this.splitContainer1.Panel2.Controls.Add(this.LoadEventSequencesButton);
            this.splitContainer1.Size = new System.Drawing.Size(805, 504);
            this.splitContainer1.SplitterDistance = 336;
            this.splitContainer1.TabIndex = 1;
            this.splitContainer1.Text = "splitContainer1";
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.hkSequenceEditor2Graph1);
            this.panel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel10.Location = new System.Drawing.Point(192, 75);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(603, 251);
            this.panel10.TabIndex = 8;
            // 
            // hkSequenceEditor2Graph1
            // 
            this.hkSequenceEditor2Graph1.AddPointsMode = false;
            this.hkSequenceEditor2Graph1.AutoScroll = true;
            this.hkSequenceEditor2Graph1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.hkSequenceEditor2Graph1.BorderBottom = 25;
            this.hkSequenceEditor2Graph1.BorderLeft = 30;
            this.hkSequenceEditor2Graph1.BorderRight = 20;
            this.hkSequenceEditor2Graph1.BorderTop = 10;
            this.hkSequenceEditor2Graph1.Cursor = System.Windows.Forms.Cursors.Default;
            this.hkSequenceEditor2Graph1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hkSequenceEditor2Graph1.DrawTimeElapsed = false;
            this.hkSequenceEditor2Graph1.ElapsedTime = 0F;
            this.hkSequenceEditor2Graph1.FontAxis = new System.Drawing.Font("Arial", 8F);
            this.hkSequenceEditor2Graph1.GraphMode = 0;
            this.hkSequenceEditor2Graph1.Location = new System.Drawing.Point(0, 0);
            this.hkSequenceEditor2Graph1.Name = "hkSequenceEditor2Graph1";
            this.hkSequenceEditor2Graph1.Parent = null;
            this.hkSequenceEditor2Graph1.PenDotWidth = 5;
            this.hkSequenceEditor2Graph1.PenLineWidth = 1;
            this.hkSequenceEditor2Graph1.ReverseZoomDirection = false;
            this.hkSequenceEditor2Graph1.SelectedCoordIndex = -1;
            this.hkSequenceEditor2Graph1.SelectPointsMode = false;
            this.hkSequenceEditor2Graph1.Size = new System.Drawing.Size(603, 251);
            this.hkSequenceEditor2Graph1.SyncedGraph = null;
            this.hkSequenceEditor2Graph1.SyncGraphs = false;
            this.hkSequenceEditor2Graph1.TabIndex = 7;
            this.hkSequenceEditor2Graph1.XGrid = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.hkSequenceEditor2Graph1.XMagicNum = 1;
            this.hkSequenceEditor2Graph1.XPow = 0;
            this.hkSequenceEditor2Graph1.XRangeEnd = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.hkSequenceEditor2Graph1.XRangeStart = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.hkSequenceEditor2Graph1.YGrid = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.hkSequenceEditor2Graph1.YMagicNum = 1;
            this.hkSequenceEditor2Graph1.YPow = 0;
            this.hkSequenceEditor2Graph1.YRangeEnd = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.hkSequenceEditor2Graph1.YRangeStart = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.hkSequenceEditor2Graph1.ZoomWindow = false;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.variablesGrid);
            this.panel8.Controls.Add(this.panel12);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel8.Location = new System.Drawing.Point(10, 75);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(182, 251);
            this.panel8.TabIndex = 7;
            // 
            // variablesGrid
            // 
            this.variablesGrid.AllowUserToAddRows = false;
            this.variablesGrid.AllowUserToDeleteRows = false;
            this.variablesGrid.AllowUserToResizeColumns = false;
            this.variablesGrid.AllowUserToResizeRows = false;
            this.variablesGrid.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(155)))), ((int)(((byte)(155)))));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.variablesGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.variablesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.variablesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NodeName});
            this.variablesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.variablesGrid.EnableHeadersVisualStyles = false;
            this.variablesGrid.FixLastColumnOnFirstShow = true;
            this.variablesGrid.Location = new System.Drawing.Point(0, 10);
            this.variablesGrid.MaximumSize = new System.Drawing.Size(196, 242);
            this.variablesGrid.MultiSelect = false;
            this.variablesGrid.Name = "variablesGrid";
            this.variablesGrid.RowHeadersVisible = false;
            this.variablesGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.variablesGrid.Size = new System.Drawing.Size(182, 241);
            this.variablesGrid.TabIndex = 2;
            this.variablesGrid.Text = "TheGrid";
            this.variablesGrid.UseDummyScrollbar = true;
            // 
            // NodeName
            // 
            this.NodeName.HeaderText = "Variables";
            this.NodeName.Name = "NodeName";
            this.NodeName.ReadOnly = true;
            this.NodeName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.NodeName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.NodeName.Width = 162;
            // 
            // panel12
            // 
            this.panel12.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel12.Location = new System.Drawing.Point(0, 0);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(182, 10);
            this.panel12.TabIndex = 0;
            // 
            // panel18
            // 
            this.panel18.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.panel18.Controls.Add(this.addVariableButton);
            this.panel18.Controls.Add(this.assignToCharacterButton);
            this.panel18.Controls.Add(this.removeVariableButton);
            this.panel18.Controls.Add(this.toolStrip1);
            this.panel18.Controls.Add(this.textBox_varVal);
            this.panel18.Controls.Add(this.label3);
            this.panel18.Controls.Add(this.textBox_varTime);
            this.panel18.Controls.Add(this.label2);
            this.panel18.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel18.Location = new System.Drawing.Point(10, 47);
            this.panel18.Name = "panel18";
            this.panel18.Size = new System.Drawing.Size(785, 28);
            this.panel18.TabIndex = 6;
            // 
            // addVariableButton
            // 
            this.addVariableButton.FlatAppearance.BorderSize = 0;
            this.addVariableButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addVariableButton.Image = ((System.Drawing.Image)(resources.GetObject("addVariableButton.Image")));
            this.addVariableButton.Location = new System.Drawing.Point(1, 4);
            this.addVariableButton.Name = "addVariableButton";
            this.addVariableButton.Size = new System.Drawing.Size(22, 22);
            this.addVariableButton.TabIndex = 6;
            this.toolTip1.SetToolTip(this.addVariableButton, "Add...");
            this.addVariableButton.Click += new System.EventHandler(this.addVariableButton_Click);
            // 
            // assignToCharacterButton
            // 
            this.assignToCharacterButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.assignToCharacterButton.FlatAppearance.BorderSize = 0;
            this.assignToCharacterButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.assignToCharacterButton.ImageKey = "AssignSeqToChar";
            this.assignToCharacterButton.ImageList = this.assignToCharButtonImageList1;
            this.assignToCharacterButton.Location = new System.Drawing.Point(580, 4);
            this.assignToCharacterButton.Name = "assignToCharacterButton";
            this.assignToCharacterButton.Size = new System.Drawing.Size(48, 23);
            this.assignToCharacterButton.TabIndex = 25;
            this.assignToCharacterButton.Text = " ";
            this.toolTip1.SetToolTip(this.assignToCharacterButton, "Assign to Current Character");
            this.assignToCharacterButton.UseVisualStyleBackColor = true;
            this.assignToCharacterButton.Click += new System.EventHandler(this.assignToCharacterButton_Click);
            // 
            // assignToCharButtonImageList1
            // 
            this.assignToCharButtonImageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("assignToCharButtonImageList1.ImageStream")));
            this.assignToCharButtonImageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.assignToCharButtonImageList1.Images.SetKeyName(0, "AssignSeqToChar");
            this.assignToCharButtonImageList1.Images.SetKeyName(1, "UnAssignSeqToChar");
            // 
            // removeVariableButton
            // 
            this.removeVariableButton.FlatAppearance.BorderSize = 0;
            this.removeVariableButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.removeVariableButton.Image = ((System.Drawing.Image)(resources.GetObject("removeVariableButton.Image")));
            this.removeVariableButton.Location = new System.Drawing.Point(36, 4);
            this.removeVariableButton.Name = "removeVariableButton";
            this.removeVariableButton.Size = new System.Drawing.Size(22, 22);
            this.removeVariableButton.TabIndex = 7;
            this.toolTip1.SetToolTip(this.removeVariableButton, "Remove");
            this.removeVariableButton.Click += new System.EventHandler(this.removeVariableButton_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(22, 22);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.varAddPointButton,
            this.varSelectPointButton,
            this.toolStripSeparator7,
            this.toolStripButton4,
            this.toolStripSeparator5,
            this.toolStripButton1,
            this.toolStripButton2,
            this.varZoomWindowButton,
            this.toolStripResetGraph1,
            this.toolStripSeparator1,
            this.toolStripButtonLoadVarsFromCache,
            this.toolStripButtonSmooth});
            this.toolStrip1.Location = new System.Drawing.Point(206, 4);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStrip1.Size = new System.Drawing.Size(228, 25);
            this.toolStrip1.TabIndex = 17;
            this.toolStrip1.Text = "Fit Horizontal";
            // 
            // varAddPointButton
            // 
            this.varAddPointButton.CheckOnClick = true;
            this.varAddPointButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.varAddPointButton.Image = ((System.Drawing.Image)(resources.GetObject("varAddPointButton.Image")));
            this.varAddPointButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.varAddPointButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.varAddPointButton.Name = "varAddPointButton";
            this.varAddPointButton.Size = new System.Drawing.Size(23, 22);
            this.varAddPointButton.Text = "Add Point(s)";
            this.varAddPointButton.Click += new System.EventHandler(this.varAddPointButton_Click);
            // 
            // varSelectPointButton
            // 
            this.varSelectPointButton.CheckOnClick = true;
            this.varSelectPointButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.varSelectPointButton.Image = ((System.Drawing.Image)(resources.GetObject("varSelectPointButton.Image")));
            this.varSelectPointButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.varSelectPointButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.varSelectPointButton.Name = "varSelectPointButton";
            this.varSelectPointButton.Size = new System.Drawing.Size(23, 22);
            this.varSelectPointButton.Text = "Select / Move Point(s)";
            this.varSelectPointButton.Click += new System.EventHandler(this.varSelectPointButton_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton4.Image")));
            this.toolStripButton4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton4.Text = "Erase Selected Point(s)";
            this.toolStripButton4.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton1.Text = "Fit Horizontal";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
            this.toolStripButton2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton2.Text = "Fit Vertical";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // varZoomWindowButton
            // 
            this.varZoomWindowButton.CheckOnClick = true;
            this.varZoomWindowButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.varZoomWindowButton.Image = ((System.Drawing.Image)(resources.GetObject("varZoomWindowButton.Image")));
            this.varZoomWindowButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.varZoomWindowButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.varZoomWindowButton.Name = "varZoomWindowButton";
            this.varZoomWindowButton.Size = new System.Drawing.Size(23, 22);
            this.varZoomWindowButton.Text = "Zoom Window";
            this.varZoomWindowButton.Click += new System.EventHandler(this.toolStripZoomWindow1_Click);
            // 
            // toolStripResetGraph1
            // 
            this.toolStripResetGraph1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripResetGraph1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripResetGraph1.Image")));
            this.toolStripResetGraph1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripResetGraph1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripResetGraph1.Name = "toolStripResetGraph1";
            this.toolStripResetGraph1.Size = new System.Drawing.Size(23, 22);
            this.toolStripResetGraph1.Text = "Reset Panning / Zooming";
            this.toolStripResetGraph1.Click += new System.EventHandler(this.toolStripResetGraph1_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonLoadVarsFromCache
            // 
            this.toolStripButtonLoadVarsFromCache.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLoadVarsFromCache.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonLoadVarsFromCache.Image")));
            this.toolStripButtonLoadVarsFromCache.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonLoadVarsFromCache.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonLoadVarsFromCache.Name = "toolStripButtonLoadVarsFromCache";
            this.toolStripButtonLoadVarsFromCache.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonLoadVarsFromCache.Text = "Load Variables From Cache";
            this.toolStripButtonLoadVarsFromCache.Click += new System.EventHandler(this.toolStripButtonLoadVarsFromCache_Click);
            // 
            // toolStripButtonSmooth
            // 
            this.toolStripButtonSmooth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSmooth.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSmooth.Image")));
            this.toolStripButtonSmooth.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonSmooth.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSmooth.Name = "toolStripButtonSmooth";
            this.toolStripButtonSmooth.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSmooth.Text = "Optimize Variable Curve";
            this.toolStripButtonSmooth.Click += new System.EventHandler(this.toolStripButtonSmooth_Click);
            // 
            // textBox_varVal
            // 
            this.textBox_varVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_varVal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.textBox_varVal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_varVal.Location = new System.Drawing.Point(738, 7);
            this.textBox_varVal.Name = "textBox_varVal";
            this.textBox_varVal.Size = new System.Drawing.Size(28, 20);
            this.textBox_varVal.TabIndex = 19;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(634, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(33, 13);
            this.label3.TabIndex = 22;
            this.label3.Text = "Time:";
            // 
            // textBox_varTime
            // 
            this.textBox_varTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_varTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.textBox_varTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_varTime.Location = new System.Drawing.Point(669, 7);
            this.textBox_varTime.Name = "textBox_varTime";
            this.textBox_varTime.Size = new System.Drawing.Size(28, 20);
            this.textBox_varTime.TabIndex = 20;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(700, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(37, 13);
            this.label2.TabIndex = 21;
            this.label2.Text = "Value:";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel4.Location = new System.Drawing.Point(795, 47);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(10, 279);
            this.panel4.TabIndex = 3;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel3.Location = new System.Drawing.Point(0, 47);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(10, 279);
            this.panel3.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 326);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(805, 10);
            this.panel2.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.panel1.Controls.Add(this.scratchPadBar);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(805, 47);
            this.panel1.TabIndex = 0;
            // 
            // scratchPadBar
            // 
            this.scratchPadBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.scratchPadBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.scratchPadBar.Location = new System.Drawing.Point(0, 0);
            this.scratchPadBar.Name = "scratchPadBar";
            this.scratchPadBar.Size = new System.Drawing.Size(805, 45);
            this.scratchPadBar.TabIndex = 126;
            this.scratchPadBar.TitleString = "Sequence Editor";
            // 
            // showEventNamesCheckBox
            // 
            this.showEventNamesCheckBox.AutoSize = true;
            this.showEventNamesCheckBox.Location = new System.Drawing.Point(417, 105);
            this.showEventNamesCheckBox.Name = "showEventNamesCheckBox";
            this.showEventNamesCheckBox.Size = new System.Drawing.Size(120, 17);
            this.showEventNamesCheckBox.TabIndex = 6005;
            this.showEventNamesCheckBox.Text = "Show Event Names";
            this.showEventNamesCheckBox.UseVisualStyleBackColor = true;
            // 
            // selectedItemGroupBox
            // 
            this.selectedItemGroupBox.Controls.Add(this.chooseButton);
            this.selectedItemGroupBox.Controls.Add(this.timeSpinner);
            this.selectedItemGroupBox.Controls.Add(this.eventNameTextBox);
            this.selectedItemGroupBox.Controls.Add(this.label13);
            this.selectedItemGroupBox.Location = new System.Drawing.Point(10, 102);
            this.selectedItemGroupBox.Name = "selectedItemGroupBox";
            this.selectedItemGroupBox.Size = new System.Drawing.Size(393, 50);
            this.selectedItemGroupBox.TabIndex = 2;
            this.selectedItemGroupBox.TabStop = false;
            this.selectedItemGroupBox.Text = "Selected Item Properties";
            // 
            // chooseButton
            // 
            this.chooseButton.FlatAppearance.BorderSize = 0;
            this.chooseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chooseButton.Image = ((System.Drawing.Image)(resources.GetObject("chooseButton.Image")));
            this.chooseButton.Location = new System.Drawing.Point(246, 18);
            this.chooseButton.Name = "chooseButton";
            this.chooseButton.Size = new System.Drawing.Size(22, 22);
            this.chooseButton.TabIndex = 6005;
            this.toolTip1.SetToolTip(this.chooseButton, "Select...");
            this.chooseButton.UseVisualStyleBackColor = true;
            this.chooseButton.Click += new System.EventHandler(this.chooseButton_Click);
            // 
            // timeSpinner
            // 
            this.timeSpinner.CurrentMax = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeSpinner.CurrentMin = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.timeSpinner.DecimalPlaces = 3;
            this.timeSpinner.DefaultMax = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.timeSpinner.DefaultMin = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.timeSpinner.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.timeSpinner.ForeColor = System.Drawing.SystemColors.ControlText;
            this.timeSpinner.Location = new System.Drawing.Point(312, 20);
            this.timeSpinner.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeSpinner.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.timeSpinner.Name = "timeSpinner";
            this.timeSpinner.Sensitivity = new decimal(new int[] {
            350,
            0,
            0,
            0});
            this.timeSpinner.SensitivityIsRelativeToRange = true;
            this.timeSpinner.ShowGraph = true;
            this.timeSpinner.Size = new System.Drawing.Size(71, 20);
            this.timeSpinner.Slop = 3;
            this.timeSpinner.TabIndex = 318;
            this.timeSpinner.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.timeSpinner.ValueMultiplier = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // eventNameTextBox
            // 
            this.eventNameTextBox.AllowDrop = true;
            this.eventNameTextBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(213)))), ((int)(((byte)(217)))));
            this.eventNameTextBox.BorderColor = System.Drawing.Color.DarkGray;
            this.eventNameTextBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.eventNameTextBox.Location = new System.Drawing.Point(10, 20);
            this.eventNameTextBox.Name = "eventNameTextBox";
            this.eventNameTextBox.Padding = new System.Windows.Forms.Padding(2);
            this.eventNameTextBox.Size = new System.Drawing.Size(230, 20);
            this.eventNameTextBox.TabIndex = 317;
            this.eventNameTextBox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.eventNameTextBox.Click += new System.EventHandler(this.eventNameTextBox_Click);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label13.Location = new System.Drawing.Point(276, 22);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(33, 13);
            this.label13.TabIndex = 319;
            this.label13.Text = "Time:";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.panel9);
            this.panel6.Controls.Add(this.panel7);
            this.panel6.Controls.Add(this.panel5);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel6.Location = new System.Drawing.Point(0, 0);
            this.panel6.Margin = new System.Windows.Forms.Padding(5);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(805, 97);
            this.panel6.TabIndex = 1;
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.hkEventTimeline);
            this.panel9.Controls.Add(this.panel11);
            this.panel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel9.Location = new System.Drawing.Point(10, 0);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(785, 97);
            this.panel9.TabIndex = 6007;
            // 
            // hkEventTimeline
            // 
            this.hkEventTimeline.AutoSize = true;
            this.hkEventTimeline.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.hkEventTimeline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hkEventTimeline.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.hkEventTimeline.Location = new System.Drawing.Point(0, 8);
            this.hkEventTimeline.Margin = new System.Windows.Forms.Padding(5);
            this.hkEventTimeline.Name = "hkEventTimeline";
            this.hkEventTimeline.Size = new System.Drawing.Size(785, 89);
            this.hkEventTimeline.TabIndex = 6002;
            this.hkEventTimeline.TimeMultiplier = 1F;
            this.hkEventTimeline.UseIntegralTime = false;
            // 
            // panel11
            // 
            this.panel11.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel11.Location = new System.Drawing.Point(0, 0);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(785, 8);
            this.panel11.TabIndex = 0;
            // 
            // panel7
            // 
            this.panel7.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel7.Location = new System.Drawing.Point(795, 0);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(10, 97);
            this.panel7.TabIndex = 6006;
            // 
            // panel5
            // 
            this.panel5.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(10, 97);
            this.panel5.TabIndex = 6005;
            // 
            // LoadEventSequencesButton
            // 
            this.LoadEventSequencesButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.LoadEventSequencesButton.FlatAppearance.BorderSize = 0;
            this.LoadEventSequencesButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.LoadEventSequencesButton.Image = ((System.Drawing.Image)(resources.GetObject("LoadEventSequencesButton.Image")));
            this.LoadEventSequencesButton.Location = new System.Drawing.Point(409, 122);
            this.LoadEventSequencesButton.Name = "LoadEventSequencesButton";
            this.LoadEventSequencesButton.Size = new System.Drawing.Size(159, 26);
            this.LoadEventSequencesButton.TabIndex = 6004;
            this.LoadEventSequencesButton.Text = "Load Events from Cache";
            this.LoadEventSequencesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.LoadEventSequencesButton.UseVisualStyleBackColor = false;
            this.LoadEventSequencesButton.Click += new System.EventHandler(this.LoadEventSequencesButton_Click);
            // 
            // hkSequenceEditor2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(730, 500);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.Controls.Add(this.splitContainer1);
            this.Name = "hkSequenceEditor2";
            this.Size = new System.Drawing.Size(805, 504);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.variablesGrid)).EndInit();
            this.panel18.ResumeLayout(false);
            this.panel18.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.selectedItemGroupBox.ResumeLayout(false);
            this.selectedItemGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeSpinner)).EndInit();
            this.panel6.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        /// <summary>
        /// Pairs a curve point with its curve and a copy of the point's time, which serves as the
        /// sort key for BuildSortedCurvePointList; -1 is the time until it is assigned.
        /// </summary>
        protected class CurvePointNode {
            #region Regular code
            public hkFloatCurve Curve;
            public hkFloatCurvePoint CurvePoint;
            public float Time = -1.0f;
            #endregion
        }

        protected class CurvePointNodeComparer : IComparer<CurvePointNode> {
            #region Regular code
            #region IComparer implementation
            /// <summary>
            /// Orders by ascending time. A NaN time is neither less nor greater than anything, so
            /// it compares equal to every node.
            /// </summary>
            public int Compare(CurvePointNode x, CurvePointNode y) {
                if (x.Time < y.Time) return -1;
                if (x.Time > y.Time) return 1;
                return 0;
            }
            #endregion
            #endregion
        }
    }// Close class
}
