using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using MonCtrlLib;
using Xunit;

public class MonitorFileTests
{
    // The model reads the performance counter when it is made, and the disk-space checks call
    // kernel32: the model, its settings and the wait dialog are answered by a property bag
    // (a property keeps what is set; one never set gives a new object of its class, no exception, or the default).
    internal class Bag : RealProxy
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Bag(Type type, params (string, object)[] preset) : base(type) { foreach (var (k, v) in preset) values[k] = v; }
        public static T Of<T>(params (string, object)[] preset) => (T)new Bag(typeof(T), preset).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            string name = call.MethodName.StartsWith("get_") || call.MethodName.StartsWith("set_") ? call.MethodName.Substring(4) : call.MethodName;
            if (call.MethodName.StartsWith("set_"))
            {
                values[name] = call.InArgs[0];
                return new ReturnMessage(null, null, 0, null, call);
            }
            Type type = ((MethodInfo)call.MethodBase).ReturnType;
            if (!values.TryGetValue(name, out object value))
            {
                if (type.IsValueType && type != typeof(void))
                    value = Activator.CreateInstance(type);
                else if (type.IsClass && !type.IsAbstract && !type.IsArray && type != typeof(string) && !typeof(Exception).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                    values[name] = value = Activator.CreateInstance(type);
            }
            return new ReturnMessage(value, null, 0, null, call);
        }
    }

    private static readonly BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    // The file's reader and its opening name WPF's message box types (not under Mono): the recording
    // is saved from the model as the reader leaves it, and checked in the layout the reader reads.
    private static (MonitorControlPresenter, IMonitorControlModel) Presenter()
    {
        var presenter = new MonitorControlPresenter(Bag.Of<Core.Lib.Interface.ICustomLogger>(), null, null, null, new FileSystem(), null, null);
        var model = Bag.Of<IMonitorControlModel>(("MonitorSettings", Bag.Of<IMonitorSetting>()));
        typeof(MonitorControlPresenter).GetField("_model", Private).SetValue(presenter, model);
        presenter.CreateWaitDialog = s => Bag.Of<IDialogWait>();
        return (presenter, model);
    }

    // Two signals of four samples, read as the reading thread leaves them: the samples in each
    // signal's receive buffer, the measurement index after the last.
    private static readonly double[][] Samples = { new[] { 1.5, 2.5, 3.5, 4.5 }, new[] { -10d, -20d, -30d, -40d } };

    private static void Read(IMonitorControlModel model)
    {
        model.Signals.Clear();
        for (int s = 0; s < 2; s++)
        {
            var signal = new Signal("Signal" + s, 1, s, null, null) { Unit = "rpm", MinValue = -100, MaxValue = 100, Scale = 1 };
            signal.SignalPen.Width = 2;
            model.Signals.Add(signal);
        }
        model.DataBuffer = new double[26][];
        for (int s = 0; s < 2; s++)
        {
            model.DataBuffer[s] = new double[1000];
            Samples[s].CopyTo(model.DataBuffer[s], 0);
        }
        model.IndexMeasurement = 0;
        model.IndexCurrentDataBatch = 4;
    }

    [Fact]
    public void SavedRecordingHoldsEachSignalInTheLayoutTheReaderReads()
    {
        string file = Path.GetTempFileName();
        var (presenter, model) = Presenter();
        Read(model);
        model.FirstSignalToDisplay = 0; model.LastSignalToDisplay = 1; model.AdditionalTriggerSkipIndex = 0;
        model.FilePath = file;

        // The save dialog's thread (the disk-space check before it calls kernel32).
        typeof(MonitorControlPresenter).GetMethod("FileSavingThread", Private).Invoke(presenter, null);

        Assert.True(model.FileSavingException == null, model.FileSavingException?.ToString());
        using (var r = new BinaryReader(File.OpenRead(file)))
        {
            r.ReadString();
            Assert.Equal(4, r.ReadInt32());
            r.ReadInt64();
            Assert.Equal(2, r.ReadInt32());
            Assert.Equal(0, r.ReadInt32());
            r.ReadInt32();
            for (int s = 0; s < 2; s++)
            {
                Assert.Equal("Signal" + s, r.ReadString());
                r.ReadInt32(); r.ReadInt32(); r.ReadString(); r.ReadInt32(); r.ReadString(); r.ReadInt32();
                Assert.Equal(2d, r.ReadDouble());
                Assert.Equal(new[] { -100d, 100d, 0d, 1d }, new[] { r.ReadDouble(), r.ReadDouble(), r.ReadDouble(), r.ReadDouble() });
                Assert.Equal("rpm", r.ReadString());
                Assert.Equal(0, r.ReadInt32());
            }
            for (int s = 0; s < 2; s++)
                Assert.Equal(Samples[s], new[] { r.ReadDouble(), r.ReadDouble(), r.ReadDouble(), r.ReadDouble() });
            r.ReadDouble();
            Assert.Equal(r.BaseStream.Length, r.BaseStream.Position);
        }
        File.Delete(file);
    }
}
