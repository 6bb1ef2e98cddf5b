/*
 * Holds a connection's mode, the settings for every kind of connection, and the text framing. The
 * properties marked XmlIgnore and not browsable turn the stored strings into the Encoding and
 * control characters in use. ToString describes only the connection that Mode selects.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using evdaro.Communication.Tcp;
using evdaro.Communication.Wpf;

namespace evdaro.Communication
{
    /// <summary>
    /// How a Communication connects and how it frames what it sends and receives. Line begin and
    /// line end are kept as escaped text ("\r"), so that the XML file and the PropertyGrid keep
    /// control characters; the parsed values are what goes over the line.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CommunicationSettings
    {
        [LocalizedDisplayName("Mode")]
        public CommunicationModes Mode { get; set; } = CommunicationModes.Serial;

        /// <summary>
        /// All three connection settings are kept whatever the mode, so a change of Mode keeps the
        /// values of the other kinds.
        /// </summary>
        [LocalizedDisplayName("SerialSettings")]
        public SerialSettings SerialSettings { get; set; } = new SerialSettings();

        [LocalizedDisplayName("TcpClientSettings")]
        public TcpClientSettings TcpClientSettings { get; set; } = new TcpClientSettings();

        [LocalizedDisplayName("TcpServerSettings")]
        public TcpServerSettings TcpServerSettings { get; set; } = new TcpServerSettings();

        [LocalizedDisplayName("SerializationMode")]
        public StreamSerializationModes SerializationMode { get; set; } = StreamSerializationModes.None;

        [LocalizedDisplayName("Encoding")]
        public string Encoding { get; set; } = System.Text.Encoding.ASCII.WebName;

        [LocalizedDisplayName("LineBegin")]
        public string LineBegin { get; set; } = "";

        [LocalizedDisplayName("LineEnd")]
        public string LineEnd { get; set; } = @"\r";

        [XmlIgnore]
        [Browsable(false)]
        public Encoding encodingParsed
        {
            // The value is looked up again on every read. GetEncoding throws for a name it does
            // not know; the default WebName of ASCII is "us-ascii".
            get { return System.Text.Encoding.GetEncoding(Encoding); }
        }

        [XmlIgnore]
        [Browsable(false)]
        public string lineBeginParsed
        {
            // A null value counts as empty. Regex.Unescape turns the typed text "\r\n", four
            // characters, into the two characters carriage return and line feed.
            get { return Regex.Unescape(LineBegin ?? ""); }
        }

        [XmlIgnore]
        [Browsable(false)]
        public string lineEndParsed
        {
            get { return Regex.Unescape(LineEnd ?? ""); }
        }

        public override string ToString()
        {
            // Serial and any other value outside the two TCP modes take the default branch.
            switch (Mode)
            {
                case CommunicationModes.TcpClient:
                    return TcpClientSettings.ToString();
                case CommunicationModes.TcpServer:
                    return TcpServerSettings.ToString();
                default:
                    return SerialSettings.ToString();
            }
        }
    }
}
