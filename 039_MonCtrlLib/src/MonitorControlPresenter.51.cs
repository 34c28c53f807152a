using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Core.Lib;
using Core.Lib.UserControls.MessageWindowServices;
using Monitor.Data.Helper;

// ReSharper disable once CheckNamespace
namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
    }
}
