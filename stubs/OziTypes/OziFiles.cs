using System;
using System.Globalization;
using System.IO;

namespace OziTypes
{
    /// <summary>
    /// Stand-in for the outside library OziTypes, which no registry serves: creates OziExplorer's
    /// track file (.plt) with its header lines and appends track points.
    /// </summary>
    public class OETrackFile
    {
        private readonly string fileName;

        public OETrackFile(string fileName)
        {
            this.fileName = fileName;
            File.WriteAllText(fileName,
                "OziExplorer Track Point File Version 2.1\r\n" +
                "WGS 84\r\n" +
                "Altitude is in Feet\r\n" +
                "Reserved 3\r\n" +
                "0,2,255,GPS Position logger,0,0,2,255\r\n" +
                "0\r\n");
        }

        /// <summary>
        /// Latitude and longitude in decimal degrees, altitude in feet, time in UTC.
        /// </summary>
        public void AddTrackPoint(double latitude, double longitude, double altitudeFeet, DateTime time)
        {
            File.AppendAllText(fileName, string.Format(CultureInfo.InvariantCulture,
                "{0:0.000000},{1:0.000000},0,{2:0.0},{3:0.0000000},{4:dd-MMM-yy},{4:HH:mm:ss}\r\n",
                latitude, longitude, altitudeFeet, OziDate.DayNumber(time), time));
        }
    }

    /// <summary>
    /// Stand-in for the outside library OziTypes: creates OziExplorer's waypoint file (.wpt) with
    /// its header lines and appends waypoints, each with the file's description.
    /// </summary>
    public class OEWaypointFile
    {
        private readonly string fileName;
        private readonly string description;

        public OEWaypointFile(string fileName, string description)
        {
            this.fileName = fileName;
            this.description = description;
            File.WriteAllText(fileName,
                "OziExplorer Waypoint File Version 1.1\r\n" +
                "WGS 84\r\n" +
                "Reserved 2\r\n" +
                "Reserved 3\r\n");
        }

        /// <summary>
        /// Latitude and longitude in decimal degrees, altitude in feet, time in UTC.
        /// </summary>
        public void AddWaypoint(int number, string name, double latitude, double longitude, double altitudeFeet, DateTime time)
        {
            File.AppendAllText(fileName, string.Format(CultureInfo.InvariantCulture,
                "{0},{1},{2:0.000000},{3:0.000000},{4:0.0000000},0,1,3,0,65535,{5},0,0,0,{6:0},6,0,17\r\n",
                number, name, latitude, longitude, OziDate.DayNumber(time), description, altitudeFeet));
        }
    }

    static class OziDate
    {
        /// <summary>
        /// OziExplorer's dates are days since 30 Dec 1899.
        /// </summary>
        public static double DayNumber(DateTime time)
        {
            return (time - new DateTime(1899, 12, 30)).TotalDays;
        }
    }
}
