using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace WcfService
{
    /// <summary>
    /// The GPS reader and the WCF service over it. The static part reads ComPort and keeps the
    /// latest sentence, GGA and RMC; each client session's instance subscribes its callback
    /// channel to the topics "GPGGA", "GPRMC", "DATA" (each raw sentence) and "ERROR".
    /// </summary>
    public class GpsControl : IGpsControl
    {
        public static string ComPort { get; set; }

        private static NMEA.ComPortNMEA port;
        private static string rawData;
        private static GPGGAItem gpgga;
        private static GPRMCItem gprmc;
        private static readonly Dictionary<string, List<IGpsControlCallback>> subscribers =
            new Dictionary<string, List<IGpsControlCallback>>();

        public static void StartGps()
        {
            port = new NMEA.ComPortNMEA(ComPort);
            port.OnMessageReceived += Port_OnMessageReceived;
            port.OnGPGGAReceived += Port_OnGPGGAReceived;
            port.OnGPRMCReceived += Port_OnGPRMCReceived;
            port.OnGpsError += Port_OnGpsError;
            port.Open();
        }

        public static void StopGps()
        {
            if (port == null)
                return;
            // Unhooked first, since the port's watchdog keeps firing after Close.
            port.OnMessageReceived -= Port_OnMessageReceived;
            port.OnGPGGAReceived -= Port_OnGPGGAReceived;
            port.OnGPRMCReceived -= Port_OnGPRMCReceived;
            port.OnGpsError -= Port_OnGpsError;
            port.Close();
            port = null;
        }

        private static void Port_OnMessageReceived(string message)
        {
            rawData = message;
            Publish("DATA", callback => callback.OnData(message));
        }

        private static void Port_OnGPGGAReceived(NMEA.GPGGAItem info)
        {
            var item = new GPGGAItem()
            {
                UtcTime = info.UtcTime,
                Latitude = info.Latitude,
                Longitude = info.Longitude,
                Altitude = info.Altitude,
                HDOP = info.HDOP,
                FixQuality = (FixQualityEnum)info.FixQuality,
                NumberOfSatellites = info.NumberOfSatellites,
            };
            gpgga = item;
            Publish("GPGGA", callback => callback.OnGpgga(item));
        }

        private static void Port_OnGPRMCReceived(NMEA.GPRMCItem info)
        {
            var item = new GPRMCItem()
            {
                UtcTime = info.UtcTime,
                Date = info.Date,
                Latitude = info.Latitude,
                Longitude = info.Longitude,
                Course = info.Course,
                Speed = info.Speed,
                GpsStatus = (GpsReceiverStatus)info.GpsStatus,
            };
            gprmc = item;
            Publish("GPRMC", callback => callback.OnGprmc(item));
        }

        private static void Port_OnGpsError(string message)
        {
            Publish("ERROR", callback => callback.OnError(message));
        }

        /// <summary>
        /// Calls every callback subscribed to the topic; one that throws is dropped.
        /// </summary>
        private static void Publish(string topic, Action<IGpsControlCallback> send)
        {
            List<IGpsControlCallback> callbacks;
            lock (subscribers)
            {
                if (!subscribers.TryGetValue(topic, out callbacks))
                    return;
                callbacks = new List<IGpsControlCallback>(callbacks);
            }
            foreach (var callback in callbacks)
            {
                try
                {
                    send(callback);
                }
                catch
                {
                    lock (subscribers)
                    {
                        subscribers[topic].Remove(callback);
                    }
                }
            }
        }

        public void Subscribe(string subscription)
        {
            var callback = OperationContext.Current.GetCallbackChannel<IGpsControlCallback>();
            lock (subscribers)
            {
                if (!subscribers.ContainsKey(subscription))
                    subscribers[subscription] = new List<IGpsControlCallback>();
                if (!subscribers[subscription].Contains(callback))
                    subscribers[subscription].Add(callback);
            }
        }

        public void UnSubscribe(string subscription)
        {
            var callback = OperationContext.Current.GetCallbackChannel<IGpsControlCallback>();
            lock (subscribers)
            {
                if (subscribers.ContainsKey(subscription))
                    subscribers[subscription].Remove(callback);
            }
        }

        public string GetRawData()
        {
            return rawData;
        }

        public GPGGAItem GetGpgga()
        {
            return gpgga;
        }

        public GPRMCItem GetGprmc()
        {
            return gprmc;
        }
    }
}
