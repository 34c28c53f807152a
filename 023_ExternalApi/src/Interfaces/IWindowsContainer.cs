/*
 * Gives the main window and maps a string identifier to a window Guid.
 */
using System;
using System.Windows;

namespace ExternalApi.Interfaces
{
    public interface IWindowsContainer
    {
        Window Main { get; }

        Guid GetWindowId(string identifier);
    }
}
