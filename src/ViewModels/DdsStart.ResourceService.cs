using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.ExportModel.ControllerComponents;
using SelviRa.Model.InnerModel.VariableModel;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace SelviRa.DDSComponents.ViewModels
{
    public partial class DdsStart
    {
        public partial class ResourceService
        {
            /// <summary>
            /// A new empty list is created on each access. Starting capture needs no imported
            /// libraries or extra internal variables.
            /// </summary>
            public List<LibResource> DependentLibs => new List<LibResource>();

            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return "";
            }

            /// <summary>
            /// Hands the selected topics and their block codes to the controller, which the fetch
            /// and read blocks later check, then starts capture of those topics.
            /// </summary>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                List<string> topicNames = dataModel.SeleteTopicNameList ?? new List<string>();
                Dictionary<string, string> blockCodes = dataModel.TopicsBlockCodeDic ?? new Dictionary<string, string>();
                // A Python dict literal in selection order, e.g. {'A':'12','B':''}; a topic the
                // controller no longer holds gets an empty block code.
                string topicsDic = "{" + string.Join(",", topicNames.Select(x => "'" + x + "':'" + (blockCodes.TryGetValue(x, out string code) ? code : "") + "'")) + "}";
                string expression = "";
                var convertCurrentType = ReadConvertConfig();
                // Types 0 and 1 call the controller variable bound to fatherGuid; any other value
                // calls the global controller object, as the stop block does.
                if (convertCurrentType == 0 || convertCurrentType == 1)
                {
                    string controller = varManageService.GetVarName(dataModel.fatherGuid);
                    expression = controller + ".TopicsBlockCodeDic = " + topicsDic + "\r\n" +
                        controller + ".StartMonitor(True,[" + string.Join(",", topicNames.Select(x => "'" + x + "'")) + "])\r\n";
                }
                else
                {
                    string configJson = JsonConvert.SerializeObject(new EasyLabAnalysisorConfig { AutoTestAnalysisorOp = AutoTestAnalysisorOp.RstMatch, CaptureTopicNames = topicNames });
                    expression = "WINDHOVER_EasylabController.config = " + topicsDic + "\r\n" +
                        "WINDHOVER_EasylabController.StartCaptrue('" + ReadConvertIp() + "','" + configJson + "')\r\n";
                }
                return expression;
            }
        }
    }
}
