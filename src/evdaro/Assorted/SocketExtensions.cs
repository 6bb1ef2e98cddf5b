using System;
using System.Net.Sockets;

namespace evdaro.Assorted
{
    public static class SocketExtensions
    {
        /// <summary>
        /// Turns TCP keep-alive on: the first probe after keepAliveTime milliseconds without
        /// traffic, then one every keepAliveInterval milliseconds.
        /// </summary>
        public static void SetKeepAlive(this Socket socket, ulong keepAliveTime, ulong keepAliveInterval)
        {
            var values = new byte[12];
            BitConverter.GetBytes(1u).CopyTo(values, 0);
            BitConverter.GetBytes((uint)keepAliveTime).CopyTo(values, 4);
            BitConverter.GetBytes((uint)keepAliveInterval).CopyTo(values, 8);

            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
            socket.IOControl(IOControlCode.KeepAliveValues, values, null);
        }
    }
}
