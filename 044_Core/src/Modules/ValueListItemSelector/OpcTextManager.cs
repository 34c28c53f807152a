/*
 * Online counterpart of OfflineTextManager: each method passes its arguments unchanged, language
 * first, to garrotroWrp, to get group counts and names, parameter, unit, value and bit names, or
 * to release one language's offline texts.
 */
using System.Timers;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Utils;
using OpcRcw.Da;
using GarrotroCommWrapper;

namespace Core.Modules.ValueListItemSelector
{
    public partial class OpcTextManager
    {
        public int GetParameterGroupCount(int currentLang, uint unitID)
        {
            return garrotroWrp.GetParameterGroupCount(currentLang, unitID);
        }

        /// <summary>
        /// This count is where the two managers differ: it uses the wrapper's OPC parameter count
        /// rather than its offline one.
        /// </summary>
        public uint GetOpcParametersCount(int currentLang, uint unitId, uint parameterGroupId)
        {
            return garrotroWrp.GetOpcParametersCount(currentLang, unitId, parameterGroupId);
        }

        public string GetParameterGroupName(int currentLang, uint unitId, uint parameterGroupId)
        {
            return garrotroWrp.GetParameterGroupName(currentLang, unitId, parameterGroupId);
        }

        public string GetParameterValueName(int currentLang, uint unitId, uint parameterId, uint value)
        {
            return garrotroWrp.GetParameterValueName(currentLang, unitId, parameterId, value);
        }

        public string GetParameterName(int currentLang, uint unitId, uint parameterId)
        {
            return garrotroWrp.GetParameterName(currentLang, unitId, parameterId);
        }

        public string GetUnitName(int currentLang, uint unitId)
        {
            return garrotroWrp.GetUnitName(currentLang, unitId);
        }

        public string GetParameterBitName(int currentLang, uint unitId, uint parameterId, uint bit)
        {
            return garrotroWrp.GetParameterBitName(currentLang, unitId, parameterId, bit);
        }

        /// <summary>
        /// Same call as in OfflineTextManager, releasing the offline texts for currentLang through
        /// the wrapper.
        /// </summary>
        public void DestroyOffLineTexts(int currentLang)
        {
            garrotroWrp.DestroyOffLineTexts(currentLang);
        }
    }
}
