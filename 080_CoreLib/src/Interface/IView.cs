/*
 * View over a WPF UserControl, with size, focus and activity state, a module name, and delegate
 * hooks for disposal and for reconnecting the data source.
 */
using System;
using System.Windows.Controls;
using Core.Lib.Events;

namespace Core.Lib.Interface
{
    public interface IView
    {
        event EventHandler<ContentActiveEventArgs> ActivityChanged;

        object DataContext { get; set; }
        /// <summary>
        /// Dispose here is a settable delegate, not IDisposable, so it runs only when something
        /// invokes it, and using blocks do not call it.
        /// </summary>
        Func<object> Dispose { get; set; }
        bool HasFocus { get; set; }
        double Height { get; set; }
        bool IsActive { get; set; }
        string ModuleName { get; set; }
        Func<object> ReconnectDataSource { get; set; }
        double Width { get; set; }

        UserControl ToUserControl();
    }
}
