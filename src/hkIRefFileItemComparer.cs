/*
 * Sorts file items by name with an ordinal, case-insensitive comparison, so "Abc" and "ABC"
 * compare as equal (zero).
 */
namespace LanroRen {
    using System;
    using System.Collections.Generic;

    /// <summary>Orders file items by name, ignoring case.</summary>
    public class hkIRefFileItemComparer : IComparer<hkIRefFileItem> {
        public int Compare( hkIRefFileItem x, hkIRefFileItem y ) {
            return String.Compare( x.Name, y.Name, StringComparison.OrdinalIgnoreCase );
        }
    }
}
