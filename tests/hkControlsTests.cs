/*
 * Drives the timeline, the graph, the spinner and smoothing through the opened editor panel with
 * simulated mouse, key and dialog input. It then checks both the data nodes and what the controls
 * show. Each test starts from Open, sometimes with edited data, and reads results through shared
 * members such as Walk, Widgets and Node.
 */
namespace LanroRen.Tests {
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using CustomControls;
    using static hkTestBed;

    /// <summary>Rules of the timeline, the graph, the spinner and the smoothing dialog, driven through the panel.</summary>
    public static class hkControlsTests {
        #region Timeline

        public static void TestTimelineMergesTriggersAtOneTime() {
            // After the data edit StepLeft and StepRight share the time 0.5, so the test expects
            // two widgets, one of them merged over both triggers; a drag to 1 moves both, and
            // Delete leaves only JumpStart.
            Open( DataWith( "Time 1.5\nhkEventTrigger JumpStart", "Time 0.5\nhkEventTrigger JumpStart" ) );
            hkClipTimeline.TimelineWidget merged = WidgetOf( Node<hkEventTrigger>( "StepRight" ) );
            Assert.True( Widgets.Count == 2 && merged.ParentObjList.Count == 2 && merged.drawType == hkClipTimeline.WidgetDrawType.GenericMerged, "one merged widget" );
            AtTime( "Down", 0.5f );
            AtTime( "Move", 1f );
            AtTime( "Up", 1f );
            Assert.True( Math.Abs( Node<hkEventTrigger>( "StepLeft" ).Time - 1 ) < 0.05 && Node<hkEventTrigger>( "StepRight" ).Time == Node<hkEventTrigger>( "StepLeft" ).Time, "drag moves both" );
            Key( Keys.Delete );
            Assert.True( Walk.EventTriggers.RefCount == 1 && Walk.EventTriggers.RefName( 0 ) == "JumpStart", "Delete removes both" );
        }

        public static void TestTimelineCreateCancelledAddsNothing() {
            Open( null );
            // The handler leaves the dialog without making a choice, so the click at 4 s is
            // expected to create no trigger, widget or file item.
            Answer( delegate( Form dialog ) { } );
            AtTime( "Down", 4f );
            AtTime( "Up", 4f );
            Assert.True( Walk.EventTriggers.RefCount == 3 && Widgets.Count == 3 && File.EnumItems( typeof( hkEventTrigger ), "", 1, 1 ).Count == 3, "nothing created" );
        }

        #endregion

        #region Graph and smoothing

        public static void TestGraphInsertsInTimeOrderAtBothEnds() {
            Open( null );
            Click( F<ToolStripButton>( "toolStripButton1" ) );
            Click( F<ToolStripButton>( "varAddPointButton" ) );
            // The points at -0.1 and 3.1 lie before the first existing time (0) and after the last
            // (3), so insertion is tested at both ends.
            AtGraph( "Down", -0.1, 1 );
            AtGraph( "Down", 3.1, 1 );
            hkFloatCurve speed = Node<hkFloatCurve>( "SpeedCurve" );
            float[] times = Enumerable.Range( 0, speed.CurvePoints.RefCount ).Select( i => speed.CurvePoints.Deref( i ).Time ).ToArray();
            Assert.True( times.Length == 6 && times[0] < 0 && times[5] > 3, "first and last: " + String.Join( " ", times ) );
            Assert.Equal( String.Join( " ", times ), String.Join( " ", Points( 0 ).Select( p => p.X ) ), "graph and data in one order" );
        }

        public static void TestGraphDeletesSeveralMarkedPoints() {
            Open( null );
            Click( F<ToolStripButton>( "varSelectPointButton" ) );
            // The box from (0.5, 5) to (2.5, 2) holds S1 at (1, 3) and S2 at (2, 4) but not S0 at
            // (0, 0) or S3 at (3, 1), so indices 1 and 2 are marked.
            AtGraph( "Down", 0.5, 5 );
            AtGraph( "Move", 2.5, 2 );
            AtGraph( "Up", 2.5, 2 );
            Assert.Equal( "1 2", String.Join( " ", Graph.GetMarkedIndices() ), "box marks" );
            Click( F<ToolStripButton>( "toolStripButton4" ) );
            hkFloatCurve speed = Node<hkFloatCurve>( "SpeedCurve" );
            Assert.Equal( "S0 S3", speed.CurvePoints.RefName( 0 ) + " " + speed.CurvePoints.RefName( 1 ), "the marked ones deleted" );
        }

        public static void TestSmoothChangesOnlyMarkedPoints() {
            Open( null );
            Click( F<ToolStripButton>( "varSelectPointButton" ) );
            AtGraph( "Down", 1, 3 );
            AtGraph( "Up", 1, 3 );
            Answer( delegate( Form dialog ) { OK( dialog ); } );
            Click( F<ToolStripButton>( "toolStripButtonSmooth" ) );
            hkFloatCurve speed = Node<hkFloatCurve>( "SpeedCurve" );
            // With only S1 marked, smoothing averages it with its neighbours, (0 + 3 + 4) / 3 =
            // 2.333, while S0, S2 and S3 keep 0, 4 and 1.
            Assert.Equal( "0 2.333 4 1", String.Join( " ", Enumerable.Range( 0, 4 ).Select( i => speed.CurvePoints.Deref( i ).Value.ToString( "0.###" ) ) ), "values" );
        }

        #endregion

        #region Spinner

        public static void TestSpinnerIgnoresNonNumericAndClamps() {
            Open( null );
            AtTime( "Down", 1.5f );
            AtTime( "Up", 1.5f );
            hkSpinnerControl spinner = F<hkSpinnerControl>( "timeSpinner" );
            spinner.Text = "later";
            // ValidateEditText is invoked by name. "later" does not parse, so the time stays 1.5
            // and the text is rewritten in the five-decimal format.
            Call( spinner, "ValidateEditText" );
            Assert.True( Node<hkEventTrigger>( "StepRight" ).Time == 1.5f && spinner.Value == 1.5m && spinner.Text == "1.50000", "non-numeric ignored, text restored: " + spinner.Text );
            spinner.Text = "-5";
            Call( spinner, "ValidateEditText" );
            // -5 lies below the widget's range, so the time is clamped to its lower bound, 0.
            Assert.Equal( 0f, Node<hkEventTrigger>( "StepRight" ).Time, "clamped to the widget's range" );
        }

        #endregion
    }
}
