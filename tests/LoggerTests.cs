using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using GPSLogger;
using Xunit;

public class LoggerTests
{
    static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        return folder;
    }

    [Fact]
    public void SettingsAreWrittenToTheIniAndReadBack()
    {
        // Mono takes the user's data folder from XDG_DATA_HOME.
        string saved = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewFolder());
        try
        {
            var settings = new Settings();
            Assert.Equal(5, settings.RouteInterval);
            Assert.Equal(5000, settings.HttpTimeout);
            Assert.True(settings.ErrorSoundEnable);
            Assert.Equal(Settings.CalcMethod.Internet, settings.CalculationMethod);
            Assert.Equal("net.tcp://localhost:9002/GpsService", settings.GpsServiceAddress);
            Assert.Equal("", settings.ConfirmSound);

            settings.RouteInterval = 7;
            settings.ErrorSoundEnable = false;
            settings.CalculationMethod = Settings.CalcMethod.PerlScript;
            settings.ConfirmSound = "/tmp/ok.wav";
            settings.FilePath = "/tmp/collections";

            var reread = new Settings();
            Assert.Equal(7, reread.RouteInterval);
            Assert.False(reread.ErrorSoundEnable);
            Assert.Equal(Settings.CalcMethod.PerlScript, reread.CalculationMethod);
            Assert.Equal("/tmp/ok.wav", reread.ConfirmSound);
            Assert.Equal("/tmp/collections", reread.FilePath);
            Assert.Contains("ROUTE_INTERVAL = 7", File.ReadAllText(Path.Combine(Settings.ConfigurationDirectory, "GPSLogger.ini")));
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", saved);
        }
    }

    [Fact]
    public void CollectionStartsAfreshAndRowsNeedItsLog()
    {
        string folder = NewFolder();
        var first = new GpsCollectionData(folder, "walk");
        first.ClientFileAddRow("1,row");
        first.TrackPointFile.AddTrackPoint(60.1699, 24.9384, 100, DateTime.UtcNow);

        var again = new GpsCollectionData(folder, "walk");
        Assert.Equal("", File.ReadAllText(again.GetClientLogFilename));
        Assert.StartsWith("OziExplorer Track Point File Version 2.1", File.ReadAllText(again.GetOziRouteFilename));
        Assert.Equal(6, File.ReadAllLines(again.GetOziRouteFilename).Length);
        Assert.StartsWith("OziExplorer Waypoint File Version 1.1", File.ReadAllText(again.GetOziWaypointFilename));

        File.Delete(again.GetClientLogFilename);
        Assert.Throws<Exception>(() => again.ClientFileAddRow("2,row"));
    }

    [Fact]
    public void MailIsRequeuedUntilTheServerListens()
    {
        // Tests.dll.config sends mail to 127.0.0.1:2526, where nothing listens yet.
        var requeued = new ManualResetEventSlim();
        using (var queue = new ProducerConsumer<MailObject>(new SendMail().Execute) { RetryTimeout = TimeSpan.FromSeconds(1) })
        {
            queue.OnRequeued += message => requeued.Set();
            queue.EnqueueTask(new MailObject { ToAddress = "field@example.com", Subject = "GPS position", Body = "Latitude 60°10'11.6\"N" });
            Assert.True(requeued.Wait(10000));

            var sink = Process.Start(new ProcessStartInfo("python3", "-u -m smtpd -n -c DebuggingServer 127.0.0.1:2526")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            var received = new StringBuilder();
            try
            {
                string line;
                while ((line = sink.StandardOutput.ReadLine()) != null && !line.Contains("END MESSAGE"))
                    received.AppendLine(line);
            }
            finally
            {
                sink.Kill();
            }
            Assert.Contains("To: field@example.com", received.ToString());
            Assert.Contains("Subject: GPS position", received.ToString());
        }
    }
}
