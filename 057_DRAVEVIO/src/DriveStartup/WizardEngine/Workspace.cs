namespace DRAVEVIO.DriveStartup.WizardEngine
{
    using System.Collections.Generic;
    using DRAVEVIO.DriveStartup.Commands;
    using DRAVEVIO.WizardEngine.Api.ProjectManagement;

    /// <summary>
    /// Represents the work and resources available to the Steps of a Wizard
    /// </summary>
    public class Workspace
    {
        #region Public Properties

        /// <summary>
        /// Gets the Command Repository of the AppDomain
        /// </summary>
        public ICommandRepository Commands
        {
            // Each access resolves the repository from the context again, so callers get whatever
            // Context holds at that moment.
            get
            {
                return Context.Resolve<ICommandRepository>();
            }
        }

        /// <summary>
        /// Gets or sets the WizardContext of the Steps
        /// </summary>
        public IWizardContext Context { get; private set; }

        /// <summary>
        /// Gets the Wizard's navigation manager
        /// </summary>
        public INavigationService Navigator
        {
            // Resolved from Context on every access, so the navigator always comes from the
            // current registration and is not cached here.
            get
            {
                return Context.Resolve<INavigationService>();
            }
        }

        /// <summary>
        /// Gets the Project Management Service
        /// </summary>
        public IProjectManagementService ProjectManager
        {
            get
            {
                return Context.Resolve<IProjectManagementService>();
            }
        }

        /// <summary>
        /// Gets or sets the User Interface Service
        /// </summary>
        public IUIService UIService { get; private set; }

        /// <summary>
        /// Gets the Enumerable list of available/registrered IWizardViews
        /// </summary>
        public IEnumerable<IWizardView> Views
        {
            // Resolves the whole set of registered views from Context on each access.
            get
            {
                return Context.Resolve<IEnumerable<IWizardView>>();
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of Workspace
        /// </summary>
        /// <param name="context"></param>
        /// <param name="uiService"></param>
        public Workspace(IWizardContext context, IUIService uiService)
        {
            // UIService is set only here and is never replaced, so Confirm and ShowStatus always
            // go to the instance given at construction.
            this.UIService = uiService;
            this.Context = context;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Displays a message to the user and returns whether or not the user
        /// confirmed what was asked by the message
        /// </summary>
        /// <param name="confirmationMessage">Message to display</param>
        /// <param name="caption">Caption of the display</param>
        /// <returns>true if user selected yes, or false otherwise.</returns>
        public bool Confirm(string confirmationMessage, string caption)
        {
            // Delegates to UIService and returns true only when the user chose yes.
            return UIService.Confirm(confirmationMessage, caption);
        }

        /// <summary>
        /// Shows a non-modal box to the user 
        /// </summary>
        /// <param name="msg">Message to display in the box</param>
        public void ShowStatus(string msg)
        {
            // Non-modal, so it returns without waiting for the user.
            UIService.ShowStatus(msg);
        }
        #endregion

    }
}
