/*
 * Configures a plot component around an observable list of data items and a DisplayControler flag.
 * The constructor subscribes to the list, so any add, remove, replace or clear reports DataItems
 * as changed; Destroy removes that subscription and then empties the list. Clone gives the copy
 * its own new list holding a clone of each item. AddOrUpdateTranslation handles the DataItems
 * property specially: for each item whose DataBinding parses as a parameter address, it registers
 * a translation keyed by the item's display name. Every other property goes to the base
 * implementation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class PlotBasedComponentConfig : ComponentConfig
    {
        protected class PlotBasedComponentConfigOrdering : ComponentOrdering
        {
            public const int _106_DisplayControler = 106;
        }

        public static class PlotBasedComponentConfigDefaults
        {
            public const string ConfigurationCategory = "Parameters";
            public const bool DisplayControler = true;
            public const string Signal = "Signal";
            public const string SignalDataBinding = "{bcu}00.00";
        }

        protected ObservableCollection<DataItemConfig> m_DataItems;

        /// <summary>
        /// DisplayControler starts as true, matching its DefaultValue attribute.
        /// </summary>
        public PlotBasedComponentConfig()
        {
            _displayControler = PlotBasedComponentConfigDefaults.DisplayControler;
            m_DataItems = new ObservableCollection<DataItemConfig>();
            m_DataItems.CollectionChanged += DataItems_CollectionChanged;
        }

        [Browsable(true)]
        [Category(PlotBasedComponentConfigDefaults.ConfigurationCategory)]
        public virtual ObservableCollection<DataItemConfig> DataItems
        {
            get { return m_DataItems; }
        }


        private bool _displayControler;

        [DefaultValue(PlotBasedComponentConfigDefaults.DisplayControler)]
        [TypeConverter(typeof(LowerCaseBooleanConverter))]
        [PropertyOrder(PlotBasedComponentConfigOrdering._106_DisplayControler)]
        [Category("Parameters")]
        public virtual bool DisplayControler
        {
            get { return _displayControler; }
            set
            {
                if (_displayControler == value)
                    return;

                _displayControler = value;
                OnPropertyChanged("DisplayControler");
            }
        }

        public override bool AddOrUpdateTranslation(IWizardComponent component, string translationId, string languageId, bool ifTranslated)
        {
            // Passing true makes the lookup ignore case, so "dataitems" still finds DataItems. A
            // missing property or a null value returns false.
            PropertyDescriptor property = TypeDescriptor.GetProperties(this).Find(translationId, true);
            if (property == null)
            {
                return false;
            }

            object propertyValue = property.GetValue(this);
            if (propertyValue == null)
            {
                return false;
            }

            // This is a reference comparison, so only the exact collection instance held by this
            // object triggers per-item translation.
            if (propertyValue == (object)DataItems)
            {
                DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters.ParameterAddress address = null;
                string translatedName = null;

                foreach (var i in DataItems)
                {
                    // Items whose binding does not parse are skipped without notice. The method
                    // still returns true when the list is empty or no binding parsed.
                    bool success = DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters.ParameterAddress.TryParse(i.DataBinding, out address);

                    if (!success) continue;

                    translatedName = PrepareTranslatedName(address, i);
                    // Each item's display name becomes the translation key, and the generated
                    // "Signal@..." name becomes its text.
                    AddOrUpdateTranslation(component, i.DisplayName, translatedName, languageId, ifTranslated);
                }
                return true;
            }

            return base.AddOrUpdateTranslation(component, translationId, languageId, ifTranslated);
        }

        public override object Clone()
        {
            // Without the new list below, the copy would keep referring to this object's
            // collection, and edits to either would show in both.
            PlotBasedComponentConfig retCfg = (PlotBasedComponentConfig)base.Clone();
            retCfg.m_DataItems = new ObservableCollection<DataItemConfig>();
            retCfg.DataItems.AddRange(DataItems.Select(item => (DataItemConfig)item.Clone()));
            return retCfg;
        }

        public override void Destroy()
        {
            if (m_DataItems != null)
            {
                // Unsubscribing before Clear means clearing the list raises no DataItems
                // notification from this object.
                m_DataItems.CollectionChanged -= DataItems_CollectionChanged;
            }
            m_DataItems.Clear();

            base.Destroy();
        }

        /// <summary>
        /// The event details are ignored; every collection change reports the whole DataItems
        /// property.
        /// </summary>
        private void DataItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SendPropertyChangedNotification("DataItems");
        }

        private string PrepareTranslatedName(DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters.ParameterAddress address, DataItemConfig item)
        {
            // A Bit of 0 or above adds a suffix: address form X with Bit 3 gives "Signal@X/Bit3",
            // while Bit -1 gives "Signal@X".
            var suffix = item.Bit >= 0 ? string.Format("/Bit{0}", item.Bit) : string.Empty;
            return string.Format("{0}@{1}{2}", "Signal", address.IdentifierForm, suffix);
        }
    }
}
