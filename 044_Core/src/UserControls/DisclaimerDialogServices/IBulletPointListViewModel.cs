/*
 * View model for a titled bullet list, filled by Initialize from one title XPath and a list of
 * bullet XPaths.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;

namespace Core.UserControls.DisclaimerDialogServices
{
    public interface IBulletPointListViewModel : INotifyPropertyChanged, IDisposable
    {
        ObservableCollection<string> BulletPoints { get; }
        string ListTitle { get; set; }

        void Initialize(string listTitleXPath, List<string> bulletPointXPaths);
    }
}
