namespace Datalogger
{
  using Core.Lib.Interface;
  using Microsoft.Practices.Prism.PubSubEvents;
  using Unity;

  // The module's constructor and the members its body reads (event aggregator, drive service, the
  // navigation entry's current name), written from their use in DataloggerModule.cs.
  public partial class DataloggerModule
  {
    private readonly IEventAggregator _eventAggregator;
    private readonly IDriveService _driveService;
    private string _navigationItemName;

    public DataloggerModule(IUnityContainer container, ILocalizationProvider localizationProvider,
      IDriveNavigationRegisterCallback driveNavigationRegisterCallback, IWindowActivator windowActivator,
      IIconService iconService, IEventAggregator eventAggregator, IDriveService driveService)
      : base(container, localizationProvider, driveNavigationRegisterCallback, windowActivator, iconService, "DataloggerModule")
    {
      _eventAggregator = eventAggregator;
      _driveService = driveService;
    }
  }
}
