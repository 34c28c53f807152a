/*
 * Keeps one selection-list container per package identifier, creating each container through the
 * injected ServiceFactory and finding it again by that key. Create replaces any container already
 * held under the same identifier. GetSelectionLists resolves a configuration's Identyfier to its
 * container and returns that container's lists as an array.
 */
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.SelectionLists;

namespace DRAVEVIO.WizardEngine.SelectionLists
{
    public class SelectionListContainersManager : ISelectionListContainersManager
    {
        #region Fields

        private readonly Dictionary<string, ISelectionListContainer> _containers;
        private readonly ServiceFactory<ISelectionListContainer> _factory;

        #endregion Fields

        #region Constructors

        public SelectionListContainersManager(ServiceFactory<ISelectionListContainer> serviceFactory)
        {
            _containers = new Dictionary<string, ISelectionListContainer>();
            _factory = serviceFactory;
        }

        #endregion Constructors

        #region Methods

        /// <inheritdoc />
        public void Clear()
        {
            _containers.Clear();
        }

        /// <inheritdoc />
        public bool Contains(string packageIdentifier)
        {
            return _containers.ContainsKey(packageIdentifier);
        }

        /// <inheritdoc />
        public ISelectionListContainer Get(string packageIdentifier)
        {
            // Throws KeyNotFoundException for an unknown identifier, so callers check Contains
            // first, as GetSelectionLists does.
            return _containers[packageIdentifier];
        }

        /// <inheritdoc />
        public ISelectionListContainer Create(string packageIdentifier)
        {
            // Each call gets a new container from the factory and overwrites any container already
            // stored for this identifier.
            var container = _factory.Invoke();
            _containers[packageIdentifier] = container;

            return container;
        }

        /// <inheritdoc />
        public SelectionList[] GetSelectionLists(IConfiguration configuration)
        {
            // Returns null, not an empty array, for a null configuration or an unknown identifier;
            // a known container with no lists gives an empty array.
            if (configuration is null || !Contains(configuration.Identyfier))
            {
                return null;
            }

            return Get(configuration.Identyfier).ToArray();
        }

        #endregion Methods
    }
}
