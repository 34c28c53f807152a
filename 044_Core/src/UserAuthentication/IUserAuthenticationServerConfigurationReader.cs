/*
 * Declares reading the authentication server configuration for one drive, given by channel and
 * node, at a given feature version.
 */
using Core.Lib.Interface;

namespace Core.UserAuthentication
{
    public interface IUserAuthenticationServerConfigurationReader
    {
        IUserAuthenticationServerConfiguration GetUserAuthenticationServerConfiguration(int channel, int driveNode, AuthenticationFeatureVersion featureVersion);
    }
}
