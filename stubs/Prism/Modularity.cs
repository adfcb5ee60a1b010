// Stand-in for Prism's Prism.Ioc, Prism.Modularity and Prism.Regions (not served by the registry):
// the module contract and the small container through which a host hands a module its services.
using System;
using System.Collections.Generic;
using Prism.Ioc;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        T Resolve<T>();
    }

    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance<T>(T instance);
    }

    /// <summary>
    /// Holds one instance per registered type.
    /// </summary>
    public class Container : IContainerProvider, IContainerRegistry
    {
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public IContainerRegistry RegisterInstance<T>(T instance)
        {
            instances[typeof(T)] = instance;
            return this;
        }

        public T Resolve<T>()
        {
            if (!instances.TryGetValue(typeof(T), out object instance))
            {
                throw new InvalidOperationException(typeof(T).FullName + " is not registered");
            }
            return (T)instance;
        }
    }
}

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }

        public bool OnDemand { get; set; }
    }
}

namespace Prism.Regions
{
    public interface IRegionManager
    {
    }

    public class RegionManager : IRegionManager
    {
    }
}
