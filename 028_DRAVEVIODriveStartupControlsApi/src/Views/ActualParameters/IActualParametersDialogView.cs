using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using System.Collections.ObjectModel;

namespace DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters
{
    /// <summary>
    /// Kinds of content the actual parameters view can be filtered by; numbering starts at one.
    /// </summary>
    public enum ActualParametersFilterContentType
    {
        /// <summary>
        /// Starts at one, so the default value zero matches no member.
        /// </summary>
        Step = 1,
        Pinned
    }

    /// <summary>
    /// Actual parameters dialog view contract
    /// </summary>
    public interface IActualParametersDialogView
    {
        /// <summary>
        /// All parameter items as read only collection
        /// </summary>
        ReadOnlyCollection<BaseParameterItem> ParameterItems { get; }

        /// <summary>
        /// Pins the item so that it stays listed with the pinned content.
        /// </summary>
        void Pin(BaseParameterItem item);
        /// <summary>
        /// Removes the item from the pinned content.
        /// </summary>
        void Unpin(BaseParameterItem item);
    }
}
