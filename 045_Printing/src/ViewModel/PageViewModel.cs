/*
 * Declares a view-model class that holds no state and adds nothing to its DependencyObject base.
 */
using Printing.View;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using Windows = System.Windows.Controls;
using System.Windows.Threading;
using Core.Lib;
using Core;

namespace Printing.ViewModel
{
    public class PageViewModel : DependencyObject
    {
        /// <summary>
        /// Takes no arguments, and only the base DependencyObject constructor runs.
        /// </summary>
        public PageViewModel()
        {
        }
    }
}
