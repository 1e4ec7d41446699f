/*
 * Runs user tasks end to end against the sequence editor: opening and cleaning up data, adding and
 * removing variable curves, editing and zooming the graph, and smoothing. It also covers loading
 * from a cache recording, assigning to a character, editing timeline triggers, playback and
 * settings. Every test builds its state through Open and simulated input, then checks both the
 * nodes in the file and the grid, graph, timeline and text controls. The private helpers read grid
 * rows and curve times and values and format numbers; because they are private, the runner never
 * runs them as tests.
 */
namespace LanroRen.Tests {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using CustomControls;
    using static hkTestBed;

    /// <summary>What a user does in the editor, one test each, run on the main window as the start builds it.</summary>
    public static class hkSequenceEditor2Tests {
        #region Helpers

        private static String[] GridNames() {
            hkDataGridView grid = F<hkDataGridView>( "variablesGrid" );
            // Column 0 holds each row's display name; a missing curve's row reads "(curve
            // missing)".
            return grid.Rows.Cast<DataGridViewRow>().Select( r => (String)r.Cells[0].Value ).ToArray();
        }

        private static float[] Times( hkFloatCurve curve ) {
            // Times and Values follow the order of the curve's point list, which the tests compare
            // with the graph's order.
            return Enumerable.Range( 0, curve.CurvePoints.RefCount ).Select( i => curve.CurvePoints.Deref( i ).Time ).ToArray();
        }

        private static float[] Values( hkFloatCurve curve ) {
            return Enumerable.Range( 0, curve.CurvePoints.RefCount ).Select( i => curve.CurvePoints.Deref( i ).Value ).ToArray();
        }

        /// <summary>
        /// "0.###" keeps at most three decimals and drops trailing zeros, so 7/3 gives "2.333" and
        /// 1.0 gives "1".
        /// </summary>
        private static String Str( IEnumerable<float> values ) { return String.Join( " ", values.Select( v => v.ToString( "0.###" ) ) ); }

        private static String EventName() { return F<hkLabel>( "eventNameTextBox" ).Text; }

        /// <summary>
        /// The control is looked up again on each use.
        /// </summary>
        private static hkSpinnerControl Spinner { get { return F<hkSpinnerControl>( "timeSpinner" ); } }

        #endregion

        #region Clean-up and curve rows

        public static void TestCleanUpWithGoneVariableBeforeMissingCurve() {
            // Expected clean-up: the missing Ghost1 and Ghost2 triggers are dropped, BlendCurve is
            // dropped because its variable Gone is gone, and NoCurve stays as a missing entry at
            // index 1.
            Open( DataWith( "FloatCurves SpeedCurve LeanCurve\n    EventTriggers StepLeft", "FloatCurves SpeedCurve BlendCurve NoCurve LeanCurve\n    EventTriggers StepLeft Ghost1 Ghost2",
                "hkFloatCurve SpeedCurve", "hkFloatCurve BlendCurve\n    Variable Gone\nhkFloatCurve SpeedCurve" ) );
            Assert.Equal( "StepLeft StepRight JumpStart", String.Join( " ", Enumerable.Range( 0, Walk.EventTriggers.RefCount ).Select( i => Walk.EventTriggers.RefName( i ) ) ), "missing triggers in a row removed" );
            Assert.True( Walk.FloatCurves.RefCount == 3 && Walk.FloatCurves.RefMissing( 1 ), "gone variable's curve removed" );
            // GridNames joins on spaces, so the three rows read as "Speed", "(curve missing)" and
            // "Lean".
            Assert.Equal( "Speed (curve missing) Lean", String.Join( " ", GridNames() ), "grid" );
        }

        public static void TestRowAfterMissingCurveEditsItsOwnCurve() {
            Open( DataWith( "FloatCurves SpeedCurve LeanCurve", "FloatCurves NoCurve SpeedCurve LeanCurve" ) );
            // Row 2 is Lean, after the missing row at 1, so graph curve 2 must be Lean's and not
            // shifted by the gap.
            F<hkDataGridView>( "variablesGrid" ).MoveToCell( 0, 2, true );
            Assert.Equal( "0 1.5 3", Str( Points( 2 ).Select( p => p.X ) ), "graph curve of the Lean row" );
            Click( F<ToolStripButton>( "varAddPointButton" ) );
            AtGraph( "Down", 2, 1 );
            // Times are rounded to one decimal because a click passes through pixels and lands
            // near 2, not exactly on it.
            Assert.Equal( "0 1.5 2 3", Str( Times( Node<hkFloatCurve>( "LeanCurve" ) ).Select( t => (float)Math.Round( t, 1 ) ) ), "point added to Lean in order" );
        }

        #endregion

        #region User tasks

        public static void TestOpenShowsCurvesAndTriggers() {
            Open( null );
            Assert.Equal( "Speed Lean", String.Join( " ", GridNames() ), "grid rows" );
            // The graph curve index follows the grid row index: 0 is Speed with times 0 1 2 3, and
            // 1 is Lean with values 1 2 0.5.
            Assert.Equal( "0 1 2 3", Str( Points( 0 ).Select( p => p.X ) ), "graph curve 0 times" );
            Assert.Equal( "1 2 0.5", Str( Points( 1 ).Select( p => p.Y ) ), "graph curve 1 values" );
            Assert.Equal( "0.5 1.5 2.5", Str( Widgets.Select( w => w.Value ) ), "timeline widgets" );
            Assert.True( WidgetOf( Node<hkEventTrigger>( "JumpStart" ) ).Value == 2.5f, "widget holds its trigger" );
        }

        public static void TestAddAndRemoveVariableCurve() {
            Open( null );
            Answer( Choose( "Blend" ) );
            Click( F<Button>( "addVariableButton" ) );
            // Blend is the third curve, so it is at index 2; its row becomes current and the graph
            // switches to adding points.
            Assert.Equal( "Blend", Walk.FloatCurves.Deref( 2 ).Variable.RefName( 0 ), "new curve's variable" );
            Assert.Equal( "Speed Lean Blend", String.Join( " ", GridNames() ), "grid after add" );
            Assert.Equal( 2, F<hkDataGridView>( "variablesGrid" ).CurrentCell.RowIndex, "new row selected" );
            Assert.True( Graph.AddPointsMode, "graph in add mode" );

            // Choosing a variable that already has a curve only selects its row, 0 for Speed.
            Answer( Choose( "Speed" ) );
            Click( F<Button>( "addVariableButton" ) );
            Assert.Equal( 3, Walk.FloatCurves.RefCount, "existing variable adds no curve" );
            Assert.Equal( 0, F<hkDataGridView>( "variablesGrid" ).CurrentCell.RowIndex, "existing variable's row selected" );

            hkFloatCurve lean = Node<hkFloatCurve>( "LeanCurve" );
            F<hkDataGridView>( "variablesGrid" ).MoveToCell( 0, 1, true );
            Click( F<Button>( "removeVariableButton" ) );
            Assert.Equal( "Speed Blend", String.Join( " ", GridNames() ), "grid after remove" );
            Assert.Equal( 2, Walk.FloatCurves.RefCount, "curves after remove" );
            // Removing the row also detaches the curve from the file and from its variable.
            Assert.True( lean.ParentFile.RefCount == 0 && lean.Variable.RefCount == 0, "removed curve unlinked" );
            Assert.Equal( "0 1 2 3", Str( Points( 0 ).Select( p => p.X ) ), "graph keeps Speed" );
        }

        public static void TestGraphPointsAddMoveDelete() {
            Open( null );
            hkFloatCurve speed = Node<hkFloatCurve>( "SpeedCurve" );
            Click( F<ToolStripButton>( "varAddPointButton" ) );
            // The click at (1.5, 2) falls between the points at times 1 and 2, so the new point
            // goes to index 2, making five points.
            AtGraph( "Down", 1.5, 2 );
            AtGraph( "Up", 1.5, 2 );
            Assert.Equal( 5, speed.CurvePoints.RefCount, "point added" );
            Assert.Near( 1.5, speed.CurvePoints.Deref( 2 ).Time, 0.05, "added point inserted in time order" );
            Assert.Near( 2, speed.CurvePoints.Deref( 2 ).Value, 0.1, "added point value" );
            Assert.True( speed.CurvePoints.Deref( 2 ).ParentFile.QuickDeref( 0 ) == File, "added point in the file" );

            Click( F<ToolStripButton>( "varSelectPointButton" ) );
            hkFloatCurvePoint s2 = Node<hkFloatCurvePoint>( "S2" );
            // S2 sits at (2, 4); pressing on it in select mode and releasing at (2.5, 5) moves it
            // there.
            AtGraph( "Down", 2, 4 );
            AtGraph( "Move", 2.5, 5 );
            AtGraph( "Up", 2.5, 5 );
            Assert.Near( 2.5, s2.Time, 0.05, "dragged time" );
            Assert.Near( 5, s2.Value, 0.1, "dragged value" );

            Click( F<ToolStripButton>( "toolStripButton4" ) );
            Assert.True( s2.ParentNodes.RefCount == 0 && s2.ParentFile.RefCount == 0, "toolbar delete removes the marked point" );

            // The box from (2.8, 1.5) to (3.2, 0.5) in data units surrounds S3 at (3, 1). With S2
            // and S3 gone, the times left are 0, 1 and 1.5.
            Drag( Graph, (float)Call( Graph, "ToScreenX", 2.8 ), (float)Call( Graph, "ToScreenY", 1.5 ), (float)Call( Graph, "ToScreenX", 3.2 ), (float)Call( Graph, "ToScreenY", 0.5 ) );
            Key( Keys.Delete );
            Assert.Equal( "0 1 1.5", Str( Times( speed ).Select( t => (float)Math.Round( t, 1 ) ) ), "Delete key removes the boxed point" );
            Assert.Equal( Str( Times( speed ) ), Str( Points( 0 ).Select( p => p.X ) ), "graph matches the data" );
        }

        public static void TestEditSelectedPointInTextBoxes() {
            Open( null );
            hkFloatCurvePoint s1 = Node<hkFloatCurvePoint>( "S1" );
            Click( F<ToolStripButton>( "varSelectPointButton" ) );
            AtGraph( "Down", 1, 3 );
            AtGraph( "Up", 1, 3 );
            // Selecting S1 at (1, 3) fills the boxes with its time and value as plain numbers.
            Assert.Equal( "1", F<TextBox>( "textBox_varTime" ).Text, "time box" );
            Assert.Equal( "3", F<TextBox>( "textBox_varVal" ).Text, "value box" );

            // Each typed text is expected to update S1 at once; at 1.25 the point still sorts
            // between times 0 and 2, so it stays at graph index 1.
            Type( F<TextBox>( "textBox_varVal" ), "5" );
            Type( F<TextBox>( "textBox_varTime" ), "1.25" );
            Assert.True( s1.Value == 5f && s1.Time == 1.25f, "point edited: " + s1.Time + ", " + s1.Value );
            Assert.Equal( new PointF( 1.25f, 5f ), Points( 0 )[1], "graph point edited" );

            // Text that does not parse leaves both the time and the value as they were.
            Type( F<TextBox>( "textBox_varVal" ), "abc" );
            Type( F<TextBox>( "textBox_varTime" ), "x1" );
            Assert.True( s1.Value == 5f && s1.Time == 1.25f, "non-numeric text ignored" );
        }


        /// <summary>
        /// Reads the private view bounds in the order x0, x1, y0, y1.
        /// </summary>
        private static double[] View() {
            return new double[] { Get<double>( Graph, "m_x0" ), Get<double>( Graph, "m_x1" ), Get<double>( Graph, "m_y0" ), Get<double>( Graph, "m_y1" ) };
        }

        public static void TestGraphViewZoomAndReset() {
            Open( null );
            Click( F<ToolStripButton>( "toolStripButton1" ) );
            Click( F<ToolStripButton>( "toolStripButton2" ) );
            double[] v = View();
            // Zoom extents are expected to cover the data, times 0 to 3 and values 0 to 4, with a
            // margin under 0.5 on each side.
            Assert.True( v[0] < 0 && v[0] > -0.5 && v[1] > 3 && v[1] < 3.5, "zoom extents x: " + v[0] + ".." + v[1] );
            Assert.True( v[2] < 0 && v[2] > -0.5 && v[3] > 4 && v[3] < 4.5, "zoom extents y: " + v[2] + ".." + v[3] );

            Click( F<ToolStripButton>( "varZoomWindowButton" ) );
            // The window is dragged from (1, 3) to (2, 1) and the view becomes x 1 to 2, y 1 to 3,
            // so the corners may come in either order.
            AtGraph( "Down", 1, 3 );
            AtGraph( "Move", 2, 1 );
            AtGraph( "Up", 2, 1 );
            v = View();
            Assert.True( Math.Abs( v[0] - 1 ) < 0.05 && Math.Abs( v[1] - 2 ) < 0.05 && Math.Abs( v[2] - 1 ) < 0.1 && Math.Abs( v[3] - 3 ) < 0.1,
                "zoom window: " + String.Join( " ", v ) );

            Click( F<ToolStripButton>( "toolStripResetGraph1" ) );
            Assert.Equal( "0 10 0 10", String.Join( " ", View() ), "reset view" );

            // One upward wheel step of 120 at the centre of the reset 0 to 10 view is expected to
            // shrink both spans from 10 to 8.
            Mouse( Graph, "Wheel", (float)Call( Graph, "ToScreenX", 5.0 ), (float)Call( Graph, "ToScreenY", 5.0 ), 120 );
            v = View();
            Assert.True( Math.Abs( v[1] - v[0] - 8 ) < 0.01 && Math.Abs( v[3] - v[2] - 8 ) < 0.01, "wheel up zooms in: " + String.Join( " ", v ) );
        }

        public static void TestSmoothCurrentCurve() {
            Open( null );
            Answer( delegate( Form dialog ) { OK( dialog ); } );
            Click( F<ToolStripButton>( "toolStripButtonSmooth" ) );
            hkFloatCurve speed = Node<hkFloatCurve>( "SpeedCurve" );
            // Each value becomes the mean of itself and its neighbours, using two points at the
            // ends. From 0 3 4 1: (0+3)/2 = 1.5, (0+3+4)/3 = 2.333, (3+4+1)/3 = 2.667 and (4+1)/2
            // = 2.5.
            Assert.Equal( "1.5 2.333 2.667 2.5", Str( Values( speed ) ), "smoothed values" );
            Assert.Equal( "1.5 2.333 2.667 2.5", Str( Points( 0 ).Select( p => p.Y ) ), "graph shows them" );
            Assert.Equal( "1 2 0.5", Str( Values( Node<hkFloatCurve>( "LeanCurve" ) ) ), "other curve kept" );
        }

        public static void TestLoadVariablesAndEventsFromCache() {
            Open( null );
            // The preview is constructed on the stub recording and Walk before either cache button
            // is clicked; the reference is not kept.
            new hkGamePreview( System.IO.Path.Combine( Dir, "stubs", "CacheRecording.txt" ), Walk );
            Answer( Choose( "Speed", "Blend" ) );
            Click( F<ToolStripButton>( "toolStripButtonLoadVarsFromCache" ) );
            // Speed's four points are replaced by eight recorded ones at 0.5 s steps.
            Assert.Equal( "0 0.5 1 1.5 2 2.5 3 3.5", Str( Times( Node<hkFloatCurve>( "SpeedCurve" ) ) ), "Speed points replaced" );
            Assert.Equal( "Speed Lean Blend", String.Join( " ", GridNames() ), "Blend curve added" );
            hkFloatCurve blend = Walk.FloatCurves.Deref( 2 );
            Assert.True( blend.ParentFile.QuickDeref( 0 ) == File && blend.CurvePoints.Deref( 2 ).ParentFile.QuickDeref( 0 ) == File, "new nodes adopted by the file" );
            // The adopted curve's name must match exactly one item in the file, of any type.
            Assert.True( File.EnumItems( typeof( hkBaseNode ), blend.Name, 1, 1 ).Count == 1, "adopted name unique" );

            Click( F<Button>( "LoadEventSequencesButton" ) );
            Assert.Equal( 7, Walk.EventTriggers.RefCount, "cached triggers added" );
            hkEventTrigger land = Walk.EventTriggers.Deref( 6 );
            Assert.True( land.Event.QuickDeref( 0 ) == Node<hkEvent>( "Land" ) && land.ParentFile.QuickDeref( 0 ) == File, "trigger adopted, linked to its event" );
            // The four cached triggers are appended after the three existing ones, so the widgets
            // follow list order, not time order.
            Assert.Equal( "0.5 1.5 2.5 0.4 1.2 2.1 2.8", Str( Widgets.Select( w => w.Value ) ), "timeline shows them" );
        }

        public static void TestAssignAndUnassignSequence() {
            Open( null );
            hkCharacter hero = Node<hkCharacter>( "Hero" );
            Button button = F<Button>( "assignToCharacterButton" );
            // The entry point's reference count is taken before assigning, so the unassign can be
            // checked for leaving no link behind.
            int links = Walk.RefEntryPoint.RefCount;
            Assert.Equal( "AssignSeqToChar", button.ImageKey, "key before" );
            Click( button );
            Assert.True( hero.Sequence.QuickDeref( 0 ) == Walk && hero.UseSequence && !hero.UseGamepad, "assigned" );
            Assert.Equal( "UnAssignSeqToChar", button.ImageKey, "key assigned" );
            Click( button );
            Assert.True( hero.Sequence.RefCount == 0 && !hero.UseSequence && Walk.RefEntryPoint.RefCount == links, "un-assigned" );
            Assert.Equal( "AssignSeqToChar", button.ImageKey, "key un-assigned" );
        }

        public static void TestCreateCloneDeleteMoveTriggers() {
            Open( null );
            hkEventTrigger jump = Node<hkEventTrigger>( "JumpStart" );
            AtTime( "Down", 2.5f );
            AtTime( "Up", 2.5f );
            // Pressing on JumpStart at 2.5 selects it; Delete then removes it from Walk and from
            // the file.
            Key( Keys.Delete );
            Assert.True( jump.ParentNodes.RefCount == 0 && jump.ParentFile.RefCount == 0 && Walk.EventTriggers.RefCount == 2, "Delete key removes the trigger" );

            Answer( Choose( "Land" ) );
            AtTime( "Down", 4f );
            AtTime( "Up", 4f );
            // With JumpStart gone, the created trigger is third in the list, at index 2.
            hkEventTrigger created = Walk.EventTriggers.Deref( 2 );
            Assert.True( created.Event.QuickDeref( 0 ) == Node<hkEvent>( "Land" ) && Math.Abs( created.Time - 4 ) < 0.05, "created at the click" );
            Assert.True( Timeline.GetSelectedWidget() == WidgetOf( created ) && EventName() == "Land", "created widget selected" );

            hkEventTrigger left = Node<hkEventTrigger>( "StepLeft" );
            AtTime( "Down", 0.5f );
            // Setting the private clone flag between the press and the move makes the drag to 3.5
            // copy StepLeft into a new Footstep trigger at index 3, while StepLeft keeps its 0.5.
            Timeline.GetType().GetField( "m_cloneOnDrag", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance ).SetValue( Timeline, true );
            AtTime( "Move", 3.5f );
            AtTime( "Up", 3.5f );
            hkEventTrigger clone = Walk.EventTriggers.Deref( 3 );
            Assert.True( clone.Event.QuickDeref( 0 ) == Node<hkEvent>( "Footstep" ) && Math.Abs( clone.Time - 3.5 ) < 0.05 && left.Time == 0.5f, "ctrl-drag clones" );

            hkEventTrigger right = Node<hkEventTrigger>( "StepRight" );
            AtTime( "Down", 1.5f );
            AtTime( "Move", 2f );
            AtTime( "Up", 2f );
            Assert.Near( 2, right.Time, 0.05, "dragged" );
            Spinner.Text = "2.25";
            // ValidateEditText commits 2.25 to the selected StepRight, replacing the dragged time
            // of 2.
            Call( Spinner, "ValidateEditText" );
            Assert.Equal( 2.25f, right.Time, "moved by the spinner" );
            Assert.Equal( Walk.EventTriggers.RefCount, Widgets.Count, "one widget per trigger" );
        }

        public static void TestSelectTriggersAndChangeEvent() {
            Open( null );
            hkEventTrigger left = Node<hkEventTrigger>( "StepLeft" ), right = Node<hkEventTrigger>( "StepRight" ), jump = Node<hkEventTrigger>( "JumpStart" );
            AtTime( "Down", 0.5f );
            AtTime( "Up", 0.5f );
            // A single selected trigger shows its event name and time, with the spinner on the
            // normal window colour.
            Assert.True( EventName() == "Footstep" && Spinner.Value == 0.5m && Spinner.BackColor == SystemColors.Window, "one trigger shown" );

            Timeline.SelectWidgets( new List<hkClipTimeline.TimelineWidget> { WidgetOf( left ), WidgetOf( right ) } );
            // StepLeft and StepRight share Footstep but have different times, so the name still
            // shows while the spinner changes colour.
            Assert.True( EventName() == "Footstep" && Spinner.BackColor != SystemColors.Window, "mixed times colour the spinner" );
            Timeline.SelectWidgets( new List<hkClipTimeline.TimelineWidget> { WidgetOf( jump ), WidgetOf( left ) } );
            // JumpStart and StepLeft use different events, hence "(Multiple)".
            Assert.Equal( "(Multiple)", EventName(), "mixed events" );

            String preselected = null;
            Answer( delegate( Form dialog ) {
                // The handler records the list's preselected item before choosing Land; Choose
                // returns a handler, which is then called on the same dialog.
                preselected = ( (hkIRefFileItem)( (hkSelectObjectsForm)dialog ).TargetList.SelectedItem ).Name;
                Choose( "Land" )( dialog );
            } );
            Click( F<Button>( "chooseButton" ) );
            Assert.Equal( "Footstep", preselected, "dialog pre-selects the trigger's event" );
            // Only the two selected triggers change; JumpStart keeps a single event link, and the
            // Jump event is left with no parent.
            Assert.True( left.Event.QuickDeref( 0 ).Name == "Land" && jump.Event.QuickDeref( 0 ).Name == "Land" && jump.Event.RefCount == 1, "events changed" );
            Assert.True( right.Event.QuickDeref( 0 ).Name == "Footstep" && Node<hkEvent>( "Jump" ).ParentNodes.RefCount == 0, "others kept, old link gone" );
            Assert.Equal( "Land", EventName(), "name shown" );
        }

        public static void TestPlaybackMarkerAndElapsedLine() {
            Open( null );
            // OnMouseHover is invoked by name with empty event arguments before playback starts.
            Call( Graph, "OnMouseHover", EventArgs.Empty );
            hkGamePreview preview = new hkGamePreview( System.IO.Path.Combine( Dir, "stubs", "CacheRecording.txt" ), Walk );
            preview.Start();
            DateTime end = DateTime.Now.AddSeconds( 5 );
            // Messages are pumped so that the Windows Forms timer can tick, until at least 0.2 s
            // have played or five real seconds pass.
            while ( Get<float>( preview, "m_elapsed" ) < 0.2f && DateTime.Now < end ) { Application.DoEvents(); System.Threading.Thread.Sleep( 5 ); }
            // Stopping the timer freezes m_elapsed, so the marker and the graph can be compared
            // with it exactly.
            Get<Timer>( preview, "m_timer" ).Stop();
            float elapsed = Get<float>( preview, "m_elapsed" );
            // The playback marker is the only immovable widget; Single throws if there is none or
            // more than one.
            hkClipTimeline.TimelineWidget marker = Get<List<hkClipTimeline.TimelineWidget>>( Timeline, "m_widgets" ).Single( w => w.immovable );
            Assert.True( elapsed >= 0.2f, "preview played" );
            Assert.Equal( elapsed, marker.Value, "marker at the playback time" );
            Assert.True( Graph.DrawTimeElapsed && Graph.ElapsedTime == elapsed, "graph elapsed line at " + Graph.ElapsedTime );
        }

        public static void TestSettingsZoomDirectionAndFrames() {
            String settings = System.IO.Path.Combine( System.IO.Path.GetTempPath(), "LanroRenSettings.ini" );
            // The file turns on reversed zoom and frame display; Load reads it, and ConfigEdited
            // is sent so the open controls pick up the change.
            System.IO.File.WriteAllText( settings, "General.ReverseZoomDirection = true\nPlayback.TimeDisplayUnits = Frames\n" );
            Open( null );
            hkDataStore.Config.Load( settings );
            hkMessagePump.Send( null, "ConfigEdited", null, null, null );
            Mouse( Graph, "Wheel", (float)Call( Graph, "ToScreenX", 5.0 ), (float)Call( Graph, "ToScreenY", 5.0 ), 120 );
            double[] v = View();
            // Reversed, the same upward step widens the span of 10 to 12.5, the inverse of the 0.8
            // factor: 10 / 0.8 = 12.5.
            Assert.Near( 12.5, v[1] - v[0], 0.01, "reversed wheel zooms out" );

            Assert.True( Timeline.UseIntegralTime && Timeline.TimeMultiplier == 30f, "timeline in frames" );
            AtTime( "Down", 0.5f );
            AtTime( "Up", 0.5f );
            // At 30 frames per second, StepLeft's 0.5 s shows as 15.
            Assert.Equal( "15", Spinner.Text, "spinner shows frames" );
            Spinner.Text = "45";
            Call( Spinner, "ValidateEditText" );
            // Typing 45 frames gives 45 / 30 = 1.5 s.
            Assert.Equal( 1.5f, Node<hkEventTrigger>( "StepLeft" ).Time, "typed frames become seconds" );
        }

        public static void TestStartWithTriggersSelected() {
            // Opening with StepLeft and JumpStart selected is expected to show their sequence with
            // both widgets selected.
            Open( null, "StepLeft", "JumpStart" );
            Assert.True( Get<hkRefMaker<hkBaseNode>>( Editor, "m_nodeRef" ).QuickDeref( 0 ) == Walk, "their sequence shown" );
            // The names are sorted because the order of the selection is not part of the check.
            Assert.Equal( "JumpStart StepLeft", String.Join( " ", Timeline.GetSelectedWidgets().Select( w => ( (hkBaseNode)w.ParentObj ).Name ).OrderBy( n => n ) ), "triggers selected" );
            Assert.Equal( "(Multiple)", EventName(), "selection shown" );
        }

        public static void TestCleanUpOnOpen() {
            // The same clean-up as above, but with the missing curve after Lean and the missing
            // trigger first: Ghost goes, NoCurve stays at index 2, and BlendCurve leaves both the
            // sequence and the file.
            Open( DataWith( "FloatCurves SpeedCurve LeanCurve\n    EventTriggers StepLeft", "FloatCurves SpeedCurve LeanCurve NoCurve BlendCurve\n    EventTriggers Ghost StepLeft",
                "hkFloatCurve SpeedCurve", "hkFloatCurve BlendCurve\n    Variable Gone\nhkFloatCurve SpeedCurve" ) );
            Assert.Equal( "Speed Lean (curve missing)", String.Join( " ", GridNames() ), "grid" );
            Assert.True( Walk.FloatCurves.RefCount == 3 && Walk.FloatCurves.RefMissing( 2 ), "curve whose variable is gone removed" );
            Assert.Equal( 0, File.EnumItems( typeof( hkFloatCurve ), "BlendCurve", 1, 1 ).Count, "and taken out of the file" );
            Assert.Equal( "StepLeft StepRight JumpStart", String.Join( " ", Enumerable.Range( 0, Walk.EventTriggers.RefCount ).Select( i => Walk.EventTriggers.RefName( i ) ) ), "missing trigger removed" );
            Assert.Equal( 3, Widgets.Count, "timeline" );
        }

        #endregion
    }
}
