/*
 * Declares a bindable, disposable view model for a titled bullet list, set up by Initialize from
 * the XPath of the title and one XPath per bullet point.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace FirmwareManager.Common
{
    public interface IBulletPointListViewModel : INotifyPropertyChanged, System.IDisposable
    {
        ObservableCollection<string> BulletPoints { get; }
        string ListTitle { get; set; }

        void Initialize(string listTitleXPath, List<string> bulletPointXPaths);
    }
}
