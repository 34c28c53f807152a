/*
 * Hosts the drive recovery screen and hands the event aggregator to its own "loc" localization
 * resource and to four named child controls. Setting IsActive to a new value raises
 * ActivityChanged on the control's UI thread.
 */
using System;
using System.Windows.Controls;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using FirmwareManager.Common;
using System.Windows.Threading;

namespace FirmwareManager.DriveRecoveryUserInterface.Views
{
	/// <summary>
	/// Interaction logic for DriveRecoveryView.xaml
	/// </summary>
	public partial class DriveRecoveryView : UserControl, IViewWithClosing
	{
		private IEventAggregator eventAggregator;
		private bool isActive;
		private LocalizationProvider localizationProvider;

		public DriveRecoveryView(IEventAggregator eventAggregator)
		{
			InitializeComponent();
			this.eventAggregator = eventAggregator;
			// TryFindResource returns null when no "loc" resource exists, and initialization is
			// then skipped.
			this.localizationProvider = (LocalizationProvider)TryFindResource("loc");
			if (localizationProvider != null) localizationProvider.Initialize(eventAggregator, this);

			// FindName yields null for a missing name, and the "as" cast yields null for a control
			// without the interface, so either case is skipped.
			InitializeLocalizationProvider("driveRecoveryPanelControl");
			InitializeLocalizationProvider("driveRecoveryInfoControl");
			InitializeLocalizationProvider("driveRecoveryProgressBarControl");
			InitializeLocalizationProvider("driveRecoveryFailed");
		}

		public event EventHandler<ContentActiveEventArgs> ActivityChanged;
		public Func<bool> CanClose { get; set; }
		public Func<object> Dispose { get; set; }
		public bool HasFocus { get; set; }

		public bool IsActive
		{
			get { return this.isActive; }
			set
			{
				// Assigning the current value returns early, so no event fires.
				if (this.isActive == value)
					return;

				this.isActive = value;
				this.OnActivityChanged(this.isActive);
			}
		}

		public string ModuleName { get; set; }
		public Func<object> ReconnectDataSource { get; set; }

		public System.Windows.Controls.UserControl ToUserControl() { return this; }

		private void InitializeLocalizationProvider(string controlName) { (this.FindName(controlName) as ILocalizationProviderContainer)?.InitializeLocalizationProvider(this.eventAggregator); }

		private void OnActivityChanged(bool value)
		{
			// A call from another thread re-enters this method through a blocking
			// Dispatcher.Invoke, so handlers run on the UI thread.
			if (!Dispatcher.CheckAccess())
			{
				this.Dispatcher.Invoke(() => OnActivityChanged(value), DispatcherPriority.Normal);
				return;
			}

			ActivityChanged?.Invoke(this, new ContentActiveEventArgs() { IsActive = value });
		}
	}
}
