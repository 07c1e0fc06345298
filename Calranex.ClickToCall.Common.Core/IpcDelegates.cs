/*
 * Declares the callback signatures that IPC clients raise for a received packet, a connect or
 * reconnect, a close with an exception, and an XML or flatmap message.
 */
using System;

namespace Calranex.ClickToCall.Common.Core
{
    public delegate void OnPacketReceivedDelegate(IpcClient ipcClient, Packet p);
    public delegate void OnConnectDelegate(IpcClient ipcClient, bool reconnect);
    public delegate void OnCloseDelegate(IpcClient ipcClient, Exception e);
    public delegate void OnXmlMessageReceivedDelegate(IpcXmlClient ipcClient, string message);
    public delegate void OnFlatmapMessageReceivedDelegate(IpcFlatmapClient ipcClient, int messageType, FlatmapList flatmap);
}
