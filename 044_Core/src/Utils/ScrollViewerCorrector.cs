/*
 * Provides an attached bool property that, set on a ScrollViewer, hooks its PreviewMouseWheel.
 * Each wheel turn is first offered to the element under the mouse. If that element leaves it
 * unhandled and the viewer is already at its top or bottom, the wheel is passed on to the parent
 * instead of being swallowed. Setting the property false unhooks the handler, and on other element
 * types the change does nothing. A static list of event args in flight keeps the handler from
 * reacting to the copy it raises itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace Core.Utils
{
	public class ScrollViewerCorrector
	{
		public static readonly DependencyProperty FixScrollingProperty;

		/// <summary>
		/// Holds the copies OnPreviewMouseWheel raises while they are routed, so the handler can
		/// tell its own copy from a real wheel event.
		/// </summary>
		private static List<MouseWheelEventArgs> _reentrantList;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ScrollViewerCorrector()
		{
			// The default is false, and each change of value is routed to
			// OnFixScrollingPropertyChanged.
			FixScrollingProperty = DependencyProperty.RegisterAttached("FixScrolling", typeof(bool), typeof(ScrollViewerCorrector), new FrameworkPropertyMetadata(false, OnFixScrollingPropertyChanged));
			_reentrantList = new List<MouseWheelEventArgs>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetFixScrolling(DependencyObject obj)
		{
			return (bool)obj.GetValue(FixScrollingProperty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OnFixScrollingPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			ScrollViewer scrollViewer = sender as ScrollViewer;
			if (scrollViewer == null)
			{
				return;
			}
			if ((bool)e.NewValue)
			{
				scrollViewer.PreviewMouseWheel += OnPreviewMouseWheel;
			}
			else
			{
				scrollViewer.PreviewMouseWheel -= OnPreviewMouseWheel;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetFixScrolling(DependencyObject obj, bool value)
		{
			obj.SetValue(FixScrollingProperty, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			try
			{
				ScrollViewer scrollViewer = sender as ScrollViewer;
				if (scrollViewer == null || e == null || e.Handled)
				{
					return;
				}
				// The copy tunnels from the root down to the original source and passes back
				// through this viewer, which must ignore it.
				if (_reentrantList.Contains(e))
				{
					return;
				}
				// Raising a fresh tunneling copy on the original source lets inner controls handle
				// the wheel before this viewer acts.
				MouseWheelEventArgs mouseWheelEventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
				{
					RoutedEvent = UIElement.PreviewMouseWheelEvent,
					Source = sender
				};
				_reentrantList.Add(mouseWheelEventArgs);
				UIElement uIElement = e.OriginalSource as UIElement;
				if (uIElement != null)
				{
					uIElement.RaiseEvent(mouseWheelEventArgs);
				}
				// RaiseEvent runs the whole route before returning, so the copy is removed only
				// after every handler has seen it.
				_reentrantList.Remove(mouseWheelEventArgs);
				if (mouseWheelEventArgs.Handled)
				{
					return;
				}
				// Top means wheel up with offset 0. Bottom means wheel down with offset at or
				// beyond extent minus viewport, so extent 500 and viewport 200 put the bottom at
				// 300.
				bool atTop = e.Delta > 0 && scrollViewer.VerticalOffset == 0.0;
				bool atBottom = e.Delta <= 0 && scrollViewer.VerticalOffset >= scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
				// The logical parent is tried first, then the visual one. A parent that is not a
				// UIElement gives null and stops the hand-off.
				UIElement parentElement = (scrollViewer.Parent ?? VisualTreeHelper.GetParent(scrollViewer)) as UIElement;
				if ((atTop || atBottom) && parentElement != null)
				{
					// Marking the original as handled keeps this viewer from scrolling, and the
					// bubbling MouseWheel raised on the parent lets outer scrollers take the
					// wheel.
					e.Handled = true;
					MouseWheelEventArgs bubbleEventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
					{
						RoutedEvent = UIElement.MouseWheelEvent,
						Source = sender
					};
					parentElement.RaiseEvent(bubbleEventArgs);
				}
			}
			catch
			{
			}
		}
	}
}
