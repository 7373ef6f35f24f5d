using System.ServiceProcess;

namespace GpsService
{
    static class Program
    {
        /// <summary>
        /// Started by the service manager (on Linux by mono-service), which calls OnStart.
        /// </summary>
        static void Main()
        {
            ServiceBase.Run(new GpsService());
        }
    }
}
