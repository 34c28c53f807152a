/*
 * A dependency object that holds a single function name as a bindable string, and returns that
 * string from ToString so lists and text displays show the name directly.
 */
using System.Windows;

namespace Dravevio.GraphHost.Controls
{
    public class ControlFunction : DependencyObject
    {
        public static readonly DependencyProperty FunctionProperty = DependencyProperty.Register("Function", typeof(string), typeof(ControlFunction),
                                                                                                 new UIPropertyMetadata(string.Empty));

        public string Function
        {
            get { return (string)GetValue(FunctionProperty); }
            set { SetValue(FunctionProperty, value); }
        }

        /// <summary>
        /// Returns "" by default, or null if Function was explicitly set to null.
        /// </summary>
        public override string ToString()
        {
            return Function;
        }
    }
}
