using System;

namespace DRAVEVIO.WizardEngine.Api.Configuration
{
    /// <summary>
    /// Flags, so the options can be combined; None (0) means no option is set.
    /// </summary>
    [Flags]
    public enum DownloadOptions
    {
        None = 0x00000000,
        VerifyValues = 0x00000001,
        OnlyWritable = 0x00000002,
        OnlySpecifiedParameters = 0x00000004,
        UploadAndVerify = 0x00000008,
        PowerUp = 0x00000010,
        Recipe = 0x00000020,
        DownloadChangedParameters = 0x00000040,
        DownloadSkippedParameters = 0x00000080,
        // Download-all writes the values to the drive at once (RealTime) and to its parameter file (FileIO).
        RealTime = 0x00000100,
        FileIO = 0x00000200
    }
}
