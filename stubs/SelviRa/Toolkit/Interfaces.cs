// Stand-in for the host SDK's design interfaces (SelviRa.Toolkit.Interfaces).
using System.Collections.Generic;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.Toolkit.Interfaces
{
    /// <summary>
    /// A block placed in a design.
    /// </summary>
    public interface ILogicDesignItem
    {
        string Guid { get; }

        string RelevanceControllerGuid { get; }

        string Type { get; }

        object GetAttribute(string AttributeName);
    }

    /// <summary>
    /// A design: the blocks the user placed.
    /// </summary>
    public interface ILogicDesign
    {
        IEnumerable<ILogicDesignItem> TotalInvItems { get; }

        List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true);
    }
}
