namespace MonCtrlLib;

using System;

/// <summary>
///     Provides the Presenter Behavior Logic for the <see cref="MonitorControl" />.
///     See Model-View-Presenter (MVP) pattern for additional information.
/// </summary>
public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
{
}
