/*
 * Receives duplex GPS callbacks from the service and republishes them as .NET events. A WcfChannel
 * builds a GpsCallbackClient, hooks its four events to private relay methods, and wraps it in the
 * InstanceContext of a GpsControlClient. Each service callback runs the GpsCallbackClient method,
 * then the matching WcfChannel relay, then the handlers attached to WcfChannel. Outgoing calls
 * such as Subscribe go through the public Proxy field.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

using WcfService;

namespace WcfClient
{
    /// <summary>
    /// With Multiple concurrency and no synchronization context, callbacks can run at the same time
    /// on WCF worker threads rather than the UI thread, so handlers must do their own locking and
    /// marshaling.
    /// </summary>
    [CallbackBehaviorAttribute(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class GpsCallbackClient : IGpsControlCallback
    {
        public delegate void OnReceiveDelegate(string msg);

        public delegate void OnGpggaDelegate(GPGGAItem data);

        public delegate void OnGprmcDelegate(GPRMCItem data);

        public event OnReceiveDelegate OnDataEvent;

        public event OnReceiveDelegate OnErrorEvent;

        public event OnGpggaDelegate OnGpggaEvent;

        public event OnGprmcDelegate OnGprmcEvent;

        public void OnData(string msg)
        {
            // Skipping the call when nothing is attached avoids a NullReferenceException; the same
            // check guards each event raise in this file.
            if (OnDataEvent != null)
            {
                OnDataEvent(msg);
            }
        }

        public void OnError(string msg)
        {
            if (OnErrorEvent != null)
            {
                OnErrorEvent(msg);
            }
        }

        public void OnGpgga(GPGGAItem data)
        {
            if (OnGpggaEvent != null)
            {
                OnGpggaEvent(data);
            }
        }

        public void OnGprmc(GPRMCItem data)
        {
            if (OnGprmcEvent != null)
            {
                OnGprmcEvent(data);
            }
        }
    }

    public class WcfChannel
    {
        public delegate void OnReceiveDelegate(string msg);

        public delegate void OnGpggaDelegate(GPGGAItem data);

        public delegate void OnGprmcDelegate(GPRMCItem data);

        public event OnReceiveDelegate OnDataEvent;

        public event OnReceiveDelegate OnErrorEvent;

        public event OnGpggaDelegate OnGpggaEvent;

        public event OnGprmcDelegate OnGprmcEvent;

        public GpsControlClient Proxy;

        private GpsCallbackClient callback;

        public WcfChannel()
        {
            if (Proxy == null)
            {
                // Handlers are wired before the proxy is built, so they are already attached when
                // the first callback can arrive.
                callback = new GpsCallbackClient();
                callback.OnErrorEvent += OnError;
                callback.OnDataEvent += OnData;
                callback.OnGpggaEvent += OnGpgga;
                callback.OnGprmcEvent += OnGprmc;
                // With only a callback context, the binding and address come from the
                // application's configuration for the IGpsControl contract.
                Proxy = new GpsControlClient(new InstanceContext(callback));
            }
        }

        public WcfChannel(EndpointAddress address)
        {
            if (Proxy == null)
            {
                callback = new GpsCallbackClient();
                callback.OnErrorEvent += OnError;
                callback.OnDataEvent += OnData;
                callback.OnGpggaEvent += OnGpgga;
                callback.OnGprmcEvent += OnGprmc;
                // Uses a NetTcpBinding with default settings, so the endpoint at this address must
                // be a compatible net.tcp endpoint.
                Proxy = new GpsControlClient(new InstanceContext(callback), new NetTcpBinding(), address);
            }
        }

        private void OnData(string msg)
        {
            if (OnDataEvent != null)
            {
                OnDataEvent(msg);
            }
        }

        private void OnError(string msg)
        {
            if (OnErrorEvent != null)
            {
                OnErrorEvent(msg);
            }
        }

        private void OnGpgga(GPGGAItem data)
        {
            if (OnGpggaEvent != null)
            {
                OnGpggaEvent(data);
            }
        }

        private void OnGprmc(GPRMCItem data)
        {
            if (OnGprmcEvent != null)
            {
                OnGprmcEvent(data);
            }
        }
    }
}
