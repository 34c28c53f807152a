// Stand-in for the OPC common COM interop types (OpcRcw.Comn): only what the suite calls.
namespace OpcRcw.Comn
{
    using System;

    public interface IConnectionPointContainer
    {
        void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP);
    }

    public interface IConnectionPoint
    {
        void Advise(object pUnkSink, out int pdwCookie);

        void Unadvise(int dwCookie);
    }

    public interface IEnumConnectionPoints
    {
    }

    public interface IEnumConnections
    {
    }

    public interface IOPCEnumGUID
    {
        void Next(int celt, Guid[] rgelt, out int pceltFetched);
    }
}
