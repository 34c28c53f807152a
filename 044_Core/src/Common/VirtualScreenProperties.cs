using System.Windows;

namespace Core.Common
{
     /// <summary>
     /// Values are read on every access, so monitor changes are reflected without recreating this
     /// object.
     /// </summary>
     internal class VirtualScreenProperties:IVirtualScreenProperties
    {     
        /// <summary>
        /// Returns the virtual screen height.
        /// </summary>
        public double Height { get { return SystemParameters.VirtualScreenHeight; } }

        /// <summary>
        /// Returns the virtual screen width.
        /// </summary>
        public double Width { get { return SystemParameters.VirtualScreenWidth; } }

        public VirtualScreenProperties()
        {
        }
    }
}
