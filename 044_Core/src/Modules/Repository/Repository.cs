using System.IO;
using Core.Lib.Interface;
using Core.Modules.Repository;
using Unity;

namespace Core.Utils
{
    /// <summary>
    /// The repository that the Repository module registers for the other modules. It is built
    /// before the drive server exists, so each load goes through a <see cref="RepositoryViewModel"/>
    /// on the server registered in the application's container at that time (none: file loads only).
    /// </summary>
    public class Repository : IRepository
    {
        private static IRepository Loader
        {
            get
            {
                IUnityContainer container = InstanceContainer.UnityContainer;
                return new RepositoryViewModel(container != null && container.IsRegistered<IServer>() ? container.Resolve<IServer>() : null);
            }
        }

        public IDriveParameterSource Load(int channel, int node) => Loader.Load(channel, node);

        public IDriveParameterSource Load(int channel, int node, IServer server) => Loader.Load(channel, node, server);

        public IDriveParameterSource Load(FileInfo file) => Loader.Load(file);

        public IDriveParameterSource Load(string driveName) => Loader.Load(driveName);
    }
}
