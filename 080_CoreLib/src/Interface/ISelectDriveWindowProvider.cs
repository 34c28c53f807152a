/*
 * Drive selection window with a settable caption, a filter of data source types and a drive list
 * to choose from; Selected exposes the chosen drive, and property changes are notified.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Garrotro;

namespace Core.Lib.Interface
{
    public interface ISelectDriveWindowProvider : IBaseWindowProvider, INotifyPropertyChanged, IDisposable
    {
        string Caption { get; set; }
        DataSourceType[] Filter { get; set; }
        IUiDrive Selected { get; }

        void SetDrives(List<IUiDrive> drives);
    }
}
