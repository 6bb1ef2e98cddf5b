using System;

namespace evdaro.Communication.Timing.Usb
{
    /// <summary>
    /// A Timy was attached or left; AlgeTimy.CountConnectedDevices tells how many are there.
    /// </summary>
    public class DeviceChangedEventArgs : EventArgs
    {
    }
}
