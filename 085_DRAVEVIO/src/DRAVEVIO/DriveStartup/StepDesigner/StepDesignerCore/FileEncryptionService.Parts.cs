namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;

using System.Security.Cryptography;

public partial class FileEncryptionService
{
    /// <summary>
    /// The algorithm with the product's key: the key is kept by the protector and is not in the
    /// tree, so there is none here (as in the core's FileDecryptionService).
    /// </summary>
    private SymmetricAlgorithm getCryptographyObject() => null;
}

/// <summary>Formats of the step designer core.</summary>
internal static class CoreStrings
{
    /// <summary>A configured extension (given without its dot) as a file name ending.</summary>
    internal const string FMT_FILE_EXTENTION = ".{0}";
}

/// <summary>
/// The container that the services resolving their logger from it read; the start-up sets it
/// once the container is built.
/// </summary>
public static class IoC
{
    public static Autofac.IContainer Container { get; set; }
}
