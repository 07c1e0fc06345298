/*
 * A TCP client for the IPC link that reads framed flatmap messages on a background thread and
 * writes frames under a lock. Open connects, stores the client, starts ReadLoop and raises
 * onConnect, with true for every connection after the first. ReadLoop passes each frame to the
 * virtual OnFrame until the stream ends or fails. Close then clears tcpClient and raises onClose,
 * and a failed write goes through the same Close. IpcFlatmapClient exposes Write and turns OnFrame
 * into the onFlatmapMessageReceived event.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Calranex.ClickToCall.Common.Core
{
    /// <summary>
    /// A TCP client of the local IPC server. Open connects and raises onConnect; a reader thread
    /// raises onClose when the connection ends, after which Open may be called again.
    /// </summary>
    public class IpcClient
    {
        public event OnConnectDelegate onConnect;
        public event OnCloseDelegate onClose;

        private readonly IPEndPoint serverEndPoint;
        /// <summary>
        /// Serializes writers, so frames sent from different threads cannot interleave on the
        /// stream.
        /// </summary>
        private readonly object writeLock = new object();
        private TcpClient tcpClient;
        /// <summary>
        /// Lets onConnect tell a first connection from a reconnect.
        /// </summary>
        private bool connectedBefore;

        public IpcClient(IPEndPoint serverEndPoint)
        {
            this.serverEndPoint = serverEndPoint;
        }

        public bool Open()
        {
            // A new TcpClient is made for each attempt.
            TcpClient client = new TcpClient();
            try
            {
                client.Connect(serverEndPoint);
            }
            catch (SocketException)
            {
                // A failed connect leaves tcpClient and connectedBefore unchanged and returns
                // false.
                client.Close();
                return false;
            }
            tcpClient = client;
            // The reader captures this local client rather than the field, so it keeps reading the
            // connection it was started for.
            Thread reader = new Thread(() => ReadLoop(client));
            reader.IsBackground = true;
            reader.Start();
            bool reconnect = connectedBefore;
            connectedBefore = true;
            if (onConnect != null)
                onConnect(this, reconnect);
            return true;
        }

        protected bool WriteFrame(int messageType, FlatmapList flatmap)
        {
            // The field is copied once, so the null check and the write use the same client even
            // if Close clears the field meanwhile.
            TcpClient client = tcpClient;
            if (client == null)
                return false;
            try
            {
                lock (writeLock)
                    Flatmap.WriteFrame(client.GetStream(), messageType, flatmap);
                return true;
            }
            catch (Exception e)
            {
                // A failed write closes the connection, which raises onClose just as the reader
                // would.
                Close(client, e);
                return false;
            }
        }

        protected virtual void OnFrame(int messageType, FlatmapList flatmap)
        {
        }

        private void ReadLoop(TcpClient client)
        {
            Exception error = null;
            try
            {
                int messageType;
                FlatmapList flatmap;
                while ((flatmap = Flatmap.ReadFrame(client.GetStream(), out messageType)) != null)
                    OnFrame(messageType, flatmap);
            }
            catch (Exception e)
            {
                error = e;
            }
            // Also runs after a clean end of stream, with a null error.
            Close(client, error);
        }

        private void Close(TcpClient client, Exception e)
        {
            // Only the caller that swaps its own client out of tcpClient goes on, so the reader
            // and a failing writer raise onClose once per connection, and an old client cannot
            // clear a newer one.
            if (Interlocked.CompareExchange(ref tcpClient, null, client) != client)
                return;
            client.Close();
            if (onClose != null)
                onClose(this, e);
        }
    }

    /// <summary>An IPC client whose messages are flatmaps.</summary>
    public class IpcFlatmapClient : IpcClient
    {
        public event OnFlatmapMessageReceivedDelegate onFlatmapMessageReceived;

        public IpcFlatmapClient(IPEndPoint serverEndPoint) : base(serverEndPoint)
        {
        }

        public bool Write(int messageType, FlatmapList flatmap)
        {
            return WriteFrame(messageType, flatmap);
        }

        protected override void OnFrame(int messageType, FlatmapList flatmap)
        {
            if (onFlatmapMessageReceived != null)
                onFlatmapMessageReceived(this, messageType, flatmap);
        }
    }

    /// <summary>Named by OnXmlMessageReceivedDelegate only.</summary>
    public class IpcXmlClient : IpcClient
    {
        public IpcXmlClient(IPEndPoint serverEndPoint) : base(serverEndPoint)
        {
        }
    }

    /// <summary>Named by OnPacketReceivedDelegate only.</summary>
    public class Packet
    {
    }
}
