using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Core.CyvoFen.Api;
using Core.CyvoFen.Client;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// The cloud firmware list as the firmware manager asks for it (DefaultApi.GetFirmwareDetails), from a service on
    /// the loopback that answers as a web front often does: one header name on two lines (two cookies).
    /// </summary>
    public class FirmwareServiceTests
    {
        [Fact]
        public void FirmwareListIsReadWhenTheAnswerRepeatsAHeader()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var serving = Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nSet-Cookie: a=1\r\nSet-Cookie: b=2\r\n"
                        + "Content-Length: 2\r\nConnection: close\r\n\r\n{}");
                    stream.Write(answer, 0, answer.Length);
                }
            });
            var api = new DefaultApi { Configuration = new ClientConfiguration { BasePath = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port } };

            var list = api.GetFirmwareDetails();

            serving.Wait();
            listener.Stop();
            Assert.NotNull(list);
        }
    }
}
