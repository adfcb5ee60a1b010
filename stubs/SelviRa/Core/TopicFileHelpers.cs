// Stand-in for the host SDK's interface file readers (SelviRa.Core.Helpers): fcicd.xml, topic.csv and copy.csv.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;

namespace SelviRa.Core.Helpers
{
    public static class ReadXmlHelper
    {
        /// <summary>
        /// The &lt;message&gt; elements of an &lt;icd&gt; document whose names contain nameFilter ("" gives all).
        /// </summary>
        public static List<MsgDataInfo> LoadIcdFromXml(string path, string nameFilter)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(path);
            return xmlDoc.SelectNodes("/icd/message").Cast<XmlElement>().Select(ReadMessage).Where(x => x.Name.Contains(nameFilter)).ToList();
        }

        /// <summary>
        /// A &lt;message name mark&gt; element with its &lt;signal&gt; children; both file formats use it.
        /// </summary>
        internal static MsgDataInfo ReadMessage(XmlElement element)
        {
            MsgDataInfo msg = new MsgDataInfo { Name = element.GetAttribute("name"), Mark = element.GetAttribute("mark") };
            msg.SignalInMsgs.AddRange(element.SelectNodes("signal").Cast<XmlElement>().Select(ReadSignal));
            return msg;
        }

        /// <summary>
        /// A &lt;signal name startBit bitLength&gt; element with its &lt;enum value meaning&gt; and nested &lt;signal&gt; children.
        /// </summary>
        static SignalInMsg ReadSignal(XmlElement element)
        {
            SignalInMsg signal = new SignalInMsg
            {
                Name = element.GetAttribute("name"),
                StartBit = int.Parse(element.GetAttribute("startBit")),
                BitLength = int.Parse(element.GetAttribute("bitLength")),
                EnumMeannings = element.SelectNodes("enum").Cast<XmlElement>()
                    .Select(x => new EnumMeanning { Enum = int.Parse(x.GetAttribute("value")), Meanning = x.GetAttribute("meaning") }).ToList()
            };
            signal.SignalInMsgs.AddRange(element.SelectNodes("signal").Cast<XmlElement>().Select(ReadSignal));
            return signal;
        }
    }

    public static class ReadXlsHelper
    {
        /// <summary>
        /// Rows "device,&lt;device name&gt;,&lt;device number&gt;" and "topic,&lt;topic name&gt;,&lt;message number&gt;".
        /// </summary>
        public static TopicCsvFileInfo LoadTopicInfo(string path)
        {
            TopicCsvFileInfo info = new TopicCsvFileInfo();
            foreach (string[] row in File.ReadAllLines(path).Select(x => x.Split(',')))
            {
                (row[0] == "device" ? info.DeviceName2DeviceNumberDic : info.topicName2messageNumberDic)[row[1]] = row[2];
            }
            return info;
        }

        /// <summary>
        /// Rows "&lt;topic name&gt;,&lt;repeat count&gt;", grouped by topic name; a topic may have several rows.
        /// </summary>
        public static Dictionary<string, List<TopicCopyInfo>> LoadTopicCopyInfo(string path)
        {
            return File.ReadAllLines(path).Select(x => x.Split(','))
                .Select(x => new TopicCopyInfo { TopicName = x[0], CircleCount = int.Parse(x[1]) })
                .GroupBy(x => x.TopicName).ToDictionary(x => x.Key, x => x.ToList());
        }
    }

    public class LoadDdsTopicHelper
    {
        /// <summary>
        /// The &lt;topic name blockCode&gt; elements of the &lt;root&gt; fcicd.xml in the working directory,
        /// each holding one &lt;message&gt;.
        /// </summary>
        public List<DdsTopicMessage> LoadFcIcd()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(".\\fcicd.xml");
            return xmlDoc.SelectNodes("/root/topic").Cast<XmlElement>().Select(x => new DdsTopicMessage
            {
                TopicName = x.GetAttribute("name"),
                BlockCode = x.GetAttribute("blockCode"),
                MsgDataInfo = ReadXmlHelper.ReadMessage((XmlElement)x.SelectSingleNode("message"))
            }).ToList();
        }

        /// <summary>
        /// fcicd.xml read again; a topic that is among the given ones keeps the given block code and
        /// message Guid, and its signals keep the Guids of the given signals of the same name and level.
        /// </summary>
        public List<DdsTopicMessage> RefreshFcIcd(List<DdsTopicMessage> topics)
        {
            List<DdsTopicMessage> result = LoadFcIcd();
            foreach (DdsTopicMessage topic in result)
            {
                DdsTopicMessage given = topics.FirstOrDefault(x => x.TopicName == topic.TopicName);
                if (given != null)
                {
                    topic.BlockCode = given.BlockCode;
                    topic.MsgDataInfo.Guid = given.MsgDataInfo.Guid;
                    KeepGuids(topic.MsgDataInfo.SignalInMsgs, given.MsgDataInfo.SignalInMsgs);
                }
            }
            return result;
        }

        static void KeepGuids(List<SignalInMsg> signals, List<SignalInMsg> given)
        {
            foreach (SignalInMsg signal in signals)
            {
                SignalInMsg old = given.FirstOrDefault(x => x.Name == signal.Name);
                if (old != null)
                {
                    signal.Guid = old.Guid;
                    KeepGuids(signal.SignalInMsgs, old.SignalInMsgs);
                }
            }
        }
    }

    public static class StaticLoadDdsTopicHelper
    {
        /// <summary>
        /// The topics the first filter block loaded, shared with the later ones.
        /// </summary>
        public static List<DdsTopicMessage> historyDdsTopicMessages = new List<DdsTopicMessage>();

        public static List<DdsTopicMessage> LoadFcIcd() => new LoadDdsTopicHelper().LoadFcIcd();
    }
}
