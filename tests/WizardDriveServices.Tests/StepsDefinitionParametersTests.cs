/*
 * Round-trip test for parameters kept in a steps-definition XML file. The source loads the file
 * after removing any signature, reads numeric components bound to drive parameters as parameter
 * items, and checks new default values against the schema's attribute types. It saves changes in a
 * signed file. The schema is set through a static property before the source is built, and the
 * signing key file is created by the test.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Parameters.StepsDefinition;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Steps.XmlParsing;
using DRAVEVIO.WizardEngine.Steps.XmlParsing;
using Xunit;

namespace WizardDrive.Tests
{
    public class StepsDefinitionParametersTests
    {
        // A component type as the designer's schema gives it: a BaseTypeA extension with its attributes.
        private const string ComponentSchema =
            "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' xmlns='http://tempuri.org/StepsDefinition.xsd' targetNamespace='http://tempuri.org/StepsDefinition.xsd'>" +
            "<xs:complexType name='BaseTypeA'><xs:attribute name='DataBinding' type='xs:string'/><xs:attribute name='State' type='xs:string'/></xs:complexType>" +
            "<xs:complexType name='Numeric'><xs:complexContent><xs:extension base='BaseTypeA'>" +
            "<xs:attribute name='DisplayName' type='xs:string'/><xs:attribute name='DefaultValue' type='xs:double'/>" +
            "</xs:extension></xs:complexContent></xs:complexType></xs:schema>";

        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly QuietLogger logger = new QuietLogger();

        private StepsDefinitionParametersSource Source(string keyFile)
        {
            // The loading and saving the parameter comparer joins: signature stripped, file signed.
            XmlParameterSchemaReader.Schema = ComponentSchema;
            // Loading removes the signature before the XML loader runs. Saving signs with the key
            // file path that the lambda returns at save time.
            return new StepsDefinitionParametersSource(new RemoveXmlSingatureStrategy(new LoadXmlStrategy(new SchemaUtils())), new SaveAndSignXmlStrategy(() => keyFile), logger);
        }

        [Fact]
        public void A_parameter_of_a_steps_definition_is_read_changed_and_written_back()
        {
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, "steps.xml");
            var keyFile = Path.Combine(folder, "key.xml");
            // A fresh DSA key, written with its private part so that the file can be signed.
            File.WriteAllText(keyFile, new DSACryptoServiceProvider().ToXmlString(true));
            File.WriteAllText(file,
                "<StepsDefinition xmlns='http://tempuri.org/StepsDefinition.xsd'><Steps>" +
                "<Component Type='Page' id='page1'><Component Type='Numeric' id='speed' DataBinding='P.1.12' DisplayName='Speed' DefaultValue='5'/></Component>" +
                "</Steps></StepsDefinition>");

            var source = Source(keyFile);
            source.Load(file);
            var item = source.GetParameterItems(DriveLanguageEnum.English).Single();
            // The DataBinding "P.1.12" comes back in the unified address form.
            Assert.Equal(ParameterAddress.Parse("P.1.12").UnifiedForm, item.Address);
            Assert.Equal("Speed", item.Name);
            Assert.Equal("5", item.DefaultValue);

            // A value the schema's type refuses is not written; an accepted one marks the row modified.
            item.DefaultValue = "fast";
            Assert.Equal("5", item.DefaultValue);
            item.DefaultValue = "7.5";
            // "Modyfied" is the enum's own spelling, and it is also written into the file's State
            // attribute.
            Assert.Equal(ParameterState.Modyfied, item.State);
            source.CommitChanges();

            // The file is saved signed, the parameter inside as changed.
            var saved = XDocument.Load(file).Root;
            // After signing, the root element is "signed", wrapping the steps definition.
            Assert.Equal("signed", saved.Name.LocalName);
            var step = saved.Descendants().Single(e => (string)e.Attribute("id") == "speed");
            Assert.Equal("7.5", (string)step.Attribute("DefaultValue"));
            Assert.Equal("Modyfied", (string)step.Attribute("State"));
        }
    }
}
