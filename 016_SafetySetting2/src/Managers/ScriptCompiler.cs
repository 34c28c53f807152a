/*
 * Compiles the C# text held in Source into a class-library DLL written to a given path, and
 * reports problems as a list of strings. Callers set Source first, then call BuildSource. An empty
 * returned list means compilation reported nothing.
 */
using Microsoft.CSharp;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace SafetySetting2.Managers
{
    internal class ScriptCompiler
    {
        /// <summary>
        /// Write-only from outside; only BuildSource reads it.
        /// </summary>
        public string Source { private get; set; }

        public ScriptCompiler()
        {
            Source = null;
        }

        public List<string> BuildSource(string targetFileAndPath)
        {
            var returnMessages = new List<string>();

            if (string.IsNullOrEmpty(targetFileAndPath))
            {
                returnMessages.Add("Target compile path was empty.");
                return returnMessages;
            }

            // Both checks return before any compiler is created, so each early exit yields exactly
            // one message.
            if (string.IsNullOrEmpty(Source))
            {
                returnMessages.Add("BuildSource found nothing to compile.");
                return returnMessages;
            }

            CSharpCodeProvider csCompiler = null;

            try
            {
                var providerOptions = new Dictionary<string, string>
                    {
                        { "CompilerVersion", "v4.0" }
                    };
                csCompiler = new CSharpCodeProvider(providerOptions);
                var param = new CompilerParameters();
                param.OutputAssembly = targetFileAndPath;
                param.GenerateExecutable = false;
                param.GenerateInMemory = false;
                param.ReferencedAssemblies.Add("mscorlib.dll");
                param.ReferencedAssemblies.Add("System.dll");
                param.ReferencedAssemblies.Add("System.Core.dll");
                // The script may use types from this application's executable alongside the basic
                // framework assemblies.
                param.ReferencedAssemblies.Add("SafetySetting2.exe");
                var moo = csCompiler.CompileAssemblyFromSource(param, Source);
                // The Errors collection also carries warnings, so they too appear here prefixed
                // with "Compile Error:".
                foreach (CompilerError error in moo.Errors)
                {
                    returnMessages.Add("Compile Error: " + error.ErrorText);
                }            
            }
            catch (Exception ex)
            {
                // Failures of the provider itself, rather than of the script, end up here as a
                // bare exception message.
                returnMessages.Add(ex.Message);
            }
            finally
            {
                if (csCompiler != null)
                    csCompiler.Dispose();
            }                        
            return returnMessages;
        }
    }
}
