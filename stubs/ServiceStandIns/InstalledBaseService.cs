// Stands in for the maker's installed-base REST service that 044 DrivesInstalledBase/Providers/Rest calls
// (DibRestConnector, DibRestRequestFactory, DibAuthenticationProvider), over HTTP on loopback:
// - Login: a sign-in page; signing in sends the browser back to the end address (setting DibAuthenticationEndUrl)
//   with the code in query key LocCommon0027, which the client then sends as Basic authorization. Any user name
//   signs in: this is no licence check, and no call passes one.
// - GET GetDriveDetails, GetDriveComponentsList, GetDriveComposerServiceEvents, GetParameterBackupVersions
//   (?serialNumber=): the drive's record, or 404 for a serial number it does not keep.
// - GET GetTemplateFile: a zip of the wizard configurations in its template folder (entries Name_lang.xml).
// - POST SendParameterBackup, ReportMaintainedComponent, CreateDriveComposerServiceEvent (JSON bodies): appends the
//   package, component or service event to the drive's record and answers an empty result list (no errors).
// It keeps the drives by serial number while it runs, starting with those of the demo server's drive files
// (the Info group's Serial Number and Type Designation).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServiceStandIns
{
    public sealed class InstalledBaseService : LoopbackServer
    {
        private const string CodeKey = "LocCommon0027";
        private const string Json = "application/json; charset=utf-8";

        private readonly Dictionary<string, JObject> drives = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> codes = new HashSet<string>();
        private readonly string templateFolder;
        private readonly string endUrl;

        public InstalledBaseService(string driveFolder, string templateFolder, int port) : base(port)
        {
            this.templateFolder = templateFolder;
            endUrl = BaseAddress + "LoginEnd";
            foreach (var file in Directory.GetFiles(driveFolder, "*.xml"))
            {
                AddDemoDrive(XDocument.Load(file));
            }
        }

        public IEnumerable<string> SerialNumbers
        {
            get
            {
                lock (drives)
                {
                    return drives.Keys.ToList();
                }
            }
        }

        protected override void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string name = request.Url.AbsolutePath.Trim('/');
            if (name == "Login")
            {
                Login(context);
                return;
            }

            if (name == "LoginEnd")
            {
                Reply(context, 200, "text/plain; charset=utf-8", "Signed in.");
                return;
            }

            string authorization = request.Headers["Authorization"] ?? string.Empty;
            bool signedIn;
            lock (codes)
            {
                signedIn = authorization.StartsWith("Basic ", StringComparison.Ordinal) && codes.Contains(authorization.Substring(6));
            }

            if (!signedIn)
            {
                Reply(context, 401, Json, Message("Sign in first."));
                return;
            }

            switch (request.HttpMethod + " " + name)
            {
                case "GET GetDriveDetails":
                case "GET GetDriveComponentsList":
                case "GET GetDriveComposerServiceEvents":
                case "GET GetParameterBackupVersions":
                    Read(context, request.QueryString["serialNumber"], name.Substring(3));
                    break;
                case "GET GetTemplateFile":
                    Reply(context, 200, "application/zip", TemplateZip());
                    break;
                case "POST SendParameterBackup":
                    Append(context, body => (string)body["serialNumber"], body => body["package"], "ParameterBackupVersions");
                    break;
                case "POST ReportMaintainedComponent":
                    Append(context, body => (string)body["serialNumber"], body => body["component"], "DriveComponentsList");
                    break;
                case "POST CreateDriveComposerServiceEvent":
                    Append(context, body => (string)body["serviceEvent"]?["SerialNumber"], body => body["serviceEvent"], "DriveComposerServiceEvents");
                    break;
                default:
                    Reply(context, 404, Json, Message("No such operation: " + request.HttpMethod + " " + name));
                    break;
            }
        }

        private static string Message(string text) => new JObject { ["Message"] = text }.ToString(Formatting.None);

        private void AddDemoDrive(XDocument driveFile)
        {
            var info = driveFile.Descendants("OpcGroup").FirstOrDefault(g => (string)g.Element("Name") == "Info");
            string Item(string itemName) => (string)info?.Element("_ItemsForSerialization")?.Elements("DataItem")
                .FirstOrDefault(i => (string)i.Element("Name") == itemName)?.Element("DirectValue");

            string serialNumber = Item("Serial Number");
            if (string.IsNullOrEmpty(serialNumber))
            {
                return;
            }

            drives[serialNumber] = new JObject
            {
                ["DriveDetails"] = new JObject { ["SerialNumber"] = serialNumber, ["ShortTypeCode"] = Item("Type Designation") },
                ["DriveComponentsList"] = new JArray(),
                ["DriveComposerServiceEvents"] = new JArray(),
                ["ParameterBackupVersions"] = new JArray(),
            };
        }

        private void Login(HttpListenerContext context)
        {
            string user = context.Request.QueryString["user"];
            if (string.IsNullOrWhiteSpace(user))
            {
                Reply(context, 200, "text/html; charset=utf-8",
                    "<!DOCTYPE html><html><body><form method=\"get\" action=\"Login\"><label>User name <input name=\"user\" /></label> " +
                    "<button type=\"submit\">Sign in</button></form></body></html>");
                return;
            }

            string code = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            lock (codes)
            {
                codes.Add(code);
            }

            context.Response.Redirect(endUrl + "?" + CodeKey + "=" + Uri.EscapeDataString(code));
            context.Response.Close();
        }

        private void Read(HttpListenerContext context, string serialNumber, string part)
        {
            string answer;
            lock (drives)
            {
                answer = serialNumber != null && drives.TryGetValue(serialNumber, out var drive) ? drive[part].ToString(Formatting.None) : null;
            }

            if (answer == null)
            {
                Reply(context, 404, Json, Message("No drive with serial number " + serialNumber + " in the installed base."));
                return;
            }

            Reply(context, 200, Json, answer);
        }

        private void Append(HttpListenerContext context, Func<JObject, string> serialNumberOf, Func<JObject, JToken> itemOf, string part)
        {
            JObject body;
            using (var reader = new JsonTextReader(new StringReader(ReadBody(context.Request))) { DateParseHandling = DateParseHandling.None })
            {
                body = JObject.Load(reader);
            }

            string serialNumber = serialNumberOf(body);
            var item = itemOf(body);
            bool kept = false;
            lock (drives)
            {
                if (serialNumber != null && item != null && item.Type != JTokenType.Null && drives.TryGetValue(serialNumber, out var drive))
                {
                    ((JArray)drive[part]).Add(item);
                    kept = true;
                }
            }

            if (!kept)
            {
                Reply(context, 404, Json, Message("No drive with serial number " + serialNumber + " in the installed base."));
                return;
            }

            Reply(context, 200, Json, "[]");
        }

        private byte[] TemplateZip()
        {
            using (var buffer = new MemoryStream())
            {
                using (var zip = new ZipArchive(buffer, ZipArchiveMode.Create, true))
                {
                    foreach (var file in Directory.GetFiles(templateFolder))
                    {
                        using (var entry = zip.CreateEntry(Path.GetFileName(file)).Open())
                        {
                            var bytes = File.ReadAllBytes(file);
                            entry.Write(bytes, 0, bytes.Length);
                        }
                    }
                }

                return buffer.ToArray();
            }
        }
    }
}
