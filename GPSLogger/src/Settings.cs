/*
 * Exposes program settings as properties backed by an INI file named after the executing assembly
 * and kept in a per-user local application data folder. Each getter reads the file on every access
 * and supplies a default when the key is missing, and each setter writes straight back to the
 * file. Attributes give each property a category, description and display name for a property
 * grid, with a file name editor for the sound paths; FilePath is hidden from the grid.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using IniHandler;
using System.IO;
using System.Reflection;

namespace GPSLogger
{
    class Settings
    {
        /// <summary>
        /// Stored in the INI file as its integer value: Internet is 0 and PerlScript is 1.
        /// </summary>
        public enum CalcMethod
        {
            Internet,
            PerlScript
        }
        
        IniReader inifile;

        public Settings()
        {
            string name = Assembly.GetExecutingAssembly().GetName().Name;
            inifile = new IniReader(Path.Combine(
                Settings.ConfigurationDirectory, name + ".ini"));
        }

        /// <summary>
        /// Static, and creates the directory on every read if it is missing, giving for example
        /// "&lt;LocalAppData&gt;\GPS position logger\Configure".
        /// </summary>
        public static string ConfigurationDirectory
        {
            get
            {
                string appLocalDir =
                    Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.LocalApplicationData),
                        "GPS position logger");

                string settingsDir = Path.Combine(appLocalDir, "Configure");
                if (!Directory.Exists(settingsDir))
                    Directory.CreateDirectory(settingsDir);

                return settingsDir;
            }
        }

        [Category("Sound files")]
        [Description("Confirmation sound file")]
        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        [DisplayName("Confirmation sound")]
        public string ConfirmSound
        {
            // Sound paths default to an empty string when no file is configured.
            get { return inifile.ReadString("SOUND", "CONFIRM", ""); }
            set { inifile.Write("SOUND", "CONFIRM", value); }
        }
        
        [Category("Sound files")]
        [Description("Error sound file")]
        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        [DisplayName("Error sound")]
        public string ErrorSound
        {
            get { return inifile.ReadString("SOUND", "ERROR", ""); }
            set { inifile.Write("SOUND", "ERROR", value); }
        }

        [Category("Sound files")]
        [Description("Mail sound file")]
        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        [DisplayName("Mail sent sound")]
        public string MailSound
        {
            get { return inifile.ReadString("SOUND", "MAIL", ""); }
            set { inifile.Write("SOUND", "MAIL", value); }
        }

        [DisplayName("Enable mail sent sound")]
        public bool MailSoundEnable
        {
            // The enable flags use their own keys, separate from the sound path keys, and each
            // defaults to true.
            get { return inifile.ReadBoolean("SOUND", "CONFIRM_MAIL", true); }
            set { inifile.Write("SOUND", "CONFIRM_MAIL", value); }
        }

        [DisplayName("Enable confirmation sound")]
        public bool ButtonPressSoundEnable
        {
            get { return inifile.ReadBoolean("SOUND", "CONFIRM_BUTTON", true); }
            set { inifile.Write("SOUND", "CONFIRM_BUTTON", value); }
        }

        [DisplayName("Enable error sound")]
        public bool ErrorSoundEnable
        {
            get { return inifile.ReadBoolean("SOUND", "CONFIRM_ERROR", true); }
            set { inifile.Write("SOUND", "CONFIRM_ERROR", value); }
        }

        [Category("Route control")]
        [Description("Minumum time between route stamps in seconds")]
        [DisplayName("Log route interval")]
        public int RouteInterval
        {
            // Defaults to 5; per its description, it is the minimum number of seconds between
            // route stamps.
            get { return inifile.ReadInteger("ROUTE", "ROUTE_INTERVAL", 5); }
            set { inifile.Write("ROUTE", "ROUTE_INTERVAL", value); }
        }

        [Category("Conversion")]
        [Description("Timeout for ETRS-TM35FIN http:// conversion in milliseconds")]
        [DisplayName("Conversion timeout")]
        public int HttpTimeout
        {
            // Defaults to 5000 milliseconds.
            get { return inifile.ReadInteger("CONVERSION", "HttpTimeout", 5000); }
            set { inifile.Write("CONVERSION", "HttpTimeout", value); }
        }

        [Category("Conversion")]
        [Description("Convert to ETRS-TM35FIN using Internet or Perl script")]
        [DisplayName("WGS84 to TM35FIN conversion method")]
        public CalcMethod CalculationMethod
        {
            // The stored integer is cast without checking, so a value such as 7 yields an enum
            // value that matches neither member.
            get { return (CalcMethod)inifile.ReadInteger("CONVERSION", "CalculationMethod", (int)CalcMethod.Internet); }
            set { inifile.Write("CONVERSION", "CalculationMethod", (int)value); }
        }

        [Category("GPS Service")]
        [Description("GPS service address, default = net.tcp://localhost:9002/GpsService")]
        [DisplayName("GPS service address")]
        public string GpsServiceAddress
        {
            // Falls back to a local net.tcp address on port 9002 when none is configured.
            get { return inifile.ReadString("GpsService", "GpsServiceAddress", "net.tcp://localhost:9002/GpsService"); }
            set { inifile.Write("GpsService", "GpsServiceAddress", value); }
        }

        [Browsable(false)]
        public string FilePath
        {
            get
            {
                // Defaults to the user's Personal folder when the key is absent.
                return inifile.ReadString("FILE", "FilePath",
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            }
            set { inifile.Write("FILE", "FilePath", value); }
        }

        

    }
}
