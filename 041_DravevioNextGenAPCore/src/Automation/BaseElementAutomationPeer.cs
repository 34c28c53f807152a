/*
 * A UI Automation peer that presents a BaseElement to accessibility clients as a custom control
 * element. It answers bounds, automation id, class name, name and clickable point queries straight
 * from the owner's own properties.
 */
using Dravevio.NextGenAP.Core.BaseClasses;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation.Peers;

namespace Dravevio.NextGenAP.Core.Automation
{
    public partial class BaseElementAutomationPeer : GenericRootAutomationPeer
    {
        /// <summary>
        /// Kept with its BaseElement type so the overrides can read Bounds, Id, X and Y without
        /// casting the base owner.
        /// </summary>
        private readonly BaseElement ownerElement;

        public BaseElementAutomationPeer(BaseElement owner) : base(owner)
        {
            ownerElement = owner;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Custom;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Rect GetBoundingRectangleCore()
        {
            return ownerElement.Bounds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetAutomationIdCore()
        {
            return ownerElement.Id.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetClassNameCore()
        {
            return ownerElement.GetType().Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetNameCore()
        {
            // The name is the same string as the class name, so elements of one type share a name
            // and differ only by automation id.
            return ownerElement.GetType().Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Point GetClickablePointCore()
        {
            // The clickable point is the element's X and Y origin, not the centre of Bounds.
            return new Point(ownerElement.X, ownerElement.Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool IsControlElementCore()
        {
            return true;
        }
    }
}
