/*
 * Wraps an EventHandler so that its target object is held only weakly. The returned delegate calls
 * the original method through reflection while the target is still alive and does nothing once it
 * has been collected.
 */
using System;
using System.Reflection;

namespace DRAVEVIO.DriveStartup.Utils
{
    public class WeakEventHandler
    {
        private readonly EventHandler _eventHandler;
        private readonly MethodInfo _method;
        private readonly WeakReference _weakReference;

        public WeakEventHandler(EventHandler eventHandler)
        {
            _eventHandler = Invoke;

            _method = eventHandler.Method;
            // A static handler has a null Target, so its wrapper never calls it.
            _weakReference = new WeakReference(eventHandler.Target);
        }

        public static implicit operator EventHandler(WeakEventHandler weakEventHandler)
        {
            return weakEventHandler._eventHandler;
        }

        public EventHandler GetHandler()
        {
            return this._eventHandler;
        }

        public void Invoke(object sender, EventArgs e)
        {
            var target = _weakReference.Target;
            if (null != target)
            {
                _method.Invoke(target, new object[] { sender, e });
            }
        }
    }
}
