using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace Core.Lib.VirtualDrive
{
    /// <summary>
    ///     Contains data related to single driver instance.
    /// </summary>
    public class VdInstanceData
    {
        #region Constants

        /// <summary>
        ///     Contains an empty data object.
        /// </summary>
        private static readonly VdInstanceData EmptyData = new();

        #endregion

        #region Constructor

        /// <summary>
        /// The arguments are stored as given, without null checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VdInstanceData([NotNull] object instance, Guid identifier, [NotNull] string name,
            [NotNull] string driveType,
            [NotNull] string nodeId, VdStatus status)
        {
            Debug.WriteLine($">>{nameof(VdInstanceData)}.{nameof(VdInstanceData)}()");
            Instance = instance;
            Identifier = identifier;
            Name = name;
            DriveType = driveType;
            Status = status;
            NodeId = nodeId;
        }

        /// <summary>
        ///     Initializes a new instance of type <see cref="VdInstanceData" /> used internally to create
        ///     <see cref="EmptyData" /> singleton object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private VdInstanceData()
        {
            // Leaves every property at its default: null references, an empty Guid and the default
            // status.
            Debug.WriteLine($">>{nameof(VdInstanceData)}.{nameof(VdInstanceData)}()");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Every call returns the same shared instance, so a Status assigned through it is seen by
        /// all other users of Empty.
        /// </summary>
        public static VdInstanceData Empty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return EmptyData; }
        }

        /// <summary>
        /// Identifier of this driver instance.
        /// </summary>
        public Guid Identifier { get; }

        /// <summary>
        ///     Instance of the driver being manipulated.
        /// </summary>
        public object Instance { get; }

        /// <summary>
        ///     Driver name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        ///     Driver type.
        /// </summary>
        public string DriveType { get; }

        /// <summary>
        ///     Drive creation status.
        /// </summary>
        public VdStatus Status { get; set; }

        /// <summary>
        ///     Drive node ID.
        /// </summary>
        public string NodeId { get; }

        #endregion
    }
}
