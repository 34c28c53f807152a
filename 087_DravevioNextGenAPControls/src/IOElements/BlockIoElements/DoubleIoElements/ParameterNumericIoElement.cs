using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dravevio.Tools.Common.Localization;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Core.BaseClasses;

namespace Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements
{
    public class ParameterNumericIoElement : NumericIoElement
    {
        public ParameterNumericIoElement()
        {
        }

        public ParameterNumericIoElement(string name, string shortName) : base(name, shortName)
        {
        }

        /// <summary>
        /// Wird aufgerufen, wenn das Element geladen wird.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Registered on every load and removed on unload, so repeated load/unload cycles never
            // stack duplicate click handlers.
            AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown));
        }

        /// <summary>
        /// Wird aufgerufen, wenn das Element entladen wird.
        /// </summary>
        protected override void OnUnloaded()
        {
            base.OnUnloaded();
            // A new delegate still removes the handler added on load, because delegates compare
            // equal by target and method.
            RemoveHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown));
        }

        /// <summary>
        /// Ruft den Namen des I/O-Elements ab.
        /// </summary>
        protected override string GetDefaultDisplayName()
        {
            return Dravevio.NextGenAP.Localization.Localization.GetString("Client_String_5712");
        }

        /// <summary>
        /// Ruft den kurzen Namen des I/O-Elements ab.
        /// </summary>
        protected override string GetDefaultShortName()
        {
            return Dravevio.NextGenAP.Localization.Localization.GetString("Client_String_5746");
        }

        /// <summary>
        /// Das Element, welches die Werte visualisiert.
        /// </summary>
        internal override UIElement ValueViewer => GetValueViewer();

        /// <summary>
        /// Gibt das Element zurück, welches die Werte visualisiert.
        /// </summary>
        protected override UIElement GetValueViewer()
        {
            Viewbox valueViewer;
            // Every mode other than Value falls back to the address view.
            if (DisplayMode == IoDisplayMode.Value)
            {
                valueViewer = ValueViewBox;
            }
            else
            {
                valueViewer = AddressViewBox;
            }
            // Only a TextBlock child gets recoloured; any other child is returned unchanged.
            TextBlock textView = valueViewer.Child as TextBlock;
            if (textView != null)
            {
                // FindResource throws if the key is not found; a resource that is not a Brush sets
                // the foreground to null.
                textView.Foreground = FindResource("coloring.value") as Brush;
            }
            return valueViewer;
        }
    }
}
