/*
 * Gives add-ins the application's main window and window identifiers: Main reads the static
 * Helpers.MainWindow on each access, and GetWindowId asks the collector passed to the constructor.
 */
using System;
using System.Windows;
using ExternalApi.Interfaces;
using Core.Lib.Interface;
using Core.Lib.Utils;

namespace ExternalApi.Proxies.External
{
    internal class ExternalWindowsContainer : IWindowsContainer
    {
        // Fields
        private IWindowMetadataCollector _WindowHelper;

        // Contructor
        public ExternalWindowsContainer(IWindowMetadataCollector windowHelper)
        {
            _WindowHelper = windowHelper;
        }

        public Window Main => Helpers.MainWindow;

        public Guid GetWindowId(string identifier)
        {
            return _WindowHelper.GetWindowId(identifier);
        }

    }
}
