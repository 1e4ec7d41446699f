namespace LanroRen {
    /// <summary>The node classes that a selection dialog can be asked to list.</summary>
    public enum hkClassEnum {
        Undefined,
        hkEvent,
        hkFloatVariable
    }
}
