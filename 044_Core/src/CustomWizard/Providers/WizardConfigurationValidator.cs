/*
 * Repairs and checks wizard configurations. Fix edits a configuration in place so that the rules
 * IsValid tests will hold, and IsValid tests those rules without changing anything. Both deal with
 * null or Empty pages and components, repeated page positions, and repeated component identifiers
 * within a page. IsValid accepts WizardConfiguration.Empty before looking at any pages.
 */
using System;
using System.Linq;

using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;

namespace Core.CustomWizard.Providers
{
    internal class WizardConfigurationValidator : IWizardConfigurationValidator
    {
        public void Fix(WizardConfiguration configuration)
        {
            if (configuration == null)
                return;

            if (configuration.Pages == null)
                configuration.Pages = [];

            // Null pages are removed before the position check so that the grouping below never
            // reads a null page.
            configuration.Pages.RemoveAll(page => page == null || page == WizardPageConfiguration.Empty);

            if (configuration.Pages.GroupBy(page => page.Position).Any(group => group.Count() > 1))
            {
                // Renumbering happens only when positions collide, and then every page is
                // renumbered from 1 in position order. OrderBy is stable, so tied pages keep their
                // list order: positions 3, 3, 7 become 1, 2, 3.
                uint position = 0;

                configuration.Pages.OrderBy(page => page.Position)
                                   .ToList()
                                   .ForEach(x => x.Position = ++position);
            }

            foreach (var page in configuration.Pages)
            {
                if (page.Components == null)
                    page.Components = [];

                page.Components.RemoveAll(component => component == null || component == WizardComponentConfiguration.Empty || component == WizardTableConfiguration.Empty);

                var groups = page.Components.GroupBy(component => component.Identifier)
                                            .Where(group => group.Count() > 1);

                // Every member of a duplicate group gets a fresh GUID string, the first member
                // included, so none of them keeps its old identifier.
                if (groups.Count() > 0)
                    foreach (var group in groups)
                        group.ToList()
                             .ForEach(component => component.Identifier = Guid.NewGuid().ToString());
            }
        }

        public bool IsValid(WizardConfiguration configuration)
        {
            if (configuration == null)
                return false;

            // This check comes before the Pages checks, so Empty passes no matter what its pages
            // hold.
            if (configuration == WizardConfiguration.Empty)
                return true;

            if (configuration.Pages == null)
                return false;

            if (configuration.Pages.Any(page => page == null || page == WizardPageConfiguration.Empty))
                return false;

            if (configuration.Pages.GroupBy(page => page.Position)
                                   .Any(group => group.Count() > 1))
                return false;

            // A page passes only if its component list exists, holds no null or Empty entry, and
            // has no two components with the same identifier.
            return configuration.Pages.All(page => page.Components != null
                                                    && page.Components.All(component => component != null
                                                                                 && component != WizardComponentConfiguration.Empty
                                                                                 && component != WizardTableConfiguration.Empty)

                                                    && page.Components.GroupBy(component => component.Identifier)
                                                                      .Any(group => group.Count() > 1) == false);
        }
    }
}
