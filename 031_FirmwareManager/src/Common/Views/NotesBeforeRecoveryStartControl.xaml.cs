using System.Windows;

using System.Windows.Controls;



namespace FirmwareManager.Common.Views

{

    using Core.Lib.Interface;



    using Microsoft.Practices.Prism.PubSubEvents;



    /// <summary>

    /// Interaction logic for NotesBeforeRecoveryStartControl.xaml

    /// </summary>

    public partial class NotesBeforeRecoveryStartControl : UserControl, ILocalizationProviderContainer

    {

        /// <summary>

        /// Initializes a new instance of the <see cref="NotesBeforeRecoveryStartControl"/> class.

        /// </summary>

        public NotesBeforeRecoveryStartControl()

        {

            // Builds the tree from XAML, so the LocalizationProvider resource exists only after
            // this call and Localization yields null before it.
            this.InitializeComponent();

        }



        /// <inheritdoc/>

        public ILocalizationProvider Localization => this.TryFindResource("LocalizationProvider") as ILocalizationProvider;



        /// <inheritdoc/>

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)

        {

            // Does nothing when no resource named LocalizationProvider resolves or it is not an
            // ILocalizationProvider, leaving the notes text untranslated.
            this.Localization?.Initialize(eventAggregator, this);

        }

    }

}
