using System;
namespace SafetySetting2.ViewModel.Attributes
{
    /// <summary>
    /// Identifies a device parameter by its Group and Index pair; both must match for a lookup to
    /// succeed.
    /// </summary>
    public class ParameterAttribute : Attribute
    {
        public ParameterAttribute(int group, int index)
        {
            Group = group;
            Index = index;
        }

        // Parameters named by a name whose group and index are not in the tree: Group and Index
        // stay 0, which no safety parameter has, so the property finds no parameter.
        public ParameterAttribute(Enums.SafetyFunctionParametersID id, Enums.ChannelType channel)
        {
        }

        public ParameterAttribute(Module module, CatiaParameter parameter)
        {
        }

        public ParameterAttribute(Enum.ConfigurationValueGroup group, Enum.ConfigurationValueIdentifier id)
        {
        }

        public int Group { get; private set; }

        public int Index { get; private set; }
    }
}
