/*
 * Converts coordinates between two systems in two ways. ConvertCoordinate sends a point's
 * directions and positions as query parameters to an online JSON service and parses the key:value
 * pairs it returns. WGS84ToTM35FIN instead runs calculate.pl from the assembly's folder and parses
 * its north:east output. The source and target systems are fixed per instance and reused by every
 * call. The static helpers split decimal degrees given as "value,direction" text into degrees,
 * minutes and seconds.
 */
using System;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
namespace TransformCoordinate
{
    public class Transformation
    {
        /// <summary>
        /// Set once by the constructor; their Description texts become the from and to query
        /// values.
        /// </summary>
        private CoordinateSystemEnum to, from;

        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI; unescaping its path turns sequences such as %20 back
                // into characters so the directory works as a file path.
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }
        /// <summary>
        /// Milliseconds passed to WebRequest.Timeout; the constructor sets 5000, five seconds.
        /// </summary>
        public int Timeout { get; set; }

        public Transformation(CoordinateSystemEnum from, CoordinateSystemEnum to)
        {
            this.to = to;
            this.from = from;
            this.Timeout = 5000;
        }

        /// <summary>
        /// Convert coordinate from one presentation to another. 
        /// Uses online restful web service.
        /// </summary>
        /// <param name="from">Coordinates that are in defined format</param>
        public MapPoint ConvertCoordinate(MapPoint from)
        {
            // The parameter named from hides the field only here; GetCoordinate reads the field
            // for the source system.
            return GetCoordinate(from);
        }

        private MapPoint GetCoordinate(MapPoint convert)
        {
            // Invariant culture keeps a dot as decimal separator; each direction is lowercased
            // into a parameter name, e.g. N 6631869.91 becomes n=6631869.91.
            var uri = string.Format(
                CultureInfo.InvariantCulture,
                "http://koivu.luomus.fi/projects/coordinateservice/json/?from={0}&to={1}&{2}={3}&{4}={5}",
                from.GetDescription(), to.GetDescription(),
                convert.Latitude.Direction.ToLower(), convert.Latitude.Position,
                convert.Longitude.Direction.ToLower(), convert.Longitude.Position);

            var httpWebRequest = WebRequest.Create(uri);
            httpWebRequest.Timeout = this.Timeout;
            var result = string.Empty;

            using (var s = httpWebRequest.GetResponse().GetResponseStream())
            using (var sr = new StreamReader(s))
            {
                string line = string.Empty;
                // Lines are joined without separators, so a reply spread over several lines is
                // parsed as one string.
                while (line != null)
                {
                    line = sr.ReadLine();
                    if (line != null) result += line;
                }
            }

            // A reply such as {"N":6631869.91,"E":3391454.06} splits into exactly two parts, the
            // first becoming the latitude and the second the longitude; any other count gives
            // null.
            string[] values = result.Split(',');
            if (values.Length == 2)
            {
                var longitude = this.ConvertJsonToCoordinate(values[1]);
                var latitude = this.ConvertJsonToCoordinate(values[0]);

                return new MapPoint()
                {
                    Latitude = latitude,
                    Longitude = longitude
                };
            }

            return null;
        }

        private Coordinate ConvertJsonToCoordinate(string coordinate)
        {
            // { "N" : 6631869.91 }
            string[] values = coordinate.Split(':');
            if (values.Length == 2)
            {
                Coordinate c = new Coordinate();
                // Trimming braces strips the closing brace of the last pair, e.g. 3391454.06}
                // gives 3391454.06; non-numeric text throws.
                c.Position = Convert.ToDouble(values[1].Trim('{', '}'), CultureInfo.InvariantCulture);
                // Keeps the key without quotes or the first part's leading brace, e.g. N, as
                // Direction.
                c.Direction = values[0].Trim('{', '"');
                return c;
            }
            // Reached when a part lacks exactly one colon, leaving that side of the MapPoint null.
            return null;
        }

        /// <summary>
        /// convert 25.977287,E to degree minute second format e.g. 25°58'38.2"E. 
        /// </summary>
        public static string DecimalToDegreeMinuteSecondString(string nmeaFormat)
        {
            string[] values = nmeaFormat.Split(',');
            if (values.Length == 2)
            {
                var position = values[0];
                var direction = values[1];

                // Works in thousandths of a second: 25.977287 becomes 93518233.2, giving 25
                // degrees, remainder 3518233.2 giving 58 minutes, and 38233.2 left giving 38.2332
                // seconds, printed 25°58'38.2"E.
                var doubleValue = double.Parse(position, CultureInfo.InvariantCulture) * 3600.0 * 1000.0;
                var degree = (int)Math.Truncate(doubleValue / 1000 / 60 / 60);

                double rest = doubleValue - degree * 60 * 60 * 1000;
                var min = (int)(Math.Truncate(rest / 60.0 / 1000));

                rest = rest - min * 60 * 1000;
                double sec = rest / 1000.0;

                return string.Concat(
                    degree, "°",
                    string.Format(CultureInfo.InvariantCulture, "{0:00}", min), "'",
                    string.Format(CultureInfo.InvariantCulture, "{0:00.0}\"", sec), direction);
            }
            // Input without exactly one comma yields an empty string; a non-numeric position still
            // throws in double.Parse.
            return string.Empty;
        }

        public static void DecimalToDegreeMinuteSecond(string nmeaFormat, out double degree, out double minutes, out double seconds)
        {
            // Outputs start at zero so input without exactly one comma returns zeros; the
            // direction part is never read.
            degree = 0.0;
            minutes = 0.0;
            seconds = 0.0;

            string[] values = nmeaFormat.Split(',');
            if (values.Length == 2)
            {
                var position = values[0];

                var doubleValue = double.Parse(position, CultureInfo.InvariantCulture) * 3600.0 * 1000.0;
                int d = (int)Math.Truncate(doubleValue / 1000 / 60 / 60);

                double rest = doubleValue - d * 60 * 60 * 1000;
                int min = (int)(Math.Truncate(rest / 60.0 / 1000));

                rest = rest - min * 60 * 1000;
                double sec = rest / 1000.0;

                degree = d;
                minutes = min;
                seconds = sec;
            }
        }

        public static void DecimalToDegreeDecimalMinute(string nmeaFormat, out double degree, out double minutes)
        {
            degree = 0.0;
            minutes = 0.0;
            
            string[] values = nmeaFormat.Split(',');
            if (values.Length == 2)
            {
                var position = values[0];

                var doubleValue = double.Parse(position, CultureInfo.InvariantCulture) * 60.0 * 60.0 * 1000.0;
                int d = (int)Math.Truncate(doubleValue / 1000 / 60 / 60);

                double rest = doubleValue - d * 60 * 60 * 1000;
                int min = (int)(Math.Truncate(rest / 60.0 / 1000));

                rest = rest - min * 60 * 1000;
                double sec = rest / 1000.0;

                degree = d;
                // Seconds are rounded to whole first, e.g. 58 minutes and 38.2332 seconds give 58
                // + 38/60 = 58.6333 minutes.
                minutes = min + (Math.Round(sec, 0) / 60.0);
            }
        }
    
        /// <summary>
        /// Converts Wgs-84 format to TM35FIN format
        /// </summary>
        public static MapPoint WGS84ToTM35FIN(string latitude, string longitude)
        {
            var ret = PerlExecuter.ExecuteScript(Path.Combine(AssemblyDirectory, "calculate.pl"), QuoteArgument(latitude) + " " + QuoteArgument(longitude));
            // Output is read as north:east; index 0 becomes the N latitude and index 1 the E
            // longitude, and output without a colon throws on index 1.
            var tuple = ret.Split(':');
            Coordinate ytm35 = new Coordinate() { Direction = "N", Position = double.Parse(tuple[0], CultureInfo.InvariantCulture) };
            Coordinate xtm35 = new Coordinate() { Direction = "E", Position = double.Parse(tuple[1], CultureInfo.InvariantCulture) };
            return new MapPoint() { Latitude = ytm35, Longitude = xtm35 };
        }

        private static string QuoteArgument(string value)
        {
            // Quotes are removed and trailing backslashes trimmed, since a backslash before the
            // closing quote would escape it in Windows argument parsing; null gives "", and
            // C:\data\ gives "C:\data".
            var safe = (value ?? string.Empty).Replace("\"", string.Empty).TrimEnd('\\');
            return "\"" + safe + "\"";
        }
    }

    public class Coordinate
    {
        public double Position { get; set; }
        public string Direction { get; set; }
    }

    /// <summary>
    /// For projected results Latitude holds the north value and Longitude the east value.
    /// </summary>
    public class MapPoint
    {
        public Coordinate Longitude { get; set; }
        public Coordinate Latitude { get; set; }
    }
}
