using System;
using System.Reflection;
using Autofac;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.AssemblyExtensions;

namespace AutofacUtils.Extensions
{
    /// <summary>How the closed types of an open generic are registered.</summary>
    public enum InstanceScope
    {
        /// <summary>One registration per concrete type, as itself and as the closed generic it derives from; a new instance per resolve.</summary>
        PerFrameworkTypeRegistration
    }

    public static class RegistrationExtensions
    {
        /// <summary>
        /// Registers every concrete type of the assembly that closes the open generic type.
        /// </summary>
        public static void RegisterClosedTypesOf(this ContainerBuilder builder, Type openGenericType, Assembly assembly, InstanceScope scope, IDSLoggerManager loggerManager)
        {
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsAbstract || type.IsGenericTypeDefinition)
                    continue;
                for (Type baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                {
                    if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == openGenericType)
                    {
                        builder.RegisterType(type).AsSelf().As(baseType).InstancePerDependency();
                        loggerManager.LogInformation(string.Format("Registered {0} as {1}", type.FullName, baseType));
                        break;
                    }
                }
            }
        }
    }
}
