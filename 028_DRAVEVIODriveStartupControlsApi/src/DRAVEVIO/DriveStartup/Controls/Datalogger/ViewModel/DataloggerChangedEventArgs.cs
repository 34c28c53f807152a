/*
 * Event data naming a datalogger view model and one of its property names, plus a RefreshUI flag
 * passed on to handlers.
 */
using System;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;


namespace DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel
{
    public class DataloggerChangedEventArgs : EventArgs
    {
        /// <summary>
        /// This form always leaves RefreshUI false; only the three-argument constructor can make it
        /// true.
        /// </summary>
        public DataloggerChangedEventArgs(IDataLoggerViewModel model, string propertyName)
        {
            Model = model;
            PropertyName = propertyName;
            RefreshUI = false;
        }

        public DataloggerChangedEventArgs(IDataLoggerViewModel model, bool refresh, string propertyName)
        {
            Model = model;
            RefreshUI = refresh;
            PropertyName = propertyName;
        }

        public IDataLoggerViewModel Model { get; private set; }

        public string PropertyName { get; private set; }

        public bool RefreshUI { get; private set; }
    }
}
