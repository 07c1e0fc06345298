/*
 * Checks the preferences side of the tray program: listing the user's phones from the call
 * manager, showing them in the preferences grid, checking an account password, and letting a
 * registry policy override the dial rules in the settings file. Tests that change the settings
 * file or the registry put them back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Calranex.ClickToCall.ClickToCall;
using Calranex.ClickToCall.Common.Core;
using Microsoft.Win32;
using Xunit;

namespace ClickToCall.Tests
{
    /// <summary>Preferences: account check, phone query and dial-rule policy.</summary>
    [Collection("Services")]
    public class PreferencesTests
    {
        private readonly ClickToCallForm tray;

        public PreferencesTests(CallManagerFixture services)
        {
            tray = services.Tray;
        }

        [Fact]
        public void RetrievePhonesDropsUpcAndUnsupportedPhonesAndSavesTheList()
        {
            ClickToCallConfig config = ClickToCallConfig.Instance;
            // The raw text is kept so the file can be restored exactly after
            // writeFullPhonesSettings rewrites it.
            string saved = File.ReadAllText(config.AppSettingsFile);
            QueryDevices devices = QueryDevices.Instance;
            try
            {
                // The arguments are two host names, a port, a user name and a password; the first
                // host is the one made unreachable below.
                devices.updateSettings("localhost", "localhost", "8080", "jdoe", "secret");
                var phones = devices.retrievePhones();
                Assert.Equal(new[] { "SEP001122334455", "SEP00AABBCCDDEE" }, phones.Select(p => p.deviceName));
                Assert.Equal(new[] { "Calranex 7965", "Calranex 7941" }, phones.Select(p => p.phoneType));
                devices.writeFullPhonesSettings();
                // The saved settings hold the same two phones.
                Assert.Equal(2, config.ReadAppSettings().usersPhones.Count);

                // CCMCIP unreachable: the WebDialer phones are listed without a type, UPC ones dropped by name.
                devices.updateSettings("nohost.invalid", "localhost", "8080", "jdoe", "secret");
                Assert.Equal(new[] { "SEP001122334455", "SEP00AABBCCDDEE", "CTIPORT1" }, devices.retrievePhones().Select(p => p.deviceName));
            }
            finally
            {
                File.WriteAllText(config.AppSettingsFile, saved);
                devices.reset();
            }
        }

        [Fact]
        public void ShownPreferencesListTheDeskPhonesInThePhoneGrid()
        {
            // An acknowledgement does not mean the form is filled, so the loop polls up to 50
            // times at 200 ms until the grid has at least two rows.
            Assert.Equal(IClickToCall_Messages.ACTION_ACK, TrayTests.Send(IClickToCall_Messages.SHOW_SETTINGS, ""));
            string[] rows = null;
            Form preferences = null;
            for (int i = 0; i < 50 && (rows == null || rows.Length < 2); i++)
            {
                Thread.Sleep(200);
                // The form and grid are read inside Invoke, on the tray's UI thread that owns
                // them.
                tray.Invoke(new Action(() =>
                {
                    preferences = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is PreferencesForm);
                    if (preferences == null)
                        return;
                    var grid = (DataGridView)preferences.Controls.Find("dataGridViewSoftPhones", true).Single();
                    // Each row except the new-row placeholder becomes
                    // "Alias|PhoneType|PhoneNumber", using the formatted value of the cell whose
                    // column is bound to that property, for example "Phone 1|Calranex 7965|5001".
                    rows = grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => string.Join("|",
                        new[] { "Alias", "PhoneType", "PhoneNumber" }.Select(c => r.Cells.Cast<DataGridViewCell>().Single(x => x.OwningColumn.DataPropertyName == c).FormattedValue))).ToArray();
                }));
            }
            tray.Invoke(new Action(() => preferences.Close()));
            Assert.Equal(new[] { "Phone 1|Calranex 7965|5001", "Phone 2|Calranex 7941|5003" }, rows);
        }

        [Fact]
        public void GetProfileRefusesAWrongPassword()
        {
            var info = new IpcCommandInfo("test", "", "", "", "");
            Assert.True(tray.isGetProfileSuccessful(info, "jdoe", "secret", "localhost"));
            // The wrong password returns false and also leaves a warning box; CloseWarningBox
            // reads its text and closes it.
            Assert.False(tray.isGetProfileSuccessful(info, "jdoe", "wrong", "localhost"));
            Assert.Equal("The user name or password is not correct.", TrayTests.CloseWarningBox(tray));
        }

        [Fact]
        public void DialRulePolicyOverridesTheSettingsFile()
        {
            const string keyName = @"Software\Policies\Calranex\Unified Communications\Dial Rules";
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName))
            {
                key.SetValue("OutsideLine", "8");
                key.SetValue("InternationalPrefix", "00");
                // The DWORD 0 turns DialingCodeConfigurable off.
                key.SetValue("DialingCodeConfigurable", 0, RegistryValueKind.DWord);
            }
            try
            {
                ClickToCallSettings settings = ClickToCallConfig.Instance.ReadAppSettings();
                Assert.Equal("8", settings.outsideLine);
                Assert.Equal("00", settings.internationalPrefix);
                // With the policy values present isDialingCodeConfigured reads true, and the
                // policy's 0 makes isDialingCodeConfigurable false.
                Assert.True(settings.isDialingCodeConfigured);
                Assert.False(settings.isDialingCodeConfigurable);
            }
            finally
            {
                // Deletes the whole Calranex policy tree, the parent of the key written above.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Policies\Calranex", false);
            }
            // Once the policy tree is gone, the override no longer applies.
            Assert.True(ClickToCallConfig.Instance.ReadAppSettings().isDialingCodeConfigurable);
        }
    }
}
