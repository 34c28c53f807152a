/*
 * Describes one grid column by its name, visibility and data type, and implements the engine's
 * column interface. DataGridViewConfig.GetColumns returns these objects through that interface.
 * The constructor sets values that match the declared defaults. The properties are plain
 * auto-properties and raise no change notifications. ShouldSerializeName makes Name serialize
 * every time, even when it is empty.
 */
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Utils;
using System;
using System.ComponentModel;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class GridViewColumnConfig:DRAVEVIO.WizardEngine.Api.IGridViewColumnConfig
    {
        protected static class GridViewColumnConfigDefaults
        {
            public const string Name = "";
            public const DRAVEVIO.Model.Configuration.DataGridViewColumnType Type = DRAVEVIO.Model.Configuration.DataGridViewColumnType.String;
            public const bool Visible = true;
        }

        protected static class GridViewColumnConfigOrdering
        {
            public const int _0_Name = 0;
            public const int _2_Visible = 2;
            public const int _4_Type = 4;
        }

        public GridViewColumnConfig()
        {
            Name = GridViewColumnConfigDefaults.Name;
            // Uses a literal true, which has the same value as
            // GridViewColumnConfigDefaults.Visible.
            Visible = true;
            Type = GridViewColumnConfigDefaults.Type;
        }
        
        [PropertyOrder(GridViewColumnConfigOrdering._0_Name)]
        public virtual string Name { get; set; }
        
        
        [TypeConverter(typeof(DRAVEVIO.DriveStartup.WizardEngine.LowerCaseBooleanConverter))]
        [DefaultValue(GridViewColumnConfigDefaults.Visible)]
        [PropertyOrder(GridViewColumnConfigOrdering._2_Visible)]
        public virtual bool Visible { get; set; }
        
        [DefaultValue(GridViewColumnConfigDefaults.Type)]
        [PropertyOrder(GridViewColumnConfigOrdering._4_Type)]
        public virtual DRAVEVIO.Model.Configuration.DataGridViewColumnType Type { get; set; }
        
        /// <summary>
        /// This follows the ShouldSerialize naming convention. Returning true makes serializers
        /// that honour the convention write Name even when it holds the empty default.
        /// </summary>
        public virtual bool ShouldSerializeName()
        {
            return true;
        }
    }
}
