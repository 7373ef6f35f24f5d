/*
 * Holds one GPGGAItem and one GPRMCItem with a row counter.
 */
using WcfService;

namespace GPSLogger
{
    class GpsDataItem
    {
        public GPGGAItem Gpgga { get; set; }
        public GPRMCItem Gprmc { get; set; }
        public int RowCounter { get; set; }
    }
}
