/*
 * Captures an assembly's version and containing folder, plus a program type, once at construction.
 * It then serves them read-only through IGlobalInfo.
 */
using Core.Lib.Interface;

namespace Core.Lib.App
{
    using System;
    using System.IO;
    using System.Reflection;

    public class ProgramInfo : IGlobalInfo
    {
        private readonly Version _appVersion;

        private readonly string _location;

        private readonly ProgramType _programType;

        public ProgramInfo(Assembly callingAssembly, ProgramType programType)
        {
            _programType = programType;
            // With a null assembly only the program type is kept, and AppVersion and Location stay
            // null.
            if (callingAssembly == null) return;
            // If the assembly name has no version, an empty Version (0.0) is used instead.
            _appVersion = callingAssembly.GetName()?.Version ?? new Version();
            _location = Path.GetDirectoryName(callingAssembly.Location);
        }

        public Version AppVersion => _appVersion;

        public string Location => _location;

        public ProgramType Program => _programType;
    }
}
