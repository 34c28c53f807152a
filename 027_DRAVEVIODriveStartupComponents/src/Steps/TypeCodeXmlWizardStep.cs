/*
 * Turns either a typed code or a chosen XML file into configuration items and adds them to the
 * step's configuration when the user applies. Display looks up the two input components and hooks
 * one handler to both. Hide unhooks that handler. OnApply uses the file path when it is set;
 * otherwise it decodes the code and also stores the raw code under its configuration key. The
 * parsed items are kept in a field so RunOnApplyActions can add them again after the base actions
 * run.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Services.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Components.Steps
{
    public class TypeCodeXmlWizardStep : GenericWizardStep
    {
        private IWizardComponent m_xmlFileBrowserComponent;
        /// <summary>
        /// Result of the last OnApply. It is null when nothing was parsed or parsing failed, and
        /// then RunOnApplyActions adds nothing.
        /// </summary>
        private IEnumerable<ConfigurationItem> m_parsedContent;
        private IWizardComponent m_typeCodeComponent;

        [MethodImpl(MethodImplOptions.NoInlining)]
public override void Display()
        {
            base.Display();

            // subscribe to ValueChanged Event
            m_xmlFileBrowserComponent = (IWizardComponent)GetComponent(ComponentConstants.XmlFileComponentName);
            // Removing before adding keeps a single subscription when Display runs more than once;
            // otherwise the handler would fire once per extra call.
            m_xmlFileBrowserComponent.ValueChanged -= FileBrowserComponent_ValueChanged;
            m_xmlFileBrowserComponent.ValueChanged += FileBrowserComponent_ValueChanged;

            m_typeCodeComponent = (IWizardComponent)GetComponent(ComponentConstants.TypeCodeComponentName);
            // The code field shares the file handler, so editing either field recomputes both
            // Enabled and CanApply.
            m_typeCodeComponent.ValueChanged -= FileBrowserComponent_ValueChanged;
            m_typeCodeComponent.ValueChanged += FileBrowserComponent_ValueChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override void Hide()
        {
            // The null checks cover Hide being called before Display has looked up the components.
            if (m_xmlFileBrowserComponent != null)
            {
                m_xmlFileBrowserComponent.ValueChanged -= FileBrowserComponent_ValueChanged;
            }
            if (m_typeCodeComponent != null)
            {
                m_typeCodeComponent.ValueChanged -= FileBrowserComponent_ValueChanged;
            }
            base.Hide();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override bool RunOnApplyActions()
        {
            // The base result is returned unchanged; adding the stored items afterwards does not
            // affect it.
            bool returnValue = base.RunOnApplyActions();
            if (m_parsedContent != null)
            {
                Configuration.AddRange(m_parsedContent);
            }
            return returnValue;
        }

        /// <summary>
        /// The Apply event is raised when the user navigates to the next step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
protected override void OnApply(ApplyEventArgs e, bool sendEvent = true)
        {
            // In the open-file and save-file states the user must confirm first. Declining returns
            // before base.OnApply, so nothing is parsed and the apply is not passed on.
            if (xmlSelectionRadioButton() && !UIService.Confirm(Translator.Translate(TranslationStrings.MsgSaveConfirmMsg), TranslatedDisplayName))
            {
                return;
            }

            // Cleared so that a failure leaves null rather than items from an earlier apply.
            m_parsedContent = null;
            // The file path wins. With path "a.xml" and code "X" entered, ParseXmlFile runs and
            // the code key is not set.
            if (m_xmlFileBrowserComponent == null || string.IsNullOrEmpty(m_xmlFileBrowserComponent.Value))
            {
                // decode type code
                m_parsedContent = DecodeTypeCode();
                // Stored even when DecodeTypeCode returned null after an error.
                Configuration.Set(CommonConstants.ConfigurationKeyTypeCode, m_typeCodeComponent.Value);
            }
            else
            {
                m_parsedContent = ParseXmlFile();
            }

            if (m_parsedContent != null)
            {
                Configuration.AddRange(m_parsedContent);
            }
            else
            {
                // A null result from either source marks the apply as failed; base.OnApply still
                // runs with that flag.
                e.Success = false;
            }
            base.OnApply(e, sendEvent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
private void FileBrowserComponent_ValueChanged(object sender, EventArgs e)
        {
            // With path "a.xml" the code field is disabled; clearing the path enables it again.
            // Applying needs text in at least one field.
            m_typeCodeComponent.Enabled = string.IsNullOrEmpty(m_xmlFileBrowserComponent.Value);
            CanApply = !string.IsNullOrEmpty(m_typeCodeComponent.Value) || !string.IsNullOrEmpty(m_xmlFileBrowserComponent.Value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
private IEnumerable<ConfigurationItem> DecodeTypeCode()
        {
            string typeCode = m_typeCodeComponent.Value;
            // Resolved outside the try, so a failing resolve is not caught by the handlers below.
            var decoder = Context.Resolve<ITypeCodeDecoder>();
            try
            {
                UIService.ShowStatus(Translator.Translate(TranslationStrings.StkWaitText));
                var itemIter = decoder.Decode(typeCode);
                UIService.ShowStatus(Translator.Translate(TranslationStrings.StkWaitTextCompleted));

                return itemIter;
            }
            catch (InvalidTypeCodeException ex)
            {
                // Invalid codes show a message with the exception text. Other exceptions are only
                // logged without a message box, and both cases return null.
                string error = string.Format(Translator.Translate(TranslationStrings.MsgTypeCodeDecodeError), typeCode) + Environment.NewLine + ex.Message;
                UIService.ShowMessage(error, Translator.Translate(TranslationStrings.MsgTypeCodeDecodeErrorTitle));
                MessageLogger.AddError(error);
                m_loggerManager.LogError(ex, error);
            }
            catch (Exception ex)
            {
                string error = string.Format(Translator.Translate(TranslationStrings.MsgTypeCodeDecodeError), typeCode);
                MessageLogger.AddError(error);
                m_loggerManager.LogError(ex, error);
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
private IEnumerable<ConfigurationItem> ParseXmlFile()
        {
            string value = m_xmlFileBrowserComponent.Value;

            // check if file exists
            if (File.Exists(value))
            {
                try
                {
                    return Context.Resolve<IConfigurationFileParser>().ParseFile(value);
                }
                catch (InvalidTypeCodeException ex)
                {
                    // Uses the code carried by the exception, because the failing code comes from
                    // inside the file.
                    string error = string.Format(Translator.Translate(TranslationStrings.MsgTypeCodeDecodeError), ex.TypeCode) + Environment.NewLine + ex.Message;
                    UIService.ShowMessage(error, Translator.Translate(TranslationStrings.MsgTypeCodeDecodeErrorTitle));
                    MessageLogger.AddError(error);
                    m_loggerManager.LogError(ex, error);
                }
                catch (Exception ex)
                {
                    UIService.ShowMessage(ex.Message, Translator.Translate(TranslationStrings.MsgGeneralError));
                    MessageLogger.AddError(ex.Message);
                    m_loggerManager.LogError(ex);
                }
            }
            else
            {
                // A missing file is shown to the user but not logged, unlike the parse errors
                // above.
                UIService.ShowMessage(string.Format(Translator.Translate(TranslationStrings.MstTypeCodeFileNotFound), value));
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
private bool xmlSelectionRadioButton()
        {
            // True only in the open-file and save-file states; OnApply uses it to decide whether
            // confirmation is needed.
            return (State == WizardStepState.OpenXmlFile || State == WizardStepState.SaveXmlFile);
        }
    }
}
