// Stand-in for Prism 5 (Microsoft.Practices.Prism.Modularity): written from the suite's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.Prism.Modularity
{
    /// <summary>Finds the module classes in the assemblies (*.dll) of ModulePath: each class that implements IModule,
    /// named by its [Module] attribute (else its type name), depending on the names of its [ModuleDependency] attributes.</summary>
    public class DirectoryModuleCatalog : ModuleCatalog
    {
        private static readonly Dictionary<string, Assembly> assemblies = new Dictionary<string, Assembly>();

        public string ModulePath { get; set; }

        protected override void InnerLoad()
        {
            if (string.IsNullOrEmpty(ModulePath)) throw new InvalidOperationException("ModulePath cannot be empty.");
            if (!Directory.Exists(ModulePath)) throw new InvalidOperationException("Directory " + ModulePath + " was not found.");
            foreach (string file in Directory.GetFiles(ModulePath, "*.dll"))
            {
                Assembly assembly;
                Type[] types;
                try
                {
                    // Loads each assembly into the running application domain, where it stays,
                    // unlike Prism, which inspects the folder in a separate, temporary domain.
                    assembly = Assembly.LoadFrom(file);
                    types = assembly.GetExportedTypes();
                }
                catch (Exception e) when (e is BadImageFormatException || e is FileLoadException || e is ReflectionTypeLoadException || e is FileNotFoundException || e is TypeLoadException)
                {
                    continue;
                }
                if (assembly == typeof(IModule).Assembly) continue;
                Remember(assembly);
                foreach (Type t in types.Where(t => t.IsClass && !t.IsAbstract && typeof(IModule).IsAssignableFrom(t)))
                {
                    string name = t.GetCustomAttribute<ModuleAttribute>()?.ModuleName ?? t.Name;
                    string[] dependsOn = t.GetCustomAttributes<ModuleDependencyAttribute>().SelectMany(a => a.ModuleNames).ToArray();
                    // No Ref is set here; Prism gives each found module the URI of its assembly
                    // file.
                    Items.Add(new ModuleInfo(name, t.AssemblyQualifiedName, dependsOn));
                }
            }
        }

        /// <summary>Lets Type.GetType(ModuleInfo.ModuleType) find a module assembly loaded from the folder.</summary>
        private static void Remember(Assembly assembly)
        {
            lock (assemblies)
            {
                if (assemblies.Count == 0)
                {
                    AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                    {
                        lock (assemblies) return assemblies.TryGetValue(e.Name, out Assembly a) ? a : null;
                    };
                }
                assemblies[assembly.FullName] = assembly;
            }
        }
    }
}
