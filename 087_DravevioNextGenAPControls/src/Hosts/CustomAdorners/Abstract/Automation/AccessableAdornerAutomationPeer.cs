/*
 * Exposes an adorner to UI Automation as an always enabled custom control element whose automation
 * id, class name and name all come from the owner's runtime type name.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract.Automation
{
    public class AccessableAdornerAutomationPeer : GenericRootAutomationPeer
    {
        /// <summary>
        /// Kept so the Core overrides can read the owner's runtime type.
        /// </summary>
        private readonly UIElement adorner;

        public AccessableAdornerAutomationPeer(UIElement owner)
            : base(owner)
        {
            this.adorner = owner;
        }

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Custom;
        /// <summary>
        /// Uses the concrete type name, so two adorners of the same type report the same automation
        /// id.
        /// </summary>
        protected override string GetAutomationIdCore() => this.adorner.GetType().Name;
        protected override string GetClassNameCore() => this.adorner.GetType().Name;
        protected override string GetNameCore() => this.adorner.GetType().Name;
        protected override bool IsControlElementCore() => true;
        protected override bool IsEnabledCore() => true;
    }
}
