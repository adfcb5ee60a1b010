// Stand-in for the host's code manager (ICodeManagementService), built from a design's variables and structures.
using System.Collections.Generic;
using System.Linq;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.CodeGenerator.Core
{
    /// <summary>
    /// Names variables, ICD variables and classes after their guids, and indents code.
    /// </summary>
    public class CodeManagementService : ICodeManagementService
    {
        private readonly List<VariableInfoModel> variables;

        private readonly List<StructureInfoModel> structures;

        public CodeManagementService(IEnumerable<VariableInfoModel> variables, IEnumerable<StructureInfoModel> structures)
        {
            this.variables = variables.ToList();
            this.structures = structures.ToList();
        }

        public string GetVarName(string guid) => CodeGeneratorCoreHelper.GetVarName(guid);

        public string GetIcdVarName(string guid) => CodeGeneratorCoreHelper.GetIcdVarName(guid);

        public string GetObjectClassName(string guid) => CodeGeneratorCoreHelper.GetClassName(guid);

        public IEnumerable<VariableInfoModel> GetAllVariableInfoModels() => variables;

        public List<StructureInfoModel> GetAllStructureInfoModels() => structures;

        /// <summary>
        /// Puts level times the indentation before every line.
        /// </summary>
        public string Indent(string code, int level)
        {
            string prefix = string.Concat(Enumerable.Repeat(CodeSnippetSpaceStringHelper.tabSig, level));
            return string.Join("\n", code.Split('\n').Select(x => prefix + x));
        }

        /// <summary>
        /// A printInfo call that reports the message (a Python expression) for the block.
        /// </summary>
        public string GetSendExecutorMessageFunctionCode(int level, string name, string type, int state, string guid, string message, string messageType)
        {
            return "printInfo('" + level + "','" + name + "','" + type + "','" + state + "','" + guid + "'," + message + "," + messageType + ")";
        }
    }
}
