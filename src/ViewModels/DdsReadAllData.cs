/*
 * Builds a DDS "read all data" logic component: it provides its view templates, declares one
 * internal structure and two internal variables, exports its settings, and turns the exported
 * model into a Python code block. The constructor first loads the project's existing variable
 * names, and GetVarNewName uses them to avoid clashes when GetVariables names the result array and
 * the status flag. GetStructures supplies the DDSItem structure that GetVariables uses as the
 * array's element type. ExportProperties writes the selected variable guids and the controller
 * guid into a DdsReadAllDataModel. ResourceService reads those values back and emits Python that
 * fills the array and sets the flag to False when any configured topic has no data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.ExportModel.ControllerComponents.DdsController;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using System.IO;

namespace SelviRa.DDSComponents.ViewModels
{
    /// <summary>
    /// Dds读取全部缓存数据
    /// </summary>
    class DdsReadAllData : InvokableBase
    {
        //ViewModel资源字典
        private const string TemplateUri = @"pack://application:,,,/SelviRa.DDSComponents;component/Resource/Styles/DDSComponentsStyles.xaml";
        /// <summary>
        /// Static, so the resource dictionary is loaded from the pack URI once and shared by every
        /// instance; the constructor looks both templates up by key in it.
        /// </summary>
        private static ResourceDictionary
      templateDic = new ResourceDictionary()
      {
          Source = new Uri(TemplateUri)
      };

        //绑定参数

        private VariableInfoModel _selectedVariableItem;
        /// <summary>
        /// On first read, falls back to the first variable from GetVariables; First throws if that
        /// list is empty.
        /// </summary>
        [CloneParameter(CloneMode = CloneMode.ByReference)]
        public VariableInfoModel SelectedVariableItem
        {
            get
            {
                if (_selectedVariableItem is null)
                {
                    _selectedVariableItem = GetVariables().First();
                }
                return _selectedVariableItem;
            }
            set => SetProperty(ref _selectedVariableItem, value);
        }
        public string SeleteVaribleGuid = "";

        /// <summary>
        /// Backing field for ResultVariableItem, which defaults to the item at index 1 of
        /// GetVariables, so at least two variables must exist when it is first read.
        /// </summary>
        private VariableInfoModel _ResultVariableItem;
        [CloneParameter(CloneMode = CloneMode.ByReference)]
        public VariableInfoModel ResultVariableItem
        {
            get
            {
                if (_ResultVariableItem is null)
                {
                    _ResultVariableItem = GetVariables()[1];
                }
                return _ResultVariableItem;
            }
            set => SetProperty(ref _ResultVariableItem, value);
        }
        /// <summary>
        /// Kept out of JSON because it is a snapshot of project names, rebuilt by GetVariablesName
        /// each time the constructor runs.
        /// </summary>
        [JsonIgnore]
        public List<string> varNames = new List<string>();
        /// <summary>
        /// Cached generated names for the two internal variables. Once set, GetVarNewName returns
        /// them unchanged, so the names stay stable across later calls and rebuilds.
        /// </summary>
        public string varHistoryVarName = "";
        public string MatchResultHistoryVarName = "";


        //构造函数 加载默认参数
        public DdsReadAllData()
        {
            //设置模板
            ViewTemplate = templateDic["DdsReadAllDataViewTemplate"] as ControlTemplate;
            // Both lookups use "as", so a missing key leaves the template null instead of
            // throwing.
            SettingTemplate = templateDic["DdsReadAllDataSettingTemplate"] as ControlTemplate;

            //设置组件的样式风格
            ComponentStyle = ComponentViewStyle.View;
            //设置是否需要在装配视图中调整大小
            IsResize = false;

            //初始化已有变量名列表
            GetVariablesName();
        }
        /// <summary>
        /// Clears the list first so repeated calls do not pile up duplicates; the list then holds
        /// every project variable name that GetVarNewName checks against.
        /// </summary>
        public void GetVariablesName()
        {
            varNames.Clear();
            foreach (var item in EditorStudioViewModel.Instance.GetVariables(true,true))
            {
                varNames.Add(item.VariableName);
            }
        }
        /// <summary>
        /// 组件内变量（定义，数组等）
        /// </summary>
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            // The array variable below takes its element structure from index 0 of this list.
            List<StructureInfoModel> structureInfos = GetStructures(false, true);
            //获取基类中的组件变量
            List<VariableInfoModel> VarList = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            //添加内部组件变量
            if (isBuiltIncomponent)
            {
                //添加结果数组
                VarList.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(1),
                    VariableName = GetVarNewName("读取的DDS数据结构", ref varHistoryVarName),
                    VariableValue = "",
                    VariableType = VariableType.Array,
                    ObjectDefineGuid = structureInfos[0].Guid,
                    ArrayItemType = VariableType.Structure,
                    Region = Region,
                    VariableSource = VariableSourceEnum.Dependency,
                    FatherId = FatherId,
                    Description = DisplayName,
                });
                //状态结果
                VarList.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(2),
                    VariableName = GetVarNewName("读取数据有无主题结果", ref MatchResultHistoryVarName),
                    VariableValue = "",
                    VariableType = VariableType.Bool,
                    Region = Region,
                    VariableSource = VariableSourceEnum.Dependency,
                    FatherId = FatherId,
                    Description = "读取数据有无主题结果",
                });
            }
            return VarList;
        }

        /// <summary>
        /// 获取变量改变的组件成员ID
        /// </summary>
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            // Adds the selected source variable's guid so that changes to that variable are
            // reported for this component. Reading the property may first fill it with its
            // default.
            List<string> list = base.GetVariableChangeList(Keys);
            if (!string.IsNullOrEmpty(SelectedVariableItem?.Guid))
            {
                list.Add(SelectedVariableItem?.Guid);
            }
            return list;
        }

        /// <summary>
        /// 由于导航树不会刷新出不同名的变量。所以如果有重名的则变量加"_%d"的后缀
        /// </summary>
        /// <param name="name">变量名</param>
        /// <returns></returns>
        public string GetVarNewName(string name, ref string HistoryVarName)
        {
            // A name is computed only once per history field. After that the stored value wins
            // even if a different name is passed.
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                int vNumber = 0;
                // No clash: the name is kept as given. The null-coalesce only matters when name is
                // null.
                if (!varNames.Contains(name))
                {
                    name = name ?? "";
                }
                else
                {
                    string oldName = name;
                    // Appends increasing suffixes to the original name until one is free. For
                    // example, if "A" and "A_1" exist, the loop tries "A_1" and then settles on
                    // "A_2".
                    while (varNames.Contains(name))
                    {
                        vNumber++;
                        name = string.Format("{0}_{1}", oldName, vNumber);

                    }
                }
                HistoryVarName = name;
            }

            return HistoryVarName;

        }


        /// <summary>
        /// Only forwards to the base implementation.
        /// </summary>
        public override void OpenSettingView()
        {

            base.OpenSettingView();
        }

        /// <summary>
        /// 组件内需要的数据结构 
        /// </summary>
        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            // Appends one structure with four members: topic name (string), timestamp (int), time
            // (string) and data (object). Member guids come from IdHelper.NewGuid on each call,
            // while the structure's own guid comes from NewInterneStructureGuid(1).
            List<StructureInfoModel> StructureList = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                //添加DDSItem结构
                StructureInfoModel DdsStructure = new StructureInfoModel();
                DdsStructure.Guid = NewInterneStructureGuid(1);
                DdsStructure.StructureName = "DDSItem结构";
                DdsStructure.Region = Region;
                DdsStructure.VariableSource = VariableSourceEnum.Dependency;
                DdsStructure.FatherId = FatherId;
                DdsStructure.Description = DisplayName;
                DdsStructure.MemberDefines = new List<VariableInfoModel>();
                DdsStructure.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "主题名",
                    VariableType = VariableType.String,
                    Region = Region,
                    VariableSource = VariableSourceEnum.Dependency,
                    FatherId = FatherId
                });
                DdsStructure.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "时间戳",
                    VariableType = VariableType.Int,
                    Region = Region,
                    VariableSource = VariableSourceEnum.Dependency,
                    FatherId = FatherId
                });
                DdsStructure.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "时间",
                    VariableType = VariableType.String,
                    Region = Region,
                    VariableSource = VariableSourceEnum.Dependency,
                    FatherId = FatherId
                });
                // The "数据" member is typed Object, so each item's payload is not given a fixed
                // type here.
                DdsStructure.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "数据",
                    VariableType = VariableType.Object,
                    Region = Region,
                    VariableSource = VariableSourceEnum.Dependency,
                    FatherId = FatherId,
                });
                StructureList.Add(DdsStructure);
            }
            return StructureList;
        }

        /// <summary>
        /// 导出组件
        /// </summary>
        /// <param name="dataModel"></param>
        /// <returns></returns>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // base.ExportProperties fills the common fields of the new model first; the lines
            // below add this component's own guids.
            DdsReadAllDataModel model = new DdsReadAllDataModel();
            base.ExportProperties(model);
            model.SourceMessageListVariableGuid = SelectedVariableItem?.Guid;
            model.ResultGuid = ResultVariableItem?.Guid;
            // fatherGuid stays null if no item in LogicDesign.TotalInvItems has
            // RelevanceControllerGuid.
            model.fatherGuid = LogicDesign.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault()?.Guid;
            return model;
        }

        /// <summary>
        /// 获取资源服务
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            // This component contributes exactly one code resource service, built from the
            // exported model.
            var services = new List<ICodeResourceService>();
            var service = new ResourceService(DataModel);
            services.Add(service);
            return services;
        }

        /// <summary>
        /// 代码资源服务
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {
            /// <summary>
            /// Rebuilt in the constructor from the exported ElementModel by reading its properties
            /// by name.
            /// </summary>
            private DdsReadAllDataModel dataModel;

            /// <summary>
            /// Each access returns a new empty list, so no libraries and no extra internal
            /// variables are declared.
            /// </summary>
            public List<LibResource> DependentLibs => new List<LibResource>();

            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();

            /// <summary>
            /// 构造函数
            /// </summary>
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new DdsReadAllDataModel();
                dataModel.fatherGuid = ObjHelper.GetProperty<string>(DataModel, "fatherGuid");
                //转换类型
                dataModel.ConvertCurrentType = ObjHelper.GetProperty<int>(DataModel, "ConvertCurrentType");
                dataModel.SourceMessageListVariableGuid = ObjHelper.GetProperty<string>(DataModel, "SourceMessageListVariableGuid");
                dataModel.ResultGuid = ObjHelper.GetProperty<string>(DataModel, "ResultGuid");
            }
            public int ReadConvertConfig()
            {
                int convertCurType = 0;
                try
                {
                    // Reads the fourth line of DdsConvertGarnonexConfig.txt, relative to the
                    // process's current directory, and parses the text after its first '='. For
                    // example, "Type = 2" gives "2" and then 2. Any failure (a missing file, fewer
                    // than four lines, no '=', or text that is not a number) is caught, and the
                    // method returns 0.
                    convertCurType = int.Parse(File.ReadAllLines("DdsConvertGarnonexConfig.txt")[3].Split('=')[1].Trim(' '));
                }
                catch (Exception)
                {
                }

                return convertCurType;
            }
            /// <summary>
            /// 获取代码块资源
            /// </summary>
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // With no management service there is no way to resolve variable names, so the
                // block is returned with null code.
                if (varManageService is null)
                {
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                }

                // The snippet is indented one level before it is wrapped into the block.
                string LogicCode = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, LogicCode);
            }
            /// <summary>
            /// 获取导入的定义
            /// </summary>
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                // The generated code needs no import statements.
                return "";
            }
            /// <summary>
            /// 输出代码块
            /// </summary>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                string tab = CodeSnippetSpaceStringHelper.tabSig;
                string LogicCode = "";

                // Python variable names are resolved from the stored guids. The source array
                // receives the data and the result variable receives the bool.
                string sourceListVarName = varManageService.GetVarName(dataModel.SourceMessageListVariableGuid); //源数组
                string resultVarname =  varManageService.GetVarName(dataModel.ResultGuid);//查询结果

                // ReadConvertConfig returns 0 whenever the config file cannot be read, so a
                // missing or malformed file selects this first branch. Only 0 and 1 read through
                // the controller variable named by fatherGuid; any other value reads from the
                // fixed WINDHOVER_GarnonexController global.
                int convertCurType = ReadConvertConfig();
                if(convertCurType==0 || convertCurType==1)
                {
                    string controllerVarName = varManageService.GetVarName(dataModel.fatherGuid);
                    // The emitted Python resets the array, fills it from the controller's
                    // ReadAllTopicsData(), and sets the result to True. It then loops over each
                    // key in TopicsBlockCodeDic and looks for an item whose s_0001 equals that
                    // key. For each key with no match it sets the result to False and prints a
                    // message naming the topic. The print line re-encodes the text from UTF-8 to
                    // GBK. Lines are joined with "\r\n" and nested with tab.
                    LogicCode = sourceListVarName + "=[]\r\n" + sourceListVarName + "=" + controllerVarName + ".ReadAllTopicsData()\r\n" + resultVarname + "=True\r\n" +
                    "for key,value in  " + controllerVarName + ".TopicsBlockCodeDic.items():\r\n" + tab +
                    "isTopicDataNull = False\r\n" + tab +
                    "for dataitem in " + sourceListVarName + ":\r\n" + tab + tab +
                    "if(dataitem.s_0001 == key):\r\n" + tab + tab + tab +
                    "isTopicDataNull = True\r\n" + tab + tab + tab +
                    "break\r\n" + tab +
                    "if(isTopicDataNull is False):\r\n" + tab + tab + resultVarname + "=False\r\n" + tab + tab +
                    "print (\"主题 \"+key +\" \"+ value+ \"的数据长度为0\").decode('utf-8').encode('gbk')";
                }
                else
                {
                    // Same check as the branch above, but the data comes from
                    // GetAnalysisRst('Interval') and the topic keys from config.items() on the
                    // global WINDHOVER_GarnonexController.
                    LogicCode = sourceListVarName + "=[]\r\n" + sourceListVarName + "=" + "WINDHOVER_GarnonexController.GetAnalysisRst('Interval')\r\n" + resultVarname + "=True\r\n" +
                    "for key,value in  WINDHOVER_GarnonexController.config.items():\r\n" + tab +
                    "isTopicDataNull = False\r\n" + tab +
                    "for dataitem in " + sourceListVarName + ":\r\n" + tab + tab +
                    "if(dataitem.s_0001 == key):\r\n" + tab + tab + tab +
                    "isTopicDataNull = True\r\n" + tab + tab + tab +
                    "break\r\n" + tab +
                    "if(isTopicDataNull is False):\r\n" + tab + tab + resultVarname + "=False\r\n" + tab + tab +
                    "print (\"主题\"+key +\" \"+ value + \"的数据长度为0\").decode('utf-8').encode('gbk')";
                }
                // Returned without the outer indentation, which GetBlockResourceModel adds.
                return LogicCode;
            }


        }



    }

}
