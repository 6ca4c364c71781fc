// Stand-in for Prism's Prism.Modularity namespace (no Prism package is served here); not Prism's code.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Ioc;

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    /// <summary>
    /// A module by name; a module without a type is one that counts as loaded.
    /// </summary>
    public sealed class ModuleInfo
    {
        public ModuleInfo(string moduleName, Type moduleType, params string[] dependsOn)
        {
            ModuleName = moduleName;
            ModuleType = moduleType;
            DependsOn = dependsOn;
        }

        public string ModuleName { get; }

        public Type ModuleType { get; }

        public IReadOnlyList<string> DependsOn { get; }
    }

    public interface IModuleCatalog
    {
        IModuleCatalog AddModule(ModuleInfo moduleInfo);

        /// <summary>
        /// The modules ordered so that each follows the modules it depends on.
        /// </summary>
        IEnumerable<ModuleInfo> CompleteListWithDependencies();
    }

    public static class ModuleCatalogExtensions
    {
        public static IModuleCatalog AddModule(this IModuleCatalog catalog, Type moduleType, params string[] dependsOn)
        {
            return catalog.AddModule(new ModuleInfo(moduleType.Name, moduleType, dependsOn));
        }
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> m_modules = new List<ModuleInfo>();

        public IModuleCatalog AddModule(ModuleInfo moduleInfo)
        {
            m_modules.Add(moduleInfo);
            return this;
        }

        public IEnumerable<ModuleInfo> CompleteListWithDependencies()
        {
            var ordered = new List<ModuleInfo>();

            void Visit(ModuleInfo module)
            {
                if (!ordered.Contains(module))
                {
                    m_modules.FindAll(m => module.DependsOn.Contains(m.ModuleName)).ForEach(Visit);
                    ordered.Add(module);
                }
            }

            m_modules.ForEach(Visit);
            return ordered;
        }
    }
}
