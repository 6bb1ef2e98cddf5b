using System;
using System.Collections.Generic;
using System.Linq;
using evdaro.Communication.Timing.Usb;

namespace evdaro.Communication.Timing
{
    /// <summary>
    /// The devices that a program supports, for its lists, with the items of the stored choices.
    /// </summary>
    public class SupportedTimingDeviceFacade
    {
        public SupportedTimingDeviceFacade(Devices selected, Devices selectedUsb, List<Devices> supported)
        {
            SupportedDevices = supported.Select(device => new TimingDevice(device)).ToList();
            SupportedUsbDevices = SupportedDevices.Where(item => Enum.IsDefined(typeof(TimyDevices), (int)item.Device)).ToList();
            SelectedDevice = SupportedDevices.FirstOrDefault(item => item.Device == selected);
            SelectedUsbDevice = SupportedUsbDevices.FirstOrDefault(item => item.Device == selectedUsb);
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
