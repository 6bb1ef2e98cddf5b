/*
 * Carries a sent line and the TcpServerClient it is linked with.
 */
using System;
using evdaro.Communication.Tcp;

namespace evdaro.Communication
{
    public class LineSentEventArgs : EventArgs
    {
        public string Line { get; set; }
        public TcpServerClient TcpServerClient { get; set; }
    }
}
