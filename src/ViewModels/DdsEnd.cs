/*
 * Defines a design component that, during code generation, emits one Python stop call for a DDS
 * controller. The view model takes its templates from a style dictionary that all instances share.
 * On export it records the guid of its related controller as fatherGuid. The nested
 * ResourceService rebuilds the exported model. Each time a snippet is requested, it reads a
 * conversion type from a text file and uses it to choose between a call on the controller's
 * variable and a call on a fixed global controller object that receives a JSON configuration.
 */
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.ExportModel.ControllerComponents;
using SelviRa.Model.ExportModel.ControllerComponents.DdsController;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.DDSComponents.ViewModels
{
    class DdsEnd:InvokableBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.DDSComponents;component/Resource/Styles/DDSComponentsStyles.xaml";
        /// <summary>
        /// The static constructor loads this dictionary once, and every instance shares it, so the
        /// pack URI resource is parsed only once per process.
        /// </summary>
        static ResourceDictionary templateDic;
        static DdsEnd()
        {
            templateDic = new ResourceDictionary
            {
                Source = new Uri(TemplateUri)
            };
        }
        public DdsEnd()
        {
            // Each lookup uses as, so a value that is not a ControlTemplate leaves the property
            // null instead of throwing.
            ViewTemplate = templateDic["DdsEndViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["DdsEndSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["DdsEndComplexSettingTemplate"] as ControlTemplate;
            IsDoubleClickOpen = false;
            ComponentStyle = Core.Helpers.ComponentViewStyle.Tagging;
            IsResize = false;
        }

        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            DdsEndModel model = new DdsEndModel();
            // The base writes the common element fields into the new model before the controller
            // link is added.
            base.ExportProperties(model);
            // fatherGuid stays null if no item in the design has the guid of the related
            // controller.
            model.fatherGuid = this.LogicDesign.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault()?.Guid;
            return model;
        }

        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> services = new List<ICodeResourceService>();
            ResourceService service = new ResourceService(DataModel);
            services.Add(service);
            return services;
        }

        public class ResourceService : IPyCodeResourceService
        {
            DdsEndModel dataModel;
            /// <summary>
            /// Both properties build a new empty list on every read, so the component declares no
            /// libraries and no internal variables.
            /// </summary>
            public List<Model.CodeGeneratorModels.LibResource> DependentLibs { get => new List<Model.CodeGeneratorModels.LibResource>(); }
            public List<VariableInfoModel> InternalVariables { get => new List<VariableInfoModel>(); }
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new DdsEndModel();
                // Every key of the exported model is written by name onto the matching property of
                // a fresh model.
                foreach (var item in DataModel.Keys)
                {
                    Core.Helpers.ObjHelper.SetProperty(dataModel, item, DataModel[item]);
                }
                // ConvertCurrentType is then set again through the typed int getter, after the key
                // loop has run.
                dataModel.ConvertCurrentType = Core.Helpers.ObjHelper.GetProperty<int>(DataModel, "ConvertCurrentType");
            }
            public int ReadConvertConfig()
            {
                // Defaults to 0, and any exception is swallowed and leaves it at 0: a missing
                // file, fewer than four lines, no '=' on the fourth line, or text that is not an
                // integer.
                int convertCurrentType = 0;
                try
                {
                    // For example, a fourth line reading Type = 2 splits into 'Type ' and ' 2',
                    // trims to '2' and parses to 2. The file name is a relative path, so it is
                    // resolved against the process working directory.
                    convertCurrentType = Int32.Parse(System.IO.File.ReadAllLines("DdsConvertEasylabConfig.txt")[3].Split('=')[1].Trim(' '));
                }
                catch (Exception)
                {
                }
                return convertCurrentType;
            }
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code service, only the block's guid and name are returned, with no
                // code.
                if (varManageService == null) return new BlockResourceModel(dataModel.Guid, dataModel.Name);
                // The snippet is indented one level so that it sits inside the generated block.
                string blockCode = varManageService.Indent(this.GetLogicCodeSnippet(varManageService), 1);
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, blockCode);
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return "";
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                List<string> expressList = new List<string>();
                string expression = "";
                var convertCurrentType = ReadConvertConfig();
              
                // Types 0 and 1, which include the fallback when the file cannot be read, call
                // StopMonitor on the Python variable resolved from fatherGuid.
                if (convertCurrentType == 0 || convertCurrentType == 1)
                {
                    expression = varManageService.GetVarName(dataModel.fatherGuid) + ".StopMonitor(True,[])";
                }
                else
                {
                    // For any other type, the stop call gets a JSON configuration with RstMatch
                    // and an empty topic list, wrapped in single quotes and followed by a CRLF.
                    string configJson =  JsonConvert.SerializeObject(new EasyLabAnalysisorConfig { AutoTestAnalysisorOp = AutoTestAnalysisorOp.RstMatch, CaptureTopicNames = new List<string>() });
                        expression = "WINDHOVER_EasylabController.StopCaptrue('" + configJson+"')\r\n";
                }
                return expression;
            }
        }
    }
}
