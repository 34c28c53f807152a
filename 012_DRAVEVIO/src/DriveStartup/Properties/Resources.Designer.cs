namespace DRAVEVIO.DriveStartup.Properties
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
                public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DRAVEVIO.DriveStartup.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static System.Drawing.Bitmap DRAVEVIOLogo
        {
            get
            {
                object obj = ResourceManager.GetObject("DRAVEVIOLogo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ActualParameters
        {
            get
            {
                object obj = ResourceManager.GetObject("ActualParameters", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap browseImage
        {
            get
            {
                object obj = ResourceManager.GetObject("browseImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string BrowsingChannelsMessage
        {
            get
            {
                return ResourceManager.GetString("BrowsingChannelsMessage", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap CommissioningManual
        {
            get
            {
                object obj = ResourceManager.GetObject("CommissioningManual", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Connect
        {
            get
            {
                object obj = ResourceManager.GetObject("Connect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CustomerReport
        {
            get
            {
                object obj = ResourceManager.GetObject("CustomerReport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Disconnect
        {
            get
            {
                object obj = ResourceManager.GetObject("Disconnect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string DongleIdsDiffer_DoesUserWantToProceedQuestion
        {
            get
            {
                return ResourceManager.GetString("DongleIdsDiffer_DoesUserWantToProceedQuestion", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap DownloadAll
        {
            get
            {
                object obj = ResourceManager.GetObject("DownloadAll", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string DownloadAllParametersCaption
        {
            get
            {
                return ResourceManager.GetString("DownloadAllParametersCaption", resourceCulture);
            }
        }

        public static string DownloadAllParametersConfirmationMessage
        {
            get
            {
                return ResourceManager.GetString("DownloadAllParametersConfirmationMessage", resourceCulture);
            }
        }

        public static string EmptyProjectTitle
        {
            get
            {
                return ResourceManager.GetString("EmptyProjectTitle", resourceCulture);
            }
        }

        public static string ErrorCaption
        {
            get
            {
                return ResourceManager.GetString("ErrorCaption", resourceCulture);
            }
        }

        public static string ErrorCreateingWindowHandle
        {
            get
            {
                return ResourceManager.GetString("ErrorCreateingWindowHandle", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap ErrorList
        {
            get
            {
                object obj = ResourceManager.GetObject("ErrorList", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Export
        {
            get
            {
                object obj = ResourceManager.GetObject("Export", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap FaultLogger
        {
            get
            {
                object obj = ResourceManager.GetObject("FaultLogger", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap FolderOpened
        {
            get
            {
                object obj = ResourceManager.GetObject("FolderOpened", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string GoingOfflineMessage
        {
            get
            {
                return ResourceManager.GetString("GoingOfflineMessage", resourceCulture);
            }
        }

        public static string GoingOnlineMessage
        {
            get
            {
                return ResourceManager.GetString("GoingOnlineMessage", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap Help
        {
            get
            {
                object obj = ResourceManager.GetObject("Help", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string IncorrectNumberOfBoardsWarning
        {
            get
            {
                return ResourceManager.GetString("IncorrectNumberOfBoardsWarning", resourceCulture);
            }
        }

        public static string InformationCaption
        {
            get
            {
                return ResourceManager.GetString("InformationCaption", resourceCulture);
            }
        }

        public static string LoadingOldVersionCaption
        {
            get
            {
                return ResourceManager.GetString("LoadingOldVersionCaption", resourceCulture);
            }
        }

        public static string LoadingOldVersionMessage
        {
            get
            {
                return ResourceManager.GetString("LoadingOldVersionMessage", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap NewDocument
        {
            get
            {
                object obj = ResourceManager.GetObject("NewDocument", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string OnSuccessfulDownloadWithConfiguration
        {
            get
            {
                return ResourceManager.GetString("OnSuccessfulDownloadWithConfiguration", resourceCulture);
            }
        }

        public static string OnSuccessfulDownloadWithoutConfiguration
        {
            get
            {
                return ResourceManager.GetString("OnSuccessfulDownloadWithoutConfiguration", resourceCulture);
            }
        }

        public static string OpenProjectAndDisconnectMessage
        {
            get
            {
                return ResourceManager.GetString("OpenProjectAndDisconnectMessage", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap PackageManager
        {
            get
            {
                object obj = ResourceManager.GetObject("PackageManager", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string ProjectOpeningExceptionCaption
        {
            get
            {
                return ResourceManager.GetString("ProjectOpeningExceptionCaption", resourceCulture);
            }
        }

        public static string ReadWriteMenuCaption
        {
            get
            {
                return ResourceManager.GetString("ReadWriteMenuCaption", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap ServiceReport
        {
            get
            {
                object obj = ResourceManager.GetObject("ServiceReport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>Logged for each control the wizard context is connected to; {0} the control.</summary>
        public static string ConnectedWizardContextToControlLogMessage => "Wizard context connected to {0}";

        /// <summary>Joins the lines of a parameter-description export file.</summary>
        public static string exportFileDelimiter => System.Environment.NewLine;

        /// <summary>The log browser's menu icon (null: the image is not in the tree).</summary>
        public static System.Drawing.Icon Paste => (System.Drawing.Icon)ResourceManager.GetObject("Paste", resourceCulture);

        public static string NameOfHmiSoftwareFile => ResourceManager.GetString("NameOfHmiSoftwareFile", resourceCulture);

        public static string DCT_PlotDialog_TitleCurves => ResourceManager.GetString("DCT_PlotDialog_TitleCurves", resourceCulture);

        public static System.Drawing.Bitmap Splash
        {
            get
            {
                object obj = ResourceManager.GetObject("Splash", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string StayOnlineMessage
        {
            get
            {
                return ResourceManager.GetString("StayOnlineMessage", resourceCulture);
            }
        }

        public static string StepCompletedStatus
        {
            get
            {
                return ResourceManager.GetString("StepCompletedStatus", resourceCulture);
            }
        }

        public static string StepFailedStatus
        {
            get
            {
                return ResourceManager.GetString("StepFailedStatus", resourceCulture);
            }
        }

        public static string StepUncompletedStatus
        {
            get
            {
                return ResourceManager.GetString("StepUncompletedStatus", resourceCulture);
            }
        }

        public static string SWVersionDiffersWarning
        {
            get
            {
                return ResourceManager.GetString("SWVersionDiffersWarning", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap ViewParameters
        {
            get
            {
                object obj = ResourceManager.GetObject("ViewParameters", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string WarningCaption
        {
            get
            {
                return ResourceManager.GetString("WarningCaption", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap WriteValue
        {
            get
            {
                object obj = ResourceManager.GetObject("WriteValue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string WrongTypeOfBoardsWarning
        {
            get
            {
                return ResourceManager.GetString("WrongTypeOfBoardsWarning", resourceCulture);
            }
        }
    }
}
