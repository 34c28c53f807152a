/*
 * Converts between control board names and control unit names, and decodes a family enum and an
 * integer version from each kind of name.
 */
using Core.Lib.BaseClass;

namespace Core.Lib.Interface
{
    public interface IControlBoardAndUnitNameConverter
    {
        string ConvertToControlBoardName(string controlUnitName);
        string ConvertToControlUnitName(string controlBoardName);
        ControlBoardFamily DecodeControlBoardFamily(string controlBoardName);
        int DecodeControlBoardVersion(string controlBoardName);
        ControlUnitFamily DecodeControlUnitFamily(string controlUnitName);
        int DecodeControlUnitVersion(string controlUnitName);
    }
}
