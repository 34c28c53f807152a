using ParameterConverter.Common;
using Xunit;

namespace ParameterConverter.Tests
{
    public class RuleScriptTests
    {
        // A mapping rule is C# that sets result; the converter compiles it around IMappingHandler.
        [Fact]
        public void RuleScriptSetsBitOfTargetValue()
        {
            const string script = "using ParameterConverter.ViewModel;using ParameterConverter.Common;using System;\r\n"
                + "public class RuleManipulator:IMappingHandler\r\n{\r\npublic object GetValue(object parameter)\r\n{\r\n"
                + "return ConversionController.SetBit(1, 3);\r\n}\r\n}";

            Assert.Equal((short)8, RuleHandler.RunScript(script, ""));
        }
    }
}
