/*
 * Plain container with no logic: a Version number, FSO_AuxCopatibility entries, and the same four
 * arrays as AuxCodeDataItem.
 */
using System;

namespace Core.Modules.FaultLogger
{
    public class FSO_Compatible
    {
        public Core.Modules.FaultLogger.FSO_AuxCopatibility[] Compatibilities;

        public Core.Modules.FaultLogger.FSO_EventClass[] FSO_EventClasses;

        public Core.Modules.FaultLogger.FSO_LowerAuxCode[] FSO_LowerAuxCodes;

        public Core.Modules.FaultLogger.FSO_Module[] FSO_Modules;

        public Core.Modules.FaultLogger.FSO_UpperAuxCode[] FSO_UpperAuxCodes;
        public uint Version;
    }
}
