/*
 * Paints a normal Label and then outlines its client area in the border color, repainting whenever
 * that color is changed.
 */
namespace CustomControls {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>A label with a one-pixel border in BorderColor.</summary>
    public class hkLabel : Label {
        #region Regular code

        private Color m_borderColor = Color.DarkGray;

        public Color BorderColor {
            get { return m_borderColor; }
            set { m_borderColor = value; Invalidate(); }
        }

        protected override void OnPaint( PaintEventArgs e ) {
            base.OnPaint( e );
            using ( Pen pen = new Pen( m_borderColor ) ) {
                // Width and height are reduced by one so the right and bottom edges stay inside
                // the client area: a 100x20 label is framed from (0,0) to (99,19).
                e.Graphics.DrawRectangle( pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1 );
            }
        }

        #endregion
    }
}
