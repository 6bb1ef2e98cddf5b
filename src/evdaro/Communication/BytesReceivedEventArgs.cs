/*
 * Carries received bytes together with a TcpServerClient reference.
 */
using System;
using evdaro.Communication.Tcp;

namespace evdaro.Communication
{
    public class BytesReceivedEventArgs : EventArgs
    {
        public byte[] Bytes { get; set; }
        public TcpServerClient TcpServerClient { get; set; }
    }
}
