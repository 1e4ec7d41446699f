namespace LanroRen {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A list of two-sided references owned by one object. A link whose name could not be
    /// resolved on load stays in the list as missing: no other side, its name kept and its
    /// namespace "Unknown".
    /// </summary>
    public class hkRefMaker<T> : hkIRefBase where T : class {
        #region Regular code

        private readonly Object m_owner;
        private readonly Boolean m_isTarget;
        private readonly List<hkIRefBase> m_refs = new List<hkIRefBase>();
        private readonly List<String> m_missingNames = new List<String>();

        public hkRefMaker( Object owner, Boolean isTarget ) {
            m_owner = owner;
            m_isTarget = isTarget;
        }

        public Object OwnerObj { get { return m_owner; } }

        public String OwnerName {
            get {
                hkIRefFileItem item = m_owner as hkIRefFileItem;
                return item != null ? item.Name : null;
            }
        }

        public Boolean IsTarget { get { return m_isTarget; } }

        public int RefCount { get { return m_refs.Count; } }

        public hkIRefBase GetRef( int index ) { return m_refs[index]; }

        /// <summary>The object at the other end of link index, or null when that link is missing.</summary>
        public T Deref( int index ) {
            hkIRefBase other = m_refs[index];
            return other == null ? null : other.OwnerObj as T;
        }

        /// <summary>As Deref, but an index outside the list also gives null.</summary>
        public T QuickDeref( int index ) {
            if ( index < 0 || index >= m_refs.Count )
            { return null; }
            return Deref( index );
        }

        public Boolean RefMissing( int index ) { return m_refs[index] == null; }

        public String RefNamespace( int index ) {
            if ( m_refs[index] == null )
            { return "Unknown"; }
            hkBaseNode node = m_refs[index].OwnerObj as hkBaseNode;
            hkRefFile file = node != null ? node.ParentFile.QuickDeref( 0 ) : null;
            return file != null ? file.Name : "";
        }

        /// <summary>The name of the object at the other end, or the unresolved name of a missing link.</summary>
        public String RefName( int index ) {
            return m_refs[index] == null ? m_missingNames[index] : m_refs[index].OwnerName;
        }

        public void AddRef( hkIRefBase other ) { InsertRef( m_refs.Count, other ); }

        public void InsertRef( int index, hkIRefBase other ) {
            m_refs.Insert( index, other );
            m_missingNames.Insert( index, null );
            other.AttachRef( this );
            hkDataStore.RefsChanged( this );
        }

        /// <summary>Appends a link whose target could not be found; the loader uses it.</summary>
        public void AddMissingRef( String name ) {
            m_refs.Add( null );
            m_missingNames.Add( name );
        }

        public void RemoveRefAt( int index ) {
            hkIRefBase other = m_refs[index];
            m_refs.RemoveAt( index );
            m_missingNames.RemoveAt( index );
            if ( other != null )
            { other.DetachRef( this ); }
            hkDataStore.RefsChanged( this );
        }

        public void ClearRefs() {
            while ( m_refs.Count > 0 )
            { RemoveRefAt( m_refs.Count - 1 ); }
        }

        public void AttachRef( hkIRefBase other ) {
            m_refs.Add( other );
            m_missingNames.Add( null );
        }

        public void DetachRef( hkIRefBase other ) {
            int index = m_refs.IndexOf( other );
            if ( index >= 0 )
            {
                m_refs.RemoveAt( index );
                m_missingNames.RemoveAt( index );
            }
        }
        #endregion
    }
}
