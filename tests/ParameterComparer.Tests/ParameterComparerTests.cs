/*
 * Checks the parameter comparer end to end on two steps definitions. Load writes a minimal steps
 * definition into this instance's temp folder and loads it through a
 * StepsDefinitionParametersSource, and Compare builds a three-step source and a two-step target
 * and compares them. The first test checks the mismatch kind of each result. The second copies the
 * source's differing value onto the target through the ActionManager, undoes it, and checks that
 * the value and the result's mismatch kind follow each step.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Parameters.StepsDefinition;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Steps.XmlParsing;
using DRAVEVIO.ParameterComparer;
using DRAVEVIO.WizardEngine.Steps.XmlParsing;
using GuiLabs.Undo;
using WizardDrive.Tests;
using Xunit;

namespace ParameterComparer.Tests
{
    public class ParameterComparerTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own random folder;
        /// Load creates it on first use.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        // A steps definition loaded as the comparer's container builds its sources (signature stripped), its
        // component types read from the steps definition schema.
        private IParameterSource Load(string name, string steps)
        {
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, name);
            // Every step becomes a child of the single Page component page1.
            File.WriteAllText(file, "<StepsDefinition xmlns='http://tempuri.org/StepsDefinition.xsd'><Steps><Component Type='Page' id='page1'>" + steps + "</Component></Steps></StepsDefinition>");
            // The signing key path comes from the file's own path, e.g. source.xml gives
            // source.xml.key in the same folder.
            var source = new StepsDefinitionParametersSource(new RemoveXmlSingatureStrategy(new LoadXmlStrategy(new SchemaUtils())), new SaveAndSignXmlStrategy(() => file + ".key"), new QuietLogger());
            source.Load(file);
            return source;
        }

        /// <summary>
        /// The id doubles as the display name, binding is the parameter address and value the
        /// default, e.g. Step("speed", "P.1.12", "5").
        /// </summary>
        private static string Step(string id, string binding, string value) =>
            "<Component Type='DsNumericTextBox' id='" + id + "' DataBinding='" + binding + "' DisplayName='" + id + "' DefaultValue='" + value + "'/>";

        /// <summary>
        /// The source has speed 5, ramp 2 and torque 9, and the target has speed 7, ramp 2 and no
        /// torque, so one result of each kind is expected. Each call rewrites both files and loads
        /// a fresh pair.
        /// </summary>
        private ComparisonResult[] Compare() => new DRAVEVIO.ParameterComparer.ParameterComparer().Compare(
            Load("source.xml", Step("speed", "P.1.12", "5") + Step("ramp", "P.1.13", "2") + Step("torque", "P.1.14", "9")),
            Load("target.xml", Step("speed", "P.1.12", "7") + Step("ramp", "P.1.13", "2")));

        [Fact]
        public void Two_parameter_sets_are_compared_and_their_differences_found()
        {
            // Sorted by address: speed's value differs, ramp's does not, torque is in the source only.
            Assert.Equal(new[] { MismatchType.Property, MismatchType.None, MismatchType.OnlySource }, Compare().Select(r => r.MismatchType).ToArray());
        }

        [Fact]
        public void A_value_copied_to_the_target_is_undone_through_the_undo_stack()
        {
            // Speed (5 against 7) is the only Property mismatch, so Single finds it.
            var speed = Compare().Single(r => r.MismatchType == MismatchType.Property);
            // The target is cast to read its DefaultValue directly after each step.
            var target = (IParameterSourceItem)speed.Target;
            var manager = new ActionManager();

            // As the update command copies a cell: the source's value set on the target's property, one undo step.
            var column = ColumnIndexAttributeHelper.GetPropertyDescriptorByColumnIndex(speed.Source, ParameterSourceItem.ColumnIndexes.DefaultValue);
            using (Transaction.Create(manager))
            {
                // The target's property is looked up by the source column's name, so the source's
                // "5" lands on the same column of the target.
                manager.RecordAction(new AcceptRejectValuesEdit(speed, TypeDescriptor.GetProperties(target)[column.Name], column.GetValue(speed.Source)));
            }
            // After the edit the target holds the source's value, and the result is re-evaluated
            // to None.
            Assert.Equal("5", target.DefaultValue);
            Assert.Equal(MismatchType.None, speed.MismatchType);

            // Undo puts "7" back and the Property mismatch returns, while CanRedo shows the step
            // is kept for redo.
            manager.Undo();
            Assert.Equal("7", target.DefaultValue);
            Assert.Equal(MismatchType.Property, speed.MismatchType);
            Assert.True(manager.CanRedo);
        }
    }
}
