/*
 * A sequence node whose constructor creates two non-target reference lists it owns: one to event
 * triggers and one to float curves.
 */
namespace LanroRen {
    public class hkSequence : hkBaseNode {
        public hkRefMaker<hkEventTrigger> EventTriggers;
        public hkRefMaker<hkFloatCurve> FloatCurves;

        public hkSequence() {
            EventTriggers = new hkRefMaker<hkEventTrigger>( this, false );
            FloatCurves = new hkRefMaker<hkFloatCurve>( this, false );
        }
    }
}
