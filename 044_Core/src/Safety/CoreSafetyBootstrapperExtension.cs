/*
 * Registers the three safety service implementations with the Unity container when this
 * bootstrapper extension initializes; Unity's default registration gives each resolve a new
 * instance.
 */
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;

namespace Core.Safety
{
    internal class CoreSafetyBootstrapperExtension : UnityBootstrapperExtension
    {
        protected override void Initialize()
        {
            Container.RegisterType<ISafetyBackupCreator,SafetyBackupCreator>();
            Container.RegisterType<IFsoSupportVerifier,FsoSupportVerifier>();
            Container.RegisterType<ISafetyAuthorizer,SafetyAuthorizer>();
        }
    }
}
