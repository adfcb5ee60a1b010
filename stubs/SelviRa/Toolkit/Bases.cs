// Stand-in for the host SDK's block bases and design (SelviRa.Toolkit.ViewMdoels, SelviRa.Core.Base):
// what the host does for a block between placing it and generating its code.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Newtonsoft.Json;
using Prism.Mvvm;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Toolkit.Windows;

namespace SelviRa.Toolkit.ViewMdoels
{
    /// <summary>
    /// A block of a design.
    /// </summary>
    public abstract class EditorItemBase : BindableBase, ILogicDesignItem
    {
        protected EditorItemBase()
        {
            Name = Type;
            DisplayName = Type;
        }

        public string Guid { get; set; } = IdHelper.NewGuid();

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Type => GetType().Name;

        public string AssemblyName { get; set; }

        public string Region { get; set; }

        public string FatherId { get; set; }

        /// <summary>
        /// The controller the user linked this block to.
        /// </summary>
        public string RelevanceControllerGuid { get; set; }

        /// <summary>
        /// The design the block was added to.
        /// </summary>
        [JsonIgnore]
        public ILogicDesign LogicDesign { get; set; }

        [JsonIgnore]
        public ControlTemplate ViewTemplate { get; set; }

        [JsonIgnore]
        public ControlTemplate SettingTemplate { get; set; }

        [JsonIgnore]
        public ControlTemplate ComplexSettingTemplate { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public bool IsResize { get; set; }

        public string ErrorText { get; set; }

        public string NewInterneVariableGuid(int index)
        {
            return Guid + "_Variable" + index;
        }

        public string NewInterneStructureGuid(int index)
        {
            return Guid + "_Structure" + index;
        }

        public virtual object GetAttribute(string AttributeName)
        {
            return this.GetProperty<object>(AttributeName);
        }

        /// <summary>
        /// Shows the block's setting template in a window, with the block as its DataContext.
        /// </summary>
        public virtual void OpenSettingView()
        {
            new SettingView(SettingTemplate, this).ShowDialog();
        }

        public virtual List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            return new List<VariableInfoModel>();
        }

        public virtual List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            return new List<StructureInfoModel>();
        }

        public virtual List<string> GetVariableChangeList(List<string> Keys = null)
        {
            return new List<string>();
        }

        /// <summary>
        /// Writes the block's identity and link into the model.
        /// </summary>
        public virtual ElementModel ExportProperties(ElementModel dataModel = null)
        {
            ElementModel model = dataModel ?? new ElementModel();
            model.Guid = Guid;
            model.Name = Name;
            model.SetProperty("Type", Type);
            model.SetProperty("DisplayName", DisplayName);
            model.SetProperty("RelevanceControllerGuid", RelevanceControllerGuid);
            return model;
        }

        public virtual List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            return new List<ICodeResourceService>();
        }

        public virtual string CheckError(string ErrorText = null)
        {
            this.ErrorText = ErrorText;
            return ErrorText;
        }

        public virtual bool Search(string Keyword)
        {
            return string.IsNullOrEmpty(Keyword) || (Name ?? "").Contains(Keyword) || (DisplayName ?? "").Contains(Keyword);
        }

        /// <summary>
        /// A block can link to any other block.
        /// </summary>
        public virtual bool CheckLinkTarget(ILogicDesignItem item)
        {
            return item != null && item.Guid != Guid;
        }

        public virtual bool CheckPassiveLink(ILogicDesignItem item)
        {
            return item != null && item.Guid != Guid;
        }

        /// <summary>
        /// Told when another block of the design changed; blocks that follow it override this.
        /// </summary>
        public virtual void RefreshNotification(EditorItemBase designItem, RefreshTypes refreshType = RefreshTypes.Normal)
        {
        }
    }

    /// <summary>
    /// A block the generated program executes.
    /// </summary>
    public abstract class InvokableBase : EditorItemBase
    {
        public ComponentViewStyle ComponentStyle { get; set; }

        public bool IsDoubleClickOpen { get; set; } = true;

        public bool IsLink { get; set; }

        public bool IsShowBorder { get; set; }
    }

    /// <summary>
    /// The blocks the user placed, and their variables.
    /// </summary>
    public class LogicDesign : ILogicDesign
    {
        private readonly List<EditorItemBase> items = new List<EditorItemBase>();

        /// <summary>
        /// The design opened last is the host's current one.
        /// </summary>
        public LogicDesign()
        {
            EditorStudioViewModel.Instance.CurrentLogicDesign = this;
        }

        public IEnumerable<ILogicDesignItem> TotalInvItems => items;

        public void Add(EditorItemBase item)
        {
            item.LogicDesign = this;
            items.Add(item);
        }

        /// <summary>
        /// The link the user draws from a block to its controller.
        /// </summary>
        public void Link(EditorItemBase item, EditorItemBase controller)
        {
            item.RelevanceControllerGuid = controller.Guid;
        }

        public List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            return items.SelectMany(x => x.GetVariables(IsSelfBuilt, isBuiltIncomponent)).ToList();
        }
    }

    /// <summary>
    /// The host's main view model.
    /// </summary>
    public class EditorStudioViewModel
    {
        public static EditorStudioViewModel Instance { get; } = new EditorStudioViewModel();

        public LogicDesign CurrentLogicDesign { get; set; }

        public List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            return CurrentLogicDesign?.GetVariables(IsSelfBuilt, isBuiltIncomponent) ?? new List<VariableInfoModel>();
        }
    }
}

namespace SelviRa.Core.Base
{
    /// <summary>
    /// A controller block: the blocks linked to it follow its changes.
    /// </summary>
    public abstract class ControllerBase : EditorItemBase
    {
        /// <summary>
        /// Tells every other block of the design that this controller changed.
        /// </summary>
        public void RefreshNotification()
        {
            if (LogicDesign == null)
            {
                return;
            }
            foreach (var item in LogicDesign.TotalInvItems.OfType<EditorItemBase>().Where(x => x != this).ToList())
            {
                item.RefreshNotification(this, RefreshTypes.Normal);
            }
        }
    }
}
