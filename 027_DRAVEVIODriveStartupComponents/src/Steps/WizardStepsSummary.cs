/*
 * Shows the summary step as a title over one list line per sub-step, each line holding the step's
 * translated name and its state. Setting Steps replaces the sequence and calls Refresh, which
 * rebuilds every line, so a line's index matches its step's position in the sequence. A double
 * click uses that index to ask the navigation service to move to the step. It does nothing until
 * SetNavigationService has supplied a service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components.Steps
{
    /// <summary>
    /// The summary step's view: a title over the list of its sub-steps with their states; a
    /// double click moves the wizard to the chosen step.
    /// </summary>
    public class WizardStepsSummary : UserControl
    {
        private readonly Label _title = new Label { Dock = DockStyle.Top };
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill };
        private INavigationService _navigationService;
        private IEnumerable<IWizardStep> _steps = Enumerable.Empty<IWizardStep>();

        public WizardStepsSummary()
        {
            Controls.Add(_list);
            // The title is added after the fill-docked list because WinForms docks controls in
            // reverse order of addition; this way the title claims the top edge first.
            Controls.Add(_title);
            _list.DoubleClick += (s, e) =>
            {
                if (_navigationService != null && _list.SelectedIndex >= 0)
                    _navigationService.MoveTo(_steps.ElementAt(_list.SelectedIndex));
            };
        }

        public virtual string Title
        {
            get => _title.Text;
            set => _title.Text = value;
        }

        public virtual IEnumerable<IWizardStep> Steps
        {
            get => _steps;
            set
            {
                // A null value becomes an empty sequence, so Refresh and the double click never
                // enumerate null.
                _steps = value ?? Enumerable.Empty<IWizardStep>();
                Refresh();
            }
        }

        public virtual void SetNavigationService(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public override void Refresh()
        {
            // The list is cleared and rebuilt, so a step whose state changes shows the new state
            // only after Refresh is called again.
            _list.Items.Clear();
            foreach (var step in _steps)
                _list.Items.Add(step.TranslatedDisplayName + " - " + step.State);
            base.Refresh();
        }
    }
}
