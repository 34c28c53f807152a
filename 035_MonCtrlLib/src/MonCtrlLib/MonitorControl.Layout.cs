/*
 * Builds the monitor control's layout once and then starts its polling and refresh machinery. The
 * first call does the setup. It resets drag and cursor points, creates the per-signal checkboxes,
 * labels and value arrays, and fills lookup data. It then creates the polling thread, optionally
 * binds a datalogger, starts the thread and enables refreshTimer. The call sets isDirty, so later
 * calls only re-enable the timer. TryBindLogger picks a drive on the OPC server and sizes the
 * monitoring buffers from that drive's datalogger, or uses a default of 26 signals.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Threading;
using Core.Lib;
using Core.Lib.Data;
using Core.Lib.Interface;
using Core.Lib.BaseClass;
using Core.Lib.Comm;
using DocumentCache;

namespace MonCtrlLib
{
	public partial class MonitorControl : UserControl
	{
		#region Private Methods

		#region MonitorControl initialization
		[MethodImpl( MethodImplOptions.NoInlining )]
		private void BuildLayout( object sender, EventArgs e )
		{
			// isDirty is set true at the end of this method, so any repeat call skips the whole
			// build. Without this guard, controls, arrays and the polling thread would be created
			// a second time.
			if ( isDirty )
			{
				refreshTimer.Enabled = true;
				return;
			}
			// Only the Entry version sets a sample interval on tickCounter here.
			// InitializeSignalTable runs again further down for every version.
			if ( this.ComposerVersion == MonCtrlLib.ComposerVersion.Entry )
			{
				SetSampleInterval( tickCounter, 100000 );
				InitializeSignalTable();
			}
			SetMonitorMode( MonitorMode.OnLineData );
			RaiseMonitorUpdated();
			sampleList = new MonitorSampleList();
			LaunchFile( "" );

			// (-1, -1) marks every drag, anchor and cursor point as not yet set. Point is a
			// struct, so each assignment copies the value.
			dragAnchor = new Point(-1, -1);
			dragStart = dragAnchor;
			dragOrigin = dragAnchor;
			currentPoint = dragAnchor;
			anchorPosition = new Point(-1, -1);
			dragEndPosition = anchorPosition;
			cursorPoint = anchorPosition;

			// The control paints itself only in WM_PAINT, double-buffered, and repaints whenever
			// it is resized.
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			SetStyle( ControlStyles.OptimizedDoubleBuffer, true );
			SetStyle( ControlStyles.ResizeRedraw, true );

			graphBox.BorderStyle = BorderStyle.None;
			OverlayBox.BorderStyle = BorderStyle.Fixed3D;
			headerBox.BorderStyle = BorderStyle.None;
			iconPicture.BorderStyle = BorderStyle.None;
			timeScrollBar.Value = 0;
			verticalScroll.Value = 0;

			// Each array has one slot per possible signal. Slot i belongs to signal number i + 1,
			// the id passed to SetControlId.
			this.channelCheckBoxes	= new CheckBox[MaxNumberOfSignals];
			this.secondaryCheckBoxes	= new CheckBox[MaxNumberOfSignals];
			valueLabels	= new Label[MaxNumberOfSignals];
			valueLabels2	= new Label[MaxNumberOfSignals];
			nameLabels	= new Label[MaxNumberOfSignals];
			statusLabels2	= new Label[MaxNumberOfSignals];
			maxLabels	= new Label[MaxNumberOfSignals];
			maxLabels2	= new Label[MaxNumberOfSignals];
			statusLabels	= new Label[MaxNumberOfSignals];
			LowerEstimates	= new double[MaxNumberOfSignals];
			MaxValues	= new double[MaxNumberOfSignals];
			minLevels	= new double[MaxNumberOfSignals];
			currentValues	= new double[MaxNumberOfSignals];

			for ( int i = 0; i < MaxNumberOfSignals; i++ )
			{
				channelCheckBoxes[i] = new CheckBox();
				SetControlId( channelCheckBoxes[i], (i + 1).ToString() );
				// A Top of -30 starts each checkbox above the visible area of itemList.
				channelCheckBoxes[i].Top = -30;
				channelCheckBoxes[i].Height = 14;
				channelCheckBoxes[i].Width = 14;
				channelCheckBoxes[i].Checked = true;
				channelCheckBoxes[i].Parent = itemList;
				// Primary checkboxes route changes to SyncCheckBoxes, while the secondary ones
				// below route to OnResetClick.
				channelCheckBoxes[i].CheckedChanged += new EventHandler( SyncCheckBoxes );

				secondaryCheckBoxes[i] = new CheckBox();
				SetControlId( secondaryCheckBoxes[i], (i + 1).ToString() );
				secondaryCheckBoxes[i].Top = -30;
				secondaryCheckBoxes[i].Height = 14;
				secondaryCheckBoxes[i].Width = 14;
				secondaryCheckBoxes[i].Checked = true;
				secondaryCheckBoxes[i].Parent = itemList;
				secondaryCheckBoxes[i].CheckedChanged += new EventHandler( OnResetClick );
				secondaryCheckBoxes[i].Enabled = true;

				// add labels of signal indices in list box
				valueLabels[i] = new Label();
				valueLabels[i].Parent = itemList;
				valueLabels[i].TextAlign = ContentAlignment.MiddleCenter;
				AddMouseClickHandler( valueLabels[i], new MouseEventHandler( OnLabelMouseDown ) );
				valueLabels2[i] = new Label();
				valueLabels2[i].Parent = itemList;
				valueLabels2[i].TextAlign = ContentAlignment.MiddleCenter;
				AddMouseClickHandler( valueLabels2[i], new MouseEventHandler( OnLabelMouseDown ) );
				nameLabels[i] = new Label();
				nameLabels[i].Parent = itemList;
				nameLabels[i].TextAlign = ContentAlignment.MiddleCenter;
				AddMouseClickHandler( nameLabels[i], new MouseEventHandler( OnLabelMouseDown ) );
				statusLabels2[i] = new Label();
				statusLabels2[i].Parent = itemList;
				statusLabels2[i].TextAlign = ContentAlignment.MiddleCenter;
				AddMouseClickHandler( statusLabels2[i], new MouseEventHandler( OnLabelMouseDown ) );

				// These three label sets are parented to iconPicture instead of itemList and get
				// no click handler.
				maxLabels[i] = new Label();
				maxLabels[i].Parent = iconPicture;
				maxLabels[i].TextAlign = ContentAlignment.MiddleLeft;
				maxLabels2[i] = new Label();
				maxLabels2[i].Parent = iconPicture;
				maxLabels2[i].TextAlign = ContentAlignment.MiddleLeft;
				statusLabels[i] = new Label();
				statusLabels[i].Parent = iconPicture;
				statusLabels[i].TextAlign = ContentAlignment.MiddleLeft;

				LowerEstimates[i] = 0;
				MaxValues[i] = 0;
				minLevels[i] = 0;
				currentValues[i] = 0;
			}
			EnabledCheck.Checked = true;

			statusLabel.Parent = graphBox;
			SetControlBackColor( statusLabel, GetWhiteColor() );
			statusLabel.Font = new Font( (string) FormatItem( 2606 ), 10f, FontStyle.Bold );
			statusLabel.TextAlign = ContentAlignment.MiddleLeft;
			statusLabel.Hide();

			SyncCheckBoxes();
			RefreshItems();
			FillDashStyles();
			FillWidthValues();
			PopulateUnitCombo();
			LoadColorNames();
			ComputeSeries();
			InitializeBuffers();
			InitializeSignalTable();

			timeScaleBox.Text = GetTimeScaleLength( GetConversionSettings() ).ToString();

			// The thread is created here but started only after isLoggerBound is decided below.
			pollingThread = new Thread( new ThreadStart( ProcessMonitorSamples ) );
			pollingThread.Priority = ThreadPriority.Normal;

			SetControlCaption( legendLabel, ConvertValue( FormatItem( 9300 ) ) );

			// Only the Pro version tries to bind a datalogger. Other versions are marked unbound
			// and ToolButton25 is hidden.
			if ( this.ComposerVersion == MonCtrlLib.ComposerVersion.Pro )
			{
				isLoggerBound = TryBindLogger();
			}
			else
			{
				isLoggerBound = false;
				ToolButton25.Hide();
			}

			pollingThread.Start();
			isDirty = true;
			AttachMonitor( zoomDialog, this );
			// Showing and then hiding the dialog creates its window while leaving it invisible.
			zoomDialog.Show();
			zoomDialog.Hide();
			refreshTimer.Enabled = true;
		}
        #endregion

		// get the drive the application should monitor
		[MethodImpl( MethodImplOptions.NoInlining )]
		bool TryBindLogger()
		{
			// With no server, no drives, or a null first drive, the method returns false without
			// touching the buffers.
			if ( this.OPCServer == null )
				return false;
			// work off the IOpcDrives collection
			IList<IOpcDrive> pDrives = this.OPCServer.GetDrives();
			if ( pDrives == null || pDrives.Count < 1 )
				return false;
			IOpcDrive drive = pDrives[0];
			if ( drive == null )
				return false;
			// find the datalogger drive, if any
			foreach ( IOpcDrive d in pDrives )
			{
				// The loop leaves drive on the first entry whose datalogger count is above zero.
				// If no entry qualifies, drive is the last entry in the list.
				drive = d;
				if ( GetDataloggerCount( GetDataloggerInfo( d ) ) > 0 )
					break;
			}
 			dataLogger = (DataLogger) GetDriveDataLogger( drive ); 
			// Without a usable datalogger, buffers are sized for 26 signals. Otherwise the signal
			// count is read from the logger's properties at dataLoggerIndex.
			if ( dataLogger == null || GetDataloggerCount( GetDataloggerInfo( drive ) ) == 0 )
				return InitializeMonitoringBuffers( this.OPCServer, 26 );
			DataloggerProperties p = new DataloggerProperties();
			// timeLevels gets a list before the properties are read into p by ref.
			p.timeLevels = new List<uint>();
			dataLogger.ReadDataLoggerProperties( dataLoggerIndex, ref p );
			return InitializeMonitoringBuffers( this.OPCServer, p.numberOfSignals );
		}
		#endregion            
	}
}
