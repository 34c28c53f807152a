using System;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    /// <summary>
    /// Attribute class used to define event name on value change
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ValueChangedEventAttribute : Attribute
    {
        //name of OnValueChanged event
        string eventName;
        /// <summary>
        /// Read-only after construction, so one event name is fixed per decorated class.
        /// </summary>
        public virtual string EventName
        {
            get { return eventName; }
            private set { eventName = value; }
        }
        

        /// <summary>
        /// Constructor. Initializes instance from input value.
        /// </summary>
        /// <param name="eventName">string - event name.</param>
        public ValueChangedEventAttribute(string eventName)
        {
            //Store event name
            this.EventName = eventName;
        }
    }
}
