using System;
using System.Linq;
using Unity;
using Unity.Resolution;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    ///   An implementation of a user set parameters source factory.
    /// </summary>
    internal class UserSetsParametersSourceFactory : IUserSetsParametersSourceFactory
    {
        /// <summary>
        /// Kept so each Create call resolves a new source at runtime instead of holding fixed
        /// instances.
        /// </summary>
        private readonly IUnityContainer m_Container;

        /// <summary>
        ///   Creates the factory.
        /// </summary>
        /// <param name="container"> IUnityContainer instance</param>
        public UserSetsParametersSourceFactory(IUnityContainer container)
        {
            this.m_Container = container;
        }

        /// <summary>
        ///   A factory method that resolves a parameter source from the container at runtime.
        /// </summary>
        /// <param name="userSetParametersName"> Registration name of the user set parameters source </param>
        /// <param name="parameterSource"> The master parameters source </param>
        /// <param name="userSetIndex"> Index of the user set </param>
        /// <returns> A user set parameters source</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1507:UseNamesOfPredefinedTypes")]
        public IUserSetParametersSource Create(string userSetParametersName, IMasterParametersSource parameterSource, int userSetIndex)
        {
            // The override names are the constructor parameter names of the types registered under
            // userSetParametersName. An unknown registration
            // name makes Resolve throw instead of returning null.
            return m_Container.Resolve<IUserSetParametersSource>(userSetParametersName, new ParameterOverride("masterParametersSource", parameterSource), new ParameterOverride("userSetIndex", userSetIndex));
        }
    }
}
