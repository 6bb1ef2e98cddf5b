/*
 * Carries a client's new state; TcpServer drops Client when the state is Disconnected.
 */
using System;
using evdaro.Communication.Tcp;

namespace evdaro.Communication
{
    public class ClientConnectionStateChangedEventArgs : EventArgs
    {
        public enumConnectionState ConnectionState { get; set; }
        public TcpServerClient Client { get; set; }
    }
}
