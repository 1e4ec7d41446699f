namespace LanroRen {
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    public static class hkRefUtils {
        /// <summary>
        /// Adds every reference list field of node to refs; with a filter type only those of that
        /// type.
        /// </summary>
        public static void EnumAllRefs( Object node, List<hkIRefBase> refs, Type filter ) {
            foreach ( FieldInfo field in node.GetType().GetFields( BindingFlags.Public | BindingFlags.Instance ) )
            {
                hkIRefBase r = field.GetValue( node ) as hkIRefBase;
                if ( r != null && ( filter == null || filter.IsInstanceOfType( r ) ) )
                { refs.Add( r ); }
            }
        }
    }
}
