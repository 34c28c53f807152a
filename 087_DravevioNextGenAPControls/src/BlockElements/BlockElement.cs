using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Models.Events;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;

namespace Dravevio.NextGenAP.Controls.BlockElements
{
	/// <summary>
	/// A structural block element with input and output elements
	/// </summary>
	public partial class BlockElement : BaseElement, ISelectable, IOrdered
	{
		public BlockType BlockType
		{
			get
			{
				if (OutputPlaceholder == null)
					ErrorHandler.ThrowProgrammerError("No output connector Set");
				else if (OutputPlaceholder.IoElement == null)
					ErrorHandler.ThrowProgrammerError("Output connector is already set");

				return _blockType;
			}
		}

		public uint BlockIdentifier
		{
			get { return _uniqueId; }
			set { _uniqueId = value; }
		}

		#region Events

		public event EventHandler<ValueChangedEventArgs<BaseDiagramOutputElement>> OutputConnectionAdded;

		public event EventHandler<ValueChangedEventArgs<BaseDiagramOutputElement>> OutputConnectionRemoved;

		#endregion Events

		#region Dependency Properties

		public static DependencyProperty ExecutionIdProperty =
			DependencyProperty.Register(nameof(ExecutionId), typeof(uint), typeof(BlockElement),
				new FrameworkPropertyMetadata(0U, OnExecutionIdChanged));

		public static DependencyProperty IsExtendableProperty =
			DependencyProperty.Register(nameof(IsExtendable), typeof(bool), typeof(BlockElement), new PropertyMetadata(default(bool)));

		public static DependencyProperty MinVisibleInputCountProperty =
			DependencyProperty.Register(nameof(MinVisibleInputCount), typeof(int), typeof(BlockElement), new PropertyMetadata(default(int)));

		public static DependencyProperty MaxVisibleInputCountProperty =
			DependencyProperty.Register(nameof(MaxVisibleInputCount), typeof(int), typeof(BlockElement), new PropertyMetadata(default(int),
				OnMaxVisibleInputCountChanged));

		private static void OnExecutionIdChanged(object d, DependencyPropertyChangedEventArgs e)
		{
			// ExecutionId already holds the new value when this runs, so the previous value is
			// taken from the event args.
			if ((uint)e.OldValue >= (uint)e.NewValue)
				ErrorHandler.ThrowProgrammerError("Block cannot be executed before dependent blocks are...");
		}

		private static void OnMaxVisibleInputCountChanged(object d, DependencyPropertyChangedEventArgs e)
		{
			// A value below 1 raises the error and returns before the Min check, so both errors
			// are never raised for one change.
			if ((int)e.NewValue < 1)
			{
				ErrorHandler.ThrowProgrammerError("MaxVisibleInputCount must be at least 1");
				return;
			}

			var blockElement = (BlockElement)d;
			// Only the Max change is checked here; setting MinVisibleInputCount above Max later is
			// not checked, since Min has no change callback.
			if (blockElement.MinVisibleInputCount > (int)e.NewValue)
				ErrorHandler.ThrowProgrammerError("Max value cannot be lower than Min value");
		}

		/// <summary>
		/// Size is worked out before the inputs, outputs and handle are laid out.
		/// </summary>
		private static void OnLayoutPropertyChanged(object d, DependencyPropertyChangedEventArgs e)
		{
			var blockElement = (BlockElement)d;
			blockElement.UpdateBlockSize();
			blockElement.UpdateInputLayout();
			blockElement.UpdateOutputLayout();
			blockElement.UpdateExtensionHandleLayout();
		}

		#endregion Dependency Properties
		#region fields
		/// <summary>
		/// The last size that was measured for the name TextBlock.
		/// </summary>
		private FormattedText _formattedText;

		/// <summary>
		/// The last ActualWidth that has been received.
		/// </summary>
		private double _lastKnownActualWidth;

		private RoutedEventHandler _routedHandler;

		private bool _isInitialized;

		private BlockType _blockType;

		private uint _uniqueId;

		/// <summary>
		/// A collection of connection points on this block (inputs)
		/// </summary>
		protected ObservableCollection<BlockIoPlaceholder> _inputPlaceholders;

		/// <summary>
		/// A collection of connection points on this block (outputs).
		/// </summary>
		protected ObservableCollection<BlockIoPlaceholder> _outputPlaceholders;

		/// <summary>
		/// The element to add additional outputs
		/// </summary>
		private ExtensionHandle _handle;

		/// <summary>
		/// Maps placeholders to their source ioelement
		/// </summary>
		private Dictionary<BlockIoPlaceholder, BaseIoElement> _mappings;

		/// <summary>
		/// Containes blocks that represent additional outputs
		/// </summary>
		private List<BaseIoElement> _additionalOutputs;
		#endregion fields


	protected Size DefaultSize = new Size(DiagramOptions.BlockWidth, DiagramOptions.BlockHeight);
		/// <summary>
		/// Gets the collection of Input element on this block.
		/// </summary>
		public ObservableCollection<BlockIoPlaceholder> InputPlaceholders
		{
			get { return _inputPlaceholders; }
			set {
				if (_inputPlaceholders == null)
					_inputPlaceholders = new ObservableCollection<BlockIoPlaceholder>();

				if(value != null)
				{
					// The handler is moved off the old collection before it is replaced, so edits
					// to a dropped collection no longer reach this block. The new collection is a
					// copy, so later changes to the caller's collection are not seen.
					_inputPlaceholders.CollectionChanged -= InputPlaceholders_CollectionChanged;

					_inputPlaceholders = new ObservableCollection<BlockIoPlaceholder>(value);

					InputPlaceholders.CollectionChanged += InputPlaceholders_CollectionChanged;
				}

				// This runs even when value is null, so assigning null keeps the current inputs
				// and only recalculates which ones are visible.
				UpdateVisibleInputPlaceholders();
			}
		}

		/// <summary>
		/// Gets the visible input placeholders.
		/// </summary>
		/// <value>
		/// The visible input placeholders.
		/// </value>
		public List<BlockIoPlaceholder> VisibleInputPlaceholders => InputPlaceholders.Where(x => x.State == BlockIoPlaceholderState.Visible).ToList();

		/// <summary>
		/// Gets the hidden input placeholders.
		/// </summary>
		/// <value>
		/// The hidden input placeholders.
		/// </value>
		public List<BlockIoPlaceholder> HiddenInputPlaceholders => InputPlaceholders.Where(x => x.State == BlockIoPlaceholderState.Hidden).ToList();

		/// <summary>
		/// Gets a value indicating whether this instance has additional outputs.
		/// </summary>
		public bool HasAdditionalOutputs => _outputPlaceholders.Count > 1;

		 /// <summary>
		/// Gets the output connection point.
		/// </summary>
		public BlockIoPlaceholder OutputPlaceholder
		{
			get { return GetOutputPlaceholder(); }
			set { SetOutputPlaceholder(value); }
		}

		/// <summary>
		/// The smallest amount of visible connections on this block
		/// </summary>
		public int MinVisibleInputCount
		{
			get { return (int)GetValue(MinVisibleInputCountProperty); }
			set { SetValue(MinVisibleInputCountProperty, value); }
		}

		/// <summary>
		/// The Largest amount of visible connections on this block
		/// </summary>
		public int MaxVisibleInputCount
		{
			get { return (int)GetValue(MaxVisibleInputCountProperty); }
			set { SetValue(MaxVisibleInputCountProperty, value); }
		}

		/// <summary>
		/// Gets the  connection point.
		/// </summary>
		private BlockIoPlaceholder GetOutputPlaceholder()
		{
			if (_outputPlaceholders == null) return null;

			// An empty or unset collection gives null instead of throwing, so callers have to
			// check OutputPlaceholder for null.
			if (!_outputPlaceholders.Any()) return null;
			else return _outputPlaceholders[0];
		}

		private void SetOutputPlaceholder(BlockIoPlaceholder newOutputPlaceholder)
		{
			if(newOutputPlaceholder == null)
			{
				ErrorHandler.ThrowProgrammerError("Output placeholder cannot be null");
				return;
			}

			if (_outputPlaceholders == null)
				SetOutputPlaceholders(new ObservableCollection<BlockIoPlaceholder>());

			// Index 0 always holds the main output; setting it replaces that slot and never adds a
			// second entry when one already exists.
			if (_outputPlaceholders.Any())
				_outputPlaceholders[0] = newOutputPlaceholder;
			else _outputPlaceholders.Add(newOutputPlaceholder);

			UpdateOutputCount(0);
		}

		/// <summary>
		/// Gets  or sets the identifier this block (execution order).
		/// </summary>
		public uint ExecutionId
		{
			get { return (uint)GetValue(ExecutionIdProperty); }
			set { SetValue(ExecutionIdProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether outputs can be added to this block.
		/// </summary>
		public bool IsExtendable
		{
			get { return (bool)GetValue(IsExtendableProperty); }
			set { SetValue(IsExtendableProperty, value); }
		}

		/// <summary>
		/// The AdditionalOutputGroup for this block
		/// </summary>
		public ExtensionHandle ExtensionHandle
		{
			get { return _handle; }
			private set { _handle = value; }
		}

		public void RemoveOutputPlaceholder(BlockIoPlaceholder placeholderToremove)
		{
			// A null placeholder is not an error here; the outputs are just refreshed, so callers
			// can pass an unmatched lookup result straight in.
			if (placeholderToremove == null)
			{
				RefreshOutputPlaceholders();
				return;
			}

			var parent = this.GetParent<DiagramHost>();

			if (parent == null)
			{
				ErrorHandler.ThrowProgrammerError("Trying to remover placeholder that does not exist?!? You messed something up bro.");
				return;
			}

			//remove connection from diagram
			parent.RemoveOutputPlaceholder(placeholderToremove);

			_outputPlaceholders.Remove(placeholderToremove);
			RefreshOutputPlaceholders();
		}

		#region Private Methods

		private void SetOutputPlaceholders(IEnumerable<BlockIoPlaceholder> placeholders)
		{
			if (_outputPlaceholders == null)
				_outputPlaceholders = new ObservableCollection<BlockIoPlaceholder>();

			if (placeholders != null)
			{
				// The handler is moved to the copied collection the same way as for the inputs;
				// the collection passed in is not watched.
				_outputPlaceholders.CollectionChanged -= OutputPlaceholders_CollectionChanged;

				_outputPlaceholders = new ObservableCollection<BlockIoPlaceholder>(placeholders);

				_outputPlaceholders.CollectionChanged += OutputPlaceholders_CollectionChanged;
			}

			UpdateOutputCount(0);
		}

		private void InputPlaceholders_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateVisibleInputPlaceholders();
			InvalidateMeasure();
			InvalidateArrange();
			InvalidateVisual();
		}

		private void OutputPlaceholders_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			var addedCount = e.NewItems != null ? e.NewItems.Count : 0;
			var removedCount = e.OldItems != null ? e.OldItems.Count : 0;

			// The net change is used, so a Replace of one item gives 0 and a Reset, which has no
			// NewItems or OldItems, also gives 0.
			UpdateOutputCount(addedCount - removedCount);
			InvalidateMeasure();
			InvalidateArrange();
			InvalidateVisual();
		}

		private void OutputPlaceholder_ConnectionAdded(object sender, ValueChangedEventArgs<BaseDiagramOutputElement> e)
		{
		}

		private void OnOutputElementChanged(object sender, RoutedEventArgs e)
		{
			if (!_isInitialized)
				return;

			// Changes raised by the first output's own element are ignored; only the extra outputs
			// trigger a refresh and a new check of the extension handle.
			if (e.OriginalSource == OutputPlaceholder.IoElement)
				return;

			RefreshOutputPlaceholders();
			UpdateExtensionHandle();
			InvalidateMeasure();
			InvalidateArrange();
		}

		private void OutputPlaceholder_ConnectionRemoved(object sender, ValueChangedEventArgs<BaseDiagramOutputElement> e)
		{
			// The first output is never removed this way; a removed connection only drops the
			// matching extra output.
			if (e.OriginalSource == OutputPlaceholder.IoElement)
				return;

			// When no placeholder matches, placeholder is null and RemoveOutputPlaceholder only
			// refreshes the outputs.
			var placeholder = _outputPlaceholders.FirstOrDefault(x => x.IoElement == e.OriginalSource);
			RemoveOutputPlaceholder(placeholder);
		}

		private void UpdateExtensionHandle()
		{
			DiagramHost parent;
			BaseIoElement outputElement;

			parent = this.GetParent<DiagramHost>();

			if (parent == null)
				return;

			var connections = parent.GetConnections(OutputPlaceholder);

			outputElement = ((BaseBlockIoElement)OutputPlaceholder.IoElement).DiagramOutputPlaceholder?.IoElement;

			if (!connections.Any())
				return;

			// outputElement is only used past this point, so the cast and lookup above run even
			// when there are no connections.
			if (outputElement == null)
				return;

			((BaseBlockIoElement)OutputPlaceholder.IoElement).DiagramOutputPlaceholder.SetIoElement(null);

			AddAdditionalOutput(outputElement as BaseDiagramOutputElement);
		}

		private void UpdateVisibleInputPlaceholders()
		{
			// All states are reset first so that each placeholder's state is worked out again from
			// scratch, not from what it was before.
			ResetInputPlaceholderStates();

			InputPlaceholders.ToList().ForEach(UpdateInputPlaceholderState);

			// UpdateLayout forces a layout pass straight away, so the visible and hidden lists are
			// applied before this returns.
			UpdateLayout();
		}
		#endregion
	}
}
