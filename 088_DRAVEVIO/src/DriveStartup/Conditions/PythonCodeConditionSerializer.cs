using System;
using System.Linq;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;

namespace DRAVEVIO.DriveStartup.Conditions
{
    /// <summary>
    /// Serializer for <see cref="PythonCodeCondition"/>
    /// </summary>
    public class PythonCodeConditionSerializer : IConditionSerializer
    {
        #region IConditionSerializer
        /// <summary>
        /// Checks whether the serializer can deserialize the text. Since the text in this case is
        /// a Python code, simply there needs to be some text
        /// </summary>
        /// <param name="text">The text</param>
        /// <returns>true, if the text is not empty; throws otherwise.</returns>
        public virtual bool CanDeserialize(string text)
        {
            // An empty or null text throws instead of returning false, so callers must check
            // before probing.
            if (string.IsNullOrEmpty(text))
                throw new ArgumentException();

            return true;
        }

        /// <summary>
        /// Checks whether the serializer can deserialize the element. 
        /// </summary>
        /// <param name="element">The element</param>
        /// <returns>true, if the element's name is <c>code</c>; false, otherwise</returns>
        public virtual bool CanDeserialize(XElement element)
        {
            if (element == null)
                throw new ArgumentException();

            // Only the local name is compared, so a code element in any namespace is accepted.
            if (element.Name.LocalName == "code")
                return true;

            return false;
        }

        /// <summary>
        /// Checks whether the serializer can serialize the condition
        /// </summary>
        /// <param name="condition">The condition</param>
        /// <returns>true, if the condition is not null; throws otherwise</returns>
        public virtual bool CanSerialize(DRAVEVIO.DriveStartup.WizardEngine.Steps.ICondition condition)
        {
            if (condition == null)
                throw new ArgumentException("", "condition");

            return true;
        }

        /// <summary>
        /// Deserializes the text into a <see cref="PythonCodeCondition"/> object,
        /// given that the text is not empty
        /// </summary>
        /// <param name="text">The text</param>
        /// <returns>A <see cref="PythonCodeCondition"/> object</returns>
        public virtual DRAVEVIO.DriveStartup.WizardEngine.Steps.ICondition Deserialize(string text)
        {
            if (string.IsNullOrEmpty(text))
                throw new ArgumentException("", "text");

            return new PythonCodeCondition(text);
        }

        /// <summary>
        /// Deserializes the element into a <see cref="PythonCodeCondition"/> object.
        /// The element's name must be <c>code</c>; its children hold the expression and the description.
        /// </summary>
        /// <param name="element">The element</param>
        /// <returns>A <see cref="PythonCodeCondition"/> object</returns>
        public virtual DRAVEVIO.DriveStartup.WizardEngine.Steps.ICondition Deserialize(XElement element)
        {
            if (element == null)
                throw new ArgumentException();

            if (element.Name.LocalName == "code")
            {
                // Children are looked up in the outer element's default namespace, so they must
                // share it.
                XNamespace ns = element.GetDefaultNamespace();

                // Single throws unless there is exactly one description descendant. For the
                // expression, the outer element is itself named code but Descendants excludes it,
                // so only the inner one counts.
                var description = element.Descendants(ns + "description").Single().Value;
                return new PythonCodeCondition(element.Descendants(ns + "code").Single().Value, description);
            }

            // An element with any other name throws, which CanDeserialize would have reported as
            // false.
            throw new ArgumentException();

        }

        /// <summary>
        /// Serializes the condition
        /// </summary>
        /// <param name="condition">The condition</param>
        /// <param name="serializationParams">
        /// serialization params. The first element is the namespace
        /// </param>
        /// <returns>
        /// an object representing the serialized type
        /// </returns>
        public virtual object Serialize(DRAVEVIO.DriveStartup.WizardEngine.Steps.ICondition condition, params object[] serializationParams)
        {
            XNamespace ns = XNamespace.None;
            // The namespace is optional; without parameters elements are created in no namespace.
            // A first parameter that is not an XNamespace makes the cast throw.
            if (serializationParams.Length > 0)
            {
                ns = (XNamespace)serializationParams[0];
            }
            if (condition == null)
                throw new ArgumentException();

            var evt = condition as PythonCodeCondition;
            // A description equal to the default for either the current expression or the default
            // expression counts as unset and is written as plain text, so it is not persisted.
            if (evt != null
                && evt.Description != PythonCodeCondition.BuildDefaultDescription(condition.Expression)
                && evt.Description != PythonCodeCondition.BuildDefaultDescription(PythonCodeCondition.DefaultExpression))
            {
                return
                    new XElement(ns + "code",
                        new XElement(ns + "code", evt.Expression ?? ""),
                        new XElement(ns + "description", evt.Description));
                
            }

            // Null expressions become an empty string, which the text Deserialize then rejects on
            // reading back.
            return condition.Expression ?? string.Empty;
        }        
        #endregion IConditionSerializer
    }
}
