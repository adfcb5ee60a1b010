using SelviRa.DDSComponents.ViewModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.ExportModel.ControllerComponents.DdsController;
using Xunit;

namespace SelviRa.DDSComponents.Tests
{
    public class DdsEndTests
    {
        [Fact]
        public void Probe()
        {
            var model = new DdsEndModel { fatherGuid = "abc", Guid = "g1", Name = "n" };
            var service = new DdsEnd.ResourceService(model);
            Assert.Equal("", service.GetImportCodeSnippet(null));
        }
    }
}
