/*
 * Plain data holder with no logic: four public arrays of FSO event classes, lower and upper aux
 * codes, and modules.
 */
namespace Core.Modules.FaultLogger
{
    public class AuxCodeDataItem
    {

        public Core.Modules.FaultLogger.FSO_EventClass[] FSO_EventClasses;

        public Core.Modules.FaultLogger.FSO_LowerAuxCode[] FSO_LowerAuxCodes;

        public Core.Modules.FaultLogger.FSO_Module[] FSO_Modules;

        public Core.Modules.FaultLogger.FSO_UpperAuxCode[] FSO_UpperAuxCodes;
        public AuxCodeDataItem()
        {
        }
    }
}
