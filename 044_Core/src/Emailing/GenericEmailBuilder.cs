/*
 * Builds a generic email definition, filling in defaults where the caller gave none. Compose picks
 * the recipient and subject, then uses BuildEmailBody for the text. The body holds a localized
 * request line and the app version, followed by one line for each extra data entry.
 */
using System.Collections.Generic;
using System.Text;
using Core.Lib.Emailing;
using Core.Lib.Interface;
using Core.Properties;

namespace Core.Emailing;

internal class GenericEmailBuilder : IEmailBuilder
{
    private readonly ICoreSettings _coreSettings;
    private readonly IGlobalInfo _globalInfo;
    private readonly ILocalizationProvider _localizationProvider;

    public GenericEmailBuilder(
        ILocalizationProvider localizationProvider,
        ICoreSettings coreSettings,
        IGlobalInfo globalInfo)
    {
        _localizationProvider = localizationProvider;
        _coreSettings = coreSettings;
        _globalInfo = globalInfo;
    }

    public EmailDefinition Compose(string recipient,
        string subject,
        List<string> attachments = null,
        IDictionary<string, string> additionalData = null)
    {
        // A null or empty recipient falls back to the support address from core settings.
        if (string.IsNullOrEmpty(recipient))
            recipient = _coreSettings.DrivesSupportEmail;

        // A null or empty subject is replaced by the localized generic title.
        var subjectComposed = string.IsNullOrEmpty(subject)
            ? _localizationProvider.GetTranslation("GENERIC_EMAIL_TITLE")
            : subject;

        var body = BuildEmailBody(additionalData);

        // Attachments are passed through as given and may be null.
        return new EmailDefinition(recipient, subjectComposed, body, null, null, null)
        {
            Attachments = attachments
        };
    }

    private string BuildEmailBody(IDictionary<string, string> additionalData)
    {
        var emailSB = new StringBuilder();
        emailSB.Append(_localizationProvider.GetTranslation("GENERIC_EMAIL_INFO_REQUEST"));
        emailSB.AppendLine();
        emailSB.Append(_localizationProvider.GetTranslation("GENERIC_EMAIL_INFO_APP_VERSION"));
        // The version follows its label on the same line with no separator added.
        emailSB.Append(_globalInfo.AppVersion);

        // Each entry goes on its own line with the key directly followed by the value, so "OS" and
        // "Win" give "OSWin". The lines follow the dictionary's enumeration order.
        if (additionalData != null && additionalData.Count > 0)
            foreach (var kvp in additionalData)
            {
                emailSB.AppendLine();
                emailSB.Append(kvp.Key);
                emailSB.Append(kvp.Value);
            }

        return emailSB.ToString();
    }
}
