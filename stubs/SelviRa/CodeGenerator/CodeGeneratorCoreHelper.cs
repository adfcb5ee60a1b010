// Stand-in for the host SDK's code generator helpers (SelviRa.CodeGenerator.Core).
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SelviRa.Core.Helpers;
using SelviRa.Model.Enums;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.CodeGenerator.Core
{
    /// <summary>
    /// Python names and code for ICD messages: a message and each signal that has children become a
    /// class whose members are s_0001, s_0002, ... in signal order.
    /// </summary>
    public static class CodeGeneratorCoreHelper
    {
        public static string GetObjectMemberName(int index)
        {
            return "s_" + (index + 1).ToString("0000");
        }

        public static string GetClassName(string guid)
        {
            return "C_" + Identifier(guid);
        }

        /// <summary>
        /// The name of the variable whose guid is GenIcdGuid(guid).
        /// </summary>
        public static string GetIcdVarName(string guid)
        {
            return GetVarName(GenIcdGuid(guid));
        }

        public static string GenIcdGuid(string guid)
        {
            return guid + "_Icd";
        }

        internal static string GetVarName(string guid)
        {
            return "v_" + Identifier(guid);
        }

        private static string Identifier(string guid)
        {
            return Regex.Replace(guid ?? "", "[^A-Za-z0-9_]", "_");
        }

        /// <summary>
        /// The message as one signal with the message's guid, name and signals.
        /// </summary>
        public static SignalInMsg MsgDataInfoConvertToSignalInMsg(MsgDataInfo msg)
        {
            return new SignalInMsg { Guid = msg.Guid, Name = msg.Name, EncodingMode = EncodingMode.Structure, BitLength = msg.GetBitLength(), SignalInMsgs = msg.SignalInMsgs };
        }

        /// <summary>
        /// One structure for the signal and for each signal below it that has children; a member
        /// with children is a Structure whose Guid is that signal's.
        /// </summary>
        public static List<StructureInfoModel> GenStructureInfoModels(SignalInMsg signal)
        {
            return Structured(signal).Select(s => new StructureInfoModel
            {
                Guid = s.Guid,
                StructureName = s.Name,
                MemberDefines = s.SignalInMsgs.Select(x => new VariableInfoModel
                {
                    Guid = x.Guid,
                    VariableName = x.Name,
                    VariableType = x.SignalInMsgs.Count > 0 ? VariableType.Structure : VariableType.Int,
                    ObjectDefineGuid = x.SignalInMsgs.Count > 0 ? x.Guid : null
                }).ToList()
            }).ToList();
        }

        /// <summary>
        /// The classes of the message's structures. The message's class also packs its leaf signals,
        /// in order and at their bit lengths, into bytes (pack) and back (unpack); len() is its
        /// byte length.
        /// </summary>
        public static string GenMsgDataInfoDefineCode(MsgDataInfo msg)
        {
            string t = CodeSnippetSpaceStringHelper.tabSig;
            SignalInMsg top = MsgDataInfoConvertToSignalInMsg(msg);
            int bits = Leaves(top).Sum(x => x.BitLength);
            string shift = "(len(self) * 8 - " + bits + ")";
            string code = "";
            foreach (var s in Structured(top))
            {
                code += "class " + GetClassName(s.Guid) + "(object):\r\n" + t + "def __init__(self):\r\n" +
                    string.Concat(s.SignalInMsgs.Select((x, j) => t + t + "self." + GetObjectMemberName(j) + " = " + (x.SignalInMsgs.Count > 0 ? GetClassName(x.Guid) + "()" : "0") + "\r\n")) +
                    t + "def fields(self):\r\n" + t + t + "return " +
                    string.Join(" + ", s.SignalInMsgs.Select((x, j) => x.SignalInMsgs.Count > 0 ? "self." + GetObjectMemberName(j) + ".fields()" : "[(self, '" + GetObjectMemberName(j) + "', " + x.BitLength + ")]")) + "\r\n";
                if (s == top)
                {
                    code += t + "def __len__(self):\r\n" + t + t + "return " + (bits + 7) / 8 + "\r\n" +
                        t + "def pack(self):\r\n" + t + t + "value = 0\r\n" +
                        t + t + "for obj, name, bits in self.fields():\r\n" +
                        t + t + t + "value = (value << bits) | (int(getattr(obj, name)) & ((1 << bits) - 1))\r\n" +
                        t + t + "return bytearray.fromhex('%0*x' % (len(self) * 2, value << " + shift + "))\r\n" +
                        t + "def unpack(self, data):\r\n" +
                        t + t + "value = int('0' + ''.join('%02x' % b for b in bytearray(data)), 16) >> " + shift + "\r\n" +
                        t + t + "for obj, name, bits in reversed(self.fields()):\r\n" +
                        t + t + t + "setattr(obj, name, value & ((1 << bits) - 1))\r\n" +
                        t + t + t + "value >>= bits\r\n";
                }
            }
            return code;
        }

        /// <summary>
        /// Assigns a bound signal's expression to its member; a signal that keeps its original value,
        /// or has no binding, gets no code.
        /// </summary>
        public static string SetSignalValueCode(SignalInMsg signal, string valueStr, Dictionary<string, SignalBindingInfo> bindings)
        {
            if (bindings.TryGetValue(signal.Guid, out SignalBindingInfo binding) && !binding.isUseOriginalValue)
            {
                return valueStr + " = " + binding.bindingVarExp + "\r\n";
            }
            return "";
        }

        /// <summary>
        /// Copies the message variable's members into the ICD variable and packs it into the send
        /// variable.
        /// </summary>
        public static string GetEncodeCodes(MsgDataInfo msg, string msgVarName, string sendDataVarName, string icdVarName)
        {
            return string.Concat(msg.SignalInMsgs.Select((x, j) => icdVarName + "." + GetObjectMemberName(j) + " = " + msgVarName + "." + GetObjectMemberName(j) + "\r\n")) +
                sendDataVarName + " = " + icdVarName + ".pack()";
        }

        private static IEnumerable<SignalInMsg> Structured(SignalInMsg signal)
        {
            return new[] { signal }.Concat(signal.SignalInMsgs.Where(x => x.SignalInMsgs.Count > 0).SelectMany(Structured));
        }

        private static IEnumerable<SignalInMsg> Leaves(SignalInMsg signal)
        {
            return signal.SignalInMsgs.Count == 0 ? new[] { signal } : signal.SignalInMsgs.SelectMany(Leaves);
        }
    }
}
