/*
 * Fills collections of objects from XML nodes. A caller-supplied factory builds one object per
 * node, and each XML attribute is written to the same-named property through that property's
 * string type converter. The comment nodes around each element are joined and stored in its
 * Comment property. FillCollection and FillList clear the target, then send every node through
 * ParseXmlNodeListToAction, which chains GetComments, MappAttributesFromXml and the add action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Runtime.Versioning;
using System.Reflection;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public class XmlAttributesMapper
    {

        #region Private fields

        /// <summary>
        /// Names of types that had a comment to store but no Comment property; static, so it is
        /// shared by all mapper instances and only grows, each name added once.
        /// </summary>
        private static List<string> typeConverters = new List<string>();

        #endregion

        #region Protected methods

        protected virtual int FillCollection<T>(ICollection<T> instance, XmlNodeList xNodeList, Func<XmlNode, T> elemCreator)
        {
            if (instance == null) throw new ArgumentNullException(nameof(instance));
            if (xNodeList == null) throw new ArgumentNullException(nameof(xNodeList));
            if (elemCreator == null) throw new ArgumentNullException(nameof(elemCreator));

            instance.Clear();

            ParseXmlNodeListToAction(xNodeList, elemCreator, instance.Add);

            // Counts nodes, not items added: a node for which elemCreator returns null is skipped
            // but still counted.
            return xNodeList.Count;
        }

        protected virtual int FillList<T>(IList instance, XmlNodeList xNodeList, Func<XmlNode, T> elemCreator)
        {
            if (instance == null) throw new ArgumentNullException(nameof(instance));
            if (xNodeList == null) throw new ArgumentNullException(nameof(xNodeList));
            if (elemCreator == null) throw new ArgumentNullException(nameof(elemCreator));

            instance.Clear();

            // The lambda adapts IList.Add, which returns an index, to the Action<T> that
            // ParseXmlNodeListToAction expects.
            ParseXmlNodeListToAction(xNodeList, elemCreator, (el) => instance.Add(el));

            return xNodeList.Count;
        }

        protected virtual string GetComments(XmlNode currentNode)
        {
            var comments = new List<string>();

            var prNode = currentNode.PreviousSibling;

            // Walks back over the unbroken run of comment siblings, and inserting at 0 keeps them
            // in document order; any other node type, whitespace nodes included, ends the run.
            while (prNode != null && prNode.NodeType == XmlNodeType.Comment)
            {
                comments.Insert(0, prNode.InnerText);

                prNode = prNode.PreviousSibling;
            }

            prNode = currentNode.NextSibling;

            // Trailing comments are taken only when every later sibling is a comment; e.g. in
            // <a/><!--x--><b/> the x goes to b as a leading comment, not to a.
            while (prNode != null && prNode.NodeType == XmlNodeType.Comment && SkipCurrNodeFromCur(currentNode))
            {
                comments.Add(prNode.InnerText);

                prNode = prNode.NextSibling;
            }

            return string.Join(Environment.NewLine, comments.ToArray());
        }

        protected virtual void MappAttributesFromXml(object instance, XmlNode xInstance, string comment)
        {
            var instanceProperties = TypeDescriptor.GetProperties(instance);

            foreach (XmlAttribute attr in xInstance.Attributes)
            {
                string aName = attr.Name;

                string aValue = attr.InnerText;

                // The lookup ignores case, so attribute name matches property Name; an attribute
                // with no matching property is skipped, and the result of SetPropertyValue is not
                // checked.
                PropertyDescriptor classProperty = instanceProperties.Find(aName, true);

                if (classProperty == null)
                {
                    continue;
                }

                SetPropertyValue(classProperty, instance, aValue);
            }

            if (comment == null)
            {
                return;
            }

            var instanceProperty = instanceProperties.Find("Comment", true);

            if (instanceProperty != null)
            {
                instanceProperty.SetValue(instance, comment);
            }
            else if (!typeConverters.Contains(instance.GetType().Name))
            {
                // The comment cannot be stored, so the type's name is recorded instead.
                typeConverters.Add(instance.GetType().Name);
            }
        }

        protected virtual bool SetPropertyValue(PropertyDescriptor propertyDescr, object instance, string strValue)
        {
            var tConv = propertyDescr.Converter;

            // A property whose converter cannot convert both from and to string is left unchanged
            // and reported with false.
            if (!CanConvertFromAndCanConvertTo(tConv, typeof(string)))
            {
                return false;
            }

            // Invariant culture makes parsing independent of the machine's locale, e.g. "1.5"
            // always reads as one and a half.
            var value = tConv.ConvertFromInvariantString(strValue);

            if (propertyDescr.IsReadOnly)
            {
                // A descriptor marked read-only is written through reflection on the component
                // type's property of the same name.
                var setMethodInfo = propertyDescr.ComponentType.GetProperty(propertyDescr.Name);

                setMethodInfo.SetValue(instance, value, null);
            }
            else
            {
                propertyDescr.SetValue(instance, value);
            }

            return true;
        }

        #endregion

        #region Private methods

        private static bool CanConvertFromAndCanConvertTo(TypeConverter conv, Type t)
        {
            return conv.CanConvertFrom(t) && conv.CanConvertTo(t);
        }

        private void ParseXmlNodeListToAction<TElement>(XmlNodeList xNodeList, Func<XmlNode, TElement> elemCreator, Action<TElement> act)
        {
            foreach (XmlNode xNode in xNodeList)
            {
                TElement taskItem = elemCreator.Invoke(xNode);
                // A null from the factory skips the node entirely: no comment lookup, no mapping,
                // no add.
                if (taskItem != null)
                {
                    var comment = GetComments(xNode);

                    MappAttributesFromXml(taskItem, xNode, comment);

                    act.Invoke(taskItem);
                }
            }
        }

        private bool SkipCurrNodeFromCur(XmlNode currentNode)
        {
            var prNode = currentNode;

            // Returns true when currentNode is null or only comments follow it to the end of its
            // parent, and false at the first sibling that is not a comment.
            while (prNode != null)
            {
                prNode = prNode.NextSibling;

                if (prNode == null)
                {
                    return true;
                }

                if (prNode.NodeType != XmlNodeType.Comment)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
