/*
 * Sizes the monitor row (row 2) of a vertical content grid in three ways: collapsed, half or full
 * height chosen from header buttons, or left at whatever height the user dragged a splitter to.
 * minimize_click_cnt holds the chosen preset, and resizing_monitor_height, set when a splitter
 * drag ends, stops the presets from being applied until a header button clears it. Every render
 * size change reapplies the preset and caps the row's MaxHeight. The get and set height methods
 * are handed to a shared helper so other code can read or change the panel height. Tooltips are
 * refreshed on language changes, and titles from the event aggregator go into the monitor title
 * text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Events;
using Core.Utils;

namespace Core.UserControls.Shell.MainArea.View
{
    /// <summary>
    /// Interaction logic for MainAreaView.xaml
    /// </summary>
    public partial class MainAreaView : UserControl, IDisposable
    {
        #region Fields
        /// <summary>
        /// Captured from the row's actual height when a splitter drag ends and on each size change.
        /// </summary>
        double previous_monitor_height = 22;
        /// <summary>
        /// While true, SetSplitterPosition does nothing and OnRenderSizeChanged only shrinks the
        /// row to fit instead of applying a preset.
        /// </summary>
        bool resizing_monitor_height;
        bool disposed = false;
        /// <summary>
        /// Preset index: 0 is a 27-pixel collapsed row, 1 is half of (ActualHeight - 36) and 2 is
        /// all of it.
        /// </summary>
        int minimize_click_cnt = 0;
        #endregion
        #region Constructors
        public MainAreaView()
        {
            InitializeComponent();
            // Detaching on Unload as well as in Dispose keeps the shared localization object from
            // holding this view through its handler.
            this.Unloaded += (o, ev) =>
            {
                InstanceContainer.Localization.LanguageChanging -= Instance_LanguageChanging;
            };
            // These delegates are stored on a shared container, so the view constructed last
            // becomes the one that other code resizes.
            MainViewHelper mainHelper = new MainViewHelper();
            mainHelper.GetMonitorHeight = GetMonitorHeight;
            mainHelper.SetMonitorHeight = SetMonitorHeight;
            InstanceContainer.MonitorHelper = mainHelper;
            InstanceContainer.Localization.LanguageChanging += Instance_LanguageChanging;
            IEventAggregator eventAggregatorRegion = InstanceContainer.EventAggregator;
            // Without an aggregator, the monitor title text is never updated.
            if (eventAggregatorRegion != null)
            {
                eventAggregatorRegion.GetEvent<MonitorTitleUpdated>().Subscribe((Title) =>
                {
                    MonitorWindowTitle.Text = Title;
                });
            }
        }
        #endregion
        #region Destructors
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // When disposing is false, the language handler is not detached.
                if (disposing)
                {
                    InstanceContainer.Localization.LanguageChanging -= Instance_LanguageChanging;
                }
                this.disposed = true;
            }
        }
        #endregion
        #region Delegates
        #endregion
        #region Method

        /// <summary>
        /// In drag mode, a control shorter than the monitor row gets its row cut to what is left
        /// after rows 0 and 1. For example, rows of 40 and 30 with a new height of 100 leave 30,
        /// and a negative remainder becomes 0.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            double containerHeight;
            Size size;
            if (resizing_monitor_height)
            {
                size = sizeInfo.NewSize;
                if (size.Height < _1st_vertical_content_grid.RowDefinitions[2].Height.Value)
                {
                    size = sizeInfo.NewSize;
                    double remaining_height = size.Height - (_1st_vertical_content_grid.RowDefinitions[0].Height.Value + _1st_vertical_content_grid.RowDefinitions[1].Height.Value);
                    this._1st_vertical_content_grid.RowDefinitions[2].Height = remaining_height >= 0 ? new GridLength(remaining_height) : new GridLength(0);
                }
            }
            SetSplitterPosition(minimize_click_cnt);
            containerHeight = _1st_vertical_content_grid.ActualHeight - 36;
            // Keeps 36 pixels of the grid free for other rows, with a floor of 0.
            this._1st_vertical_content_grid.RowDefinitions[2].MaxHeight = containerHeight >= 0 ? containerHeight : 0;
        }

        /// <summary>
        /// For an ActualHeight of 536, position 1 gives 250 and position 2 gives 500. Any other
        /// value leaves the row unchanged.
        /// </summary>
        private void SetSplitterPosition(int position)
        {
            if (resizing_monitor_height)
            {
                return;
            }
            switch (position)
            {
                case 0:
                    {
                        this._1st_vertical_content_grid.RowDefinitions[2].Height = new GridLength(27);
                    }
                    break;
                case 1:
                    {
                        this._1st_vertical_content_grid.RowDefinitions[2].Height = new GridLength((this.ActualHeight - 36) / 2);
                    }
                    break;
                case 2:
                    {
                        this._1st_vertical_content_grid.RowDefinitions[2].Height = new GridLength(this.ActualHeight - 36);
                    }
                    break;
            }
        }

        private double GetMonitorHeight()
        {
            return this._1st_vertical_content_grid.RowDefinitions[2].ActualHeight;
        }

        /// <summary>
        /// Fires when the mouse is released on the splitter and switches to drag mode, so later
        /// resizes keep the dragged height instead of snapping back to a preset.
        /// </summary>
        private void GridSplitter_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            previous_monitor_height = GetMonitorHeight();
            resizing_monitor_height = true;
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            previous_monitor_height = GetMonitorHeight();
        }

        private void Instance_LanguageChanging(object sender, Lib.Events.LanguageChangedEventArgs e)
        {
            InitialTooltip();
        }

        private void Monitor_tab_header_button_Click(object sender, RoutedEventArgs e)
        {
            resizing_monitor_height = false;
            minimize_click_cnt = 0;
            SetSplitterPosition(minimize_click_cnt);
        }

        private void Monitor_tab_header_button_restore_Click(object sender, RoutedEventArgs e)
        {
            resizing_monitor_height = false;
            minimize_click_cnt = 2;
            SetSplitterPosition(minimize_click_cnt);
        }

        /// <summary>
        /// Steps through the presets 0, 1, 2 and back to 0, leaving drag mode first so the preset
        /// is applied.
        /// </summary>
        private void Monitor_tab_header_button_slash_Click(object sender, RoutedEventArgs e)
        {
            resizing_monitor_height = false;
            if (minimize_click_cnt == 2)
            {
                minimize_click_cnt = 0;
            }
            else
            {
                minimize_click_cnt++;
            }
            SetSplitterPosition(minimize_click_cnt);
        }

        private void SetMonitorHeight(double height)
        {
            // Sets a fixed pixel height directly and does not check the drag state.
            this._1st_vertical_content_grid.RowDefinitions[2].Height = new GridLength(height);
        }

        private void InitialTooltip()
        {
            Monitor_tab_header_button.ToolTip = InstanceContainer.Localization.GetTranslation(this, nameof(Monitor_tab_header_button));
            // Each twin button copies the tooltip of its partner, so one translation lookup serves
            // both.
            Monitor_tab_header_button1.ToolTip = Monitor_tab_header_button.ToolTip;
            Monitor_tab_header_button_restore.ToolTip = InstanceContainer.Localization.GetTranslation(this, nameof(Monitor_tab_header_button_restore));
            Monitor_tab_header_button_restore1.ToolTip = Monitor_tab_header_button_restore.ToolTip;
            Monitor_tab_header_button_slash.ToolTip = InstanceContainer.Localization.GetTranslation(this, nameof(Monitor_tab_header_button_slash));
            Monitor_tab_header_button_slash2.ToolTip = Monitor_tab_header_button_slash.ToolTip;
        }

        /// <summary>
        /// Jumps straight to the half-height preset.
        /// </summary>
        private void Monitor_tab_header_button_slash_Click_1(object sender, RoutedEventArgs e)
        {
            resizing_monitor_height = false;
            minimize_click_cnt = 1;
            SetSplitterPosition(minimize_click_cnt);
        }
        #endregion
    }
}
