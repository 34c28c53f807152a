using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

using System.Windows.Interactivity;
using Dravevio.NextGenAP.Core.Automation;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Core.BaseClasses
{
    /// <summary>
    /// Base class for all <see cref="Block" />s and <see cref="Connector" />s.
    /// </summary>
    public abstract class BaseElement : Canvas
    {
        #region Fields

        /// <value>Unique identifier.</value>
        public Guid Id { get; private set; }

        /// <summary>
        /// Changes Id. Use only if it's not possible to pass newId via constructor.
        /// </summary>
        /// <param name="newId"></param>
        public void SetId(Guid newId)
        {
            Id = newId;
        }
        #endregion
        #region Position

        /// <summary>
        /// Gets the X-coordinate of the element.
        /// </summary>
        public virtual double X
        {
            get { return Canvas.GetLeft(this); }
            set
            {
                // Assigning the same value again still invalidates measure and arrange.
                Canvas.SetLeft(this, value);
                InvalidateMeasure();
                InvalidateArrange();
            }
        }

        /// <summary>
        /// Gets the Y-coordinate of the element.
        /// </summary>
        public virtual double Y
        {
            get { return Canvas.GetTop(this); }
            set
            {
                Canvas.SetTop(this, value);
                InvalidateMeasure();
                InvalidateArrange();
            }
        }

        /// <summary>
        /// Gets the <see cref="Rect" /> of the element.
        /// </summary>
        public Rect Bounds
        {
            get
            {
                var rect = GetElementSizeRect();
                // The size rect starts at (0,0) and is moved to the canvas position. For example,
                // a desired size of 80x40 at X=10, Y=20 gives the rect (10,20,80,40).
                rect.X = X;
                rect.Y = Y;

                return rect;
            }
        }

        /// <summary>
        /// Gets the <see cref="Size" /> of the element.
        /// </summary>
        /// <returns><see cref="Rect" /></returns>
        public Rect GetElementSizeRect()
        {
            // If the element has not been measured yet, it is measured here with unlimited space
            // so Bounds gets a real size. Once it has been measured, the last DesiredSize is
            // reused without remeasuring.
            if (DesiredSize.Width == 0 && DesiredSize.Height == 0)
            {
                Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            }
            return new Rect(0, 0, DesiredSize.Width, DesiredSize.Height);
        }

        /// <summary>
        /// Gets the <see cref="Rect" /> that contains all child elements.
        /// </summary>
        public virtual Rect GetTotalBounds()
        {
            return Bounds;
        }
        #endregion

        #region New names

        /// <summary>
        /// Gets or sets the display name of the element.
        /// </summary>
        public string DisplayName
        {
            get { return (string) GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        /// <summary>
        /// Gets the default display name of the element.
        /// </summary>
        public string DefaultDisplayName
        {
            get { return GetDefaultDisplayName(); }
        }

        /// <summary>
        /// Gets the default display name of the element.
        /// </summary>
        protected virtual string GetDefaultDisplayName()
        {
            // By default, the default display name is whatever is currently set. That makes
            // RestoreDefaultNames a no-op unless a subclass overrides this.
            return DisplayName;
        }

        /// <summary>
        /// Gets or sets the short name of the element.
        /// </summary>
        public string ShortName
        {
            get { return (string) GetValue(ShortNameProperty); }
            set { SetValue(ShortNameProperty, value); }
        }

        /// <summary>
        /// Gets the default short name of the element.
        /// </summary>
        public string DefaultShortName
        {
            get { return GetDefaultShortName(); }
        }

        /// <summary>
        /// Gets the default short name of the element.
        /// </summary>
        protected virtual string GetDefaultShortName()
        {
            return ShortName;
        }

        /// <summary>
        /// Gets or sets name of the element's group.
        /// </summary>
        public string GroupName
        {
            get { return (string) GetValue(GroupNameProperty); }
            set { SetValue(GroupNameProperty, value); }
        }

        /// <summary>
        /// Gets or sets the group order of the element.
        /// </summary>
        public int GroupOrder
        {
            get { return (int) GetValue(GroupOrderProperty); }
            set { SetValue(GroupOrderProperty, value); }
        }

        /// <summary>
        /// Gets or sets the order of the element within the group.
        /// </summary>
        public int OrderInGroup
        {
            get { return (int) GetValue(OrderInGroupProperty); }
            set { SetValue(OrderInGroupProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the element is in print mode.
        /// </summary>
        public bool IsPrintMode
        {
            get { return (bool) GetValue(IsPrintModeProperty); }
            set { SetValue(IsPrintModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the element is selected.
        /// </summary>
        /// <summary>Whether the element is shown selected together with another selected element.</summary>
        public bool IsAdditionalSelected { get; set; }

        public bool IsSelected
        {
            get { return (bool) GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the element is already used.
        /// </summary>
        public bool IsUsed { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether the element is currently hovered.
        /// </summary>
        public bool IsHovered { get; set; }

        /// <summary>
        /// Gets the automation peer for this element.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new BaseElementAutomationPeer(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseElement" /> class.
        /// </summary>
        protected BaseElement()
        {
            // A new element starts at (-1, -1) until it is placed. Canvas.GetLeft and GetTop
            // return NaN when never set, so setting them here keeps X, Y and Bounds numeric.
            X = -1;
            Y = -1;
            UseLayoutRounding = false;
            Id = Guid.NewGuid();
            // The element starts with IsPrintMode false, and the change callback does not run for
            // a default value. This call is what merges the normal colours and the styles when the
            // element is built.
            UpdateResources();
            Loaded += OnLoadedInternal;

            Unloaded += OnUnloadedInternal;
            // This runs last in the constructor, so overrides of InitializeBehaviors see a new Id,
            // the starting position and the default resources. Subclass fields are not yet
            // initialized at this point, because a base constructor runs before the derived
            // constructor body.
            InitializeBehaviorsInternal();
        }

        #region Behaviors

        private List<Behavior> behaviors;

        private void InitializeBehaviorsInternal()
        {
            InitializeBehaviors(GetBehaviors());
        }

        /// <summary>
        /// Private method that handles OnUnloaded event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnloadedInternal(object sender, RoutedEventArgs e)
        {
            // Behaviors are snapshotted here, before DetachBehaviors clears the collection, so
            // OnLoadedInternal can add them back when the element is loaded again. An empty
            // collection leaves the earlier snapshot in place, so a second unload without a reload
            // does not lose it.
            List<Behavior> currentBehaviors = GetBehaviorsList();
            if (currentBehaviors != null && currentBehaviors.Any())
            {
                behaviors = currentBehaviors;
            }

            this.GetParent<BaseHost>();
            DetachBehaviors();
            OnUnloaded();
        }

        /// <summary>
        /// Called on element unload. Intended to detach element from other objects.
        /// </summary>
        protected virtual void OnUnloaded()
        {
        }

        private List<Behavior> GetBehaviorsList()
        {
            return Interaction.GetBehaviors(this).ToList();
        }

        /// <summary>
        /// Detaches behaviors from this element.
        /// </summary>
        public void DetachBehaviors()
        {
            Interaction.GetBehaviors(this).Clear();
        }

        private void OnLoadedInternal(object sender, RoutedEventArgs e)
        {
            // Restores the behaviors saved on the last unload. On the first load the field is
            // still null, so nothing is added and the behaviors attached during construction stay
            // as they are.
            RestoreBehaviors(behaviors);

            // A nested element follows its parent's print mode when it loads. An element with no
            // BaseElement parent keeps its own value.
            BaseElement parentElement = this.GetParent<BaseElement>();
            if (parentElement != null)
            {
                IsPrintMode = parentElement.IsPrintMode;
            }

            OnLoaded();
        }

        private void RestoreBehaviors(List<Behavior> behaviorsToRestore)
        {
            BaseHost host = this.GetParent<BaseHost>();
            if (behaviorsToRestore != null)
            {
                BehaviorCollection goalBehaviorCollection = Interaction.GetBehaviors(this);
                foreach (Behavior behavior in behaviorsToRestore)
                {
                    // The Contains check stops a behavior from being attached twice when the
                    // collection was never cleared between unload and load.
                    if (!goalBehaviorCollection.Contains(behavior))
                    {
                        goalBehaviorCollection.Add(behavior);
                    }
                }
            }
        }

        /// <summary>
        /// Called on element load. Intended to initialize external behaviors around this element.
        /// </summary>
        protected virtual void OnLoaded()
        {
        }

        /// <summary>
        /// Initializes behaviors. Child implementations must override this method instead of OnLoaded because OnLoaded event is called AFTER behaviors have been attached.
        /// </summary>
        protected virtual void InitializeBehaviors(BehaviorCollection behaviors)
        {
        }

        #endregion

        /// <summary>
        /// Creates a new element based on the original element.
        /// </summary>
        /// <returns>A new element.</returns>
        public virtual BaseElement DeepCopy()
        {
            // Activator.CreateInstance needs a parameterless constructor on the concrete type. If
            // there is none, it throws instead of returning null.
            var clonedElement = Activator.CreateInstance(this.GetType()) as BaseElement;

            SetBasicProperties(clonedElement);
            
            return clonedElement;
        }

        /// <summary>
        /// Sets basic properties to new copied element.
        /// </summary>
        /// <param name="clonedElement"></param>
        protected void SetBasicProperties(BaseElement clonedElement)
        {
            // A copy always gets a fresh Id, so it never shares identity with its source.
            // GroupOrder, OrderInGroup, position and selection are not copied here.
            clonedElement.SetId(Guid.NewGuid());
            clonedElement.DisplayName = this.DisplayName;
            clonedElement.GroupName = this.GroupName;
            clonedElement.ShortName = this.ShortName;
            clonedElement.IsPrintMode = this.IsPrintMode;
            // Assigning Order raises OrderChanged on the copy whenever the value differs from its
            // default of -1.
            clonedElement.Order = this.Order;
        }

        /// <summary>
        /// Creates a new element based on the original element.
        /// Use this method to clone any element that doesn't have structure within itself.
        /// </summary>
        /// <returns>A new element.</returns>
        public virtual BaseElement ShallowCopy()
        {
            var clonedElement = Activator.CreateInstance(this.GetType()) as BaseElement;
            // The new instance's constructor has already attached behaviors through
            // InitializeBehaviors. This call clears them from the copy.
            clonedElement.DetachBehaviors();
            return clonedElement;
        }


        /// <summary>
        /// Gets pivot point coordinates for this element (relatively to the left upper corner and in pixels).
        /// </summary>
        public virtual Point GetPivotPoint()
        {
            return new Point(0, 0);
        }


        /// <summary>
        /// Updates element's resources based on element's print mode.
        /// </summary>
        public void UpdateResources()
        {
            // Only one of the two colour dictionaries is merged at a time. The other is removed
            // before the new one is added, so brushes resolve from the active set. Remove on a
            // dictionary that is not present is a no-op.
            if (IsPrintMode)
            {
                Resources.MergedDictionaries.Remove(ResourceDictionaries.ColorsAndBrushes);
                Resources.MergedDictionaries.Add(ResourceDictionaries.PrintModeColorsAndBrushes);
            }
            else
            {
                Resources.MergedDictionaries.Remove(ResourceDictionaries.PrintModeColorsAndBrushes);
                Resources.MergedDictionaries.Add(ResourceDictionaries.ColorsAndBrushes);
            }

            // The styles dictionary is added only once, however often print mode is toggled.
            if (!Resources.MergedDictionaries.Contains(ResourceDictionaries.StylesAndTemplates))
            {
                Resources.MergedDictionaries.Add(ResourceDictionaries.StylesAndTemplates);
            }
        }

        protected virtual void SetPrintMode(bool printModeValue) {}

        /// <summary>
        /// Called when display name or short name changed. Can be used to trigger some actions when display and/or short names were changed.
        /// <remarks>
        /// For internal use only - would be better to use event instead
        /// </remarks>
        /// </summary>
        protected virtual void OnDisplayNameOrShortNameChanged()
        {
        }

        /// <summary>
        /// Gets the <see cref="BehaviorCollection" /> attached to this object.
        /// </summary>
        public BehaviorCollection GetBehaviors()
        {
            return Interaction.GetBehaviors(this);
        }

        public bool IsBelow(BaseElement elementAbove, Rect totalBoundsOfChangedElement)
        {
            // The element is below when its left edge lies within the horizontal span of the
            // changed bounds, inclusive at both ends, and its top is strictly lower than
            // elementAbove's. For example, with bounds X=100 and Width=50, X=100 and X=150 both
            // qualify.
            return totalBoundsOfChangedElement.X <= X && X <= (totalBoundsOfChangedElement.X + totalBoundsOfChangedElement.Width) && Y > elementAbove.Y;
        }

        protected void RestoreDefaultNames()
        {
            // ShortName is set first, so OnDisplayNameOrShortNameChanged can run up to twice, once
            // for each name that actually changes.
            ShortName = DefaultShortName;
            DisplayName = DefaultDisplayName;
        }


        #region Order

        /// <summary>
        /// Gets or sets element's order.
        /// </summary>
        public int Order
        {
            get { return (int) GetValue(OrderProperty); }
            set { SetValue(OrderProperty, value); }
        }

        #endregion

        #endregion

        #region Dependency properties

        /// <summary>
        /// DisplayName dependency property.
        /// </summary>
        public static DependencyProperty DisplayNameProperty = DependencyProperty.Register(
            "DisplayName", typeof(string), typeof(BaseElement), new PropertyMetadata(DisplayNamePropertyChanged));

        /// <summary>
        /// ShortName dependency property.
        /// </summary>
        public static DependencyProperty ShortNameProperty = DependencyProperty.Register(
            "ShortName", typeof(string), typeof(BaseElement), new PropertyMetadata(ShortNamePropertyChanged));

        /// <summary>
        /// Element's group name dependency property.
        /// </summary>
        public static DependencyProperty GroupNameProperty = DependencyProperty.Register(
            "GroupName", typeof(string), typeof(BaseElement), new PropertyMetadata(null));

        /// <summary>
        /// Element's group order dependency property.
        /// </summary>
        public static DependencyProperty GroupOrderProperty = DependencyProperty.Register(
            "GroupOrder", typeof(int), typeof(BaseElement), new PropertyMetadata(0));

        /// <summary>
        /// Element's order in group dependency property.
        /// </summary>
        public static DependencyProperty OrderInGroupProperty = DependencyProperty.Register(
            "OrderInGroup", typeof(int), typeof(BaseElement), new PropertyMetadata(0));

        /// <summary>
        /// Print mode dependency property.
        /// </summary>
        public static DependencyProperty IsPrintModeProperty = DependencyProperty.Register(
            "IsPrintMode", typeof(bool), typeof(BaseElement), new PropertyMetadata(false, PrintModeChangedCallback));

        /// <summary>
        /// IsSelected dependency property.
        /// </summary>
        public static DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(BaseElement), new PropertyMetadata(false, IsSelectedPropertyChanged));

        /// <summary>
        /// The ConnectionsChanged event.
        /// </summary>
        public static readonly RoutedEvent ConnectionsChangedEvent =
            EventManager.RegisterRoutedEvent(
                "ConnectionsChanged", RoutingStrategy.Bubble, typeof(EventHandler), typeof(BaseElement));


        /// <summary>
        /// IsSelectedChanged event.
        /// </summary>
        public static RoutedEvent IsSelectedChangedEvent =
            EventManager.RegisterRoutedEvent(
                "IsSelectedChanged", RoutingStrategy.Direct, typeof(EventHandler), typeof(BaseElement));


        /// <summary>
        /// Element's order dependency property.
        /// </summary>
        public static DependencyProperty OrderProperty = DependencyProperty.Register("Order",
            typeof(int), typeof(BaseElement), new PropertyMetadata(-1, OrderChangedCallback));

        /// <summary>
        /// Element's OrderChanged event.
        /// </summary>
        public static RoutedEvent OrderChangedEvent =
            EventManager.RegisterRoutedEvent(
                "OrderChanged", RoutingStrategy.Direct, typeof(EventHandler), typeof(BaseElement));

        private static void DisplayNamePropertyChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            ((BaseElement) d).OnDisplayNameOrShortNameChanged();
        }

        private static void ShortNamePropertyChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            ((BaseElement) d).OnDisplayNameOrShortNameChanged();
        }

        private static void PrintModeChangedCallback(object d, DependencyPropertyChangedEventArgs e)
        {
            var element = ((BaseElement) d);
            // SetPrintMode runs before the resources are swapped. Overrides therefore see the new
            // value while the old brush set is still merged.
            element.SetPrintMode((bool) e.NewValue);
            element.UpdateResources();
            element.InvalidateVisual();
        }

        private static void IsSelectedPropertyChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            var element = ((BaseElement) d);
            // IsSelectedChanged uses Direct routing, so only handlers on this element receive it.
            // It is raised on every change, both select and deselect.
            var eventArgs = new RoutedEventArgs(IsSelectedChangedEvent);
            element.RaiseEvent(eventArgs);
            element.InvalidateMeasure(); // We must force re-draw of our element if it is(de)selected
            element.InvalidateArrange();
            element.InvalidateVisual();
        }

        private static void OrderChangedCallback(object d, DependencyPropertyChangedEventArgs e)
        {
            var element = ((BaseElement) d);
            // OrderChanged is also Direct routing. It fires only on an actual change, because WPF
            // does not call the callback when the value set equals the current one.
            var eventArgs = new RoutedEventArgs(OrderChangedEvent);
            element.RaiseEvent(eventArgs);
            element.InvalidateMeasure(); // We must force re-draw of our element if the order is changed
        }

        #endregion
    }

}
