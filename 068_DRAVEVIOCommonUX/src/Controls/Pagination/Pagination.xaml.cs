/*
 * Renders a pager whose numbered buttons, Previous/Next commands and two pop-up pickers all drive
 * the IPagingCollectionView held in DataContext. The constructor builds the four commands.
 * RecreatePagination clears ButtonPanel, refills it with a windowed set of PaginationButtons whose
 * commands move the view model to their page, and then makes Prev and Next re-check whether they
 * can run. The go-to-page and items-per-page commands open small windows beside the mouse cursor
 * and give each a callback. When that window closes, the callback applies the chosen page or page
 * size to the view model and returns keyboard focus to this control.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.Pagination
{
    public partial class Pagination : UserControl, IPaginationListener
    {
        /// <summary>
        /// Defaults to true; this code-behind only stores the flag and never reads it, which also
        /// holds for the other three visibility flags below.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ShowingVisibleProperty = DependencyProperty.Register(nameof(ShowingVisible), typeof(bool), typeof(Pagination),
        new PropertyMetadata(true));
        
        [HideFromDocumentation]
        public static readonly DependencyProperty PageVisibleProperty = DependencyProperty.Register(nameof(PageVisible), typeof(bool), typeof(Pagination),
        new PropertyMetadata(true));
        
        [HideFromDocumentation]
        public static readonly DependencyProperty CaretsVisibleProperty = DependencyProperty.Register(nameof(CaretsVisible), typeof(bool), typeof(Pagination),
        new PropertyMetadata(true));
        
        [HideFromDocumentation]
        public static readonly DependencyProperty PagingVisibleProperty = DependencyProperty.Register(nameof(PagingVisible), typeof(bool), typeof(Pagination),
        new PropertyMetadata(true));
        
        /// <summary>
        /// Defaults to "Showing"; nothing in this code-behind reads it.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ShowingTextProperty = DependencyProperty.Register(nameof(ShowingText), typeof(string), typeof(Pagination),
        new PropertyMetadata("Showing"));

        /// <summary>
        /// Defaults to "Items per page"; it also becomes the title of the items-per-page pop-up
        /// when ShowItemsPerPageCommand runs.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ItemsPerPageTextProperty = DependencyProperty.Register(nameof(ItemsPerPageText), typeof(string), typeof(Pagination),
        new PropertyMetadata("Items per page"));

        [HideFromDocumentation]
        public static readonly DependencyProperty PageTextProperty = DependencyProperty.Register(nameof(PageText), typeof(string), typeof(Pagination),
        new PropertyMetadata("Page"));

        /// <summary>
        /// Defaults to "Go to page"; it is passed as the title of the go-to-page pop-up.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty GoToPageTextProperty = DependencyProperty.Register(nameof(GoToPageText), typeof(string), typeof(Pagination),
        new PropertyMetadata("Go to page"));
        
        /// <summary>
        /// Has no default, so it stays null until a consumer sets it; it is handed to the
        /// items-per-page pop-up as that window's option list.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ItemsPerPageOptionsProperty = DependencyProperty.Register(nameof(ItemsPerPageOptions), typeof(List<int>), typeof(Pagination));
        
        /// <summary>
        /// This and the other three command properties are assigned once, in the constructor;
        /// replacing them from outside swaps out the built-in behaviour.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ShowItemsPerPageCommandProperty = DependencyProperty.Register(nameof(ShowItemsPerPageCommand), typeof(Command), typeof(Pagination));
        
        [HideFromDocumentation]
        public static readonly DependencyProperty ShowGoToPageCommandProperty = DependencyProperty.Register(nameof(ShowGoToPageCommand), typeof(Command), typeof(Pagination));
        
        [HideFromDocumentation]
        public static readonly DependencyProperty PrevCommandProperty = DependencyProperty.Register(nameof(PrevCommand), typeof(Command), typeof(Pagination));

        [HideFromDocumentation]
        public static readonly DependencyProperty NextCommandProperty = DependencyProperty.Register(nameof(NextCommand), typeof(Command), typeof(Pagination));

        /// <summary>
        /// Defaults to 10, but the view model only receives a value after the user picks a size in
        /// the pop-up; the property also sets which option is preselected there.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ItemsPerPageProperty = DependencyProperty.Register(nameof(ItemsPerPage), typeof(int), typeof(Pagination), 
        new PropertyMetadata(10));
        
        /// <summary>
        /// Gets/Sets if the text showing for the control is visible or not.
        /// </summary>
        /// <value>If the text showing for the control is visible or not.</value>
        public bool ShowingVisible
        {
            get => (bool)GetValue(ShowingVisibleProperty);
            set => SetValue(ShowingVisibleProperty, value);
        }

        public bool PageVisible
        {
            get => (bool)GetValue(PageVisibleProperty);
            set => SetValue(PageVisibleProperty, value);
        }

        public bool CaretsVisible
        {
            get => (bool)GetValue(CaretsVisibleProperty);
            set => SetValue(CaretsVisibleProperty, value);
        }

        public bool PagingVisible
        {
            get => (bool)GetValue(PagingVisibleProperty);
            set => SetValue(PagingVisibleProperty, value);
        }
        
        /// <summary>
        /// Gets or sets to text displayed to the left of the items per page dropdown
        /// button, and to the right of the go to page dropdown button.
        /// The default value is “Showing”.
        /// </summary>
        /// <value>The text displayed to the left and right of the pagination.</value>
        public string ShowingText
        {
            get => (string)GetValue(ShowingTextProperty);
            set => SetValue(ShowingTextProperty, value);
        }
        
        /// <summary>
        /// Gets or sets to text displayed to the left of the items per page dropdown,
        /// and to the right of the go to page dropdown.
        /// The default value is “Items per page”.
        /// </summary>
        /// <value>The text displayed to the left of the items per page and go to page dropdowns.</value>
        public string ItemsPerPageText
        {
            get => (string)GetValue(ItemsPerPageTextProperty);
            set => SetValue(ItemsPerPageTextProperty, value);
        }

        /// <summary>
        /// Gets or sets to text displayed to the right of the items per page dropdown,
        /// and to the left of the go to page dropdown.
        /// The default value is “Page”.
        /// </summary>
        /// <value>The text displayed to the left of the items per page and go to page dropdowns.</value>
        public string PageText
        {
            get => (string)GetValue(PageTextProperty);
            set => SetValue(PageTextProperty, value);
        }

        /// <summary>
        /// Gets or sets to text displayed on top of the 'Go to page' dropdown
        /// button.
        /// The default value is “Go to page”.
        /// </summary>
        /// <value>The text displayed on top of the 'Go to page' dropdown button.</value>
        public string GoToPageText
        {
            get => (string)GetValue(GoToPageTextProperty);
            set => SetValue(GoToPageTextProperty, value);
        }
        
        /// <summary>
        /// Stores a option of values that represents number of items per page
        /// values the user can select and display in each grid.
        /// </summary>
        /// <value>The available values for how many items to display per page.</value>
        public List<int> ItemsPerPageOptions
        {
            get => (List<int>)GetValue(ItemsPerPageOptionsProperty);
            set => SetValue(ItemsPerPageOptionsProperty, value);
        }
        
        public Command ShowItemsPerPageCommand
        {
            get => (Command)GetValue(ShowItemsPerPageCommandProperty);
            set => SetValue(ShowItemsPerPageCommandProperty, value);
        }
        
        public Command ShowGoToPageCommand
        {
            get => (Command)GetValue(ShowGoToPageCommandProperty);
            set => SetValue(ShowGoToPageCommandProperty, value);
        }

        public Command PrevCommand
        {
            get => (Command)GetValue(PrevCommandProperty);
            set => SetValue(PrevCommandProperty, value);
        }

        public Command NextCommand
        {
            get => (Command)GetValue(NextCommandProperty);
            set => SetValue(NextCommandProperty, value);
        }

        public int ItemsPerPage
        {
            get => (int)GetValue(ItemsPerPageProperty);
            set => SetValue(ItemsPerPageProperty, value);
        }
        
        /// <summary>
        /// InitializeComponent must run first so that the FindName calls made later can locate the
        /// named buttons and the ButtonPanel.
        /// </summary>
        public Pagination()
        {
            InitializeComponent();
            
            // Prev can run only when DataContext is a paging view model that is past page 1; for
            // example, CurrentPage 1 disables it and CurrentPage 2 enables it.
            PrevCommand = new Command
            {
                ExecuteMethod = _ =>
                {
                    IPagingCollectionView vm = DataContext as IPagingCollectionView;
                    vm.MoveToPreviousPage();
                },
                CanExecuteMethod = _ =>
                {
                    IPagingCollectionView vm = DataContext as IPagingCollectionView;
                    if (vm != null && vm.CurrentPage > 1)
                    {
                        return true;
                    }
                    return false;
                }
            };
            // Next can run while CurrentPage is below PageCount; for example, page 4 of 5 enables
            // it and page 5 of 5 disables it. Without a paging view model it stays disabled.
            NextCommand = new Command
            {
                ExecuteMethod = _ =>
                {
                    IPagingCollectionView vm = DataContext as IPagingCollectionView;
                    vm.MoveToNextPage();
                },
                CanExecuteMethod = _ =>
                {
                    IPagingCollectionView vm = DataContext as IPagingCollectionView;
                    if (vm != null && vm.CurrentPage < vm.PageCount)
                    {
                        return true;
                    }
                    return false;
                }
            };

            ShowGoToPageCommand = new Command
            {
                ExecuteMethod = _ =>
                {
                    ((System.Windows.Controls.Button)FindName("ShowGoToPageButton")).Tag = true;
                    
                    // The current page and page count are handed to the dialog, where they bound
                    // which numbers it accepts.
                    IPagingCollectionView vm = DataContext as IPagingCollectionView;

                    PaginationShowGoToPageModal dialog = new PaginationShowGoToPageModal(ShowGoToPageCallback)
                    {
                        TitleText = GoToPageText,
                        OriginalPage = vm.CurrentPage,
                        MaxPage = vm.PageCount,
                        // Position modal
                        Owner = Application.Current.MainWindow,
                        WindowStartupLocation = WindowStartupLocation.Manual
                    };
                    
                    // EnsureHandle creates the dialog's HWND before Show, so a composition target
                    // already exists whose TransformFromDevice converts the cursor's device-pixel
                    // position into WPF units.
                    WindowInteropHelper helper = new WindowInteropHelper(dialog);
                    Matrix transform = HwndSource.FromHwnd(helper.EnsureHandle()).CompositionTarget.TransformFromDevice;
                    System.Windows.Point mouse = transform.Transform(GetMousePositionWindowsForms());
                    // Places the pop-up 50 units left of the cursor and 20 below it; the dialog's
                    // Loaded handler may later move it above the cursor instead.
                    dialog.Left = mouse.X - 50;
                    dialog.Top = mouse.Y + 20;
                    dialog.Show();
                }
            };

            ShowItemsPerPageCommand = new Command
            {
                ExecuteMethod = _ =>
                {
                    ((System.Windows.Controls.Button)FindName("ShowItemsPerPageButton")).Tag = true;
                    
                    // The current ItemsPerPage is preselected; the positioning steps after this
                    // mirror those of the go-to-page command.
                    PaginationShowItemsPerPageModal dialog = new PaginationShowItemsPerPageModal(ShowItemsPerPageCallback)
                    {
                        TitleText = ItemsPerPageText,
                        ItemsPerPageOptions = ItemsPerPageOptions,
                        SelectedItem = ItemsPerPage,
                        // Position modal.
                        Owner = Application.Current.MainWindow,
                        WindowStartupLocation = WindowStartupLocation.Manual
                    };

                    WindowInteropHelper helper = new WindowInteropHelper(dialog);
                    Matrix transform = HwndSource.FromHwnd(helper.EnsureHandle()).CompositionTarget.TransformFromDevice;
                    System.Windows.Point mouse = transform.Transform(GetMousePositionWindowsForms());
                    dialog.Left = mouse.X - 50;
                    dialog.Top = mouse.Y + 20;
                    dialog.Show();
                }
            };
        }

        /// <summary>
        /// Runs only when the go-to-page window closes with a confirmed page. It clears the Tag set
        /// when the window opened, moves the view model to that page and takes focus back.
        /// </summary>
        private void ShowGoToPageCallback(int obj)
        {
            ((System.Windows.Controls.Button)FindName("ShowGoToPageButton")).Tag = false;
            
            IPagingCollectionView vm = DataContext as IPagingCollectionView;
            vm.MoveToPage(obj);

            Focus();
        }

        /// <summary>
        /// Runs on every close of the items-per-page window, with that window's SelectedItem. The
        /// value is stored here first, so the next pop-up preselects it, and then pushed to the
        /// view model.
        /// </summary>
        private void ShowItemsPerPageCallback(int obj)
        {
            ((System.Windows.Controls.Button)FindName("ShowItemsPerPageButton")).Tag = false;
            
            ItemsPerPage = obj;
            IPagingCollectionView vm = DataContext as IPagingCollectionView;
            vm.ItemsPerPage = ItemsPerPage;
            
            Focus();
        }
        
        /// <summary>
        /// Builds the page buttons once the template is applied. If DataContext is not yet a paging
        /// view model, this does nothing and a later RecreatePagination or PaginationChanged call
        /// is needed.
        /// </summary>
        [HideFromDocumentation]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            RecreatePagination();
        }

        /// <summary>
        /// Rebuilds every button from scratch on each call, so repeated calls never stack up
        /// buttons. With more than nine pages the panel always ends up with exactly nine children.
        /// </summary>
        [HideFromDocumentation]
        public void RecreatePagination()
        {
            IPagingCollectionView vm = DataContext as IPagingCollectionView;
            StackPanel buttonPanel = FindName("ButtonPanel") as StackPanel;

            // Without the panel or a paging view model there is nothing to draw, and the returns
            // happen before Clear, so any old buttons stay in place.
            if (buttonPanel == null || vm == null)
            {
                return;
            }

            buttonPanel.Children.Clear();

            var addLeftEllipses = true;
            var addRightEllipses = true;
            var pageNumberList = new List<int>();

            // Up to nine pages fit outright, so every page gets a button and no ellipsis is drawn;
            // a PageCount of 0 leaves the panel empty.
            if (vm.PageCount <= 9)
            {
                for (var i = 1; i <= vm.PageCount; i++)
                {
                    pageNumberList.Add(i);
                }
                
                addLeftEllipses = false;
                addRightEllipses = false;
            }
            else
            {
                // Determine left / right bounds
                var left = 0;
                var right = 0;
                
                // Near the start (CurrentPage 1 to 5), pages 1 to 7 are shown, then an ellipsis
                // and the last page; for example, page 3 of 20 gives 1 2 3 4 5 6 7 ... 20.
                if (vm.CurrentPage < 6)
                {
                    left = 1;
                    right = 7;
                    
                    addLeftEllipses = false;
                    addRightEllipses = true;   
                }
                else if ((vm.PageCount - vm.CurrentPage) < 6)
                {
                    // Within five pages of the end, page 1 and an ellipsis come first, then the
                    // last seven pages; for example, page 17 of 20 (20-17=3) gives 1 ... 14 15 16
                    // 17 18 19 20.
                    left = vm.PageCount - 6;
                    right = vm.PageCount;
                    
                    addLeftEllipses = true;
                    addRightEllipses = false;
                }
                else
                {
                    // Otherwise a five-page window is centred on the current page and framed by
                    // ellipses; for example, page 10 of 20 gives 1 ... 8 9 10 11 12 ... 20.
                    left = vm.CurrentPage - 2;
                    right = vm.CurrentPage + 2;
                    
                    addLeftEllipses = true;
                    addRightEllipses = true;
                }
                
                // The range is inclusive at both ends, so seven pages come from the edge branches
                // and five from the middle branch.
                for (var i = left; i <= right; ++i)
                {
                    pageNumberList.Add(i);
                }
            }

            // Now draw them
            if (addLeftEllipses)
            {
                // Page 1 Button
                buttonPanel.Children.Add(new PaginationButton()
                {
                    PageNumber = 1,
                    ShowHandCursor = vm.CurrentPage != 1,
                    Content = "1",
                    Command = new Command()
                    {
                        ExecuteMethod = o =>
                        {
                            // A separate page-1 button is needed because, whenever a left ellipsis
                            // is drawn, the windowed range starts at page 4 or later.
                            vm.MoveToPage(1);
                        },
                        CanExecuteMethod = _ =>
                        {
                            return true;
                        }
                    }
                });

                // Ellipses
                buttonPanel.Children.Add(new PaginationButton()
                {
                    PageNumber = -1,
                    IsClickable = false,
                    ShowHandCursor = false,
                    Content = "...",
                    Command = new Command()
                    {
                        ExecuteMethod = _ =>
                        {
                        },
                        CanExecuteMethod = page =>
                        {
                            // The placeholder reports that it can run, but its execute body is
                            // empty, so clicking it changes nothing.
                            return true;
                        }
                    }
                });
                
                

            }

            for (var i = 0; i < pageNumberList.Count; i++)
            {
                // Each button's lambda captures this per-iteration local; capturing the shared for
                // variable i would instead leave every button with its final value.
                var page = pageNumberList[i];
                // The current page's button gets no hand cursor, yet its command still calls
                // MoveToPage for the page already shown.
                buttonPanel.Children.Add(new PaginationButton()
                {
                    PageNumber = page,
                    ShowHandCursor = vm.CurrentPage != page,
                    Content = page.ToString(),
                    Command = new Command()
                    {
                        ExecuteMethod = o =>
                        {
                            vm.MoveToPage(page);
                        },
                        CanExecuteMethod = _ =>
                        {
                            return true;
                        }
                    }
                });
            }
            
            // The right ellipsis and the last-page button mirror the left pair and are drawn only
            // when the window stops short of the last page.
            if (addRightEllipses)
            {
                // Ellipses
                buttonPanel.Children.Add(new PaginationButton()
                {
                    PageNumber = -1,
                    IsClickable = false,
                    ShowHandCursor = false,
                    Content = "...",
                    Command = new Command()
                    {
                        ExecuteMethod = _ =>
                        {
                        },
                        CanExecuteMethod = _ =>
                        {
                            return true;
                        }
                    }
                });

                // Last page Button
                buttonPanel.Children.Add(new PaginationButton()
                {
                    PageNumber = vm.PageCount,
                    ShowHandCursor = vm.CurrentPage != vm.PageCount,
                    Content = vm.PageCount,
                    Command = new Command()
                    {
                        ExecuteMethod = o =>
                        {
                            // PageCount is read when the button is clicked, not when it is built.
                            vm.MoveToPage(vm.PageCount);
                        },
                        CanExecuteMethod = _ =>
                        {
                            return true;
                        }
                    }
                });
            }
            
            // Zeroes the margin of whichever button ends up last; the count check avoids indexing
            // into an empty panel.
            if (buttonPanel.Children.Count > 0)
            {
                ((PaginationButton) buttonPanel.Children[buttonPanel.Children.Count-1]).Margin = new Thickness(0);
            }

            // The current page may have changed, so Prev and Next re-evaluate their CanExecute
            // against the new CurrentPage.
            NextCommand.RaiseCanExecuteChanged();
            PrevCommand.RaiseCanExecuteChanged();
        }
        
        /// <summary>
        ///  Used to convert the mouse position to be used with the
        ///  WPF Window
        /// </summary>
        private System.Windows.Point GetMousePositionWindowsForms() {
            // Windows Forms reports the cursor in screen device pixels; this only repackages it as
            // a WPF Point, and the callers convert the units with TransformFromDevice.
            System.Drawing.Point point = System.Windows.Forms.Control.MousePosition;
            return new System.Windows.Point(point.X, point.Y);
        }
        
        /// <summary>
        /// Forces the pagination to recreate itself.
        /// </summary>
        [HideFromDocumentation]
        public void PaginationChanged()
        {
            // Delegates to RecreatePagination, so it likewise does nothing until both the panel
            // and a paging view model are available.
            RecreatePagination();
        }
    }
}
