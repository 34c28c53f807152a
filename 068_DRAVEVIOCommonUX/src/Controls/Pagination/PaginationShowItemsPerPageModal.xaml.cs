/*
 * Pop-up list for choosing how many items to show per page. The opener passes a callback to the
 * constructor and then sets the options, the current size as SelectedItem, and the title. A change
 * of list selection closes the window, and so do Escape and losing activation. Every close,
 * however it happens, invokes the callback with SelectedItem as it stands, so a dismissed window
 * reports the value it currently holds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.Pagination
{
    public partial class PaginationShowItemsPerPageModal : System.Windows.Window
    {
        [HideFromDocumentation]
        public static readonly DependencyProperty TitleTextTextProperty =
        DependencyProperty.Register("TitleTextText", typeof(string), typeof(PaginationShowItemsPerPageModal));

        [HideFromDocumentation]
        public static readonly DependencyProperty SelectedItemProperty =
        DependencyProperty.Register(nameof(SelectedItem), typeof(int), typeof(PaginationShowItemsPerPageModal));

        [HideFromDocumentation]
        public static readonly DependencyProperty ItemsPerPageOptionsProperty =
        DependencyProperty.Register(nameof(ItemsPerPageOptions), typeof(List<int>), typeof(PaginationShowItemsPerPageModal));

        /// <summary>
        /// Set once in the constructor and invoked unconditionally from OnClosed.
        /// </summary>
        private Action<int> dialogCallback = null;

        public string TitleText
        {
            get => (string) GetValue(TitleTextTextProperty);
            set => SetValue(TitleTextTextProperty, value);
        }

        public int SelectedItem
        {
            get => (int) GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public List<int> ItemsPerPageOptions
        {
            get => (List<int>) GetValue(ItemsPerPageOptionsProperty);
            set => SetValue(ItemsPerPageOptionsProperty, value);
        }
        
        public PaginationShowItemsPerPageModal(Action<int> callback)
        {
            InitializeComponent();
            dialogCallback = callback;
            
            Activated += PaginationShowPerPageModal_Activated;
            PreviewKeyDown += PaginationShowItemsPerPageModal_PreviewKeyDown;
        }

        private void PaginationShowItemsPerPageModal_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void PaginationShowPerPageModal_Activated(object sender, EventArgs e)
        {
            // Hooked here rather than in the constructor, so selection changes made before the
            // window is first activated do not close it.
            ListView.SelectionChanged += ListView_OnSelectionChanged;
             
            // If the window extends past the bottom of the presenter, move it up.
            if (Owner.ActualHeight < Top + Height)
            {
                // Moves the window up by its own height plus 30; for example, Top 700 and Height
                // 150 inside an owner 800 high become Top 520.
                Top = Top - Height - 30;
            }
        }
        
        protected override void OnDeactivated(EventArgs e)
        {
            // Steal logic from combo box - Once we don't need it for anything
            // else, close it.
            if (IsVisible) {
                Owner = null;
                Close();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Runs for every close path, including Escape and deactivation, so the opener always
            // receives a value.
            dialogCallback.Invoke(SelectedItem);
        }
        
        private void ListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A single selection is the whole interaction, so the window closes at once and
            // OnClosed reports the choice.
            Close();
        }
    }
}
