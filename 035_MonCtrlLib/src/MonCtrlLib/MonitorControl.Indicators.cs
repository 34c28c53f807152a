/*
 * Draws the side panel of value labels and the ruler with two draggable-looking triangle markers
 * for the monitor chart, and handles the mouse and reset events on them. OnSignalsPaint stacks
 * three labels per checked trace, showing the scaled values at the graph's two edges and its
 * middle, then widens or narrows the label panel to fit. OnIndicatorPaint sizes the ruler from the
 * graph box and labels and draws the progress and track markers. The shared field dataOffset picks
 * which marker, if any, is highlighted: 1 for progress, 2 for track, 0 for neither.
 * OnIndicatorMouseClick reads it and OnReset clears it.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace MonCtrlLib
{
	public partial class MonitorControl: UserControl
	{
		[System.Runtime.CompilerServices.MethodImpl
		  (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)
		]
		private void
		OnSignalsPaint
		  (
		    Object         o
		  , PaintEventArgs s
		  )
		{int     checkedCount   =  0;
		 int     labelHeight    =  0;
		 int     requiredWidth  =  0;
		 int     visibleIndex   =  0;
		 double  upperLevel     =  0.0;
		 double  lowerLevel     =  0.0;

		 // While autoStart is set, the handler returns before touching any label, so labels keep
		 // their last layout.
		 if (autoStart)
			 return;

		 SetControlBackColor(iconPicture, GetChartBackgroundColor(GetConversionSettings()));

		 // Counts checked traces over plain signals plus combined channels; an index with no check
		 // box throws and is silently skipped by the empty catch.
		 for (int index = 0; index < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()); index++)
		 {
		  try
		  {
		   if (IsChecked(secondaryCheckBoxes[index]))
			   checkedCount++;
		  }
		  catch
		  {
		  }
		 }

		 // Label height shares the panel height among three stacks, capped at 14 px. Example:
		 // panel 70 px, 2 checked gives (70 - 10) / 6 = 10; panel 100 px gives 15, capped to 14.
		 labelHeight = 14;
		 if (checkedCount > 0)
			 labelHeight = (GetControlHeightValue(iconPicture) - 10) / (3 * checkedCount);
		 if (labelHeight > 14)
			 labelHeight = 14;

		 // requiredWidth starts at 30 px and only grows to the widest visible label plus 10;
		 // visibleIndex counts rows placed so far.
		 requiredWidth = 30;
		 visibleIndex  = 0;

		 // Runs over every label slot, not just the active traces, so unused slots are hidden and
		 // shrunk each paint. An exception on one slot skips its remaining steps but the loop goes
		 // on.
		 for (int signal = 0; signal < MaxNumberOfSignals; signal++)
		 {
		  try
		  {
		   SetControlHeight(maxLabels2[signal], labelHeight);
		   SetControlLeft  (maxLabels2[signal], 2);
		   // maxLabels2 stacks downward from 2 px below the top edge.
		   SetControlTop   (maxLabels2[signal], 2 + visibleIndex * GetControlHeightValue(maxLabels2[signal]));

		   SetControlHeight(maxLabels[signal], labelHeight);
		   SetControlLeft  (maxLabels[signal], 2);
		   // maxLabels stacks so its last row ends 2 px above the bottom. Example: height 100, 2
		   // checked, 14 px rows gives tops 70 and 84.
		   SetControlTop   (maxLabels[signal], GetControlHeightValue(iconPicture) - 2 - checkedCount * GetControlHeightValue(maxLabels[signal]) + visibleIndex * GetControlHeightValue(maxLabels[signal]));

		   SetControlHeight(statusLabels[signal], labelHeight);
		   SetControlLeft  (statusLabels[signal], 2);
		   // statusLabels are centred vertically; with the same numbers the tops are 50 - 14 = 36
		   // and 50.
		   SetControlTop   (statusLabels[signal], GetControlHeightValue(iconPicture) / 2 - checkedCount * GetControlHeightValue(statusLabels[signal]) / 2 + visibleIndex * GetControlHeightValue(statusLabels[signal]));

		   if (signal < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()) && IsChecked(secondaryCheckBoxes[signal]))
		   {
			SetControlVisible(maxLabels2[signal],   true);
			SetControlVisible(maxLabels[signal],    true);
			SetControlVisible(statusLabels[signal], true);

			// upperLevel is the value at the graph box's full height and lowerLevel the value at
			// 0. The bottom stack shows upperLevel, the top stack shows lowerLevel, and the middle
			// stack shows their average.
			upperLevel = InterpolateLevel(signal, GetControlHeightValue(graphBox));
			lowerLevel = InterpolateLevel(signal, 0.0);

			if (signal < GetSignalCount(GetSignals()))
			{
			 SetControlForeColor(maxLabels2[signal],   GetTraceColor(GetDisplayText(GetSignals()[signal])));
			 SetControlForeColor(maxLabels[signal],    GetTraceColor(GetDisplayText(GetSignals()[signal])));
			 SetControlForeColor(statusLabels[signal], GetTraceColor(GetDisplayText(GetSignals()[signal])));

			 SetControlCaption(maxLabels[signal],    ScaleSampleValue(GetSignals()[signal], upperLevel));
			 SetControlCaption(maxLabels2[signal],   ScaleSampleValue(GetSignals()[signal], lowerLevel));
			 SetControlCaption(statusLabels[signal], ScaleSampleValue(GetSignals()[signal], (upperLevel + lowerLevel) / 2.0));
			}
			else
			{
			 // Slots past the plain signal count map to channel index signal minus that count, and
			 // use the alternate scaling.
			 SetControlForeColor(maxLabels2[signal],   GetTraceColor(GetResult(GetChannels()[signal - GetSignalCount(GetSignals())])));
			 SetControlForeColor(maxLabels[signal],    GetTraceColor(GetResult(GetChannels()[signal - GetSignalCount(GetSignals())])));
			 SetControlForeColor(statusLabels[signal], GetTraceColor(GetResult(GetChannels()[signal - GetSignalCount(GetSignals())])));

			 SetControlCaption(maxLabels[signal],    ScaleAlternateSample(GetChannels()[signal - GetSignalCount(GetSignals())], upperLevel));
			 SetControlCaption(maxLabels2[signal],   ScaleAlternateSample(GetChannels()[signal - GetSignalCount(GetSignals())], lowerLevel));
			 SetControlCaption(statusLabels[signal], ScaleAlternateSample(GetChannels()[signal - GetSignalCount(GetSignals())], (upperLevel + lowerLevel) / 2.0));
			}

			// Each width is the measured caption text plus 10 px padding.
			SetControlWidth(maxLabels[signal],    (int)MeasureStringSize(GetPaintGraphics(s), GetControlCaption(maxLabels[signal]),    GetControlFont(maxLabels[signal])).Width    + 10);
			SetControlWidth(maxLabels2[signal],   (int)MeasureStringSize(GetPaintGraphics(s), GetControlCaption(maxLabels2[signal]),   GetControlFont(maxLabels2[signal])).Width   + 10);
			SetControlWidth(statusLabels[signal], (int)MeasureStringSize(GetPaintGraphics(s), GetControlCaption(statusLabels[signal]), GetControlFont(statusLabels[signal])).Width + 10);

			if (GetControlWidth(maxLabels[signal]) + 10 > requiredWidth)
				requiredWidth = GetControlWidth(maxLabels[signal]) + 10;
			if (GetControlWidth(maxLabels2[signal]) + 10 > requiredWidth)
				requiredWidth = GetControlWidth(maxLabels2[signal]) + 10;
			if (GetControlWidth(statusLabels[signal]) + 10 > requiredWidth)
				requiredWidth = GetControlWidth(statusLabels[signal]) + 10;

			visibleIndex++;
		   }
		   else
		   {
			SetControlWidth(maxLabels[signal],    10);
			SetControlWidth(maxLabels2[signal],   10);
			SetControlWidth(statusLabels[signal], 10);

			SetControlVisible(maxLabels[signal],    false);
			SetControlVisible(maxLabels2[signal],   false);
			SetControlVisible(statusLabels[signal], false);
		   }
		  }
		  catch
		  {
		  }
		 }

		 // The panel grows whenever it is too narrow, but shrinks only when more than 10 px too
		 // wide, so small changes do not trigger LayoutControls on every paint.
		 if (GetControlWidth(iconPicture) < requiredWidth)
		 {
		  SetControlWidth(iconPicture, requiredWidth);
		  LayoutControls();
		 }
		 else if (GetControlWidth(iconPicture) - requiredWidth > 10)
		 {
		  SetControlWidth(iconPicture, requiredWidth);
		  LayoutControls();
		 }
		}

		[System.Runtime.CompilerServices.MethodImpl
		  (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)
		]
		private void
		OnGaugeMouseDown
		  (
		    Object         o
		  , MouseEventArgs s
		  )
		{
		 // A mouse press on the gauge only moves keyboard focus to the label panel.
		 FocusControl(iconPicture);
		}

		[System.Runtime.CompilerServices.MethodImpl
		  (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)
		]
		private void
		OnIndicatorPaint
		  (
		    Object         o
		  , PaintEventArgs s
		  )
		{Pen      framePen       =  null;
		 Point[]  marker         =  null;
		 Pen      outlinePen     =  null;
		 Brush    progressBrush  =  null;
		 Brush    trackBrush     =  null;

		 if (autoStart)
			 return;

		 // The ruler spans the graph box plus displayMode pixels to its left and columnCount2
		 // pixels to its right, so marker x values, offset by displayMode, line up with graph
		 // columns.
		 SetControlWidth(RulerBox, GetControlWidth(graphBox) + displayMode + columnCount2);
		 SetControlLeft (RulerBox, GetControlLeft(graphBox) - displayMode);
		 // Height is three pixels plus both label heights, and LayoutControls runs only when that
		 // height changes.
		 if (GetControlHeightValue(RulerBox) != 3 + GetControlHeightValue(minLabel) + GetControlHeightValue(maxLabel))
		 {
		  SetControlHeight(RulerBox, 3 + GetControlHeightValue(minLabel) + GetControlHeightValue(maxLabel));
		  LayoutControls();
		 }
		 SetControlBackColor(RulerBox, GetCursorControlBackgroundColor(GetConversionSettings()));

		 framePen = new Pen(GetCursorControlRectColor(GetConversionSettings()));
		 DrawPenRectangle(GetPaintGraphics(s), framePen, 0, 0, GetControlWidth(RulerBox), GetControlHeightValue(RulerBox));
		 DisposePen(framePen);

		 marker     = new Point[3];
		 outlinePen = new Pen(GetBlackColor());

		 // Each marker is a downward triangle with its tip on the ruler's bottom edge and a 10 px
		 // base 12 px above.
		 marker[0] = new Point(displayMode + GetProgressPosition(),     GetControlHeightValue(RulerBox));
		 marker[1] = new Point(displayMode + GetProgressPosition() - 5, GetControlHeightValue(RulerBox) - 12);
		 marker[2] = new Point(displayMode + GetProgressPosition() + 5, GetControlHeightValue(RulerBox) - 12);
		 DrawMarkerOutline(GetPaintGraphics(s), outlinePen, marker);
		 // When dataOffset is 1, the progress marker is filled with the selected colour.
		 if (dataOffset == 1)
			 progressBrush = new SolidBrush(GetSelectedMarkerColor(GetConversionSettings()));
		 else
			 progressBrush = new SolidBrush(GetMarkerColor(GetConversionSettings()));
		 FillMarker(GetPaintGraphics(s), progressBrush, marker);
		 DisposeBrush(progressBrush);

		 marker[0] = new Point(displayMode + GetTrackPosition(),     GetControlHeightValue(RulerBox));
		 marker[1] = new Point(displayMode + GetTrackPosition() - 5, GetControlHeightValue(RulerBox) - 12);
		 marker[2] = new Point(displayMode + GetTrackPosition() + 5, GetControlHeightValue(RulerBox) - 12);
		 DrawMarkerOutline(GetPaintGraphics(s), outlinePen, marker);
		 // The one outline pen serves both triangles, so it is disposed only after the second
		 // outline.
		 DisposePen(outlinePen);
		 // When dataOffset is 2, the track marker gets the selected colour instead.
		 if (dataOffset == 2)
			 trackBrush = new SolidBrush(GetSelectedMarkerColor(GetConversionSettings()));
		 else
			 trackBrush = new SolidBrush(GetMarkerColor(GetConversionSettings()));
		 FillMarker(GetPaintGraphics(s), trackBrush, marker);
		 DisposeBrush(trackBrush);
		}

		[System.Runtime.CompilerServices.MethodImpl
		  (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)
		]
		private void
		OnIndicatorMouseClick
		  (
		    Object         o
		  , MouseEventArgs s
		  )
		{
		 // Captures the mouse on the ruler only while a marker is selected; a repaint is requested
		 // either way.
		 if (dataOffset > 0)
			 SetControlCapture(RulerBox, true);
		 InvalidateControl(RulerBox);
		}

		[System.Runtime.CompilerServices.MethodImpl
		  (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)
		]
		private void
		OnReset
		  (
		    Object         o
		  , EventArgs      s
		  )
		{
		 // Clearing dataOffset deselects both markers, so the repaint draws them in the normal
		 // marker colour.
		 dataOffset      = 0;
		 InvalidateControl(RulerBox);
		}
	}
}
