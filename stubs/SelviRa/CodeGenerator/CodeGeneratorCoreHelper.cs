// Stand-in for the host SDK's code generator helpers (SelviRa.CodeGenerator.Core).
using System;
using System.Collections.Generic;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.CodeGenerator.Core
{
    public static class CodeGeneratorCoreHelper
    {
        public static string GetObjectMemberName(int index) => throw new NotImplementedException();
        public static string GetClassName(string guid) => throw new NotImplementedException();
        public static string GetIcdVarName(string guid) => throw new NotImplementedException();
        public static string GenIcdGuid(string guid) => throw new NotImplementedException();
        public static SignalInMsg MsgDataInfoConvertToSignalInMsg(MsgDataInfo msg) => throw new NotImplementedException();
        public static List<StructureInfoModel> GenStructureInfoModels(SignalInMsg signal) => throw new NotImplementedException();
        public static string GenMsgDataInfoDefineCode(MsgDataInfo msg) => throw new NotImplementedException();
        public static string SetSignalValueCode(SignalInMsg signal, string valueStr, Dictionary<string, SignalBindingInfo> bindings) => throw new NotImplementedException();
        public static string GetEncodeCodes(MsgDataInfo msg, string msgVarName, string sendDataVarName, string icdVarName) => throw new NotImplementedException();
    }
}
