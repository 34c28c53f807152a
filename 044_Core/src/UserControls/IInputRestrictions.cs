/*
 * Declares input rules that notify on change and are disposable: an allowed InputType plus minimum
 * and maximum input lengths.
 */
using System;
using System.ComponentModel;

namespace Core.UserControls
{
    public interface IInputRestrictions : INotifyPropertyChanged, IDisposable
    {
        InputType InputType { get; set; }

        int MaxInputLength { get; set; }

        int MinInputLength { get; set; }
    }
}
