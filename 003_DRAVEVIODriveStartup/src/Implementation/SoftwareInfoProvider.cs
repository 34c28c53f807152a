/*
 * Loads a list of software types from an XML file once at construction and answers lookups against
 * it. Each match is built into a new SoftwareInfo. Lookup by version takes the first entry whose
 * prefix begins the version, and lookup by board type compares case-insensitively; both return
 * null when nothing matches. Board platform text is parsed case-insensitively into
 * BoardPlatformType on each lookup, so text that names no member throws then rather than at load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.Services.Software;
using DRAVEVIO.DriveStartup.Software;

namespace DRAVEVIO.DriveStartup.Implementation
{
   public class SoftwareInfoProvider : ISoftwareInfoProvider
   {
      private readonly SofwareTypeCollection softwareTypes;

      public SoftwareInfoProvider(string softwareTypesFile)
      {
         // A missing file throws, with a message made of the path followed by the resource
         // message.
         if (!File.Exists(softwareTypesFile))
            throw new FileNotFoundException(softwareTypesFile + Resources.Message_FileNotFoundError);

         var serializer = new XmlSerializer(typeof(SofwareTypeCollection));
         softwareTypes = (SofwareTypeCollection)serializer.Deserialize(File.OpenRead(softwareTypesFile));
      }

      public ISoftwareInfo GetSoftware(string version)
      {
         // The first entry in file order wins, so a shorter prefix listed earlier shadows a longer
         // one: with prefixes AB then ABC, version ABC12 gets the AB entry.
         SoftwareType st = softwareTypes.FirstOrDefault(t => version.StartsWith(t.Prefix));
         if (st != null)
         {
            return new SoftwareInfo(version, st.DriveType, (BoardPlatformType)System.Enum.Parse(typeof(BoardPlatformType), st.BoardPlatform, true)) { BoardType = st.BoardType };
         }

         return null;
      }

      /// <summary>
      /// Every entry of the file, in file order, with its prefix standing in for the version.
      /// </summary>
      public IEnumerable<ISoftwareInfo> GetSoftwares()
      {
         // ToList builds every entry at once, so one unparsable board platform makes the whole
         // call throw.
         return softwareTypes.Select(st => (ISoftwareInfo)new SoftwareInfo(st.Prefix, st.DriveType, (BoardPlatformType)System.Enum.Parse(typeof(BoardPlatformType), st.BoardPlatform, true)) { BoardType = st.BoardType }).ToList();
      }

      public ISoftwareInfo GetSoftwareByBoardType(string boardType)
      {
         SoftwareType st = softwareTypes.FirstOrDefault(t => String.Compare(t.BoardType, boardType, true) == 0);
         if (st != null)
         {
            // The version reported here is the entry's prefix, not a full version string.
            return new SoftwareInfo(st.Prefix, st.DriveType, (BoardPlatformType)System.Enum.Parse(typeof(BoardPlatformType), st.BoardPlatform, true)) { BoardType = st.BoardType };
         }

         return null;
      }
   }
}
