using System;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceProcess;

using WcfService;
using System.ServiceModel.Description;

namespace GpsService
{
    public class GpsService : ServiceBase
    {
        private ServiceHost host = null;
        #region Member variables

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        public GpsService()
        {
            // Required for Designer support.
            InitializeComponent();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Called when service is started. Starts the GPS reader and the WCF service.
        /// </summary>
        /// <param name="args"></param>
        protected override void OnStart(string[] args)
        {
            // The port must be set before StartGps, since the reader uses it when it starts.
            WcfService.GpsControl.ComPort = GpsSettings.Settings.Comport;
            WcfService.GpsControl.StartGps();

            this.StartWcfService();

            base.OnStart(args);
        }

        private void StartWcfService()
        {
            if (host != null)
                host.Close();

            // Metadata is served over HTTP on port 9001 and the service over net.tcp on 9002, so
            // both ports must be free when the service starts.
            Uri[] baseAddress = {new Uri("http://localhost:9001/GpsService"), new Uri("net.tcp://localhost:9002/GpsService") };
            host = new ServiceHost(typeof(GpsControl), baseAddress);

            ServiceMetadataBehavior mdb = new ServiceMetadataBehavior();
            host.Description.Behaviors.Add(mdb);
            // The relative "mex" address resolves against the HTTP base address.
            host.AddServiceEndpoint(typeof(IMetadataExchange), MetadataExchangeBindings.CreateMexHttpBinding(), "mex");

            // Net.tcp binding
            NetTcpBinding binding = new NetTcpBinding();
            host.AddServiceEndpoint(typeof(IGpsControl), binding, "net.tcp://localhost:9002/GpsService");
            // This second "mex" resolves against the net.tcp base address, so it does not clash
            // with the HTTP one. Mono cannot share port 9002 between two net.tcp endpoints (Open
            // throws "Address already in use"), so there it is left out.
            if (Type.GetType("Mono.Runtime") == null)
                host.AddServiceEndpoint(typeof(IMetadataExchange), MetadataExchangeBindings.CreateMexTcpBinding(), "mex");

            host.Open();

            // The handler is attached after Open: a failed Open faults the host too, and a rebuild
            // from there would fail the same way again and again, so that failure reaches the caller.
            host.Faulted +=new EventHandler(host_Faulted);
        }

        /// <summary>
        /// A faulted host cannot be reopened, so it is dropped and a new host is built. If the
        /// rebuild fails again, the exception escapes this handler.
        /// </summary>
        void host_Faulted(object sender, EventArgs e)
        {
            this.StopWcfService();
            this.StartWcfService();
        }

        private void StopWcfService()
        {
            if (host != null)
            {
                try
                {
                    // The two-second timeout bounds how long stop or restart waits. Close errors
                    // are ignored because the host is being discarded either way.
                    host.Close(new TimeSpan(0, 0, 2));
                }
                catch { }

                host = null;
            }
        }

        /// <summary>
        /// Called when service is stopped. Stops the GPS reader and the WCF service.
        /// </summary>
        protected override void OnStop()
        {
            WcfService.GpsControl.StopGps();

            this.StopWcfService();

            base.OnStop();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "GpsService";
        }
        #endregion
}
}
