/*
 * Holds two bindable settings for the graph host: the brush used to highlight diagram paths and a
 * window cache time. Each setter stores the value and raises a change notification.
 */
using System.Windows.Media;
using Dravevio.DriveUser.GraphHost.Settings.Views;
using Core.Lib.BaseClass;

namespace Dravevio.DriveUser.GraphHost.Settings.ViewModels
{
    public class GraphHostSettingsViewModel : ViewModelBase<GraphHostSettingsView>
    {
        private SolidColorBrush diagramPathHighlightColor;

        /// <summary>
        /// Not set by the constructor, so it starts at 0 until a binding or caller assigns it.
        /// </summary>
        private int windowCacheTime;

        /// <summary>
        ///     Конструктор по-умолчанию.
        /// </summary>
        /// <param name="view">
        ///     Представление, ассоциированное с данным модельным представлением.
        /// </param>
        public GraphHostSettingsViewModel(GraphHostSettingsView view) : base(view)
        {
            // The highlight brush starts as aqua, and the assignment goes through the property so
            // bindings are notified.
            DiagramPathHighlightColor = new SolidColorBrush(Colors.Aqua);
            
        }

        public SolidColorBrush DiagramPathHighlightColor
        {
            get
            {
                return diagramPathHighlightColor;
            }
            set
            {
                diagramPathHighlightColor = value;
                FirePropertyChanged(nameof(DiagramPathHighlightColor));
            }
        }

        public int WindowCacheTime
        {
            get
            {
                return windowCacheTime;
            }
            set
            {
                windowCacheTime = value;
                FirePropertyChanged(nameof(WindowCacheTime));
            }
        }

        public void HandleAccept()
        {}
    }
}
