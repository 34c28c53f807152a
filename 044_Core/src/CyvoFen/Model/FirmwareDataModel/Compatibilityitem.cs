namespace Core.CyvoFen.Model.FirmwareDataModel
{
    /// <summary>
    /// One drive's entry of a compatibility lookup (FirmwarePOSTCompatibility): the elements read
    /// from the drive and its licences. Lower camel case names like the request's own.
    /// </summary>
    public class Compatibilityitem
    {
        public Element[] elements { get; set; }

        public object[] licenses { get; set; }
    }

    /// <summary>
    /// A key read from the drive and its value.
    /// </summary>
    public class Element
    {
        public string id { get; set; }

        public string value { get; set; }
    }
}
