/*
 * Keeps, per real drive identifier, a list of NodesConnection pairs that link a started virtual
 * drive node to a drive node seen on the user-set server. Enabling starts virtual drives through
 * the instances manager, makes the server reconnect, and pairs the new nodes with server nodes not
 * yet claimed by another entry. Disabling or closing disables and then closes the drives, removes
 * entries and disconnects the server once nothing remains. Drive and parameter lookups go by index
 * through the stored pairs, and the running flag and series count are both read from the same
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using Core.Bluetooth;
using Core.Interfaces;
using Core.Lib.Interface;
using Unity;

namespace Core.Modules.ParameterBrowser.UserSets
{
	internal class VirtualUserSetsManager : IVirtualUserSetsManager, IDisposable
	{
		private readonly ICustomLogger          logger;
		private          List<string>           _uniqTypes;
		private          bool                   _isDisposed;
		private          IDriveFileSystem       _fileSystem;
		/// <summary>
		/// Each key maps to its ordered pairs; the running state, the free-node check and the index
		/// lookups are all derived from this map.
		/// </summary>
		private          Dictionary<string, List<NodesConnection>>         _virtualNodesRegistry;
		private          IVirtualDriveInstancesManager        _virtualDriveInstancesManager;
		private          IBluetoothConnection              _bluetoothConnection;
		private          IGarrotroServer                      _userSetServer;

		/// <summary>
		/// The server is the one registered under the name VDGarrotroServer. A file system, when
		/// supplied, is pointed at that same server so that both work against one connection.
		/// </summary>
		public VirtualUserSetsManager(ICustomLogger logger, IDriveFileSystem driveFileSystem, IVirtualDriveInstancesManager virtualDriveInstancesManager, [Dependency("VDGarrotroServer")] IGarrotroServer server, IBluetoothConnection bluetoothConnection)
		{
			this.logger = logger;
			_virtualNodesRegistry = new Dictionary<string, List<NodesConnection>>();
			_virtualDriveInstancesManager = virtualDriveInstancesManager;
			_bluetoothConnection = bluetoothConnection;
			UserSetServer = server;
			
			if (driveFileSystem is { })
			{
				_fileSystem = driveFileSystem;
				_fileSystem.SetServer(server);
			}
		}

		
		public bool IsAnyUserSetRunning
		{
			get {
				// A null registry makes the lifted comparison false instead of throwing; the count
				// is of real drives, not of virtual nodes.
				return _virtualNodesRegistry?.Count > 0;
			}
		}

		
		public int UserSetSeriesCount
		{
			get {
				return _virtualNodesRegistry?.Count ?? 0;
			}
		}
		
		public IGarrotroServer UserSetServer
		{
			get { return _userSetServer; }
			private set { _userSetServer = value; }
		}

		public async Task<bool> CloseAllVirtualUserSets()
		{
			logger.Debug("CloseAllVirtualUserSets");

			try
			{
				if (_virtualNodesRegistry != null)
				{
					// Distinct makes sure a virtual node listed under more than one key is
					// disabled and closed only once. Disabling comes before closing here and in
					// every other stop path.
					var virtualRegisteredNodes = _virtualNodesRegistry.SelectMany(x => x.Value).Select(x => x.Virtual).Distinct();

					if (virtualRegisteredNodes.Count() > 0)
					{
						await _virtualDriveInstancesManager.DisableDrivesAsync(virtualRegisteredNodes);
						await _virtualDriveInstancesManager.CloseDrivesAsync(virtualRegisteredNodes);

						// The server is disconnected only when there were nodes to stop, but the
						// registry is emptied in either case.
						UserSetServer.Disconnect();
					}

					_virtualNodesRegistry.Clear();

					return true;
				}
				else
				{
					return false;
				}
			}
			catch (Exception e)
			{
				// Even on failure the registry is emptied, so the manager reports nothing running
				// afterwards.
				_virtualNodesRegistry.Clear();
				logger.Error(e.ToString());
				return false;
			}
		}

		public async Task<bool> DisableVirtualUserSets(string realDriveIdentifier)
		{
			if (_virtualNodesRegistry == null) return false;
			if (string.IsNullOrEmpty(realDriveIdentifier)) return false;
			
			if (!_virtualNodesRegistry.ContainsKey(realDriveIdentifier)) return false;
			
			try
			{
				logger.Debug("DisableVirtualUserSets: " + realDriveIdentifier);
				
				// Remaining nodes are worked out and materialised before the entry is removed.
				// Except also drops duplicates. For example, sets A=[1,2] and B=[3]: disabling A
				// leaves [3], a count of 1.
				var allVirtualNodes = _virtualNodesRegistry.SelectMany(x => x.Value).Select(x => x.Virtual);
				var expiredVirtualNodes = _virtualNodesRegistry[realDriveIdentifier].Select(x => x.Virtual);
				var remainingVirtualNodes = allVirtualNodes.Except(expiredVirtualNodes).ToList();

				try
				{
					// Errors from stopping drives are logged and swallowed, so the entry is still
					// removed below.
					await _virtualDriveInstancesManager.DisableDrivesAsync(expiredVirtualNodes);
					await _virtualDriveInstancesManager.CloseDrivesAsync(expiredVirtualNodes);
				}
				catch (Exception e)
				{
					logger.Error(e.ToString());
				}
				
				_virtualNodesRegistry.Remove(realDriveIdentifier);
				
				// With no nodes left, the server is disconnected. Otherwise success depends on the
				// server settling at exactly the remaining node count.
				if (remainingVirtualNodes.Count == 0)
				{
					logger.Debug("DisableVirtualUserSets: " + remainingVirtualNodes.Count);
					UserSetServer.Disconnect();
					return true;
				}
				else
				{
					return CheckDriveCount(remainingVirtualNodes.Count, 2);
				}
			}
			catch (Exception e)
			{
				_virtualNodesRegistry.Remove(realDriveIdentifier);
				logger.Error(e.ToString());
				return false;
			}
		}

		public async Task<bool> EnableVirtualUserSets(string realDriveIdentifier, string virtualDriveType, int count)
		{
			logger.Debug("EnableVirtualUserSets: " + realDriveIdentifier + " | " + virtualDriveType + " | " + count);
			
			RunVirtualDrivesResult runVirtualDrivesResult = await _virtualDriveInstancesManager.RunVirtualDrivesAsync(virtualDriveType, count);
			
			if (runVirtualDrivesResult == RunVirtualDrivesResult.Failed)
			{
				logger.Debug("EnableVirtualUserSets run virtual drives failed");
				return false;
			}

			// An empty node list means no virtual drive started, so nothing is registered.
			if (runVirtualDrivesResult != null && runVirtualDrivesResult.Nodes.Count == 0)
			{
				logger.Debug("EnableVirtualUserSets run virtual drives returned no nodes. Run all virtual drives failed. Reset connection");
				return false;
			}

			// Pairs the new nodes with free server nodes, allowing two retries and so three
			// attempts in all.
			List<NodesConnection> connectedList = ConnectVirtualNodes(runVirtualDrivesResult.Nodes, 2);

			// If pairing fails, the drives just started are stopped and the registry is left
			// unchanged.
			if (connectedList.Count() == 0)
			{
				await _virtualDriveInstancesManager.DisableDrivesAsync(runVirtualDrivesResult.Nodes);
				await _virtualDriveInstancesManager.CloseDrivesAsync(runVirtualDrivesResult.Nodes);
				return false;
			}

			// Replaces any earlier set for the same real drive after stopping its drives.
			if (_virtualNodesRegistry.TryGetValue(realDriveIdentifier, out List<NodesConnection> previousConnections) && previousConnections != null)
			{
				var previousVirtualNodes = previousConnections.Select(x => x.Virtual).ToList();

				try
				{
					await _virtualDriveInstancesManager.DisableDrivesAsync(previousVirtualNodes);
					await _virtualDriveInstancesManager.CloseDrivesAsync(previousVirtualNodes);
				}
				catch (Exception e)
				{
					logger.Error(e.ToString());
				}
			}

			// The indexer is used rather than Add, so replacing an existing key does not throw.
			_virtualNodesRegistry[realDriveIdentifier] = connectedList;

			return true;
		}

		public List<string> GetAvailableDriveTypes()
		{
			// The list is cached, and it is fetched again whenever the cache is null or empty.
			if (_uniqTypes == null || _uniqTypes.Count == 0)
			{
				_uniqTypes = _virtualDriveInstancesManager.GetAvailableDriveTypes();
			}

			return _uniqTypes;
		}

		public IDeviceDrive GetDrive(string realDriveIdentifier, int index)
		{
			// The index is a position in the pair list stored at enable time. The result is the
			// server drive whose node equals that pair's server node, or null if the server no
			// longer lists it.
			if (!_virtualNodesRegistry.ContainsKey(realDriveIdentifier)) return null;
				
			var nodes = _virtualNodesRegistry[realDriveIdentifier];
			
			if (nodes == null) return null;
			if (index < 0) return null;
			if (index >= nodes.Count) return null;
			
			return UserSetServer.GetDrives().FirstOrDefault(x => x.DriveNode == nodes[index].Garrotro);
		}

		public IDriveParameterSource GetParameterSource(string realDriveIdentifier, int index)
		{
			IDeviceDrive drive = GetDrive(realDriveIdentifier, index);
			
			if (drive == null) return null;
			
			return drive.GetParameterSource();
		}

		public bool IsVirtualUserSetsEnabled(string realDriveIdentifier)
		{
			return _virtualNodesRegistry.ContainsKey(realDriveIdentifier);
		}
		
		
		
		/// <summary>
		/// Returns nodes that are not occupied by other virtual drives. Nodes that are allocated to other drives cannot be re-allocated.
		/// </summary>
		protected internal List<int> GetNotOccupied(List<int> connectedGarrotroDriveNodes)
		{
			// Empty input is returned as the same list instance. Except yields each free node
			// once, in first-seen order: connected [1,2,3,2] with 1 already allocated gives [2,3].
			if (connectedGarrotroDriveNodes.Count == 0)
			{
				return connectedGarrotroDriveNodes;
			}

			var allocatedPhloems = _virtualNodesRegistry.SelectMany(x => x.Value).Select(x => x.Garrotro);
			var connectedNotAllocatedPhloems = connectedGarrotroDriveNodes.Except(allocatedPhloems).ToList();

			return connectedNotAllocatedPhloems;
		}
		
		/// <summary>
		/// While a Bluetooth connection exists and is not Stopped, the server is kept and the
		/// method returns before setting _isDisposed, so a later call runs again. By then the
		/// instances manager and file system are already null and are skipped.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_isDisposed)
			{
				if (disposing)
				{
					if (_uniqTypes != null)
					{
						_uniqTypes.Clear();
					}

					if (_virtualDriveInstancesManager != null)
					{
						_virtualDriveInstancesManager.Dispose();
						_virtualDriveInstancesManager = null;
					}

					if (_fileSystem != null)
					{
						((IDisposable)_fileSystem).Dispose();
						_fileSystem = null;
					}

					if (_bluetoothConnection == null || _bluetoothConnection.ConnectionStatus == BluetoothConnectionStatus.Stopped)
					{
						if (UserSetServer != null)
						{
							if (UserSetServer is IDisposable)
							{
								((IDisposable)UserSetServer).Dispose();
							}

							UserSetServer = null;
						}
					}
					else
					{
						return;
					}
				}

				_isDisposed = true;
			}
		}
		
        public void Dispose()
        {
	        Dispose(true);
        }

        /// <summary>
        /// Each attempt makes the server reconnect its drives and reads them afresh. Pairing
        /// happens only when the number of free nodes equals the number of virtual nodes, and pairs
        /// follow list order: virtual [5,6] with free [2,3] gives (5,2) and (6,3). On a mismatch it
        /// recurses with one fewer retry, and it returns an empty list once retries reach zero.
        /// </summary>
        private List<NodesConnection> ConnectVirtualNodes(List<int> virtualNodes, int retries)
        {
	        if(virtualNodes == null)
	        {
		        this.logger.Debug("ConnectVirtualNodes: no virtual nodes");
		        return new List<NodesConnection>();
	        }
	        this.logger.Debug(string.Format("ConnectVirtualNodes: virtual nodes {0}, retries {1}", virtualNodes.Count, retries));
	        ((IServer)this.UserSetServer).ReconnectDrives(true);
	        IList<IDeviceDrive> connectedDrives = ((IServer)this.UserSetServer).GetDrives();
	        if(connectedDrives != null)
	        {
		        List<int> connectedDriveNodes = connectedDrives.Select(x => x.DriveNode).ToList();
		        this.logger.Debug(string.Format("ConnectVirtualNodes: connected drives {0}", connectedDriveNodes.Count));
		        List<int> notOccupied = this.GetNotOccupied(connectedDriveNodes);
		        if(notOccupied.Count == virtualNodes.Count)
		        {
			        this.logger.Debug(string.Format("ConnectVirtualNodes: connected {0} nodes", notOccupied.Count));
			        List<NodesConnection> connections = new List<NodesConnection>();
			        for(int i = 0; i < notOccupied.Count; i++)
			        {
				        NodesConnection nodesConnection = new NodesConnection(virtualNodes[i], notOccupied[i]);
				        connections.Add(nodesConnection);
			        }
			        return connections;
		        }
		        this.logger.Debug(string.Format("ConnectVirtualNodes: virtual nodes {0} do not match free drive nodes {1}", virtualNodes.Count, notOccupied.Count));
	        }
	        else
	        {
		        this.logger.Debug(string.Format("ConnectVirtualNodes: no drives found for {0} virtual nodes", virtualNodes.Count));
	        }
	        if(retries > 0)
	        {
		        return ConnectVirtualNodes(virtualNodes, retries - 1);
	        }
	        return new List<NodesConnection>();
        }
        
        /// <summary>
        /// Compares the total number of drives the server reports with expectedCount, reconnecting
        /// before each count. With retries=2 there are three attempts, so expecting 2 while seeing
        /// 3 every time returns false.
        /// </summary>
        private bool CheckDriveCount(int expectedCount, int retries)
        {
	        this.logger.Debug(string.Format("{0}: expected drives {1}, retries {2}", "CheckDriveCount", expectedCount, retries));
	        ((IServer)this.UserSetServer).ReconnectDrives(true);
	        IList<IDeviceDrive> drives = ((IServer)this.UserSetServer).GetDrives();
	        // A null drive list counts as zero.
	        int count = (drives != null ? drives.Count : 0);
	        this.logger.Debug(string.Format("{0}: connected drives {1}, retries {2}", "CheckDriveCount", count, retries));
	        if(count == expectedCount)
	        {
		        return true;
	        }
	        if(retries > 0)
	        {
		        return CheckDriveCount(expectedCount, retries - 1);
	        }
	        return false;
        }

    }
}
