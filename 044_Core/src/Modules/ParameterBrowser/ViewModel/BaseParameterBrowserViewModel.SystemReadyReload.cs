/*
 * Watches the serial connection's IsOpen property: when it changes and the model is already
 * initialized, model data is cleared through the dispatcher and parameters are reloaded, while
 * ReloadModel runs the cancellable model load behind a progress display.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.Modules.ParameterBrowser.UserSets;
using Core.Modules.ParameterBrowser.Views;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using GarrotroCommWrapper;
using System;
using System.ComponentModel;
using System.IO.Abstractions;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using static Core.Lib.FileAccessService.ExportFileService;
using static Core.Lib.FileAccessService.FileOperationHelper;
using Point = System.Windows.Point;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    public abstract partial class BaseParameterBrowserViewModel : BaseViewModel, IBaseParameterBrowserViewModel, IParameterBrowserDataSource
    {
        /// <summary>
        /// Being async void, the event raiser does not wait for the reload to finish.
        /// </summary>
        private async void SystemReady_BasePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other property, or a null argument, do nothing.
            if (e != null && e.PropertyName == nameof(IUsbSerialService.IsOpen))
            {
                if (IsModelInitialized())
                {
                    // Clearing is requested before the reload is awaited, so the reload follows
                    // the cleared data.
                    DispatcherProxy.Invoke(() => ClearModelData());

                    await ReloadParametersAsync();
                }
            }
        }
        private async Task ReloadModel()
        {
            // The title argument is empty and the message is the translated loading-parameters
            // text.
            await ActionWithProgressProvider.ProgressWithCancellation(LoadModelWithCancellation, string.Empty, LocalizationProvider.GetTranslation(TranslationConstants.LoadingParameters), false, false, true);
        }
    }
}
