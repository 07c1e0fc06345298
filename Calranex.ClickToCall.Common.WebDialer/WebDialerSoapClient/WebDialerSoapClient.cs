#pragma warning disable 1591

namespace Calranex.ClickToCall.Common.WebDialer.WebDialerSoapClient {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WebdialerSoapServiceSoapBinding", Namespace="urn:WebdialerSoap")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(WDDeviceInfo))]
    public class WebdialerSoap : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Only the endpoint URL is set here; timeouts, credentials and other protocol settings
        /// keep the base-class defaults.
        /// </summary>
        public WebdialerSoap(string url)
        {
            Url = url;
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:makeCallSoap", RequestNamespace="urn:WebdialerSoap", ResponseNamespace="urn:WebdialerSoap")]

        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public CallResponse makeCallSoap(Credential cred, string dest, UserProfile prof) {
            // Arguments are passed by position and must follow the order of the method's
            // parameters, from which the SOAP message is built.
            object[] results = this.Invoke("makeCallSoap", new object[] {
                        cred,
                        dest,
                        prof});
            // The single return value sits at index 0 of the results array.
            return ((CallResponse)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginmakeCallSoap(Credential cred, string dest, UserProfile prof, System.AsyncCallback callback, object asyncState) {
            // Starts the same request without blocking; the callback runs on completion, and
            // asyncState is handed back through the IAsyncResult.
            return this.BeginInvoke("makeCallSoap", new object[] {
                        cred,
                        dest,
                        prof}, callback, asyncState);
        }

        /// <remarks/>
        public CallResponse EndmakeCallSoap(System.IAsyncResult asyncResult) {
            // Must receive the IAsyncResult returned by BeginmakeCallSoap; EndInvoke waits for the
            // reply if it has not yet arrived and rethrows any failure of the call.
            object[] results = this.EndInvoke(asyncResult);
            return ((CallResponse)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:endCallSoap", RequestNamespace="urn:WebdialerSoap", ResponseNamespace="urn:WebdialerSoap")]

        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public CallResponse endCallSoap(Credential cred, UserProfile prof) {
            // Sends only the credential and the profile, with no destination argument.
            // WebDialerClient never sets UserProfile's dontAutoClose or dontShowCallConf, so both
            // go out as false.
            object[] results = this.Invoke("endCallSoap", new object[] {
                        cred,
                        prof});
            return ((CallResponse)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginendCallSoap(Credential cred, UserProfile prof, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("endCallSoap", new object[] {
                        cred,
                        prof}, callback, asyncState);
        }

        /// <remarks/>
        public CallResponse EndendCallSoap(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CallResponse)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:getProfileSoap", RequestNamespace="urn:WebdialerSoap", ResponseNamespace="urn:WebdialerSoap")]

        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public GetConfigResponse getProfileSoap(Credential cred, string userid) {
            // The returned GetConfigResponse may have a null or empty deviceInfoList, and
            // WebDialerClient checks for both before copying.
            object[] results = this.Invoke("getProfileSoap", new object[] {
                        cred,
                        userid});
            return ((GetConfigResponse)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BegingetProfileSoap(Credential cred, string userid, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getProfileSoap", new object[] {
                        cred,
                        userid}, callback, asyncState);
        }

        /// <remarks/>
        public GetConfigResponse EndgetProfileSoap(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetConfigResponse)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:isClusterUserSoap", RequestNamespace="urn:WebdialerSoap", ResponseNamespace="urn:WebdialerSoap")]

        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public bool isClusterUserSoap(string userid) {
            object[] results = this.Invoke("isClusterUserSoap", new object[] {
                        userid});
            // The reply is unboxed to bool, so a missing value makes the unbox throw, which
            // IsClusterUser in WebDialerClient turns into false.
            return ((bool)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginisClusterUserSoap(string userid, System.AsyncCallback callback, object asyncState) {
            // Like the other Begin methods, this must be paired with EndisClusterUserSoap through
            // the returned IAsyncResult.
            return this.BeginInvoke("isClusterUserSoap", new object[] {
                        userid}, callback, asyncState);
        }

        /// <remarks/>
        public bool EndisClusterUserSoap(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("Credential", "urn:WebdialerSoap")]
    public class Credential {
        
        /// <remarks/>
        public string userID;
        
        /// <remarks/>
        public string password;
    }

    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("WDDeviceInfo", "urn:WebdialerSoap")]
    public class WDDeviceInfo {
        
        /// <remarks/>
        public string deviceName;

        /// <remarks/>
        public string[] lines;
    }

    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("GetConfigResponse", "urn:WebdialerSoap")]
    public class GetConfigResponse {
        
        /// <remarks/>
        public string description;

        /// <remarks/>
        public WDDeviceInfo[] deviceInfoList;
        
        /// <remarks/>
        public int responseCode;
    }

    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("CallResponse", "urn:WebdialerSoap")]
    public class CallResponse {

        /// <remarks/>
        public int responseCode;

        /// <remarks/>
        public string responseDescription;
    }

    /// <remarks/>
    [System.Xml.Serialization.SoapTypeAttribute("UserProfile", "urn:WebdialerSoap")]
    public class UserProfile {
        
        /// <remarks/>
        public string user;

        /// <remarks/>
        public string deviceName;

        /// <remarks/>
        public string lineNumber;
        
        /// <remarks/>
        public bool supportEM;

        /// <remarks/>
        public string locale;

        /// <remarks/>
        public bool dontAutoClose;

        /// <remarks/>
        public bool dontShowCallConf;
    }
}
