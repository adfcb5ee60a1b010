/*
 * Configures a logic-design block that picks one DDS topic from an ICD loaded from local XML and
 * CSV files, lets the user set per-signal filter conditions, and emits Python that filters a
 * source message list by topic name and an optional timestamp test. The constructor fills
 * LoadDdsTopicMessages on a background task and reuses a static cache shared by all instances.
 * Reading TopicName and MsgStruct deep-copies the chosen topic, merges saved conditions, and
 * updates DdsTopicMessage and FilterTopicMegDataInfo; OkCommand commits them. ExportProperties
 * writes these to a model, and the nested ResourceService reads that model back to build import
 * and logic code.
 */
using SelviRa.CodeGenerator.Core;
using SelviRa.Core.Helpers;
using SelviRa.Core.ViewModels;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.ExportModel.ControllerComponents.DdsController;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Toolkit.Windows;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;

namespace SelviRa.DDSComponents.ViewModels
{
    /// <summary>
    /// Block view model. It holds the topic selection and filter state edited in the setting
    /// window, supplies the built-in output variable and its structures through GetVariables and
    /// GetStructures, and hands code generation to ResourceService through GetCodeResourceServices.
    /// </summary>
    public class DdsMsgFilterByTopicName : InvokableBase
    {
        /// <summary>
        /// Pack URI of the resource dictionary whose ControlTemplates the instance constructor
        /// looks up by key.
        /// </summary>
        const string TemplateUri = "pack://application:,,,/SelviRa.DDSComponents;component/Resource/Styles/DDSComponentsStyles.xaml";

        /// <summary>
        /// Loaded once by the static constructor and shared by every instance, so each block looks
        /// its templates up in the same dictionary.
        /// </summary>
        static ResourceDictionary templateDic = null;
        /// <summary>
        /// Static, so it serializes the lazy creation of FilterMessageVariableItem across all
        /// instances, not just within one block.
        /// </summary>
        private static readonly object dataLock = new object();

        /// <summary>
        /// 变量名 储存用其Guid后的16位为名储存
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, string> varNames = new Dictionary<string, string>();

        /// <summary>
        /// Name reserved for the built-in output variable. Empty means no name has been chosen yet;
        /// once GetVarNewName sets it, later calls return it unchanged.
        /// </summary>
        string _HistoryVarName = "";

        /// <summary>
        /// Set to true when FilterMessageVariableItem is first built while HistoryVarName already
        /// holds a name. In that state GetVarNewName returns an empty name and resets
        /// HistoryVarName if varNames has no entry keyed by this block's Guid.
        /// </summary>
        [JsonIgnore]
        public bool isClone = false;

        /// <summary>
        /// Within this class the list is only cleared: by every TopicName read, by OkCommand and by
        /// ExportProperties.
        /// </summary>
        public List<DdsTopicMessage> LastLoadDdsTopicMessages = new List<DdsTopicMessage>();

        /// <summary>
        /// Topic committed by the last OK. The TopicName getter compares it with the loaded topics
        /// to follow a topic whose name changed but whose BlockCode stayed the same.
        /// </summary>
        public DdsTopicMessage LastLoadDdsTopicMessage = new DdsTopicMessage();

        private LoadDdsTopicHelper loadFileTool = new LoadDdsTopicHelper();
        /// <summary>
        /// 加载所有的主题
        /// </summary>
        List<DdsTopicMessage> LoadDdsTopicMessages = new List<DdsTopicMessage>();


        /// <summary>
        /// 当前选择的主题结构
        /// </summary>
        public DdsTopicMessage DdsTopicMessage = new DdsTopicMessage();

        /// <summary>
        /// 过滤的消息体结构
        /// </summary>
        public MsgDataInfo FilterTopicMegDataInfo = new MsgDataInfo() { Name = "过滤的消息体结构" };

        /// <summary>
        /// Key为主题
        /// </summary>
        public Dictionary<string, DdsTopicMessage> TopicName2DdsTopicMessage = new Dictionary<string, DdsTopicMessage>();

        /// <summary>
        /// Key为主题
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> TopicName2FilterConditions
            = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// When true, the generated code decodes each matching payload and checks the signal
        /// conditions; when false, matching items are appended as they are.
        /// </summary>
        bool _IsNeedDeCode = false;

        /// <summary>
        /// True shows every signal of the topic; false shows only signals that carry a filter
        /// condition, through DisplayFilterMsgDataInfo.
        /// </summary>
        bool _IsDispalyAll = true;

        /// <summary>
        /// Appended verbatim after the timestamp member in the generated Python test, so it must
        /// begin with an operator. For example, "&gt;1000" yields "and (item.s_0002&gt;1000)".
        /// </summary>
        string _TimeStampFilterStr = "";

        /// <summary>
        /// Result of the last CompareData call. A non-empty value means the committed topic name is
        /// no longer loaded and a topic with the same BlockCode was found under this name;
        /// MsgStruct then reuses the committed MsgDataInfo.
        /// </summary>
        string CompareStr="";
        /// <summary>
        /// 是否需要解析
        /// </summary>
        public bool IsNeedDeCode
        {
            get { return _IsNeedDeCode; }
            set
            {
                // The equality guard keeps the notifications from firing when the value does not
                // change. Raising MsgStruct makes the bound tree rebuild through its getter.
                if (value != _IsNeedDeCode)
                {
                    SetProperty(ref _IsNeedDeCode, value);
                    RaisePropertyChanged("IsNeedDeCode");
                    RaisePropertyChanged("MsgStruct");
                }
            }
        }
        public bool IsDispalyAll
        {
            get { return _IsDispalyAll; }
            set
            {
                // Only a real change runs the merge below, so setting the same value again does
                // not copy any conditions.
                if (value != _IsDispalyAll)
                {
                    SetProperty(ref _IsDispalyAll, value);
                    RaisePropertyChanged("IsDispalyAll");
                    // Going back to full display copies every condition from the filtered view
                    // into DdsTopicMessage, including empty ones, so a condition cleared in the
                    // filtered view is cleared in the full tree too. The copy is skipped when no
                    // topic is selected.
                    if (_IsDispalyAll && TopicName != "")
                    {
                        UpdateFilterConditionsToAllSignalInMsgs(DisplayFilterMsgDataInfo.SignalInMsgs, ref DdsTopicMessage.MsgDataInfo.SignalInMsgs);
                        if (this.TopicName2DdsTopicMessage.ContainsKey(TopicName))
                        {
                            // The cache entry gets the same MsgDataInfo object, so the next
                            // MsgStruct read merges the conditions just copied.
                            this.TopicName2DdsTopicMessage[TopicName].MsgDataInfo = DdsTopicMessage?.MsgDataInfo;
                        }
                    }
                    // Rebuilds the displayed tree from the new mode through the MsgStruct getter.
                    RaisePropertyChanged("MsgStruct");
                }
            }
        }
        /// <summary>
        /// 时间戳过滤条件
        /// </summary>
        public string TimeStampFilterStr
        {
            get { return _TimeStampFilterStr; }
            // Holds only the text; ExportProperties passes it on, and it is applied by the
            // generated code.
            set { SetProperty(ref _TimeStampFilterStr, value); }
        }
        /// <summary>
        /// Kept in step with _BlockCode: each setter looks up the other value from
        /// LoadDdsTopicMessages.
        /// </summary>
        string _TopicName = "";
        string _BlockCode = "";
        /// <summary>
        /// 主题名
        /// </summary>
        public string TopicName
        {
            // Reading the name has side effects. When a topic has been committed, CompareData may
            // swap in a new name without raising a notification. For example, if the committed
            // topic "A" with BlockCode "12" is no longer loaded but topic "B" has BlockCode "12",
            // this returns "B".
            get {
                if (!string.IsNullOrEmpty(LastLoadDdsTopicMessage.TopicName))
                {
                    CompareStr = "";
                    CompareStr = CompareData(this.LoadDdsTopicMessages, LastLoadDdsTopicMessage, _TopicName);
                    if (CompareStr != "")
                    {
                        _TopicName = CompareStr;
                    }

                }
                // Clears the list on every read, including reads made from MsgStruct and the
                // commands.
                LastLoadDdsTopicMessages.Clear();
                return _TopicName;
                
            }
            set
            {
                // The BlockCode comes from the first loaded topic with this name. It is null when
                // no topic matches, which includes reads before the background load has finished.
                if (value != _TopicName)
                {
                    SetProperty(ref _TopicName, value);
                    RaisePropertyChanged("TopicName");
                    // _BlockCode is assigned directly rather than through the BlockCode setter, so
                    // that setter's reverse lookup does not run again.
                    _BlockCode = LoadDdsTopicMessages.Where(x => x.TopicName == _TopicName).FirstOrDefault()?.BlockCode;
                    RaisePropertyChanged("BlockCode");
                    RaisePropertyChanged("MsgStruct");
                }
            }
        }
        /// <summary>
        /// 主题代号
        /// </summary>
        public string BlockCode
        {
            get { return _BlockCode; }
            set
            {
                if (value != _BlockCode)
                {
                    SetProperty(ref _BlockCode, value);
                    RaisePropertyChanged("BlockCode");
                    // Reverse lookup: the first topic with this BlockCode wins. The result is null
                    // when none matches, which makes TopicName null rather than empty.
                    _TopicName = LoadDdsTopicMessages.Where(x => x.BlockCode == _BlockCode).FirstOrDefault()?.TopicName;
                    RaisePropertyChanged("TopicName");

                    // Rebuilds the displayed tree for the topic picked through its code.
                    RaisePropertyChanged("MsgStruct");
                }
            }
        }

        /// <summary>
        /// Guid of the source list variable. It is exported as is even when it cannot be resolved
        /// to a variable.
        /// </summary>
        string _SourceMessageListVariableGuid;

        /// <summary>
        /// Cache for the resolved source variable, filled on first read of
        /// SourceMessageVariableItem.
        /// </summary>
        VariableInfoModel _sourceMessageVariableItem;
        /// <summary>
        /// 要进行提取数据的列表
        /// </summary>
        public string SourceMessageListVariableGuid
        {
            get
            {
                return _SourceMessageListVariableGuid;
            }
            set { SetProperty(ref _SourceMessageListVariableGuid, value); }
        }
        public VariableInfoModel SourceMessageVariableItem
        {
            get
            {
                // Lazy lookup by Guid among the LogicDesign variables. It stays null when
                // LogicDesign is null or nothing matches, and the lookup is tried again on the
                // next read because the cache is still null.
                if (_sourceMessageVariableItem == null && SourceMessageListVariableGuid != null)
                {
                    _sourceMessageVariableItem = LogicDesign?.GetVariables()
                        .Where(x => x.Guid == SourceMessageListVariableGuid).FirstOrDefault();
                }

                return _sourceMessageVariableItem;
            }
            set
            {
                SetProperty(ref _sourceMessageVariableItem, value);
            }
        }
        VariableInfoModel _filterMessageVariableItem;
        /// <summary>
        /// 提取的数据
        /// </summary>
        [CloneParameter()]
        public VariableInfoModel FilterMessageVariableItem
        {
            get {
                // First read when a name was already reserved: varNames is rebuilt and the block
                // is marked as a clone before GetVariables runs, because GetVarNewName depends on
                // both. The first variable returned becomes the cached item.
                if (_filterMessageVariableItem == null && !string.IsNullOrEmpty(HistoryVarName))
                {
                    lock (dataLock)
                    {
                        isClone = true;
                        GetVariablesName();
                        _filterMessageVariableItem = GetVariables().First();

                    }
                }
                else if (_filterMessageVariableItem == null && string.IsNullOrEmpty(HistoryVarName))
                {
                    // With no reserved name, GetVariables reserves one through GetVarNewName, and
                    // the first variable returned is cached without taking the lock.
                    _filterMessageVariableItem = GetVariables().First();
                }
                return _filterMessageVariableItem;
            }
            set { SetProperty(ref _filterMessageVariableItem, value); }
        }

        List<string> _TopicNames = new List<string>();
        public List<string> TopicNames
        {
            get
            {

                // Rebuilt from LoadDdsTopicMessages on every read, so a value passed to the setter
                // is replaced on the next read and the list is empty until loading finishes.
                _TopicNames = new List<string>();
                foreach (var item in LoadDdsTopicMessages)
                {
                    _TopicNames.Add(item.TopicName);
                }
                return _TopicNames;
            }
            set
            {
                SetProperty(ref _TopicNames, value);
            }
        }

        HashSet<string> _BlockCodes = new HashSet<string>();
        public HashSet<string> BlockCodes
        {
            get
            {

                // Rebuilt on every read. The HashSet keeps one entry per distinct BlockCode even
                // when several topics share one.
                _BlockCodes = new HashSet<string>();
                foreach (var item in LoadDdsTopicMessages)
                {
                    _BlockCodes.Add(item.BlockCode);
                }
                return _BlockCodes;
            }
            set
            {
                SetProperty(ref _BlockCodes, value);
            }
        }

        /// <summary>
        /// Holds only the signals that carry conditions when IsDispalyAll is false. Edits made
        /// there are copied back into DdsTopicMessage by UpdateFilterConditionsToAllSignalInMsgs.
        /// </summary>
        MsgDataInfo DisplayFilterMsgDataInfo = new MsgDataInfo();

        MsgDataInfoViewModel _MsgStruct;

        /// <summary>
        /// 组件主体结构
        /// </summary>
        [JsonIgnore]
        public MsgDataInfoViewModel MsgStruct
        {
            // Builds the tree for the selected topic and, as side effects, replaces
            // DdsTopicMessage, FilterTopicMegDataInfo and the cache entry in
            // TopicName2DdsTopicMessage. On the first visit to a topic the fresh copy is cached.
            // On later visits the non-empty conditions of the cached entry are merged into a fresh
            // copy, which then replaces the cache entry.
            get
            {
                foreach (var item in LoadDdsTopicMessages)
                {
                    if (item.TopicName == TopicName)
                    {
                        // The XML deep copy keeps edits made in the UI away from the MsgDataInfo
                        // objects in LoadDdsTopicMessages, which may be the static list shared
                        // with other blocks.
                        DdsTopicMessage ddsTopicMessage =
                               DeepCopyByXml(item);

                        // When the committed topic was matched under a new name by BlockCode, the
                        // committed signal tree, with its conditions, replaces the freshly loaded
                        // one.
                        if (!string.IsNullOrEmpty(CompareStr) && LastLoadDdsTopicMessage.TopicName != CompareStr)
                        {
                            ddsTopicMessage.MsgDataInfo=LastLoadDdsTopicMessage.MsgDataInfo;
                        }
                        
                        if (!this.TopicName2DdsTopicMessage.Keys.Contains(TopicName))
                        {

                            // First visit: the view model wraps the copy directly, so edits in the
                            // full view change the object that is stored in the cache below.
                            _MsgStruct = new MsgDataInfoViewModel(ddsTopicMessage.MsgDataInfo, this);

                            this.DdsTopicMessage = ddsTopicMessage;
                            FilterTopicMegDataInfo = GetFilterDdsMsgDataInfo();
                            TopicName2DdsTopicMessage.Add(TopicName, ddsTopicMessage);
                            
                        }
                        else
                        {
                            // Only non-empty conditions are copied, so a condition cleared in the
                            // cached entry stays empty in the fresh copy.
                            UpdateFilterConditionsSignalInMsgs(TopicName2DdsTopicMessage[TopicName].MsgDataInfo.SignalInMsgs, ref ddsTopicMessage.MsgDataInfo.SignalInMsgs);
                            _MsgStruct = new MsgDataInfoViewModel(ddsTopicMessage.MsgDataInfo, this);

                            this.DdsTopicMessage = ddsTopicMessage;
                           

                            FilterTopicMegDataInfo = GetFilterDdsMsgDataInfo();
                            TopicName2DdsTopicMessage[TopicName] = ddsTopicMessage;
                        }

                        if (!IsDispalyAll)
                        {
                            // Works on a copy because GetFilterCondition removes children in
                            // place, and the full tree must keep them.
                            List<SignalInMsg> tmpSignal = DeepCopyByXml(_MsgStruct.MsgDataInfo.SignalInMsgs);

                            SignalInMsg filterCondition = GetFilterCondition(tmpSignal);
                            // Only the signals of the returned container are kept; the container
                            // itself is thrown away.
                            DisplayFilterMsgDataInfo.SignalInMsgs = filterCondition.SignalInMsgs;


                            _MsgStruct = new MsgDataInfoViewModel(DisplayFilterMsgDataInfo, this);

                        }

                        return _MsgStruct;
                    }
                }
                // Reached when no loaded topic matches, for example before the background load
                // ends. It returns the last built view model, which is null before the first
                // build.
                return _MsgStruct;
            }

            set
            {
                _MsgStruct = value;
            }
        }
        /// <summary>
        /// Rebuilds varNames from every editor variable. The key is the part of the Guid before the
        /// first underscore, so "abc_1" and "abc_2" share the key "abc" and the later one wins.
        /// Entries are overwritten, not cleared, so names of removed variables remain.
        /// </summary>
        public void GetVariablesName()
        {
            var AllVariables = EditorStudioViewModel.Instance.GetVariables(true, true);
            foreach (var item in AllVariables)
            {
                var Guids = item.Guid.Split('_');
                varNames[Guids[0]] = item.VariableName;

            }
        }
        /// <summary>
        /// 通过XML序列化与反序列化进行深拷贝
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static T DeepCopyByXml<T>(T obj)
        {
            
            object retval;
            using (MemoryStream ms = new MemoryStream())
            {
                // XmlSerializer copies only public read/write properties and fields, so the type
                // needs a public parameterless constructor, and members it does not serialize come
                // back with their default values.
                XmlSerializer xml = new XmlSerializer(typeof(T));
                xml.Serialize(ms, obj);
                // Rewinds to the start; without this, Deserialize would read from the end of the
                // stream and fail.
                ms.Seek(0, SeekOrigin.Begin);
                retval = xml.Deserialize(ms);
                ms.Close();
            }
            return (T)retval;
        }

        /// <summary>
        /// Name of the built-in output variable. It is set by GetVarNewName, and
        /// FilterMessageVariableItem reads it to tell a restored block from a new one.
        /// </summary>
        public string HistoryVarName
        {
            get { return _HistoryVarName; }
            set { this.SetProperty(ref _HistoryVarName, value); }
        }
        static DdsMsgFilterByTopicName()
        {
            // Runs once per application domain, before the first instance is built; the pack URI
            // must resolve in the running WPF application.
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }
        public DdsMsgFilterByTopicName()
        {
            // Templates are looked up by key; "as" yields null for a missing key or a wrong type.
            // The setting and complex setting templates use the same key.
            ViewTemplate = templateDic["ViewTemplate"] as ControlTemplate;

            ComplexSettingTemplate = templateDic["DdsMsgFilterByTopicNameComplexSettingTemplate"] as ControlTemplate;

            SettingTemplate = templateDic["DdsMsgFilterByTopicNameComplexSettingTemplate"] as ControlTemplate;


            ComponentStyle = ComponentViewStyle.ComplexSetting;

            IsLink = true;
            IsResize = true;
            IsShowBorder = true;

            // Fills varNames before any variable name is generated for this block.
            GetVariablesName();
          
            // Topic loading runs on a background task, so the constructor returns at once. Until
            // the task ends, TopicNames, BlockCodes and MsgStruct see an empty list, and the list
            // field is replaced from that thread without a lock.
            Task.Run(() => 
            {
                // Only the first block to load parses the files. Later blocks take the static list
                // itself, so every block shares and reads the same topic objects.
                if (StaticLoadDdsTopicHelper.historyDdsTopicMessages.Count == 0)
                {
                    // Any exception while loading (missing file, malformed XML or CSV) is caught
                    // and dropped. The list may then be empty or partly filled, and the static
                    // cache is not set, so the next block tries again.
                    try
                    {
                        XmlDocument xmlDocument = new XmlDocument();
                        // With no resolver, the XML document does not fetch external DTDs or
                        // entities.
                        xmlDocument.XmlResolver = null;
                        xmlDocument.Load(@".\fcicd.xml");

                        // A document whose root element is "root" is read by
                        // StaticLoadDdsTopicHelper.LoadFcIcd; any other layout is parsed here
                        // together with the two CSV files.
                        if (xmlDocument.SelectSingleNode("/root") != null)
                        {
                           this.LoadDdsTopicMessages = StaticLoadDdsTopicHelper.LoadFcIcd();
                        }
                        else
                        {
                            LoadDdsTopicMessages.Clear();
                            var msgDataInfos = ReadXmlHelper.LoadIcdFromXml(@".\fcicd.xml", "");
                            var topicCsvFileInfo = ReadXlsHelper.LoadTopicInfo(@".\topic.csv");
                            var copyInfoDic = ReadXlsHelper.LoadTopicCopyInfo(@".\copy.csv");
                            foreach (var item in msgDataInfos)
                            {
                                // The text before the first underscore is looked up as a device
                                // name. When it is known, the device number and a dash are
                                // prepended; for example, "ABC_Status" with "ABC" mapped to "07"
                                // becomes "07-ABC_Status".
                                var nameParts = item.Name.Split('_');
                                if (nameParts.Count() > 0)
                                {
                                    if (topicCsvFileInfo.DeviceName2DeviceNumberDic.ContainsKey(nameParts[0]))
                                    {
                                        item.Name = topicCsvFileInfo.DeviceName2DeviceNumberDic[nameParts[0]] + "-" + item.Name;
                                    }
                                }
                         
                                // Copy entries are looked up by the prefixed name. TryGetValue
                                // leaves copyInfos null when none exist, and the message is then
                                // left unchanged.
                                copyInfoDic.TryGetValue(item.Name,out var copyInfos );
                               
                               
                                if (copyInfos!=null)
                                {
                                    // Each copy entry wraps the message's current signals into one
                                    // DataArrayCopy signal holding CircleCount copies. A second
                                    // entry would wrap the already wrapped list again.
                                    foreach (var copyInfo in copyInfos)
                                    {

                                        SignalInMsg arraySignal = new SignalInMsg();
                                        arraySignal.EncodingMode = EncodingMode.DataArrayCopy;
                                        arraySignal.ArrayLength = copyInfo.CircleCount;
                                        arraySignal.Name = item.Mark;

                                        
                                        // For example, CircleCount 3 gives children named Mark_0,
                                        // Mark_1 and Mark_2, each holding its own copy of every
                                        // original signal.
                                        for (int j = 0; j < copyInfo.CircleCount; j++)
                                        {
                                            SignalInMsg signalInMsg = new SignalInMsg();
                                            signalInMsg.EncodingMode = EncodingMode.DataArray_Arr;
                                            signalInMsg.Name = item.Mark + "_" + j;
                                            // The JSON round trip gives each copy separate signal
                                            // objects, so a condition set on one copy does not
                                            // appear in the others.
                                            var copiedSignals=JsonConvert.DeserializeObject<List<SignalInMsg>>(JsonConvert.SerializeObject(item.SignalInMsgs));
                                            foreach (var copiedSignal in copiedSignals)
                                            {
                                                // Fresh Guids keep the copies distinct in Guid
                                                // lookups; removing the dashes leaves the 32 hex
                                                // digits.
                                                copiedSignal.Guid = System.Guid.NewGuid().ToString().Replace("-", "");
                                            }
                                            signalInMsg.SignalInMsgs.AddRange(copiedSignals);

                                           

                                            arraySignal.SignalInMsgs.Add(signalInMsg);
                                        }
                                       
                                        // Computed before the list is cleared, so GetBitLength
                                        // still measures one unwrapped copy. For example, 64 bits
                                        // times 3 copies gives 192.
                                        arraySignal.BitLength = item.GetBitLength() * copyInfo.CircleCount;

                                        item.SignalInMsgs.Clear();
                                        // After this the message's top level is the single array
                                        // signal.
                                        item.SignalInMsgs.Add(arraySignal);
                                    }
                                }
                               
                                var topic = new DdsTopicMessage();

                                topic.MsgDataInfo = item;
                                topic.TopicName = item.Name;
                                if (topicCsvFileInfo.topicName2messageNumberDic.ContainsKey(item.Name))
                                {
                                    // Messages with no row in the topic CSV keep the default
                                    // BlockCode of a new DdsTopicMessage.
                                    topic.BlockCode = topicCsvFileInfo.topicName2messageNumberDic[item.Name];
                                }

                                LoadDdsTopicMessages.Add(topic);
                            }
                        }
                        // Reached only when loading did not throw, so a failed load never fills
                        // the shared cache.
                        StaticLoadDdsTopicHelper.historyDdsTopicMessages = LoadDdsTopicMessages;

                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                
                        // Reuse path: the block's own list is emptied and then replaced by the
                        // shared static list, so changes to that list are seen by every block.
                        LoadDdsTopicMessages.Clear();
                    LoadDdsTopicMessages = StaticLoadDdsTopicHelper.historyDdsTopicMessages;

                }

 
            });

        }

        void LoadDdsTopicMessagesFromFile()
        {
            // Synchronous form of the constructor's background load, with the same file formats,
            // name prefixing, copy expansion and caching.
            if (StaticLoadDdsTopicHelper.historyDdsTopicMessages.Count == 0)
            {
                // As in the constructor, any exception is swallowed and leaves the static cache
                // unset.
                try
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Load(@".\fcicd.xml");

                    if (xmlDocument.SelectSingleNode("/root") != null)
                    {
                        this.LoadDdsTopicMessages = StaticLoadDdsTopicHelper.LoadFcIcd();
                    }
                    else
                    {
                        LoadDdsTopicMessages.Clear();
                        var msgDataInfos = ReadXmlHelper.LoadIcdFromXml(@".\fcicd.xml", "");
                        var topicCsvFileInfo = ReadXlsHelper.LoadTopicInfo(@".\topic.csv");
                        var copyInfoDic = ReadXlsHelper.LoadTopicCopyInfo(@".\copy.csv");
                        foreach (var item in msgDataInfos)
                        {
                            var nameParts = item.Name.Split('_');
                            if (nameParts.Count() > 0)
                            {
                                if (topicCsvFileInfo.DeviceName2DeviceNumberDic.ContainsKey(nameParts[0]))
                                {
                                    item.Name = topicCsvFileInfo.DeviceName2DeviceNumberDic[nameParts[0]] + "-" + item.Name;
                                }
                            }
                            // Messages with no copy entry keep their original signal list.
                            copyInfoDic.TryGetValue(item.Name, out var copyInfos);

                            if (copyInfos != null)
                            {
                                foreach (var copyInfo in copyInfos)
                                {
                                    // One DataArrayCopy signal is built per copy entry and becomes
                                    // the message's only top-level signal.
                                    SignalInMsg arraySignal = new SignalInMsg();
                                    arraySignal.EncodingMode = EncodingMode.DataArrayCopy;
                                    arraySignal.ArrayLength = copyInfo.CircleCount;
                                    arraySignal.Name = item.Mark;

                                    for (int j = 0; j < copyInfo.CircleCount; j++)
                                    {
                                        SignalInMsg signalInMsg = new SignalInMsg();
                                        signalInMsg.EncodingMode = EncodingMode.DataArray_Arr;
                                        signalInMsg.Name = item.Mark + "_" + j;
                                        var copiedSignals = JsonConvert.DeserializeObject<List<SignalInMsg>>(JsonConvert.SerializeObject(item.SignalInMsgs));
                                        foreach (var copiedSignal in copiedSignals)
                                        {
                                            copiedSignal.Guid = System.Guid.NewGuid().ToString().Replace("-", "");
                                        }
                                        signalInMsg.SignalInMsgs.AddRange(copiedSignals);

                                        arraySignal.SignalInMsgs.Add(signalInMsg);
                                    }

                                    // The bit length is one copy's length times CircleCount,
                                    // measured before the original signals are removed.
                                    arraySignal.BitLength = item.GetBitLength() * copyInfo.CircleCount;

                                    item.SignalInMsgs.Clear();
                                    item.SignalInMsgs.Add(arraySignal);
                                }
                            }

                            var topic = new DdsTopicMessage();

                            topic.MsgDataInfo = item;
                            topic.TopicName = item.Name;
                            if (topicCsvFileInfo.topicName2messageNumberDic.ContainsKey(item.Name))
                            {
                                topic.BlockCode = topicCsvFileInfo.topicName2messageNumberDic[item.Name];
                            }

                            LoadDdsTopicMessages.Add(topic);
                        }
                    }
                    StaticLoadDdsTopicHelper.historyDdsTopicMessages = LoadDdsTopicMessages;

                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Shares the cached list object, as the constructor does.
                LoadDdsTopicMessages.Clear();
                LoadDdsTopicMessages = StaticLoadDdsTopicHelper.historyDdsTopicMessages;
            }
        }


        /// <summary>
        /// 对比筛选主题名字
        /// </summary>
        /// <param name="LoadDdsTopicMessages"></param>
        /// <param name="lastLoadDdsTopicMessage"></param>
        /// <param name="topicname"></param>
        /// <returns></returns>
        private string CompareData(List<DdsTopicMessage> LoadDdsTopicMessages, DdsTopicMessage lastLoadDdsTopicMessage, string topicname)
        {
            // Returns "" when the committed name is still loaded. Otherwise it returns the name of
            // the last loaded topic whose BlockCode equals the committed BlockCode, because the
            // second loop does not stop at the first match, or "" when none matches.
            string name = "";
            bool isHaveTopic=false;
            foreach (var item in LoadDdsTopicMessages)
            {
                if (lastLoadDdsTopicMessage.TopicName == item.TopicName)
                {
                    isHaveTopic = true;
                    break; 
                }
              
                
            }
            if (!isHaveTopic)
            {
                foreach (var item in LoadDdsTopicMessages)
                {
                    if (item.BlockCode==lastLoadDdsTopicMessage.BlockCode)
                    {
                        name = item.TopicName;
                    }
                }
            }
           
            return name;
        }

        SignalInMsg GetFilterCondition(List<SignalInMsg> signalInMsgs)
        {
            // Container whose SignalInMsgs lists the signals worth showing in the filtered view;
            // the container itself carries no data.
            SignalInMsg result = new SignalInMsg();
            foreach (var item in signalInMsgs)
            {
                // For DataArray signals, children with no condition are removed in place, and the
                // array is kept only if any child remains. Other signals are kept only when their
                // own FilterCondition is non-empty; nested children are not inspected.
                if (item.EncodingMode == EncodingMode.DataArray)
                {
                    Predicate<SignalInMsg> Condition = (s) => s.getFilterCondition() == "";
                    item.SignalInMsgs.RemoveAll(Condition);
                    if (item.SignalInMsgs.Count!=0)
                    {
                        result.SignalInMsgs.Add(item);
                    }
                    
                }
                else
                {
                    if (item.FilterCondition != "")
                    {
                        result.SignalInMsgs.Add(item);
                    }
                }

               
            }
            return result;
        }
        MsgDataInfo GetFilterDdsMsgDataInfo()
        {
            // Built fresh on each call: four fixed header signals followed by the selected topic's
            // top-level signals.
            MsgDataInfo result = new MsgDataInfo();

            // Serves only to compute Ids. Nothing is added to it in this method, so every header
            // signal gets the same Id.
            MsgDataInfoViewModel emptyMsgViewModel = new MsgDataInfoViewModel(new MsgDataInfo(), this);

            string name = "";
            // The array only drives four iterations; the switch maps indexes 0 to 3 to the fixed
            // header names.
            int[] arr = new int[] { 0, 1, 2, 3 };
            for (int i = 0; i < arr.Count(); i++)
            {

                switch (i)
                {
                    case 0:
                        name = "主题名";
                        break;
                    case 1:
                        name = "时间戳";
                        break;
                    case 2:
                        name = "时间";
                        break;
                    case 3:
                        name = "源码";
                        break;
                    default:
                        break;
                }
                SignalInMsg signalInMsg = new SignalInMsg();
                signalInMsg.Name = name;
                signalInMsg.IsBnrHasSymbol = true;
                signalInMsg.Id = emptyMsgViewModel.NewObservableSignalInMsgs.Count == 0 ? 1
                    : emptyMsgViewModel.NewObservableSignalInMsgs.ToList().Max(x => x.Id) + 1;
         
                result.SignalInMsgs.Add(signalInMsg);
            }


            // Takes the signals from LoadDdsTopicMessages rather than from the edited
            // DdsTopicMessage. The same objects are added, not copies.
            foreach (DdsTopicMessage ddsTopicMessage in LoadDdsTopicMessages)
            {
                if (ddsTopicMessage.TopicName == TopicName)
                {
                    foreach (var item in ddsTopicMessage.MsgDataInfo.SignalInMsgs)
                    {

                        result.SignalInMsgs.Add(item);
                    }
                }
            }


            return result;
        }
        /// <summary>
        /// 不改变主题的情况下，获得此时未过滤的数据
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        void UpdateFilterConditionsSignalInMsgs(List<SignalInMsg> source, ref List<SignalInMsg> target)
        {
            // Walks source and target side by side, matching by Name at each level with the first
            // match winning. Only non-empty leaf conditions are copied, so a target condition is
            // never cleared, and unmatched source signals are skipped. For example, source leaf
            // "x" with "==1" sets target "x" to "==1", while an empty source leaf leaves the
            // target as it was.
            foreach (var signal in source)
            {
                if (signal.SignalInMsgs.Count > 0)
                {
                    var targets = target.Where(x => x.Name == signal.Name).FirstOrDefault();

                    if (targets != null)
                    {
                        UpdateFilterConditionsSignalInMsgs(signal.SignalInMsgs, ref targets.SignalInMsgs);
                    }
                }
                else
                {
                    if (signal.FilterCondition != "")
                    {
                        var targets = target.Where(x => x.Name == signal.Name).FirstOrDefault();

                        if (targets != null)
                        {
                            targets.FilterCondition = signal.FilterCondition;
                        }


                    }

                }

            }

        }

        /// <summary>
        /// 改变主题的情况下，保存此时未过滤的数据
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        void UpdateFilterConditionsToAllSignalInMsgs(List<SignalInMsg> source, ref List<SignalInMsg> target)
        {
            // Same walk as UpdateFilterConditionsSignalInMsgs, but empty conditions are copied
            // too, so clearing a condition in the filtered view clears it in the full tree.
            foreach (var signal in source)
            {
                if (signal.SignalInMsgs.Count > 0)
                {
                    var targets = target.Where(x => x.Name == signal.Name).FirstOrDefault();

                    if (targets != null)
                    {
                        UpdateFilterConditionsToAllSignalInMsgs(signal.SignalInMsgs, ref targets.SignalInMsgs);
                    }
                }
                else
                {

                        var targets = target.Where(x => x.Name == signal.Name).FirstOrDefault();

                        if (targets != null)
                        {
                            targets.FilterCondition = signal.FilterCondition;
                        }

                }
            
            }


        }

        //将过滤数据全部变为主题名_信号的结构
        Dictionary<string, string> GetMsgStructFilterConditions(List<SignalInMsg> signalInMsgs, string prefixName)
        {
            // Flattens leaf conditions into one dictionary. Groups add "_" and their name to the
            // prefix, but leaves are appended without a separator, so prefix "T", group "G" and
            // leaf "x" give "T_Gx". A duplicate key throws, either at Add or when the merged pairs
            // are turned back into a dictionary.
            Dictionary<string, string> filterConditions = new Dictionary<string, string>();
            foreach (var signal in signalInMsgs)
            {
                if (signal.SignalInMsgs.Count > 0)
                {
                    string name = prefixName + "_" + signal.Name;
                    filterConditions = filterConditions.Union(GetMsgStructFilterConditions(signal.SignalInMsgs, name)).ToDictionary(k => k.Key, v => v.Value);
                }
                else
                {
                    if (signal.FilterCondition != "")
                    {
                        filterConditions.Add(prefixName + signal.Name, signal.FilterCondition);
                    }
                }
            }

            return filterConditions;
        }

        void ClearFilterConditions(List<SignalInMsg> signalInMsgs)
        {
            // Clears leaf conditions only; a signal with children keeps its own FilterCondition
            // and is just walked.
            foreach (var signal in signalInMsgs)
            {
                if (signal.SignalInMsgs.Count > 0)
                {

                    ClearFilterConditions(signal.SignalInMsgs);
                }
                else
                {
                    signal.FilterCondition = "";
                    
                }
            }

            
        }
        /// <summary>
        /// 打开属性设置窗体
        /// </summary>
        public override void OpenSettingView()
        {
            // Refreshes the variable name map so any name chosen while the window is open checks
            // against current variables.
            GetVariablesName();
            base.OpenSettingView();
        }

        DelegateCommand<Window> _ok;
        [CloneParameter()]
        [JsonIgnore]
        public DelegateCommand<Window> OkCommand
        {
            get
            {
                if (_ok == null)
                {
                    // Runs only when a topic is selected. It creates an empty condition map for
                    // the topic, copies edits made in the filtered view back into the full tree,
                    // stores the tree in the cache, and records the topic as committed for the
                    // TopicName getter.
                    _ok = new DelegateCommand<Window>((Window wins) =>
                    {
                        if (TopicName != "")
                        {
                            

                            // The map added here stays empty; conditions themselves live on the
                            // signals.
                            if (!this.TopicName2FilterConditions.Keys.Contains(TopicName))
                            {
                                this.TopicName2FilterConditions.Add(TopicName, new Dictionary<string, string>());
                            }

                            // In filtered mode, edits exist only in DisplayFilterMsgDataInfo, so
                            // they must be copied into DdsTopicMessage before it is stored and
                            // committed.
                            if (!IsDispalyAll)
                            {
                                UpdateFilterConditionsToAllSignalInMsgs(DisplayFilterMsgDataInfo.SignalInMsgs, ref DdsTopicMessage.MsgDataInfo.SignalInMsgs);
                            }

                            // A topic never cached by a MsgStruct read is not in the cache.
                            if (this.TopicName2DdsTopicMessage.ContainsKey(TopicName))
                            {
                                this.TopicName2DdsTopicMessage[TopicName].MsgDataInfo = DdsTopicMessage?.MsgDataInfo;
                            }


                            LastLoadDdsTopicMessages.Clear();

                            // Stores the same object, not a copy, so later edits to
                            // DdsTopicMessage also change the committed topic until MsgStruct
                            // replaces it.
                            LastLoadDdsTopicMessage = this.DdsTopicMessage;


                        }

                        // Only a SettingView is closed; any other window passed in stays open.
                        if (wins != null && wins is SettingView)
                        {
                            wins.Close();
                        }
                    });
                }
                return _ok;
            }

        }

        DelegateCommand<Window> _cancel;
        [CloneParameter()]
        [JsonIgnore]
        public DelegateCommand<Window> CancelCommand
        {
            get
            {
                if (_cancel == null)
                {
                    // Only closes the window; it restores no state, so edits already applied to
                    // the shown tree remain.
                    _cancel = new DelegateCommand<Window>((Window wins) =>
                    {
                        if (wins != null && wins is SettingView)
                        {
                            wins.Close();
                        }
                    });
                }
                return _cancel;
            }

        }


        DelegateCommand _clearFilterStrCommand;
        [CloneParameter()]
        [JsonIgnore]
        public DelegateCommand ClearFilterConditionsCommand
        {
            get
            {
                if (_clearFilterStrCommand == null)
                {
                    _clearFilterStrCommand = new DelegateCommand(() =>
                    {
                        // Clears the conditions of the cached entry. The following MsgStruct read
                        // copies only non-empty conditions, so the rebuilt tree shows every
                        // condition cleared.
                        if (TopicName != null && this.TopicName2DdsTopicMessage.ContainsKey(TopicName))
                        {
                            ClearFilterConditions(this.TopicName2DdsTopicMessage[TopicName].MsgDataInfo.SignalInMsgs);
                        }
                     


                        RaisePropertyChanged("MsgStruct");
                    });
                }
                return _clearFilterStrCommand;
            }

        }
        /// <summary>
        /// Writes the block's state into a new export model that ResourceService reads back by
        /// property name. Reading FilterMessageVariableItem may create the built-in variable, and
        /// reading TopicName may re-resolve a renamed topic.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            LastLoadDdsTopicMessages.Clear();
            var result = new DdsMsgFilterByTopicNameModel();

            base.ExportProperties(result);

            result.FilterMessageListVariableGuid = FilterMessageVariableItem?.Guid;
            // When a Guid is stored but cannot be resolved to a variable (for example before
            // LogicDesign is available), the raw Guid is kept. Otherwise the resolved variable's
            // Guid is exported, which is null when neither exists.
            if (SourceMessageListVariableGuid != ""&&SourceMessageVariableItem==null)
            {
                result.SourceMessageListVariableGuid = SourceMessageListVariableGuid;
            }
            else
            {
                result.SourceMessageListVariableGuid = SourceMessageVariableItem?.Guid;
            }


            result.TimeStampFilterStr = TimeStampFilterStr;
            result.TopicName = TopicName;

            // The exported topic carries the signal tree with its conditions, which the generated
            // code turns into checks.
            result.DdsTopicMessage = DdsTopicMessage;
            result.IsNeedDeCode = IsNeedDeCode;
            result.FilterTopicMegDataInfo = FilterTopicMegDataInfo;
            return result;
        }

        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var variableChangeList = base.GetVariableChangeList(Keys);

            // Adds the source variable's Guid only when it resolves to a variable with a non-empty
            // Guid.
            if (!string.IsNullOrEmpty(SourceMessageVariableItem?.Guid))
            {
                variableChangeList.Add(SourceMessageVariableItem?.Guid);
            }
            return variableChangeList;
        }
        public override string CheckError(string ErrorText = null)
        {
            this.ErrorText = "";
            // The second check overwrites the first message, so when both the topic and the
            // variable are missing only the variable message is reported.
            if (string.IsNullOrEmpty(TopicName))
            {
                this.ErrorText = "未选择主题";
            }

            if (string.IsNullOrEmpty(SourceMessageListVariableGuid)
                && SourceMessageVariableItem == null)
            {

                this.ErrorText = "未选择变量";

            }
            return base.CheckError(this.ErrorText);
        }

        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            // Index 0 of this list gives the element structure of the output variable; it is safe
            // to read because isBuiltIncomponent true always appends at least the structure built
            // by this class.
            List<StructureInfoModel> structureInfoModels = GetStructures(false, true);
            List<VariableInfoModel> variables = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            // The built-in output is an array whose items are structures, named through
            // GetVarNewName, which may return an empty name for a clone.
            if (isBuiltIncomponent)
            {
                variables.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(1),
                    VariableName = GetVarNewName("提取的消息列表"),
                    VariableValue = "",
                    VariableType = VariableType.Array,
                    ObjectDefineGuid = structureInfoModels[0].Guid,
                    ArrayItemType = VariableType.Structure,
                    Region = Region,
                    VariableSource = VariableSourceEnum.Built,
                    FatherId = FatherId,
                    Description = DisplayName,
                });
            }

            return variables;


        }
        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            // Builds the output item structure: four fixed header members, then the members of the
            // generated structure for the topic's root MsgDataInfo. The generated library
            // structures for the topic and the filter info are added as well.
            List<StructureInfoModel> Structures = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {

                StructureInfoModel structureInfoModel = new StructureInfoModel();
                structureInfoModel.Guid = NewInterneStructureGuid(1);
                structureInfoModel.StructureName = "提取指定主题的消息结构";
                structureInfoModel.Region = Region;
                structureInfoModel.VariableSource = VariableSourceEnum.Built;
                structureInfoModel.FatherId = FatherId;
                structureInfoModel.Description = DisplayName;
                structureInfoModel.MemberDefines = new List<VariableInfoModel>();

                // The four header members come first, and GetAllMemberStrFromStruct numbers
                // members by position, so this order sets the member names used in the generated
                // code.
                structureInfoModel.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "主题名",
                    VariableType = VariableType.Char8,
                  
                    Region = Region,
                    VariableSource = VariableSourceEnum.Built,
                    FatherId = FatherId,
                }
                );

                structureInfoModel.MemberDefines.Add(new VariableInfoModel
                {

                    Guid = IdHelper.NewGuid(),
                    VariableName = "时间戳",
                    VariableType = VariableType.Int32,

                    Region = Region,
                    VariableSource = VariableSourceEnum.Built,
                    FatherId = FatherId,
                }
                );

                structureInfoModel.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "时间",
                    VariableType = VariableType.Char8,
                   
                    Region = Region,
                    VariableSource = VariableSourceEnum.Built,
                    FatherId = FatherId,
                }
                );

                structureInfoModel.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "数据",
                    VariableType = VariableType.UInt8,
                    
                    Region = Region,
                    VariableSource = VariableSourceEnum.Built,
                    FatherId = FatherId,
                }
                );


                // Generates the structures for the topic and copies the members of the one whose
                // Guid matches the topic's MsgDataInfo, the root of the tree, into the outer
                // structure.
                foreach (var item in CodeGeneratorCoreHelper.GenStructureInfoModels(CodeGeneratorCoreHelper.MsgDataInfoConvertToSignalInMsg(DdsTopicMessage.MsgDataInfo)))
                {
                    if (item.Guid == DdsTopicMessage.MsgDataInfo.Guid)
                    {
                        structureInfoModel.MemberDefines.AddRange(item.MemberDefines);
                    }
                }

                Structures.Add(structureInfoModel);

                //这里是生成库结构
                if (DdsTopicMessage.MsgDataInfo.SignalInMsgs.Count > 0)
                {
                    Structures.AddRange(CodeGeneratorCoreHelper.GenStructureInfoModels(CodeGeneratorCoreHelper.MsgDataInfoConvertToSignalInMsg(DdsTopicMessage.MsgDataInfo)));
                }

                // FilterTopicMegDataInfo always holds the four header signals after a MsgStruct
                // build, so this branch runs once a topic has been shown.
                if (FilterTopicMegDataInfo.SignalInMsgs.Count > 0)
                {
                    Structures.AddRange(CodeGeneratorCoreHelper.GenStructureInfoModels(CodeGeneratorCoreHelper.MsgDataInfoConvertToSignalInMsg(FilterTopicMegDataInfo)));
                }


            }

            return Structures;


        }

        public string GetVarNewName(string name)
        {
            // A clone whose Guid is not in varNames gets an empty name, and its reserved name is
            // reset.
            if (isClone && !varNames.ContainsKey(Guid))
            {
                HistoryVarName = "";
                return "";
            }
            // The reservation is made once. The default literal is used whenever no variable holds
            // it, whatever name is passed. Otherwise the given name is used if free, or suffixed
            // with _1, _2 and so on; for example, with "X" and "X_1" taken the result is "X_2".
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                var suffix = 0;
                if (varNames.Where(x => x.Value == "提取的消息列表").Count() == 0)
                {
                    HistoryVarName = "提取的消息列表";
                    return "提取的消息列表";
                }
                if (!varNames.ContainsValue(name))
                {
                    // Turns a null name into an empty one.
                    name = name ?? "";
                }
                else
                {
                    var baseName = name;
                    while (varNames.ContainsValue(name))
                    {
                        suffix++;
                        name = string.Format("{0}_{1}", baseName, suffix);
                    }
                }
                HistoryVarName = name;
            }
            return HistoryVarName;
        }
        public override bool Search(string Keyword)
        {
            // Pure pass-throughs to the base class; this block adds no search or link rules of its
            // own.
            return base.Search(Keyword);
        }
        public override bool CheckLinkTarget(ILogicDesignItem item)
        {
            return base.CheckLinkTarget(item);
        }

        public override bool CheckPassiveLink(ILogicDesignItem item)
        {
            return base.CheckPassiveLink(item);
        }

        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var result = new List<ICodeResourceService>();
            var service = new ResourceService(DataModel);
            // Binary Message library imported under the alias that the generated code uses as its
            // module prefix for PrintData, Table, Row, Cell and the time parser.
            var libResourceModel = new LibResourceModel(LibTypeEnum.Binary, "Message", ImportTypeEnum.Normal, AssemblyName, "WINDHOVER_Message");

            // The standard copy module is needed because the generated code calls copy.deepcopy.
            service.LibResourceModels.Add(new LibResourceModel(LibTypeEnum.Normal, "copy", ImportTypeEnum.None, null, null));
            service.LibResourceModels.Add(libResourceModel);

            // Both libraries are also listed as dependencies, wrapped as Python library resources.
            service.DependentLibs.Add(new PythonLibResource(libResourceModel));
            service.DependentLibs.Add(new PythonLibResource(new LibResourceModel(LibTypeEnum.Normal, "copy", ImportTypeEnum.None, null, null)));

            result.Add(service);
            return result;
        }

        /// <summary>
        /// Builds the Python for one exported block: import code in the constructor, and the filter
        /// loop plus optional report in GetLogicCodeSnippet.
        /// </summary>
        public class ResourceService : IPyCodeResourceService, IDependencies
        {
            public string ImportCodeSnippet { get; set; }

            private DdsMsgFilterByTopicNameModel dataModel;

            public List<VariableInfoModel> InternalVariables { get; } = new List<VariableInfoModel>();

            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();
            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();

            public ResourceService(ElementModel DataModel)
            {
                // Rebuilds a typed model from the exported element by reading its properties by
                // name, so the names here must match those written by ExportProperties.
                dataModel = new DdsMsgFilterByTopicNameModel();
                dataModel.FilterMessageListVariableGuid = ObjHelper.GetProperty<string>(DataModel, "FilterMessageListVariableGuid");
                dataModel.SourceMessageListVariableGuid = ObjHelper.GetProperty<string>(DataModel, "SourceMessageListVariableGuid");
                dataModel.TimeStampFilterStr = ObjHelper.GetProperty<string>(DataModel, "TimeStampFilterStr");
                dataModel.TopicName = ObjHelper.GetProperty<string>(DataModel, "TopicName");
                dataModel.DdsTopicMessage = ObjHelper.GetProperty<DdsTopicMessage>(DataModel, "DdsTopicMessage");
                dataModel.IsNeedDeCode = ObjHelper.GetProperty<bool>(DataModel, "IsNeedDeCode");
                dataModel.Name = ObjHelper.GetProperty<string>(DataModel, "Name");
                dataModel.FilterTopicMegDataInfo = ObjHelper.GetProperty<MsgDataInfo>(DataModel, "FilterTopicMegDataInfo");
                dataModel.Guid = ObjHelper.GetProperty<string>(DataModel, "Guid");


                // Only a topic that has signals gets an ICD class definition and a module-level
                // instance built from it.
                if (dataModel.DdsTopicMessage.MsgDataInfo.SignalInMsgs.Count>0)
                {
                    ImportCodeSnippet += CodeGeneratorCoreHelper.GenMsgDataInfoDefineCode(dataModel.DdsTopicMessage.MsgDataInfo) + "\r\n";
                    ImportCodeSnippet += CodeGeneratorCoreHelper.GetIcdVarName(dataModel.DdsTopicMessage.MsgDataInfo.Guid)
                        + " = " + CodeGeneratorCoreHelper.GetClassName(dataModel.DdsTopicMessage.MsgDataInfo.Guid) + "()\r\n";
                }
            }
           

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code management service, the model carries only Guid and Name and no
                // code.
                if (varManageService == null)
                {
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name);
                }
                else
                {
                    // The logic snippet is indented at level 0, so the snippet itself sets all
                    // nesting.
                    string result = varManageService.Indent(GetLogicCodeSnippet(varManageService), 0);
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, result);
                }
            }
            /// <summary>
            /// Walks the signal tree alongside its structure and returns one PrintData for each
            /// leaf with a condition. Member paths follow member positions, and groups descend into
            /// the structure whose Guid equals the group signal's Guid. PrintData does not override
            /// equality, so Union acts here as plain concatenation.
            /// </summary>
            List<PrintData> GetFilterConditionDic(List<SignalInMsg> signalInMsgs, StructureInfoModel structureInfoModel, string pyPrefixName, List<StructureInfoModel> allStructureInfoModels)
            {

                List<PrintData> result = new List<PrintData>();

                foreach (var signal in signalInMsgs)
                {
                    if (signal.SignalInMsgs.Count > 0)
                    {

                        // For groups the path grows by the member name found at the group's
                        // position in the current structure; groups with no matching child
                        // structure are skipped.
                        var memberStr = pyPrefixName + "." + GetRealMemberStrInObjectDefine(structureInfoModel, signal.Name);
                        var childStructure = allStructureInfoModels.Where(x => x.Guid == signal.Guid).FirstOrDefault();

                        if (childStructure != null)
                        {
                            result = result.Union(GetFilterConditionDic(signal.SignalInMsgs, childStructure, memberStr, allStructureInfoModels)).ToList();

                        }
                    }
                    else
                    {
                        // A leaf is reported only when it has a condition and a structure to
                        // resolve its member name.
                        if (signal.FilterCondition != "" && structureInfoModel != null)
                        {
                            var Variable = pyPrefixName + "." + GetRealMemberStrInObjectDefine(structureInfoModel, signal.Name);
                            var Expression = signal.FilterCondition;

                            string Explain = "";
                            // Every "==" is removed to get the shown expected value; for example,
                            // "==3" becomes "3", while ">5" stays ">5".
                            string expectedValue = Expression.Replace("==", "");

                            // For enumerated signals, a whole-number expected value is replaced in
                            // the explanation by its listed meaning, when one is listed.
                            if (signal.EnumMeannings.Any())
                            {
                                if (int.TryParse(expectedValue, out int enumValue))
                                {
                                    enumValue = int.Parse(expectedValue);
                                    var item = signal.EnumMeannings.FirstOrDefault(i => i.Enum == enumValue);
                                    if (item != null)
                                    {
                                        Explain = item.Meanning;
                                    }
                                }

                               
                            }

                            // Looks only at the topic's top-level signals, for a signal whose Guid
                            // equals the current structure's Guid.
                            var parentSignal = dataModel.DdsTopicMessage.MsgDataInfo.SignalInMsgs.FirstOrDefault(i => i.Guid == structureInfoModel.Guid);

                            string offset = "";
                            int wordOffset = 0;
                            string dataBits = "";

                            if (parentSignal!=null&&parentSignal.EncodingMode==EncodingMode.DataArray)
                            {
                                // For array-coded parents the word offset comes from the parent's
                                // StartBit, not the signal's. Worked example: StartBit 31 gives
                                // 31/16 = 1, shown as "0001".
                                wordOffset = parentSignal.StartBit / 16;
                                offset = wordOffset.ToString("0000");

                                // Here the bit numbers are the signal's own StartBit. For example,
                                // StartBit 3 with BitLength 3 under a parent at StartBit 31 gives
                                // "0001-bit3~5", and a one-bit signal gives "0001-bit3".
                                dataBits = signal.BitLength == 1 ? string.Format("{0}-bit{1}", offset, signal.StartBit) : string.Format("{0}-bit{1}~{2}", offset, signal.StartBit, signal.StartBit + signal.BitLength - 1);
                            }
                            else
                            {
                                // The word offset is StartBit/16, so bits 0 to 15 count as word 0.
                                wordOffset = signal.StartBit / 16;
                                offset = wordOffset.ToString("0000");


                                // The bit position is taken inside the 16-bit word. Worked
                                // example: StartBit 20 gives word 1 and position 20-16 = 4.
                                var startLocation =signal.StartBit - wordOffset * 16;

                                // The one-bit form differs from the range form. For example,
                                // StartBit 20 with BitLength 1 gives "0001-4bit", and with
                                // BitLength 4 it gives "0001-bit4~7".
                                dataBits = signal.BitLength == 1 ? string.Format("{0}-{1}bit", offset, startLocation) : string.Format("{0}-bit{1}~{2}", offset, startLocation, startLocation + signal.BitLength - 1);
                            }

                            result.Add(new PrintData()
                            {
                                Variable = Variable,
                                Expression = Expression,
                                Name = signal.Name,
                                DataBits = dataBits,
                                ExpectedValue = expectedValue,
                                Explain = Explain,
                            });

                        }
                    }
                }

                return result;
            }
            /// <summary>
            /// Pairs members by their flattened name path. Each key found both in the structure and
            /// in the signal tree becomes one assignment "prefix target.path = source.path",
            /// emitted in structure member order.
            /// </summary>
            private string GenVariableCopyCode_icd(string srcVariableName, string targetVariableName, List<SignalInMsg> signalInMsgs ,StructureInfoModel structureInfoModel, string prefix, List<StructureInfoModel> allStructureInfoModels)
            {
                string retval = "";

                // Both dictionaries use empty prefixes so their keys line up, since names from
                // both sides are joined without separators.
                Dictionary<string, string> signalMembers = GetAllMemberStrFromStruct(structureInfoModel, "", "", allStructureInfoModels);
                Dictionary<string, string> variableMembers = GetAllMemberStrFromSingles(signalInMsgs, "", "", allStructureInfoModels);

                foreach (var item in signalMembers)
                {
                    if (variableMembers.ContainsKey(item.Key))
                    {
                        retval += prefix + targetVariableName + "." + item.Value + " = " + srcVariableName + "." + variableMembers[item.Key] + "\n";
                    }
                }

                return retval;
            }

            /// <summary>
            /// Maps each leaf's concatenated member names to its attribute path. The attribute name
            /// comes from the member's position through GetObjectMemberName. For example, a leaf
            /// "a" at position 0 and a structure "g" at position 1 holding leaf "b" give the keys
            /// "a" and "gb", the second mapped to the name for position 1, a dot, then the name for
            /// position 0.
            /// </summary>
            public static Dictionary<string, string> GetAllMemberStrFromStruct(StructureInfoModel structureInfoModel, string memberNamePrefix, string pyPrefixName, List<StructureInfoModel> allStructureInfoModels)
            {
                Dictionary<string, string> retval = new Dictionary<string, string>();

                int j = 0;

                foreach (VariableInfoModel item in structureInfoModel.MemberDefines)
                {
                    if (item.VariableType == VariableType.Structure)
                    {
                        Dictionary<string, string> tmp = new Dictionary<string, string>();
                        // Nested structures are found by the member's Guid in the full structure
                        // list.
                        var children= allStructureInfoModels.Where(x=>x.Guid==item.Guid).FirstOrDefault();
                        if (pyPrefixName == "")
                        {
                            tmp = GetAllMemberStrFromStruct(children, memberNamePrefix + item.VariableName, pyPrefixName + CodeGeneratorCoreHelper.GetObjectMemberName(j) + ".", allStructureInfoModels);
                        }
                        else
                        {
                            tmp = GetAllMemberStrFromStruct(children, memberNamePrefix + item.VariableName, pyPrefixName + CodeGeneratorCoreHelper.GetObjectMemberName(j) + ".", allStructureInfoModels);
                        }

                        // Concat followed by ToDictionary throws when two paths produce the same
                        // key.
                        retval = retval.Concat(tmp).ToDictionary(k => k.Key, v => v.Value);
                    }
                    else
                    {
                        if (pyPrefixName == "")
                        {
                            retval[memberNamePrefix + item.VariableName] = pyPrefixName + CodeGeneratorCoreHelper.GetObjectMemberName(j);
                        }
                        else
                        {
                            retval[memberNamePrefix + item.VariableName] = pyPrefixName + CodeGeneratorCoreHelper.GetObjectMemberName(j);
                        }
                    }
                    // The position counter advances for structure and leaf members alike, so
                    // numbering matches member order.
                    j++;
                }

                return retval;
            }


            /// <summary>
            /// Same flattening as GetAllMemberStrFromStruct, but over the signal tree: any signal
            /// with children counts as a group, and names come from Signal.Name.
            /// </summary>
            public static Dictionary<string, string> GetAllMemberStrFromSingles(List<SignalInMsg> signalInMsgs, string memberNamePrefix, string pyPrefixName, List<StructureInfoModel> allStructureInfoModels)
            {
                Dictionary<string, string> retval = new Dictionary<string, string>();

                int j = 0;

                foreach (var item in signalInMsgs)
                {
                    if (item.SignalInMsgs.Count > 0)
                    {
                        Dictionary<string, string> tmp = new Dictionary<string, string>();

                        if (pyPrefixName == "")
                        {
                            tmp = GetAllMemberStrFromSingles(item.SignalInMsgs, memberNamePrefix + item.Name, pyPrefixName + CodeGeneratorCoreHelper.GetObjectMemberName(j) + ".", allStructureInfoModels);
                        }
                        else
                        {
                            tmp = GetAllMemberStrFromSingles(item.SignalInMsgs, memberNamePrefix + item.Name, pyPrefixName + CodeGeneratorCoreHelper.GetObjectMemberName(j) + ".", allStructureInfoModels);
                        }

                        retval = retval.Concat(tmp).ToDictionary(k => k.Key, v => v.Value);
                    }
                    else
                    {
                        if (pyPrefixName == "")
                        {
                            retval[memberNamePrefix + item.Name] = pyPrefixName + CodeGeneratorCoreHelper.GetObjectMemberName(j);
                        }
                        else
                        {
                            retval[memberNamePrefix + item.Name] = pyPrefixName + CodeGeneratorCoreHelper.GetObjectMemberName(j);
                        }
                    }
                    j++;
                }

                return retval;
            }

            /// <summary>
            /// Returns the generated member name for the position of the first member with this
            /// name, or "" when none has it, which leaves a path ending in a dot.
            /// </summary>
            string GetRealMemberStrInObjectDefine(StructureInfoModel objectDefine, string memberStr)
            {
                string strInMemberDefine = "";
                int j = 0;
                foreach (var item in objectDefine.MemberDefines)
                {
                    if (item.VariableName == memberStr)
                    {
                        strInMemberDefine = CodeGeneratorCoreHelper.GetObjectMemberName(j);
                        break;
                    }
                    j++;
                }
                return strInMemberDefine;
            }
       

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                // Returns the text built in the constructor; it stays null when the topic has no
                // signals.
                return ImportCodeSnippet;
            }

            /// <summary>
            /// One reported condition. Its fields are written into the generated PrintData objects
            /// and into the mismatch messages.
            /// </summary>
            private class PrintData
            {
                public string Variable { get; set; }
                public string Expression { get; set; }
                public string Name { get; set; }
                public string DataBits { get; set; }
                public string ExpectedValue { get; set; }
                public string Explain { get; set; }
            }

            /// <summary>
            /// Emits Python that empties the output list and loops over the source list. Items
            /// whose topic name and optional timestamp test match are appended, raw or decoded and
            /// checked. A message is sent when no item matched, each condition is checked against
            /// the last decoded message, and with decoding on a report table is sent.
            /// </summary>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                string tabSig = CodeSnippetSpaceStringHelper.tabSig;
                string result = "";
                // Name of the working instance for one decode; it contains the topic's MsgDataInfo
                // Guid.
                string TmpVarName = "TmpVar_" + dataModel.DdsTopicMessage.MsgDataInfo.Guid;
                string SrcMessageList = varManageService.GetVarName(dataModel.SourceMessageListVariableGuid);
                string FilterMessage = varManageService.GetVarName(dataModel.FilterMessageListVariableGuid);

                string reportCode = "";
                string isOKPartCode = "";
                // Fixed attribute names of source items and of the decoded object, holding the
                // four header fields in the order that GetStructures adds them.
                string topicName = "s_0001";
                string timeStamp = "s_0002";
                string time = "s_0003";
                string dataName = "s_0004";

                string notMatchCode = "";

                string printStr = "printStr";
                string printNoMatchStr = "printNoMatchStr";
                string decodeDataClassName = "";
                string logicCodeSnippet = "";
                string timeCondition = "";
                // An empty filter string adds no timestamp test, so only the topic name is
                // compared.
                if (dataModel.TimeStampFilterStr != "")
                {
                    timeCondition = "and (item." + timeStamp + dataModel.TimeStampFilterStr + ")";
                }

                List<PrintData> PrintDatas = new List<PrintData>();
                List<PrintData> AllPrintDatas = new List<PrintData>();

                if (!dataModel.IsNeedDeCode)
                {
                    // Without decoding, a matching item is appended to the output list as it is,
                    // and no conditions are checked.
                    isOKPartCode = tabSig + tabSig + FilterMessage + ".append(item)";
                }
                else
                {
                    // The decoded item class and the output item structure both come from the
                    // filter variable, whose ObjectDefineGuid names that structure; the last
                    // matching structure wins.
                    decodeDataClassName = varManageService.GetObjectClassName(dataModel.FilterTopicMegDataInfo.Guid);
                    var filterVariable = varManageService.GetAllVariableInfoModels().Where(x => x.Guid == dataModel.FilterMessageListVariableGuid).FirstOrDefault();
                    StructureInfoModel objectDefine = new StructureInfoModel();

                    foreach (var structure in varManageService.GetAllStructureInfoModels())
                    {
                        if (structure.Guid == filterVariable.ObjectDefineGuid)
                        {
                            objectDefine = structure;
                        }
                    }

                    // Built twice with different prefixes: paths prefixed with "parseData" go into
                    // the filter test, while paths starting with a bare dot are appended to
                    // NotMatchFilterConditionData in the mismatch checks.
                    PrintDatas = GetFilterConditionDic(dataModel.DdsTopicMessage.MsgDataInfo.SignalInMsgs, objectDefine, "parseData", varManageService.GetAllStructureInfoModels());

                    AllPrintDatas = GetFilterConditionDic(dataModel.DdsTopicMessage.MsgDataInfo.SignalInMsgs, objectDefine, "", varManageService.GetAllStructureInfoModels());

                    string conditions = "";

                    if (PrintDatas.Count == 0)
                    {
                        // With no conditions every decoded match passes.
                        conditions = tabSig + tabSig + "if(True):";
                    }
                    else
                    {
                        string conditionStr = "";
                        string[] split = new string[] { "and", "or" };

                        foreach (var item in AllPrintDatas)
                        {
                            // Each condition becomes a top-level check on the last decoded
                            // message. For example, path ".s_0005" with "==3" gives
                            // "if((NotMatchFilterConditionData.s_0005==3) is False):", followed by
                            // a print and a sent message naming the topic, code, data name and
                            // bits.
                            notMatchCode += "if((NotMatchFilterConditionData" + item.Variable + item.Expression + ") is False):" + "\r\n";

                            notMatchCode += tabSig + "printNoMatchStr = (\"主题：" + dataModel.TopicName + " 消息号：" + dataModel.DdsTopicMessage.BlockCode;
                            notMatchCode += " 数据名：" + item.Name + " 数据位：" + item.DataBits + "的" + "\"" + "+ \"==" + item.ExpectedValue + "条件不通过\")" + "\r\n";

                            notMatchCode += tabSig + "print (printNoMatchStr.decode('utf-8').encode('gbk'))\r\n";

                            notMatchCode += tabSig + varManageService.GetSendExecutorMessageFunctionCode(0, dataModel.Name, dataModel.Name, 0, dataModel.Guid, printNoMatchStr, "'Info'")
                                + "\r\n";
                        }

                        foreach (var item in PrintDatas)
                        {
                            // An item counts as last when its Variable equals the last item's
                            // Variable, and the last item gets no trailing connector.
                            if (item.Variable == PrintDatas.Last().Variable)
                            {
                                // An expression containing "(" is wrapped whole in parentheses,
                                // because the parentheses are removed from the text before it is
                                // split.
                                if (item.Expression.IndexOf("(") > -1)
                                {
                                    conditionStr += "(";
                                }

                                int operatorOffset = 0;
                                // At most the first three characters are compared, so a shorter
                                // expression such as "<5" is read whole.
                                if (split.Contains(item.Expression.Substring(0, Math.Min(3, item.Expression.Length)).Trim()))
                                {
                                    // A leading "and" or "or" is kept as operators[0], so the
                                    // offset skips it when choosing the word between operands.
                                    operatorOffset = 1;
                                }

                                var plainExpression = item.Expression.Replace("(", "").Replace(")", "");
                                var operands = plainExpression.Split(split, StringSplitOptions.RemoveEmptyEntries);
                                // Splitting the text on its own operand pieces leaves only the
                                // connecting words, in order. operators[i] is therefore the
                                // operator that follows piece i.
                                var operators = plainExpression.Split(operands, StringSplitOptions.RemoveEmptyEntries);
                                int operandIndex = 0;
                                // Each operand gets the variable path in front. For example, ">1
                                // and <5" on path "parseData.s_0005" splits into ">1 " and " <5"
                                // with "and" between them, and gives "parseData.s_0005>1  and
                                // parseData.s_0005 <5".
                                foreach (var operand in operands)
                                {
                                    if (operands.Length - 1 == operandIndex)
                                    {
                                        conditionStr = conditionStr + item.Variable + operand;
                                    }
                                    else
                                    {
                                        conditionStr = conditionStr + item.Variable + operand + " " + operators[operandIndex + operatorOffset] + " ";
                                    }
                                    operandIndex++;
                                }

                                if (item.Expression.IndexOf("(") > -1)
                                {
                                    conditionStr += ")";
                                }

                            }
                            else
                            {
                                if (item.Expression.IndexOf("(") > -1)
                                {
                                    conditionStr += "(";
                                }

                                int operatorOffset = 0;
                                string connector = "";
                                // The connector after a non-last item comes from that item's own
                                // leading word: "and" gives " and ", "or" gives " or ", and no
                                // leading word gives " and ".
                                if (split.Contains(item.Expression.Substring(0, Math.Min(3, item.Expression.Length)).Trim()))
                                {
                                    operatorOffset = 1;
                                    if (item.Expression.Substring(0, 3) == "and")
                                    {
                                        connector = " and ";
                                    }
                                    else
                                    {
                                        connector += " or ";
                                    }
                                }
                                else
                                {
                                    connector += " and ";
                                }
                                var plainExpression = item.Expression.Replace("(", "").Replace(")", "");
                                var operands = plainExpression.Split(split, StringSplitOptions.RemoveEmptyEntries);
                                var operators = plainExpression.Split(operands, StringSplitOptions.RemoveEmptyEntries);
                                int operandIndex = 0;
                                foreach (var operand in operands)
                                {


                                    if (operands.Length - 1 == operandIndex)
                                    {
                                        conditionStr = conditionStr + item.Variable + operand;
                                    }
                                    else
                                    {
                                        conditionStr = conditionStr + item.Variable + operand + " " + operators[operandIndex + operatorOffset] + " ";
                                    }

                                    operandIndex++;
                                }

                                if (item.Expression.IndexOf("(") > -1)
                                {
                                    conditionStr += ")";
                                }

                                // The connector follows this item, linking it to the next one.
                                conditionStr += connector;

                            }

                            // Rebuilt on every pass; the value from the last pass, holding every
                            // piece, is the one used.
                            conditions = tabSig + tabSig + "if(" + conditionStr + "):";
                        }



                    }




                    // Report code is built only when decoding is on and at least one condition
                    // exists. Its first line has no indent because it is placed after a tab in the
                    // snippet below.
                    if (dataModel.IsNeedDeCode && PrintDatas.Any())
                    {
                        reportCode += "GetFilterConditionDicCode=[]" + "\r\n";
                        foreach (var item in PrintDatas)
                        {

                            reportCode += tabSig + "PrintData=WINDHOVER_Message.PrintData()" + "\r\n";

                            reportCode += tabSig + "PrintData.Variable = " + "\"" + item.Variable + "\"" + "\r\n";
                            reportCode += tabSig + "PrintData.Expression= " + "\"" + item.Expression + "\"" + "\r\n";
                            reportCode += tabSig + "PrintData.Name= " + "\"" + item.Name + "\"" + "\r\n";
                            reportCode += tabSig + "PrintData.DataBits= " + "\"" + item.DataBits + "\"" + "\r\n";

                            reportCode += tabSig + "PrintData.ExpectedValue= " + "\"" + item.ExpectedValue + "\"" + "\r\n";
                            reportCode += tabSig + "PrintData.Explain= " + "\"" + item.Explain + "\"" + "\r\n";

                            reportCode += tabSig + "GetFilterConditionDicCode.append(PrintData)" + "\r\n";
                        }

                        // The table has seven columns: a header row, then one row per condition.
                        // Only the first row carries the time, parsed from the first output item's
                        // timestamp, and the message code; every row writes the same fixed result
                        // text.
                        reportCode += tabSig + "index = 0" + "\r\n";
                        reportCode += tabSig + "Colums = 7"+"\r\n";

                        reportCode += tabSig + "Table = WINDHOVER_Message.Table()"+"\r\n";
                        reportCode += tabSig + "Table.Description = '提取指定主题消息'"+"\r\n";
                        reportCode += tabSig + "TableHead = WINDHOVER_Message.Row()"+"\r\n";

                        reportCode += tabSig + "for Col in range(Colums): "+"\r\n";
                        reportCode += tabSig + tabSig + "Table.ColWidths.append(50)"+"\r\n";
                        reportCode += tabSig + tabSig + "Cell =  WINDHOVER_Message.Cell()"+"\r\n";
                        reportCode += tabSig + tabSig + "TableHead.Cells.append(Cell)"+"\r\n";

                        reportCode += tabSig + "TableHead.Cells[0].Content= " + "\"" + "时间" + "\" "+"\r\n";
                        reportCode += tabSig + "TableHead.Cells[1].Content= " + "\"" + "消息名称" + "\" "+"\r\n";
                        reportCode += tabSig + "TableHead.Cells[2].Content= " + "\"" + "数据位" + "\" "+"\r\n";
                        reportCode += tabSig + "TableHead.Cells[3].Content= " + "\"" + "数据名称" + "\" "+"\r\n";

                        reportCode += tabSig + "TableHead.Cells[4].Content= " + "\"" + "期望值" + "\" "+"\r\n";
                        reportCode += tabSig + "TableHead.Cells[5].Content= " + "\"" + "实际解析值" + "\" "+"\r\n";
                        reportCode += tabSig + "TableHead.Cells[6].Content= " + "\"" + "结果" + "\" "+"\r\n";

                        reportCode += tabSig + "Table.MultiRow.append(TableHead)"+"\r\n";

                        reportCode += tabSig + "for printData in  GetFilterConditionDicCode:"+"\r\n";
                        reportCode += tabSig + tabSig + "row = WINDHOVER_Message.Row()"+"\r\n";

                        reportCode += tabSig + tabSig + "for Col in range(Colums): "+"\r\n";
                        reportCode += tabSig + tabSig + tabSig + "Cell =  WINDHOVER_Message.Cell()"+"\r\n";
                        reportCode += tabSig + tabSig + tabSig + "row.Cells.append(Cell)"+"\r\n";


                        reportCode += tabSig + tabSig + "if(index is 0):"+"\r\n";

                        reportCode += tabSig + tabSig + tabSig + "row.Cells[0].Content = WINDHOVER_Message.ParseIrigTime(" + FilterMessage + "[0].s_0002)"+"\r\n";
                        reportCode += tabSig + tabSig + tabSig + "row.Cells[1].Content = " + "\"" + dataModel.DdsTopicMessage.BlockCode + "\""+"\r\n";
                        reportCode += tabSig + tabSig + tabSig + "row.Cells[2].Content = printData.DataBits"+"\r\n";
                        reportCode += tabSig + tabSig + tabSig + "row.Cells[3].Content = printData.Name"+"\r\n";
                        reportCode += tabSig + tabSig + tabSig + "row.Cells[4].Content = printData.ExpectedValue"+"\r\n";
                        // Column 5 is filled from the expected value and its explanation joined by
                        // a comma.
                        reportCode += tabSig + tabSig + tabSig + "row.Cells[5].Content = printData.ExpectedValue+','+printData.Explain"+"\r\n";
                        reportCode += tabSig + tabSig + tabSig + "row.Cells[6].Content = " + "\"" + "正确" + "\""+"\r\n";

                        reportCode += tabSig + tabSig + "else:"+"\r\n";

                        reportCode += tabSig + tabSig + tabSig + "row.Cells[0].Content = " + "\"" + "" + "\""+"\r\n";
                        reportCode += tabSig + tabSig + tabSig + "row.Cells[1].Content = " + "\"" + "" + "\""+"\r\n";
                        reportCode += tabSig + tabSig + tabSig + "row.Cells[2].Content = printData.DataBits"+"\r\n";
                        reportCode += tabSig + tabSig + tabSig + "row.Cells[3].Content = printData.Name"+"\r\n";
                        reportCode += tabSig + tabSig + tabSig + "row.Cells[4].Content = printData.ExpectedValue"+"\r\n";
                        reportCode += tabSig + tabSig + tabSig + "row.Cells[5].Content = printData.ExpectedValue+','+printData.Explain"+"\r\n";
                        reportCode += tabSig + tabSig + tabSig + "row.Cells[6].Content = " + "\"" + "正确" + "\""+"\r\n";

                        reportCode += tabSig + tabSig + "index = index + 1"+"\r\n";

                        reportCode += tabSig + tabSig + "Table.MultiRow.append(row)"+"\r\n";

                        // The table is serialized with the library's encoder and sent through
                        // printInfo with the Name, Type and Guid variables set at the start of the
                        // snippet.
                        reportCode += tabSig + "JsonData = json.dumps(Table, ensure_ascii=False, cls=WINDHOVER_Message.DataEncoder)"+"\r\n";
                        reportCode += tabSig + "printInfo('0',Name,Type,'2',Guid,JsonData,'Info')"+"\r\n";



                    }



                    // Decoded path: a fresh instance of the filter class receives the four header
                    // fields. The payload is padded with zero bytes to the ICD instance's length
                    // and unpacked, and the decoded members are copied across. The item is
                    // appended only when the condition test passes. For example, a length of 8 and
                    // a 5-byte payload add three zero bytes, and a longer payload is cut to its
                    // first 8.
                    isOKPartCode = "\r\n" + tabSig + tabSig + "parseData = copy.deepcopy(" + decodeDataClassName + "())\r\n" +"\r\n"
                     + tabSig + tabSig + "parseData." + topicName + " = " + "item." + topicName + "\r\n" + tabSig + tabSig + "parseData." + timeStamp + " = " + "item." + timeStamp +
                     "\r\n" + tabSig + tabSig + "parseData." + time + " = " + "item." + time + "\r\n" + tabSig + tabSig + "parseData." + dataName + " = " + "item." + dataName + "\r\n" +
                     tabSig + tabSig + TmpVarName + "= copy.deepcopy("+varManageService.GetIcdVarName(dataModel.DdsTopicMessage.MsgDataInfo.Guid)+")" +"\r\n" +
                     tabSig + tabSig + "Tmplen = len(" + TmpVarName + ") - len(item." + dataName + ")"+"\r\n" +
                     tabSig + tabSig+"if(Tmplen > 0):"+"\r\n" +
                     tabSig + tabSig + tabSig+"for num in range(Tmplen):"+"\r\n" +
                     tabSig + tabSig + tabSig + tabSig + "item." + dataName + "=item." + dataName + "+b'\\x00'"+"\r\n" +
                     tabSig + tabSig + TmpVarName + ".unpack(item." + dataName + "[0:len(" + TmpVarName + ")])" +"\r\n"+
                     GenVariableCopyCode_icd(TmpVarName, "parseData", dataModel.DdsTopicMessage.MsgDataInfo.SignalInMsgs, objectDefine, tabSig + tabSig, varManageService.GetAllStructureInfoModels()) +
                     "\r\n" + conditions+"\r\n"+
                     tabSig + tabSig+tabSig + FilterMessage + ".append(parseData)"+"\r\n" +
                     tabSig + tabSig+tabSig + "NotMatchFilterConditionData = copy.deepcopy(parseData)" + "\r\n" +
                     tabSig + tabSig+ "else:" + "\r\n"+
                     tabSig + tabSig+tabSig + "NotMatchFilterConditionData = copy.deepcopy(parseData)";
                }

                // Top-level skeleton: output list, metadata variables and the topic-match flag,
                // then the loop over the source list, the no-match message, and the mismatch
                // checks. NotMatchFilterConditionData is reassigned on both branches of the test,
                // so the checks after the loop see the last decoded message.
                logicCodeSnippet = "\r\n" + FilterMessage+"=[]"+ "\r\n" +
                    "Name = " + "\"" + dataModel.Name + "\"" + "\r\n" +
                    "Type = " + "\"" + dataModel.Name + "\"" + "\r\n" +
                    "Guid = " + "\"" + dataModel.Guid + "\"" + "\r\n" +
                    "IsNotMatchFilterConditionList = []" + "\r\n" +
                    "isTopicMatch = False" + "\r\n" +
                    "NotMatchFilterConditionData = copy.deepcopy(" + decodeDataClassName + "())" + "\r\n" +
                    "for item in " + SrcMessageList + ":" + "\r\n" +
                    tabSig + "if(item." + topicName + " == " + "\"" + dataModel.TopicName + "\" " + timeCondition + "):" + "\r\n" +
                    tabSig + tabSig + "isTopicMatch = True" + "\r\n" +
                    isOKPartCode + "\r\n" +
                    "if(isTopicMatch is False):" + "\r\n" +
                    tabSig + "printStr = (\"提取的消息列表中 没获取到" + dataModel.DdsTopicMessage.TopicName
                    + " " + dataModel.DdsTopicMessage.BlockCode + "主题\") " + "\r\n" +
                    tabSig + "print (printStr.decode('utf-8').encode('gbk'))" + "\r\n" +
                    tabSig + varManageService.GetSendExecutorMessageFunctionCode(0, dataModel.Name, dataModel.Name, 0, dataModel.Guid, printStr, "'Info'") + "\r\n" +

                    notMatchCode + "\r\n";

                // The report table is only emitted when decoding is on and at least one condition
                // exists, which matches the condition used when building reportCode.
                if (dataModel.IsNeedDeCode && PrintDatas.Any())
                {
                    // The Python string holds \n escapes, written doubled in C#, so the sent text
                    // spans two lines.
                    string introduction = "'组件类型:" + dataModel.Name + "\\n"+ "备注:提取" + dataModel.TopicName + "主题消息" + "\\n'";
                  

         
                    // The report runs only when at least one item was appended, since its first
                    // row reads the first output item.
                    logicCodeSnippet += "\r\n" + "if(len(" + FilterMessage + ")>0):" + "\r\n" + tabSig
                        + varManageService.GetSendExecutorMessageFunctionCode(0, dataModel.Name, dataModel.Name, 0, dataModel.Guid, introduction, "'Info'") + "\r\n" + tabSig + reportCode;

                }



                result = logicCodeSnippet;
                return result;

            }
        }
    }
}
