/*
 * Provides loopback TCP helpers for the tests. FreePort finds an unused port, and ServerSettings
 * builds TCP server settings that listen on it. Connect and Send open a socket and write to it,
 * then pause so the server side can react. Read and Take block for the expected data for at most
 * Timeout, so a missing reply fails the test instead of hanging it.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using evdaro.Communication;

namespace ExcelWriter.Tests
{
    /// <summary>
    /// Connections on this machine for the tests, and waiting for what arrives.
    /// </summary>
    static class Loopback
    {
        /// <summary>
        /// The upper bound on every wait in Read and Take.
        /// </summary>
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Binding to port 0 lets the operating system choose an unused port; the listener is
        /// stopped at once so the caller can bind that port itself.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static CommunicationSettings ServerSettings(StreamSerializationModes mode = StreamSerializationModes.None)
        {
            var settings = new CommunicationSettings() { Mode = CommunicationModes.TcpServer, SerializationMode = mode };
            settings.TcpServerSettings.LocalPort = FreePort();
            return settings;
        }

        /// <summary>
        /// A client of the server, once the server has taken it in.
        /// </summary>
        public static TcpClient Connect(CommunicationSettings server)
        {
            var client = new TcpClient("localhost", server.TcpServerSettings.LocalPort);
            // This fixed pause is the only wait for the server to accept the client, and the
            // summary's "once the server has taken it in" rests on it.
            Thread.Sleep(200);
            return client;
        }

        public static void Send(TcpClient client, byte[] bytes)
        {
            client.GetStream().Write(bytes, 0, bytes.Length);
            // Gives the receiving side a moment to process the bytes before the test goes on.
            Thread.Sleep(50);
        }

        public static byte[] Read(TcpClient client, int count)
        {
            var bytes = new byte[count];
            // With a receive timeout, a stalled Read throws instead of blocking the test forever.
            client.ReceiveTimeout = (int)Timeout.TotalMilliseconds;
            // One Read may return fewer bytes than asked, so the loop keeps reading until count
            // bytes are filled; for example, 6 bytes may arrive as 2 and then 4.
            for (int read = 0; read < count;)
                read += client.GetStream().Read(bytes, read, count - read);
            return bytes;
        }

        public static T Take<T>(BlockingCollection<T> received)
        {
            T item;
            // Blocks for up to Timeout, then throws a TimeoutException that names the awaited
            // type, so a missing event fails the test clearly.
            if (!received.TryTake(out item, Timeout))
                throw new TimeoutException("Nothing arrived of " + typeof(T).Name);
            return item;
        }
    }
}
