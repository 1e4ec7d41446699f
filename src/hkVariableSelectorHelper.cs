namespace LanroRen {
    using System;
    using System.Windows.Forms;

    public static class hkVariableSelectorHelper {
        /// <summary>
        /// Puts into cell (column, row) of the grid the name of the item that node's reference list
        /// refName points at through link refIndex, and tags the cell with the node. The other
        /// arguments describe an in-place value editor that this grid does not open.
        /// </summary>
        public static void HookEmUp( DataGridView grid, int row, int column, hkBaseNode node, Object altNode, String altProperty, int altIndex,
            String label, String refName, int refIndex, String undoName, Object changedCallback, Object tag1, Object tag2,
            float minValue, float maxValue, float minRange, float maxRange, float defaultValue, hkVariableTypeEnum variableType ) {

            hkIRefBase refs = (hkIRefBase)node.GetType().GetField( refName ).GetValue( node );
            DataGridViewCell cell = grid[column, row];
            cell.Value = refs.GetRef( refIndex ).OwnerName;
            cell.Tag = node;
        }
    }
}
