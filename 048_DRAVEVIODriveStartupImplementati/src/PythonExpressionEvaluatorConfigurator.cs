/*
 * Builds one Python expression evaluator per package and attaches it to that package. For each
 * package it registers package variables, decrypts the package's script files to streams, runs the
 * before-script setup, executes the scripts, and then runs the after-script setup. Decryption
 * cleanup runs before decrypting and again in a finally block. Every evaluator that finishes
 * successfully is kept in a list so that Unconfigure can dispose of them together and force a
 * garbage collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Implementation
{
    public class PythonExpressionEvaluatorConfigurator : DRAVEVIO.DriveStartup.WizardEngine.Packaging.IPackageConfigurable<DRAVEVIO.WizardEngine.Api.PackageInformation>
    {
        private readonly IApplicationPythonApiConfigurator _applicationPythonApiConfigurator;
        private readonly Utils.Encryption.IEncryptionService _encryptionService;
        private readonly Utils.IDSLoggerManager _loggerManager;
        /// <summary>
        /// Holds evaluators that Configure finished successfully, until Unconfigure disposes of
        /// them.
        /// </summary>
        private readonly List<PythonExpressionEvaluator> _pythonEvaluators = new List<PythonExpressionEvaluator>();
        private readonly IEnumerable<DRAVEVIO.DriveStartup.WizardEngine.ScriptVariable> _externalVariables;
        private readonly DS.DriveStartup.Core.Api.IFileDecryptionService _fileDecryptionService;


        public PythonExpressionEvaluatorConfigurator(IEnumerable<DriveStartup.WizardEngine.ScriptVariable> externalVariables, DS.DriveStartup.Core.Api.IFileDecryptionService fileDecryptionService, IApplicationPythonApiConfigurator applicationPythonApiConfigurator, Utils.Encryption.IEncryptionService encryptionService, Utils.IDSLoggerManager loggerManager)
        {
            _loggerManager = loggerManager;
            _externalVariables = externalVariables;
            _applicationPythonApiConfigurator = applicationPythonApiConfigurator;
            _encryptionService = encryptionService;
            _fileDecryptionService = fileDecryptionService;
        }

        public void Configure(IEnumerable<DRAVEVIO.WizardEngine.Api.PackageInformation> packageInformation)
        {
            packageInformation.ForEach(o => Configure(o.Package));
        }

        public PythonExpressionEvaluator Configure(DRAVEVIO.WizardEngine.Api.Packaging.IPackage package)
        {
            PythonExpressionEvaluator pee = new PythonExpressionEvaluator(_externalVariables, _encryptionService, _loggerManager);
            IEnumerable<System.IO.Stream> scriptStreams = null;
            // The cast throws InvalidCastException if the package is not a DriveStartupPackage.
            var pkg = (DRAVEVIO.DriveStartup.Packaging.DriveStartupPackage)package;
            List<string> scriptPaths = new List<string>();
            if (pkg.ApplicationConfiguration.Scripts != null)
            {
                // Paths are lowercased before decryption. If Scripts is null the list stays empty,
                // so no script files are passed on.
                scriptPaths.AddRange(pkg.ApplicationConfiguration.Scripts.Select(s => s.FullPath.ToLower()));
            }

            try
            {
                // Configure variables
                _applicationPythonApiConfigurator.ConfigurePackageVariables(pee);
                // Before scripts 
                _fileDecryptionService.Cleanup();
                // Returns one stream per path, decrypting only where the service decides it is
                // needed.
                scriptStreams = _fileDecryptionService.DecryptToStreamIfRequired(scriptPaths.ToArray());
                _applicationPythonApiConfigurator.ConfigureBeforeScripts(pee);

                // Expression configuration is complete, we can now start execution of scripts
                pee.ExecuteScriptFiles(scriptStreams);

                // After scripts 
                _applicationPythonApiConfigurator.ConfigureAfterScripts(pee);
            
            }
            finally
            {
                // Runs even when a configurator step or a script throws. In that case the
                // exception propagates and the evaluator is neither attached nor tracked.
                _fileDecryptionService.Cleanup();
            }
            pkg.ExpressionEvaluator = pee;
            _pythonEvaluators.Add(pee);
            return pee;
        }

        public void Unconfigure()
        {
            // The null-conditional call skips null entries. Clearing the list afterwards means a
            // second call disposes of nothing.
            _pythonEvaluators.ForEach(o => o?.Dispose());
            _pythonEvaluators.Clear();

            // Collecting again after the finalizers run also reclaims objects that those
            // finalizers released.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }
}
