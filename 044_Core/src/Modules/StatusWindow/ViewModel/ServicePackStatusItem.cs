/*
 * Status-window item that keeps a ServicePackStatus, feeds each new value into the base class's
 * command switch, and builds its automation ID from the current value.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Core.Lib.Events.ServicePack;
using Microsoft.Practices.Prism.Commands;

namespace Core.Modules.StatusWindow.ViewModel
{
    public class ServicePackStatusItem : StatusDeviceItem
    {
        /// <summary>
        /// Holds the enum's default until Status is first set, and IsCommandEnabled stays false
        /// until then.
        /// </summary>
        private ServicePackStatus status;

        /// <summary>
        /// The fixed prefix plus the status as string.Format renders an enum gives an ID that
        /// changes with Status. The base KeyId is never used here.
        /// </summary>
        public override string AutomationId 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => string.Format("S_VACUUM_{0}", status); 
        }

        public ServicePackStatus Status
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => status;
            // Every status assignment rebuilds or clears the command, and only Required turns it on.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { status = value; IsCommandEnabled = (Status == ServicePackStatus.Required); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServicePackStatusItem() : base()
        {
        }
    }
}
