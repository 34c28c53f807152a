/*
 * Settable view surface for hosting: data context, focus, activity with its change event, size,
 * module name, and replaceable Dispose and ReconnectDataSource delegates.
 */
using ExternalApi.Events;
using System;

namespace ExternalApi.Interfaces
{
    public interface IView
    {
        event EventHandler<ContentActiveEventArgs> ActivityChanged;

        object DataContext { get; set; }
        Func<object> Dispose { get; set; }
        bool HasFocus { get; set; }
        double Height { get; set; }
        bool IsActive { get; set; }

        string ModuleName { get; set; }
        Func<object> ReconnectDataSource { get; set; }
        double Width { get; set; }
    }
}
