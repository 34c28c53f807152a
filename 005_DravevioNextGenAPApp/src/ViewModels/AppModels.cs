namespace Dravevio.NextGenAP.App.ViewModels
{
    /// <summary>What reading a block library gives the editor.</summary>
    public class BlockFileImportResult
    {
    }

    /// <summary>What reading a project archive (block library and program) gives the editor.</summary>
    public class BlockFileAndProgramFileImportResult
    {
    }

    /// <summary>The description stored beside a program in a project archive.</summary>
    public class ProgramMetadata
    {
    }
}
