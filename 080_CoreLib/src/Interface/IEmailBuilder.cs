/*
 * Composes an email definition from a recipient and a subject, with optional attachments and
 * optional extra key-value data.
 */
using System.Collections.Generic;

namespace Core.Lib.Interface {
    using Core.Lib.Emailing;

    public interface IEmailBuilder {
        EmailDefinition Compose(string recipient, string subject, List<string> attachments = null, IDictionary<string, string> additionalData = null);
    }
}
