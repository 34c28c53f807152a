/*
 * Maps package-version strings to parameter sources. Get returns the registered source, or a
 * shared NullParametersSource when no entry matches. Register adds or replaces an entry, and
 * Cleanup empties the map. Dispose disposes only the default source and drops both references.
 */
namespace DRAVEVIO.DS.DriveStartup.Core.Api.Parameters
{
    using System;
    using System.Collections.Generic;
    using DRAVEVIO.DriveStartup.Parameters;
    using global::Core.Lib.Extensions;

    public class ParametersSourceFactory : IParametersSourceFactory, IDisposable
    {
        private NullParametersSource defaultSource;
        private Dictionary<string, IParameterSource> providers;

        protected bool IsDisposed { get; private set; }


        public ParametersSourceFactory()
        {
            // The current-culture, case-insensitive comparer makes keys like "v1.0" and "V1.0"
            // resolve to the same entry.
            providers = new Dictionary<string, IParameterSource>(StringComparer.CurrentCultureIgnoreCase);
            defaultSource = new NullParametersSource();
        }

        #region Implementation of IParametersSourceFactory

        public void Cleanup()
        {
            // Registered providers are removed but not disposed. Afterwards Get returns the
            // default source for every version.
            providers.Clear();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Only the default source is disposed here. Registered providers belong to whoever
                // registered them.
                if (defaultSource != null)
                {
                    defaultSource.Dispose();
                }

                defaultSource = null;

                // Once the dictionary is null, Get, Register and Cleanup must not be called.
                providers = null;
            }

            IsDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        public IParameterSource Get(string packageVersion)
        {
            IParameterSource provider;

            // A null packageVersion makes TryGetValue throw ArgumentNullException instead of
            // falling back to the default.
            if (providers.TryGetValue(packageVersion, out provider))
            {
                return provider;
            }

            return defaultSource;
        }

        public void Register(string packageVersion, IParameterSource provider)
        {
            new { packageVersion, provider }.CheckNotNull();

            // An existing key is overwritten, so re-registering a version replaces the earlier
            // provider without disposing it.
            if (providers.ContainsKey(packageVersion))
            {
                providers[packageVersion] = provider;
                return;
            }

            providers.Add(packageVersion, provider);
        }

        #endregion
    }
}
