namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    using System.Collections.Generic;

    using ProtoBuf;

    /// <summary>
    /// Represents a whole plot, both data and metadata.
    /// </summary>
    [ProtoContract]
    public class PlotSerializationModel
    {
        #region Auxiliary types

        #region Tags

        /// <summary>
        /// The tag (used in serialization) associated with each member.
        /// </summary>
        public class Tags
        {
            #region Constants

            // Used in serialization, don't delete or change
            public const int Items = 2;
            /// <summary>
            /// The tag numbers are fixed in saved files, and their order does not need to match the
            /// order of the declarations. Metadata is 1 and Items is 2; renumbering either makes
            /// existing plot files unreadable.
            /// </summary>
            public const int Metadata = 1;
            #endregion
        }

        #endregion

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlotSerializationModel" /> class.
        /// </summary>
        public PlotSerializationModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlotSerializationModel" /> class.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        /// <param name="items">The plot items.</param>
        public PlotSerializationModel(PlotMetadata metadata, ICollection<DataItem> items)
        {
            // The metadata is stored by reference, so later changes to the caller's object show up
            // in this model.
            Metadata = metadata;
            // The items are copied into a new list, so adding or removing items in the source
            // collection afterwards does not change this model; the DataItem objects themselves
            // are shared. A null collection makes the List constructor throw.
            Items = new List<DataItem>(items);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the items i.e. the plot data.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        [ProtoMember(Tags.Items)]
        public List<DataItem> Items { get; set; }

        /// <summary>
        /// Gets or sets the plot metadata.
        /// </summary>
        /// <value>
        /// The metadata.
        /// </value>
        [ProtoMember(Tags.Metadata)]
        public PlotMetadata Metadata { get; set; }

        #endregion
    }
}
