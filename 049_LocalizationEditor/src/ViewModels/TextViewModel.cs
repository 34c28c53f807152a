namespace LocalizationEditor.ViewModels
{
    using System;
    using System.ComponentModel;

    using Core.Lib.Interface;
    using Core.Lib.Utils;

    /// <summary>
    /// Model of a changeable text.
    /// </summary>
    public class TextViewModel : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextViewModel"/> class.
        /// </summary>
        /// <param name="id">The ID of the text item.</param>
        /// <param name="textItemType">The type of the text.</param>
        /// <param name="captionName">The caption.</param>
        /// <param name="driveText">The drive text.</param>
        /// <param name="changedText">The new changed text.</param>
        /// <param name="groupName">The type of the group.</param>
        public TextViewModel(uint id, TextItemType textItemType, string captionName, string driveText, string changedText, string groupName)
          : this(id, textItemType, captionName, driveText, changedText, groupName, 0)
        {
        }

                /// <param name="isEnabled">The enabled state the item was read with (contact info main name only).</param>
        public TextViewModel(uint id, TextItemType textItemType, string captionName, string driveText, string changedText, string groupName, uint maximumLength, bool isEnabled)
          : this(id, textItemType, captionName, driveText, changedText, groupName, maximumLength)
        {
            this.originalIsEnabled = isEnabled;
            this.isEnabled = isEnabled;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextViewModel"/> class.
        /// </summary>
        /// <param name="id">The ID of the text item.</param>
        /// <param name="textItemType">The type of the text.</param>
        /// <param name="captionName">The caption.</param>
        /// <param name="driveText">The drive text.</param>
        /// <param name="changedText">The new changed text.</param>
        /// <param name="groupName">The group.</param>
        /// <param name="maximumLength">The maximum length of the text.</param>
        public TextViewModel(uint id, TextItemType textItemType, string captionName, string driveText, string changedText, string groupName, uint maximumLength)
        {
            this.identifier = id;
            this.textItemType = textItemType;
            this.caption = captionName;
            this.driveText = driveText;
            // NewText is assigned through its setter so bindings see the change, while
            // originalText stays the baseline for IsChanged. Both start equal, so a new item is
            // unchanged.
            this.originalText = this.NewText = changedText;
            this.groupName = groupName;
            this.maximumLength = maximumLength;
        }

        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the caption of the text item.
        /// </summary>
        public string Caption
        {
            get
            {
                return this.caption;
            }
        }

        /// <summary>
        /// Gets the default text of a text item as it exists on the drive.
        /// </summary>
        public string DefaultText
        {
            get
            {
                return this.driveText;
            }
        }

        /// <summary>
        /// Gets the error of the object, which is always empty.
        /// </summary>
        public string Error { get { return string.Empty; } }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        public string Group
        {
            get
            {
                return this.groupName;
            }
        }

        /// <summary>
        /// Gets the Identifier of the text item.
        /// </summary>
        public uint Identifier
        {
            get
            {
                return this.identifier;
            }
        }

        /// <summary>
        /// Gets the type of the text item.
        /// </summary>
        public TextItemType TextItemType
        {
            get
            {
                return this.textItemType;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the text or its enabled state has changed.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                // With no enabled state (null), only the text counts. Comparing a set value
                // against originalIsEnabled is the only way the enabled state makes the item
                // changed.
                if (this.IsEnabled == null)
                    return string.Compare(this.NewText, this.originalText) != 0;
                // originalIsEnabled is the state the item was read with; changing it either way
                // marks the item changed.
                return this.originalIsEnabled != this.IsEnabled
                    || string.Compare(this.NewText, this.originalText) != 0;
            }
        }

        /// <summary>
        /// Gets or sets the localization provider containing all translations.
        /// </summary>
        public ILocalizationProvider Localization
        {
            get
            {
                return this.localization;
            }

            set
            {
                // Reference equality avoids notifications when the same provider is assigned
                // again. A new provider re-raises the translated text and the error so the
                // messages follow the new language.
                if (this.localization == value)
                {
                    return;
                }

                this.localization = value;
                this.OnPropertyChanged("NewTextTranslation");
                this.OnPropertyChanged("Error");
            }
        }

        /// <summary>
        /// Gets and sets the changeable text.
        /// </summary>
        public string NewText
        {
            get
            {
                return this.newText;
            }

            set
            {
                // The ordinal comparison skips notifications when the value is equal, so rebinding
                // the same string raises no events. Null and empty strings are treated as
                // different.
                if (string.Equals(this.newText, value, StringComparison.Ordinal))
                {
                    return;
                }

                // Error, IsValidNewText and NewTextTranslation all derive from the text, so they
                // are raised together. IsChanged is not raised here, so listeners must re-read it
                // themselves.
                this.newText = value;
                this.OnPropertyChanged("Error");
                this.OnPropertyChanged("IsValidNewText");
                this.OnPropertyChanged("NewTextTranslation");
                this.OnPropertyChanged("NewText");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        public bool? IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                // The Nullable comparison treats null equal to null and null unequal to any value,
                // so moving to or from the undefined state still notifies.
                if (this.isEnabled == value)
                {
                    return;
                }

                this.isEnabled = value;
                // IsChanged is raised here because it reads IsEnabled. Error is raised only for
                // consistency, since the indexer ignores the enabled state.
                this.OnPropertyChanged("Error");
                this.OnPropertyChanged("IsChanged");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has a valid text length.
        /// </summary>
        public bool IsValidNewText
        {
            get
            {
                // The limit counts UTF-8 bytes, not characters, and a stored maximum of 0 means
                // unlimited. The comparison is strict, so with a maximum of 10, a 9-byte text
                // passes and a 10-byte text fails. For example, "äö" is 4 bytes.
                return string.IsNullOrEmpty(this.NewText) ||
                  this.maximumLength == 0 ||
                  this.maximumLength > StringUtils.LengthInBytesUTF8(this.NewText);
            }
        }

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified column name.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Only the NewText column carries a validation error, and every other column
                // reports none. This is what makes WPF show the length error on the edited text.
                if (columnName == "NewText")
                {
                    string translation;
                    if (!this.IsValidNewText)
                    {
                        ILocalizationProvider captionProvider = this.Localization;
                        // The localized message is preferred, and the built-in English fallback is
                        // used when there is no provider or the key is missing or empty.
                        translation = captionProvider != null ? captionProvider.GetTranslation("xc_result_text_invalid_length") : null;

                        if (string.IsNullOrEmpty(translation))
                        {
                            translation = "The text contains an invalid length (Used Bytes/Expected Bytes: {0}/{0})";
                        }

                        // Only maximumLength is passed, so both {0} placeholders show the limit. A
                        // translation with {1} or higher makes string.Format throw
                        // FormatException.
                        return string.Format(translation, this.maximumLength);
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler into a local first keeps a subscriber that detaches on another
            // thread from leaving a null between the check and the call.
            var handler = this.PropertyChanged;
            var fireEvent = handler != null;
            if (fireEvent)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Der unveränderte Text.
        /// </summary>
        private readonly string originalText;

        /// <summary>
        /// Die erlaubte maximale Länge des Textes, 0 für unlimitiert.
        /// </summary>
        private readonly uint maximumLength;
        private readonly bool originalIsEnabled;

        /// <summary>
        /// The caption of the text item.
        /// </summary>
        private readonly string caption;

        /// <summary>
        /// The default text of a text entry in the drive.
        /// </summary>
        private readonly string driveText;

        /// <summary>
        /// The name of the group.
        /// </summary>
        private readonly string groupName;

        /// <summary>
        /// The identifier of the text item.
        /// </summary>
        private readonly uint identifier;

        /// <summary>
        /// The type of the text item.
        /// </summary>
        private readonly TextItemType textItemType;

        /// <summary>
        /// The localization provider containing all translations.
        /// </summary>
        private ILocalizationProvider localization;

        /// <summary>
        /// Der zu ändernde Text.
        /// </summary>
        private string newText;

        /// <summary>
        /// Whether the text item is enabled.
        /// </summary>
        private bool? isEnabled;
    }
}
