using System.Windows.Forms;

namespace evdaro.Communication.Timing
{
    /// <summary>
    /// The ID camera: a timing device that is reached as a TCP client at its remote host.
    /// </summary>
    public class IDCam : Timing
    {
        public IDCam(Form syncroForm, TimingSettings settings) : base(syncroForm, settings)
        {
            settings.Mode = CommunicationModes.TcpClient;
        }
    }
}
