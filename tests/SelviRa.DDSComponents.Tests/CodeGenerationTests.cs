/*
 * Builds exported block models the way the host does, wraps each in its block's ResourceService
 * and compares the generated Python-style text against exact fragments. Every model names c0ffee
 * as its parent controller and b10c (or f1 for the filter) as its own guid. A
 * CodeManagementService resolves guids to variable names, so b10c_Variable1 comes out as
 * v_b10c_Variable1. Tests that use WithConfig put a type 2 convert file in the working directory
 * first, and the expected calls then go to a global WINDHOVER_ object instead of the controller
 * variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelviRa.CodeGenerator.Core;
using SelviRa.DDSComponents.ViewModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel.ControllerComponents.DdsController;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using Xunit;

namespace SelviRa.DDSComponents.Tests
{
    /// <summary>
    /// Code generation of the stop, fetch, read, send and filter blocks, fed an exported model as
    /// the host does. The blocks read config files from the working directory, so these tests
    /// share its collection.
    /// </summary>
    [Collection("WorkingDirectory")]
    public class CodeGenerationTests
    {
        /// <summary>
        /// Generated lines are indented by four spaces, and each nested loop body adds one more
        /// Tab, as the fetch assertions show up to three levels.
        /// </summary>
        private const string Tab = "    ";
        /// <summary>
        /// The controller and block guids; the expected code names them with a v_ prefix, e.g.
        /// v_c0ffee and v_b10c_Variable1.
        /// </summary>
        private const string Controller = "c0ffee";
        private const string Block = "b10c";

        /// <summary>
        /// An empty manager, for blocks whose generated code names only their controller and no
        /// declared variable.
        /// </summary>
        private static readonly CodeManagementService NoVariables = new CodeManagementService(new VariableInfoModel[0], new StructureInfoModel[0]);

        /// <summary>
        /// Writes a [convert] section with type = 2 to the given file, runs the generation and
        /// deletes the file in finally, so the file is gone even when generation throws. The file
        /// name picks the global object: DdsConvertEasylabConfig.txt gives
        /// WINDHOVER_EasylabController and DdsConvertGarnonexConfig.txt gives
        /// WINDHOVER_GarnonexController in the assertions below.
        /// </summary>
        private static string WithConfig(string file, Func<string> generate)
        {
            File.WriteAllLines(file, new[] { "[convert]", "name = analysis", "ip = 127.0.0.1", "type = 2" });
            try
            {
                return generate();
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The list and bool variables, and the item structure, that the fetch and read blocks declare.
        /// </summary>
        private static CodeManagementService ListBlockVariables()
        {
            // The structure guid is the block guid plus _Structure1, and it has four string
            // members; Variable1 is an array of this structure and Variable2 a bool, the targets
            // of SourceMessageListVariableGuid and ResultGuid.
            var item = new StructureInfoModel { Guid = Block + "_Structure1", StructureName = "DDSItem结构" };
            foreach (var name in new[] { "主题名", "时间戳", "时间", "数据" })
            {
                item.MemberDefines.Add(new VariableInfoModel { Guid = name, VariableName = name, VariableType = VariableType.String });
            }
            return new CodeManagementService(new[]
            {
                new VariableInfoModel { Guid = Block + "_Variable1", VariableType = VariableType.Array, ArrayItemType = VariableType.Structure, ObjectDefineGuid = item.Guid },
                new VariableInfoModel { Guid = Block + "_Variable2", VariableType = VariableType.Bool }
            }, new[] { item });
        }

        /// <summary>
        /// Fetch and Read differ only in model and service type; both point the list and result
        /// guids at the two variables from ListBlockVariables.
        /// </summary>
        private static string Fetch()
        {
            var model = new DdsFetchAllDataModel { Guid = Block, Name = "fetch", fatherGuid = Controller, SourceMessageListVariableGuid = Block + "_Variable1", ResultGuid = Block + "_Variable2" };
            return new DdsFetchAllData.ResourceService(model).GetBlockResourceModel(ListBlockVariables()).Code;
        }

        private static string Read()
        {
            var model = new DdsReadAllDataModel { Guid = Block, Name = "read", fatherGuid = Controller, SourceMessageListVariableGuid = Block + "_Variable1", ResultGuid = Block + "_Variable2" };
            return new DdsReadAllData.ResourceService(model).GetBlockResourceModel(ListBlockVariables()).Code;
        }

        [Fact]
        public void DdsEndStopsTheControllerWithoutConfig()
        {
            var model = new DdsEndModel { Guid = Block, Name = "end", fatherGuid = Controller };
            // With no config file present, the block stops the controller variable directly,
            // passing True and an empty topic list.
            Assert.Equal(Tab + "v_c0ffee.StopMonitor(True,[])", new DdsEnd.ResourceService(model).GetBlockResourceModel(NoVariables).Code);
        }

        [Fact]
        public void DdsEndStopsTheAnalysisCaptureForType2()
        {
            var model = new DdsEndModel { Guid = Block, Name = "end", fatherGuid = Controller };
            // With a type 2 config the stop goes to the global object with a JSON argument whose
            // CaptureTopicNames list is empty, and the controller is never named.
            string code = WithConfig("DdsConvertEasylabConfig.txt", () => new DdsEnd.ResourceService(model).GetBlockResourceModel(NoVariables).Code);
            Assert.StartsWith(Tab + "WINDHOVER_EasylabController.StopCaptrue('{", code);
            Assert.Contains("\"CaptureTopicNames\":[]}')", code);
            Assert.DoesNotContain("v_c0ffee", code);
        }

        [Fact]
        public void DdsFetchAllDataFetchesFromTheController()
        {
            string code = Fetch();
            // The list is reset to [], then filled from the controller, and the result flag starts
            // True; the nested loops over TopicsBlockCodeDic and the list set it False three tabs
            // deep.
            Assert.StartsWith(Tab + "v_b10c_Variable1=[]\r\n" + Tab + "v_b10c_Variable1=v_c0ffee.RetchAllTopicsData()\r\n" + Tab + "v_b10c_Variable2=True\r\n", code);
            Assert.Contains(Tab + "for key,value in  v_c0ffee.TopicsBlockCodeDic.items():", code);
            Assert.Contains(Tab + Tab + "for dataitem in v_b10c_Variable1:", code);
            Assert.Contains(Tab + Tab + Tab + "v_b10c_Variable2=False", code);
            // Even with a null manager, the returned block carries the model's guid and name.
            var block = new DdsFetchAllData.ResourceService(new DdsFetchAllDataModel { Guid = Block, Name = "fetch" }).GetBlockResourceModel(null);
            Assert.Equal((Block, "fetch"), (block.Guid, block.Name));
        }

        [Fact]
        public void DdsFetchAllDataFetchesTheRealTimeAnalysisForType2()
        {
            // Fetch under a type 2 config reads the 'RealTime' analysis result and loops over the
            // global object's config instead of the controller's dictionary.
            string code = WithConfig("DdsConvertEasylabConfig.txt", Fetch);
            Assert.Contains(Tab + "v_b10c_Variable1=WINDHOVER_EasylabController.GetAnalysisRst('RealTime')", code);
            Assert.Contains(Tab + "for key,value in  WINDHOVER_EasylabController.config.items():", code);
            Assert.DoesNotContain("v_c0ffee", code);
        }

        [Fact]
        public void DdsReadAllDataReadsFromTheController()
        {
            string code = Read();
            Assert.StartsWith(Tab + "v_b10c_Variable1=[]\r\n" + Tab + "v_b10c_Variable1=v_c0ffee.ReadAllTopicsData()\r\n" + Tab + "v_b10c_Variable2=True\r\n", code);
            Assert.Contains(Tab + "for key,value in  v_c0ffee.TopicsBlockCodeDic.items():", code);
        }

        [Fact]
        public void DdsReadAllDataReadsTheIntervalAnalysisForType2()
        {
            // Read under the other config file reads 'Interval' results from
            // WINDHOVER_GarnonexController.
            string code = WithConfig("DdsConvertGarnonexConfig.txt", Read);
            Assert.Contains(Tab + "v_b10c_Variable1=WINDHOVER_GarnonexController.GetAnalysisRst('Interval')", code);
            Assert.Contains(Tab + "for key,value in  WINDHOVER_GarnonexController.config.items():", code);
            Assert.DoesNotContain("v_c0ffee", code);
        }

        /// <summary>
        /// Message m1 has three signals at bits 0–7, 8–11 and 12–15. The send test shows generated
        /// code naming sa, sb and sc as s_0001, s_0002 and s_0003.
        /// </summary>
        private static MsgDataInfo Nav()
        {
            var msg = new MsgDataInfo { Guid = "m1", Name = "Nav" };
            msg.SignalInMsgs.Add(new SignalInMsg { Guid = "sa", Name = "Speed", StartBit = 0, BitLength = 8 });
            msg.SignalInMsgs.Add(new SignalInMsg { Guid = "sb", Name = "Mode", StartBit = 8, BitLength = 4 });
            msg.SignalInMsgs.Add(new SignalInMsg { Guid = "sc", Name = "Level", StartBit = 12, BitLength = 4 });
            return msg;
        }

        /// <summary>
        /// Publishes on topic Nav through the controller with m1 as the message to send; the
        /// binding info chooses between raw hex and signal binding.
        /// </summary>
        private static string Send(MsgDataBindingEditInfo info)
        {
            var model = new DdsSendDataModel { Guid = Block, Name = "send", fatherGuid = Controller, msgDataBindingEditInfo = info, sendMsg = new MsgDds { TopicName = "Nav", msg = Nav() } };
            return new DdsSendData.ResourceService(model).GetBlockResourceModel(NoVariables).Code;
        }

        [Fact]
        public void DdsSendDataPublishesRawHex()
        {
            // UseOriginal sends hexData unchanged through unhex, so no ICD object is packed.
            string code = Send(new MsgDataBindingEditInfo { selectMsgGuid = "m1", dataType = MsgDataType.UseOriginal, hexData = "0A0B" });
            Assert.Contains(Tab + "sendData=unhex(\"0A0B\")\r\n" + Tab + "v_c0ffee.Publish_Data(\"Nav\",sendData)\r\n", code);
            Assert.DoesNotContain("pack()", code);
        }

        [Fact]
        public void DdsSendDataEncodesAndPublishesBoundSignals()
        {
            // sa and sc are bound to expressions and assigned into v_m1 first; sb keeps its
            // original value, so it gets no assignment, yet it is still copied from v_m1 into
            // v_m1_Icd before pack.
            var info = new MsgDataBindingEditInfo { selectMsgGuid = "m1", dataType = MsgDataType.SignalBinding };
            info.signalBindingInfoDict["sa"] = new SignalBindingInfo { bindingVarExp = "speed + 1" };
            info.signalBindingInfoDict["sb"] = new SignalBindingInfo { isUseOriginalValue = true };
            info.signalBindingInfoDict["sc"] = new SignalBindingInfo { bindingVarExp = "level" };
            string code = Send(info);
            Assert.StartsWith(Tab + "v_m1.s_0001 = speed + 1\r\n" + Tab + "v_m1.s_0003 = level\r\n", code);
            Assert.DoesNotContain("v_m1.s_0002 =", code);
            Assert.Contains(Tab + "v_m1_Icd.s_0002 = v_m1.s_0002\r\n", code);
            Assert.Contains(Tab + "sendData = v_m1_Icd.pack()\r\n" + Tab + "v_c0ffee.Publish_Data(\"Nav\",sendData)\r\n", code);
        }

        [Fact]
        public void DdsSendDataKeepsItsIdentityAndSendsNothingWhenItsMessageIsGone()
        {
            // No sendMsg is set and the selected guid matches nothing, so the code is only
            // whitespace, while guid and name still come through.
            var model = new DdsSendDataModel { Guid = Block, Name = "send", fatherGuid = Controller, msgDataBindingEditInfo = new MsgDataBindingEditInfo { selectMsgGuid = "gone" } };
            var block = new DdsSendData.ResourceService(model).GetBlockResourceModel(NoVariables);
            Assert.Equal((Block, "send"), (block.Guid, block.Name));
            Assert.Equal("", block.Code.Trim());
        }

        /// <summary>
        /// Exports a filter on topic Nav and generates its code with the variables and structures
        /// the filter block declares.
        /// </summary>
        private static (DdsMsgFilterByTopicName.ResourceService, CodeManagementService) Filter(MsgDataInfo msg, bool decode, string timeStamp)
        {
            // The header message and the list structure both start with the same four fixed
            // members, followed by the message's signals. With Nav, the first signal is therefore
            // the fifth member, s_0005, which the decode test reads from TmpVar_m1.s_0001.
            var header = new MsgDataInfo { Guid = "fm", Name = "过滤的消息体结构" };
            var list = new StructureInfoModel { Guid = "f1_Structure1", StructureName = "提取指定主题的消息结构" };
            foreach (var name in new[] { "主题名", "时间戳", "时间", "源码" })
            {
                header.SignalInMsgs.Add(new SignalInMsg { Guid = "h" + name, Name = name });
                list.MemberDefines.Add(new VariableInfoModel { Guid = name, VariableName = name, VariableType = VariableType.Int32 });
            }
            header.SignalInMsgs.AddRange(msg.SignalInMsgs);
            // The core helper builds the structures for m1 and for the header; m1's members are
            // appended to the list structure, and all these structures go into the manager so that
            // C_m1 and C_fm can be named.
            var msgStructures = CodeGeneratorCoreHelper.GenStructureInfoModels(CodeGeneratorCoreHelper.MsgDataInfoConvertToSignalInMsg(msg));
            list.MemberDefines.AddRange(msgStructures.First(x => x.Guid == msg.Guid).MemberDefines);
            var structures = new List<StructureInfoModel> { list };
            structures.AddRange(msgStructures);
            structures.AddRange(CodeGeneratorCoreHelper.GenStructureInfoModels(CodeGeneratorCoreHelper.MsgDataInfoConvertToSignalInMsg(header)));
            // Only the filtered list is declared; the source list guid is not, yet the expected
            // code still names it v_b10c_Variable1.
            var variables = new[] { new VariableInfoModel { Guid = "f1_Variable1", VariableType = VariableType.Array, ArrayItemType = VariableType.Structure, ObjectDefineGuid = list.Guid } };

            // The topic message carries block code 0x12, which the decode report writes into a
            // table cell; the timestamp filter and the decode flag come from the caller.
            var model = new DdsMsgFilterByTopicNameModel
            {
                Guid = "f1",
                Name = "filter",
                SourceMessageListVariableGuid = Block + "_Variable1",
                FilterMessageListVariableGuid = "f1_Variable1",
                TopicName = "Nav",
                TimeStampFilterStr = timeStamp,
                IsNeedDeCode = decode,
                DdsTopicMessage = new DdsTopicMessage { TopicName = "Nav", BlockCode = "0x12", MsgDataInfo = msg },
                FilterTopicMegDataInfo = header
            };
            return (new DdsMsgFilterByTopicName.ResourceService(model), new CodeManagementService(variables, structures));
        }

        [Fact]
        public void DdsMsgFilterByTopicNameAppendsMatchingItems()
        {
            // Without decoding, each item whose first member equals the topic name is appended,
            // and no parseData is built.
            var (service, manager) = Filter(Nav(), false, "");
            string code = service.GetBlockResourceModel(manager).Code;
            Assert.Contains("for item in v_b10c_Variable1:\r\n" + Tab + "if(item.s_0001 == \"Nav\" ):\r\n" + Tab + Tab + "isTopicMatch = True\r\n" + Tab + Tab + "v_f1_Variable1.append(item)", code);
            Assert.Contains(Tab + "printInfo('0','filter','filter','0','f1',printStr,'Info')", code);
            Assert.DoesNotContain("parseData", code);
        }

        [Fact]
        public void DdsMsgFilterByTopicNameDecodesFiltersAndReports()
        {
            var msg = Nav();
            // With timestamp '>100' the topic check gains a clause on s_0002, the second fixed
            // member. The Speed and Mode conditions become one if on s_0005 and s_0006, joined
            // with 'and'.
            msg.SignalInMsgs[0].FilterCondition = "==1 or ==2";
            msg.SignalInMsgs[1].FilterCondition = "==3";
            var (service, manager) = Filter(msg, true, ">100");
            string code = service.GetBlockResourceModel(manager).Code;
            Assert.Contains(Tab + "if(item.s_0001 == \"Nav\" and (item.s_0002>100)):", code);
            Assert.Contains(Tab + Tab + "parseData = copy.deepcopy(C_fm())", code);
            Assert.Contains(Tab + Tab + "TmpVar_m1= copy.deepcopy(v_m1_Icd)", code);
            Assert.Contains(Tab + Tab + "parseData.s_0005 = TmpVar_m1.s_0001\n", code);
            Assert.Contains(Tab + Tab + "if(parseData.s_0005==1  or parseData.s_0005 ==2 and parseData.s_0006==3):", code);
            Assert.Contains(Tab + "PrintData.Name= \"Speed\"", code);
            Assert.Contains(Tab + "PrintData.DataBits= \"0000-bit8~11\"", code);
            Assert.Contains(Tab + Tab + Tab + "row.Cells[1].Content = \"0x12\"", code);
            // Called with a null manager, the import snippet still declares v_m1_Icd from C_m1.
            Assert.Contains("v_m1_Icd = C_m1()", service.GetImportCodeSnippet(null));
        }

        [Fact]
        public void DdsMsgFilterByTopicNameReportsATwoCharacterRelationalCondition()
        {
            var msg = Nav();
            // A condition without a leading == is used as given in the if and in ExpectedValue,
            // while the failure text expected below reads ==<5.
            msg.SignalInMsgs[0].FilterCondition = "<5";
            var (service, manager) = Filter(msg, true, "");
            string code = service.GetBlockResourceModel(manager).Code;
            Assert.Contains(Tab + Tab + "if(parseData.s_0005<5):", code);
            Assert.Contains(Tab + "PrintData.ExpectedValue= \"<5\"", code);
            Assert.Contains("的\"+ \"==<5条件不通过\")", code);
        }
    }
}
