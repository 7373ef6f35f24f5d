using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace GpsService
{
    /// <summary>
    /// Picked up by InstallUtil through the RunInstaller attribute. The constructor builds the
    /// installers itself and never calls InitializeComponent, so the designer method has no effect.
    /// </summary>
    [RunInstaller(true)]
    public class GpsServiceInstaller : Installer
    {
        #region Private member variables

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;
        private ServiceProcessInstaller processInstaller;
        private ServiceInstaller serviceInstaller;

        #endregion

        #region Constructor

        public GpsServiceInstaller()
        {
            // Instantiate installers for process and services.
            processInstaller = new ServiceProcessInstaller();
            // The process installer supplies the account and the service installer the name, so
            // both must be added to Installers for registration to work.
            serviceInstaller = new ServiceInstaller();

            // The service runs under the system account.
            processInstaller.Account = ServiceAccount.LocalSystem;

            // The service is started manually.
            serviceInstaller.ServiceName = "GpsService";
            // ServiceName has to match the ServiceName set on the GpsService class, or the
            // installed entry will not start that service.
            serviceInstaller.DisplayName = "Gps Service";
            serviceInstaller.Description = "Gps Service for reading GPS data";
            // Manual start means nothing runs at boot until someone starts the service.
            serviceInstaller.StartType = ServiceStartMode.Manual;

            // Add installer to collection.
            Installers.Add(processInstaller);
            Installers.Add(serviceInstaller);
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
            this.processInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // processInstaller
            // 
            this.processInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.processInstaller.Password = null;
            this.processInstaller.Username = null;
            // 
            // serviceInstaller
            // 
            this.serviceInstaller.ServiceName = "GpsService";
            // 
            // GpsServiceInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.processInstaller,
            this.serviceInstaller});
        }

        #endregion
    }
}
