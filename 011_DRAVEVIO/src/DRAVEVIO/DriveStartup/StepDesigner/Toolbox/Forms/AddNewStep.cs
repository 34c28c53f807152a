/*
 * Shows a modal dialog with one radio button per wizard step type and turns the checked choice
 * into a new step for the step designer. CreateStep drives the flow. ShowDialog returns OK only
 * after the OK handler sets the result. The checked button's type is then instantiated and wired
 * to its parent, package and lifetime scope. It also gets an identifier that no other step
 * reachable from the navigation service's root steps uses.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Steps;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Packaging;
using Autofac;
using Core.Lib.Extensions;
using ColumnStyle = System.Windows.Forms.ColumnStyle;
using IContainer = System.ComponentModel.IContainer;
using RadioButton = DRAVEVIO.DriveStartup.Forms.RadioButton;
using RowStyle = System.Windows.Forms.RowStyle;

namespace DRAVEVIO.DriveStartup.StepDesigner.Toolbox.Forms
{
    public partial class AddNewStep : ScalableForm, DRAVEVIO.StepDesigner.Core.Api.IWizardStepFactory
    {
        private readonly IComponentContext _context;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Each button pairs a display text with the step type to instantiate. Only the first
        /// starts checked, so a default choice exists when the dialog opens.
        /// </summary>
        private StepRadioButton[] _buttons =
        {
            new StepRadioButton(GetLocalizedText(244), typeof(GenericWizardStep), true),
            new StepRadioButton(GetLocalizedText(286), typeof(SummaryWizardStep)),
            new StepRadioButton(GetLocalizedText(328), typeof(HotCommissioningTest)),
            new StepRadioButton(GetLocalizedText(400), typeof(CustomConfigParamStep)),
            new StepRadioButton(GetLocalizedText(452), typeof(DriveWizardStep)),
            new StepRadioButton(GetLocalizedText(476), typeof(MultiCFRWizardStep))
        };
        private IContainer components;
        private DRAVEVIO.DriveStartup.Forms.TableLayoutPanel _tableLayoutPanel;
        private DRAVEVIO.DriveStartup.Forms.Button _buttonOk;

        public AddNewStep(IComponentContext context, INavigationService navigationService)
        {
            _context = context;
            _navigationService = navigationService;
            InitializeComponent();

            // Removes the single 50 percent column and row styles set in InitializeComponent
            // before the buttons are added.
            _tableLayoutPanel.ColumnStyles.Clear();
            _tableLayoutPanel.RowStyles.Clear();
            _tableLayoutPanel.Controls.AddRange(_buttons);
        }

        /// <summary>
        /// Returns null when the dialog closes any way other than through OK. The created step must
        /// also implement IWizardComponent or the cast throws. A null parent leaves ParentComponent
        /// null and skips adding to SubSteps.
        /// </summary>
        public IWizardStep CreateStep(IWizardStep parent)
        {
            IWizardStep step;

            if (ShowDialog() == DialogResult.OK)
            {
                step = CreateSelectedStep();
                var component = (IWizardComponent)step;
                component.IsDesignMode = true;
                component.ParentComponent = (IWizardComponent)parent;
                component.Package = _context.Resolve<IPackage>();

                if (parent != null)
                {
                    parent.SubSteps.Add(step);
                }

                DRAVEVIO.WizardEngine.Api.Steps.Extensions.Connect(step, _context.Resolve<ILifetimeScope>());
                // Runs after the step joins its parent, so the step may already be among the
                // searched descendants. The search therefore ignores the step itself.
                AssignUniqueIdentifier(step);

                return step;
            }
            return null;
        }

        /// <summary>
        /// Setting DialogResult before closing is what makes ShowDialog in CreateStep return OK.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void AssignUniqueIdentifier(IWizardStep step)
        {
            // generate a numeric ID, we need to take existing IDs into account
            var steps = _navigationService.RootSteps.Descendants<IWizardStep>(s => s.SubSteps);
            // Counts up from zero until the prefix plus the number matches no other step. For
            // example, with existing identifiers ending in 0 and 1, the new step gets the one
            // ending in 2. That value becomes both Identyfier and DisplayName.
            for (var number = 0; ; number++)
            {
                string identyfier = GetLocalizedText(542) + number;
                if (!steps.All(s => ((IWizardComponent)s).Identyfier != identyfier || s == step))
                {
                    continue;
                }
                ((IWizardComponent)step).Identyfier = identyfier;
                ((IWizardComponent)step).DisplayName = identyfier;
                break;
            }
        }

        private IWizardStep CreateSelectedStep()
        {
            // Single throws if no button or more than one is checked. CreateInstance needs the
            // step type to have a public parameterless constructor.
            return (IWizardStep)Activator.CreateInstance(_buttons.Where(button => button.Checked).Single().StepType);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _tableLayoutPanel = new DRAVEVIO.DriveStartup.Forms.TableLayoutPanel();
            _buttonOk = new DRAVEVIO.DriveStartup.Forms.Button();
            SuspendLayout();

            _tableLayoutPanel.ColumnCount = 1;
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _tableLayoutPanel.Dock = DockStyle.Top;
            _tableLayoutPanel.Location = new Point(0, 0);
            _tableLayoutPanel.Name = GetLocalizedText(554);
            _tableLayoutPanel.Padding = new Padding(10);
            _tableLayoutPanel.RowCount = 1;
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            _tableLayoutPanel.Size = new Size(291, 204);
            _tableLayoutPanel.TabIndex = 7;

            _buttonOk.FlatStyle = FlatStyle.Flat;
            _buttonOk.Location = new Point(105, 210);
            _buttonOk.Name = GetLocalizedText(576);
            _buttonOk.Size = new Size(75, 23);
            _buttonOk.TabIndex = 8;
            _buttonOk.Text = GetLocalizedText(598);
            _buttonOk.UseVisualStyleBackColor = true;
            _buttonOk.Click += new EventHandler(OnOkClick);

            ClientSize = new Size(291, 245);
            Controls.Add(_buttonOk);
            Controls.Add(_tableLayoutPanel);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            Name = GetLocalizedText(624);
            StartPosition = FormStartPosition.CenterParent;
            Text = GetLocalizedText(648);
            ResumeLayout(false);
        }

        /// <summary>
        /// Static so the buttons array's field initializer can call it, since instance members are
        /// not reachable there.
        /// </summary>
        internal static string GetLocalizedText(int id)
        {
            return (string)global::Resources.ResourceProvider.PnrWjlMnm8(id);
        }

        private partial class StepRadioButton : RadioButton
        {
            internal StepRadioButton(string text, Type stepType)
            {
                StepType = stepType;
                Text = text;
                Width = 250;
            }

            internal StepRadioButton(string text, Type stepType, bool isChecked) : this(text, stepType)
            {
                Checked = isChecked;
            }

            public Type StepType { get; private set; }
        }
    }
}
