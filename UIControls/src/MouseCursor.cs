using System.Windows.Forms;

namespace UIControls
{
    /// <summary>
    /// Shows or hides the mouse pointer. A touch screen runs with it hidden.
    /// </summary>
    public static class MouseCursor
    {
        private static bool visible = true;

        public static bool Visible
        {
            get { return visible; }
            set
            {
                // Cursor.Show and Cursor.Hide count their calls, so each is made only on a change.
                if (value == visible)
                    return;
                visible = value;
                if (visible)
                    Cursor.Show();
                else
                    Cursor.Hide();
            }
        }

        public static void Hide()
        {
            Visible = false;
        }
    }
}
