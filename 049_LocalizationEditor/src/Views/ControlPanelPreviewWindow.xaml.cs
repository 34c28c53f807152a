/*
 * Preview window that looks up the LocalizationProvider resource, initializes it with the event
 * aggregator and this window, and lets the user drag the window with the left mouse button.
 */
namespace LocalizationEditor.Views
{
	using System;
	using System.Windows;
	using System.Windows.Input;
	using Services;
	using Microsoft.Practices.Prism.PubSubEvents;
	using Core.Lib.Localization;

	/// <summary>
	/// Логика взаимодействия для ControlPanelPreviewWindow.xaml
	/// </summary>
	public partial class ControlPanelPreviewWindow : Window
	{
		private readonly LocalizationProvider _localizationProvider;

        public Func<bool> CanClose { get; set; }

		public ControlPanelPreviewWindow(IEventAggregator eventAggregator)
		{
			InitializeComponent();
			
			_localizationProvider = (LocalizationProvider)this.FindResource("LocalizationProvider");
			if (_localizationProvider == null) return;
			
			_localizationProvider.Initialize(eventAggregator, this);
		}

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e == null || e.ChangedButton != MouseButton.Left)
                return;

            // DragMove only works while the left button is pressed, so other buttons return early
            // above.
            this.DragMove();
        }
    }
}
