using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.StepDesigner;
using Xunit;

namespace StepDesigner.Tests
{
    public class CommandIdsTests
    {
        // Mono can't resolve every command's services (Core's InstanceContainer), so each command the
        // designer registers (its assembly's ICommand types) is made as far as its constructor goes:
        // it names its id first.
        private static ICommand MadeAsFarAsItGoes(Type type)
        {
            object made = FormatterServices.GetUninitializedObject(type);
            ConstructorInfo ctor = type.GetConstructors()[0];
            try { ctor.Invoke(made, new object[ctor.GetParameters().Length]); }
            catch (TargetInvocationException) { }
            return (ICommand)made;
        }

        [Fact]
        public void Every_id_the_designer_binds_or_looks_up_names_a_command_it_registers()
        {
            Assembly designer = typeof(StepDesignerShell).Assembly;
            var repository = new CommandRepository(designer.GetExportedTypes()
                .Where(t => typeof(ICommand).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType)
                .Select(MadeAsFarAsItGoes));
            // The string handed straight to a SetCommandId or GetCommand call (ldstr, then callvirt)
            // anywhere in the designer: its shell, the recent-files items, the save-on-exit task.
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            var ids = designer.GetTypes().SelectMany(t => t.GetMethods(all)).Where(m => m.GetMethodBody() != null)
                .SelectMany(m =>
                {
                    byte[] il = m.GetMethodBody().GetILAsByteArray();
                    return Enumerable.Range(0, Math.Max(0, il.Length - 9))
                        .Where(i => il[i] == 0x72 && il[i + 4] == 0x70 && il[i + 5] == 0x6F && il[i + 9] == 0x0A
                            && new[] { "SetCommandId", "GetCommand" }.Contains(m.Module.ResolveMethod(BitConverter.ToInt32(il, i + 6)).Name))
                        .Select(i => m.Module.ResolveString(BitConverter.ToInt32(il, i + 1)));
                }).ToArray();

            Assert.Equal(15, ids.Length);
            Assert.All(ids, id => Assert.True(repository.CommandExist(id), id));
        }
    }
}
