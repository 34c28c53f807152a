/*
 * Builds a print copy of the diagram, creates and reroutes connections between diagram elements,
 * and shows or hides sibling diagram hosts when one is maximized. GetPrintHostCopy deep-copies the
 * block elements, IO elements and connections into a new host in print mode and returns it wrapped
 * in an AdornerDecorator. RefreshConnections clears the paths of the given connections, has the
 * connection factory recalculate them against the other connections, merges lines that share an
 * output element, then recollects crossing points and arrow positions. The maximize handler uses
 * the parent sequence host's UpdatingIsMaximizedFlags to skip calls made while an update is
 * already running.
 */
using Dravevio.NextGenAP.Controls.Models.ConnectionFactory;
using Dravevio.NextGenAP.Core.BaseClasses;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Dravevio.Tools.Common.Messaging;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.ConnectionElements;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Models;
using System.Windows.Input;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.SequenceElements;

namespace Dravevio.NextGenAP.Controls.Hosts
{
  public partial class DiagramHost : BaseConnectionHost
  {
    public Visual GetPrintHostCopy()
    {
      var clonedDiagram = new Hosts.DiagramHost();
      clonedDiagram.IsPrintMode = true;
      // The decorator is what gets returned, with the cloned host as its child, so the copy has an
      // adorner layer above it.
      var decorator = new AdornerDecorator();
      decorator.Child = clonedDiagram;
      var elementMapping = new Dictionary<BaseElement, BaseElement>();

      var blockElements = GetBlockElements().ToList();

      var clonedBlockElements = new List<BlockElement>();

      foreach (var blockElement in blockElements)
      {
        // Each copy is measured with unbounded size and gets its template applied before it joins
        // the cloned host.
        var element = blockElement.DeepCopy() as BlockElement;
        elementMapping.Add(blockElement, element);
        element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        clonedBlockElements.Add(element);
        element.ApplyTemplate();
      }

      // Positions are copied by index, which relies on the cloned list keeping the same order as
      // the source list.
      for (var i = 0; i < clonedBlockElements.Count; i++)
      {
        (clonedBlockElements)[i].X = blockElements[i].X;
        (clonedBlockElements)[i].Y = blockElements[i].Y;
      }

      clonedBlockElements.ForEach(x => clonedDiagram.Items.Add(x));

      // IO elements are read straight from Items and, like the blocks, get their positions copied
      // by index.
      var ioList = Items.OfType<BaseBlockIoElement>().ToList();
      var clonedIoList = ioList.Select(x => x.DeepCopy() as BaseBlockIoElement).ToList();

      for (var i = 0; i < clonedIoList.Count; i++)
      {
        clonedIoList[i].X = ioList[i].X;
        clonedIoList[i].Y = ioList[i].Y;
      }

      clonedIoList.ForEach(x => clonedDiagram.Items.Add(x));

      // Connections are copied after the blocks and IO elements have been added to the cloned
      // host.
      foreach (var connection in Connections)
      {
        var clonedConnection = connection.DeepCopy() as BaseConnectionElement;
        elementMapping.Add(connection, clonedConnection);
        clonedConnection.ApplyTemplate();
        clonedDiagram.Items.Add(clonedConnection);
      }

      // Forces a layout pass so the copy has its size before it is handed back.
      clonedDiagram.InvalidateVisual();
      clonedDiagram.InvalidateMeasure();
      clonedDiagram.UpdateLayout();
      clonedDiagram.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

      return decorator;
    }

    protected override BaseConnectionElement CreateConnection(BaseElement element1,
      BaseElement element2)
    {
      BaseConnectionElement element =
        new DiagramHostConnectionElement(ConnectionFactory, element1, element2);

      // The new connection joins Items before it is returned, so the caller gets an element that
      // is already hosted.
      Items.Add(element);
      return element;
    }

    public override void RefreshConnections(List<BaseConnectionElement> connectionsRequiringCalculation,
      List<BaseConnectionElement> connectionsRequiringMerging = null, bool analyzeAllConnections = false)
    {
      // Reset first so the check after calculation reflects only this run.
      LastCalculationFailed = false;
      
      // Any other factory type makes this a no-op, and the wait cursor is never set.
      if (!(ConnectionFactory is DiagramHostConnectionFactory connectionFactory))
        return;

      var stopwatch = new Stopwatch();
      stopwatch.Start();
      Mouse.OverrideCursor = Cursors.Wait;

      // A null or empty list counts as no work, but crossing points and invalidation below still
      // run.
      var doNewCalculation = connectionsRequiringCalculation != null && connectionsRequiringCalculation.Any();
      var doMerging = connectionsRequiringMerging != null && connectionsRequiringMerging.Any();

      if (doNewCalculation || doMerging)
      {
        var calcConnections = new List<BaseConnectionElement>();

        if (doNewCalculation)
        {
          // Duplicates are removed, and each path is cleared so it is rebuilt rather than reused.
          calcConnections = connectionsRequiringCalculation.Distinct().ToList();

          foreach (var connection in calcConnections)
            connection.Path = null;
        }

        if (doNewCalculation)
        {
          // Every connection not being recalculated is passed to the factory as the set to analyze
          // against.
          var connectionsToBeAnalyzed = Connections
            .Where(connection => !calcConnections.Contains(connection)).ToList();

          // analyzeAllConnections switches to the sibling-aware calculation, which also passes
          // false instead of true as its last argument.
          if (!analyzeAllConnections)
            connectionFactory.CalculateConnections(calcConnections, connectionsToBeAnalyzed, stopwatch, true, true);
          else
            connectionFactory.CalculateConnectionsWithSiblings(calcConnections, connectionsToBeAnalyzed, stopwatch, true, false);

          if (LastCalculationFailed)
            Messager.Instance.Publish(new PathCalculationFailedMessage(Channel, DriveNode, this));
        }

        // A connection that appears in both lists is merged twice.
        var allConnections = new List<BaseConnectionElement>();

        if (doNewCalculation)
          allConnections.AddRange(connectionsRequiringCalculation.Distinct().ToList());

        if (doMerging)
          allConnections.AddRange(connectionsRequiringMerging.Distinct().ToList());

        foreach (var connection in allConnections)
        {
          // Each connection on the same output element is merged against those already handled, so
          // for A, B and C: A against none, B against A, C against A and B.
          var connectionsToMerge = GetConnections(connection.OutputElement);
          var mergedConnections = new List<BaseConnectionElement>();

          foreach (var connectionToMerge in connectionsToMerge)
          {
            ConnectionFactory.MergeLine(connectionToMerge, mergedConnections);
            mergedConnections.Add(connectionToMerge);
          }
        }

        if (doNewCalculation)
        {
          // Only recalculated connections raise the rendered event, not those that were only
          // merged.
          var newEventArgs = new RoutedEventArgs(BaseConnectionElement.ConnectionRenderedEvent);
          calcConnections.ForEach(x => x.RaiseEvent(newEventArgs));
        }
      }

      // Runs on every call, so arrows and crossings are rebuilt even when no path changed.
      ConnectionFactory.CollectCrossingPointsAndArrowPositions();
      Connections.ForEach(x => x.InvalidateVisual());

      stopwatch.Reset();
      InvalidateMeasure();
      Mouse.OverrideCursor = null;
    }

    private void ParentDataRenderer_OnIsMaximizedChanged(object sender, EventArgs e)
    {
      // Without a parent state or its host there is nothing to coordinate, so the handler logs a
      // warning and stops.
      if (ParentSequenceState == null)
      {
        global::Core.Lib.BaseClass.Logger.Instance.Warn(string.Empty);
        return;
      }

      var parentHost = ParentSequenceState.SequenceHost;

      if (parentHost == null)
      {
        global::Core.Lib.BaseClass.Logger.Instance.Warn(string.Empty);
        return;
      }

      // Skips the call while an update is already in progress.
      if (parentHost.UpdatingIsMaximizedFlags)
        return;

      if (!(sender is BaseHost baseHost))
        return;

      parentHost.UpdatingIsMaximizedFlags = true;

      // A different maximized host is hidden or shown to match the sender; the loop below sets it
      // again along with the other hosts.
      var maximizedSequenceState = parentHost.GetSequenceStates().FirstOrDefault(s => s.DiagramHost != null && s.DiagramHost.IsMaximized);

      if (maximizedSequenceState != null && maximizedSequenceState.DiagramHost != null &&
          !ParentSequenceState.Equals(maximizedSequenceState))
      {
        maximizedSequenceState.DiagramHost.Visibility = baseHost.IsMaximized ? Visibility.Collapsed : Visibility.Visible;
        maximizedSequenceState.DiagramHost.InvalidateVisual();
      }

      foreach (var sequenceState in ((SequenceHost)parentHost).GetSequenceStates())
      {
        if (ParentSequenceState.Equals(sequenceState))
          continue;

        if (sequenceState.DiagramHost == null)
          continue;

        sequenceState.DiagramHost.Visibility = baseHost.IsMaximized ? Visibility.Collapsed : Visibility.Visible;
        sequenceState.DiagramHost.InvalidateVisual();
      }

      // The message carries the sender's new state, and the flag is cleared only after it is
      // published.
      Messager.Instance.Publish(new IsMaximizedChangedMessage(parentHost.Channel, parentHost.DriveNode, baseHost.IsMaximized));

      parentHost.UpdatingIsMaximizedFlags = false;
    }
  }
}
