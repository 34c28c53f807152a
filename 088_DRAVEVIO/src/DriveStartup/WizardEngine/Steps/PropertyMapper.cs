/*
 * Stores named rules that each write a supplied value into one writable property, chosen by a
 * lambda such as () => button.Text, and applies them to a Control on demand. Registration checks
 * the lambda through GetPropertyInformation, then keeps a TMapping in a dictionary keyed by name.
 * Mapp runs every stored action, or only the one with the given name, against the control passed
 * in. Clear drops every action and then empties the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public class PropertyMapper
    {
        private readonly IDictionary<string, TMapping> _mappings;

        public virtual void Clear()
        {
            foreach (TMapping mapping in _mappings.Values)
            {
                if (mapping == null)
                {
                    continue;
                }
                mapping.Action = null;
            }
            _mappings.Clear();
        }

        public virtual void RegisterMapping<TValue>(Expression<Func<TValue>> setExpr, Func<TValue> mapFunc, string name)
        {
            PropertyInfo information = GetPropertyInformation(setExpr);
            RegisterMapping(information, mapFunc, name);
        }

        public virtual void RegisterMapping<TValue>(Expression<Func<TValue>> setExpr, Func<TValue> mapFunc)
        {
            PropertyInfo information = GetPropertyInformation(setExpr);
            // The key defaults to the property name, so () => button.Text is stored under "Text".
            RegisterMapping(information, mapFunc, information.Name);
        }

        private void RegisterMapping<TValue>(PropertyInfo setter, Func<TValue> mapFunc, string propertyName)
        {
            TMapping tMapping = new TMapping() { Name = propertyName };

            // mapFunc is called each time the mapping runs, not at registration, so the value
            // written is current. The config argument is ignored, and SetValue fails if control is
            // not an instance of the property's declaring type.
            tMapping.Action = (control, config) => setter.SetValue(control, mapFunc.Invoke());
            TMapping mapping = tMapping;
            // Indexer assignment replaces an earlier mapping with the same name instead of
            // throwing.
            _mappings[mapping.Name] = mapping;
        }

        public virtual void Mapp(Control control, IComponentConfig config)
        {
            _mappings.Values.ForEach<TMapping>(mapping => mapping.Action(control, config));
        }

        public virtual bool Mapp(string propertyName, Control control, IComponentConfig config)
        {
            TMapping mapping;
            // An unknown name returns false and runs nothing.
            if (!_mappings.TryGetValue(propertyName, out mapping))
            {
                return false;
            }
            mapping.Action.Invoke(control, config);
            return true;
        }

        private static PropertyInfo GetPropertyInformation<T>(Expression<Func<T>> expression)
        {
            // The lambda body must be a plain member access; a cast or method call around it fails
            // here.
            MemberExpression body = expression.Body as MemberExpression;
            if (body == null)
            {
                throw new ArgumentException(Resources.ExceptionPropInfoCannotRetrieve);
            }
            PropertyInfo member = body.Member as PropertyInfo;
            if (member == null)
            {
                throw new ArgumentException(Resources.ExceptionPropInfoIsNotAProperty);
            }
            // T must equal the property type or be a class derived from it, for example Button for
            // a property of type Control.
            if ((typeof(T) != member.PropertyType) && !typeof(T).IsSubclassOf(member.PropertyType))
            {
                throw new ArgumentException(Resources.ExceptionPropInfoTypeIsNotAssignableToProperty);
            }
            if (!member.CanWrite)
            {
                throw new ArgumentException(Resources.ExceptionPropInfoNWrite);
            }
            return member;
        }
        
        public PropertyMapper()
        {
            _mappings = new Dictionary<string, TMapping>();
        }

        private class TMapping
        {
            public virtual string Name { get; set; }

            public virtual Action<Control, IComponentConfig> Action { get; set; }
        }
    }
}
