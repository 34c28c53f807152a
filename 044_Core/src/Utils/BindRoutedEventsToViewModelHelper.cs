using System;
using System.Windows;

namespace Core.Utils
{
    /// <summary>
    /// This helper class can be used to bind framework element routed events to methods of the
    /// view models because in MVVM pattern it is not recommended to have event handlers in the UI.
    /// It can be mainly used when expression blend/interaction behaviours can not be used because
    /// some large application was developed by non-mvvm approach,
    /// e.g. when upgrade to Prism from non-Prism is required.
    /// </summary>
    public static class BindRoutedEventsToViewModelHelper
    {
        /// <summary>
        /// Binds some routed event to some method of the control's data context object (usually the view model).
        /// It assumes that event signature is as follows (<see cref="RoutedPropertyChangedEventHandler{T}"/>): (object sender, RoutedPropertyChangedEventArgs{object} e)
        /// The target method takes the new value and the old value as parameters.
        /// </summary>
        public static void BindCallback(this FrameworkElement elem, string eventName, string methodToBind)
        {
            // Only public events on the element's runtime type are found; an unknown name throws
            // at bind time.
            var ei = elem.GetType().GetEvent(eventName);
            if (ei == null)
                throw new Exception("Event " + eventName + " was not found on type " + elem.GetType());

            RoutedPropertyChangedEventHandler<object> handler
                = (sender, e) =>
                    {
                        // The data context and method are looked up on every event, so a later
                        // change of DataContext takes effect without rebinding.
                        var feSender = sender as FrameworkElement;
                        if (feSender == null)
                            return;

                        var dataContext = feSender.DataContext;
                        if (dataContext == null)
                            return;

                        // The method is looked up by name only; if its parameters do not match
                        // (new value, old value), Invoke throws.
                        var mi = dataContext.GetType().GetMethod(methodToBind);
                        if (mi == null)
                            return;

                        mi.Invoke(dataContext, new object[] { e.NewValue, e.OldValue });
                    };

            ei.AddEventHandler(elem, handler);
        }
    }
}
