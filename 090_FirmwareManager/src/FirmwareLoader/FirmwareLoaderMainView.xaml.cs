/*
 * Code-behind for a WPF view that loads its XAML content, then looks up a localization provider
 * under the resource key "Loc" and initializes it with the supplied event aggregator and this
 * view.
 */
namespace FirmwareManager.FirmwareLoader
{
    #region Using Directives

    using System.Windows;
    using Core.UserControls;
    using Core.Lib.Diagnostics;
    using Core.Lib.Interface;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Core.Lib.Localization;

    #endregion

    public partial class FirmwareLoaderMainView : ViewControl, IViewWithClosing, IView
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly LocalizationProvider _localizer;

        // Constructor
        public FirmwareLoaderMainView(IEventAggregator eventAggregator)
        {
            InitializeComponent();

            if (eventAggregator != null) _eventAggregator = eventAggregator;
            // TryFindResource returns null when no "Loc" resource is reachable, and the cast keeps
            // that null, so initialization is skipped.
            _localizer = (LocalizationProvider)this.TryFindResource("Loc");
            if (_localizer != null) _localizer.Initialize(eventAggregator, this);
        }
    }
}
