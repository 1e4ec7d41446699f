namespace LanroRen {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// The start: loads the settings and a data file, and shows a main window hosting one
    /// Sequence Editor on the selected sequence, with the game preview stand-in playing it.
    /// </summary>
    public static class Program {
        #region Regular code

        /// <summary>Arguments: a data file, then names of objects to select (default: the first sequence).</summary>
        [STAThread]
        public static void Main( String[] args ) {
            Application.EnableVisualStyles();
            String dir = AppDomain.CurrentDomain.BaseDirectory;
            hkDataStore.Config.Load( Path.Combine( dir, "data", "Settings.ini" ) );
            String dataPath = args.Length > 0 ? args[0] : Path.Combine( dir, "data", "Sequences.txt" );
            List<String> names = new List<String>( args );
            if ( names.Count > 0 ) { names.RemoveAt( 0 ); }

            hkRefFile file = hkDataStore.LoadFile( dataPath );
            Form window = CreateMainWindow( file, names );
            hkSequence played = hkDataStore.Selections.QuickDeref( 0 ) as hkSequence;
            hkEventTrigger trigger = hkDataStore.Selections.QuickDeref( 0 ) as hkEventTrigger;
            if ( played == null && trigger != null ) { played = trigger.ParentNodes.QuickDeref( 0 ) as hkSequence; }
            if ( played != null )
            { new hkGamePreview( Path.Combine( dir, "stubs", "CacheRecording.txt" ), played ).Start(); }
            Application.Run( window );
        }

        /// <summary>
        /// Builds the main window with the editor, sends "ConfigLoaded", makes the file's first
        /// character current and selects the named objects or the first sequence. Key presses go
        /// to the message pump as "KeyDown".
        /// </summary>
        public static Form CreateMainWindow( hkRefFile file, List<String> names ) {
            Form window = new Form();
            window.Text = "LanroRen - Sequence Editor";
            window.ClientSize = new System.Drawing.Size( 820, 520 );
            window.KeyPreview = true;
            window.KeyDown += delegate( Object sender, KeyEventArgs e ) {
                if ( hkMessagePump.Send( window, "KeyDown", e, null, null ) != null ) { e.Handled = true; }
            };
            hkSequenceEditor2 editor = new hkSequenceEditor2();
            editor.Dock = DockStyle.Fill;
            window.Controls.Add( editor );
            hkMessagePump.Send( null, "ConfigLoaded", null, null, null );

            List<hkIRefFileItem> characters = file.EnumItems( typeof( hkCharacter ), "", 1, 1 );
            hkDataStore.CurrentCharacter.ClearRefs();
            if ( characters.Count > 0 ) { hkDataStore.CurrentCharacter.AddRef( ( (hkBaseNode)characters[0] ).RefEntryPoint ); }

            List<hkIRefFileItem> selected = new List<hkIRefFileItem>();
            foreach ( String name in names ) { selected.AddRange( file.EnumItems( typeof( hkBaseNode ), name, 1, 1 ) ); }
            if ( selected.Count == 0 ) { selected.AddRange( file.EnumItems( typeof( hkSequence ), "", 1, 1 ) ); }
            hkDataStore.Selections.ClearRefs();
            foreach ( hkIRefFileItem item in selected ) { hkDataStore.Selections.AddRef( ( (hkBaseNode)item ).RefEntryPoint ); }
            return window;
        }
        #endregion
    }
}
