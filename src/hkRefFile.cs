namespace LanroRen {
    using System;
    using System.Collections.Generic;

    /// <summary>A data file: ChildItems links to the ParentFile of every node it holds.</summary>
    public class hkRefFile : hkIRefFileItem {
        public String Name { get; set; }
        public hkRefMaker<hkBaseNode> ChildItems;

        public hkRefFile( String name ) {
            Name = name;
            ChildItems = new hkRefMaker<hkBaseNode>( this, false );
        }

        /// <summary>
        /// Every item of the given type in the file, or only those called name when name is not
        /// empty. The file is flat, so the search flags and depth narrow nothing.
        /// </summary>
        public List<hkIRefFileItem> EnumItems( Type type, String name, int searchFlags, int searchDepth ) {
            List<hkIRefFileItem> items = new List<hkIRefFileItem>();
            for ( int i = 0 ; i < ChildItems.RefCount ; i++ )
            {
                hkBaseNode node = ChildItems.QuickDeref( i );
                if ( type.IsInstanceOfType( node ) && ( String.IsNullOrEmpty( name ) || node.Name == name ) )
                { items.Add( node ); }
            }
            return items;
        }
    }
}
