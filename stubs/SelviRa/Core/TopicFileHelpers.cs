// Stand-in for the host SDK's interface file readers (SelviRa.Core.Helpers).
using System;
using System.Collections.Generic;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;

namespace SelviRa.Core.Helpers
{
    public static class ReadXmlHelper
    {
        public static List<MsgDataInfo> LoadIcdFromXml(string path, string filter) => throw new NotImplementedException();
    }

    public static class ReadXlsHelper
    {
        public static TopicCsvFileInfo LoadTopicInfo(string path) => throw new NotImplementedException();
        public static Dictionary<string, List<TopicCopyInfo>> LoadTopicCopyInfo(string path) => throw new NotImplementedException();
    }

    public class LoadDdsTopicHelper
    {
        public List<DdsTopicMessage> LoadFcIcd() => throw new NotImplementedException();
        public List<DdsTopicMessage> RefreshFcIcd(List<DdsTopicMessage> topics) => throw new NotImplementedException();
    }

    public static class StaticLoadDdsTopicHelper
    {
        public static List<DdsTopicMessage> historyDdsTopicMessages = new List<DdsTopicMessage>();
        public static List<DdsTopicMessage> LoadFcIcd() => throw new NotImplementedException();
    }
}
