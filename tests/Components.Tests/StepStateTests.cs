using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Components.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Xunit;

namespace Components.Tests
{
    public class StepStateTests
    {
        // A parent step's state follows its visible, editable sub-steps: all completed gives
        // Completed, one in error gives Error, a part completed gives Uncompleted.
        [Theory]
        [InlineData(WizardStepState.Completed, WizardStepState.Completed, WizardStepState.Completed)]
        [InlineData(WizardStepState.Completed, WizardStepState.Error, WizardStepState.Error)]
        [InlineData(WizardStepState.Completed, WizardStepState.None, WizardStepState.Uncompleted)]
        public void ParentStateFollowsSubSteps(WizardStepState first, WizardStepState second, WizardStepState parentState)
        {
            var parent = new GenericWizardStep();
            var a = new GenericWizardStep { IsReadOnly = false };
            var b = new GenericWizardStep { IsReadOnly = false };
            parent.SubSteps.Add(a);
            parent.SubSteps.Add(b);

            b.State = second;
            a.State = first;

            Assert.Equal(parentState, parent.State);
        }

        // In the designer, hiding a required field puts back its configured value, as disabling it does.
        [Fact]
        public void HiddenRequiredFieldTakesItsConfiguredValueInTheDesigner()
        {
            var comments = new DsComments { IsDesignMode = true, ValueRequired = true };
            comments.Config.DefaultValue = "Checked";
            comments.InitializeComponentForStepLoading();
            comments.Value = "Edited";

            comments.Visible = false;

            Assert.Equal("Checked", comments.Value);
        }
    }
}
