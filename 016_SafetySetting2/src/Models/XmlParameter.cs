/*
 * Holds one parameter's fields as a plain property bag with no logic. Only Group and Index are
 * int, so Default, Value, Min and Max stay text and must be parsed before any numeric use.
 */
using System;

namespace SafetySetting2.Models
{
    public class XmlParameter
    {
        public string Data_x0020_Length { get; set; }
        public string Default { get; set; }
        public string Description { get; set; }
        public string DisplayFormat { get; set; }
        public int Group { get; set; }
        public string Hidden_x0020_from_x0020_PCTool { get; set; }
        public int Index { get; set; }
        public string ListKey { get; set; }
        /// <summary>
        /// Compared as text, "10" sorts before "9", so range checks against Min and Max need
        /// parsing first.
        /// </summary>
        public string Max { get; set; }
        public string Min { get; set; }
        public string Name { get; set; }
        public string Parameter_x0020_name { get; set; }
        public string ParameterType { get; set; }
        public string Unit { get; set; }
        public string Value { get; set; }
        public string Value_x0020_name { get; set; }
    }
}
