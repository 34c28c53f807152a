/*
 * Window with a settable title and a read-only serial number, offering change notification and
 * disposal.
 */
using System;
using System.ComponentModel;

namespace Core.Lib.Interface
{
    public interface ISerialNumberWindowsProvider : IBaseWindowProvider, INotifyPropertyChanged, IDisposable
    {
        string SerialNumber { get; }
        string Title { get; set; }
    }
}
