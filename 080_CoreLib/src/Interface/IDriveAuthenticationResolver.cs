/*
 * Answers whether the drive at a given channel and node is authenticated.
 */
namespace Core.Lib.Interface {
    public interface IDriveAuthenticationResolver {
        bool IsAuthenticated(int channel, int node);
    }
}
