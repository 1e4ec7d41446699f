namespace LanroRen {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Keeps the open undo groups and the disable count. Nothing undoes, so no command is
    /// recorded; the data store holds back its change reports while a group is open.
    /// </summary>
    public static class hkUndoSystem {
        private static readonly Stack<String> s_groups = new Stack<String>();
        private static int s_disableCount;

        public static Boolean IsGroupOpen { get { return s_groups.Count > 0; } }
        public static Boolean IsEnabled { get { return s_disableCount == 0; } }

        public static void BeginGroup( String name ) { s_groups.Push( name ); }

        public static void EndGroup( String name ) {
            if ( s_groups.Count == 0 || s_groups.Pop() != name )
            { hkDataStore.Log.AddError( "Undo group \"" + name + "\" ended without its BeginGroup." ); }
        }

        public static void Disable() { s_disableCount++; }

        public static void Enable() { s_disableCount--; }
    }
}
