/*
 * Says whether the Timy USB link is used and which Timy program runs. ToString shows the program,
 * or "-" when the link is disabled, for instance in a property grid.
 */
using System;
using System.ComponentModel;

namespace evdaro.Communication.Timing.Usb
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class TimyUsbSettings
    {
        public bool Enabled { get; set; } = true;

        public TimyDevices Program { get; set; } = TimyDevices.Alge_Timy_PCTimer;

        public override string ToString()
        {
            return Enabled ? Program.ToString() : "-";
        }
    }
}
