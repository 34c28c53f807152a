namespace Core.Utils
{
    using System;
    using System.Reflection;

    internal static class ReflectionHelper
    {
        /// <summary>
        /// Dynamically get property value. Complex property set is also supported, such as
        /// DependencyParameter.Tag.parameterNumber
        /// </summary>
        /// <param name="targetObj">Target object which call this method.</param>
        /// <param name="propertyName">Name of the property to get.</param>
        /// <param name="flag">Bind flag.</param>
        /// <returns><see cref="object"/></returns>
        public static object GetPropertyValue(object targetObj, string propertyName, BindingFlags flag)
        {
            // "A.B.c" splits into ["A","B","c"]; all but the last segment are navigated, the last
            // one is read.
            var propertyNames = propertyName.Split('.');

            Type type;
            object obj;

            type = targetObj.GetType();
            obj = targetObj;

            // If Complex property is set, resolve into different properties levels(such as DependencyParameter.Tag.parameterNumber)
            // and resolve them one by one. Return the last property value
            PropertyInfo info;
            for (int i = 0; i < propertyNames.Length - 1; i++)
            {
                info = type.GetProperty(
                    propertyNames[i],
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty | flag);
                // An unknown intermediate segment stops navigation, and the last name is then
                // looked up on the object reached so far rather than failing at once.
                if (info == null)
                {
                    break;
                }

                obj = info.GetValue(obj, null);
                // A null intermediate value throws NullReferenceException here. Using the runtime
                // type allows members declared only on a subclass to be found.
                type = obj.GetType();
            }

            var lastName = propertyNames[propertyNames.Length - 1];
            var property = type.GetProperty(lastName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty | flag);
            if (property == null)
            {
                // Only the final segment raises this error when it is missing.
                throw new ArgumentException("NoSuchProperty");
            }

            return property.GetValue(obj, null);
        }
    }
}
