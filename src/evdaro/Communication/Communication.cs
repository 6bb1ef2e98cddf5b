/*
 * Opens the one connection the settings choose and turns every received chunk into lines or
 * objects, which it raises as events. Reconnect always begins with Disconnect and builds fresh
 * processors, so nothing from an earlier connection is left in them. Serial data and TCP client
 * reads land in one shared receive buffer and go through OnBytesReceived. In server mode,
 * TcpServer and its clients pass their own lines and objects to OnLineReceived and
 * OnObjectReceived. Every state change goes through SetConnectionState, which raises an event only
 * when the state really changes.
 */
using System;
using System.IO.Ports;
using System.Net.Sockets;
using System.Windows.Forms;
using evdaro.Assorted;
using evdaro.Communication.Tcp;

namespace evdaro.Communication
{
    /// <summary>
    /// One connection as its settings choose it: a serial port, a TCP client or a TCP server
    /// with its clients. What arrives is raised as lines or, in a serialization mode, as objects;
    /// events reach the UI through syncroForm.
    /// </summary>
    public class Communication
    {
        readonly Form syncroForm;
        SerialPort serialPort;
        TcpClient tcpClient;
        TcpServer tcpServer;
        /// <summary>
        /// The serial handler and the TCP client reads share this buffer; Reconnect opens only one
        /// mode at a time.
        /// </summary>
        readonly byte[] receiveBuffer = new byte[4096];
        LineStreamProcessor lineProcessor;
        /// <summary>
        /// Null when no serialization mode is set, and OnBytesReceived then falls back to the line
        /// processor.
        /// </summary>
        StreamSerializationProcessor objectProcessor;

        public Communication(Form syncroForm, CommunicationSettings settings)
        {
            this.syncroForm = syncroForm;
            Settings = settings;
        }

        public CommunicationSettings Settings { get; }

        public enumConnectionState ConnectionState { get; private set; }

        public event EventHandler<PortConnectionStateChangedEventArgs> PortConnectionStateChanged;
        public event EventHandler<LineReceivedEventArgs> LineReceived;
        public event EventHandler<ObjectReceivedEventArgs> ObjectReceived;

        /// <summary>
        /// Internal, so that TcpServer can pass on the lines its clients receive.
        /// </summary>
        protected internal virtual void OnLineReceived(LineReceivedEventArgs e)
        {
            Events.OnEvent(LineReceived, this, e, syncroForm);
        }

        protected internal virtual void OnObjectReceived(ObjectReceivedEventArgs e)
        {
            Events.OnEvent(ObjectReceived, this, e, syncroForm);
        }

        void SetConnectionState(enumConnectionState state)
        {
            // A repeated state raises nothing, for example Disconnect on a connection that is
            // already closed.
            if (ConnectionState == state)
                return;

            ConnectionState = state;
            Events.OnEvent(PortConnectionStateChanged, this, new PortConnectionStateChangedEventArgs() { ConnectionState = state }, syncroForm);
        }

        /// <summary>
        /// Closes the connection and opens the one that the settings choose now. A connection
        /// that cannot be opened ends in Disconnected.
        /// </summary>
        public void Reconnect()
        {
            // Whatever is open is closed first, so calling Reconnect twice leaves only the newest
            // connection.
            Disconnect();
            SetConnectionState(enumConnectionState.Connecting);

            lineProcessor = new LineStreamProcessor(Settings);
            objectProcessor = null;
            if (Settings.SerializationMode == StreamSerializationModes.Binary)
                objectProcessor = new BinaryStreamSerializationProcessor(Settings);
            else if (Settings.SerializationMode == StreamSerializationModes.Json)
                objectProcessor = new JsonStreamSerializationProcessor(Settings);

            try
            {
                switch (Settings.Mode)
                {
                    case CommunicationModes.Serial:
                        serialPort = new SerialPort(Settings.SerialSettings.Port, Settings.SerialSettings.Baudrate);
                        serialPort.DataReceived += SerialPort_DataReceived;
                        serialPort.Open();
                        SetConnectionState(enumConnectionState.Connected);
                        break;
                    case CommunicationModes.TcpClient:
                        tcpClient = new TcpClient();
                        // Connected is set later, in OnTcpConnected; until then the state stays
                        // Connecting.
                        tcpClient.BeginConnect(Settings.TcpClientSettings.RemoteHost, Settings.TcpClientSettings.RemotePort, OnTcpConnected, tcpClient);
                        break;
                    case CommunicationModes.TcpServer:
                        tcpServer = new TcpServer(syncroForm, Settings, this);
                        tcpServer.Start();
                        // In server mode, Connected means listening, with or without clients.
                        SetConnectionState(enumConnectionState.Connected);
                        break;
                }
            }
            catch (Exception)
            {
                // Any failure here, such as a missing serial port or a local port already in use,
                // ends in Disconnected.
                Disconnect();
            }
        }

        public void Disconnect()
        {
            // The field is cleared before closing, so SerialPort_DataReceived can see its port is
            // no longer current and does not call Disconnect again.
            var port = serialPort;
            serialPort = null;
            if (port != null)
            {
                try
                {
                    port.Close();
                }
                catch (Exception)
                {
                }
            }

            tcpClient?.Close();
            tcpClient = null;

            tcpServer?.Stop();
            tcpServer = null;

            SetConnectionState(enumConnectionState.Disconnected);
        }

        /// <summary>
        /// Sends line begin + line + line end in the settings' encoding: to the port, the remote
        /// host, or every client of the TCP server.
        /// </summary>
        public void SendEncapsulated(string line)
        {
            // With line begin "#", line end CR LF and UTF-8, "Zeit ä" becomes the bytes of "#Zeit
            // ä\r\n".
            var bytes = Settings.encodingParsed.GetBytes(Settings.lineBeginParsed + line + Settings.lineEndParsed);
            try
            {
                // The first open target wins: the serial port, then a connected TCP client, then
                // the server's clients. The server is given the raw line, not these bytes.
                if (serialPort != null)
                    serialPort.Write(bytes, 0, bytes.Length);
                else if (tcpClient != null && tcpClient.Connected)
                    tcpClient.GetStream().Write(bytes, 0, bytes.Length);
                else
                    tcpServer?.SendEncapsulated(line);
            }
            catch (Exception)
            {
                // A failed write closes the whole connection.
                Disconnect();
            }
        }

        void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            var port = (SerialPort)sender;
            try
            {
                // Reads no more than the buffer holds; with 5000 bytes waiting, 4096 are read now.
                var count = port.Read(receiveBuffer, 0, Math.Min(port.BytesToRead, receiveBuffer.Length));
                OnBytesReceived(receiveBuffer, count);
            }
            catch (Exception)
            {
                // A late event from a port that Reconnect has already replaced must not close the
                // new connection.
                if (port == serialPort)
                    Disconnect();
            }
        }

        void OnTcpConnected(IAsyncResult result)
        {
            var client = (TcpClient)result.AsyncState;
            try
            {
                client.EndConnect(result);
                SetConnectionState(enumConnectionState.Connected);
                // Reading starts only after the connect succeeded, and each completed read starts
                // the next one in OnTcpReceived.
                client.GetStream().BeginRead(receiveBuffer, 0, receiveBuffer.Length, OnTcpReceived, client);
            }
            catch (Exception)
            {
                // The same check as for the serial port: a failure of a replaced client leaves the
                // current connection alone.
                if (client == tcpClient)
                    Disconnect();
            }
        }

        void OnTcpReceived(IAsyncResult result)
        {
            var client = (TcpClient)result.AsyncState;
            try
            {
                var count = client.GetStream().EndRead(result);
                // Zero bytes means the remote end closed; throwing sends this down the same path
                // as a failed read.
                if (count == 0)
                    throw new SocketException((int)SocketError.ConnectionReset);

                OnBytesReceived(receiveBuffer, count);
                // The next read starts only after this chunk has been handled, so the shared
                // buffer is not overwritten while it is in use.
                client.GetStream().BeginRead(receiveBuffer, 0, receiveBuffer.Length, OnTcpReceived, client);
            }
            catch (Exception)
            {
                if (client == tcpClient)
                    Disconnect();
            }
        }

        void OnBytesReceived(byte[] buffer, int count)
        {
            // Process is given only the count bytes just read and yields zero or more results.
            // Each chunk goes to exactly one processor: lines when no serialization mode is set,
            // objects otherwise.
            if (objectProcessor == null)
            {
                foreach (var e in lineProcessor.Process(buffer, count))
                    OnLineReceived(e);
            }
            else
            {
                foreach (var obj in objectProcessor.Process(buffer, count))
                    OnObjectReceived(new ObjectReceivedEventArgs() { Object = obj });
            }
        }
    }
}
