namespace Core.Lib.BaseClass {
    /// <summary>
    /// A base class that supports property change notifications.
    /// </summary>
    public class PropertyNotifyingViewModel : System.ComponentModel.INotifyPropertyChanged {
        /// <summary>
        /// Event raised when any INotifyPropertyChanged property changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Fires internally when a property value changes.
        /// This is used to push events up to the outside world.
        /// </summary>
        /// <param name="propertyNames">The property names to fire events for.</param>
        protected void FirePropertyChanged(params string[] propertyNames) {
            // Names fire one by one in the order given; passing no names raises nothing.
            foreach (string s in propertyNames)
                OnPropertyChanged(s);
        }

        /// <summary>
        /// Fires the PropertyChanged event with the specified property name.
        /// </summary>
        /// <param name="propertyName">Name of the property whose value has changed.</param>
        protected virtual void OnPropertyChanged(string propertyName) {
            // Copying the handler to a local first means a subscriber removed on another thread
            // between the check and the call cannot leave a null delegate to invoke.
            var changed = PropertyChanged;
            // The event starts with an empty delegate, so this check only matters if a derived
            // class or caller sets it to null.
            if (changed != null)
                changed(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Throws if this object does not have a public property with the specified name.
        /// Calls to this method are omitted in a Release build.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void ThrowExceptionIfPropertyDoesNotExist(string propertyName) {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            System.Type objType = this.GetType();
            // GetProperty matches public instance or static members by exact, case-sensitive name,
            // and throws AmbiguousMatchException if several overloads share it.
            var propInfo = objType.GetProperty(propertyName);
            // A null or empty name finds nothing here and lands in this throw rather than being
            // treated as all properties.
            if (propInfo == null) {
                string msg = "Invalid property name: " + propertyName + " which does not exist on type: " + objType.FullName;
                throw new System.ArgumentException(msg);
            }
        }
    }
}
