namespace TextVersioning
{
    using DRAVEVIO.DriveStartup.Versioning;
    using System;

    internal class TextVersion : Version
    {
        private object version;

        /// <summary>
        /// Only another TextVersion can be compared; a null argument sorts first.
        /// </summary>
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

            // The stored object must be a string, or these casts throw InvalidCastException.
            return ((string)otherVersion.version).CompareTo((string)this.version);
        }

        public override string ToString()
        {
            return (string)this.version;
        }
    }
}
