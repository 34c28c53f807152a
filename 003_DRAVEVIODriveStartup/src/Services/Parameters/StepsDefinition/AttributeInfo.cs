/*
 * Holds an attribute's name, fixed at construction, and a Type that callers may replace later.
 */
using System;

namespace DRAVEVIO.DriveStartup.Services.Parameters.StepsDefinition
{
    internal class AttributeInfo
    {
        public AttributeInfo(string name, Type type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }

        public Type Type { get; set; }
    }
}
