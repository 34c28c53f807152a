using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows;
using System.Windows.Controls;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Interaction logic for CopyParametersDialogWindow.xaml
    /// </summary>
    public partial class CopyParametersDialogWindow : Window, IDisplayable
    {
        /// <summary>
        /// Builds the XAML content first so the "Loc" resource can be found, then hands the event
        /// aggregator to the localization provider.
        /// </summary>
        public CopyParametersDialogWindow(IEventAggregator eventAggregator)
        {
            InitializeComponent();

            // Init localization
            var parent = this.TryFindResource("Loc") as ILocalizationProvider;

            // A missing resource, or one that is not an ILocalizationProvider, yields null, and
            // initialization is then skipped without throwing.
            parent?.Initialize(eventAggregator, this);
        }
    }
}
