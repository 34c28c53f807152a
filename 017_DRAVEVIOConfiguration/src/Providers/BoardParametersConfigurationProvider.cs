/*
 * Builds one DriveParameters object for each board parameter group in a module-prefixed
 * configuration section, and caches the resulting list. The BoardParameters getter calls
 * ReadConfiguration on first access. That method opens the module configuration file, or the
 * executable's own configuration when the module provider returns null, and then finds the drive
 * startup section group and the board parameters section. It fills each object's masks, platform,
 * addresses and semicolon-separated lists through the injected resolver, which does all the value
 * parsing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.CompilerServices;
using DRAVEVIO.Configuration.Sections;
using DRAVEVIO.Configuration.Sections.BoardParams;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity;

namespace DRAVEVIO.Configuration.Providers
{
    /// <summary>
    /// BoardParametersConfigurationProvider implements the IBoardParameterConfigurationProvider, loads services for the configuration Elements.
    /// </summary>
    /// <remarks>
    /// This configuration provider can only provides the special section for modue config.
    /// </remarks>
    public class BoardParametersConfigurationProvider : IBoardParametersConfigurationProvider
    {
        private readonly IModuleConfigurationFileProvider _moduleConfigurationFileProvider;

        private readonly IConfigurationResolver _resolver;
        /// <summary>
        /// Cache for the parsed list; it stays null until BoardParameters is first read.
        /// </summary>
        private IList<IDriveParameters> _boardParameters;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoardParametersConfigurationProvider(IConfigurationResolver resolver, IModuleConfigurationFileProvider moduleConfigurationFileProvider)
        {
            _resolver = resolver;
            _moduleConfigurationFileProvider = moduleConfigurationFileProvider;
        }

        /// <summary>
        /// Gets the driveParameters instances that are read from the configuration.
        /// </summary>
        public IList<IDriveParameters> BoardParameters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The configuration is read once. Later calls return the same list instance, so
                // changes made to the file after the first read are not picked up.
                if (_boardParameters == null)
                    _boardParameters = ReadConfiguration();

                return _boardParameters;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IList<IDriveParameters> ReadConfiguration()
        {
            var boardParameters = new List<IDriveParameters>();

            // Both the section group and the section inside it are looked up by names prefixed
            // with the module prefix, so unprefixed sections with the same base name are not
            // matched.
            var configuration = (_moduleConfigurationFileProvider.GetConfiguration() ?? ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None))
                                .SectionGroups[ConfigurationSections.DriveStartupSectionGroupName.PrefixedWith(Names.Constants.ModulePrefixName)] as DriveStartupSectionGroup;
            var boardParametersSection = configuration.Sections[ConfigurationSections.BoardParametersSectionName.PrefixedWith(Names.Constants.ModulePrefixName)] as BoardConnectionParametersSection;
            // OfType keeps only BoardParameterGroup elements and silently drops any other element
            // kinds in the collection.
            var boardParameterGroups = boardParametersSection.Groups.OfType<BoardParameterGroup>();

            // Each group yields exactly one DriveParameters, added in the order the groups appear
            // in the section.
            foreach (var parameterGroup in boardParameterGroups)
            {
                var boardParameter = new DriveParameters();
                boardParameter.FaultMask = _resolver.TryGetIntValue(parameterGroup, Names.BoardParameterConfiguration.FaultMaskName);
                boardParameter.AlarmMask = _resolver.TryGetIntValue(parameterGroup, Names.BoardParameterConfiguration.AlarmMaskName);
                boardParameter.RunningMask = _resolver.TryGetIntValue(parameterGroup, Names.BoardParameterConfiguration.RunningMaskName);
                boardParameter.ConnectionLostMask = _resolver.TryGetIntValue(parameterGroup, Names.BoardParameterConfiguration.ConnectionLostMaskName);

                // Enum.Parse is case-sensitive here. It throws ArgumentException when the text
                // names no BoardPlatformType member and ArgumentNullException when the resolver
                // returns null, which stops the whole read.
                boardParameter.BoardPlatform = (BoardPlatformType)Enum.Parse(typeof(BoardPlatformType), _resolver.TryGetStringValue(parameterGroup, Names.BoardParameterConfiguration.BoardPlatformName));
                boardParameter.SwPackageVersion = _resolver.ResolveSemicolonValuesToParamAddress(_resolver.TryGetStringValue(parameterGroup, Names.BoardParameterConfiguration.SwPackageVersionName));

                boardParameter.PassCode = _resolver.TryGetParameterAddressValue(parameterGroup, Names.ParameterConfiguration.PassCodeName);
                boardParameter.ParamLock = _resolver.TryGetParameterAddressValue(parameterGroup, Names.ParameterConfiguration.ParamLockName);
                // DongleId is first read as a parameter address and cast to DriveAddress; a null
                // result leads to the property-address lookup below.
                boardParameter.DongleId = (DriveAddress)_resolver.TryGetParameterAddressValue(parameterGroup, Names.ParameterConfiguration.DongleIdName);

                // Drive Configurator App V2.X paramLocal doesn't have DongleId Value
                // Support both Drive Configurator App V2.X and V3.0
                if (boardParameter.DongleId == null)
                {
                    boardParameter.DongleId = _resolver.TryGetPropertyAddressValue(parameterGroup, Names.ParameterConfiguration.DongleIdName);
                }

                boardParameter.LanguagesList = _resolver.TryGetParameterAddressValue(parameterGroup, Names.ParameterConfiguration.LanguagesListName);
                boardParameter.LanguageSwitchParameter = _resolver.TryGetPropertyAddressValue(parameterGroup, Names.ParameterConfiguration.LanguageSwitchParameterName);

                boardParameter.BoardTypeRecognitionParamValues = _resolver.ResolveSemicolonValues(_resolver.TryGetStringValue(parameterGroup, Names.BoardParameterConfiguration.BoardTypeRecognitionParamValuesName));

                // ToList copies the resolved column names into a concrete list, so the stored
                // value does not re-run the resolver when it is enumerated.
                boardParameter.ParametersExportColumns = _resolver.ResolveSemicolonValues(_resolver.TryGetStringValue(parameterGroup, Names.BoardParameterConfiguration.ParametersExportColumnsName)).ToList();

                // Widths come from their own semicolon-separated entry, parsed to integers
                // independently of the column names above.
                boardParameter.ParametersExportColumnsWidth = _resolver.ResolveSemicolonValuesToInt(_resolver.TryGetStringValue(parameterGroup, Names.BoardParameterConfiguration.ParametersExportColumnsWidthName)).ToList();
                boardParameters.Add(boardParameter);
            }

            // If the section has no groups, an empty list is returned and cached, so the file is
            // not read again.
            return boardParameters;
        }
    }
}
