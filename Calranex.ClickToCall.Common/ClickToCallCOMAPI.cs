/*
 * Lets COM clients start calls. Each MakeCall builds a flatmap holding a client tag, a request
 * timestamp, and the UTF-8 bytes of the number, type and name, then writes it as a NEW_CALL
 * message to an IPC server on the loopback address at the default port. The connected flag is the
 * shared state: only the client's connect and close handlers set it, and MakeCall reads it to
 * decide whether to write at once or open the connection first. Any send that is not made or fails
 * ends in a warning box.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Calranex.ClickToCall.Common.Core;

namespace Calranex.ClickToCall.Common
{
    [ProgId("RaltaRo.ClickToCallCOMAPI")]
    [Guid("17D74897-AB4C-4c8b-AB17-4811B6F9E7D3"),
    ComVisible(true)]
    public class ClickToCallCOMAPI : IClickToCall
    {
        /// <summary>
        /// Created once in the constructor and reused by every call, so one connection serves all
        /// requests.
        /// </summary>
        private IpcFlatmapClient ipcClient;
        /// <summary>
        /// True from the onConnect event until the onClose event.
        /// </summary>
        bool connected = false;

        /// <summary>
        /// Handlers are attached before any Open, so the connect event raised by the first Open
        /// reaches client_onConnect. No connection is made here; the first MakeCall opens it.
        /// </summary>
        public ClickToCallCOMAPI()
        {
            IPEndPoint serverEP = new IPEndPoint(IPAddress.Loopback, Core.IClickToCall.DefaultIpcPort);
            ipcClient = new IpcFlatmapClient(serverEP);
            ipcClient.onConnect += new OnConnectDelegate(client_onConnect);
            ipcClient.onFlatmapMessageReceived += new OnFlatmapMessageReceivedDelegate(client_onMessageReceived);
            ipcClient.onClose += new OnCloseDelegate(client_onConnectionClosed);
        }

        /// <summary>
        /// Returns a fixed string without touching the IPC client, so it succeeds even when the
        /// server is not running.
        /// </summary>
        public string SelfTest()
        {
            return "Success...!";
        }

        /// <summary>
        /// Initiate Call
        /// </summary>
        /// <param name="dialString"></param>

        public void MakeCall(string dialString)
        {
            string flatmapTag = "SMARTTAG";
            // "ff" gives hundredths of a second, so 14:05:09.473 is written as 14050947 after the
            // hyphen.
            string flatmapDateFormat = "yyyyMMdd-HHmmssff";
            // Empty type and name still go into the map, as zero-length byte arrays under
            // PHONE_NUMBER_TYPE and CONTACT_NAME.
            string phoneNumberType = "";
            string contactName = "";
            FlatmapList fmap = new FlatmapList();
            fmap.Add(IClickToCall_Params.CLIENT_TYPE, flatmapTag);
            fmap.Add(IClickToCall_Params.REQUEST_TIME, DateTime.Now.ToString(flatmapDateFormat));
            UTF8Encoding encoding = new UTF8Encoding();
            // A null dialString makes GetBytes throw ArgumentNullException before anything is
            // sent.
            fmap.Add(IClickToCall_Params.PHONE_NUMBER, encoding.GetBytes(dialString));
            fmap.Add(IClickToCall_Params.PHONE_NUMBER_TYPE, encoding.GetBytes(phoneNumberType));
            fmap.Add(IClickToCall_Params.CONTACT_NAME, encoding.GetBytes(contactName));
            bool sendStatus = false;
            if (this.connected)
                sendStatus = ipcClient.Write(IClickToCall_Messages.NEW_CALL, fmap);
            else
            {
                if (ipcClient.Open())
                {
                    // Gives onConnect one second to set connected. If it has not fired by then,
                    // nothing is written and the error box appears.
                    Thread.Sleep(1000);
                    if (this.connected)
                        sendStatus = ipcClient.Write(IClickToCall_Messages.NEW_CALL, fmap);
                }
            }
            // False in three cases: Open failed, the client was still not connected after the
            // wait, or Write itself returned false.
            if (!sendStatus)
            {
                HandleConnectionError();
            }

        }
        
        /// <summary>
        /// Same flow as the one-argument overload, but with a caller-supplied type and name. A null
        /// in either throws from GetBytes.
        /// </summary>
        public void MakeCall(string dialString, string phoneNumberType, string contactName)
        {
            string flatmapTag = "SMARTTAG";
            string flatmapDateFormat = "yyyyMMdd-HHmmssff";
            FlatmapList fmap = new FlatmapList();
            fmap.Add(IClickToCall_Params.CLIENT_TYPE, flatmapTag);
            fmap.Add(IClickToCall_Params.REQUEST_TIME, DateTime.Now.ToString(flatmapDateFormat));
            UTF8Encoding encoding = new UTF8Encoding();
            fmap.Add(IClickToCall_Params.PHONE_NUMBER, encoding.GetBytes(dialString));
            fmap.Add(IClickToCall_Params.PHONE_NUMBER_TYPE, encoding.GetBytes(phoneNumberType));
            fmap.Add(IClickToCall_Params.CONTACT_NAME, encoding.GetBytes(contactName));
            bool sendStatus = false;
            if (this.connected)
                sendStatus = ipcClient.Write(IClickToCall_Messages.NEW_CALL, fmap);
            else
            {
                if (ipcClient.Open())
                {
                    Thread.Sleep(1000);
                    if (this.connected)
                        sendStatus = ipcClient.Write(IClickToCall_Messages.NEW_CALL, fmap);
                }
            }
            if (!sendStatus)
            {
                HandleConnectionError();
            }

        }

        //onConnect delegate handler
        public void client_onConnect(IpcClient c, bool reconnect)
        {
            connected = true;
        }

        public void client_onConnectionClosed(IpcClient client, Exception e)
        {            
            connected = false;
        }
        //onMessageReceived delegate handler
        public void client_onMessageReceived(IpcFlatmapClient ipcClient, int messageType, FlatmapList flatmap)
        {
        }

        //Thread method for connecting with Click-To-Call
        private void ConnectThread(object threadState)
        {
            //synchronously connect using ipcclient
            ipcClient.Open();
        }

        //Messagebox for connection error
        private void HandleConnectionError()
        {
            // The box is modal, so the calling thread stays blocked until the user dismisses it.
            MessageBox.Show("A connection error occurred.\n Please ensure Click-To-Call is running ", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

    }
}
