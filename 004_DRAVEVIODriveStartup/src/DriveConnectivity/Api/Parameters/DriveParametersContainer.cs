/*
 * Picks the parameter set for a board platform from a list captured at construction. If no entry
 * matches, it falls back to the Unicos entry, and it throws InvalidOperationException when neither
 * is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    public class DriveParametersContainer
    {
        #region Fields

        readonly IList<IDriveParameters> m_specialParameters;

        #endregion Fields

        #region Constructor

        public DriveParametersContainer()
        {
            // Nothing to do
        }

        public DriveParametersContainer(IEnumerable<IDriveParameters> specialParameters)
        {
            // Copies the sequence into a list once, so later changes to the source are not seen. A
            // null argument makes ToList throw.
            m_specialParameters = specialParameters.ToList();
        }

        #endregion Constructor

        #region Properties

        public virtual IDriveParameters this[ BoardPlatformType boardPlatform ]
        {
            get
            {
                IDriveParameters parameters;
                // If several entries share a platform, the first one in list order wins, both here
                // and in the Unicos fallback.
                parameters = m_specialParameters.Where( p => p.BoardPlatform == boardPlatform ).FirstOrDefault();
                if( parameters != null )
                {
                    return parameters;
                }

                parameters = m_specialParameters.Where( p => p.BoardPlatform == BoardPlatformType.Unicos ).FirstOrDefault();
                if( parameters != null )
                {
                    return parameters;
                }

                // The message is the resource text with the requested platform's name appended.
                throw new InvalidOperationException( Res.BoardNotSupported + boardPlatform.ToString() );
            }
        }

        #endregion Properties
    }
}
