/*
 * Builds a graph of string nodes from the configuration bindings. Each binding's config file id is
 * linked to its internal id and to its address when those values are present, and the internal id
 * and address are linked to each other in both directions.
 */
using DRAVEVIO.DataStructures;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.WizardEngine.Api;
using System.Collections.Generic;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Packaging
{
    [ExecutionOrder(Order = 1)]
    public class ConfigItemsDependenciesBuilder : IPackageConfigurable<PackageInformation>
    {
        private readonly IConfigurationBindingsProvider configurationBindingsProvider;
        private readonly IConfigurationManager configurationManager;

        /// <summary>
        /// Both dependencies are passed to CheckNotNull together as one anonymous object before
        /// they are stored.
        /// </summary>
        public ConfigItemsDependenciesBuilder(IConfigurationManager configurationManger, IConfigurationBindingsProvider bindingsProvider)
        {
            new { configurationManger, bindingsProvider }.CheckNotNull();
            this.configurationBindingsProvider = bindingsProvider;
            this.configurationManager = configurationManger;
        }

        public void Configure(IEnumerable<PackageInformation> packageInformation)
        {
            Graph<string> graph = new Graph<string>();

            var bindings = configurationBindingsProvider.GetBindings();

            foreach (var item in bindings)
            {
                if (item.InternalId.IsNotNullAndNotEmpty())
                {
                    graph.AddEdge(item.ConfigFileId, item.InternalId);
                }

                if (item.Address.IsNotNullAndNotEmpty())
                {
                    graph.AddEdge(item.ConfigFileId, item.Address);
                }


                if (item.InternalId.IsNotNullAndNotEmpty() && item.Address.IsNotNullAndNotEmpty())
                {
                    graph.AddEdge(item.Address, item.InternalId);
                    graph.AddEdge(item.InternalId, item.Address);
                }
            }
        }

        public void Unconfigure()
        {
        }
    }
}
