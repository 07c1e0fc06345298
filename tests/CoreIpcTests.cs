/*
 * Tests the flatmap IPC server and client over loopback, and checks that the remote-logger
 * messages survive being built and read back. The class is outside the "Services" collection and
 * may run alongside those tests. Each socket test therefore takes a port that the system reports
 * free, not the fixed port 9004. Every server is stopped in a finally block, so its port is
 * released even when an assertion fails.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;
using Calranex.ClickToCall.Common.Core;
using Xunit;

namespace ClickToCall.Tests
{
    public class CoreIpcTests
    {
        /// <summary>
        /// The listener binds port 0 so the system picks a free port. The test reads that port and
        /// stops the listener again, so the server can bind the same port.
        /// </summary>
        private static ushort FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void MessageWithStringAndByteEntriesIsReceivedAndAcknowledged()
        {
            ushort port = FreePort();
            var server = new IpcFlatmapServer("test", port, true);
            FlatmapList received = null;
            int receivedType = 0;
            var gotMessage = new ManualResetEvent(false);
            server.OnMessageReceived += (socketId, iface, type, map) =>
            {
                // The client sends a type 0 message first. This handler throws for it, and the
                // test then checks that the server still delivers the later message of type 101.
                if (type == 0) throw new InvalidOperationException("handler failure must not stop the server");
                receivedType = type; received = map;
                // The reply goes back on the socket id of the message that came in, and the
                // client's handler records its type.
                server.Write(socketId, IClickToCall_Messages.ACTION_ACK, new FlatmapList());
                gotMessage.Set();
            };
            server.Start();
            try
            {
                var client = new IpcFlatmapClient(new IPEndPoint(IPAddress.Loopback, port));
                bool connected = false;
                int ackType = 0;
                var gotAck = new ManualResetEvent(false);
                client.onConnect += (c, reconnect) => connected = true;
                client.onFlatmapMessageReceived += (c, type, map) => { ackType = type; gotAck.Set(); };
                Assert.True(client.Open());
                // The test expects onConnect to have fired before Open returns.
                Assert.True(connected);

                Assert.True(client.Write(0, new FlatmapList()));
                // The map holds a string, a byte array, an empty byte array and a second entry
                // under key 1000, so it tests duplicate keys and empty values.
                var map1 = new FlatmapList();
                map1.Add(1000, "SMARTTAG");
                map1.Add(1002, Encoding.UTF8.GetBytes("5550100"));
                map1.Add(1003, new byte[0]);
                map1.Add(1000, "second");
                Assert.True(client.Write(101, map1));

                Assert.True(gotMessage.WaitOne(5000));
                Assert.True(gotAck.WaitOne(5000));
                Assert.Equal(101, receivedType);
                Assert.Equal(IClickToCall_Messages.ACTION_ACK, ackType);
                // Find takes the key and a 1-based occurrence: Find(1000, 1) is "SMARTTAG" and
                // Find(1000, 2) is "second".
                Assert.Equal("SMARTTAG", received.Find(1000, 1).dataValue);
                Assert.Equal("second", received.Find(1000, 2).dataValue);
                Assert.Equal("5550100", Encoding.UTF8.GetString((byte[])received.Find(1002, 1).dataValue));
                // An empty byte array is expected to come back as an empty array, not as null.
                Assert.Equal(new byte[0], received.Find(1003, 1).dataValue);
                Assert.False(received.Contains(1004));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ClientReconnectsAfterServerDrops()
        {
            ushort port = FreePort();
            var server = new IpcFlatmapServer("test", port, true);
            server.Start();
            var client = new IpcFlatmapClient(new IPEndPoint(IPAddress.Loopback, port));
            var closed = new ManualResetEvent(false);
            bool reconnected = false;
            client.onClose += (c, e) => closed.Set();
            client.onConnect += (c, reconnect) => reconnected = reconnect;
            Assert.True(client.Open());
            // When the server stops, the client is expected to raise onClose. After that, Write
            // returns false instead of throwing.
            server.Stop();
            Assert.True(closed.WaitOne(5000));
            Assert.False(client.Write(101, new FlatmapList()));

            // A new server on the same port lets the same client object open again.
            server = new IpcFlatmapServer("test", port, true);
            var got = new ManualResetEvent(false);
            server.OnMessageReceived += (id, iface, type, map) => got.Set();
            server.Start();
            try
            {
                Assert.True(client.Open());
                // This second Open on the same client is expected to pass reconnect = true to
                // onConnect.
                Assert.True(reconnected);
                Assert.True(client.Write(101, new FlatmapList()));
                Assert.True(got.WaitOne(5000));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void RemoteLoggerMessagesRoundTrip()
        {
            var write = new WriteMessage(TraceLevel.Warning, "disk low", "20240309-15050742");
            // Create serialises the message, and the constructor that takes its output reads it
            // back. Level, text and timestamp are all compared.
            var readBack = new WriteMessage(write.Create());
            Assert.Equal(TraceLevel.Warning, readBack.LogLevel);
            Assert.Equal("disk low", readBack.Message);
            Assert.Equal("20240309-15050742", readBack.TimeStamp);

            Assert.Equal("logger", new IntroductionMessage(new IntroductionMessage("logger").Create()).Name);
            Assert.Equal("logger", new RefreshMessage(new RefreshMessage("logger", TraceLevel.Info).Create()).Name);
            Assert.True(new IntroductionResponse(new IntroductionResponse(true).Create()).Success);
            // The test checks both true and false, so a response that always read back one value
            // would fail.
            Assert.False(new IntroductionResponse(new IntroductionResponse(false).Create()).Success);
        }
    }
}
