using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using DRAVEVIO.DriveStartup.Commands;

namespace Tests.Shared
{
    /// <summary>
    /// What a WinForms tool's command binding rests on, read without its container (Mono can't load Core's
    /// InstanceContainer, whose fields are WPF-typed): the tool's commands, each made as far as its constructor goes
    /// (it names its id first), and the ids its code hands straight to SetCommandId or GetCommand (ldstr, then callvirt).
    /// </summary>
    internal static class CommandIdReader
    {
        public static IEnumerable<ICommand> CommandsOf(Assembly tool)
        {
            return tool.GetExportedTypes()
                .Where(t => typeof(ICommand).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType)
                .Select(MadeAsFarAsItGoes);
        }

        public static IEnumerable<string> IdsPassed(MethodBase method, params string[] calls)
        {
            byte[] il = method.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
            return Enumerable.Range(0, Math.Max(0, il.Length - 9))
                .Where(i => il[i] == 0x72 && il[i + 4] == 0x70 && il[i + 5] == 0x6F && il[i + 9] == 0x0A
                    && calls.Contains(method.Module.ResolveMethod(BitConverter.ToInt32(il, i + 6)).Name))
                .Select(i => method.Module.ResolveString(BitConverter.ToInt32(il, i + 1)));
        }

        private static ICommand MadeAsFarAsItGoes(Type type)
        {
            object made = FormatterServices.GetUninitializedObject(type);
            ConstructorInfo ctor = type.GetConstructors()[0];
            try { ctor.Invoke(made, new object[ctor.GetParameters().Length]); }
            catch (TargetInvocationException) { }
            return (ICommand)made;
        }
    }
}
