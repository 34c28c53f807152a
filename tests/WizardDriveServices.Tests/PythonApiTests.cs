/*
 * Runs Python scripts through PythonExpressionEvaluator against objects of the wizard's Python
 * API. The tests cover the message handler under the name DsMsg, every script variable the API
 * module registers, the ds object's attachment binding on a Configuration, and the package
 * variables the configurator adds. As in the evaluator tests, the constructor first sets the
 * References setting. NoStepNavigator gives the message logger and the configuration a navigator
 * whose methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO.Abstractions;
using System.Linq;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using Autofac;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.Utils.Encryption;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.MessageLoggers;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DS.DriveStartup.Python.Api;
using DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects;
using Tests.Shared;
using Xunit;

namespace WizardDrive.Tests
{
    public class PythonApiTests
    {
        public PythonApiTests()
        {
            // The libraries the evaluator hands to the scripts are a setting of its assembly.
            var settings = (ApplicationSettingsBase)typeof(PythonExpressionEvaluator).Assembly
                .GetType("DRAVEVIO.DriveStartup.Implementation.Properties.Settings").GetProperty("Default").GetValue(null);
            // This is the same static setting and value as in the evaluator tests, so setting it
            // again for each test changes nothing.
            settings["References"] = new StringCollection { System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "DRAVEVIO.WizardEngine.Api.dll") };
        }

        [Fact]
        public void A_script_writes_to_the_wizard_message_list_through_DsMsg()
        {
            // Registered as the Python API module registers it; the evaluator gets the resolved script variables.
            var builder = new ContainerBuilder();
            // DsMsg is the name the script uses. ResolveScriptVariables then hands the resolved
            // handler to the evaluator under that name.
            builder.RegisterAsScriptVariable<MessageHandlerPyApi>("DsMsg");
            // Because the logger is SingleInstance, the logger resolved in the assertion is the
            // one the handler wrote to.
            builder.RegisterType<WizardMessageLogger>().As<IWizardMessageLogger>().SingleInstance();
            builder.RegisterInstance<INavigationService>(new NoStepNavigator());
            using (var container = builder.Build())
            using (var evaluator = new PythonExpressionEvaluator(container.ResolveScriptVariables(), new EncryptionService(), new QuietLogger()))
            {
                // Python's None passes null as the step.
                evaluator.Eval("DsMsg.AddError('Motor data missing', None)");

                Assert.True(evaluator.Eval<bool>("DsMsg.ContainsErrors"));
                // One AddError leaves exactly one message.
                Assert.Single(container.Resolve<IWizardMessageLogger>().Messages);
                // Without a step the message goes to the navigator's current step (none here).
                evaluator.Eval("DsMsg.AddWarning('Brake not checked')");
                // This call omits the step argument entirely.
                Assert.True(evaluator.Eval<bool>("DsMsg.ContainsWarnings"));
            }
        }

        [Fact]
        public void Every_object_of_the_Python_API_module_is_reachable_by_its_script_variable()
        {
            // The module as the wizard's bootstrapper registers it; "ds" is one made as above, needing only its logger.
            var builder = new ContainerBuilder();
            // The module is registered, then instances of the services its objects take. Each
            // service is faked with a handler that returns null for every call.
            builder.RegisterModule(new DriveStartupPythonApiAutofacModule());
            builder.RegisterInstance(new DsPythonApi(null, null, null, null, new FileSystem(), null, null, null, null, null, null, null, null, null, null, null, null, new QuietLogger()));
            builder.RegisterType<WizardMessageLogger>().As<IWizardMessageLogger>().SingleInstance();
            builder.RegisterInstance<INavigationService>(new NoStepNavigator());
            builder.RegisterInstance(Fake<IUIService>.Of((name, args) => null));
            builder.RegisterInstance(Fake<DRAVEVIO.DriveStartup.Services.Api.Drive.IDriveConnectivityService>.Of((name, args) => null));
            builder.RegisterInstance(Fake<DRAVEVIO.DriveStartup.Services.Api.IConfigpkgLanguageService>.Of((name, args) => null));
            using (var container = builder.Build())
            {
                // ToList fixes one set of instances. The evaluator and the checks then see the
                // same objects.
                var variables = container.Resolve<IEnumerable<ScriptVariable>>().ToList();
                using (var evaluator = new PythonExpressionEvaluator(variables, new EncryptionService(), new QuietLogger()))
                {
                    // Evaluating a variable's name must return that very instance, as Assert.Same
                    // checks, not a copy.
                    foreach (var variable in variables)
                        Assert.Same(variable.Instance, evaluator.Eval<object>(variable.Name));
                }
            }
        }

        [Fact]
        public void A_script_reuses_or_names_the_attachment_binding_of_a_file_through_ds()
        {
            // The module's "ds" object; this call needs only its file system.
            var logger = new QuietLogger();
            // Only the file system and the logger are given to this object.
            var ds = new DsPythonApi(null, null, null, null, new FileSystem(), null, null, null, null, null, null, null, null, null, null, null, null, logger);
            var config = new DRAVEVIO.DriveStartup.Configuration.Configuration(new ConfigurationItemFactory(), null, new NoStepNavigator(), logger);
            // The key with suffix 1 is already bound to a file named plate.pdf.
            config.Set("motor_objectName_1", "Att/plate.pdf");
            using (var evaluator = new PythonExpressionEvaluator(new[] { new ScriptVariable("ds", ds), new ScriptVariable("cfg", config) }, new EncryptionService(), logger))
            {
                // The existing key is returned for plate.pdf although its folder differs.
                // wiring.pdf is unbound, so it gets the next key, with suffix 2.
                Assert.Equal("motor_objectName_1", evaluator.Eval<string>("ds.GetOrCreateAttachementDataBindingForFile('/x/plate.pdf', 'motor', cfg)"));
                Assert.Equal("motor_objectName_2", evaluator.Eval<string>("ds.GetOrCreateAttachementDataBindingForFile('/x/wiring.pdf', 'motor', cfg)"));
            }
        }

        [Fact]
        public void Without_a_step_scope_a_component_value_reads_empty_and_the_script_goes_on()
        {
            using (var evaluator = new PythonExpressionEvaluator(new ScriptVariable[0], new EncryptionService(), new QuietLogger()))
            {
                // The configurator adds the package variables, DsComponents among them, straight
                // to the evaluator.
                new DriveStartupPythonApiConfigurator(new QuietLogger()).ConfigurePackageVariables(evaluator);

                // With no step scope, GetComponentValue gives an empty string and GetComponent
                // gives None. Neither call raises.
                Assert.Equal(string.Empty, evaluator.Eval<string>("DsComponents.GetComponentValue('speed')"));
                Assert.Null(evaluator.Eval<object>("DsComponents.GetComponent('speed')"));
            }
        }
    }

    // The wizard's navigator is a WPF control; this one stands on no step.
    class NoStepNavigator : INavigationService
    {
        /// <summary>
        /// StepChanged is never raised. CurrentStep stays null unless set. RootSteps and
        /// GetParentBoardType give null, and the moves do nothing.
        /// </summary>
        public event EventHandler StepChanged;
        public IWizardStep CurrentStep { get; set; }
        public IEnumerable<IWizardStep> RootSteps => null;
        public void MoveTo(IWizardStep step) { }
        public void Next() { }
        public void Previous() { }
        public string GetParentBoardType(IWizardStep step) => null;
    }
}
