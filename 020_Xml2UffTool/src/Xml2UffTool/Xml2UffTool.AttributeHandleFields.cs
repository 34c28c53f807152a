/*
 * Gives the nested attribute handle its stored state: a byte parameter, an attribute type and a
 * group byte.
 */
using System.Xml.Serialization;
using UffTool.UffSections;

namespace Xml2UffTool
{
    public partial class Xml2UffTool
    {
        internal partial class AttributeHandle
        {
            private byte parameter;
            private AttributeType attributeType;

            /// <summary>
            /// Readable anywhere in the assembly, but only the handle's own code can assign it.
            /// </summary>
            internal byte Group { get; private set; }
        }
    }
}
