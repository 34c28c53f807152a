namespace MonCtrlLib
{
    /// <summary>Outcome of reading a monitor file: FileReading sets it, loadFile reports it (written from those callers).</summary>
    public enum FileReadingState
    {
        Ok,
        ReadError,
        FormatError
    }
}
