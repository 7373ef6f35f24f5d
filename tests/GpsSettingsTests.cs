using Microsoft.Win32;
using Xunit;

public class GpsSettingsTests
{
    const string Key = @"Software\Renlevex\GPSServer";

    [Fact]
    public void ComportDefaultsToCom4UntilTheKeyHoldsAValue()
    {
        string saved = Registry.LocalMachine.OpenSubKey(Key)?.GetValue("COMPORT") as string;
        try
        {
            Registry.LocalMachine.DeleteSubKeyTree(Key, false);
            Assert.Equal("COM4", GpsSettings.Settings.Comport);

            Registry.LocalMachine.CreateSubKey(Key).Close();
            GpsSettings.Settings.Comport = "/dev/ttyUSB7";
            Assert.Equal("/dev/ttyUSB7", GpsSettings.Settings.Comport);
        }
        finally
        {
            Registry.LocalMachine.DeleteSubKeyTree(Key, false);
            if (saved != null) Registry.LocalMachine.CreateSubKey(Key).SetValue("COMPORT", saved);
        }
    }
}
