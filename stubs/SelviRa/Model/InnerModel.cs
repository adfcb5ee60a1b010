// Stand-in for the host SDK's message, variable and assembly models (SelviRa.Model.InnerModel.*).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SelviRa.Core.Helpers;
using SelviRa.Model.Enums;

namespace SelviRa.Model.InnerModel
{
    public enum EncodingMode
    {
        NotSet,
        Default,
        Array,
        Union,
        Struct,
        UnionItem,
        StructItem,
        Structure,
        DataArray,
        DataArrayCopy,
        DataArray_Arr
    }

    /// <summary>
    /// One ICD message: a name, a mark and its signals.
    /// </summary>
    public class MsgDataInfo
    {
        public string Guid { get; set; } = IdHelper.NewGuid();

        public string Name { get; set; }

        public string Mark { get; set; }

        public List<SignalInMsg> SignalInMsgs = new List<SignalInMsg>();

        /// <summary>
        /// The sum of the bit lengths of the message's signals.
        /// </summary>
        public int GetBitLength()
        {
            return SignalInMsgs.Sum(x => x.BitLength);
        }
    }

    /// <summary>
    /// One signal of a message; a signal with children is a structure or an array.
    /// </summary>
    public class SignalInMsg
    {
        public string Guid { get; set; } = IdHelper.NewGuid();

        public int Id { get; set; }

        public string Name { get; set; }

        public EncodingMode EncodingMode { get; set; }

        public int StartBit { get; set; }

        public int BitLength { get; set; }

        public int ArrayLength { get; set; }

        public bool IsBnrHasSymbol { get; set; }

        public string FilterCondition { get; set; } = "";

        public List<EnumMeanning> EnumMeannings { get; set; } = new List<EnumMeanning>();

        public List<SignalInMsg> SignalInMsgs = new List<SignalInMsg>();

        /// <summary>
        /// The signal's own condition, or its children's conditions for a signal that has children.
        /// </summary>
        public string getFilterCondition()
        {
            if (SignalInMsgs.Count == 0)
            {
                return FilterCondition ?? "";
            }
            return string.Concat(SignalInMsgs.Select(x => x.getFilterCondition()));
        }
    }

    /// <summary>
    /// The meaning of one value of an enumerated signal.
    /// </summary>
    public class EnumMeanning
    {
        public int Enum { get; set; }

        public string Meanning { get; set; }
    }

    public enum MsgDataType
    {
        SignalBinding,
        UseOriginal
    }

    /// <summary>
    /// The message a send block publishes, and how each of its signals gets its value.
    /// </summary>
    public class MsgDataBindingEditInfo
    {
        public string selectMsgGuid = "";

        public MsgDataType dataType;

        public string hexData;

        public Dictionary<string, SignalBindingInfo> signalBindingInfoDict = new Dictionary<string, SignalBindingInfo>();

        public Dictionary<string, SignalBindingInfo> signalBindingInfoDictName = new Dictionary<string, SignalBindingInfo>();
    }

    public class SignalBindingInfo
    {
        public bool isUseOriginalValue;

        public string bindingVarExp;
    }
}

namespace SelviRa.Model.InnerModel.ControllerMsgModels
{
    public class MsgDds
    {
        public string TopicName { get; set; }

        public string BlockCode { get; set; }

        public MsgDataInfo msg { get; set; }
    }

    public class DdsTopicMessage
    {
        public string TopicName { get; set; }

        public string BlockCode { get; set; }

        public MsgDataInfo MsgDataInfo { get; set; } = new MsgDataInfo();
    }

    /// <summary>
    /// One row of copy.csv: a topic's signals are repeated CircleCount times.
    /// </summary>
    public class TopicCopyInfo
    {
        public string TopicName { get; set; }

        public int CircleCount { get; set; }
    }

    /// <summary>
    /// The contents of topic.csv.
    /// </summary>
    public class TopicCsvFileInfo
    {
        public Dictionary<string, string> DeviceName2DeviceNumberDic { get; } = new Dictionary<string, string>();

        public Dictionary<string, string> topicName2messageNumberDic { get; } = new Dictionary<string, string>();
    }
}

namespace SelviRa.Model.InnerModel.VariableModel
{
    public class VariableInfoModel
    {
        public string Guid { get; set; }

        public string VariableName { get; set; }

        public string VariableValue { get; set; }

        public VariableType VariableType { get; set; }

        public VariableType ArrayItemType { get; set; }

        public string ObjectDefineGuid { get; set; }

        public ObservableCollection<StructureInfoModel> ObjectValues { get; set; }

        public string Region { get; set; }

        public VariableSourceEnum VariableSource { get; set; }

        public string FatherId { get; set; }

        public string Description { get; set; }
    }

    public class StructureInfoModel
    {
        public string Guid { get; set; }

        public string StructureName { get; set; }

        public string Region { get; set; }

        public VariableSourceEnum VariableSource { get; set; }

        public string FatherId { get; set; }

        public string Description { get; set; }

        public List<VariableInfoModel> MemberDefines { get; set; } = new List<VariableInfoModel>();
    }
}

namespace SelviRa.Model.InnerModel.Assembly
{
    /// <summary>
    /// A plug-in's block description, read from its assembly json.
    /// </summary>
    public class AssemblyModel
    {
        public List<ComponentModel> Components { get; set; } = new List<ComponentModel>();
    }

    /// <summary>
    /// One block of the toolbox: the host creates it from its class's full name.
    /// </summary>
    public class ComponentModel
    {
        public string Name { get; set; }

        public string ClassName { get; set; }

        public string FatherController { get; set; }

        public string AssemblyName { get; set; }
    }
}
