// Stand-in of the call manager (a server that commands phones, which can't be had here): its
// WebDialer SOAP service (rpc/encoded, urn:WebdialerSoap) on http://*:8080 and its CCMCIP
// personalization service on https://*:8443 (self-signed certificate made at start).
// Users, passwords, devices and lines come from callmanager.xml; every answer is computed from the
// request and that data. Calls are appended to the log named by CALLMANAGER_LOG
// (default: callmanager-calls.log in the working folder); uploaded files are stored beside it.
//   usage: CallManager [data-file]
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "callmanager.xml");
string logFile = Path.GetFullPath(Environment.GetEnvironmentVariable("CALLMANAGER_LOG") ?? "callmanager-calls.log");
string uploadFolder = Path.Combine(Path.GetDirectoryName(logFile), "callmanager-uploads");
var directory = XDocument.Load(dataFile).Root;
var activeCalls = new HashSet<string>();

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(kestrel =>
{
    kestrel.ListenAnyIP(8080);
    kestrel.ListenAnyIP(8443, listen => listen.UseHttps(SelfSignedCertificate()));
});
var app = builder.Build();
app.MapPost("/webdialer/services/WebdialerSoapService", WebDialer);
app.MapPost("/ccmcip/Personalization", Personalization);
Console.WriteLine("call manager stand-in: WebDialer http://localhost:8080, CCMCIP https://localhost:8443; log " + logFile);
app.Run();

static X509Certificate2 SelfSignedCertificate()
{
    using var rsa = RSA.Create(2048);
    var request = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    using var cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
    return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
}

XElement User(string id) => directory.Elements("user").FirstOrDefault(u => (string)u.Attribute("id") == id);

XElement Device(XElement user, string name) =>
    user?.Elements("device").FirstOrDefault(d => (string)d.Attribute("name") == name);

bool Authenticated(XElement user, string password) => user != null && (string)user.Attribute("password") == password;

// ---- WebDialer SOAP -------------------------------------------------------------------------

async Task<IResult> WebDialer(HttpRequest request)
{
    XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
    var envelope = XDocument.Parse(await new StreamReader(request.Body).ReadToEndAsync());
    var body = envelope.Root.Element(soap + "Body");
    var operation = body.Elements().First();
    // rpc/encoded parameters may be inline or multi-referenced through href="#id".
    XElement Part(string name)
    {
        var part = operation.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        var href = (string)part?.Attribute("href");
        return href == null ? part : body.Descendants().FirstOrDefault(e => (string)e.Attribute("id") == href.TrimStart('#'));
    }
    string Field(XElement part, string name) => part?.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value ?? "";

    var cred = Part("cred");
    var user = User(Field(cred, "userID"));
    bool authenticated = Authenticated(user, Field(cred, "password"));
    XElement result;
    switch (operation.Name.LocalName)
    {
        case "makeCallSoap":
        case "endCallSoap":
        {
            var prof = Part("prof");
            var device = Device(user, Field(prof, "deviceName"));
            string line = Field(prof, "lineNumber");
            bool lineKnown = device != null && (Field(prof, "supportEM") == "true"
                || device.Elements("line").Any(l => l.Value == line));
            string dest = Part("dest")?.Value ?? "";
            int code; string description;
            if (!authenticated) { code = 2; description = "Authentication error"; }
            else if (!lineKnown) { code = 5; description = "No device or line " + Field(prof, "deviceName") + "/" + line; }
            else if (operation.Name.LocalName == "endCallSoap")
            {
                lock (activeCalls)
                    (code, description) = activeCalls.Remove(device.Attribute("name").Value) ? (0, "Call ended") : (1, "No call on the device");
            }
            else if (dest.Length == 0) { code = 5; description = "No destination"; }
            else
            {
                // No phone is dialled here, unlike the real call manager: a successful makeCall
                // only adds the device name to activeCalls and appends a line to the log, so a
                // device holds at most one call however many are made.
                lock (activeCalls)
                {
                    activeCalls.Add(device.Attribute("name").Value);
                    File.AppendAllText(logFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} makeCall user={user.Attribute("id").Value} device={device.Attribute("name").Value} line={line} dest={dest}\n");
                }
                code = 0; description = "Success";
            }
            Console.WriteLine($"{operation.Name.LocalName}: {code} {description}");
            result = Struct("CallResponse", Value("responseCode", "int", code), Value("responseDescription", "string", description));
            break;
        }
        case "getProfileSoap":
        {
            var profileUser = User(Part("userid")?.Value ?? "");
            var devices = profileUser?.Elements("device").ToList() ?? new List<XElement>();
            int code = !authenticated ? 2 : devices.Count == 0 ? 1 : 0;
            string description = code == 2 ? "Authentication error" : code == 1 ? "No device" : "Success";
            var list = code != 0 ? Array("deviceInfoList", "ns1:WDDeviceInfo", Enumerable.Empty<XElement>())
                : Array("deviceInfoList", "ns1:WDDeviceInfo", devices.Select(d => Struct("WDDeviceInfo",
                    Value("deviceName", "string", d.Attribute("name").Value),
                    Array("lines", "xsd:string", d.Elements("line").Select(l => Value("item", "string", l.Value)))).Named("item")));
            result = Struct("GetConfigResponse", Value("description", "string", description), list, Value("responseCode", "int", code));
            break;
        }
        case "isClusterUserSoap":
            result = Value("return", "boolean", User(Part("userid")?.Value ?? "") != null ? "true" : "false");
            break;
        default:
            return Results.BadRequest();
    }
    XNamespace wd = "urn:WebdialerSoap";
    var reply = new XDocument(new XElement(soap + "Envelope",
        new XAttribute(XNamespace.Xmlns + "soapenv", soap.NamespaceName), new XAttribute(XNamespace.Xmlns + "xsd", Xsd.NamespaceName),
        new XAttribute(XNamespace.Xmlns + "xsi", Xsi.NamespaceName), new XAttribute(XNamespace.Xmlns + "soapenc", Enc.NamespaceName),
        new XElement(soap + "Body", new XAttribute(soap + "encodingStyle", Enc.NamespaceName),
            new XElement(wd + (operation.Name.LocalName + "Response"), new XAttribute(XNamespace.Xmlns + "ns1", wd.NamespaceName),
                result.Named("return")))));
    return Results.Text(reply.ToString(), "text/xml; charset=utf-8", Encoding.UTF8);
}

// ---- CCMCIP ---------------------------------------------------------------------------------

async Task<IResult> Personalization(HttpRequest request)
{
    // Authorization: Basic base64(user + ":" + base64(password))
    string userId = "", password = "";
    try
    {
        string pair = Encoding.UTF8.GetString(Convert.FromBase64String(request.Headers.Authorization.ToString().Substring("Basic ".Length)));
        userId = pair.Substring(0, pair.IndexOf(':'));
        password = Encoding.ASCII.GetString(Convert.FromBase64String(pair.Substring(pair.IndexOf(':') + 1)));
    }
    catch (Exception) { }
    var user = User(userId);
    if (!Authenticated(user, password))
        return Error(401, "AUTHENTICATION_ERROR", "Authentication failed for user " + userId);

    XElement command = null;
    var files = new List<(string Name, byte[] Data)>();
    if (MediaTypeHeaderValue.TryParse(request.ContentType, out var contentType) && contentType.MediaType.Equals("multipart/form-data", StringComparison.OrdinalIgnoreCase))
    {
        var reader = new MultipartReader(HeaderUtilities.RemoveQuotes(contentType.Boundary).Value, request.Body);
        for (var section = await reader.ReadNextSectionAsync(); section != null; section = await reader.ReadNextSectionAsync())
        {
            var disposition = ContentDispositionHeaderValue.Parse(section.ContentDisposition);
            var data = new MemoryStream();
            await section.Body.CopyToAsync(data);
            if (disposition.Name.Value == "xml")
                command = XElement.Parse(Encoding.UTF8.GetString(data.ToArray()));
            else
                files.Add((disposition.FileName.Value, data.ToArray()));
        }
    }
    else
        command = XElement.Parse(await new StreamReader(request.Body).ReadToEndAsync());

    if (command == null)
        return Error(400, "REQUEST_ERROR", "No command");
    if (command.Name.LocalName == "getDevices")
    {
        var target = User((string)command.Element("user"));
        if (target != user)
            return Error(403, "AUTHORIZATION_ERROR", "No rights to the devices of " + (string)command.Element("user"));
        return Results.Text(new XElement("devices", user.Elements("device").Select(d => new XElement("device",
            new XElement("name", (string)d.Attribute("name")), new XElement("description", (string)d.Attribute("description")),
            new XElement("model", (string)d.Attribute("model"))))).ToString(), "text/xml", Encoding.UTF8);
    }
    string deviceName = (string)command.Element("deviceName");
    if (Device(user, deviceName) == null)
        return Error(400, "DEVICE_ERROR", "Unknown device " + deviceName);
    switch (command.Name.LocalName)
    {
        case "setRingTone":
        case "setRingTonePreview":
        case "setBackground":
        case "setBackgroundPreview":
            if (files.Count == 0)
                return Error(400, "REQUEST_ERROR", "No file uploaded");
            string folder = Path.Combine(uploadFolder, deviceName, command.Name.LocalName);
            Directory.CreateDirectory(folder);
            foreach (var file in files)
                File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(file.Name)), file.Data);
            break;
        case "cancelBackgroundPreview":
            string preview = Path.Combine(uploadFolder, deviceName, "setBackgroundPreview");
            if (Directory.Exists(preview))
                Directory.Delete(preview, true);
            break;
        default:
            return Error(400, "REQUEST_ERROR", "Unknown command " + command.Name.LocalName);
    }
    Console.WriteLine($"{command.Name.LocalName} {deviceName}: OK");
    return Results.Text("<response>OK</response>", "text/xml", Encoding.UTF8);
}

static IResult Error(int status, string type, string data) =>
    Results.Text(new XElement("errorResponse", new XElement("type", type), new XElement("data", data)).ToString(), "text/xml", Encoding.UTF8, status);

// ---- SOAP encoding helpers ------------------------------------------------------------------

static XElement Value(string name, string xsdType, object value) =>
    new XElement(name, new XAttribute(Xsi + "type", "xsd:" + xsdType), value);

static XElement Struct(string soapType, params XElement[] fields) =>
    new XElement("value", new XAttribute(Xsi + "type", "ns1:" + soapType), fields);

static XElement Array(string name, string itemType, IEnumerable<XElement> items)
{
    var list = items.ToList();
    return new XElement(name, new XAttribute(Xsi + "type", "soapenc:Array"),
        new XAttribute(Enc + "arrayType", itemType + "[" + list.Count + "]"), list);
}

static partial class Program
{
    static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
    static readonly XNamespace Xsd = "http://www.w3.org/2001/XMLSchema";
    static readonly XNamespace Enc = "http://schemas.xmlsoap.org/soap/encoding/";
}

static class XElementNaming
{
    public static XElement Named(this XElement element, string name)
    {
        element.Name = name;
        return element;
    }
}
