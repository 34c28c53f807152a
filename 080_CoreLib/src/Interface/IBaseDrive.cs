using Core.Lib.BaseClass;
using System;

namespace Core.Lib.Interface
{
    /// <summary>
    /// Common drive state and operations, with authentication inherited from
    /// IRadiusAuthenticatedDrive.
    /// </summary>
    public interface IBaseDrive : IRadiusAuthenticatedDrive
    {
        /// <summary>
        /// Indicates the reference value which is sent to the drive.
        /// </summary>
        string ActiveReference { get; }

        /// <summary>
        /// Name of the bluetooth device from which the parameters the drive was initialized with.
        /// </summary>
        string BluetoothFullName { get; }

        /// <summary>
        /// Gets the channel number of the drive.
        /// </summary>
        int Channel { get; }

        /// <summary>
        /// The Direction of the current drive.
        /// </summary>
        bool Direction { get; }

        /// <summary>
        /// Returns the drive model name.
        /// </summary>
        string DriveModel { get; }


        ///<summary>
        /// Returns the drive node number.
        ///</summary>
        int DriveNode { get; }

        /// <summary>
        /// Indicates whether the eror/fault LED is active and the code. This property can be sbscibribed using INotifyPropertyChanged interface. Name of the property is "FaultCode". No notification is sent if fault is reset.
        /// </summary>
        string FaultCode { get; }

        /// <summary>
        /// Returns if the current drive is connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// In software the drive can be forced from fault mode. This property indicates whether the error/fault LED is active.
        /// </summary>
        bool IsFault { get; }

        ///<summary>
        /// In software the drive can be forced to remote mode by calling RemoveFromLocalControl() method (IsLocal is set to false). This property indicates whether the drive is actually in remote mode.
        ///</summary>
        bool IsLocal { get; }

        /// <summary>
        /// Indicates whether or not the drive can be switched to local mode (even if the local IO is active).
        /// </summary>
        bool IsLocalRequestDisabled { get; }

        /// <summary>
        /// Determines whether or not the drive is parameter locked
        /// by an older version DriveWare.
        ///
        /// True will denote a system locked drive
        /// </summary>
        bool? IsParameterSystemLocked { get; }

        /// <summary>
        /// Indicates whether the refrence is enabled or not.
        /// </summary>
        bool IsReferenceEnabled { get; }

        /// <summary>
        /// Indicates whether the drive is running. Name of the property is "IsRunning.". This property can be subscribed using INotifyPropertyChanged interface.
        /// </summary>
        bool IsRunning { get; }

		/// <summary>
		/// True while the drive's data is being refreshed.
		/// </summary>
		bool IsUpdating { get; }

        /// <summary>
        /// Indicates whether the warning LED is active.
        /// </summary>
        bool IsWarning { get; }

        /// <summary>
        /// Gets or sets the name of the drive. The change can be subscribed using INotifyPropertyChanged interface. The name of the property is "Drive Name". No events are available for the simulated drive.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Type of the product family like ACSM1. Switching this product type it is easy to see how text strings on fault page are changing depending on drive type.
        /// </summary>
        string ProductFamily { get; }

        /// <summary>
        /// Returns the drive speed reference as a string.
        /// </summary>
        string Reference { get; }

        /// <summary>
        /// Returns the drive speed reference unit as a string.
        /// </summary>
        string ReferenceUnit { get; }

        ///<summary>
        /// Drive type
        ///</summary>
        string Type { get; }

        /// <summary>
        /// Gets drive information (product type, CID, version numbers...) using fieldbus p.1.1.1
        /// </summary>
        /// <param name="code">Information code to get.</param>
        /// <returns>Drive information specified by the code or NULL in case of failure.</returns>
		DevInfo GetDeviceInfo(DevInfoCode code);

        /// <summary>
        /// Returns the drive instance.
        /// </summary>
        /// <returns>Drive instance.</returns>
        IBaseDrive GetDriveInstance();

        /// <summary>
        /// Gets the fault logger.
        /// </summary>
        /// <returns></returns>
        FaultLogger GetFaultLogger();

        /// <summary>
        /// The method allows to check whether a drive is the same as another one (hashcodes of
        /// both Drives are the same) or not
        /// </summary>
        /// <param name="drive">Drive to compare with this drive.</param>
        /// <returns>True if the same drive, false otherwise.</returns>
        bool IsSameDrive(IBaseDrive drive);

        /// <summary>
        /// Start and stop polling the drive reference using Modbus if needed. Modbus is used as it is quicker
        /// compared to OPC when one tries to read, let say, all parameters. Reference value is polled also with OPC,
        /// but the value is a string and therefore OPC update will be based on exception - when the string value is
        /// different to the previous one.
        /// </summary>
        /// <param name="poll">True to start polling reference, false to stop.</param>
        /// <returns>True if polling is supported and execution succeeded, false otherwise.</returns>
        bool PollActiveReference(bool poll);

        /// <summary>
        /// Reads the parameter value from the drive without updating parameter database.
        /// </summary>
        /// <param name="group">The group ID (from XML) of the parameter.</param>
        /// <param name="index">The index ID (from XML) of the parameter.</param>
        /// <returns>
        /// The parameter info object. Null if the reading fails or the requested disk sector 
        /// may contain more than one parameter.
        /// </returns>
		ParameterDTO TestParameter(int group, int index);
    }
}
