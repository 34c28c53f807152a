using System;
using System.Collections.Generic;
using System.Windows;
using Core.UserControls.WindowServices;

namespace Core.UserControls.SelectItemWindowServices;

/// <summary>
/// Service für den Dialog zum Auswählen von einem Element acs einem Element.
/// </summary>
internal class SelectItemWindowService : ISelectItemWindowService
{
    private readonly IWindowService _windowService;

    /// <summary>
    /// Erzeugt das Dialogfenster-Service zur Auswahl eines Elements.
    /// </summary>
    /// <param name="windowService">Das generische Dialogfenster-Service.</param>
    public SelectItemWindowService(IWindowService windowService)
    {
        _windowService = windowService;
    }

    /// <summary>
    /// Zeigt das Dialogfenster.
    /// </summary>
    /// <param name="items">Die Elemente, die zur Auswahl angezeigt werden sollten.</param>
    /// <param name="captionXPath">Den XPath-Ausdruck zur Gewinnung des darzustellenden Textes.</param>
    /// <param name="parent">Das übergeordnete Fenster für das anzuzeigende Dialogfenster</param>
    public void Show(List<SelectableItem> items, string captionXPath, Window? parent = null)
    {
        _windowService.Show<SelectItemWindow, ISelectItemViewModel>(viewModel =>
            ConfigureViewModel(viewModel, items, captionXPath), parent);
    }

    /// <summary>
    /// Zeigt das Dialogfenster blockierend an.
    /// </summary>
    /// <param name="items">Die Elemente, die zur Auswahl angezeigt werden sollten.</param>
    /// <param name="captionXPath">Den XPath-Ausdruck zur Gewinnung des darzustellenden Textes.</param>
    /// <param name="parent">Das übergeordnete Fenster für das anzuzeigende Dialogfenster</param>
    public SelectableItem ShowDialog(List<SelectableItem> items, string captionXPath, Window parent)
    {
        // Filled in by the configure callback; if that callback never runs, this stays null and
        // the result is SelectableItem.Empty.
        ISelectItemViewModel? model = null;
        var closeRequested = false;

        _windowService.ShowDialog<SelectItemWindow, ISelectItemViewModel>(viewModel =>
        {
            model = viewModel;

            if (viewModel is not null)
                viewModel.CloseRequired += (_, _) => closeRequested = true;

            ConfigureViewModel(viewModel, items, captionXPath);
        }, parent);

        // A missing view model, a window closed without Ok or Cancel, or no selection all yield
        // SelectableItem.Empty, never null.
        if (!closeRequested) return SelectableItem.Empty;

        return model?.Selected ?? SelectableItem.Empty;
    }

    /// <summary>
    /// Konfiguriert das ViewModel.
    /// </summary>
    /// <param name="viewModel">Der ViewModel.</param>
    /// <param name="items">Die Elemente, die zur Auswahl anzuzeigen sind.</param>
    /// <param name="captionXPath">Der XPath-Ausdruck zur Gewinnung des darzustellenden Textes.</param>
    private void ConfigureViewModel(ISelectItemViewModel? viewModel, List<SelectableItem> items, string captionXPath)
    {
        // With a null view model nothing is configured and no close handler is attached.
        if (viewModel is null) return;

        // Removing before adding keeps exactly one subscription, even if the same view model is
        // configured twice.
        viewModel.CloseRequired -= ViewModelOnClosRequired;
        viewModel.CloseRequired += ViewModelOnClosRequired;

        viewModel.Configure(captionXPath, items);
    }

    /// <inheritdoc />
    public event EventHandler<SelectableItemEventArgs>? Closed;

    /// <summary>
    /// Wird aufgerufen, falls der Dialog geschlossen werden soll.
    /// </summary>
    private void ViewModelOnClosRequired(object sender, EventArgs e)
    {
        // The handler detaches itself, so each configured view model raises Closed at most once.
        var vm = sender as ISelectItemViewModel;

        if (vm is not null)
            vm.CloseRequired -= ViewModelOnClosRequired;

        // A local copy keeps the null check and the invocation on the same delegate, even if
        // subscribers change in between.
        var handler = Closed;
        if (handler is null) return;

        // A sender that is not an ISelectItemViewModel reports SelectableItem.Empty.
        handler.Invoke(this, new SelectableItemEventArgs(vm?.Selected ?? SelectableItem.Empty));
    }
}
