using System.ComponentModel;
using System.Globalization;
using DRAVEVIO.DriveStartup.Components.Configs;
using Tests.Shared;
using Xunit;

namespace Components.Tests
{
    public class DataLoggerTriggerConfigTests
    {
        // Text that is no signal, typed into the trigger's variable in the designer's grid, leaves
        // the variable as it was.
        [Fact]
        public void VariableKeepsItsValueWhenTheTypedTextIsNoSignal()
        {
            var config = new DataLoggerTriggerComponentConfig { Variable = "1.07" };
            var variable = TypeDescriptor.GetProperties(config)[nameof(config.Variable)];
            var context = Fake<ITypeDescriptorContext>.Of((name, args) =>
                name == "get_Instance" ? config : name == "get_PropertyDescriptor" ? (object)variable : null);

            Assert.Equal("1.07", variable.Converter.ConvertFrom(context, CultureInfo.InvariantCulture, "speed"));
        }
    }
}
