/*
 * Builds the list of tiles that fit one settings view model. Each tile type declares, through
 * RequiredParameterAttribute, the group and index pairs of the safety parameters it needs. A tile
 * is created only when every listed parameter is present, together with its card, which is built
 * from the shared Unity container and the same model. Create runs the checks in a fixed order, so
 * tiles appear in that order, and a model with no parameters yields an empty list.
 */
using Core.Lib.Interface;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using System;
using System.Collections.Generic;
using SafetySetting2.ViewModel.Attributes;
using System.Linq;
using Unity;
namespace SafetySetting2.ViewModel.Factories
{
    internal class TileViewModelFactory : ITileViewModelFactory
    {
        /// <summary>
        /// The container is kept to build each card and to resolve the localization provider for
        /// the SLS general settings tile.
        /// </summary>
        public TileViewModelFactory(IUnityContainer container)
        {
            _container = container;
        }

        public List<TileViewModel> Create(ISafetySettingsViewModel model)
        {
            List<TileViewModel> tiles = new List<TileViewModel>();

            // A null model yields an empty list rather than an exception.
            if (model == null)
            {
                return tiles;
            }

            // Each check is independent, so any number of tiles, including none, can be added; the
            // order of these blocks sets the order of the returned list.
            if (IsImplementingClass<GeneralSettingsTileViewModel>(model))
            {
                tiles.Add(new GeneralSettingsTileViewModel(model, new GeneralSettingsCardViewModel(_container, model)));
            }

            if (IsImplementingClass<EncoderTileViewModel>(model))
            {
                tiles.Add(new EncoderTileViewModel(model, new EncoderViewModel(_container, model)));
            }

            if (IsImplementingClass<SdiTileViewModel>(model))
            {
                tiles.Add(new SdiTileViewModel(model, new SdiCardViewModel(_container, model)));
            }

            if (IsImplementingClass<ProfiSafeActivationTileViewModel>(model))
            {
                tiles.Add(new ProfiSafeActivationTileViewModel(model, new ProfiSafeActivationCardViewModel(_container, model)));
            }

            if (IsImplementingClass<ProfiSafeVariableSlsTileViewModel>(model))
            {
                tiles.Add(new ProfiSafeVariableSlsTileViewModel(model, new ProfiSafeVariableSlsCardViewModel(_container, model)));
            }

            if (IsImplementingClass<SseEmergencyStopTileViewModel>(model))
            {
                tiles.Add(new SseEmergencyStopTileViewModel(model, new SseEmergencyStopCardViewModel(_container, model)));
            }

            if (IsImplementingClass<StoTileViewModel>(model))
            {
                tiles.Add(new StoTileViewModel(model, new StoCardViewModel(_container, model)));
            }

            if (IsImplementingClass<Ss1TileViewModel>(model))
            {
                tiles.Add(new Ss1TileViewModel(model, new Ss1CardViewModel(_container, model)));
            }

            if (IsImplementingClass<SlsXGeneralSettingsTileViewModel>(model))
            {
                // Only this tile also takes a localization provider, resolved from the container
                // at creation, so that registration must exist whenever this tile qualifies.
                tiles.Add(new SlsXGeneralSettingsTileViewModel(model, new SlsXGeneralSettingsCardViewModel(_container, model), _container.Resolve<ILocalizationProvider>()));
            }

            if (IsImplementingClass<Sls1TileViewModel>(model))
            {
                tiles.Add(new Sls1TileViewModel(model, new Sls1CardViewModel(_container, model)));
            }

            if (IsImplementingClass<Sls2TileViewModel>(model))
            {
                tiles.Add(new Sls2TileViewModel(model, new Sls2CardViewModel(_container, model)));
            }

            if (IsImplementingClass<Sls3TileViewModel>(model))
            {
                tiles.Add(new Sls3TileViewModel(model, new Sls3CardViewModel(_container, model)));
            }

            if (IsImplementingClass<Sls4TileViewModel>(model))
            {
                tiles.Add(new Sls4TileViewModel(model, new Sls4CardViewModel(_container, model)));
            }

            if (IsImplementingClass<SmsTileViewModel>(model))
            {
                tiles.Add(new SmsTileViewModel(model, new SmsCardViewModel(_container, model)));
            }

            if (IsImplementingClass<Ssm1TileViewModel>(model))
            {
                tiles.Add(new Ssm1TileViewModel(model, new Ssm1CardViewModel(_container, model)));
            }

            if (IsImplementingClass<Ssm2TileViewModel>(model))
            {
                tiles.Add(new Ssm2TileViewModel(model, new Ssm2CardViewModel(_container, model)));
            }

            if (IsImplementingClass<Ssm3TileViewModel>(model))
            {
                tiles.Add(new Ssm3TileViewModel(model, new Ssm3CardViewModel(_container, model)));
            }

            if (IsImplementingClass<Ssm4TileViewModel>(model))
            {
                tiles.Add(new Ssm4TileViewModel(model, new Ssm4CardViewModel(_container, model)));
            }

            if (IsImplementingClass<PousTileViewModel>(model))
            {
                tiles.Add(new PousTileViewModel(model, new PousCardViewModel(_container, model)));
            }

            return tiles;
        }

        /// <summary>
        /// Passes the tile type rather than an instance, so the check reads its attributes before
        /// anything is built.
        /// </summary>
        private static bool IsImplementingClass<T>(object o)
        {
            return IsImplementingClass(o, typeof(T));
        }

        private static bool IsImplementingClass(object o, Type type)
        {
            if (type == null)
            {
                return false;
            }

            // The object is cast to the settings view model, so callers must pass one.
            List<SafetyParameter> parameters = (o != null) ? ((ISafetySettingsViewModel)o).Parameters : null;

            // With a null or empty parameter list every tile type fails, even one that needs no
            // parameters.
            if (parameters != null && ((ISafetySettingsViewModel)o).Parameters.Count != 0)
            {
                // Inherited attributes count too, so a derived tile type also needs its base
                // type's parameters; a type with no such attribute passes.
                foreach (RequiredParameterAttribute requiredParameterAttribute in type.GetCustomAttributes(typeof(RequiredParameterAttribute), true).Cast<RequiredParameterAttribute>())
                {
                    if (requiredParameterAttribute == null)
                    {
                        continue;
                    }

                    // A parameter matches on both group and index. For attributes (1,2) and (1,3)
                    // with only parameter 1/2 present, the second lookup finds nothing and the
                    // tile is skipped.
                    SafetyParameter safetyParameter = (o != null) ? ((ISafetySettingsViewModel)o).Parameters?.FirstOrDefault((SafetyParameter x) => x.Group == requiredParameterAttribute.Group && x.Index == requiredParameterAttribute.Index) : null;

                    if (safetyParameter == null)
                    {
                        return false;
                    }
                }

                // Reached only once every required pair has been found.
                return true;
            }

            return false;
        }

        private readonly IUnityContainer _container;
    }
}
