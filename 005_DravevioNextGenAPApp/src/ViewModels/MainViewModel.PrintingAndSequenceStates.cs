using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Controls.UserControls;
using Enumerations;
using Dravevio.NextGenAP.Core.Interfaces;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Core.Services;
using Dravevio.NextGenAP.Core.Utilities;
using Dravevio.NextGenAP.App.ViewModels.Printing;
using Dravevio.NextGenAP.App.Views.Printing;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Logger;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.LegacyModels;
using System.Windows;
using System.Windows.Markup;
using Point = System.Windows.Point;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;
using Dravevio.NextGenAP.Core.Converters;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        #region Public properties

        public PrintSettingsViewModel PrintSettings
        {
            get { return L1nq3W0xM0; }
            set { L1nq3W0xM0 = value; }
        }

        private void OnScaleChanged(PrintingScale s)
        {
            hnjqRT4UIU = s;
        }

        public List<System.Windows.Media.Visual> GetVisuals(System.Windows.Size printableArea, string templateFile, string customData)
        {
            //This method constructs all the pages that will be printed, and returns them as a list since there may be more than one page.
            List<System.Windows.Media.Visual> visuals = new List<System.Windows.Media.Visual>();

            int pageCount = 0;
            bool gatheringVisuals = true;
            int currentX = 0, currentY = 0;

            do
            {
                var pageData = new PrintablePageData();
                pageData.CustomInfo = customData;
                pageData.ReportName = EventLogger.Base.LaguageGuide.TaggedMessages[4618];
                pageData.DriveUserVersion = EventLogger.Base.LaguageGuide.TaggedMessages[4662] + System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
                pageData.PrintDate = DateTime.Now;

                pageCount++;

                //Page numbers start at 1, not 0
                pageData.PageNumber = pageCount;

                pageData.IsFirstPage = false;

                using (FileStream templateStream = new FileStream(templateFile, FileMode.Open, FileAccess.Read))
                {
                    //This cast is based on the assumption that if the stream is valid at all, then the root element is some type of Control.
                    Control page = (Control)XamlReader.Load(templateStream);

                    page.BeginInit();
                    // Width and height are swapped on purpose: the page is laid out in landscape,
                    // so the template's width takes the printable area's height, and its height
                    // takes the printable area's width.
                    page.Width = printableArea.Height;
                    page.Height = printableArea.Width;
                    page.DataContext = pageData;
                    page.EndInit();
                    page.Measure(printableArea);
                    page.Arrange(new Rect(0, 0, printableArea.Height, printableArea.Width));
                    page.UpdateLayout();

                    // ... use the scale control as scope. This will retrieve the name even if it is not the template root node.
                    var scaleControl = page.FindName("ScaleControl") as ContentControl;
                    if (scaleControl == null)
                    {
                        // If the template has no element named "ScaleControl", the loop ends at
                        // once and returns only the pages built so far, and TotalPages is never
                        // set on them.
                        return visuals;
                    }

                    // ... make a control to fit all of the elements that may be in the diagram at once ...
                    var diagramControl = (Grid)CreateDiagramElement();
                    diagramControl.InvalidateMeasure();

                    //... use grid to normalize coordinate system ...
                    diagramControl.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));

                    //This is how we scale the diagram while maintaining aspect ratio
                    var scaleForDiagram = new ScaleTransform(1, 1);
                    var transform = new TransformGroup();
                    transform.Children.Add(scaleForDiagram);
                    diagramControl.RenderTransform = transform;

                    double scaleFactor = 0;
                    switch (this.hnjqRT4UIU)
                    {
                        case PrintingScale._25:
                            scaleFactor = 0.25;
                            break;
                        case PrintingScale._50:
                            scaleFactor = 0.50;
                            break;
                        case PrintingScale._75:
                            scaleFactor = 0.75;
                            break;
                        case PrintingScale.FitPage:
                            // FitPage only shrinks and never enlarges. A 2000 by 1000 diagram in a
                            // 1000 by 800 scale area gives Math.Min(0.5, 0.8) = 0.5, while a
                            // diagram smaller than the area keeps a factor of 1.
                            if (diagramControl.DesiredSize.Width > scaleControl.ActualWidth ||
                                diagramControl.DesiredSize.Height > scaleControl.ActualHeight)
                            {
                                scaleFactor = Math.Min(scaleControl.ActualWidth / diagramControl.DesiredSize.Width,
                                    scaleControl.ActualHeight / diagramControl.DesiredSize.Height);
                            }
                            else
                            {
                                scaleFactor = 1;
                            }
                            break;
                        case PrintingScale.OriginalSize:
                            scaleFactor = 1;
                            break;
                        default:
                            scaleFactor = 1;
                            break;
                    }

                    scaleForDiagram.ScaleX = scaleFactor;
                    scaleForDiagram.ScaleY = scaleFactor;
                    scaleForDiagram.CenterX = scaleFactor;
                    scaleForDiagram.CenterY = scaleFactor;

                    var stackPanel = new StackPanel { Orientation = Orientation.Vertical };
                    stackPanel.Children.Add(diagramControl);
                    stackPanel.InvalidateMeasure();
                    stackPanel.UpdateLayout();

                    var diagramScrollViewer = new ScrollViewer();
                    diagramScrollViewer.Content = stackPanel;
                    diagramScrollViewer.Height = scaleControl.ActualHeight;
                    diagramScrollViewer.Width = scaleControl.ActualWidth;

                    diagramScrollViewer.HorizontalScrollBarVisibility =
                        System.Windows.Controls.ScrollBarVisibility.Hidden;
                    diagramScrollViewer.VerticalScrollBarVisibility =
                        System.Windows.Controls.ScrollBarVisibility.Hidden;

                    //Determine the number of horizontal pages needed for this diagram at this scale
                    int pagesAcross = 0, pagesDown = 0;
                    // At PrintingScale.FitPage the diagram is scaled to fit, so it is printed on
                    // exactly one page. Every other scale computes the page grid from the scaled
                    // size.
                    if (this.hnjqRT4UIU == PrintingScale.FitPage)
                    {
                        pagesAcross = 1;
                        pagesDown = 1;
                    }
                    else
                    {
                        // For example, a 3000 wide diagram at 0.5 in a 1000 wide area needs
                        // Ceiling(1500 / 1000) = 2 pages across. The same rule applied to height
                        // gives pagesDown.
                        pagesAcross = (int)Math.Ceiling(diagramControl.DesiredSize.Width * scaleFactor / scaleControl.ActualWidth);
                        pagesDown = (int)Math.Ceiling(diagramControl.DesiredSize.Height * scaleFactor / scaleControl.ActualHeight);
                    }

                    //If this image does not require the full width of the print-able space for the last horizontal page, trim it.
                    if (((currentX * scaleControl.ActualWidth) + scaleControl.ActualWidth) >
                        diagramControl.DesiredSize.Width)
                    {
                        var trimWidth = (int)(((currentX * scaleControl.ActualWidth) + scaleControl.ActualWidth) -
                                                    diagramControl.DesiredSize.Width);
                        diagramScrollViewer.Width = diagramScrollViewer.Width - trimWidth;
                    }

                    //If this image does not require the full height of the print-able space for the last vertical page, trim it.
                    if (((currentY * scaleControl.ActualHeight) + scaleControl.ActualHeight) >
                        diagramControl.DesiredSize.Height)
                    {
                        var trimHeight = (int)(((currentY * scaleControl.ActualHeight) + scaleControl.ActualHeight) -
                                                    diagramControl.DesiredSize.Height);
                        diagramScrollViewer.Height = diagramScrollViewer.Height - trimHeight;
                    }

                    // Offsets are whole scale-area widths and heights, so page (currentX,
                    // currentY) shows the tile starting at currentX * ActualWidth, currentY *
                    // ActualHeight.
                    diagramScrollViewer.ScrollToHorizontalOffset(currentX * scaleControl.ActualWidth);
                    diagramScrollViewer.ScrollToVerticalOffset(currentY * scaleControl.ActualHeight);

                    // ... add the diagram element to the ScaleControl for print ...
                    scaleControl.Content = diagramScrollViewer;

                    //Add This Page to the visuals list so it will be included in the print set
                    visuals.Add(page);

                    //This segment decides if another page is necessary, and if so, what data to use for it.
                    //If more than one page is required (or multiple pages across and down), then the scroll amounts need to be maintained for each smaller page.
                    //To do this with a scrollable canvas...
                    //X * (variable block width) + (Variable Block Width) - (Total Drawing Width)
                    //First, how many blocks have we already scrolled past?
                    //If one block is already scrolled off screen and more are needed...
                    if ((pageCount) < (pagesAcross * pagesDown))
                    {
                        //More pages are needed, so increment the X ratio if needed
                        if (currentX < (pagesAcross - 1))
                        {
                            currentX++;
                        }
                        else
                        {
                            //If there is no more space going horizontally, go down
                            currentX = 0;

                            // On the last row currentY is left unchanged. The pageCount test above
                            // still ends the loop, so no extra row is produced.
                            if (currentY < (pagesDown - 1))
                            {
                                currentY++;
                            }
                        }
                    }
                    else
                    {
                        gatheringVisuals = false;
                    }
                    diagramScrollViewer.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
                    diagramScrollViewer.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
                    // After the page has been added, the viewer is resized to the scale area
                    // divided by scaleFactor, so the scaled content fills the area. With a factor
                    // of 0.5 the viewer becomes twice the area's size.
                    diagramScrollViewer.Width = scaleControl.ActualWidth / scaleFactor;
                    diagramScrollViewer.Height = scaleControl.ActualHeight / scaleFactor;
                    diagramScrollViewer.InvalidateMeasure();
                    diagramScrollViewer.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));
                }
            }
            while (gatheringVisuals);

            //Total page count must be set for each page.  To do this, we have to go through the stored visuals and update them with the total page count.
            foreach (var item in visuals)
            {
                var page = item as Control;
                if (page != null)
                {
                    var data = page.DataContext as PrintablePageData;
                    if (data != null)
                    {
                        data.TotalPages = pageCount;
                    }
                }
            }

            return visuals;
        }

        private Visual CreateDiagramElement()
        {
            // The diagram always comes from ActiveSequenceState, not from SelectedSequenceState or
            // BaseState. It is wrapped in a Grid so that it has a single root that can be measured
            // and transformed.
            Visual diagram = (Visual)CreateVisualFromStateElement(ActiveSequenceState);
            var backgroundGrid = new Grid();
            backgroundGrid.Children.Add((UIElement)diagram);
            return backgroundGrid;
        }

        public bool ForceLandscape()
        {
            return true;
        }

        public System.Windows.Controls.UserControl GetPrintContentSelection()
        {
            PrintSettings = new PrintSettingsViewModel();
            // The close action finds the control's "PrintButton" through its parent Grid and
            // clicks it through UI Automation, which starts the print. If no such button is found,
            // nothing happens.
            PrintSettings.CloseAction = (() =>
            {
                var button = wawqIWKle6.GetParent<Grid>().GetAllVisualChildrenOfType<System.Windows.Controls.Button>().FirstOrDefault(b => b.Name == "PrintButton");
                if (button != null)
                {
                    var buttonInvokeProv = new ButtonAutomationPeer(button).GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                    buttonInvokeProv.Invoke();
                }
            }
            );

            PrintSettings.ScaleChangedAction = OnScaleChanged;

            // The close action reads wawqIWKle6 only when it runs, so the control assigned here is
            // the one it searches.
            wawqIWKle6 = new PrintSettingsControl();
            wawqIWKle6.DataContext = PrintSettings;

            // This seeds the scale from the settings' current selection, so GetVisuals has a value
            // even if the user never changes the scale. OnScaleChanged keeps it current after
            // that.
            hnjqRT4UIU = PrintSettings.SelectedScale;

            return wawqIWKle6;
        }

        public bool ShowPreNotificationMessage()
        {
            return false;
        }

        public System.Windows.Controls.UserControl GetPrintProgressControl()
        {
            return null;
        }

        public bool HasPrePrintNotification
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool HasContentSelection
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        public DelegateCommand UndoCommand
        {
            get
            {
                return this.Llqqm5lxqr;
            }
            set
            {
                this.Llqqm5lxqr = value;
            }
        }

        public DelegateCommand RedoCommand
        {
            get
            {
                return this.FBiqXKAeNm;
            }
            set
            {
                this.FBiqXKAeNm = value;
            }
        }

        public SequenceHost SequenceHost
        {
            get
            {
                return this.SyaqE5RhE5;
            }
            set
            {
                this.SyaqE5RhE5 = value;
            }
        }

        #endregion

        /// <summary>
        /// SequenceHost initialization method.
        /// </summary>
        /// <param name="mainSequenceHost"></param>
        private void InitializeDiagram(SequenceHost mainSequenceHost)
        {
            var baseState = new SequenceStateElement("Base Sequence");

            // The base state is loaded from the given host, and its OperationIdNumber is fixed at
            // 0.
            baseState.LoadTokenViewModel(mainSequenceHost);

            baseState.OperationIdNumber = 0;

            // Assigning BaseState selects the host's first element, not necessarily baseState
            // itself. Nothing happens if SequenceHost is still null.
            BaseState = baseState;
        }

        public SequenceStateElement SelectedSequenceState
        {
            get
            {
                return this.UvaqlkibiP;
            }
            set
            {
                this.UvaqlkibiP = value;

                // A null selection skips the StatementsHost update. It is still passed to
                // ActiveSequenceState, whose setter ignores null, so the previously active state
                // stays active.
                if (UvaqlkibiP != null)
                {
                    ApplicationContext.Instance.StatementsHost = UvaqlkibiP.StatementsHost;

                    UvaqlkibiP.StatementsHost.UpdateLayout();
                }

                ActiveSequenceState = UvaqlkibiP;

                OnPropertyChanged("SelectedSequenceState");
            }
        }

        public SequenceStateElement BaseState
        {
            get
            {
                if (SequenceHost != null)
                {
                    // The base state is always the first element of SequenceHost.ElementList.
                    // First() throws if that list is empty.
                    return SequenceHost.ElementList.First() as SequenceStateElement;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (SequenceHost != null)
                {
                    SequenceHost.SelectedState = value;

                    var rootState = SequenceHost.ElementList.First() as SequenceStateElement;

                    if (rootState != null)
                    {
                        ApplicationContext.Instance.StatementsHost = rootState.StatementsHost;

                        rootState.StatementsHost.UpdateLayout();

                        // BaseState is read here only to find the brush resource, so it must
                        // resolve to a non-null element at this point.
                        rootState.StatementsHost.Background = BaseState.FindResource("BaseStateBrush") as SolidColorBrush;
                    }

                    ActiveSequenceState = SequenceHost.ElementList.First() as SequenceStateElement;
                }
                else
                {
                    // With no SequenceHost the assignment is dropped and no change is announced.
                    return;
                }

                OnPropertyChanged("BaseState");
            }
        }

        public SequenceStateElement ActiveSequenceState
        {
            get
            {
                return vFwqtHfi2N;
            }
            private set
            {
                //if value is null, return
                if (value == null)
                {
                    return;
                }

                //if activeSequenceState is null or differs from the new value, take the new value
                if (vFwqtHfi2N == null || !vFwqtHfi2N.Equals(value))
                {
                    vFwqtHfi2N = value;

                    if (SequenceHost != null)
                    {
                        SequenceHost.ActiveState = value;
                    }
                }

                Messager.Instance.Publish<DiagramOutputListChangedMessage>(new DiagramOutputListChangedMessage());

                if (vFwqtHfi2N == null)
                {
                    return;
                }

                //if active state is root state, expand the base program
                if (vFwqtHfi2N.Equals(BaseState))
                {
                    // Exactly one of the expanders is opened: the base program's when the active
                    // state is the root state, otherwise the sequence program's.
                    BaseProgramExpanderIsExpanded = true;
                }
                //else expand the sequence program
                else
                {
                    SequenceProgramExpanderIsExpanded = true;
                }

                ResetActiveSequenceStateBrushIfNeeded();
            }
        }

        /// <summary>
        /// Every brush is reset first and then only the active state's brush is set, so exactly one
        /// state is highlighted. This method expects SequenceHost to be non-null.
        /// </summary>
        private void ResetActiveSequenceStateBrushIfNeeded()
        {
            if (BaseState != null && BaseState.StatementsHost != null)
            {
                BaseState.StatementsHost.ResetBrush();
            }

            // ToList takes a snapshot of the list, so resetting brushes cannot interfere with the
            // enumeration.
            foreach (var state in SequenceHost.ElementList.OfType<SequenceStateElement>().ToList())
            {
                if (state.StatementsHost == null)
                {
                    continue;
                }

                state.StatementsHost.ResetBrush();
            }

            if (ActiveSequenceState != null && ActiveSequenceState.StatementsHost != null)
            {
                ActiveSequenceState.StatementsHost.SetActiveBrush();
            }
        }

        private void InitializeCommands()
        {
            UndoCommand = new DelegateCommand(Undo, CanUndo);

            RedoCommand = new DelegateCommand(Redo, CanRedo);

            // These handlers are attached to the shared UndoRedoManager instance and are never
            // detached here, so this view model stays reachable from the manager for as long as
            // the manager exists.
            UndoRedoManager.Instance.UndoStackChanged += new EventHandler(OnUndoStackChanged);
            UndoRedoManager.Instance.RedoStackChanged += new EventHandler(OnRedoStackChanged);
            UndoRedoManager.Instance.HistoryCleared += new EventHandler(OnHistoryCleared);

            Messager.Instance.Subscribe<SequenceHostContextChangedMessage>(OnSequenceHostContextChanged);
        }
    }
}
