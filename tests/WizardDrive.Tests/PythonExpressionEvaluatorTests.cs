/*
 * Runs PythonExpressionEvaluator on a new evaluator per test that holds one variable, speed =
 * 1500. The tests cover arithmetic and conditional expressions, repeated evaluation, string
 * results, assigning statements, EvalSafe on a syntax error, and Eval after Dispose. Before each
 * test the constructor points the evaluator assembly's References setting at the wizard engine API
 * library.
 */
using System.Collections.Specialized;
using System.Configuration;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.Utils.Encryption;
using DRAVEVIO.DriveStartup.WizardEngine;
using Xunit;

namespace WizardDrive.Tests
{
    public class PythonExpressionEvaluatorTests
    {
        /// <summary>
        /// xUnit makes a new class instance per test, so each test gets its own logger. The
        /// broken-expression test checks that its Errors list is no longer empty.
        /// </summary>
        private readonly QuietLogger logger = new QuietLogger();

        public PythonExpressionEvaluatorTests()
        {
            // The libraries the evaluator hands to the scripts are a setting of its assembly; the
            // wizard lists all of its own, this host carries only the wizard engine's API.
            var settings = (ApplicationSettingsBase)typeof(PythonExpressionEvaluator).Assembly
                .GetType("DRAVEVIO.DriveStartup.Implementation.Properties.Settings").GetProperty("Default").GetValue(null);
            // This writes the static Default settings object, so the value holds for the rest of
            // the process and is not saved. The library is looked up beside the test assembly.
            settings["References"] = new StringCollection { System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "DRAVEVIO.WizardEngine.Api.dll") };
        }

        private PythonExpressionEvaluator Evaluator()
        {
            var evaluator = new PythonExpressionEvaluator(new ScriptVariable[0], new EncryptionService(), logger);
            // The worked values in the theory below rest on this number.
            evaluator.SetVariable("speed", 1500);
            return evaluator;
        }

        /// <summary>
        /// With speed = 1500, "//" is Python floor division, so 1500 // 10 = 150. Because 1500 &gt;
        /// 1000, the conditional gives len([1500, 0]) = 2.
        /// </summary>
        [Theory]
        [InlineData("1 + 2 * 3", 7)]
        [InlineData("speed // 10", 150)]
        [InlineData("len([speed, 0]) if speed > 1000 else -1", 2)]
        public void Evaluates_an_expression_over_the_wizard_variables(string expression, int expected)
        {
            using (var evaluator = Evaluator())
            {
                Assert.Equal(expected, evaluator.Eval<int>(expression));
                // The second evaluation comes from the compiled-code cache.
                Assert.Equal(expected, evaluator.Eval<int>(expression));
            }
        }

        [Fact]
        public void The_cache_key_holds_every_byte_of_the_texts_md5_hash()
        {
            // The expected key has 32 uppercase hex digits, two for each of the hash's 16 bytes. A
            // byte under 0x10, such as the first one, must still appear as two digits, starting
            // with "0".
            Assert.Equal("0CC175B9C0F1B6A831C399E269772661", new EncryptionService().CalculateMd5Hash("a"));
        }

        [Fact]
        public void Texts_that_differ_only_in_a_non_ascii_letter_are_cached_apart()
        {
            using (var evaluator = Evaluator())
            {
                // The two u'' literals differ in one non-ASCII character. If the cache key lost
                // that character, the second Eval would return the first one's cached result.
                Assert.Equal("\u00e4", evaluator.Eval<string>("u'\u00e4'"));
                Assert.Equal("\u00f6", evaluator.Eval<string>("u'\u00f6'"));
            }
        }

        [Fact]
        public void A_statement_sets_a_variable_that_expressions_then_read()
        {
            using (var evaluator = Evaluator())
            {
                // Eval without a type argument runs a statement. The name it assigns stays in the
                // evaluator's scope, so "limit" then reads 1500 + 5 = 1505.
                evaluator.Eval("limit = speed + 5");
                Assert.Equal(1505, evaluator.Eval<int>("limit"));
            }
        }

        [Fact]
        public void A_broken_expression_is_logged_and_gives_the_default()
        {
            using (var evaluator = Evaluator())
            {
                // "speed +" is a syntax error. EvalSafe catches it, returns default(int), 0, and
                // writes an error to the logger.
                Assert.Equal(0, evaluator.EvalSafe<int>("speed +"));
                Assert.NotEmpty(logger.Errors);
            }
        }

        [Fact]
        public void A_disposed_evaluator_evaluates_nothing()
        {
            var evaluator = Evaluator();
            evaluator.Dispose();
            Assert.True(evaluator.IsDisposed);
            // After Dispose, Eval returns default(int), 0, instead of 2, and does not throw.
            Assert.Equal(0, evaluator.Eval<int>("1 + 1"));
        }
    }
}
