/*
 * Gives WPF adorners an automation peer so UI Automation clients can find them; derived adorners
 * get the peer by inheriting from this base class.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Documents;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract.Automation;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract
{
    public abstract class AccessableAdorner : Adorner
    {
        protected AccessableAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        /// <summary>
        /// Each derived adorner gets this generic peer unless it overrides the method, and the peer
        /// then reports the concrete subclass's type name.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
            => new AccessableAdornerAutomationPeer(this);
    }
}
