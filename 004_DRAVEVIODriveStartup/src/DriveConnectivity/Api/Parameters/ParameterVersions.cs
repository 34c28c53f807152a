/*
 * Keeps parameter lists keyed by version string. Add rejects null or empty versions, null lists
 * and duplicate versions by returning false rather than throwing. The indexer returns null, and
 * Remove returns false, for a null or empty version instead of letting the dictionary throw on a
 * null key.
 */
using System.Collections.Generic;
using System.Linq;

using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    public class ParameterVersions
    {
        #region Fields

        private readonly IDictionary<string, IEnumerable<IParameter>> m_versions;

        #endregion Fields

        #region Constructor

        public ParameterVersions()
        {
            m_versions = new Dictionary<string, IEnumerable<IParameter>>();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Derived classes and code in the same assembly can reach the dictionary here directly,
        /// bypassing Add's checks.
        /// </summary>
        protected internal virtual IDictionary<string, IEnumerable<IParameter>> Versions
        {
            get
            {
                return m_versions;
            }
        }

        #endregion Properties

        #region Indexers

        public virtual IEnumerable<IParameter> this[ string version ]
        {
            get
            {
                if( string.IsNullOrEmpty( version ) )
                {
                    return null;
                }

                IEnumerable<IParameter> parameters = null;
                // TryGetValue leaves parameters null for an unknown version, so an unknown version
                // and an empty one both yield null.
                Versions.TryGetValue( version, out parameters );
                return parameters;
            }
        }

        #endregion Indexers

        #region Methods

        public virtual bool Add( string version, IEnumerable<IParameter> parameterTranslations )
        {
            if( string.IsNullOrEmpty( version ) || parameterTranslations == null )
            {
                return false;
            }

            // An existing list is kept rather than replaced, so a second Add for "1.0" returns
            // false and changes nothing.
            if( Versions.ContainsKey( version ) )
            {
                // Already added
                return false;
            }

            // Add
            Versions.Add( version, parameterTranslations );

            // Success
            return true;
        }

        public virtual IEnumerable<IParameter> GetTranslationsForTheFirstAvailableVersion()
        {
            // On an empty dictionary, FirstOrDefault yields a default pair whose Value is null,
            // and ?? turns that into a new empty list. With several entries, the one returned
            // follows Dictionary enumeration order, which is not specified.
            return Versions?.FirstOrDefault().Value ?? new List<IParameter>();
        }

        public virtual bool Remove( string version )
        {
            if( string.IsNullOrEmpty( version ) )
            {
                return false;
            }

            return Versions.Remove( version );
        }

        #endregion Methods
    }
}
