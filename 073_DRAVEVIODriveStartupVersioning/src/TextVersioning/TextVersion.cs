/*
 * Wraps any text as a Version ordered by plain string comparison, usable only against another
 * TextVersion.
 */
namespace TextVersioning
{
    using DRAVEVIO.DriveStartup.Versioning;
    using System;
    using Version = DRAVEVIO.DriveStartup.Versioning.Version;

    internal class TextVersion : Version
    {
        /// <summary>
        /// Any text: tried after the numbered and drive software patterns.
        /// </summary>
        public const string Pattern = ".+";

        /// <summary>
        /// Declared as object but only ever set from the constructor's string, so the casts below
        /// hold.
        /// </summary>
        private object version;

        public TextVersion(string version)
        {
            this.version = version;
        }

        public override int CompareTo(Version other)
        {
            if (other == null)
            {
                return 1;
            }

            TextVersion otherVersion = other as TextVersion;

            if (otherVersion == null)
            {
                throw new ArgumentException(string.Format("Can't compare different types", other));
            }

            // Uses culture-sensitive string order, so "b" sorts after "a10"; a null stored text
            // throws here.
            return ((string)this.version).CompareTo((string)otherVersion.version);
        }

        public override string ToString()
        {
            return (string)this.version;
        }
    }
}
