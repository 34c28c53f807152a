/*
 * Pairs a list of AttributeInfo entries with a ParameterType; both are set once in the
 * constructor, and the list is kept by reference.
 */
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Services.Parameters.StepsDefinition
{
    internal class ComponentTypeInfo
    {
        public ComponentTypeInfo(List<AttributeInfo> attributes, ParameterType parameterType)
        {
            Attributes = attributes;
            ParameterType = parameterType;
        }

        public List<AttributeInfo> Attributes { get; private set; }
        
        public ParameterType ParameterType { get; private set; }
    }
}
