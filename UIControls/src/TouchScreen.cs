using System;
using System.Diagnostics;

namespace UIControls
{
    /// <summary>
    /// The touch panel of the machine the program runs on.
    /// </summary>
    public static class TouchScreen
    {
        /// <summary>
        /// Runs the system's touch calibration and waits for it to finish. Throws when the
        /// machine has no calibration tool.
        /// </summary>
        public static void Calibrate()
        {
            string tool = Environment.OSVersion.Platform == PlatformID.Unix ? "xinput_calibrator" : "tabcal.exe";
            using (Process process = Process.Start(tool))
            {
                process.WaitForExit();
            }
        }
    }
}
