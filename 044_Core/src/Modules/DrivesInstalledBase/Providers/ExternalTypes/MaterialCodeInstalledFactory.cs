/*
 * Builds MaterialCodeInstalled entries from wizard table values bound to the materials columns.
 * Create passes the base CreateComponents this per-entry builder and the four column bindings:
 * type, material code, installed and long-life fan. Each entry is read by index and key. Null
 * booleans become false, and an entry with empty text and both flags false comes back as null.
 */
using DRAVEVIO.Drives.DriveBase;
using Core.CustomWizard.Models;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
using System;
using System.Collections.Generic;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    /// <summary>
    /// Fabrique responsável pela conversão das propriedades de códigos de materiais instalados em um equipamento.
    /// </summary>
    internal class MaterialCodeInstalledFactory : BaseDibServiceDataFactory, IMaterialCodeInstalledFactory
    {
        public MaterialCodeInstalledFactory()
        {
        }

        public List<MaterialCodeInstalled> Create()
        {
            return CreateComponents(CreateMaterialCodeInstalled, WizardTableTargets.TargetDataBinding_Materials_Type
                , WizardTableTargets.TargetDataBinding_Materials_MaterialCode, WizardTableTargets.TargetDataBinding_Materials_Installed, WizardTableTargets.TargetDataBinding_Materials_LongLifeFan);
        }

        /// <summary>
        /// Bindings are the materials property path followed directly by the property name, with no
        /// separator added.
        /// </summary>
        protected override string GetDataBinding(string propertyName) => WizardTableTargets.PropertyMaterials+propertyName;

        /// <summary>
        /// Throws InvalidCastException if handed anything other than a MaterialCodeInstalled.
        /// </summary>
        private static bool IsValid(object material)
            => !String.IsNullOrEmpty(((MaterialCodeInstalled)material).Type) || !String.IsNullOrEmpty(((MaterialCodeInstalled)material).MaterialCode)
                    || ((MaterialCodeInstalled)material).LongLifeFan || ((MaterialCodeInstalled)material).Installed;

        private MaterialCodeInstalled CreateMaterialCodeInstalled(uint index, string key)
        {
            // GetValueOrDefault makes a null boolean result false, so IsValid treats that flag as
            // unset.
            MaterialCodeInstalled ret = new MaterialCodeInstalled()
            {
                Type = FirstOrDefaultValue(index, WizardTableTargets.TargetDataBinding_Materials_Type, key),
                MaterialCode = FirstOrDefaultValue(index, WizardTableTargets.TargetDataBinding_Materials_MaterialCode, key),
                Installed = FirstOrDefaultBooleanValue(index, WizardTableTargets.TargetDataBinding_Materials_Installed, key).GetValueOrDefault(),
                LongLifeFan = FirstOrDefaultBooleanValue(index, WizardTableTargets.TargetDataBinding_Materials_LongLifeFan, key).GetValueOrDefault()
            };

            if (IsValid(ret))
                return ret;

            return null;
        }
    }
}
