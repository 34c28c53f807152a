using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

namespace DRAVEVIO.DriveStartup.Controls.Api.Parameters
{
    /// <summary>
    /// Parameter browser view API.
    /// </summary>
    public interface IParameterBrowserView
    {
        /// <summary>
        /// Clears this instance.
        /// </summary>
        void Clear();
        /// <summary>
        /// Sets the channels.
        /// </summary>
        /// <value>
        /// The channels.
        /// </value>
        IEnumerable<string> Channels { set; }
        /// <summary>
        /// Sets the cursor.
        /// </summary>
        /// <value>
        /// The cursor.
        /// </value>
        Cursor Cursor { set; }
        /// <summary>
        /// Sets the progress image.
        /// </summary>
        /// <value>
        /// The progress image.
        /// </value>
        Image ProgressImage { set; }
        /// <summary>
        /// Initializes the specified presenter.
        /// </summary>
        /// <param name="presenter">The presenter.</param>
        void Initialize(IParameterBrowserPresenter presenter);
        /// <summary>
        /// Invalidates the node.
        /// </summary>
        /// <param name="node">The node.</param>
        void InvalidateNode(IBrowsableTreeNode node);
        /// <summary>
        /// Masks this instance.
        /// </summary>
        void Mask();
        /// <summary>
        /// Called when [refresh canceled].
        /// </summary>
        void OnCanceled();
        /// <summary>
        /// Refreshes the parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        void RefreshParameter(IParameter param);
        /// <summary>
        /// Uns the mask.
        /// </summary>
        void UnMask();
        /// <summary>
        /// Updates the parameter.
        /// </summary>
        /// <param name="paramAddress">The parameter address.</param>
        /// <param name="value">The value.</param>
        void UpdateParameter(ParameterAddress paramAddress, string value);
    }
}
