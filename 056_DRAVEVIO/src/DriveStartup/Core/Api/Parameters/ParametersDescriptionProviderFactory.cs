/*
 * Maps package-version strings to description providers and falls back to a shared
 * NullDescriptionProvider for any version that was never registered. Register adds or replaces an
 * entry and Get looks it up. Cleanup disposes and removes every registered provider but keeps the
 * fallback, while Dispose also disposes the fallback and sets it to null, after which Get returns
 * null for unknown versions.
 */
using System;
using System.Collections.Generic;
using Core.Lib.Extensions;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.Core.Api.Parameters
{
    public class ParametersDescriptionProviderFactory : IParametersDescriptionProviderFactory, IDisposable
    {
        private readonly Dictionary<string, IParametersDescriptionProvider> providers;
        private NullDescriptionProvider nullProvider;

        #region Public methods

        public void Cleanup()
        {
            // Providers are disposed before the map is cleared, so the factory owns whatever is
            // passed to Register; one provider registered under two versions gets disposed twice.
            providers.ForEach(q=>q.Value.Dispose());
            providers.Clear();
        }

        public void Dispose()
        {
            Cleanup();

            if (nullProvider != null)
            {
                nullProvider.Dispose();
                nullProvider = null;
            }
        }

        public IParametersDescriptionProvider Get(string packageVersion)
        {
            IParametersDescriptionProvider provider;
            // Thanks to the comparer, "V1" and "v1" find the same provider.
            if (providers.TryGetValue(packageVersion, out provider))
            {
                return provider;
            }

            return nullProvider;
        }

        public void Register(string packageVersion, IParametersDescriptionProvider provider)
        {
            // Checks that neither argument is null before the dictionary is touched.
            new {packageVersion, provider}.CheckNotNull();
			
            if (!providers.ContainsKey(packageVersion))
            {
                providers.Add(packageVersion, provider);
                return;
            }

            // A later registration for the same version, ignoring case, replaces the earlier
            // provider without disposing it.
            providers[packageVersion] = provider;
        }

        public ParametersDescriptionProviderFactory()
        {
            // Keys match with CurrentCultureIgnoreCase, so whether two versions collide can depend
            // on the current culture.
            providers = new Dictionary<string, IParametersDescriptionProvider>(StringComparer.CurrentCultureIgnoreCase);
            nullProvider = new NullDescriptionProvider();
        }
        #endregion
    }
}
