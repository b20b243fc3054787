using System.Collections;
using System.Windows.Forms;

namespace UIControls
{
    /// <summary>
    /// Keeps the modal lock: while a modal control is on screen, only the touch buttons inside
    /// it respond. Modal controls stack, so a dialog opened over a modal pad takes the lock and
    /// hands it back when it closes.
    /// </summary>
    public static class ButtonManager
    {
        private static ArrayList modalControls = new ArrayList();

        public static void ModalControl(Control c, bool modal)
        {
            modalControls.Remove(c);
            if (modal)
                modalControls.Add(c);
        }

        /// <summary>
        /// True when the button may act: no modal control is on screen, or the button lies
        /// inside the top one. A modal control that was hidden or disposed holds no lock.
        /// </summary>
        internal static bool Accepts(Control button)
        {
            for (int i = modalControls.Count - 1; i >= 0; i--)
            {
                Control top = (Control)modalControls[i];
                if (top.IsDisposed || !top.Visible)
                    continue;
                for (Control c = button; c != null; c = c.Parent)
                {
                    if (c == top)
                        return true;
                }
                return false;
            }
            return true;
        }
    }
}
