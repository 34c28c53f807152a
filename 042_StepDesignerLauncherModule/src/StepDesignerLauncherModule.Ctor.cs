using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Core.Utils.Interfaces;
using DRAVEVIO.DriveStartup.StepDesigner;
using DRAVEVIO.StepDesigner.Core.Api;
using Microsoft.Practices.Prism.Commands;
using Unity;
using Unity.Lifetime;

namespace StepDesignerLauncherModule
{
	public partial class StepDesignerLauncherModule
	{
		private IStepDesignerLauncher stepDesignerLauncher;
		private ILocalizationProvider languageService;
		private DelegateCommand<object> launchCommand;
		// The menu bar that holds the launch entry.
		private IMenuBar menuItem;
		private readonly IUsageAnalyticsCollector formDataPublisher;
		private readonly ILicenseProvider licenseProvider;

		/// <summary>
		/// Registers the designer module and its launcher in the shell's container (other parts
		/// resolve IStepDesignerLauncher there) and adds the launch entry to the Tools menu.
		/// </summary>
		public StepDesignerLauncherModule(IUnityContainer container, IMenuBar menuBar, ILicenseProvider licenseProvider, ILocalizationProvider languageService, IUsageAnalyticsCollector formDataPublisher)
			: base(container, "StepDesignerLauncherModule")
		{
			this.licenseProvider = licenseProvider;
			this.languageService = languageService;
			this.formDataPublisher = formDataPublisher;
			container.RegisterType<IStepDesignerModule, StepDesignerModule>(new ContainerControlledLifetimeManager());
			stepDesignerLauncher = new StepDesignerLauncher(container.Resolve<IStepDesignerModule>());
			container.RegisterInstance(stepDesignerLauncher);
			// Without a step designer licence the entry stays disabled and inactive.
			launchCommand = new DelegateCommand<object>(OnLaunch, o => IsLicensed(this.licenseProvider));
			SetCommandActive(launchCommand, IsLicensed(licenseProvider));
			languageService.LanguageChanging += OnLanguageChanging;
			menuItem = menuBar;
			menuBar?.Add(ModuleName, "/Localization/StepDesignerLauncherModule/LaunchStepDesigner", launchCommand, null, MenubarCategory.Tools, null);
		}
	}
}
