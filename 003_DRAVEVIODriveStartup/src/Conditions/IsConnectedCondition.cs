using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;

namespace DRAVEVIO.DriveStartup.Conditions
{
    ///<inheritdoc cref="ICondition"/>
    [Serializer(typeof(IsConnectedConditionSerializer))]
    public class IsConnectedCondition : ICondition, ICloneable, IConditionDescriptionProvider, IEquatable<IsConnectedCondition>
    {
        /// <inheritdoc cref="ICondition"/>
        [Browsable(false)]
        [EditorAttribute("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        public string Comment{ get; set; }

        /// <summary>
        /// The condition's text, as the serializer writes it (element name) and reads it back.
        /// </summary>
        public const string ExpressionText = "IsConnected";

        /// <inheritdoc />
        public string Description => Resources.GetString(Resources.StringID.Condition_DriveIsConnected);

        /// <inheritdoc cref="ICondition"/>
        public string Expression { get => Resources.GetString(Resources.StringID.Condition_DriveIsConnected); set => throw new NotSupportedException(); }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var item = obj as IsConnectedCondition;
            return Equals(item);
        }

        /// <inheritdoc />
        public bool Equals(IsConnectedCondition other)
        {
            if (other == null)
            {
                return false;
            }

            // Expression is the same localized text for every instance, so any two instances are
            // equal and Comment is not compared.
            if (Expression.Equals(other.Expression))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        public bool Evaluate(IExpressionEvaluator evaluator)
        {
            // The localized description text is what gets evaluated, so the evaluator must
            // understand it in the current resource language.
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
            // The hash follows Expression, matching Equals, so all instances share one hash.
            return this.Expression.GetHashCode();
        }

        object ICloneable.Clone()
        {
            // Only Comment carries state, so copying it gives a full clone.
            IsConnectedCondition condition = new IsConnectedCondition();
            condition.Comment = this.Comment;
            return condition;
        }
    }
}
