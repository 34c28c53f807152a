using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Core.Lib;
using Core.Lib.UserControls.MessageWindowServices;

// ReSharper disable once CheckNamespace
namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
    }
}
