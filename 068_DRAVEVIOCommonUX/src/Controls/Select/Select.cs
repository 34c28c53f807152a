/*
 * Extends the ComboBox into a searchable picker: typed text filters the items through the default
 * collection view of ItemsSource, and unmatched text can become a new item through AddNewFunc.
 * OnItemsSourceChanged hooks FilterItem onto that view, OnKeyUp refreshes it as the text changes,
 * and ClearFilter refreshes it once with an empty filter text after a pick. OnPreviewKeyDown
 * commits, cancels or opens the drop-down and records Text in oldFilter, which OnKeyUp compares
 * against to decide whether to refilter. Three routed commands made in the constructor serve the
 * add, clear and toggle actions; each sets SelectFunctionButtonClicked so the next left mouse-up
 * is swallowed instead of opening the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.Select
{
	public class Select : ComboBox
	{
		#region declarations and constructors
		/// <summary>
		/// Looked up on every read; null until a template containing a TextBox with this part name
		/// has been applied.
		/// </summary>
		private System.Windows.Controls.TextBox EditableTextBox
		{
			get
			{
				if (GetTemplateChild("PART_EditableTextBox") is System.Windows.Controls.TextBox ret)
				{
					return ret;
				}
				return null;
			}
		}

		/// <summary>
		/// When set, replaces the default string match in FilterItem and receives each item with
		/// the current filter text, which is empty while ClearFilter runs.
		/// </summary>
		[HideFromDocumentation]
		public static readonly DependencyProperty FilterFuncProperty = DependencyProperty.Register("FilterFunc", typeof(Func<object, string, bool>), typeof(Select));

		public Func<object, string, bool> FilterFunc
		{
			get { return (Func<object, string, bool>)GetValue(FilterFuncProperty); }
			set { SetValue(FilterFuncProperty, value); }
		}

		/// <summary>
		/// Called by AddNewValue with the typed text, and the object it returns becomes the
		/// selection; while this is null, adding does nothing.
		/// </summary>
		[HideFromDocumentation]
		public static readonly DependencyProperty AddNewFuncProperty = DependencyProperty.Register("AddNewFunc", typeof(Func<string, object>), typeof(Select));

		public Func<string, object> AddNewFunc
		{
			get { return (Func<string, object>)GetValue(AddNewFuncProperty); }
			set { SetValue(AddNewFuncProperty, value); }
		}

		[HideFromDocumentation]
		public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(Select));

		public string Label
		{
			// GetValue returns null when no value was set, so an unset Label reads as null; the
			// same holds for Placeholder, Description and AddNewValuePrefix.
			get { return (string)GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}

		[HideFromDocumentation]
		public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.Register("Placeholder", typeof(string), typeof(Select));

		public string Placeholder
		{
			get { return (string)GetValue(PlaceholderProperty); }
			set { SetValue(PlaceholderProperty, value); }
		}

		[HideFromDocumentation]
		public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(Select));

		public string Description
		{
			get { return (string)GetValue(DescriptionProperty); }
			set { SetValue(DescriptionProperty, value); }
		}

		[HideFromDocumentation]
		public static readonly DependencyProperty ShowClearButtonProperty = DependencyProperty.Register("ShowClearButton", typeof(bool), typeof(Select));

		public bool ShowClearButton
		{
			get { return (bool)GetValue(ShowClearButtonProperty); }
			set { SetValue(ShowClearButtonProperty, value); }
		}

		[HideFromDocumentation]
		public static readonly DependencyProperty ShowCreateNewMenuProperty = DependencyProperty.Register("ShowCreateNewMenu", typeof(bool), typeof(Select));
		
		public bool ShowCreateNewMenu
		{
			get { return (bool)GetValue(ShowCreateNewMenuProperty); }
			set { SetValue(ShowCreateNewMenuProperty, value); }
		}

		/// <summary>
		/// Each instance gets its own RoutedCommand and a matching CommandBinding in the
		/// constructor, so executing it from an element inside the control reaches the handler
		/// below.
		/// </summary>
		[HideFromDocumentation]
		public static readonly DependencyProperty AddNewValueCommandProperty = DependencyProperty.Register("AddNewValueCommand", typeof(RoutedCommand), typeof(Select));

		public ICommand AddNewValueCommand
		{
			get { return (ICommand)GetValue(AddNewValueCommandProperty); }
			set { SetValue(AddNewValueCommandProperty, value); }
		}

		[HideFromDocumentation]
		public static readonly DependencyProperty ClearValueCommandProperty = DependencyProperty.Register("ClearValueCommand", typeof(RoutedCommand), typeof(Select));

		public ICommand ClearValueCommand
		{
			get { return (ICommand)GetValue(ClearValueCommandProperty); }
			set { SetValue(ClearValueCommandProperty, value); }
		}

		[HideFromDocumentation]
		public static readonly DependencyProperty ToggleDropDownMenuCommandProperty = DependencyProperty.Register("ToggleDropDownMenuCommand", typeof(RoutedCommand), typeof(Select));

		public ICommand ToggleDropDownMenuCommand
		{
			get { return (ICommand)GetValue(ToggleDropDownMenuCommandProperty); }
			set { SetValue(ToggleDropDownMenuCommandProperty, value); }
		}

		/// <summary>
		/// Set by each of the three command handlers and reset by OnMouseLeftButtonUp, which then
		/// marks that click handled.
		/// </summary>
		[HideFromDocumentation]
		public bool SelectFunctionButtonClicked { get; set; }

		/// <summary>
		/// Gates ShowClearButton: every place that turns the clear button on checks this first.
		/// </summary>
		[HideFromDocumentation]
		public static readonly DependencyProperty IsClearButtonEnabledProperty = DependencyProperty.Register("IsClearButtonEnabled", typeof(bool), typeof(Select));

		public bool IsClearButtonEnabled
		{
			get { return (bool)GetValue(IsClearButtonEnabledProperty); }
			set { SetValue(IsClearButtonEnabledProperty, value); }
		}

		/// <summary>
		/// Needed for adding on Return/Tab and for showing the create-new menu; the add command
		/// handler does not check it.
		/// </summary>
		[HideFromDocumentation]
		public static readonly DependencyProperty AllowAddProperty = DependencyProperty.Register("AllowAdd", typeof(bool), typeof(Select));

		public bool AllowAdd
		{
			get { return (bool)GetValue(AllowAddProperty); }
			set { SetValue(AllowAddProperty, value); }
		}

		[HideFromDocumentation]
		public static readonly DependencyProperty AddNewValuePrefixProperty = DependencyProperty.Register("AddNewValuePrefix", typeof(string), typeof(Select));

		public string AddNewValuePrefix
		{
			get { return (string)GetValue(AddNewValuePrefixProperty); }
			set { SetValue(AddNewValuePrefixProperty, value); }
		}

		/// <summary>
		/// When false, RefreshFilter does nothing, so typing does not narrow the list;
		/// ClearValueCommand_Executed refreshes the view directly and still runs the filter.
		/// </summary>
		[HideFromDocumentation]
		public static readonly DependencyProperty IsSearchableProperty = DependencyProperty.Register("IsSearchable", typeof(bool), typeof(Select));

		public bool IsSearchable
		{
			get { return (bool)GetValue(IsSearchableProperty); }
			set { SetValue(IsSearchableProperty, value); }
		}

		public Select()
		{
			AddNewValueCommand = new RoutedCommand("AddNewValueCommand", typeof(Select));
			CommandBinding c = new CommandBinding { Command = AddNewValueCommand };
			c.Executed += AddNewValueCommand_Executed;
			CommandBindings.Add(c);
			ClearValueCommand = new RoutedCommand("ClearValueCommand", typeof(Select));
			CommandBinding c1 = new CommandBinding { Command = ClearValueCommand };
			c1.Executed += ClearValueCommand_Executed;
			CommandBindings.Add(c1);
			ToggleDropDownMenuCommand = new RoutedCommand("ToggleDropDownMenuCommand", typeof(Select));
			CommandBinding c2 = new CommandBinding { Command = ToggleDropDownMenuCommand };
			c2.Executed += ToggleDropDownMenuCommand_Executed;
			CommandBindings.Add(c2);

			GroupStyle gs = new GroupStyle();
			// FindResource throws if no resource with this key is reachable from the control while
			// it is being constructed.
			gs.HeaderTemplate = (DataTemplate)FindResource("SelectGroupTemplate");
			GroupStyle.Add(gs);
			// Built-in text search is off so typing does not jump the selection by prefix;
			// matching is left to FilterItem.
			IsTextSearchEnabled = false;
			Text = string.Empty;

			if (SelectedItem != null && IsClearButtonEnabled)
			{
				ShowClearButton = true;
			}

			// Arrow-key navigation wraps from the last element back to the first.
			KeyboardNavigation.SetDirectionalNavigation(this, KeyboardNavigationMode.Cycle);
		}
		#endregion

		/// <summary>
		/// Text as it stood when the last key went down, before the character was inserted; OnKeyUp
		/// refilters only when Text now differs or is empty.
		/// </summary>
		private string oldFilter = string.Empty;
		/// <summary>
		/// Set on every selection change, so the next text key drops the current selection before
		/// it is processed.
		/// </summary>
		private bool _restartSearch { get; set; } = true;

		#region override methods

		protected override void OnItemTemplateChanged(DataTemplate oldItemTemplate, DataTemplate newItemTemplate)
		{
			// ItemsControl does not allow DisplayMemberPath and ItemTemplate together, so the path
			// is emptied before the base handler takes the new template.
			DisplayMemberPath = "";
			base.OnItemTemplateChanged(oldItemTemplate, newItemTemplate);
		}

		/// <summary>
		/// A click right after one of the command buttons is swallowed and the flag reset; any
		/// other click opens the list and keeps it open while editing. Focus goes to the editable
		/// text box in both cases.
		/// </summary>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			if (SelectFunctionButtonClicked)
			{
				e.Handled = true;
				SelectFunctionButtonClicked = false;
			}
			else
			{
				IsDropDownOpen = true;
				StaysOpenOnEdit = true;
			}
			FocusManager.SetFocusedElement(this, EditableTextBox);
			base.OnMouseLeftButtonUp(e);
		}

		/// <summary>
		/// The filter is hooked only when the new view has none, so a filter already set on that
		/// view is kept and typing will not apply FilterItem. The default view is shared by every
		/// control bound to the same collection.
		/// </summary>
		protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			if (newValue != null)
			{
				ICollectionView view = CollectionViewSource.GetDefaultView(newValue);
				if (view.Filter == null)
				{
					view.Filter += FilterItem;
				}
			}
			if (oldValue != null)
			{
				ICollectionView view = CollectionViewSource.GetDefaultView(oldValue);
				if (view != null)
				{
					view.Filter -= FilterItem;
				}
			}
			base.OnItemsSourceChanged(oldValue, newValue);
			// Changing the source always leaves no selection and empty text.
			SelectedIndex = -1;
			Text = "";
		}
		#endregion

		/// <summary>
		/// Text at the end of the last OnKeyUp that reached the default branch; Escape puts it
		/// back, and ClearFilter empties it.
		/// </summary>
		private string currentFilter = string.Empty;
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Tab:
				case Key.Return:
					if (IsDropDownOpen)
					{
						// When the key comes from a highlighted item, its content is picked and
						// the break leaves the switch, skipping the index-based commit below.
						ComboBoxItem parentItem = e.OriginalSource as ComboBoxItem;
						if (parentItem != null && parentItem.Content != null)
						{
							SelectedItem = parentItem.Content;
							ShowClearButton = IsClearButtonEnabled;
							IsDropDownOpen = false;
							ClearFilter();
							break;
						}
					}
					if (IsDropDownOpen)
					{
						if (SelectedIndex > -1)
						{
							if (Items != null)
							{
								SelectedItem = Items[SelectedIndex];
								ShowClearButton = IsClearButtonEnabled;
								IsDropDownOpen = false;
							}
						}
						else if (SelectedIndex == -1)
						{
							// No item is highlighted, so Return/Tab typed in the text box adds the
							// text as a new item when AllowAdd is set.
							if (e.OriginalSource is System.Windows.Controls.TextBox textbox && AllowAdd)
							{
								AddNewValue(textbox.Text);
							}
						}
					}
					break;
				case Key.Escape:
					{
						IsDropDownOpen = false;
						SelectedIndex = -1;
						// Escape drops the selection but keeps what the user had typed.
						Text = currentFilter;
					}
					break;
				case Key.Down:
					IsDropDownOpen = true;
					base.OnPreviewKeyDown(e);
					break;
				case Key.Up:
					base.OnPreviewKeyDown(e);
					break;
				default:
					// Keys such as F1 or Home go to the base ComboBox without opening the list or
					// restarting the search.
					if (IsNonTextKey(e.Key))
					{
						base.OnPreviewKeyDown(e);
						break;
					}
					IsDropDownOpen = true;
					if (_restartSearch)
					{
						SelectedIndex = -1;
						_restartSearch = false;
					}
					base.OnPreviewKeyDown(e);
					break;
			}
			oldFilter = Text;
		}

		/// <summary>
		/// Arrow and modifier keys only reach the base handler. Return/Tab clear the filter after
		/// the commit in OnPreviewKeyDown. Any other key refilters when the text changed, then
		/// updates the create-new menu from the number of matches.
		/// </summary>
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
					ClearFilter();
					return;
				default:
					if (Text != oldFilter || string.IsNullOrEmpty(Text))
					{
						// Text is saved before the refresh and written back after it, so whatever
						// the refresh does to the selection does not replace what the user typed.
						string filter = Text;
						RefreshFilter();
						Text = filter;
						// Example: with "Apple" selected, typing gives "Ap", which is not "Apple",
						// so the selection is dropped and "Ap" is restored. Items holds only the
						// items that pass the filter.
						if (SelectedIndex != -1 && Text != Items[SelectedIndex].ToString())
						{
							SelectedIndex = -1;
							Text = filter;
						}
						IsDropDownOpen = true;
						if (EditableTextBox != null)
						{
							// Puts the caret at the end of the text so typing continues there.
							EditableTextBox.SelectionStart = int.MaxValue;
						}
					}
					if (ItemsSource is IList)
					{
						// Counts only the items that pass the filter; this check runs only when
						// ItemsSource is an IList.
						int count = CollectionViewSource.GetDefaultView(ItemsSource).Cast<object>().Count();
						if (count <= 0 && AllowAdd)
						{
							ShowCreateNewMenu = true;
							IsDropDownOpen = true;
						}
						else
						{
							// Any match, or AllowAdd off, hides the create-new menu and also the
							// clear button.
							ShowCreateNewMenu = false;
							ShowClearButton = false;
						}
					}
					base.OnKeyUp(e);
					currentFilter = Text;
					return;
			}
		}

		/// <summary>
		/// Re-runs FilterItem over every item of the default view.
		/// </summary>
		private void RefreshFilter()
		{
			if (!IsSearchable)
			{
				return;
			}
			if (ItemsSource == null)
			{
				return;
			}

			CollectionViewSource.GetDefaultView(ItemsSource).Refresh();
		}

		protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			// Acts only when focus moves somewhere other than this control or the inner text box
			// that raised the event.
			if (!IsFocused && e.NewFocus != this && !(e.OriginalSource is System.Windows.Controls.TextBox textbox && e.NewFocus == textbox))
			{
				// Free text in editable mode with no selected item is discarded, so leaving the
				// control does not keep text that matches no item.
				if (!string.IsNullOrEmpty(Text) && IsEditable && SelectedIndex == -1)
				{
					ClearFilter();
					int cachedSelectedIndex = SelectedIndex;
					SelectedIndex = -1;
					Text = string.Empty;
					SelectedIndex = cachedSelectedIndex;
					base.OnPreviewLostKeyboardFocus(e);
				}
			}
		}

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count > 0)
			{
				StaysOpenOnEdit = false;
				if (IsClearButtonEnabled)
				{
					ShowClearButton = true;
				}
			}
			if (e.RemovedItems.Count > 0 && IsClearButtonEnabled)
			{
				ShowClearButton = false;
			}
			// Makes the next text key in OnPreviewKeyDown start a fresh search.
			_restartSearch = true;
			base.OnSelectionChanged(e);
		}

		/// <summary>
		/// True only during ClearFilter's refresh, where it makes FilterItem use an empty filter
		/// text.
		/// </summary>
		private bool _filterCleared;
		/// <summary>
		/// Does nothing to the view when IsSearchable is false, because RefreshFilter returns
		/// early.
		/// </summary>
		private void ClearFilter()
		{
			currentFilter = string.Empty;
			_filterCleared = true;
			RefreshFilter();
			_filterCleared = false;
		}

		/// <summary>
		/// Reads Text live on every call. Example with the default match: for Text "ap", "Apple"
		/// passes because "apple" contains "ap", and "Pear" fails; while cleared, the empty text
		/// lets every string pass.
		/// </summary>
		private bool FilterItem(object value)
		{
			string filterText = _filterCleared ? string.Empty : Text;
			if (FilterFunc != null)
			{
				return FilterFunc(value, filterText);
			}
			else
			{
				string string_value = value as string;
				// Case-insensitive substring match on the live Text, or on nothing while the filter
				// is cleared; items that are not strings always pass.
				return string_value == null || string_value.ToLower().Contains(filterText.ToLower());
			}
		}

		/// <summary>
		/// The three selection setters pick the returned item. IndexOf gives -1 when the item is
		/// not in Items, which leaves no index selected. Afterwards the list is closed, the text
		/// emptied and the filter cleared.
		/// </summary>
		private void AddNewValue(string text)
		{
			if (AddNewFunc != null)
			{
				object newItem = AddNewFunc(text);
				SelectedItem = newItem;
				SelectedIndex = Items.IndexOf(newItem);
				SelectedValue = newItem;
				if (IsClearButtonEnabled)
				{
					ShowClearButton = true;
				}
				ShowCreateNewMenu = false;
				IsDropDownOpen = false;
				Text = "";
				ClearFilter();
			}
		}

		private void AddNewValueCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			SelectFunctionButtonClicked = true;
			// Adds the current Text without checking AllowAdd.
			AddNewValue(Text);
		}

		private void ClearValueCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			SelectFunctionButtonClicked = true;
			if (IsClearButtonEnabled)
			{
				ShowClearButton = false;
			}
			SelectedIndex = -1;
			// Refreshes with the current Text rather than an empty filter, and the
			// null-conditional call skips the refresh when no view comes back.
			CollectionViewSource.GetDefaultView(ItemsSource)?.Refresh();
		}

		private void ToggleDropDownMenuCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			SelectFunctionButtonClicked = true;
			IsDropDownOpen = !IsDropDownOpen;
		}

		private static bool IsNonTextKey(Key key)
		{
			// The two ranges rely on the order of the Key enum: F1..F24, and LeftShift through
			// RightAlt, which covers both Shift, Ctrl and Alt keys. Backspace and Delete are not
			// listed, so they count as text keys and reopen the list.
			return (key >= Key.F1 && key <= Key.F24) || (key >= Key.LeftShift && key <= Key.RightAlt)
				|| key == Key.System || key == Key.Home || key == Key.End || key == Key.Left || key == Key.Right
				|| key == Key.PageUp || key == Key.PageDown || key == Key.Insert || key == Key.CapsLock
				|| key == Key.LWin || key == Key.RWin || key == Key.Apps;
		}
	}
}
