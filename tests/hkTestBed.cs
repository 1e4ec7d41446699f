namespace LanroRen.Tests {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Opens the shipped data as the start does and drives the panel: private fields and
    /// handlers by reflection, modal dialogs answered from a timer.
    /// </summary>
    public static class hkTestBed {
        #region Regular code

        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static readonly String Dir = AppDomain.CurrentDomain.BaseDirectory;
        public static hkRefFile File;
        public static Form Window;
        public static hkSequenceEditor2 Editor;
        private static Timer s_answer;

        /// <summary>Empties the static store, pump and undo state that an earlier window left behind.</summary>
        public static void Reset() {
            foreach ( String name in new String[] { "DataChanged", "SelectionChanged" } )
            { typeof( hkDataStore ).GetField( name, All ).SetValue( null, null ); }
            typeof( hkDataStore ).GetField( "s_dataChangeMessagesDisabled", All ).SetValue( null, 0 );
            hkDataStore.Selections.ClearRefs();
            hkDataStore.CurrentCharacter.ClearRefs();
            Get<List<hkMessagePump.Callback>>( typeof( hkMessagePump ), "s_receivers" ).Clear();
            Get<Stack<String>>( typeof( hkUndoSystem ), "s_groups" ).Clear();
            hkDataStore.Config.Load( Path.Combine( Dir, "data", "Settings.ini" ) );
        }

        /// <summary>Loads the data (the shipped file unless another is given), opens the main window on the named objects and shows it.</summary>
        public static hkSequenceEditor2 Open( String dataPath, params String[] names ) {
            Reset();
            File = hkDataStore.LoadFile( dataPath ?? Path.Combine( Dir, "data", "Sequences.txt" ) );
            Window = Program.CreateMainWindow( File, new List<String>( names ) );
            Window.Show();
            Application.DoEvents();
            Editor = (hkSequenceEditor2)Window.Controls[0];
            return Editor;
        }

        public static void Close() {
            if ( s_answer != null ) { s_answer.Dispose(); s_answer = null; }
            if ( Window != null ) { Window.Dispose(); Window = null; }
            Reset();
        }

        /// <summary>A copy of the shipped data file with texts replaced: old, new, old, new...</summary>
        public static String DataWith( params String[] pairs ) {
            String path = Path.Combine( Path.GetTempPath(), "LanroRenTest.txt" );
            String text = System.IO.File.ReadAllText( Path.Combine( Dir, "data", "Sequences.txt" ) );
            for ( int i = 0 ; i + 1 < pairs.Length ; i += 2 ) { text = text.Replace( pairs[i], pairs[i + 1] ); }
            System.IO.File.WriteAllText( path, text );
            return path;
        }

        public static T Node<T>( String name ) where T : hkBaseNode {
            return (T)File.EnumItems( typeof( T ), name, 1, 1 ).Single();
        }

        public static hkSequence Walk { get { return Node<hkSequence>( "Walk" ); } }

        /// <summary>A field of an object (or of a type, for statics), private ones too.</summary>
        public static T Get<T>( Object obj, String name ) {
            Type type = obj as Type ?? obj.GetType();
            for ( ; type != null ; type = type.BaseType )
            {
                FieldInfo field = type.GetField( name, All | BindingFlags.DeclaredOnly );
                if ( field != null ) { return (T)field.GetValue( obj is Type ? null : obj ); }
            }
            throw new MissingFieldException( name );
        }

        public static T F<T>( String name ) { return Get<T>( Editor, name ); }

        public static Object Call( Object obj, String name, params Object[] args ) {
            for ( Type type = obj.GetType() ; type != null ; type = type.BaseType )
            {
                MethodInfo method = type.GetMethod( name, All | BindingFlags.DeclaredOnly );
                if ( method != null ) { return method.Invoke( obj, args ); }
            }
            throw new MissingMethodException( name );
        }

        /// <summary>Sends a mouse event ("Down", "Move", "Up", "Wheel") to a control at a client point.</summary>
        public static void Mouse( Control control, String kind, double x, double y, int delta = 0 ) {
            Call( control, "OnMouse" + kind, new MouseEventArgs( MouseButtons.Left, 1, (int)Math.Round( x ), (int)Math.Round( y ), delta ) );
            Application.DoEvents();
        }

        /// <summary>A press, a move to the end point and a release.</summary>
        public static void Drag( Control control, double x0, double y0, double x1, double y1 ) {
            Mouse( control, "Down", x0, y0 );
            Mouse( control, "Move", x1, y1 );
            Mouse( control, "Up", x1, y1 );
        }

        /// <summary>A key pressed in the main window, which forwards it as "KeyDown" through the message pump.</summary>
        public static void Key( Keys key ) {
            Call( Window, "OnKeyDown", new KeyEventArgs( key ) );
        }

        /// <summary>Types into a text box and presses Enter there.</summary>
        public static void Type( TextBox box, String text ) {
            box.Text = text;
            Call( box, "OnKeyDown", new KeyEventArgs( Keys.Enter ) );
        }

        public static void Click( Object control ) {
            if ( control is ToolStripItem ) { ( (ToolStripItem)control ).PerformClick(); }
            else { ( (Button)control ).PerformClick(); }
            Application.DoEvents();
        }

        /// <summary>Answers the next modal dialog; one left unanswered (or whose answer throws) is cancelled.</summary>
        public static void Answer( Action<Form> answer ) {
            s_answer = new Timer();
            s_answer.Interval = 50;
            s_answer.Tick += delegate {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault( f => f.Modal && f.Visible );
                if ( dialog == null ) { return; }
                s_answer.Stop();
                try { answer( dialog ); }
                catch ( Exception e ) { Console.WriteLine( "Answer failed: " + e.Message ); }
                if ( dialog.DialogResult == DialogResult.None ) { dialog.DialogResult = DialogResult.Cancel; }
            };
            s_answer.Start();
        }

        /// <summary>Chooses the named items in a selection dialog and clicks OK.</summary>
        public static Action<Form> Choose( params String[] names ) {
            return delegate( Form dialog ) {
                ListBox list = ( (hkSelectObjectsForm)dialog ).TargetList;
                list.ClearSelected();
                for ( int i = 0 ; i < list.Items.Count ; i++ )
                {
                    if ( names.Contains( ( (hkIRefFileItem)list.Items[i] ).Name ) ) { list.SetSelected( i, true ); }
                }
                OK( dialog );
            };
        }

        public static hkSequenceEditor2Graph Graph { get { return F<hkSequenceEditor2Graph>( "hkSequenceEditor2Graph1" ); } }

        public static hkClipTimeline Timeline { get { return F<hkClipTimeline>( "hkEventTimeline" ); } }

        /// <summary>The points that the graph holds for a curve.</summary>
        public static List<PointF> Points( int curve ) { return Get<List<List<PointF>>>( Graph, "m_curves" )[curve]; }

        /// <summary>A mouse event on the graph at a point in graph units.</summary>
        public static void AtGraph( String kind, double x, double y ) {
            Mouse( Graph, kind, (float)Call( Graph, "ToScreenX", x ), (float)Call( Graph, "ToScreenY", y ) );
        }

        /// <summary>The trigger widgets of the timeline (the playback marker left out).</summary>
        public static List<hkClipTimeline.TimelineWidget> Widgets {
            get { return Get<List<hkClipTimeline.TimelineWidget>>( Timeline, "m_widgets" ).Where( w => !w.immovable ).ToList(); }
        }

        public static hkClipTimeline.TimelineWidget WidgetOf( hkEventTrigger trigger ) {
            return Widgets.Single( w => w.ParentObj == trigger || ( w.ParentObjList != null && w.ParentObjList.Contains( trigger ) ) );
        }

        /// <summary>A mouse event on the timeline's trigger row at a time.</summary>
        public static void AtTime( String kind, float time ) {
            Mouse( Timeline, kind, (int)Call( Timeline, "TimeToX", time ), 28 );
        }

        public static void OK( Form dialog ) { ( (Button)dialog.Controls["okButton"] ).PerformClick(); }

        #endregion
    }
}
