/*
 * Holds the host and port a TCP client connects to, by default localhost and 4445. ToString shows
 * "localhost:4445", and the converter lets a property grid expand it.
 */
using System;
using System.ComponentModel;
using evdaro.Communication.Wpf;

namespace evdaro.Communication.Tcp
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class TcpClientSettings
    {
        [LocalizedDisplayName("RemoteHost")]
        public string RemoteHost { get; set; } = "localhost";

        [LocalizedDisplayName("RemotePort")]
        public int RemotePort { get; set; } = 4445;

        public override string ToString()
        {
            return RemoteHost + ":" + RemotePort;
        }
    }
}
