/*
 * Exercises the macro compiler, the runner and the drive natives without a drive. Output collects
 * everything the engine prints into one buffer, and DriveUser answers parameter calls with fixed
 * values while recording writes. The compile test checks the order of the written prototype file.
 * The run test checks the error path for a missing program. The native test calls the native
 * function pointers directly, with argument cells laid out as the runner passes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Core.Lib.Interface;
using Xunit;

public class MacroEngineTests
{
    private class Output : IMacroOutput, ICompilerOutput
    {
        /// <summary>
        /// Shared by both interfaces so compiler messages, errors and macro output can be checked
        /// in one string; errors carry an "error: " prefix.
        /// </summary>
        public readonly StringBuilder Text = new StringBuilder();
        public void MsgBox(string str) => Text.Append(str);
        public void PutChar(char chr) => Text.Append(chr);
        public void PutStr(string str) => Text.Append(str);
        public void Error(string errorMessage) => Text.Append("error: " + errorMessage);
        public void Message(string message) => Text.Append(message);
    }

    private class DriveUser : IMacroDriveUserInterface
    {
        public readonly List<string> Calls = new List<string>();
        public int Target(int channel, int node) => 0;
        public string TargetName() => "Drive 1";
        /// <summary>
        /// Records each write as text so the test can compare the group, index and value that the
        /// native decoded.
        /// </summary>
        public int ParWrite(int group, int index, float value) { Calls.Add($"write {group}.{index}={value}"); return 0; }
        public int ParWriteInt(int group, int index, int value) => 0;
        public float ParRead(int group, int index) => 2.5f;
        public float ParReadFromDevice(int group, int index) => 0;
        public int ParReadIntFromDevice(int group, int index) => 0;
        /// <summary>
        /// Encodes both arguments in the result: group 3 and index 4 give 304, which shows which
        /// cell each argument came from.
        /// </summary>
        public int ParReadInt(int group, int index) => group * 100 + index;
    }

    // As the engine calls a native.
    private static unsafe int Call(IntPtr native, int* args) => ((delegate* unmanaged[Cdecl]<IntPtr, int*, int>)native)(IntPtr.Zero, args);

    // As the macro window does: drive natives to the runner, their prototypes to the compiler.
    [Fact]
    public void CompileWritesBuiltInsThenDrivePrototypesAndReportsErrors()
    {
        // A fresh directory for each run keeps the prototype and output files of repeated or
        // parallel runs apart.
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        var prototypes = Path.Combine(dir, "Prototypes.txt");
        var output = new Output();
        IMacroCompiler compiler = new MacroCompiler();
        // Added before Compile so that they appear in the prototype file it writes.
        compiler.AddFunctionPrototypes(DriveUserNatives.GetFunctionPrototypes());

        // The source file does not exist, so compilation fails, yet the prototype file is still
        // written and can be inspected.
        int errors = compiler.Compile(Path.Combine(dir, "missing.txt"), prototypes, new List<string> { "-o" + Path.Combine(dir, "m.vdf") }, output);

        Assert.NotEqual(0, errors);
        Assert.Contains("error: cannot read from file", output.Text.ToString());
        var lines = File.ReadAllLines(prototypes);
        Assert.Equal("native strlen(const string[]);", lines[0]);
        // Drive prototypes must come after the built-in block that defines EOF.
        Assert.True(Array.IndexOf(lines, "native Float:ParRead(group, index)") > Array.IndexOf(lines, "const EOF = -1;"));
    }

    [Fact]
    public void RunWritesTheEngineErrorAndEndsWithException()
    {
        var output = new Output();
        IMacroRun runner = new MacroRun();

        // A path to a file that cannot exist, so loading fails inside the engine.
        var result = runner.Run(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vdf"), output);

        Assert.Equal(ReturnCode.Exception, result.Code);
        Assert.Null(result.ReturnString);
        Assert.StartsWith("Run time error", output.Text.ToString());
        // After the failure, the runner reports that it is no longer running.
        Assert.False(runner.IsRunning());
    }

    [Fact]
    public unsafe void DriveNativesReachTheDriveUser()
    {
        IMacroRun runner = new MacroRun();
        var user = new DriveUser();
        // The instance is not kept; the test relies on the static native list then calling into
        // this user.
        new DriveUserNatives(runner.GetCoreInterface(), user);
        var natives = DriveUserNatives.GetNativeInfo().ToDictionary(n => n.Name, n => n.Func);

        Assert.Equal(11, natives.Count);
        // A leading cell comes before the arguments; group 3 and index 4 follow it.
        int[] read = { 8, 3, 4 };
        fixed (int* args = read)
        {
            int cell = Call(natives["ParRead"], args);
            // ParRead returns the float's bits in an int cell, which are reinterpreted here to
            // compare against 2.5.
            Assert.Equal(2.5f, *(float*)&cell);
            Assert.Equal(304, Call(natives["ParReadInt"], args));
        }
        float value = 1.5f;
        // The float argument is passed as its raw bits in an int cell.
        int[] write = { 12, 3, 4, *(int*)&value };
        fixed (int* args = write)
            Call(natives["ParWrite"], args);
        Assert.Equal(new[] { "write 3.4=1.5" }, user.Calls);
    }
}
