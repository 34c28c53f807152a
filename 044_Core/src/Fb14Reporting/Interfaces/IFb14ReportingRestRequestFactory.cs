/*
 * Builds RestSharp requests from an HTTP method, resource and authentication, optionally carrying
 * a named file as bytes.
 */
using RestSharp;

namespace Core.Fb14Reporting.Interfaces
{
  public interface IFb14ReportingRestRequestFactory
  {
    RestRequest CreateRequest(Method method, string resource, string authentication);

    RestRequest CreateRequest(Method method, string resource, string authentication, byte[] file, string fileName);
  }
}
