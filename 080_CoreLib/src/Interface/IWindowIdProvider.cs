using System;

namespace Core.Lib.Interface
{
    /// <summary>
    /// Exposes the Guid the window manager uses to track a window.
    /// </summary>
    public interface IWindowIdProvider
    {
        Guid WindowId { get; }
    }
}
