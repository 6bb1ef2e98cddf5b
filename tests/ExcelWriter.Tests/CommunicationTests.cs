/*
 * Runs Communication, TcpServer and TcpServerClient over loopback sockets. The server tests check
 * line framing, sending to every client in the chosen encoding, binary and JSON objects split over
 * several writes, skipping a corrupt frame, and dropping a closed client. The client tests check
 * the state sequence on success and on refusal, and one test checks that keep-alive can be set on
 * this system. Events are collected in blocking collections because asynchronous socket callbacks
 * raise them.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using evdaro.Assorted;
using evdaro.Communication;
using evdaro.Communication.Tcp;
using Xunit;

namespace ExcelWriter.Tests
{
    public class CommunicationTests
    {
        [Fact]
        public void ServerRaisesEachLineWholeWithoutLineBegin()
        {
            var settings = Loopback.ServerSettings();
            settings.LineBegin = "#";
            var server = new Communication(null, settings);
            var lines = new BlockingCollection<LineReceivedEventArgs>();
            server.LineReceived += (sender, e) => lines.Add(e);
            server.Reconnect();
            using (var client = Loopback.Connect(settings))
            {
                // The two writes split the second line after "#sec". It still arrives whole, as
                // "second" and without the "#" line begin; CR ends each line here.
                Loopback.Send(client, Encoding.ASCII.GetBytes("#first\r#sec"));
                Loopback.Send(client, Encoding.ASCII.GetBytes("ond\r"));

                var first = Loopback.Take(lines);
                Assert.Equal("first", first.Line);
                // In server mode, each line names the server client it came on.
                Assert.NotNull(first.TcpServerClient);
                Assert.Equal("second", Loopback.Take(lines).Line);
            }
            server.Disconnect();
        }

        [Fact]
        public void SendEncapsulatedReachesEveryClientInTheEncoding()
        {
            var settings = Loopback.ServerSettings();
            settings.Encoding = "utf-8";
            settings.LineBegin = "#";
            // A verbatim string holding the two escape sequences, which the settings turn into CR
            // and LF, as the expected bytes show.
            settings.LineEnd = @"\r\n";
            Assert.True(settings.TcpServerSettings.KeepAlive);
            var server = new Communication(null, settings);
            server.Reconnect();
            using (var first = Loopback.Connect(settings))
            using (var second = Loopback.Connect(settings))
            {
                server.SendEncapsulated("Zeit ä");

                // UTF-8 makes ä two bytes, so ten bytes are read from each client.
                var expected = Encoding.UTF8.GetBytes("#Zeit ä\r\n");
                Assert.Equal(expected, Loopback.Read(first, expected.Length));
                Assert.Equal(expected, Loopback.Read(second, expected.Length));
            }
            server.Disconnect();
        }

        [Theory]
        [InlineData(StreamSerializationModes.Binary)]
        [InlineData(StreamSerializationModes.Json)]
        public void ObjectsArriveWholeAndACorruptFrameIsSkipped(StreamSerializationModes mode)
        {
            var settings = Loopback.ServerSettings(mode);
            var server = new Communication(null, settings);
            var objects = new BlockingCollection<ObjectReceivedEventArgs>();
            var errors = new BlockingCollection<DeserializationExceptionEventArgs>();
            server.ObjectReceived += (sender, e) => objects.Add(e);
            server.Reconnect();
            // A processor of the same kind, built here only to frame objects and to read the
            // reply.
            StreamSerializationProcessor processor = mode == StreamSerializationModes.Binary
                ? (StreamSerializationProcessor)new BinaryStreamSerializationProcessor(settings)
                : new JsonStreamSerializationProcessor(settings);
            var numbers = new List<int>() { 7, 8 };

            using (var client = Loopback.Connect(settings))
            {
                var frame = processor.GetSerializedObject(numbers);
                // The frame is split after three bytes and still yields one whole list.
                Loopback.Send(client, frame.Take(3).ToArray());
                Loopback.Send(client, frame.Skip(3).ToArray());
                var first = Loopback.Take(objects);
                Assert.Equal(numbers, first.Object);
                // The handler can be attached only now, because the server client becomes known
                // with the first object.
                first.TcpServerClient.DeserializationException += (sender, e) => errors.Add(e);

                var corrupt = new byte[] { 3, 0, 0, 0, 1, 2, 3 };
                // The bad frame and a good one go in a single write; the error is reported, and
                // "next" still arrives.
                Loopback.Send(client, corrupt.Concat(processor.GetSerializedObject("next")).ToArray());
                Assert.NotNull(Loopback.Take(errors).Exception);
                Assert.Equal("next", Loopback.Take(objects).Object);

                first.TcpServerClient.Send((object)numbers);
                // The server client's reply is read as many bytes as the test's own frame of the
                // list, and it parses back to that list.
                var back = Loopback.Read(client, frame.Length);
                Assert.Equal(numbers, processor.Process(back, back.Length).Single());
            }
            server.Disconnect();
        }

        [Fact]
        public void ClosedClientIsForgottenAndStatesAreRaised()
        {
            var settings = Loopback.ServerSettings();
            var server = new Communication(null, settings);
            var states = new List<enumConnectionState>();
            var lines = new BlockingCollection<LineReceivedEventArgs>();
            var clientStates = new BlockingCollection<enumConnectionState>();
            server.PortConnectionStateChanged += (sender, e) => states.Add(e.ConnectionState);
            server.LineReceived += (sender, e) => lines.Add(e);
            server.Reconnect();

            var client = Loopback.Connect(settings);
            Loopback.Send(client, Encoding.ASCII.GetBytes("hello\r"));
            var serverClient = Loopback.Take(lines).TcpServerClient;
            serverClient.ClientConnectionStateChanged += (sender, e) => clientStates.Add(e.ConnectionState);
            client.Close();
            // Closing the socket makes the server client raise Disconnected.
            Assert.Equal(enumConnectionState.Disconnected, Loopback.Take(clientStates));

            server.SendEncapsulated("after");
            // Nothing more is raised, so the closed client is no longer among the receivers.
            Assert.Empty(clientStates);
            server.Disconnect();
            // Clients connecting and closing leave the server's own state alone: only Reconnect's
            // Connecting and Connected, then the final Disconnected.
            Assert.Equal(new[] { enumConnectionState.Connecting, enumConnectionState.Connected, enumConnectionState.Disconnected }, states.ToArray());
        }

        [Fact]
        public void ClientModeReceivesLinesAndObjectsOfItsRemoteHost()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var settings = new CommunicationSettings() { Mode = CommunicationModes.TcpClient, SerializationMode = StreamSerializationModes.Json };
            settings.TcpClientSettings.RemotePort = ((IPEndPoint)listener.LocalEndpoint).Port;
            var communication = new Communication(null, settings);
            var states = new BlockingCollection<enumConnectionState>();
            var objects = new BlockingCollection<object>();
            communication.PortConnectionStateChanged += (sender, e) => states.Add(e.ConnectionState);
            communication.ObjectReceived += (sender, e) => objects.Add(e.Object);

            communication.Reconnect();
            // The remote side is a TcpServerClient without a Communication, used here only to
            // send.
            var remote = new TcpServerClient(null, listener.AcceptSocket(), settings, null);
            Assert.Equal(enumConnectionState.Connecting, Loopback.Take(states));
            // Connecting comes from Reconnect itself, and Connected only once the asynchronous
            // connect completes.
            Assert.Equal(enumConnectionState.Connected, Loopback.Take(states));
            remote.Send((object)"from the remote host");
            Assert.Equal("from the remote host", Loopback.Take(objects));

            listener.Stop();
            // When the remote side closes, the client's read ends, and client mode falls to
            // Disconnected.
            remote.Disconnect(false);
            Assert.Equal(enumConnectionState.Disconnected, Loopback.Take(states));
        }

        [Fact]
        public void ObjectSentFirstStillLetsACorruptFrameBeReported()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var settings = new CommunicationSettings() { SerializationMode = StreamSerializationModes.Json };
            var errors = new BlockingCollection<DeserializationExceptionEventArgs>();
            using (var client = new TcpClient("localhost", ((IPEndPoint)listener.LocalEndpoint).Port))
            {
                var remote = new TcpServerClient(null, listener.AcceptSocket(), settings, null);
                remote.DeserializationException += (sender, e) => errors.Add(e);
                remote.Connect();
                // An object is sent before the bad frame arrives; the error still names this
                // TcpServerClient.
                remote.Send((object)"first");
                Loopback.Send(client, new byte[] { 3, 0, 0, 0, 1, 2, 3 });
                Assert.Same(remote, Loopback.Take(errors).TcpServerClient);
                remote.Disconnect(false);
            }
            listener.Stop();
        }

        [Fact]
        public void RefusedClientEndsDisconnected()
        {
            var settings = new CommunicationSettings() { Mode = CommunicationModes.TcpClient };
            // Nothing listens on this port, so the connect is refused.
            settings.TcpClientSettings.RemotePort = Loopback.FreePort();
            var communication = new Communication(null, settings);
            var states = new BlockingCollection<enumConnectionState>();
            communication.PortConnectionStateChanged += (sender, e) => states.Add(e.ConnectionState);

            communication.Reconnect();
            Assert.Equal(enumConnectionState.Connecting, Loopback.Take(states));
            // The refused connect fails in the callback, which disconnects because this client is
            // still the current one.
            Assert.Equal(enumConnectionState.Disconnected, Loopback.Take(states));
        }

        [Fact]
        public void KeepAliveWorksOnThisSystem()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using (var client = new TcpClient("localhost", ((IPEndPoint)listener.LocalEndpoint).Port))
            using (var socket = listener.AcceptSocket())
            {
                socket.SetKeepAlive(5000, 2000);
                // A nonzero value means keep-alive is on after SetKeepAlive.
                Assert.NotEqual(0, (int)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive));
            }
            listener.Stop();
        }
    }
}
