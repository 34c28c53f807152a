/*
 * Connects a GarrotroParameterTableDefinitionReader to the parameter source framework. Load splits
 * a semicolon-separated URL, loads each part into the same reader, and then rebuilds the
 * supported-language list from the reader. GetParameterItem looks up a parameter by address,
 * language and version and wraps it.
 */
using System;
using System.Linq;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Parameters.DriveWindow
{
    [UrlSelector(typeof(GarrotroParameterTableDefinitionFileUrlSelector), "Garrotro Parameter Table Definition")]
    public class GarrotroParameterTableDefinitionSource : ParametersSourceAdapter, IVersionedParameterSource
    {
        #region Fields

        protected IDriveLanguageService DriveLanguageService;
        private GarrotroParameterTableDefinitionReader _parametersProvider;

        /// <summary>
        /// Holds no value of its own: reads and writes go straight to the reader that was passed to
        /// the constructor.
        /// </summary>
        public ISoftwareInfoProvider SoftwareInfoProvider
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get{
                return ParametersProvider.SoftwareInfoProvider;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set{
                ParametersProvider.SoftwareInfoProvider = value;
            }
        }

        protected GarrotroParameterTableDefinitionReader ParametersProvider {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _parametersProvider;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _parametersProvider = value;
        }
        #endregion


        /// <summary>
        /// The same reader goes to the base adapter and is also kept as ParametersProvider, so the
        /// base class and this class work on one shared instance.
        /// </summary>
        public GarrotroParameterTableDefinitionSource(GarrotroParameterTableDefinitionReader reader, IDriveLanguageService driveLanguageService) : base(reader)
        {
            ParametersProvider = reader;
            DriveLanguageService = driveLanguageService;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IParameterSourceItem GetParameterItem(string address, DriveLanguageEnum driveLanguage, string parameterVersion)
        {
            // A null or empty address returns null at once, without asking the reader.
            if (string.IsNullOrEmpty(address))
            {
                return null;
            }

            IParameter parameterItem = ParametersProvider.GetParameter(address, driveLanguage, parameterVersion);

            // A null from the reader means the parameter was not found, and the caller receives
            // null rather than an empty item.
            if (parameterItem == null)
            {
                return null;
            }

            return new ParameterSourceItem(parameterItem);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Load(string url)
        {
            // For example, "a.xml;b.xml" results in two Load calls. Empty entries are kept, so
            // "a.xml;" also passes an empty string to the reader. A null url throws
            // NullReferenceException here.
            string[] urlTokens = url.Split(new char[]{';'});
            for (int i = 0; i < urlTokens.Length; i++)
            {
                string urlToken = urlTokens[i];
                ParametersProvider.Load(urlToken);
            }

            // For Garrotro, we don't have to read language from invertedparameters.xml like other drive types.
            // We can get it from garrotro xml file.
            SupportedDriveLanguagesList.Clear();

            // The list is filled only after all tokens are loaded. It therefore holds the reader's
            // languages as they stand after the last file.
            foreach (IDriveLanguageSourceItem driveLanguageSourceItem in ParametersProvider.ListLanguages)
            {
                SupportedDriveLanguagesList.Add(driveLanguageSourceItem);
            }
        }
    }
}
