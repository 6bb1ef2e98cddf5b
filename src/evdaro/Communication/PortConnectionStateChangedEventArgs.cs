/*
 * Carries the connection's new state, which Communication raises only when the state changes.
 */
using System;

namespace evdaro.Communication
{
    public class PortConnectionStateChangedEventArgs : EventArgs
    {
        public enumConnectionState ConnectionState { get; set; }
    }
}
