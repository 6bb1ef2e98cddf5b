/*
 * Carries one deserialized object; in TCP server mode, also the server client it came on.
 */
using System;
using evdaro.Communication.Tcp;

namespace evdaro.Communication
{
    public class ObjectReceivedEventArgs : EventArgs
    {
        public object Object { get; set; }
        public TcpServerClient TcpServerClient { get; set; }
    }
}
