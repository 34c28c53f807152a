/*
 * Builds the settings folder path by joining the user's local application data folder with the
 * company and product names read from the UI assembly's attributes. Both names go through one
 * generic lookup, and when the assembly cannot be found each name becomes an empty string.
 */
using System;
using System.Reflection;
using DRAVEVIO.Configuration.Settings.Storage;
using DRAVEVIO.DriveStartup.Utils;
using System.IO.Abstractions;

namespace DRAVEVIO.DS.DriveStartup.Core.Settings.Storage
{
    public class DriveStartupAppDataSettingsStorageProvider : IProductAppDataSettingsStorageProvider
    {
        private readonly IAssemblyInfoProvider _assemblyInfoProvider;
        private readonly IFileSystem _fileSystem;

        public DriveStartupAppDataSettingsStorageProvider(IFileSystem fileSystem, IAssemblyInfoProvider assemblyInfoProvider)
        {
            _assemblyInfoProvider = assemblyInfoProvider;
            _fileSystem = fileSystem;
        }
        public string GetAppDataSettingsStoragePath()
        {
            var companyName = GetCompanyNameOfAssembly<AssemblyCompanyAttribute>(assemblyCompanyAttribute => assemblyCompanyAttribute.Company);
            var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            var productName = GetCompanyNameOfAssembly<AssemblyProductAttribute>(assemblyProductAttribute => assemblyProductAttribute.Product);
            // The company segment is joined first, then the product segment, so company C and
            // product P give LocalAppData\C\P.
            return _fileSystem.Path.Combine(_fileSystem.Path.Combine(appDataPath, companyName), productName);
        }

        /// <summary>
        /// Reads any attribute type T from the UI assembly; the selector picks the string property
        /// wanted.
        /// </summary>
        private string GetCompanyNameOfAssembly<T>(Func<T, string > attributeSelector) where T : Attribute
        {
            var assembly = _assemblyInfoProvider.GetAssemblyByName(DriveStartupAssemblyNames.DriveStartupUi);
            // A missing assembly yields an empty name rather than an exception.
            if (assembly == null)
            {
                return string.Empty;
            }
            var attribute = _assemblyInfoProvider.GetAssemblyAttribute<T>(assembly);
            return attributeSelector(attribute);
        }

    }
}
