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

        public int Group { get; private set; }

        public int Index { get; private set; }
    }
}
