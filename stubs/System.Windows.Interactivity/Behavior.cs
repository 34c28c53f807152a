// Stand-in for System.Windows.Interactivity (Behavior, Behavior<T>, BehaviorCollection, Interaction): written from the suite's callers.
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    /// <summary>Code attached to an element: OnAttached runs when it joins the element's behaviors, OnDetaching when it leaves.</summary>
    public abstract class Behavior : DependencyObject
    {
        /// <summary>
        /// Derives from DependencyObject, whereas the library's Behavior derives from Animatable
        /// and implements IAttachedObject, so a behavior here is not a Freezable and cannot be
        /// cloned or frozen.
        /// </summary>
        private readonly Type associatedType;

        protected Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        protected DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObject) return;
            if (AssociatedObject != null) throw new InvalidOperationException("The behavior is already attached to another element.");
            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException(GetType().Name + " cannot attach to " + dependencyObject.GetType().Name + ".");
            AssociatedObject = dependencyObject;
            if (dependencyObject != null) OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null) return;
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T))
        {
        }

        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    /// <summary>The behaviors of one element; adding attaches a behavior to it, removing detaches it.</summary>
    public sealed class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            if (Contains(item)) throw new InvalidOperationException("The behavior is already in the collection.");
            item.Attach(owner);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, Behavior item)
        {
            this[index].Detach();
            item.Attach(owner);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (Behavior b in this) b.Detach();
            base.ClearItems();
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>The element's behaviors, created on first request.</summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            var c = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (c == null)
            {
                c = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, c);
            }
            return c;
        }
    }
}
