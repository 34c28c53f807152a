using System.Windows;

namespace DCS880_Assistant.View.Components
{
    public class ListParameterValueSelectedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Group, Index and Value are filled in by whoever raises the event; they default to zero.
        /// </summary>
        public int Group;

        public int Index;

        public int Value;
    }
}
