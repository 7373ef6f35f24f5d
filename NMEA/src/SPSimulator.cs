/*
 * Mimics part of SerialPort's surface without a device. Open and Close do nothing, Trigger raises
 * DataReceived with null event arguments, and ReadLine returns the same fixed RMC sentence on
 * every call.
 */
using System;
using System.IO.Ports;
namespace NMEA
{
    class SPSimulator : IDisposable
    {
        public bool IsOpen = true;
        public event SerialDataReceivedEventHandler DataReceived;

        public void Open()
        {
            return;
        }
        public void Close()
        {
            return;
        }
        public void Trigger()
        {
            if (DataReceived != null)
            {
                DataReceived(this, null);
            }
        }
        public string ReadLine()
        {
            return "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A";
        }

        public void Dispose()
        {
        }
    }
}
