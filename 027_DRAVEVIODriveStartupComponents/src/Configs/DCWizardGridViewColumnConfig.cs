/*
 * Holds the settings of one wizard data grid column and reports edits through PropertyChanged.
 * Each setter raises the event through OnPropertyChanged only when the value really changes. Edits
 * inside the PossibleValues collection are forwarded as a change of PossibleValues itself. The
 * ShouldSerialize methods let a serializer decide, property by property, whether to write it.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.Model.Configuration;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class DCWizardGridViewColumnConfig : INotifyPropertyChanged
    {
        /// <summary>
        /// Default values kept in one place; they match the DefaultValue attributes on the
        /// properties below.
        /// </summary>
        public static class DCWizardGridViewColumnConfigDefaults {
            public const string DataBinding = "";

            public const bool Enabled = true;

            public const string Name = "";

            public const DCWizardDataGridViewColumnType Type = DCWizardDataGridViewColumnType.String;
        }

        /// <summary>
        /// Display positions passed to the PropertyOrder attributes on the properties below.
        /// </summary>
        protected static class DCWizardGridViewColumnConfigOrdering
        {
            public const int _0_Name = 0;

            public const int _2_DataBinding = 2;

            public const int _4_Enabled = 2;

            public const int _6_Type = 4;

            public const int _20_PossibleValues = 10;
        }
        private ObservableCollection<EnumValue> possibleValues;

        private string _DataBinding;

        private bool _Enabled;

        private string name;

        private DCWizardDataGridViewColumnType type;

        /// <summary>
        /// Starts every field at the value its DefaultValue attribute names. It also hooks the
        /// initial empty collection, so changes to it are reported from the start.
        /// </summary>
        public DCWizardGridViewColumnConfig()
        {
            name = "";
            _DataBinding = "";
            possibleValues = new ObservableCollection<EnumValue>();
            _Enabled = true;
            type = DCWizardDataGridViewColumnType.String;
            possibleValues.CollectionChanged += OnPossibleValuesCollectionChanged;
        }

        #region Public Events

        public virtual event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Public Members

        [DefaultValue("")]
        [PropertyOrder(DCWizardGridViewColumnConfigOrdering._2_DataBinding)]
        public virtual string DataBinding
        {
            get => _DataBinding;
            // Assigning an equal string again raises no event; string != compares contents, not
            // references.
            set
            {
                if (_DataBinding != value)
                {
                    _DataBinding = value;
                    OnPropertyChanged(nameof(DataBinding));
                }
            }
        }

        [TypeConverter(typeof(LowerCaseBooleanConverter))]
        [DefaultValue(true)]
        [PropertyOrder(DCWizardGridViewColumnConfigOrdering._4_Enabled)]
        public virtual bool Enabled
        {
            get => _Enabled;
            set
            {
                if (_Enabled != value)
                {
                    _Enabled = value;
                    OnPropertyChanged(nameof(Enabled));
                }
            }
        }

        [DefaultValue("")]
        [PropertyOrder(DCWizardGridViewColumnConfigOrdering._0_Name)]
        public virtual string Name
        {
            get => name;
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        [PropertyOrder(DCWizardGridViewColumnConfigOrdering._20_PossibleValues)]
        public virtual ObservableCollection<EnumValue> PossibleValues
        {
            get => possibleValues;
            // Moves the CollectionChanged subscription from the old collection to the new one, so
            // edits to a replaced list no longer raise events here. Null is accepted: the old list
            // is unhooked and nothing new is hooked.
            set
            {
                if (possibleValues == value)
                {
                    return;
                }

                if (possibleValues != null)
                {
                    possibleValues.CollectionChanged -= OnPossibleValuesCollectionChanged;
                }

                possibleValues = value;
                OnPropertyChanged(nameof(PossibleValues));

                if (possibleValues != null)
                {
                    possibleValues.CollectionChanged += OnPossibleValuesCollectionChanged;
                }
            }
        }

        [TypeConverter(typeof(EnumConverter))]
        [DefaultValue(DCWizardDataGridViewColumnType.String)]
        [PropertyOrder(DCWizardGridViewColumnConfigOrdering._6_Type)]
        public virtual DCWizardDataGridViewColumnType Type
        {
            get => type;
            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }

            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Always true, so Name is written even when it equals its default empty string.
        /// </summary>
        public virtual bool ShouldSerializeName()
        {
            return true;
        }

        /// <summary>
        /// True only for a drop-down column that has values. DropDown with three values gives true,
        /// String with three values gives false, and DropDown with an empty or null list gives
        /// false.
        /// </summary>
        public virtual bool ShouldSerializePossibleValues()
        {
            return (Type == DCWizardDataGridViewColumnType.DropDown
                    && PossibleValues != null
                    && PossibleValues.Count != 0);
        }
        #endregion

        #region Private & Base Methods
        /// <summary>
        /// Any collection change, including add, remove, replace, move or reset, surfaces as a
        /// PossibleValues property change; the sender and arguments are not examined.
        /// </summary>
        private void OnPossibleValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(PossibleValues));
        }
        #endregion
    }
}
