/*
 * Names the two coordinate systems; each Description is its identifier text.
 */
using System.ComponentModel;

namespace TransformCoordinate
{
    public enum CoordinateSystemEnum
    {
        [Description("WGS84")]
        WGS84,
        [Description("ETRS-TM35FIN")]
        ETRSTM35FIN
    }
}
