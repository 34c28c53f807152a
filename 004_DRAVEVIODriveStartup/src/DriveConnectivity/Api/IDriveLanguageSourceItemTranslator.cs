namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api
{
    /// <summary>
    ///     Provides items translator
    /// </summary>
    public interface IDriveLanguageSourceItemTranslator
    {
        /// <summary>
        ///     Translate source language item to drive language item
        /// </summary>
        /// <param name="item">Drive language socurce</param>
        /// <returns>Drive language strings</returns>
        IDriveLanguageSourceItem Translate(IDriveLanguageSourceItemTranslator item);

        /// <summary>
        ///     UnTranslate drive language item to source language item
        /// </summary>
        /// <param name="item">Drive language item</param>
        /// <returns>Drive language source item</returns>
        IDriveLanguageSourceItemTranslator UnTranslate(IDriveLanguageSourceItemTranslator item);
    }
}
