namespace Core.Modules.OpcServer
{
    // The protector runtime's tables of texts by number that this module reads (the reload prompt's
    // message keys, the adaptive program's log prefix, the OPC server's log texts and item names, the ACS x80 drive's item names and log texts, the Garrotro server's texts). The tables are not in the tree and nothing
    // is decoded: each text is empty.

    public sealed class RuntimeHelperLocalizer
    {
        public static RuntimeHelperLocalizer Instance { get; } = new RuntimeHelperLocalizer();

        public string get_RHMsg135_ForReloadedParametersToTakeEffectTheMachineneedsToBeRebooted() => string.Empty;

        public string get_RHMsg136_DoYouWantToUploadAllParametersAgain() => string.Empty;

        public string get_RHMsg8556_RestartNow() => string.Empty;

        public string get_RHMsg8630_RestartLater() => string.Empty;
    }

    public sealed class ASCLocalizerProxy
    {
        public static ASCLocalizerProxy Instance { get; } = new ASCLocalizerProxy();

        public string get_ASC_32027_Text() => string.Empty;
    }

    public static class Language
    {
        public static string FromValueKey(uint key) => string.Empty;
    }

    public static class CharTable
    {
        public static string CE00043EC => string.Empty;
        public static string CE0004446 => string.Empty;
        public static string CE00090C0 => string.Empty;
        public static string CE000B0F6 => string.Empty;
        public static string CE000B11A => string.Empty;
        public static string CE000BC7E => string.Empty;
        public static string CE000BCDC => string.Empty;
        public static string CE000BE00 => string.Empty;
        public static string CE000BE73 => string.Empty;
        public static string CE000BFB6 => string.Empty;
        public static string CE000C11E => string.Empty;
        public static string CE000C42A => string.Empty;
        public static string CE000C42E => string.Empty;
        public static string CE000C4FF => string.Empty;
        public static string CE000C53B => string.Empty;
        public static string CE000C613 => string.Empty;
        public static string CE002746E => string.Empty;
        public static string CE0027496 => string.Empty;
        public static string CE002877A => string.Empty;
        public static string CE00287E2 => string.Empty;
    }

    public static class Strings
    {
        public static string Get(int id) => string.Empty;
    }
}
