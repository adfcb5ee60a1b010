/*
 * Drives a DDS controller component: it loads topic messages from fcicd.xml and two CSV files (or
 * through LoadDdsTopicHelper), keeps them as MsgDds models in sendMsgs alongside a collection of
 * MsgDdsViewModel for the settings view, and turns the topics chosen in the logic design into
 * structures, variables and Python resource services for code generation. GetStructures fills
 * GenMsgDir and GenRecvMsgDir from logic items tied to this controller's Guid, and GetVariables
 * calls it before using those sets to build sendParameter and recvParameter. ExportProperties
 * copies those parameter strings into the exported model, and GetCodeResourceServices reads them
 * back from it, so they are only current if GetVariables ran before export. sendMsgs and
 * SendMsgViewModel are each built lazily, the first from sendMsgsJson and the second from
 * sendMsgs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using SelviRa.Core;
using SelviRa.Core.Base;
using SelviRa.Core.Helpers;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Model.Attributes;
using SelviRa.Model.ExportModel;
using SelviRa.Model.ExportModel.ControllerComponents.DdsController;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using Prism.Commands;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Core.ExtensionMethod;
using Newtonsoft.Json;
using SelviRa.CodeGenerator.Core.Interfaces;
using SelviRa.CodeGenerator.Core;

namespace SelviRa.DDSComponents.ViewModels
{
    public class DdsController : ControllerBase
    {
        #region 资源加载
        /// <summary>
        /// Pack URI of the resource dictionary that holds this component's view, setting and
        /// complex setting templates.
        /// </summary>
        private const string TemplateUri =
            @"pack://application:,,,/SelviRa.DDSComponents;component/Resource/Styles/DDSComponentsStyles.xaml";

        /// <summary>
        /// Shared by all instances; the static constructor loads it once, and each instance
        /// constructor only looks up templates by key.
        /// </summary>
        private static readonly ResourceDictionary templateDic;

        static DdsController()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }
        #endregion

        #region 属性定义
        private LoadDdsTopicHelper loadFileTool = new LoadDdsTopicHelper();
		[JsonIgnore]
		public List<DdsTopicMessage> LoadDdsTopicMessages = new List<DdsTopicMessage>();
        /// <summary>
        /// Number of topics placed by the last LoadDdsMsg call; OpenSettingView only reloads from
        /// the files while this is 0 and sendMsgs is empty.
        /// </summary>
        public int MessagesCount = 0;
		public int ConvertCurrentType = 0;
		public Dictionary<string, string> GenMsgDir = new Dictionary<string, string>();//生成那些话题
        public Dictionary<string, string> GenRecvMsgDir = new Dictionary<string, string>();//生成那些话题
        public string ConvertEasylabIp = "127.0.0.1";
        public string sendParameter = "";
        public string recvParameter = "";
        /// <summary>
        /// Backing list for sendMsgs; null until first read, which lets the getter fall back to
        /// sendMsgsJson.
        /// </summary>
        private List<MsgDds> _sendMsgs;
        public List<MsgDds> sendMsgs
        {
            // On first access the list is rebuilt from sendMsgsJson when that string is non-empty,
            // otherwise it starts empty; later reads return the same list.
            get
            {
                if (this._sendMsgs == null)
                {
                    this._sendMsgs = new List<MsgDds>();
                    if (this.sendMsgsJson != "")
                    {
                        this._sendMsgs = JsonConvert.DeserializeObject<List<MsgDds>>(this.sendMsgsJson);
                    }
                }
                return this._sendMsgs;
            }
            set
            {
                if (value != this._sendMsgs)
                {
                    this._sendMsgs = value;
                    this.RaisePropertyChanged("sendMsgs");
                }
            }
        }
        /// <summary>
        /// Serialized form of sendMsgs read once by the sendMsgs getter; ExportProperties resets it
        /// to an empty string and exports the list itself.
        /// </summary>
        public string sendMsgsJson = "";

        #endregion
        #region 视图绑定属性
        private ObservableCollection<MsgDdsViewModel> sendMsgViewModel;
        [CloneParameter(CloneMode.DepthCopy, 0)]
        [JsonIgnore]
        public ObservableCollection<MsgDdsViewModel> SendMsgViewModel
        {
            // Built once from sendMsgs, one view model per MsgDds in the same order; later edits
            // go through this collection and are copied back by ConfirmSelection or LoadDdsMsg.
            get
            {
                if (sendMsgViewModel == null)
                {
                    sendMsgViewModel = new ObservableCollection<MsgDdsViewModel>();
                    foreach (var item in sendMsgs)
                    {
                        sendMsgViewModel.Add(new MsgDdsViewModel(item));
                    }
                }
                return sendMsgViewModel;
            }
            set
            {
                if (value != this.sendMsgViewModel)
                {
                    this.sendMsgViewModel = value;
                    this.RaisePropertyChanged("SendMsgViewModel");
                }
            }
        }

        private MsgDdsViewModel selectMsg;
        [JsonIgnore]
        public MsgDdsViewModel SelectMsg
        {
            get
            {
                return selectMsg;
            }
            // A null value is ignored entirely, so clearing the tree selection keeps the last
            // message shown; a non-null value always switches the panel to the detail view.
            set
            {
                if (value != null)
                {
                    this.isSelectMsg = Visibility.Visible;
                    this.isDisplayTip = Visibility.Hidden;
                    // isDisplayTip has no backing field and is computed from isSelectMsg, so its
                    // change must be raised by hand here.
                    this.RaisePropertyChanged("isDisplayTip");
                    this.RaisePropertyChanged("isSelectMsg");
                }

                if (value != null && value != this.selectMsg)
                {
                    this.selectMsg = value;
                    this.RaisePropertyChanged("SelectMsg");
                }
            }
        }
        private Visibility _isSelectMsg = Visibility.Hidden;
        [JsonIgnore]
        public Visibility isSelectMsg
        {
            get
            {
                return this._isSelectMsg;
            }
            set
            {
                if (value != this._isSelectMsg)
                {
                    this._isSelectMsg = value;
                    this.RaisePropertyChanged("isSelectMsg");
                }
            }
        }
        /// <summary>
        /// Always the opposite of isSelectMsg: Visible while no message is selected, Hidden once
        /// one is; assignments have no effect.
        /// </summary>
        public Visibility isDisplayTip
        {
            get
            {
                return this.isSelectMsg == Visibility.Hidden ? Visibility.Visible : Visibility.Hidden;
            }
            set
            { }
        }
        #endregion
        #region 组件方法
        /// <summary>
        /// Lets other parts of the design read selected fields by name; any other name yields null.
        /// </summary>
        public override object GetAttribute(string AttributeName)
        {
            switch (AttributeName)
            {
                case "sendMsgs":
                    return sendMsgs;
                case "sendMsgsJson":
                    return sendMsgsJson;
                case "LoadDdsTopicMessages":
                    return LoadDdsTopicMessages;
				case "ConvertEasylabIp":
                    return ConvertEasylabIp;
				case "ConvertCurrentType":
                    return ConvertCurrentType;
                default:
                    return null;
            }
        }
        #endregion End

        #region view绑定属性和方法
        /// <summary>
        /// 处理TreeView选择内容的变化
        /// </summary>
        public void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Items that are not MsgDdsViewModel become null and are then ignored by the SelectMsg
            // setter.
            this.SelectMsg = e.NewValue as MsgDdsViewModel;
        }

        private DelegateCommand refreshDdsCommand;
        [CloneParameter(CloneMode.DepthCopy, 0)]
        [JsonIgnore]
        public DelegateCommand RefreshDdsCommand
        {
            get
            {
                return refreshDdsCommand ?? (refreshDdsCommand = new DelegateCommand(refreshDdsfunc));
            }
        }
        private DelegateCommand deleteDdsMsgCommand;
        [CloneParameter(CloneMode.DepthCopy, 0)]
        [JsonIgnore]
        public DelegateCommand DeleteDdsMsgCommand
        {
            get
            {
                return deleteDdsMsgCommand ?? (deleteDdsMsgCommand = new DelegateCommand(deleteDdsfunc));
            }
        }
        private DelegateCommand<Window> _OkCommand;
        [CloneParameter(CloneMode.DepthCopy, 0)]
        [JsonIgnore]
        public DelegateCommand<Window> OkCommand =>
        _OkCommand ?? (_OkCommand = new DelegateCommand<Window>(ConfirmSelection));
        /// <summary>
        /// Copies each edited view model's model back into sendMsgs in view order, raises the
        /// refresh notification, then closes the dialog if one was passed.
        /// </summary>
        private void ConfirmSelection(Window wins)
        {

            sendMsgs.Clear();
            foreach (var item in SendMsgViewModel)
            {
                sendMsgs.Add(item.model);
            }
            RefreshNotification();
            if (wins != null)
            {
                wins.Close();
            }
        }
        /// <summary>
        /// Asks for confirmation first; on Yes both the model list and the view collection are
        /// emptied. MessagesCount is left unchanged, so OpenSettingView reloads from the files only
        /// if it was still 0.
        /// </summary>
        public void deleteDdsfunc()
        {
            if (System.Windows.Forms.MessageBox.Show("确定删除全部主题吗?", "确定删除",
                    System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                sendMsgs.Clear();
                SendMsgViewModel.Clear();
            }
        }
        private DelegateCommand<Window> _CancelCommand;
        [CloneParameter(CloneMode.DepthCopy, 0)]
        [JsonIgnore]
        public DelegateCommand<Window> CancelCommand =>
            _CancelCommand ?? (_CancelCommand = new DelegateCommand<Window>((wins) =>
            {
                if (wins != null)
                {
                    wins.Close();
                }
            }));
        #endregion
  
        /// <summary>
        /// Picks the three templates by key from the shared dictionary and fixes the component at
        /// 100 by 125 with resizing turned off.
        /// </summary>
        public DdsController()
        {
            this.ViewTemplate = templateDic["DdsControllerViewTemplate"] as ControlTemplate;
            this.SettingTemplate = templateDic["DdsControllerSettingTemplate"] as ControlTemplate;
            this.ComplexSettingTemplate = templateDic["DdsControllerComplexSettingTemplate"] as ControlTemplate;
            this.Width = 100;
            this.Height = 125;
            this.IsResize = false;
        }

        /// <summary>
        /// 打开DDS设置面板
        /// </summary>
        public override void OpenSettingView()
        {
            // Topics are loaded from the files only when nothing was loaded before and no messages
            // exist; otherwise the existing list is shown as is.
            if (MessagesCount == 0 && (this.sendMsgs != null && sendMsgs.Count() == 0))
            {
                XmlDocument xmlDoc = new XmlDocument();//创建XmlDocument对象
                try
                {
                    // Relative path, so the file is looked up in the process's current directory.
                    xmlDoc.Load(".\\fcicd.xml");
                    XmlNode root = xmlDoc.SelectSingleNode("/root");
                    // A document whose root element is root is handed to LoadFcIcd; any other
                    // layout is read by the CSV-based path below.
                    if (root != null)//判断新ICD
                    {
                        LoadDdsTopicMessages = loadFileTool.LoadFcIcd();
                    }
                    else
                    {
                        // Cleared because this list is filled by Add below, unlike the other
                        // branch, which replaces the list.
                        LoadDdsTopicMessages.Clear();
                        List<MsgDataInfo> msgDataInfos = ReadXmlHelper.LoadIcdFromXml(".\\fcicd.xml", "");
                        TopicCsvFileInfo topicCsvFileInfo = ReadXlsHelper.LoadTopicInfo(".\\topic.csv");
                        Dictionary<string, List<TopicCopyInfo>> topicCopyInfoDic = ReadXlsHelper.LoadTopicCopyInfo(".\\copy.csv");
                        foreach (var msgDataInfo in msgDataInfos)
                        {
                            // The text before the first underscore is the device name; for example
                            // a message named X_Y with X mapped to 7 becomes 7-X_Y, and that
                            // prefixed name is the key for the copy and block code lookups below.
                            string[] splitArray = msgDataInfo.Name.Split('_');
                            if (splitArray.Count() > 0 && topicCsvFileInfo.DeviceName2DeviceNumberDic.ContainsKey(splitArray[0]))
                            {
                                msgDataInfo.Name = topicCsvFileInfo.DeviceName2DeviceNumberDic[splitArray[0]] + "-" + msgDataInfo.Name;
                            }
                            List<TopicCopyInfo> topicCopyInfos;
                            // Messages without an entry in copy.csv keep their signals as read
                            // from the XML.
                            topicCopyInfoDic.TryGetValue(msgDataInfo.Name, out topicCopyInfos);
                            if (topicCopyInfos != null)
                            {
                                foreach (TopicCopyInfo item in topicCopyInfos)
                                {
                                    // Wraps the message's signals into one Array signal with
                                    // CircleCount Structure children; with a CircleCount of 3 the
                                    // children are named Mark_0, Mark_1 and Mark_2.
                                    SignalInMsg signalInMsg = new SignalInMsg();
                                    signalInMsg.EncodingMode = EncodingMode.Array;
                                    signalInMsg.ArrayLength = item.CircleCount;
                                    signalInMsg.Name = msgDataInfo.Mark;
                                    for (int i = 0; i < item.CircleCount; i++)
                                    {
                                        SignalInMsg child = new SignalInMsg();
                                        child.EncodingMode = EncodingMode.Structure;
                                        child.Name = msgDataInfo.Mark + "_" + i;
                                        // A JSON round trip deep-copies the signals so each child
                                        // owns separate objects, and each copy gets a new Guid
                                        // without dashes so the children do not share identifiers.
                                        List<SignalInMsg> msgList = JsonConvert.DeserializeObject<List<SignalInMsg>>(JsonConvert.SerializeObject(msgDataInfo.SignalInMsgs));
                                        foreach (var m in msgList)
                                        {
                                            m.Guid = System.Guid.NewGuid().ToString().Replace("-", "");
                                        }
                                        child.SignalInMsgs.AddRange(msgList);
                                        signalInMsg.SignalInMsgs.Add(child);
                                    }
                                    // Taken before the signals are cleared; a message of 16 bits
                                    // copied 3 times gets 48. With several copy entries, each pass
                                    // wraps the array built by the previous one.
                                    signalInMsg.BitLength = msgDataInfo.GetBitLength() * item.CircleCount;
                                    msgDataInfo.SignalInMsgs.Clear();
                                    msgDataInfo.SignalInMsgs.Add(signalInMsg);
                                }
                            }
                            DdsTopicMessage topic = new DdsTopicMessage();
                            topic.MsgDataInfo = msgDataInfo;
                            topic.TopicName = msgDataInfo.Name;
                            // Block code is left at its default when topic.csv has no entry for
                            // the prefixed name.
                            if (topicCsvFileInfo.topicName2messageNumberDic.ContainsKey(msgDataInfo.Name))
                            {
                                topic.BlockCode = topicCsvFileInfo.topicName2messageNumberDic[msgDataInfo.Name];
                            }
                            LoadDdsTopicMessages.Add(topic);
                        }
                    }
                }
                catch (Exception)
                {
                }
                LoadDdsMsg();
            }
            base.OpenSettingView();
        }
        /// <summary>
        /// Rebuilds SendMsgViewModel from LoadDdsTopicMessages, then replaces sendMsgs with the
        /// view models' models so both lists hold the same MsgDds objects in the same order.
        /// </summary>
        public void LoadDdsMsg()
        {
            this.SendMsgViewModel.Clear();
            for (int i = 0; i < LoadDdsTopicMessages.Count(); i++)
            {
                // Keeps the message's own name equal to its topic name, since GetVariables uses
                // msg.Name as the variable name.
                LoadDdsTopicMessages[i].MsgDataInfo.Name = LoadDdsTopicMessages[i].TopicName;
                MsgDdsViewModel msgViewModel = new MsgDdsViewModel(new MsgDds
                {
                    TopicName = LoadDdsTopicMessages[i].TopicName,
                    BlockCode = LoadDdsTopicMessages[i].BlockCode,
                    msg = LoadDdsTopicMessages[i].MsgDataInfo
                });
                this.SendMsgViewModel.Add(msgViewModel);
            }
            this.sendMsgs.Clear();
            foreach (var item in this.SendMsgViewModel)
            {
                this.sendMsgs.Add(item.model);
            }
            // Records the loaded count so a later OpenSettingView does not read the files again.
            MessagesCount = LoadDdsTopicMessages.Count();
        }
        /// <summary>
        /// Wraps the current sendMsgs as DdsTopicMessage objects, lets RefreshFcIcd return the
        /// refreshed list, and reloads both lists from it; the success message is shown whenever no
        /// exception escapes.
        /// </summary>
        public void refreshDdsfunc()
        {
            List<DdsTopicMessage> ddsTopicMessages = new List<DdsTopicMessage>();
            foreach (MsgDds item in this.sendMsgs)
            {
                DdsTopicMessage topicMessage = new DdsTopicMessage();
                topicMessage.TopicName = item.TopicName;
                topicMessage.MsgDataInfo = item.msg;
                topicMessage.BlockCode = item.BlockCode;
                ddsTopicMessages.Add(topicMessage);
            }
            LoadDdsTopicMessages = loadFileTool.RefreshFcIcd(ddsTopicMessages);
            LoadDdsMsg();
            System.Windows.Forms.MessageBox.Show("刷新成功");

        }
        /// <summary>
        /// GetStructures(false) runs first, which also rebuilds GenMsgDir and GenRecvMsgDir from
        /// the logic design, so the checks below see current selections.
        /// </summary>
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            List<StructureInfoModel> structures = this.GetStructures(false);
            List<VariableInfoModel> result = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent && sendMsgs != null)
            {
                if (GenMsgDir != null)
                {
                    for (int i = 0; i < this.sendMsgs.Count; i++)
                    {
                        // Messages without signals get no object variable, matching GetStructures,
                        // which emits no structure for them.
                        if (sendMsgs[i].msg.SignalInMsgs.Count > 0)
                        {
                            if (GenMsgDir.ContainsKey(sendMsgs[i].msg.Guid))
                            {
                                ObservableCollection<StructureInfoModel> children = new ObservableCollection<StructureInfoModel>();
                                // The structures whose Guid equals the message Guid become the
                                // object's values; the loop index is read inside the lambda, but
                                // AddRange runs it immediately, while i still points at this
                                // message.
                                children.AddRange(structures.Where(x => x.Guid == sendMsgs[i].msg.Guid));
                                result.Add(new VariableInfoModel()
                                {
                                    Guid = sendMsgs[i].msg.Guid,
                                    VariableName = sendMsgs[i].msg.Name,
                                    VariableValue = "",
                                    VariableType = VariableType.Object,
                                    ObjectDefineGuid = sendMsgs[i].msg.Guid,
                                    ObjectValues = children,
                                    Region = this.Region,
                                    VariableSource = VariableSourceEnum.Internal_variable,
                                    FatherId = this.FatherId
                                });
                            }
                        }
                    }
                }

                // Builds Python-style list literals of quoted topic names, for example topics A
                // and B selected for sending give ['A','B']; with none selected the result is [].
                List<string> genParameter = new List<string>();
                List<string> recvParameter = new List<string>();
                foreach (MsgDds item in sendMsgs)
                {
                    if (GenMsgDir.ContainsKey(item.msg.Guid))
                    {
                        genParameter.Add("'" + item.TopicName + "'");
                    }
                    if (GenRecvMsgDir.ContainsKey(item.msg.Guid))
                    {
                        recvParameter.Add("'" + item.TopicName + "'");
                    }
                }
                // Stored on the instance so ExportProperties can copy them into the exported model
                // that GetCodeResourceServices later reads.
                this.sendParameter = "[" + string.Join(",", genParameter) + "]";
                this.recvParameter = "[" + string.Join(",", recvParameter) + "]";
            }
            return result;
        }
        /// <summary>
        /// 重写GetStructures方法，收集逻辑设计中关联本元件的发送和接收主题，并将需发送主题的结构体加入结构体定义表中
        /// </summary>
        /// <param name="IsSelfBuilt">是否包含自定义结构体，true时包含，false时不包含</param>
        /// <param name="isBuiltIncomponent">是否包含元件自带结构体， true 时包含，false 时不包含。</param>
        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            List<StructureInfoModel> result = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                // Without a logic design the two sets are not cleared and keep their previous
                // contents.
                if (this.LogicDesign != null)
                {
                    IEnumerable<ILogicDesignItem> logicItems = this.LogicDesign.TotalInvItems.Where(w => w.RelevanceControllerGuid == this.Guid);
                    if (logicItems != null)
                    {
                        this.GenMsgDir.Clear();
                        this.GenRecvMsgDir.Clear();
                        foreach (var item in logicItems)
                        {
                            // Keys of each item's selectMsgDir are message Guids; send items feed
                            // GenMsgDir and start items feed GenRecvMsgDir, stored with key equal
                            // to value, and a Guid selected by several items is kept once.
                            if (item.Type == "DdsSendData")
                            {
                                foreach (KeyValuePair<string, string> keyValuePair in (Dictionary<string, string>)item.GetAttribute("selectMsgDir"))
                                {
                                    if (!GenMsgDir.ContainsKey(keyValuePair.Key))
                                    {
                                        GenMsgDir[keyValuePair.Key] = keyValuePair.Key;
                                    }
                                }
                            }
                            else if (item.Type == "DdsStart")
                            {
                                foreach (KeyValuePair<string, string> keyValuePair in (Dictionary<string, string>)item.GetAttribute("selectMsgDir"))
                                {
                                    if (!GenRecvMsgDir.ContainsKey(keyValuePair.Key))
                                    {
                                        GenRecvMsgDir[keyValuePair.Key] = keyValuePair.Key;
                                    }
                                }
                            }
                        }
                    }
                }
                // Only messages selected for sending that have signals contribute structures;
                // received-only topics add none here.
                if (this.sendMsgs != null)
                {
                    foreach (MsgDds item in sendMsgs)
                    {
                        if (GenMsgDir.ContainsKey(item.msg.Guid))
                        {
                            if (item.msg.SignalInMsgs.Count > 0)
                            {
                                result.AddRange(CodeGeneratorCoreHelper.GenStructureInfoModels(CodeGeneratorCoreHelper.MsgDataInfoConvertToSignalInMsg(item.msg)));
                            }
                        }
                    }
                }
            }
            return result;
        }
      
        public void ReadConvertConfig()
        {
            try
            {
                string[] lines = File.ReadAllLines("DdsConvertEasylabConfig.txt");
                string convertIpStr = lines[2];
                string[] ipSplits = convertIpStr.Split('=');
                this.ConvertEasylabIp = ipSplits[1].Replace(" ", "");
                string typeStr= lines[3];
                string[] typeStrSplits = typeStr.Split('=');
                string typeCode = typeStrSplits[1].Trim(' ');
                // A short file or a non-numeric code throws and is swallowed, so the IP may
                // already be updated while ConvertCurrentType keeps its old value.
                this.ConvertCurrentType = int.Parse(typeCode);
            }catch(Exception)
            {

            }
        }
		/// <summary>
		/// Fills a DdsControllerModel with the base properties and this controller's send data for
		/// later code generation.
		/// </summary>
		public override ElementModel ExportProperties(ElementModel dataModel = null)
		{
			DdsControllerModel result = new DdsControllerModel();
			base.ExportProperties(result);
            this.sendMsgsJson = "";
            // Rebuilds only GenMsgDir here; GenRecvMsgDir and the parameter strings keep whatever
            // the last GetVariables or GetStructures call produced.
            if (this.LogicDesign != null)
            {
                IEnumerable<ILogicDesignItem> logicItems = this.LogicDesign.TotalInvItems.Where(w => w.RelevanceControllerGuid == this.Guid);
                if (logicItems != null)
                {
                    this.GenMsgDir.Clear();
                    foreach (var item in logicItems)
                    {
                        if (item.Type == "DdsSendData")
                        {
                            foreach (KeyValuePair<string, string> keyValuePair in (Dictionary<string, string>)item.GetAttribute("selectMsgDir"))
                            {
                                if (!GenMsgDir.ContainsKey(keyValuePair.Key))
                                {
                                    GenMsgDir[keyValuePair.Key] = keyValuePair.Key;
                                }
                            }
                        }
                    }
                }
            }
            result.GenMsgDir = this.GenMsgDir;
            result.sendMsgs = this.sendMsgs;
            result.recvParameter = this.recvParameter;
            result.sendParameter = this.sendParameter;
			return result;
		}
        /// <summary>
        /// Works only from the exported DataModel, not from this instance's fields, so the output
        /// follows what ExportProperties stored.
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            DdsControllerModel model = new DdsControllerModel();
            // Copies every key of the exported model into a fresh DdsControllerModel, then
            // AutoDicToProp maps them onto its typed properties such as sendMsgs and GenMsgDir.
            foreach (string item in DataModel.Keys)
            {
                model.SetProperty(item, DataModel[item]);
            }
            model.AutoDicToProp();
            List<ICodeResourceService> resource = new List<ICodeResourceService>();
            
            LibResourceModel libResourceModel = new LibResourceModel(LibTypeEnum.Python, "DDSController", ImportTypeEnum.Behind, this.AssemblyName,"WINDHOVER_DdsController");
            LibResourceModel controlLibResourceModel = new LibResourceModel(LibTypeEnum.Python, "EasylabControlCommand", ImportTypeEnum.Behind, this.AssemblyName, "WINDHOVER_EasylabController");
            ResourceService resourceService = new ResourceService();
            string defineCode = "";
            // Each selected message with signals adds its class definition to the import snippet
            // and an internal object variable whose value is the class name followed by
            // parentheses.
            foreach (MsgDds item in model.sendMsgs)
            {
                if (item.msg.SignalInMsgs.Count > 0)
                {
                    if (model.GenMsgDir.ContainsKey(item.msg.Guid))
                    {
                        defineCode = defineCode + CodeGeneratorCoreHelper.GenMsgDataInfoDefineCode(item.msg) + "\r\n";
                        resourceService.InternalVariables.Add(new VariableInfoModel()
                        {
                            Guid = CodeGeneratorCoreHelper.GenIcdGuid(item.msg.Guid),
                            VariableType = VariableType.Object,
                            VariableValue = CodeGeneratorCoreHelper.GetClassName(item.msg.Guid) + "() "
                        });
                    }
                }
            }
            resourceService.ImportCodeSnippet = defineCode;
            resourceService.LibResourceModels.Add(libResourceModel);
            resourceService.LibResourceModels.Add(controlLibResourceModel);
            resourceService.DependentLibs.Add(new PythonLibResource(libResourceModel));
            resourceService.DependentLibs.Add(new PythonLibResource(controlLibResourceModel));
            // A missing or unreadable config file gives 0, so the controller variable is also
            // created by default.
            int convertCurrentType = resourceService.ReadConvertConfig();
            if (convertCurrentType == 0 || convertCurrentType == 1)
            {
                resourceService.InternalVariables.Add(new VariableInfoModel()
                {
                    Guid = model.Guid,
                    VariableType = VariableType.Object,
                    VariableName = "Dds控制器",
                    VariableValue = "WINDHOVER_DdsController.DDSController(" + model.recvParameter + "," + model.sendParameter + ")"
                });
            }
            resource.Add(resourceService);
            return resource;
        }
        /// <summary>
        /// Plain holder for the libraries, dependencies, internal variables and import snippet of
        /// one generated controller, handed to the Python code generator.
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();

            public List<VariableInfoModel> InternalVariables { get; set; } = new List<VariableInfoModel>();

            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();
           
            /// <summary>
            /// Reads only the fourth line's type code, in the same way as the controller's
            /// ReadConvertConfig, returning 0 when the file or line cannot be read or parsed.
            /// </summary>
            public int ReadConvertConfig()
            {
                int currentType = 0;
                try
                {
                    string[] lines = File.ReadAllLines("DdsConvertEasylabConfig.txt");
                    string typeStr = lines[3];
                    string[] typeStrSplits = typeStr.Split('=');
                    string typeCode = typeStrSplits[1].Trim(' ');
                    currentType = int.Parse(typeCode);
                }
                catch (Exception)
                {
                }
                return currentType;
            }

            public string ImportCodeSnippet { get; set; }

            /// <summary>
            /// Returns the stored snippet as is; the management service argument is not used.
            /// </summary>
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return ImportCodeSnippet;
            }
            /// <summary>
            /// This component adds no execution handles, so a new empty list is returned each time.
            /// </summary>
            public List<IHandleExecuteComponent> GetHandles()
            {
                return new List<IHandleExecuteComponent>();
            }
        }
    }
}
