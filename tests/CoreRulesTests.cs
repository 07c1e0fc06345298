/*
 * Checks shared core rules without the tray program: how DialNumberFormatter cleans and validates
 * dial strings, that ClickToCallConfig leaves readable default settings under AppData, and how
 * Locale turns a registry value into an LCID. The locale test writes under HKLM and deletes the
 * key in a finally block, so it needs write access to that hive.
 */
using System;
using System.IO;
using System.Xml;
using Calranex.ClickToCall.Common.Core;
using Calranex.ClickToCall.Common.Core.Utilities;
using Calranex.ClickToCall.Common.i18n;
using Microsoft.Win32;
using Xunit;

namespace ClickToCall.Tests
{
    public class CoreRulesTests
    {
        /// <summary>
        /// Each row is input then expected output. Spaces, brackets, dots, dashes and a "%20"
        /// escape drop out, "(0)" after a country code goes, and a separate "Tel" or "Telephone:"
        /// word goes. Letters map to keypad digits, so "TEL555" becomes 8, 3, 5 then 555, and
        /// "FLOWERS" becomes 3569377.
        /// </summary>
        [Theory]
        [InlineData("+44 (0)20 7946", "+44207946")]
        [InlineData("555%20123", "555123")]
        [InlineData("Tel 555-01.00", "5550100")]
        [InlineData("Telephone: 555", "555")]
        [InlineData("Tel +44 20 7946 0001", "+442079460001")]
        [InlineData("TEL555", "835555")]
        [InlineData("1-800-FLOWERS", "18003569377")]
        public void FormatToValidStringCleansDialStrings(string input, string expected)
        {
            Assert.Equal(expected, DialNumberFormatter.GetInstance().FormatToValidString(input));
        }

        [Fact]
        public void IsValidDialStringAcceptsUpTo32DialCharactersAndOnePlus()
        {
            // "+" plus 31 digits is 32 characters and passes, while 33 digits fail. "*" and "#"
            // count as dial characters, but a second "+" or a letter fails.
            var formatter = DialNumberFormatter.GetInstance();
            Assert.True(formatter.IsValidDialString("+" + new string('1', 31)));
            Assert.False(formatter.IsValidDialString(new string('1', 33)));
            Assert.True(formatter.IsValidDialString("*86#"));
            Assert.False(formatter.IsValidDialString("++1"));
            Assert.False(formatter.IsValidDialString("555a"));
        }

        [Fact]
        public void ConfigWritesDefaultFilesIntoFreshAppData()
        {
            Assert.NotNull(AppData.Folder);
            var config = ClickToCallConfig.Instance;
            Assert.StartsWith(AppData.Folder, config.UserAppPath);
            foreach (string file in new[] { config.PhoneSettingsFile, config.SmartTagRulesFile, config.PhonesFile })
            {
                Assert.True(File.Exists(file), file);
                new XmlDocument().Load(file);
            }
            Assert.NotEmpty(config.ReadPhoneSettings().models);
            Assert.NotEmpty(config.ReadUnsupportedPhones().phones);
            Assert.NotEmpty(config.ReadSmartTagRules().rules);
            Assert.True(Directory.Exists(config.UserOutboundCallPath));
            Assert.True(Directory.Exists(config.UserLogPath));
        }

        [Fact]
        public void LocaleReadsLanguageLcidAndFallsBackTo1033()
        {
            const string keyName = @"SOFTWARE\Calranex\ClickToCall";
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyName))
                key.SetValue("Language", "1036");
            try
            {
                Assert.Equal(1036, Locale.Instance.ClickToCallLocaleValue);
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyName))
                    key.SetValue("Language", "not a number");
                Assert.Equal(1033, Locale.Instance.ClickToCallLocaleValue);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(keyName, false);
            }
            // With the key deleted the value also falls back to 1033, so the three asserts hold
            // only if each read of ClickToCallLocaleValue looks at the registry again.
            Assert.Equal(1033, Locale.Instance.ClickToCallLocaleValue);
        }
    }
}
