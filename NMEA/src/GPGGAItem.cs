/*
 * Holds one parsed GGA fix as ComPortNMEA fills it: coordinates as "degrees,direction" text,
 * altitude in feet when reported in metres, and fix quality cast from the sentence's numeric
 * field.
 */
using System;

namespace NMEA
{
    public enum FixQualityEnum
    {
        Invalid = 0,
        GPS = 1,
        DGPS = 2,
        PPS = 3,
        RTK = 4,
        FRTK = 5,
        FQ6 = 6,
        Manual = 7,
        Simulation = 8,
    }
    public class GPGGAItem
    {
        public DateTime UtcTime;
        public string Latitude = string.Empty;
        public string Longitude = string.Empty;
        public string Altitude = string.Empty;
        public string NumberOfSatellites = string.Empty;
        public string HDOP = string.Empty;
        public FixQualityEnum FixQuality;

    }
}
