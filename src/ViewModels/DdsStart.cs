/*
 * Lets the user pick which topics of a linked DDS controller this start component handles, then
 * exports that choice for code generation. openSetting fetches the controller's MsgDds list
 * through GetAttribute("sendMsgs"), rebuilds TopicDic (topic name to message guid), and carries
 * the previous selection over, matching by name or else by message guid. It then builds one row
 * per topic into AllFilterConiditionsList, and DisplayFilterConiditionsChange narrows these rows
 * by search text and filter type. OkCommand turns the ticked rows into SeleteTopicNameList and
 * selectMsgDir, and ExportProperties adds each selected topic's block code into a DdsStartModel.
 * ResourceService rebuilds that model for code generation, and RefreshNotification reruns
 * openSetting when the linked controller changes.
 */
using SelviRa.Core.Helpers;
using SelviRa.Model.ExportModel.ControllerComponents.DdsController;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.DDSComponents.ViewModels
{
    public partial class DdsStart : InvokableBase
    {
        const string TemplateUri = @"pack://application:,,,/SelviRa.DDSComponents;component/Resource/Styles/DDSComponentsStyles.xaml";
        ILogicDesignItem fatherController;
        /// <summary>
        /// Static, so the resource dictionary is loaded once for the type, and every instance looks
        /// its templates up by key from it.
        /// </summary>
        static ResourceDictionary templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };


        [JsonIgnore]
        List<Model.InnerModel.ControllerMsgModels.DdsTopicMessage> LoadDdsTopicMessages = new List<Model.InnerModel.ControllerMsgModels.DdsTopicMessage>();
        [JsonIgnore]
        public List<Model.InnerModel.ControllerMsgModels.MsgDds> sendMsgs = new List<Model.InnerModel.ControllerMsgModels.MsgDds>();

        /// <summary>
        /// Used as a set of message guids, so key and value are the same; OkCommand rebuilds it and
        /// GetAttribute("selectMsgDir") hands it out.
        /// </summary>
        public Dictionary<string, string> selectMsgDir = new Dictionary<string, string>();// <报文guid,报文guid>
        public Dictionary<string, string> TopicsBlockCodeDic = new Dictionary<string, string>();// <Topic名称,控制器消息类型获取的代码>
        LoadDdsTopicHelper loadFileTool = new LoadDdsTopicHelper();
        /// <summary>
        /// Not JSON-ignored, so the selection is saved; openSetting rewrites it in place and
        /// OkCommand replaces it with a new list.
        /// </summary>
        public List<string> SeleteTopicNameList = new List<string>(); // 存放选择的Topic名字

        public string InititalInfo;



        /// <summary>
        /// The as casts give null for an entry that is not a ControlTemplate.
        /// </summary>
        public DdsStart()
        {

            //组件模板
            ViewTemplate = templateDic["DdsStartViewTemplate"] as ControlTemplate;
            //设置模版
            SettingTemplate = templateDic["DdsStartSettingTemplate"] as ControlTemplate;

            //样式
            ComponentStyle = ComponentViewStyle.Blue;
            //是否能改变大小
            IsResize = false;

        }




        private string _topicName;
        public string TopicName
        {
            get => _topicName; set
            {
                if (value != _topicName)
                {
                    SetProperty(ref _topicName, value);

                }
            }
        }


        /// <summary>
        /// Starts empty so the first filter pass matches every topic.
        /// </summary>
        private string _searchStr = "";
        public string SearchStr
        {
            get => _searchStr; set
            {
                if (value != _searchStr)
                {
                    SetProperty(ref _searchStr, value);
                    // Any change to the search text or the filter type rebuilds the visible rows
                    // from the full list.
                    DisplayFilterConiditionsChange();
                }
            }

        }


        private int _filterTypeIndex;
        public int FilterTypeIndex
        {
            get => _filterTypeIndex; set
            {
                if (value != _filterTypeIndex)
                {
                    SetProperty(ref _filterTypeIndex, value);

                    DisplayFilterConiditionsChange();

                }
            }
        }

        /// <summary>
        /// Raised only for the length of the loop in IsAllTopicCheckCommand that pushes the all-box
        /// state onto each row.
        /// </summary>
        public bool IsAllTopicCheckedClick = false;

        private bool _isAllTopicChecked;
        public bool IsAllTopicChecked
        {
            get => _isAllTopicChecked; set
            {
                if (value != _isAllTopicChecked)
                {
                    SetProperty(ref _isAllTopicChecked, value);
                }
            }
        }




        /// <summary>
        /// 设置显示用
        /// </summary>
        private void DisplayFilterConiditionsChange()
        {

            // Returns before openSetting has built the full list, leaving the visible rows as they
            // were.
            if (AllFilterConiditionsList == null)
            {
                return;
            }

            DisplayFilterConiditions.Clear();


            foreach (var cond in AllFilterConiditionsList)
            {

                // Case-insensitive substring match: a search for "imu" keeps "ImuData". Filter
                // index 0 keeps all rows, 1 only ticked rows, 2 only unticked rows; any other
                // index shows nothing.
                if (SearchStr == "" || cond.TopicName.ToLower().Contains(_searchStr.ToLower()))
                {
                    if (FilterTypeIndex == 0) // 选中全部
                    {
                        DisplayFilterConiditions.Add(cond);

                    }
                    else if (FilterTypeIndex == 1) //选中的
                    {

                        if (cond.IsCheck)
                        {
                            DisplayFilterConiditions.Add(cond);
                        }


                    }
                    else if (FilterTypeIndex == 2) //非选中的
                    {
                        if (!cond.IsCheck)
                        {
                            DisplayFilterConiditions.Add(cond);
                        }
                    }
                }


            }



            //显示的排序
            var sortedList = DisplayFilterConiditions.OrderBy(x => x.TopicName);
            // Going through the setter swaps in a new sorted collection and notifies the view,
            // rather than reordering the bound one.
            DisplayFilterConiditions = new ObservableCollection<FilterConiditionDisplayViewModel>(sortedList);



            //全部筛选：面向显示筛选的更新全选框
            if (DisplayFilterConiditions.Count > 0)
            {
                if (DisplayFilterConiditions.All(x => x.IsCheck == true))
                {
                    IsAllTopicChecked = true;
                }
                else
                {
                    IsAllTopicChecked = false;
                }
            }
            else
            {
                IsAllTopicChecked = false;
            }




        }

        /// <summary>
        /// Holds the same row objects as DisplayFilterConiditions, so ticking a visible row also
        /// changes its entry here.
        /// </summary>
        [CloneParameter(CloneMode.Dynamic, 0)]
        [JsonIgnore]
        public List<FilterConiditionDisplayViewModel> AllFilterConiditionsList;


        private ObservableCollection<FilterConiditionDisplayViewModel> _displayFilterConiditions;
        [CloneParameter(CloneMode.Dynamic, 0)]
        [JsonIgnore]
        public ObservableCollection<FilterConiditionDisplayViewModel> DisplayFilterConiditions
        {
            get
            {
                // The first read runs openSetting, which replaces the backing field with its own
                // sorted collection, so the getter returns whatever openSetting left there. An
                // empty or missing controller list leaves the empty collection created here.
                if (_displayFilterConiditions == null)
                {
                    _displayFilterConiditions = new ObservableCollection<FilterConiditionDisplayViewModel>();
                    openSetting();

                }
                return _displayFilterConiditions;
            }

            set
            {
                if (value != _displayFilterConiditions)
                {
                    _displayFilterConiditions = value;
                    RaisePropertyChanged(nameof(DisplayFilterConiditions));
                }
            }
        }

        /// <summary>
        /// Reads only the rows in DisplayFilterConiditions; openSetting calls it while those rows
        /// still hold every topic, before filtering, so ticked topics hidden by the filter are
        /// kept. It always returns true.
        /// </summary>
        public bool UpdateSelectTopicNameList()
        {
            SeleteTopicNameList = new List<string>();
            foreach (var topic in DisplayFilterConiditions)
            {
                if (topic.IsCheck)
                {
                    SeleteTopicNameList.Add(topic.TopicName);
                }
            }

            return true;

        }


        /// <summary>
        /// Answers only "selectMsgDir"; any other name yields null.
        /// </summary>
        public override object GetAttribute(string AttributeName)
        {
            if (AttributeName == "selectMsgDir")
            {
                return selectMsgDir;
            }
            return null;
        }

        /// <summary>
        /// Takes the first design item whose Guid matches RelevanceControllerGuid and casts its
        /// "sendMsgs" attribute to List&lt;MsgDds&gt;, so an attribute of any other type throws.
        /// With no design or no matching item, sendMsgs keeps its earlier value.
        /// </summary>
        public void loadDdsFile()
        {
            if (LogicDesign != null)
            {
                fatherController = LogicDesign.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault();
                if (fatherController != null) //找到关联控制器
                {
                    sendMsgs = (List<MsgDds>)fatherController.GetAttribute("sendMsgs");


                    if (sendMsgs == null)  //sendMsg给空，弹窗提示 
                    {

                        MessageBox.Show("请先确定dds控制器中加载了主题，再使用开始采集组件");

                    }
                }
            }

        }

        /// <summary>
        /// key是主题名字 Value 是报文guid
        /// </summary>
        private Dictionary<string, string> _topicDic;
        public Dictionary<string, string> TopicDic
        {

            get
            {
                // Built lazily. For a name shared by several messages, the first message's guid
                // wins: "A" with g1 then g2 gives A→g1.
                if (_topicDic == null)
                {

                    loadDdsFile();

                    _topicDic = new Dictionary<string, string>();
                    if (sendMsgs != null)
                    {
                        foreach (var msg in sendMsgs)
                        {
                            if (!_topicDic.Keys.Contains(msg.TopicName))
                            {
                                _topicDic.Add(msg.TopicName, msg.msg.Guid);
                            }
                        }
                    }
                    else if (sendMsgs == null)  //sendMsg给空，弹窗提示 
                    {

                        MessageBox.Show("请先确定dds控制器中加载了主题，再使用开始采集组件");

                    }


                }

                return _topicDic;
            }

            set
            {
                if (value != _topicDic)
                {
                    _topicDic = value;
                    RaisePropertyChanged(nameof(TopicDic));
                }
            }
        }



        public override void RefreshNotification(EditorItemBase designItem, RefreshTypes refreshType = RefreshTypes.Normal)
        {
            base.RefreshNotification(designItem, refreshType);

            if (designItem == null)
            {
                return;
            }

            // Only Normal refreshes from the linked controller rebuild the topic list; every other
            // refresh is only passed to the base class.
            if (designItem.Guid == RelevanceControllerGuid) //关联的控制器
            {
                if (refreshType == RefreshTypes.Normal)  //普通更新截获
                {
                    openSetting();  // 保证topicDic已经更新，后面获取能获取最新的topicDic
                }

            }





        }

        public void openSetting()
        {
            // The controller's list is fetched first, so a list that was null before is loaded
            // again.
            loadDdsFile();
            if (sendMsgs != null)
            {

                // An empty controller list leaves the selection, TopicDic and rows exactly as they
                // were.
                if (sendMsgs != null && sendMsgs.Count() != 0)
                {

                    //获取上次设置在组件中的TopicName
                    LastSelectTopics.Clear();
                    // Records name→guid of the previous selection before TopicDic is reset. On the
                    // very first call, reading TopicDic builds it from the list just loaded.
                    foreach (var item in SeleteTopicNameList)
                    {
                        foreach (var key in TopicDic.Keys)
                        {
                            if (key == item)
                            {
                                LastSelectTopics.Add(key, TopicDic[key]);
                            }

                        }
                    }



                    // 重置TopicDic,加载最新的Topic主题列表
                    TopicDic.Clear();

                    // Refills the same dictionary in place, so no TopicDic change notification is
                    // raised.
                    foreach (var msg in sendMsgs)
                    {
                        if (!TopicDic.Keys.Contains(msg.TopicName))
                        {
                            TopicDic.Add(msg.TopicName, msg.msg.Guid);
                        }
                    }

                    //获取被删除的TopicName
                    ModifiedTopics.Clear();

                    // ModifiedTopics ends up holding the previously selected names that the
                    // controller no longer has.
                    foreach (var item in SeleteTopicNameList)
                    {
                        if (!TopicDic.Keys.Contains(item))
                        {
                            ModifiedTopics.Add(item);
                        }
                    }

                    //重置依赖的topic
                    SeleteTopicNameList.Clear();


                    // Carries the old selection over. A name that still exists is kept; otherwise
                    // every topic now mapped to the old message guid is selected, so "Pose" with
                    // g7, renamed to "Pose2" with the same g7, comes back as "Pose2".
                    foreach (var item in LastSelectTopics.Keys)
                    {
                        if (TopicDic.Keys.Contains(item)) // 还存在  说明只改变了主题消息中的数据结构
                        {
                            SeleteTopicNameList.Add(item);
                        }
                        else //不存在,根据报文guid查询
                        {
                            foreach (var kvp in TopicDic)
                            {


                                if (kvp.Value == LastSelectTopics[item])
                                {
                                    SeleteTopicNameList.Add(kvp.Key);
                                }

                            }
                        }


                    }




                    #region 过滤主题列表

                    // Writes the backing field directly, so the lazy getter cannot run openSetting
                    // again.
                    if (_displayFilterConiditions == null)
                    {
                        _displayFilterConiditions = new ObservableCollection<FilterConiditionDisplayViewModel>();
                    }

                    _displayFilterConiditions.Clear();
                    foreach (var topicPair in TopicDic)
                    {
                        // A carried-over "topic" selection gets no row, so it is dropped when
                        // UpdateSelectTopicNameList rebuilds the selection from the rows.
                        if (topicPair.Key != "topic") //不导出topic
                        {
                            FilterConiditionDisplayViewModel topicCondition = new FilterConiditionDisplayViewModel { Key = topicPair.Key, TopicName = topicPair.Key };
                            topicCondition.Parent = this;
                            _displayFilterConiditions.Add(topicCondition);
                        }

                    }



                    //遍历选择的主题
                    foreach (string selectTopicName in SeleteTopicNameList)
                    {
                        //找到要筛选的主题条件
                        var cond = _displayFilterConiditions.Where(x => x.TopicName == selectTopicName).FirstOrDefault();

                        // Selected names without a row are skipped.
                        if (cond != null)
                        {
                            cond.IsCheck = true;
                        }

                    }

                    //排序
                    var sortedConditions = _displayFilterConiditions.OrderBy(x => x.TopicName);
                    // Sorting makes a new collection, and AllFilterConiditionsList is taken from
                    // it, so both hold the same row objects.
                    _displayFilterConiditions = new ObservableCollection<FilterConiditionDisplayViewModel>(sortedConditions);



                    //记录全部显示的过滤主题
                    AllFilterConiditionsList = _displayFilterConiditions.ToList();


                    //更新全部选中的checkbox状态
                    if (AllFilterConiditionsList.All(x => x.IsCheck == true))
                    {
                        IsAllTopicChecked = true;
                    }
                    else
                    {
                        IsAllTopicChecked = false;
                    }
                    #endregion

                    //更新选择的主题列表
                    UpdateSelectTopicNameList();

                    //根据筛选类型 更新显示
                    DisplayFilterConiditionsChange();

                }

            }

        }



        private DelegateCommand<Window> _ok;
        [CloneParameter(CloneMode.Dynamic, 0)]
        [JsonIgnore]
        public DelegateCommand<Window> OkCommand
        {

            get
            {
                if (_ok == null)
                {
                    _ok = new DelegateCommand<Window>((wins) =>
                    {
                        // Rebuilt from scratch on each confirm, so topics that were unticked
                        // disappear from it.
                        selectMsgDir.Clear();//清空

                        // Takes ticked topics from the full list, so topics hidden by the current
                        // filter still count as selected when the dialog is confirmed.
                        // Without a loaded topic list nothing is ticked.
                        List<FilterConiditionDisplayViewModel> checkedConditions = AllFilterConiditionsList?.FindAll(x => x.IsCheck == true) ?? new List<FilterConiditionDisplayViewModel>();  //筛选已选择的主题

                        SeleteTopicNameList = checkedConditions.Select(x => x.TopicName).ToList();


                        // Maps each selected topic to the guids of every controller message with
                        // that name; assigning through the indexer folds duplicate guids into one
                        // entry.
                        foreach (var item in SeleteTopicNameList)
                        {
                            foreach (MsgDds msgDds in sendMsgs ?? new List<MsgDds>())
                            {
                                if (item == msgDds.TopicName)
                                {
                                    selectMsgDir[msgDds.msg.Guid] = msgDds.msg.Guid;
                                }
                            }
                        }

                        // Only a SettingView is closed; any other window stays open.
                        if (wins is Toolkit.Windows.SettingView)
                        {
                            wins.Close();
                        }

                    });
                }

                return _ok;
            }


        }

        /// <summary>
        /// Filled by openSetting; it is cleared at the start of each run that finds a non-empty
        /// controller list.
        /// </summary>
        public List<string> ModifiedTopics = new List<string>();


        private DelegateCommand _clearFilterStrCommand;

        /// <summary>
        /// 清空过滤字符
        /// </summary>
        [CloneParameter(CloneMode.Dynamic, 0)]
        [JsonIgnore]
        public DelegateCommand ClearFilterStrCommand
        {
            get
            {

                // Setting SearchStr already notifies when it changes; the extra raise also fires
                // when it was already empty.
                return _clearFilterStrCommand ?? (_clearFilterStrCommand = new DelegateCommand(() =>
                {
                    SearchStr = "";
                    RaisePropertyChanged(nameof(SearchStr));
                }));
            }
        }


        /// <summary>
        /// Used only inside openSetting, to match old selections against the rebuilt TopicDic.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, string> LastSelectTopics = new Dictionary<string, string>();


        //关闭命令
        private DelegateCommand<Window> _cancel;
        [CloneParameter(CloneMode.Dynamic, 0)]
        [JsonIgnore]
        public DelegateCommand<Window> CancelCommand
        {
            get
            {
                if (_cancel == null)
                {
                    // Closes without touching SeleteTopicNameList or selectMsgDir. Ticks already
                    // made on rows stay on those objects until openSetting rebuilds the rows from
                    // SeleteTopicNameList.
                    _cancel = new DelegateCommand<Window>((wins) =>
                    {
                        if (wins != null)
                        {
                            wins.Close();
                        }

                    });
                }

                return _cancel;
            }
        }

        private DelegateCommand _isAllTopicCheckCommand;

        /// <summary>
        /// 是否全部选中
        /// </summary>
        [CloneParameter(CloneMode.Dynamic, 0)]
        [JsonIgnore]
        public DelegateCommand IsAllTopicCheckCommand
        {
            get
            {

                // Applies the all-box state to the visible rows only; rows hidden by the filter
                // keep their ticks.
                return _isAllTopicCheckCommand ?? (_isAllTopicCheckCommand = new DelegateCommand(() =>
                {
                    IsAllTopicCheckedClick = true;
                    foreach (var topic in DisplayFilterConiditions)
                    {
                        topic.IsCheck = IsAllTopicChecked;
                    }
                    IsAllTopicCheckedClick = false;

                }));
            }
        }




        /// <summary>
        /// Re-reads the controller's messages rather than the cached sendMsgs, so the block codes
        /// are current. For a topic matched by several messages, the last one's block code wins,
        /// and a null or empty code is stored as "". A selected topic with no matching message gets
        /// no entry.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {

            LoadDdsTopicMessages.Clear();
            TopicsBlockCodeDic.Clear();



            if (LogicDesign != null)
            {
                fatherController = LogicDesign.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault();

                if (fatherController != null)
                {
                    List<MsgDds> controllerMsgs = (List<MsgDds>)fatherController.GetAttribute("sendMsgs");

                    if (controllerMsgs != null)
                    {

                        foreach (var item in SeleteTopicNameList)
                        {
                            foreach (var msg in controllerMsgs)
                            {

                                if (item == msg.TopicName)
                                {
                                    if (string.IsNullOrEmpty(msg.BlockCode))
                                    {
                                        TopicsBlockCodeDic[item] = "";
                                    }
                                    else
                                    {
                                        TopicsBlockCodeDic[item] = msg.BlockCode;
                                    }

                                }

                            }

                        }
                    }


                }
            }



            DdsStartModel startModel = new DdsStartModel();
            base.ExportProperties(startModel);

            // Both collections are passed by reference, so the next export, which clears
            // TopicsBlockCodeDic first, also empties the dictionary held by any earlier exported
            // model.
            startModel.SeleteTopicNameList = this.SeleteTopicNameList;
            startModel.TopicsBlockCodeDic = this.TopicsBlockCodeDic;
            // Null when there is no design or the linked controller is no longer in it.
            startModel.fatherGuid = LogicDesign?.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault()?.Guid;

            return startModel;
        }





        /// <summary>
        /// Returns a list holding one ResourceService built from the given data model.
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var services =
              new List<ICodeResourceService>();
            var service = new ResourceService(DataModel);
            services.Add(service);
            return services;
        }









        public partial class ResourceService : IPyCodeResourceService
        {
            DdsStartModel dataModel;



            public ResourceService(ElementModel DataModel)
            {
                dataModel = new DdsStartModel();

                // Copies every key of the incoming model, then reads the two collections again
                // through typed GetProperty by name, so they arrive as List and Dictionary
                // objects.
                foreach (var key in DataModel.Keys)
                {
                    dataModel.SetProperty(key, DataModel[key]);
                }

                dataModel.SeleteTopicNameList = DataModel.GetProperty<List<string>>("SeleteTopicNameList");

                dataModel.TopicsBlockCodeDic = DataModel.GetProperty<Dictionary<string, string>>("TopicsBlockCodeDic");



            }

            /// <summary>
            /// 读取转换配置文件 转化为的拉布格式
            /// </summary>
            /// <returns></returns>
            public int ReadConvertConfig()
            {

                int convertCurrentType = 0;
                try
                {
                    // Reads the fourth line of the file, resolved against the working directory,
                    // takes the text between the first and second '=', trims the spaces and parses
                    // it: "A = 12" gives 12. A missing file, fewer lines, no '=' or a non-number
                    // returns 0.
                    convertCurrentType = int.Parse(System.IO.File.ReadAllLines("DdsConvertEasylabConfig.txt")[3].Split('=')[1].Trim(' '));

                }
                catch (Exception)
                {
                }

                return convertCurrentType;
            }


            /// <summary>
            /// 读取转换的IP
            /// </summary>
            /// <returns></returns>
            public string ReadConvertIp()
            {

                string convertIp = "";
                try
                {

                    // Uses the third line and removes every space, not only those at the ends:
                    // "key = a b" gives "ab". Any failure returns an empty string.
                    convertIp = System.IO.File.ReadAllLines("DdsConvertEasylabConfig.txt")[2].Split('=')[1].Replace(" ", "");

                }
                catch (Exception)
                {
                }

                return convertIp;
            }


            /// <summary>
            /// 获取块中的资源CodeSnippet以及LibResource
            /// </summary>
            /// <param name="varManageService"></param>
            /// <returns></returns>
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a service, the result carries only the guid and name and no code.
                if (varManageService == null)
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name);
                // The snippet from GetLogicCodeSnippet is indented one level before it is wrapped
                // in the block resource.
                var buffer = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, buffer);
            }
        }

    }




}
