/*
 * Offline text lookups for the value list selector: group counts and names, parameter, unit, value
 * and bit names, each taken from garrotroWrp, plus releasing the offline texts of one language.
 */
using Core.Lib.Interface;
using Core.Utils;
using GarrotroCommWrapper;
using Core.Lib.BaseClass;
using Core.Lib.Utils;
using SystemLogger = log4net.Core.SystemLogger;

namespace Core.Modules.OfflineModules.ValueListItemSelector
{
    public partial class OfflineTextManager
    {
        private readonly Logger _logWrapper = Logger.Instance;

        /// <summary>
        /// Every lookup here passes straight through to garrotroWrp with the language first, so
        /// results follow whichever language tables that wrapper has loaded.
        /// </summary>
        public int GetParameterGroupCount(int currentLang, uint unitID)
        {
            return garrotroWrp.GetParameterGroupCount(currentLang, unitID);
        }

        /// <summary>
        /// Counts come from the wrapper's offline parameter table; the matching method in
        /// OpcTextManager calls GetOpcParametersCount instead.
        /// </summary>
        public uint GetOffLineParametersCount(int currentLang, uint unitId, uint parameterGroupId)
        {
            return garrotroWrp.GetOffLineParametersCount(currentLang, unitId, parameterGroupId);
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

        /// <summary>
        /// OfflineValueListItemSelector calls the same wrapper method directly for bits 0 to 31 of
        /// MP-E drives rather than going through this method.
        /// </summary>
        public string GetParameterBitName(int currentLang, uint unitId, uint parameterId, uint bit)
        {
            return garrotroWrp.GetParameterBitName(currentLang, unitId, parameterId, bit);
        }

        /// <summary>
        /// Releases the wrapper's offline texts for currentLang; call it only once the lookups for
        /// that language are done.
        /// </summary>
        public void DestroyOffLineTexts(int currentLang)
        {
            garrotroWrp.DestroyOffLineTexts(currentLang);
        }
    }
}
