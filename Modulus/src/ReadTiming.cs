/*
 * Estimates instrument read durations in whole seconds. PlateTime models travel between the
 * selected wells, in row-major order, plus a dwell time per well that depends on the read type.
 * WellTime adds the kinetic and injection time per well, KinPlateTime combines the two, and
 * TimeString formats the result. TotalSeconds and Warning work on repeated plate reads.
 */
namespace Modulus
{
    using System;
    using System.Collections;
    using Modulus96.Instrument;
    
    // All times in seconds
    internal class ReadTiming
    {
        public int TotalSeconds(int readCount, float period, int plateSeconds)
        {
            // The first read starts at time zero, so only readCount - 1 periods are added; for
            // example, 5 reads every 30 s with a 40 s plate give 160.
            return (int)(period * (readCount-1)) + plateSeconds;
        }

        public bool Warning(ref float period, int plateSeconds)
        {
            // The period must be at least 1.1 times the plate time; if it is shorter it is raised
            // through ref. For example, a plate time of 100 and a period of 90 give a period of
            // 110 and a result of true.
            bool warning = (period < plateSeconds*1.1);
            if (warning)
                period = plateSeconds*1.1f;
            return warning;
        }

        /// <summary>
        /// Each step between selected wells costs 0.25 per row or column of distance (|dc| + |dr|),
        /// starting from the type's start row and column. Fixed amounts of 2.5 are added at the
        /// start and the end. With moveOnly the per-well dwell time is left out.
        /// </summary>
        public int PlateTime(Protocol protocol, bool moveOnly)
        {
            float total = 2.5f;
            float per = 0f;
            int row = 0;
            int col = 7;
            float wellTime;

            switch (protocol.GetCurrProtocolSerobj().Type)
            {
                case OperationType.FluoMeasure:
                    row = 7;
                    col = 0;
                    wellTime = .25f;
                    total += 4.8f;

                    if(protocol.ValuesPerWell == 2)
                    {
                        // First Excitation Filter on top left (0 index)
                        short start = Instrument.AbsFilterIndex(protocol.GetCurrProtocolSerobj().GetWavelength1(InjectorID.Injector1));
                        short second = Instrument.AbsFilterIndex(protocol.GetCurrProtocolSerobj().GetWavelength2(InjectorID.Injector1));
                        // Differences above 3 are replaced by 6 - diff; for example, indexes 0 and
                        // 5 give 5, which becomes 1.
                        int diff = Math.Abs(start - second);
                        if (diff > 3)
                            diff = 6 - diff;
                        
                        wellTime += .42f*diff;
                        total += wellTime; 
                    }
                    break;

                case OperationType.Luminescence:
                     row = 0;
                     col = 11;
                    wellTime = .1f + protocol.GetCurrProtocolSerobj().GetIntegrationTime(InjectorID.Injector1);
                    break;

                case OperationType.AbsMeasure:
                    row = 0;
                    col = 11;
                    wellTime = 1.1f;
                    break;

                default:
                    row = 0;
                    col = 11;
                    wellTime = 1.1f;
                    break;
            }

            
            BitArray wellMap = protocol.WellMapBits;
            // Add time when transitioning to well, well read time, and then transitioning to to next well
            for (int r = 0; r < protocol.GetCurrProtocolSerobj().PlateRows; r++)
            {
                for (int c = 0; c < protocol.GetCurrProtocolSerobj().PlateColumns; c++)
                {
                    // The well map is row-major, with PlateColumns as the row stride.
                    if (wellMap[r * protocol.GetCurrProtocolSerobj().PlateColumns + c])
                    {
                        total += (Math.Abs(c - col) + Math.Abs(r - row)) * .25f;
                        per += wellTime;
                        col = c;
                        row = r;
                    }
                }
            }
            // Adds travel from the last read well back to row 0, column 11, plus the closing 2.5.
            total += 2.5f + (Math.Abs(11 - col) + Math.Abs(-row)) * .25f;
            if (moveOnly)
                return (int)total;
            else
                return (int)(total + per);
        }

        /// <summary>
        /// Example: an interval of 1 s with 10 readings and injector 1 on at 100 volume and 0 delay
        /// gives 10 + 2 + 1 + 0 = 13.
        /// </summary>
        public float WellTime(Protocol protocol)
        {
            // per well: 2 sec each injection inj and 1 sec for each 100 uL.       
            float total = protocol.GetCurrProtocolSerobj().KineticIntTime * protocol.GetCurrProtocolSerobj().KineticCount;
            if (protocol.GetCurrProtocolSerobj().GetInject(InjectorID.Injector1))
                total += 2 + (protocol.GetCurrProtocolSerobj().GetVolume(InjectorID.Injector1) * .01f) +
                             (protocol.GetCurrProtocolSerobj().GetDelay(InjectorID.Injector1));
            if (protocol.GetCurrProtocolSerobj().GetInject(InjectorID.Injector2))
                total += 2 + (protocol.GetCurrProtocolSerobj().GetVolume(InjectorID.Injector2) * .01f) +
                             (protocol.GetCurrProtocolSerobj().GetDelay(InjectorID.Injector2));
            return total;
        }

        public int KinPlateTime(Protocol protocol)
        {
            // Uses PlateTime with moveOnly true because WellTime already gives the time spent at
            // each well.
            int total = (int)(protocol.WellMapTotal(0) * WellTime(protocol)) + this.PlateTime(protocol, true);
            return total;
        }

        /// <summary>
        /// Zero gives " &lt;1s". Example: 3725 gives " 1h 2m 5s". Hours come from the floor of
        /// TotalHours, so spans of a day or more are not wrapped. Zero parts are left out, and each
        /// part begins with a space.
        /// </summary>
        public string TimeString(int totalSeconds)
        {
            if (totalSeconds == 0)
                return " <1s";

            TimeSpan ts = new TimeSpan(0,0,totalSeconds);
            string hours = BuildShortTime("h", (int)Math.Floor(ts.TotalHours)); 
            string mins = BuildShortTime("m", ts.Minutes);
            string secs = string.Empty;
            if (ts.Seconds != 0)
            {
                secs = string.Format(" {0}s", ts.Seconds.ToString());
            }
            string total = String.Format("{0}{1}{2}",hours,mins,secs);
            return total;
        }

        private string BuildShortTime(string unit, int value)
        {
            // do not show unit if value zero
            if (value == 0) return string.Empty;
            return string.Format(" {0}{1}", value.ToString(), unit);
        }
    }
}
