using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.WizardEngine;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Utils;
#pragma warning disable 803 // Since both rule TD004 and SP0007 cannot be disabled, we use #pragma to get rid of them.

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
	/// <summary>
	/// Plot provides an environment to plot time and XY curves.
	/// </summary>
	public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
	{
		#region Zoom
		/// <summary>
		/// Zooms in both axes around the remembered location.
		/// </summary>
		public virtual void ZoomIn()
		{
			ZoomAxisIn(ChartArea.AxisX, m_contextMenuLocation.X);
			ZoomAxisIn(ChartArea.AxisY, m_contextMenuLocation.Y);
		}

		/// <summary>
		/// Zooms out one step.
		/// </summary>
		public virtual void ZoomOut()
		{
			PerformViewChange(ZoomOutOneLevel);
		}

		/// <summary>
		/// Zooms out completely.
		/// </summary>
		public virtual void ZoomOutAll()
		{
			PerformViewChange(ResetZoom);
		}
		#endregion

		#region Axis Maintenance
		/// <summary>
		/// Adjusts both axes to the current data.
		/// </summary>
		protected virtual void AdjustAxises()
		{
			// With no points in any data item the axes are reset instead of fitted, which keeps
			// the Calculate methods from working on empty data.
			if (CheckIfHasAnyData())
			{
				try
				{
					double yMin = CalculateYMin();
					double yMax = CalculateYMax();
					// Y is fitted before X; the X step may change the view window and depends only
					// on the X range.
					AdjustYAxis(yMin, yMax);
					double xMin = CalculateXMin();
					double xMax = CalculateXMax();
					AdjustXAxisToFixedSize(xMin, xMax);
				}
				catch (Exception error)
				{
					// A failed fit is logged and the axes fall back to a reset and an automatic
					// rescale, so the chart still draws.
					LoggerManager.LogError(error);
					ResetAxes();
					ChartArea.RecalculateAxesScale();
				}
			}
			else
			{
				ResetAxes();
			}
		}

		/// <summary>
		/// Adjusts the x axis to the data range, keeping a fixed view size when one is configured.
		/// </summary>
		/// <param name="dataMin">Minimum data value.</param>
		/// <param name="dataMax">Maximum data value.</param>
		protected virtual void AdjustXAxisToFixedSize(double dataMin, double dataMax)
		{
			// A NaN bound cannot position the axis, so the current view is left untouched.
			if (double.IsNaN(dataMin) || double.IsNaN(dataMax))
			{
				return;
			}

			double fixedSize = m_xAxisLength / 1000d;
			if (fixedSize > 0)
			{
				double position = double.NaN;
				double size = fixedSize;
				var min = dataMin;
				var max = dataMax;
				// Only when the data outruns the fixed window (for example max 12 with a window of
				// 10) are the axis limits widened; the view position and size are read first and
				// written back after setting Minimum and Maximum so the visible window keeps its
				// place and width.
				if (max > fixedSize)
				{
					UpdateXAxis();
					position = ChartArea.AxisX.ScaleView.Position;
					size = ChartArea.AxisX.ScaleView.Size;
					ChartArea.AxisX.Minimum = min;
					ChartArea.AxisX.Maximum = max;
					ChartArea.AxisX.ScaleView.Size = size;
					ChartArea.AxisX.ScaleView.Position = position;
				}
			}
			else
			{
				ResetAxisX();
				// While zoomed, the view is kept and its position is moved to the newest data end
				// so the latest values stay visible.
				if (ChartArea.AxisX.ScaleView.IsZoomed)
				{
					var max = dataMax;
					double size = ChartArea.AxisX.ScaleView.Size;
					ChartArea.AxisX.ScaleView.Position = max - size;
				}
				else
				{
					// Unzoomed, the axis spans the full data from CalculateXMin to the data end
					// and any size limits on the view are cleared.
					ChartArea.AxisX.Minimum = CalculateXMin();
					ChartArea.AxisX.Maximum = dataMax;
					ChartArea.AxisX.ScaleView.Size = double.NaN;
					ChartArea.AxisX.ScaleView.MinSize = double.NaN;
				}
			}
		}

		/// <summary>
		/// Calculates maximum x axis value when data item mapped to view is true. 
		/// </summary>
		/// <returns>Maximum x axis value.</returns>
		protected virtual double CalculateXMax()
		{
			// DefaultIfEmpty keeps Max from throwing on an empty collection.
			return m_dataItems.DefaultIfEmpty().Max(item => item.EndingPoint);
		}

		/// <summary>
		/// Calculates minimum x axis value when data item mapped to view is true. 
		/// </summary>
		/// <returns>Minimum x axis value.</returns>
		protected virtual double CalculateXMin()
		{
			return 0.0;
		}

		/// <summary>
		/// Applies horizontal plot view.
		/// </summary>
		/// <param name="startPoint">Start point.</param>
		/// <param name="endPoint">End point.</param>
		protected virtual void ApplyHorizontalPlotView(double startPoint, double endPoint)
		{
			if (!double.IsNaN(startPoint) && !double.IsNaN(endPoint))
			{
				var end = endPoint;
				var start = startPoint;
				var length = end - start;
				// The zoom is reset first so the new view replaces the current one instead of
				// stacking on the zoom history.
				ChartArea.AxisX.ScaleView.ZoomReset();
				ZoomAxis(ChartArea.AxisX, start, length, DateTimeIntervalType.Auto);
			}
		}

		/// <summary>
		/// Applies vertical plot view.
		/// </summary>
		/// <param name="startPoint">Start point.</param>
		/// <param name="endPoint">End point.</param>
		protected virtual void ApplyVerticalPlotView(double startPoint, double endPoint)
		{
			if (!double.IsNaN(startPoint) && !double.IsNaN(endPoint))
			{
				var end = endPoint;
				var start = startPoint;
				var length = end - start;
				// As for the horizontal axis, the previous zoom is dropped before applying the new
				// range.
				ChartArea.AxisY.ScaleView.ZoomReset();
				ZoomAxis(ChartArea.AxisY, start, length, DateTimeIntervalType.Auto);
			}
		}
		#endregion

		#region Chart Operations
		/// <summary>
		/// Maintains the CursorArea area.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event's argument.</param>
		protected virtual void ChartPostPaint(object sender, ChartPaintEventArgs e)
		{
			var g = e.ChartGraphics;
			m_cursorArea.Invalidate(g);
		}

		/// <summary>
		/// Moves the cursor to the double clicked position unless a legend item was hit.
		/// </summary>
		/// <param name="e">Event's argument.</param>
		protected virtual void OnChartMouseDoubleClick(MouseEventArgs e)
		{
			if (double.IsNaN(e.X) || double.IsNaN(e.Y))
			{
				return;
			}

			// Only a hit test that finds no legend item moves the cursor, and not while cursor
			// points are being dragged.
			HitTestResult res = Chart.HitTest(e.X, e.Y, ChartElementType.LegendItem);
			if (null != res && null == res.Object && !m_cursorArea.CursorAreaHitTest(e))
			{
				double val = ChartArea.AxisX.PixelPositionToValue(e.X);
				SetCursorPosition(val);
			}
		}

		/// <summary>
		/// Gets default format of the axis labels.
		/// </summary>
		protected virtual string GetDefaultLabelStyleFormat()
		{
			return "N2";
		}

		/// <summary>
		/// Gets format of the axis labels.
		/// </summary>
		protected virtual string GetLabelStyleFormat()
		{
			return "N3";
		}

		private void SetCursorPosition(double position)
		{
			m_cursorArea.IndicatorAxisXPosition = position;
			m_cursorArea.CursorEnabled = true;
			Chart.Invalidate();
		}

		private void SetCursorMenuItem_Click(object sender, EventArgs e)
		{
			// A NaN menu location means no place was remembered, so the cursor is not moved.
			if (!double.IsNaN(m_contextMenuLocation.X))
			{
				double val = ChartArea.AxisX.PixelPositionToValue(m_contextMenuLocation.X);
				SetCursorPosition(val);
			}
		}
		#endregion

		#region Data Items
		protected virtual bool CheckIfHasAnyData()
		{
			// Data is present only when at least one data item holds a point; items with empty
			// data do not count.
			if (m_dataItems.Count > 0)
			{
				return m_dataItems.Any(dataItem => dataItem.Data.Count > 0);
			}

			return false;
		}

		protected virtual void RemoveInvalidDataItems(IList<DataItem> badDataItems)
		{
			if (badDataItems.Count <= 0)
			{
				return;
			}

			// Items are removed from the end of the list backwards, one by one from the main
			// collection.
			for (int index = badDataItems.Count - 1; index >= 0; index--)
			{
				m_dataItems.Remove(badDataItems[index]);
			}
		}
		#endregion

		#region PlotView Serializaion/Deserialization

		/// <summary>
		/// Deserialize plot view.
		/// </summary>
		protected virtual void Deserialize(DeserializeArgument argument)
		{
		}

		/// <summary>
		/// Serializes plot view.
		/// </summary>
		/// <param name="argument">Argument contains file path, serialization content and values data to be serialized.</param>
		protected virtual void Serialize(SerializeArgument argument)
		{
		}

		/// <summary>
		/// Serializes plot view to specified file.
		/// </summary>
		/// <param name="dataFilePath">Plot file path.</param>
		/// <param name="customProperties">Name-value set of plot view properties.</param>
		protected virtual void SerializeTo(string dataFilePath, Dictionary<string, string> customProperties)
		{
			Stream stream = null;
			try
			{
				const double times = 4;
				// The save check assumes the in-memory plot is about four times its saved size, so
				// the estimate is divided by four before asking for free memory; the cast
				// truncates, so an estimate under 4 MB asks for 0 MB.
				var memorySize = (int)(EstimatePlotSizeInMemoryInMB(60) / times);
				if (!m_memoryUtils.IsMemoryAvailable(memorySize))
				{
					// Thrown inside the try, so it is logged and rethrown like any other failure
					// and no file is created or truncated.
					throw new InsufficientMemoryException("Not enough memory to save the plot.");
				}

				// FileMode.Create overwrites an existing file of the same name.
				stream = m_fileSystem.File.Open(dataFilePath, FileMode.Create, FileAccess.Write);
				m_serializationManager.Serialize(stream, this, customProperties, SerializationContent.All);
			}
			catch (Exception error)
			{
				LoggerManager.LogError(error);
				throw;
			}
			finally
			{
				// The stream is closed whether serialization succeeds or throws.
				if (stream != null)
				{
					stream.Dispose();
				}
			}
		}

		/// <summary>
		/// Deserializes plot view from specified file.
		/// </summary>
		/// <param name="dataFilePath">Plot file path.</param>
		/// <returns>Result of the deserialization.</returns>
		protected virtual PlotDeserializationResult DeserializeFrom(string dataFilePath)
		{
			Stream stream = null;
			try
			{
				// The file length in megabytes is the memory asked for before loading; the check
				// runs before the file is opened, so a low-memory failure leaves no stream to
				// close.
				var memorySize = (int)m_fileSystem.FileInfo.FromFileName(dataFilePath).Length.ConvertBytesToMegabytes();
				if (!m_memoryUtils.IsMemoryAvailable(memorySize))
				{
					throw new InsufficientMemoryException("Not enough memory to open the plot.");
				}

				stream = m_fileSystem.File.Open(dataFilePath, FileMode.Open, FileAccess.Read);
				return m_serializationManager.DeserializePlot(stream);
			}
			catch (Exception error)
			{
				LoggerManager.LogError(error);
				throw;
			}
			finally
			{
				if (stream != null)
				{
					stream.Dispose();
				}
			}
		}
		#endregion
		
		#region Dispose implimentation
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			if (m_cursorArea != null)
			{
				m_cursorArea.Dispose();
				m_cursorArea = null;
			}
			base.Dispose(disposing);
			// The printer is released after the base disposal, and both it and the cursor area are
			// released even on finalizer-driven disposal.
			if (m_printer != null)
			{
				m_printer.Dispose();
				m_printer = null;
			}
		}
		#endregion

		#region Change Chart/Cursor/Plot Location
		protected virtual void SwitchPlotControler()
		{
		}
		protected virtual void UpdatePlotControlerLocation()
		{
		}
		#endregion

		#region Repaint notification
		/// <summary>
		/// Launches view changed by user notification.
		/// </summary>
		protected virtual void OnViewChangedByUser()
		{
			ViewChangedByUser.Raise(this, System.EventArgs.Empty);
		}
		
		/// <summary>
		/// Launches comments changed notification.
		/// </summary>
		/// <param name="e">Event's argument.</param>
		protected virtual void OnCommentsChanged(System.EventArgs e)
		{
			CommentsChanged.Raise(this, e);
		}
		/// <summary>
		/// Launches DataItems Collection Changed notification.
		/// </summary>
		/// <param name="e">Event's argument.</param>
		protected virtual void OnDataItemsCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			// HasAnyData is updated before the axes are refitted and before listeners are told, so
			// handlers see the new state and fitted axes.
			HasAnyData = CheckIfHasAnyData();
			// Prepare for specific Charting (such in TimePlot where as in X/Y Plot)
			AdjustAxises();
			// Raise DataItemsCollectionChanged
			DataItemsCollectionChanged.Raise(m_dataItems, e);
		}
		/// <summary>
		/// Launches DataItem PropertyValue I.E Color/Size/Scale Changed Event
		/// </summary>
		protected virtual void OnDataItemPropertyMappedToViewChanged()
		{
			DataItemPropertyMappedToViewChanged.Raise(this, EventArgs.Empty);
		}
		#endregion Repaint notification
	}
}
