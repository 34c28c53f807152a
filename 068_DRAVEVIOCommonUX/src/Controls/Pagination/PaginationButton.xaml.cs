using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.Pagination
{
    public partial class PaginationButton : UserControl
    {
        public PaginationButton()
        
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to true; only ellipsis buttons set this to false.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty IsClickableProperty = DependencyProperty.Register(nameof(IsClickable), typeof(bool), typeof(PaginationButton),
        new PropertyMetadata(true));
        
        [HideFromDocumentation]
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(PaginationButton));

        
        /// <summary>
        /// Defaults to false; the row enables it for every page except the current one.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ShowHandCursorProperty = DependencyProperty.Register(nameof(ShowHandCursor), typeof(bool), typeof(PaginationButton),
        new PropertyMetadata(false));
        
        /// <summary>
        /// Stays 0 unless set; the row uses -1 for ellipses and 1-based numbers for pages.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty PageNumberProperty = DependencyProperty.Register(nameof(PageNumber), typeof(int), typeof(PaginationButton),
        new PropertyMetadata(0));
        
        /// <summary>
        /// Gets / Sets if the pagination button is clickable.
        /// </summary>
        /// <value><c>true</c> if the pagination button is clickable or not.</value>
        public bool IsClickable
        {
            get => (bool)GetValue(IsClickableProperty);
            set => SetValue(IsClickableProperty, value);
        }
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
        
        /// <summary>
        /// Gets / Sets if the pagination button shows a hand cursor
        /// on mouse over.
        /// </summary>
        /// <value><c>true</c> if the pagination button shows a hand cursor, <c>false</c> otherwise.</value>
        public bool ShowHandCursor
        {
            get => (bool)GetValue(ShowHandCursorProperty);
            set => SetValue(ShowHandCursorProperty, value);
        }
        
        public int PageNumber
        {
            get => (int)GetValue(PageNumberProperty);
            set => SetValue(PageNumberProperty, value);
        }
    }
}
