/*
 * Checks the WGS84 to TM35FIN conversion three ways: the static method on fixed points, the Perl
 * runner on large output, and an instance Transformation that asks the coordinate service.
 */
using System.IO;
using System.Threading.Tasks;
using TransformCoordinate;
using Xunit;

// Run with stubs/env.sh: the Perl stand-in on PATH, the coordinate service stand-in as http_proxy.
public class TransformationTests
{
    [Theory]
    [InlineData("60.1699,N", "24.9384,E", 6672118.38, 385611.32)]
    [InlineData("65,N", "27,E", 7208454.58, 500000.00)]
    public void CalculatePlGivesTM35FIN(string latitude, string longitude, double north, double east)
    {
        var point = Transformation.WGS84ToTM35FIN(latitude, longitude);
        // Precision 2 rounds both values to two decimals before comparing.
        Assert.Equal(north, point.Latitude.Position, 2);
        Assert.Equal(east, point.Longitude.Position, 2);
    }

    [Fact]
    public void ScriptOutputBeyondThePipeBufferIsRead()
    {
        string script = Path.GetTempFileName();
        // Writing a large block to stderr first means a reader that drains only stdout would block
        // the script on a full stderr pipe.
        File.WriteAllText(script, "print STDERR 'w' x 100000; print 'x' x 100000;");
        var run = Task.Run(() => PerlExecuter.ExecuteScript(script, ""));
        // The timeout turns a pipe deadlock into a failure instead of a hung run.
        Assert.True(run.Wait(10000), "the script stalled");
        // Only stdout counts, so stderr must not be mixed into the result.
        Assert.Equal(100000, run.Result.Length);
    }

    [Fact]
    public void CoordinateServiceAnswerBecomesNorthAndEast()
    {
        var transformation = new Transformation(CoordinateSystemEnum.WGS84, CoordinateSystemEnum.ETRSTM35FIN);
        var point = transformation.ConvertCoordinate(Wgs84("N", "E"));
        Assert.Equal("N", point.Latitude.Direction);
        Assert.Equal(6672118.38, point.Latitude.Position, 2);
        Assert.Equal("E", point.Longitude.Direction);
        Assert.Equal(385611.32, point.Longitude.Position, 2);

        // Keys the service does not know get its one-part error answer.
        Assert.Null(transformation.ConvertCoordinate(Wgs84("Lat", "Lon")));
    }

    /// <summary>
    /// Direction carries whatever key is passed, so one position can be sent under different keys.
    /// </summary>
    static MapPoint Wgs84(string latitudeKey, string longitudeKey)
    {
        return new MapPoint
        {
            Latitude = new Coordinate { Direction = latitudeKey, Position = 60.1699 },
            Longitude = new Coordinate { Direction = longitudeKey, Position = 24.9384 },
        };
    }
}
