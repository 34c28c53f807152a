namespace DRAVEVIO.DriveStartup.Controls.Api.Parameters
{
    /// <summary>
    /// Parameter browser view interactions.
    /// </summary>
    public interface IParameterBrowserPresenter
    {
        /// <summary>
        /// Occurs when channel is selected.
        /// </summary>
        /// <param name="nodeEventArgs">The <see cref="NodeEventArgs"/> instance containing the event data.</param>
        void OnChannelSelected(NodeEventArgs nodeEventArgs);
        /// <summary>
        /// Occurs when group is double clicked.
        /// </summary>
        /// <param name="e">The <see cref="NodeEventArgs"/> instance containing the event data.</param>
        void OnGroupDoubleClicked(NodeEventArgs e);
        /// <summary>
        /// Occurs when group is selected.
        /// </summary>
        /// <param name="nodeEventArgs">The <see cref="NodeEventArgs"/> instance containing the event data.</param>
        void OnGroupSelected(NodeEventArgs nodeEventArgs);
        /// <summary>
        /// Occurs when parameter double clicked.
        /// </summary>
        /// <param name="e">The <see cref="ParameterEventArgs"/> instance containing the event data.</param>
        void OnParameterDoubleClick(ParameterEventArgs e);
        /// <summary>
        /// Occurs when parameter dragged.
        /// </summary>
        /// <param name="e">The <see cref="ParameterEventArgs"/> instance containing the event data.</param>
        void OnParameterDrag(ParameterEventArgs e);

        /// <summary>
        /// Occurs when parameter selected.
        /// </summary>
        /// <param name="e">The <see cref="ParameterEventArgs"/> instance containing the event data.</param>
        void OnParameterSelected(ParameterEventArgs e);
    }
}
