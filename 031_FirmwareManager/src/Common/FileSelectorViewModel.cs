/*
 * Holds the state behind a file picker: the chosen path, whether picking is allowed, and the
 * localized button caption. The owner calls Initialize with a path-returning delegate; the
 * resulting command runs it and keeps any non-blank result in FilePath. Toggling
 * IsSelectionEnabled re-evaluates the command, and a language-change subscription refreshes the
 * caption until Dispose detaches it.
 */
using Core.Lib.ViewModel;
using System;
using Microsoft.Practices.Prism.Commands;
using Core.Lib.Interface;

namespace FirmwareManager.Common
{
    public class FileSelectorViewModel : BaseViewModel, IFileSelectorViewModel
    {
        #region Fields

        string _filePath;

        bool _isSelectionEnabled;

        ILocalizationProvider _localizationProvider;

        string _selectFileButtonText;

        DelegateCommand _selectFilePathCommand;

        #endregion

        #region Constructors

        public FileSelectorViewModel(ILocalizationProvider localizationProvider)
        {
            _filePath = string.Empty;
            _isSelectionEnabled = true;

            _localizationProvider = localizationProvider;
            // Removed again in Dispose; the provider must be non-null because UpdateControlText
            // uses it at once.
            _localizationProvider.LanguageChanging += OnLanguageChanging;

            UpdateControlText();
        }

        #endregion

        #region Properties

        public string FilePath
        {
            // The setter compares with the raw field, so assigning null over an empty path stores
            // null and raises a change, yet this getter still returns an empty string.
            get => _filePath ?? string.Empty;
            set
            {
                if (value == _filePath)
                {
                    return;
                }

                _filePath = value;

                NotifyPropertyChanged(nameof(FilePath));
            }
        }

        public bool IsSelectionEnabled
        {
            get => _isSelectionEnabled;
            set
            {
                if (value == _isSelectionEnabled)
                {
                    return;
                }

                _isSelectionEnabled = value;

                NotifyPropertyChanged(nameof(IsSelectionEnabled));

                // Null-conditional because the command only exists after Initialize; once it does,
                // bound controls re-query the predicate.
                _selectFilePathCommand?.RaiseCanExecuteChanged();
            }
        }

        public string SelectFileButtonText
        {
            get => _selectFileButtonText ?? string.Empty;
            private set
            {
                if (value == _selectFileButtonText)
                {
                    return;
                }

                _selectFileButtonText = value;

                NotifyPropertyChanged(nameof(SelectFileButtonText));
            }
        }

        public DelegateCommand SelectFilePathCommand { get => _selectFilePathCommand; private set => _selectFilePathCommand = value; }

        #endregion

        #region Methods

        /// <summary>
        /// Until this runs SelectFilePathCommand is null; calling it again replaces the command.
        /// </summary>
        public void Initialize(Func<string> selectFilePath)
        {
            SelectFilePathCommand = new DelegateCommand(() =>
            {
                string selectedPath = selectFilePath?.Invoke() ?? string.Empty;
                // A null delegate, a null result or a blank answer, such as a cancelled dialog,
                // leaves the previous FilePath unchanged.
                if (string.IsNullOrWhiteSpace(selectedPath) == false)
                {
                    FilePath = selectedPath;
                }
            },
            () => IsSelectionEnabled);
        }

        protected override void Dispose(bool disposing)
        {
            if (_localizationProvider != null)
            {
                _localizationProvider.LanguageChanging -= OnLanguageChanging;
                _localizationProvider = null;
            }
        }

        private void OnLanguageChanging(object sender, Core.Lib.Events.LanguageChangedEventArgs e)
        {
            UpdateControlText();
        }

        private void UpdateControlText()
        {
            // A missing translation gives an empty caption instead of null.
            SelectFileButtonText = _localizationProvider.GetTranslation("Gl_btn_SelectFile") ?? string.Empty;
        }

        #endregion
    }
}
