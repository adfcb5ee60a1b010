// Stand-in for the host's code manager (ICodeManagementService), built from a design's variables and structures.
using System;
using System.Collections.Generic;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.CodeGenerator.Core
{
    public class CodeManagementService : ICodeManagementService
    {
        public CodeManagementService(IEnumerable<VariableInfoModel> variables, IEnumerable<StructureInfoModel> structures) => throw new NotImplementedException();
        public string GetVarName(string guid) => throw new NotImplementedException();
        public string GetIcdVarName(string guid) => throw new NotImplementedException();
        public string GetObjectClassName(string guid) => throw new NotImplementedException();
        public IEnumerable<VariableInfoModel> GetAllVariableInfoModels() => throw new NotImplementedException();
        public List<StructureInfoModel> GetAllStructureInfoModels() => throw new NotImplementedException();
        public string Indent(string code, int level) => throw new NotImplementedException();
        public string GetSendExecutorMessageFunctionCode(int level, string name, string type, int state, string guid, string message, string messageType) => throw new NotImplementedException();
    }
}
