using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using WcfClient;
using Xunit;

public class GpsServiceTests
{
    class StartableGpsService : GpsService.GpsService
    {
        public void StartService() { OnStart(new string[0]); }
        public void StopService() { OnStop(); }
    }

    [Fact]
    public void SubscribedClientGetsPositionsFedToTheReceiver()
    {
        var key = Registry.LocalMachine.CreateSubKey(@"Software\Renlevex\GPSServer");
        object saved = key.GetValue("COMPORT");
        key.SetValue("COMPORT", GpsDevice.Port);
        var service = new StartableGpsService();
        try
        {
            using (var device = new GpsDevice())
            {
                service.StartService();
                // A first sentence keeps the port's 5 s watchdog quiet while the client connects.
                device.Send(GpsDevice.Rmc);
                var events = new BlockingCollection<object>();
                var channel = new WcfChannel();
                channel.OnGpggaEvent += events.Add;
                channel.OnGprmcEvent += events.Add;
                channel.OnErrorEvent += events.Add;
                foreach (var topic in new[] { "GPGGA", "GPRMC", "ERROR" })
                    channel.Proxy.Subscribe(topic);
                Assert.Null(channel.Proxy.GetGpgga());

                device.Send(GpsDevice.Gga);
                var gga = Assert.IsType<WcfService.GPGGAItem>(GpsDevice.Next(events));
                Assert.Equal("48.1173,N", gga.Latitude);
                Assert.Equal("11.51667,E", gga.Longitude);
                Assert.Equal("1789.37", gga.Altitude);
                Assert.Equal(WcfService.FixQualityEnum.GPS, gga.FixQuality);

                device.Send(GpsDevice.Rmc);
                var rmc = Assert.IsType<WcfService.GPRMCItem>(GpsDevice.Next(events));
                Assert.Equal("48.1173,N", rmc.Latitude);
                Assert.Equal(WcfService.GpsReceiverStatus.OK, rmc.GpsStatus);
                Assert.Equal(GpsDevice.Rmc, channel.Proxy.GetRawData());
                Assert.Equal("08", channel.Proxy.GetGpgga().NumberOfSatellites);

                device.Send(GpsDevice.Rmc.Replace("*6A", "*00"));
                Assert.Equal("Bad checksum or message received is corrupt", GpsDevice.Next(events));
                channel.Proxy.Abort();
            }
        }
        finally
        {
            service.StopService();
            key.SetValue("COMPORT", saved ?? "COM4");
        }
        foreach (int port in new[] { 9001, 9002 })
        {
            var listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            listener.Stop();
        }
    }
}
