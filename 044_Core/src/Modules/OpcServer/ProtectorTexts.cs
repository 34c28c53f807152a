namespace Core.Modules.OpcServer
{
    // The protector runtime's tables of texts by number that this module reads (the reload prompt's
    // message keys, the adaptive program's log prefix, the OPC server's log texts and item names). The tables are not in the tree and nothing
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
}
