// Stand-in for ICSharpCode.TextEditor (WinForms code editor, not served by NuGet): the undo groups the
// clipboard handler opens; the text box keeps its own undo, so a group only counts its depth.
namespace ICSharpCode.TextEditor.Undo
{
    public class UndoStack
    {
        private int groupDepth;

        public void StartUndoGroup()
        {
            groupDepth++;
        }

        public void EndUndoGroup()
        {
            if (groupDepth > 0)
            {
                groupDepth--;
            }
        }
    }
}
