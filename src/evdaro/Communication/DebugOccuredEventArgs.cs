/*
 * Carries a debug message text together with a TcpServerClient reference.
 */
using System;
using evdaro.Communication.Tcp;

namespace evdaro.Communication
{
    public class DebugOccuredEventArgs : EventArgs
    {
        public string Message { get; set; }
        public TcpServerClient TcpServerClient { get; set; }
    }
}
