/*
 * Holds three settings for a wizard step: a flag and two strings. The PropertyOrder attributes set
 * their display order, and the DefaultValue attributes repeat the constants from the defaults
 * class. Each setter stores the new value and raises PropertyChanged only when the value actually
 * differs from the current one.
 */
using System;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components.Steps
{
    public class CustomConfigParamStepConfig : StepConfig
    {
        /// <summary>
        /// Sort keys given to PropertyOrder for the properties below, in ascending order 14, 16,
        /// 18.
        /// </summary>
        protected class CustomConfigParamStepOrdering : StepConfig.StepOrdering
        {
            public const int _14_RemoveEmptyColumns = 14;
            public const int _16_Board = 16;
            public const int _18_FilePath = 18;
        }
        
        /// <summary>
        /// Attribute arguments must be compile-time constants, so these are const; only the flag
        /// default also seeds its backing field.
        /// </summary>
        protected static class CustomConfigParamStepDefaults
        {
            public const bool RemoveEmptyColumns = true;
            public const string Board = "";
            public const string FilePath = "";
        }	

        private bool _removeEmptyColumns = CustomConfigParamStepDefaults.RemoveEmptyColumns;
        private string _board;
        private string _filePath;


        [PropertyOrder(CustomConfigParamStepOrdering._14_RemoveEmptyColumns)]
        [DefaultValue(CustomConfigParamStepDefaults.RemoveEmptyColumns)]
        public virtual bool RemoveEmptyColumns
        {
            get { return _removeEmptyColumns; }
            // Assigning the value already held does nothing, so no PropertyChanged is raised.
            set {if (_removeEmptyColumns != value) { _removeEmptyColumns = value; OnPropertyChanged(nameof(RemoveEmptyColumns)); } }
        }

        [PropertyOrder(CustomConfigParamStepOrdering._16_Board)]
        [DefaultValue(CustomConfigParamStepDefaults.Board)]
        public virtual string Board
        {
            get { return _board; }
            // Ordinal comparison treats "abc" and "ABC" as different. Null and "" also differ, so
            // assigning "" to a fresh instance, whose field is null, still notifies.
            set { if (!string.Equals(_board, value, StringComparison.Ordinal)) { _board = value; OnPropertyChanged(nameof(Board)); } }
        }

        [PropertyOrder(CustomConfigParamStepOrdering._18_FilePath)]
        [DefaultValue(CustomConfigParamStepDefaults.FilePath)]
        public virtual string FilePath
        {
            get { return _filePath; }
            // Same compare-then-notify rule as Board.
            set { if (!string.Equals(_filePath, value, StringComparison.Ordinal)) { _filePath = value; OnPropertyChanged(nameof(FilePath)); } }
        }
    }
}
