/*
 * Gives a diagram output element a value of type T, stored in a WPF dependency property. The value
 * is also reachable through object-typed GetValue/SetValue overrides. SetValue converts the
 * incoming object to T, InitializeValue resets it to default(T), and DeepCopy adds the value and
 * address fields to the base copy. Subclasses supply the drawing into a PathFigure.
 */
#pragma warning disable CS1591
using System;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.Abstract
{
    /// <typeparam name="T">Type of this diagram element output.</typeparam>
    public abstract class BaseDiagramOutputElement<T> : BaseDiagramOutputElement, IDiagramOutputElementDrawing
{
        /// <summary>
        /// Static fields exist once per closed generic type, so each T registers its own Value
        /// property with default(T) as its default.
        /// </summary>
        public static DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T), typeof(BaseDiagramOutputElement<T>), new PropertyMetadata(default(T)));

        public abstract void DrawDiagramOutputElement(ref PathFigure figure);

        public T Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (T)((DependencyObject)this).GetValue(ValueProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ((DependencyObject)this).SetValue(ValueProperty, value); }
        }

[MethodImpl(MethodImplOptions.NoInlining)]
        public override object GetValue()
        {
            return Value;
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetValue(object newValue)
        {
            // Converts through the current UI culture: with T as double, "1,5" becomes 1.5 under a
            // comma-decimal culture. Input that cannot be converted throws.
            Value = (T)Convert.ChangeType(newValue, typeof(T), CultureInfo.CurrentUICulture);
        }

        public override Type ValueType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return typeof(T); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeValue()
        {
            Value = default(T);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected BaseDiagramOutputElement()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Core.BaseClasses.BaseElement DeepCopy()
        {
            // If the base copy is not a BaseDiagramOutputElement<T>, the as-cast gives null, which
            // is passed on to the caller.
            BaseDiagramOutputElement<T> copy = base.DeepCopy() as BaseDiagramOutputElement<T>;
            if (copy == null)
            {
                return null;
            }

            // Plain assignment, so when T is a reference type the original and the copy share one
            // value object.
            copy.Value = Value;
            copy.IoElementIdentifier = IoElementIdentifier;
            copy.ParameterAddress = ParameterAddress;
            copy.ParameterAddressType = ParameterAddressType;
            copy.FormattedParameterAddress = FormattedParameterAddress;
            copy.PinInitValue = PinInitValue;
            return copy;
        }
    }
}
