/*
 * Opens a phone number in Outlook by writing a minimal vCard file to the user data folder and
 * launching the Outlook executable with that file. The executable path is worked out once in the
 * constructor from the registry install root of the first Outlook version found, falling back to
 * the bare file name.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using Calranex.ClickToCall.Common.Core;

namespace Calranex.ClickToCall.ClickToCall
{
    public class ContactHelper
    {
        private const String OL12_PATH = @"SOFTWARE\Microsoft\Office\12.0\Outlook\InstallRoot";
        private const String OL11_PATH = @"SOFTWARE\Microsoft\Office\11.0\Outlook\InstallRoot";
        private const String OL10_PATH = @"SOFTWARE\Microsoft\Office\10.0\Outlook\InstallRoot";
        private const String OL09_PATH = @"SOFTWARE\Microsoft\Office\9.0\Outlook\InstallRoot";

        private const String OL_EXE = "OUTLOOK.EXE";

        private ClickToCallConfig config;

        /// <summary>
        /// Stays the bare executable name when no install root is found, which leaves Process.Start
        /// to locate it.
        /// </summary>
        private String outlookPath = OL_EXE;

        public ContactHelper()
        {
            config = ClickToCallConfig.Instance;

            String officePath = GetOutlookPath();
            if (officePath != null && officePath.Length > 0)
                this.outlookPath = Path.Combine(officePath, ContactHelper.OL_EXE);
        }

        /// <summary>
        /// Tries Office versions 12.0, 11.0, 10.0 and 9.0 in that order under HKEY_LOCAL_MACHINE
        /// and reads the Path value of the first key that exists. Any exception, such as a key with
        /// no Path value, ends the search and returns what was read so far, normally the empty
        /// string.
        /// </summary>
        private String GetOutlookPath()
        {
            String officedir = String.Empty;
            RegistryKey rk = Registry.LocalMachine;
            try
            {
                rk = rk.OpenSubKey(OL12_PATH, false);
                if (rk != null)
                    officedir = rk.GetValue("Path").ToString();
                else
                {
                    // A failed OpenSubKey left rk null, so the root key has to be reloaded before
                    // the next attempt.
                    rk = Registry.LocalMachine;
                    rk = rk.OpenSubKey(OL11_PATH, false);
                    if (rk != null)
                        officedir = rk.GetValue("Path").ToString();
                    else
                    {
                        rk = Registry.LocalMachine;
                        rk = rk.OpenSubKey(OL10_PATH, false);
                        if (rk != null)
                            officedir = rk.GetValue("Path").ToString();
                        else
                        {
                            rk = Registry.LocalMachine;
                            rk = rk.OpenSubKey(OL09_PATH, false);
                            if (rk != null)
                                officedir = rk.GetValue("Path").ToString();
                        }
                    }
                }
                rk.Close();
            }
            catch
            {
                if (rk != null)
                    rk.Close();
            }

            return officedir;
        }

        private String WriteVCard(String contactName, String phoneNumberType, String phoneNumber)
        {
            if ( phoneNumber == null || phoneNumber.Length == 0 ) { return String.Empty; }

            // The file name is the current tick count, for example 638000000000000000.vcf, so two
            // cards written in the same tick share a path.
            String vCardPath = Path.Combine(config.UserDataPath, DateTime.Now.Ticks.ToString() + ".vcf");
            try
            {
                // CreateNew throws if the file already exists, so a file with the same name is
                // removed first.
                if (File.Exists(vCardPath))
                    File.Delete(vCardPath);

                FileStream fs = new FileStream(vCardPath, FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine("begin:vcard");
                if ( contactName != null && contactName.Length > 0 ) 
                    sw.WriteLine("fn:" + contactName);
                // The type becomes the tel parameter and defaults to work when missing, so ('Ann',
                // '', '100') writes fn:Ann and tel;work:100.
                if ( phoneNumberType != null && phoneNumberType.Length > 0 ) { 
                    sw.WriteLine("tel;" + phoneNumberType + ":" + phoneNumber);
                } else { 
                    sw.WriteLine("tel;work:" + phoneNumber);
                }
                sw.WriteLine("end:vcard");
                sw.Flush();
                sw.Close();
            }
            catch
            {
                // Any I/O failure yields an empty path, which ShowOutlookContactForm treats as
                // nothing to open.
                return String.Empty;
            }

            return vCardPath;
        }

        public void ShowOutlookContactForm(String contactName, String phoneNumberType, String phoneNumber)
        {
            String vCardPath = WriteVCard(contactName, phoneNumberType, phoneNumber);

            // An empty path covers both a missing number and a failed write, and in either case no
            // process starts. The path is quoted so that folders with spaces stay one argument.
            if (vCardPath != null && vCardPath.Length > 0)
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo(outlookPath, "/v \""
                                                            + vCardPath + "\"");
                Process.Start(processStartInfo);
            }

        }

    }
}
