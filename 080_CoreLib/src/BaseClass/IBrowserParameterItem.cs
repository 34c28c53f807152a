/*
 * Describes an item in a parameter browser, identified by Channel and DriveNode. It carries a
 * parameter Group flagged by IsGroup, or a ParameterViewModel with UserSetViewModels, and it
 * raises PropertyChanged so that bound views refresh.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Core.Lib.Interface;

namespace Core.Lib.BaseClass
{
    public interface IBrowserParameterItem : INotifyPropertyChanged
    {
        int Channel { get; set; }
        int DriveNode { get; set; }
        IDriveParameterGroup Group { get; set; }
        string IndexText { get; set; }
        bool IsConnected { get; set; }
        bool IsExpanded { get; set; }
        bool IsGroup { get; set; }
        bool IsUpdating { get; set; }
        bool IsVisible { get; set; }
        ParameterViewModel ParameterViewModel { get; set; }
        ObservableCollection<ParameterViewModel> UserSetViewModels { get; set; }
    }
}
