using System;
using Core.Lib.Interface;
using Core.Lib.BaseClass;
using Core.Modules.ParameterBrowser.Views;

namespace Core.Modules.CustomParameterBrowser
{
    public partial class CustomParameterSetViewModel : IParameterBrowserDataSource, IDisposable
    {
    }
}
