/*
 * Exposes a sequence-list element's display name and grouping keys, and keeps its selection in
 * step with the diagram. The non-generic base exposes the wrapped element's name, group, group
 * order and order in group. The generic subclass selects by hover. The mouse-enter handler starts
 * a background task that waits 600 ms and, if the element is still under the mouse, runs
 * UpdateSelection(true) on the UI dispatcher. The mouse-leave handler queues
 * UpdateSelection(false) with no delay. UpdateSelection sets the element's own IsSelected and
 * copies it onto matching elements in the active diagram.
 */
namespace Dravevio.NextGenAP.App.ViewModels
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Dravevio.NextGenAP.App.Converters;
    using Dravevio.NextGenAP.Controls;
    using Dravevio.NextGenAP.Controls.Abstract;
    using Dravevio.NextGenAP.Controls.BlockElements;
    using Dravevio.NextGenAP.Controls.Hosts;
    using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs;
    using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
    using Dravevio.NextGenAP.Controls.IOElements.Inputs.BooleanInputs;
    using Dravevio.NextGenAP.Controls.SequenceElements;
    using Dravevio.NextGenAP.Core.BaseClasses;
    using Dravevio.NextGenAP.Core.Models;

    public abstract class GroupedElementViewModel : ViewModelBase, IGrouped
    {
        /// <summary>
        /// Shared with subclasses. Only DisplayName handles a null element; the grouping properties
        /// read it directly.
        /// </summary>
        protected BaseElement _element;

        protected GroupedElementViewModel(BaseElement element)
        {
            this._element = element;
        }

        public BaseElement Element => this._element;

        /// <summary>
        /// A null element yields an empty name instead of an exception.
        /// </summary>
        public string DisplayName => this._element == null ? string.Empty : this._element.DisplayName;

        public virtual string Group => this._element.GroupName;

        public virtual int GroupOrder => this._element.GroupOrder;

        public virtual int OrderInGroup => this._element.OrderInGroup;
    }

    /// <summary>
    /// Inner presentation object of <see cref="BaseElement"/> for the sequence list.
    /// </summary>
    public abstract class GroupedElementViewModel<T> : GroupedElementViewModel
        where T : BaseElement
    {
        /// <summary>
        /// Gives access to the active sequence state's diagram host; while this or the active state
        /// is null, selection changes are ignored.
        /// </summary>
        private SequenceHost sequenceHost;

        private void UpdateSelection(bool isSelected)
        {
            if (sequenceHost?.ActiveSequenceState == null) return;

            if (sequenceHost?.ActiveSequenceState.DiagramHost != null)
            {
                DiagramHost host = sequenceHost?.ActiveSequenceState.DiagramHost;

                this._element.IsSelected = isSelected;

                // IsSubclassOf is false for the base type itself, so only strictly derived output
                // types are mirrored.
                if (this._element.GetType().IsSubclassOf(typeof(BaseDiagramOutputElement)))
                {
                    foreach (var item in host.GetAllDiagramOutputElements())
                    {
                        // State transition outputs are matched by exact type and Order, and the
                        // continue skips the name comparison used for other outputs.
                        if (this._element is StateTransitionDiagramOutput)
                        {   // find the corresponding element
                            if (item.GetType() == this._element.GetType() && item.Order == this._element.Order)
                            {
                                item.IsSelected = isSelected;
                            }

                            continue;
                        }

                        // Other outputs match on exact runtime type and DisplayName, so every
                        // diagram item sharing that name gets the same selection state.
                        if (item.GetType() == this._element.GetType())
                        {
                            if (item.DisplayName == this._element.DisplayName)
                            {
                                item.IsSelected = isSelected;
                            }
                        }
                    }
                }
                else if (this._element.GetType().IsSubclassOf(typeof(BaseBlockIoElement)))
                {
                    // Block I/O elements are mirrored onto the diagram's inputs with the same
                    // type-and-name rule.
                    foreach (var item in host.GetAllInputs())
                    {
                        if (item.GetType() == this._element.GetType())
                        {
                            if (item.DisplayName == this._element.DisplayName)
                            {
                                item.IsSelected = isSelected;
                            }
                        }
                    }
                }
            }
        }

        private void StartDeselection()
        {
            // The worker task only hands off to the UI thread, so deselection runs there almost
            // immediately.
            Task.Factory.StartNew(() => Application.Current.Dispatcher.Invoke(() => UpdateSelection(false)));
        }

        private void OnElementMouseEnter(object sender, MouseEventArgs e)
        {
            StartHoverSelection();
        }

        private void OnElementMouseLeave(object sender, MouseEventArgs e)
        {
            StartDeselection();
        }

        private void SelectIfStillHovered()
        {
            // Blocks the worker thread, not the UI. If the mouse leaves within 600 ms, IsMouseOver
            // is false and nothing is selected.
            System.Threading.Thread.Sleep(600);

            if (!_element.IsMouseOver)
            {
                return;
            }

            // Run the command in the dispatcher UI thread
            Application.Current.Dispatcher.Invoke((Action)(()=>UpdateSelection(true)));
        }

        private void StartHoverSelection()
        {
            // Runs the delayed check off the UI thread so the 600 ms wait does not freeze the
            // interface.
            Task.Factory.StartNew(() => SelectIfStillHovered());
        }
    }
}
