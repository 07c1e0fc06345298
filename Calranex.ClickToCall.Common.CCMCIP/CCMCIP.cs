/*
 * Sends personalization requests to a phone-system server over HTTP or HTTPS. It can list a user's
 * devices, upload a ringtone or wallpaper and either set or preview it, and cancel a wallpaper
 * preview. The constructor fixes the endpoint URL and a Basic Authorization header, and the
 * Server, UserName and Password setters rebuild them; every request method reads these two fields,
 * so a change takes effect on the next call. GetDevices posts a bare XML body, while the other
 * three methods build a multipart/form-data body in memory from the boundary and part-header
 * helpers, with the XML command as the first part. Each request method returns true only for an
 * HTTP 200 reply and passes back the reply body, the error body or an exception message through
 * its ref string, which ParseDevices, GetErrorData and IsIPPhoneError can then read.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using System.Xml;

namespace Calranex.ClickToCall.Common.CCMCIP
{
	/// <summary>
	/// Holds one server's settings as plain strings; each public request method creates and
	/// finishes its own HttpWebRequest, so no setup call is needed beyond the constructor.
	/// </summary>
	public class CCMCIP : System.IDisposable
	{
		#region Private Members

		/// <summary>
		/// The {0} scheme, {1} host and {2} port placeholders are filled in the constructor.
		/// </summary>
		private const string CCMCIP_SERVER_URL = "{0}://{1}:{2}/ccmcip/Personalization";
		/// <summary>
		/// Command templates for the form field named xml: {0} is the device name (the user name in
		/// GetDevices), and the later slots take the stripped file names.
		/// </summary>
		private const string SET_BACKGROUND_XML = "<setBackground><deviceName>{0}</deviceName><background><image>{1}</image><icon>{2}</icon></background></setBackground>";
		private const string SET_RINGTONE_XML = "<setRingTone><deviceName>{0}</deviceName><ringTone>{1}</ringTone></setRingTone>";
		private const string PREVIEW_BACKGROUND_XML = "<setBackgroundPreview><deviceName>{0}</deviceName><image>{1}</image></setBackgroundPreview>";
		private const string PREVIEW_RINGTONE_XML = "<setRingTonePreview><deviceName>{0}</deviceName><ringTone>{1}</ringTone></setRingTonePreview>";
		private const string GET_DEVICES_XML = "<getDevices><user>{0}</user></getDevices>";
		private const string CANCEL_PREVIEW_BACKGROUND_XML = "<cancelBackgroundPreview><deviceName>{0}</deviceName></cancelBackgroundPreview>";
		/// <summary>
		/// Fallback names used when a path yields no usable name, either because extracting the
		/// name throws or because nothing is left after characters are stripped.
		/// </summary>
		private const string DEFAULT_WALLPAPER_NAME = "wallpaper";
		private const string DEFAULT_ICON_NAME = "wallpaper_icon";
		private const string DEFAULT_RINGTONE_NAME = "ringtone";

		/// <summary>
		/// _server, _userName and _password keep the caller's values, while _url and _authData are
		/// the derived values that every request actually sends.
		/// </summary>
		private string	_server = string.Empty;
		private string	_userName = string.Empty;
		private string	_password = string.Empty;
		private string	_encodedPassword = string.Empty;
		private string	_url = string.Empty;
		private string	_authData = string.Empty;
        #endregion

        #region Serializable Classes
        /// <summary>
        /// Target of GetErrorData: XmlSerializer maps the public fields type and data to child
        /// elements of the same names, and with no XmlRoot attribute it expects a root element
        /// named errorResponse.
        /// </summary>
        [Serializable()]
        public class errorResponse
        {
            public string type;
            public string data;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Construct a CCMCIP class.  It will use HTTPS to connect to the CCM if thart parameter is set
        /// otherwise it will use HTTP.
        /// </summary>
        /// <param name="https">Use HTTP or HTTPS</param>
        /// <param name="server">Ip address or name of the CCM Publisher</param>
        /// <param name="userName">CCMAdministrator user name</param>
        /// <param name="password">CCMAdministrator password</param>
        public CCMCIP(bool https, string server, string userName, string password)
		{
            // No argument is checked: a null password makes Encoding.ASCII.GetBytes throw here,
            // while a server name that cannot form a URI only fails later, when a request calls
            // new Uri(_url).
            _server = server;
            _userName = userName;
            _password = password;

            // HTTPS uses port 8443 and HTTP uses port 8080. Both share the same
            // /ccmcip/Personalization path; the Server setter puts its host into _url.
            if (https)
                _url = string.Format(CCMCIP_SERVER_URL, "https", _server, 8443);
            else
                _url = string.Format(CCMCIP_SERVER_URL, "http", _server, 8080);

            // Any non-ASCII password character becomes '?' before the Base64 step. For example the
            // password abc gives YWJj, so for user admin the joined text is admin:YWJj, not
            // admin:abc.
            _encodedPassword = Convert.ToBase64String(Encoding.ASCII.GetBytes(password));
            _authData = userName + ":" + _encodedPassword;

            // UTF-8 is used for the joined string, while the password alone went through ASCII, so
            // non-ASCII user names keep their bytes.
			byte[] byTemp = Encoding.UTF8.GetBytes(_authData);
            // The whole user:encoded-password string is Base64-encoded again and then prefixed
            // with Basic, which is the Authorization header form of HTTP Basic authentication.
            _authData = Convert.ToBase64String(byTemp);
            // Setting UserName or Password later rebuilds the header (BuildAuthData).
            _authData = "Basic " + _authData;
		}
		#endregion

        #region Dispose the class
        /// <summary>
        /// Releases nothing: the class holds only strings, and its request and response objects
        /// exist only inside each call.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Get/Set the IP address or name of the CCM Publisher
        /// </summary>
        public string Server
		{
			get {return _server;}
			set {_server = value; _url = new UriBuilder(_url) { Host = value }.Uri.AbsoluteUri;}
		}
        /// <summary>
        /// Get/Set the CCM Administrator user name
        /// </summary>
		public string UserName
		{
			get {return _userName;}
			// Each setter calls BuildAuthData so that _authData always matches the stored user
			// name and password.
			set {_userName = value; BuildAuthData();}
		}
        /// <summary>
        /// Get/Set the CCM Administrator password
        /// </summary>
		public string Password
		{
			get {return _password;}
			set {_password = value; BuildAuthData();}
		}

        /// <summary>
        /// Rebuilds the Authorization header as the constructor does, from the current user name
        /// and password.
        /// </summary>
        private void BuildAuthData()
        {
            // Must produce the same bytes as the constructor's steps; any change to the header
            // format has to be made in both places.
            _encodedPassword = Convert.ToBase64String(Encoding.ASCII.GetBytes(_password));
            _authData = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(_userName + ":" + _encodedPassword));
        }
		#endregion

        #region GetDevices
        /// <summary>
        /// Get device list
        /// </summary>
        /// <param name="responseString">CCMCIP success response and device data or error</param>
        /// <returns>success or failure</returns>
        public bool GetDevices(ref string responseString)
		{	
			// Stays false unless the server answers 200, but responseString is still filled on
			// every path.
			bool response = false;    // HTTP success or failed
			string result = string.Empty;

            try
            {
                // The stored user name, not a device, is the query key, and this body goes out as
                // plain text/xml rather than as multipart.
                string requestString = string.Format(GET_DEVICES_XML, _userName);

                // Create the web request

                HttpWebRequest httpRequest = null;

                Uri address = new Uri(_url);
                // Create and initialize the web request
                httpRequest = HttpWebRequest.Create(address) as HttpWebRequest;
                // Add an Authorization header
                httpRequest.Headers["Authorization"] = _authData;
                // POST with keep-alive off, so the connection closes after this single reply.
                httpRequest.Method = "POST";
                httpRequest.KeepAlive = false;
                // Sends the body without waiting for a 100 Continue reply. The setting is on the
                // ServicePoint shared for this address, so it also affects other requests to the
                // same host and port.
                httpRequest.ServicePoint.Expect100Continue = false;

                // ContentLength must be set before GetRequestStream and must match the bytes
                // written below. Both come from UTF-8, so the count agrees with the array that is
                // written.
                httpRequest.ContentType = "text/xml";
                //Add the length of the XML data .
                httpRequest.ContentLength = Encoding.UTF8.GetByteCount(requestString);

                //Open the request and update the server

                Stream httpRequestStream = httpRequest.GetRequestStream();
                using (httpRequestStream)
                {
                    UTF8Encoding encoding = new UTF8Encoding();
                    byte[] bytes = encoding.GetBytes(requestString);
                    httpRequestStream.Write(bytes, 0, bytes.Length);
                }
                //Read the response from the response stream from the server
                HttpWebResponse httpResponse = httpRequest.GetResponse() as HttpWebResponse;
                using (httpResponse)
                {
                    // Error statuses arrive as WebException rather than here, so this test only
                    // separates 200 from other success codes such as 204, which return false
                    // together with their body.
                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                        response = true;

                    Stream httpResponseStream = httpResponse.GetResponseStream();
                    using (httpResponseStream)
                    {
                        // The body is always decoded as UTF-8, whatever charset the response
                        // headers name.
                        using (StreamReader reader = new StreamReader(httpResponseStream,
                            System.Text.Encoding.UTF8))
                        {
                            result = reader.ReadToEnd();
                            httpResponse.Close();
                        }
                    }
                }
            }
            catch (System.Net.WebException webException)
            {
                // Handle a httpRequest exception
                try
                {
                    // For HTTP error statuses the server's reply body is still read from the
                    // exception's response. If there is no response, for example on a DNS failure,
                    // the exception's message is returned instead.
                    HttpWebResponse httpResponse = webException.Response as HttpWebResponse;
                    using (httpResponse)
                    {
                        Stream httpResponseStream = httpResponse.GetResponseStream();
                        using (httpResponseStream)
                        {
                            using (StreamReader reader = new StreamReader(httpResponseStream,
                                System.Text.Encoding.UTF8))
                            {
                                result = reader.ReadToEnd();
                                httpResponse.Close();
                            }
                        }
                    }
                }
                catch
                {
                    result = webException.Message;
                }
            }
            catch (Exception ex)
            {
                // Non-web failures end here, such as a URI that cannot be formed from the server
                // name, and the method then returns false with the exception message.
                result = ex.Message;
            }

            // The ref argument is always overwritten, and it is an empty string if nothing was
            // read.
            responseString = result;
            return response;
		}
        #endregion

        #region Ringtone
        /// <summary>
        /// Upload and apply a new ringtone from a wav file.
        /// </summary>
        /// <param name="previewMode">Preview only</param>
        /// <param name="deviceName">Target Device Name for the image</param>
        /// <param name="ringtonePath">Path to a wav file</param>
        /// <param name="responseString">CCMCIP success or error XML</param>
        /// <returns></returns>
        public bool SetRingtone(bool previewMode, string deviceName, string ringtonePath, ref string responseString)
		{	
			// Same result rules as GetDevices: true only for a 200 reply, with the text always
			// passed back through responseString.
			bool success = false;			// HTTP success or failed
			string result = string.Empty;
            string ringtoneName = string.Empty;
            
            try
            {
                // The file name without folder or extension becomes the uploaded name; e.g.
                // C:\tones\My Song;1.wav gives My Song;1, which becomes MySong1 after the
                // replacements below.
                ringtoneName = Path.GetFileNameWithoutExtension(ringtonePath);
            }
            catch
            {
                ringtoneName = DEFAULT_RINGTONE_NAME;
            }

            // A null path or a path ending in a separator yields a null or empty name, which falls
            // back to the default.
            if((ringtoneName == null) || (ringtoneName.Length < 1))
                ringtoneName = DEFAULT_RINGTONE_NAME;
            else
            {
                try
                {
                    // Space, &, %, + and ; are removed, and the same stripped name goes into both
                    // the XML command and the file part's filename, so the two always agree.
                    ringtoneName = ringtoneName.Replace(" ", "");
                    ringtoneName = ringtoneName.Replace("&", "");
                    ringtoneName = ringtoneName.Replace("%", "");
                    ringtoneName = ringtoneName.Replace("+", "");
                    ringtoneName = ringtoneName.Replace(";", "");
                }
                catch
                {
                    ringtoneName = DEFAULT_RINGTONE_NAME;
                }
            }

            // Checked again because stripping can empty the name: a file named +;.wav leaves
            // nothing, and the name becomes ringtone.
            if ((ringtoneName == null) || (ringtoneName.Length < 1))
                ringtoneName = DEFAULT_RINGTONE_NAME;

            try
            {
                // Create the XML string for the method
                string xmlRequestString;
                // Preview and apply differ only in the XML command; the multipart body below is
                // built the same way for both.
                if (previewMode)
                    xmlRequestString = string.Format(PREVIEW_RINGTONE_XML, deviceName, ringtoneName);
                else
                    xmlRequestString = string.Format(SET_RINGTONE_XML, deviceName, ringtoneName);
    
                // Create the web request

                HttpWebRequest httpRequest = null;

                Uri address = new Uri(_url);

                // Create and initialize the web request
                httpRequest = HttpWebRequest.Create(address) as HttpWebRequest;
                // Add an Authorization header
                httpRequest.Headers["Authorization"] = _authData;
                httpRequest.Method = "POST";
                httpRequest.KeepAlive = false;
                httpRequest.ServicePoint.Expect100Continue = false;

                // Grows by exactly the bytes written to msOut at each step, so it equals
                // msOut.Length once the body is complete. Its value at this point, zero, is the
                // offset passed to GenerateBoundaryString.
                long lContentLength = 0;

                //Determine Request Headers
                string requestBoundary = GenerateBoundaryString(lContentLength);
                string strContentType = GenerateRequestHeader(requestBoundary);
                httpRequest.ContentType = strContentType;
                //Open the Stream
                MemoryStream msOut = new MemoryStream();

                // Body layout: --boundary CRLF, XML part headers, XML command, CRLF --boundary
                // CRLF, file part headers, file bytes, CRLF --boundary-- CRLF. The boundary is
                // ASCII hex, so ASCII and UTF-8 give the same bytes here.
                byte[] bytesBlockSeperator = Encoding.ASCII.GetBytes("--" + requestBoundary + "\r\n");
                msOut.Write(bytesBlockSeperator, 0, bytesBlockSeperator.Length);
                lContentLength = lContentLength + bytesBlockSeperator.Length;

                string XMLPartHeader = GenerateXMLPartHeader();
                byte[] bytesXMLPartHeader = Encoding.UTF8.GetBytes(XMLPartHeader);
                msOut.Write(bytesXMLPartHeader, 0, bytesXMLPartHeader.Length);
                lContentLength = lContentLength + bytesXMLPartHeader.Length;

                byte[] bytesXMLString = Encoding.UTF8.GetBytes(xmlRequestString);
                msOut.Write(bytesXMLString, 0, bytesXMLString.Length);
                lContentLength = lContentLength + bytesXMLString.Length;

                byte[] bytesCRLF = Encoding.ASCII.GetBytes("\r\n--" + requestBoundary + "\r\n");
                msOut.Write(bytesCRLF, 0, bytesCRLF.Length);
                lContentLength = lContentLength + bytesCRLF.Length;

                // The form field is named ringer, and its filename is the stripped name rather
                // than the file's real name.
                string strFilePartHeader = GenerateFilePartHeader(ringtoneName, "ringer");
                byte[] bytesFilePartHeader = Encoding.UTF8.GetBytes(strFilePartHeader);
                msOut.Write(bytesFilePartHeader, 0, bytesFilePartHeader.Length);
                lContentLength = lContentLength + bytesFilePartHeader.Length;

                // Opened only after the XML part is built. A missing or locked file throws here,
                // before GetRequestStream, so nothing is sent and the method returns false with
                // the exception message.
                FileStream fsInput = new FileStream(ringtonePath, FileMode.Open, FileAccess.Read);
                byte[] bytesTemp = new byte[1024];
                int nBytesRead = 0;
                // Copies the file in 1024-byte chunks and counts only the bytes actually read; a
                // 2500-byte file adds 1024, 1024 and 452.
                while ((nBytesRead = fsInput.Read(bytesTemp, 0, bytesTemp.Length)) != 0)
                {
                    msOut.Write(bytesTemp, 0, nBytesRead);
                    lContentLength = lContentLength + nBytesRead;
                }
                fsInput.Close();

                //Final serperator
                byte[] bytesFinalBlockSeperator = Encoding.ASCII.GetBytes("\r\n--" + requestBoundary + "--\r\n");
                // Two hyphens after the boundary mark this as the closing delimiter that ends the
                // last part.
                msOut.Write(bytesFinalBlockSeperator, 0, bytesFinalBlockSeperator.Length);
                lContentLength = lContentLength + bytesFinalBlockSeperator.Length;

                // Set before GetRequestStream; the value must equal bytesInBuffer.Length, the
                // number of bytes written next.
                httpRequest.ContentLength = lContentLength;
                // Rewinds so the whole body can be read back into one array and sent in a single
                // write.
                msOut.Position = 0;
                byte[] bytesInBuffer = new byte[msOut.Length];
                msOut.Read(bytesInBuffer, 0, bytesInBuffer.Length);
                msOut.Close();
                //Open the request and update the server

                Stream httpRequestStream = httpRequest.GetRequestStream();
                httpRequestStream.Write(bytesInBuffer, 0, bytesInBuffer.Length);
                httpRequestStream.Close();
                //Read the response from the response stream from the server
                HttpWebResponse httpResponse = httpRequest.GetResponse() as HttpWebResponse;
                using (httpResponse)
                {
                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                        success = true;

                    Stream httpResponseStream = httpResponse.GetResponseStream();
                    using (httpResponseStream)
                    {
                        using (StreamReader reader = new StreamReader(httpResponseStream,
                            System.Text.Encoding.UTF8))
                        {
                            result = reader.ReadToEnd();
                            httpResponse.Close();
                        }
                    }
                }
            }
            catch (System.Net.WebException webException)
            {
                // Handle a httpRequest exception
                try
                {
                    // Same recovery as in GetDevices: the server's error body if the exception
                    // carries a response, otherwise the exception message.
                    HttpWebResponse httpResponse = webException.Response as HttpWebResponse;
                    using (httpResponse)
                    {
                        Stream httpResponseStream = httpResponse.GetResponseStream();
                        using (httpResponseStream)
                        {
                            using (StreamReader reader = new StreamReader(httpResponseStream,
                                System.Text.Encoding.UTF8))
                            {
                                result = reader.ReadToEnd();
                                httpResponse.Close();
                            }
                        }
                    }
                }
                catch
                {
                    result = webException.Message;
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }

            responseString = result;
            return success;
		}
        #endregion

        #region Wallpaper
        /// <summary>
        /// Upload and apply a new wallpaper with a corresponding icon.
        /// </summary>
        /// <param name="previewMode">Preview only</param>
        /// <param name="deviceName">Target Device Name for the image</param>
        /// <param name="imagePath">Path to a JPEG or PNG image</param>
        /// <param name="iconPath">Path to a PNG icon</param>
        /// <param name="responseString">CCMCIP success or error XML</param>
        /// <returns></returns>
        public bool SetWallpaper(bool previewMode, string deviceName, string imagePath, string iconPath, 
            ref string responseString)
		{	
			bool success = false;			// HTTP success or failed
			string result = string.Empty;
            string wallpaperName = string.Empty;

            try
            {
                // The image name and the icon name each go through the same extraction, stripping
                // and fallback steps as the ringtone name.
                wallpaperName = Path.GetFileNameWithoutExtension(imagePath);
            }
                catch
            {
                wallpaperName = DEFAULT_WALLPAPER_NAME;
            }

            if((wallpaperName == null) || (wallpaperName.Length < 1))
                wallpaperName = DEFAULT_WALLPAPER_NAME;
            else
            {
                try
                {
                    wallpaperName = wallpaperName.Replace(" ", "");
                    wallpaperName = wallpaperName.Replace("&", "");
                    wallpaperName = wallpaperName.Replace("%", "");
                    wallpaperName = wallpaperName.Replace("+", "");
                    wallpaperName = wallpaperName.Replace(";", "");
                }
                catch
                {
                    wallpaperName = DEFAULT_WALLPAPER_NAME;
                }
            }

            if((wallpaperName == null) || (wallpaperName.Length < 1))
                wallpaperName = DEFAULT_WALLPAPER_NAME;

            string iconName = string.Empty;

            try
            {
                // In preview mode the icon path is never read. The name is blanked here and then
                // replaced by the default, but it is never sent, because the preview command and
                // body carry no icon.
                if (previewMode == true)
                    iconName = string.Empty;
                else
                    iconName = Path.GetFileNameWithoutExtension(iconPath);
            }
            catch
            {
                iconName = DEFAULT_ICON_NAME;
            }

            if((iconName == null) || (iconName.Length < 1))
                iconName = DEFAULT_ICON_NAME;
            else
            {
                try
                {
                    iconName = iconName.Replace(" ", "");
                    iconName = iconName.Replace("&", "");
                    iconName = iconName.Replace("%", "");
                    iconName = iconName.Replace("+", "");
                    iconName = iconName.Replace(";", "");
                }
                catch
                {
                    iconName = DEFAULT_ICON_NAME;
                }
            }

            if((iconName == null) || (iconName.Length < 1))
                iconName = DEFAULT_ICON_NAME;

            try
            {
                // Create the XML string for the method
                string xmlRequestString;
                // PREVIEW_BACKGROUND_XML has slots only for the device and the image, so only the
                // full command passes iconName, as {2}.
                if (previewMode)
                    xmlRequestString = string.Format(PREVIEW_BACKGROUND_XML, deviceName, wallpaperName);
                else
                    xmlRequestString = string.Format(SET_BACKGROUND_XML, deviceName, wallpaperName, iconName);
    
                // Create the web request

                HttpWebRequest httpRequest = null;

                Uri address = new Uri(_url);

                // Create and initialize the web request
                httpRequest = HttpWebRequest.Create(address) as HttpWebRequest;
                // Add an Authorization header
                httpRequest.Headers["Authorization"] = _authData;
                httpRequest.Method = "POST";
                httpRequest.KeepAlive = false;
                httpRequest.ServicePoint.Expect100Continue = false;

                long lContentLength = 0;

                //Determine Request Headers
                string requestBoundary = GenerateBoundaryString(lContentLength);
                string strContentType = GenerateRequestHeader(requestBoundary);
                httpRequest.ContentType = strContentType;
                //Open the Stream
                MemoryStream msOut = new MemoryStream();

                byte[] bytesBlockSeperator = Encoding.ASCII.GetBytes("--" + requestBoundary + "\r\n");
                msOut.Write(bytesBlockSeperator, 0, bytesBlockSeperator.Length);
                lContentLength = lContentLength + bytesBlockSeperator.Length;

                string XMLPartHeader = GenerateXMLPartHeader();
                byte[] bytesXMLPartHeader = Encoding.UTF8.GetBytes(XMLPartHeader);
                msOut.Write(bytesXMLPartHeader, 0, bytesXMLPartHeader.Length);
                lContentLength = lContentLength + bytesXMLPartHeader.Length;

                byte[] bytesXMLString = Encoding.UTF8.GetBytes(xmlRequestString);
                msOut.Write(bytesXMLString, 0, bytesXMLString.Length);
                lContentLength = lContentLength + bytesXMLString.Length;

                byte[] bytesCRLF = Encoding.ASCII.GetBytes("\r\n--" + requestBoundary + "\r\n");
                msOut.Write(bytesCRLF, 0, bytesCRLF.Length);
                lContentLength = lContentLength + bytesCRLF.Length;

                // The image part uses the form field name image.
                string imageStrFilePartHeader = GenerateFilePartHeader(wallpaperName, "image");
                byte[] bytesImageFilePartHeader = Encoding.UTF8.GetBytes(imageStrFilePartHeader);
                msOut.Write(bytesImageFilePartHeader, 0, bytesImageFilePartHeader.Length);
                lContentLength = lContentLength + bytesImageFilePartHeader.Length;

                FileStream fsInput = new FileStream(imagePath, FileMode.Open, FileAccess.Read);
                byte[] bytesTemp = new byte[1024];
                int nBytesRead = 0;
                while ((nBytesRead = fsInput.Read(bytesTemp, 0, bytesTemp.Length)) != 0)
                {
                    msOut.Write(bytesTemp, 0, nBytesRead);
                    lContentLength = lContentLength + nBytesRead;
                }
                fsInput.Close();

                // Only the full set adds a second file part, named icon, which is separated from
                // the image bytes by the same middle delimiter, bytesCRLF. iconPath is opened only
                // here, so a bad icon path causes a failure only when not previewing.
                if (previewMode == false)
                {
                    msOut.Write(bytesCRLF, 0, bytesCRLF.Length);
                    lContentLength = lContentLength + bytesCRLF.Length;

                    string iconStrFilePartHeader = GenerateFilePartHeader(iconName, "icon");
                    byte[] bytesIconFilePartHeader = Encoding.UTF8.GetBytes(iconStrFilePartHeader);
                    msOut.Write(bytesIconFilePartHeader, 0, bytesIconFilePartHeader.Length);
                    lContentLength = lContentLength + bytesIconFilePartHeader.Length;
                    FileStream fsInput2 = new FileStream(iconPath, FileMode.Open, FileAccess.Read);

                    // bytesTemp is reused from the image copy, but only nBytesRead bytes of each
                    // chunk are written, so leftover image bytes never reach the body.
                    nBytesRead = 0;
                    while ((nBytesRead = fsInput2.Read(bytesTemp, 0, bytesTemp.Length)) != 0)
                    {
                        msOut.Write(bytesTemp, 0, nBytesRead);
                        lContentLength = lContentLength + nBytesRead;
                    }
                    fsInput2.Close();
                }

                //Final serperator
                byte[] bytesFinalBlockSeperator = Encoding.ASCII.GetBytes("\r\n--" + requestBoundary + "--\r\n");
                msOut.Write(bytesFinalBlockSeperator, 0, bytesFinalBlockSeperator.Length);
                lContentLength = lContentLength + bytesFinalBlockSeperator.Length;

                httpRequest.ContentLength = lContentLength;
                msOut.Position = 0;
                byte[] bytesInBuffer = new byte[msOut.Length];
                msOut.Read(bytesInBuffer, 0, bytesInBuffer.Length);
                msOut.Close();
                //Open the request and update the server

                Stream httpRequestStream = httpRequest.GetRequestStream();
                httpRequestStream.Write(bytesInBuffer, 0, bytesInBuffer.Length);
                httpRequestStream.Close();
                //Read the response from the response stream from the server
                HttpWebResponse httpResponse = httpRequest.GetResponse() as HttpWebResponse;
                using (httpResponse)
                {
                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                        success = true;

                    Stream httpResponseStream = httpResponse.GetResponseStream();
                    using (httpResponseStream)
                    {
                        using (StreamReader reader = new StreamReader(httpResponseStream,
                            System.Text.Encoding.UTF8))
                        {
                            result = reader.ReadToEnd();
                            httpResponse.Close();
                        }
                    }
                }
            }
            catch (System.Net.WebException webException)
            {
                // Handle a httpRequest exception
                try
                {
                    HttpWebResponse httpResponse = webException.Response as HttpWebResponse;
                    using (httpResponse)
                    {
                        Stream httpResponseStream = httpResponse.GetResponseStream();
                        using (httpResponseStream)
                        {
                            using (StreamReader reader = new StreamReader(httpResponseStream,
                                System.Text.Encoding.UTF8))
                            {
                                result = reader.ReadToEnd();
                                httpResponse.Close();
                            }
                        }
                    }
                }
                catch
                {
                    result = webException.Message;
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }

            responseString = result;
            return success;
		}
        #endregion
        #region CancelPreviewBackground
        /// <summary>
        /// Cancel previews on the phone - after uploading a theme
        /// </summary>
        /// <param name="deviceName">Target device name the previews are pending for</param>
        /// <param name="responseString">CCMCIP success or XML error response</param>
        /// <returns></returns>
        public bool CancelPreviewBackground(string deviceName, ref string responseString)
		{	
			bool success = false;			// HTTP success or failed
			string result = string.Empty;
            
            try
            {
                // Create the XML string for the method
                string xmlRequestString = string.Format(CANCEL_PREVIEW_BACKGROUND_XML, deviceName);
    
                // Create the web request

                HttpWebRequest httpRequest = null;

                Uri address = new Uri(_url);

                // Create and initialize the web request
                httpRequest = HttpWebRequest.Create(address) as HttpWebRequest;
                // Add an Authorization header
                httpRequest.Headers["Authorization"] = _authData;
                httpRequest.Method = "POST";
                httpRequest.KeepAlive = false;
                httpRequest.ServicePoint.Expect100Continue = false;

                long lContentLength = 0;

                //Determine Request Headers
                string requestBoundary = GenerateBoundaryString(lContentLength);
                string strContentType = GenerateRequestHeader( requestBoundary );
                httpRequest.ContentType = strContentType;
                //Open the Stream
                MemoryStream msOut = new MemoryStream();

                byte[] bytesBlockSeperator = Encoding.ASCII.GetBytes("--" + requestBoundary + "\r\n");
                msOut.Write(bytesBlockSeperator, 0, bytesBlockSeperator.Length);
                lContentLength = lContentLength + bytesBlockSeperator.Length;

                string XMLPartHeader = GenerateXMLPartHeader();
                byte[] bytesXMLPartHeader = Encoding.UTF8.GetBytes(XMLPartHeader);
                msOut.Write(bytesXMLPartHeader, 0, bytesXMLPartHeader.Length);
                lContentLength = lContentLength + bytesXMLPartHeader.Length;

                byte[] bytesXMLString = Encoding.UTF8.GetBytes(xmlRequestString);
                msOut.Write(bytesXMLString, 0, bytesXMLString.Length);
                lContentLength = lContentLength + bytesXMLString.Length;

                //Final serperator
                byte[] bytesFinalBlockSeperator = Encoding.ASCII.GetBytes("\r\n--" + requestBoundary + "--\r\n");
                // With a 15-character boundary, the opening delimiter is 19 bytes and this closing
                // one is 23; both are counted into lContentLength.
                msOut.Write(bytesFinalBlockSeperator, 0, bytesFinalBlockSeperator.Length);
                lContentLength = lContentLength + bytesFinalBlockSeperator.Length;

                httpRequest.ContentLength = lContentLength;
                msOut.Position = 0;
                byte[] bytesInBuffer = new byte[msOut.Length];
                msOut.Read(bytesInBuffer, 0, bytesInBuffer.Length);
                msOut.Close();
                //Open the request and update the server

                Stream httpRequestStream = httpRequest.GetRequestStream();
                httpRequestStream.Write(bytesInBuffer, 0, bytesInBuffer.Length);
                httpRequestStream.Close();
                //Read the response from the response stream from the server
                HttpWebResponse httpResponse = httpRequest.GetResponse() as HttpWebResponse;
                using (httpResponse)
                {
                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                        success = true;

                    Stream httpResponseStream = httpResponse.GetResponseStream();
                    using (httpResponseStream)
                    {
                        using (StreamReader reader = new StreamReader(httpResponseStream,
                            System.Text.Encoding.UTF8))
                        {
                            result = reader.ReadToEnd();
                            httpResponse.Close();
                        }
                    }
                }
            }
            catch (System.Net.WebException webException)
            {
                // Handle a httpRequest exception
                try
                {
                    HttpWebResponse httpResponse = webException.Response as HttpWebResponse;
                    using (httpResponse)
                    {
                        Stream httpResponseStream = httpResponse.GetResponseStream();
                        using (httpResponseStream)
                        {
                            using (StreamReader reader = new StreamReader(httpResponseStream,
                                System.Text.Encoding.UTF8))
                            {
                                result = reader.ReadToEnd();
                                httpResponse.Close();
                            }
                        }
                    }
                }
                catch
                {
                    result = webException.Message;
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }

            responseString = result;
            return success;
		}
        #endregion

        #region Private Methods

        /// <summary>
        /// Hex text of the current local clock ticks plus offset; every caller passes 0. For
        /// example, a sum of 255 would give ff.
        /// </summary>
        private string GenerateBoundaryString(long offset)
		{
			return (DateTime.Now.Ticks + offset).ToString("x");
		}	


		/// <summary>
		/// Value for the request's Content-Type; the boundary given here must be the same string
		/// used for the delimiters in the body.
		/// </summary>
		private string GenerateRequestHeader(string requestBoundary)
		{		
			return "multipart/form-data; boundary=" + requestBoundary;
		}		

		/// <summary>
		/// Headers of the first part, which is named xml; the final blank line (CRLF CRLF)
		/// separates them from the XML text written next.
		/// </summary>
		private string GenerateXMLPartHeader()
		{	
			return "Content-Disposition: form-data; name=\"xml\"\r\nContent-Type: text/plain; charset=UTF-8\r\nContent-Transfer-Encoding: 8bit\r\n\r\n";
		}

		/// <summary>
		/// The contentType argument fills the form field name and fileName fills the filename
		/// attribute; e.g. ("MySong1", "ringer") gives name="ringer"; filename="MySong1". Every
		/// file part is declared as application/octet-stream with binary transfer encoding.
		/// </summary>
		private string GenerateFilePartHeader(string fileName, string contentType)
		{	
			string sReturnString = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream; charset=UTF-8\r\nContent-Transfer-Encoding: binary\r\n\r\n";
			return string.Format( sReturnString, contentType, fileName );
		}

        /// <summary>
        /// Turns a GetDevices reply into CCMCIPDevices and returns null on any failure, such as
        /// null input or XML whose root is not devices.
        /// </summary>
        public CCMCIPDevices ParseDevices(string sDevices)
        {
            CCMCIPDevices devices = null;
      
            try
            {
                //Remove line feeds from single line XML.
                sDevices = sDevices.Replace("\r\n", string.Empty);
                // Only CRLF pairs were removed above; any lone CR or LF characters are left in the
                // text.
                XmlSerializer mySerializer = new XmlSerializer(typeof(CCMCIPDevices));
                TextReader myReader = new StringReader(sDevices);
                devices = mySerializer.Deserialize(myReader) as CCMCIPDevices;
            }
            catch
            {
            }
            return devices;
        }

        /// <summary>
        /// Returns the data field of an errorResponse document. It returns empty text when the XML
        /// does not deserialize, and null when the document parses but has no data element.
        /// </summary>
        public string GetErrorData(string errorXMLString)
        {
            string sReturn = string.Empty;

            // The serializer and reader are created outside the try, so a null argument throws to
            // the caller instead of giving an empty result.
            XmlSerializer mySerializer = new XmlSerializer(typeof(errorResponse));
            TextReader myReader = new StringReader(errorXMLString);
            try
            {
                errorResponse theResponse = mySerializer.Deserialize(myReader) as errorResponse;
                if (theResponse != null)
                    sReturn = theResponse.data;
            }
            catch
            {
            }

            myReader.Close();
            return sReturn;
        }
        #endregion

        #region IPPhone ErrorXML
        /// <summary>
        /// A plain text search for the marker, not XML parsing. The marker must come after at least
        /// one character, so a string that begins with it gives false; null input also gives false
        /// through the catch.
        /// </summary>
        public bool IsIPPhoneError(string errorXMLString)
        {
            try
            {
                if (errorXMLString.IndexOf("CalranexIPPhoneError Number") > 0)
                    return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Ignores its argument and always returns the same fixed message.
        /// </summary>
        public string GetIPPhoneError(string errorXMLString)
        {
            return "Calranex IP Phone Error.";
        }
        #endregion
	}

    #region Device List Classes
    #region CCMCIPDevices Class
    /// <summary>
    /// Maps a devices root element with repeated device children, each of which becomes one element
    /// of items.
    /// </summary>
    [XmlRoot(ElementName="devices")] 
    public class CCMCIPDevices 
    {
        [XmlElement("device")] 
        public CCMCIPDevice[] items; 
    }
    #endregion

    #region CCMCIPDevice Class
    /// <summary>
    /// The public fields name, description and model are filled from child elements of the same
    /// names; any that are absent stay null.
    /// </summary>
    public class CCMCIPDevice 
    {
        public string name;
        public string description;
        public string model;
    }
    #endregion
    #endregion
}
