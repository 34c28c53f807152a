/*
 * Exposes drive parameters as a browsable hierarchy of boards, groups and parameters. The
 * constructor loads the parameters once from the parameter source in the drive's default language,
 * and every browse call filters that cached list with LINQ. Browse gives distinct board
 * identifiers, BrowseChannel gives one board's group numbers as strings, and BrowseGroup gives the
 * parameters matching both.
 */
namespace DRAVEVIO.DriveStartup
{
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
    using DRAVEVIO.DriveStartup.Parameters;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class GroupBrowserAdapter : DriveConnectivity.Api.DriveConnectivity.IGroupBrowser
    {
        private readonly IDriveLanguageService driveLanguageService;
        private readonly string name;
        /// <summary>
        /// Filled only in the constructor, so all browse results come from this snapshot.
        /// </summary>
        private readonly List<IParameter> parameters = new List<IParameter>();
        private readonly IParameterSource parameterSource;

        /// <summary>
        /// Starts with an empty handler so raising it needs no null check.
        /// </summary>
        public event Action AccessibilityChanged = delegate {
        };

        public GroupBrowserAdapter(string name, IParameterSource paramterSource, IDriveLanguageService driveLanguageService)
        {
            this.driveLanguageService = driveLanguageService;
            this.name = name;
            this.parameterSource = paramterSource;
            this.parameters.AddRange(this.GetParameters(driveLanguageService.GetDriveDefaultLanguage().DriveLanguageEnum));
        }

        public bool IsAccessible =>
            true;

        public string[] Browse() => 
            (from channelGroup in from p in this.parameters group p by p.Address.BoardIdentyfier
            select channelGroup into g
            select g.Key).ToArray<string>();

        public string[] BrowseChannel(string channelName) => 
            (from gr in from p in this.parameters where p.Address.BoardIdentyfier == channelName group p by p.Address.GroupNumber.ToString()
                select gr into g
                select g.Key).ToArray<string>();

        /// <summary>
        /// groupName must equal GroupNumber.ToString() exactly, so "03" does not match group 3.
        /// </summary>
        public IEnumerable<IParameter> BrowseGroup(string channelName, string groupName, bool downloadParamDefinition) => 
            from param in this.parameters
                where (param.Address.GroupNumber.ToString() == groupName) && (param.Address.BoardIdentyfier == channelName)
                select param;

        /// <summary>
        /// The query is lazy, but AddRange in the constructor runs it once.
        /// </summary>
        private IEnumerable<IParameter> GetParameters(DriveLanguageEnum language) => 
            from p in this.parameterSource.GetParameterItems(language) select (IParameter)p.Parameter;
    }
}
