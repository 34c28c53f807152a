using System.Windows;

using System.Windows.Controls;



namespace FirmwareManager.Common.Views

{

    using Core.Lib.Interface;



    using Microsoft.Practices.Prism.PubSubEvents;



    /// <summary>

    /// Interaction logic for NotesDuringOperationControl.xaml

    /// </summary>

    public partial class NotesDuringOperationControl : UserControl, ILocalizationProviderContainer

    {

        /// <summary>

        /// Initializes a new instance of the <see cref="NotesDuringOperationControl"/> class.

        /// </summary>

        public NotesDuringOperationControl()

        {

            // Loads the XAML, including any resources the Localization lookup depends on, so it
            // must precede provider initialization.
            this.InitializeComponent();

        }



        /// <inheritdoc/>

        public ILocalizationProvider Localization => this.TryFindResource("LocalizationProvider") as ILocalizationProvider;



        /// <inheritdoc/>

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)

        {

            // Skipped silently if the LocalizationProvider resource cannot be found or cast; texts
            // then stay as written in XAML.
            this.Localization?.Initialize(eventAggregator, this);

        }

    }

}
