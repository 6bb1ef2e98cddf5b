/*
 * Carries an exception from deserializing received bytes and the TcpServerClient that raised it.
 */
using System;
using evdaro.Communication.Tcp;

namespace evdaro.Communication
{
    public class DeserializationExceptionEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
        public TcpServerClient TcpServerClient { get; set; }
    }
}
