/*
 * Exposes the application's DriveUserVersion as a read-only property.
 */
using Core.Lib.Utils;
using System;

namespace Core.Lib.App
{
    public interface IAppSettingsProvider
    {
        DriveUserVersion Version { get; }

    }
}
