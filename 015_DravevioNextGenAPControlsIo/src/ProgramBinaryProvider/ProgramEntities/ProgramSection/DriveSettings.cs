namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection
{
    /// <summary>The drive a program is written for and read from, and what the editor knows of it.</summary>
    public class DriveSettings
    {
    }
}
