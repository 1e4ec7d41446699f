/*
 * A label styled as a title: bold 11-point Arial, left-aligned and vertically centred, with a
 * 10-pixel left indent; TitleString reads and writes the label's Text.
 */
namespace LanroRen {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>The title bar of a scratch pad.</summary>
    public class hkScratchPadBar : Label {
        public hkScratchPadBar() {
            Font = new Font( "Arial", 11F, FontStyle.Bold );
            TextAlign = ContentAlignment.MiddleLeft;
            Padding = new Padding( 10, 0, 0, 0 );
        }

        public String TitleString {
            get { return Text; }
            set { Text = value; }
        }
    }
}
