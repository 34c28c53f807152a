using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;
using System.Linq;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Conditions
{
    /// <summary>
    /// Serializer of <see cref="StepStateCondition"/> to from XML.
    /// </summary>
    /// <seealso cref="DRAVEVIO.DriveStartup.WizardEngine.Conditions.IConditionSerializer" />
    public class StepStateConditionSerializer : IConditionSerializer
    {
        #region Public methods

        /// <summary>
        /// Determines whether this instance can deserialize the specified text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>
        ///   <c>true</c> if this instance can deserialize the specified text; otherwise, <c>false</c>.
        /// </returns>
        public bool CanDeserialize(string text)
        {
            // Text input is never accepted; only XML elements are deserialized, so
            // Deserialize(string) is never reached through this check.
            return false;
        }

        /// <summary>
        /// Determines whether this instance can deserialize the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>
        ///   <c>true</c> if this instance can deserialize the specified element; otherwise, <c>false</c>.
        /// </returns>
        public bool CanDeserialize(XElement element)
        {
            // Only the element's local name is compared, so a "step_state" element in any
            // namespace is accepted.
            if (element.Name.LocalName == "step_state")
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether this instance can serialize the specified condition.
        /// </summary>        
        /// <param name="condition">The condition.</param>
        /// <returns>
        ///   <c>true</c> if this instance can serialize the specified condition; otherwise, <c>false</c>.
        /// </returns>
        public bool CanSerialize(ICondition condition)
        {
            if (condition == null)
                return false;

            // The exact type is compared, so a subclass of StepStateCondition is not accepted.
            return condition.GetType() == typeof(StepStateCondition);
        }

        /// <summary>
        /// Deserializes the specified text into a <see cref="!:StepStateCondition" />.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public ICondition Deserialize(string text)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deserializes the specified element into a <see cref="!:StepStateCondition" />.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public ICondition Deserialize(XElement element)
        {
            XNamespace ns;
            XElement state_state;
            XElement step_identifier;
            XElement step_display_name;

            // Child names are built in the element's default namespace, matching Serialize, which
            // puts every child in the same namespace as the root.
            ns = element.GetDefaultNamespace();
            // First throws if "state_state" is absent; this element and "step_identifier" are
            // required.
            state_state = element.Descendants(ns + "state_state").First();
            step_identifier = element.Descendants(ns + "step_identifier").First();
            // The display name is optional, but SingleOrDefault throws if it appears more than
            // once.
            step_display_name = element.Descendants(ns + "step_display_name").SingleOrDefault();

            var condition = new StepStateCondition();
            // Enum.Parse is case-sensitive here and accepts member names or numbers; an unknown
            // name throws.
            condition.State = (WizardStepState)Enum.Parse(typeof(WizardStepState), state_state.Value);
            condition.StepIdentyfier = step_identifier.Value;
            // A missing display name becomes an empty string, so a round trip never yields null.
            condition.StepDisplayName = step_display_name == null ? "" : step_display_name.Value;
            return condition;
        }

        /// <summary>
        /// Serializes the specified condition into an <see cref="!:XElement" />.
        /// </summary>
        /// <param name="c">The condition.</param>
        /// <param name="serializationParams">The serialization parameters; the first one, if given, is the default namespace to be used for XML documents.</param>
        /// <returns></returns>
        public object Serialize(ICondition c, params object[] serializationParams)
        {
            XNamespace ns;
            ns = XNamespace.None;
            // With no parameters the elements have no namespace; a first parameter that is not an
            // XNamespace makes the cast throw.
            if (serializationParams.Length != 0)
                ns = (XNamespace)serializationParams[0];

            // Callers must check CanSerialize first; any other condition type throws
            // InvalidCastException here.
            var condition = (StepStateCondition)c;

            // Null identifiers and display names are written as empty elements so Deserialize
            // always finds them.
            return
                new XElement(ns + "step_state",
                    new XElement(ns + "state_state", condition.State),
                    new XElement(ns + "step_identifier", condition.StepIdentyfier ?? ""),
                    new XElement(ns + "step_display_name", condition.StepDisplayName ?? "")
                );
        }
        #endregion
    }
}
