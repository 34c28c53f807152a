using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using DRAVEVIO.CommonUX.Windows.ModalDialog;

namespace DRAVEVIO.CommonUX.Windows.AboutDialog
{
  /// <summary>
  /// Interaction logic for AboutDialog.xaml.
  /// </summary>
  public partial class AboutDialog : ModalDialog.ModalDialog
  {
    public static readonly DependencyProperty ApplicationNameTextProperty =
      DependencyProperty.Register(nameof(ApplicationNameText), typeof(string), typeof(AboutDialog), new PropertyMetadata(string.Empty));
    public string ApplicationNameText
    {
      get => (string)GetValue(ApplicationNameTextProperty);
      set => SetValue(ApplicationNameTextProperty, value);
    }

    public static readonly DependencyProperty ProductNameTextProperty =
      DependencyProperty.Register(nameof(ProductNameText), typeof(string), typeof(AboutDialog), new PropertyMetadata(string.Empty));
    public string ProductNameText
    {
      get => (string)GetValue(ProductNameTextProperty);
      set => SetValue(ProductNameTextProperty, value);
    }

    public static readonly DependencyProperty CopyrightTextProperty =
      DependencyProperty.Register(nameof(CopyrightText), typeof(string), typeof(AboutDialog), new PropertyMetadata(string.Empty));
    public string CopyrightText
    {
      get => (string)GetValue(CopyrightTextProperty);
      set => SetValue(CopyrightTextProperty, value);
    }

    /// <summary>
    /// The registered type is ICollection, but the CLR wrapper casts to ObservableCollection. The
    /// metadata default is a single collection shared by all dialogs, which is why the constructor
    /// gives each instance its own collection.
    /// </summary>
    public static readonly DependencyProperty TabContentsProperty =
      DependencyProperty.Register(nameof(TabContents), typeof(System.Collections.Generic.ICollection<Tuple<string, object>>),
        typeof(AboutDialog), new PropertyMetadata(new ObservableCollection<Tuple<string, object>>()));
    public ObservableCollection<Tuple<string, object>> TabContents
    {
      get => (ObservableCollection<Tuple<string, object>>)GetValue(TabContentsProperty);
      set => SetValue(TabContentsProperty, value);
    }

    /// <summary>
    /// Does nothing unless the container is exactly the library's own TabControl type, because
    /// subclasses fail the GetType comparison.
    /// </summary>
    private void SetAboutBoxTabContents()
    {
      if (TabControlContainer != null && TabControlContainer.GetType() == typeof(DRAVEVIO.CommonUX.Controls.TabControl.TabControl))
      {
        if (TabContents.Any())
        {
          // Adds one TabItem per pair, in collection order. Item1 becomes the header and Item2 the
          // content.
          TabContents.ToList().ForEach(tabContent =>
          {
            TabControlContainer.Items.Add(new TabItem
            {
              Header = tabContent.Item1,
              Content = tabContent.Item2
            });
          });
        }
        else
        {
          // An empty collection clears every tab from the container.
          TabControlContainer.Items.Clear();
        }
      }
    }

    #region Ctor.

    /// <summary>
    /// Constructor for <see cref="AboutDialog"/>.
    /// </summary>
    public AboutDialog()
    {
      // This is set before InitializeComponent, so a value assigned in XAML or by a caller
      // replaces this per-instance collection rather than editing a shared one.
      SetCurrentValue(TabContentsProperty, new ObservableCollection<Tuple<string, object>>());

      InitializeComponent();

      DataContext = this;

      // Loaded is the point where the template parts exist and TabContents has its final items.
      Loaded += (sender, args) =>
      {
        SetAboutBoxTabContents();
      };
    }

    #endregion
  }
}
