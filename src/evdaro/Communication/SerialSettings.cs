using System;
using System.ComponentModel;
using evdaro.Communication.Wpf;

namespace evdaro.Communication
{
    /// <summary>
    /// The serial port: 8 data bits, no parity and 1 stop bit, as the timing devices send.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SerialSettings
    {
        [LocalizedDisplayName("Port")]
        public string Port { get; set; } = "COM1";

        [LocalizedDisplayName("Baudrate")]
        public int Baudrate { get; set; } = 9600;

        public override string ToString()
        {
            return Port + " " + Baudrate;
        }
    }
}
