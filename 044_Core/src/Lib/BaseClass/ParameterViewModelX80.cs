using Core.Lib.Interface;
using Core.Modules.OfflineModules.ValueListItemSelector;
using Core.Modules.ValueListItemSelector;
using Core.Utils;
using System;
using System.Windows;
using Core.Lib.Utils;

namespace Core.Lib.BaseClass
{
    public partial class ParameterViewModelX80 : ParameterViewModel
    {
        #region Members

        //if value list is expanded, it combines the valuelistname and valuelistvalue
        //when value list is collapsed, it shows the input or the valuelistname of the selected item
        public string CurrentValueListText { get; set; }

        //if value list is collapsed, show the input, if it is expanded, show the valuelistname
        //the current view is chosen by showtextbox or not.
        public bool CurrentEditMode { get; set; }

        /// <summary>
        /// Created with each view model, so every instance owns a separate drive parameter view
        /// model.
        /// </summary>
        private DriveParameterViewModel _driveParaViewModel = new DriveParameterViewModel();
        #endregion


        /// <summary>
        /// In offline drive no backup is not management 
        /// </summary>
        public virtual void setType(DriveParameterType type)
        {
            // Only records the type; the offline subclass overrides this and leaves backup
            // handling to its own flag.
            this.DriveParameter.Type = type;
        }
    }
}
