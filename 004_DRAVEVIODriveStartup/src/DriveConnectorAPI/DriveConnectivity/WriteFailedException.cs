/*
 * Exception for a failed write that can hold the value and address involved. The two-string
 * constructor builds a translated message from them. EnglishMessage formats the same template
 * without translation.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    using System;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

    public class WriteFailedException : Exception
    {
        private string address;
        private string value;

        public WriteFailedException()
        {
            // Empty strings rather than null, so EnglishMessage falls back to Message.
            this.value = string.Empty;
            this.address = string.Empty;
        }

        public WriteFailedException(string message)
        : base(message)
        {
            this.value = string.Empty;
            this.address = string.Empty;
        }

        public WriteFailedException(string message, Exception innerException)
        : base(message, innerException)
        {
            this.value = string.Empty;
            this.address = string.Empty;
        }

        /// <summary>
        /// Value is passed as the first format argument and address as the second.
        /// </summary>
        public WriteFailedException(string value, string address)
        : base(string.Format(Translator.Translate(Strings.WriteFailedMessage), value, address))
        {
            this.value = value;
            this.address = address;
        }

        public virtual string EnglishMessage
        {
            get
            {
                // Both are blank after the other three constructors, so Message is returned. If
                // either is set, for example value "5" with an empty address, the raw template is
                // formatted instead.
                if (string.IsNullOrWhiteSpace(this.value) && string.IsNullOrWhiteSpace(this.address))
                {
                    return this.Message;
                }

                return string.Format(Strings.WriteFailedMessage, this.value, this.address);
            }
        }
    }
}
