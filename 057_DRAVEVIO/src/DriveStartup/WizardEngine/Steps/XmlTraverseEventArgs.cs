/*
 * Carries event data for an XML traversal. XmlTraverseEventArgs wraps an XmlTraverseInfo, which
 * holds the current node, an optional caller-supplied tag, and the node's component type. The
 * component type is read once, at construction, from the node's Type attribute.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public class XmlTraverseEventArgs : EventArgs
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XmlTraverseEventArgs(XmlTraverseInfo info)
        {
            Info = info;
        }

        public XmlTraverseInfo Info { get; private set; }
    }

    public class XmlTraverseInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XmlTraverseInfo(XmlNode currentNode) : this(currentNode, null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public XmlTraverseInfo(XmlNode currentNode, object tag)
        {
            CurrentNode = currentNode;
            // ComponentType is computed here and never refreshed, so later changes to the node's
            // Type attribute are not reflected.
            ComponentType = GetComponentType(currentNode);
            Tag = tag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetComponentType(XmlNode c)
        {
            // Nodes without an attribute collection, such as text nodes, and elements without a
            // Type attribute both yield an empty string.
            return c.Attributes?["Type"] != null ? (string)c.Attributes["Type"].Value : "";
        }

        public XmlNode CurrentNode { get; private set; }
        public string ComponentType { get; private set; }
        /// <summary>
        /// Tag is the only publicly settable property, so handlers can attach data after
        /// construction.
        /// </summary>
        public object Tag { get; set; }
    }
}
