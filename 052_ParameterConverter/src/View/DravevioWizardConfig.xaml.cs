/*
 * Shows one parameter group of the wizard and writes its edits back to the session. The
 * constructor loads the group's parameters into a ParameterFrame placed in FieldGrid.
 * UpdateSession later replaces that group's entries in GlobalProperties.ParameterDataSession with
 * copies of the frame's list items, restoring each item's value list from
 * GlobalProperties.WizardParameterData.
 */
namespace ParameterConverter.View {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.Win32;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using Core.Lib;
    using Core.Lib.Utils;
    using ParameterConverter.Common;
    using ParameterConverter.Model;
    using ParameterConverter.View;
    using ParameterConverter.ViewModel;

    /// <summary>
    /// Interaction logic for WizardConfigs.xaml
    /// </summary>
    public partial class DravevioWizardConfig : UserControl {
        #region Fields (4) 
        
        /// <summary>
        /// Frame that loads and lists the parameters of this page's group; its lstParView items are
        /// the source for UpdateSession.
        /// </summary>
        private ParameterFrame pf;
        private int _groupID;
        private string _catagory;
        private Core.Lib.Localization.LocalizationProvider loc;

        #endregion Fields 

        #region Constructors (1) 
        
        /// <summary>
        /// The category is used both as the page title and as the GroupName of every session entry
        /// written back.
        /// </summary>
        public DravevioWizardConfig(string category, int groupId) {
            InitializeComponent();
            loc = (Core.Lib.Localization.LocalizationProvider)this.FindResource("loc");
            loc.Initialize(FactoryInstanceContainer.EventAggregator, this);
            pf = new ParameterFrame();
            this.HeaderTitle = category;
            _groupID = groupId;
            _catagory = category;
            pf.GetParameterData(groupId);
            pf.CurrentGroupId = groupId;
            this.FieldGrid.Children.Clear();
            this.FieldGrid.Children.Add(pf);
        }

        #endregion Constructors 

        #region Properties (3) 

        /// <summary>
        /// Returns the WInd:WizardControl Key.
        /// </summary>
        public static string KeyText {
            get { return "Parameter Configuration"; }
        }

        /// <summary>
        /// Returns a header message for the actual wizard control.
        /// </summary>
        /// <value>The header description.</value>
        public string HeaderDescription {
            get { return Description.Text; }
            set { Description.Text = value; }
        }

        /// <summary>
        /// Returns a header title for the actual wizard control.
        /// </summary>
        public string HeaderTitle {
            get { return Title.Content.ToString(); }
            set { Title.Content = value; }
        }

        #endregion Properties 

        #region Methods (1) 
        
        // Public Methods (1) 

        /// <summary>
        /// Update the PameterDataSession value with the changed values
        /// </summary>
        public void UpdateSession() {
            // Does nothing when the session is empty, even if the frame holds items. Otherwise
            // this group's old entries are removed and one new WizardParameterInfo is added per
            // list item.
            if (GlobalProperties.ParameterDataSession.Count > 0) {
                GlobalProperties.ParameterDataSession.RemoveAll(x => x.GroupId == _groupID);
                var items = this.pf.lstParView.Items;
                for (int index = 0; index <= items.Count - 1; index++) {
                    var wpi = new WizardParameterInfo();
                    wpi.ParName = ((WizardParameterInfo)items[index]).ParName;
                    wpi.Unit = ((WizardParameterInfo)items[index]).Unit;
                    wpi.DefaultValue = ((WizardParameterInfo)items[index]).DefaultValue;
                    wpi.GroupIndex800 = ((WizardParameterInfo)items[index]).GroupIndex800;
                    wpi.GroupIndexDestinationDrive = ((WizardParameterInfo)items[index]).GroupIndexDestinationDrive;
                    wpi.SourceDriveParameterValue = ((WizardParameterInfo)items[index]).SourceDriveParameterValue;
                    wpi.ValueDestinationDrive = ((WizardParameterInfo)items[index]).ValueDestinationDrive;
                    wpi.GroupName = _catagory;
                    wpi.GroupId = _groupID;
                    // The value list is looked up by destination index and copied into a new list,
                    // so the session entry does not share the list object with
                    // WizardParameterData.
                    var sourceInfo = GlobalProperties.WizardParameterData.Find(x => x.GroupIndexDestinationDrive == wpi.GroupIndexDestinationDrive);
                    wpi.ValueList = sourceInfo != null && sourceInfo.ValueList != null ? new List<Core.Lib.BaseClass.ValueListItem>(sourceInfo.ValueList) : null;
                    if (wpi.ValueList != null) {
                        wpi.IsList = true;
                        // The source value is parsed as an invariant-culture UInt32, so
                        // non-numeric text throws. SelectValue is null when no list item has that
                        // value.
                        wpi.SelectValue = wpi.ValueList.Find(x => x.Value == UInt32.Parse(wpi.SourceDriveParameterValue, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else {
                        wpi.IsList = false;
                    }
                    GlobalProperties.ParameterDataSession.Add(wpi);
                }
            }
        }
        #endregion Methods 
    }
}
