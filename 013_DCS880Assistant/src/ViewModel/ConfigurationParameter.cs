/*
 * Bundles a parameter view model with its filtered list of allowed values and two flags, so one
 * configuration entry can be handled as a single object.
 */
using Core.Lib.BaseClass;
using System.Collections.Generic;

namespace DCS880_Assistant.ViewModel
{
    public class ConfigurationParameter
    {
        public ConfigurationParameter(ParameterViewModel parameter, FilteredValueList filteredValues,
                                      bool? arbitraryValues, bool? hasDependentParameters)
        {
            Parameter                  = parameter;
            FilteredValueList          = filteredValues;
            // A null flag from the caller becomes false, so both flag properties always start as
            // plain true or false.
            AllowArbitraryValues       = arbitraryValues.GetValueOrDefault();
            HasDependentParameters     = hasDependentParameters.GetValueOrDefault();
        }
        public bool AllowArbitraryValues { get; set; }
        public FilteredValueList FilteredValueList { get; set; }
        public bool HasDependentParameters { get; set; }
        public ParameterViewModel Parameter { get; set; }
    }
}
