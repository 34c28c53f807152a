using Core.Lib.Interface;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using LocalizationEditor.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LocalizationEditor.Services
{
    public class LocalizableItem2TextViewModelMapper : IDisposable
    {
        private bool disposedValue;
        private ILocalizationProvider localizationProvider;

        public LocalizableItem2TextViewModelMapper(ILocalizationProvider localizationProvider)
        {
            this.localizationProvider = localizationProvider;
        }

        /// <summary>
        /// An item of any other type, or a null item, yields null rather than an empty list.
        /// Callers must handle both results.
        /// </summary>
        public List<TextViewModel> Map(LocalizableItem item)
        {
            if (item is ContactInfoLocalizableItem)
                return this.Map(item as ContactInfoLocalizableItem);
            else if (item is SimpleEditLocalizableItem)
                return this.Map(item as SimpleEditLocalizableItem);
            else if (item is EventLocalizableItem)
                return this.Map(item as EventLocalizableItem);
            return null;
        }

        private List<TextViewModel> Map(ContactInfoLocalizableItem item)
        {
            List<TextViewModel> textViewModels = new List<TextViewModel>();

            // Make sure there really is something to localize in this item, consider empty if name is empty.
            if (item == null)
                return textViewModels;

            if (item.MainName.IsEmpty())
                return textViewModels;

            // Contact info items share a common translated header, add the main name as first element.
            // Main name is also required to always exist.
            string contactItemHeader = this.localizationProvider.GetTranslation(TranslationConstants.Field_ContactItem);
            // Only the contact main name row carries IsEnabled. The help and text rows use the
            // constructor without it.
            textViewModels.Add(new TextViewModel(item.MainName.Id, TextItemType.ContactInfo, this.localizationProvider.GetTranslation(TranslationConstants.Field_Text), item.MainName.Original, item.MainName.Translated, contactItemHeader, item.MaxLength, item.IsEnabled));

            // Add help if we have it, it is not a required field.
            if (!item.Help.IsEmpty())
                textViewModels.Add(new TextViewModel(item.Help.Id, TextItemType.ContactInfo, this.localizationProvider.GetTranslation(TranslationConstants.Field_Help), item.Help.Original, item.Help.Translated, contactItemHeader, item.MaxLength));

            // Check if we have any texts then add them to the list.
            if (item.Texts != null)
            {
                int counter = 1;
                foreach (Translation t in item.Texts)
                {
                    string sentence = this.localizationProvider.GetTranslation(TranslationConstants.Field_Text);
                    // The rows are numbered only when there are several texts. Example: two texts
                    // give "Text 1" and "Text 2", while a single text keeps the plain caption.
                    string header = item.Texts.Count > 1 ? string.Format("{0} {1}", sentence, counter) : sentence;
                    textViewModels.Add(new TextViewModel(t.Id, TextItemType.ContactInfo, header, t.Original, t.Translated, contactItemHeader, item.MaxLength));
                    counter++;
                }
            }

            return textViewModels;
        }

        private List<TextViewModel> Map(SimpleEditLocalizableItem item)
        {
            List<TextViewModel> textViewModels = new List<TextViewModel>();

            // Make sure there really is something to localize in this item, consider empty if name is empty.
            if (item == null || item.MainName.IsEmpty())
                return textViewModels;

            // Simple item header refers to the main name (UI requirement), add header as first element.
            // Main name is also required to always exist.
            string simpleItemHeader = item.MainName.Original;
            textViewModels.Add(new TextViewModel(item.MainName.Id, TextItemType.SimpleItem, this.localizationProvider.GetTranslation(TranslationConstants.Field_Name), item.MainName.Original, item.MainName.Translated, simpleItemHeader, item.MaxLength));

            // Add help if we have it, it is not a required field.
            if (!item.Help.IsEmpty())
                textViewModels.Add(new TextViewModel(item.Help.Id, TextItemType.SimpleItem, this.localizationProvider.GetTranslation(TranslationConstants.Field_Help), item.Help.Original, item.Help.Translated, simpleItemHeader, item.MaxLength));

            // Check if we have any texts then add them to the list.
            if (item.Texts != null)
            {
                int counter = 1;
                foreach (Translation t in item.Texts)
                {
                    string sentence = this.localizationProvider.GetTranslation(TranslationConstants.Field_SimpleItem_Title);
                    string header = item.Texts.Count > 1 ? string.Format("{0} {1}", sentence, counter) : sentence;
                    textViewModels.Add(new TextViewModel(t.Id, TextItemType.SimpleItem, header, t.Original, t.Translated, simpleItemHeader, item.MaxLength));
                    counter++;
                }
            }

            return textViewModels;
        }

        private List<TextViewModel> Map(EventLocalizableItem item)
        {
            List<TextViewModel> textViewModels = new List<TextViewModel>();

            // Make sure there really is something to localize in this item, consider empty if MainName is empty, since MainName is required to always exist.
            if (item == null || item.MainName.IsEmpty())
                return textViewModels;

            // Event items don't really have anything like a group identifier, the main name is the header.
            string eventItemHeader = item.MainName.Original;

            // Localize main name.
            TextItemType mainNameItemType = GetItemType(0, item.Names == null || item.Names.Count < 1);
            // The main name is code row 0. It becomes a warning when there are no further names,
            // otherwise a fault, and further names then continue from counter 1.
            textViewModels.Add(new TextViewModel(item.MainName.Id, mainNameItemType, this.GetCodeText(0, mainNameItemType), item.MainName.Original, item.MainName.Translated, eventItemHeader));

            // Check if we have help.
            if (!item.Help.IsEmpty())
            {
                // Add help, it is not a required field.
                // We only use generic event type for port editing, since an event can be more than 1 port and each element can be different. 
                textViewModels.Add(new TextViewModel(item.Help.Id, TextItemType.GenericEvent, this.localizationProvider.GetTranslation(TranslationConstants.Field_Help), item.Help.Original, item.Help.Translated, eventItemHeader));
            }

            // Loop as long as we have contents to localize for warning, event and fault. The number of contents might differ.
            int counter = 0;
            // Names[k] is paired with counter k + 1 and Descriptions[k] with counter k, so counter
            // 0 adds only the first description. Example: with 2 names and 3 descriptions, counter
            // 0 adds desc0, counter 1 adds name0 and desc1, counter 2 adds name1 and desc2, and
            // counter 3 adds nothing and ends the loop.
            while (true)
            {
                // This must be reset on every pass, because it is the only exit from the loop. The
                // loop ends at the first counter after 0 where neither list has an entry left.
                bool localized = false;
                // Check if we have something to localize for the name.
                if (counter > 0 && item.Names != null && (counter - 1) < item.Names.Count)
                {
                    Translation nameTranslation = item.Names[counter - 1];
                    // Counter is at least 1 here, so the singleton flag has no effect on the type.
                    // Name0 is always a warning and later names are generic.
                    TextItemType nameItemType = GetItemType(counter, item.Names.Count < 1);
                    textViewModels.Add(new TextViewModel(nameTranslation.Id, nameItemType, this.GetCodeText(counter, nameItemType), nameTranslation.Original, nameTranslation.Translated, eventItemHeader));
                    localized = true;
                }

                // Check if we have something to localize for the description.
                if (item.Descriptions != null && counter < item.Descriptions.Count)
                {
                    Translation descriptionTranslation = item.Descriptions[counter];
                    // Descriptions use Count <= 1 as the singleton test. A lone description at
                    // counter 0 is a warning, while several descriptions make the first one a
                    // fault.
                    TextItemType descriptionItemType = GetItemType(counter, item.Descriptions.Count <= 1);
                    textViewModels.Add(new TextViewModel(descriptionTranslation.Id, descriptionItemType, this.GetDescriptioText(counter, descriptionItemType), descriptionTranslation.Original, descriptionTranslation.Translated, eventItemHeader));
                    localized = true;
                }

                // No point in continuing if there is nothing more to localize.
                if (!localized && counter > 0)
                    break;
                counter++;
            }

            return textViewModels;
        }

        /// <summary>
        /// Row 0 is a warning when it is alone and a fault otherwise. Row 1 is always a warning,
        /// and every higher row is a generic event.
        /// </summary>
        private static TextItemType GetItemType(int counter, bool singleton)
        {
            if (counter == 0)
            {
                if (singleton)
                    return TextItemType.WarningEvent;
                else
                    return TextItemType.FaultEvent;
            }

            if (counter == 1)
                return TextItemType.WarningEvent;
            return TextItemType.GenericEvent;
        }

        private string GetDescriptioText(int counter, TextItemType itemType)
        {
            if (itemType == TextItemType.WarningEvent)
                return this.localizationProvider.GetTranslation(TranslationConstants.Field_Description_Warning);
            else if (itemType == TextItemType.FaultEvent)
                return this.localizationProvider.GetTranslation(TranslationConstants.Field_Description_Fault);
            else
                return string.Format(CultureInfo.InvariantCulture, this.localizationProvider.GetTranslation(TranslationConstants.Field_Description_Event), counter - 1);
        }

        private string GetCodeText(int counter, TextItemType itemType)
        {
            if (itemType == TextItemType.WarningEvent)
                return this.localizationProvider.GetTranslation(TranslationConstants.Field_Code_Warning);
            else if (itemType == TextItemType.FaultEvent)
                return this.localizationProvider.GetTranslation(TranslationConstants.Field_Code_Fault);
            else
                return string.Format(CultureInfo.InvariantCulture, this.localizationProvider.GetTranslation(TranslationConstants.Field_Code_Event), counter - 1);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // The provider is cleared here, so Map and the caption helpers must not be
                    // called after Dispose.
                    this.localizationProvider = null;
                }

                // The flag makes repeated Dispose calls do nothing.
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }
    }
}
