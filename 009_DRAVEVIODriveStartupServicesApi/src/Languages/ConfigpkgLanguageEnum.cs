namespace DRAVEVIO.DriveStartup.Services.Api
{
    /// <summary>
    /// The languages a configuration package can be translated into (see ConfigpkgLanguageMapper).
    /// </summary>
    public enum ConfigpkgLanguageEnum
    {
        NotSelected = 0,
        English,
        Chinese,
        Polish
    }
}
