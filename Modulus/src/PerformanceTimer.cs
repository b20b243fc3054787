/*
 * Logs millisecond timings from Environment.TickCount through log4net. StartTimer stores a start
 * tick in a static field shared by all callers, and each later SaveInterval logs the time elapsed
 * since that start.
 */
using System;
using log4net;
using Modulus96.Instrument;

namespace Modulus
{
    class PerformanceTimer
    {
        /// <summary>
        /// Shared by every caller. If SaveInterval runs before any StartTimer call, the interval is
        /// the raw TickCount.
        /// </summary>
        static int startCount = 0;
        static string startNote = "Start";

        public PerformanceTimer()
        {
        }

        public static void StartTimer(string note)
        {
            startNote = note;
            startCount = Environment.TickCount;

            ILog log = LogManager.GetLogger(typeof(Instrument));
            log.Info(string.Format("Timer start: {0} : {1}", startCount.ToString(), note));
        }

        public static void SaveInterval(string note)
        {
            int currentTicks = 0;

            currentTicks = Environment.TickCount;

            // For example, a start at 10000 ticks and a current value of 10250 log an interval of
            // 250 ms.
            int interval = currentTicks - startCount;
            
            // save an interval count to the log file
            ILog log = LogManager.GetLogger(typeof(Instrument));
            log.Info(string.Format("Timer Interval: {0}", interval.ToString()));
        }
    }
}
