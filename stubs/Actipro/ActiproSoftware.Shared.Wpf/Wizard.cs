// Stand-in for the Actipro WPF controls: written from the suite's callers; plain controls that let the code run.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Wizard
{
    /// <summary>
    /// Holds WizardPage items and shows the selected one above Back/Next/Finish/Cancel/Help buttons
    /// (Themes/Generic.xaml). Finish and Cancel raise their event and then close the hosting window.
    /// </summary>
    public class Wizard : ItemsControl
    {
        public static readonly RoutedCommand BackCommand = new RoutedCommand();
        public static readonly RoutedCommand NextCommand = new RoutedCommand();
        public static readonly RoutedCommand FinishCommand = new RoutedCommand();
        public static readonly RoutedCommand CancelCommand = new RoutedCommand();
        public static readonly RoutedCommand HelpCommand = new RoutedCommand();

        public static readonly DependencyProperty SelectedPageProperty =
            DependencyProperty.Register(nameof(SelectedPage), typeof(WizardPage), typeof(Wizard));
        public static readonly DependencyProperty BackButtonTextProperty = Text(nameof(BackButtonText), "< Back");
        public static readonly DependencyProperty NextButtonTextProperty = Text(nameof(NextButtonText), "Next >");
        public static readonly DependencyProperty FinishButtonTextProperty = Text(nameof(FinishButtonText), "Finish");
        public static readonly DependencyProperty CancelButtonTextProperty = Text(nameof(CancelButtonText), "Cancel");

        static Wizard()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Wizard), new FrameworkPropertyMetadata(typeof(Wizard)));
            Bind(BackCommand, w => w.Go(-1), w => w.Next(-1) >= 0);
            Bind(NextCommand, w => w.Go(1), w => w.Next(1) >= 0 && Enabled(w.SelectedPage, WizardPage.NextButtonEnabledProperty));
            Bind(FinishCommand, w => w.ExecuteFinish(), w => Enabled(w.SelectedPage, WizardPage.FinishButtonEnabledProperty));
            Bind(CancelCommand, w => w.End(w.Cancel), w => true);
            Bind(HelpCommand, w => w.Help?.Invoke(w, new RoutedEventArgs()), w => true);
        }

        public Wizard()
        {
            Loaded += (s, e) =>
            {
                // The title is set once, to the base text alone, and does not follow the selected
                // page; Actipro's wizard can join the selected page's caption to this base text.
                Window window = Window.GetWindow(this);
                if (window != null && !string.IsNullOrEmpty(WindowTitleBaseText))
                    window.Title = WindowTitleBaseText;
            };
        }

        public event RoutedEventHandler Finish;

        public event RoutedEventHandler Cancel;

        public event RoutedEventHandler Help;

        public event EventHandler<WizardSelectedPageChangeEventArgs> SelectedPageChanging;

        public event EventHandler<WizardSelectedPageChangeEventArgs> SelectedPageChanged;

        public string BackButtonText { get => (string)GetValue(BackButtonTextProperty); set => SetValue(BackButtonTextProperty, value); }

        public string NextButtonText { get => (string)GetValue(NextButtonTextProperty); set => SetValue(NextButtonTextProperty, value); }

        public string FinishButtonText { get => (string)GetValue(FinishButtonTextProperty); set => SetValue(FinishButtonTextProperty, value); }

        public string CancelButtonText { get => (string)GetValue(CancelButtonTextProperty); set => SetValue(CancelButtonTextProperty, value); }

        /// <summary>Title given to the hosting window when the wizard is loaded.</summary>
        public string WindowTitleBaseText { get; set; }

        /// <summary>Index of the selected page in Items; -1 when none. An index out of range clears the selection.</summary>
        public int SelectedIndex
        {
            get => SelectedPage == null ? -1 : Items.IndexOf(SelectedPage);
            set => SelectedPage = value >= 0 && value < Items.Count ? Items[value] as WizardPage : null;
        }

        /// <summary>Setting it raises SelectedPageChanging (which can cancel the change), then SelectedPageChanged.</summary>
        public WizardPage SelectedPage
        {
            get => (WizardPage)GetValue(SelectedPageProperty);
            set
            {
                WizardPage old = SelectedPage;
                if (ReferenceEquals(old, value))
                    return;
                var changing = new WizardSelectedPageChangeEventArgs(old);
                SelectedPageChanging?.Invoke(this, changing);
                if (changing.Cancel)
                    return;
                SetValue(SelectedPageProperty, value);
                SelectedPageChanged?.Invoke(this, new WizardSelectedPageChangeEventArgs(old));
            }
        }

        public void ExecuteFinish() => End(Finish);

        private static DependencyProperty Text(string name, string text) =>
            DependencyProperty.Register(name, typeof(string), typeof(Wizard), new PropertyMetadata(text));

        private static bool Enabled(WizardPage page, DependencyProperty property) => page != null && (bool)page.GetValue(property);

        private static void Bind(RoutedCommand command, Action<Wizard> run, Func<Wizard, bool> can) =>
            CommandManager.RegisterClassCommandBinding(typeof(Wizard), new CommandBinding(command,
                (s, e) => run((Wizard)s), (s, e) => e.CanExecute = can((Wizard)s)));

        /// <summary>Index of the next enabled page in the given direction, or -1.</summary>
        private int Next(int step)
        {
            for (int i = SelectedIndex + step; i >= 0 && i < Items.Count; i += step)
            {
                if (Items[i] is WizardPage page && page.IsEnabled)
                    return i;
            }

            return -1;
        }

        private void Go(int step)
        {
            int index = Next(step);
            if (index >= 0)
                SelectedIndex = index;
        }

        private void End(RoutedEventHandler handler)
        {
            handler?.Invoke(this, new RoutedEventArgs());
            // Here the window is always closed after Finish or Cancel if it is shown, whereas
            // Actipro's wizard has properties that choose whether these buttons close the window.
            Window window = Window.GetWindow(this);
            if (window != null && window.IsVisible)
                window.Close();
        }
    }

    public class WizardPage : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(string), typeof(WizardPage));
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register(nameof(Description), typeof(string), typeof(WizardPage));
        public static readonly DependencyProperty HeaderBackgroundProperty =
            DependencyProperty.Register(nameof(HeaderBackground), typeof(Brush), typeof(WizardPage));
        public static readonly DependencyProperty NextButtonEnabledProperty =
            DependencyProperty.Register("NextButtonEnabled", typeof(bool), typeof(WizardPage), new PropertyMetadata(true));
        public static readonly DependencyProperty FinishButtonEnabledProperty =
            DependencyProperty.Register("FinishButtonEnabled", typeof(bool), typeof(WizardPage), new PropertyMetadata(true));

        static WizardPage()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WizardPage), new FrameworkPropertyMetadata(typeof(WizardPage)));
        }

        public string Caption { get => (string)GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }

        public string Description { get => (string)GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }

        public Brush HeaderBackground { get => (Brush)GetValue(HeaderBackgroundProperty); set => SetValue(HeaderBackgroundProperty, value); }

        /// <summary>The wizard whose Items hold this page.</summary>
        public Wizard Wizard => Parent as Wizard;
    }

    public class WizardSelectedPageChangeEventArgs : CancelEventArgs
    {
        public WizardSelectedPageChangeEventArgs(WizardPage oldSelectedPage) => OldSelectedPage = oldSelectedPage;

        public WizardPage OldSelectedPage { get; }
    }
}
