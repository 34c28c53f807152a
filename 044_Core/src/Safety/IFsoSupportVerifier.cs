/*
 * Declares two checks on a drive: whether FSO support is defined, and whether FSO is supported.
 */
using Core.Lib.Interface;

namespace Core.Safety
{
    public interface IFsoSupportVerifier
    {
        bool IsFsoSupportDefined(IUiDrive drive);

        bool IsFsoSupported(IUiDrive drive);
    }
}
