/*
 * Holds a workspace's window position and size, the monitor height, an integer state, the main
 * layout and a separate list of external modules.
 */
using System.Collections.Generic;

namespace Core.Lib.BaseClass
{
    public class WorkSpaceModel
    {
        /// <summary>
        /// Выносной компонент
        /// </summary>
        public List<LayoutModule> ExternalModules { get; }

        public double Height { get; set; }

        /// <summary>
        /// The constructor does not create this, so it stays null until a caller assigns it.
        /// </summary>
        public LayoutRoot Layout { get; set; }

        public double Left { get; set; }

        /// <summary>
        /// высота монитора
        /// </summary>
        public double MonitorHeight { get; set; }

        public int State { get; set; }

        public double Top { get; set; }

        public double Width { get; set; }
        public WorkSpaceModel()
        {
            ExternalModules = new List<LayoutModule>();
        }
    }
}
