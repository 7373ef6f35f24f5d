using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// The tests share the device's port, the registry key and the service's ports.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the GPS receiver stand-in (stubs/gps-device) on Port and writes the lines given to it.
/// </summary>
sealed class GpsDevice : IDisposable
{
    public const string Port = "/tmp/gps-test";
    public const string Gga = "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47";
    public const string Rmc = "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A";

    readonly Process process;

    public GpsDevice()
    {
        File.Delete(Port + "-in");
        string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        process = Process.Start(new ProcessStartInfo("bash", root + "/stubs/gps-device/gps-device.sh " + Port)
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
        });
        while (!File.Exists(Port + "-in")) Thread.Sleep(100);
    }

    public void Send(string line)
    {
        process.StandardInput.WriteLine(line);
        process.StandardInput.Flush();
    }

    public static object Next(BlockingCollection<object> events)
    {
        Assert.True(events.TryTake(out object item, 10000), "nothing arrived");
        return item;
    }

    public void Dispose()
    {
        process.StandardInput.Close();
        process.WaitForExit(5000);
    }
}
