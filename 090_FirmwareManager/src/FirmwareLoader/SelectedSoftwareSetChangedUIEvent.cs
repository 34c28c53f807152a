/*
 * Prism event whose payload is the generic IdentifiableEventArgs, which here carries a
 * SoftwareSetInfo model to subscribers.
 */
using Core.Lib.Events;
using Core.Lib.UnicosLoader.Models;
using Microsoft.Practices.Prism.PubSubEvents;

namespace FirmwareManager.FirmwareLoader
{
    public class SelectedSoftwareSetChangedUIEvent : PubSubEvent<IdentifiableEventArgs<SoftwareSetInfo>>
    {
    }
}
