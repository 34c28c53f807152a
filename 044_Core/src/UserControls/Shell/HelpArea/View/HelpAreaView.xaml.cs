/*
 * Builds the help area control, binds it to a view model taken from the shared Unity container,
 * and hands the container's event aggregator to a localization provider from its resources.
 */
using Core.UserControls.Shell.HelpArea.ViewModel;
using Core.Utils;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Interface;
using Unity;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.UserControls.Shell.HelpArea.View
{
    /// <summary>
    /// Interaction logic for HelpAreaView.xaml
    /// </summary>
    public partial class HelpAreaView : UserControl
    {
        public HelpAreaView()
        {
            // Must run first so the XAML resources exist before the provider lookup.
            InitializeComponent();

            this.DataContext = InstanceContainer.UnityContainer.Resolve<IHelpAreaViewModel>();

            var eventAggregator = InstanceContainer.UnityContainer.Resolve<IEventAggregator>();
            this.InitializeLocalizationProvider(eventAggregator);
        }

        /// <summary>
        /// Initializes the localization provider.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            {
                // The resource key is the interface's name as a string; a missing or differently
                // typed resource yields null.
                var provider = this.TryFindResource(nameof(ILocalizationProvider)) as ILocalizationProvider;

                // With no provider found, localization setup is skipped silently.
                if (provider != null)
                {
                    provider.Initialize(eventAggregator, this);
                }
            }
        }
    }
}
