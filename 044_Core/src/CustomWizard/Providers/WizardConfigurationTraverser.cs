using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using Core.Lib;
using System;
using System.Linq;

namespace Core.CustomWizard.Providers
{
    /// <summary>
    ///     Provides a class for traversing a custom wizard configuration
    /// </summary>
    internal class WizardConfigurationTraverser : IWizardConfigurationTraverser
    {
        /// <inheritdoc />
        public WizardComponentConfiguration FindComponent(WizardConfiguration configuration, WizardControlTypes expectedType, string expectedCaption)
        {
            // Searches a wizard configuration for the first component whose type matches and whose
            // caption matches without regard to case. It never returns null and gives
            // WizardComponentConfiguration.Empty when nothing is found.
            WizardComponentConfiguration component;

            // A missing configuration or page list gives Empty instead of throwing.
            if (configuration?.Pages == null)
            {
                return WizardComponentConfiguration.Empty;
            }

            // Pages are searched in ascending Position order, and OrderBy keeps the original order
            // for equal positions, so the earliest page holding a match wins.
            foreach (WizardPageConfiguration page in configuration.Pages.OrderBy(x => x.Position))
            {
                if (page != null)
                {
                    // Captions are compared ordinally and without regard to case, so "Name"
                    // matches "NAME"; null components are skipped.
                    component = page.Components.FirstOrDefault(x => x != null && x.Type == expectedType && string.Equals(x.Caption, expectedCaption, StringComparison.OrdinalIgnoreCase));

                    if (component != null)
                    {
                        return component;
                    }
                }
            }

            return WizardComponentConfiguration.Empty;
        }
    }
}
