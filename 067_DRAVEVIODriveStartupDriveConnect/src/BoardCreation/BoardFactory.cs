/*
 * Picks a board builder for a drive and server. The one builder that claims support builds first.
 * If no builder matches, or the matching one returns null, the single default builder builds the
 * board instead.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Builders;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation
{
    public sealed class BoardFactory
    {
        private readonly IEnumerable<BoardBuilder> m_builders;

        public BoardFactory(IEnumerable<BoardBuilder> builders)
        {
            m_builders = builders;
        }

        public Board CreateBoard(IDeviceDrive drive, IServer server)
        {
            // SingleOrDefault throws if two builders claim support, so at most one builder may
            // match a given drive and server.
            var builder = m_builders.SingleOrDefault(x => x.SupportsBoardCreation(drive, server));

            // Try to build the board in the current device.
            Board board = null;
            if (builder != null)
            {
                board = builder.BuildBoard(drive, server);
            }

            if (board != null)
            {
                return board;
            }

            // Reached when no builder matched or the matching one returned null; having more than
            // one default builder also makes SingleOrDefault throw here.
            builder = m_builders.SingleOrDefault(x => x.IsDefault);

            if (builder == null)
            {
                throw new ApplicationException(String.Format(Resources.Strings.UnknownDeviceCannotBeRecognizedWrongDevice, drive.Name));
            }
            else
            {
                return builder.BuildBoard(drive, server);
            }
        }
    }
}
