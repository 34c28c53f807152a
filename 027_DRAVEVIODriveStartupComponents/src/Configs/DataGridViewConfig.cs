/*
 * Holds the settings for a grid component: an edit flag and two observable column lists. The
 * constructor subscribes a handler to each list, so adding, removing or replacing columns in
 * either list raises a change notification for "LeftSideContent". AllowEdit raises its own
 * notification only when its value actually changes. Destroy removes both handlers, empties both
 * lists and then runs the base teardown. GetColumns gives the plain column list to callers as the
 * engine's column interface type.
 */
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Utils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class DataGridViewConfig : ComponentConfig, DRAVEVIO.WizardEngine.Api.IDataGridViewConfig
    {
        protected class DataGridViewOrdering : ComponentConfig.ComponentOrdering
        {
            /// <summary>
            /// Position key that the PropertyOrder attribute on AllowEdit uses.
            /// </summary>
            public const int _106_AllowEdit = 106;
        }
        
        private ObservableCollection<GridViewColumnConfig> _Columns;
        private ObservableCollection<DCWizardGridViewColumnConfig> dcWizardColumns;
        private bool _AllowEdit;
        
        public DataGridViewConfig()
        {
            _Columns = new ObservableCollection<GridViewColumnConfig>();
            // Neither list field is reassigned in this class, so each handler stays attached until
            // Destroy removes it.
            _Columns.CollectionChanged += OnColumnsChanged;
            dcWizardColumns = new ObservableCollection<DCWizardGridViewColumnConfig>();
            dcWizardColumns.CollectionChanged += OnDCWizardColumnsChanged;
        }
        
        [TypeConverter(typeof(DRAVEVIO.DriveStartup.WizardEngine.LowerCaseBooleanConverter))]
        [DefaultValue(false)]
        [Category("Configuration")]
        [PropertyOrder(DataGridViewOrdering._106_AllowEdit)]
        public virtual bool AllowEdit {
            get {
                return _AllowEdit;
            }
            set {
                // Assigning the current value again returns here and raises no notification.
                if ((_AllowEdit == value))
                {
                    return;
                }
                _AllowEdit = value;
                OnPropertyChanged("AllowEdit");
            }
        }
        
        
        [Category("Configuration")]
        public virtual ObservableCollection<GridViewColumnConfig> Columns
        {
            get
            {
                return _Columns;
            }
        }
        
        [Category("DC Wizard Configuration")]
        public virtual ObservableCollection<DCWizardGridViewColumnConfig> DCWizardColumns
        {
            get
            {
                return dcWizardColumns;
            }
        }
        
        public override void Destroy()
        {
            if ((dcWizardColumns != null))
            {
                dcWizardColumns.CollectionChanged -= OnDCWizardColumnsChanged;
            }
            // The handler was removed just above, so this Clear raises no LeftSideContent
            // notification while the object is torn down.
            dcWizardColumns.Clear();
            
            if ((_Columns != null))
            {
                _Columns.CollectionChanged -= OnColumnsChanged;
            }
            _Columns.Clear();
            
            base.Destroy();
        }
        
        public virtual List<DRAVEVIO.WizardEngine.Api.IGridViewColumnConfig> GetColumns()
        {
            // OfType drops null entries, and it keeps every GridViewColumnConfig because that
            // class implements the interface. Each call builds a new list, so callers cannot
            // change Columns through the list they get back. The ?? below returns an empty list
            // when an override of Columns returns null.
            List<DRAVEVIO.WizardEngine.Api.IGridViewColumnConfig> columns = Columns?.OfType<DRAVEVIO.WizardEngine.Api.IGridViewColumnConfig>().ToList();
            return columns ?? new List<DRAVEVIO.WizardEngine.Api.IGridViewColumnConfig>();
        }
        
        private void OnColumnsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Both lists report the same property name, whichever list changed and however it
            // changed.
            SendPropertyChangedNotification("LeftSideContent");
        }
        
        private void OnDCWizardColumnsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SendPropertyChangedNotification("LeftSideContent");
        }
    }
}
