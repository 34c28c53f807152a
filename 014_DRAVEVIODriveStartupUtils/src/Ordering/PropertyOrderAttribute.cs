using System;

namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>
    /// The place of a property in an editor; <see cref="OrderingHelper"/> sorts by it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; }
    }
}
