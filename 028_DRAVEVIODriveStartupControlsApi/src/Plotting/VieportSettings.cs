namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    using System;

    using ProtoBuf;

    /// <summary>
    /// Represents the vieport settings for a plot.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class VieportSettings
    {
        #region Auxiliary types

        /// <summary>
        /// The tag (used in serialization) associated with each member.
        /// </summary>
        public class Tags
        {
            // Used in serialization, don't delete or change
            #region Constants
            public const int ViewXMax = 1;
            /// <summary>
            /// Max is tagged before min on each axis. These numbers identify values in saved files,
            /// so swapping them would exchange minimum and maximum when older files are read.
            /// </summary>
            public const int ViewXMin = 2;
            public const int ViewYMax = 3;
            /// <summary>
            /// Protobuf does not write these doubles when they are zero, so a saved 0.0 limit is
            /// read back as the default value 0.
            /// </summary>
            public const int ViewYMin = 4;
            #endregion
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the maximum for the horizontal axis.
        /// </summary>
        /// <value>
        /// The axis maximum.
        /// </value>
        [ProtoMember(Tags.ViewXMax)]
        public double ViewXMax { get; set; }

        /// <summary>
        /// Gets or sets the minimum for the horizontal axis.
        /// </summary>
        /// <value>
        /// The axis minimum.
        /// </value>
        [ProtoMember(Tags.ViewXMin)]
        public double ViewXMin { get; set; }

        /// <summary>
        /// Gets or sets the maximum for the vertical axis.
        /// </summary>
        /// <value>
        /// The axis maximum.
        /// </value>
        [ProtoMember(Tags.ViewYMax)]
        public double ViewYMax { get; set; }

        /// <summary>
        /// Gets or sets the minimum for the vertical axis.
        /// </summary>
        /// <value>
        /// The axis minimum.
        /// </value>
        [ProtoMember(Tags.ViewYMin)]
        public double ViewYMin { get; set; }

        #endregion
    }
}
