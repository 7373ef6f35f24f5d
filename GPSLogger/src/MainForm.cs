using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Media;
using System.ServiceModel;
using System.Windows.Forms;
using TransformCoordinate;
using WcfClient;
using WcfService;

namespace GPSLogger
{
    /// <summary>
    /// Shows the GPS service's current position and logs it to the open collection: a track
    /// point every RouteInterval seconds, and a CSV row plus a waypoint for each marked position.
    /// </summary>
    class MainForm : Form
    {
        private static readonly string[] topics = { "GPGGA", "GPRMC", "ERROR" };

        private Settings settings = new Settings();
        private GpsDataItem current = new GpsDataItem();
        private GpsCollectionData collection;
        private DateTime lastRoutePoint = DateTime.MinValue;
        private WcfChannel channel;
        private ProducerConsumer<MailObject> mailQueue;

        private Label timeLabel = new Label();
        private Label latitudeLabel = new Label();
        private Label longitudeLabel = new Label();
        private Label altitudeLabel = new Label();
        private Label satellitesLabel = new Label();
        private Label fixQualityLabel = new Label();
        private Label speedLabel = new Label();
        private Label statusLabel = new Label();

        public MainForm()
        {
            this.Text = "GPS position logger";
            this.ClientSize = new Size(440, 270);

            TableLayoutPanel values = new TableLayoutPanel();
            values.Dock = DockStyle.Fill;
            values.ColumnCount = 2;
            AddRow(values, "UTC time", timeLabel);
            AddRow(values, "Latitude", latitudeLabel);
            AddRow(values, "Longitude", longitudeLabel);
            AddRow(values, "Altitude", altitudeLabel);
            AddRow(values, "Satellites", satellitesLabel);
            AddRow(values, "Fix quality", fixQualityLabel);
            AddRow(values, "Speed", speedLabel);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 35;
            AddButton(buttons, "&New collection", NewCollection);
            AddButton(buttons, "&Mark position", MarkPosition);
            AddButton(buttons, "M&ail position", MailPosition);
            AddButton(buttons, "&Settings", ShowSettings);

            statusLabel.Dock = DockStyle.Bottom;
            statusLabel.BorderStyle = BorderStyle.Fixed3D;

            this.Controls.Add(values);
            this.Controls.Add(buttons);
            this.Controls.Add(statusLabel);

            mailQueue = new ProducerConsumer<MailObject>(mail =>
            {
                new SendMail().Execute(mail);
                UI(() => { ShowStatus("Mail sent to " + mail.ToAddress); Play(settings.MailSound, settings.MailSoundEnable); });
            });
            mailQueue.OnRequeued += message => UI(() => ShowError("Mail not sent, retrying: " + message));
        }

        private static void AddRow(TableLayoutPanel panel, string name, Label value)
        {
            panel.Controls.Add(new Label() { Text = name, AutoSize = true });
            value.AutoSize = true;
            panel.Controls.Add(value);
        }

        private static void AddButton(FlowLayoutPanel panel, string text, Action action)
        {
            Button button = new Button() { Text = text, AutoSize = true };
            button.Click += (sender, e) => action();
            panel.Controls.Add(button);
        }

        /// <summary>
        /// Subscribes once the window has a handle, since the service's events are marshalled to
        /// it with BeginInvoke.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                channel = new WcfChannel(new EndpointAddress(settings.GpsServiceAddress));
                channel.OnGpggaEvent += data => UI(() => { current.Gpgga = data; ShowPosition(); LogRoute(); });
                channel.OnGprmcEvent += data => UI(() => { current.Gprmc = data; ShowPosition(); });
                channel.OnErrorEvent += message => UI(() => ShowError("GPS: " + message));
                foreach (string topic in topics)
                    channel.Proxy.Subscribe(topic);
                ShowStatus("Connected to " + settings.GpsServiceAddress);
            }
            catch (Exception ex)
            {
                ShowError("GPS service can't be reached: " + ex.Message);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                foreach (string topic in topics)
                    channel.Proxy.UnSubscribe(topic);
            }
            catch (Exception)
            {
                // The service is gone or was never reached; nothing to unsubscribe from.
            }
            mailQueue.Dispose();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Service events come on WCF threads; this runs them on the window's thread.
        /// </summary>
        private void UI(Action action)
        {
            if (!IsDisposed)
                BeginInvoke(action);
        }

        private void ShowPosition()
        {
            GPGGAItem gga = current.Gpgga;
            if (gga != null)
            {
                timeLabel.Text = gga.UtcTime.ToString("HH:mm:ss");
                latitudeLabel.Text = Transformation.DecimalToDegreeMinuteSecondString(gga.Latitude);
                longitudeLabel.Text = Transformation.DecimalToDegreeMinuteSecondString(gga.Longitude);
                altitudeLabel.Text = gga.Altitude + " ft";
                satellitesLabel.Text = gga.NumberOfSatellites;
                fixQualityLabel.Text = gga.FixQuality.ToString();
            }
            if (current.Gprmc != null)
                speedLabel.Text = current.Gprmc.Speed + " knots";
        }

        private void LogRoute()
        {
            if (collection == null || (DateTime.UtcNow - lastRoutePoint).TotalSeconds < settings.RouteInterval)
                return;
            lastRoutePoint = DateTime.UtcNow;
            GPGGAItem gga = current.Gpgga;
            collection.TrackPointFile.AddTrackPoint(Degrees(gga.Latitude), Degrees(gga.Longitude), Number(gga.Altitude), GpsTime());
        }

        private void NewCollection()
        {
            string name = string.Empty;
            if (InputBox.ShowInputDialog(ref name) != DialogResult.OK)
                return;
            collection = new GpsCollectionData(settings.FilePath, name);
            current.RowCounter = 0;
            lastRoutePoint = DateTime.MinValue;
            ShowStatus("Collection " + collection.GetClientLogFilename);
        }

        private void MarkPosition()
        {
            GPGGAItem gga = current.Gpgga;
            if (collection == null || gga == null)
            {
                ShowError(collection == null ? "No collection open" : "No position yet");
                return;
            }
            try
            {
                MapPoint tm35;
                if (settings.CalculationMethod == Settings.CalcMethod.Internet)
                {
                    Transformation transformation = new Transformation(CoordinateSystemEnum.WGS84, CoordinateSystemEnum.ETRSTM35FIN);
                    transformation.Timeout = settings.HttpTimeout;
                    tm35 = transformation.ConvertCoordinate(new MapPoint()
                    {
                        Latitude = new Coordinate() { Direction = "N", Position = Degrees(gga.Latitude) },
                        Longitude = new Coordinate() { Direction = "E", Position = Degrees(gga.Longitude) },
                    });
                    if (tm35 == null)
                        throw new Exception("the service's answer has no N and E");
                }
                else
                {
                    tm35 = Transformation.WGS84ToTM35FIN(gga.Latitude, gga.Longitude);
                }

                int row = current.RowCounter + 1;
                DateTime time = GpsTime();
                collection.ClientFileAddRow(string.Format(CultureInfo.InvariantCulture,
                    "{0},{1:yyyy-MM-dd HH:mm:ss},{2},{3},{4:0.00},{5:0.00},{6}",
                    row, time, Degrees(gga.Latitude), Degrees(gga.Longitude),
                    tm35.Latitude.Position, tm35.Longitude.Position, gga.Altitude));
                collection.WayPointFile.AddWaypoint(row, row.ToString(), Degrees(gga.Latitude), Degrees(gga.Longitude), Number(gga.Altitude), time);
                current.RowCounter = row;
                ShowStatus(string.Format(CultureInfo.InvariantCulture, "Position {0} marked: N {1:0.00} E {2:0.00}",
                    row, tm35.Latitude.Position, tm35.Longitude.Position));
                Play(settings.ConfirmSound, settings.ButtonPressSoundEnable);
            }
            catch (Exception ex)
            {
                ShowError("Position not marked: " + ex.Message);
            }
        }

        private void MailPosition()
        {
            GPGGAItem gga = current.Gpgga;
            if (gga == null)
            {
                ShowError("No position yet");
                return;
            }
            string address = string.Empty;
            if (InputBox.ShowInputDialog(ref address) != DialogResult.OK)
                return;
            mailQueue.EnqueueTask(new MailObject()
            {
                ToAddress = address,
                Subject = "GPS position",
                Body = string.Format("UTC time {0:yyyy-MM-dd HH:mm:ss}\r\nLatitude {1}\r\nLongitude {2}\r\nAltitude {3} ft\r\n",
                    GpsTime(), Transformation.DecimalToDegreeMinuteSecondString(gga.Latitude),
                    Transformation.DecimalToDegreeMinuteSecondString(gga.Longitude), gga.Altitude),
            });
            ShowStatus("Mail to " + address + " queued");
        }

        private void ShowSettings()
        {
            using (Form dialog = new Form())
            {
                dialog.Text = "Settings";
                dialog.ClientSize = new Size(420, 400);
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.Controls.Add(new PropertyGrid() { Dock = DockStyle.Fill, SelectedObject = settings });
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// The GGA time of day on the RMC date; today's date until an RMC has arrived.
        /// </summary>
        private DateTime GpsTime()
        {
            DateTime date = current.Gprmc != null ? current.Gprmc.Date : DateTime.UtcNow.Date;
            return date.Date + current.Gpgga.UtcTime.TimeOfDay;
        }

        /// <summary>
        /// The signed decimal degrees of a GPS item's "48.1173,N".
        /// </summary>
        private static double Degrees(string nmeaFormat)
        {
            return Number(nmeaFormat.Split(',')[0]);
        }

        private static double Number(string text)
        {
            double value;
            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        private void ShowStatus(string text)
        {
            statusLabel.ForeColor = SystemColors.ControlText;
            statusLabel.Text = text;
        }

        private void ShowError(string text)
        {
            statusLabel.ForeColor = Color.Red;
            statusLabel.Text = text;
            Play(settings.ErrorSound, settings.ErrorSoundEnable);
        }

        /// <summary>
        /// Plays only a file that exists: under Mono, Play() on a missing file ends the process.
        /// </summary>
        private static void Play(string soundFile, bool enabled)
        {
            if (enabled && File.Exists(soundFile))
                new SoundPlayer(soundFile).Play();
        }
    }
}
