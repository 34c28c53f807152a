/*
 * Shows in a Windows Forms property grid whatever object the designer reports as selected. The
 * constructor subscribes to a selection-changed event on the event aggregator, and each event
 * replaces SelectedObject and toggles the command pane. Dispose removes that subscription. Service
 * requests the grid cannot answer go to the designer host when one is set, or else to the language
 * service passed to the constructor.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.StepDesigner.Core.Api;

namespace DRAVEVIO.DriveStartup.StepDesigner.Controls
{
    /// <summary>
    /// Implements a PropertyGrid that follows the designer selection.
    /// </summary>
    public class PropertiesGrid : PropertyGrid
    {
        #region Private Fields

        private IEventAggregator m_eventAggregator = null;

        #endregion

        #region Constructors

        public PropertiesGrid(IEventAggregator eventAggregator, IConfigpkgLanguageService configpkgLanguageService)
        {
            m_eventAggregator = eventAggregator;
            m_configpkgLanguageService = configpkgLanguageService;
            this.HelpVisible = false;

            // Delivered on the UI thread, so the handler can set SelectedObject whichever thread
            // publishes the event.
            m_eventAggregator.GetEvent<DesignerSelectionChangedEvent>().Subscribe(DesignerSelectionChanged, ThreadOption.UIThread);
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///   Get/Set StepDesigner IDesignerHost for PropertyGrid
        /// </summary>
        public IDesignerHost DesignerHost { get; set; } = null;

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            // The IsDisposed check keeps a repeated Dispose call from unsubscribing again, while
            // base disposal still runs each time.
            if (!IsDisposed)
            {
                m_eventAggregator.GetEvent<DesignerSelectionChangedEvent>().Unsubscribe(DesignerSelectionChanged);
            }
            base.Dispose(disposing);
        }

        protected override object GetService(Type service)
        {
            // get service from either this PropGrid or DesignerHost
            var ret = base.GetService(service);
            // Once DesignerHost is set, its answer is returned even when it is null, so the
            // language service is reached only while no host is set.
            if (ret == null)
            {
                if (DesignerHost != null)
                {
                    return DesignerHost.GetService(service);
                }
                if (service == typeof(IConfigpkgLanguageService))
                {
                    return m_configpkgLanguageService;
                }
            }

            return ret;
        }
        #endregion

        #region Private Methods

        private void DesignerSelectionChanged(object e)
        {
            if (IsDisposed)
            {
                return;
            }

            if (e is DesignerSelectionChangedEventArgs eventArgs)
            {
                var editor = eventArgs.Selected as Control;
                // A selected control that is already disposed clears the grid instead of being
                // inspected.
                if (editor != null && editor.IsDisposed)
                {
                        this.SelectedObject = null;
                }
                else
                {
                    SelectedObject = (eventArgs).Selected;
                }

                // Commands are hidden for a DataGridView selection and turned back on for any
                // other selection.
                if (CanShowCommands && SelectedObject is DataGridView)
                {
                    CommandsVisibleIfAvailable = false;
                }
                else if (!CommandsVisibleIfAvailable)
                {
                    CommandsVisibleIfAvailable = true;
                }
            }
        }
        #endregion
        /// <summary>
        /// Returned by GetService when neither the grid nor a designer host supplies this service.
        /// </summary>
        protected IConfigpkgLanguageService m_configpkgLanguageService;
    }

}
