namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms.DataVisualization.Charting;

    using ProtoBuf;

    /// <summary>
    /// Provides access to the metadata for a plot.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PlotMetadata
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
            public const int Comments = 1;
            /// <summary>
            /// Stored as Dictionary&lt;string, string&gt; under this tag, because the object-valued
            /// dictionary cannot be serialized by protobuf-net.
            /// </summary>
            public const int CustomProperties = 2;
            /// <summary>
            /// FormatVersion is a System.Version, so it is written as a string through the private
            /// FmtVersion property, which hard-codes 3 instead of this constant; both must stay
            /// equal.
            /// </summary>
            public const int FormatVersion = 3;
            public const int ItemNames = 4;
            public const int SerializationContent = 5;
            public const int Stamp = 6;
            /// <summary>
            /// The misspelling is part of the public names; the tag number, not the name, is what
            /// ends up in the file.
            /// </summary>
            public const int VieportSettings = 7;
            public const int Title = 8;

            #endregion
        }

        #endregion

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the comments for the plot.
        /// </summary>
        /// <value>
        /// The comments.
        /// </value>
        [ProtoMember(Tags.Comments)]
        public string Comments { get; set; }

        /// <summary>
        /// Gets or sets the custom properties of the plot.
        /// </summary>
        /// <value>
        /// The custom properties.
        /// </value>
        [Obsolete("Protobuf-net serializer doesn't support object type")]
        public Dictionary<string, object> CustomProperties { get; set; }

        /// <summary>
        /// Gets or sets the custom properties of the plot as text.
        /// </summary>
        /// <value>
        /// The custom properties as strings.
        /// </value>
        [ProtoMember(Tags.CustomProperties)]
        public Dictionary<string, string> CustomPropertiesAsString { get; set; }

        /// <summary>
        /// Gets or sets the format version.
        /// </summary>
        /// <value>
        /// The format version.
        /// </value>
        public Version FormatVersion { get; set; }

        /// <summary>
        /// Gets or sets the names of captured items (including X).
        /// </summary>
        /// <value>
        /// The item names.
        /// </value>
        [ProtoMember(Tags.ItemNames)]
        public string[] ItemNames { get; set; }

        /// <summary>
        /// Gets or sets information about plot components which should be restored after deserialization.
        /// </summary>
        /// <value>
        /// The serialization content.
        /// </value>
        [ProtoMember(Tags.SerializationContent)]
        public SerializationContent SerializationContent { get; set; }

        /// <summary>
        /// When the plot was serialized.
        /// </summary>
        /// <value>
        /// The stamp.
        /// </value>
        [ProtoMember(Tags.Stamp)]
        public DateTime Stamp { get; set; }

        /// <summary>
        /// Gets or sets the title of the plot.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        [ProtoMember(Tags.Title)]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the viewport settings.
        /// </summary>
        /// <value>
        /// The viewport settings.
        /// </value>
        [ProtoMember(Tags.VieportSettings)]
        public VieportSettings VieportSettings { get; set; }

        #endregion

        // Used by the serializer
        [ProtoMember(3)]
        private string FmtVersion
        {
            // Throws NullReferenceException if FormatVersion was never set, so it must be assigned
            // before serializing.
            get
            {
                return FormatVersion.ToString();
            }

            // Rebuilds the Version from text such as "1.2"; text that is not a valid version makes
            // the Version constructor throw, which fails the whole deserialization.
            set
            {
                FormatVersion = new Version(value);
            }
        }

        #region Methods

        /// <summary>
        /// Copies data from the obsolete (unsupported by ProtoBuf serializer) types format to the newer, supported format.
        /// </summary>
        public void CopyDataFromObsolete()
        {
#pragma warning disable 618
            // Only runs when the old dictionary holds data; otherwise any existing string
            // dictionary is left untouched.
            if (CustomProperties != null)
            {
                if (CustomPropertiesAsString == null)
                {
                    CustomPropertiesAsString = new Dictionary<string, string>();
                }
                else
                {
                    // Clearing the existing dictionary keeps the result a copy of the obsolete
                    // entries only, with no earlier values mixed in.
                    CustomPropertiesAsString.Clear();
                }

                foreach (KeyValuePair<string, object> pair in CustomProperties)
                {
                    // Each value becomes its ToString() text, so types are lost (for example 3.5
                    // becomes "3.5"); a null value throws here.
                    CustomPropertiesAsString.Add(pair.Key, pair.Value.ToString());
                }
            }
#pragma warning restore 618
        }

        /// <summary>
        /// Creates a vieport setting with <paramref name="plot" />'s viewport settings.
        /// </summary>
        /// <param name="plot">The plot from which to copy the viewport settings.</param>
        public void CreateVieportSettings(IPlotView plot)
        {
            // Captures the visible zoomed range, not the full axis range, so a restored plot
            // reopens at the same view.
            CreateVieportSettings(
                plot.ChartArea.AxisX.ScaleView.ViewMinimum,
                plot.ChartArea.AxisX.ScaleView.ViewMaximum,
                plot.ChartArea.AxisY.ScaleView.ViewMinimum,
                plot.ChartArea.AxisY.ScaleView.ViewMaximum);
        }

        /// <summary>
        /// Creates a vieport setting with the specified parameters.
        /// </summary>
        /// <param name="minX">The value (as a double) of the X axis minimum.</param>
        /// <param name="maxX">The maximum (as a double) of the X axis maximum.</param>
        /// <param name="minY">The value (as a double) of the Y axis minimum.</param>
        /// <param name="maxY">The maximum (as a double) of the Y axis maximum.</param>
        public void CreateVieportSettings(double minX, double maxX, double minY, double maxY)
        {
            // Settings are only created when the VieportSettings flag is set; if it is not set,
            // any existing VieportSettings object is kept unchanged.
            if ((SerializationContent & SerializationContent.VieportSettings) ==
                SerializationContent.VieportSettings)
            {
                VieportSettings = new VieportSettings() { ViewXMin = minX, ViewXMax = maxX, ViewYMin = minY, ViewYMax = maxY };
            }
        }

        #endregion
    }
}
