/*
 * Gives subclasses the INotifyPropertyChanged event plus protected helpers to raise it. Two
 * helpers take the property name as a string. The third reads the name from a lambda such as () =>
 * Name and passes it to the string helper, so a renamed property is still named correctly.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace PSL2DataViewerModule.Models
{
    /// <summary>
    /// A simple implementation of the INotifyPropertyChanged Pattern.
    /// </summary>
    public class Observable: INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void RaisePropertyChanged(string property)
        {
            // Copying the delegate first means the null check and the call use the same handler
            // list, even if a subscriber is removed in between.
            var handler = PropertyChanged;
            if (handler != null)
            {
                 handler(this, new PropertyChangedEventArgs(property));
            }
        }
        protected void RaisePropertyChanged(Expression<Func<object>> expression)
        {
            var lambda = (LambdaExpression)expression;
            MemberExpression memberExpression;
            // A value-type property such as an int is boxed to object, so the body is a Convert
            // node whose operand holds the member access.
            if (lambda.Body is UnaryExpression)
            {
                var unaryExpression = (UnaryExpression)lambda.Body;
                memberExpression = unaryExpression.Operand as MemberExpression;
            }
            else
            {
                memberExpression = lambda.Body as MemberExpression;
            }
            // A body that is not a member access, or one that names a field rather than a
            // property, raises nothing.
            if (memberExpression != null)
            {
                var propertyInfo = memberExpression.Member as System.Reflection.PropertyInfo;
                if (propertyInfo != null)
                {
                    RaisePropertyChanged(propertyInfo.Name);
                }
            }
        }
    }
}
