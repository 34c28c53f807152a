namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Threading;
    using Core.Lib.Extensions;

    /// <summary>
    /// Class representing a (dynamic) property of a parameterizable component.
    /// </summary>
    [Serializable]
    public class DynamicProperty : INotifyPropertyChanged
    {
        /// <summary>
        /// The handler list is not serialized, so a deserialized property starts with no
        /// subscribers.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _PropertyChanged;

        /// <summary>Occurs when a property value changes.</summary>
        [Browsable(false)]
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free add: the combined delegate is published only if the field still holds
                // the handler it was built from, otherwise the loop retries with the newer value.
                PropertyChangedEventHandler handler = _PropertyChanged;
                PropertyChangedEventHandler assumed;
                do
                {
                    assumed = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(
                        ref _PropertyChanged, newHandler, assumed);
                } while ((object)handler != (object)assumed);
            }
            remove
            {
                // Same retry loop as add, so concurrent subscribe and unsubscribe calls do not
                // lose each other's changes.
                PropertyChangedEventHandler handler = _PropertyChanged;
                PropertyChangedEventHandler assumed;
                do
                {
                    assumed = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(
                        ref _PropertyChanged, newHandler, assumed);
                } while ((object)handler != (object)assumed);
            }
        }

        /// <summary>
        /// The expression
        /// </summary>
        protected string m_expression;

        /// <summary>
        /// The value
        /// </summary>
        protected object m_value;

        /// <summary>Gets or sets the value expression. The (raw) expression must evaluate to a value compatible with the value type of this instance. If set to null, no value expression is used and the value is determined by other means.</summary>
        [Editor("DRAVEVIO.DriveStartup.StepDesigner.Editors.CodeEditor, DRAVEVIO.DriveStartup.StepDesigner.Editors", typeof(UITypeEditor))]
        public virtual string Expression
        {
            get { return m_expression; }
            set
            {
                // Ordinal comparison means only an exact text match counts as unchanged and
                // suppresses notification.
                if (string.Equals(m_expression, value, StringComparison.Ordinal)) return;
                m_expression = value;
                OnPropertyChanged("Expression");

                // A non-empty expression clears any directly set value, so the expression becomes
                // the source; setting null or empty keeps the current value.
                if (!string.IsNullOrEmpty(value))
                    ResetValue();
            }
        }

        /// <summary>Gets a value indicating whether this instance has value.</summary>
        [Browsable(false)]
        public virtual bool HasValue
        {
            get { return m_value != null; }
        }

        /// <summary>Gets or sets the value. If set, no value expression will be used.</summary>
        [Browsable(false)]
        public virtual object ValueAsObject
        {
            get { return m_value; }
            set
            {
                // No notification is raised when the new value equals the old one.
                if (!object.Equals(m_value, value))
                {
                    m_value = value;
                    OnPropertyChanged("ValueAsObject");
                    OnPropertyChanged("Value");

                    // Setting a non-null value drops the expression without raising an Expression
                    // change; setting null keeps the expression.
                    if (HasValue)
                        m_expression = null;
                }
            }
        }

        /// <summary>Resets the value.</summary>
        public virtual void ResetValue()
        {
            // Clears the value without raising any change notification.
            m_value = null;
        }

        /// <summary>Updates the value using the given the expression evaluator.</summary>
        /// <param name="evaluator">The expression evaluator.</param>
        public virtual void Update(IExpressionEvaluator evaluator)
        {
            // Without an expression the value is left as it is, so a directly set value survives
            // updates.
            if (Expression.IsNotNullAndNotEmpty())
                m_value = evaluator.EvalSafe<object>(Expression);
        }

        /// <summary>Sends the property changed notification.</summary>
        /// <param name="property">The property name.</param>
        public virtual void SendPropertyChangedNotification(string property)
        {
            // Reads the field twice, unlike OnPropertyChanged, which copies it to a local first.
            if (_PropertyChanged != null)
                _PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public DynamicProperty()
        { 
        } 

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var local = _PropertyChanged; //Copy the event to local scope to make sure the event is not set to null between the null check and invocation
            if (local != null)
                local(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Class representing a (dynamic) property of a parameterizable component.
    /// </summary>
    /// <typeparam name="T">The (closed) type of a dynamic property.</typeparam>
    [Serializable]
    public class DynamicProperty<T> : DynamicProperty
    {
        /// <summary>Gets the the value.</summary>
        public virtual T Value
        {
            // The cast throws if the stored value is not a T; with no value set, a reference type
            // yields null while a value type throws.
            get { return (T)ValueAsObject; }
        }
    }
}
