// Stand-in for the OPC Data Access COM interop types (OpcRcw.Da): only what the suite calls.
// No OPC server is behind them; the suite's own classes implement or wrap them.
namespace OpcRcw.Da
{
    using System;
    using System.Runtime.InteropServices;

    public enum OPC_COM_VARENUM
    {
        VT_EMPTY = VarEnum.VT_EMPTY,
        VT_I4 = VarEnum.VT_I4,
        VT_R8 = VarEnum.VT_R8,
        VT_BSTR = VarEnum.VT_BSTR,
        VT_UI2 = VarEnum.VT_UI2,
        VT_UI4 = VarEnum.VT_UI4,
        VT_ARRAY = VarEnum.VT_ARRAY
    }

    public interface IOPCItemMgt
    {
    }

    public interface IOPCSyncIO
    {
    }
}
