using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using Calranex.ClickToCall.ClickToCall;
using System.Text;
using System.Threading;
using Calranex.ClickToCall.Common;
using Calranex.ClickToCall.Common.CCMCIP;
using Calranex.ClickToCall.Common.Core;
using Calranex.ClickToCall.Common.WebDialer;
using Xunit;

namespace ClickToCall.Tests
{
    [Collection("Services")]
    public class ClientTests
    {
        private readonly CallManagerFixture callManager;
        private static readonly WebDialerCredential Jdoe = new WebDialerCredential { userId = "jdoe", password = "secret" };

        /// <summary>
        /// xUnit creates a new instance for each test, so this constructor runs before every test.
        /// </summary>
        public ClientTests(CallManagerFixture callManager)
        {
            this.callManager = callManager;
            // This callback is process-wide and accepts any certificate. It is set again for each
            // test, even if an earlier test replaced it.
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
        }

        private static WebDialerProfile Profile(string device, string line)
        {
            return new WebDialerProfile { userId = "jdoe", deviceName = device, lineNumber = line, locale = "English" };
        }

        [Fact]
        public void ComApiMakeCallReachesTheTrayProgramAsNewCall()
        {
            // CallReachingTray listens on the tray's IPC commander for up to 5 seconds while
            // MakeCall runs. It returns null if no NEW_CALL arrives in that time.
            IpcCommandInfo received = callManager.CallReachingTray(() => new ClickToCallCOMAPI().MakeCall("555 0100", "Mobile", "Ann Lee"));
            Assert.Equal("SMARTTAG", received.ClientType);
            // RequestTime is expected as eight digits, a dash and eight more digits, the same
            // shape as the WriteMessage timestamp in CoreIpcTests.
            Assert.Matches(@"^\d{8}-\d{8}$", received.RequestTime);
            Assert.Equal("Mobile", received.PhoneNumberType);
            Assert.Equal("Ann Lee", received.ContactName);
            for (int i = 0; i < 50 && !callManager.CallLog.Contains("dest=5550100"); i++)
                Thread.Sleep(200);
            Assert.Contains("dest=5550100", callManager.CallLog);
        }

        [Fact]
        public void WebDialerMakeCallIsLoggedAndEndCallEndsIt()
        {
            var client = new WebDialerClient("localhost:8080");
            var response = client.MakeCall("5550100", Jdoe, Profile("SEP001122334455", "5002"));
            Assert.Equal(WDRC_CALL.SUCCESS, response.code);
            Assert.Contains("device=SEP001122334455 line=5002 dest=5550100", callManager.CallLog);
            Assert.Equal(WDRC_CALL.SUCCESS, client.EndCall(Jdoe, Profile("SEP001122334455", "5002")).code);
            // The first EndCall ended the call, so a second EndCall on the same device and line is
            // expected to give CALL_FAILURE_ERROR.
            Assert.Equal(WDRC_CALL.CALL_FAILURE_ERROR, client.EndCall(Jdoe, Profile("SEP001122334455", "5002")).code);
        }

        [Fact]
        public void WebDialerRefusesWrongPasswordAndUnknownDevice()
        {
            var client = new WebDialerClient("localhost:8080");
            var wrong = new WebDialerCredential { userId = "jdoe", password = "guess" };
            Assert.Equal(WDRC_CALL.AUTH_ERROR, client.MakeCall("5550100", wrong, Profile("SEP001122334455", "5001")).code);
            Assert.Equal(WDRC_CALL.NO_DEVICE_OR_PARAMS_ERROR, client.MakeCall("5550100", Jdoe, Profile("SEP665544332211", "6001")).code);
            Assert.Equal(WDRC_CALL.NO_DEVICE_OR_PARAMS_ERROR, client.MakeCall("5550100", Jdoe, Profile("SEP001122334455", "6001")).code);
            Assert.Equal(WDRC_GETPROFILE.AUTH_ERROR, client.GetProfile(wrong, "jdoe").code);
            // Nothing listens on port 1. The client is expected to report WS_EXCEPTION as a code
            // rather than throw.
            Assert.Equal(WDRC_CALL.WS_EXCEPTION, new WebDialerClient("localhost:1").MakeCall("1", Jdoe, Profile("x", "1")).code);
        }

        [Fact]
        public void WebDialerGetProfileListsDevicesAndLines()
        {
            var client = new WebDialerClient("localhost:8080");
            var profile = client.GetProfile(Jdoe, "jdoe");
            Assert.Equal(WDRC_GETPROFILE.SUCCESS, profile.code);
            Assert.Equal(new[] { "SEP001122334455", "SEP00AABBCCDDEE", "UPCJDOE", "CTIPORT1" }, profile.devices.Select(d => d.name));
            Assert.Equal(new[] { "5001", "5002" }, profile.devices[0].lines);
            Assert.True(client.IsClusterUser("asmith"));
            Assert.False(client.IsClusterUser("nobody"));
        }

        [Fact]
        public void CcmcipListsDevicesAndReportsErrors()
        {
            // CCMCIP is disposable. The first argument is true in every call here.
            using (var cip = new CCMCIP(true, "localhost", "jdoe", "secret"))
            {
                string result = null;
                // GetDevices returns success as a bool and passes the raw reply out through
                // result. ParseDevices then turns that reply into items.
                Assert.True(cip.GetDevices(ref result));
                CCMCIPDevices devices = cip.ParseDevices(result);
                Assert.Equal("Calranex 7965", devices.items[0].model);
                Assert.Equal("Desk phone", devices.items[0].description);
                Assert.Equal(4, devices.items.Length);

                // A failed call still fills result, and GetErrorData pulls the message text out of
                // it.
                Assert.False(cip.CancelPreviewBackground("SEP665544332211", ref result));
                Assert.Equal("Unknown device SEP665544332211", cip.GetErrorData(result));
            }
            using (var cip = new CCMCIP(true, "localhost", "jdoe", "wrong"))
            {
                string result = null;
                Assert.False(cip.GetDevices(ref result));
                Assert.Equal("Authentication failed for user jdoe", cip.GetErrorData(result));
                // An authentication failure is not counted as an IP phone error.
                Assert.False(cip.IsIPPhoneError(result));

                // Changing Password on the same instance is enough for the next request to
                // succeed.
                cip.Password = "secret";
                Assert.True(cip.GetDevices(ref result));
            }
        }

        [Fact]
        public void DeviceQueryAcceptsTheSelfSignedCertificateForCcmcipOnly()
        {
            Assert.Equal(4, new CCMCIPDeviceQuery().QueryDevices("localhost", "jdoe", "secret").items.Length);
            // A plain WebClient is expected to be refused with TrustFailure after the device query
            // has run, even though the constructor's callback accepts every certificate.
            var refused = Assert.Throws<WebException>(() => new WebClient().DownloadString("https://localhost:8443/webdialer/services/WebdialerSoapService"));
            Assert.Equal(WebExceptionStatus.TrustFailure, refused.Status);
        }

        [Fact]
        public void CcmcipUploadsRingtoneAndWallpaper()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string tone = Path.Combine(folder, "My Tone.raw"), image = Path.Combine(folder, "beach.png"), icon = Path.Combine(folder, "beach_icon.png");
            File.WriteAllBytes(tone, new byte[] { 1, 2, 3, 4 });
            File.WriteAllBytes(image, new byte[] { 5, 6, 7 });
            File.WriteAllBytes(icon, new byte[] { 8, 9 });
            using (var cip = new CCMCIP(true, "localhost", "jdoe", "secret"))
            {
                string result = null;
                Assert.True(cip.SetRingtone(false, "SEP001122334455", tone, ref result));
                Assert.True(cip.SetWallpaper(false, "SEP001122334455", image, icon, ref result));
                Assert.True(cip.SetWallpaper(true, "SEP001122334455", image, icon, ref result));
                string device = Path.Combine(callManager.UploadFolder, "SEP001122334455");
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(Path.Combine(device, "setRingTone", "MyTone")));
                // With false, SetWallpaper is expected to store the icon under setBackground as
                // "beach_icon".
                Assert.Equal(new byte[] { 8, 9 }, File.ReadAllBytes(Path.Combine(device, "setBackground", "beach_icon")));
                Assert.True(File.Exists(Path.Combine(device, "setBackgroundPreview", "beach")));
                Assert.True(cip.CancelPreviewBackground("SEP001122334455", ref result));
                // Cancelling the preview is expected to remove the whole setBackgroundPreview
                // folder.
                Assert.False(Directory.Exists(Path.Combine(device, "setBackgroundPreview")));
            }
        }
    }
}
