/*
 * Checks the start block's logic snippet for controller ctrl1 with topics A and B, both without
 * and with a convert config in the working directory. Generate exports a DdsStartModel whose
 * parent is ctrl1, so the generated code addresses whatever name the manager gives that variable.
 */
using System.Collections.Generic;
using System.IO;
using SelviRa.CodeGenerator.Core;
using SelviRa.DDSComponents.ViewModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.ExportModel.ControllerComponents.DdsController;
using SelviRa.Model.InnerModel.VariableModel;
using Xunit;

namespace SelviRa.DDSComponents.Tests
{
    /// <summary>
    /// Shares the WorkingDirectory collection with CodeGenerationTests, because both write and
    /// delete config files there.
    /// </summary>
    [Collection("WorkingDirectory")]
    public class DdsStartTests
    {
        private static readonly VariableInfoModel Controller = new VariableInfoModel { Guid = "ctrl1", VariableName = "Dds控制器" };

        private static string Generate()
        {
            // B's block code is empty, but it still appears in the dictionary literal as ''.
            ElementModel exported = new DdsStartModel
            {
                Guid = "start1",
                Name = "DdsStart",
                fatherGuid = Controller.Guid,
                SeleteTopicNameList = new List<string> { "A", "B" },
                TopicsBlockCodeDic = new Dictionary<string, string> { { "A", "12" }, { "B", "" } }
            };
            var service = new DdsStart.ResourceService(exported);
            return service.GetLogicCodeSnippet(new CodeManagementService(new[] { Controller }, new StructureInfoModel[0]));
        }

        [Fact]
        public void StartsTheControllerMonitorOnTheSelectedTopics()
        {
            var manager = new CodeManagementService(new[] { Controller }, new StructureInfoModel[0]);
            // The expected text uses the name the manager assigns: the dictionary first, then
            // StartMonitor with the topics in model order.
            string controller = manager.GetVarName(Controller.Guid);

            Assert.Equal(controller + ".TopicsBlockCodeDic = {'A':'12','B':''}\r\n" + controller + ".StartMonitor(True,['A','B'])\r\n", Generate());
        }

        [Fact]
        public void OtherConvertTypesStartTheGlobalCaptureWithTheConfiguredAddress()
        {
            // With a type 2 config the dictionary goes to the global object's config, and the ip
            // from the file becomes the capture address.
            File.WriteAllLines("DdsConvertEasylabConfig.txt", new[] { "[convert]", "name = easylab", "ip = 127.0.0.1", "type = 2" });
            try
            {
                Assert.Equal("WINDHOVER_EasylabController.config = {'A':'12','B':''}\r\n" +
                    "WINDHOVER_EasylabController.StartCaptrue('127.0.0.1','{\"AutoTestAnalysisorOp\":0,\"CaptureTopicNames\":[\"A\",\"B\"]}')\r\n", Generate());
            }
            finally
            {
                File.Delete("DdsConvertEasylabConfig.txt");
            }
        }
    }
}
