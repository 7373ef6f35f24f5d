using System;
using System.Collections.Concurrent;
using NMEA;
using Xunit;

public class ComPortNMEATests
{
    [Fact]
    public void SouthAndWestNegateNoLockWarnsAndSilenceMeansDisconnected()
    {
        using (var device = new GpsDevice())
        {
            var port = new ComPortNMEA(GpsDevice.Port);
            var events = new BlockingCollection<object>();
            port.OnGPRMCReceived += events.Add;
            port.OnGpsError += events.Add;
            port.Open();
            try
            {
                device.Send("$GPRMC,123519,V,4807.038,S,01131.000,W,022.4,084.4,230394,003.1,W*72");
                Assert.Equal("No lock", GpsDevice.Next(events));
                var rmc = Assert.IsType<GPRMCItem>(GpsDevice.Next(events));
                Assert.Equal("-48.1173,S", rmc.Latitude);
                Assert.Equal("-11.51667,W", rmc.Longitude);
                Assert.Equal(GpsReceiverStatus.Warning, rmc.GpsStatus);
                Assert.Equal(new DateTime(1994, 3, 23), rmc.Date);

                Assert.Equal("GPS disconnected", GpsDevice.Next(events));
            }
            finally
            {
                port.Close();
            }
        }
    }
}
