/*
 * Compiles C# mapping source at run time and runs it to produce a converted value. RunScript
 * builds the source into an in-memory assembly that can reference ParameterConverter.dll, finds
 * the first type implementing IMappingHandler through GetInterface, and returns what its GetValue
 * gives for the input. A compile or run failure yields null instead of an exception. The failing
 * source is written to the default log only after Encrypt turns it into Base64 TripleDES
 * ciphertext.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Microsoft.CSharp;
using ParameterConverter.Common.Logger;

namespace ParameterConverter.Common
{
    public static class RuleHandler
    {
        /// <summary>
        /// Compiles the scriptCode to an in-memory assembly and runs it to get the values
        /// </summary>
        /// <param name="scriptCode">mapping code to be run</param>
        /// <param name="scriptParameter">input parameters</param>
        /// <returns></returns>
        public static object RunScript(string scriptCode, object scriptParameter)
        {
            CSharpCodeProvider compiler = new CSharpCodeProvider();
            CompilerParameters compilerparams = new CompilerParameters();

            compilerparams.GenerateExecutable = false;
            compilerparams.GenerateInMemory = true;
            compilerparams.IncludeDebugInformation = false;

            var codeBase = Assembly.GetExecutingAssembly().Location;
            var applicationDirectory = Path.GetDirectoryName(codeBase);
            // The compiled script can only use types from ParameterConverter.dll if that file sits
            // in the same directory as the running assembly, because it is added by full path.
            compilerparams.ReferencedAssemblies.Add(Path.Combine(applicationDirectory, "ParameterConverter.dll"));
            CompilerResults results = compiler.CompileAssemblyFromSource(compilerparams, scriptCode);

            IMappingHandler handler;
            object returnValue;

            if (results.Errors.Count == 0)
            {
                // The match is by interface name, not by type identity. If no type implements it,
                // handler is null and the call below throws inside the try, so the result is still
                // null with a PCT 240 log entry.
                handler = (IMappingHandler) GetInterface(results.CompiledAssembly, "IMappingHandler");
                try
                {
                    returnValue = handler.GetValue(scriptParameter);
                }
                catch 
                {
                    string key = "PLACEHOLDERKEY16";
                    string encryptedScriptCode = Encrypt(scriptCode, key);
                    DefaultLogger.Log.LogError("PCT 240: ScriptErrorLog  " + encryptedScriptCode + "\r\n-------------------------------------------------------------------------------------\r\n");
                    returnValue = null;
                }
            }
            else
            {
                // Each compiler error gets its own log entry, and every entry repeats the whole
                // encrypted script, so a script with three errors is logged three times.
                foreach (CompilerError error in results.Errors)
                {
                    string key = "PLACEHOLDERKEY16";
                    string encryptedScriptCode = Encrypt(scriptCode, key);
                    DefaultLogger.Log.LogError("PCT 241: ScriptErrorLog  " + error.ErrorText + " [" + DateTime.Now + "]\r\n" + encryptedScriptCode + "\r\n----------------------------------------------------\r\n");
                }
                return null;
            }

            return returnValue;
        }

        private static object GetInterface(Assembly sourceAssembly, string interfaceName)
        {
            Type[] types = sourceAssembly.GetTypes();

            foreach (var type in types)
            {
                // The true argument makes the name comparison case-insensitive. The first matching
                // type in GetTypes order wins and is created through its parameterless
                // constructor.
                if (type.GetInterface(interfaceName, true) != null)
                {
                    return sourceAssembly.CreateInstance(type.FullName);
                }
            }

            return null;
        }

        /// <summary>
        /// Encrypts the string using TripleDES (ECB mode, PKCS7 padding).
        /// </summary> 
        /// <param name="input">UTF-8 encoded string which is to be encrypted</param>
        /// <param name="key">Key as a string, 16 or 24 bytes in UTF-8</param>
        /// <returns>Encrypted String is a Base64 string</returns>
        static string Encrypt(string input, string key)
        {
            byte[] inputArray = UTF8Encoding.UTF8.GetBytes(input);
            TripleDESCryptoServiceProvider tripleDES = new TripleDESCryptoServiceProvider();
            // TripleDES accepts only 16- or 24-byte keys, so the key string must encode to one of
            // those lengths in UTF-8 or setting Key throws.
            tripleDES.Key = UTF8Encoding.UTF8.GetBytes(key);
            tripleDES.Mode = CipherMode.ECB;
            tripleDES.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = tripleDES.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(inputArray, 0, inputArray.Length);
            tripleDES.Clear();
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
    }
}
