/// <summary>
/// The drive operations that the natives forward to: target selection, and float or integer
/// parameter reads and writes by group and index.
/// </summary>
public interface IMacroDriveUserInterface
{

    int Target(int channel, int node);
    string TargetName();
    int ParWrite(int group, int index, float value);
    int ParWriteInt(int group, int index, int value);
    float ParRead(int group, int index);
    float ParReadFromDevice(int group, int index);
    int ParReadIntFromDevice(int group, int index);
    int ParReadInt(int group, int index);
}

internal class DriveUserMethods
{
    public static IMacroDriveUserInterface driveUserInterface = null;

}
