/*
 * Opens a modal dialog with a highlighted script editor for a string property. OK returns the
 * edited text, and any other result returns the original value. The dialog is built on each call,
 * with OK and Cancel docked at the right of a bottom panel, and it is disposed once it closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DRAVEVIO.DriveStartup.StepDesigner.Editors.Conditions;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    /// <summary>
    /// Modal editor of a script expression (a dynamic property's Expression), which the property
    /// names by type name; OK hands back the edited script, Cancel the value unchanged.
    /// </summary>
    public class CodeEditor : UITypeEditor
    {
        /// <summary>
        /// Modal even without a context, unlike the actions editor, because nothing below needs the
        /// context's instance.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var editorService = (IWindowsFormsEditorService)provider?.GetService(typeof(IWindowsFormsEditorService));
            if (editorService == null)
                return value;

            // A null value opens as an empty script, so Cancel still returns null while OK returns
            // the typed text, which may be empty.
            var code = new PythonCodeEditor { Dock = DockStyle.Fill, Text = (string)value ?? string.Empty };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            // Cancel is the form's CancelButton, so Esc closes the dialog with Cancel; the caption
            // is the property name when a context is given.
            using (var form = new DRAVEVIO.DriveStartup.Forms.ScalableForm { Text = context?.PropertyDescriptor?.Name, ClientSize = new Size(500, 300), CancelButton = cancel })
            {
                // The Fill editor is added before the bottom panel, so the panel takes its strip
                // first and the editor fills the rest.
                form.Controls.Add(code);
                form.Controls.Add(buttons);
                return editorService.ShowDialog(form) == DialogResult.OK ? code.Text : value;
            }
        }
    }
}
