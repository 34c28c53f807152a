using System.Windows;

namespace DCS880_Assistant.View.Components
{
    public class ListParameterValueSelectedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Group, Index and Value of the selected list entry, given by whoever raises the event.
        /// </summary>
        public int Group;

        public int Index;

        public int Value;

        public ListParameterValueSelectedEventArgs(RoutedEvent routedEvent, int group, int index, int value) : base(routedEvent)
        {
            Group = group;
            Index = index;
            Value = value;
        }
    }
}
