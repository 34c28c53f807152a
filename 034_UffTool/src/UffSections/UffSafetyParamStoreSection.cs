/*
 * Parameter-store section tagged as the safety variant.
 */
using System.Xml;

namespace UffTool.UffSections
{
    public class UffSafetyParamStoreSection : UffParameterStoreSection
    {
        public UffSafetyParamStoreSection(uint baseAddress, uint length)
            : base(baseAddress, length)
        {
            sectionType = eUFFSectionType.UFFSEC_SAFETY_PARAM_STORE;
        }

        /// <summary>
        /// Empty hiding method: calls through the base type still run the base version.
        /// </summary>
        new internal void SetOtherModifiedInfoFromXml(XmlNode node) { }

        new internal void SetOtherModulesFromXml(XmlNode node) { }
    }
}
