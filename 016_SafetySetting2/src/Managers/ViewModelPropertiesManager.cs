/*
 * Reflection helpers that walk the public instance properties a subclass reports for a parent
 * object, read each value, and act on it by name. They can find the property holding a given
 * reference, check or supply SafetyParameter values keyed by each property's ParameterAttribute,
 * invoke a named method on every child, or test children's method results and properties with a
 * predicate. Properties whose value is null are skipped throughout. Methods are looked up on each
 * property's declared type, not on the runtime type of its value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;

namespace SafetySetting2.Managers
{
    abstract class ViewModelPropertiesManager
    {
        /// <summary>
        /// Subclasses decide which properties are visited and in what order, and every helper below
        /// relies on this.
        /// </summary>
        protected abstract IEnumerable<PropertyInfo> GetProperties(object source, BindingFlags flags = BindingFlags.Instance | BindingFlags.Public);

        public Tuple<string, ParameterAttribute> GetPropertyNameAndParameterAttributeByInstance(object parent, object value)
        {
            if (parent == null || value == null)
                return null;
            // Values are compared with ==, so only the same reference matches, and a boxed value
            // type never does. The search stops at the first match, so if that property lacks a
            // ParameterAttribute the result is null, even when a later property would have
            // matched.
            foreach (var property in GetProperties(parent, BindingFlags.Instance | BindingFlags.Public))
                if (property.GetValue(parent, null) == value)
                    if (!(property.GetCustomAttributes(typeof(ParameterAttribute), inherit: true).FirstOrDefault() is ParameterAttribute customAttribute))
                        return null;
                    else
                        return new Tuple<string, ParameterAttribute>(property.Name, customAttribute);
            return null;
        }

        public bool IsAllParametersExists(object parent, Func<ParameterAttribute, SafetyParameter> safetyParameterGetter)
        {
            if (parent == null || safetyParameterGetter == null)
                return false;
            // Only non-null properties that carry a ParameterAttribute are checked. If there are
            // none, the result is true.
            foreach (var property in GetProperties(parent, BindingFlags.Instance | BindingFlags.Public))
                if (property.GetValue(parent, null) != null && property.GetCustomAttributes(typeof(ParameterAttribute), inherit: true).FirstOrDefault() is ParameterAttribute customAttribute && safetyParameterGetter(customAttribute) == null)
                    return false;
            return true;
        }

        protected void CallMethodWithoutParameters(object parent, string methodName)
        {
            if (parent == null)
                return;
            foreach (var property in GetProperties(parent, BindingFlags.Instance | BindingFlags.Public))
            {
                var propertyValue = property.GetValue(parent, null);
                if (propertyValue == null)
                    continue;
                // GetMethod by name alone throws AmbiguousMatchException when the type has
                // overloads of that name.
                var methodInfo = property.PropertyType.GetMethod(methodName);
                if (methodInfo == null)
                    continue;
                // Passing null arguments works only for a parameterless method.
                methodInfo.Invoke(propertyValue, null);
            }
        }

        protected void CallMethodWithParameters(object parent, string methodName, params Func<ParameterAttribute, object>[] getters)
        {
            // A single null getter cancels the whole call silently instead of just skipping that
            // getter.
            if (parent == null || getters == null || getters.Any(getter => getter == null))
                return;
            foreach (var property in GetProperties(parent, BindingFlags.Instance | BindingFlags.Public))
            {
                var propertyValue = property.GetValue(parent, null);
                if (propertyValue == null)
                    continue;
                var methodInfo = property.PropertyType.GetMethod(methodName);
                if (methodInfo == null)
                    continue;
                if (!(property.GetCustomAttributes(typeof(ParameterAttribute), inherit: true).FirstOrDefault() is ParameterAttribute customAttribute))
                    continue;
                var parameters = new List<object>();
                // Getters run in order, so the first getter's result becomes the method's first
                // argument, and so on.
                foreach (var getter in getters)
                    parameters.Add(getter(customAttribute));
                methodInfo.Invoke(propertyValue, parameters.ToArray());
            }
        }

        protected void CallMethodWithSafetyParameter(object parent, Func<ParameterAttribute, SafetyParameter> safetyParameterGetter, string methodName)
        {
            if (parent == null || safetyParameterGetter == null)
                return;
            foreach (var property in GetProperties(parent, BindingFlags.Instance | BindingFlags.Public))
            {
                var propertyValue = property.GetValue(parent, null);
                if (propertyValue == null)
                    continue;
                var methodInfo = property.PropertyType.GetMethod(methodName);
                if (methodInfo == null)
                    continue;
                // Properties without a ParameterAttribute are skipped. The getter's result is
                // passed even when it is null.
                if (property.GetCustomAttributes(typeof(ParameterAttribute), inherit: true).FirstOrDefault() is ParameterAttribute customAttribute)
                    methodInfo.Invoke(propertyValue, new object[] { safetyParameterGetter(customAttribute) });
            }
        }

        protected object FirstOrDefaultMethodResult(object parent, string methodName, Func<object, bool> predicate)
        {
            if (parent == null || predicate == null)
                return null;
            foreach (var property in GetProperties(parent, BindingFlags.Instance | BindingFlags.Public))
            {
                var propertyValue = property.GetValue(parent, null);
                if (propertyValue == null)
                    continue;
                var methodInfo = property.PropertyType.GetMethod(methodName);
                if (methodInfo == null)
                    continue;
                // The method runs on each child in turn until one result satisfies the predicate.
                // By the time a match is returned, the methods on earlier children have already
                // run.
                var methodResult = methodInfo.Invoke(propertyValue, null);
                if (predicate(methodResult))
                    return methodResult;
            }
            return null;
        }

        protected object GetPropertyValue(object source, string propertyName, BindingFlags flags = BindingFlags.Instance | BindingFlags.Public)
        {
            if (source == null)
                return null;
            // Unlike the other helpers, this finds the property on the runtime type of source. It
            // returns null both when the property is missing and when its value is null.
            var propertyInfo = source.GetType().GetProperty(propertyName, flags);
            if (propertyInfo == null)
                return null;
            return propertyInfo.GetValue(source, null);
        }

        protected bool IsAnyPropertyValueMatch(object parent, string propertyName, Func<object, bool> predicate)
        {
            if (parent == null || predicate == null)
                return false;
            foreach (var property in GetProperties(parent, BindingFlags.Instance | BindingFlags.Public))
            {
                var instance = property.GetValue(parent, null);
                // The predicate must accept null, because a child that lacks the named property
                // yields null.
                if (instance != null && predicate(GetPropertyValue(instance, propertyName)))
                    return true;
            }
            return false;
        }
    }
}
