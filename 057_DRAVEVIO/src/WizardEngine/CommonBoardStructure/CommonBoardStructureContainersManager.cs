/*
 * Keeps one common board structure container per package identifier in a dictionary, creating
 * containers through the injected factory delegate. Get uses the dictionary indexer and throws
 * KeyNotFoundException for an unknown identifier, so Contains can be checked first.
 */
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.WizardEngine.Api.CommonBoardStructure;
using System.Collections.Generic;

namespace DRAVEVIO.WizardEngine.CommonBoardStructure
{
    public class CommonBoardStructureContainersManager : ICommonBoardStructureContainersManager
    {
        private readonly Dictionary<string, ICommonBoardStructureContainer> containerDictionary;
        private readonly ServiceFactory<ICommonBoardStructureContainer> serviceFactory;

        public CommonBoardStructureContainersManager(ServiceFactory<ICommonBoardStructureContainer> serviceFactory)
        {
            this.containerDictionary = new Dictionary<string, ICommonBoardStructureContainer>();
            this.serviceFactory = serviceFactory;
        }

        public void Clear()
        {
            this.containerDictionary.Clear();
        }

        public bool Contains(string packageIdentifier)
        {
            return this.containerDictionary.ContainsKey(packageIdentifier);
        }

        public ICommonBoardStructureContainer Create(string packageIdentifier)
        {
            ICommonBoardStructureContainer commonBoardStructure = this.serviceFactory();
            // Assigning through the indexer replaces any container already stored under the same
            // identifier instead of throwing, so calling Create twice keeps only the newer
            // container.
            this.containerDictionary[packageIdentifier] = commonBoardStructure;
            // The container is given its own key, which it copies into its DTO.
            commonBoardStructure.Identyfier = packageIdentifier;
            return commonBoardStructure;
        }

        public ICommonBoardStructureContainer Get(string packageIdentifier)
        {
            return this.containerDictionary[packageIdentifier];
        }
    }
}
