using System.Drawing;
using System.Windows.Forms;

namespace UIControls
{
    /// <summary>
    /// A Dialog with a progress bar under the message; the caller moves the bar.
    /// </summary>
    public class ProgressDialog : Dialog
    {
        public ProgressBar progressBar;

        public ProgressDialog()
            : base("DialogLarge.png")
        {
            progressBar = new ProgressBar();
            Controls.Add(progressBar);
            LayoutMessage();
        }

        protected override void LayoutMessage()
        {
            Rectangle body = BodyBounds;
            MessageLabel.Bounds = new Rectangle(body.X, body.Y, body.Width, body.Height - 36);
            if (progressBar != null)
                progressBar.Bounds = new Rectangle(body.X, body.Bottom - 28, body.Width, 24);
        }
    }
}
