/*
 * Authentication server settings: an address held both as text and as a number, a port, a response
 * timeout and a try count. It adds validity and equality checks, and SetIpAddress reports through
 * a bool.
 */
namespace Core.Lib.Interface
{
    public interface IUserAuthenticationServerConfiguration
    {
        bool AuthenticationEnabled { get; }
        int CommunicationTryCount { get; }
        long IpAddressNumeric { get; }
        string IpAddressString { get; }
        bool IsValid { get; }
        int Port { get; set; }
        int ServerResponseTimeout { get; }

        bool Equals(IUserAuthenticationServerConfiguration other);
        bool SetIpAddress(string ipAddress);
    }
}
