/*
 * Loads a compiled script DLL, keeps its exported classes, and runs a safety check from it against
 * a list of parameters. InitialiseScript must come first: it records the path and scans the
 * assembly into targetClasses. RunScript then looks for a class named SafetyCheck, creates an
 * instance, and calls RunSafetyCheck on it through dynamic binding. It returns each string that
 * call yields, and setup problems and thrown exceptions become messages in the same list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SafetySetting2.Models;

namespace SafetySetting2.Managers
{
    internal class ScriptExecutor
    {
        /// <summary>
        /// Exported classes from the last scanned DLL; it stays empty until a scan succeeds.
        /// </summary>
        private List<Type> targetClasses;
        private string dllFileName;
        
        public ScriptExecutor()
        {
            targetClasses = new List<Type>();
            dllFileName = string.Empty;
        }

        public string InitialiseScript(string scriptDLL)
        {
            var returnMessage = string.Empty; ;
            // Repeating the same path returns an empty message and keeps the earlier class list
            // without reloading.
            if (dllFileName == scriptDLL)
                return returnMessage;

            dllFileName = scriptDLL;
            returnMessage = ScanScriptDLL();
            return returnMessage;
        }

        public List<string> RunScript(List<SafetyParameter> itemsToCheck)
        {
            var returnMessages = new List<string>();

            if (targetClasses == null)
                return returnMessages;

            // No classes means InitialiseScript was not called or its scan failed, and RunScript
            // returns an empty list.
            if (targetClasses.Count <= 0)
                return returnMessages;

            //Grab the 'safety check class'
            Type targetClass = GetClass("SafetyCheck");
            if (targetClass == null)
            {
                returnMessages.Add("SafetyCheck class was not found!");
                return returnMessages;
            }

            //Activate an instance of the target class.
            dynamic instance = Activator.CreateInstance(targetClass);

            // The reflection lookup only checks that the method exists; the call itself goes
            // through the dynamic instance.
            var safetyMethod = targetClass.GetMethod("RunSafetyCheck");
            if (safetyMethod == null)
            {
                returnMessages.Add("RunSafetyChecks method was not found!");
                return returnMessages;
            }

            //Run the script!
            try
            {
                // Each yielded item must convert to string; a different element type or a failing
                // call lands in the catch.
                foreach(string entry in instance.RunSafetyCheck(itemsToCheck))
                {                    
                    returnMessages.Add(entry);
                }
            }
            catch (Exception ex)
            {
                returnMessages.Add(ex.Message);
            }

            return returnMessages;
        }

        private dynamic GetClass(string className)
        {
            dynamic returnClass = null;

            // Matches on the simple type name, so the namespace is ignored and the first match in
            // export order wins.
            foreach (Type type in targetClasses)
            {
                if (type.Name == className)
                {
                    returnClass = type;
                    break;
                }
            }
            return returnClass;
        }

        private string ScanScriptDLL()
        {
            //Wipe classes
            if (targetClasses.Count > 0)
                targetClasses.Clear();

            // The list is already cleared at this point, so an empty path or a failed load leaves
            // no classes to run.
            if (string.IsNullOrEmpty(dllFileName))
                return "DLL filename was empty!";

            try
            {
                //Get all the exported types.
                Type[] myTypes = Assembly.LoadFile(dllFileName).GetExportedTypes();

                for (int i = 0; i < myTypes.Length; i++)
                {
                    // Interfaces, structs and enums are skipped.
                    if (myTypes[i].IsClass == false)
                        continue;

                    targetClasses.Add(myTypes[i]);
                }
            }
            catch (Exception ex)
            {
                return "Error attempting to scan script DLL: " + ex.Message;
            }
            return string.Empty;
        }
    }
}
