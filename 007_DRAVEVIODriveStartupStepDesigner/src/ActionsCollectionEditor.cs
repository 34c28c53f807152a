/*
 * Lets a property grid edit a list of actions in a modal dialog. The dialog is a form derived from
 * the conditions collection form and works on the list passed in, so items are added and removed
 * in it at once. Its Add menu appends an action with an empty script. Selecting an item shows a
 * split editor whose script and comment boxes write back to that action on each change. OK tells
 * the designer the component changed, and the same list object is returned in every case.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DRAVEVIO.DriveStartup.StepDesigner.Editors.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Action = DRAVEVIO.DriveStartup.WizardEngine.Steps.Action;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    /// <summary>
    /// Modal editor of a component's action lists (OnClick, OnApply...), which the configs name by
    /// type name: the list is edited in place, each action's script and comment in its own editor.
    /// </summary>
    public class ActionsCollectionEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // With no instance to edit, the base UITypeEditor style is used, which shows no edit
            // button.
            return context != null && context.Instance != null ? UITypeEditorEditStyle.Modal : base.GetEditStyle(context);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var editorService = (IWindowsFormsEditorService)provider?.GetService(typeof(IWindowsFormsEditorService));
            // Returning the value unchanged leaves the property as it was when there is nothing to
            // edit or no service to show a dialog.
            if (context == null || context.Instance == null || editorService == null)
                return value;

            // The form edits this list object itself, so additions and removals are already in it
            // when the dialog closes, whichever button closed it.
            var form = new ActionsCollectionEditorForm(provider) { Text = context.PropertyDescriptor.Name, Collection = (IList)value };
            // The returned reference is the same either way, so only OK notifies the designer
            // through OnComponentChanged.
            if (editorService.ShowDialog(form) == DialogResult.OK)
                context.OnComponentChanged();
            return value;
        }

        private class ActionsCollectionEditorForm : ConditionsCollectionEditorForm
        {
            public ActionsCollectionEditorForm(IServiceProvider serviceProvider) : base(serviceProvider)
            {
                // The single menu entry appends an action with an empty script; AddItem then
                // selects it as the last item.
                DropDownMenu = new ContextMenu(new[] { new MenuItem("Python code", (s, e) => AddItem(new Action(string.Empty))) });
            }

            protected override string GetDisplayTextForItem(object item)
            {
                var expression = ((IAction)item).Expression ?? string.Empty;
                // A script longer than 15 characters is cut: a 20-character script shows its first
                // 15 characters followed by "..."; a null script shows as empty.
                return expression.Length > 15 ? expression.Substring(0, 15) + "..." : expression;
            }

            protected override Control GetEditorFor(object item)
            {
                var action = (IAction)item;
                var editor = new SplitContainer { Orientation = Orientation.Horizontal };
                var code = new PythonCodeEditor { Dock = DockStyle.Fill, Text = action.Expression ?? string.Empty };
                // Each change goes straight into the action. The list box text is only rebuilt
                // when FillList runs again, after an add or remove.
                code.TextChanged += (s, e) => action.Expression = code.Text;
                var comment = new TextBox { Dock = DockStyle.Fill, Multiline = true, Text = action.Comment };
                comment.TextChanged += (s, e) => action.Comment = comment.Text;
                editor.Panel1.Controls.Add(code);
                editor.Panel2.Controls.Add(comment);
                return editor;
            }
        }
    }
}
