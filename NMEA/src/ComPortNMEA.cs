/*
 * Turns lines from ComPort's reader thread into typed GGA and RMC events for a 4800-baud receiver.
 * Each sentence must pass a checksum test; it is then split on commas, and its fields are
 * converted into a GPGGAItem or GPRMCItem. Other sentence types are dropped without notice. A
 * five-second timer is started in the constructor and restarted by the message handler; it reports
 * "GPS disconnected" when no sentence arrives in time. Parsing faults go to OnGpsError, or are
 * rethrown into the reader loop when nobody listens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.IO.Ports;
using System.Threading;

namespace NMEA
{
    public class ComPortNMEA : ComPort
    {
        public delegate void GPGGAReceivedDelegate(GPGGAItem info);
        public delegate void GPRMCReceivedDelegate(GPRMCItem info);
        public delegate void GpsError(string message);
        
        public event GPGGAReceivedDelegate OnGPGGAReceived;
        public event GPRMCReceivedDelegate OnGPRMCReceived;
        public event GpsError OnGpsError;
        /// <summary>
        /// Runs from construction, even before Open. A Timers.Timer repeats by default, so it keeps
        /// reporting every 5 s until a sentence restarts it.
        /// </summary>
        private System.Timers.Timer watchDog = new System.Timers.Timer(5000);

        public ComPortNMEA(string comName) : base(comName, 4800)
        {
            this.Parity = Parity.None;
            this.StopBits = StopBits.One;
            OnMessageReceived += new MessageReceivedDelegate(ComPortNMEA_OnMessageReceived);
            watchDog.Elapsed += new ElapsedEventHandler(watchDog_Elapsed);
            watchDog.Start();
        }

        void watchDog_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (OnGpsError != null)
            {
                OnGpsError("GPS disconnected");
            }
        }


        /// <summary>
        /// Rounds to two decimals; for example, 100 m gives 328.08399, returned as 328.08.
        /// </summary>
        public static double ConvertMeterToFeet(double meter)
        {
            return Math.Round(meter * 3.2808399, 2);
        }

        /// <summary>
        /// XORs every character after '$' and before the first '*', and returns the result as two
        /// uppercase hex digits; for "$AB*03", 'A' (0x41) XOR 'B' (0x42) gives "03".
        /// </summary>
        private static string GetChecksum(string sentence)
        {
            byte calculatedCheckSum = Convert.ToByte(sentence[sentence.IndexOf('$') + 1]);
            for (int i = sentence.IndexOf('$') + 2; i < sentence.IndexOf('*'); i++)
            {
                calculatedCheckSum ^= Convert.ToByte(sentence[i]);
            }
            return calculatedCheckSum.ToString("X2");
        }
        /// <summary>
        /// Requires '$' at index 0 and at least one '*', and the text after the last '*' must match
        /// exactly, so lowercase hex fails. ComPort trims each sentence, so no CR follows the
        /// checksum.
        /// </summary>
        private static bool IsMessageChecksumOK(string sentence)
        {
            if (sentence.IndexOf('$') != 0) return false;

            var arr = sentence.Split(new char[]{ '*' });
            if (arr.Length < 2) return false;

            return GetChecksum(sentence) == arr[arr.Length - 1];
        }

        /// <summary>
        /// Parses any number style in the invariant culture; an empty field, as sent without a fix,
        /// gives false.
        /// </summary>
        public static bool IsNumeric(object expression)
        {
            double retNum;

            bool isNum = double.TryParse(Convert.ToString(expression),
                System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out retNum);
            return isNum;
        }

        /// <summary>
        /// Runs on ComPort's reader thread. The watchdog stops first and restarts in finally, so
        /// any sentence, even a corrupt one, counts as a sign of life.
        /// </summary>
        private void ComPortNMEA_OnMessageReceived(string sentence)
        {
            
            try
            {
                watchDog.Stop();
                if (!IsMessageChecksumOK(sentence))
                {
                    if (OnGpsError != null)
                    {
                        OnGpsError("Bad checksum or message received is corrupt");
                    }
                    return;
                }
                

                // These are substring tests, so the type may appear anywhere in the line, and GGA
                // is checked first. A GGA with no subscriber returns before parsing, while RMC is
                // always parsed because it can report "No lock".
                if (sentence.Contains("GPGGA"))
                {
                    if (OnGPGGAReceived == null) return;
                    ProcessGpggaMessage(sentence);
                }
                else if (sentence.Contains("GPRMC"))
                {
                    ProcessGprmcMessage(sentence);
                }
            }
            catch (Exception ex)
            {
                // With no error subscriber, the exception reaches ComPort.Read, whose catch sleeps
                // 500 ms before looping again.
                if (OnGpsError != null)
                {
                    OnGpsError(ex.Message);
                }
                else throw;
            }
            finally
            {
                watchDog.Start();
            }
        }

        /// <summary>
        /// Indexes time at 1, status at 2, position at 3-6, speed at 7, course at 8 and date at 9.
        /// A shorter sentence throws IndexOutOfRangeException, which the caller reports.
        /// </summary>
        private void ProcessGprmcMessage(string message)
        {
            var arr = message.Split(new char[] { ',' });

            var utcTime = arr[1];
            // Drops fractional seconds, so "123519.00" becomes "123519" for the HHmmss parse.
            if (utcTime.IndexOf('.') >= 0)
            {
                utcTime = utcTime.Remove(utcTime.IndexOf('.'));
            }
            GpsReceiverStatus gps = GpsReceiverStatus.OK;
            // Any status other than "A" still produces an item, marked Warning, after "No lock" is
            // reported.
            if (arr[2] != "A")
            {
                gps = GpsReceiverStatus.Warning;
                if (OnGpsError != null)
                {
                    OnGpsError("No lock");
                }
            }
            
            var lat = arr[3];
            var latDir = arr[4];
            var lon = arr[5];
            var lonDir = arr[6];
            var speed = arr[7];
            var course = arr[8];
            var date = arr[9];

            if (IsNumeric(lat))
            {
                lat = ConvertCoordinate(lat, latDir);
            }
            if (IsNumeric(lon))
            {
                lon = ConvertCoordinate(lon, lonDir);
            }

            // The direction letter is appended after conversion; for example, "4807.038","N" gives
            // "48.1173,N", and an empty coordinate gives just ",".
            lat = string.Format("{0},{1}", lat, latDir);
            lon = string.Format("{0},{1}", lon, lonDir);
            
            DateTime time = DateTime.MinValue;
            DateTime d = DateTime.MinValue;
            
            // A bad time leaves both values at MinValue, because the date parse is skipped.
            // UtcTime carries only the sentence's time of day.
            try
            {
                time = DateTime.ParseExact(utcTime, "HHmmss", System.Globalization.CultureInfo.InvariantCulture);
                d = DateTime.ParseExact(date, "ddMMyy", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
            }

            var item = new GPRMCItem()
            {
                UtcTime = time,
                Latitude = lat,
                Longitude = lon,
                Course = course,
                Speed = speed,
                Date = d,
                GpsStatus = gps,
            };

            if (OnGPRMCReceived != null)
            {
                OnGPRMCReceived(item);
            }
        }

        private void ProcessGpggaMessage(string message)
        {
            var arr = message.Split(new char[] { ',' });
            var utcTime = arr[1];
            if (utcTime.IndexOf('.') >= 0)
            {
                utcTime = utcTime.Remove(utcTime.IndexOf('.'));
            }
            var lat = arr[2];
            var latDir = arr[3];
            var lon = arr[4];
            var lonDir = arr[5];
            var quality = arr[6];
            var satellites = arr[7];
            var hdop = arr[8];
            var alt = arr[9];

            // Only a numeric altitude with unit "M" becomes feet; otherwise the raw text stays,
            // and no unit is recorded.
            var unit = arr[10];
            if (unit == "M")
            {
                if (IsNumeric(alt))
                {
                    alt = ConvertMeterToFeet(double.Parse(alt, System.Globalization.CultureInfo.InvariantCulture)).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            if (IsNumeric(lat))
            {
                lat = ConvertCoordinate(lat, latDir);
            }
            if (IsNumeric(lon))
            {
                lon = ConvertCoordinate(lon, lonDir);
            }

            lat = string.Format("{0},{1}", lat, latDir);
            lon = string.Format("{0},{1}", lon, lonDir);
            DateTime time = DateTime.MinValue;
            try
            {
                time = DateTime.ParseExact(utcTime, "HHmmss", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
            }

            // Convert.ToInt32 throws on an empty quality field, which sends the whole sentence to
            // the error path; numbers outside the enum are cast unchecked.
            var item = new GPGGAItem()
            {
                UtcTime = time,
                Latitude = lat,
                Longitude = lon,
                Altitude = alt,
                HDOP = hdop,
                FixQuality = (FixQualityEnum)Convert.ToInt32(quality),
                NumberOfSatellites = satellites,
            };

            if (OnGPGGAReceived != null)
            {
                OnGPGGAReceived(item);
            }

        }
        /// <summary>
        /// Reads ddmm.mmmm: whole degrees are d/100 floored, and the remainder in minutes is
        /// divided by 60, rounded to five places. For example, "01131.000" gives 11 + 31/60 =
        /// 11.51667. S and W are negated.
        /// </summary>
        private static string ConvertCoordinate(string coord, string dir)
        {
            double d = double.Parse(coord, System.Globalization.CultureInfo.InvariantCulture);
            double degWhole = Math.Floor(d / 100);
            double degDec = Math.Round((degWhole + ((d - (degWhole * 100)) / 60)), 5);

            if (dir == "S" || dir == "W")
            {
                degDec *= -1;
            }

            string coordinate = degDec.ToString(System.Globalization.CultureInfo.InvariantCulture);

            return coordinate;
        }


    }
}
