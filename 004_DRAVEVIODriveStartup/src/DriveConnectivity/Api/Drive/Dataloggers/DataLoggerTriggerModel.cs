namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers
{
    #region Using Directives

    using Core.Lib.BaseClass;

    #endregion

    /// <summary>
    /// This class is a model for the TriggerModel.
    /// </summary>
    public class DataLoggerTriggerModel
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of <see cref="DataLoggerTriggerModel" />.
        /// </summary>
        public DataLoggerTriggerModel(ushort id, ushort index, TriggerProperties properties, TriggerSettings settings)
        {
            // Identyfier, Index and Properties are fixed here and have only private setters;
            // Settings alone can be replaced after construction.
            Identyfier = id;
            Index = index;
            Properties = properties;
            this.Settings = settings;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or private sets the Identyfier.
        /// </summary>
        public virtual ushort Identyfier { get; private set; }

        /// <summary>
        /// Gets or private sets the Index.
        /// </summary>
        public virtual ushort Index { get; private set; }

        /// <summary>
        /// Gets or private sets the Properties.
        /// </summary>
        public virtual TriggerProperties Properties { get; private set; }

        /// <summary>
        /// Gets or sets the Settings.
        /// </summary>
        public virtual TriggerSettings Settings { get; set; }

        #endregion
    }
}
