/*
 * Runs an IPC server that receives commands from client processes and turns each one into an event
 * for the application. The constructor wires the connection, message and close handlers before
 * starting the server on the configured port. Each incoming flatmap is unpacked into an
 * IpcCommandInfo; every recognised message type is acknowledged on the same socket and then raised
 * as the matching event, while unknown types are only logged. A new-call message can also raise
 * the settings event when the preferences form reports that an international plus prefix is
 * required.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Net.Sockets;
using log4net;
using Calranex.ClickToCall.Common.Core;

namespace Calranex.ClickToCall.ClickToCall
{
    public class IpcCommander
    {
        private const string IPC_TAG = "clicktocall_ipc";

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private ClickToCallConfig config;
        private IpcFlatmapServer ipcServer;

        /// <summary>
        /// An event is raised only when it has subscribers; with none, the message is still
        /// acknowledged but goes no further.
        /// </summary>
        public event OnNewCallDelegate onNewCall;
        public event OnAddSpeedDialDelegate onAddSpeedDial;
        public event OnAddContactDelegate onAddContact;
        public event OnShowSettingsDelegate onShowSettings;
        public event OnShowAboutBoxDelegate onShowAboutBox;
        public event OnLoggingDelegate onLogging;
        public event OnGetProfile onGetProfile;

        public IpcCommander()
        {
            config = ClickToCallConfig.Instance;

            // ipc server
            ipcServer = new IpcFlatmapServer(IPC_TAG, config.GetIpcPort(), true);
            // Handlers are attached before Start so that no connection or message arrives before a
            // handler is in place.
            ipcServer.OnNewConnection += new NewConnectionDelegate(server_onNewConnection);
            ipcServer.OnMessageReceived += new IpcFlatmapServer.OnMessageReceivedDelegate(server_onMessageReceived);
            ipcServer.OnCloseConnection += new CloseConnectionDelegate(server_onCloseConnection);
            ipcServer.Start();
        }

        public void server_onNewConnection(int socketId, string remoteHost)
        {
            if (log.IsDebugEnabled) log.Debug("new ipc client (" + socketId + ") from " + remoteHost);
        }

        public void server_onCloseConnection(int socketId)
        {
            if (log.IsDebugEnabled) log.Debug("ipc client (" + socketId + ") disconnects");
        }

        private void server_onMessageReceived(int socketId, String receiveInterface, int messageType, FlatmapList flatmap)
        {
            String clientType = "unspecified";
            // Each optional field takes its first occurrence only; a missing client type becomes
            // "unspecified", other missing fields become empty strings.
            if (flatmap.Contains(IClickToCall_Params.CLIENT_TYPE)) clientType = flatmap.Find(IClickToCall_Params.CLIENT_TYPE, 1).dataValue as string;

            // The as string cast yields null rather than the default when a field holds another
            // type, so clientType, requestTime or logging can end up null.
            String requestTime = String.Empty;
            if (flatmap.Contains(IClickToCall_Params.REQUEST_TIME)) requestTime = flatmap.Find(IClickToCall_Params.REQUEST_TIME, 1).dataValue as string;

            // If a number, type or name field is present but is not a byte array, the as cast
            // gives null and GetString throws ArgumentNullException.
            UTF8Encoding enc = new UTF8Encoding();

            String phoneNumber = String.Empty;
            // The number, its type and the contact name arrive as UTF-8 byte arrays, not strings,
            // so they must be decoded here.
            if (flatmap.Contains(IClickToCall_Params.PHONE_NUMBER)) phoneNumber = enc.GetString(flatmap.Find(IClickToCall_Params.PHONE_NUMBER, 1).dataValue as Byte[]);

            String phoneNumberType = String.Empty;
            if (flatmap.Contains(IClickToCall_Params.PHONE_NUMBER_TYPE)) phoneNumberType = enc.GetString(flatmap.Find(IClickToCall_Params.PHONE_NUMBER_TYPE, 1).dataValue as Byte[]);

            String contactName = String.Empty;
            if (flatmap.Contains(IClickToCall_Params.CONTACT_NAME)) contactName = enc.GetString(flatmap.Find(IClickToCall_Params.CONTACT_NAME, 1).dataValue as Byte[]);

            // The log text is kept out of IpcCommandInfo and reaches only the LOG handler.
            String logging = String.Empty;
            if (flatmap.Contains(IClickToCall_Params.MESSAGE)) logging = flatmap.Find(IClickToCall_Params.MESSAGE, 1).dataValue as string;

            IpcCommandInfo commandInfo = new IpcCommandInfo
                                                (clientType,
                                                requestTime,
                                                 phoneNumber,
                                                 phoneNumberType,
                                                 contactName);
            // The ack is sent before the handler runs, so the client is acknowledged even if the
            // handler fails afterwards; unknown message types get no ack.
            switch (messageType)
            {
                case IClickToCall_Messages.NEW_CALL:
                    SendActionAck(socketId);
                    HandleNewCallMessage(commandInfo);
                    break;
                case IClickToCall_Messages.ADD_SPEEDDIAL:
                    SendActionAck(socketId);
                    HandleAddSpeedDialMessage(commandInfo);
                    break;
                case IClickToCall_Messages.ADD_CONTACT:
                    SendActionAck(socketId);
                    HandleAddContact(commandInfo);
                    break;
                case IClickToCall_Messages.SHOW_SETTINGS:
                    SendActionAck(socketId);
                    HandleShowSettings(commandInfo);
                    break;
                case IClickToCall_Messages.SHOW_ABOUTBOX:
                    SendActionAck(socketId);
                    HandleShowAboutBox(commandInfo);
                    break;
                case IClickToCall_Messages.LOG:
                    SendActionAck(socketId);
                    HandleLogging(logging);
                    break;
                default:
                    if (log.IsDebugEnabled)
                        log.Debug("ipc client (" + socketId + ") receives unknown message type " + messageType);
                    break;
            }
        }

        private void HandleNewCallMessage(IpcCommandInfo commandInfo)
        {
            if (onNewCall != null)
                onNewCall(commandInfo);

            // The flag is read after the new-call subscribers have run, so it reflects any change
            // they made, and it decides whether the settings event follows with the same command
            // info.
            if ( PreferencesForm.InternationalPlusRequired ) {
                HandleShowSettings(commandInfo);
            }
        }
        private void HandleAddSpeedDialMessage(IpcCommandInfo commandInfo)
        {
            if (onAddSpeedDial != null)
                onAddSpeedDial(commandInfo);
        }

        private void HandleAddContact(IpcCommandInfo commandInfo)
        {
            if (onAddContact != null)
                onAddContact(commandInfo);
        }

        private void HandleShowSettings(IpcCommandInfo commandInfo)
        {
            if (onShowSettings != null)
                onShowSettings(commandInfo);
            
        }

        private void HandleShowAboutBox(IpcCommandInfo commandInfo)
        {
            if (onShowAboutBox != null)
                onShowAboutBox(commandInfo);
        }

        private void HandleLogging(String msg)
        {
            if (onLogging != null)
                onLogging(msg);
        }

        /// <summary>
        /// Sends an empty flatmap with the ACTION_ACK type to one socket and passes back the
        /// server's Write result.
        /// </summary>
        public Boolean SendActionAck(int socketId)
        {
            FlatmapList flatmap = new FlatmapList();
            return ipcServer.Write(socketId, IClickToCall_Messages.ACTION_ACK, flatmap);
        }
    }

}
