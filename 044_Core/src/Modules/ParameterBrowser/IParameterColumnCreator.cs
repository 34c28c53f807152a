using Core.Lib.BaseClass;
using Core.Modules.ParameterBrowser.Grid;

using System.Windows;

namespace Core.Modules.ParameterBrowser
{
    /// <summary>
    /// Encapsulate ExtDataGridColumn creation.
    /// </summary>
    public interface IParameterColumnCreator
    {
        /// <summary>
        /// Create empty column instance;
        /// </summary>
        /// <param name="columnName">The column header name</param>
        /// <param name="minWidth">The minimum width of the column.</param>
        /// <param name="visibility">The visibility value.</param>
        /// <returns></returns>
        ExtDataGridColumn CreateEmptyColumn( string columnName, double minWidth, Visibility visibility, Style cellStyle);

        /// <summary>
        /// Create ExtDataGridColumn instance.
        /// </summary>
        /// <param name="bindingPath">The path to the binding property</param>
        /// <param name="columnName">The column header name</param>
        /// <param name="width">The width value of the column.</param>
        /// <param name="minWidth">The minimum width value of the column.</param>
        /// <param name="visibility">The visibility.</param>
        /// <param name="columnNameTranslation">The column header name translation.</param>
        /// <param name="horizontalAlignment">The hor.align </param>
        /// <returns></returns>
        ExtDataGridColumn CreateExtColumn( 
            string bindingPath, 
            string columnName,
            double width,
            double minWidth,
            Visibility visibility,
            Style cellStyle,
            string columnNameTranslation,
            HorizontalAlignment horizontalAlignment);

        /// <summary>
        /// Create ValueColumn instance.
        /// </summary>
        /// <param name="bindingPath">The path to the binding property</param>
        /// <param name="columnName">The column header name</param>
        /// <param name="width">The width value of the column.</param>
        /// <param name="minWidth">The minimum width value of the column.</param>
        /// <param name="visibility">The visibility.</param>
        /// <param name="columnNameTranslation">The column header name translation.</param>
        /// <returns></returns>
        ValueColumn CreateValueColumn( 
            string bindingPath, 
            string columnName,
            double width,
            double minWidth,
            Visibility visibility,
            Style cellStyle,
            string columnNameTranslation);

        /// <summary>
        /// Create OfflineValueColumn instance.
        /// </summary>
        /// <param name="bindingPath">The path to the binding property</param>
        /// <param name="columnName">The column header name</param>
        /// <param name="width">The width value of the column.</param>
        /// <param name="minWidth">The minimum width value of the column.</param>
        /// <param name="visibility">The visibility.</param>
        /// <param name="columnNameTranslation">The column header name translation.</param>
        /// <returns></returns>
        OfflineValueColumn CreateOfflineValueColumn( string bindingPath, string columnName, double width, double minWidth, Visibility visibility, Style cellStyle, string columnNameTranslation );

        /// <summary>
        /// Create UserSetValueColumn instance.
        /// </summary>
        /// <param name="bindingPath">The path to the binding property</param>
        /// <param name="columnName">The column header name</param>
        /// <param name="width">The width value of the column.</param>
        /// <param name="minWidth">The minimum width value of the column.</param>
        /// <param name="visibility">The visibility.</param>
        /// <param name="columnNameTranslation">The column header name translation.</param>
        /// <param name="columnIndex">Column index.</param>
        /// <param name="tag">User parameter value tag.</param>
        UserSetValueColumn CreateUserSetValueColumn( string bindingPath, string columnName, double width, double minWidth, Visibility visibility, Style cellStyle, string columnNameTranslation, int? columnIndex = null, object tag = null, bool saved = true );
    }
}
