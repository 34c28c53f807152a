namespace Core.Lib.ViewModel.Events;

using System;
using Core.Lib.Interface;

public class DriveViewModelCloseRequestedEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DriveViewModelCloseRequestedEventArgs"/> class.
    /// </summary>
    /// <param name="viewModeType">The type of the view model to be closed.</param>
    /// <param name="drive">The drive that contains the communication module.</param>
    public DriveViewModelCloseRequestedEventArgs(Type viewModeType, IBaseDrive drive)
    {
        // A null drive leaves DriveName null and Channel and DriveNode at zero; only ViewModelType
        // is then set.
        if (drive != null)
        {
            this.DriveName = drive.Name;
            this.Channel = drive.Channel;
            this.DriveNode = drive.DriveNode;
        }

        this.ViewModelType = viewModeType;
    }

    /// <summary>
    /// Lets a close be requested by identifying values alone, without a drive object.
    /// </summary>
    public DriveViewModelCloseRequestedEventArgs(Type viewModeType, string driveName, int channel, int driveNode)
    {
        this.DriveName = driveName;
        this.Channel = channel;
        this.DriveNode = driveNode;
        this.ViewModelType = viewModeType;
    }

    public int Channel
    {
        get;
        private set;
    }

    public string DriveName
    {
        get;
        private set;
    }

    public int DriveNode
    {
        get;
        private set;
    }

    public Type ViewModelType
    {
        get;
        private set;
    }
}
