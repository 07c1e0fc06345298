/*
 * Exercises the tray program through the ways a call reaches it, an IPC message on loopback port
 * 9004 or an HTTP request. It checks the call log, the outbound call record, dial-rule rewriting
 * and the warning boxes for refused calls. Helpers send a message and wait for the reply, poll the
 * call log, apply settings for one test and restore the file, and find and close the tray's
 * warning box. Send and CloseWarningBox are also used by the preferences tests. Other tests call
 * private methods by reflection to check the registry keys written at start and the temp files
 * cleared at exit.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Calranex.ClickToCall.ClickToCall;
using Calranex.ClickToCall.Common.Core;
using Microsoft.Win32;
using Xunit;

namespace ClickToCall.Tests
{
    /// <summary>The tray program (006), run in this process against the call-manager stand-in.</summary>
    [Collection("Services")]
    public class TrayTests
    {
        private readonly CallManagerFixture services;
        private readonly ClickToCallForm tray;
        private readonly ClickToCallConfig config = ClickToCallConfig.Instance;

        public TrayTests(CallManagerFixture services)
        {
            this.services = services;
            tray = services.Tray;
        }

        /// <summary>
        /// Sends one message the way the smart tag does and returns the message type of the first
        /// reply, which callers compare with ACTION_ACK. The number, type and name go as UTF-8
        /// bytes, and the message only when one is given.
        /// </summary>
        internal static int Send(int messageType, string number, string type = "", string name = "", string message = null)
        {
            var client = new IpcFlatmapClient(new IPEndPoint(IPAddress.Loopback, 9004));
            int answer = 0;
            var acknowledged = new ManualResetEvent(false);
            // The handler is attached before Open so that a quick reply is not missed; Set and
            // WaitOne order the write of answer before the test thread reads it.
            client.onFlatmapMessageReceived += (c, t, map) => { answer = t; acknowledged.Set(); };
            Assert.True(client.Open());
            var map1 = new FlatmapList();
            map1.Add(IClickToCall_Params.CLIENT_TYPE, "SMARTTAG");
            map1.Add(IClickToCall_Params.REQUEST_TIME, DateTime.Now.ToString("yyyyMMdd-HHmmssff"));
            map1.Add(IClickToCall_Params.PHONE_NUMBER, Encoding.UTF8.GetBytes(number));
            map1.Add(IClickToCall_Params.PHONE_NUMBER_TYPE, Encoding.UTF8.GetBytes(type));
            map1.Add(IClickToCall_Params.CONTACT_NAME, Encoding.UTF8.GetBytes(name));
            if (message != null)
                map1.Add(IClickToCall_Params.MESSAGE, message);
            Assert.True(client.Write(messageType, map1));
            // Waits up to 10 seconds; getting no reply fails the test.
            Assert.True(acknowledged.WaitOne(10000));
            return answer;
        }

        private void WaitForCallLog(string expected)
        {
            // Polls up to 50 times at 200 ms, about ten seconds.
            for (int i = 0; i < 50 && !services.CallLog.Contains(expected); i++)
                Thread.Sleep(200);
            Assert.Contains(expected, services.CallLog);
        }

        /// <summary>
        /// Changes the stored settings for one test, then writes back the file's original text in
        /// finally, even if the test throws, so later tests see the same file.
        /// </summary>
        private void WithSettings(Action<ClickToCallSettings> change, Action test)
        {
            string saved = File.ReadAllText(config.AppSettingsFile);
            ClickToCallSettings settings = config.ReadAppSettings();
            change(settings);
            config.WriteAppSettings(settings);
            try { test(); }
            finally { File.WriteAllText(config.AppSettingsFile, saved); }
        }

        /// <summary>Waits for the tray program's warning box, closes it and returns its text.</summary>
        internal static string CloseWarningBox(ClickToCallForm tray)
        {
            Form box = null;
            for (int i = 0; i < 50 && box == null; i++)
            {
                Thread.Sleep(200);
                // The box is matched by type name and looked up on the tray's UI thread.
                tray.Invoke(new Action(() => box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")));
            }
            Assert.NotNull(box);
            string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            tray.Invoke(new Action(box.Close));
            return text;
        }

        [Fact]
        public void NewCallFromIpcIsAcknowledgedDialedAndRecorded()
        {
            // "(555) 014-2" is cleaned to 5550142 before dialing, and the record file below is
            // named after the cleaned number.
            Assert.Equal(IClickToCall_Messages.ACTION_ACK, Send(IClickToCall_Messages.NEW_CALL, "(555) 014-2", "Mobile", "Ann Lee"));
            WaitForCallLog("device=SEP00AABBCCDDEE line=5003 dest=5550142");
            string record = Path.Combine(config.UserOutboundCallPath, "5550142.xml");
            for (int i = 0; i < 25 && !File.Exists(record); i++)
                Thread.Sleep(200);
            CallRecord first = new OutboundCalls().ReadRecord(record);
            Assert.Equal("Ann Lee", first.name);
            Assert.Equal("Mobile", first.phoneType);

            // A second call to the same number updates the same record, so its counter grows by
            // one.
            Send(IClickToCall_Messages.NEW_CALL, "5550142", "Mobile", "Ann Lee");
            // A fixed 1.5 s pause gives the tray time to rewrite the record.
            Thread.Sleep(1500);
            Assert.Equal((int.Parse(first.counter) + 1).ToString(), new OutboundCalls().ReadRecord(record).counter);
        }

        [Fact]
        public void LeadingPlusIsReplacedByTheDialRules()
        {
            WithSettings(s => { s.outsideLine = "9"; s.internationalPrefix = "011"; s.isDialingCodeConfigured = true; }, () =>
            {
                Send(IClickToCall_Messages.NEW_CALL, "+44 (0)20 7946 0001");
                WaitForCallLog("dest=9011442079460001");
            });
        }

        [Fact]
        public void InvalidDialStringIsRefused()
        {
            // 33 digits is one over the 32-character limit.
            string tooLong = new string('5', 33);
            Send(IClickToCall_Messages.NEW_CALL, tooLong);
            Assert.Equal(tooLong + " cannot be converted to a Valid Dial Number", CloseWarningBox(tray));
            Thread.Sleep(1500);
            Assert.DoesNotContain("dest=" + tooLong, services.CallLog);
        }

        [Fact]
        public void RefusedCallShowsTheWebDialerErrorInAWarningBox()
        {
            Send(IClickToCall_Messages.NEW_CALL, "--");     // cleans to nothing: the stand-in answers "no device or params"
            Assert.Equal("The selected phone or line was not found. Please check your phone in Preferences.", CloseWarningBox(tray));
        }

        [Fact]
        public void WrongPasswordPlacesNoCall()
        {
            string credentials = File.ReadAllText(config.CredSettingsFile);
            // Swaps the stored USPW value for another one, so the next call uses a wrong password;
            // the original text is written back in finally.
            File.WriteAllText(config.CredSettingsFile, credentials.Replace("USPW=\"c2VjcmV0\"", "USPW=\"d3Jvbmc=\""));
            try
            {
                Send(IClickToCall_Messages.NEW_CALL, "5550177");
                Assert.Equal("The user name or password is not correct.", CloseWarningBox(tray));
                Thread.Sleep(2000);
                Assert.DoesNotContain("dest=5550177", services.CallLog);
            }
            finally
            {
                File.WriteAllText(config.CredSettingsFile, credentials);
            }
        }

        [Fact]
        public void RestRequestMakesTheCall()
        {
            // The reply echoes the number as it was sent, while the call log holds the cleaned
            // digits.
            string answer = new WebClient().DownloadString("http://localhost:22222/REST/Phone?number=555-0188");
            Assert.Contains("calling 555-0188", answer);
            WaitForCallLog("dest=5550188");
        }

        [Fact]
        public void OtherIpcMessagesAreAcknowledgedAndHandled()
        {
            Assert.Equal(IClickToCall_Messages.ACTION_ACK, Send(IClickToCall_Messages.ADD_CONTACT, "5550155", "cell", "Bob Ray"));
            Thread.Sleep(1000);
            // Takes the last matching .vcf in directory order; the type "cell" turns into the
            // "tel;cell:" line.
            string vcard = Directory.GetFiles(config.UserDataPath, "*.vcf").Select(File.ReadAllText).Last(t => t.Contains("5550155"));
            Assert.Contains("fn:Bob Ray", vcard);
            Assert.Contains("tel;cell:5550155", vcard);

            Assert.Equal(IClickToCall_Messages.ACTION_ACK, Send(IClickToCall_Messages.SHOW_ABOUTBOX, ""));
            Thread.Sleep(1000);
            tray.Invoke(new Action(() =>
            {
                Form about = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "AboutBox");
                // The about box is found by type name on the UI thread and closed once its version
                // label is checked.
                Assert.Contains("7.0.13.2", about.Controls.Find("labelVersion", true).Single().Text);
                about.Close();
            }));
            // A LOG message carries its text in the MESSAGE field.
            Assert.Equal(IClickToCall_Messages.ACTION_ACK, Send(IClickToCall_Messages.LOG, "", message: "hello"));
        }

        [Fact]
        public void StartWritesThePersonaMenuDefaultsWhenOfficeHasNoValues()
        {
            const string office = @"Software\Microsoft\Office\12.0";
            // Records whether the HKLM Office key was missing, so cleanup deletes it only if this
            // test created it.
            bool created = Registry.LocalMachine.OpenSubKey(office) == null;
            Registry.LocalMachine.CreateSubKey(office).Close();
            try
            {
                // createPersonaMenuKeys is private and static, so it is called by reflection with
                // no target object.
                typeof(ClickToCallForm).GetMethod("createPersonaMenuKeys", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                using (RegistryKey persona = Registry.CurrentUser.OpenSubKey(office + @"\Common\PersonaMenu"))
                    Assert.Equal(1, persona.GetValue("SmartTags"));
                using (RegistryKey im = Registry.CurrentUser.OpenSubKey(office + @"\Outlook\IM"))
                    Assert.Equal(2, im.GetValue("EnablePresence"));
            }
            finally
            {
                // Cleanup removes the whole HKCU Office tree and the two HKLM subkeys; passing
                // false for throwOnMissingSubKey stops a missing key from throwing.
                Registry.CurrentUser.DeleteSubKeyTree(office, false);
                Registry.LocalMachine.DeleteSubKeyTree(office + @"\Common\PersonaMenu", false);
                Registry.LocalMachine.DeleteSubKeyTree(office + @"\Outlook\IM", false);
                if (created)
                    Registry.LocalMachine.DeleteSubKeyTree(office, false);
            }
        }

        [Fact]
        public void ExitClearsTheTempFiles()
        {
            string temp = Path.Combine(config.UserTempPath, "preview.png");
            string vcard = Path.Combine(config.UserDataPath, "1.vcf");
            File.WriteAllText(temp, "x");
            File.WriteAllText(vcard, "begin:vcard");
            // ClearTempFiles runs on the UI thread. It has to delete the temp file and the data
            // folder's .vcf while keeping the outbound call folder.
            tray.Invoke(new Action(() => typeof(ClickToCallForm).GetMethod("ClearTempFiles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tray, null)));
            Assert.False(File.Exists(temp));
            Assert.False(File.Exists(vcard));
            Assert.True(Directory.Exists(config.UserOutboundCallPath));
        }
    }
}
