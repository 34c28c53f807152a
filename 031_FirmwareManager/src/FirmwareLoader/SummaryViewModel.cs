/*
 * Presents the outcome of a firmware upload as a title plus a list of sentences for a view to bind
 * to. Configure stores the result DTO and asks the summary texts provider for the title and
 * sentences. Whenever the localization provider raises LanguageChanging, the stored DTO is
 * replayed through Configure so the texts are regenerated in the new language.
 * OpenFileExplorerCommand hands a path to the explorer launcher only after checking that the file
 * exists, otherwise it shows an error dialog. Dispose removes the language subscription made in
 * the constructor.
 */
using System.Collections.ObjectModel;
using System.IO.Abstractions;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.ViewModel;
using Core.Lib.UserControls.MessageWindowServices;
using Microsoft.Practices.Prism.Commands;

namespace FirmwareManager.FirmwareLoader
{
	public class SummaryViewModel : BaseViewModel, ISummaryViewModel
	{
		#region Private fields

		private readonly IExplorerLauncher _explorerLauncher;
		private readonly IFileSystem _fileSystem;
		private readonly ILocalizationProvider _localizationProvider;
		private readonly IMessageWindowService _messageWindowService;
		private readonly ISummaryTextsProvider _summaryTextsProvider;
		/// <summary>
		/// Last DTO passed to Configure, kept so a language change can rebuild the texts; null
		/// until Configure first runs with a non-null DTO.
		/// </summary>
		private UploadingProcessResultDTO _resultDTO;
		private string title;
		#endregion

		#region Public properties
		
		public DelegateCommand<string> OpenFileExplorerCommand { get; private set; }
		public ObservableCollection<Sentence> Sentences { get; private set; }
		
		public string Title
		{
			get
			{
				return title;
			}

			set
			{
				// Notifies only when the value differs, so reconfiguring with an unchanged title
				// raises no event.
				if (value != title)
				{
					title = value;
					NotifyPropertyChanged(nameof(Title));
				}
			}
		}
		#endregion

		#region Constructors

		public SummaryViewModel(IExplorerLauncher explorerLauncher, IFileSystem fileSystem,
			ILocalizationProvider localizationProvider, IMessageWindowService messageWindowService,
			ISummaryTextsProvider summaryTextsProvider)
		{
			_explorerLauncher = explorerLauncher;
			_fileSystem = fileSystem;
			_localizationProvider = localizationProvider;
			_messageWindowService = messageWindowService;
			_summaryTextsProvider = summaryTextsProvider;
			OpenFileExplorerCommand = new DelegateCommand<string>(OpenFileExplorer);
			Sentences = new ObservableCollection<Sentence>();
			// Subscribed here and removed in Dispose; until then the localization provider's event
			// keeps a reference to this instance.
			SubscribeEvents();
		}
		#endregion Constructors

		#region Public methods

		/// <summary>
		/// Rebuilds the displayed texts from a DTO. A null DTO is ignored and leaves the current
		/// title, sentences and stored DTO untouched, which also makes a language change before the
		/// first configuration do nothing.
		/// </summary>
		public void Configure(UploadingProcessResultDTO resultDTO)
		{
			if (resultDTO == null)
				return;
			
			// Cleared first so a reconfiguration replaces the previous sentences instead of
			// appending to them.
			Sentences.Clear();
			
			_resultDTO = resultDTO;
			
			Title = _summaryTextsProvider.GenerateTitle(resultDTO.Result, resultDTO.FirmwareVersion);
			
			var sentences = _summaryTextsProvider.GenerateSentences(resultDTO.Result, resultDTO.BackupFilePath);
			// Items are added into the existing observable collection rather than assigning a new
			// one, so bindings to Sentences see the change.
			sentences?.ForEach(AddSentence);
		}
		#endregion Public methods

		#region Protected methods
		
		protected override void Dispose(bool disposing)
		{
			// Cleanup runs only on explicit disposal, not from a finalizer path.
			if (!disposing)
				return;
			
			if (_localizationProvider != null)
				_localizationProvider.LanguageChanging -= HandleLanguageChanging;
			
			Sentences.Clear();
			
			base.Dispose(disposing);
		}
		#endregion Protected methods

		#region Private methods
		
		private void SubscribeEvents()
		{
			_localizationProvider.LanguageChanging += HandleLanguageChanging;	
		}
		
		private void HandleLanguageChanging(object sender, LanguageChangedEventArgs e)
		{
			Configure(_resultDTO);
		}
		
		private void OpenFileExplorer(string filePath)
		{
			// An empty path, or one where no file exists, shows an error dialog and returns
			// without launching the explorer.
			if (string.IsNullOrEmpty(filePath) || !_fileSystem.File.Exists(filePath))
			{
				_messageWindowService.Show(DialogType.Error, 
					new DialogConfiguration(
						_localizationProvider.GetTranslation("invalid_path_title"),
						_localizationProvider.GetTranslation("invalid_path_text"), System.Guid.Empty));
				return;
			}
			
			_explorerLauncher.Start(filePath);
		}

		private void AddSentence(Sentence sentence)
		{
			Sentences.Add(sentence);
		}
		#endregion Private methods

	}
}
