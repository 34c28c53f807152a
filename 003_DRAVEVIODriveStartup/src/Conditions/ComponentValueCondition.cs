using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace DRAVEVIO.DriveStartup.Conditions
{
    /// <summary>
    /// Represents the condition that a component must have a specific value.
    /// </summary>
    [Serializer(typeof(ComponentValueConditionSerializer))]
    public class ComponentValueCondition : ICondition, ICloneable, IConditionDescriptionProvider, IEquatable<ComponentValueCondition>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentValueCondition"/> class.
        /// </summary>
        public ComponentValueCondition()
        {
        }

        /// <summary>
        /// Gets or sets the component identifier.
        /// </summary>
        /// <value>The component identifier.</value>
        public string ComponentIdentifier { get; set; }

        /// <inheritdoc />
        public string Description => $"{ComponentIdentifier} {Operator} {Value}";

        /// <inheritdoc />
        [EditorAttribute("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [Browsable(false)]
        public string Comment { get; set; }

        /// <inheritdoc />
        [Browsable(false)]
        string ICondition.Expression
        {
            // The expression is the same text as Description, for example "Speed > 10" for
            // identifier Speed, operator > and value 10, so the evaluator receives exactly what
            // the user sees.
            get => $"{ComponentIdentifier} {Operator} {Value}";
            // The expression is always built from the three properties, so it cannot be assigned
            // directly.
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// Gets or sets the used comparison operator.
        /// </summary>
        /// <value>The comparison operator.</value>
        public Operator Operator { get; set; }

        /// <summary>
        /// Gets or sets the value to be compared to.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }

        object ICloneable.Clone()
        {
            // Cloning through ICloneable is not supported for this condition; callers must build a
            // new instance and copy the properties.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // A non-null object of another type becomes null here, and the typed overload then
            // returns false.
            var item = obj as ComponentValueCondition;
            return Equals(item);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.</returns>
        public bool Equals(ComponentValueCondition other)
        {
            if (other == null)
            {
                return false;
            }

            // Equality covers identifier, operator and value only; Comment is ignored, so two
            // conditions differing just in comment are equal.
            if (string.Equals(ComponentIdentifier, other.ComponentIdentifier) &&
                Operator == other.Operator &&
                string.Equals(Value, other.Value))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        bool ICondition.Evaluate(IExpressionEvaluator evaluator)
        {
            // Evaluation goes through the explicit Expression so the evaluator parses the same
            // "identifier operator value" text.
            return evaluator.EvalSafe<bool>(((ICondition)this).Expression);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer that is the hash code for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash adds the same three fields that Equals compares, keeping equal instances at
            // equal hashes; a null string adds nothing, and overflow wraps in the default
            // unchecked context.
            int hash = 0;

            if (ComponentIdentifier != null)
            {
                hash += ComponentIdentifier.GetHashCode();
            }

            var somethingElse = Operator;
            hash += somethingElse.GetHashCode();

            if (Value != null)
            {
                hash += Value.GetHashCode();
            }

            return hash;
        }
    }
}
