/*
 * Checks the data layer the editor rests on: two-sided references between nodes, object creation
 * and deletion in a file, loading with unresolved names, and lookup by type and name. It also
 * checks the message pump and how the panel reacts to a selection. Most tests open the sample data
 * first; the load and pump tests start from Reset instead.
 */
namespace LanroRen.Tests {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using static hkTestBed;

    /// <summary>Data model, store, message pump and scratch-pad rules that the editor rests on.</summary>
    public static class hkDataStoreTests {
        #region References and store

        public static void TestRefsLinkAndUnlinkBothSides() {
            Open( null );
            hkEventTrigger trigger = (hkEventTrigger)hkDataStore.CreateObject( typeof( hkEventTrigger ), File, 50 );
            // Inserting the trigger's ParentNodes at index 1 links both ways: Walk's list gains
            // the trigger, and the trigger's ParentNodes gains Walk.
            Walk.EventTriggers.InsertRef( 1, trigger.ParentNodes );
            Assert.True( trigger.ParentNodes.QuickDeref( 0 ) == Walk && Walk.EventTriggers.Deref( 1 ) == trigger, "both sides linked" );
            // GetRef returns the reference object, whose own first entry points back to the list;
            // only the ParentNodes side reports IsTarget.
            Assert.True( Walk.EventTriggers.GetRef( 1 ).GetRef( 0 ) == Walk.EventTriggers && !Walk.EventTriggers.IsTarget && trigger.ParentNodes.IsTarget, "back link" );
            Walk.EventTriggers.RemoveRefAt( 1 );
            // Removing index 1 also empties the trigger's ParentNodes, and StepRight shifts back
            // to index 1.
            Assert.True( trigger.ParentNodes.RefCount == 0 && Walk.EventTriggers.RefName( 1 ) == "StepRight", "both sides unlinked" );
        }

        public static void TestCreateObjectNamesUniquelyOrLeavesFileless() {
            Open( null );
            hkBaseNode a = (hkBaseNode)hkDataStore.CreateObject( typeof( hkEvent ), File, 50 );
            hkBaseNode b = (hkBaseNode)hkDataStore.CreateObject( typeof( hkEvent ), File, 50 );
            hkBaseNode loose = (hkBaseNode)hkDataStore.CreateObject( typeof( hkEvent ), null, 50 );
            // A second object of the same type gets a number appended: hkEvent, then hkEvent1.
            Assert.Equal( "hkEvent hkEvent1", a.Name + " " + b.Name, "unique names" );
            // With a null file the object gets no ParentFile link and no name.
            Assert.True( b.ParentFile.QuickDeref( 0 ) == File && loose.ParentFile.RefCount == 0 && loose.Name == null, "file only when given" );
            Assert.Equal( "Jump1", hkDataStore.ForceUniqueObjectName( File, typeof( hkEvent ), "Jump", false ), "taken name numbered" );
        }

        public static void TestDeleteObjectUnlinksEveryReference() {
            Open( null );
            hkEventTrigger left = Node<hkEventTrigger>( "StepLeft" );
            hkDataStore.DeleteObject( left );
            Assert.Equal( "StepRight JumpStart", Walk.EventTriggers.RefName( 0 ) + " " + Walk.EventTriggers.RefName( 1 ), "sequence list" );
            // Footstep was the event of both StepLeft and StepRight, so one parent is left, and
            // StepLeft's own Event list is emptied as well.
            Assert.True( Node<hkEvent>( "Footstep" ).ParentNodes.RefCount == 1 && left.Event.RefCount == 0, "event link gone on both sides" );
            Assert.Equal( 0, File.EnumItems( typeof( hkEventTrigger ), "StepLeft", 1, 1 ).Count, "out of the file" );
            // The deletion goes through the data store rather than the panel, yet the timeline is
            // still expected to rebuild to two widgets.
            Assert.Equal( 2, Widgets.Count, "a change from outside rebuilds the panel" );
        }

        public static void TestLoadKeepsMissingReferences() {
            Reset();
            hkRefFile file = hkDataStore.LoadFile( DataWith( "EventTriggers StepLeft", "EventTriggers Nobody StepLeft" ) );
            hkSequence walk = (hkSequence)file.EnumItems( typeof( hkSequence ), "Walk", 1, 1 ).Single();
            // Nobody matches no object, so the reference keeps its name under the namespace
            // "Unknown" and reports RefMissing; the resolved StepLeft takes the file's name as its
            // namespace.
            Assert.True( walk.EventTriggers.RefMissing( 0 ) && walk.EventTriggers.RefNamespace( 0 ) == "Unknown" && walk.EventTriggers.RefName( 0 ) == "Nobody", "missing link kept" );
            Assert.True( !walk.EventTriggers.RefMissing( 1 ) && walk.EventTriggers.RefNamespace( 1 ) == file.Name, "found link in the file's namespace" );
        }

        public static void TestEnumItemsByTypeAndName() {
            Open( null );
            // An empty name matches every item of the type, here the three events.
            Assert.Equal( "Footstep Jump Land", String.Join( " ", File.EnumItems( typeof( hkEvent ), "", 1, 1 ).Select( i => i.Name ) ), "all of a type" );
            Assert.Equal( "Jump", File.EnumItems( typeof( hkEvent ), "Jump", 1, 1 ).Single().Name, "by name" );
            Assert.Equal( 0, File.EnumItems( typeof( hkEvent ), "Speed", 1, 1 ).Count, "name of another type" );
            // Lookup by a base type also finds derived nodes, here the hkSequence Walk.
            Assert.True( File.EnumItems( typeof( hkBaseNode ), "Walk", 1, 1 ).Single() == Walk, "base type" );
        }

        #endregion

        #region Messages and scratch pad

        public static void TestMessagePumpReachesAllAndAnswersFirstNonNull() {
            Reset();
            List<String> heard = new List<String>();
            foreach ( String answer in new String[] { null, "a", "b" } )
            { hkMessagePump.AddReceiver( delegate( Object s, String m, Object p1, Object p2, Object p3 ) { heard.Add( m ); return answer; } ); }
            Assert.Equal( "a", hkMessagePump.Send( null, "Ping", null, null, null ), "first non-null answer" );
            // All three receivers are called even though the second one already answered.
            Assert.Equal( 3, heard.Count, "every receiver" );
        }

        public static void TestPanelKeepsSequenceWhenSelectionHasNone() {
            Open( null );
            hkDataStore.Selections.ClearRefs();
            hkDataStore.Selections.AddRef( Node<hkEvent>( "Jump" ).RefEntryPoint );
            // The selection holds only the Jump event, and the editor is expected to stay on Walk
            // with its three widgets.
            Assert.True( Get<hkRefMaker<hkBaseNode>>( Editor, "m_nodeRef" ).QuickDeref( 0 ) == Walk && Widgets.Count == 3, "still on Walk" );
        }

        #endregion
    }
}
