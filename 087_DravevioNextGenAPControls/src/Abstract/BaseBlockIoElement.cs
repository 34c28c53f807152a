/*
 * Stores a value of type T in a WPF dependency property and exposes it to the untyped base class
 * through GetValue, SetValue and ValueType. Untyped writes are converted to T before they are
 * stored. DeepCopy adds the value, the address fields and a separate copy of the output
 * placeholder to the base copy.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Dravevio.NextGenAP.Core.BaseClasses;

namespace Dravevio.NextGenAP.Controls.Abstract
{
    public abstract class BaseBlockIoElement<T> : BaseBlockIoElement
    {
        #region Dependency Properties

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value),
            typeof(T),
            typeof(BaseBlockIoElement<T>),
            new PropertyMetadata(default(T)));

        public T Value { get => (T)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

        #endregion

        public override object GetValue()
        {
            return Value;
        }

        public override void SetValue(object newValue)
        {
            // Convert.ChangeType uses the current UI culture, so under a comma-decimal culture the
            // string "1,5" becomes 1.5 for a double; input that cannot be converted throws,
            // leaving Value unchanged.
            Value = (T)Convert.ChangeType(newValue, typeof(T), CultureInfo.CurrentUICulture);
        }

        public override Type ValueType => typeof(T);

        /// <summary>
        /// Method for setting default values.
        /// </summary>
        protected override void InitializeValue()
        {
            Value = default(T);
        }

        #region Copy Element

        /// <summary>
        /// Performs a deep copy of this instance as a new independent instance
        /// </summary>
        /// <returns>Returns the copy as a BaseElement</returns>
        public override BaseElement DeepCopy()
        {
            var newElement = base.DeepCopy() as BaseBlockIoElement<T>;
            // The base copy is not of this generic type here, so null is returned rather than a
            // partial copy.
            if (newElement == null)
                return null;

            newElement.Value = Value;
            newElement.IoElementIdentifier = IoElementIdentifier;
            newElement.ParameterAddress = ParameterAddress;
            newElement.ParameterAddressType = ParameterAddressType;
            newElement.FormattedParameterAddress = FormattedParameterAddress;
            if (DiagramOutputPlaceholder != null)
            {
                newElement.DiagramOutputPlaceholder = DiagramOutputPlaceholder.DeepCopy() as BlockIoPlaceholder; 
                if (newElement.DiagramOutputPlaceholder != null)
                    newElement.DiagramOutputPlaceholder.ParentIoElement = newElement;
            }

            return newElement;
        }

        #endregion
    }
}
