using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace UIControls
{
    /// <summary>
    /// A Dialog that also shows an exception's details in a read-only box the user can select
    /// and copy.
    /// </summary>
    public class ErrorDialog : Dialog
    {
        private TextBox detailsBox;

        public ErrorDialog()
            : base("DialogLarge.png")
        {
            detailsBox = new TextBox();
            detailsBox.Multiline = true;
            detailsBox.ReadOnly = true;
            detailsBox.ScrollBars = ScrollBars.Vertical;
            detailsBox.Font = new Font("Tahoma", 9, FontStyle.Regular);
            Controls.Add(detailsBox);
            LayoutMessage();
        }

        /// <summary>
        /// Fills the details with the type, message and stack trace of the exception and of each
        /// inner exception.
        /// </summary>
        public void BuildDetailsText(Exception ex)
        {
            StringBuilder text = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                text.AppendFormat("{0}: {1}\r\n", e.GetType().FullName, e.Message);
                if (e.StackTrace != null)
                    text.Append(e.StackTrace).Append("\r\n");
            }
            detailsBox.Text = text.ToString();
        }

        /// <summary>
        /// The message takes the top third of the body, the details the rest.
        /// </summary>
        protected override void LayoutMessage()
        {
            Rectangle body = BodyBounds;
            int messageHeight = body.Height / 3;
            MessageLabel.Bounds = new Rectangle(body.X, body.Y, body.Width, messageHeight);
            if (detailsBox != null)
                detailsBox.Bounds = new Rectangle(body.X, body.Y + messageHeight, body.Width, body.Height - messageHeight);
        }
    }
}
