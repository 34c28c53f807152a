using System.Windows;

using System.Windows.Controls;



namespace FirmwareManager.Common.Views

{

    using Core.Lib.Interface;



    using Microsoft.Practices.Prism.PubSubEvents;



    /// <summary>

    /// Interaction logic for NotesBeforeStartControl.xaml

    /// </summary>

    public partial class NotesBeforeStartControl : UserControl, ILocalizationProviderContainer

    {

        /// <summary>

        /// Initializes a new instance of the <see cref="NotesBeforeStartControl"/> class.

        /// </summary>

        public NotesBeforeStartControl()

        {

            // Must run before Localization is read, because the provider is looked up in resources
            // that XAML loading creates.
            this.InitializeComponent();

        }



        /// <inheritdoc/>

        public ILocalizationProvider Localization => this.TryFindResource("LocalizationProvider") as ILocalizationProvider;



        /// <inheritdoc/>

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)

        {

            // Null when the LocalizationProvider resource is missing or of another type; the call
            // is then skipped rather than throwing.
            this.Localization?.Initialize(eventAggregator, this);

        }

    }

}
