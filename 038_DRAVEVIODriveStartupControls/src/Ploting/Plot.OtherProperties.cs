/*
 * Part of the Plot user control: exposes the chart, its title, tooltip, palette, comments, load
 * state and x-axis length as properties over backing fields, builds the control, and lets callers
 * add data items and context-menu entries. The constructor wires the chart and collection handlers
 * only when not in design mode. The comments dialog and the save-image dialog are static, created
 * on first use and shared by every Plot instance. Data items go in under a lock, and custom menu
 * groups are inserted at a position fixed at construction.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Common;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
	public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
	{
		private Point m_lastMouseLocation = new Point(0, 0);

		public virtual event EventHandler CommentsChanged;

		public virtual event EventHandler DataItemPropertyMappedToViewChanged;

		public virtual event NotifyCollectionChangedEventHandler DataItemsCollectionChanged;

		public virtual event EventHandler ViewChangedByUser;

		public virtual Chart Chart
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_chart;
			}
		}

		public virtual ChartArea ChartArea
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Uses index 0 as the single plotting area, so the chart must hold at least one
				// area.
				return m_chart.ChartAreas[0];
			}
		}

		public virtual string Comments
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_comments;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				m_comments = value;
			}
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
			get
			{
				return m_driveLanguageTranslationsProvider;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_driveLanguageTranslationsProvider = value;
			}
		}

		public virtual bool HasAnyData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_hasAnyData;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected set
			{
				m_hasAnyData = value;
			}
		}

		public virtual bool IsLoadingData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// True only while the load BackgroundWorker is running.
				return m_loadWorker.IsBusy;
			}
		}

		public virtual bool IsUnLoadingData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_unloadWorker.IsBusy;
			}
		}

		public virtual Palette Palette
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_palette;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_palette = value;
			}
		}

		public virtual string PlotName => Name;

		public virtual ReadOnlyObservableCollection<DataItem> ReadOnlyDataItems => m_readOnlyDataItems;

		public virtual DateTime Stamp
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_stamp;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_stamp = value;
			}
		}

		public virtual string Title
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Assumes the chart has at least one title and reads and writes the first one.
				return Chart.Titles[0].Text;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Chart.Titles[0].Text = value;
			}
		}

		public virtual string Tooltip
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_toolTip.SetToolTip(this, value);
				// Set on both the control and the child chart so the text shows over either
				// surface. The getter reads only the control's own entry.
				m_toolTip.SetToolTip(m_chart, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_toolTip.GetToolTip(this);
			}
		}

		public virtual int XAxisLength
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_xAxisLength;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// A negative value is rejected before anything is stored, so the old length and
				// view remain. Zero is accepted.
				if (value < 0)
				{
					throw new ArgumentException("XAxisLengthNegative");
				}
				m_xAxisLength = value;
				UpdateXAxisView();
			}
		}

		protected static CommentsDialog CommentsDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (s_commentsDialog != null)
				{
					return s_commentsDialog;
				}
				// Created once and then reused by every Plot instance.
				s_commentsDialog = new CommentsDialog();
				return s_commentsDialog;
			}
		}

		protected static SaveFileDialog SaveImageDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (s_saveImageDialog != null)
				{
					return s_saveImageDialog;
				}
				SaveFileDialog obj = new SaveFileDialog
				{
					Title = "SaveImageDialogTitle"
				};
				s_saveImageDialog = obj;
				return s_saveImageDialog;
			}
		}

		protected virtual IDSLoggerManager LoggerManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_loggerManager;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_loggerManager = value;
				// Passes the same logger manager on to the chart so both log through it.
				if (m_chart != null)
				{
					m_chart.LoggerManager = value;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Plot()
		{
			InitializeComponent();
			Chart.SuppressExceptions = true;
			// Records how many menu items exist at this point. AddMenuItems always inserts custom
			// groups at this index.
			m_customMenuItemsIndex = m_contextMenu.Items.Count;
			LoggerManager = LoggerManagerProvider.Current.GetLoggerManager();
			if (!DesignMode)
			{
				m_dataItems = new DataItemCollection();
				// Removing the handler before adding it keeps it from being registered twice.
				m_dataItems.CollectionChanged -= OnDataItemsCollectionChanged;
				m_dataItems.CollectionChanged += OnDataItemsCollectionChanged;
				// A live read-only view, so changes to m_dataItems show through it at once.
				m_readOnlyDataItems = new ReadOnlyObservableCollection<DataItem>(m_dataItems);
				m_cursorArea = new ChartCursorArea(Chart);
				Chart.PostPaint -= ChartPostPaint;
				Chart.PostPaint += ChartPostPaint;
				Chart.AxisViewChanging -= OnAxisViewChanging;
				Chart.AxisViewChanging += OnAxisViewChanging;
				Chart.AxisViewChanged -= OnAxisViewChanged;
				Chart.AxisViewChanged += OnAxisViewChanged;
				Load -= OnPlotLoad;
				Load += OnPlotLoad;
				InitializeContextMenu();
			}
			// Written to the field directly, which skips the setter's check and UpdateXAxisView.
			// This also runs in design mode.
			m_xAxisLength = 10000;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void AddDataItem(DataItem dataItem)
		{
			// Serializes additions with other code that locks m_syncRoot. CollectionChanged
			// handlers run inside this lock on the caller's thread.
			lock (m_syncRoot)
			{
				m_dataItems.Add(dataItem);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void AddMenuItems(IEnumerable<ToolStripItem> value)
		{
			// An empty sequence adds nothing, not even the separator. The sequence is enumerated
			// twice.
			if (!value.Any())
			{
				return;
			}
			// Example: with index 3, adding A and B puts the separator at 3, A at 4 and B at 5. A
			// later call adding C puts its separator at 3 and C at 4, which moves the earlier
			// group to 5 through 7.
			int num = m_customMenuItemsIndex;
			m_contextMenu.Items.Insert(num, new ToolStripSeparator());
			foreach (ToolStripItem item in value)
			{
				num++;
				m_contextMenu.Items.Insert(num, item);
			}
		}
	}
}
