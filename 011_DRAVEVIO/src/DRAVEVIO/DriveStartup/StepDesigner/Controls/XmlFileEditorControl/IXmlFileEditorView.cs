/*
 * Sets out what an editor view must support: showing and reading text, marking or clearing errors,
 * and selecting text.
 */
namespace DRAVEVIO.DriveStartup.StepDesigner.Controls.XmlFileEditorControl
{
    public interface IXmlFileEditorView
    {
        void AddErrorMark(int line, int column, string message);
        void DisplayContent(string content);
        string GetContent();
        void RemoveAllErrorsMarks();
        /// <summary>
        /// The selection length comes between the first and last line indices, so callers must pass
        /// arguments in that order.
        /// </summary>
        void SelectText(int firstLineIndex, int selectionLength, int lastLineIndex);
    }
}
