/*
 * Runs a parameter comparison window as a module that can be started and stopped. Start parses the
 * command-line arguments, may show a splash screen, and builds an Autofac container around the
 * module's logger and the Unity container. It then resolves the shell form and an app starter, and
 * shows the shell. After that, events on the form drive the work: Load closes the splash and
 * activates the window, Shown runs an optional load-and-compare step taken from the arguments, and
 * FormClosed tears everything down and raises ParameterComparerClosed. The form handlers read the
 * container and the arguments that Start sets, so Start must run first.
 */
namespace DRAVEVIO.ParameterComparer
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Threading;
	using System.Windows.Forms;

	using DRAVEVIO.ParameterComparer.Properties;

	using Autofac;
	using Autofac.Builder;

	using Bootstrap;

	using Commands;

	using DriveStartup.Commands;
	using DriveStartup.Controls;
	using DriveStartup.Parameters;
	using DriveStartup.ResourcesLib.Languages;
	using DriveStartup.Services;
	using DriveStartup.Services.Api;
	using DriveStartup.Utils;

	using Unity;

	public partial class ParameterComparerModule : IParameterComparerModule, IDisposable
	{
		private readonly IDSLoggerManager moduleLoggerManager;

		/// <summary>
		/// Built by CreateContainer during Start and released by CleanupContainer on close or
		/// Dispose, so it is null before Start and after cleanup.
		/// </summary>
		private IContainer container;
		private bool disposed;
		private ParameterComparerShell parameterComparerShell;
		private IUnityContainer unityContainer;
		/// <summary>
		/// Null when ComparerArguments throws while parsing; the exception is logged in
		/// CreateStartupParameters.
		/// </summary>
		private ComparerArguments startupParameters;

		public ParameterComparerModule(IUnityContainer unity)
		{
			unityContainer = unity;
			moduleLoggerManager = new DSLoggerManager("ParameterComparerModule.log", Resources.ParameterComparer, new System.IO.Abstractions.FileSystem());
		}

		public event EventHandler ParameterComparerClosed;

		public bool IsDisposed => disposed;

		public IDSLoggerManager LoggerManager => moduleLoggerManager;

		/// <summary>
		/// Returns true without asking when no live shell exists. Otherwise it asks the user to
		/// confirm closing and returns false on Cancel.
		/// </summary>
		public bool DisplayReLaunchWarning()
		{
			if (parameterComparerShell == null || parameterComparerShell.IsDisposed)
			{
				return true;
			}

			DialogResult dialogResult = MessageBox.Show(
				parameterComparerShell,
				Translator.Translate("INFMSG_CLOSE_WARNING"),
				Translator.Translate("INFMSG_CLOSE_TITLE"),
				MessageBoxButtons.OKCancel);
			if (dialogResult == DialogResult.OK || dialogResult == DialogResult.Yes)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The disposed flag makes repeated calls do nothing. The shell's handlers are detached and
		/// the form is disposed before the container that created it.
		/// </summary>
		public void Dispose()
		{
			if (!disposed)
			{
				CleanupShell();
				CleanupContainer();
				unityContainer = null;
				disposed = true;
			}
		}

		public void Start(string[] args)
		{
			moduleLoggerManager.LogRuntimeInfo();

			startupParameters = CreateStartupParameters(args);
			moduleLoggerManager.LogInformation("Starting with parameters: {0}", startupParameters);

			// The splash screen is shown before the slower container build and closes when the
			// shell loads; the launcher's -noSplashScreen option leaves it out.
			if (startupParameters?.NoSplashScreen() != true)
			{
				ShowSplashScreen();
			}

			// The container must exist before the shell can be resolved. Building it also sets the
			// UI language.
			CreateContainer();

			parameterComparerShell = container.Resolve<ParameterComparerShell>();

			var appStarter = container.Resolve<IAppStarter>();
			appStarter.Start();

			// Removing each handler before adding it keeps every handler subscribed at most once.
			parameterComparerShell.Shown -= OnFormShown;
			parameterComparerShell.Shown += OnFormShown;
			parameterComparerShell.Load -= OnFormLoad;
			parameterComparerShell.Load += OnFormLoad;
			parameterComparerShell.FormClosed -= OnFormClosed;
			parameterComparerShell.FormClosed += OnFormClosed;
			parameterComparerShell.Show();
		}

		public void Stop()
		{
			if (parameterComparerShell != null && !parameterComparerShell.IsDisposed)
			{
				parameterComparerShell.Close();
			}
		}

		/// <summary>
		/// Setting the field to null lets a later Dispose or Stop skip the shell once the
		/// FormClosed path has already cleaned it up.
		/// </summary>
		private void CleanupShell()
		{
			if (parameterComparerShell != null)
			{
				parameterComparerShell.FormClosed -= OnFormClosed;
				parameterComparerShell.Shown -= OnFormShown;
				parameterComparerShell.Load -= OnFormLoad;
				parameterComparerShell.Dispose();
				parameterComparerShell = null;
			}
		}

		private void CleanupContainer()
		{
			if (container != null)
			{
				container.Dispose();
				container = null;
			}
		}

		private IParameterSource GetParameterSourceByTypeName(string sourceTypeName)
		{
			IEnumerable<IParameterSource> parameterSources = container.Resolve<IEnumerable<IParameterSource>>();
			// Matches on the short name of each source's runtime type. The first match wins, and
			// the result is null when no registered source matches.
			return parameterSources.FirstOrDefault(src => src.GetType().Name == sourceTypeName);
		}

		private ComparerArguments CreateStartupParameters(string[] args)
		{
			ComparerArguments startupParameters;

			try
			{
				// Any parsing exception is caught, logged, and turned into a null result.
				startupParameters = new ComparerArguments(args);
			}
			catch (Exception ex)
			{
				moduleLoggerManager.LogError(ex);
				return null;
			}

			return startupParameters;
		}

		private void CreateContainer()
		{
			var builder = new ContainerBuilder();
			// ExternallyOwned keeps Autofac from disposing the logger and the Unity container when
			// the module's container is disposed, because both outlive it.
			builder.RegisterInstance(moduleLoggerManager).ExternallyOwned();
			builder.RegisterInstance(unityContainer).ExternallyOwned();
			builder.RegisterModule(new ParameterComparerBootstraper(moduleLoggerManager, startupParameters.StepDefinitionFileValidation.Value));

			container = builder.Build(ContainerBuildOptions.None);

			SetApplicationLanguage();
		}

		/// <summary>
		/// Closing the window frees the shell and the container before listeners are told. A later
		/// Dispose then finds both null and only clears the Unity field and sets the flag.
		/// </summary>
		private void OnFormClosed(object sender, FormClosedEventArgs e)
		{
			CleanupShell();
			CleanupContainer();

			if (ParameterComparerClosed != null)
			{
				ParameterComparerClosed(sender, new EventArgs());
			}
		}

		private void OnFormLoad(object sender, EventArgs e)
		{
			CloseSplashScreen();
			ActivateForm();
		}

		private void CloseSplashScreen()
		{
			if (SplashScreen.IsVisible)
			{
				SplashScreen.CloseForm();
			}
		}

		private void ActivateForm()
		{
			parameterComparerShell.Activate();
		}

		/// <summary>
		/// Runs the startup action only after the form is visible.
		/// </summary>
		private void OnFormShown(object sender, EventArgs e)
		{
			Action action = GetAction();
			if (action != null)
			{
				action();
			}
		}

		/// <summary>
		/// Starts from an action that does nothing. The action is replaced only when both source
		/// and target type names are given and both resolve to registered sources. For example, if
		/// the source type resolves but the target type does not, the mismatch is logged and the
		/// no-op is returned. Each matched source is loaded right here whenever its location was
		/// supplied.
		/// </summary>
		private Action GetAction()
		{
			Action action = () => { };

			if (startupParameters.HasSourceDataSourceType() && startupParameters.HasTargetDataSourceType())
			{
				IParameterSource sourceParamSource = GetParameterSourceByTypeName(startupParameters.SourceDataSourceType);
				IParameterSource targetParamSource = GetParameterSourceByTypeName(startupParameters.TargetDataSourceType);
				if (sourceParamSource == null || targetParamSource == null)
				{
					moduleLoggerManager.LogInformation("No registered parameter source matches: {0}, {1}", startupParameters.SourceDataSourceType, startupParameters.TargetDataSourceType);
					return action;
				}

				if (startupParameters.HasSourceDataSource())
				{
					sourceParamSource.Load(startupParameters.SourceDataSource);
				}

				if (startupParameters.HasTargetDataSource())
				{
					targetParamSource.Load(startupParameters.TargetDataSource);
				}

				action = () =>
					{
						// Runs inside the action, after the shell has been shown. The comparison
						// uses both locations and both providers. Filtering, when it is requested,
						// follows within the same action, and the shell then displays the filter
						// text.
						container.Resolve<LoadAndCompareCommand>().Execute(
							new LoadAndCompareCommandArgument
							{
								SourceUrl = startupParameters.SourceDataSource,
								SourceProvider = sourceParamSource,
								TargetUrl = startupParameters.TargetDataSource,
								TargetProvider = targetParamSource
							});

						if (startupParameters.HasFilter())
						{
							container.Resolve<FilterParametersCommand>().Execute(
								new FilterParametersCommandArgument
								{
									Value = startupParameters.Filter,
								});
							parameterComparerShell.Filter = startupParameters.Filter;
						}
					};
			}

			return action;
		}

		/// <summary>
		/// Forces English on the current thread's UI culture and as the default application
		/// language. The Translator's culture changes only if the service returns a language with a
		/// culture. Any exception is logged and swallowed, so startup goes on.
		/// </summary>
		private void SetApplicationLanguage()
		{
			try
			{
				Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en");
				var applicationLanguageService = container.Resolve<IApplicationLanguageService>();
				if (applicationLanguageService == null)
				{
					return;
				}

				var applicationLanguage = new ApplicationLanguage(CultureInfo.GetCultureInfo("en"), "English", "English", true);
				applicationLanguageService.SetDefaultApplicationLanguage(new ApplicationLanguageSourceItem(applicationLanguage));

				var defaultApplicationLanguage = applicationLanguageService.GetDefaultApplicationLanguage();
				if (defaultApplicationLanguage == null || defaultApplicationLanguage.CultureInfo == null)
				{
					return;
				}

				Translator.CurrentCultureInfo = defaultApplicationLanguage.CultureInfo;
			}
			catch (Exception ex)
			{
				moduleLoggerManager.LogError(ex);
			}
		}

		private void ShowSplashScreen()
		{
			// The splash has empty titles and shows only a background image.
			var visualProperties = new SplashScreen.VisualProperties
			{
				MainTitle = string.Empty,
				SubTitle = string.Empty,
				BackGroundImage = Resources.GetImage5()
			};
			SplashScreen.ShowSplashScreen(visualProperties);
		}
	}
}
