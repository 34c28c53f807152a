/*
 * Carries the data of one virtual drive instance across the external API boundary and converts it
 * explicitly into the core library's matching type, with a shared Empty value standing for no
 * instance.
 */
using System;

namespace ExternalApi.VirtualDrives
{
    public class VdInstanceData
    {
        public VdInstanceData(object instance, 
                              Guid identifier,
                              string name,
                              string driveType,
                              string nodeId,
                              VdStatus status)
        {
            Instance = instance;
            Identifier = identifier;
            Name = name;
            DriveType = driveType;
            NodeId = nodeId;
            Status = status;
        }

        /// <summary>
        /// Built once through the private constructor, so its properties keep their defaults: null
        /// strings, null Instance, Guid.Empty and the default status.
        /// </summary>
        public static VdInstanceData Empty { get; } = new VdInstanceData();

        private VdInstanceData()
        {
        }        

        public string DriveType { get; }

        public Guid Identifier { get; }

        public object Instance { get; }

        public string Name { get; }

        public string NodeId { get; }

        /// <summary>
        /// The only property that can change after construction.
        /// </summary>
        public VdStatus Status { get; set; }

        public static explicit operator Core.Lib.VirtualDrive.VdInstanceData (VdInstanceData data)
        {
            if (data == null)
            {
                return Core.Lib.VirtualDrive.VdInstanceData.Empty;
            }

            // Reference comparison: only the shared Empty object maps to the core Empty, while
            // another instance holding the same default values is copied field by field.
            if (data == Empty)
            {
                return Core.Lib.VirtualDrive.VdInstanceData.Empty;
            }

            return new Core.Lib.VirtualDrive.VdInstanceData(data.Instance,
                                                            data.Identifier,
                                                            data.Name,
                                                            data.DriveType,
                                                            data.NodeId,
                                                            (Core.Lib.VirtualDrive.VdStatus)data.Status);

        }

    }
}
