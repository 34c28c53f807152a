using ActiproSoftware.Products.Docking;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Exceptions;
using Core.Lib.Interface;
using Core.Modules.OpcServer.GarrotroComm;
using Core.Modules.OpcServer.Wrapper;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using System;
using System.IO.Abstractions;
using System.Reflection;
using System.Resources;
using System.Windows;

namespace Core.Modules.OpcServer;

/// <summary>
/// Represents the module that handles communication via Opc-Server.
/// </summary>
public class OpcServerModule : IModule, IDisposable
{
	private readonly IUnityContainer container;
	private IFileSystem fileSystem;
	private IGlobalInfo globalInfo;
	private ICustomLogger logger;
	private IServer server;
	private IEventAggregator eventAggregator;

	/// <summary>
	/// Initializes a new instance of the <see cref="OpcServerModule"/> class.
	/// </summary>
	/// <param name="container">The unity container.</param>
	/// <param name="logger">The logging provider.</param>
	public OpcServerModule(IUnityContainer container, ICustomLogger logger, IGlobalInfo globalInfo, IFileSystem fileSystem, IEventAggregator eventAggregator)
	{
		this.container = container;
		this.logger = logger;
		this.globalInfo = globalInfo;
		this.fileSystem = fileSystem;
		this.eventAggregator = eventAggregator;
	}

    /// <summary>
    /// Disposes the instance
    /// </summary>
    public void Dispose()
    {
		// Detached before the server is released so a later application exit cannot call ShutDown
		// on this disposed instance, whose logger is null by then.
		Application.Current.Exit -= OnApplicationClosed;
        if (server != null)
        {
            server.ShutDown();
            // Not every IServer is disposable; only those that are get disposed after shutdown.
            if (server is IDisposable disposable)
            {
                disposable.Dispose();
            }
            server = null;
        }

        logger = null;
        fileSystem = null;
        globalInfo = null;
    }

	/// <summary>
	/// Loads the module.
	/// </summary>
	public void Initialize()
	{
		// Subscribed here and removed in Dispose, so shutdown on exit only runs while the module
		// is alive.
		Application.Current.Exit += OnApplicationClosed;

		// Once any Bluetooth device is added, the flag stays set for the module's lifetime and
		// exit no longer shuts the server down.
		eventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe((a) =>
		{
			bluetoothDeviceAdded = true;
		});

		server = CreateServer(InstanceContainer.ConnectionOptions);

		// CreateOpcServer returns null when DLL registration fails; nothing is registered then, so
		// resolving IServer later fails.
		if (server != null)
		{
			container.RegisterInstance(server);
		}
	}

	private bool bluetoothDeviceAdded = false;

	/// <summary>
	/// Shuts down the Server.
	/// </summary>
	public void ShutDown()
	{
		if (server != null)
		{
			server.ShutDown();
		}

		// This message is logged even when a server exists and was shut down.
		logger.Debug("Opc Server is null! Cannot unregister drive driver.");

		// Runs whether or not a server was created.
		Core.Utils.Installation.UnregisterDriveDa();
	}

	/// <summary>
	/// Creates a server that simulates the communication with a drive.
	/// </summary>
	/// <remarks>
	/// The server returns the content of some files as respond of read request (simple request response pattern
	/// without consideration of response duration).
	/// </remarks>
	/// <returns>The demo server instance.</returns>
	protected internal IServer CreateDemoServer()
	{
		string assemblyPath = fileSystem.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		// Relative to the executing assembly's folder, so the test data must be deployed beside
		// it.
		string testDataFolder = fileSystem.Path.Combine("Resources", "TestData");
		string filePath = fileSystem.Path.Combine(assemblyPath, testDataFolder);

		return new FakeOpcServerFromFile(container, logger, filePath);
	}

	/// <summary>
	/// Creates a server that provides no drives.
	/// </summary>
	/// <returns>The fake server instance.</returns>
	protected internal IServer CreateFakeServer()
	{
		return new FakeOpcServer(container, logger, new OpcDrive[0]);
	}

	/// <summary>
	/// Establishes an OPC connection and creates the communication server instance.
	/// </summary>
	/// <returns>The communication server instance.</returns>
	protected internal IServer CreateOpcServer()
	{
		try
		{
			// Connect runs inside the try so a registration failure during connection is shown to
			// the user instead of aborting module load.
			Wrapper.OpcServer server = container.Resolve<Wrapper.OpcServer>();
			server.Connect(true);
			return server;
		}
		catch (DllRegistrationFailedException ex)
		{
			MessageBox.Show(
				InstanceContainer.Localization.GetTranslation("Error installing opc communicator:\r\n") + ex.Message + InstanceContainer.Localization.GetTranslation("OpcRegistrationErrorHint"),
				InstanceContainer.Localization.GetTranslation("Drive communication"));
		}

		return null;
	}

	/// <summary>
	/// Establishes an OPC connection and creates the communication server instance.
	/// </summary>
	/// <returns>The communication server instance.</returns>
	protected internal IServer CreateGarrotroServer()
	{
		try
		{
			RegisterGarrotroCommunication();
			GarrotroServerUiDepend server = container.Resolve<GarrotroServerUiDepend>();
			return server;
		}
		catch (Exception e)
		{
			logger.Error(e.Message);
			logger.Error("The Startdrive must contain GarrotroCommWrapper.dll to use Garrotro.");
			// Any resolve failure is reported as the missing wrapper DLL; the original exception
			// is only logged, and throwing here fails Initialize.
			throw new Exception("The Startdrive must contain GarrotroCommWrapper.dll to use Garrotro.");
		}
	}

	/// <summary>
	/// The drive communication library's wrapper, its proxy and the channel originator the
	/// Garrotro server is built with, one each, unless registered already.
	/// </summary>
	private void RegisterGarrotroCommunication()
	{
		if (!container.IsRegistered<Core.Lib.Garrotro.IGarrotroWrapperProvider>())
			container.RegisterType<Core.Lib.Garrotro.IGarrotroWrapperProvider, Core.Lib.Garrotro.GarrotroWrapperProvider>(new Unity.Lifetime.ContainerControlledLifetimeManager());
		if (!container.IsRegistered<Core.Lib.Garrotro.IGarrotroWrapperProxy>())
			container.RegisterType<Core.Lib.Garrotro.IGarrotroWrapperProxy, Core.Lib.Garrotro.GarrotroWrapperProxy>(new Unity.Lifetime.ContainerControlledLifetimeManager());
		if (!container.IsRegistered<Core.Lib.Garrotro.IGarrotroChannelOriginator>())
			container.RegisterType<Core.Lib.Garrotro.IGarrotroChannelOriginator, Core.Lib.Garrotro.GarrotroChannelOriginator>(new Unity.Lifetime.ContainerControlledLifetimeManager());
	}

	/// <summary>
	/// Creates the communication server instance.
	/// </summary>
	/// <param name="connection">Connection type to open.</param>
	/// <returns>The communication server instance.</returns>
	protected internal IServer CreateServer(ConnectionEnum connection)
	{
		if (connection == ConnectionEnum.Demo)
		{
			return CreateDemoServer();
		}
		else if (connection == ConnectionEnum.Connect || connection == ConnectionEnum.Offline)
		{
			// A Program value other than the default selects OPC; the default selects Garrotro.
			// Connect and Offline take the same path.
			if (globalInfo.Program != default(ProgramType))
			{
				return CreateOpcServer();
			}
			else
			{
				return CreateGarrotroServer();
			}
		}
		else
		{
			// Every other connection mode gets a server with an empty drive list.
			return CreateFakeServer();
		}
	}

	private void OnApplicationClosed(object sender, ExitEventArgs e)
	{
		// With Bluetooth in use, the server is left running and the drive driver stays registered
		// on exit.
		if (bluetoothDeviceAdded || Properties.Settings.Default.BluetoothConnection)
		{
			return;
		}

		ShutDown();
	}
}
