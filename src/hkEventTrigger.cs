/*
 * Pairs a time in seconds with an Event reference list, which the constructor creates as the
 * non-target side owned by the trigger.
 */
namespace LanroRen {
    using System;

    public class hkEventTrigger : hkBaseNode {
        public hkRefMaker<hkEvent> Event;
        /// <summary>Seconds from the start of the sequence.</summary>
        public float Time { get; set; }
        public Boolean UseRelativeToEnd { get; set; }

        public hkEventTrigger() {
            Event = new hkRefMaker<hkEvent>( this, false );
        }
    }
}
