/*
 * A curve node whose constructor creates two non-target reference lists it owns: one to float
 * variables and one to curve points.
 */
namespace LanroRen {
    public class hkFloatCurve : hkBaseNode {
        public hkRefMaker<hkFloatVariable> Variable;
        public hkRefMaker<hkFloatCurvePoint> CurvePoints;

        public hkFloatCurve() {
            Variable = new hkRefMaker<hkFloatVariable>( this, false );
            CurvePoints = new hkRefMaker<hkFloatCurvePoint>( this, false );
        }
    }
}
