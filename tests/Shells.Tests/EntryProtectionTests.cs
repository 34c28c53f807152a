using System;
using System.Reflection;
using Xunit;

namespace Shells.Tests
{
    /// <summary>
    /// The Entry shell's start and its licence protection: App.OnStartup makes the Bootstrapper before it runs anything,
    /// and the Bootstrapper's constructor runs the protector's start-up hook, which starts the protection.
    /// (App itself is a WPF Application: the test reaches the Bootstrapper through the shell's assembly.)
    /// </summary>
    public class EntryProtectionTests
    {
        [Fact]
        public void TheEntryShellsStartReachesItsProtectionWhichRefusesWithoutALicence()
        {
            Type bootstrapper = Assembly.Load("Drive-composer").GetType("Apps.EntryLevel.Bootstrapper", true);

            var started = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(bootstrapper, true));

            Assert.IsType<UnauthorizedAccessException>(started.InnerException);
        }
    }
}
