/*
 * Attribute that stores a Type passed to its constructor, exposed read-only since the setter is
 * private.
 */
using System;

namespace DRAVEVIO.DriveStartup.WizardEngine.Conditions
{
    public class SerializerAttribute : Attribute
    {
        public virtual Type Type { get; private set; }

        public SerializerAttribute(Type type)
        {
            Type = type;
        }
    }
}
