/*
 * Tests for decoding a drive type code into configuration items. The definitions provider gives
 * one combination over code positions 8 and 9, with the values "01" and "02". A valid code yields
 * the matching option plus one item per position. Bad codes throw InvalidTypeCodeException.
 */
using System;
using System.Linq;
using DRAVEVIO.DriveStartup.Configuration.TypeCode;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Services.Configuration;
using DRAVEVIO.DriveStartup.Services.Configuration.TypeCode;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using Xunit;

namespace WizardDrive.Tests
{
    public class TypeCodeParserTests
    {
        // What the option files give: positions 8 and 9 of the code hold the frame, "01" or "02".
        private sealed class Definitions : ITypeCodeDefinitionProvider
        {
            /// <summary>
            /// The key "8_9" names the positions that the two option values are matched against.
            /// </summary>
            public TypeCodeDefinition GetTypeCodeDefinition() => TypeCodeDefinition.BuildFromConfigurationOptions(new[]
            {
                new TypeCodeCombination("8_9", new[]
                {
                    new ConfigurationOptionValue("Frame.R1", "01", Enumerable.Empty<ConfigurationOptionValue>()),
                    new ConfigurationOptionValue("Frame.R2", "02", Enumerable.Empty<ConfigurationOptionValue>()),
                }, new QuietLogger()),
            });
        }

        private static ITypeCodeDecoder Decoder() => new TypeCodeParser(new Definitions(), new ConfigurationItemFactory(), new QuietLogger());

        [Fact]
        public void A_type_code_is_decoded_into_the_configuration_items_of_its_fields()
        {
            // In "ACS880-02-…", counting from 1, positions 8 and 9 hold '0' and '2'. Together they
            // give "02", so the decoder yields Frame.R2=02 followed by 8=0 and 9=2.
            var items = Decoder().Decode("ACS880-02-04A5-3-0123456789A").ToList();

            Assert.Equal(new[] { "Frame.R2=02", "8=0", "9=2" }, items.Select(i => i.Name + "=" + i.Value));
        }

        [Theory]
        [InlineData("")]
        [InlineData("ACS880-01-04A5")]
        [InlineData("ACS880-03-04A5-3-0123456789A")]
        [InlineData("ACS880-01-04A5-3-0123456789A+E-200")]
        public void A_code_that_is_empty_too_short_holds_an_unknown_value_or_a_bad_option_part_is_refused(string typeCode)
        {
            Assert.Throws<InvalidTypeCodeException>(() => Decoder().Decode(typeCode));
        }
    }
}
