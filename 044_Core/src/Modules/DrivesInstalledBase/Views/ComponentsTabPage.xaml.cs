/*
 * A tab page whose content is defined in its XAML; it inherits Initialize from BaseTabPage to set
 * up localization.
 */
using Core.Modules.DrivesInstalledBase.ViewsModels;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows.Controls;


namespace Core.Modules.DrivesInstalledBase.Views
{
    /// <summary>
    /// Interaction logic for ComponentsTabPage.xaml
    /// </summary>
    public partial class ComponentsTabPage : BaseTabPage
    {
        public ComponentsTabPage()
        {
            InitializeComponent();
        }
    }
}
