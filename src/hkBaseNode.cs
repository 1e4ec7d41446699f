namespace LanroRen {
    using System;

    /// <summary>
    /// A node of the data. ParentNodes is pointed at by the lists that own the node, ParentFile by
    /// the file that holds it, and RefEntryPoint by references that do not own it (a character's
    /// sequence, the selection).
    /// </summary>
    public class hkBaseNode : hkIRefFileItem {
        public String Name { get; set; }
        public hkRefMaker<hkBaseNode> ParentNodes;
        public hkRefMaker<hkRefFile> ParentFile;
        public hkRefMaker<hkBaseNode> RefEntryPoint;

        public hkBaseNode() {
            ParentNodes = new hkRefMaker<hkBaseNode>( this, true );
            ParentFile = new hkRefMaker<hkRefFile>( this, true );
            RefEntryPoint = new hkRefMaker<hkBaseNode>( this, true );
        }
    }
}
