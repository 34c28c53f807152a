using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    /// <summary>
    /// A <see cref="Commissioning"/> factory.
    /// </summary>
    /// <seealso cref="Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes.ICommissioningFactory" />
    internal class CommissioningFactory : BaseDibServiceDataFactory, ICommissioningFactory
    {
        private const string PREFIX = "Commissioning/";

        /// <summary>
        /// Initializes a new instance of the <see cref="CommissioningFactory"/> class.
        /// </summary>
        public CommissioningFactory()
        {
        }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns>
        /// An instance of <see cref="Commissioning" />.
        /// </returns>
        public Commissioning Create()
        {
            // Without initialization there are no readings, so null is returned instead of a
            // record with every step false.
            if (this.Initialized == false)
            {
                return null;
            }

            // A missing or unreadable reading becomes false through GetValueOrDefault, so "not
            // recorded" and "not done" look the same here.
            var commissioning = new Commissioning
            {
                IdRunDone = this.FirstOrDefaultBooleanValue(nameof(Commissioning.IdRunDone), "")
                    .GetValueOrDefault(),
                ElectricalInstallationDone =
                    this.FirstOrDefaultBooleanValue(nameof(Commissioning.ElectricalInstallationDone), "")
                        .GetValueOrDefault(),
                MechanicalInstallationDone =
                    this.FirstOrDefaultBooleanValue(nameof(Commissioning.MechanicalInstallationDone), "")
                        .GetValueOrDefault()
            };

            // Because missing readings became false, a record with all three steps false cannot be
            // told apart from no data, and is dropped.
            if (IsValid(commissioning))
            {
                return commissioning;
            }

            return null;
        }

        /// <summary>
        /// Gets the data binding for the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// A full data binding for a property.
        /// </returns>
        protected override string GetDataBinding(string propertyName)
        {
            return PREFIX + propertyName;
        }

        /// <summary>
        /// At least one step must be true; for example, only IdRunDone true is enough to keep the
        /// record.
        /// </summary>
        private static bool IsValid(object commissioning)
        {
            return ((Commissioning)commissioning).ElectricalInstallationDone
                   || ((Commissioning)commissioning).IdRunDone
                   || ((Commissioning)commissioning).MechanicalInstallationDone;
        }
    }
}
