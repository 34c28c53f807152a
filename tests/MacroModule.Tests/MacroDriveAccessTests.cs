/*
 * Joins the macro module's internal drive access class to the runner's drive natives without a
 * real drive. Fake proxies stand in for the repository, the drive parameter sources and the
 * logger. The repository hands out one of two drives by channel and node. Each drive answers every
 * parameter lookup with a single Parameter, and reports its login state from the authenticated
 * field. The tests check reads and writes through the natives, refusal when nobody is logged in,
 * and switching the target drive.
 */
using System;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Xunit;

namespace MacroModule.Tests
{
    public class MacroDriveAccessTests
    {
        // The shell's services, answered per method name.
        class Fake : RealProxy, IRemotingTypeInfo
        {
            /// <summary>
            /// Receives the called method's name and its arguments and returns the call's result;
            /// property getters arrive under their get_ names.
            /// </summary>
            readonly Func<string, object[], object> answer;
            Fake(Type type, Func<string, object[], object> answer) : base(type) { this.answer = answer; }
            public override IMessage Invoke(IMessage m)
            {
                var call = (IMethodCallMessage)m;
                return new ReturnMessage(answer(call.MethodName, call.Args), null, 0, null, call);
            }
            public string TypeName { get; set; }
            /// <summary>
            /// Accepting every cast lets one transparent proxy be cast to any interface the code
            /// under test asks for.
            /// </summary>
            public bool CanCastTo(Type type, object o) => true;
            public static T Of<T>(Func<string, object[], object> answer) => (T)new Fake(typeof(T), answer).GetTransparentProxy();
        }

        class Parameter : ParameterViewModel
        {
            /// <summary>
            /// The drive parameter holds a boxed double; both pointer methods return null.
            /// </summary>
            public Parameter(object value) { Parameter = new DriveParameter { RawValue = value }; }
            public override BitPointer NewParameterPointer() => null;
            public override BitPointer NewParameterPointer(uint value) => null;
        }

        readonly Parameter speed = new Parameter(1450.0), other = new Parameter(7.0);
        /// <summary>
        /// The drive fakes read this at each call, since their lambdas capture the test instance
        /// rather than a copy of the value.
        /// </summary>
        bool authenticated = true;

        // The drive on channel 1, node 2 (every parameter reads 1450), and one on node 5 (7).
        IMacroDriveUserInterface DriveUser()
        {
            // Any call other than the login check returns the given Parameter, so every group and
            // index resolves to the same value.
            IDriveParameterSource Drive(Parameter p) => Fake.Of<IDriveParameterSource>((name, a) =>
                name == "get_IsUserAuthenticated" ? (object)authenticated : p);
            var drives = new[] { Drive(speed), Drive(other) };
            // Only channel 1 is answered: node 2 gives the speed drive (1450), node 5 gives the
            // other drive (7), and anything else gives null.
            var repository = Fake.Of<IRepository>((name, a) => (int)a[0] != 1 ? null : (int)a[1] == 2 ? drives[0] : (int)a[1] == 5 ? drives[1] : null);
            var logger = Fake.Of<ICustomLogger>((name, a) => null);
            // Loaded by name from the module's assembly. It is built with the name, the
            // repository, channel 1, node 2, a null and the logger.
            var type = typeof(ExtensionMacroModule).Assembly.GetType("MacroModule.DriveUserMethodImpl");
            return (IMacroDriveUserInterface)Activator.CreateInstance(type, "Drive 1", repository, 1, 2, null, logger);
        }

        // As the engine calls a native.
        static unsafe int Call(IntPtr native, params int[] args)
        {
            fixed (int* a = args)
                return ((delegate* unmanaged[Cdecl]<IntPtr, int*, int>)native)(IntPtr.Zero, a);
        }

        // As the macro window joins them: the module's drive access behind the drive natives of the runner.
        [Fact]
        public unsafe void MacroNativesReadAndWriteTheDriveParameter()
        {
            // As in the engine tests, the instance is dropped, and the static natives reach this
            // drive user.
            new DriveUserNatives(new MacroRun().GetCoreInterface(), DriveUser());
            var natives = DriveUserNatives.GetNativeInfo().ToDictionary(n => n.Name, n => n.Func);

            int cell = Call(natives["ParRead"], 8, 3, 4);
            Assert.Equal(1450f, *(float*)&cell);
            float value = 1500.5f;
            // ParWrite returns 0 and stores 1500.5 into the speed parameter.
            Assert.Equal(0, Call(natives["ParWrite"], 12, 3, 4, *(int*)&value));
            Assert.Equal(1500.5f, speed.ValueAsObject);
            // The integer read of the stored 1500.5 gives 1500.
            Assert.Equal(1500, Call(natives["ParReadInt"], 8, 3, 4));
        }

        [Fact]
        public void DriveWithoutLoggedInUserIsNeitherReadNorWritten()
        {
            // Set before the drive user is built, though the fakes read it again at each call.
            authenticated = false;
            var user = DriveUser();
            Assert.Equal(0f, user.ParRead(3, 4));
            // Both write paths report 1 and leave the parameter at 1450.
            Assert.Equal(1, user.ParWrite(3, 4, 5f));
            Assert.Equal(1, user.ParWriteInt(3, 4, 5));
            Assert.Equal(1450.0, speed.ValueAsObject);
            // No server: a device read gives 0.
            Assert.Equal(0, user.ParReadIntFromDevice(3, 4));
        }

        [Fact]
        public void TargetSwitchesOnlyToADriveTheRepositoryHas()
        {
            var user = DriveUser();
            // Node 9 is unknown to the repository, so Target returns 1, and reads still reach the
            // node 2 drive.
            Assert.Equal(1, user.Target(1, 9));
            Assert.Equal(1450, user.ParReadInt(3, 4));
            // Node 5 exists, so Target returns 0, and reads now give the other drive's 7.
            Assert.Equal(0, user.Target(1, 5));
            Assert.Equal(7, user.ParReadInt(3, 4));
        }
    }
}
