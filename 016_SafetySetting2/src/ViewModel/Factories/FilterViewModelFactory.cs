/*
 * Supplies the fixed set of filter view models, one for each of four tile filter types. Each model
 * gets the shared localization provider and two text values fetched by number from a string
 * lookup.
 */
using System.Collections.Generic;
using Core.Lib.Localization;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;

namespace SafetySetting2.ViewModel.Factories;

internal class FilterViewModelFactory : IFilterViewModelFactory {
    private readonly LocalizationProvider localizationProvider;
    public FilterViewModelFactory(LocalizationProvider localizationProvider) {
        this.localizationProvider = localizationProvider;
    }
    public List<FilterViewModel> Create()
    {
        // The order here is the order of the returned list; adding a filter type means adding an
        // entry, since nothing is generated from the enum.
        return
        [
            new FilterViewModel(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(37328),
                TileFilterTypes.EmergencyStop, localizationProvider,btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(37414)),
            new FilterViewModel(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(37494), TileFilterTypes.MaximumSpeed, localizationProvider,btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(37578)),
            new FilterViewModel(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(37658), TileFilterTypes.SpeedLimit, localizationProvider,btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(37738)),
            new FilterViewModel(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(37818), TileFilterTypes.StopCategory1, localizationProvider,btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(37904))
        ];
    }
}
