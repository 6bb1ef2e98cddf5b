/*
 * Accepts TCP connections on the settings' local port and keeps one TcpServerClient per connection
 * in a list. Each client's lines and objects are handed to the owning Communication, and a client
 * that reports Disconnected is removed. One lock guards both the list and the running flag,
 * because accepts, sends and Stop may run on different threads.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace evdaro.Communication.Tcp
{
    /// <summary>
    /// Listens on the settings' local port and keeps a TcpServerClient for each connection,
    /// whose lines and objects it hands to its Communication, until that client disconnects.
    /// </summary>
    public class TcpServer
    {
        readonly Form syncroForm;
        readonly CommunicationSettings settings;
        readonly Communication communication;
        readonly List<TcpServerClient> clients = new List<TcpServerClient>();
        TcpListener listener;
        bool running;

        public TcpServer(Form syncroForm, CommunicationSettings settings, Communication communication)
        {
            this.syncroForm = syncroForm;
            this.settings = settings;
            this.communication = communication;
        }

        public void Start()
        {
            // IPAddress.Any listens on every local interface.
            listener = new TcpListener(IPAddress.Any, settings.TcpServerSettings.LocalPort);
            listener.Start();
            running = true;
            // The state can be null because OnAccept reads the listener field.
            listener.BeginAcceptSocket(OnAccept, null);
        }

        public void Stop()
        {
            // Stopping the listener first ends the pending accept; OnAccept then catches the
            // exception and returns.
            listener.Stop();
            TcpServerClient[] stopped;
            lock (clients)
            {
                // The flag is cleared under the lock, so an accept that finishes now finds running
                // false.
                running = false;
                stopped = clients.ToArray();
                clients.Clear();
            }
            // Clients are disconnected from the copy, outside the lock.
            foreach (var client in stopped)
                client.Disconnect(false);
        }

        public void SendEncapsulated(string line)
        {
            TcpServerClient[] receivers;
            lock (clients)
            {
                // Sending works on a copy, so a client that disconnects during sending can remove
                // itself without changing the list being walked.
                receivers = clients.ToArray();
            }
            foreach (var client in receivers)
                client.SendEncapsulated(line);
        }

        void OnAccept(IAsyncResult result)
        {
            Socket socket;
            try
            {
                socket = listener.EndAcceptSocket(result);
                // Accepting is restarted at once, so further connections can come in while this
                // one is set up.
                listener.BeginAcceptSocket(OnAccept, null);
            }
            catch (Exception)
            {
                // The listener was stopped.
                return;
            }

            var client = new TcpServerClient(syncroForm, socket, settings, communication);
            // The handlers are wired before Connect, so nothing the client raises is lost.
            client.LineReceived += (sender, e) => communication.OnLineReceived(e);
            client.ObjectReceived += (sender, e) => communication.OnObjectReceived(e);
            client.ClientConnectionStateChanged += Client_ConnectionStateChanged;
            lock (clients)
            {
                // An accept that completed after Stop is disconnected instead of kept.
                if (!running)
                {
                    client.Disconnect(false);
                    return;
                }
                clients.Add(client);
            }
            client.Connect();
        }

        void Client_ConnectionStateChanged(object sender, ClientConnectionStateChangedEventArgs e)
        {
            if (e.ConnectionState != enumConnectionState.Disconnected)
                return;

            lock (clients)
            {
                // Remove does nothing when Stop has already cleared the list.
                clients.Remove(e.Client);
            }
        }
    }
}
