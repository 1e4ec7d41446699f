namespace LanroRen {
    using System;

    /// <summary>
    /// One side of a reference list. Two sides are linked both ways: each lists the other, so
    /// GetRef gives the other side and its OwnerObj the node at the other end.
    /// </summary>
    public interface hkIRefBase {
        Object OwnerObj { get; }
        String OwnerName { get; }
        /// <summary>True for the side that is pointed at (ParentNodes, ParentFile, RefEntryPoint).</summary>
        Boolean IsTarget { get; }
        int RefCount { get; }
        hkIRefBase GetRef( int index );
        void ClearRefs();
        /// <summary>Called by the other side when it links to this one; appends the back link.</summary>
        void AttachRef( hkIRefBase other );
        /// <summary>Called by the other side when it unlinks; removes one back link to it.</summary>
        void DetachRef( hkIRefBase other );
    }
}
