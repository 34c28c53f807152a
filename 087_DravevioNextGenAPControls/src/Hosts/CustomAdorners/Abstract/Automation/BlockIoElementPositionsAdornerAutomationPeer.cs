/*
 * Adds the read-only UI Automation Value pattern to an adorner's peer and reports the adorner's
 * available position count as a string.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract.Automation
{
    public class BlockIoElementPositionsAdornerAutomationPeer : AccessableAdornerAutomationPeer, IValueProvider
    {
        private readonly UIElement positionsAdorner;

        public BlockIoElementPositionsAdornerAutomationPeer(UIElement owner)
            : base(owner)
        {
            this.positionsAdorner = owner;
        }

        /// <summary>
        /// Returns this peer itself for Value requests; every other pattern falls through to the
        /// base peer.
        /// </summary>
        public override object GetPattern(PatternInterface patternInterface)
        {
            if (patternInterface == PatternInterface.Value)
                return this;

            return base.GetPattern(patternInterface);
        }

        public void SetValue(string value) { }
        /// <summary>
        /// The cast expects the owner to be an IoElementPositionsAdorner, and any other owner
        /// throws InvalidCastException here; a count of 3 reads as "3".
        /// </summary>
        public string Value => ((IoElementPositionsAdorner)this.positionsAdorner).AvailablePositionsCount.ToString();
        public bool IsReadOnly => true;
    }
}
