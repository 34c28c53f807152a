using Dravevio.NextGenAP.Controls.BlockElements;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Threading;
using Dravevio.NextGenAP.Controls.Abstract;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    /// <summary>
    /// Provides per-thread storage of the current DiagramHost and the last calculated positions
    /// </summary>
    public class DiagramHostHelper
    {
        #region private property

        private DiagramHost _diagramHost;

        

        public List<Point> LastAvailableBlockPositions;

        public List<BlockIoPlaceholder> LastAvailableIoElementPositions;
        public BlockIoPlaceholder LastClosestAvailableIoElementPosition;

        public List<Rect> LastAvailableStandAlonePositions;
        public Rect LastClosestAvailableStandAlonePosition;

        public List<BaseBlockIoElement> LastAvailableDiagramOutputPositions;
        public BlockIoPlaceholder LastClosestAvailableDiagramOutputPosition;
        #endregion

        private DiagramHostHelper()
        {
            LastAvailableBlockPositions = new List<Point>();
            LastAvailableIoElementPositions = new List<BlockIoPlaceholder>();
            LastAvailableStandAlonePositions = new List<Rect>();
            LastAvailableDiagramOutputPositions = new List<BaseBlockIoElement>();

            // Starts at (-1, -1) with zero size, so a stand-alone position that has not been
            // computed yet can be told apart from a real one.
            LastClosestAvailableStandAlonePosition = new Rect(-1, -1, 0, 0);
        }

        /// <summary>
        /// Sets the DiagramHost for this helper
        /// </summary>
        /// <param name="host"></param>
        public void SetHost(DiagramHost host)
        {
            _diagramHost = host;
        }

        /// <summary>
        /// Gets the current DiagramHost Object
        /// </summary>
        /// <returns></returns>
        public DiagramHost GetHost()
        {

            return _diagramHost;
        }

        /// <summary>
        /// Converts the given Block Coordinates into the global Coordinates in relation to the host
        /// </summary>
        /// <param name="block">The Coordinates of the BlockElement</param>
        /// <param name="point">Coordinates of the Blocks Action Delegate that will be converted</param>
        /// <returns>The Converted Point</returns>
        public Point ConvertBlockPointToHostPoint(BlockElement block, Point point)
        {
            // Goes through screen coordinates so the point is mapped from the block's space into
            // the host's. It needs a host to have been set and both elements to be shown on
            // screen.
            return GetHost().PointFromScreen(block.PointToScreen(new Point(point.X, point.Y)));
        }


        /// <summary>
        /// Holds one helper per thread, keyed by the Thread object. Entries are never removed, so a
        /// thread's helper and its host stay referenced for the life of the process.
        /// </summary>
        static Dictionary<object, DiagramHostHelper> instances = new Dictionary<object, DiagramHostHelper>();

        static DiagramHostHelper()
        {
        }

        /// <summary>
        /// Resolves the current DiagramHostHelpers for the current Thread
        /// </summary>
        /// <returns></returns>
        public static DiagramHostHelper Resolve()
        {
            //Only Resolve the DiagramHostHelper for the current Thread. This ensures that DiagramHost Hopping with Drag and Drop can happen without DiagramHostHelper conflicts.
            Thread currentThread = Thread.CurrentThread;


            // Two threads resolving at once touch the plain dictionary without a lock, so this
            // lookup relies on each caller being its own thread's first and only user of its
            // entry.
            if (instances.ContainsKey(currentThread))
                return instances[currentThread];

            // Created lazily on the first call from a thread; later calls on that thread return
            // this same instance and its remembered positions.
            DiagramHostHelper result = new DiagramHostHelper();
            instances.Add(currentThread, result);

            return result;
        }
    }
}
