// Stand-in for Prism 5 (Microsoft.Practices.Prism.Modularity): written from the suite's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    /// <summary>Names a module class.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }

    /// <summary>Names the modules that must be initialized before the attributed one (callers give one name or several).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ModuleDependencyAttribute : Attribute
    {
        public ModuleDependencyAttribute(params string[] moduleNames)
        {
            ModuleNames = moduleNames;
        }

        public string[] ModuleNames { get; }
    }

    public interface IModuleCatalogItem
    {
    }

    /// <summary>
    /// Prism's enum also has LoadingTypes and ReadyForInitialization between NotStarted and
    /// Initializing, which this stub lacks.
    /// </summary>
    public enum ModuleState
    {
        NotStarted,
        Initializing,
        Initialized
    }

    /// <summary>One module: its name, the assembly-qualified name of its type and the names it depends on.</summary>
    public class ModuleInfo : IModuleCatalogItem
    {
        public ModuleInfo()
        {
            DependsOn = new Collection<string>();
        }

        public ModuleInfo(string name, string type, params string[] dependsOn)
        {
            ModuleName = name;
            ModuleType = type;
            DependsOn = new Collection<string>(dependsOn?.ToList() ?? new List<string>());
        }

        public string ModuleName { get; set; }
        public string ModuleType { get; set; }
        public Collection<string> DependsOn { get; set; }
        public ModuleState State { get; set; }
    }

    public class ModularityException : Exception
    {
        public ModularityException(string moduleName, string message) : this(moduleName, message, null) { }

        public ModularityException(string moduleName, string message, Exception innerException) : base(message, innerException)
        {
            ModuleName = moduleName;
        }

        public string ModuleName { get; set; }
    }

    public class ModuleInitializeException : ModularityException
    {
        public ModuleInitializeException(string moduleName, string assemblyName, string message, Exception innerException)
            : base(moduleName, string.Format("Module {0} ({1}) failed to initialize: {2}", moduleName, assemblyName, message), innerException) { }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }
        IEnumerable<ModuleInfo> CompleteListWithDependencies(IEnumerable<ModuleInfo> modules);
        void Initialize();
    }

    /// <summary>Modules added by type or ModuleInfo; Initialize loads, checks that every named dependency
    /// exists and that there is no cycle, and orders modules after those they depend on.</summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private bool loaded;

        public Collection<IModuleCatalogItem> Items { get; } = new Collection<IModuleCatalogItem>();

        public IEnumerable<ModuleInfo> Modules => Items.OfType<ModuleInfo>();

        public virtual void Initialize()
        {
            if (!loaded) Load();
            Validate();
        }

        public virtual void Load()
        {
            loaded = true;
            InnerLoad();
        }

        protected virtual void InnerLoad()
        {
        }

        public virtual void AddModule(ModuleInfo moduleInfo)
        {
            Items.Add(moduleInfo);
        }

        public ModuleCatalog AddModule(Type moduleType, params string[] dependsOn)
        {
            AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName, dependsOn));
            return this;
        }

        public virtual IEnumerable<ModuleInfo> GetDependentModules(ModuleInfo moduleInfo)
        {
            var all = Modules.ToList();
            foreach (string name in moduleInfo.DependsOn)
            {
                var m = all.FirstOrDefault(x => x.ModuleName == name);
                if (m == null) throw new ModularityException(name, string.Format("Module {0} depends on unknown module {1}.", moduleInfo.ModuleName, name));
                yield return m;
            }
        }

        public virtual IEnumerable<ModuleInfo> CompleteListWithDependencies(IEnumerable<ModuleInfo> modules)
        {
            var result = new List<ModuleInfo>();
            foreach (var m in modules) AddWithDependencies(m, result, new HashSet<ModuleInfo>());
            return result;
        }

        private void AddWithDependencies(ModuleInfo m, List<ModuleInfo> result, HashSet<ModuleInfo> path)
        {
            if (result.Contains(m)) return;
            // A cycle throws a plain ModularityException in this stub, where Prism throws
            // CyclicDependencyFoundException.
            if (!path.Add(m)) throw new ModularityException(m.ModuleName, "Cyclic dependency found at module " + m.ModuleName + ".");
            foreach (var d in GetDependentModules(m)) AddWithDependencies(d, result, path);
            path.Remove(m);
            result.Add(m);
        }

        /// <summary>Throws on a repeated name, an unknown dependency or a cycle; then sorts Items so each module follows its dependencies.</summary>
        protected virtual void Validate()
        {
            var modules = Modules.ToList();
            // A repeated name throws a plain ModularityException in this stub, where Prism throws
            // DuplicateModuleException.
            var dup = modules.GroupBy(m => m.ModuleName).FirstOrDefault(g => g.Count() > 1);
            if (dup != null) throw new ModularityException(dup.Key, "A module named " + dup.Key + " was added twice.");
            // Reordering Items in place is this stub's own step; Prism's Validate checks the
            // dependency graph but leaves the catalog's items in the order they were added.
            var ordered = CompleteListWithDependencies(modules);
            var others = Items.Where(i => !(i is ModuleInfo)).ToList();
            Items.Clear();
            foreach (var i in others.Concat(ordered)) Items.Add(i);
        }
    }
}
