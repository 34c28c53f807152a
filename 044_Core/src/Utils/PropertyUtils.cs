using System;
using System.Linq.Expressions;

namespace Core.Utils
{
    /// <summary>
    /// Names of properties taken from expressions, e.g. the resource whose text is looked up.
    /// </summary>
    public static class PropertyUtils
    {
        public static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
