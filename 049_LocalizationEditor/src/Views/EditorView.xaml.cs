/*
 * Hosts a translations DataGrid inside a WPF user control and exposes the view contract a host
 * uses for activation, closing and editing state. The constructor loads XAML and then starts the
 * localization provider declared among its resources. Setting IsActive raises ActivityChanged on
 * the UI thread. The grid's cell-edit, focus and row-loading events are handed to the
 * EditorViewModel found in DataContext, and each loaded row gets a text Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.UserControls;
using LocalizationEditor.ViewModels;
using Microsoft.Practices.Prism.PubSubEvents;

namespace LocalizationEditor.Views
{
    public partial class EditorView : UserControl, IViewWithClosing, IView
    {
        private readonly LocalizationProvider localizationProvider;

        private bool isActive;

        public EditorView(IEventAggregator eventAggregator)
        {
            // Must run before FindResource, because the provider is a resource declared in the
            // XAML that this call loads.
            this.InitializeComponent();
            // FindResource throws when the key is missing, so the null-conditional call below only
            // matters if the resource value itself is null.
            this.localizationProvider = (LocalizationProvider)this.FindResource("LocalizationProvider");

            this.localizationProvider?.Initialize(eventAggregator, this);
        }

        /// <inheritdoc />
        public event EventHandler<ContentActiveEventArgs> ActivityChanged;

        /// <inheritdoc />
        public Func<bool> CanClose { get; set; }

        /// <inheritdoc />
        public Func<object> Dispose { get; set; }

        /// <inheritdoc />
        public bool HasFocus { get; set; }

        /// <inheritdoc />
        public bool IsActive
        {
            get => this.isActive;

            set
            {
                // Setting the same value again returns here, so ActivityChanged fires only on a
                // real change.
                if (this.isActive == value)
                {
                    return;
                }

                this.isActive = value;
                this.OnIsActiveChanged(this.isActive);
            }
        }

        /// <inheritdoc />
        public string ModuleName { get; set; }

        /// <inheritdoc />
        public Func<object> ReconnectDataSource { get; set; }

        /// <inheritdoc />
        public bool IsInEditing()
        {
            try
            {
                // Reads the grid's non-public IsEditing property by reflection. A missing property
                // or a non-bool value gives false, and any exception also gives false.
                return this.translationsGrid.GetType()
                           .GetProperty("IsEditing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                           ?.GetValue(this.translationsGrid, null) is bool isInEditing && isInEditing;
            }
            catch
            {
                return false;
            }
        }

        /// <inheritdoc />
        public UserControl ToUserControl()
        {
            return this;
        }

        /// <inheritdoc />
        object IView.DataContext
        {
            get => this.DataContext;
            set => this.DataContext = value;
        }

        private void OnIsActiveChanged(bool value)
        {
            if (this.ActivityChanged == null)
            {
                return;
            }

            // When called off the UI thread, the method runs itself again through a synchronous
            // Dispatcher.Invoke, so handlers always run on the UI thread and the caller waits for
            // them.
            if (this.Dispatcher.CheckAccess())
            {
                this.ActivityChanged(this, new ContentActiveEventArgs { IsActive = value });
            }
            else
            {
                this.Dispatcher.Invoke(() => this.OnIsActiveChanged(value), DispatcherPriority.Normal);
            }
        }

        private void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (!(sender is DataGrid grid))
            {
                return;
            }

            var textviewModel = e.Row.DataContext as TextViewModel;
            var viewModel = this.DataContext as EditorViewModel;
            // Only rows bound to a TextViewModel are forwarded. Without an EditorViewModel in
            // DataContext nothing happens.
            if (textviewModel != null)
            {
                viewModel?.CellEditEnding(e.EditingElement, textviewModel, e.EditAction);
            }
        }

        private void Grid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e?.Row == null)
            {
                return;
            }

            var textviewModel = e.Row.Item as TextViewModel;
            // A row without a TextViewModel is tagged with its index, so the third row gets "2".
            // Otherwise the tag is Group and Caption joined by a dot, for example "Menu.Save".
            if (textviewModel == null)
            {
                e.Row.Tag = e.Row.GetIndex().ToString();
            }
            else
            {
                e.Row.Tag = $"{textviewModel.Group}.{textviewModel.Caption}";
            }
        }

        private void TranslationsGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            // Acts only when focus leaves a TextBox, so a pending cell edit is committed or
            // cancelled by the view model's handler.
            if (sender is DataGrid grid
                && e.OriginalSource is TextBox
                && this.DataContext is EditorViewModel viewModel)
            {
                viewModel.GridViewEditionHandler.CommitOrCancelEdit(grid);
            }
        }

        private void TranslationsGrid_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is DataGrid grid
                && e.OriginalSource is TextBox
                && this.DataContext is EditorViewModel viewModel)
            {
                viewModel.GridViewEditionHandler.CommitOrCancelEdit(grid);
            }
        }

        private void TranslationsGrid_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            if (this.DataContext is EditorViewModel viewModel)
            {
                // The grid and the event args are passed through unchanged to the view model's
                // edit handler.
                viewModel.GridViewEditionHandler.DataGrid_PreparingCellForEdit(sender, e);
            }
        }
    }
}
