/*
 * Loads a content package and keeps the current selection. Loading selects the tree root, and
 * NavigateTo selects any item by id. Both set SelectedItem and SelectedContent before raising
 * SelectedNavigationChanged, so handlers see the new state. NavigateTo needs a prior load that
 * produced a tree.
 */
namespace Dravevio.DriveUser.GraphHost.Core.Services
{
    using System;
    using System.Linq;

    using Dravevio.DriveUser.GraphHost.Core.Entities;

    using global::Core.Lib.BaseClass;

    public class NavigationService : INavigationService
    {
        public IContentPackageEntity ContentPackage { get; set; }

        public Guid MainContentFileId { get; private set; }

        public object SelectedContent { get; set; }

        public INavigationItem SelectedItem { get; set; }

        public event EventHandler SelectedNavigationChanged;

        public void LoadNavigationFromFileSystem(string contentPackagePath)
        {
            try
            {
                // The package is replaced before anything else. If it loaded without a tree,
                // SelectedItem is null and the next line throws; the error is logged and no change
                // event is raised.
                ContentPackage = new ContentPackageEntity(contentPackagePath);
                SelectedItem = ContentPackage.NavigationStructure;
                SelectedContent = SelectedItem.GetContentView();
                MainContentFileId = ContentPackage.NavigationStructure.ItemId;
                OnSelectedNavigationChanged(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error($"NavigationService : Loading navigation from file failed. Exception = {ex}.");
            }
        }

        public void NavigateTo(Guid guid)
        {
            var target = GetNavigationItemFromSturcture(guid);
            if (target == null)
            {
                Logger.Instance.Warn("GraphHost", typeof(NavigationService), $"Navigation did not find target item to navigate. Guid ={guid}.");
                return;                
            }
            SelectedItem = target;
            SelectedContent = target.GetContentView();
            OnSelectedNavigationChanged(EventArgs.Empty);
        }

        protected virtual void OnSelectedNavigationChanged(EventArgs e)
        {
            // Copied to a local so that a handler removed in between cannot turn the call into a
            // null call.
            var handler = SelectedNavigationChanged;
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// Searches depth-first, parent before children. The lazy Select stops at the first child
        /// subtree that holds the id, so duplicate ids resolve to the earliest one in that order.
        /// </summary>
        private INavigationItem GetItem(INavigationItem item, Guid guid)
        {
            if (item.ItemId == guid)
                return item;

            return item.Items.Select(child => GetItem(child, guid)).FirstOrDefault(foundItem => foundItem != null);
        }

        private INavigationItem GetNavigationItemFromSturcture(Guid guid)
        {
            return GetItem(ContentPackage.NavigationStructure, guid);
        }
    }
}
