/*
 * Contract for the service that loads a content package, tracks the selected navigation item and
 * its content, and signals selection changes.
 */
namespace Dravevio.DriveUser.GraphHost.Core.Services
{
    using System;

    using Dravevio.DriveUser.GraphHost.Core.Entities;

    public interface INavigationService
    {
        event EventHandler SelectedNavigationChanged;

        IContentPackageEntity ContentPackage { get; set; }

        Guid MainContentFileId { get; }

        object SelectedContent { get; set; }

        INavigationItem SelectedItem { get; set; }

        void LoadNavigationFromFileSystem(string contentPackagePath);

        void NavigateTo(Guid guid);
    }
}
