/*
 * Hosts an IronPython engine and one shared script scope in which wizard expressions, statements
 * and whole script files are compiled and run. The constructor builds the engine, loads the
 * configured assemblies and fills a fresh scope with the evaluator itself and the external
 * variables. After that, callers register the wizard, steps, component, configuration and package
 * API objects as scope variables, and evaluate text through Eval, whose compiled code is cached by
 * the MD5 hash of the text. A few fixed import lines are mapped to two precompiled expressions
 * instead of being compiled. Dispose disposes the tracked values and the APIs, empties the scope
 * and shuts down the runtime; once it starts, most public methods quietly do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Encryption;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Packaging;

using IronPython.Hosting;

using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging;

using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Implementation
{
    /// <summary>
    /// Python expression evaluator
    /// </summary>
    public class PythonExpressionEvaluator : IExpressionEvaluator, IDisposable
    {
        /// <summary>
        /// Directory of the python scripts
        /// </summary>
        private static readonly string PlcToPythonDllPath = FileUtils.GetScriptsPath(null);

        /// <summary>
        /// Values passed to RegisterAsVariable that implement IDisposable; Dispose disposes each
        /// one and then empties the list.
        /// </summary>
        private readonly List<IDisposable> disposables;

        private readonly IDSLoggerManager loggerManager;
        /// <summary>
        /// True only while Dispose is running. It makes IsDisposed report true during teardown, so
        /// scope and evaluation calls made along the way return early.
        /// </summary>
        private bool disposing;

        /// <summary>
        /// Set only after the whole Dispose sequence has finished without throwing.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        ///     Locker object should be used when adding or removing one of the Api objects into the scope
        /// </summary>
        private readonly object lockObject;

        /// <summary>
        ///     Last error message
        /// </summary>
        private string lastError;

        /// <summary>
        /// Expression compiled in the constructor and returned by TryCompilePredefinedExpression
        /// for the "import sys" and "sys.path.Add" texts, so those texts are never compiled
        /// themselves.
        /// </summary>
        private readonly CompiledCode compiledNoOpStatement;

        /// <summary>
        /// Expression compiled in the constructor and returned by TryCompilePredefinedExpression
        /// for the "from System import *" and "import System " texts.
        /// </summary>
        private readonly CompiledCode compiledEnhanceStatement;

        /// <summary>
        /// External variables copied from the constructor argument. CreateScope sets each of them
        /// in every new scope, and Shutdown clears the list and sets it to null.
        /// </summary>
        private List<ScriptVariable> scriptList;

        /// <summary>
        /// Used only for CalculateMd5Hash, whose result is the key into CompiledStatements.
        /// </summary>
        private readonly IEncryptionService encryptionService;

        /// <summary>
        /// Cache of compiled code keyed by the MD5 hash of the source text. The expression and
        /// statement overloads of Eval both use it, so one text maps to one compiled form,
        /// whichever overload stored it first. Shutdown empties it.
        /// </summary>
        private readonly IDictionary<string, CompiledCode> CompiledStatements;

        /// <summary>
        /// Created once in CreateScriptScope and set to null by Shutdown.
        /// </summary>
        private ScriptEngine scriptEngine;

        /// <summary>
        /// The single scope in which all compiled code and script files run. CreateScope replaces
        /// it, and RemoveExcessScopeVariables sets it to null.
        /// </summary>
        private ScriptScope scriptScope;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PythonExpressionEvaluator" /> class.
        /// </summary>
        /// <param name="externalVariables">
        ///     Variables to register in every new scope
        /// </param>
        /// <param name="encryptionService">
        ///     Service used to hash the cached statements
        /// </param>
        /// <param name="loggerManager">
        ///     Logger
        /// </param>
        public PythonExpressionEvaluator(IEnumerable<ScriptVariable> externalVariables, IEncryptionService encryptionService, IDSLoggerManager loggerManager)
        {
            disposables = new List<IDisposable>();
            lockObject = new object();
            this.loggerManager = loggerManager;
            CompiledStatements = new Dictionary<string, CompiledCode>();
            scriptList = externalVariables.ToList();
            this.encryptionService = encryptionService;
            // Must run before the two Compile calls below, because Compile needs scriptEngine. If
            // a configured reference assembly is missing, LoadReferencedAssemblies rethrows and
            // the constructor fails.
            CreateScriptScope();
            compiledNoOpStatement = Compile("noop_statement");
            compiledEnhanceStatement = Compile("enhance_statement");
        }

        /// <summary>
        ///     Finalizes an instance of the <see cref="PythonExpressionEvaluator" /> class.
        /// </summary>
        ~PythonExpressionEvaluator()
        {
            // Runs the full Dispose sequence from the finalizer thread if the object was never
            // disposed explicitly.
            Dispose();
        }

        /// <summary>
        ///     True when the evaluator is disposed or being disposed
        /// </summary>
        public bool IsDisposed
        {
            // Reports true during teardown as well as after it, so every guard that checks this
            // property also blocks calls made while Dispose is running.
            get { return disposing || isDisposed; }
        }

        /// <summary>
        ///     Last error message
        /// </summary>
        public string LastError
        {
            get { return lastError; }
            set { lastError = value; }
        }

        /// <summary>
        /// Dispose implementation
        /// </summary>
        public void Dispose()
        {
            // A second Dispose after a successful one does nothing. If an earlier attempt threw,
            // isDisposed is still false and the teardown runs again.
            if (isDisposed)
            {
                return;
            }

            try
            {
                // From this point IsDisposed is true, so EvalSafe and SetVariable calls made
                // during teardown (for example the "del" calls in RemoveExcessScopeVariables)
                // return immediately.
                disposing = true;

                // Tracked values are disposed before the API objects, and the API objects before
                // the engine shuts down.
                disposables.ForEach(disposable => disposable.Dispose());
                disposables.Clear();

                // Each call removes its API variable from the scope while the scope still exists,
                // disposes the API object and clears the property. Shutdown below then removes
                // what is left.
                UnregisterWizardStepPyApi();
                UnregisterStepsScopePyApi();
                UnregisterComponentScopePyApi();
                UnregisterConfigurationPyApi();
                UnregisterPackagePyApi();

                // Empties the scope, drops the external variables, shuts down the runtime and
                // clears the compiled-code cache.
                Shutdown();

                isDisposed = true;
            }
            finally
            {
                // Resets the flag even when teardown throws, so a failed Dispose leaves IsDisposed
                // false again.
                disposing = false;
            }

            // Reached only when teardown did not throw, so a failed Dispose can still run again
            // from the finalizer.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Deletes every non-dunder variable from the current scope and then drops the scope.
        /// CreateScope calls it before building a new scope, and Shutdown calls it when the engine
        /// is torn down.
        /// </summary>
        private void RemoveExcessScopeVariables()
        {
            if (scriptScope == null)
                return;

            // Prevent redundant error messages while shutting down.
            foreach (var variableName in scriptScope.GetVariableNames().ToList())
            {
                try
                {
                    // Names wrapped in double underscores, such as "__builtins__" or "__name__",
                    // are kept, and so are any names that such built-in variables match.
                    if (new Regex("__.+__").IsMatch(variableName))
                        continue;
                    
                    // Issues a Python "del" through the cached statement path and then removes the
                    // name on the host side. During Dispose, EvalSafe returns at once, so only
                    // RemoveVariable takes effect. Any error for one name moves on to the next
                    // name.
                    EvalSafe(string.Format("del {0}", variableName));
                    scriptScope.RemoveVariable(variableName);
                }
                catch
                {
                    continue;
                }
            }

            // Leaves no scope behind. SafeRemoveVariableAndDispose checks for null before touching
            // it, and CreateScope assigns a new one right afterwards.
            scriptScope = null;
        }

        /// <summary>
        ///     Componenet scope python API
        /// </summary>
        public IComponentScopePyApi ComponentScopePyApi { get; private set; }

        /// <summary>
        ///     Wizard step API in python scrips
        /// </summary>
        public IWizardStepPyApi WizardStepPyApi { get; private set; }

        /// <summary>
        ///     Step scope python API
        /// </summary>
        public IStepsScopePyApi StepsScopePyApi { get; private set; }

        /// <summary>
        ///     Configuration python API
        /// </summary>
        public IConfigurationPyApi ConfigurationPyApi { get; private set; }

        /// <summary>
        ///     Package python API
        /// </summary>
        public IPackagePyApi PackagePyApi { get; private set; }

        /// <summary>
        ///     Register any object as python scope variable
        /// </summary>
        /// <param name="value">
        ///     Object to register as variable
        /// </param>
        /// <param name="variableName">
        ///     Variable to set
        /// </param>
        public void RegisterAsVariable(object value, string variableName)
        {
            // A disposed evaluator, a blank name or a null value is ignored silently; nothing is
            // set and nothing is tracked.
            if (IsDisposed)
                return;

            if (string.IsNullOrWhiteSpace(variableName))
                return;

            if (value == null)
                return;

            SetVariable(variableName, value);

            // Only disposable values are tracked, and Dispose disposes them even though the scope
            // holds the same references.
            if (value is IDisposable)
                disposables.Add(value as IDisposable);
        }

        /// <summary>
        ///     Register Configuration API
        /// </summary>
        /// <param name="value">
        ///     Configuration API to register
        /// </param>
        public void RegisterConfigurationPyApi(IConfigurationPyApi value)
        {
            if (IsDisposed)
                return;

            // Removes and disposes whichever configuration API was registered before, so the old
            // object cannot be used after it has been replaced.
            UnregisterConfigurationPyApi();

            ConfigurationPyApi = value;

            if (ConfigurationPyApi != null)
            {
                // Exposes the object to scripts under the fixed name Constants.ConfigurationApiId.
                // Passing null leaves the property null and the variable absent.
                SetVariable(Constants.ConfigurationApiId, ConfigurationPyApi);
            }
        }

        /// <summary>
        /// Called both when an API is replaced and from Dispose. The property is cleared even when
        /// nothing was registered.
        /// </summary>
        private void UnregisterConfigurationPyApi()
        {
            SafeRemoveVariableAndDispose(ConfigurationPyApi, Constants.ConfigurationApiId);
            ConfigurationPyApi = null;
        }

        /// <summary>
        ///     Register python API to access the package
        /// </summary>
        /// <param name="value">
        ///     API to register
        /// </param>
        public void RegisterPackagePyApi(IPackage value)
        {
            if (IsDisposed)
                return;

            UnregisterPackagePyApi();

            // A non-null package that does not implement IPackagePyApi makes this cast throw
            // InvalidCastException after the previous package API has already been unregistered
            // and disposed.
            PackagePyApi = (IPackagePyApi)value;

            if (PackagePyApi != null)
            {
                SetVariable(Constants.PackageApiId, PackagePyApi);
            }
        }

        private void UnregisterPackagePyApi()
        {
            SafeRemoveVariableAndDispose(PackagePyApi, Constants.PackageApiId);
            PackagePyApi = null;
        }

        /// <summary>
        /// Shared removal for every API property. A null object is skipped, a failure to remove the
        /// variable is swallowed, and the object is always disposed through finally, even when
        /// removal failed or the scope is already gone.
        /// </summary>
        private void SafeRemoveVariableAndDispose(IDisposable obj, string variableApiId)
        {
            if (obj == null)
                return;
            
            // Prevent redundant proceeding after shutting down.
            try
            {
                // The scope is null after RemoveExcessScopeVariables, for example during Shutdown,
                // so removal is skipped then.
                if (scriptScope != null)
                    scriptScope.RemoveVariable(variableApiId);
            }
            catch
            {
            }
            finally
            {
                obj.Dispose();
            }
        }

        /// <summary>
        ///     Register Steps scope python API
        /// </summary>
        /// <param name="value">
        ///     Steps scope open API
        /// </param>
        public void RegisterStepsScopePyApi(IStepsScopePyApi value)
        {
            if (IsDisposed)
            {
                return;
            }

            UnregisterStepsScopePyApi();

            // Same pattern as the other registrations: the previous object has been disposed
            // above, and the new one is stored and, if not null, exposed under
            // Constants.ScopeApiId.
            StepsScopePyApi = value;

            if (StepsScopePyApi != null)
            {
                SetVariable(Constants.ScopeApiId, StepsScopePyApi);
            }
        }

        private void UnregisterStepsScopePyApi()
        {
            SafeRemoveVariableAndDispose(StepsScopePyApi, Constants.ScopeApiId);
            StepsScopePyApi = null;
        }

        /// <summary>
        ///     Register wizard step PI of a wizard step dialog
        /// </summary>
        /// <param name="value">
        ///     Wizard step dialog to set as a variable
        /// </param>
        public void RegisterWizardStepPyApi(IWizardStepPyApi value)
        {
            if (IsDisposed)
            {
                return;
            }

            UnregisterWizardStepPyApi();

            WizardStepPyApi = value;

            if (WizardStepPyApi != null)
            {
                // SetCurrentStep relies on this registration, because it calls WizardStepPyApi
                // without checking it for null.
                SetVariable(Constants.WizardStepApiId, WizardStepPyApi);
            }
        }

        private void UnregisterWizardStepPyApi()
        {
            SafeRemoveVariableAndDispose(WizardStepPyApi, Constants.WizardStepApiId);
            WizardStepPyApi = null;
        }

        private void UnregisterComponentScopePyApi()
        {
            SafeRemoveVariableAndDispose(ComponentScopePyApi, Constants.ComponentScopeApiId);
            ComponentScopePyApi = null;
        }

        /// <summary>
        ///     Register component scope python API to execute actions in python scripts
        /// </summary>
        /// <param name="value">
        ///     Component scope python API to register
        /// </param>
        public void RegisterComponentScopePyApi(IComponentScopePyApi value)
        {
            if (IsDisposed)
            {
                return;
            }

            UnregisterComponentScopePyApi();

            ComponentScopePyApi = value;

            if (ComponentScopePyApi != null)
            {
                // SetScope calls SetCurrentComponentScope on this property, so a component scope
                // API must be registered before SetScope is used.
                SetVariable(Constants.ComponentScopeApiId, ComponentScopePyApi);
            }
        }

        /// <summary>
        ///     Evaluate statement
        /// </summary>
        /// <typeparam name="TResult">
        ///     Result type
        /// </typeparam>
        /// <param name="expression">
        ///     Expressionto evaluate
        /// </param>
        /// <returns>
        ///     Result of the expression
        /// </returns>
        public TResult EvalSafe<TResult>(string expression)
        {
            // Wraps Eval so that any compile or runtime error is logged together with the
            // expression and turned into default(TResult). A disposed evaluator or a null
            // expression also gives default(TResult).
            if (IsDisposed)
            {
                return default(TResult);
            }

            if (expression == null)
            {
                return default(TResult);
            }

            TResult retVal;

            try
            {
                retVal = Eval<TResult>(expression);
            }
            catch (Exception e)
            {
                loggerManager.LogError("The following error occured during Eval of \"" + expression + "\":" + e);
                retVal = default(TResult);
            }

            return retVal;
        }

        /// <summary>
        ///     Evaluate expression on the engine
        /// </summary>
        /// <param name="expression">
        ///     Expression to evaluate
        /// </param>
        /// <typeparam name="TResult">
        ///     Return type of the expression
        /// </typeparam>
        /// <returns>
        ///     Result of the evaluation
        /// </returns>
        public TResult Eval<TResult>(string expression)
        {
            if (IsDisposed)
                return default(TResult);

            if (expression == null)
                return default(TResult);

            // Cache key is the MD5 of the exact text, so texts that differ in any character,
            // including whitespace, are compiled and cached separately.
            string hash = encryptionService.CalculateMd5Hash(expression);
            TResult retVal = default(TResult);
            // Cache hit: the stored code runs again against the current scope, so the result can
            // change as scope variables change.
            if (CompiledStatements.ContainsKey(hash))
            {
                retVal = EvalCompiledExpression<TResult>(CompiledStatements[hash]);
                loggerManager.LogInformation("Evaluated script from cache, Script: '{0}'", expression);
            }
            else
            {
                // Cache miss: compile, execute, and only then store. If execution throws, the Add
                // is never reached and nothing is cached for this text.
                var compiledStatement = CompileExpression(expression);
                retVal = EvalCompiledExpression<TResult>(compiledStatement);
                CompiledStatements.Add(hash, compiledStatement);
                loggerManager.LogInformation("Script not resolved from cache, Script calculated and added to cache, Script: '{0}'", expression);
            }
            
            return retVal;
        }

        /// <summary>
        ///     Compile script expression
        /// </summary>
        /// <param name="expression">
        ///     Expression to compile
        /// </param>
        /// <returns>
        ///     Compiled ropython code
        /// </returns>
        public CompiledCode CompileExpression(string expression)
        {
            try
            {
                loggerManager.LogInformation("Trying to CompileStatement, expression: '{0}'", expression);
                CompiledCode retVal;
                // The fixed import texts are checked first and get one of the two precompiled
                // expressions, so they are never compiled as Python.
                CompiledCode compiledCode = TryCompilePredefinedExpression(expression);

                retVal = compiledCode;
                if (compiledCode != null)
                {
                    return retVal;
                }

                // Everything else is compiled as a single Python expression, so assignments or
                // several lines fail here and are logged.
                return this.Compile(expression);
            }
            catch (Exception ex)
            {
                loggerManager.LogError("CompileStatement, expression: '{0}'", expression);
                loggerManager.LogError(ex);
            }

            // Reached only after a compile error has been logged. Callers receive null instead of
            // an exception.
            return null;
        }

        /// <summary>
        /// Compiles the text as an expression only and throws on syntax errors. Unlike
        /// CompileExpression, it neither checks for the predefined texts nor catches anything.
        /// </summary>
        private CompiledCode Compile(string o)
        {
            return (CompiledCode)scriptEngine
                .CreateScriptSourceFromString(o, SourceCodeKind.Expression)
                .Compile();
        }

        /// <summary>
        ///     Compile statement
        /// </summary>
        /// <param name="statement">
        ///     Statement to compile
        /// </param>
        /// <returns>
        ///     Compiled statement
        /// </returns>
        public CompiledCode CompileStatement(string statement)
        {
            try
            {
                loggerManager.LogInformation("Trying to CompileStatement, statement: '{0}'", statement);
                CompiledCode ccode;

                // A statement ending in ";" plus a newline marks a script file name rather than
                // inline code, for example "init.py;\r\n" on Windows.
                bool fromScriptsPath = statement.EndsWith($";{Environment.NewLine}");
                // Semicolons become line breaks, so "a = 1;b = 2" is compiled as two lines. For
                // the file case, "init.py;\r\n" becomes "init.py\r\n\r\n", and the Trim below
                // turns that into "init.py".
                statement = statement.Replace(";", Environment.NewLine);

                // After the semicolon replacement, the predefined import texts are recognised here
                // as well, and precompiled code is returned for them.
                ccode = TryCompilePredefinedExpression(statement);

                if (ccode != null)
                {
                    return ccode;
                }

                ScriptSource compiledSource;

                if (fromScriptsPath)
                {
                    // The trimmed text is treated as a file name relative to the scripts
                    // directory, and the file's contents are what gets compiled.
                    compiledSource = CreateScriptSourceFromScriptsPath(statement.Trim());
                }
                else
                {
                    compiledSource = scriptEngine.CreateScriptSourceFromString(statement, SourceCodeKind.Statements);
                }

                return compiledSource.Compile();
            }
            catch (Exception ex)
            {
                loggerManager.LogError("CompileStatement, statement: '{0}'", statement);
                loggerManager.LogError(ex);
            }

            // Compile errors, including a missing script file, are logged and turned into null;
            // they never reach the caller as exceptions.
            return null;
        }

        /// <summary>
        ///     Try to compile some predefined expression safely
        /// </summary>
        /// <param name="o">
        ///     Expression
        /// </param>
        /// <returns>
        ///     Compiled code if expression is predefined, otherwise null
        /// </returns>
        private CompiledCode TryCompilePredefinedExpression(string o)
        {
            // The text is normalised before comparison: it is trimmed, split on the newline
            // characters, and blank lines and lines starting with "#" are dropped. For example "#
            // init\r\nimport sys\r\n" reduces to "import sys".
            string output = o.Trim();
            if (string.IsNullOrWhiteSpace(output))
            {
                return null;
            }

            var statements = output
                .Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                .ToList();

            statements.RemoveAll(line => string.IsNullOrWhiteSpace(line));
            statements.RemoveAll(line => line.Trim().StartsWith("#"));

            output = string.Join(Environment.NewLine, statements);
            output = output.Trim();

            // The whole normalised text must equal one of these entries, ignoring case. A text
            // that has any further line or extra characters falls through to normal compilation.
            if (new[] { "import sys", "sys.path.Add" }
                .Any(x => string.Equals(output, x, StringComparison.InvariantCultureIgnoreCase)))
            {
                // compile bypass
                return compiledNoOpStatement;
            }

            if (new[] { "from System import *", "import System " }
                .Any(x => string.Equals(output, x, StringComparison.InvariantCultureIgnoreCase)))
            {
                return compiledEnhanceStatement;
            }
            return null;
        }

        private ScriptSource CreateScriptSourceFromScriptsPath(string fileName)
        {
            // Path.Combine returns fileName unchanged when it is rooted, so an absolute path
            // bypasses the scripts directory.
            return scriptEngine.CreateScriptSourceFromFile(Path.Combine(PythonExpressionEvaluator.PlcToPythonDllPath, fileName));
        }

        /// <summary>
        ///     Evaluate statement
        /// </summary>
        /// <param name="statement">
        ///     Statement to evaluate
        /// </param>
        public void Eval(string statement)
        {
            if (IsDisposed)
            {
                return;
            }

            // Statements share the cache with expressions. A text first evaluated through
            // Eval<TResult> reuses that expression-compiled code here.
            string hash = encryptionService.CalculateMd5Hash(statement);
            CompiledCode code;
            if (!CompiledStatements.ContainsKey(hash))
            {
                // On a miss the code is compiled as statements. EvalCompiledExpression logs and
                // skips null code, so a compile failure does not throw here, and the code is
                // stored even then.
                code = CompileStatement(statement);

                EvalCompiledExpression(code);

                CompiledStatements.Add(hash, code);
                loggerManager.LogInformation("Script not resolved from cache, Script calculated and added to cache, Statement: '{0}'", statement);
            }
            else
            {
                code = CompiledStatements[hash];
                EvalCompiledExpression(code);
                loggerManager.LogInformation("Evaluated script from cache, Statement: '{0}'", statement);
            }
        }

        /// <summary>
        ///     Evaluate statement without throwing exception
        /// </summary>
        /// <param name="statement">
        ///     Statement to evaluate
        /// </param>
        public void EvalSafe(string statement)
        {
            if (IsDisposed)
            {
                return;
            }

            try
            {
                // Unlike the generic EvalSafe, a null statement is not checked here; it goes to
                // Eval and any resulting exception is logged.
                this.Eval(statement);
            }
            catch (Exception ex)
            {
                loggerManager.LogError("The following statement raised an exception: '{0}'", statement);
                loggerManager.LogError(ex);
            }
        }

        /// <summary>
        ///     Evaluate compiled statement safe way
        /// </summary>
        /// <param name="statement">
        ///     Statement to evaluate
        /// </param>
        public void EvalCompiledExpressionSafe(CompiledCode statement)
        {
            try
            {
                if (statement == null)
                {
                    loggerManager.LogError("Compiled statement cannot be null");
                    return;
                }

                // There is no IsDisposed check, so this runs against whatever scope is current. If
                // the scope has been set to null, the resulting exception is logged like any
                // other.
                statement.Execute(scriptScope);
            }
            catch (Exception ex)
            {
                loggerManager.LogError("The following compiled statement raised an exception");
                loggerManager.LogError(ex);
            }
        }

        /// <summary>
        ///     Evaluate compiled statement safe way
        /// </summary>
        /// <typeparam name="TResult">
        ///     Result type
        /// </typeparam>
        /// <param name="statement">
        ///     Statement to evaluate
        /// </param>
        public TResult EvalCompiledExpressionSafe<TResult>(CompiledCode statement)
        {
            TResult result;

            try
            {
                if (statement == null)
                {
                    loggerManager.LogError("Compiled statement cannot be null");
                    return default(TResult);
                }

                // Execution errors and conversion errors of the result to TResult are both logged
                // and give default(TResult).
                result = statement.Execute<TResult>(scriptScope);
            }
            catch (Exception ex)
            {
                loggerManager.LogError("The following compiled statement raised an exception");
                loggerManager.LogError(ex);
                return default(TResult);
            }

            return result;
        }

        /// <summary>
        ///     Evaluates a comiled expression with a result
        /// </summary>
        /// <typeparam name="TResult">
        ///     The type of the result of evaluation
        /// </typeparam>
        /// <param name="statement">
        ///     Expression to evaluate
        /// </param>
        /// <returns>
        ///     Result of evaluation
        /// </returns>
        public TResult EvalCompiledExpression<TResult>(CompiledCode statement)
        {
            // No null or disposed check and no exception handling. A null statement or a script
            // error propagates to the caller, which for Eval<TResult> may be EvalSafe.
            return statement.Execute<TResult>(scriptScope);
        }

        /// <summary>
        ///     Evaluates a compiled expression without result
        /// </summary>
        /// <param name="statement">
        ///     Expression to evaluate
        /// </param>
        public void EvalCompiledExpression(CompiledCode statement)
        {
            // Null code is logged and skipped rather than thrown. Eval(string) relies on this when
            // compilation has failed.
            if (statement == null)
            {
                loggerManager.LogError("Compiled statement cannot be null");
                return;
            }

            statement.Execute(scriptScope);
        }

        /// <summary>
        ///     Set scope of the wizards
        /// </summary>
        /// <param name="scope">
        ///     New scope
        /// </param>
        public void SetScope(IComponentScope<IWizardComponent> scope)
        {
            if (IsDisposed)
            {
                return;
            }

            // The snapshot of scope items is taken before any changes, so the removal loop works
            // from the old contents and not from the variables being added.
            lock (lockObject)
            {
                List<KeyValuePair<string, object>> items = scriptScope.GetItems().ToList();

                // Passes the new scope to the component scope API first. That API must already be
                // registered, or this line throws.
                ComponentScopePyApi.SetCurrentComponentScope(scope);

                // Selects the old scope values that are wizard components, leaving out any that
                // are also the wizard step API, so the step API variable survives a change of
                // scope.
                List<IWizardComponent> toRemove = items.Where(q => !(q.Value is IWizardStepPyApi))
                                                       .Select(pari => pari.Value)
                                                       .OfType<IWizardComponent>()
                                                       .ToList();

                for (int i = toRemove.Count - 1; i >= 0; i--)
                {
                    IWizardComponent wizardComponent = toRemove[i];

                    // Removal goes by each component's Identyfier, not by the variable name it was
                    // stored under, so a component stored under a different name stays in the
                    // scope.
                    if (scriptScope.ContainsVariable(wizardComponent.Identyfier))
                    {
                        scriptScope.RemoveVariable(wizardComponent.Identyfier);
                    }
                }

                // Components with a null or empty Identyfier are skipped, because SetVariable
                // would throw on an empty name.
                foreach (IWizardComponent component in scope.Where(component => component.Identyfier.IsNotNullAndNotEmpty()))
                {
                    SetVariable(component.Identyfier, component);
                }
            }
        }

        /// <summary>
        ///     Set variable in scope
        /// </summary>
        /// <param name="variableName">
        ///     Name of the variable
        /// </param>
        /// <param name="value">
        ///     Value of the variable
        /// </param>
        public void SetVariable(string variableName, object value)
        {
            if (IsDisposed)
            {
                return;
            }

            // Unlike RegisterAsVariable, which ignores blank names silently, this throws.
            // Whitespace-only names are checked only by IsNullOrEmpty from Core.Lib.Extensions.
            if (variableName.IsNullOrEmpty())
            {
                throw new ArgumentException(nameof(variableName));
            }

            scriptScope.SetVariable(variableName, value);
        }

        /// <summary>
        ///     Evaluate statement
        /// </summary>
        /// <typeparam name="TResult">
        ///     Result Type
        /// </typeparam>
        /// <param name="expression">
        ///     Expression
        /// </param>
        public void EvaluateStatement<TResult>(string expression)
        {
            if (IsDisposed)
            {
                return;
            }

            // compile script
            ScriptSource source = scriptEngine.CreateScriptSourceFromString(expression, SourceCodeKind.SingleStatement);

            // Runs uncached and without any exception handling, and the result is discarded, so
            // TResult only selects the Execute overload.
            source.Execute<TResult>(scriptScope);
        }

        private void CreateScriptScope()
        {
            if (IsDisposed)
            {
                return;
            }

            var options = new Dictionary<string, object>
                        {
                            { "EngineOption", true }
                        };

            // The engine and its runtime live until Shutdown. The dictionary entry is handed to
            // the engine as its option set.
            scriptEngine = Python.CreateEngine(options);
            // Assemblies have to be loaded into the runtime before any scope is created, so that
            // scripts can import their types.
            LoadReferencedAssemblies(scriptEngine.Runtime);

            CreateScope();
        }

        private void LoadReferencedAssemblies(ScriptRuntime runtime)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // An assembly with no file location gives an empty path. Path.Combine("", reference)
            // then returns the reference unchanged, so it is resolved against the process working
            // directory.
            string executingLocation = (executingAssembly != null ? executingAssembly.Location : null) ?? string.Empty;

            Assembly entryAssembly = Assembly.GetEntryAssembly();
            string entryLocation = (entryAssembly != null ? entryAssembly.Location : null) ?? string.Empty;

            string executingDirectory = string.IsNullOrEmpty(executingLocation) ? executingLocation : Path.GetDirectoryName(executingLocation);
            string entryDirectory = string.IsNullOrEmpty(entryLocation) ? entryLocation : Path.GetDirectoryName(entryLocation);

            foreach (string reference in Properties.Settings.Default.References)
            {
                try
                {
                    // The directory of the executing assembly is tried first. The entry assembly's
                    // directory is used only when the file is not found there.
                    string dllPath = Path.Combine(executingDirectory, reference);

                    if (!File.Exists(dllPath))
                    {
                        dllPath = Path.Combine(entryDirectory, reference);
                    }

                    if (!File.Exists(dllPath))
                    {
                        // A missing reference is not skipped. The exception is logged and
                        // rethrown, which stops loading the remaining references and fails
                        // construction.
                        throw new FileNotFoundException("Cannot find dll: " + dllPath);
                    }

                    var assembly = Assembly.LoadFile(dllPath);
                    runtime.LoadAssembly(assembly);
                }
                catch (Exception ex)
                {
                    loggerManager.LogError(ex);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Create script scope
        /// </summary>
        public void CreateScope()
        {
            if (IsDisposed)
            {
                return;
            }

            // Any existing scope is emptied and dropped first. In the constructor the scope is
            // still null, so this returns at once.
            RemoveExcessScopeVariables();

            // The new scope holds none of the API objects registered earlier. They stay in their
            // properties but have to be registered again before scripts can see them.
            scriptScope = scriptEngine.CreateScope();

            // Scripts can reach this evaluator by the fixed name "expressionEvaluator".
            SetVariable("expressionEvaluator", this);

            foreach (ScriptVariable scriptVariable in scriptList)
            {
                // External variables are set on every new scope, after the evaluator itself, so
                // one named "expressionEvaluator" would replace it.
                SetVariable(scriptVariable.Name, scriptVariable.Instance);
            }
        }

        /// <summary>
        ///     Execute script method
        /// </summary>
        /// <param name="scriptFiles">
        ///     Script files to load
        /// </param>
        public void ExecuteScriptFiles(IEnumerable<string> scriptFiles)
        {
            // Files run in the given order, and a failing file throws ScriptException and stops
            // the rest.
            if (IsDisposed || scriptFiles == null)
            {
                return;
            }

            foreach (string scriptFile in scriptFiles)
            {
                ExecuteScriptFile(scriptFile);
            }
        }

        /// <summary>
        ///     Execute script files
        /// </summary>
        /// <param name="scriptFiles">
        ///     Script files to execute
        /// </param>
        public void ExecuteScriptFiles(IEnumerable<Stream> scriptFiles)
        {
            if (IsDisposed || scriptFiles == null)
            {
                return;
            }

            foreach (Stream stream in scriptFiles)
            {
                ExecuteScriptFile(stream);
            }
        }

        /// <summary>
        ///     Execute many scripts one by one
        /// </summary>
        /// <param name="scripts">
        ///     Scripts to execute
        /// </param>
        public void ExecuteScripts(IEnumerable<string> scripts)
        {
            if (IsDisposed || scripts == null)
            {
                return;
            }

            foreach (string script in scripts)
            {
                ExecuteScript(script);
            }
        }

        /// <summary>
        ///     Execute script from file
        /// </summary>
        /// <param name="scriptFile">
        ///     File path of the script. Can be relative path.
        /// </param>
        public void ExecuteScriptFile(string scriptFile)
        {
            if (IsDisposed)
            {
                return;
            }

            // A path that does not exist is skipped silently, without a log entry or an exception.
            if (!File.Exists(scriptFile))
            {
                return;
            }

            try
            {
                loggerManager.DebugLog("Trying to execute script from file: {0}", scriptFile);

                try
                {
                    // The first attempt lets the engine read the file with its own file handling
                    // and encoding detection.
                    scriptEngine
                        .CreateScriptSourceFromFile(scriptFile)
                        .Execute(scriptScope);
                }
                catch (SyntaxErrorException)
                {
                    loggerManager.LogWarning("Syntax error occured while executing file: {0}", scriptFile);
                    // After a syntax error, the file is read again as UTF-8 text and executed as
                    // statements. A syntax error in this retry goes to the outer handler, which
                    // adds the line and column.
                    var script = File.ReadAllText(scriptFile, Encoding.UTF8);
                    scriptEngine
                        .CreateScriptSourceFromString(script, SourceCodeKind.Statements)
                        .Execute(scriptScope);
                }
            }
            catch (SyntaxErrorException ex)
            {
                throw new ScriptException(
                    string.Format(
                        "The following script: {0} cannot executed successfully: {1}\r\nLine{2}\r\nColumn{3}",
                        scriptFile,
                        ex.Message,
                        ex.Line,
                        ex.Column),
                    ex);
            }
            catch (Exception ex)
            {
                // Every other failure, runtime errors in the script included, is wrapped in
                // ScriptException with the file path and the original exception.
                throw new ScriptException(
                   string.Format(
                       "The following script: {0} cannot executed successfully: {1}",
                       scriptFile,
                       ex.Message),
                    ex);
            }
        }

        /// <summary>
        ///     Execute script from stream
        /// </summary>
        /// <param name="scriptFile">
        ///     Stream
        /// </param>
        public void ExecuteScriptFile(Stream scriptFile)
        {
            if (IsDisposed)
            {
                return;
            }

            // Stream.Null is treated like a missing stream, and nothing runs.
            if (scriptFile == null || scriptFile == Stream.Null)
            {
                return;
            }

            try
            {
                loggerManager.DebugLog("Trying to execute script from file");

                try
                {
                    // The readers are not disposed, so the stream stays open and remains the
                    // caller's to close.
                    string script = new StreamReader(scriptFile).ReadToEnd();
                    scriptEngine.CreateScriptSourceFromString(script)
                                .Execute(scriptScope);
                }
                catch (SyntaxErrorException)
                {
                    loggerManager.LogWarning("Syntax error occured while executing file");
                    // The first read consumed the stream, so it is rewound before the retry. This
                    // is possible only when the stream can seek.
                    if (scriptFile.CanSeek)
                    {
                        scriptFile.Position = 0;
                    }

                    // The retry reads the stream explicitly as UTF-8 and executes it as
                    // statements.
                    string script = new StreamReader(scriptFile, Encoding.UTF8).ReadToEnd();
                    scriptEngine.CreateScriptSourceFromString(script, SourceCodeKind.Statements)
                                .Execute(scriptScope);
                }
            }
            catch (SyntaxErrorException ex)
            {
                // There is no file name for a stream, so the message carries only the syntax error
                // text, line and column.
                throw new ScriptException(
                    $"The following script: {ex.Message} cannot executed successfully\r\nLine{ex.Line}\r\nColumn{ex.Column}",
                    ex);
            }
            catch (Exception ex)
            {
                throw new ScriptException(
                    $"The following script: {ex.Message} cannot executed successfully",
                    ex);
            }
        }

        /// <summary>
        ///     Execute script by string
        /// </summary>
        /// <param name="script">
        ///     Script to execute
        /// </param>
        public void ExecuteScript(string script)
        {
            if (IsDisposed)
            {
                return;
            }

            // Empty input throws ArgumentException directly, before the try block, so it is not
            // wrapped in ScriptException.
            if (string.IsNullOrEmpty(script))
            {
                throw new ArgumentException("String is null or empty");
            }

            try
            {
                loggerManager.DebugLog("Trying to execute script from string");

                // Runs uncached as statements. Unlike the file overloads, a syntax error is not
                // retried.
                scriptEngine.CreateScriptSourceFromString(script, SourceCodeKind.Statements)
                            .Execute(scriptScope);
            }
            catch (SyntaxErrorException ex)
            {
                throw new ScriptException(
                    string.Format(
                        "The following script: {0} cannot executed successfully: {1}\r\nLine{2}\r\nColumn{3}",
                        script,
                        ex.Message,
                        ex.Line,
                        ex.Column),
                    ex);
            }
            catch (Exception ex)
            {
                throw new ScriptException(
                    string.Format(
                        "The following script: {0} cannot executed successfully: {1}",
                        script,
                        ex.Message),
                    ex);
            }
        }

        /// <summary>
        ///     Set output of the engine
        /// </summary>
        /// <param name="stream">
        ///     Stream
        /// </param>
        /// <param name="encoding">
        ///     Encoding to use
        /// </param>
        public void SetOutput(Stream stream, Encoding encoding)
        {
            if (IsDisposed)
            {
                return;
            }

            // Redirects output written by scripts, for example by print, to the given stream for
            // the whole runtime.
            scriptEngine.Runtime.IO.SetOutput(stream, encoding);
        }

        /// <summary>
        ///     Set current step
        /// </summary>
        /// <param name="step">
        ///     Step to set
        /// </param>
        public void SetCurrentStep(IWizardStep step)
        {
            if (IsDisposed)
            {
                return;
            }

            // Forwards the step to the registered wizard step API. If none is registered, this
            // throws.
            WizardStepPyApi.SetCurrentStep(step);
        }

        /// <summary>
        ///     Shutdown the engine
        /// </summary>
        public void Shutdown()
        {
            // Public and callable without Dispose, but it leaves IsDisposed false even though
            // scope and engine are gone.
            RemoveExcessScopeVariables();

            if (scriptList != null)
            {
                // External variables are dropped, so they can no longer be set on a new scope.
                scriptList.Clear();
                scriptList = null;
            }

            if (scriptEngine != null && scriptEngine.Runtime != null)
            {
                // Shuts down the runtime, which includes the loaded assemblies and any redirected
                // output.
                scriptEngine.Runtime.Shutdown();
            }

            // Cached code belongs to this engine, so it is discarded along with it.
            this.CompiledStatements.Clear();

            // Any later call that uses scriptEngine, such as CreateScope, fails because the engine
            // reference is gone.
            scriptEngine = null;
        }
    }
}
