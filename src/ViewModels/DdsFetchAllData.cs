/*
 * Defines a design component whose generated Python fetches all received DDS topic data into a
 * list variable and sets a Boolean to False when any known topic has no item in that list. The
 * view model adds two component-inner variables: an object array typed by a four-member item
 * structure, and the Boolean result. Their names are made unique against the editor's existing
 * variables once and then kept. Export records the chosen list and result variable guids and the
 * related controller guid. The nested ResourceService reads these back and, for each snippet, uses
 * a conversion type read from a text file to choose between a form based on the controller
 * variable and a form based on a fixed global controller.
 */
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.ExportModel.ControllerComponents.DdsController;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using SelviRa.Model.Enums;

namespace SelviRa.DDSComponents.ViewModels
{
    class DdsFetchAllData : InvokableBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.DDSComponents;component/Resource/Styles/DDSComponentsStyles.xaml";
        /// <summary>
        /// The static constructor loads this once, and all instances share it.
        /// </summary>
        static ResourceDictionary templateDic;
        static DdsFetchAllData()
        {
            templateDic = new ResourceDictionary
            {
                Source = new Uri(TemplateUri)
            };
        }
        public DdsFetchAllData()
        {
            ViewTemplate = templateDic["DdsFetchAllDataViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["DdsFetchAllDataSettingTemplate"] as ControlTemplate;
            ComponentStyle = Core.Helpers.ComponentViewStyle.Tagging;
            IsResize = false;
            // Fills varNames before any built-in variable name is generated, so that GetVarNewName
            // can avoid names already in the editor.
            GetVariablesName(); 
        }
        VariableInfoModel _selectedVariableItem;
        [CloneParameterAttribute(CloneMode.Full)]
        public VariableInfoModel SelectedVariableItem
        {
            get
            {
                // Lazily defaults to the first entry of GetVariables. With the default arguments,
                // that list always includes the two built-in variables, so First does not throw.
                if (_selectedVariableItem == null)
                {
                    _selectedVariableItem = GetVariables().First();
                }
                return _selectedVariableItem;
            }
            set
            {
                SetProperty(ref _selectedVariableItem,value);
            }
        }
        public string SeleteVaribleGuid="";
        [JsonIgnore]
        public List<string> varNames = new List<string>();
        VariableInfoModel _ResultVariableItem;
        [CloneParameterAttribute(CloneMode.Full)]
        public VariableInfoModel ResultVariableItem
        {
            get
            {
                if (_ResultVariableItem == null)
                {
                    // Lazily defaults to the second entry. When the base adds no variables, index
                    // 0 is the object array and index 1 is the Boolean result.
                    _ResultVariableItem = GetVariables()[1];
                }
                return _ResultVariableItem;
            }
            set
            {
                SetProperty(ref _ResultVariableItem, value);
            }
        }
        /// <summary>
        /// Each field keeps the first name chosen for one built-in variable, so later calls to
        /// GetVariables return the same names.
        /// </summary>
        public string varHistoryVarName = "";
        public string MatchResultHistoryVarName = "";

        public void GetVariablesName()
        {
            // Cleared first so that repeated calls reflect the current editor variables without
            // duplicates.
            varNames.Clear();
            foreach (var item in EditorStudioViewModel.Instance.GetVariables())
            {
                varNames.Add(item.VariableName);
            }
        }
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var changeList = base.GetVariableChangeList(Keys);
            // Adds the selected list variable so that changes to it are tracked with the base
            // keys. A null or empty guid is skipped.
            if (!string.IsNullOrEmpty(SelectedVariableItem?.Guid))
            {
                changeList.Add(SelectedVariableItem?.Guid);
            }
            return changeList;
        }

        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            // Passes false for IsSelfBuilt. isBuiltIncomponent keeps its default of true, so the
            // returned list includes the built-in item structure.
            List<StructureInfoModel> structures = GetStructures(false);
            var variables = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                var structs = new ObservableCollection<StructureInfoModel>();
                structs.Add(structures[0]);
                // The first built-in variable is an array of objects whose definition is the first
                // returned structure. Its name comes from GetVarNewName and is cached in
                // varHistoryVarName.
                variables.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(1),
                    VariableName = GetVarNewName("提取的DDS数据结构",ref varHistoryVarName),
                    VariableValue = "",
                    VariableType = VariableType.ObjectArray,
                    ObjectDefineGuid = structures[0].Guid,
                    ArrayItemType = VariableType.Object,
                    Region= Region,
                    VariableSource = VariableSourceEnum.ComponentInner,
                    FatherId = FatherId,
                    Description = DisplayName,
                });
                // The second built-in variable is the Boolean that the generated code sets to
                // False when a topic has no data. Its name is cached in MatchResultHistoryVarName.
                variables.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(2),
                    VariableName = GetVarNewName("提取数据有无主题结果", ref MatchResultHistoryVarName),
                    VariableValue = "",
                    VariableType = VariableType.Bool,
                    Region = Region,
                    VariableSource = VariableSourceEnum.ComponentInner,
                    FatherId = FatherId,
                    Description = "提取数据有无主题结果",
                });
            }
            return variables;
        }

        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var structures = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                // The item structure gets four members in this order: a string, a double, a string
                // and a double array.
                StructureInfoModel structure = new StructureInfoModel
                {
                    Guid = NewInterneStructureGuid(1),
                    StructureName= "DDSItem结构",
                    Region = Region,
                    VariableSource = VariableSourceEnum.ComponentInner,
                    FatherId = FatherId,
                    Description = DisplayName,
                    MemberDefines = new List<VariableInfoModel>()
                };
                // Member guids come from IdHelper.NewGuid, so each call builds members with new
                // guids.
                structure.MemberDefines.Add( new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "主题名",
                    VariableType = VariableType.String,
                    Region = Region,
                    VariableSource = VariableSourceEnum.ComponentInner,
                    FatherId = FatherId
                });
                structure.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "时间戳",
                    VariableType = VariableType.Double,
                    Region = Region,
                    VariableSource = VariableSourceEnum.ComponentInner,
                    FatherId = FatherId
                });
                structure.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "时间",
                    VariableType = VariableType.String,
                    Region = Region,
                    VariableSource = VariableSourceEnum.ComponentInner,
                    FatherId = FatherId
                });
                structure.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "数据",
                    VariableType = VariableType.Double64Array,
                    Region = Region,
                    VariableSource = VariableSourceEnum.ComponentInner,
                    FatherId = FatherId
                });
                structures.Add(structure);
            }
            return structures;
        }
        public string GetVarNewName(string name,ref string HistoryVarName)
        {
            // A name is computed only once. After HistoryVarName is set, the stored name is
            // returned even if varNames later changes.
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                int no = 0;
                // A name that is not in use is kept as is, and a null name becomes an empty
                // string.
                if (!varNames.Contains(name)) name = name ?? "";
                else
                {
                    string oldName = name;
                    // Appends _1, _2 and so on to the original name until it is free. For example,
                    // with X and X_1 taken, the result is X_2.
                    while (varNames.Contains(name))
                    {
                        no++;
                        name = $"{oldName}_{no}";
                    }
                }
                // Written through the ref parameter so that the caller's field keeps the chosen
                // name.
                HistoryVarName = name;
            }
            return HistoryVarName;
        }
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            DdsFetchAllDataModel model = new DdsFetchAllDataModel();
            base.ExportProperties(model);
            // Reading these properties applies their lazy defaults, so when nothing was selected
            // the export carries the default variables' guids.
            model.SourceMessageListVariableGuid = SelectedVariableItem?.Guid;
            model.ResultGuid = ResultVariableItem?.Guid;
            // fatherGuid stays null when no design item matches RelevanceControllerGuid.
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
            DdsFetchAllDataModel dataModel;
            public List<Model.CodeGeneratorModels.LibResource> DependentLibs { get => new List<Model.CodeGeneratorModels.LibResource>(); }
            public List<VariableInfoModel> InternalVariables { get => new List<VariableInfoModel>(); }
            public ResourceService(ElementModel DataModel)
            {
                // Reads only the six named values from the exported model and ignores any other
                // keys.
                dataModel = new DdsFetchAllDataModel();
                dataModel.Guid = Core.Helpers.ObjHelper.GetProperty<string>(DataModel, "Guid");
                dataModel.Name = Core.Helpers.ObjHelper.GetProperty<string>(DataModel, "Name");
                dataModel.fatherGuid = Core.Helpers.ObjHelper.GetProperty<string>(DataModel, "fatherGuid");
                dataModel.SourceMessageListVariableGuid = Core.Helpers.ObjHelper.GetProperty<string>(DataModel, "SourceMessageListVariableGuid");
                dataModel.ResultGuid = Core.Helpers.ObjHelper.GetProperty<string>(DataModel, "ResultGuid");
                dataModel.ConvertCurrentType = Core.Helpers.ObjHelper.GetProperty<int>(DataModel, "ConvertCurrentType");
            }
            public int ReadConvertConfig()
            {
                // Returns 0 when the file cannot be read or the value after '=' on its fourth line
                // does not parse. For example, 'Mode= 3' yields 3.
                int convertCurrentType = 0;
                try
                {
                    convertCurrentType = Int32.Parse(System.IO.File.ReadAllLines("DdsConvertEasylabConfig.txt")[3].Split('=')[1].Trim(' '));
                }
                catch (Exception)
                {
                }
                return convertCurrentType;
            }
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code service, only the block's guid and name are returned. Otherwise,
                // the snippet is indented by one level.
                if (varManageService == null) return new BlockResourceModel(dataModel.Guid, dataModel.Name);
                string blockCode = varManageService.Indent(this.GetLogicCodeSnippet(varManageService), 1);
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, blockCode);
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return "";
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                // One indentation unit of the emitted Python. Deeper nesting repeats it, up to
                // three units for the inner loop body.
                string tab = Core.Helpers.CodeSnippetSpaceStringHelper.tabSig;
                string expression ="";
                // Python names of the list and result variables, resolved from the guids stored at
                // export.
                string sourceListVarName=varManageService.GetVarName(dataModel.SourceMessageListVariableGuid);
                string resultVarName = varManageService.GetVarName(dataModel.ResultGuid);
                var convertCurrentType = ReadConvertConfig();
                // Types 0 and 1, which include the fallback when the config cannot be read, use
                // the controller variable resolved from fatherGuid.
                if (convertCurrentType == 0 || convertCurrentType == 1)
                {
                    string controllerVarName = varManageService.GetVarName(dataModel.fatherGuid);
                    // The emitted code resets the list, fills it from the controller and sets the
                    // result to True. For each key in the controller's TopicsBlockCodeDic, it
                    // scans the list for an item whose s_0001 equals the key. If none matches, it
                    // sets the result to False and prints the key and value, encoded as GBK. The
                    // result stays True only when every topic has at least one item.
                    expression = sourceListVarName + "=[]\r\n" + sourceListVarName + "=" + controllerVarName+ ".RetchAllTopicsData()\r\n"+ resultVarName + "=True\r\nfor key,value in  "+ controllerVarName + ".TopicsBlockCodeDic.items():\r\n" + tab + "isTopicDataNull = False\r\n" + 
                        tab + "for dataitem in "+ sourceListVarName + ":\r\n" + 
                        tab+tab + "if(dataitem.s_0001 == key):\r\n"+
                        tab+tab+tab+"isTopicDataNull = True\r\n" +
                        tab+tab+tab + "break\r\n" +
                        tab + "if(isTopicDataNull is False):\r\n" +
                        tab + tab+ resultVarName + "=False\r\n" +
                        tab+tab+"print (\"主题 \"+key +\" \"+ value+ \"的数据长度为0\").decode('utf-8').encode('gbk')\r\n                    ";
                }
                else
                {
                    // Runs the same check against a fixed global controller. The list comes from
                    // GetAnalysisRst('RealTime'), and the topics come from that controller's
                    // config dictionary.
                    expression = sourceListVarName + "=[]\r\n"+ sourceListVarName + "=WINDHOVER_EasylabController.GetAnalysisRst('RealTime')\r\n" + resultVarName + "=True\r\nfor key,value in  WINDHOVER_EasylabController.config.items():\r\n" +
                        tab + "isTopicDataNull = False\r\n" +
                        tab + "for dataitem in " + sourceListVarName + ":\r\n" +
                        tab+tab + "if(dataitem.s_0001 == key):\r\n" +
                         tab + tab + tab + "isTopicDataNull = True\r\n" +
                         tab + tab + tab + "break\r\n" +
                        tab + "if(isTopicDataNull is False):\r\n" +
                        tab + tab + resultVarName + "=False\r\n" +
                         tab + tab + "print (\"主题\"+key +\" \"+ value + \"的数据长度为0\").decode('utf-8').encode('gbk')";
                }

                return expression;
            }
        }
    }
    
}
