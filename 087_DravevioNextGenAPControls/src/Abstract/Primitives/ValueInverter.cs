using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Controls.Hosts;

namespace Dravevio.NextGenAP.Controls.Abstract.Primitives
{
    /// <summary>
    /// This class represents the 'Value Inverter' component which toggles
    /// the value between normal and inverted.
    /// </summary>
    public partial class ValueInverter : BaseElement
    {
        /// <summary>
        /// Enum that is used to designate which value type (normal or inverted).
        /// </summary>
        public enum ValueInverterType
        {
            /// <summary>
            /// The normal value.
            /// </summary>
            Normal,

            /// <summary>
            /// The inverted value.
            /// </summary>
            Inverted
        }

        /// <summary>
        /// The size of a single value of the inverter.
        /// </summary>
        internal static Size ValueSize = new Size(13, 20);
        
        /// <summary>
        /// Collection of all the inverter items (normal and inverted values of the
        /// bool).
        /// </summary>
        public ObservableCollection<ValueInverterItem> InverterItems;

        #region is open

        /// <summary>
        /// DependencyProperty that marks that the inverter is open.
        /// </summary>
        public static DependencyProperty IsListOpenProperty = DependencyProperty.Register(
            nameof(IsListOpen), typeof(bool), typeof(ValueInverter),
            new PropertyMetadata(false, OnIsListOpenChanged));

        /// <summary>
        /// Function that is called as the 'PropertyChangedCallback' of
        /// <see cref="IsListOpenProperty"/>.
        /// </summary>
        /// <param name="d">The component this dependencyproperty belongs to.</param>
        /// <param name="e">The event of the changed dependencyproperty.</param>
        private static void OnIsListOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var inverter = (ValueInverter)d;

            // Opening or closing the list changes which children exist and where they sit, so
            // measure, arrange and the visual must all be refreshed.
            inverter.InvalidateMeasure();
            inverter.InvalidateArrange();
            inverter.InvalidateVisual();
        }

        /// <summary>
        /// Gets or sets whether the inverter is open.
        /// </summary>
        public bool IsListOpen
        {
            get { return (bool)GetValue(IsListOpenProperty); }
            set { SetValue(IsListOpenProperty, value); }
        }
        #endregion

        #region Selected Item
        /// <summary>
        /// DependencyProperty that holds the currently selected <see cref="ValueInverterItem"/>.
        /// </summary>
        public static DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(ValueInverterItem), typeof(ValueInverter),
            new PropertyMetadata(null, OnSelectedItemChanged));

        /// <summary>
        /// Function that is called as the 'PropertyChangedCallback' of <see cref="SelectedItemProperty"/>.
        /// </summary>
        /// <param name="d">The component this dependencyproperty belongs to.</param>
        /// <param name="e">The event of the changed dependencyproperty.</param>
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var inverter = (ValueInverter)d;

            // Choosing a value closes the list. Setting the selection to null leaves the list
            // state as it is.
            if (e.NewValue != null)
                inverter.IsListOpen = false;
            
            inverter.InvalidateMeasure();
            inverter.InvalidateVisual();
        }

        /// <summary>
        /// Gets/sets the property value.
        /// </summary>
        public ValueInverterItem SelectedItem
        {
            get { return (ValueInverterItem)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        #endregion

        /// <summary>
        /// C'tor of the <see cref="ValueInverter"/> control.
        /// </summary>
        public ValueInverter()
        {

            InverterItems = new ObservableCollection<ValueInverterItem>();

            #region Create Items

            var normalItem = new ValueInverterItem(0, ValueInverterType.Normal, this);
            var invertedItem = new ValueInverterItem(1, ValueInverterType.Inverted, this);

            InverterItems.Add(normalItem);
            InverterItems.Add(invertedItem);

            // The selection starts as Normal, which keeps SelectedItem non-null for OnRender.
            // OnRender reads its ValueType without a null check.
            SelectedItem = normalItem;

            #endregion
        }

        /// <summary>
        /// Sets the mouse events on the ValueInverter.
        /// </summary>
        protected override void OnLoaded()
        {
            AddHandler(ValueInverter.MouseDownEvent, new MouseButtonEventHandler(OnMouseDown));
            AddHandler(ValueInverter.MouseUpEvent, new MouseButtonEventHandler(OnMouseUp));

            base.OnLoaded();
        }

        /// <summary>
        /// Removes the mouse events of the ValueInverter.
        /// </summary>
        protected override void OnUnloaded()
        {
            // This removes the handlers added in OnLoaded. Removal matches on the method and
            // target, so a new delegate instance still finds them.
            RemoveHandler(ValueInverter.MouseDownEvent, new MouseButtonEventHandler(OnMouseDown));
            RemoveHandler(ValueInverter.MouseUpEvent, new MouseButtonEventHandler(OnMouseUp));

            base.OnUnloaded();
        }

        /// <summary>
        /// Marks the event as handled (to bubble up).
        /// </summary>
        /// <param name="pSender">The object the event belongs to.</param>
        /// <param name="pArgs">The event arguments of the event.</param>
        private void OnMouseDown(object pSender, MouseButtonEventArgs pArgs)
        {
            // Marking the press as handled stops it from bubbling to the diagram, so the press
            // stays with the inverter and OnMouseUp decides what happens.
            pArgs.Handled = true;
        }

        /// <summary>
        /// Closes the lists of all other inverters in the diagram, toggles the value
        /// unless an inverter item was the event source and marks the event as handled.
        /// </summary>
        /// <param name="pSender">The object the event belongs to.</param>
        /// <param name="pArgs">The event arguments of the event.</param>
        private void OnMouseUp(object pSender, MouseButtonEventArgs pArgs)
        {
            var diagram = this.GetParent<DiagramHost>();

            // Outside a diagram the click is not handled at all: no lists are closed, no undo step
            // is saved and the value is not toggled.
            if (diagram == null)
                return;

            var otherInverters = diagram.GetAllValueInverters();

            foreach (var inverter in otherInverters)
            {
                // The diagram's list includes this inverter, so it is skipped; only the other
                // inverters have their lists closed.
                if (inverter.Equals(this))
                    continue;

                inverter.IsListOpen = false;
            }

            /*
             * If the event source is the inverter itself, we toggle the
             * inverter value.
             */
            if (pArgs.OriginalSource as ValueInverterItem == null)
            {
                // The undo state is saved before the selection changes, so undoing restores the
                // value as it was before the click.
                UndoRedo.Instance.SaveStateToUndoStack("", -1, -1);

                // With exactly two items, the first item that is not the selected one is always
                // the opposite value, so this flips Normal to Inverted and back. It would throw if
                // every item were the selected one.
                SelectedItem = InverterItems.First(b => b != SelectedItem);
            }

            pArgs.Handled = true;
        }

        /// <summary>
        /// Renders the <see cref="ValueInverter"/> control (overriding the base logic).
        /// </summary>
        /// <param name="pDrawingContext">The DrawingContext the element is rendered onto.</param>
        protected override void OnRender(DrawingContext pDrawingContext)
        {
            // The resource names look crossed, since the Background resource is used as the
            // foreground and the Foreground resource as the background. That pairing is what gives
            // the normal look.
            var selectedItemForeground = FindResource("TopicContent_SideElement_Background") as Brush;
            var selectedItemBackground = FindResource("TopicContent_SideElement_Foreground") as Brush;
            var pen = new Pen(selectedItemForeground, 1);

            // When the element is selected it uses a different set of brushes and a 2 pixel pen in
            // place of the 1 pixel one.
            if (IsSelected)
            {
                selectedItemForeground = FindResource("ValueInverter_DefaultItem_Background") as Brush;
                selectedItemBackground = FindResource("ValueInverter_DefaultItem_Foreground") as Brush;
                pen = new Pen(selectedItemForeground, 2);
            }

            if (SelectedItem.ValueType == ValueInverterType.Normal)
            {
                SelectedItem.DrawPasser(pDrawingContext, pen, selectedItemBackground);
            }
            else if (SelectedItem.ValueType == ValueInverterType.Inverted)
            {
                SelectedItem.DrawInverted(pDrawingContext, pen, selectedItemBackground);
            }
        }

        /// <summary>
        /// Calculates the Sizes of the ValueInverter and its items.
        /// </summary>
        /// <param name="constraint">The constraints from the parent element.</param>
        /// <returns>The size the ValueInverter wants to be.</returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // Children are rebuilt on every measure pass, so an item appears as a child only while
            // the list is open and never while it is the selected item.
            InternalChildren.Clear();

            if (SelectedItem != null)
                SelectedItem.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

            if (IsListOpen)
            {
                foreach (ValueInverterItem item in InverterItems)
                {
                    if (item == SelectedItem)
                        continue;

                    InternalChildren.Add(item);
                }

                foreach (ValueInverterItem item in InverterItems)
                {
                    if (item == SelectedItem)
                        continue;

                    item.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                }
            }

            // The reported size never counts the open list. Items shown above the control lie
            // outside its bounds.
            return ValueInverter.ValueSize;
        }

        /// <summary>
        /// Arranges the positions of the ValueInverter and its items.
        /// </summary>
        /// <param name="arrangeBounds">The size allocated by the parent element.</param>
        /// <returns>The size actually needed to fit in all child elements.</returns>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            var count = 1;
            if (IsListOpen)
            {
                foreach (var item in InverterItems)
                {
                    if (item == SelectedItem)
                        continue;

                    // Open items stack upward from the control's top edge, each one value height
                    // plus a 2 pixel gap higher than the last. With a height of 20 the first
                    // unselected item spans y = -22 to -2, and a second would span -44 to -24.
                    var rect = new Rect(0, -(ValueInverter.ValueSize.Height + 2) * count, ValueInverter.ValueSize.Width,
                                        ValueInverter.ValueSize.Height);

                    item.Arrange(rect);

                    count += 1;
                }
            }

            return ValueInverter.ValueSize;
        }

        /// <summary>
        /// Deep copies the ValueInverter.
        /// </summary>
        /// <returns>The copied ValueInverter, or null if the copy is no ValueInverter.</returns>
        public override BaseElement DeepCopy()
        {
            // If the base copy is not a ValueInverter, the result is null.
            if (base.DeepCopy() is ValueInverter inverter)
            {
                // The copy is matched to the source selection by Index rather than by reference,
                // because the copy's items are separate objects that belong to the copy.
                inverter.SelectedItem = inverter.InverterItems.FirstOrDefault(b => b.Index == SelectedItem.Index);
                return inverter;
            }

            return null;
        }
    }
}
