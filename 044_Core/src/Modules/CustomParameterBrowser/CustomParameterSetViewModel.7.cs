using System;
using Core.Lib.Interface;
using Core.Lib.BaseClass;
using Core.Lib.Framework;
using Core.Lib.Helpers;
using Core.Lib.Net;
using Core.Lib.Tasks;
using Core.Lib.TypeConverter;
using Core.Modules.ParameterBrowser.Controllers.Commands;
using Core.Modules.ParameterBrowser.Models;
using Core.Modules.ParameterBrowser.Views;

namespace Core.Modules.CustomParameterBrowser
{
    public partial class CustomParameterSetViewModel : IParameterBrowserDataSource, IDisposable
    {
    }
}
