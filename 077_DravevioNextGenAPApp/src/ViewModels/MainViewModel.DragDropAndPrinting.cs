/*
 * Handles drag-and-drop queries, the pendant's Start and Stop buttons, maximize changes and
 * sequence-state deletion, and builds printed pages of the active sequence diagram. Each handler
 * that takes a device-tagged message first passes its channel and drive node to IsCorrectDevice
 * and returns early if that check fails. Drag handlers hit-test an ItemsControl at a mouse point
 * to find the view model underneath, then publish a reply through the shared Messager. Printing
 * needs an order: GetPrintContentSelection creates the settings control and seeds scaleMode,
 * ScaleChangedAction updates it, and GetVisuals reads it while GetStackPanel supplies the diagram
 * for each page. Stop saves the host's enabled flag in _wasSequenceHostEnabled, and Start reads
 * it.
 */
namespace Dravevio.NextGenAP.App.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Automation.Provider;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;
    using Dravevio.NextGenAP.App.ViewModels.Printing;
    using Dravevio.NextGenAP.App.Views.Printing;
    using Dravevio.NextGenAP.Controls.Abstract;
    using Dravevio.NextGenAP.Controls.Hosts;
    using Dravevio.NextGenAP.Controls.Messages.AppMessages;
    using Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages;
    using Dravevio.NextGenAP.Controls.SequenceElements;
    using Dravevio.NextGenAP.Core.BaseClasses;
    using Dravevio.NextGenAP.Core.Messages;
    using Dravevio.NextGenAP.Core.Messages.UserInterface;
    using Dravevio.NextGenAP.Core.Models;
    using global::Core.Lib.BaseClass;
    using global::Core.Lib.Interface;
    using Microsoft.Practices.Prism.Commands;
    using Tools.Common.Messaging;
    using Dravevio.Tools.Common.Localization;

    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        /// <summary>
        /// Maps the topmost visual at the mouse point to a view model. A hit Grid gives its
        /// DataContext, and a hit TextBlock gives the DataContext of its nearest parent Grid. A hit
        /// BaseDiagramOutputElement is matched against the Items list instead. No hit, any other
        /// visual type, or a context that is not a GroupedElementViewModel gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private GroupedElementViewModel GetHoveredGroupItem(ItemsControl diagramDefinitionView, Point mousePosition)
        {
            HitTestResult hitResultOfDiagramOutputElement = VisualTreeHelper.HitTest(diagramDefinitionView, mousePosition);

            if (hitResultOfDiagramOutputElement == null)
            {
                return null;
            }

            Grid templateGrid = hitResultOfDiagramOutputElement.VisualHit as Grid;

            if (templateGrid != null)
            {
                return templateGrid.DataContext as GroupedElementViewModel;
            }

            // Text inside an item template is hit before its Grid, so the code climbs to the
            // enclosing Grid to reach the same item context. A TextBlock with no Grid above it
            // counts as no item.
            TextBlock textBlock = hitResultOfDiagramOutputElement.VisualHit as TextBlock;

            if (textBlock != null)
            {
                templateGrid = Core.Models.FrameworkElementExtensions.GetParent<Grid>(textBlock);

                if (templateGrid != null)
                {
                    return templateGrid.DataContext as GroupedElementViewModel;
                }

                return null;
            }

            BaseDiagramOutputElement diagramOutputElement = hitResultOfDiagramOutputElement.VisualHit as BaseDiagramOutputElement;

            if (diagramOutputElement == null)
            {
                return null;
            }

            // Output elements are found by the element each view model wraps, not by DataContext.
            // The first view model whose Element equals the hit visual is returned as a
            // GroupedElementViewModel.
            foreach (object item in diagramDefinitionView.Items)
            {
                DiagramOutputElementViewModel element = item as DiagramOutputElementViewModel;

                if (element == null)
                {
                    continue;
                }

                if (object.Equals(element.Element, diagramOutputElement))
                {
                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// Handles a drop on the diagram-output shelf. GetDiagramOutput resolves the target under
        /// the drop point, and only a found target leads to a published message carrying the
        /// dropped element, the target and the drop point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FetchDiagramOutputFromShelf(FetchDiagramOutputFromShelfMessage point)
        {
            if (!this.IsCorrectDevice(point.Channel, point.DriveNode))
            {
                return;
            }

            BaseDiagramOutputElement diagramOutputElement = this.GetDiagramOutput(point.ItemsControl, point.DroppedElement, point.MousePosition, out DiagramOutputElementViewModel parentElement);

            if (diagramOutputElement == null)
            {
                return;
            }

            // The cast requires the dropped element to be a FrameworkElement.
            Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new BlockOutputDroppedToDiagramOutputShelfMessage((FrameworkElement)point.DroppedElement, diagramOutputElement, point.MousePosition));
        }

        /// <summary>
        /// Answers a drag-start query by looking up the group item under the drag's starting point.
        /// If one is found, its Element is published with the original items control and mouse
        /// event args. With no item under that point, no reply is sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FetchDraggedElement(FetchDraggedElementMessage message)
        {
            if (!this.IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }

            GroupedElementViewModel hoveredGroup = this.GetHoveredGroupItem(message.ItemsControl, message.DraggingStartingPoint);

            if (hoveredGroup == null)
            {
                return;
            }

            // The cast requires the hovered item's Element to be a BaseElement.
            Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new DraggedElementFetchedMessage(message.ItemsControl, message.MouseEventArgs, (BaseElement)hoveredGroup.Element));
        }

        /// <summary>
        /// Copies the maximized flag only for messages aimed at this view model's channel and drive
        /// node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnIsMaximizedChanged(IsMaximizedChangedMessage message)
        {
            if (!this.IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }

            this.IsMaximized = message.IsMaximized;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHandleButtonPendantStartButtonMessage()
        {
            // Start only restores execution if it was allowed when Stop was last pressed.
            // _wasSequenceHostEnabled holds that state.
            if (this.SequenceHost?.ActiveSequenceState == null)
            {
                return;
            }

            if (this.SequenceHost.ActiveSequenceState.SequenceHost == null)
            {
                return;
            }

            // Example: if the host was enabled when Stop was pressed, Stop saved true and disabled
            // it, so Start enables it again. If it was already disabled at Stop, false was saved
            // and Start leaves it disabled.
            if (this._wasSequenceHostEnabled)
            {
                this.SequenceHost.ActiveSequenceState.SequenceHost.IsEnabled = true;
            }
        }

        /// <summary>
        /// Both guards return without touching the saved flag when there is no active sequence
        /// state or host.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHandleButtonPendantStopButtonMessage()
        {
            if (this.SequenceHost?.ActiveSequenceState == null)
            {
                return;
            }

            if (this.SequenceHost.ActiveSequenceState.SequenceHost == null)
            {
                return;
            }

            // The flag must be read before the host is disabled. Reading it afterwards would
            // always store false, and Start could never re-enable the host.
            this._wasSequenceHostEnabled = this.SequenceHost.ActiveSequenceState.SequenceHost.IsEnabled;

            this.SequenceHost.ActiveSequenceState.SequenceHost.IsEnabled = false;
        }

        /// <summary>
        /// Asks the user to confirm with a localized Yes/No box. Only Yes publishes the result
        /// message, with the selected state and true; No publishes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteSequenceStateRequest(DeleteSequenceStateRequestMessage message)
        {
            if (!this.IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }

            if (MessageBox.Show(LocalizationManager.Instance["DeleteSequenceElementQuestionText"], LocalizationManager.Instance["DeleteSequenceElementQuestionCaption"], MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new DeleteSequenceStateResultMessage(message.SelectedSequenceState, true));
        }

        public PrintSettingsViewModel PrintSettings
        {
            get { return this.printSettingsViewModel; }
            set { this.printSettingsViewModel = value; }
        }

        /// <summary>
        /// Set as ScaleChangedAction in GetPrintContentSelection, so each scale change is stored
        /// for the next GetVisuals call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrintSettingsControlOnScaleChangedAction(PrintingScale obj)
        {
            this.scaleMode = obj;
        }

        /// <summary>
        /// Each loop pass loads a fresh page template from templateFile and fills its
        /// PrintablePageData. It then places a clipped, scrolled view of the diagram into the
        /// template's PrintableContentContentControl and moves a column x and row y across the
        /// diagram. The loop ends once pageNumber reaches columns times rows. The page total is
        /// only known at the end, so it is written into every page afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Visual> GetVisuals(Size printableArea, string templateFile, string customData)
        {
            List<Visual> result = new List<Visual>();

            int pageNumber = 0;

            bool stayInLoop = true;

            int x = 0;

            int y = 0;

            do
            {
                PrintablePageData data = new PrintablePageData();
                data.CustomInfo = customData;
                data.ReportName = LocalizationManager.Instance["MainViewModel_PrintTitle"];
                // If Version is null, nothing is added after the label, because concatenating null
                // in C# yields the label alone.
                data.DriveUserVersion = LocalizationManager.Instance["MainViewModel_UserVersion"] + Assembly.GetEntryAssembly().GetName().Version?.ToString();
                data.PrintDate = DateTime.Now;
                pageNumber += 1;
                data.PageNumber = pageNumber;
                data.IsFirstPage = false;

                // Loading the template again on each pass gives every page its own control tree,
                // so the returned pages are separate visuals.
                using (FileStream templateFileStream = new FileStream(templateFile, FileMode.Open, FileAccess.Read))
                {
                    Control pageTemplate = (Control)XamlReader.Load(templateFileStream);
                    pageTemplate.BeginInit();
                    // Width takes the area's height and height takes its width, giving a landscape
                    // page to match ForceLandscape. Example: an 800 by 1100 area gives a page 1100
                    // wide and 800 tall.
                    pageTemplate.Width = printableArea.Height;
                    pageTemplate.Height = printableArea.Width;
                    pageTemplate.DataContext = data;
                    pageTemplate.EndInit();

                    // Layout runs now so the content control's ActualWidth and ActualHeight hold
                    // real values. The page counts, clipping and scroll offsets below all use
                    // them.
                    pageTemplate.Measure(printableArea);
                    pageTemplate.Arrange(new Rect(0, 0, printableArea.Height, printableArea.Width));
                    pageTemplate.UpdateLayout();

                    ContentControl printableContentPage = pageTemplate.FindName("PrintableContentContentControl") as ContentControl;

                    // A template without the named control ends printing early. The pages built so
                    // far are returned, and their TotalPages are left unset.
                    if (printableContentPage == null)
                    {
                        return result;
                    }

                    Grid printableGrid = (Grid)this.GetStackPanel();
                    printableGrid.InvalidateMeasure();

                    // Measuring with unlimited space makes DesiredSize the diagram's full unscaled
                    // size.
                    printableGrid.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                    // The scale is a render transform, so it changes how the grid is drawn but not
                    // its DesiredSize. The size math below therefore still sees the unscaled
                    // diagram.
                    ScaleTransform scaling = new ScaleTransform(1, 1);

                    TransformGroup transformGroup = new TransformGroup();
                    transformGroup.Children.Add(scaling);

                    printableGrid.RenderTransform = transformGroup;

                    double scalePercent = 0;

                    switch (this.scaleMode)
                    {
                        case PrintingScale._25:
                            scalePercent = 0.25;
                            break;
                        case PrintingScale._50:
                            scalePercent = 0.5;
                            break;
                        case PrintingScale._75:
                            scalePercent = 0.75;
                            break;
                        // FitPage only shrinks. A 2000 by 1000 grid in a 1000 by 700 area gives
                        // min(0.5, 0.7) = 0.5. A grid smaller in both directions keeps 1 and is
                        // not enlarged.
                        case PrintingScale.FitPage:

                            if (printableGrid.DesiredSize.Width > printableContentPage.ActualWidth || printableGrid.DesiredSize.Height > printableContentPage.ActualHeight)
                            {
                                scalePercent = Math.Min(printableContentPage.ActualWidth / printableGrid.DesiredSize.Width, printableContentPage.ActualHeight / printableGrid.DesiredSize.Height);
                            }
                            else
                            {
                                scalePercent = 1;
                            }

                            break;
                        case PrintingScale.OriginalSize:
                            scalePercent = 1;
                            break;
                        default:
                            scalePercent = 1;
                            break;
                    }

                    scaling.ScaleX = scalePercent;
                    scaling.ScaleY = scalePercent;
                    scaling.CenterX = scalePercent;
                    scaling.CenterY = scalePercent;

                    StackPanel printablePanel = new StackPanel { Orientation = Orientation.Vertical };
                    printablePanel.Children.Add(printableGrid);
                    printablePanel.InvalidateMeasure();
                    printablePanel.UpdateLayout();

                    ScrollViewer viewer = new ScrollViewer();
                    viewer.Content = printablePanel;
                    viewer.Height = printableContentPage.ActualHeight;
                    viewer.Width = printableContentPage.ActualWidth;
                    viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;

                    int totalHorizontalPagesCount = 0;
                    int totalVerticalPagesCount = 0;

                    // FitPage scales the diagram to fit, so it always takes one page
                    if (this.scaleMode == PrintingScale.FitPage)
                    {
                        totalHorizontalPagesCount = 1;
                        totalVerticalPagesCount = 1;
                    }

                    else
                    {
                        // Pages per direction are the ceiling of scaled size over page area.
                        // Example: width 2500 at 0.5 in a 1000-wide area gives ceiling(1.25) = 2
                        // columns. Height 600 at 0.5 in a 700-high area gives 1 row, so 2 pages in
                        // all.
                        totalHorizontalPagesCount = (int)Math.Ceiling(printableGrid.DesiredSize.Width * scalePercent / printableContentPage.ActualWidth);
                        totalVerticalPagesCount = (int)Math.Ceiling(printableGrid.DesiredSize.Height * scalePercent / printableContentPage.ActualHeight);
                    }

                    // When a page would run past the diagram's unscaled DesiredSize, the viewer is
                    // trimmed by the excess. Example: x = 1, page width 1000, diagram 1500 wide
                    // gives 2000 - 1500 = 500, so the viewer shrinks from 1000 to 500. Rows are
                    // trimmed the same way.
                    if (x * printableContentPage.ActualWidth + printableContentPage.ActualWidth > printableGrid.DesiredSize.Width)
                    {
                        int newWidth = (int)(x * printableContentPage.ActualWidth + printableContentPage.ActualWidth - printableGrid.DesiredSize.Width);
                        viewer.Width = viewer.Width - newWidth;
                    }

                    if (y * printableContentPage.ActualHeight + printableContentPage.ActualHeight > printableGrid.DesiredSize.Height)
                    {
                        int newHeight = (int)(y * printableContentPage.ActualHeight + printableContentPage.ActualHeight - printableGrid.DesiredSize.Height);
                        viewer.Height = viewer.Height - newHeight;
                    }

                    // The offsets pick this page's slice: column x starts x page widths in, and
                    // row y starts y page heights down.
                    viewer.ScrollToHorizontalOffset(x * printableContentPage.ActualWidth);
                    viewer.ScrollToVerticalOffset(y * printableContentPage.ActualHeight);

                    printableContentPage.Content = viewer;
                    result.Add(pageTemplate);

                    // Pages advance along a row, then wrap x to 0 and move y down. For 2 by 2 the
                    // order is (0,0), (1,0), (0,1), (1,1); after the fourth page, 4 is not less
                    // than 4, so the loop stops. A total of 0 or 1 stops after the first page.
                    if (pageNumber < totalHorizontalPagesCount * totalVerticalPagesCount)
                    {
                        if (x < totalHorizontalPagesCount - 1)
                        {
                            x++;
                        }
                        else
                        {
                            x = 0;
                            if (y < totalVerticalPagesCount - 1)
                            {
                                y++;
                            }
                        }
                    }
                    else
                    {
                        stayInLoop = false;
                    }

                    // After the page is added, this page's viewer gets its scrollbars disabled and
                    // its size set to the page area divided by the scale. For example, 1000 at 0.5
                    // becomes 2000. It is then measured with unlimited space.
                    viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;

                    viewer.Width = printableContentPage.ActualWidth / scalePercent;
                    viewer.Height = printableContentPage.ActualHeight / scalePercent;

                    viewer.InvalidateMeasure();
                    viewer.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                }
            }
            while (stayInLoop);

            // pageNumber now holds the final page count, and it is copied into every page's data.
            foreach (Visual visual in result)
            {
                Control control = visual as Control;

                if (control == null)
                {
                    continue;
                }

                PrintablePageData printablePageData = control.DataContext as PrintablePageData;

                if (printablePageData == null)
                {
                    continue;
                }

                printablePageData.TotalPages = pageNumber;
            }

            return result;
        }

        /// <summary>
        /// Wraps the active sequence's DiagramHost in a new Grid, so ActiveSequenceState must be
        /// set. The first page takes the host itself, and later pages get a painted copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Visual GetStackPanel()
        {
            UIElement sequenceShowOrEdit = this.ActiveSequenceState.DiagramHost;

            Grid printableGrid = new Grid();

            // A Grid built for an earlier page still holds the visual, and a visual stands in one
            // Grid only, so a later page paints it through a brush of its measured size.
            if (VisualTreeHelper.GetParent(sequenceShowOrEdit) is Grid)
            {
                Size size = sequenceShowOrEdit.DesiredSize;
                // The absolute Viewbox spans from 0,0 to the host's measured size. The brush
                // therefore paints the host at its own size onto a Border of that same size.
                printableGrid.Children.Add(new Border { Width = size.Width, Height = size.Height, Background = new VisualBrush(sequenceShowOrEdit) { Viewbox = new Rect(size), ViewboxUnits = BrushMappingMode.Absolute } });
                return printableGrid;
            }

            printableGrid.Children.Add(sequenceShowOrEdit);
            return printableGrid;
        }

        /// <summary>
        /// GetVisuals swaps the printable area's width and height to build landscape pages to match
        /// this.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ForceLandscape()
        {
            return true;
        }

        /// <summary>
        /// Each call replaces PrintSettings with a fresh view model and returns a new control bound
        /// to it. It must run before GetVisuals so that scaleMode holds the shown scale.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControl GetPrintContentSelection()
        {
            this.PrintSettings = new PrintSettingsViewModel();

            // Refresh looks among the Buttons under the settings control's parent Grid for one
            // whose content matches the localized Clear text, ignoring case through ToUpper. It
            // raises that button's click through the UI Automation invoke pattern, as a user press
            // would. With no match, refresh does nothing. The lambda reads printSettingsControl
            // when it runs, and that field is assigned below.
            this.PrintSettings.RefreshPrintPreviewAction = delegate
            {
                Button clearButton = this.printSettingsControl.GetParent<Grid>().GetAllVisualChildrenOfType<Button>().FirstOrDefault(button => button.Content.ToString().ToUpper() == LocalizationManager.Instance["Clear"].ToUpper());

                if (clearButton != null)
                {
                    ((IInvokeProvider)new ButtonAutomationPeer(clearButton).GetPattern(PatternInterface.Invoke)).Invoke();
                }
            };

            // Scale changes in the settings control are copied into scaleMode, which GetVisuals
            // reads for each page.
            this.PrintSettings.ScaleChangedAction = this.PrintSettingsControlOnScaleChangedAction;

            this.printSettingsControl = new PrintSettingsControl();

            this.printSettingsControl.DataContext = this.PrintSettings;

            // scaleMode starts with the settings' scale, so a print without any scale change
            // still uses the shown value.
            this.scaleMode = this.PrintSettings.SelectedScale;

            return this.printSettingsControl;
        }

        /// <summary>
        /// False means no notice is shown before printing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ShowPreNotificationMessage()
        {
            return false;
        }

        /// <summary>
        /// No progress control is supplied for printing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControl GetPrintProgressControl()
        {
            return null;
        }

        /// <summary>
        /// Both flags have fixed values and their setters discard input, so they always read false
        /// and true.
        /// </summary>
        public bool HasPrePrintNotification
        {
            get { return false; }
            set { }
        }

        public bool HasContentSelection
        {
            get { return true; }
            set { }
        }

        public DelegateCommand UndoCommand
        {
            get { return this._undoCommand; }
            set { this._undoCommand = value; }
        }

        public DelegateCommand RedoCommand
        {
            get { return this._redoCommand; }
            set { this._redoCommand = value; }
        }

        public SequenceHost SequenceHost
        {
            get { return this.sequenceHost; }
            set { this.sequenceHost = value; }
        }

        /// <summary>
        /// Wraps a loaded host in a new SequenceStateElement with Order 0 and makes it the
        /// BaseState, replacing any earlier one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSequenceHostLoaded(SequenceHost host)
        {
            SequenceStateElement sequenceStateElement = new SequenceStateElement { SequenceHost = host, Order = 0 };
            this.BaseState = sequenceStateElement;
        }
    }
}
