namespace LanroRen {
    using System;

    /// <summary>An item that a data file holds and lists by name.</summary>
    public interface hkIRefFileItem {
        String Name { get; }
    }
}
