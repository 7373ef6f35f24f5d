using System;
using System.Linq;
using System.IO.Ports;
using System.Threading;

namespace NMEA
{
    /// <summary>
    /// Serial port that hands each complete line starting with "$" and ending in "\r" to
    /// OnMessageReceived, trimmed, on its own background reader thread.
    /// </summary>
    public class ComPort : SerialPort
    {
        /// <summary>
        /// Signalled by the DataReceived handler and by StopThread; the reader thread waits on it
        /// at most 250 ms, so it reads when data arrives, on shutdown, and at least that often
        /// anyway, since Mono's SerialPort never raises DataReceived.
        /// </summary>
        private AutoResetEvent gate = new AutoResetEvent(false);
        public delegate void MessageReceivedDelegate(string message);
        public event MessageReceivedDelegate OnMessageReceived;
        private volatile bool active;
        private Thread comReaderThread;
        public ComPort(string portname, int baudrate)
        {
            this.PortName = portname;
            this.BaudRate = baudrate;
        }
        public new void Open()
        {
            base.Open();
            // Drops bytes buffered before opening, so the first line read is not a stale fragment.
            this.DiscardInBuffer();
            StartThread();
            // Subscribed after the thread starts, so a signal raised right away is kept by the
            // AutoResetEvent until the thread waits.
            this.DataReceived += new SerialDataReceivedEventHandler(comport_DataReceived);
        }

        private void StartThread()
        {
            active = true;
            // Exceptions that escape Read end the thread quietly instead of taking down the
            // process.
            comReaderThread = new Thread(new ThreadStart( () => {try{ Read(); } catch(Exception){}}));
            comReaderThread.IsBackground = true;
            comReaderThread.Name = "SerialPortReaderThread";
            comReaderThread.Start();
        }
        private void Read()
        {
            string remainingData = string.Empty;

            while (active)
            {
                try
                {
                    gate.WaitOne(250);
                    // Mono's ReadExisting blocks while nothing is buffered, which would keep
                    // Close from joining this thread, so it is called only when bytes wait.
                    if (this.IsOpen && active && BytesToRead > 0)
                    {
                        // Prepends the unterminated tail of the previous read, so a sentence split
                        // across two reads is rejoined.
                        var data = remainingData + ReadExisting();
                        string[] package = data.Split(new char[] { '\n' });


                        foreach (string sentence in package)
                        {
                            // The last piece after the final '\n' has no terminator yet and stays
                            // in remainingData for the next read. Pieces that do not start with
                            // "$" are never raised.
                            remainingData = sentence;
                            if (sentence.StartsWith("$"))
                            {
                                if (sentence.EndsWith("\r"))
                                {
                                    if (OnMessageReceived != null)
                                    {
                                        OnMessageReceived(sentence.Trim());
                                    }
                                    remainingData = string.Empty;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Backs off after a read or handler failure so a persistent error does not
                    // spin the loop.
                    Thread.Sleep(500);
                }
            }
        }

        private void comport_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            gate.Set();
        }
        public new void Close()
        {
            StopThread();
            // Unsubscribed before closing so no further signals reach the stopped reader.
            this.DataReceived -= new SerialDataReceivedEventHandler(comport_DataReceived);
            Thread.Sleep(200);
            base.Close();
            Thread.Sleep(200);
        }
        private void StopThread()
        {
            // Clears the flag, then sets the gate so a thread blocked in WaitOne wakes, sees
            // active false and exits, letting Join return.
            active = false;
            gate.Set();
            // No thread runs when Open was never called or failed.
            comReaderThread?.Join();
        }

    }
}
