/*
 * Holds one piece of display text that may point to a file, so a view can show it either as plain
 * text or as a hyperlink.
 */
using Core.Lib.ViewModel;

namespace FirmwareManager.FirmwareLoader
{
    public class Sentence : BaseViewModel
    {
        private string _displayText;
        private readonly bool _displayAsHyperlink;
        private readonly string _filePath;

        /// <summary>
        /// Plain text: no file path and no hyperlink.
        /// </summary>
        public Sentence(string displayText) : this(displayText, null, false)
        {

        }

        /// <summary>
        /// Supplying a file path turns hyperlink display on.
        /// </summary>
        public Sentence(string displayText, string filePath) : this(displayText, filePath, true)
        {

        }

        public Sentence(string displayText, string filePath, bool displayAsHyperlink)
        {
            _displayText = displayText;
            _displayAsHyperlink = displayAsHyperlink;
            _filePath = filePath;
        }

        /// <summary>
        /// Only DisplayText can change after construction; the hyperlink flag and the path are
        /// fixed by the constructor.
        /// </summary>
        public bool DisplayAsHyperlink => _displayAsHyperlink;

        public string DisplayText
        {
            get { return _displayText; }
            set
            {
                // With ordinal comparison, a change in letter case alone counts as a change and
                // raises the notification, while identical text raises nothing.
                if (string.Equals(_displayText, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _displayText = value;
                NotifyPropertyChanged(nameof(DisplayText));
            }
        }

        public string FilePath => _filePath;
    }
}
