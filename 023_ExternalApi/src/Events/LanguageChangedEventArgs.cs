using System;

namespace ExternalApi.Events
{
    /// <summary>
    /// The Language for the Drive Client has been changed.
    /// </summary>
    public class LanguageChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new Instance of the <see cref="LanguageChangedEventArgs" /> class
        /// </summary>
        /// <param name="language">The 2 character name for the new language.</param>
        public LanguageChangedEventArgs(string language)
        {
            // The value is stored as given, with no length or null check.
            this.Language = language;
        }

        /// <summary>
        /// The 2 character name for the new language.
        /// </summary>
        public string Language { get; private set; }

        /// <summary>
        /// Overload of cast operator, to translate from Core.Lib events to the external API assembly events.
        /// </summary>
        /// <param name="args"><see cref="Core.Lib.Events.LanguageChangedEventArgs">LanguageChangedEventArgs in Core.Lib</see></param>
        public static explicit operator LanguageChangedEventArgs(Core.Lib.Events.LanguageChangedEventArgs args)
        {
            // Null host arguments map to null, so a handler given a converted null receives no
            // language.
            if (args == null) return null;
            return new LanguageChangedEventArgs(args.Language);
        }
    }
}
