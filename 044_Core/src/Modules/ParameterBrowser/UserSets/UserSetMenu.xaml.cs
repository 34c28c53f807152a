/*
 * A user control whose localization provider comes from its resources. The owner sets the provider
 * up after construction by calling InitializeLocalizationProvider with an event aggregator.
 */
using System.Windows;
using System.Windows.Controls;
using Core.Lib;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.ParameterBrowser.UserSets
{
    public partial class UserSetMenu : UserControl, ILocalizationProviderContainer
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Dispose method called in Xceed.Wpf.Toolkit.Core.InputBase class")]
        public UserSetMenu()
        {
            InitializeComponent();
        }

        public ILocalizationProvider Localization
        {
            // The resource is looked up again on every read rather than cached. The result is null
            // when the key is missing or the resource has another type.
            get { return TryFindResource(Constants.DefaultLocalizationProviderKey) as ILocalizationProvider; }
        }

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            if (Localization != null)
            {
                Localization.Initialize(eventAggregator, this);
            }
        }
    }
}
