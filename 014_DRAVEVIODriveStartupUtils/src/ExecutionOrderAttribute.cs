/*
 * Defines an attribute that tags a class with a numeric Order, set through the property.
 */
using System;

namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>
    /// Inherited = false: derived classes don't pick up a base class's Order tag.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    [Serializable]
    public class ExecutionOrderAttribute : Attribute
    {
        public double Order { get; set; }

        public ExecutionOrderAttribute()
        {
        }
    }
}
