using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dravevio.NextGenAP.Controls.Models.ConnectionFactory;
using Dravevio.NextGenAP.Core.BaseClasses;

namespace Dravevio.NextGenAP.Controls.Abstract
{
    /// <summary>
    ///     The inheritors of this class should provide a host for connections.
    /// </summary>
    /// <seealso cref="BaseHost" />
    public abstract class BaseConnectionHost : BaseHost
    {
        /// <summary>
        ///     This minimum margin causes the connection to start from this margin away from an element.
        ///     It should always be multiplied with the BaseConnectionHost.ZoomFactor
        /// </summary>
        protected const double MinimumMargin = 10.0;

        /// <summary>
        /// Assigned only by subclasses through the protected setter; stays null until a subclass
        /// sets it.
        /// </summary>
        private BaseConnectionFactory connectionFactory;

        /// <summary>
        ///     Gets or sets the connection factory.
        /// </summary>
        /// <value>
        ///     This factory will build BaseConnectionElement
        ///     on demand.
        /// </value>
        public BaseConnectionFactory ConnectionFactory
        {
            get { return connectionFactory; }
            protected set { connectionFactory = value; }
        }

        /// <summary>
        ///     A delegate pointer to the select execution method.
        /// </summary>
        /// <param name="selectableItem">the selectable item which has been selected.</param>
        protected delegate void OnSelectExecute(ISelectable selectableItem);

        /// <summary>
        ///     A delegate pointer to the non select execution method.
        /// </summary>
        /// <param name="nonSelectableItem">the nonselectable item.</param>
        protected delegate void OnNonSelectExecute(INonSelectable nonSelectableItem);

        /// <summary>
        /// Set by routing code to record whether the most recent connection calculation failed;
        /// nothing in this class reads it.
        /// </summary>
        private bool lastCalculationFailed;

        /// <summary>
        ///     Default Constructor
        /// </summary>
        protected BaseConnectionHost() : base()
        {
            SelectExecutesDictionary = new Dictionary<Type, OnSelectExecute>();
            NonSelectExecutesDictionary = new Dictionary<Type, OnNonSelectExecute>();
        }

        /// <summary>
        ///     Gets the connections.
        /// </summary>
        /// <value>
        ///     The connections.
        /// </value>
        public List<BaseConnectionElement> Connections => Items.OfType<BaseConnectionElement>().ToList();

        /// <summary>
        ///     Gets or sets a value indicating whether [last will get calculation failed].
        /// </summary>
        public bool LastCalculationFailed
        {
            get { return lastCalculationFailed; }
            set { lastCalculationFailed = value; }
        }

        /// <summary>
        ///     Returns the connection between two elements
        /// </summary>
        /// <param name="element1">BaseElement which is at one side of the connection</param>
        /// <param name="element2">BaseElement ehich is at the other side of the connection</param>
        /// <returns>BaseConnection if found, null otherwise</returns>
        public abstract BaseConnectionElement GetConnection(BaseElement element1, BaseElement element2);

        /// <summary>
        /// Checks if the two elements are connected.
        /// </summary>
        /// <param name="element1">BaseElement which is at one side of the connection</param>
        /// <param name="element2">BaseElement ehich is at the other side of the connection</param>
        /// <returns>true if connection between two elements is present</returns>
        public abstract bool HasConnection(BaseElement element1, BaseElement element2);

        /// <summary>
        ///     Returns the connections of a specified element
        /// </summary>
        /// <param name="element">Element to search</param>
        /// <returns>A list of BaseConnections which are connected to the specified element.</returns>
        public List<BaseConnectionElement> GetConnections(BaseElement element)
        {
            // Matches either end, so a connection that runs from an element back to itself appears
            // once, not twice. Equals is called on each connection's ends, so both ends must be
            // non-null.
            return this.Connections.Where(x => x.OutputElement.Equals(element) || x.InputElement.Equals(element))
                .ToList();
        }

        /// <summary>
        ///     Returns the all connections of a list of elements
        /// </summary>
        /// <param name="elements">A element list to search</param>
        /// <returns>A list of BaseConnections which are connected to the elements.</returns>
        public virtual List<BaseConnectionElement> GetConnections(List<BaseElement> elements)
        {
            // A fresh list on every call, so callers may modify the result without touching the
            // host's items.
            List<BaseConnectionElement> allConnectionList = new List<BaseConnectionElement>();
            // ReSharper disable once LoopCanBeConvertedToQuery
            foreach (var element in elements)
            {
                // An element list that holds both ends of one connection adds that connection
                // twice, and duplicate elements repeat their matches, so the result is not
                // distinct.
                allConnectionList.AddRange(this.Connections.Where(x => x.OutputElement.Equals(element) || x.InputElement.Equals(element))
                    .ToList());
            }

            // Empty when the element list is empty or none of the elements has a connection; never
            // null.
            return allConnectionList;
        }

        /// <summary>
        ///     Returns all connections starting from an element of a list of connections
        /// </summary>
        /// <param name="connectionList">List of connections where the elements are connected</param>
        /// <param name="element">Element to search in the list</param>
        /// <returns>A list of BaseConnections whose output element is the element and are in the connection list.</returns>
        public virtual List<BaseConnectionElement> GetConnections(List<BaseConnectionElement> connectionList,
            BaseElement element)
        {
            // Filters only the supplied list, not the host's items, and matches only the output
            // end, so connections coming into the element are left out.
            return connectionList.Where(x => x.OutputElement.Equals(element))
                .ToList();
        }

        /// <summary>
        ///     Removes all connections currently stored.
        /// </summary>
        public void ClearAllConnections()
        {
            // Makes a non destructable enumerable based on the connections items.
            foreach (var connection in this.Items.OfType<BaseConnectionElement>().ToList())
            {
                // Iterates a snapshot taken with ToList, so removing from Items inside the loop
                // does not invalidate the enumeration.
                this.Items.Remove(connection);
            }
        }

        /// <summary>
        ///     Returns the Connections starting from a specific element.
        /// </summary>
        /// <param name="outputElement">the element which together with a connection is referenced as OutputElement.</param>
        /// <returns>IEnumerable of BaseConnectionElement</returns>
        public IEnumerable<BaseConnectionElement> GetConnectionsFromOutput(BaseElement outputElement)
        {
            // Output end only; use GetConnections(BaseElement) to get both directions.
            return Connections.Where(x => x.OutputElement.Equals(outputElement)).ToList();
        }

        /// <summary>
        ///     Adds a connection between two elements.
        /// </summary>
        /// <param name="element1">The first element.</param>
        /// <param name="element2">The second element.</param>
        /// <returns>The created connection</returns>
        /// <remarks>This will also raise the ConnectionsChangedEvent for both elements</remarks>
        public BaseConnectionElement AddConnection(BaseElement element1, BaseElement element2)
        {
            // The subclass creates and places the connection first, so both elements already see
            // the new link when they handle the event below.
            object connection = InternalAddConnection(element1, element2);
           
            // One event args instance is shared by both raises; a handler that sets Handled on the
            // first element will make the second raise start already handled.
            var routedEventArgs = new RoutedEventArgs(BaseElement.ConnectionsChangedEvent);
            element1.RaiseEvent(routedEventArgs);
            element2.RaiseEvent(routedEventArgs);

            // The abstract method already returns BaseConnectionElement, so this cast only undoes
            // the object typing of the local and cannot fail for a non-null value.
            return (BaseConnectionElement) connection;
        }

        /// <summary>
        ///     Internals the add connection.
        /// </summary>
        /// <param name="element1">The element1.</param>
        /// <param name="element2">The element2.</param>
        protected abstract BaseConnectionElement InternalAddConnection(BaseElement element1, BaseElement element2);

        /// <summary>
        ///     Creates the connection.
        /// </summary>
        /// <param name="element1">The element1.</param>
        /// <param name="element2">The element2.</param>
        /// <returns></returns>
        protected abstract BaseConnectionElement CreateConnection(BaseElement element1, BaseElement element2);

        /// <summary>
        ///     Removes all connections from an element
        /// </summary>
        /// <param name="element">Element to remove connections from</param>
        /// <remarks>This will also raise the ConnectionsChangedEvent for element set</remarks>
        public void RemoveConnections(BaseElement element)
        {
            // Captured into a separate list before removing anything, because removing from Items
            // while enumerating a live query over it would throw.
            var removables = this.Connections.Where(x => x.OutputElement.Equals(element) || x.InputElement.Equals(element))
                .ToList();
            var itemCount = this.Items.Count;
            removables.ToList().ForEach(x => this.Items.Remove(x));

            //Only recalculate connections when some connections were removed. Otherwise recalculation overrides
            //other tasks positionings and it does a full connection recalculation whenever an element gets deleted.
            if (itemCount != this.Items.Count && removables.Count != 0)
            {
                // Only the element passed in is notified; the elements at the other ends of the
                // removed connections receive no event here.
                var routedEventArgs = new RoutedEventArgs(BaseElement.ConnectionsChangedEvent);
                element.RaiseEvent(routedEventArgs);
            }
        }

        /// <summary>
        ///     Refreshes the connections.
        /// </summary>
        /// <param name="connectionsRequiringCalculation">Connections that require refresh.</param>
        /// <param name="connectionsRequiringMerging">List of connections for which no change in their path has been done, but change in their paths appearance(e.g. final output port has been changed) will be made.</param>
        /// <param name="analyzeAllConnections">if set to <c>true</c> [analyze all connections].</param>
        /// <remarks>This will raise an ConnectionsChanged event for each element of each connection</remarks>
        public abstract void RefreshConnections(List<BaseConnectionElement> connectionsRequiringCalculation,
            List<BaseConnectionElement> connectionsRequiringMerging = null, bool analyzeAllConnections = false);

        /// <summary>
        ///     Start refreshing all of the connections without recalculation.
        /// </summary>
        /// <param name="connectionsToBeUpdated">List of connections that will need refreshing.</param>
        public void RefreshConnectionsWithoutRecalculation(List<BaseConnectionElement> connectionsToBeUpdated)
        {
            // Invalidates every connection on the host so each redraws from its existing path
            // without routing being run again.
            Connections.ForEach(x => x.InvalidateVisual());
        }

        /// <summary>
        ///     Gets the each elements obstacles. (to Get the ones which do not belong to a connection host use the other overload)
        /// </summary>
        /// <returns>An Enumerable of Rectangles. Every rectangle being a box around the respective obstacle object.</returns>
        internal virtual IEnumerable<Rect> GetObstacles()
        {
            // Base hosts report no obstacles; routing subclasses override this to supply the boxes
            // that connections must avoid.
            return new List<Rect>();
        }

        /// <summary>
        ///     Gets the input obstacles.
        /// </summary>
        /// <returns>The input obstacles</returns>
        internal virtual Dictionary<BaseElement, Rect> GetInputObstacles()
        {
            // Empty by default; overrides map each element to the area reserved around its input
            // side.
            return new Dictionary<BaseElement, Rect>();
        }

        /// <summary>
        ///     Gets the output obstacles.
        /// </summary>
        /// <returns>The output obstacles</returns>
        internal virtual Dictionary<BaseElement, Rect> GetOutputObstacles()
        {
            // Empty by default; overrides map each element to the area reserved around its output
            // side.
            return new Dictionary<BaseElement, Rect>();
        }

        /// <summary>
        ///     Finds the biggest x coordinate from all the points of all connections
        /// </summary>
        /// <param name="connections">The connections.</param>
        /// <returns></returns>
        public double FindBiggestX(IEnumerable<BaseConnectionElement> connections)
        {
            // Starts at 0.0, so the result is never negative: with no connections, or only paths
            // whose points all have X below 0, the method returns 0.
            var result = default(double);
            foreach (var connection in connections)
            {
                // Connections with a missing path or no points are skipped rather than failing,
                // because Max throws on an empty sequence.
                if (connection.Path != null && connection.Path.AllPoints != null && connection.Path.AllPoints.Any())
                {
                    // For example, paths with points at X = 40, 120 and X = 90, 15 give 120.
                    var current = connection.Path.AllPoints.Max(point => point.X);
                    if (current > result)
                    {
                        result = current;
                    }
                }
            }

            return result;
        }

        /// <summary>
        ///     Finds the biggest y coordinate from all the points of all connections
        /// </summary>
        /// <param name="connections">The connections.</param>
        /// <returns></returns>
        public double FindBiggestY(IEnumerable<BaseConnectionElement> connections)
        {
            // Starts at 0.0, so with no usable paths or only negative Y values the result is 0.
            var result = default(double);
            foreach (var connection in connections)
            {
                // Skips connections without points, since Max would throw on an empty sequence.
                if (connection.Path != null && connection.Path.AllPoints != null && connection.Path.AllPoints.Any())
                {
                    // For example, paths with points at Y = 30, 75 and Y = 200 give 200.
                    var current = connection.Path.AllPoints.Max(point => point.Y);
                    if (current > result)
                    {
                        result = current;
                    }
                }
            }

            return result;
        }

        /// <summary>
        ///     In order to have the logic on only one class Baseconnectionhost we're using Fixedconnectionhost.
        ///     Baseconnectionhost sends back the selection to Fixedconnectionhost through OnSelectExternally property.
        ///     and it's just a delegate listed in the OnSelect property. This is how the externally can own the selected item
        ///     and still the selected logic will remain only on the baseconnectionHost.
        /// </summary>
        /// <returns>The select delegate.</returns>
        protected OnSelectExecute GetSelectionDelegate(Type elementType)
        {
            if (SelectExecutesDictionary.ContainsKey(elementType))
            {
                return SelectExecutesDictionary[elementType];
            }

            // Walks up the inheritance chain, so a handler registered for a base type also serves
            // every derived element type, and the most derived registration wins. Returns null
            // once System.Object has been checked without a match, so callers must handle a
            // missing handler.
            return elementType.BaseType == null ? null : GetSelectionDelegate(elementType.BaseType);
        }

        /// <summary>
        ///  In order to have the logic on only one class Baseconnectionhost we're using Fixedconnectionhost.
        ///  Baseconnectionhost sends back the selection to Fixedconnectionhost through OnNonSelectExternally property.
        ///  and it's just a delegate listed in the  NonSelectExecutes property. This is how the externally can own the selected item
        ///  and still the selected logic will remain only on the baseconnectionHost.
        /// </summary>
        /// <returns>The non select delegate.</returns>
        protected OnNonSelectExecute GetNonSelectionDelegate(Type elementType)
        {
            if (NonSelectExecutesDictionary.ContainsKey(elementType))
            {
                return NonSelectExecutesDictionary[elementType];
            }

            // Same base-type fallback as the selection lookup: the closest registered ancestor's
            // handler is used, and null comes back when no type in the chain is registered.
            return elementType.BaseType == null ? null : GetNonSelectionDelegate(elementType.BaseType);
        }

        /// <summary>
        ///     Gets the select execution.
        /// </summary>
        /// <value>The select execution.</value>
        protected Dictionary<Type, OnSelectExecute> SelectExecutesDictionary;

        /// <summary>
        ///     Gets the non select execution.
        /// </summary>
        /// <value>The non select execution.</value>
        protected Dictionary<Type, OnNonSelectExecute> NonSelectExecutesDictionary;

    }
}
