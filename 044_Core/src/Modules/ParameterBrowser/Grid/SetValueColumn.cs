/*
 * Shows and edits one named set's value of a parameter in a data grid column, looking the set
 * parameter up by SetName in the row's ParameterMapSetValues. Editing asks GetEditableControl for
 * a control bound to that set parameter. Display uses the base element, except when the set
 * parameter has a value map or bit mask; then the editable control itself is shown. Group rows and
 * rows with no entry for SetName get no editor.
 */
using System.Windows;
using System.Windows.Controls;
using Core.Lib.BaseClass;

namespace Core.Modules.ParameterBrowser.Grid
{
  public class SetValueColumn : ValueColumn
  {
    /// <summary>
    /// Defaults to an empty string; a row only shows set values whose map key equals this name
    /// exactly.
    /// </summary>
    public static readonly DependencyProperty SetNameProperty = DependencyProperty.Register("SetName", typeof(string), typeof(SetValueColumn), new UIPropertyMetadata(""));

    public string SetName
    {
      get
      {
        return (string)GetValue(SetNameProperty);
      }
      set
      {
        SetValue(SetNameProperty, value);
      }
    }

    protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
    {
      if (dataItem is BrowserParameterItem item)
      {
        if (item.ParameterViewModel is ParameterViewModel viewModel)
        {
          // A row with no set-value map gets no editor at all.
          if (viewModel.ParameterMapSetValues == null) return null;
          if (viewModel.ParameterMapSetValues.ContainsKey(SetName))
          {
            ParameterViewModel setParam = viewModel.ParameterMapSetValues[SetName];
            if (item.IsGroup || setParam == null) return null;
            if (GetEditableControl(cell, dataItem, setParam) is FrameworkElement element)
            {
              // Once an editor opens for a dummy set parameter, the flag is cleared and a ToolTip
              // change is raised so bindings read the tooltip again.
              if (setParam.IsDummy) // If is dummy set parameter
              {
                setParam.IsDummy = false;
                setParam.OnPropertyChanged("ToolTip");
              }
              return element;
            }
          }
        }
      }
      return null;
    }

    protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
    {
      FrameworkElement element = base.GenerateElement(cell, dataItem);
      if (dataItem is BrowserParameterItem item)
      {
        if (item.ParameterViewModel is ParameterViewModel viewModel)
        {
          if (viewModel.ParameterMapSetValues != null && viewModel.ParameterMapSetValues.ContainsKey(SetName))
          {
            ParameterViewModel setParam = viewModel.ParameterMapSetValues[SetName];
            if (!item.IsGroup && setParam != null)
            {
              // render menu button if the parameter has a value map or a bit mask
              if (setParam.Type == DriveParameterType.REFERENCE_PARAMETER_MAP || setParam.Parameter.BitMask)
              {
                // This control is returned before the alignment and DataContext steps below, so
                // those steps never apply to it.
                FrameworkElement control = GetEditableControl(cell, dataItem, setParam) as FrameworkElement;
                if (control is Button button)
                {
                  button.SetResourceReference(FrameworkElement.StyleProperty, "ToolButton_1px");
                }
                return control;
              }
            }
          }
        }
      }
      // Set alignment
      element.HorizontalAlignment = HorizontalAlignment;
      element.VerticalAlignment = VerticalAlignment;
      // Set DataContext
      if (element is TextBlock textBlock)
      {
        // Bindings on the text block then resolve against the row item.
        textBlock.DataContext = dataItem;
      }
      return element;
    }
  }
}
