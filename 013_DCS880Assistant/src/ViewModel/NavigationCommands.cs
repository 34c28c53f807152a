/*
 * Bundles the back, cancel, next and fault-reset commands so a view model can hand them over as
 * one value.
 */
using Microsoft.Practices.Prism.Commands;

namespace DCS880_Assistant.ViewModel
{
    public struct NavigationCommands
    {
        public DelegateCommand Back { get; set; }
        public DelegateCommand Cancel { get; set; }
        public DelegateCommand Next { get; set; }
        public DelegateCommand ResetFault { get; set; }
    }
}
