/*
 * Scans the step designer assembly for every command id passed to SetCommandId or GetCommand, and
 * requires each to exist in a CommandRepository built from the commands that same assembly
 * registers, so a binding to an unregistered id fails the test.
 */
using System.Linq;
using System.Reflection;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.StepDesigner;
using Tests.Shared;
using Xunit;

namespace StepDesigner.Tests
{
    public class CommandIdsTests
    {
        [Fact]
        public void Every_id_the_designer_binds_or_looks_up_names_a_command_it_registers()
        {
            Assembly designer = typeof(StepDesignerShell).Assembly;
            var repository = new CommandRepository(CommandIdReader.CommandsOf(designer));
            // The ids handed to SetCommandId or GetCommand anywhere in the designer: its shell, the recent-files items,
            // the save-on-exit task.
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            var ids = designer.GetTypes().SelectMany(t => t.GetMethods(all))
                .SelectMany(m => CommandIdReader.IdsPassed(m, "SetCommandId", "GetCommand")).ToArray();

            // The fixed count guards the scan itself, since an empty result would pass Assert.All.
            Assert.Equal(15, ids.Length);
            Assert.All(ids, id => Assert.True(repository.CommandExist(id), id));
        }
    }
}
