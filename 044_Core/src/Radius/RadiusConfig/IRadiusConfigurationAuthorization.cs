/*
 * Declares two privilege checks: one for configuring RADIUS on a given drive, and one for showing
 * the configuration view.
 */
using Core.Lib.Interface;

namespace Core.Radius.RadiusConfig
{
    public interface IRadiusConfigurationAuthorization
    {
        bool IsPrivilegedToConfigureRadius(IUiDrive drive);
        bool IsPrivilegedToShowRadiusConfigurationView();
    }
}
