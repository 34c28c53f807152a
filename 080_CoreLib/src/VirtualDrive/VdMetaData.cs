/*
 * Holds the type name and file path of a virtual drive driver. Both are checked once in the
 * constructor and then exposed as read-only properties, so every instance carries non-empty values
 * for both.
 */
using System;
using System.Diagnostics;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace Core.Lib.VirtualDrive
{
    /// <summary>
    ///     Contains information about Virtual Drive driver.
    /// </summary>
    public class VdMetaData
    {
        #region Constructor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VdMetaData([NotNull] string name, [NotNull] string path)
        {
            Debug.WriteLine($">>{nameof(VdMetaData)}.{nameof(VdMetaData)}({nameof(name)}, {nameof(path)})");
            // Null and empty strings are rejected alike, with an ArgumentException that names the
            // offending parameter.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("value cannot be null or empty string", nameof(name));
            }

            // The path is checked only after the name, so when both are empty the exception
            // reports name.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("value cannot be null or empty string", nameof(path));
            }

            DriveTypeName = name;
            DriveFilePath = path;
        }

        #endregion

        #region Properties

        [PublicAPI]
        public string DriveFilePath { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [PublicAPI]
        public string DriveTypeName { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        #endregion
    }
}
