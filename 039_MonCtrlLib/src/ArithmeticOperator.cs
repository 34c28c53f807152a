/*
 * Defines four arithmetic operators, each tagged with its symbol through a DescriptionAttribute.
 * It also adds an extension method that reads that symbol back by reflection for any enum value,
 * so Operator.MUL yields "*".
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace MonCtrlLib
{
    public static class ArithmeticOperator
    {
        public enum Operator
        {
            [Description("+")]
            ADD,
            [Description("-")]
            SUB,
            [Description("*")]
            MUL,
            [Description("/")]
            DIV
        }

        /*
         * This method cannot be inlined because its evaluation takes lots of time and slows down the dataloggering
         * when used in the SignalDisplay control.
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetDescription(this Enum value)
        {
            if (value == null)
            {
                return null;
            }
            Type type = value.GetType();
            // Enum.GetName returns null for a value that matches no declared member, such as
            // (Operator)7. That case, a null value and a member without a DescriptionAttribute all
            // fall through to return null.
            string name = Enum.GetName(type, value);
            if (name != null)
            {
                FieldInfo field = type.GetField(name);
                if (field != null)
                {
                    if (Attribute.GetCustomAttribute(field,
                        typeof(DescriptionAttribute)) is DescriptionAttribute attr)
                    {
                        return attr.Description;
                    }
                }
            }
            return null;
        }
    }
}
