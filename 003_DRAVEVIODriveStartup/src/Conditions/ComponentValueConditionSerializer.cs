/*
 * Converts ComponentValueCondition objects to and from an XML element named after the class, which
 * holds ConditionId, ConditionOperator and ConditionValue children. CanDeserialize(XElement) and
 * CanSerialize check the element name or the exact runtime type, so a caller can pick this
 * serializer before calling Deserialize or Serialize. The string-based forms are not supported.
 * Serialize takes an optional namespace, and Deserialize reads children in the element's default
 * namespace.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;


namespace DRAVEVIO.DriveStartup.Conditions
{
    /// <summary>
    /// XML serializer for <see cref="ComponentValueCondition"/>.
    /// </summary>
    public class ComponentValueConditionSerializer : IConditionSerializer
    {
        /// <inheritdoc />
        public bool CanDeserialize(string text)
        {
            return false;
        }

        /// <inheritdoc />
        public bool CanDeserialize(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentException();
            }

            if (element.Name.LocalName == nameof(ComponentValueCondition))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        public bool CanSerialize(ICondition condition)
        {
            if (condition == null)
            {
                throw new ArgumentException("condition", "is null");
            }

            // This is an exact type comparison, so a subclass of ComponentValueCondition is
            // rejected.
            return condition.GetType() == typeof(ComponentValueCondition);
        }

        /// <inheritdoc />
        public ICondition Deserialize(string text)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public ICondition Deserialize(XElement element)
        {
            string conditionId;
            Operator conditionOperator;
            string conditionValue;

            XNamespace ns;

            if (element == null)
            {
                throw new ArgumentException("is null", "element");
            }

            if (element.Name.LocalName != nameof(ComponentValueCondition))
            {
                throw new ArgumentException("does not represent XML serialized ComponentValueCondition", "element");
            }

            // Child names are built with the element's default namespace, so they match elements
            // that Serialize wrote under a namespace passed in serializationParams.
            ns = element.GetDefaultNamespace();
            // Descendants searches every depth, and Single throws if a child is missing or appears
            // more than once.
            conditionId = element.Descendants(ns + "ConditionId").Single().Value;
            // Enum.Parse reads the operator text that Serialize wrote and throws for text that
            // names no Operator member.
            conditionOperator = (Operator)Enum.Parse(typeof(Operator), element.Descendants(ns + "ConditionOperator").Single().Value);
            conditionValue = element.Descendants(ns + "ConditionValue").Single().Value;

            ComponentValueCondition condition = new ComponentValueCondition();
            condition.ComponentIdentifier = conditionId;
            condition.Operator = conditionOperator;
            condition.Value = conditionValue;
            return condition;
        }

        /// <inheritdoc />
        public object Serialize(ICondition condition, params object[] serializationParams)
        {
            // With no extra parameters the elements are unqualified; otherwise the first parameter
            // must be an XNamespace or the cast throws.
            XNamespace ns = XNamespace.None;
            if (serializationParams.Length != 0)
            {
                ns = (XNamespace)serializationParams[0];
            }

            if (condition.GetType() != typeof(ComponentValueCondition))
            {
                throw new ArgumentException();
            }

            ComponentValueCondition compCond = (ComponentValueCondition)condition;

            return new XElement(
                ns + nameof(ComponentValueCondition),
                new XElement(ns + "ConditionId", compCond.ComponentIdentifier ?? ""),
                new XElement(ns + "ConditionOperator", compCond.Operator),
                new XElement(ns + "ConditionValue", compCond.Value ?? "")
                );
        }
    }
}
