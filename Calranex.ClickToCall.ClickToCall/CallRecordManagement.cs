using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

using log4net;

using Calranex.ClickToCall.Common.Core;

namespace Calranex.ClickToCall.ClickToCall
{
    /// <summary>
    /// Call Record
    /// </summary>
    public class CallRecord
    {
        public const string DEFAULT_COUNTER = "0";

        [XmlAttribute("Tag")]
        public string tag;

        [XmlAttribute("Name")]
        public string name;

        [XmlAttribute("PhoneType")]
        public string phoneType;

        [XmlAttribute("PhoneNumber")]
        public string phoneNumber;

        [XmlAttribute("LastCallDateTime")]
        public string lastCallDateTime;

        [XmlAttribute("Counter")]
        public string counter;

        public CallRecord()
        {
            tag = String.Empty;
            name = String.Empty;
            phoneType = String.Empty;
            phoneNumber = String.Empty;
            lastCallDateTime = String.Empty;
            counter = DEFAULT_COUNTER;
        }
    }

    /// <summary>
    /// Outbound Call Record Management Class
    /// </summary>
    public class OutboundCalls
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private const int MAX_CALLRECORDS = 10;     // the max number of in-memory call records

        /// <summary>
        /// delegate
        /// </summary>
        public delegate void OnOutboundCallsChanged();

        public event OnOutboundCallsChanged onOutboundCallsChanged;

        private ClickToCallConfig config = null;
        private Stack calls = null;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public OutboundCalls()
        {
            config = ClickToCallConfig.Instance;
            calls = Stack.Synchronized(new Stack(MAX_CALLRECORDS));
        }

        /// <summary>
        /// Calls Property
        /// </summary>
        public Stack Calls
        {
            get { return calls; }
        }

        /// <summary>
        /// Find Call Record in calls collection
        /// </summary>
        /// <param name="tag">contact record tag</param>
        /// <returns>call record or null</returns>
        public CallRecord FindCallRecord(string tag)
        {
            if (log.IsDebugEnabled) log.Debug("entering FindCallRecord - " + tag);

            CallRecord callRecord = null;

            IEnumerator myEnumerator = this.calls.GetEnumerator();
            // Always call MoveNext before accessing Current.
            while (myEnumerator.MoveNext())
            {
                CallRecord record = myEnumerator.Current as CallRecord;
                if (record.tag == tag)
                {
                    callRecord = myEnumerator.Current as CallRecord;
                    if (log.IsInfoEnabled) log.Info("matched tag with call record - " + tag);
                    break;
                }
            }

            return callRecord;
        }

        /// <summary>
        /// Write Call Record into XML file and call record Stack
        /// </summary>
        /// <param name="r"></param>
        public void WriteRecord(CallRecord r)
        {
            if (log.IsDebugEnabled) log.Debug("entering WriteRecord - " + r.tag);

            string filePath = System.IO.Path.Combine(config.UserOutboundCallPath, r.tag);
            filePath += ".xml";  // add extension .xml

            int newCounter = 0;    // int value of current call record counter

            if (File.Exists(filePath))
            {
                if (log.IsInfoEnabled) log.Info("record already exists, go through records to remove matched record - " + filePath);
                CallRecord existingRecord = ReadRecord(filePath);

                try
                {
                    // increment counter
                    try
                    {
                        newCounter = int.Parse(existingRecord.counter);
                    }
                    catch
                    {
                        if (log.IsErrorEnabled) log.Error("parsing outbound call record fails in WriteRecord.");
                    }

                    // set counter (increment the counter in record)
                    if (calls.Count > 0)
                    {
                        object[] arrayCalls = calls.ToArray();
                        calls.Clear();  // remove outbound call record, wanna add it back later

                        for (int i = arrayCalls.Length - 1; i >= 0; i--)
                        {
                            CallRecord r1 = (CallRecord)arrayCalls[i];

                            if (r1.tag != r.tag)    // no match call record found, make a copy
                            {
                                calls.Push(r1);     // add it back
                            }
                            else    // match record found, remove it to insert a new one into the Stack
                            {
                                if (log.IsInfoEnabled) log.Info("match record found, remove it from the list ");
                            }
                        }
                    }
                }
                catch
                {
                    if (log.IsErrorEnabled) log.Error("update record failed - " + filePath);
                }
            }
            else    // new record
            {
                if (log.IsInfoEnabled) log.Info("new number, create new record");

                if (calls.Count == MAX_CALLRECORDS) // reach MAX_CALLRECORDS, remove the OLDEST call
                {
                    if (log.IsInfoEnabled) log.Info("MAX_CALLRECORDS number reached, remove the oldest call");
                    object[] arrayCalls = calls.ToArray();
                    calls.Clear();  // remove outbound call record, wanna remove the first

                    for (int i = 8; i >= 0; i--)    // leave out the oldest
                    {
                        calls.Push(arrayCalls[i] as CallRecord);    // add it back
                    }
                }
            }

            // write the file
            newCounter++;
            r.counter = newCounter.ToString();

            calls.Push(r);  // put it in the Stack
            if (log.IsDebugEnabled) log.Debug("push call record into stack");

            // write xml file
            try
            {
                if (log.IsDebugEnabled) log.Debug("write record into file");

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(CallRecord));
                using (TextWriter writer = new StreamWriter(filePath))
                    xmlSerializer.Serialize(writer, r);
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled) log.Error("write call record failed - " + e.Message);
            }

            if (onOutboundCallsChanged != null)
            {
                if (log.IsInfoEnabled) log.Info("outbound call record changed, fire event to notify");
                onOutboundCallsChanged();
            }
        }

        /// <summary>
        /// Read individual carrier call record from XML file
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>CallRecord</returns>
        public CallRecord ReadRecord(string filePath)
        {
            if (log.IsDebugEnabled) log.Debug("entering ReadRecord - " + filePath);

            if(!File.Exists(filePath))
            {
                if(log.IsWarnEnabled) log.Warn("file does not exist - " + filePath);
                return null;
            }

            CallRecord r = null;

            try 
            {
                XmlSerializer xmldes = new XmlSerializer(typeof(CallRecord));      
                using (FileStream fs = new FileStream(filePath, FileMode.Open))
                    r = xmldes.Deserialize(fs) as CallRecord;
            }
            catch
            {
                if (log.IsErrorEnabled) log.Error("failed to read call record - " + filePath);
            }
            finally
            {
                if (r != null)
                {
                    if (r.tag == null) r.tag = string.Empty;
                    if (r.name == null) r.name = string.Empty;
                    if (r.phoneType == null) r.phoneType = string.Empty;
                    if (r.phoneNumber == null) r.phoneNumber = string.Empty;
                    if (r.lastCallDateTime == null) r.lastCallDateTime = string.Empty;
                    if (r.counter == null) r.counter = CallRecord.DEFAULT_COUNTER;
                }
            }
            return r;
        }

        /// <summary>
        /// Read outbound call records from XML file and push them into a Stack
        /// Keep MAX_CALLRECORDS only, and remove the rest
        /// </summary>
        /// <returns>total of call records in Stack</returns>
        public int ReadRecords()
        {
            if (log.IsDebugEnabled) log.Debug("entering ReadRecords");

            calls.Clear();  // remove outbound call record, wanna add it back later

            DirectoryInfo outboundCallDir = new DirectoryInfo(config.UserOutboundCallPath);
            FileInfo[] files = outboundCallDir.GetFiles("*.xml");
            FilesDateComparer comparer = new FilesDateComparer(true);
            Array.Sort(files, comparer);

            int maxRecordsToDelete = (files.Length - OutboundCalls.MAX_CALLRECORDS);

            if(log.IsInfoEnabled) log.Info(files.Length + " records under " + outboundCallDir.Name);
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo record = files[i];

                if (i >= maxRecordsToDelete)
                {
                    if (System.IO.File.Exists(record.FullName))
                    {
                        CallRecord r = this.ReadRecord(record.FullName);
                        if (r != null) calls.Push(r);
                    }
                }
                else    // to delete extra records which are greater than MAX_CALLRECORDS, beginning from the oldest record
                {
                    try
                    {
                        this.RemoveRecord(record.FullName);
                        if (log.IsInfoEnabled) log.Info("remove record - " + record.FullName);
                    }
                    catch
                    {
                        if (log.IsErrorEnabled) log.Error("unable to remove record - " + record.FullName);
                    }
                }
            }

            if (calls.Count > 0 && onOutboundCallsChanged != null)
            {
                if (log.IsInfoEnabled) log.Info("outbound call record changed, fire event to notify");
                onOutboundCallsChanged();
            }

            if (log.IsDebugEnabled) log.Debug(calls.Count + " records loaded");
            return calls.Count;
        }

        /// <summary>
        /// Remove Record
        /// </summary>
        /// <param name="filePath"></param>
        public void RemoveRecord(string filePath)
        {
            if (log.IsDebugEnabled) log.Debug("entering RemoveRecord - " + filePath);
            if (File.Exists(filePath)) File.Delete(filePath);
        }

        /// <summary>
        /// Remove All Records
        /// </summary>
        public void RemoveRecords()
        {
            if (log.IsDebugEnabled) log.Debug("entering RemoveRecords");

            calls.Clear();  // remove outbound call records

            DirectoryInfo outboundCallDir = new DirectoryInfo(config.UserOutboundCallPath);
            FileInfo[] files = outboundCallDir.GetFiles("*.xml");

            for (int i = 0; i < files.Length; i++)
            {
                FileInfo record = files[i];

                try
                {
                    this.RemoveRecord(record.FullName);
                    if (log.IsInfoEnabled) log.Info("remove record - " + record.FullName);
                }
                catch
                {
                    if (log.IsErrorEnabled) log.Error("unable to remove record - " + record.FullName);
                }
            }

            if (onOutboundCallsChanged != null)
            {
                if (log.IsInfoEnabled) log.Info("outbound call record changed, fire event to notify");
                onOutboundCallsChanged();
            }
        }
    }
}
