using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Core.Lib.Interface;
using PdfControlLibrary;
using Xunit;

public class PdfCtrlTests
{
    // Core's PDF viewer hands the control its logger; the control logs there when its reader cannot be built.
    private class Logger : RealProxy
    {
        public readonly List<string> Calls = new List<string>();
        public Logger() : base(typeof(ICustomLogger)) { }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            Calls.Add(call.MethodName);
            return new ReturnMessage(null, null, 0, null, call);
        }
    }

    [Fact]
    public void TheEmbeddedViewerInitializesAndOpensAManualAtAPage()
    {
        var logger = new Logger();
        using (var ctrl = new PdfCtrl((ICustomLogger)logger.GetTransparentProxy()))
        {
            // Each call throws "not properly initialized" when the reader control was not built.
            ctrl.LoadFile("manual.pdf");
            ctrl.GoToAcrobatReaderPage(3);
            ctrl.Goto("chapter");
        }
        Assert.Empty(logger.Calls);
    }
}
