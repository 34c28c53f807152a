namespace Core.Lib.ViewModel.Events;

using Microsoft.Practices.Prism.PubSubEvents;

/// <summary>
/// Define a custom pubsub event to request closing the view of a specified view model
/// </summary>
/// <seealso cref="PubSubEvent{DriveViewModelCloseRequestedEventArgs}"/>
public class DriveViewModelCloseRequestedEvent : PubSubEvent<DriveViewModelCloseRequestedEventArgs>
{
}

/// <summary>
/// Define a custom pubsub event to request closing the view of a specified view model
/// </summary>
/// <seealso cref="PubSubEvent{ViewModelCloseRequestEventArgs}"/>
public class ViewModelCloseRequestEvent : PubSubEvent<ViewModelCloseRequestEventArgs>
{
}
