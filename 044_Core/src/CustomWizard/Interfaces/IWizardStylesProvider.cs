/*
 * Supplies WPF styles and templates for wizard pages: text and grid styles per heading level, and
 * cell templates bound to a path for text, number and date editing and for combo box columns, plus
 * resource names for page colours.
 */
using Core.CustomWizard.Models;
using System;
using System.Windows;

namespace Core.CustomWizard.Interfaces
{
  public interface IWizardStylesProvider : IDisposable
  {
    string PageBackgroundName { get; }

    string PageForegroundName { get; }

    Style CreateDataGridComboBoxColumnStyle(string binding);

    DataTemplate CreateDateTimeCellEditingTemplate(string binding);

    DataTemplate CreateNumericCellEditingTemplate(string binding);

    DataTemplate CreateTextBlockCellTemplate(string binding, string format);

    Style GetDataGridCellStyle(HeadingLevels level);

    Style GetDataGridColumnHeaderStyle(HeadingLevels level);

    Style GetElementStyle();

    Style GetTextBlockStyle(HeadingLevels level);
  }
}
