/*
 * Declares a print wizard that is shown as a modal dialog, raises Closed, and builds a print
 * container from a template file.
 */
using System;
using System.Windows;
using SafetySetting2.Models;
using SafetySetting2.ViewModel;

namespace SafetySetting2.View
{
    public interface ISafetyPrintWizard
    {
        event EventHandler Closed;
        SafetyPrintContainer CreateSafetyPrintContainer(string templateFile);
        bool? ShowDialog();
    }
}
