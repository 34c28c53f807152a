/*
 * Extends the UI extension site with a bool-returning validation event plus modified and shown
 * notifications.
 */
using System;

namespace DRAVEVIO.ParameterComparer
{
    public interface ISettingsExtensionSite : IUIExtensionSite
    {
        event Func<bool> ValidateSettingsEvent;
        event EventHandler SettingsModified;
        event EventHandler Shown;
    }
}
