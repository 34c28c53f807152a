/*
 * Attached CanDrag flag that lets a window be moved by pressing the mouse anywhere on it. True
 * subscribes a MouseDown handler and false removes it; that handler restores a maximized window
 * and otherwise drags on a left press.
 */
using System.Windows;
using System.Windows.Input;

namespace Core.Lib.Xaml;

/// <summary>
/// 無枠ウインドウの移動を可能にします。
/// </summary>
public sealed class DragWindowAttachedProperty
{
	/// <summary>
	/// ドラッグ移動可能かを設定または取得します。
	/// </summary>
	public static readonly DependencyProperty CanDragProperty =
		DependencyProperty.RegisterAttached("CanDrag", typeof(bool), typeof(DragWindowAttachedProperty), new PropertyMetadata(false, PropertyChanged));

	/// <summary>
	/// Private constructor; the class only hosts static attached-property members.
	/// </summary>
	private DragWindowAttachedProperty()
	{
	}

	/// <summary>
	/// ドラッグ移動可能かを設定または取得します。
	/// </summary>
	/// <param name="element">値を取得する対象の要素を指定します。</param>
	public static bool GetCanDrag(DependencyObject element)
	{
		if (element == null)
		{
			return false;
		}

		return (bool)element.GetValue(CanDragProperty);
	}

	/// <summary>
	/// ドラッグ移動可能かを設定または取得します。
	/// </summary>
	/// <param name="element">値を設定する対象の要素を指定します。</param>
	/// <param name="value">値として格納する指定します。</param>
	public static void SetCanDrag(DependencyObject element, bool value)
	{
		if (element == null)
		{
			return;
		}

		element.SetValue(CanDragProperty, value);
	}

	private static void PropertyChanged(object sender, DependencyPropertyChangedEventArgs args)
	{
		// Only Window targets react; on other elements the flag is stored without effect.
		if (sender is not Window window)
		{
			return;
		}

		if (args.NewValue is not bool value)
		{
			return;
		}

		if (!value)
		{
			// Removal works because the static local function yields equal delegates on each
			// conversion.
			window.MouseDown -= OnMouseDown;
			return;
		}

		window.MouseDown += OnMouseDown;

		// 内部的な処理。マウスボタンが押されたら実行。
		// 最大化されているときは通常サイズに戻す。
		static void OnMouseDown(object? sender, MouseButtonEventArgs args)
		{
			if (sender is not Window window)
			{
				return;
			}

			if (window.WindowState == WindowState.Maximized)
			{
				// Any button restores a maximized window; dragging needs a further left press.
				window.WindowState = WindowState.Normal;
				return;
			}
			else if (args.ChangedButton != MouseButton.Left)
			{
				return;
			}

			window.DragMove();
		}
	}
}
