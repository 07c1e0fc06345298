/*
 * Carries the details of one click-to-call request between processes: the client type, request
 * time, number, number type and contact name. IpcCommandInfo takes these five values in its
 * constructor and exposes them through read-write properties. It also holds desk-phone and
 * soft-phone groups of the same fields, which have only private properties. GetData flattens all
 * of these fields into one semicolon-separated string of key:value pairs. IpcEventArgs derives
 * from EventArgs and wraps one IpcCommandInfo so it can be passed as event data.
 */
using System;

namespace Calranex.ClickToCall.ClickToCall
{
    public class IpcCommandInfo
    {
        private string clientType;
        private string requestTime;
        private string phoneNumber;
        private string phoneNumberType;
        private string contactName;

        private string deskPhoneClientType;
        private string deskPhoneRequestTime;
        private string deskPhoneNumber;
        private string deskPhoneNumberType;
        private string deskPhoneContactName;

        private string softPhoneClientType;
        private string softPhoneRequestTime;
        private string softPhoneNumber;
        private string softPhoneNumberType;
        private string softPhoneContactName;

        /// <summary>
        /// Stores the arguments as given, with no checks; a null is kept and shows up only as empty
        /// text in GetData.
        /// </summary>
        public IpcCommandInfo(string clientType, string requestTime, string phoneNumber, string phoneNumberType, string contactName)
        {

            this.clientType = clientType;
            this.requestTime = requestTime;
            this.phoneNumber = phoneNumber;
            this.phoneNumberType = phoneNumberType;
            this.contactName = contactName;

        }

        /// <summary>
        /// The five public properties read and write the fields directly, so setting one after
        /// construction changes what GetData reports.
        /// </summary>
        public string ClientType
        {
            get
            {
                return clientType;
            }
            set
            {
                clientType = value;
            }
        }

        public string RequestTime
        {
            get
            {
                return requestTime;
            }
            set
            {
                requestTime = value;
            }
        }

        public string PhoneNumber
        {
            get
            {
                return phoneNumber;
            }
            set
            {
                phoneNumber = value;
            }
        }

        public string PhoneNumberType
        {
            get
            {
                return phoneNumberType;
            }
            set
            {
                phoneNumberType = value;
            }
        }

        public string ContactName
        {
            get
            {
                return contactName;
            }
            set
            {
                contactName = value;
            }
        }

        private string DeskPhoneClientType
        {
            get
            {
                return deskPhoneClientType;
            }
            set
            {
                deskPhoneClientType = value;
            }
        }

        private string DeskPhoneRequestTime
        {
            get
            {
                return deskPhoneRequestTime;
            }
            set
            {
                deskPhoneRequestTime = value;
            }
        }

        private string DeskPhoneNumberType
        {
            get
            {
                return deskPhoneNumberType;
            }
            set
            {
                deskPhoneNumberType = value;
            }
        }

        private string DeskPhoneContactName
        {
            get
            {
                return deskPhoneContactName;
            }
            set
            {
                deskPhoneContactName = value;
            }
        }

        private string SoftPhoneClientType
        {
            get
            {
                return softPhoneClientType;
            }
            set
            {
                softPhoneClientType = value;
            }
        }

        private string SoftPhoneRequestTime
        {
            get
            {
                return softPhoneRequestTime;
            }
            set
            {
                softPhoneRequestTime = value;
            }
        }

        private string SoftPhoneNumber
        {
            get
            {
                return softPhoneNumber;
            }
            set
            {
                softPhoneNumber = value;
            }
        }

        private string SoftPhoneNumberType
        {
            get
            {
                return softPhoneNumberType;
            }
            set
            {
                softPhoneNumberType = value;
            }
        }

        private string SoftPhoneContactName
        {
            get
            {
                return softPhoneContactName;
            }
            set
            {
                softPhoneContactName = value;
            }
        }

        public string GetData()
        {
            // Fields are joined in a fixed order: the five main ones under ct, rt, pn, pt and cn,
            // then the desk-phone and soft-phone ones under keys prefixed "desk phone " and "soft
            // Phone ". A null field adds nothing after its colon. For example, type "toolbar",
            // number "5551234" and everything else null starts
            // "ct:toolbar;rt:;pn:5551234;pt:;cn:;desk phone ct:;". The key "soft Phone cn" appears
            // twice, and values are not escaped, so a ';' or ':' inside a value looks like a
            // separator.
            string ipcMsg = "ct:" + clientType + ";rt:" + requestTime + ";pn:" + phoneNumber + ";pt:" + phoneNumberType + ";cn:" + contactName +
                ";desk phone ct:" + deskPhoneClientType + ";desk phone rt:" + deskPhoneRequestTime + ";desk phone pn:" + this.deskPhoneNumber + 
                ";desk phone pt:" + this.deskPhoneNumberType + ";soft Phone cn:" + this.softPhoneContactName + ";soft Phone ct:" + this.softPhoneClientType + 
                ";soft Phone rt:" + this.softPhoneRequestTime + ";soft Phone pn:" + this.softPhoneNumber + ";soft Phone pt:" + this.softPhoneNumberType + 
                ";soft Phone cn:" + this.softPhoneContactName;

            return ipcMsg;
        }
    }

    public class IpcEventArgs : EventArgs
    {
        /// <summary>
        /// Set only in the constructor and never replaced, so every handler sees the same
        /// IpcCommandInfo object, though that object's properties stay writable.
        /// </summary>
        private IpcCommandInfo ipcCommand;

        public IpcCommandInfo IpcCommand
        {
            get
            {
                return ipcCommand;
            }
        }

        /// <summary>
        /// A null ipcCommand is accepted and returned unchanged by IpcCommand.
        /// </summary>
        public IpcEventArgs(IpcCommandInfo ipcCommand)
        {
            this.ipcCommand = ipcCommand;
        }
    }
}
