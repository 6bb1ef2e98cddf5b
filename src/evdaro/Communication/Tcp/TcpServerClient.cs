/*
 * Wraps one accepted TCP socket on the server side. It receives bytes asynchronously into one
 * reused buffer and raises a raw-bytes event for each chunk. It then passes the chunk to a line or
 * object processor, chosen by the settings' serialization mode, and raises line or object events
 * for what comes out. Sending works the other way: lines are encoded and objects are serialized
 * into bytes for an asynchronous send. Connect must be called after construction to start
 * receiving, and each receive callback posts the next one. Any socket failure ends in Disconnect,
 * which closes the socket once and may announce it.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using evdaro.Assorted;
using evdaro.Communication.Wpf;

namespace evdaro.Communication.Tcp
{
    public class TcpServerClient
    {
        Socket _client;
        public IPEndPoint RemoteEndpoint;

        /// <summary>
        /// Empty until the reverse DNS lookup started in the constructor completes; Name checks for
        /// empty to decide whether to show a host name.
        /// </summary>
        string dnsHostNameOfRemoteEnpoint = "";

        /// <summary>
        /// Single receive buffer reused by every BeginReceive; its length caps how many bytes one
        /// receive callback can deliver.
        /// </summary>
        byte[] m_DataBuffer = new byte[327680];
        ISynchronizeInvoke _syncroObject;

        /// <summary>
        /// Set to local time on every non-empty receive; stays MinValue until the first bytes
        /// arrive.
        /// </summary>
        public DateTime LastTimeBytesReceived = DateTime.MinValue;
        /// <summary>
        /// Optional caller-set tag, appended to Name when not null.
        /// </summary>
        public object Identity;

        public Communication communication;

        /// <summary>
        /// Created lazily on first use by either the receive or the send path, then shared by both,
        /// so one instance serves every later chunk and send.
        /// </summary>
        protected BinaryStreamSerializationProcessor binaryStreamSerialization;
        protected JsonStreamSerializationProcessor jsonStreamSerialization;
        LineStreamProcessor lineProcessor;
        CommunicationSettings communicationSettings;
        /// <summary>
        /// Set by the first Disconnect call so that any later call returns early.
        /// </summary>
        bool disconnected;

        /// <summary>
        /// Takes an already accepted socket but does not start receiving; Connect does that. The
        /// reverse DNS lookup runs in the background and fills in the host name later, or raises a
        /// debug event if it fails.
        /// </summary>
        internal TcpServerClient(Form syncroForm, Socket client, CommunicationSettings settings, Communication communication)
        {
            _syncroObject = syncroForm;
            communicationSettings = settings;
            _client = client;  
            this.communication = communication;

            // RemoteEndPoint is cast to IPEndPoint, so the socket must be an IP socket.
            RemoteEndpoint = (IPEndPoint)_client.RemoteEndPoint;

            Dns.BeginGetHostEntry(RemoteEndpoint.Address, new AsyncCallback(EndGetHostEntry), null);
        }

        public string Name
        {
            get
            {
                string name = RemoteEndpoint.Address.ToString() + ":" + RemoteEndpoint.Port;
                if (dnsHostNameOfRemoteEnpoint != "")
                    name = dnsHostNameOfRemoteEnpoint + " [" + name + "]";
                if (Identity!=null)
                    name = name + " [" + Identity.ToString() +"]";
                return name;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public event EventHandler<ClientConnectionStateChangedEventArgs> ClientConnectionStateChanged;
        public event EventHandler<LineReceivedEventArgs> LineReceived;
        public event EventHandler<LineSentEventArgs> LineSent;
        public event EventHandler<DebugOccuredEventArgs> DebugOccured;

        public event EventHandler<BytesReceivedEventArgs> BytesReceived;
        public event EventHandler<ObjectReceivedEventArgs> ObjectReceived;

        public event EventHandler<DeserializationExceptionEventArgs> DeserializationException;
  

        /// <summary>
        /// Every On* helper passes the event, this client as sender, fresh args and the sync object
        /// from construction to Events.OnEvent.
        /// </summary>
        protected void OnConnectionStateChanged(enumConnectionState connectionState)
        {
            Events.OnEvent(ClientConnectionStateChanged, this, new ClientConnectionStateChangedEventArgs() { ConnectionState = connectionState, Client = this },_syncroObject);
        }

        protected void OnLineSent(string line)
        {
            Events.OnEvent(LineSent, this, new LineSentEventArgs() { Line = line, TcpServerClient = this }, _syncroObject);
        }

        protected void OnLineReceived(LineReceivedEventArgs e)
        {
            // These args come from the line processor, so the client reference is filled in here
            // before the event is raised.
            e.TcpServerClient = this;
            Events.OnEvent(LineReceived, this, e, _syncroObject);
        }

        protected void OnDebugOccured(string debug)
        {
            Events.OnEvent(DebugOccured, this, new DebugOccuredEventArgs() { Message = debug,TcpServerClient = this }, _syncroObject);
        }

        protected void OnBytesReceived(byte[] bytes)
        {
            Events.OnEvent(BytesReceived, this, new BytesReceivedEventArgs() { Bytes = bytes,TcpServerClient = this },_syncroObject);
        }

        protected void OnObjectReceived(object obj)
        {
            Events.OnEvent(ObjectReceived, this, new ObjectReceivedEventArgs { Object = obj, TcpServerClient = this }, _syncroObject);            
        }

        private void OnReceive(IAsyncResult accptOperation)
        {
            // Stays 0 if EndReceive throws, so a failed receive falls into the disconnect branch
            // below.
            int numberOfBytesReceived = 0;
            try
            {
                numberOfBytesReceived = _client.EndReceive(accptOperation);
            }
            catch (Exception exc)
            {
                OnDebugOccured("Error in _client.EndReceive: " + exc.Message);
            }

            // A zero-byte receive means the remote side closed the connection; it and errors above
            // end this client with an announced disconnect.
            if (numberOfBytesReceived == 0)
            {
                Disconnect(true);
            }
            else
            {
                LastTimeBytesReceived = DateTime.Now;
                byte[] buffer;
                // Example: 100 bytes received gives a new 100-byte copy; only when the whole
                // buffer was filled is the shared buffer itself passed on.
                if (numberOfBytesReceived < m_DataBuffer.Length)
                {
                    buffer = new byte[numberOfBytesReceived];
                    Array.Copy(m_DataBuffer, buffer, numberOfBytesReceived);
                }
                else
                    buffer = m_DataBuffer;

                // Raw bytes are always raised before any line or object events for the same chunk.
                OnBytesReceived(buffer);

                switch (communicationSettings.SerializationMode)
                {
                    case StreamSerializationModes.None:
                        if (lineProcessor == null)
                            lineProcessor = new LineStreamProcessor(communicationSettings);
                        foreach (var e in lineProcessor.Process(buffer, buffer.Length))
                        {
                            OnLineReceived(e);
                        }
                        break;
                    case StreamSerializationModes.Binary:
                        if (binaryStreamSerialization == null)
                        {
                            binaryStreamSerialization = new BinaryStreamSerializationProcessor(communicationSettings);
                            binaryStreamSerialization.DeserializationException += BinaryStreamSerialization_DeserializationException;
                        }
                        foreach (object obj in binaryStreamSerialization.Process(buffer, numberOfBytesReceived))
                        {
                            OnObjectReceived(obj);
                        }
                        break;
                    case StreamSerializationModes.Json:
                        if (jsonStreamSerialization == null)
                        {
                            jsonStreamSerialization = new JsonStreamSerializationProcessor(communicationSettings);
                            jsonStreamSerialization.DeserializationException += BinaryStreamSerialization_DeserializationException;
                        }
                        foreach (object obj in jsonStreamSerialization.Process(buffer, numberOfBytesReceived))
                        {
                            OnObjectReceived(obj);
                        }
                        break;
                    default:
                        // An unrecognized mode throws here, inside the receive callback, before
                        // the next receive is posted.
                        throw new ArgumentOutOfRangeException();
                }

                try
                {
                    // The next receive is posted only after this chunk was processed, so chunks
                    // are handled one at a time and in order.
                    _client.BeginReceive(m_DataBuffer, 0, m_DataBuffer.Length, SocketFlags.None, OnReceive, null);
                }
                catch (Exception)
                {
                    Disconnect(true);
                }
            }
        }

        /// <summary>
        /// Forwards deserialization errors from both the binary and the JSON processor and stamps
        /// this client on the args; unlike the other events it is raised directly, not through
        /// Events.OnEvent.
        /// </summary>
        private void BinaryStreamSerialization_DeserializationException(object sender, DeserializationExceptionEventArgs e)
        {
            var handler = DeserializationException;
            e.TcpServerClient = this;
            handler?.Invoke(this, e);
        }

        public void SendEncapsulated(string line)
        {
            // Example: line "abc" is sent as lineBegin + "abc" + lineEnd, encoded with the
            // configured encoding.
            byte[] bytes = communicationSettings.encodingParsed.GetBytes(communicationSettings.lineBeginParsed + line
                + communicationSettings.lineEndParsed);
            this.Send(bytes);
        }

        public void Send(byte[] bytes)
        {
            // Null is sent as a zero-length array rather than rejected.
            if (bytes == null)
                bytes = new byte[0]; 
            try
            {
                // Returns once the send is started; errors on completion surface in OnSent.
                _client.BeginSend(bytes, 0, bytes.Length, SocketFlags.None, OnSent, null);
            }
            catch (Exception exc)
            {
                OnDebugOccured("Could not send message: " + exc.Message);
                Disconnect(true);
            }
        }

        /// <summary>
        /// A failure either when a send starts or when it completes logs a debug message and closes
        /// the connection with an announced disconnect.
        /// </summary>
        private void OnSent(IAsyncResult sendOperation)
        {
            try
            {
                _client.EndSend(sendOperation);
            }
            catch (Exception exc)
            {
                OnDebugOccured("Could not send message: " + exc.Message);
                Disconnect(true);
            }
        }

        public void Send(object obj)
        {
            // Objects can't be sent in line mode, so the call is silently ignored.
            if (communicationSettings.SerializationMode==StreamSerializationModes.None)
                return;

            byte[] serializedObject = null;
            try
            {

                switch (communicationSettings.SerializationMode)
                {
                    case StreamSerializationModes.Binary:
                        if (binaryStreamSerialization == null)
                        {
                            binaryStreamSerialization = new BinaryStreamSerializationProcessor(communicationSettings);
                            binaryStreamSerialization.DeserializationException += BinaryStreamSerialization_DeserializationException;
                        }
                        serializedObject = binaryStreamSerialization.GetSerializedObject(obj);
                        break;
                    case StreamSerializationModes.Json:
                        if (jsonStreamSerialization == null)
                        {
                            jsonStreamSerialization = new JsonStreamSerializationProcessor(communicationSettings);
                            jsonStreamSerialization.DeserializationException += BinaryStreamSerialization_DeserializationException;
                        }
                        serializedObject = jsonStreamSerialization.GetSerializedObject(obj);
                        break;
                }

                // A null serialization result means nothing is sent.
                if (serializedObject == null)
                    return;
            }
            catch (Exception e)
            {
                OnDebugOccured("Could not serialize message: " + e.Message);
                return;
            }

            try
            {
                Send(serializedObject);
            }
            catch (Exception exc)
            {
                OnDebugOccured("Could not serialize message: " + exc.Message);
            }
        }

        public void Connect()
        {
            try
            {
                // With linger off, Close doesn't wait for unsent data; NoDelay turns off Nagle
                // batching so small messages go out at once.
                _client.LingerState = new LingerOption(false, 0);
                _client.NoDelay = true;

                if (communicationSettings.TcpServerSettings.KeepAlive)
                {
                    _client.SetKeepAlive(communicationSettings.TcpServerSettings.KeepAliveInterval,
                        communicationSettings.TcpServerSettings.KeepAliveFailureInterval);
                }
                _client.BeginReceive(m_DataBuffer, 0, m_DataBuffer.Length, SocketFlags.None, OnReceive, null);
            }
            catch (Exception exc)
            {
                OnDebugOccured("Negotiating with the client failed: " + exc.Message);
                Disconnect(true);
                return;
            }
            // Connected is raised only if setup and the first BeginReceive succeeded; on failure
            // only Disconnected is raised.
            OnConnectionStateChanged(enumConnectionState.Connected);
        }

        public void Disconnect(bool announceDisconnect)
        {
            if (disconnected)
                return;
            disconnected = true;
            try
            {
                _client.Close();
            }
            catch (Exception exc)
            {
                OnDebugOccured("Error occured while closing connection: " + exc.Message);
            }
            // Passing false closes the socket without raising the state event.
            if (announceDisconnect)
                OnConnectionStateChanged(enumConnectionState.Disconnected);
        }

        /// <summary>
        /// Completes the lookup started in the constructor; on success Name starts including the
        /// host name.
        /// </summary>
        void EndGetHostEntry(IAsyncResult res)
        {
            try
            {
                IPHostEntry e = Dns.EndGetHostEntry(res);
                dnsHostNameOfRemoteEnpoint = e.HostName;
            }
            catch (Exception exc)
            {
                OnDebugOccured("Error retrieving Host Entry: " + exc.Message);
            }
        }
    }
}
