/*
 * A node holding one curve point as a time and a value.
 */
namespace LanroRen {
    public class hkFloatCurvePoint : hkBaseNode {
        public float Time { get; set; }
        public float Value { get; set; }
    }
}
