namespace FirmwareManager.FirmwareLoader;

using Core.Lib.Events;

using JetBrains.Annotations;

using Microsoft.Practices.Prism.PubSubEvents;


/// <summary>The enable view request event.</summary>
/// <seealso cref="PubSubEvent" />
[UsedImplicitly]
[PublicAPI]
public class EnableViewRequestEvent : PubSubEvent<IdentifiableEventArgs<bool>>
{
}
