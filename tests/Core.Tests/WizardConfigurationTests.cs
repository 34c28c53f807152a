/*
 * Builds a one-page wizard configuration holding a table with one column and a drop-down with one
 * possible value, clones it, and checks that the clone compares equal to the original, nested
 * components included.
 */
using System.Collections.Generic;
using Core.CustomWizard.Models;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// The service report's wizard configuration is cloned before it is edited or printed
    /// (ServiceReportingViewModel's edit and print commands, WizardPrintable).
    /// </summary>
    public class WizardConfigurationTests
    {
        [Fact]
        public void ConfigurationWithATableAndADropDownIsCloned()
        {
            var page = new WizardPageConfiguration(0);
            page.Components.Add(new WizardTableConfiguration("Parts")
            {
                Type = WizardControlTypes.Table,
                Columns = new List<WizardTableColumnConfiguration> { new WizardTableColumnConfiguration(0) { Caption = "Part" } }
            });
            page.Components.Add(new WizardDropDownConfiguration
            {
                Type = WizardControlTypes.DropDown,
                PossibleValues = new List<WizardPossibleValue> { new WizardPossibleValue("1", "Fan replaced") }
            });
            var configuration = new WizardConfiguration { FileName = "ServiceReport", Pages = { page } };

            // Clone returns object, so the copy is cast back to the configuration type before it
            // is compared.
            var copy = (WizardConfiguration)configuration.Clone();

            Assert.Equal(configuration, copy);
        }
    }
}
