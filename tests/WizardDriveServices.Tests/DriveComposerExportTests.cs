using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.Parameters.DriveWindow;
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.Services.Parameters;
using Ionic.Zip;
using Xunit;

namespace WizardDrive.Tests
{
    public class DriveComposerExportTests
    {
        // The board type the software version of the export names (the recognizer's strategies read
        // it through the board parameters' configuration, which is not in the tree).
        private class Board : IBoardTypeInParametersFileRecognizer
        {
            public string RecognizeBoardType(XElement driveElement, IEnumerable<XElement> driveParameters) => "ZCU-14";
        }

        private static XElement Parameter(string group, string index, string type) =>
            new XElement("Root", new XElement("RID", "P"), new XElement("PID", group), new XElement("GID", index),
                new XElement("NTP", new XAttribute("NM", type)), new XElement("RW", "true"), new XElement("Min", "0"), new XElement("Max", "100"));

        [Fact]
        public void AnExportOfTwoParametersReadsBoth()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dcext");
            var document = new XElement("Document", new XElement("xLPT"),
                new XElement("DriveProgram", Parameter("46", "1 Speed", "int32"), Parameter("99", "7 Version", "uint16")));
            using (var zip = new ZipFile())
            {
                zip.AddEntry(@"XMLs\XLPT\DocumentStructures.xml", document.ToString());
                zip.Save(file);
            }

            // DriveStartupServicesAutofacModule registers the reader; the parameter factory is the
            // one the start-up bootstrapper registers beside it.
            var builder = new ContainerBuilder();
            builder.RegisterModule<DriveStartupServicesAutofacModule>();
            var logger = new QuietLogger();
            var resolver = new DisplayFormatEnumResolver(logger);
            builder.RegisterInstance<IParameterFactory>(new ParameterFactory(new DisplayFormatValueConverter(new DisplayUnitFactory(resolver), logger), resolver));
            builder.RegisterInstance<IBoardTypeInParametersFileRecognizer>(new Board());
            var reader = builder.Build().Resolve<DriveComposerExportReader>();
            var softwareTypes = Path.GetTempFileName();
            File.WriteAllText(softwareTypes, "<SoftwareTypes><SoftwareType prefix='AINF' boardType='ZCU-14' driveType='ACS880' boardPlatform='Unicos' /></SoftwareTypes>");
            reader.SoftwareInfoProvider = new SoftwareInfoProvider(softwareTypes);

            reader.Load(file);

            Assert.Equal(new[] { "ZCU-14.46.1", "ZCU-14.99.7" }, reader.ListParameters().Select(p => p.Address.UnifiedForm).OrderBy(a => a));
            Assert.Equal(typeof(int), reader.GetParameter("ZCU-14.46.1").DataType);
            File.Delete(file);
            File.Delete(softwareTypes);
        }
    }
}
