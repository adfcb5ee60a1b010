// Stand-in for the host SDK's code generation interfaces (SelviRa.Interfaces.*, SelviRa.CodeGenerator.Core.Interfaces).
using System.Collections.Generic;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.Interfaces.CodeGenerator
{
    /// <summary>
    /// What a block hands the code generator.
    /// </summary>
    public interface ICodeResourceService
    {
    }

    public interface IPyCodeResourceService : ICodeResourceService
    {
        List<LibResource> DependentLibs { get; }

        List<VariableInfoModel> InternalVariables { get; }

        string GetImportCodeSnippet(ICodeManagementService varManageService);
    }

    /// <summary>
    /// The generator's view of a design's variables and structures, and the names it gives them.
    /// </summary>
    public interface ICodeManagementService
    {
        string GetVarName(string guid);

        string GetIcdVarName(string guid);

        string GetObjectClassName(string guid);

        IEnumerable<VariableInfoModel> GetAllVariableInfoModels();

        List<StructureInfoModel> GetAllStructureInfoModels();

        string Indent(string code, int level);

        string GetSendExecutorMessageFunctionCode(int level, string name, string type, int state, string guid, string message, string messageType);
    }
}

namespace SelviRa.Interfaces.ComponentInterface.ResourceClass
{
    /// <summary>
    /// A service that names the libraries it depends on.
    /// </summary>
    public interface IDependencies
    {
        List<LibResourceModel> LibResourceModels { get; }
    }
}

namespace SelviRa.CodeGenerator.Core.Interfaces
{
    /// <summary>
    /// A handler a controller registers for the blocks it executes.
    /// </summary>
    public interface IHandleExecuteComponent
    {
    }
}
