using System;

namespace DRAVEVIO.Model.Configuration
{
    /// <summary>
    /// The CellType enumeration
    /// </summary>
    public enum DataGridViewColumnType
    {
        /// <summary>
        /// The String value
        /// </summary>
        String = 1,

        /// <summary>
        /// The Selection value
        /// </summary>
        Selection = 1 << 1,

        /// <summary>
        /// The Date value
        /// </summary>
        Date = 1 << 2,
    }
}
