/*
 * Header names used by FillHeaders in MorServiceXmlClientBase for every SOAP request.
 */
namespace DRAVEVIO.DS.MoR.Client
{
  public class MorClientConsts
  {
    public class Headers
    {
      public const string XClient = "X-Client";
      public const string XSecurityToken = "X-SecurityToken";
      public const string XUserEmail = "X-UserEmail";
    }
  }
}
