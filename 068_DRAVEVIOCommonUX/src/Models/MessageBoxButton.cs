using System.Windows;

namespace DRAVEVIO.CommonUX.Models
{
    /// <summary>
    /// One button of a message box: its text, whether Enter or Escape press it, and the result it
    /// reports.
    /// </summary>
    public class MessageBoxButton
    {
        public string Text { get; set; }
        public bool IsDefault { get; set; }
        public bool IsCancel { get; set; }
        public MessageBoxResult Result { get; set; }
    }
}
