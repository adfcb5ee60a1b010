using System;
using Prism.Ioc;
using Prism.Regions;
using SelviRa.Core.Helpers;
using SelviRa.DDSComponents;

namespace DdsHost
{
    /// <summary>
    /// Does the host's part at start-up: hands the module its container, lets it register its
    /// blocks, and prints the toolbox lists the blocks were sorted into.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var container = new Container();
            container.RegisterInstance<IRegionManager>(new RegionManager());

            var module = new DDSComponentsModule();
            module.RegisterTypes(container);
            module.OnInitialized(container);

            Console.WriteLine("Components:");
            foreach (var item in ComponentHelper.Components)
            {
                Console.WriteLine("  " + item.Name + "  " + item.ClassName + "  " + item.AssemblyName);
            }
            Console.WriteLine("ControllerComponents:");
            foreach (var item in ComponentHelper.ControllerComponents)
            {
                Console.WriteLine("  " + item.Name + "  " + item.ClassName + "  " + item.AssemblyName);
            }
        }
    }
}
