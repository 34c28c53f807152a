/*
 * Declares creating a print wizard from an owner window, parameters, an int-to-text device info
 * lookup and an optional print action.
 */
using SafetySetting2.Models;
using System;
using System.Collections.Generic;
using System.Windows;

namespace SafetySetting2.View.Printing
{
    public interface ISafetyPrintWizardFactory
    {
        ISafetyPrintWizard Create(Window owner, List<SafetyParameter> parameters, Func<int, string> devInfo, Action printFunc = null);
    }
}
