/*
 * Builds a fixed-size modal dialog whose OK button smooths the values of a float curve's points
 * and then closes it, while Cancel closes it and leaves the curve as it was. The caller passes the
 * curve and the marked indices through Initialize, which must come before OK is pressed because
 * Smooth reads both fields. Smooth gathers the present points, picks the marked ones, orders all
 * points by time and runs the chosen number of three-point averaging passes, writing the results
 * straight into the point objects.
 */
namespace LanroRen {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A modal dialog that smooths a curve's values: each pass replaces the value of every chosen
    /// point by the mean of itself and its neighbours in time. Only the marked points change, or
    /// all points when none are marked.
    /// </summary>
    public class hkSmoothPoints : Form {
        #region Regular code

        private hkFloatCurve m_curve;
        private List<int> m_marked;
        private NumericUpDown m_passes;

        public hkSmoothPoints() {
            Text = "Smooth Curve";
            ClientSize = new Size( 230, 80 );
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            Label label = new Label();
            label.Text = "Passes:";
            label.SetBounds( 10, 14, 60, 20 );
            m_passes = new NumericUpDown();
            m_passes.Name = "passes";
            m_passes.Minimum = 1;
            m_passes.Maximum = 20;
            m_passes.Value = 1;
            m_passes.SetBounds( 75, 10, 60, 20 );

            Button ok = new Button();
            ok.Text = "OK";
            ok.Name = "okButton";
            ok.SetBounds( 64, 45, 75, 25 );
            // Smooth runs before DialogResult is set, and setting DialogResult on a modal form
            // closes it; as AcceptButton, this button also answers the Enter key.
            ok.Click += delegate { Smooth(); DialogResult = DialogResult.OK; };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds( 145, 45, 75, 25 );

            Controls.AddRange( new Control[] { label, m_passes, ok, cancel } );
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void Initialize( hkFloatCurve curve, List<int> markedIndices ) {
            m_curve = curve;
            m_marked = markedIndices;
        }

        private void Smooth() {
            List<hkFloatCurvePoint> points = new List<hkFloatCurvePoint>();
            // Missing references are skipped, so the marked indices count positions among present
            // points only, not raw reference slots.
            for ( int i = 0 ; i < m_curve.CurvePoints.RefCount ; i++ )
            {
                if ( !m_curve.CurvePoints.RefMissing( i ) )
                { points.Add( m_curve.CurvePoints.Deref( i ) ); }
            }
            List<hkFloatCurvePoint> chosen = new List<hkFloatCurvePoint>();
            foreach ( int index in m_marked )
            {
                // Indices out of range are ignored; if none is valid, every point is smoothed.
                if ( index >= 0 && index < points.Count ) { chosen.Add( points[index] ); }
            }
            if ( chosen.Count == 0 )
            { chosen.AddRange( points ); }

            List<hkFloatCurvePoint> byTime = new List<hkFloatCurvePoint>( points );
            byTime.Sort( delegate( hkFloatCurvePoint a, hkFloatCurvePoint b ) { return a.Time.CompareTo( b.Time ); } );

            for ( int pass = 0 ; pass < (int)m_passes.Value ; pass++ )
            {
                // All new values are computed before any is written, so each pass averages the
                // values from before it, and unchosen points still act as neighbours. Example:
                // values 0, 3, 6, 0 in time order give 1.5, 3, 3, 3, since the end points average
                // only two values.
                float[] values = new float[byTime.Count];
                for ( int i = 0 ; i < byTime.Count ; i++ )
                {
                    int first = Math.Max( 0, i - 1 );
                    int last = Math.Min( byTime.Count - 1, i + 1 );
                    float sum = 0;
                    for ( int j = first ; j <= last ; j++ ) { sum += byTime[j].Value; }
                    values[i] = sum / ( last - first + 1 );
                }
                for ( int i = 0 ; i < byTime.Count ; i++ )
                {
                    if ( chosen.Contains( byTime[i] ) ) { byTime[i].Value = values[i]; }
                }
            }
        }
        #endregion
    }
}
