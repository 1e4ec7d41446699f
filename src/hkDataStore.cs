namespace LanroRen {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// The shared data: the selection, the current character, the settings, the log, node
    /// creation and deletion, and the data file loader. A change of any reference list is
    /// reported through DataChanged, except while an undo group is open (its handler refreshes
    /// its own views) or while change messages are disabled; a change of the selection is
    /// reported through SelectionChanged.
    /// </summary>
    public static class hkDataStore {
        #region Regular code

        public static readonly hkRefMaker<hkBaseNode> Selections = new hkRefMaker<hkBaseNode>( null, false );
        public static readonly hkRefMaker<hkCharacter> CurrentCharacter = new hkRefMaker<hkCharacter>( null, false );

        public static event EventHandler DataChanged;
        public static event EventHandler SelectionChanged;

        private static int s_dataChangeMessagesDisabled;

        public static void DisableDataChangeMessages() { s_dataChangeMessagesDisabled++; }

        public static void EnableDataChangeMessages() { s_dataChangeMessagesDisabled--; }

        internal static void RefsChanged( hkIRefBase refs ) {
            if ( refs == Selections )
            {
                if ( SelectionChanged != null )
                { SelectionChanged( refs, EventArgs.Empty ); }
            }
            else if ( s_dataChangeMessagesDisabled == 0 && !hkUndoSystem.IsGroupOpen && DataChanged != null )
            { DataChanged( refs, EventArgs.Empty ); }
        }

        public static Object CreateObject( Type type, hkRefFile file, int reserved ) {
            int count = 0;
            return CreateObjects( type, file, reserved, ref count );
        }

        /// <summary>
        /// Creates a node of the type, named uniquely in file and held by it; with no file the node
        /// has no name and no parent file. count grows by the number of nodes created.
        /// </summary>
        public static Object CreateObjects( Type type, hkRefFile file, int reserved, ref int count ) {
            hkBaseNode node = (hkBaseNode)Activator.CreateInstance( type );
            if ( file != null )
            {
                node.Name = ForceUniqueObjectName( file, type, type.Name, false );
                file.ChildItems.AddRef( node.ParentFile );
            }
            count++;
            return node;
        }

        /// <summary>Unlinks every reference of the node, which also takes it out of its file.</summary>
        public static void DeleteObject( hkBaseNode node ) {
            List<hkIRefBase> refs = new List<hkIRefBase>();
            hkRefUtils.EnumAllRefs( node, refs, null );
            foreach ( hkIRefBase r in refs )
            { r.ClearRefs(); }
        }

        /// <summary>
        /// baseName itself when no item of the file has it (unless numberAlways), else baseName
        /// with the lowest number that makes it unique.
        /// </summary>
        public static String ForceUniqueObjectName( hkRefFile file, Type type, String baseName, Boolean numberAlways ) {
            List<String> taken = new List<String>();
            for ( int i = 0 ; i < file.ChildItems.RefCount ; i++ )
            {
                hkBaseNode node = file.ChildItems.QuickDeref( i );
                if ( node != null )
                { taken.Add( node.Name ); }
            }
            if ( !numberAlways && !taken.Contains( baseName ) )
            { return baseName; }
            int n = 1;
            while ( taken.Contains( baseName + n ) )
            { n++; }
            return baseName + n;
        }

        /// <summary>
        /// Reads a data file. A line "Type Name" starts a node of that class; an indented line
        /// "Field value" sets a property, or "List name name ..." links a reference list to the
        /// ParentNodes of the named nodes once all are read. A name that is not found loads as a
        /// missing reference. Lines starting with # are comments.
        /// </summary>
        public static hkRefFile LoadFile( String path ) {
            hkRefFile file = new hkRefFile( Path.GetFileNameWithoutExtension( path ) );
            Dictionary<String, hkBaseNode> byName = new Dictionary<String, hkBaseNode>();
            List<KeyValuePair<hkIRefBase, String[]>> links = new List<KeyValuePair<hkIRefBase, String[]>>();
            hkBaseNode node = null;

            DisableDataChangeMessages();
            foreach ( String line in File.ReadAllLines( path ) )
            {
                String[] words = line.Split( new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries );
                if ( words.Length < 2 || words[0].StartsWith( "#" ) )
                { continue; }

                if ( !Char.IsWhiteSpace( line[0] ) )
                {
                    node = (hkBaseNode)Activator.CreateInstance( typeof( hkDataStore ).Assembly.GetType( "LanroRen." + words[0], true ) );
                    node.Name = words[1];
                    byName[node.Name] = node;
                    file.ChildItems.AddRef( node.ParentFile );
                    continue;
                }

                FieldInfo field = node.GetType().GetField( words[0] );
                if ( field != null )
                {
                    String[] names = new String[words.Length - 1];
                    Array.Copy( words, 1, names, 0, names.Length );
                    links.Add( new KeyValuePair<hkIRefBase, String[]>( (hkIRefBase)field.GetValue( node ), names ) );
                }
                else
                {
                    PropertyInfo property = node.GetType().GetProperty( words[0] );
                    property.SetValue( node, Convert.ChangeType( words[1], property.PropertyType, CultureInfo.InvariantCulture ), null );
                }
            }

            foreach ( KeyValuePair<hkIRefBase, String[]> link in links )
            {
                MethodInfo addMissing = link.Key.GetType().GetMethod( "AddMissingRef" );
                MethodInfo addRef = link.Key.GetType().GetMethod( "AddRef" );
                foreach ( String name in link.Value )
                {
                    if ( byName.TryGetValue( name, out node ) )
                    { addRef.Invoke( link.Key, new Object[] { node.ParentNodes } ); }
                    else
                    { addMissing.Invoke( link.Key, new Object[] { name } ); }
                }
            }
            EnableDataChangeMessages();
            return file;
        }

        /// <summary>The settings: "Key = value" lines read from a file; true/false and whole numbers are typed.</summary>
        public static class Config {
            private static readonly Dictionary<String, Object> s_values = new Dictionary<String, Object>();

            public static void Load( String path ) {
                foreach ( String line in File.ReadAllLines( path ) )
                {
                    int eq = line.IndexOf( '=' );
                    if ( eq < 0 || line.TrimStart().StartsWith( "#" ) )
                    { continue; }
                    String text = line.Substring( eq + 1 ).Trim();
                    Boolean flag;
                    int number;
                    Object value = text;
                    if ( Boolean.TryParse( text, out flag ) ) { value = flag; }
                    else if ( int.TryParse( text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number ) ) { value = number; }
                    s_values[line.Substring( 0, eq ).Trim()] = value;
                }
            }

            /// <summary>The value under key, or null when the settings do not hold it.</summary>
            public static Object GetValue( String key ) {
                Object value;
                return s_values.TryGetValue( key, out value ) ? value : null;
            }
        }

        public static class Log {
            public static void AddError( String message ) { Console.Error.WriteLine( "Error: " + message ); }
        }
        #endregion
    }
}
