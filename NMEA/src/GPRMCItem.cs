/*
 * Holds one parsed RMC fix. GpsStatus starts as Warning, and ComPortNMEA sets it to OK only when
 * the status field reads "A".
 */
using System;

namespace NMEA
{
    public enum GpsReceiverStatus
    {
        OK,
        Warning
    }

    public class GPRMCItem
    {
        public DateTime UtcTime;
        public DateTime Date;
        public string Latitude = string.Empty;
        public string Longitude = string.Empty;
        public string Course = string.Empty;
        public string Speed = string.Empty;
        public GpsReceiverStatus GpsStatus = GpsReceiverStatus.Warning;
    }
}
