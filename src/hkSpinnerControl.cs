/*
 * Extends NumericUpDown so the value can also be changed by dragging sideways over its text box,
 * shown scaled by a multiplier, and marked by an optional bar. Mouse handlers hooked in the
 * constructor track a press, start a drag once the pointer passes Slop pixels, and then set Value
 * from the start value plus the distance divided by Sensitivity. UpdateEditText and
 * ValidateEditText convert between the stored Value and the multiplied text. The bar along the
 * bottom shows where Value sits between CurrentMin and CurrentMax.
 */
namespace CustomControls {
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// A NumericUpDown whose value can also be dragged: press on the text and move the mouse
    /// sideways. The text shows Value times ValueMultiplier, and typed numbers are divided back.
    /// </summary>
    public class hkSpinnerControl : NumericUpDown {
        #region Regular code

        private Decimal m_multiplier = 1;
        private Decimal m_sensitivity = 100;
        private Boolean m_showGraph;
        private Boolean m_spinning;
        private Boolean m_mouseDown;
        private int m_startX;
        private Decimal m_startValue;

        public Decimal CurrentMin { get; set; }
        public Decimal CurrentMax { get; set; }
        public Decimal DefaultMin { get; set; }
        public Decimal DefaultMax { get; set; }
        public Decimal DefaultValue { get; set; }
        public Boolean SensitivityIsRelativeToRange { get; set; }
        public int Slop { get; set; }

        /// <summary>True while a mouse drag is changing the value.</summary>
        public Boolean Spinning { get { return m_spinning; } }

        /// <summary>Pixels of drag per unit of change (or per whole CurrentMin..CurrentMax range).</summary>
        public Decimal Sensitivity {
            get { return m_sensitivity; }
            set { m_sensitivity = value; }
        }

        public Decimal ValueMultiplier {
            get { return m_multiplier; }
            set { m_multiplier = value; UpdateEditText(); }
        }

        public Boolean ShowGraph {
            get { return m_showGraph; }
            set { m_showGraph = value; Invalidate(); }
        }

        public hkSpinnerControl() {
            CurrentMax = 1;
            DefaultMax = 1;
            Slop = 3;
            // Only child controls that are TextBoxes get the drag handlers, so a press on the
            // up/down buttons does not start a drag.
            foreach ( Control c in Controls ) {
                if ( c is TextBox ) {
                    c.MouseDown += new MouseEventHandler( TextMouseDown );
                    c.MouseMove += new MouseEventHandler( TextMouseMove );
                    c.MouseUp += new MouseEventHandler( TextMouseUp );
                }
            }
        }

        public void ShowPlainBG() { BackColor = SystemColors.Window; }

        /// <summary>Flags mixed values with a light orange background.</summary>
        public void ShowColoredBG() { BackColor = Color.FromArgb( 255, 220, 160 ); }

        public void SetDecimalPlaces( int dp ) { DecimalPlaces = dp; }

        private void TextMouseDown( Object sender, MouseEventArgs e ) {
            if ( e.Button != MouseButtons.Left ) { return; }
            m_mouseDown = true;
            m_startX = e.X;
        }

        private void TextMouseMove( Object sender, MouseEventArgs e ) {
            if ( !m_mouseDown ) { return; }
            if ( !m_spinning ) {
                // Moves within Slop pixels of the press, 3 by default, start nothing; the first
                // move beyond that resets the start point, so the value does not jump by the slop.
                if ( Math.Abs( e.X - m_startX ) <= Slop ) { return; }
                m_spinning = true;
                m_startX = e.X;
                m_startValue = Value;
            }
            // With zero Sensitivity, dragging leaves the value unchanged instead of dividing by
            // zero.
            if ( m_sensitivity == 0 ) { return; }
            // Example: with Sensitivity 100, a drag of 50 pixels to the right adds 0.5; with
            // SensitivityIsRelativeToRange and a 0..10 range it adds 5. The result is clamped to
            // Minimum..Maximum.
            Decimal delta = ( e.X - m_startX ) / m_sensitivity;
            if ( SensitivityIsRelativeToRange ) { delta *= CurrentMax - CurrentMin; }
            Value = Math.Max( Minimum, Math.Min( Maximum, m_startValue + delta ) );
        }

        private void TextMouseUp( Object sender, MouseEventArgs e ) {
            m_mouseDown = false;
            if ( m_spinning ) {
                m_spinning = false;
                // Raises ValueChanged once more when a drag ends, after the ones raised by each
                // Value change during it.
                OnValueChanged( EventArgs.Empty );
            }
        }

        protected override void UpdateEditText() {
            UserEdit = false;
            ChangingText = true;
            // Example: Value 0.25 with multiplier 100 and two decimal places shows 25.00.
            Text = ( Value * m_multiplier ).ToString( "F" + DecimalPlaces, CultureInfo.CurrentCulture );
            ChangingText = false;
        }

        /// <summary>Parses the typed text, divided by ValueMultiplier; bad text is just restored.</summary>
        protected override void ValidateEditText() {
            Decimal d;
            String text = Text;
            UserEdit = false;
            if ( Decimal.TryParse( text, NumberStyles.Number, CultureInfo.CurrentCulture, out d ) ) {
                // A zero multiplier skips the division, so the typed number is used as it is.
                if ( m_multiplier != 0 ) { d /= m_multiplier; }
                Value = Math.Max( Minimum, Math.Min( Maximum, d ) );
            }
            UpdateEditText();
        }

        public override void UpButton() {
            // Typed text that has not been committed yet is applied first, so the step starts from
            // it.
            if ( UserEdit ) { ValidateEditText(); }
            base.UpButton();
        }

        public override void DownButton() {
            if ( UserEdit ) { ValidateEditText(); }
            base.DownButton();
        }

        protected override void OnValueChanged( EventArgs e ) {
            if ( m_showGraph ) { Invalidate(); }
            base.OnValueChanged( e );
        }

        protected override void OnPaint( PaintEventArgs e ) {
            base.OnPaint( e );
            Decimal range = CurrentMax - CurrentMin;
            // There is no bar when the graph is off or CurrentMax is not above CurrentMin, which
            // also avoids dividing by zero.
            if ( !m_showGraph || range <= 0 ) { return; }
            // Example: Value 5 on a 0..10 range fills half the width.
            Decimal f = Math.Max( 0, Math.Min( 1, ( Value - CurrentMin ) / range ) );
            e.Graphics.FillRectangle( Brushes.SteelBlue, 0, ClientSize.Height - 2, (int)( f * ClientSize.Width ), 2 );
        }

        #endregion
    }
}
