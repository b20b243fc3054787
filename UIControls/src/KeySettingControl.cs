/*
 * A text setting edited on a KeyPad, which asks IsMultiLine and LineLimit to decide whether Enter
 * adds a line.
 */
using System.Drawing;

namespace UIControls
{
    /// <summary>
    /// A text setting edited on a KeyPad; multi-line text is kept to MaxLines lines.
    /// </summary>
    public class KeySettingControl : SettingControl
    {
        private bool multiLine;
        private int maxLines = 1;

        public KeySettingControl(KeyPad pad, Point location, string preLabel, string postLabel, string normalArt, string downArt, bool multiLine)
            : base(pad, location, preLabel, postLabel, normalArt, downArt)
        {
            this.multiLine = multiLine;
            CenterLabelHoriz = false;
            CenterLabelVert = !multiLine;
        }

        public bool MultiLine
        {
            set
            {
                multiLine = value;
                CenterLabelVert = !value;
            }
        }

        public int MaxLines
        {
            set { maxLines = value; }
        }

        internal bool IsMultiLine
        {
            get { return multiLine; }
        }

        internal int LineLimit
        {
            // A single-line setting allows one line whatever MaxLines holds. MaxLines itself
            // starts at 1.
            get { return multiLine ? maxLines : 1; }
        }
    }
}
