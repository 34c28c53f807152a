/*
 * Edits a collection of translation entries from a property grid. EditValue gets the owning config
 * from the descriptor context and takes the language and translation services from the provider,
 * falling back to shared instances. It then opens a nested dialog form that is filled from that
 * config. If the dialog returns OK, the edited collection replaces the incoming one, the context
 * is notified and CollectionChanged is raised. Every return path hands back a new list sorted by
 * language instead of the collection that came in.
 */
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.Services.Api;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    public partial class TranslationsCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// The editor passes itself as sender, the object whose property was edited as instance,
        /// and the edited collection as value.
        /// </summary>
        public delegate void CollectionChangedEventHandler(object sender, object instance, object value);

        /// <summary>
        /// Caption and prompt used by CollectionValidation when AreTranslationEntryKeysUnique finds
        /// a repeated ID and language pair.
        /// </summary>
        private const string DuplicateEntryTitle = "Duplicate translations";
        private const string DuplicateEntryMessage = "Some translation IDs have more than one entry for a language. Keep them?";

        /// <summary>
        /// These fields keep state from the latest EditValue call; m_componentId becomes the ID
        /// suffix in CreateInstance.
        /// </summary>
        private ITypeDescriptorContext m_typeDescriptionContext;
        private ICollection<ITranslationEntry> m_collectionBeingEdited;
        private IComponentConfig m_parent;
        private string m_componentId;

        public TranslationsCollectionEditor(Type type) : base(type)
        {
        }

        public event CollectionChangedEventHandler CollectionChanged;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {

            ICollection<ITranslationEntry> m_collection = (ICollection<ITranslationEntry>)value;

            // With no instance or provider there is nothing to look up, so the value is only
            // re-sorted and no dialog is shown.
            if (context?.Instance is null || provider is null)
                return ConvertCollectionToListObject(m_collection);

            m_typeDescriptionContext = context;

            IWizardComponent m_wizardComponent = null;
            m_collectionBeingEdited = (ICollection<ITranslationEntry>)value;

            var parent = new ComponentProvider(provider).GetConfig(context);
            m_parent = parent;
            // The wizard component comes from the first translation with a non-null
            // OwnerComponent; if no translation has one, the form gets null.
            m_wizardComponent = m_parent.ConfigpkgTranslations.Select(t => (IWizardComponent)t.OwnerComponent).FirstOrDefault(c => c != null);

            IWindowsFormsEditorService m_edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            IConfigpkgLanguageService m_languageService = (IConfigpkgLanguageService)provider.GetService(typeof(IConfigpkgLanguageService));
            if (m_languageService == null)
            {
                m_languageService = ConfigpkgLanguageService.Instance;
            }
            IConfigpkgTranslationService m_translationService = (IConfigpkgTranslationService)provider.GetService(typeof(IConfigpkgTranslationService));
            if (m_translationService == null)
            {
                m_translationService = ConfigpkgTranslationService.Instance;
            }

            // Without an editor service no dialog can be shown, so the collection comes back
            // sorted and unedited.
            if (m_edSvc == null)
            {
                return ConvertCollectionToListObject(m_collection);
            }

            var ct = new TranslationsEditorForm(this, provider, m_languageService, m_translationService);
            ct.Initialize();

            ct.PropertiesIncludedInTranslation = m_parent.PropertiesIncludedInTranslation;
            // The form needs the incoming value as an IList, so this cast throws
            // InvalidCastException for a collection that is not a list.
            ct.Collection = (IList<ITranslationEntry>)value;
            ct.Component = m_wizardComponent;
            ct.DisplayName = m_parent.DisplayName;
            ct.Description = m_parent.Description;

            // Only OK commits the result: the form's collection is read back, the designer is told
            // the component changed, and then the event fires. On cancel m_collection still holds
            // the original entries.
            if (m_edSvc.ShowDialog(ct) == DialogResult.OK)
            {
                m_collection = ct.Collection;
                context.OnComponentChanged();
                OnCollectionChanged(context.Instance, m_collection);
            }

            return ConvertCollectionToListObject(m_collection);
        }

        private void HideCollectionFormButtons(CollectionForm form)
        {
            ((Button)form.Controls[0].Controls[7]).Visible = false;
            ((Button)form.Controls[0].Controls[0]).Visible = false;
        }

        /// <summary>
        /// Returns false only when duplicates exist and the user answers No; unique keys or a Yes
        /// answer both give true.
        /// </summary>
        private bool CollectionValidation(ICollection<ITranslationEntry> translationCollection)
        {
            if (!AreTranslationEntryKeysUnique(translationCollection))
            {
                if ((MessageBox.Show(DuplicateEntryMessage, DuplicateEntryTitle, MessageBoxButtons.YesNo) == DialogResult.No))
                {
                    return false;
                }
            }
            return true;
        }
        private bool AreTranslationEntryKeysUnique(ICollection<ITranslationEntry> translationCollection)
        {
            // Each key is the translation ID joined to the language name. For example, two entries
            // with ID "A" and the same language give two entries but one distinct key, so the
            // counts 2 and 1 differ and the result is false.
            return (translationCollection.Count() == translationCollection.Distinct(translationEntry => translationEntry.TranslationId + translationEntry.LanguageEnum.ToString()).Count());
        }
        private object ConvertCollectionToListObject(ICollection<ITranslationEntry> translationCollection)
        {
            // OrderBy is a stable sort, so entries that share a language keep their relative
            // order.
            return translationCollection.OrderBy(translationEntry => translationEntry.LanguageEnum).ToList();
        }

        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }

        protected override object CreateInstance(Type itemType)
        {
            // If m_componentId is "12", the new entry gets the ID "SetValue_DisplayText_12" and
            // "12" as its second argument, plus an empty string, false and the current local time.
            string linkNumber = m_componentId;
            return new TranslationEntry("SetValue_DisplayText_" + linkNumber, linkNumber, string.Empty, false, DateTime.Now);
        }

        protected override void DestroyInstance(object instance)
        {
            base.DestroyInstance(instance);
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected virtual void OnCollectionChanged(object instance, object value)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, instance, value);
            }
        }

        private partial class TranslationsEditorForm : ConfigpkgTranslationsEditorForm
        {
            public TranslationsEditorForm(TranslationsCollectionEditor owner, IServiceProvider provider,
                IConfigpkgLanguageService configpkgLanguageService, IConfigpkgTranslationService configpkgTranslationService)
                : base(configpkgLanguageService, configpkgTranslationService)
            {
            }

            /// <summary>
            /// Translation entries are listed by language name; any other item shows as blank.
            /// </summary>
            protected override string GetDisplayTextForItem(object item)
            {
                if (item is ITranslationEntry)
                {
                    return (item as ITranslationEntry).LanguageEnum.ToString();
                }
                return string.Empty;
            }

            /// <summary>
            /// The item's value is read from its ICondition Expression, the same property that
            /// SetItemsValue writes.
            /// </summary>
            protected override string GetItemsValue(object item)
            {
                return ((ICondition)item).Expression;
            }

            protected override void SetItemsValue(object item, string value)
            {
                ((ICondition)item).Expression = value;
            }
        }
    }
}
