namespace DRAVEVIO.DriveStartup.Utils.Extensions
{
    using System;
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>
    ///     Provides extension methods for System.Linq.Expressions.Expression.
    /// </summary>
    public static class PropertyExtensions
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Gets the name of a property.
        /// </summary>
        /// <typeparam name="T">Type of the property to get the name of.</typeparam>
        /// <param name="propertyExpresssion">The property expresssion.</param>
        /// <returns>The name of the property extracted from the expression.</returns>
        public static string GetName<T>(Expression<Func<T>> propertyExpresssion)
        {
            if (propertyExpresssion == null)
            {
                throw new ArgumentNullException(nameof(propertyExpresssion));
            }

            // A value-type property in a Func<T> lambda can be wrapped in a conversion node; only
            // a bare member access passes this check.
            if (!(propertyExpresssion.Body is MemberExpression memberExpression))
            {
                throw new ArgumentException("Expression body must be a member expression", nameof(propertyExpresssion));
            }

            // Fields also produce a MemberExpression, so this second check is what rejects them.
            if (memberExpression.Member is PropertyInfo propertyInfo)
            {
                // GetGetMethod(true) includes non-public getters; a property with no getter at all
                // returns null here and the IsStatic access throws.
                if (propertyInfo.GetGetMethod(true).IsStatic)
                {
                    throw new ArgumentException("The property is static.", nameof(propertyExpresssion));
                }

                // Only the member name is returned, so () => other.Prop and () => this.Prop give
                // the same result.
                return memberExpression.Member.Name;
            }
            else
            {
                throw new ArgumentException("The member is not a property.", nameof(propertyExpresssion));
            }
        }

        /// <summary>
        ///     Gets the name of a property.
        /// </summary>
        /// <typeparam name="T">Type of the instance to get that property from.</typeparam>
        /// <typeparam name="TResult">Type of the property to get the name of.</typeparam>
        /// <param name="propertyExpresssion">The property expresssion.</param>
        /// <returns>The name of the property extracted from the expression.</returns>
        public static string GetName<T, TResult>(Expression<Func<T, TResult>> propertyExpresssion)
        {
            if (propertyExpresssion == null)
            {
                throw new ArgumentNullException(nameof(propertyExpresssion));
            }

            // Same rules as the closure overload: body must be a direct member access of an
            // instance property with a getter.
            var memberExpression = propertyExpresssion.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new ArgumentException("Expression body must be a member expression", nameof(propertyExpresssion));
            }

            var propertyInfo = memberExpression.Member as PropertyInfo;
            if (propertyInfo == null)
            {
                throw new ArgumentException("The member is not a property.", nameof(propertyExpresssion));
            }

            if (propertyInfo.GetGetMethod(true).IsStatic)
            {
                throw new ArgumentException("The property is static.", nameof(propertyExpresssion));
            }

            return memberExpression.Member.Name;
        }

        #endregion
    }
}
