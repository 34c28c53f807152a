using Core.Lib.Interface;
using Unity;
using OpcRcw.Da;

namespace Core.Modules.OpcServer.Wrapper
{
	/// <summary>
	/// Resolves the accessor and pointer manager from the container for each new register.
	/// </summary>
	internal class OpcItemsRegisterFactory : IOpcItemsRegisterFactory
	{
		private readonly ICustomLogger _logger;

		private IUnityContainer _unityContainer;

        /// <summary>
		/// 	Initializes a new instance of the <see cref="OpcItemsRegisterFactory" /> class.
		/// </summary>
		/// <param name="unityContainer">
		/// 	The unity container.
		/// </param>
		/// <param name="logger">
		/// 	Logger instance to pass to <see cref="OpcItemsRegister" />.
		/// </param>
		public OpcItemsRegisterFactory(IUnityContainer unityContainer, ICustomLogger logger)
		{
			_unityContainer = unityContainer;
			_logger = logger;
		}

		/// <inheritdoc />
		public IOpcItemsRegister Create(IOPCItemMgt itemMgt)
		{
			// A null item manager never throws; callers get the shared empty register and can
			// check IsInitialized.
			if (itemMgt == null)
			{
				_logger.Warn($"Attempting the grab OPC item manager, but it's unavailable.");
				return OpcItemsRegister.Empty;
			}

			// Each call builds a new register, so its handles are separate from other registers.
			return new OpcItemsRegister(_logger, 
                _unityContainer.Resolve<IOpcAccessor>(),
                _unityContainer.Resolve<IStructToPointerManager>(),
				itemMgt);
		}
	}
}
