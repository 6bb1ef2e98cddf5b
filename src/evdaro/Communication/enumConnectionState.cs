namespace evdaro.Communication
{
    /// <summary>
    /// The state of a port, a TCP connection or a client of the TCP server.
    /// </summary>
    public enum enumConnectionState
    {
        Disconnected,
        Connecting,
        Connected
    }
}
