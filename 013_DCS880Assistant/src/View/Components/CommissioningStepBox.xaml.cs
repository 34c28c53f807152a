/*
 * A WPF control that shows eight commissioning steps as text blocks in row 1 of its grid and
 * colours each one by its recorded state. Changing Step or StepCompleted calls UpdateStepColors.
 * That method passes each step from 1 to 8 through GetStyle, which both picks a style and writes
 * the step's state into the static StepStatus array. The next pass reads those states back, so a
 * step keeps Done or Failed after the selection moves on. StepStatus is static, so every instance
 * of the control reads and writes the same states.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DCS880_Assistant.ViewModel;
using DCS880_Assistant.Model;
using Core.Lib.Localization;
using Core.Lib.Utils;

namespace DCS880_Assistant.View.Components
{
    /// <summary>
    /// Interaction logic for CommissioningStepBox.xaml
    /// </summary>
    public partial class CommissioningStepBox : UserControl
    {
        #region dependency properties

        /// <summary>
        /// A single eight-element array used as the default value for every instance, so its
        /// contents must not be changed in place.
        /// </summary>
        private static readonly StepEnableState[] DefaultActiveSteps = new StepEnableState[8];

        // show enable state
        public static readonly DependencyProperty ActiveStepsProperty =
            DependencyProperty.Register("ActiveSteps", typeof(StepEnableState[]), typeof(CommissioningStepBox),
                                        new PropertyMetadata(DefaultActiveSteps,
                                                            (c, e) =>
                                                            {
                                                                ((CommissioningStepBox)c).ActiveSteps = (StepEnableState[])e.NewValue;
                                                                ((CommissioningStepBox)c).UpdateStepColors();
                                                            }),
                                        IsValidActiveSteps);

        public StepEnableState[] ActiveSteps
        {
            get { return (StepEnableState[])GetValue(ActiveStepsProperty); }
            set { SetValue(ActiveStepsProperty, value); }
        }

        /// <summary>
        /// A null value is accepted. Any array must have exactly eight entries, one per step, and
        /// each entry must be a named StepEnableState value; otherwise WPF rejects the assignment.
        /// </summary>
        private static bool IsValidActiveSteps(object value)
        {
            var steps = value as StepEnableState[];
            if (steps == null)
                return true;
            if (steps.Length != 8)
                return false;

            foreach (var state in steps)
            {
                if (!Enum.IsDefined(typeof(StepEnableState), state))
                    return false;
            }
            return true;
        }

        // show selected step number 
        public static readonly DependencyProperty StepProperty =
            DependencyProperty.Register("Step", typeof(int), typeof(CommissioningStepBox),
                                        new PropertyMetadata(6,
                                                            (c, e) =>
                                                            {
                                                                ((CommissioningStepBox)c).Step = (int)e.NewValue;
                                                                ((CommissioningStepBox)c).UpdateStepColors();
                                                            }),
                                        (c) => ((int)c) <= 8 && ((int)c) >= 0);

        /// <summary>
        /// Validation allows 0 to 8. With 0, no step in the loop from 1 to 8 matches, so no box
        /// gets a current style.
        /// </summary>
        public int Step
        {
            get { return (int)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        // show selected step as completed or not
        public static readonly DependencyProperty StepCompletedProperty =
            DependencyProperty.Register("StepCompleted", typeof(bool?), typeof(CommissioningStepBox),
                                        new PropertyMetadata(new bool?(),
                                                            (c, e) =>
                                                            {
                                                                ((CommissioningStepBox)c).StepCompleted = (bool?)e.NewValue;
                                                                ((CommissioningStepBox)c).UpdateStepColors();
                                                            }));

        /// <summary>
        /// Only applies to the selected step: true records it as Done, false as Failed, and null
        /// leaves its recorded state unchanged.
        /// </summary>
        public bool? StepCompleted
        {
            get { return (bool?)GetValue(StepCompletedProperty); }
            set { SetValue(StepCompletedProperty, value); }
        }

        #endregion
        #region ctor

        /// <summary>
        /// InitializeComponent must run first, because UpdateStepColors looks up the grid's
        /// children and throws if a step's text block is absent.
        /// </summary>
        public CommissioningStepBox()
        {
            InitializeComponent();

            UpdateLanguage();
            UpdateStepColors();
        }

        #endregion

        /// <summary>
        /// The default value of a StepState slot is Disabled, so every entry of StepStatus starts
        /// as Disabled.
        /// </summary>
        public enum StepState
        {
            Disabled,
            Enabled,
            Done,
            Failed,
            Current
        }
        // status of steps
        public static StepState[] StepStatus = new StepState[9];

        /// <summary>
        /// When no localization provider is registered, the title keeps the text it was given in
        /// XAML.
        /// </summary>
        public void UpdateLanguage()
        {
            LocalizationProvider localization = FactoryInstanceContainer.Localization;
            if (localization != null)
                Title.Text = localization.Translate("COMMISSIONING", "SAFETY", "DIALOG", "NAVIGATION");
        }

        /// <summary>
        /// StepStatus has nine slots so that it can be indexed by the step number directly; slot 0
        /// is never touched here.
        /// </summary>
        public void UpdateStepColors()
        {
            for (int step = 1; step <= 8; step++)
            {
                var item = FindItem(step);
                item.Style = GetStyle(step);

                // The selected step gets a combined style when it is also Done or Failed. For
                // example, with Step = 3 and StepCompleted = true, GetStyle records step 3 as Done
                // and this branch replaces its style with Step_CurrentDone_TextBlock.
                if (step == Step)
                {
                    if (StepStatus[step] == StepState.Failed)
                        item.Style = (Style)Resources["Step_CurrentFailed_TextBlock"];
                    if (StepStatus[step] == StepState.Done)
                        item.Style = (Style)Resources["Step_CurrentDone_TextBlock"];
                }
            }
        }

        /// <summary>
        /// The text block for a step is the child in grid row 1 and column step - 1, so step 1 is
        /// column 0.
        /// </summary>
        private TextBlock FindItem(int step)
        {
            if (step == 0)
                return null;

            foreach (UIElement item in CommissioningStepBoxGrid.Children)
            {
                if (Grid.GetRow(item) == 1 && Grid.GetColumn(item) == step - 1)
                {
                    return (TextBlock)item;
                }
            }

            // Reached when the XAML has no text block at that row and column.
            throw new Exception("Kein Button bei Schritt " + step);
        }

        /// <summary>
        /// The order of checks sets priority: an explicit completion result for the selected step,
        /// then a recorded Failed or Done, then the selected step, then Disabled. Because the
        /// states start as Disabled, the later branches only run for a step that was earlier marked
        /// Current or Enabled.
        /// </summary>
        private Style GetStyle(int step)
        {
            if (step == Step)
            {
                var current = StepCompleted;
                if (current == false)
                {
                    StepStatus[step] = StepState.Failed;
                    return (Style)Resources["Step_Failed_TextBlock"];
                }
                if (current == true)
                {
                    StepStatus[step] = StepState.Done;
                    return (Style)Resources["Step_Done_TextBlock"];
                }
            }

            if (StepStatus[step] == StepState.Failed)
                return (Style)Resources["Step_Failed_TextBlock"];

            if (StepStatus[step] == StepState.Done)
                return (Style)Resources["Step_Done_TextBlock"];

            if (step == Step)
            {
                StepStatus[step] = StepState.Current;
                return (Style)Resources["Step_Current_TextBlock"];
            }

            if (StepStatus[step] == StepState.Disabled)
                return (Style)Resources["Step_Disabled_TextBlock"];

            // A later step that was previously Enabled stays Enabled.
            if (step > Step && StepStatus[step] != StepState.Current)
            {
                StepStatus[step] = StepState.Enabled;
                return (Style)Resources["Step_Enabled_TextBlock"];
            }

            // Reaching this point means the step is before the current one, or a later step marked
            // Current. Steps 1, 2 and 5 before the current one are then shown as done; the others
            // are shown as enabled.
            if (step < Step && (step == 1 || step == 2 || step == 5))
            {
                StepStatus[step] = StepState.Done;
                return (Style)Resources["Step_Done_TextBlock"];
            }

            // For example, if step 6 was Current and Step becomes 7, step 6 lands here and is
            // recorded as Enabled.
            StepStatus[step] = StepState.Enabled;
            return (Style)Resources["Step_Enabled_TextBlock"];
        }
    }
}
