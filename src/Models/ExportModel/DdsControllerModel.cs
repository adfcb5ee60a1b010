/*
 * Declares data models that carry DDS component settings out of the designer, each extending
 * ElementModel, plus a view model wrapping a single MsgDds message. The start model is filled by
 * DdsStart.ExportProperties and rebuilt by its ResourceService, which reads the topic list and
 * block-code dictionary back by their property names. MsgDdsViewModel writes straight through to
 * the wrapped MsgDds and raises change notifications only when a value actually changes.
 */
using SelviRa.Core.ViewModels;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.ExportModel.ControllerComponents;
using Prism.Mvvm;
using System.Collections.Generic;

namespace SelviRa.Model.ExportModel.ControllerComponents.DdsController
{
    public class DdsControllerModel : ElementModel
    {

        public List<Model.InnerModel.ControllerMsgModels.MsgDds> sendMsgs { get; set; }
        public string parameter { get; set; }

        public Dictionary<string, string> GenMsgDir { get; set; }

        public string recvParameter { get; set; }
        public string sendParameter { get; set; }
    }

    public class DdsEndModel : ElementModel
    {
        public string fatherGuid { get; set; }

        public int ConvertCurrentType { get; set; }

    }


    public class DdsFetchAllDataModel : ElementModel
    {

        public string SourceMessageListVariableGuid { get; set; }

        public string ResultGuid { get; set; }

        public string fatherGuid { get; set; }

        public int ConvertCurrentType { get; set; }


    }



    /// <summary>
    /// 主题过滤粘贴板
    /// </summary>
    public class DdsMsgFilterByTopicNameModel : ElementModel
    {

        public string SourceMessageListVariableGuid { get; set; }

        public string FilterMessageListVariableGuid { get; set; }

        public string TopicName { get; set; }

        public string TimeStampFilterStr { get; set; }

        public DdsTopicMessage DdsTopicMessage { get; set; }

        public bool IsNeedDeCode { get; set; }


        public MsgDataInfo FilterTopicMegDataInfo { get; set; }
    }



    public class DdsReadAllDataModel : ElementModel
    {
        public string SourceMessageListVariableGuid { get; set; }

        public string ResultGuid { get; set; }

        public string fatherGuid { get; set; }

        public int ConvertCurrentType { get; set; }
    }


    public class DdsSendDataModel : ElementModel
    {
        public SelviRa.Model.InnerModel.MsgDataBindingEditInfo msgDataBindingEditInfo { get; set; }

        public MsgDds sendMsg { get; set; }

        public string fatherGuid { get; set; }
    }


    public class DdsStartModel : ElementModel
    {
        /// <summary>
        /// DdsStart fills this with the Guid of the design item matching its
        /// RelevanceControllerGuid, or null when there is no design or no such item.
        /// </summary>
        public string fatherGuid { get; set; }
        /// <summary>
        /// DdsStart's ResourceService reads this and TopicsBlockCodeDic back by these exact names,
        /// so renaming either property breaks that lookup.
        /// </summary>
        public List<string> SeleteTopicNameList { get; set; }

        /// <summary>
        /// 每个筛选topic代码，
        /// </summary>
        public Dictionary<string,string> TopicsBlockCodeDic { get; set; }

        public int ConvertCurrentType { get; set; }

        public string ConvertEasylabIp { get; set; }

    }
}

namespace SelviRa.DDSComponents.ViewModels
{
    /// <summary>
    /// 这是一个mvvm_v1数据模型，展示一个报文的视图模型
    /// </summary>
    public class MsgDdsViewModel : BindableBase
    {
        /// <summary>
        /// The wrapped message is held by reference, so every setter below changes the MsgDds that
        /// other code holds.
        /// </summary>
        public MsgDds model;
        public MsgDdsViewModel(MsgDds model)
        {
            this.model = model;
        }
        public string TopicName
        {
            get { return model.TopicName; }
            set
            {
                // Writing only on a real change keeps an equal value from raising a
                // PropertyChanged event.
                if (value != model.TopicName)
                {
                    model.TopicName = value;
                    RaisePropertyChanged(nameof(TopicName));
                }
            }
        }


        public string BlockCode
        {
            get { return model.BlockCode; }
            set
            {
                if (value != model.BlockCode)
                {
                    model.BlockCode = value;
                    RaisePropertyChanged(nameof(BlockCode));
                }
            }
        }



        private MsgDataInfoViewModel _MsgStruct;
        public MsgDataInfoViewModel MsgStruct
        {
            get
            {
                // Built from model.msg on first read, with this view model as parent, and then
                // reused on later reads.
                if (_MsgStruct == null)
                {
                    _MsgStruct = new MsgDataInfoViewModel(model.msg,this);
                }
                return _MsgStruct;
            }
            set
            {
                if (_MsgStruct != value)
                {
                    _MsgStruct = value;
                    // Keeps model.msg in step with the new view model; the value must not be null,
                    // because its MsgDataInfo is read here.
                    model.msg = _MsgStruct.MsgDataInfo;
                    RaisePropertyChanged(nameof(MsgStruct));
                }
            }
        }


    }
}
