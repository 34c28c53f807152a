using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace FirmwareManager.Common
{
    /// <summary>
    /// Part of the screen its parent view names and hands the event aggregator to for its translations.
    /// </summary>
    public partial class ProcedureFailureControl : ILocalizationProviderContainer
    {
        public ProcedureFailureControl()
        {
            InitializeComponent();
        }

        public ILocalizationProvider Localization => TryFindResource("Localization") as ILocalizationProvider;

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator) => Localization?.Initialize(eventAggregator, this);
    }
}
