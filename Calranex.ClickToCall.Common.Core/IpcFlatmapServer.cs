/*
 * A TCP server for the IPC link that gives each accepted connection a rising socket id and its own
 * reader thread. AcceptLoop runs on a background thread named by tag and adds each client to
 * connections. ReadLoop raises OnNewConnection, then OnMessageReceived for each frame along with
 * the local address it arrived on. When the stream ends, ReadLoop removes the id, closes the
 * client and raises OnCloseConnection. Write looks a connection up by id and sends one frame. Stop
 * ends listening and closes the open connections, which ends the loops.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Calranex.ClickToCall.Common.Core
{
    /// <summary>
    /// The local IPC server: accepts any number of long-lived TCP connections, raises
    /// OnMessageReceived for each flatmap message and writes answers back on the same connection.
    /// </summary>
    public class IpcFlatmapServer
    {
        public delegate void OnMessageReceivedDelegate(int socketId, string receiveInterface, int messageType, FlatmapList flatmap);

        public event NewConnectionDelegate OnNewConnection;
        public event OnMessageReceivedDelegate OnMessageReceived;
        public event CloseConnectionDelegate OnCloseConnection;

        private readonly string tag;
        private readonly TcpListener listener;
        /// <summary>
        /// Open connections keyed by socket id; every access takes lock(connections), because the
        /// accept, reader and writer threads all use it.
        /// </summary>
        private readonly Dictionary<int, TcpClient> connections = new Dictionary<int, TcpClient>();
        private int lastSocketId;
        /// <summary>
        /// Set under the lock by Stop, so a client accepted during shutdown is closed instead of
        /// added.
        /// </summary>
        private bool stopped;

        /// <param name="loopbackOnly">true listens on the loopback interface only</param>
        public IpcFlatmapServer(string tag, ushort port, bool loopbackOnly)
        {
            this.tag = tag;
            // Loopback accepts connections from this machine only, while IPAddress.Any listens on
            // every interface.
            listener = new TcpListener(loopbackOnly ? IPAddress.Loopback : IPAddress.Any, port);
        }

        public void Start()
        {
            listener.Start();
            Thread acceptThread = new Thread(AcceptLoop);
            acceptThread.Name = tag;
            acceptThread.IsBackground = true;
            acceptThread.Start();
        }

        /// <summary>Stops listening and closes every connection.</summary>
        public void Stop()
        {
            // Stopping the listener makes the blocked AcceptTcpClient throw, which ends
            // AcceptLoop.
            listener.Stop();
            lock (connections)
            {
                stopped = true;
                foreach (TcpClient client in connections.Values)
                    client.Close();
            }
        }

        public bool Write(int socketId, int messageType, FlatmapList flatmap)
        {
            TcpClient client;
            // The shared lock is held only for the lookup; the write locks on the client, so
            // writes to different connections don't wait for each other.
            lock (connections)
                if (!connections.TryGetValue(socketId, out client))
                    return false;
            try
            {
                lock (client)
                    Flatmap.WriteFrame(client.GetStream(), messageType, flatmap);
                return true;
            }
            catch (Exception)
            {
                // A failed write closes the connection; its reader then fails, and the cleanup at
                // the end of ReadLoop removes it from connections.
                client.Close();
                return false;
            }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                // Ids start at 1 and rise by one for each accepted connection.
                int socketId = Interlocked.Increment(ref lastSocketId);
                lock (connections)
                {
                    if (stopped)
                    {
                        client.Close();
                        return;
                    }
                    connections[socketId] = client;
                }
                // Each connection gets its own background reader, so a slow peer doesn't hold up
                // the others.
                Thread reader = new Thread(() => ReadLoop(socketId, client));
                reader.IsBackground = true;
                reader.Start();
            }
        }

        private void ReadLoop(int socketId, TcpClient client)
        {
            try
            {
                if (OnNewConnection != null)
                    OnNewConnection(socketId, ((IPEndPoint)client.Client.RemoteEndPoint).ToString());
                // The local address tells handlers which interface received the message, which can
                // differ when listening on IPAddress.Any.
                string receiveInterface = ((IPEndPoint)client.Client.LocalEndPoint).Address.ToString();
                int messageType;
                FlatmapList flatmap;
                while ((flatmap = Flatmap.ReadFrame(client.GetStream(), out messageType)) != null)
                {
                    // A failing handler is traced and skipped, so one bad message does not drop
                    // the connection.
                    try
                    {
                        if (OnMessageReceived != null)
                            OnMessageReceived(socketId, receiveInterface, messageType, flatmap);
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine(tag + ": message handler failed: " + e);
                    }
                }
            }
            catch (Exception)
            {
            }
            // This cleanup runs whether the peer closed, the stream failed or Stop closed the
            // client.
            lock (connections)
                connections.Remove(socketId);
            client.Close();
            if (OnCloseConnection != null)
                OnCloseConnection(socketId);
        }
    }
}
