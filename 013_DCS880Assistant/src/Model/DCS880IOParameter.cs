/*
 * XML shape of an I/O entry under the type name IOParameter; nullable fields stay null when their
 * elements are absent.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DCS880_Assistant.Model
{
    [XmlType(TypeName = "IOParameter")]
    public class DCS880IOParameter
    {
        public IOParameterType Type;
        public DCS880Parameter StatusParameter;
        public int? BitIndex;
        public string Id;
        /// <summary>
        /// Each pin is read from a Pin element inside ConnectorPins.
        /// </summary>
        [XmlArrayItem("Pin")]
        public List<string> ConnectorPins;
        public List<DCS880Parameter> AttachableParameters;
        public bool? AttachedParameterFuzzySearch;
        public string MeaningOverride;
        public DCS880Parameter SourceParameter;
    }
}
