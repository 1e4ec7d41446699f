namespace LanroRen {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// A panel that edits one node of the selection. When the selection holds a node of the Init
    /// type, or else the node-test callback returns nodes, the first becomes m_nodeRef and the
    /// populate callback runs. A data change reported by the store runs the data-changed callback,
    /// except while the panel is initializing.
    /// </summary>
    public class hkScratchPadBase : UserControl {
        #region Regular code

        public delegate void Callback();
        public delegate List<hkBaseNode> NodeTestCallback();

        protected hkRefMaker<hkBaseNode> m_nodeRef;
        protected Boolean m_initializing;

        private Type m_nodeType;
        private Callback m_populate;
        private Callback m_dataChanged;
        private NodeTestCallback m_nodeTest;

        public hkScratchPadBase() {
            m_nodeRef = new hkRefMaker<hkBaseNode>( this, false );
        }

        public void Init( Type nodeType, hkScratchPadBar bar, Callback populate, Callback dataChanged ) {
            m_nodeType = nodeType;
            m_populate = populate;
            m_dataChanged = dataChanged;
            hkDataStore.SelectionChanged += delegate { OnSelectionChanged(); };
            hkDataStore.DataChanged += delegate {
                if ( !m_initializing && m_nodeRef.QuickDeref( 0 ) != null )
                { m_dataChanged(); }
            };
        }

        public void SetNodeTestCallback( NodeTestCallback nodeTest ) { m_nodeTest = nodeTest; }

        protected override void OnLoad( EventArgs e ) {
            base.OnLoad( e );
            OnSelectionChanged();
        }

        private void OnSelectionChanged() {
            hkBaseNode found = null;
            for ( int i = 0 ; i < hkDataStore.Selections.RefCount && found == null ; i++ )
            {
                hkBaseNode node = hkDataStore.Selections.QuickDeref( i );
                if ( m_nodeType.IsInstanceOfType( node ) )
                { found = node; }
            }
            if ( found == null && m_nodeTest != null )
            {
                List<hkBaseNode> nodes = m_nodeTest();
                if ( nodes != null && nodes.Count > 0 )
                { found = nodes[0]; }
            }
            if ( found == null )
            { return; }

            hkDataStore.DisableDataChangeMessages();
            m_nodeRef.ClearRefs();
            m_nodeRef.AddRef( found.RefEntryPoint );
            hkDataStore.EnableDataChangeMessages();
            m_populate();
        }
        #endregion
    }
}
