/*
 * Builds a safety-settings view model for non-interactive use through the Unity container.
 * Invisible progress and message windows stand in for visible ones, and a FixedSaveFilePath stands
 * in for a save dialog. The same overrides are used both when resolving the file manager and when
 * resolving the view model.
 */
using Core.Safety;
using Unity;
using Unity.Resolution;
using SafetySetting2.Interfaces;

namespace SafetySetting2.Managers {
    public class SafetySettingsViewModelFactory : ISafetySettingsViewModelFactory {

        private readonly IUnityContainer container;

        public SafetySettingsViewModelFactory(IUnityContainer container) {
            this.container = container;
        }

        public ISafetySettingsViewModel CreateViewModelWithoutMessages(string outputFilePath) {
            var progressWindow = container.Resolve<InvisibleProgressWindow>();
            var messageWindow = container.Resolve<InvisibleMessageWindow>();

            // The resolved file manager is discarded. Each override name must match a constructor
            // parameter name exactly, or Unity does not apply it.
            container.Resolve<ISafetySettingsFileManager>(new ResolverOverride[] {
                    new ParameterOverride("progressWindow",progressWindow ),
                    new ParameterOverride("saveFileDialog",new FixedSaveFilePath(outputFilePath) ),
                    new ParameterOverride("messageWindowProvider",messageWindow ),
                });

            // Unity applies a ParameterOverride to any matching parameter in the graph built by
            // this call, so dependencies created for the view model also receive these windows and
            // the fixed path.
            return container.Resolve<ISafetySettingsViewModel>(new ResolverOverride[] {
                    new ParameterOverride("progressWindow",progressWindow ),
                    new ParameterOverride("saveFileDialog",new FixedSaveFilePath(outputFilePath) ),
                    new ParameterOverride("messageWindowProvider",messageWindow ),
                });
        }
    }
}
