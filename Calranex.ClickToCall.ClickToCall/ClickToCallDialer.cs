/*
 * Wraps the web dialer client so that placing a call, ending it and fetching a user profile are
 * each built from the stored application settings. Each of these methods rereads the settings,
 * builds a credential and a device profile from them, logs the request without the password and
 * hands it to the matching base method. The constructor also installs a certificate check for
 * HTTPS connections, and a separate helper reports whether a process with a given name is running.
 */
using System;
using System.Net.Security;
using Calranex.ClickToCall.Common.WebDialer;
using Calranex.ClickToCall.Common.Core;
using log4net;
using System.ServiceModel;
using System.Net;
using System.Diagnostics;

namespace Calranex.ClickToCall.ClickToCall
{
    public class ClickToCallDialer : WebDialerClient
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Accepts a server certificate only when SslPolicyErrors is None, so a name mismatch, a
        /// missing certificate or a chain error rejects the connection.
        /// </summary>
        public bool clickToCallCertificateValidation(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }
        private delegate void onErrorNotifierDelegate(String errorString);

        /// <summary>
        /// Settings singleton; each method calls ReadAppSettings itself, so changed settings apply
        /// from the next request without creating a new dialer.
        /// </summary>
        private ClickToCallConfig config = null;

        public ClickToCallDialer(string serverAndPort)
            : base(serverAndPort) { 
            log.Debug("ClickToCallDialer  server and port" + serverAndPort);
            config = ClickToCallConfig.Instance;
            // ServerCertificateValidationCallback is a static, AppDomain-wide property, so every
            // new dialer replaces any earlier callback for all HTTPS connections in the process,
            // not only for this client.
            ServicePointManager.ServerCertificateValidationCallback = clickToCallCertificateValidation;
        }
        
        /// <summary>
        /// Declared with new, so it hides the base member instead of overriding it: code that holds
        /// this object as a WebDialerClient calls the base overloads and skips the settings lookup.
        /// </summary>
        public new WebDialerResponse MakeCall(String destination)
        {
            ClickToCallSettings cfgSettings = config.ReadAppSettings();

            WebDialerCredential webDialerCredential = new WebDialerCredential();
            webDialerCredential.userId = cfgSettings.userName;
            webDialerCredential.password = cfgSettings.decodedAppPassword;

            WebDialerProfile webDialerProfile = new WebDialerProfile();
            webDialerProfile.deviceName = cfgSettings.deviceName;
            // "EM Line" is a settings placeholder rather than a real line number, so it is sent as
            // blank here and in EndCall.
            if ( cfgSettings.lineNumber.Equals("EM Line") ) {
                webDialerProfile.lineNumber = ""; //Line Number must be blank if using EM Login
            } else {
                webDialerProfile.lineNumber = cfgSettings.lineNumber;
            }
            webDialerProfile.userId = cfgSettings.userName;
            webDialerProfile.supportEM = cfgSettings.emDevice;

            // The password is left out of the log line, and the IsInfoEnabled test avoids building
            // the string when Info logging is off.
            if (log.IsInfoEnabled)
                log.Info("MakeCall: user(" + webDialerCredential.userId + ") to(" + destination
                        + ") with profile(" + webDialerProfile.userId + ";" + webDialerProfile.deviceName
                        + ";" + webDialerProfile.lineNumber + ";" + webDialerProfile.supportEM + ")" );

            return base.MakeCall(destination, webDialerCredential, webDialerProfile);
        }
        
        /// <summary>
        /// Builds exactly the same credential and profile as MakeCall, including blanking the EM
        /// Line placeholder, so any change there must be mirrored here.
        /// </summary>
        public new WebDialerResponse EndCall()
        {
            ClickToCallSettings cfgSettings = config.ReadAppSettings();

            WebDialerCredential webDialerCredential = new WebDialerCredential();
            webDialerCredential.userId = cfgSettings.userName;
            webDialerCredential.password = cfgSettings.decodedAppPassword;

            WebDialerProfile webDialerProfile = new WebDialerProfile();
            webDialerProfile.deviceName = cfgSettings.deviceName;
            webDialerProfile.lineNumber = cfgSettings.lineNumber.Equals("EM Line") ? "" : cfgSettings.lineNumber;
            webDialerProfile.userId = cfgSettings.userName;
            webDialerProfile.supportEM = cfgSettings.emDevice;

            if (log.IsInfoEnabled)
                log.Info("EndCall: user(" + webDialerCredential.userId + ") with profile(" + webDialerProfile.userId + ";" + webDialerProfile.deviceName
                        + ";" + webDialerProfile.lineNumber + ";" + webDialerProfile.supportEM + ")");

            return base.EndCall(webDialerCredential, webDialerProfile);
        }
        
        /// <summary>
        /// Unlike MakeCall and EndCall, this sends the line number as stored, so an EM Line setting
        /// is not blanked here.
        /// </summary>
        public new WebDialerProfileResponse GetProfile()
        {
            ClickToCallSettings cfgSettings = config.ReadAppSettings();

            WebDialerCredential webDialerCredential = new WebDialerCredential();
            webDialerCredential.userId = cfgSettings.userName;
            webDialerCredential.password = cfgSettings.decodedAppPassword;

            WebDialerProfile webDialerProfile = new WebDialerProfile();
            webDialerProfile.deviceName = cfgSettings.deviceName;
            webDialerProfile.lineNumber = cfgSettings.lineNumber;
            webDialerProfile.userId = cfgSettings.userName;
            webDialerProfile.supportEM = true;  //always true when checking to update Helper with EM support

            if (log.IsInfoEnabled)
                log.Info("GetProfile: user(" + webDialerCredential.userId + ") with profile(" + webDialerProfile.userId + ";" + webDialerProfile.deviceName
                        + ";" + webDialerProfile.lineNumber + ";" + webDialerProfile.supportEM + ")");

            return base.GetProfile(webDialerCredential, webDialerProfile.userId);
        }

        /// <summary>
        /// Works like GetProfile() except that the credential and user id come from the arguments
        /// rather than from settings; device name and line number are still read from settings.
        /// </summary>
        public new WebDialerProfileResponse GetProfile(string userName, string password)
        {
            ClickToCallSettings cfgSettings = config.ReadAppSettings();

            WebDialerCredential webDialerCredential = new WebDialerCredential();
            webDialerCredential.userId = userName;
            webDialerCredential.password = password;

            WebDialerProfile webDialerProfile = new WebDialerProfile();
            webDialerProfile.deviceName = cfgSettings.deviceName;
            webDialerProfile.lineNumber = cfgSettings.lineNumber;
            webDialerProfile.userId = userName;
            webDialerProfile.supportEM = true;  //always true when checking to update Helper with EM support

            if (log.IsInfoEnabled)
                log.Info("GetProfile: user(" + webDialerCredential.userId + ") with profile(" + webDialerProfile.userId + ";" + webDialerProfile.deviceName
                        + ";" + webDialerProfile.lineNumber + ";" + webDialerProfile.supportEM + ")");

            return base.GetProfile(webDialerCredential, webDialerProfile.userId);
        }
        /// <summary>
        /// Only the running process name is lowercased, so name must already be lowercase to match.
        /// The test is a substring match, so 'outlook' is true for OUTLOOK and for any process
        /// whose name contains it. Returns at the first match and false when none matches.
        /// </summary>
        public Boolean IsProcessOpen(string name)
        {
            //here we're going to get a list of all running processes on
            //the computer
            Process[] processlist = Process.GetProcesses();
            for (int i = 0; i < processlist.Length; i++)
            {
                Process theprocess = processlist[i];
                if (theprocess.ProcessName.ToLower().Contains(name))
                {
                    //if the process is found to be running then we
                    //return a true
                    return true;
                }
            }
            //otherwise we return a false
            return false;
        }
    }
}
