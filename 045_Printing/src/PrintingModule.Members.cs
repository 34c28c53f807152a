using Core.Lib.BaseClass;
using Microsoft.Practices.Prism.PubSubEvents;
using Printing.ViewModel;
using Unity;

namespace Printing
{
    /// <summary>
    /// The module's constructor and the members Initialize, LaunchPrint and ShutDown use (written from them).
    /// </summary>
    public partial class PrintingModule
    {
        private PrintingModuleViewModel viewModel;

        public PrintingModule(IUnityContainer container)
            : base(container, "PrintingModule")
        {
        }

        private IUnityContainer TheContainer => Container;

        private IEventAggregator TheEventAggregator => EventAggregator;
    }
}
