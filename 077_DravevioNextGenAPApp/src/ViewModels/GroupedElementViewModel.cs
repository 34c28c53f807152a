using Dravevio.NextGenAP.App.Converters;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public abstract class GroupedElementViewModel : ViewModelBase, IGrouped
    {
        protected BaseElement _element;
        public BaseElement Element => _element;

        /// <summary>
        /// Only DisplayName tolerates a null element; the group and order getters read the element
        /// directly.
        /// </summary>
        public string DisplayName => _element is null ? string.Empty : _element.DisplayName;
        /// <summary>
        /// Group, GroupOrder and OrderInGroup are virtual so a subclass can sort an item apart from
        /// its element's own values.
        /// </summary>
        public virtual string Group => _element.GroupName;
        public virtual int GroupOrder => _element.GroupOrder;
        public virtual int OrderInGroup => _element.OrderInGroup;

        protected GroupedElementViewModel(BaseElement element)
        {
            _element = element;
        }
    }

    /// <summary>
    /// A ViewModel that represents elements in the "Grouped" CollectionView, which are shown in the SequenceExplorerControl under the "Used"/"Unused" view.
    /// </summary>
    public abstract class GroupedElementViewModel<T> : GroupedElementViewModel where T : BaseElement
    {
        private SequenceHost sequenceViewModel;

        private void HighlightElement()
        {
            // Runs off the UI thread so the 600 ms wait does not freeze the explorer.
            Task.Factory.StartNew(() =>
            {
                // A press only highlights if the mouse is still over the element 600 ms later, so
                // a quick click does not flash the diagram.
                Thread.Sleep(600);

                if (_element.IsMouseOver)
                {
                    // IsSelected on diagram elements is UI state, so the change is marshalled back
                    // to the dispatcher.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SelectElement(true);
                    });
                }
            });
        }

        private void SelectElement(bool isSelected)
        {
            // Without a host, an active state and its diagram, nothing changes, not even this
            // element's own IsSelected.
            if (sequenceViewModel is object && sequenceViewModel.ActiveSequenceState is object)
            {
                var diagramHost = sequenceViewModel.ActiveSequenceState.DiagramHost;
                if (diagramHost is object)
                {
                    _element.IsSelected = isSelected;

                    // IsSubclassOf needs a strict subclass, so an element whose runtime type is
                    // exactly the base type matches neither branch.
                    if (_element.GetType().IsSubclassOf(typeof(BaseDiagramOutputElement)))
                    {
                        foreach (var output in diagramHost.GetAllDiagramOutputElements())
                        {
                            // State transition outputs are matched by Order rather than
                            // DisplayName.
                            if (_element is StateTransitionDiagramOutput)
                            {
                                if (output.GetType() == _element.GetType() && output.Order == _element.Order)
                                {
                                    output.IsSelected = isSelected;
                                }

                                // Skips the name test so a transition output with the same name
                                // but another Order stays unselected.
                                continue;
                            }

                            // The exact runtime type must match too, so same-named outputs of
                            // other kinds are left alone.
                            if (output.GetType() == _element.GetType() && output.DisplayName == _element.DisplayName)
                            {
                                output.IsSelected = isSelected;
                            }
                        }
                    }
                    else if (_element.GetType().IsSubclassOf(typeof(BaseBlockIoElement)))
                    {
                        foreach (var input in diagramHost.GetAllInputs())
                        {
                            if (input.GetType() == _element.GetType() && input.DisplayName == _element.DisplayName)
                            {
                                input.IsSelected = isSelected;
                            }
                        }
                    }
                }
            }
        }

        private void ElementPreviewMouseDown(object sender, MouseEventArgs e)
        {
            HighlightElement();
        }

        private void ElementPreviewMouseUp(object sender, MouseEventArgs e)
        {
            UnSelectElement();
        }

        private void UnSelectElement()
        {
            // Queued through a task so the deselect runs after any pending highlight already on
            // the dispatcher.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SelectElement(false);
                });
            });
        }
    }
}
