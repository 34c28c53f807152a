/*
 * Adds a BoardType string to the shared step configuration, following the same pattern: a default
 * constant for DefaultValue, an ordering constant nested in a StepOrdering subclass so it sits
 * with the base step's ordering values, and a setter that skips unchanged values and notifies
 * through the inherited OnPropertyChanged.
 */
using System;
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    using DRAVEVIO.DriveStartup.Services.Api;

    public class DriveWizardStepConfig : StepConfig, IDriveWizardStepConfig
    {
        #region Defaults for drive wizard step

        protected static class DriveWizardStepDefaults
        {
            public const string BoardType = "";
        }

        #endregion

        #region Ordering of drive wizard step

        protected class DriveWizardStepOrdering : StepOrdering
        {
            public const int _14_BoardType = 14;
        }

        #endregion

        private string boardType;
        [DefaultValue(DriveWizardStepDefaults.BoardType)]
        [DRAVEVIO.DriveStartup.Utils.PropertyOrder(DriveWizardStepOrdering._14_BoardType)]
        public virtual string BoardType
        {
            get
            {
                return boardType;
            }
            set
            {
                // The field starts null, and null and "" compare as different, so the first
                // assignment of "" still raises a notification.
                if (string.Equals(boardType, value, StringComparison.Ordinal))
                {
                    return;
                }
                boardType = value;
                OnPropertyChanged(nameof(BoardType));
            }
        }
    }
}
