/*
 * Composes an EmailDefinition from a recipient and a subject. Attachments and extra key-value data
 * are optional and default to null.
 */
using System.Collections.Generic;
using Core.Lib.Emailing;

namespace Core.Lib.Interface.Future
{
    public interface IEmailBuilder
    {
        EmailDefinition Compose(
            string recipient,
            string subject,
            List<string> attachments = null,
            IDictionary<string, string> additionalData = null);
    }
}
