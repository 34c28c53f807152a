using System;

namespace DRAVEVIO.Model.Configuration
{
    /// <summary>
    /// The DCWizard CellType enumeration
    /// </summary>
    public enum DCWizardDataGridViewColumnType
    {
        /// <summary>
        /// The String value
        /// </summary>
        String = 1,

        /// <summary>
        /// Numeric Property Type which accepts Double and Int64
        /// </summary>
        Numeric = 1 << 1,

        /// <summary>
        /// Date Value
        /// </summary>
        Date = 1 << 2,

        /// <summary>
        /// CheckBox Value
        /// </summary>
        CheckBox = 1 << 3,

        /// <summary>
        /// ComboBox Value
        /// </summary>
        DropDown = 1 << 4
    }
}
