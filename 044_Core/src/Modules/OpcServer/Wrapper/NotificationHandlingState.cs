namespace Core.Modules.OpcServer.Wrapper
{
  /// <summary>
  /// Exposed to the derived callback to allow the derived callback to control certain aspects
  /// of the OpcDataCallback.
  /// </summary>
  public sealed class NotificationHandlingState
  {
    /// <summary>
    /// This value indicates that the callback handler fnc is processing notifications.
    /// </summary>
    public const int Allow = 1;

    /// <summary>
    /// This value taken by the instance indicates that the callback handler fnc are  not processing notifications.
    /// </summary>
    public const int Deny = 0;

    /// <summary>
    /// Hide the following constructor.
    /// </summary>
    private NotificationHandlingState()
    {
    }
  }
}
