// Stands in for the maker's web location of the update record that 044 Modules/UpdateCheck reads
// (DriveComposerMetaDataReader over HttpReader): serves the files of a folder over HTTP on loopback.
// The folder shipped beside it (UpdateRecord) holds the location list that securedSettings key
// DriveComposerMetaRecordLocation.URL names (a JSON list of {CDN, Storage, Token}) and the DriveComposerMetaRecord
// XML those point to; {BaseAddress} in them is served as the stand-in's own address.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace ServiceStandIns
{
    public sealed class UpdateRecordServer : LoopbackServer
    {
        private readonly string root;

        public UpdateRecordServer(string folder, int port) : base(port)
        {
            root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        protected override void Handle(HttpListenerContext context)
        {
            string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
            if (context.Request.HttpMethod != "GET" || !path.StartsWith(root, StringComparison.Ordinal) || !File.Exists(path))
            {
                Reply(context, 404, "text/plain; charset=utf-8", "Not found");
                return;
            }

            string type = Path.GetExtension(path).ToLowerInvariant() == ".json" ? "application/json" : Path.GetExtension(path).ToLowerInvariant() == ".xml" ? "application/xml" : "application/octet-stream";
            Reply(context, 200, type, type != "application/octet-stream" ? Encoding.UTF8.GetBytes(File.ReadAllText(path).Replace("{BaseAddress}", BaseAddress)) : File.ReadAllBytes(path));
        }
    }
}
