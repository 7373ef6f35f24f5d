using System.Diagnostics;
using System.IO;

namespace TransformCoordinate
{
    public static class PerlExecuter
    {
        public static string ExecuteScript(string perlscript, string args)
        {
            // Runs the script with a fixed Perl install path and the script's own folder as
            // working directory, so relative paths inside the script resolve next to it.
            var start = new ProcessStartInfo(@"C:\Strawberry\perl\bin\perl.exe")
            {
                Arguments = string.Format(@"""{0}"" {1}", perlscript, args),
                UseShellExecute = false,
                RedirectStandardOutput = true, 
                RedirectStandardError = true, 
                CreateNoWindow = true, 
                WorkingDirectory = Path.GetDirectoryName(perlscript)
            };

            using (var process = new Process { StartInfo = start })
            {
                process.Start();
                // Only standard output is returned. Standard error is drained unread in the
                // background, and output is read before the wait, so no full pipe stalls the script.
                process.BeginErrorReadLine();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
