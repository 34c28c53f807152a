/*
 * Drives the step designer's property editors without a real dialog. EditorService stands in for
 * the Windows Forms editor service and hands each shown form to a test callback that clicks or
 * types as a user would, and Context supplies a minimal type descriptor context. Tests cover the
 * conditions, actions, code, translations and XML file editors, the toolbox's selection cycle, and
 * the control type chosen for a dropped parameter by its display format.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Conditions;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using DRAVEVIO.DriveStartup.StepDesigner.Controls.Controls;
using DRAVEVIO.Model.Parameters;
using DRAVEVIO.DriveStartup.StepDesigner.Controls;
using DRAVEVIO.DriveStartup.StepDesigner.Editors;
using DRAVEVIO.DriveStartup.StepDesigner.Editors.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core;
using DRAVEVIO.StepDesigner.Core.Projects;
using DRAVEVIO.WizardEngine.Api;
using Xunit;

namespace StepDesignerEditors.Tests
{
    public class StepDesignerEditorsTests
    {
        [Fact]
        public void The_conditions_editor_adds_the_condition_picked_from_its_add_menu()
        {
            var conditions = new List<ICondition>();
            var editor = new ConditionsCollectionEditor();
            object changed = null;
            // Keeps the handler's third argument, to check that the event reports the edited
            // collection itself.
            editor.CollectionChanged += (sender, instance, value) => changed = value;
            var dialogs = new EditorService(form =>
            {
                // The add button is the only DropDownButton in the form's only FlowLayoutPanel,
                // and Single throws if that layout changes.
                var add = form.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<DRAVEVIO.DriveStartup.Forms.DropDownButton>().Single();
                // Item 1 of the add menu yields a PythonCodeCondition, as the assertion below
                // checks.
                add.DropDownMenu.MenuItems[1].PerformClick();
                return DialogResult.OK;
            });

            // EditValue returns the same list it was given, edited in place rather than copied.
            Assert.Same(conditions, editor.EditValue(new Context(), dialogs, conditions));
            Assert.IsType<PythonCodeCondition>(Assert.Single(conditions));
            Assert.Same(conditions, changed);
        }

        [Fact]
        public void A_python_condition_whose_code_is_edited_in_its_editor_is_saved_as_its_new_code_alone()
        {
            var condition = new PythonCodeCondition("2 == 2");
            var editor = new PythonCodeConditionEditor(condition, null);

            // Found by control name in a search that includes nested controls; setting its Text is
            // enough for the condition to take the new code.
            editor.Controls.Find("_textEditorControlEx", true).Single().Text = "drive.ready";

            // The serialized form is the new code alone: the earlier 2 == 2 is gone and nothing
            // else is added.
            Assert.Equal("drive.ready", new PythonCodeConditionSerializer().Serialize(condition));
        }

        [Fact]
        public void The_actions_editor_adds_an_action_and_the_code_editor_hands_back_the_edited_script()
        {
            var actions = new List<IAction>();
            var dialogs = new EditorService(form =>
            {
                // Item 0 of the actions editor's add menu adds one action.
                form.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<DRAVEVIO.DriveStartup.Forms.DropDownButton>().Single()
                    .DropDownMenu.MenuItems[0].PerformClick();
                return DialogResult.OK;
            });
            new ActionsCollectionEditor().EditValue(new Context(), dialogs, actions);
            Assert.Single(actions);

            // The callback replaces the editor's x = 0 with x = 1 and answers OK, and EditValue
            // returns the edited text.
            var script = new CodeEditor().EditValue(new Context(), new EditorService(form =>
            {
                form.Controls.OfType<DRAVEVIO.DriveStartup.StepDesigner.Editors.Conditions.PythonCodeEditor>().Single().Text = "x = 1";
                return DialogResult.OK;
            }), "x = 0");
            Assert.Equal("x = 1", script);
        }

        [Fact]
        public void The_translations_editor_hands_the_entries_back_ordered_by_language()
        {
            var entries = new List<ITranslationEntry>
            {
                new TranslationEntry("Hallo", "Title", 3, "de-DE", true, DateTime.Now, null),
                new TranslationEntry("Hello", "Title", 1, "en-US", true, DateTime.Now, null)
            };
            var editor = new TranslationsCollectionEditor(typeof(List<ITranslationEntry>));

            // No editor service is passed, so EditValue orders the entries without any dialog:
            // entries given as 3 then 1 come back as 1, 3.
            var result = (List<ITranslationEntry>)editor.EditValue(new Context(), null, entries);

            Assert.Equal(new[] { 1, 3 }, result.Select(e => e.LanguageEnum));
        }

        [Fact]
        public void The_xml_editor_shows_the_project_file_and_flags_edits()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "<Steps />");
                // The subject carries the file path; Attach then Notify makes the editor load that
                // file.
                var subject = new ProjectWatchingSubject { FilePath = file };
                var editor = new XmlFileEditor
                {
                    FileSystem = new FileSystem(),
                    StepsPersister = new WizardStepsPersister(null, null, null, null),
                    Subject = subject
                };
                subject.Attach(editor);
                subject.Notify();
                Assert.Equal("<Steps />", editor.GetContent());
                // Freshly loaded content counts as unmodified, and only the later edit to
                // Controls[0] sets ContentModified.
                Assert.False(editor.ContentModified);

                editor.Controls[0].Text = "<Steps></Steps>";
                Assert.True(editor.ContentModified);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void The_toolbox_hands_the_picked_component_to_the_designer_then_returns_to_the_pointer()
        {
            // Builds a toolbox with a single item made from Button, with no item selected at
            // first.
            var toolbox = new DRAVEVIO.DriveStartup.StepDesigner.Toolbox.Toolbox { Items = new[] { typeof(Button) } };
            var item = Assert.Single(toolbox.GetToolboxItems().Cast<System.Drawing.Design.ToolboxItem>());
            Assert.Null(toolbox.GetSelectedToolboxItem());

            toolbox.SetSelectedToolboxItem(item);
            Assert.Same(item, toolbox.GetSelectedToolboxItem());
            // Deserializing the serialized item gives back the same instance, not an equal copy.
            Assert.Same(item, toolbox.DeserializeToolboxItem(toolbox.SerializeToolboxItem(item)));

            // Using the selected item clears the selection, returning the toolbox to the pointer.
            toolbox.SelectedToolboxItemUsed();
            Assert.Null(toolbox.GetSelectedToolboxItem());
        }

        [Theory]
        [InlineData(ParameterDisplayFormat.Numeric, typeof(LabeledControl<NumericParameterControl>))]
        [InlineData(ParameterDisplayFormat.Hex, typeof(LabeledControl<HexParameterControl>))]
        [InlineData(ParameterDisplayFormat.Boolean, typeof(LabeledControl<DRAVEVIO.DriveStartup.Forms.TextBox>))]
        public void A_dropped_parameter_gets_the_control_of_its_display_format(ParameterDisplayFormat format, Type control)
        {
            // Numeric, Hex and Boolean map to labeled numeric, hex and text box controls. An
            // EnumParameter wrapping the same parameter gets a combo box in every case, even with
            // no enum values.
            var parameter = new Parameter(1, 2, "Speed") { ParameterDisplayFormat = format };
            Assert.Equal(control, ParameterControlTypeResolver.GetControlType(parameter));
            Assert.Equal(typeof(LabeledControl<ComboBoxParameterControl>),
                ParameterControlTypeResolver.GetControlType(new EnumParameter(parameter, new EnumValue[0])));
        }

        private class EditorService : IWindowsFormsEditorService, IServiceProvider
        {
            private readonly Func<Form, DialogResult> show;

            public EditorService(Func<Form, DialogResult> show) => this.show = show;

            /// <summary>
            /// Answers only for IWindowsFormsEditorService, returning itself; the editors obtain
            /// the dialog service through this.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;

            public DialogResult ShowDialog(Form dialog) => show(dialog);

            public void CloseDropDown() { }

            public void DropDownControl(Control control) { }
        }

        private class Context : ITypeDescriptorContext
        {
            public object Instance { get; } = new object();
            /// <summary>
            /// Describes the Instance property, so editors that read a property descriptor get a
            /// real one.
            /// </summary>
            public PropertyDescriptor PropertyDescriptor => TypeDescriptor.GetProperties(typeof(Context))["Instance"];
            public IContainer Container => null;
            public object GetService(Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }
    }
}
