/*
 * Turns an UploadingProcessResult into localized texts for a summary screen: GenerateTitle yields
 * one heading string and GenerateSentences an ordered list of Sentence objects, each built from a
 * translation key and, for some outcomes, the supplied file path. Both methods resolve every text
 * through the localization provider at call time, so calling them again after a language switch
 * returns texts in the new language. A result value not handled by a switch is logged as an error
 * instead of throwing.
 */
using System.Collections.Generic;
using Core.Lib.Interface;

namespace FirmwareManager.FirmwareLoader
{
	public class SummaryTextsProvider : ISummaryTextsProvider
	{
		#region Private fields

		/// <summary>
		/// Source of every returned string; keys are looked up on each call and nothing is cached
		/// here.
		/// </summary>
		private readonly ILocalizationProvider _localizationProvider;
		private readonly ICustomLogger _logger;
		#endregion
		
		#region Constructors
		
		public SummaryTextsProvider(ILocalizationProvider localizationProvider, ICustomLogger logger)
		{
			_localizationProvider = localizationProvider;
			_logger = logger;
		}
		#endregion Constructors

		#region Public methods
		
		/// <summary>
		/// Builds the body lines in display order for the given outcome. filePath is attached only
		/// to the second sentence of RestoreFailed, RestoreSucceeded and
		/// BackupSucceededUploadingFailed; UploadingSucceeded and UploadingFailed ignore it. For
		/// example, UploadingFailed yields three key-only sentences, while UploadingSucceeded
		/// yields a single one.
		/// </summary>
		public List<Sentence> GenerateSentences(UploadingProcessResult result, string filePath)
		{
			List<Sentence> resultList = new List<Sentence>();
			switch (result)
			{
				case UploadingProcessResult.RestoreFailed:
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("restore_failed_summary_text")));
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("backup_saved_path_text"), filePath));
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("contact_us_text")));
					break;
				case UploadingProcessResult.RestoreSucceeded:
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("restore_failed_summary_text")));
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("previous_firmware_text"), filePath));
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("return_to_the_recovery_screen_text")));
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("retuen_to_idle_mode_text")));
					break;
				case UploadingProcessResult.UploadingSucceeded:
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("firmware_updated_successfully_text")));
					break;
				case UploadingProcessResult.BackupSucceededUploadingFailed:
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("uploading_failed_title")));
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("backup_saved_path_text"), filePath));
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("contact_us_text")));
					break;
				case UploadingProcessResult.UploadingFailed:
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("uploading_failed_title")));
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("firmware_file_backup_not_saved_text")));
					resultList.Add(new Sentence(_localizationProvider.GetTranslation("contact_us_text")));
					break;
				// An unsupported value still returns the empty list created above, never null,
				// after logging the value's name.
				default :
					_logger.Error($"Provided {nameof(UploadingProcessResult)} value is not supported - {result.ToString()}.");
					break;
			}
			return resultList;
		}
		
		/// <summary>
		/// Picks one heading per outcome: the two upload-failure outcomes share one key, and the
		/// two success outcomes share a format string filled with firmwareVersion, so a version
		/// "2.1" replaces any {0} placeholder in that translation.
		/// </summary>
		public string GenerateTitle(UploadingProcessResult result, string firmwareVersion)
		{
			string title;

			switch (result)
			{
				case UploadingProcessResult.BackupSucceededUploadingFailed:
				case UploadingProcessResult.UploadingFailed:
					title = _localizationProvider.GetTranslation("uploading_failed_title");
					break;
				case UploadingProcessResult.RestoreFailed:
					title = _localizationProvider.GetTranslation("restore_failed_title");
					break;
				case UploadingProcessResult.UploadingSucceeded:
				case UploadingProcessResult.RestoreSucceeded:
					title = string.Format(_localizationProvider.GetTranslation("firmware_updated_to_version"), firmwareVersion);
					break;
				default :
					// Unsupported values yield an empty title rather than null, so the returned
					// value is never null.
					title = string.Empty;
					_logger.Error($"Provided {nameof(UploadingProcessResult)} value is not supported - {result.ToString()}.");
					break;
			}
			return title;
		}
		
		#endregion Public methods

	}
}
