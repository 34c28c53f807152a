namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    #region Using

    using System;
    using System.Collections.Specialized;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;
    using DRAVEVIO.DriveStartup.Controls.Api.Common;
    using DRAVEVIO.DriveStartup.ResourcesLib;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using DRAVEVIO.WizardEngine.Api;
    using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
    using Forms;
    using ToolStripSeparator = DRAVEVIO.DriveStartup.Forms.ToolStripSeparator;
    using Utils = DRAVEVIO.DriveStartup.Utils;

    #endregion



    #region Partial class

    public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
    {
        private int m_menuItemsInsertIndex;
        private System.Drawing.Image Img_PleaseWait;

        protected static CommentsDialog CommentsDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only one Comments dialog is used: Lazy Singleton initialization
                return m_commentsDialog ??
                       (m_commentsDialog = new CommentsDialog());
            }
        }
        protected static SaveFileDialog SaveImageDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Lazy & Late binding
                if (m_imageSaveDialog != null)
                    return m_imageSaveDialog;

                #region SaveFileDialog's Filter
                m_imageSaveDialog = new SaveFileDialog
                {
                    Filter = ResourcesLib.Languages.Translator.Translate(Texts.SaveImageDialogFilter)
                };
                #endregion

                return m_imageSaveDialog;
            }
        }



        #region Constructor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Plot()
            : base()
        {
            // Make sure interface is created
            InitializeComponent();

            Chart.SuppressExceptions = true;

            m_menuItemsInsertIndex = plotMenu.Items.Count;

            // Loading image to display when nothing inside
            Img_PleaseWait = Properties.Resources.Progress;

            if (!DesignMode)
            {
                m_dataItems = new DataItemCollection();
                m_dataItems.CollectionChanged -= OnDataItemsChanged;
                m_dataItems.CollectionChanged += OnDataItemsChanged;

                // Create the aggregation view structure
                ReadOnlyDataItems =
                    new ReadOnlyObservableCollection<DataItem>(m_dataItems);

                // Create cursor area
                m_cursorArea = new ChartCursorArea(Chart);

                // Builds the Chart Tooltips
                this.Chart.PostPaint -= ChartPostPaint;
                this.Chart.PostPaint += ChartPostPaint;

                this.Chart.AxisViewChanging -= m_chart_AxisViewChanged;
                this.Chart.AxisViewChanging += m_chart_AxisViewChanged;
                this.Chart.AxisViewChanged -= OnAxisViewChanged;
                this.Chart.AxisViewChanged += OnAxisViewChanged;

                this.Load -= OnPlotLoad;
                this.Load += OnPlotLoad;

                InitializeChart();
            }

            m_xAxisLength = 10000;
        }
        #endregion


        protected virtual DRAVEVIO.DriveStartup.Utils.IDSLoggerManager LoggerManager
        {
            /// <summary>
            /// The <see cref="IDSLoggerManager"/> instance to be used for all UI logging in the plot control and all subcontrols.
            /// </summary> 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_loggerManager; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            { 
                m_loggerManager = value;

                if (chart != null)
                    chart.SetLoggerManager(value);
              }
        } //LoggerManager..get/.set


        #region IPlotView Members

        #region Properties

        public virtual Chart Chart
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return chart; }
        }

        public virtual ChartArea ChartArea
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Chart.ChartAreas[0]; }
        }

        public virtual string Comments
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return InfoLabel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { InfoLabel = value; }
        }

        public virtual bool ControlSwitchVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return btnControlSwitch.Visible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                btnControlSwitch.Visible = value;
            }
        }

        public virtual IDriveLanguageTranslationsProvider DriveLanguageTranslationsProvider
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public virtual bool HasAnyData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; 
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set;
        }

        public virtual bool IsLoadingData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return bgWorker.IsBusy; }
        }

        public virtual bool IsUnLoadingData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return bgWorker2.IsBusy; }
        }

        public virtual Palette Palette
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BackgroundPalette; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BackgroundPalette = value; }
        }

        public virtual string PlotName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Name;
            }
        }

        public virtual ReadOnlyObservableCollection<DataItem> ReadOnlyDataItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public virtual DateTime Stamp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public virtual string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return chart.Titles[0].Text; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { chart.Titles[0].Text = value; }
        }

        public virtual string Tooltip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolTip.GetToolTip(this); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                toolTip.SetToolTip(this, value);
                toolTip.SetToolTip(chart, value);
            }
        }

        public virtual int XAxisLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_xAxisLength; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value < 0)
                    throw new ArgumentException(Texts.XAxisLengthShouldBeGTEQ0);

                m_xAxisLength = value;
                UpdateXAxis();
            }
        }

        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AddDataItem(DataItem dataItem)
        {
            lock (m_syncRoot)
            {
                m_dataItems.Add(dataItem);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AddMenuItems(IEnumerable<ToolStripItem> value)
        {
            if (!value.Any()) return;
            
            var mnItemIndex = m_menuItemsInsertIndex;
            plotMenu.Items.Insert(mnItemIndex, new ToolStripSeparator());
            foreach (var mnItem in value)
            {
                mnItemIndex++;
                plotMenu.Items.Insert(mnItemIndex, mnItem);
            }
        }


        #region Events

        public virtual event EventHandler CommentsChanged;

        public virtual event EventHandler DataItemPropertyMappedToViewChanged;

        public virtual event NotifyCollectionChangedEventHandler DataItemsCollectionChanged;

        public virtual event EventHandler ViewChangedByUser;
        #endregion

        #endregion

    } //Plot

    #endregion

}  //DRAVEVIO.DriveStartup.Controls.Ploting
