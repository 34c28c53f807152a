/*
 * Holds one parameter as plain public fields: flags as bools, type and format codes as uints, and
 * the value, limits and default as strings. The constructor only sets up the bit list.
 */
using System.Collections.Generic;

namespace Core.Modules.OfflineModules.ParVeldadexXMLclasses
{
    public class OfflineParameter_x80
    {
        public bool AlwaysCopy;
        public string Ap_programming;
        public bool AT_DEFAULT;

        public string Available_for_application;

        public string Belongs_to_user_set;
        public bool BIT_MASK;
        /// <summary>
        /// Created empty in the constructor, so a new instance can take items without a null check
        /// unless the field is reassigned.
        /// </summary>
        public List<BitListItem> BitList;
        public bool CONT_CHANGING;
        public string Default;
        public bool DEFAULT_DISABLE;
        public bool DISCRETE_LIST;
        public uint DisplayFormat;
        public string Family_name;
        public string Family_version;
        public int GroupIndex;
        public bool HIDE_UI_H;
        public uint Internal_type;
        /// <summary>
        /// Min, Max and Default are text, so any numeric range check must parse them first.
        /// </summary>
        public string Max;
        public string Min;
        public string Module;
        public string No_backup;
        public bool NO_COMPARE;
        public int ParameterIndex;
        public string Restore_type;
        public string SelectedIndex;
        public bool SIGNAL;
        public bool SOURCE;
        public bool TRIGGER;
        public uint Type;
        public uint Unit;

        public string Value;
        public string Value_editing;
        public string Value_name_list_handle;
        public string VariedSelectionValue;
        public bool WP;
        public bool WP_START_ACT;
        public bool WP_UI_H;
        public bool WP0;

        public OfflineParameter_x80()
        {
            BitList = new List<BitListItem>();
        }
    }
}
