/*
 * Turns caller-side credentials and profiles into WebDialer SOAP requests and maps the service
 * replies back into the program's own response types. The constructor picks one endpoint URL from
 * the server string and builds a single WebdialerSoap proxy, which every later call on the
 * instance reuses. Each call method copies its inputs into the SOAP types and presets a
 * WS_EXCEPTION code. It then overwrites the code and description from the reply; an exception
 * inside the try keeps that code and puts the exception message in the description.
 */
using System;

using Calranex.ClickToCall.Common.WebDialer.WebDialerSoapClient;
using Calranex.ClickToCall.Common.Core;

namespace Calranex.ClickToCall.Common.WebDialer {
    public class WebDialerClient
    {
        /// <summary>
        /// These port markers are searched for in the server string, and the match decides both the
        /// scheme and the service path.
        /// </summary>
        const string WDC_8080 = ":8080";
        const string WDC_8443 = ":8443";
        const string WDC_WDSS = "/webdialer/services/WebdialerSoapService";
        const string WDC_RPCR = "/wdsoap/servlet/rpcrouter";
        const string WDC_HTTP = "http://";
        const string WDC_HTTPS = "https://";
        /// <summary>
        /// Created once in the constructor and shared by every call on this instance.
        /// </summary>
        private WebdialerSoap soapClient;
        #region Public methods

        public WebDialerClient(String serverWithPort)
        {
            string wdUrl;
            if (serverWithPort.IndexOf(WDC_8080) > 0)
            {
                wdUrl = WDC_HTTP + serverWithPort + WDC_WDSS;
            }
            else if (serverWithPort.IndexOf(WDC_8443) > 0)
            {
                wdUrl = WDC_HTTPS + serverWithPort + WDC_WDSS;
            }
            else
            {
                wdUrl = WDC_HTTP + serverWithPort + WDC_RPCR;
            }
            soapClient = new WebdialerSoap(wdUrl);
        }

        public WebDialerResponse MakeCall(String destination, WebDialerCredential cred, WebDialerProfile prof)
        {
            WebDialerResponse resp = new WebDialerResponse();
            // Preset so that an exception inside the try still returns a code; only a reply
            // overwrites it.
            resp.code = WDRC_CALL.WS_EXCEPTION;
            // cred and prof are read outside the try, so a null argument throws to the caller
            // instead of becoming a WS_EXCEPTION response.
            Credential webDialCred = new Credential();
            webDialCred.userID = cred.userId;
            webDialCred.password = cred.password;
            UserProfile userProfile = new UserProfile();
            userProfile.deviceName = prof.deviceName;
            userProfile.lineNumber = prof.lineNumber;
            userProfile.locale = prof.locale;
            userProfile.supportEM = prof.supportEM;
            userProfile.user = prof.userId;
            try
            {
                CallResponse webDialResp = soapClient.makeCallSoap(webDialCred, destination, userProfile);
                // The integer is cast straight to the enum, which C# does not range-check, so a
                // code with no named member still passes through.
                resp.code = (WDRC_CALL)webDialResp.responseCode;
                resp.description = webDialResp.responseDescription;
            } catch (Exception ex)
            {
                resp.description = ex.Message;
            }
            return resp;
        }

        public WebDialerResponse EndCall(WebDialerCredential cred, WebDialerProfile prof)
        {
            WebDialerResponse resp = new WebDialerResponse();
            resp.code = WDRC_CALL.WS_EXCEPTION;
            Credential webDialCred = new Credential();
            webDialCred.userID = cred.userId;
            webDialCred.password = cred.password;
            UserProfile userProfile = new UserProfile();
            userProfile.deviceName = prof.deviceName;
            userProfile.lineNumber = prof.lineNumber;
            userProfile.locale = prof.locale;
            userProfile.supportEM = prof.supportEM;
            userProfile.user = prof.userId;
            try
            {
                CallResponse webDialResp = soapClient.endCallSoap(webDialCred, userProfile);
                resp.code = (WDRC_CALL)webDialResp.responseCode;
                resp.description = webDialResp.responseDescription;
            } catch (Exception ex)
            {
                resp.description = ex.Message;
            }
            return resp;
        }

        public WebDialerProfileResponse GetProfile(WebDialerCredential cred, String userId)
        {
            WebDialerProfileResponse resp = new WebDialerProfileResponse();
            resp.code = WDRC_GETPROFILE.WS_EXCEPTION;
            Credential webDialCred = new Credential();
            webDialCred.userID = cred.userId;
            webDialCred.password = cred.password;
            try
            {
                GetConfigResponse webDialResp = soapClient.getProfileSoap(webDialCred, userId);
                resp.code = (WDRC_GETPROFILE)webDialResp.responseCode;
                resp.description = webDialResp.description;
                // Devices are copied only on SUCCESS and only when the list is non-empty;
                // otherwise devices keeps whatever value the response type gave it.
                if (resp.code == WDRC_GETPROFILE.SUCCESS)
                {
                    if (webDialResp.deviceInfoList != null && webDialResp.deviceInfoList.Length > 0)
                    {
                        resp.devices = new WebDialerDeviceInfo[webDialResp.deviceInfoList.Length];
                        for (int i = 0; i < webDialResp.deviceInfoList.Length; i++)
                        {
                            resp.devices[i] = new WebDialerDeviceInfo();
                            resp.devices[i].name = webDialResp.deviceInfoList[i].deviceName;
                            // Lines are copied one by one into a new array, and a device with null
                            // or empty lines keeps lines unset. For example, two devices with 3
                            // and 0 lines give devices[0].lines of length 3 and leave
                            // devices[1].lines untouched.
                            if (webDialResp.deviceInfoList[i].lines != null && webDialResp.deviceInfoList[i].lines.Length > 0)
                            {
                                resp.devices[i].lines = new String[webDialResp.deviceInfoList[i].lines.Length];
                                for (int j = 0; j < webDialResp.deviceInfoList[i].lines.Length; j++)
                                {
                                    resp.devices[i].lines[j] = webDialResp.deviceInfoList[i].lines[j];
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex)
            {
                resp.description = ex.Message;
            }
            return resp;
        }

        /// <summary>
        /// Every exception is swallowed and false is returned, so false means either not a cluster
        /// user or a failed call.
        /// </summary>
        public bool IsClusterUser(String userId)
        {
            try
            {
                return soapClient.isClusterUserSoap(userId);
            } catch
            {
            }
            return false;
        }
        #endregion
    }
}
