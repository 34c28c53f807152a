/*
 * Attached to a labeled element, this reacts to each change of its edit mode. When the element
 * enters edit mode it turns edit mode off on the other inputs, diagram outputs and standalone
 * elements of the enclosing diagram host. It then restacks z-indexes so the editing element draws
 * on top. Each change first runs LowerZIndex to reset the enclosing block and its placeholders to
 * low values. Only on entering edit mode does the handler raise the block to 2 and the element
 * with its placeholder to int.MaxValue, then close the host's value inverter lists.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Models.Events;
using Dravevio.NextGenAP.Core.Models;
using Core.Lib.BaseClass;

namespace Dravevio.NextGenAP.Controls.Behaviors
{
  public class LabelCollapseAndExpandBehavior : Behavior<LabeledElement>
  {
    private LabeledElement _labeledElement;

    /// <summary>
    /// Kept in a field so OnAttached and OnDetaching pass the same handler instance to AddHandler
    /// and RemoveHandler.
    /// </summary>
    private readonly EventHandler<ValueChangedEventArgs<bool>> _isEditModeChangedEventHandler;

    public LabelCollapseAndExpandBehavior()
    {
      _isEditModeChangedEventHandler = IsEditModeChanged;
    }

    protected override void OnAttached()
    {
      // Cached because OnDetaching and every handler call read it.
      _labeledElement = AssociatedObject;
      _labeledElement.AddHandler(LabeledElement.IsEditModeChangedEvent, _isEditModeChangedEventHandler);
      base.OnAttached();
    }

    protected override void OnDetaching()
    {
      _labeledElement.RemoveHandler(LabeledElement.IsEditModeChangedEvent, _isEditModeChangedEventHandler);
      base.OnDetaching();
    }

    private void IsEditModeChanged(object sender, ValueChangedEventArgs<bool> e)
    {
      // Other elements are closed only on entering edit mode; leaving it closes nothing.
      if (e.NewValue)
        CloseOtherOpenElements();

      // Null when no enclosing BlockElement is found; each later use checks for that.
      var blockElement = _labeledElement.GetParent<BlockElement>();
      // Runs on both transitions, so leaving edit mode puts the block back to 1 and its
      // placeholders and io elements back to 2.
      LowerZIndex(blockElement);

      if (!e.NewValue)
        return;

      // The value 2 lifts the block above the 1 that LowerZIndex gives blocks and standalone
      // elements.
      if (blockElement != null)
        Panel.SetZIndex(blockElement, 2);

      switch (_labeledElement)
      {
        // Both the placeholder and the element are raised, so the expanded label sits above every
        // sibling in the panel.
        case BaseBlockIoElement input when input.Placeholder != null:
          Panel.SetZIndex(input.Placeholder, int.MaxValue);
          Panel.SetZIndex(input, int.MaxValue);
          break;
        case BaseDiagramOutputElement output when output.DiagramOutputPlaceholder != null:
        {
          // The block io element that owns this output placeholder is raised too, so it is not
          // drawn over the output being edited.
          if (output.DiagramOutputPlaceholder.ParentIoElement is BaseBlockIoElement {Placeholder: not null} ioElement)
          {
            Panel.SetZIndex(ioElement.Placeholder, int.MaxValue);
            Panel.SetZIndex(ioElement, int.MaxValue);
          }

          Panel.SetZIndex(output.DiagramOutputPlaceholder, int.MaxValue);
          Panel.SetZIndex(output, int.MaxValue);
          break;
        }
      }

      // make sure to close value inverter lists; otherwise we have graphical issues
      var diagramHost = blockElement?.GetParent<DiagramHost>() ?? _labeledElement.GetParent<DiagramHost>();
      // Nothing is closed if neither the block nor the element has a DiagramHost parent.
      diagramHost?.CloseAllValueInverterLists();
    }

    private void LowerZIndex(BlockElement blockElement)
    {
      // not going to the parent, because we store this elements inside a diagram for getting 
      // all io elements including the ones not connect, therefore we may lower the wrong ones
      var diagramHost = _labeledElement.GetParent<DiagramHost>();

      // Without a host the method stops before touching any z-index, including the block's.
      if (diagramHost == null)
      {
        Logger.Instance.Error($"{nameof(diagramHost)} is null while trying to LowerZIndex");
        return;
      }

      // lower close elements z index
      if (blockElement != null)
      {
        Panel.SetZIndex(blockElement, 1);

        foreach (var input in blockElement.InputPlaceholders)
        {
          Panel.SetZIndex(input, 2);

          if (input.IoElement != null)
            Panel.SetZIndex(input.IoElement, 2);
        }

        // A main output that is not a BaseBlockIoElement logs and returns, so additional outputs
        // and standalone elements keep their z-indexes.
        if (blockElement.OutputPlaceholder.IoElement is not BaseBlockIoElement outputElement)
        {
          Logger.Instance.Error($"output is not a {nameof(BaseBlockIoElement)} while trying to LowerZIndex");
          return;
        }

        Panel.SetZIndex(outputElement, 2);
        Panel.SetZIndex(outputElement.DiagramOutputPlaceholder, 2);

        if (outputElement.DiagramOutputPlaceholder.IoElement != null)
          Panel.SetZIndex(outputElement.DiagramOutputPlaceholder.IoElement, 2);

        foreach (var output in blockElement.GetAdditionalOutputs())
        {
          if (output.IoElement is not BaseBlockIoElement additionalOutput)
          {
            Logger.Instance.Error($"output is not a {nameof(BaseBlockIoElement)} while trying to LowerZIndex");
            // This return also ends the method, skipping the remaining outputs and the standalone
            // reset below.
            return;
          }

          Panel.SetZIndex(additionalOutput, 2);
          Panel.SetZIndex(additionalOutput.DiagramOutputPlaceholder, 2);
          if (additionalOutput.DiagramOutputPlaceholder.IoElement != null)
            Panel.SetZIndex(additionalOutput.DiagramOutputPlaceholder.IoElement, 2);
        }
      }

      // Runs even when blockElement is null, so a standalone element's own edit cycle still resets
      // all standalone elements to 1.
      foreach (var standAloneElement in diagramHost.GetStandAloneIoElements())
      {
        Panel.SetZIndex(standAloneElement, 1);
      }
    }

    private void CloseOtherOpenElements()
    {
      // if a sub-element is opened, we close all others 
      // inside the current diagram host base, if a block element or 
      // inside the diagram host and the standalone i/o elements (if the element is a standalone i/o element)
      var diagramHost = _labeledElement.GetParent<DiagramHost>();

      if (diagramHost == null)
      {
        Logger.Instance.Error($"{nameof(diagramHost)} is null while trying to CloseOtherOpenElements");
        return;
      }

      // current block element; only if a block element for standalone ios it's irrelevant because they have their parent independently
      foreach (var blockElement in diagramHost.GetBlockElements())
      {
        // Empty placeholders are filtered out before the cast, and the element being edited is
        // skipped by equality.
        foreach (var input in blockElement.InputPlaceholders.Where(x => x.IoElement != null)
          .Select(x => (BaseIoElement) x.IoElement))
        {
          if (input.Equals(_labeledElement))
            continue;

          input.IsEditMode = false;
        }

        // close diagram output
        if (blockElement.OutputPlaceholder.IoElement is BaseBlockIoElement outputElement && outputElement.DiagramOutputPlaceholder.IoElement != null &&
            !outputElement.DiagramOutputPlaceholder.IoElement.Equals(_labeledElement))
        {
          ((LabeledElement) outputElement.DiagramOutputPlaceholder.IoElement).IsEditMode = false;
        }

        foreach (var output in blockElement.GetAdditionalOutputs().Where(x => x.IoElement != null)
          .Select(x => x.IoElement as BaseBlockIoElement))
        {
          // The as cast yields null for an output of another type; that output, one without a
          // diagram output element, and the current element are skipped.
          if (output?.DiagramOutputPlaceholder.IoElement == null || output.DiagramOutputPlaceholder.IoElement.Equals(_labeledElement))
            continue;

          ((LabeledElement) output.DiagramOutputPlaceholder.IoElement).IsEditMode = false;
        }
      }

      // close standalone io elements
      foreach (var standAloneElement in diagramHost.GetStandAloneIoElements())
      {
        // The element being edited keeps its edit mode; every other standalone element is switched
        // off.
        if (standAloneElement.Equals(_labeledElement))
          continue;

        standAloneElement.IsEditMode = false;
      }
    }
  }
}
