using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Input;
using Core.Lib.Interface;
using Core.Services;
using Core.Utils.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace DriveStartupApp.Tests
{
    /// <summary>The start-up wizard's entry in the shell's Tools menu, as the launcher module adds it.</summary>
    public class ToolsEntryLicenceTests
    {
        private static DelegateCommand<object> ToolsEntry(bool licensed)
        {
            DelegateCommand<object> entry = null;
            IMenuBar menuBar = Fake<IMenuBar>.Of((name, args) =>
            {
                if (name == "Add" && (MenubarCategory)args[4] == MenubarCategory.Tools) entry = (DelegateCommand<object>)args[2];
                return null;
            });
            ILicenseProvider licence = Fake<ILicenseProvider>.Of((name, args) => name == "get_IsControlStartupLicensed" ? (object)licensed : null);

            var container = new UnityContainer();
            container.RegisterType<IModuleInstanceCatalog, ModuleInstanceCatalog>(new ContainerControlledLifetimeManager());

            new global::DriveStartupLauncherModule.DriveStartupLauncherModule(container, menuBar, licence, Fake<ILocalizationProvider>.Of((name, args) => null));
            return entry;
        }

        [Fact]
        public void TheToolsEntryLaunchesTheWizardOnlyWithAControlStartupLicence()
        {
            DelegateCommand<object> unlicensed = ToolsEntry(false);
            Assert.False(((ICommand)unlicensed).CanExecute(null));
            Assert.False(unlicensed.IsActive);

            DelegateCommand<object> licensed = ToolsEntry(true);
            Assert.True(((ICommand)licensed).CanExecute(null));
            Assert.True(licensed.IsActive);
        }

        /// <summary>An interface's stand-in whose calls are answered by member name (else the return type's default).</summary>
        private sealed class Fake<T> : RealProxy
        {
            private readonly Func<string, object[], object> answer;

            private Fake(Func<string, object[], object> answer) : base(typeof(T)) => this.answer = answer;

            public static T Of(Func<string, object[], object> answer) => (T)new Fake<T>(answer).GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                object result = answer(call.MethodName, call.Args) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
