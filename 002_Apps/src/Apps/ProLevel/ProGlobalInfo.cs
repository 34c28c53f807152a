using System.Reflection;
using Core.Lib.App;
using Core.Lib.Interface;

namespace Apps.ProLevel
{
    /// <summary>The Pro shell's program info: this assembly's version, as the Pro program.</summary>
    internal class ProGlobalInfo : ProgramInfo
    {
        public ProGlobalInfo() : base(Assembly.GetExecutingAssembly(), ProgramType.DriveComposerPro)
        {
        }
    }
}
