/*
 * Event arguments carrying the drive's default language string, set once in the constructor and
 * read-only afterwards.
 */
using System;

namespace Core.Lib.Events
{
    public class DriveDefaultLanguageChangeEventArgs : EventArgs
    {
        public DriveDefaultLanguageChangeEventArgs(string driveDefaultLanguage)
        {
            DriveDefaultLanguage = driveDefaultLanguage;
        }

        public string DriveDefaultLanguage { get; }
    }
}
