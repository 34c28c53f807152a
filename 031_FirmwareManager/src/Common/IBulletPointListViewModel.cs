/*
 * Holds a titled, observable list of bullet-point strings. Initialize fills it from one title
 * XPath and a list of bullet-point XPaths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace FirmwareManager.Common
{
    public interface IBulletPointListViewModel : INotifyPropertyChanged, IDisposable
    {
        string ListTitle { get; set; }

        ObservableCollection<string> BulletPoints { get; }

        void Initialize(string listTitleXPath, List<string> bulletPointXPaths);
    }
}
