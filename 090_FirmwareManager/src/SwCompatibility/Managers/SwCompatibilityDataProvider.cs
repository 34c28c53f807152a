using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using DriveType = FirmwareManager.SwCompatibility.DbModels.DriveType;
using FirmwareManager.SwCompatibility.DbModels;
using FirmwareManager.SwCompatibility.Interfaces;
using Newtonsoft.Json.Linq;

namespace FirmwareManager.SwCompatibility.Managers
{
    /// <summary>
    /// Seeds a newly created compatibility database from the data file shipped beside the shell
    /// (the database's file name with the .json extension, in the application's base directory):
    /// one list per table, named as the context's sets, each entry in its entity's own shape.
    /// </summary>
    internal class SwCompatibilityDataProvider : IDbContextDataProvider<SwCompatibilityDbContext>
    {
        public void Initialize(SwCompatibilityDbContext context)
        {
            string databaseFile = new SQLiteConnectionStringBuilder(context.Database.Connection.ConnectionString).DataSource;
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, Path.ChangeExtension(Path.GetFileName(databaseFile), ".json"))));

            context.ControlPrograms.AddRange(data[nameof(context.ControlPrograms)].ToObject<List<ControlProgram>>());
            context.ControlProgramTypes.AddRange(data[nameof(context.ControlProgramTypes)].ToObject<List<ControlProgramType>>());
            context.DriveTypes.AddRange(data[nameof(context.DriveTypes)].ToObject<List<DriveType>>());
            context.EquipmentTypes.AddRange(data[nameof(context.EquipmentTypes)].ToObject<List<EquipmentType>>());
            context.Equipments.AddRange(data[nameof(context.Equipments)].ToObject<List<Equipment>>());
            context.Firmwares.AddRange(data[nameof(context.Firmwares)].ToObject<List<Firmware>>());
            context.Compatibilities.AddRange(data[nameof(context.Compatibilities)].ToObject<List<Compatibility>>());
        }
    }
}
