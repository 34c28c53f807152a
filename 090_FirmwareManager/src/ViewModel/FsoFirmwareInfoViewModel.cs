/*
 * Exposes one FSO firmware entry for data binding and raises a change notification only when a
 * property's value actually changes. Configure stores the state, type and version, plus the
 * translation keys for the title and additional info, and then translates those keys. The
 * constructor subscribes to LanguageChanging, which repeats the translation so the texts follow
 * the current language. Dispose removes that subscription and releases the provider.
 */
using System;

using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.ViewModel;

namespace FirmwareManager.ViewModel
{
	public class FsoFirmwareInfoViewModel : BaseViewModel, IFsoFirmwareInfoViewModel
	{
		private string additionalInfo;
		private string additionalInfoXPath;
		private ILocalizationProvider localizationProvider;
		private FsoFirmwareState state;
		private string title;
		private string titleXPath;
		private string type;
		private string version;
		/// <summary>
		/// An entry stays visible until a caller sets IsVisible to false.
		/// </summary>
		private bool isVisible = true;

		public FsoFirmwareInfoViewModel(ILocalizationProvider localizationProvider)
		{
			this.localizationProvider = localizationProvider;
			InitializeLocalizationProvider();
		}

		#region Properties

		public string AdditionalInfo
		{
			get => additionalInfo;
			set
			{
				if (value != additionalInfo)
				{
					additionalInfo = value;
					this.NotifyPropertyChanged(nameof(AdditionalInfo));
				}
			}
		}

		public bool IsVisible
		{
			get => isVisible;
			set
			{
				if (value != isVisible)
				{
					isVisible = value;
					this.NotifyPropertyChanged(nameof(IsVisible));
				}
			}
		}

		public FsoFirmwareState State
		{
			get => state;
			set
			{
				if (value != state)
				{
					state = value;
					this.NotifyPropertyChanged(nameof(State));
				}
			}
		}

		public string Title
		{
			get => title;
			set
			{
				if (value != title)
				{
					title = value;
					this.NotifyPropertyChanged(nameof(Title));
				}
			}
		}

		public string Type
		{
			get => type;
			set
			{
				if (value != type)
				{
					type = value;
					this.NotifyPropertyChanged(nameof(Type));
				}
			}
		}

		public string Version
		{
			get => version;
			set
			{
				if (value != version)
				{
					version = value;
					this.NotifyPropertyChanged(nameof(Version));
				}
			}
		}

		#endregion

		#region public methods

		public void Configure(FsoFirmwareState firmwareState)
		{
			// Clears the type, the version and both translation keys, keeping only the state.
			Configure(firmwareState, string.Empty, string.Empty, string.Empty, string.Empty);
		}

		public void Configure(FsoFirmwareState firmwareState, string firmwareType, string firmwareVersion, string titleXPath, string additionalInfoXPath)
		{
			State = firmwareState;
			Type = firmwareType;
			Version = firmwareVersion;
			// The keys are stored instead of the translated texts so that SetLocalizedTexts can
			// translate them again on every language change.
			this.titleXPath = titleXPath;
			this.additionalInfoXPath = additionalInfoXPath;
			SetLocalizedTexts();
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && localizationProvider != null)
			{
				// Unsubscribing stops the provider from calling this instance after disposal, and
				// the null check makes any later Dispose call do nothing.
				localizationProvider.LanguageChanging -= OnLanguageChanged;
				localizationProvider = null;
			}
		}

		private void InitializeLocalizationProvider()
		{
			localizationProvider.LanguageChanging += OnLanguageChanged;
		}

		private void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
		{
			SetLocalizedTexts();
		}

		private void SetLocalizedTexts()
		{
			Title = localizationProvider.GetTranslation(titleXPath);
			AdditionalInfo = localizationProvider.GetTranslation(additionalInfoXPath);
		}
	}
}
