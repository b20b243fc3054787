using System.Drawing;
using System.Windows.Forms;

namespace UIControls
{
    /// <summary>
    /// Text drawn straight onto its parent's background, wrapped to the label's width.
    /// </summary>
    public class TouchLabel : Control
    {
        public TouchLabel()
        {
            // UserPaint with a transparent back colour lets the parent's background show under the
            // text. Double buffering cuts flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            // Painting is custom, so a new text is only shown after a repaint.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.Left);
        }
    }
}
