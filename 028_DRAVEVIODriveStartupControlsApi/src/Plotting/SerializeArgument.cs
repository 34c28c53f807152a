namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    using System;

    /// <summary>
    /// Used in connection with async serialization.
    /// </summary>
    public class SerializeArgument
    {
        #region Properties

        /// <summary>
        /// Gets or sets the filename for the file to which the plot will be serialized.
        /// </summary>
        /// <value>
        /// The filename.
        /// </value>
        public string Filename { get; set; }

        /// <summary>
        /// Called when the plot is about to be saved.
        /// </summary>
        /// <value>
        /// The on begin.
        /// </value>
        public Action OnBegin { get; set; }

        /// <summary>
        /// Called when the plot has been saved successfully.
        /// </summary>
        /// <value>
        /// The on completed.
        /// </value>
        public Action OnCompleted { get; set; }

        /// <summary>
        /// Called when an error occurred.
        /// </summary>
        /// <value>
        /// The on error.
        /// </value>
        public Action<Exception> OnError { get; set; }

        #endregion
    }
}
