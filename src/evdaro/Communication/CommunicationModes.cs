namespace evdaro.Communication
{
    /// <summary>
    /// The kind of connection that a Communication opens.
    /// </summary>
    public enum CommunicationModes
    {
        Serial,
        TcpClient,
        TcpServer
    }
}
