/*
 * Checks that initialising the module sorts its blocks into ComponentHelper's two toolbox lists in
 * a fixed order, all from assembly DDSAssembly.
 */
using System.Linq;
using Prism.Ioc;
using Prism.Regions;
using SelviRa.Core.Helpers;
using Xunit;

namespace SelviRa.DDSComponents.Tests
{
    public class ModuleTests
    {
        [Fact]
        public void OnInitializedSortsTheShippedBlocksIntoTheToolboxLists()
        {
            // The lists are static, so they are cleared first to keep earlier registrations out of
            // the comparison.
            ComponentHelper.Components.Clear();
            ComponentHelper.ControllerComponents.Clear();
            var container = new Container();
            container.RegisterInstance<IRegionManager>(new RegionManager());

            new DDSComponentsModule().OnInitialized(container);

            // Only the last dot-separated part of each ClassName is compared, in registration
            // order.
            Assert.Equal(new[] { "DdsController", "DdsMsgFilterByTopicName" },
                ComponentHelper.Components.Select(x => x.ClassName.Split('.').Last()));
            Assert.Equal(new[] { "DdsStart", "DdsEnd", "DdsFetchAllData", "DdsReadAllData", "DdsSendData" },
                ComponentHelper.ControllerComponents.Select(x => x.ClassName.Split('.').Last()));
            Assert.All(ComponentHelper.Components.Concat(ComponentHelper.ControllerComponents),
                x => Assert.Equal("DDSAssembly", x.AssemblyName));
        }
    }
}
