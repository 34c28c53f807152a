/*
 * Declares a factory that builds tile view models for a given settings view model.
 */
using SafetySetting2.ViewModel;
using System.Collections.Generic;

namespace SafetySetting2.Interfaces;

public interface ITileViewModelFactory
{
	List<TileViewModel> Create(ISafetySettingsViewModel model);
}
