/*
 * Unit tests for the field-report client that check requests before any network traffic. The token
 * inspector is called directly on a freshly created WCF message. The REST proxy is constructed
 * with fixed arguments, and a hand-built response is passed to its file-name lookup.
 */
using System;
using System.ServiceModel.Channels;
using System.Threading;
using DRAVEVIO.DS.DataAccess.Api.WebServices;
using DRAVEVIO.DS.MoR.Client;
using DRAVEVIO.DS.MoR.Client.MessageInspectors;
using RestSharp;
using Xunit;

namespace WizardServices.Tests
{
    /// <summary>Requests to the field-report service, built and checked before anything is sent.</summary>
    public class MorClientTests
    {
        [Fact]
        public void EachRequestCarriesTheSecurityToken()
        {
            var request = Message.CreateMessage(MessageVersion.None, "GetSelectionLists");
            // The inspector is called without a client channel, so the test shows that it only
            // needs the message it receives by reference.
            new MorSecurityTokenMessageInspector("token-1").BeforeSendRequest(ref request, null);

            // The inspector is expected to attach an HTTP request property to the message, and the
            // header is then read from that property's header collection.
            var http = (HttpRequestMessageProperty)request.Properties[HttpRequestMessageProperty.Name];
            Assert.Equal("token-1", http.Headers["X-SecurityToken"]);
        }

        [Fact]
        public void DownloadWithoutEmailFailsBeforeAnyRequest()
        {
            // The empty first argument is the email, and the test expects the download call to
            // refuse it.
            var proxy = new MorRestProxyClient("", "token-1", "client", new WebServiceStatusCodeTranslator());
            Assert.Throws<InvalidOperationException>(() => proxy.DownloadRestResource("http://localhost/file", CancellationToken.None));
        }

        [Fact]
        public void ADownloadWithoutContentDispositionHasNoFileName()
        {
            var proxy = new MorRestProxyClient("user@example.com", "token-1", "client", new WebServiceStatusCodeTranslator());
            // The response carries only a Content-Type header, so there is nothing to take a file
            // name from.
            var response = new RestResponse { Headers = new[] { new HeaderParameter("Content-Type", "application/zip") } };

            Assert.Null(proxy.GetFileName(response));
        }
    }
}
