using System;
using System.Drawing;
using System.Windows.Forms;

namespace UIControls
{
    /// <summary>
    /// Blanks the screen after InactiveSpan without a touch or key. The blank screen takes the
    /// next touch, which only wakes the screen.
    /// </summary>
    public static class Sleep
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;

        private static TimeSpan inactiveSpan = new TimeSpan(0, 120, 0);
        private static DateTime lastActivity = DateTime.Now;
        private static Timer timer;
        private static Form blankForm;
        private static bool sleeping = false;

        public static TimeSpan InactiveSpan
        {
            set { inactiveSpan = value; }
        }

        /// <summary>
        /// Starts watching for inactivity, counting from now.
        /// </summary>
        public static void StartTimer()
        {
            if (timer == null)
            {
                Application.AddMessageFilter(new ActivityFilter());
                timer = new Timer();
                timer.Interval = 1000;
                timer.Tick += new EventHandler(timer_Tick);
            }
            lastActivity = DateTime.Now;
            timer.Start();
        }

        /// <summary>
        /// Ends sleep mode. True when the screen was blank, so the touch that called this only
        /// woke it and should do nothing else; false when the screen was already awake.
        /// </summary>
        public static bool EndSleepMode()
        {
            lastActivity = DateTime.Now;
            if (!sleeping)
                return false;

            sleeping = false;
            blankForm.Hide();
            return true;
        }

        internal static void Touched()
        {
            lastActivity = DateTime.Now;
        }

        private static void timer_Tick(object sender, EventArgs e)
        {
            if (!sleeping && DateTime.Now - lastActivity >= inactiveSpan)
                StartSleepMode();
        }

        private static void StartSleepMode()
        {
            if (blankForm == null)
            {
                blankForm = new Form();
                blankForm.FormBorderStyle = FormBorderStyle.None;
                blankForm.BackColor = Color.Black;
                blankForm.ShowInTaskbar = false;
                blankForm.StartPosition = FormStartPosition.Manual;
                blankForm.TopMost = true;
                blankForm.MouseDown += new MouseEventHandler(blankForm_MouseDown);
            }
            blankForm.Bounds = Screen.PrimaryScreen.Bounds;
            sleeping = true;
            blankForm.Show();
        }

        private static void blankForm_MouseDown(object sender, MouseEventArgs e)
        {
            EndSleepMode();
        }

        /// <summary>
        /// Any touch or key anywhere in the program counts as activity.
        /// </summary>
        private class ActivityFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_KEYDOWN)
                    lastActivity = DateTime.Now;
                return false;
            }
        }
    }
}
