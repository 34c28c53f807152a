namespace DRAVEVIO.DriveStartup.StepDesigner.Editors.Conditions
{
    /// <summary>The text editor with the script language's highlighting.</summary>
    public class PythonCodeEditor : ICSharpCode.TextEditor.TextEditorControl
    {
        public PythonCodeEditor()
        {
            SetHighlighting("Python");
        }
    }
}
