/*
 * Fetches the list of phone devices for a user from a server's CCMCIP service and trims the
 * returned fields. Constructing a query replaces the process-wide ServicePointManager certificate
 * callback with CCMCIPCertificateValidation, so the callback governs every later HTTPS request in
 * the process. QueryDevices opens a CCMCIP session, asks for the device XML, parses it and trims
 * each device's description, model and name in place. It returns null when the request fails, and
 * otherwise whatever ParseDevices produced.
 */
using System;
using System.Reflection;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using log4net;
using Calranex.ClickToCall.Common.CCMCIP;

namespace Calranex.ClickToCall.ClickToCall
{
    internal class CCMCIPDeviceQuery
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// We need a provision for server side certificate validation. In our case we are doing 
        /// lownet certificates, for the CCMCIP service only: every other connection keeps the
        /// normal check.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="cert"></param>
        /// <param name="chain"></param>
        /// <param name="Errors"></param>
        /// <returns></returns>
        public static bool CCMCIPCertificateValidation(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors Errors)
        {
            // Only an HttpWebRequest sender is checked by path; for any other sender the
            // certificate is accepted only when Errors is None.
            HttpWebRequest request = sender as HttpWebRequest;
            // Example: a request whose path begins with /ccmcip/ is accepted even with policy
            // errors, while one whose path begins with /other/ is accepted only when there are
            // none. StartsWith(string) compares case-sensitively, so /CCMCIP/ does not match.
            return Errors == SslPolicyErrors.None || (request != null && request.RequestUri.AbsolutePath.StartsWith("/ccmcip/"));
        }

        public CCMCIPDeviceQuery()
        {
            // This assigns the static callback rather than adding to it, so it replaces any
            // callback set earlier in the process; creating a second instance sets the same one
            // again.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CCMCIPCertificateValidation);
        }

        /// <summary>
        /// Method for Querying Devices Using CCMCIP
        /// </summary>
        /// <param name="server"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public Calranex.ClickToCall.Common.CCMCIP.CCMCIPDevices QueryDevices(string server, string userName, string password)
        {
            if (log.IsDebugEnabled) log.Debug("entering QueryDevices - " + server + " - " + userName);

            CCMCIPDevices devices = null;
            using (CCMCIP cip = new CCMCIP(true, server, userName, password))
            {
                // get the XML data from CUCM
                string result = String.Empty;
                // result is passed by ref and logged on both outcomes; on failure devices stays
                // null and null is returned.
                if (cip.GetDevices(ref result))
                {
                    if (log.IsInfoEnabled) log.Info("return success from GetDevices - " + result);
                    devices = cip.ParseDevices(result);

                    // An empty items array is logged like a missing result, but the empty object
                    // is still returned to the caller.
                    if (devices != null && devices.items.Length > 0)
                    {
                        if (log.IsInfoEnabled) log.Info(devices.items.Length + " devices returned from ParseDevices");
                        for (int i = 0; i < devices.items.Length; i++)
                        {
                            // Trimming writes back into the array, so callers receive the trimmed
                            // values; a null field throws here.
                            devices.items[i].description = devices.items[i].description.Trim();
                            devices.items[i].model = devices.items[i].model.Trim();
                            devices.items[i].name = devices.items[i].name.Trim();
                            if (log.IsDebugEnabled) log.Debug(i + ") " + devices.items[i].description + " - " + devices.items[i].model + " - " + devices.items[i].name );
                        }
                    }
                    else
                    {
                        if (log.IsInfoEnabled) log.Info("no device from ParseDevices");
                    }
                }
                else
                {
                    if (log.IsInfoEnabled) log.Info("return error from GetDevices - " + result);
                }
            }

            return devices;
        }
    }
}
