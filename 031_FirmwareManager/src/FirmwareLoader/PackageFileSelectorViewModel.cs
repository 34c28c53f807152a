/*
 * Turns a file path chosen in a child file selector into package information and announces it to
 * other view models. The child selector gets a dialog callback, and its FilePath changes are
 * handled here: a reader is picked for the file, the package info is read under a progress
 * display, and the result or an empty value is published with the shared identifier. Title and
 * description texts follow language changes, and Dispose unhooks both event subscriptions.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FirmwareManager.Common;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using FirmwareManager.Common.Models;
using Core.Lib.Files.Dialog;
using Core.Lib.UnicosLoader.PackageReaders;
using Core.Lib.UnicosLoader.Models;
using Core.Utils.Interfaces;

namespace FirmwareManager.FirmwareLoader
{
	public class PackageFileSelectorViewModel: BaseViewModel, IPackageFileSelectorViewModel
	{
		/// <summary>
		/// Stays Guid.Empty until Initialize is called; every published selection event carries it,
		/// so Initialize should run before the user picks a file.
		/// </summary>
		private Guid _sharedViewModelIdentifer;
		private readonly IActionWithProgressProvider _ActionWithProgressProvider;
		private readonly IEventAggregator _eventAggregator;
		private readonly ILocalizationProvider _localizationProvider;
		private readonly IOpenFileDialogService _openFileDialogService;
		private readonly IPackageReaderSelector _readerSelector;

		private string _packageSelectionDescription;
		private string _packageSelectionTitle;
		private IFileSelectorViewModel _fileSelectorViewModel;

		public PackageFileSelectorViewModel(IEventAggregator eventAggregator, ILocalizationProvider localizationProvider, IOpenFileDialogService openFileDialogService, IFileSelectorViewModel fileSelectorViewModel, IPackageReaderSelector packageReaderSelector, IActionWithProgressProvider actionWithProgressProvider)
		{
			_ActionWithProgressProvider = actionWithProgressProvider;
			_eventAggregator = eventAggregator;
			_localizationProvider = localizationProvider;

			FileSelectorViewModel = fileSelectorViewModel;
			_openFileDialogService = openFileDialogService;
			_readerSelector = packageReaderSelector;

			// The child selector calls this callback to show the dialog and take the returned
			// path.
			FileSelectorViewModel.Initialize(ShowFileDialogToOpenSelectedFile);

			// Unsubscribed in Dispose, so the child holds no reference back to this instance
			// afterwards.
			FileSelectorViewModel.PropertyChanged += FileSelectorViewModelPropertyChanged;

			_localizationProvider.LanguageChanging += _localizationProvider_LanguageChanged;
			// Fills both texts at construction so they are set before any language change happens.
			UpdateTranslations();
		}

		public IFileSelectorViewModel FileSelectorViewModel
		{
			get
			{
				return _fileSelectorViewModel;
			}
			private set
			{
				_fileSelectorViewModel = value;
			}
		}

		public string PackageSelectionDescription
		{
			get
			{
				// Null from the field is shown as an empty string, so bindings never see null.
				return _packageSelectionDescription ?? string.Empty;
			}

			set
			{
				// Raises a change notification only when the value differs, so repeated
				// translations of the same text do not refresh the view.
				if (value != _packageSelectionDescription)
				{
					_packageSelectionDescription = value;
					NotifyPropertyChanged("PackageSelectionDescription");
				}
			}
		}

		public string PackageSelectionTitle
		{
			get
			{
				return _packageSelectionTitle ?? string.Empty;
			}

			set
			{
				if (value != _packageSelectionTitle)
				{
					_packageSelectionTitle = value;
					NotifyPropertyChanged("PackageSelectionTitle");
				}
			}
		}

		public void Initialize(Guid sharedViewModelIdentifer)
		{
			this._sharedViewModelIdentifer = sharedViewModelIdentifer;
		}

		protected override void Dispose(bool disposing)
		{
			_localizationProvider.LanguageChanging -= _localizationProvider_LanguageChanged;

			// Null after a first Dispose, so a second call skips the child cleanup.
			if (FileSelectorViewModel != null)
			{
				FileSelectorViewModel.PropertyChanged -= FileSelectorViewModelPropertyChanged;
				FileSelectorViewModel.Dispose();
				this.FileSelectorViewModel = null;
			}
		}

		/// <summary>
		/// Async void event handler: no caller observes an exception, so a package that cannot be
		/// read is caught here.
		/// </summary>
		private async void FileSelectorViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only FilePath changes trigger a package read; other child properties are ignored.
			if(e?.PropertyName == "FilePath")
			{
				string filePath = (sender as IFileSelectorViewModel)?.FilePath;
				// A blank path publishes nothing; this also stops the handler when the path is
				// cleared below and the child raises FilePath again.
				if(!string.IsNullOrWhiteSpace(filePath))
				{
					FirmwareInfoAndPath packageInfo = FirmwareInfoAndPath.Empty;
					try
					{
						// A null reader means the file type is not supported, and the path is
						// cleared.
						var reader = _readerSelector.GetReader(filePath);

						if (reader != null)
						{
							// The cancellation token is not used; the read runs under the progress
							// display with the translated text and title.
							LpPackageInfo info = await _ActionWithProgressProvider.ShowProgress<LpPackageInfo>((token) => reader.ReadPackageInfo(filePath), _localizationProvider.GetTranslation("PackageSelectionProgress"), _localizationProvider.GetTranslation("PackageSelectionProgressTitle"), false, false, false, false);

							// An invalid package leaves packageInfo as FirmwareInfoAndPath.Empty
							// and clears the path.
							if (LpPackageInfo.IsValid(info))
								packageInfo = new FirmwareInfoAndPath(info, filePath);
							else
								FileSelectorViewModel.FilePath = string.Empty;
						}
						else
						{
							FileSelectorViewModel.FilePath = string.Empty;
						}
					}
					catch (Exception)
					{
						// A package that cannot be read is treated like an invalid one.
						FileSelectorViewModel.FilePath = string.Empty;
					}
					finally
					{
						// Runs on success, rejection and exception alike, so listeners always get
						// a result, which is Empty when no valid package was read.
						var eventArgs = new IdentifiableEventArgs<FirmwareInfoAndPath>(_sharedViewModelIdentifer, packageInfo);
						_eventAggregator.GetEvent<PackageFileSelectedUIEvent>().Publish(eventArgs);
					}
				}
			}
		}

		private void _localizationProvider_LanguageChanged(object sender, LanguageChangedEventArgs e)
		{
			UpdateTranslations();
		}

		private void UpdateTranslations()
		{
			PackageSelectionTitle = _localizationProvider.GetTranslation("SelectPackageFileTitle") ?? string.Empty;
			PackageSelectionDescription = _localizationProvider.GetTranslation("SelectPackageFileDescription") ?? string.Empty;
		}

		private string ShowFileDialogToOpenSelectedFile()
		{
			// The filter limits the dialog to files with the .Lpk extension.
			return _openFileDialogService.Show(true, false, "Lp Package Files | *.Lpk");
		}
	}
}
