/*
 * Tells whether a WPF window is shown as a modal dialog by reading Window's non-public
 * _showingAsDialog field through reflection.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Interop;

namespace Core.Lib.Extensions;

/// <summary>
/// This extension is responsible for determine is window modal or not.
/// </summary>
public static class WindowExtensions
{
    #region Methods

    public static bool IsModal(this Window window)
    {
        if (window == null)
        {
            return false;
        }

        var fieldInfo = typeof(Window).GetField("_showingAsDialog", BindingFlags.Instance | BindingFlags.NonPublic);

        if (fieldInfo == null)
        {
            return false;
        }

        if (fieldInfo.GetValue(window) is not bool isModelDialog)
        {
            return false;
        }

        if (isModelDialog)
        {
            // Both must hold: the flag is set and the calling thread's dispatcher is in a modal
            // state. A null window, a missing field or a non-bool value gives false instead.
            return ComponentDispatcher.IsThreadModal;
        }

        return false;
    }

    #endregion
}
