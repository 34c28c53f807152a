/*
 * Holds shared constants: file extensions, backup archive entry names, certificate and settings
 * keys, and the character sets used to check file names and paths.
 */
namespace Core.Common
{
  /// <summary>
  ///   Collection of const values needed in many modules
  /// </summary>
  public static class CoreConst
  {
    /// <summary>
    /// Includes the leading dot, as SupportFileExtension does; the other extensions here have no
    /// dot, so callers must add it.
    /// </summary>
    public const string BackupFileNameExtension = ".bin";

    public const string BackupFileNameStr = "BackupData";

    public const string BUINFO = "BUINFO.DAT";

    public const string BUTOC = "BUTOC.DAT";

    public const string CertificateType = "CertificateType";

    public const string CsvExportFileExtension = "prn";

    public const string Custom = "Custom";

    public const string CustomCertificateExpirationDate = "CustomCertificateExpirationDate";

    public const string CustomCertificateIssuedBy = "CustomCertificateIssuedBy";

    public const string CustomCertificateIssuedTo = "CustomCertificateIssuedTo";

    public const string CustomCertificateThumbprint = "CustomCertificateThumbprint";

    public const string CustomParameterFileExtension = "dccustparams";

    public const string DacEthIniKeyEnableBluetooth = "EnableBluetoothCommunication";

    /// <summary>
    /// Begins with a backslash and is relative, so it has to be joined to a base folder.
    /// </summary>
    public const string DriveEndUserTextFile = @"\Lang\ENU\ENU_PAN.dat";

    public const string DrivesInstalledBase = "Drives Installed Base";

    public const string DriveStartupProjectFileExtension = "dcproj";

    public const string DriveStudioExtension = "dsp";

    public const string DriveWindowExtension = "dwp";

    /// <summary>
    /// A plain int, while IBackupDataConverter.Encode takes the file format version as a uint.
    /// </summary>
    public const int FileFormatVersion = 1;

    public const string Https = "Https";

    /// <summary>
    /// Characters that may not appear in a single file name; IllegalFilePathCharacters leaves out
    /// both slashes, so folder separators stay allowed in a full path.
    /// </summary>
    public const string IllegalFileNameCharacters = "\\/:*?\"<>|";

    public const string IllegalFilePathCharacters = ":*?\"<>|";

    public const string None = "None";

    public const int NoServerCertErrorCode = 1002;

    public const string OldDriveStartupProjectFileExtension = "dsproj";

    public const string ParameterFileExtension = "dcparams";

    public const string ParameterFileName = "parameters";

    public const string ParameterZipFileExtension = "dcparamsbak";

    public const string RadiusNameTranslation = "RADIUS";

    public const string RegKeyTemporaryFilePath = "TemporaryFilePath";

    public const string SafetyBackupFileExtension = "dcsafety";

    public const string SelfSignedCertificate = "SelfSignedCertificate";

    public const string SupportFileExtension = ".dcsupport";

    public const string WorkSpaceExtension = "dcxml";
  }
}
