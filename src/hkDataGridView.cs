namespace CustomControls {
    using System;
    using System.Windows.Forms;

    /// <summary>A DataGridView with a few helpers.</summary>
    public class hkDataGridView : DataGridView {
        #region Regular code

        private Boolean m_fixed;

        /// <summary>When true the last column is set to fill the width once the grid has a handle.</summary>
        public Boolean FixLastColumnOnFirstShow { get; set; }

        public Boolean UseDummyScrollbar { get; set; }

        /// <summary>Removes every row; the columns stay.</summary>
        public void ClearAll() { Rows.Clear(); }

        /// <summary>
        /// Makes [col,row] the current cell; with select true it also becomes the only selected
        /// cell. Out-of-range indices do nothing.
        /// </summary>
        public void MoveToCell( int col, int row, Boolean select ) {
            if ( col < 0 || col >= ColumnCount || row < 0 || row >= RowCount ) { return; }
            CurrentCell = this[col, row];
            if ( select ) {
                ClearSelection();
                this[col, row].Selected = true;
            }
        }

        protected override void OnLayout( LayoutEventArgs e ) {
            if ( FixLastColumnOnFirstShow && !m_fixed && IsHandleCreated && ColumnCount > 0 ) {
                m_fixed = true;
                Columns[ColumnCount - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            base.OnLayout( e );
        }

        #endregion
    }
}
