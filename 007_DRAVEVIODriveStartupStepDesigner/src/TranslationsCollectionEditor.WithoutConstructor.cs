/*
 * Edits a collection of translation entries from the property grid. EditValue resolves the owning
 * configuration through ComponentProvider and takes language and translation services from the
 * provider, falling back to shared instances. It then shows a TranslationsEditorForm dialog and,
 * on OK, notifies the designer and raises CollectionChanged. The collection it returns is always a
 * new list sorted by language. Helpers check for duplicate translation and language pairs and hide
 * two controls of the collection form, and the nested form shows each entry by its language name.
 */
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using Core.Lib.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    public partial class TranslationsCollectionEditor : CollectionEditor
    {
        public event CollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// The dialog opens only when context, context.Instance and provider are all non-null.
        /// Otherwise, or when there is no editor service or the dialog is cancelled, the incoming
        /// collection is reordered and returned unchanged.
        /// </summary>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            ICollection<ITranslationEntry> collection = (ICollection<ITranslationEntry>)value;
            if (context != null
                && context.Instance != null
                && provider != null)
            {
                // These fields hold the current edit session's state for the rest of the editor.
                m_typeDescriptionContext = context;
                m_collectionBeingEdited = (ICollection<ITranslationEntry>)value;

                ComponentProvider componentProvider = new ComponentProvider(provider);
                m_parent = componentProvider.GetConfig(context);

                // Uses the first non-null owner component found among the parent's translations,
                // or null when there is none.
                var component = m_parent.ConfigpkgTranslations.Select(e => e.OwnerComponent).Where(q => q != null).FirstOrDefault();

                IWindowsFormsEditorService windowsFormsEditorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                // Services registered on the provider take precedence, and the shared singletons
                // are used only when the provider has none.
                IConfigpkgLanguageService languageService = (IConfigpkgLanguageService)provider.GetService(typeof(IConfigpkgLanguageService));
                if (languageService == null)
                    languageService = ConfigpkgLanguageService.Instance;

                IConfigpkgTranslationService configpkgTranslationService = (IConfigpkgTranslationService)provider.GetService(typeof(IConfigpkgTranslationService));
                if (configpkgTranslationService == null)
                    configpkgTranslationService = ConfigpkgTranslationService.Instance;

                if (windowsFormsEditorService != null)
                {
                    TranslationsEditorForm f = new TranslationsEditorForm(this, provider, languageService, configpkgTranslationService);
                    // Initialize is called before any of the form's properties are assigned.
                    f.Initialize();
                    f.PropertiesIncludedInTranslation = m_parent.PropertiesIncludedInTranslation;
                    // The form gets the same list object, so value must implement
                    // IList<ITranslationEntry> or this cast throws.
                    f.Collection = (IList<ITranslationEntry>)value;
                    f.Component = component;
                    f.DisplayName = m_parent.DisplayName;
                    f.Description = m_parent.Description;
                    if (windowsFormsEditorService.ShowDialog(f) == DialogResult.OK)
                    {
                        collection = f.Collection;
                        // The designer is told about the change before this editor raises its own
                        // event.
                        context.OnComponentChanged();

                        OnCollectionChanged(context.Instance, collection);
                    }
                }

            }

            // Sorting by LanguageEnum builds a new List, so the caller receives a copy and not the
            // original instance.
            return ReorderCollection(collection);
        }

        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }

        /// <summary>
        /// Each new entry uses m_componentId in both its name and id and starts with the EN_US
        /// language, a false flag and the current local time.
        /// </summary>
        protected override object CreateInstance(Type itemType)
        {
            string componentId = m_componentId;
            return new DRAVEVIO.DriveStartup.Components.TranslationEntry("translation - " + componentId, componentId, TranslationIds.EN_US, false, DateTime.Now);
        }

        protected override void DestroyInstance(object instance)
        {
            base.DestroyInstance(instance);
        }

        /// <summary>
        /// Subscribers receive this editor as sender, the object being edited and the new
        /// collection.
        /// </summary>
        protected virtual void OnCollectionChanged(object instance, object value)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, instance, value);
            }
        }

        private void m_parent_ConfigpkgLoaded(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Children are reached by index, hiding the first and the eighth child of the form's first
        /// control, so this relies on the form's control order.
        /// </summary>
        private void F_CustomSorter(CollectionForm c)
        {
            c.Controls[0].Controls[7].Visible = false;
            c.Controls[0].Controls[0].Visible = false;
        }

        /// <summary>
        /// Returns false only when duplicates exist and the user answers No, and true otherwise.
        /// </summary>
        private bool CollectionForm_Closing(ICollection<ITranslationEntry> c)
        {
            if (!HasUniqueItemsCount(c))
            {
                if (MessageBox.Show(Core.Private.Resources.WarningDuplicatesLanguage, Core.Private.Resources.WarningDuplicates, MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return false;
                }
            }
            return true;
        }

        private bool HasUniqueItemsCount(ICollection<ITranslationEntry> c)
        {
            // Two entries with the same TranslationId and language produce one key, so the count
            // is 2 against 1 distinct and the result is false.
            return c.Count() == c.Distinct(q => q.TranslationId + q.LanguageEnum.ToString()).Count();
        }

        private object ReorderCollection(ICollection<ITranslationEntry> c)
        {
            return c.OrderBy(translationEntry => translationEntry.LanguageEnum).ToList();
        }

        private partial class TranslationsEditorForm : ConfigpkgTranslationsEditorForm
        {
            protected override string GetDisplayTextForItem(object c)
            {
                if (c is ITranslationEntry)
                {
                    var e = c as ITranslationEntry;
                    // Only the language name is shown as the item's text.
                    return "" + e.LanguageEnum.ToString();
                }
                else
                    return string.Empty;
            }

            protected override string GetItemsValue(object c)
            {
                // Items are read as ICondition, and their Expression serves as the editable text.
                return (string)((ICondition)c).Expression;
            }

            protected override void SetItemsValue(object c, string e)
            {
                ((ICondition)c).Expression = (string)e;
            }
        }
    }
}
