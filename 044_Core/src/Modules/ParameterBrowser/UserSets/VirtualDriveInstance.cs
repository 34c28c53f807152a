/*
 * Wraps a virtual drive's data as an immutable object whose only mutable part is its status, and
 * each status assignment raises StatusChanged. Instances come only from the implicit conversion
 * from VdInstanceData, which returns the shared Empty instance for null, empty or non-numeric node
 * ids.
 */
using System;

using Core.Lib.VirtualDrive;

namespace Core.Modules.ParameterBrowser.UserSets
{
	public class VirtualDriveInstance : IVirtualDriveInstance
	{
		public event EventHandler<VdStatusEventArgs> StatusChanged;
		public static VirtualDriveInstance Empty { get; }

		public string DriveType { get; }

		public Guid Identifier { get; }

		public object Instance { get; }

		public string Name { get; }

		public int NodeId { get; }

		public VdStatus Status
		{
			get => _status;

			set
			{
				_status = value;
				StatusChanged?.Invoke(this, new VdStatusEventArgs(Status));
			}
		}

		public static implicit operator VirtualDriveInstance(VdInstanceData instance)
		{
			if (instance == null || instance == VdInstanceData.Empty)
			{
				return Empty;
			}

			// NodeId arrives as a string: "12" becomes 12, while "abc" yields Empty instead of
			// throwing.
			return int.TryParse(instance.NodeId, out var nodeId)
			? new VirtualDriveInstance(instance.Instance, instance.Identifier, instance.Name, instance.DriveType, nodeId,
				instance.Status)
			: Empty;
		}

		static VirtualDriveInstance()
		{
			Empty = new VirtualDriveInstance(null, Guid.Empty, string.Empty, string.Empty, 0, VdStatus.None);
		}

		private VirtualDriveInstance(object instance, Guid identifier, string name, string driveType,
			int nodeId, VdStatus status)
		{
			Instance = instance;
			Identifier = identifier;
			Name = name;
			DriveType = driveType;
			NodeId = nodeId;
			// Setting the property raises StatusChanged, but during construction no handler can be
			// attached yet.
			Status = status;
		}

		private VdStatus _status = VdStatus.None;
	}
}
