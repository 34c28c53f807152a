/*
 * Contract for a loaded package: its content files, source path, navigation tree root and version
 * data, with change notification so views can follow updates.
 */
namespace Dravevio.DriveUser.GraphHost.Core.Entities
{
    using System;
    using System.Collections.ObjectModel;

    public interface IContentPackageEntity
    {
        event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        ObservableCollection<IContentFileEntity> ContentFiles { get; set; }

        string ContentPackagePath { get; set; }
        
        INavigationItem NavigationStructure { get; set; }

        VersionInfo Version { get; set; }
    }
}
