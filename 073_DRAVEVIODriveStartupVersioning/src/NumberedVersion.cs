using System;
using System.Linq;
using System.Text;

namespace DRAVEVIO.DriveStartup.Versioning
{
    public class NumberedVersion : Version
    {
        public const string Pattern = @"(\d+\.)(\d+\.)?(\d+\.)?(\d+|\*)";

        /// <summary>
        /// The max length of the version prefixes
        /// </summary>
        public const int MaxLength = 4;

        /// <summary>
        /// The major.minor.build.revision version prefix
        /// </summary>
        private readonly int[] m_VersionPrefix;

        /// <summary>
        /// A negative part stands for a "*" wildcard.
        /// </summary>
        /// <summary>
        /// "4.5.*" gives 4, 5, -1, 0: a wildcard part is -1, missing parts are 0.
        /// </summary>
        public NumberedVersion(string version)
        {
            m_VersionPrefix = new int[MaxLength];
            string[] parts = version.Trim().Split('.');
            for (var i = 0; i < MaxLength && i < parts.Length; i++)
            {
                m_VersionPrefix[i] = parts[i] == "*" ? -1 : int.Parse(parts[i]);
            }
        }

        public int this[int index] => m_VersionPrefix[index];

        public int Length => m_VersionPrefix.Length;

        /// <summary>
        /// Compares the version number to another one
        /// </summary>
        public override int CompareTo(Version other)
        {
            if (null == other)
            {
                return 1;
            }

            var version = other as NumberedVersion;
            if (null == version)
            {
                throw new ArgumentException(Strings.InvalidParameterType);
            }

            // Reads all MaxLength parts from both sides, so each part array must hold at least
            // four entries.
            for (var i = 0; i < MaxLength; i++)
            {
                if (this[i] < 0 || version[i] < 0)
                {
                    return 0;
                }

                if (this[i] < version[i])
                {
                    return -1;
                }

                if (this[i] > version[i])
                {
                    return 1;
                }
            }

            return 0;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            for (var index = 0; index < MaxLength; index++)
            {
                // 4.5.* => no revision in normal version number
                if (this[index] < 0)
                {
                    builder.Append("*");
                    // Nothing after a wildcard is printed, so 4, 5, -1 gives "4.5.*".
                    break;
                }

                builder.Append(this[index]);
                if (index < (MaxLength - 1))
                {
                    builder.Append(".");
                }
            }

            return builder.ToString();
        }
    }
}
