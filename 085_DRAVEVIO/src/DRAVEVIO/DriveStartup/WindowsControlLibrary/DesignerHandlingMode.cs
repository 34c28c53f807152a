namespace DRAVEVIO.DriveStartup.WindowsControlLibrary
{
    /// <summary>
    /// How the designer handles a page; the name of ProvidedComponent marks the designer's own
    /// component changes.
    /// </summary>
    public enum DesignerHandlingMode
    {
        ProvidedComponent
    }
}
