using System;
using System.Collections.Generic;
using System.Linq;
using evdaro.Communication.Timing.Usb;

namespace evdaro.Communication.Timing
{
    /// <summary>
    /// The devices that a program supports, for its lists, with the items of the stored choices:
    /// a stored device that a list does not hold gives that list's first item.
    /// </summary>
    public class SupportedTimingDeviceFacade
    {
        public SupportedTimingDeviceFacade(Devices selected, Devices selectedUsb, List<Devices> supported)
        {
            SupportedDevices = supported.Select(device => new TimingDevice(device)).ToList();
            SupportedUsbDevices = SupportedDevices.Where(item => Enum.IsDefined(typeof(TimyDevices), (int)item.Device)).ToList();
            SelectedDevice = SupportedDevices.FirstOrDefault(item => item.Device == selected) ?? SupportedDevices.FirstOrDefault();
            SelectedUsbDevice = SupportedUsbDevices.FirstOrDefault(item => item.Device == selectedUsb) ?? SupportedUsbDevices.FirstOrDefault();
        }

        public List<TimingDevice> SupportedDevices { get; }

        /// <summary>
        /// The supported devices that are programs of the Timy.
        /// </summary>
        public List<TimingDevice> SupportedUsbDevices { get; }

        public TimingDevice SelectedDevice { get; }

        public TimingDevice SelectedUsbDevice { get; }
    }
}
