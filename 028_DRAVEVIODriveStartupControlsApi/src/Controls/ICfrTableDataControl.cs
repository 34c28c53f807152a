using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Controls.Api.Controls
{
    /// <summary>
    /// Table control whose rows are added, committed or deleted through lists of column values, in
    /// column order.
    /// </summary>
    public interface ICfrTableDataControl
    {
        /// <summary>
        /// Adds new row to the control
        /// </summary>
        /// <param name="values">List of column values</param>
        void AddRow(IList<object> values);
        /// <summary>
        /// Commits the row
        /// </summary>
        /// <param name="values">List of column values</param>
        void CommitRow(IList<object> values);
        /// <summary>
        /// Deletes the current row
        /// </summary>
        void DeleteRow();
        /// <summary>
        /// Sets the controll into edit mode
        /// </summary>
        /// <param name="isEdit">if set to <c>true</c> [is edit mode].</param>
        void SetEditMode(bool isEdit);
    }
}
