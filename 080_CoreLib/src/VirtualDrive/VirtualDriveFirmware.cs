/*
 * Holds the identifying details of one virtual drive firmware image. The constructor stores four
 * values, which are then exposed only through read-only properties and never change.
 */
using System;

namespace Core.Lib.VirtualDrive;

public class VirtualDriveFirmware
{
    private readonly string        driveFamily;
    private readonly string        fullFirmwareName;
    private readonly string        firmwareType;
    private readonly Version     firmwareVersion;
    public           string        DriveFamily     => driveFamily;
    public           string        FirmwareName    => fullFirmwareName;
    public           string        Type            => firmwareType;
    public           Version     Version         => firmwareVersion;

    /// <summary>
    /// The parameter order differs from the field order, with the full name first. Nothing is
    /// validated, so null values are stored as given.
    /// </summary>
    public VirtualDriveFirmware(string fullFirmwareName, string driveFamily, string firmwareType, Version firmwareVersion)
    {
        this.firmwareType       = firmwareType;
        this.driveFamily     = driveFamily;
        this.fullFirmwareName   = fullFirmwareName;
        this.firmwareVersion    = firmwareVersion;
    }
} 
