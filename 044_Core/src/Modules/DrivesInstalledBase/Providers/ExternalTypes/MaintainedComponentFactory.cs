using System;
using System.Collections.Generic;
using System.Linq;
using Core.CustomWizard.Models;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    /// <summary>
    /// Fabrique responsable por gerar uma lista de componentes mantidos de acordo com o tipo
    /// <see cref="MaintainedComponent"/>.
    /// </summary>
    internal class MaintainedComponentFactory : BaseDibServiceDataFactory, IMaintainedComponentFactory
    {
        protected internal const string ReportToDibColumnBinding = "Report";

        public MaintainedComponentFactory()
        {
        }

        public List<MaintainedComponent> Create()
        {
            //pega a lista de todas as tabelas que obtiveram a busca pela tabela que contribui para o data binding (campo que identifica a tabela do modelo)
            List<WizardTableRowValues> rows = FindFirstTableWithData(WizardTableTargets.PropertyMaintainedComponents);

            // A missing table and a table with no rows both yield null, matching the null result
            // when every row is rejected.
            if (rows == null || rows.Count == 0)
                return null;

            List<MaintainedComponent> list = new List<MaintainedComponent>();
            foreach (var row in rows)
            {
                // Rows that are not marked for reporting or that carry no data come back as null
                // and are skipped, so the list holds only reportable components.
                MaintainedComponent row_component = Create(row);
                if(row_component != null)
                    list.Add(row_component);
            }

            // Returns null rather than an empty list when no row qualifies, so callers must handle
            // null both for a missing table and for a table whose rows were all dropped.
            return list.Count > 0 ? list : null;
        }

        /// <summary>
        /// Retorna o valor da célula cujo data binding corresponde ao informado, ou vazio caso não exista.
        /// </summary>
        protected internal static string GetValueByTargetBinding(WizardTableRowValues row, string binding)
        {
            // Matching uses ordinal, case-sensitive comparison, and only the first cell with the
            // binding is read if several share it.
            WizardTableCell cell = row.Cells.FirstOrDefault(x => string.Equals(x.TargetDataBinding, binding));
            return cell?.Value ?? string.Empty;
        }

        /// <summary>
        /// Converte um objeto <see cref="WizardTableRowValues"/> em <see cref="MaintainedComponent"/>.
        /// </summary>
        protected internal MaintainedComponent Create(WizardTableRowValues row)
        {
            // The Empty row is excluded by reference, so only that shared instance is filtered
            // here; a row with no cells is also rejected before any lookup.
            if (row == null || row.Cells == null || row == WizardTableRowValues.Empty)
                return null;

            MaintainedComponent component = null;

            // A missing "Report" cell yields an empty string; whatever DecodeToBoolean returns for
            // it, a null result is treated as false, so only rows explicitly marked for reporting
            // are converted.
            bool? reportToDib = valueProvider.DecodeToBoolean(GetValueByTargetBinding(row, ReportToDibColumnBinding));

            if (reportToDib.GetValueOrDefault())
            {
                component = new MaintainedComponent()
                {
                    SerialNumber = GetValueByTargetBinding(row, WizardTableTargets.TargetDataBinding_MaintainedComponents_SerialNumber),
                    OldSerialNumber = GetValueByTargetBinding(row, WizardTableTargets.TargetDataBinding_MaintainedComponents_OldSerialNumber),
                    Description = GetValueByTargetBinding(row, WizardTableTargets.TargetDataBinding_MaintainedComponents_Description),
                    ParentSerialNumber = GetValueByTargetBinding(row, WizardTableTargets.TargetDataBinding_MaintainedComponents_ParentSerialNumber),
                    MaterialCode = GetValueByTargetBinding(row, WizardTableTargets.TargetDataBinding_MaintainedComponents_MaterialCode),
                    Action = GetValueByTargetBinding(row, WizardTableTargets.TargetDataBinding_MaintainedComponents_Action),
                    Version = GetValueByTargetBinding(row, WizardTableTargets.TargetDataBinding_MaintainedComponents_Version),
                    Position = GetValueByTargetBinding(row, WizardTableTargets.TargetDataBinding_MaintainedComponents_Position)
                };
            }

            if (component != null && IsValid(component))
                return component;

            return null;
        }

        /// <summary>
        /// Valida se os campos obtidos são válidos.
        /// </summary>
        protected internal static bool IsValid(MaintainedComponent maintaned)
        {
            // A component is kept when at least one of its eight text fields is non-empty; a row
            // marked for reporting but left entirely blank is discarded.
            return !String.IsNullOrEmpty(maintaned.MaterialCode) 
                ||
                !String.IsNullOrEmpty(maintaned.SerialNumber) 
                || 
                !String.IsNullOrEmpty(maintaned.Action)
                ||
                !String.IsNullOrEmpty(maintaned.OldSerialNumber)
                ||
                !String.IsNullOrEmpty(maintaned.Description)
                ||
                !String.IsNullOrEmpty(maintaned.ParentSerialNumber)
                ||
                !String.IsNullOrEmpty(maintaned.Version)
                ||
                !String.IsNullOrEmpty(maintaned.Position);
        }

        /// <summary>
        /// Rerorna o caminho do campo visualizado na interface do usuário, o qual identifica o nome da propriedade do objeto de dominio a qual determina o nome da coluna do modelo de planilha associado na plataforma de assistente.
        /// </summary>
        /// <param name="propertyName">Nome da propriedade a ser referenciada</param>
        protected override string GetDataBinding(string propertyName)
        {
            // Every property maps to the same table binding, unlike the material factory, which
            // appends the property name to its prefix.
            return WizardTableTargets.PropertyMaintainedComponents;
        }
    }
}
