/*
 * Pop-up window where the user types a page number to jump to. The opener passes a callback to the
 * constructor and then sets OriginalPage and MaxPage; every change to OriginalPage is copied into
 * NewPage. Typed text that does not parse as an integer is rejected, and each text change
 * re-validates the entry, enabling the Go button only for a number from 1 to MaxPage that differs
 * from OriginalPage. Clicking Go or pressing Enter on a valid entry marks the close as a
 * selection, and only then does OnClosed pass NewPage to the callback; Escape or losing activation
 * closes the window silently.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.Pagination
{
    public partial class PaginationShowGoToPageModal : System.Windows.Window
    {
        [HideFromDocumentation]
        public static readonly DependencyProperty MaxPageProperty =
        DependencyProperty.Register(nameof(MaxPage), typeof(int), typeof(PaginationShowGoToPageModal));

        [HideFromDocumentation]
        public static readonly DependencyProperty OriginalPageProperty =
        DependencyProperty.Register(nameof(OriginalPage), typeof(int), typeof(PaginationShowGoToPageModal));

        [HideFromDocumentation]
        public static readonly DependencyProperty NewPageProperty =
        DependencyProperty.Register(nameof(NewPage), typeof(int), typeof(PaginationShowGoToPageModal));

        [HideFromDocumentation]
        public static readonly DependencyProperty TitleTextTextProperty =
        DependencyProperty.Register("TitleTextText", typeof(string), typeof(PaginationShowGoToPageModal));

        private Action<int> dialogCallback = null;

        /// <summary>
        /// Stays true unless Go or a valid Enter confirms a page; OnClosed checks it to decide
        /// whether to invoke the callback.
        /// </summary>
        private bool closingWithoutSelection = true;

        public int MaxPage
        {
            get => (int)GetValue(MaxPageProperty);
            set => SetValue(MaxPageProperty, value);
        }

        public int OriginalPage
        {
            get => (int)GetValue(OriginalPageProperty);
            set => SetValue(OriginalPageProperty, value);
        }

        public int NewPage
        {
            get => (int)GetValue(NewPageProperty);
            set => SetValue(NewPageProperty, value);
        }

        public string TitleText
        {
            get => (string)GetValue(TitleTextTextProperty);
            set => SetValue(TitleTextTextProperty, value);
        }

        public PaginationShowGoToPageModal(Action<int> callback)
        {
            InitializeComponent();
            
            // Watches OriginalPage through a property descriptor, because the opener's object
            // initializer assigns it after this constructor has run; each assignment resets
            // NewPage to the same page.
            DependencyPropertyDescriptor originalPageProperty = DependencyPropertyDescriptor.FromProperty(OriginalPageProperty, typeof(PaginationShowGoToPageModal));
            originalPageProperty?.AddValueChanged(this, Handler);

            Loaded += PaginationShowGoToPageModal_Loaded;

            dialogCallback = callback;
        }
        
        private void Handler(object sender, EventArgs e)
        {
            NewPage = OriginalPage;
        }

        private void PaginationShowGoToPageModal_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox.Focus();
            // Flips the window above the cursor when its bottom would pass the owner's height,
            // moving it up by its own height plus 30; for example, Top 700, Height 150 and owner
            // height 800 give 850 > 800, so Top becomes 520.
            if (Owner.ActualHeight < Top + Height) {
                Top = Top - Height - 30;
            }
        }

        protected override void OnDeactivated(EventArgs e)
        {
            // Closing when the window loses activation makes it vanish like a drop-down once focus
            // leaves; Owner is cleared before Close, and this happens only while the window is
            // visible.
            if (IsVisible) {
                Owner = null;
                Close();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            if (!closingWithoutSelection)
            {
                dialogCallback.Invoke(NewPage);
            }
        }

        private void GoToButton_OnClick(object sender, RoutedEventArgs e)
        {
            closingWithoutSelection = false;
            Close();
        }

        private void TextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox.SelectAll();
        }

        /// <summary>
        /// Returns the typed page, or -1 if it is invalid, and as a side effect enables the Go
        /// button only for a valid entry. For example, with OriginalPage 4 and MaxPage 10, "4"
        /// returns -1 for Enter but 4 when allowOriginalPage is set for the arrow keys, while "0",
        /// "11" and "abc" always return -1.
        /// </summary>
        private int ParseNumber(string s, bool allowOriginalPage = false)
        {
            if (!Int32.TryParse(s, out int num))
            {
                GoToPageButton.IsEnabled = false;
                return -1;
            }
            else if (num < 1 || num > MaxPage || (!allowOriginalPage && num == OriginalPage))
            {
                GoToPageButton.IsEnabled = false;
                return -1;
            }
            else
            {
                GoToPageButton.IsEnabled = true;
                return num;
            }
        }

        private void TextBox_OnTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            ParseNumber(TextBox.Text);
        }

        private void TextBox_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects each piece of typed text that does not parse as an integer before it reaches
            // the TextBox.
            if (!Int32.TryParse(e.Text, out int num))
            {
                e.Handled = true;
            }
        }

        private void TextBox_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Escape closes without marking a selection, so the callback is not invoked.
            if (e.Key == Key.Escape)
            {
                Close();
            }
            else if (e.Key == Key.Return)
            {
                // Enter confirms only a valid page; an invalid entry leaves the window open.
                int page = ParseNumber(TextBox.Text);

                if (page != -1)
                {
                    closingWithoutSelection = false;
                    Close();
                }
            }
            else if (e.Key == Key.Down)
            {
                // The arrow keys accept the original page as a starting point and write the
                // stepped value into NewPage.
                int page = ParseNumber(TextBox.Text, true);
                if (page != -1)
                {
                    // Down stops at page 1; for example, an entry of 1 stays at 1.
                    if (page > 1)
                    {
                        --page;
                    }
                    NewPage = page;
                }
            }
            else if (e.Key == Key.Up)
            {
                int page = ParseNumber(TextBox.Text, true);
                if (page != -1)
                {
                    // Up stops at MaxPage; for example, typing 10 with MaxPage 10 and pressing Up
                    // leaves NewPage at 10.
                    if (page < MaxPage)
                    {
                        ++page;
                    }
                    NewPage = page;
                }
            }
        }
    }
}
