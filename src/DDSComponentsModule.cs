/*
 * Reads the JSON description of the "DDSAssembly" assembly when the Prism module initializes, and
 * sorts its components into two shared lists on ComponentHelper: components with no
 * FatherController go into Components, and those under a parent controller go into
 * ControllerComponents. RegisterTypes registers nothing, so these two lists are all the module
 * contributes.
 */
using SelviRa.Core.Helpers;
using SelviRa.DDSComponents.ViewModels;
using SelviRa.DDSComponents.Views;
using SelviRa.Interfaces;
using SelviRa.Model.InnerModel.Assembly;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace SelviRa.DDSComponents
{
    /// <summary>
    /// dds组件Module
    /// </summary>
    [Module(ModuleName = "DDSComponentsModule", OnDemand = false)]
    public class DDSComponentsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();

            // This name is used both to look up the assembly JSON and to tag every loaded
            // component.
            string DdsAssemblyInfoName = "DDSAssembly";

            //获取DDS程序集信息
            string ddsAssemblyJson = AssemblyHelper.GetAssemblyJson(DdsAssemblyInfoName, null);

            // A null or empty JSON string adds no components, and the module loads without error.
            if (!string.IsNullOrEmpty(ddsAssemblyJson))
            {
                AssemblyModel ddsAssemblyModel = JsonHelper.DeserializeObject<AssemblyModel>(ddsAssemblyJson);
                foreach (var item in ddsAssemblyModel.Components)
                {
                    // The name overwrites whatever AssemblyName the JSON held for the component.
                    item.AssemblyName = DdsAssemblyInfoName;
                    // An empty or null FatherController marks a top-level component.
                    if (string.IsNullOrEmpty(item.FatherController))
                    {
                        ComponentHelper.Components.Add(item);
                    }
                    else
                    {
                        ComponentHelper.ControllerComponents.Add(item);
                    }
                }
            }
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {

        }
    }
}
