using System;
using System.Drawing;
using System.Windows.Forms;

namespace UIControls
{
    /// <summary>
    /// A Dialog with a text box: EditText is the text, read back in the action once a button has
    /// been pressed. Multi-line text is kept to MaxLines lines.
    /// </summary>
    public class EditDialog : Dialog
    {
        private TextBox editBox;
        private int maxLines = 1;

        public EditDialog()
            : base("DialogLarge.png")
        {
            editBox = new TextBox();
            editBox.Font = new Font("Tahoma", 14, FontStyle.Regular);
            editBox.KeyPress += new KeyPressEventHandler(editBox_KeyPress);
            Controls.Add(editBox);
            LayoutMessage();
        }

        public string EditText
        {
            get { return editBox.Text; }
            set { editBox.Text = value; }
        }

        public bool MultiLine
        {
            set
            {
                editBox.Multiline = value;
                editBox.AcceptsReturn = value;
                LayoutMessage();
            }
        }

        public int MaxLines
        {
            set { maxLines = value; }
        }

        /// <summary>
        /// The OK button's label for the next showing.
        /// </summary>
        public string OKLabel
        {
            set { okLabel = value; }
        }

        private void editBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // A new line beyond MaxLines is refused.
            if (e.KeyChar == '\r' && editBox.Multiline && editBox.Lines.Length >= maxLines)
                e.Handled = true;
        }

        /// <summary>
        /// The text box takes the body below a one-line message.
        /// </summary>
        protected override void LayoutMessage()
        {
            Rectangle body = BodyBounds;
            MessageLabel.Bounds = new Rectangle(body.X, body.Y, body.Width, 24);
            if (editBox != null)
                editBox.Bounds = new Rectangle(body.X, body.Y + 28, body.Width, body.Height - 28);
        }
    }
}
