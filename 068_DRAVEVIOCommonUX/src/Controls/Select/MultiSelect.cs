using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.Select
{
    /// <summary>
    /// A dropdown box with multiple selections.
    /// The selected items are displayed in labels to the left inside of the combobox control.
    /// </summary>
    public class MultiSelect : ComboBox
    {
        #region Public properties
        /// <summary>
        /// Gets/sets a function delegate that is used to filter the items based on input.
        /// </summary>
        public Func<object, string, bool> FilterFunc
        {
            // When null, FilterItem falls back to a case-insensitive substring match on string
            // items.
            get { return (Func<object, string, bool>)GetValue(FilterFuncProperty); }
            set { SetValue(FilterFuncProperty, value); }
        }

        /// <summary>
        /// Gets/sets a function delegate that is used to define how a new item is created.
        /// </summary>
        public Func<string, object> AddNewFunc
        {
            // When null, the create-new command does nothing, and Return with new text only clears
            // the filter.
            get { return (Func<string, object>)GetValue(AddNewFuncProperty); }
            set { SetValue(AddNewFuncProperty, value); }
        }

        /// <summary>
        /// Gets/sets a prefix prefix string for the create new tag menu item.
        /// </summary>
        public string AddNewValuePrefix
        {
            get { return GetValue(AddNewValuePrefixProperty)?.ToString(); }
            set { SetValue(AddNewValuePrefixProperty, value); }
        }

        /// <summary>
        /// Gets/sets the currently selected tags.
        /// </summary>
        public IEnumerable<object> SelectedTags
        {
            // The constructor gives each instance its own ObservableCollection. A replacement
            // needs to be an IList for removing, clearing and adding tags to have any effect.
            get { return (IEnumerable<object>)GetValue(SelectedTagsProperty); }
            set { SetValue(SelectedTagsProperty, value); }
        }

        /// <summary>
        /// Gets/sets the command that is used to remove a tag.
        /// </summary>
        public ICommand RemoveTagCommand
        {
            get { return (ICommand)GetValue(RemoveTagCommandProperty); }
            set { SetValue(RemoveTagCommandProperty, value); }
        }

        /// <summary>
        /// Gets/sets if the delete functions (clearing of a tag or clear all) button should be displayed.
        /// </summary>
        public bool ShowClearButton
        {
            // The control overwrites this after tags are added, removed or cleared, following
            // IsClearButtonEnabled.
            get { return (bool)GetValue(ShowClearButtonProperty); }
            set { SetValue(ShowClearButtonProperty, value); }
        }

        /// <summary>
        /// Gets/sets the command that is used to clear all tags/selections.
        /// </summary>
        public ICommand ClearTagsCommand
        {
            get { return (ICommand)GetValue(ClearTagsCommandProperty); }
            set { SetValue(ClearTagsCommandProperty, value); }
        }

        /// <summary>
        /// Gets/sets if the escape key should be handled to clear the text in the textbox
        /// and use the restore previous selection function.
        /// </summary>
        public bool UseEscapeKeyForClearingTextBox
        {
            get { return (bool)GetValue(UseEscapeKeyForClearingTextBoxProperty); }
            set { SetValue(UseEscapeKeyForClearingTextBoxProperty, value); }
        }

        /// <summary>
        /// Gets/sets the label text.
        /// </summary>
        public string Label
        {
            get { return GetValue(LabelProperty)?.ToString(); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// Gets/sets the placeholder text.
        /// </summary>
        public string Placeholder
        {
            get { return GetValue(PlaceholderProperty)?.ToString(); }
            set { SetValue(PlaceholderProperty, value); }
        }

        /// <summary>
        /// Gets/sets the description text.
        /// </summary>
        public string Description
        {
            get { return GetValue(DescriptionProperty)?.ToString(); }
            set { SetValue(DescriptionProperty, value); }
        }

        /// <summary>
        /// Gets/sets if the create new button button should be displayed.
        /// </summary>
        public bool ShowCreateNewMenu
        {
            get { return (bool)GetValue(ShowCreateNewMenuProperty); }
            set { SetValue(ShowCreateNewMenuProperty, value); }
        }

        /// <summary>
        /// Gets/sets if the create new button button is selected.
        /// </summary>
        public bool CreateNewMenuSelected
        {
            // Reset on every key down, and set only by Down while the create-new row is shown.
            get { return (bool)GetValue(CreateNewMenuSelectedProperty); }
            set { SetValue(CreateNewMenuSelectedProperty, value); }
        }

        /// <summary>
        /// Gets/sets the command that is used to create a new tag/selection.
        /// </summary>
        public ICommand CreateNewTagCommand
        {
            get { return (ICommand)GetValue(CreateNewTagCommandProperty); }
            set { SetValue(CreateNewTagCommandProperty, value); }
        }

        /// <summary>
        /// Gets/sets if the SelectFunctionButton(down arrow icon) was clicked.
        /// </summary>
        public bool SelectFunctionButtonClicked { get; set; }

        /// <summary>
        /// Gets/sets the command that is used to toggle the dropdown menu.
        /// </summary>
        public ICommand ToggleDropDownMenuCommand
        {
            get { return (ICommand)GetValue(ToggleDropDownMenuCommandProperty); }
            set { SetValue(ToggleDropDownMenuCommandProperty, value); }
        }

        /// <summary>
        /// Gets/sets if the clear all button should be visible.
        /// </summary>
        public bool IsClearButtonEnabled
        {
            get { return (bool)GetValue(IsClearButtonEnabledProperty); }
            set { SetValue(IsClearButtonEnabledProperty, value); }
        }

        /// <summary>
        /// Gets/sets if the create new button should be visible.
        /// </summary>
        public bool AllowAdd
        {
            get { return (bool)GetValue(AllowAddProperty); }
            set { SetValue(AllowAddProperty, value); }
        }

        /// <summary>
        /// Gets/sets if the MultiSelect is searchable by the user.
        /// </summary>
        public bool IsSearchable
        {
            get { return (bool)GetValue(IsSearchableProperty); }
            set { SetValue(IsSearchableProperty, value); }
        }
        #endregion

        #region Dependency properties
        /// <summary>
        /// DependencyProperty object for FilterFunc.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty FilterFuncProperty =
            DependencyProperty.Register("FilterFunc", typeof(Func<object, string, bool>), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for AddNewFunc.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty AddNewFuncProperty =
            DependencyProperty.Register("AddNewFunc", typeof(Func<string, object>), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for SelectedTags.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty SelectedTagsProperty =
            DependencyProperty.Register("SelectedTags", typeof(IEnumerable<object>), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for RemoveTagCommand.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty RemoveTagCommandProperty =
            DependencyProperty.Register("RemoveTagCommand", typeof(RoutedCommand), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for ShowClearButton.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ShowClearButtonProperty =
            DependencyProperty.Register("ShowClearButton", typeof(bool), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for ClearTagsCommand.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ClearTagsCommandProperty =
            DependencyProperty.Register("ClearTagsCommand", typeof(RoutedCommand), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for UseEscapeKeyForClearingTextBox.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty UseEscapeKeyForClearingTextBoxProperty =
            DependencyProperty.Register("UseEscapeKeyForClearingTextBox", typeof(bool), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for Label.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for Placeholder.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.Register("Placeholder", typeof(string), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for Description.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for ShowCreateNewMenu.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ShowCreateNewMenuProperty =
            DependencyProperty.Register("ShowCreateNewMenu", typeof(bool), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for CreateNewMenuSelected.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty CreateNewMenuSelectedProperty =
            DependencyProperty.Register("CreateNewMenuSelected", typeof(bool), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for CreateNewTagCommand.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty CreateNewTagCommandProperty =
            DependencyProperty.Register("CreateNewTagCommand", typeof(RoutedCommand), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for ToggleDropDownMenuCommand.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ToggleDropDownMenuCommandProperty =
            DependencyProperty.Register("ToggleDropDownMenuCommand", typeof(RoutedCommand), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for IsClearButtonEnabled.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty IsClearButtonEnabledProperty =
            DependencyProperty.Register("IsClearButtonEnabled", typeof(bool), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for AllowAdd.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty AllowAddProperty =
            DependencyProperty.Register("AllowAdd", typeof(bool), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for IsSearchable.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty IsSearchableProperty =
            DependencyProperty.Register("IsSearchable", typeof(bool), typeof(MultiSelect));

        /// <summary>
        /// DependencyProperty object for AddNewValuePrefix.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty AddNewValuePrefixProperty =
            DependencyProperty.Register("AddNewValuePrefix", typeof(string), typeof(MultiSelect));
        #endregion
        #region Local variables and properties
        /// <summary>
        /// Gets the top TextBox of the MultiSelect control.
        /// </summary>
        private System.Windows.Controls.TextBox EditableTextBox => GetTemplateChild("PART_EditableTextBox") as System.Windows.Controls.TextBox;

        /// <summary>
        /// An arrow key was pressed.
        /// </summary>
        private bool _arrowKeyPressed = false;

        /// <summary>
        /// Text in menu before a key was pressed.
        /// </summary>
        private string oldFilter = string.Empty;

        /// <summary>
        /// Gets/sets if the prevent menu toggling should be enabled.
        /// </summary>
        private bool _preventMenuOpening = false;

        /// <summary>
        /// Gets/sets if a new search should be performed.
        /// </summary>
        private bool _restartSearch { get; set; } = true;
        #endregion
        #region Initialization
        /// <summary>
        /// Initializes a new instance of the MultiSelect class.
        /// </summary>
        public MultiSelect()
        {
            // set the default value
            SelectedTags = new System.Collections.ObjectModel.ObservableCollection<object>();

            #region Removes a selection
            // The registered property type is RoutedCommand, so these command properties accept
            // only RoutedCommand values. Template buttons raise the command, and it routes up to
            // the bindings added here.
            RemoveTagCommand = new RoutedCommand("RemoveTagCommand", typeof(MultiSelect));
            var removeBinding = new CommandBinding { Command = RemoveTagCommand };
            removeBinding.Executed += RemoveTagCommand_Executed;
            CommandBindings.Add(removeBinding);
            #endregion
            #region Clears all selections
            ClearTagsCommand = new RoutedCommand("ClearTagsCommand", typeof(MultiSelect));
            var clearBinding = new CommandBinding { Command = ClearTagsCommand };
            clearBinding.Executed += ClearTagsCommand_Executed;
            CommandBindings.Add(clearBinding);
            #endregion
            #region Adds a selection
            CreateNewTagCommand = new RoutedCommand("CreateNewTagCommand", typeof(MultiSelect));
            var createNewTagBinding = new CommandBinding { Command = CreateNewTagCommand };
            createNewTagBinding.Executed += CreateNewTagCommand_Executed;
            CommandBindings.Add(createNewTagBinding);
            #endregion
            #region Toggles the dropdown menu
            ToggleDropDownMenuCommand = new RoutedCommand("ToggleDropDownMenuCommand", typeof(Select));
            var toggleDropDownMenuBinding = new CommandBinding { Command = ToggleDropDownMenuCommand };
            toggleDropDownMenuBinding.Executed += ToggleDropDownMenuCommand_Executed;
            CommandBindings.Add(toggleDropDownMenuBinding);
            #endregion

            GotFocus += MultiSelect_GotFocus;
            // Built-in text search would pick the first matching item while the user types, and
            // OnSelectionChanged would then add it as a tag. Typed text is handled by the filter
            // instead.
            IsTextSearchEnabled = false;
            Text = string.Empty;

            // Set the visibility of the clear buttons
            if (IsClearButtonEnabled)
            {
                ShowClearButton = SelectedTags.Any();
            }

            // Set cyclic navigation for items in the dropdown menu
            KeyboardNavigation.SetDirectionalNavigation(this, KeyboardNavigationMode.Cycle);
        }

        /// <summary>
        /// Sets the DisplayMemberPath to empty if there is a item template set.
        /// Slightly more comfortable for a developer who uses the control/page who
        /// binds a data template
        /// </summary>
        /// <param name="oldItemTemplate">The original value of the item template.</param>
        /// <param name="newItemTemplate">The new item template to be used.</param>
        protected override void OnItemTemplateChanged(DataTemplate oldItemTemplate, DataTemplate newItemTemplate)
        {
            // ItemsControl does not allow DisplayMemberPath and ItemTemplate to be set together.
            // It is cleared before the base call applies the template.
            DisplayMemberPath = "";
            base.OnItemTemplateChanged(oldItemTemplate, newItemTemplate);
        }
        #endregion
        #region Control logic
        /// <summary>
        /// Overrides the focus actions to ensure that the top TextBox is focused.
        /// </summary>
        /// <param name="sender">The MultiSelect instance.</param>
        /// <param name="e">Additional event arguments.</param>
        private void MultiSelect_GotFocus(object sender, RoutedEventArgs e)
        {
            if (EditableTextBox != null)
            {
                // SetFocusedElement sets logical focus inside this scope, and Keyboard.Focus moves
                // keyboard input, so typing goes into the text box. The text box is null until the
                // template has been applied.
                FocusManager.SetFocusedElement(this, EditableTextBox);
                Keyboard.Focus(EditableTextBox);
            }
        }

        /// <summary>
        /// Executes the removal of a tag from SelectedTags.
        /// </summary>
        /// <param name="sender">The MultiSelect instance.</param>
        /// <param name="e">Additional event arguments including the tag to remove.</param>
        private void RemoveTagCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // SelectedTags can be any IEnumerable<object>. Tags change only when its source
            // collection is an IList; otherwise only the text and search state are reset.
            var collection = CollectionViewSource.GetDefaultView(GetValue(SelectedTagsProperty)).SourceCollection as IList;
            if (collection != null)
            {
                collection.Remove(e.Parameter);
                if (IsClearButtonEnabled)
                {
                    ShowClearButton = collection.Count > 0;
                }
            }
            
            Text = "";
            SelectedIndex = -1;
            ShowCreateNewMenu = false;
            _restartSearch = true;
            // Re-runs the filter against the now empty Text, so every item is listed again.
            CollectionViewSource.GetDefaultView(GetValue(ItemsSourceProperty))?.Refresh();
        }

        /// <summary>
        /// Executes the clearing and closing of the menu when the clear button is clicked.
        /// </summary>
        /// <param name="sender">The MultiSelect instance.</param>
        /// <param name="e">Additional event arguments.</param>
        private void ClearTagsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Marks the click as consumed, so the mouse-up from the clear button does not reopen
            // the menu that ClearTags closes.
            SelectFunctionButtonClicked = true;
            ClearTags();
            Items.Refresh();
        }

        /// <summary>
        /// Clears all tags from SelectedTags.
        /// </summary>
        private void ClearTags()
        {
            var collection = CollectionViewSource.GetDefaultView(GetValue(SelectedTagsProperty)).SourceCollection as IList;
            if (collection != null)
            {
                collection.Clear();
                if (IsClearButtonEnabled)
                {
                    ShowClearButton = false;
                }
                // The menu is closed only when the tags could actually be cleared.
                IsDropDownOpen = false;
            }

            Text = "";
            SelectedIndex = -1;
            ShowCreateNewMenu = false;
            _restartSearch = true;
            CollectionViewSource.GetDefaultView(ItemsSource)?.Refresh();
        }

        /// <summary>
        /// Executes the adding of a new tag/selection to SelectedTags.
        /// </summary>
        /// <param name="sender">The MultiSelect instance.</param>
        /// <param name="e">Additional event arguments including the name of new tag to create.</param>
        private void CreateNewTagCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (AddNewFunc != null)
            {
                var ms = sender as MultiSelect;
                // Empty text creates nothing. The sender is this control, since the binding is
                // registered on it.
                if (!string.IsNullOrEmpty(ms?.Text))
                {
                    // The returned object is not used. The delegate itself must put the new entry
                    // into SelectedTags or the items for it to appear.
                    AddNewFunc(ms.Text);
                    // After an add, the clear button follows IsClearButtonEnabled without checking
                    // the tag count.
                    ShowClearButton = IsClearButtonEnabled;
                    ShowCreateNewMenu = false;
                    IsDropDownOpen = false;
                    // Creating a tag closes the menu. This flag stops the following mouse-up from
                    // opening it again.
                    _preventMenuOpening = true;
                    Text = "";
                    ClearFilter();
                }
            }
        }

        /// <summary>
        /// Executes the toggling of the dropdown arrow click.
        /// </summary>
        /// <param name="sender">The MultiSelect instance.</param>
        /// <param name="e">Additional event arguments.</param>
        private void ToggleDropDownMenuCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SelectFunctionButtonClicked = true;
            IsDropDownOpen = !IsDropDownOpen;
        }

        /// <summary>
        /// Preview the lost keyboard focus and reset the selection if applicable.
        /// </summary>
        /// <param name="e">Additional event arguments.</param>
        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Only trigger on last textBox losing focus
            if (!IsFocused && e.NewFocus != this && !(e.OriginalSource is System.Windows.Controls.TextBox && e.NewFocus == (System.Windows.Controls.TextBox)e.OriginalSource))
            {
                // Acts only when text was typed but no item was chosen, so a search left
                // unfinished does not stay in the box.
                if (!string.IsNullOrEmpty(Text) && IsEditable && SelectedIndex == -1)
                {
                    ClearFilter();
                    // The SelectedIndex needs to be reset in order for the 
                    // control to perform as expected since we are clearing the filter.
                    var index = SelectedIndex;
                    SelectedIndex = -1;
                    SelectedIndex = index;
                    base.OnPreviewLostKeyboardFocus(e);
                }
            }
        }

        /// <summary>
        /// Select item is triggered when clicking in the menu, this method adds the selected
        /// item to the SelectedTags and clears the SelectedIndex. If clicking with an arrow
        /// key pressed SelectedTags is not updated until enter is pressed.
        /// </summary>
        /// <param name="e">Hold the affected items.</param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Arrow keys move SelectedIndex and raise SelectionChanged. Skipping that change keeps
            // navigation from adding tags, so only a click or Enter does.
            if (!_arrowKeyPressed)
            {
                var selectedTags = CollectionViewSource.GetDefaultView(SelectedTags);
                if (e.AddedItems.Count > 0)
                {
                    var selectedItems = selectedTags.SourceCollection as IList;
                    // An item already in SelectedTags is not added a second time.
                    if (selectedItems != null && !selectedItems.Contains(e.AddedItems[0]))
                    {
                        selectedItems.Add(e.AddedItems[0]);
                        ShowClearButton = IsClearButtonEnabled;
                    }
                }

                // Clears the text an editable ComboBox shows for its selection, so the box stays
                // ready for a new search.
                Text = "";
            }

            // The arrow flag covers only the one selection change its key caused. The next change,
            // such as a mouse click, adds a tag again.
            _arrowKeyPressed = false;
            ShowCreateNewMenu = false;
        }

        /// <summary>
        /// Sets the focus and sets the IsDropDownOpen property if a click on the control.
        /// </summary>
        /// <param name="e">Additional event arguments.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            Focus();

            // The toggle and clear commands set this flag. Consuming the click here keeps this
            // mouse-up from reopening the menu they just changed.
            if (SelectFunctionButtonClicked)
            {
                e.Handled = true;
                SelectFunctionButtonClicked = false;
            }
            else
            {
                if (!_preventMenuOpening)
                {
                    IsDropDownOpen = true;
                }
                StaysOpenOnEdit = true;
            }

            // Both flags last for one mouse-up only. Leaving them set would block the next
            // ordinary click.
            _preventMenuOpening = false;

            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Attaches the item filter to the new ItemsSource and detaches it from the old one.
        /// </summary>
        /// <param name="oldValue">Old ItemsSource.</param>
        /// <param name="newValue">New ItemsSource.</param>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // The filter is attached to the collection's default view. Every other control that
            // shows the same collection through its default view sees the same filtering.
            if (newValue != null)
            {
                var collectionView = CollectionViewSource.GetDefaultView(newValue);
                collectionView.Filter += FilterItem;
            }

            if (oldValue != null)
            {
                var collectionView = CollectionViewSource.GetDefaultView(oldValue);
                if (collectionView != null)
                {
                    collectionView.Filter -= FilterItem;
                }
            }

            base.OnItemsSourceChanged(oldValue, newValue);
            // Index, text and create-new row belong to the old list, so they are reset after the
            // switch.
            SelectedIndex = -1;
            Text = "";
            ShowCreateNewMenu = false;
        }

        /// <summary>
        /// Handles key down events. The direction keys controls the selection of items in the menu.
        /// Enter and tab the selection and Esc clears the selection.
        /// </summary>
        /// <param name="e">Additional event arguments.</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // These flags describe the current key only, so each key press starts from a cleared
            // state.
            _arrowKeyPressed = false;
            CreateNewMenuSelected = false;
            _preventMenuOpening = false;
            switch (e.Key)
            {
                case Key.Left:
                case Key.Right:
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                    base.OnPreviewKeyDown(e);
                    break;
                case Key.Tab:
                case Key.Return:
                    if (IsDropDownOpen)
                    {
                        // Return or Tab pressed while an item container has focus adds that item's
                        // content directly and closes the menu.
                        var selectedItem = e.OriginalSource as ComboBoxItem;
                        if (selectedItem != null)
                        {
                            // This path adds the item's content without checking whether it is
                            // already a tag.
                            var selectedItems = CollectionViewSource.GetDefaultView(SelectedTags).SourceCollection as IList;
                            if (selectedItems != null)
                            {
                                selectedItems.Add(selectedItem.Content);
                                ShowClearButton = IsClearButtonEnabled;
                            }
                            SelectedIndex = -1;
                            IsDropDownOpen = false;
                            break;
                        }
                    }
                    // Reached when focus is in the text box rather than on an item.
                    if (IsDropDownOpen)
                    {
                        var selectedTags = CollectionViewSource.GetDefaultView(SelectedTags);

                        if (SelectedIndex > -1)
                        {
                            var selectedItems = selectedTags.SourceCollection as IList;
                            if (selectedItems != null)
                            {
                                if (Items != null)
                                {
                                    // The index refers to Items. An entry already in
                                    // SelectedTags is not added a second time.
                                    var highlighted = Items[SelectedIndex];
                                    if (!selectedItems.Contains(highlighted))
                                    {
                                        selectedItems.Add(highlighted);
                                    }
                                    ShowClearButton = IsClearButtonEnabled;
                                }
                            }
                        }
                        else if (SelectedIndex == -1)
                        {
                            var textBox = e.OriginalSource as System.Windows.Controls.TextBox;
                            if (textBox != null && selectedTags.SourceCollection is IList && AllowAdd)
                            {
                                // Return with nothing highlighted passes the typed text to
                                // AddNewFunc. If AddNewFunc is null, only the filter is cleared
                                // and the menu closed.
                                AddNewFunc?.Invoke(textBox.Text);
                                ShowClearButton = IsClearButtonEnabled;
                            }
                        }
                        ClearFilter();
                        SelectedIndex = -1;
                        IsDropDownOpen = false;
                    }
                    break;
                case Key.Escape:
                    IsDropDownOpen = false;
                    SelectedIndex = -1;
                    Text = "";
                    ShowCreateNewMenu = false;
                    break;
                case Key.Down:
                    // While the create-new row is shown, Down marks that row as chosen instead of
                    // moving into the list.
                    if (ShowCreateNewMenu)
                    {
                        CreateNewMenuSelected = true;
                    }
                    else
                    {
                        IsDropDownOpen = true;
                        _arrowKeyPressed = true;
                    }
                    base.OnPreviewKeyDown(e);
                    break;
                case Key.Up:
                    _arrowKeyPressed = true;
                    base.OnPreviewKeyDown(e);
                    break;
                default:
                    // Any other key starts or continues a search. After a tag was removed or
                    // cleared, the first key also drops the old selection.
                    IsDropDownOpen = true;
                    if (_restartSearch)
                    {
                        SelectedIndex = -1;
                        _restartSearch = false;
                    }
                    base.OnPreviewKeyDown(e);
                    break;
            }

            // Stores the text as it was before the keystroke, so OnKeyUp can tell whether the key
            // changed the search text.
            oldFilter = Text;
        }

        /// <summary>
        /// Filters the items and populates the menu with the items containing the text with key pressed.
        /// </summary>
        /// <param name="e">Additional event arguments.</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                    base.OnKeyUp(e);
                    return;
                case Key.Tab:
                case Key.Return:
                    // Return and Tab end the search, so the filter is cleared and the full list
                    // restored.
                    ClearFilter();
                    return;
                case Key.Escape:
                    ClearFilter();
                    // Escape also drops keyboard focus, so the next key press does not reopen the
                    // menu.
                    Keyboard.ClearFocus();
                    base.OnKeyUp(e);
                    return;
                default:
                    // Re-filters only when the keystroke changed the text. A key that leaves the
                    // text as it was does not reset the selection.
                    if (Text != oldFilter)
                    {
                        // Refreshing the view can change Text through the selection, so the typed
                        // text is saved and put back.
                        var filter = Text;
                        RefreshFilter();
                        Text = filter;
                        // Items are compared by ToString. If the highlighted item no longer
                        // matches the typed text, the selection is dropped and the typed text
                        // restored, so Enter treats the text as a search or new entry.
                        if (SelectedIndex != -1 && Text != Items[SelectedIndex].ToString())
                        {
                            SelectedIndex = -1;
                            Text = filter;
                        }
                        IsDropDownOpen = true;
                        // Puts the caret after the restored text, so the next keystroke appends to
                        // it.
                        EditableTextBox.SelectionStart = int.MaxValue;
                    }
                    // When no item passes the filter and adding is allowed, the create-new row is
                    // shown and the menu kept open so it can be picked.
                    if (CollectionViewSource.GetDefaultView(Items).Cast<object>().Count() <= 0 && AllowAdd)
                    {
                        ShowCreateNewMenu = true;
                        IsDropDownOpen = true;
                    }
                    else
                    {
                        ShowCreateNewMenu = false;
                    }
                    base.OnKeyUp(e);
                    return;
            }
        }

        /// <summary>
        /// Refreshed the filter of the items.
        /// </summary>
        private void RefreshFilter()
        {
            if (ItemsSource == null) return;
            CollectionViewSource.GetDefaultView(ItemsSource).Refresh();
        }

        /// <summary>
        /// Clears the filter of the items.
        /// </summary>
        private void ClearFilter()
        {
            ShowCreateNewMenu = false;
            Text = string.Empty;
            RefreshFilter();
        }
        /// <summary>
        /// Filters the item in the control based on what the user writes.
        /// If boolean-true is returned the item is visible.
        /// If boolean-false is returned the item is hidden.
        /// </summary>
        /// <param name="value">Value of the item to perform the filtering on.</param>
        /// <returns>If filtering affected by the search, returns a boolean.</returns>
        private bool FilterItem(object value)
        {
            // The FilterFunc gets the item and the current text. Without one, non-string items are
            // always shown, and strings are shown when they contain the text in any letter case.
            // For example, "Apple" matches "PP", and empty text matches everything.
            if (FilterFunc != null)
            {
                return FilterFunc(value, Text);
            }
            var itemText = value as string;
            return itemText == null || itemText.ToLower().Contains(Text.ToLower());
        }
        #endregion
    }
}
