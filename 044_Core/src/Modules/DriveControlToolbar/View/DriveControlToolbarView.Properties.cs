using Core.Lib.Interface;
using FluentResults;
using System.Windows;

namespace Core.Modules.DriveControlToolbar.View
{
    public partial class DriveControlToolbarView 
        : IWizardIcon, IHelpProvider
    {
        /// <summary>
        /// Gets the window class name.
        /// </summary>
        public new static string ClassName => "DriveControlToolbarView";

        /// <summary>
        /// Gets or sets the icon name associated with this window.
        /// </summary>
        public string IconName { get; set; }

        /// <summary>
        /// Gets or sets the icon associated with this window.
        /// </summary>
        public IDrawableIcon Icon { get; set; }

        /// <summary>
        /// Gets the window tag that identifies this component.
        /// </summary>
        public WindowTag WindowTag => ConfigurableToolbarManagerViewModel.Drive;
    }
}
