/*
 * Builds OPC DA item definitions and registers them with a server's item manager, keeping the
 * server handles and per-item error codes from the last registration. The CreateOpcItemDefs
 * overloads all lead to the array form, which pairs each address with a format and gives each item
 * the next client handle. Register passes the definitions to AddItems and reads the error codes
 * first; only if none is reported does it read the result block into server handles. Unregister
 * removes those handles and then resets both arrays, so it only has work to do after a successful
 * Register.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.Interface;
using OpcRcw.Da;

namespace Core.Modules.OpcServer.Wrapper
{
	internal class OpcItemsRegister : IOpcItemsRegister
	{
		private static readonly IOpcItemsRegister empty = new OpcItemsEmptyRegister();

		private readonly IOPCItemMgt _itemMgt;

		private readonly ICustomLogger _logger;

		private readonly IOpcAccessor _opcAccessor;

		private readonly IStructToPointerManager _structToPointerManager;

		/// <summary>
		/// Per-item result codes from the most recent AddItems, in the same order as the items
		/// given to Register; empty before that and after Unregister.
		/// </summary>
		private int[] _errors;

		/// <summary>
		/// Server handles in the order of the registered items; Unregister passes them to
		/// RemoveItems and then clears them.
		/// </summary>
		private int[] _serverHandles;

		/// <summary>
		/// 	Initializes a new instance of the <see cref="OpcItemsRegister" /> class.
		/// </summary>
		/// <param name="logger">
		/// 	The logger.
		/// </param>
		/// <param name="opcAccessor">
		/// 	The opc accessor.
		/// </param>
		/// <param name="structToPointerManager">
		/// 	The struct to pointer manager.
		/// </param>
		/// <param name="itemMgt">
		/// 	The item MGT.
		/// </param>
		public OpcItemsRegister(ICustomLogger logger, IOpcAccessor opcAccessor, IStructToPointerManager structToPointerManager, IOPCItemMgt itemMgt)
		{
			_logger = logger;
			_opcAccessor = opcAccessor;
			_structToPointerManager = structToPointerManager;
			_itemMgt = itemMgt;

			Errors = new int[0];
			_serverHandles = new int[0];
		}

		public static IOpcItemsRegister Empty => empty;

		public int[] Errors
		{
			get => _errors;
			private set => _errors = value;
		}

		/// <inheritdoc />
		public bool IsInitialized => _itemMgt != null;

		public int[] ServerHandles
		{
			get => _serverHandles;
			private set => _serverHandles = value;
		}

		/// <inheritdoc />
		public OPCITEMDEF[] CreateOpcItemDefs(string opcAddress, bool active, OPC_COM_VARENUM format, int firstClientHandle = 0)
		{
			return CreateOpcItemDefs(new[] {opcAddress}, active, format, firstClientHandle);
		}

		/// <inheritdoc />
		public OPCITEMDEF[] CreateOpcItemDefs(string[] opcAddresses, bool active, OPC_COM_VARENUM format, int firstClientHandle = 0)
		{
			if (opcAddresses == null)
			{
				return Array.Empty<OPCITEMDEF>();
			}

			// Repeating the single format once per address makes the lengths equal, so the
			// per-item overload's length check always passes.
			var formats = Enumerable.Repeat(format, opcAddresses.Length).ToArray();
			return CreateOpcItemDefs(opcAddresses, formats, active, firstClientHandle);
		}

		/// <inheritdoc />
		public OPCITEMDEF[] CreateOpcItemDefs(
			string[] opcAddresses,
			OPC_COM_VARENUM[] formats,
			bool active,
			int firstClientHandle = 0)
		{
			if (opcAddresses == null || formats == null)
			{
				return Array.Empty<OPCITEMDEF>();
			}

			// Mismatched lengths give an empty array instead of a partial pairing.
			if (opcAddresses.Length != formats.Length)
			{
				return Array.Empty<OPCITEMDEF>();
			}

			var itemList = new List<OPCITEMDEF>();

			// Client handles count up from firstClientHandle; for example, three addresses with
			// firstClientHandle 5 get handles 5, 6 and 7.
			for (var i = 0; i < opcAddresses.Length; i++)
			{
				// Create Instance of the OPCITEMDEF struct
				var oPCITEMDEF = new OPCITEMDEF
				{
					// add the item info
					szItemID = opcAddresses[i],
					// set the item active state
					bActive = active ? 1 : 0,
					// set the requested data type
					vtRequestedDataType = (short)formats[i],
					// specify the client handle
					hClient = firstClientHandle++
				};

				// set leave access path empty so server uses default
				oPCITEMDEF.szAccessPath = null;

				itemList.Add(oPCITEMDEF);
			}

			return itemList.ToArray();
		}

		/// <inheritdoc />
		public bool Register(OPCITEMDEF[] items)
		{
			if (IsInitialized == false)
			{
				_logger.Debug("Trying to remove removed items. Skipping");
				return false;
			}

			if (items == null)
			{
				_logger.Debug("No items to register. Skipping");
				return false;
			}

			IntPtr pResults = IntPtr.Zero;
			IntPtr pErrors = IntPtr.Zero;

			try
			{
				// AddItems hands back unmanaged result and error arrays through these two
				// pointers.
				_itemMgt.AddItems(items.Length, items, out pResults, out pErrors);
			}
			catch (Exception exc)
			{
				_logger.Error(string.Format("Failed to add items to the server: {0}", exc));
				return false;
			}

			// If any error is reported, Register returns false before ServerHandles is touched, so
			// it keeps its previous value.
			Errors = _opcAccessor.GetErrors(ref pErrors, items.Length);

			if (_opcAccessor.IsErrorReturned(Errors, true))
			{
				return false;
			}

			try
			{
				ServerHandles = GetServerHandles(pResults, items.Length);
			}
			catch (Exception exc)
			{
				_logger.Error(string.Format("Failed to register items with the server: {0}", exc));
				return false;
			}

			// ReadArray may yield null, and the null-conditional Select in GetServerHandles passes
			// that through to here.
			if (ServerHandles == null)
			{
				return false;
			}

			return ServerHandles.Length != 0;
		}

		/// <inheritdoc />
		public bool Unregister()
		{
			if (IsInitialized == false)
			{
				_logger.Debug("Trying to remove removed items. Skipping");
				return false;
			}

			try
			{
				// With nothing registered there is nothing to remove, but the finally block still
				// resets both arrays.
				if (ServerHandles == null || ServerHandles.Length == 0)
				{
					return false;
				}

				IntPtr pErrors;
				_itemMgt.RemoveItems(ServerHandles.Length, ServerHandles, out pErrors);

				// The removal error codes are read but not stored, and the method returns true
				// whenever RemoveItems does not throw.
				_opcAccessor.GetErrors(ref pErrors, ServerHandles.Length);

				return true;
			}
			catch (Exception error)
			{
				_logger.Error(string.Format("Exception occured while removing items: {0}", error));
				return false;
			}
			finally
			{
				// This runs on every path, including the early return and the exception path, so
				// the handles are forgotten even when removal fails.
				ServerHandles = new int[0];
				Errors = new int[0];
			}
		}

		private int[] GetServerHandles(IntPtr pResults, int count)
		{
			// Reads count OPCITEMRESULT structs from the unmanaged result block and keeps only
			// each item's hServer.
			var specifiedItems = _structToPointerManager.ReadArray<OPCITEMRESULT>(pResults, count);
			return specifiedItems?.Select(x => x.hServer).ToArray();
		}
	}
}
