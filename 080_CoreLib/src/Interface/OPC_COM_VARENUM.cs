namespace Core.Lib.Interface
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The variant type an OPC value is read or written as; the values are the COM VARTYPE codes
    /// that an OPC item definition requests.
    /// </summary>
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
}
