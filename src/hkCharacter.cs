namespace LanroRen {
    using System;

    public class hkCharacter : hkBaseNode {
        /// <summary>Points at the sequence's RefEntryPoint: the character does not own it.</summary>
        public hkRefMaker<hkSequence> Sequence;
        public Boolean UseSequence { get; set; }
        public Boolean UseGamepad { get; set; }

        public hkCharacter() {
            Sequence = new hkRefMaker<hkSequence>( this, false );
        }
    }
}
