/*
 * Declares the main view: an Errors ListView and setting dependency property values.
 */
using Core.Lib.Interface;
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View;

public interface IMainView : IViewWithClosing, IView
{
	ListView Errors { get; }

	void SetValue(DependencyProperty dp, object value);
}
