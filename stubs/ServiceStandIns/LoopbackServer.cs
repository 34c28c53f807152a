// Part of the stand-ins for the maker's web services (see UpdateRecordServer, InstalledBaseService): an HTTP server
// on this machine's loopback only, answering one request after the other.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ServiceStandIns
{
    public abstract class LoopbackServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private Thread thread;

        /// <param name="port">The port to listen on; 0 takes a free one.</param>
        protected LoopbackServer(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            Port = port;
            BaseAddress = "http://localhost:" + port + "/";
            listener.Prefixes.Add(BaseAddress);
        }

        public int Port { get; }

        public string BaseAddress { get; }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = GetType().Name };
            thread.Start();
        }

        public void Dispose()
        {
            listener.Close();
            thread?.Join(2000);
        }

        protected abstract void Handle(HttpListenerContext context);

        protected static void Reply(HttpListenerContext context, int status, string contentType, string body)
        {
            Reply(context, status, contentType, Encoding.UTF8.GetBytes(body));
        }

        protected static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        protected static string ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // The listener was closed.
                    return;
                }

                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    try
                    {
                        Reply(context, 500, "text/plain; charset=utf-8", e.Message);
                    }
                    catch (Exception)
                    {
                        // The client went away.
                    }
                }
            }
        }
    }
}
