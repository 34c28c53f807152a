/*
 * Loads an XML service response and copies its values into the configuration of a wizard step and,
 * recursively, of all its sub-steps. Checklist items of the top step are blanked first. Each
 * component whose data binding passes the validator then has that binding used as an XPath into
 * the document. Found values are written into the component's configuration and marked as not
 * downloaded. Afterwards each step recomputes its values and refreshes, with the GUI refresh
 * marshalled onto the control's thread.
 */
using System;
using System.Linq;
using System.Xml;
using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
using DRAVEVIO.DriveStartup.Services.Api.Package;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Steps;

namespace DRAVEVIO.DriveStartup.Services.CommonFieldReport
{
    /// <summary>
    /// Writes CfrParameters into UI controls
    /// </summary>
    public class CfrParametersBinder : ICfrParametersBinder
    {
        protected readonly IDSLoggerManager m_loggerManager;
        private readonly IDataBindingValidator m_bindingValidator;

        public CfrParametersBinder(IDataBindingValidator bindingValidator, IDSLoggerManager loggerManager)
        {
            m_bindingValidator = bindingValidator;
            m_loggerManager = loggerManager;
        }

        /// <summary>
        /// LoadXml throws on malformed or empty text, so a bad response fails here before any
        /// configuration is changed.
        /// </summary>
        public void BindParameters(IWizardStep currentStep, string serviceResponse)
        {
            var xmlDoc = new XmlDocument();

            xmlDoc.LoadXml(serviceResponse);

            // Blanking runs before binding, so checklist items found in the response get new
            // values while absent ones stay empty; only the top step's configuration is blanked.
            if (currentStep?.Configuration != null)
            {
                BindChecklistParameters(currentStep.Configuration);
            }

            BindParameters(currentStep, xmlDoc.DocumentElement);
        }

        private void BindParameters(IWizardStep step, XmlElement root)
        {
            foreach (var component in step.ConfigurableComponents.Where(c => ShouldProcess(c)))
            {
                // For example, a binding of "Params\Speed" becomes the XPath "Params/Speed",
                // evaluated relative to the document element.
                var dataBindingPath = component.DataBinding.Replace(@"\", "/");

                // treat data binding path as XPath
                var node = root.SelectSingleNode(dataBindingPath);
                if (node == null)
                {
                    // A missing node leaves the component's current value untouched.
                    m_loggerManager.LogInformation(string.Format("Couldn't find parameter: {0}", component.DataBinding));
                    continue;
                }

                // Elements with child markup keep that markup as the value; text-only nodes give
                // their unescaped InnerText, and an empty element gives InnerText, which is also
                // empty.
                string value = node.ChildNodes.OfType<XmlElement>().Any() ? node.InnerXml : node.InnerText;

                // The item is keyed by the original binding string with its backslashes, not by
                // the converted XPath.
                SetConfigurationValue(component.Configuration, component.DataBinding, value);
            }

            // Depth-first: every sub-step is bound and refreshed before this step's own
            // UpdateAllValues and Refresh.
            foreach (var subStep in ((ITreeNode<IWizardStep>)step).Children)
            {
                BindParameters(subStep, root);
            }
            step.UpdateAllValues(step.Configuration, step.Control);

            // Refresh is only invoked once a control exists, and it runs through InvokeOnGui on
            // the control's thread.
            if (step.IsControlCreated)
            {
                step.Control.InvokeOnGui(() => step.Refresh());
            }

            // Only steps without sub-steps call RefreshState.
            if (step.SubSteps.Count != 0)
            {
                return;
            }
            step.RefreshState();
        }

        private void BindChecklistParameters(IConfiguration configuration)
        {
            // ToList materialises the matches before the ForEach assigns to them.
            configuration.Where(x => x.Name.StartsWith(@"\"))
                .ToList()
                .ForEach(x => x.Value = string.Empty);
        }

        private void SetConfigurationValue(IConfiguration configuration, string name, string value)
        {
            // An unknown name is added through Set; an existing item is overwritten and reset to
            // NotDownloaded.
            var item = configuration[name];
            if (item == null)
            {
                configuration.Set(name, value);
                return;
            }

            item.Value = value;
            item.Downloaded = false;
            item.Status = ConfigurationItemStatus.NotDownloaded;
        }

        /// <summary>
        /// Checks whether we should process this control or skip it
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private bool ShouldProcess(IWizardComponent c)
        {
            if (c == null)
            {
                return false;
            }

            // Do not process parameters for which is there no data-binding path
            if (string.IsNullOrEmpty(c.DataBinding))
            {
                return false;
            }

            // Bindings the validator cannot handle are skipped; Validate is only consulted for
            // those it can.
            if (!m_bindingValidator.CanValidate(c.DataBinding))
            {
                return false;
            }

            return m_bindingValidator.Validate(c.DataBinding);
        }
    }
}
