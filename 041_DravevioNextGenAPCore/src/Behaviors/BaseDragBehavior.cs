/*
 * Abstract base for behaviors attached to a FrameworkElement; its only state is one static element
 * that all derived behaviors share.
 */
namespace Dravevio.NextGenAP.Core.Behaviors
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Interactivity;
    using System.Windows.Media.Animation;

    public abstract class BaseDragBehavior : Behavior<FrameworkElement>
    {
        #region Public Properties, Logically Grouped and Ordered

        protected BaseDragBehavior()
        {
        }

        #endregion

        #region Fields

        /// <summary>
        /// Static, so every instance of every subclass reads and writes this one value.
        /// </summary>
        public static FrameworkElement DragScope;

        #endregion
    }
}
