/*
 * Tests for wizard conditions: one is evaluated by the Python expression evaluator, and one is
 * serialized to XML and read back. The constructor writes the "References" entry of the evaluator
 * assembly's settings through reflection. It points at the API library next to the test binaries
 * before any evaluator is created.
 */
using System.Collections.Specialized;
using System.Configuration;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.Conditions;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.Utils.Encryption;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Xunit;

namespace WizardDrive.Tests
{
    public class ConditionTests
    {
        /// <summary>A step as the scripts see it: its state under the name the condition reads.</summary>
        public sealed class ScriptStep
        {
            public WizardStepState WizardStepState { get; set; }
        }

        public ConditionTests()
        {
            // The libraries the evaluator hands to the scripts are a setting of its assembly (see
            // PythonExpressionEvaluatorTests).
            var settings = (ApplicationSettingsBase)typeof(PythonExpressionEvaluator).Assembly
                .GetType("DRAVEVIO.DriveStartup.Implementation.Properties.Settings").GetProperty("Default").GetValue(null);
            settings["References"] = new StringCollection { System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "DRAVEVIO.WizardEngine.Api.dll") };
        }

        [Theory]
        [InlineData(WizardStepState.Completed, true)]
        [InlineData(WizardStepState.Error, false)]
        public void A_step_state_condition_is_evaluated_over_the_step_it_names(WizardStepState state, bool expected)
        {
            // The condition asks for step "page1" to be Completed.
            ICondition condition = new StepStateCondition("page1", WizardStepState.Completed);
            using (var evaluator = new PythonExpressionEvaluator(new ScriptVariable[0], new EncryptionService(), new QuietLogger()))
            {
                // The step goes in under the name the condition was given, and the enum value
                // under the name "Completed". With state Error, the same condition evaluates to
                // false.
                evaluator.SetVariable("page1", new ScriptStep { WizardStepState = state });
                evaluator.SetVariable("Completed", WizardStepState.Completed);

                Assert.Equal(expected, condition.Evaluate(evaluator));
            }
        }

        [Fact]
        public void A_component_value_condition_is_written_and_read_back()
        {
            var condition = new ComponentValueCondition { ComponentIdentifier = "speed", Operator = Operator.GreaterThan, Value = "1500" };
            var serializer = new ComponentValueConditionSerializer();
            var element = (XElement)serializer.Serialize(condition);
            Assert.True(serializer.CanDeserialize(element));
            // Assert.Equal compares with the condition type's own equality, so the deserialized
            // object must equal the original field by field, not by reference.
            Assert.Equal(condition, serializer.Deserialize(element));
            // The description joins identifier, operator name and value with spaces.
            Assert.Equal("speed GreaterThan 1500", condition.Description);
        }
    }
}
