// STAND-IN: the Timy's USB driver is a device interface that cannot be had on these machines.
// This plain replacement holds only what AlgeTimy calls. No device is ever attached to it here;
// a test may play the device with DeliverLine, AttachDevice and DetachDevice, and read what was
// sent from Sent.
using System;
using System.Collections.Generic;

namespace evdaro.Communication.Timing.Usb
{
    internal class TimyUsbDriver
    {
        bool running;
        int attached;

        public event EventHandler<string> LineReceived;
        public event EventHandler DeviceConnected;
        public event EventHandler DeviceDisconnected;

        public List<string> Sent { get; } = new List<string>();

        public int CountConnectedDevices
        {
            get { return running ? attached : 0; }
        }

        public void Start()
        {
            running = true;
        }

        public void Stop()
        {
            running = false;
        }

        public void Send(string command)
        {
            if (running && attached > 0)
                Sent.Add(command);
        }

        public void DeliverLine(string line)
        {
            if (running)
                LineReceived?.Invoke(this, line);
        }

        public void AttachDevice()
        {
            attached++;
            if (running)
                DeviceConnected?.Invoke(this, EventArgs.Empty);
        }

        public void DetachDevice()
        {
            attached--;
            if (running)
                DeviceDisconnected?.Invoke(this, EventArgs.Empty);
        }
    }
}
