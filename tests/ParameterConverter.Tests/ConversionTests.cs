using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Core.Backup;
using Core.Common;
using Core.Lib.BaseClass;
using ParameterConverter.ViewModel;
using Xunit;

namespace ParameterConverter.Tests
{
    // The conversion's own code runs under Mono as far as the version check of the old file and the reading of the
    // target file: past them ConversionController's methods name WPF types (MessageBox, MainWindow, Core's
    // InstanceContainer), which Mono cannot load. The rest of the conversion is checked on the shipped database
    // through the queries and casts of its readers.
    public class ConversionTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "ConversionTests" + Guid.NewGuid().ToString("N"));

        public ConversionTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void OldFileVersionIsFoundInTheShippedDatabaseAndTheTargetFileGetsItsTargetVersion()
        {
            string old = Path.Combine(dir, "old.dwp");
            File.WriteAllText(old, ParserLibTests.Dwp);

            // DravevioWizardBrowse -> ParameterFileParser.GetDwpFileContent: the old drive's version is looked up.
            Assert.True(ParameterFileParser.CheckVersion(old));
            Assert.Equal(1, ParameterFileParser.VersionId1);
            Assert.Equal(1d, ParameterFileParser.GetParameterValueFromSource(11, 2).Value);

            // An old drive's software version that the database does not hold is refused.
            File.WriteAllText(old, ParserLibTests.Dwp.Replace("ASXR7360", "ASXR7000"));
            Assert.False(ParameterFileParser.CheckVersion(old));

            // ConversionController.GetParameters on a target file written by Core's writer: its family and version.
            var content = new ParameterFileContent();
            content.DriveProperties.ProductFamily = "ACS880";
            content.GroupList.Add(new ParameterFileContent.GroupData { Index = 21, Name = "Start/stop" });
            content.ParameterList.Add(new DriveParameter { Group = 21, Index = 2, Name = "Control location", Value = 0u, Unit = string.Empty });
            string target = Path.Combine(dir, "target.dcparams");
            Assert.True(new ParameterFileWriter(new Core.Utils.CustomLoggerLog4Net(), new FileSystem()).WriteParametersToXmlFile(content, target));
            var loaded = new ParameterFileContent(ParameterReader.ReadDriveParameters(target), new BackgroundWorker(), false);

            // ConversionController.CheckVersion's query (ACS880 is looked up as the family key ACSX80).
            Assert.Equal(new object[] { "ACS880", "2.0.0" }, new object[] { loaded.DriveProperties.ProductFamily, loaded.Version });
            Assert.Equal(2L, Table("SELECT VersionID FROM VersionInfo WHERE VersionInfo.ProductVersion= \"ACSX80\" AND VersionInfo.Version=\"" + loaded.Version + "\";").Rows[0]["VersionID"]);
        }

        [Fact]
        public void ShippedDatabaseGivesTheConversionsReadersTheirColumnTypes()
        {
            // ConversionController.GetIdTable (automatic and wizard) and HasPermutation/GetParameterData's casts.
            foreach (var rows in new[]
            {
                Table("select ID,NewGroupID,NewIndexID,OldGroupID,OldIndexID,CanUpdate,ReferenceID,DependentParamID,Rule from ConversionView where NewVersion=2 and OldVersion=1;"),
                Table("select ID,NewGroupID,NewIndexID,OldGroupID,OldIndexID,GroupName,ReferenceID,Rule from WizardView where NewVersion=2 and OldVersion=1;"),
            }.Select(t => t.AsEnumerable().ToList()))
            {
                Assert.Equal(new[] { "10.1>20.1", "11.2>21.2" }, rows.Select(r => r.Field<int>("OldGroupId") + "." + r.Field<int>("OldIndexId") + ">"
                    + r.Field<int>("NewGroupId") + "." + r.Field<int>("NewIndexId")));
                Assert.Equal(new[] { 1L, 2L }, rows.Select(r => r.Field<long>("ID")));
                Assert.All(rows, r => Assert.Equal(0L, r.Field<long>("ReferenceID")));
            }

            // getValueForList: the old list value 1 of 11.2 becomes the new list value 2.
            Assert.Equal(2L, Table("select NewIndex from ValueList where OldIndex='1' and ParameterID=2").AsEnumerable().Single().Field<long>("NewIndex"));
            // The wizard's groups (ConversionController.GroupList) and the lookups that every conversion reads.
            Assert.Equal("Start Stop", Table("select DISTINCT(GroupName),GID from WizardView where TargetDriveVersion=2 order by GroupName;").Rows[0]["GroupName"]);
            Assert.Empty(Table("Select CommonExemption from ExemptionHandler Where ID =2").Rows);
            Assert.Empty(Table("SELECT Value FROM LookUp WHERE Option = 'FBA' and VersionID= 2").Rows);
            Assert.Empty(Table("SELECT ReferenceParameters.ID, ReferenceParameters.RefParamGroup, ReferenceParameters.RefParamIndex from ReferenceParameters where ReferenceParameters.ConvertID =1").Rows);
            Assert.Empty(Table("SELECT SourceParameterGroup, SourceParameterIndex, SourceParameterValue from RefParameterOptions where RefID=1 and Value=1").Rows);
        }

        // SqliteHandler.GetDataTable on the database shipped beside ParameterConverter.dll.
        static DataTable Table(string sql)
        {
            string db = Path.Combine(Path.GetDirectoryName(typeof(ConversionController).Assembly.Location), "ParameterConverter.db3");
            Assert.True(File.Exists(db));
            using (var connection = new SQLiteConnection("data source=" + db + ";FailIfMissing=True"))
            {
                connection.Open();
                var table = new DataTable();
                using (var reader = new SQLiteCommand(sql, connection).ExecuteReader())
                {
                    table.Load(reader);
                }
                return table;
            }
        }
    }
}
