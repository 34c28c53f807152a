namespace LocalizationEditor.DriveTextFileHandling
{
    /// <summary>
    /// Names of the drive files the editor reads and writes: the localizable-items mapping, the parameter texts
    /// file and the custom (end-user) texts file. (The names are not in the tree; written from the members' names.)
    /// </summary>
    public static class FileNames
    {
        public const string LocalizableMapFileName = "LocalizableMap.txt";
        public const string ParamsFileName = "Params.bin";
        public const string CustomTextsFileName = "CustomTexts.bin";
    }
}
