using System;
using DRAVEVIO.Model.Parameters;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.Controls.Controls
{
  /// <summary>
  /// Resolver for parameter control types. Based on the parameter's display format and 
  /// type it determines the control type which will be used to represent the parameter.
  /// Enum parameters are represented by a combo box, other parameters by a control
  /// matching their display format, or by a text box otherwise.
  /// </summary>
  public static class ParameterControlTypeResolver
  {
    /// <summary>
    /// Get the control type which should be used to represent the <paramref name="parameter"/>.
    /// </summary>
    /// <param name="parameter">Parameter for which to get the control type.</param>
    /// <returns>The type of the labeled control representing the parameter.</returns>
    public static Type GetControlType(IParameter parameter)
    {
      // The enum check comes before the display format, so an enum parameter always gets a combo
      // box whatever its display format says.
      if (parameter is IEnumParameter)
      {
        return typeof(LabeledControl<ComboBoxParameterControl>);
      }
      // Reading the display format assumes a non-null parameter; a null argument throws here.
      ParameterDisplayFormat displayFormat = parameter.ParameterDisplayFormat;
      switch (displayFormat)
      {
        case ParameterDisplayFormat.String:
          return typeof(LabeledControl<StringParameterControl>);
        case ParameterDisplayFormat.Binary:
          return typeof(LabeledControl<BinaryParameterControl>);
        case ParameterDisplayFormat.Numeric:
          return typeof(LabeledControl<NumericParameterControl>);
        case ParameterDisplayFormat.Hex:
          return typeof(LabeledControl<HexParameterControl>);
        // Any display format not listed, including values added to the enum later, falls back to a
        // plain labelled text box.
        default:
          return typeof(LabeledControl<DRAVEVIO.DriveStartup.Forms.TextBox>);
      }
    }
  }
}
