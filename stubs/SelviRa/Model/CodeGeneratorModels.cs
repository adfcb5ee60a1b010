// Stand-in for the host SDK's code generation models (SelviRa.Model.CodeGeneratorModels) and the
// export model bag (SelviRa.Model.ExportModel).
using System.Collections.Generic;
using System.Linq;
using SelviRa.Core.Helpers;
using SelviRa.Model.Enums;

namespace SelviRa.Model.CodeGeneratorModels
{
    /// <summary>
    /// A library the generated code imports.
    /// </summary>
    public class LibResourceModel
    {
        public LibResourceModel(LibTypeEnum libType, string name, ImportTypeEnum importType, string assemblyName, string alias)
        {
            LibType = libType;
            Name = name;
            ImportType = importType;
            AssemblyName = assemblyName;
            Alias = alias;
        }

        public LibTypeEnum LibType { get; }

        public string Name { get; }

        public ImportTypeEnum ImportType { get; }

        public string AssemblyName { get; }

        public string Alias { get; }
    }

    public abstract class LibResource
    {
        protected LibResource(LibResourceModel model)
        {
            Model = model;
        }

        public LibResourceModel Model { get; }
    }

    public class PythonLibResource : LibResource
    {
        public PythonLibResource(LibResourceModel model) : base(model)
        {
        }
    }

    /// <summary>
    /// The code one block contributes to the generated program.
    /// </summary>
    public class BlockResourceModel
    {
        public BlockResourceModel(string guid, string name, string code = null)
        {
            Guid = guid;
            Name = name;
            Code = code;
        }

        public string Guid { get; }

        public string Name { get; }

        public string Code { get; }
    }
}

namespace SelviRa.Model.ExportModel
{
    /// <summary>
    /// A block's exported properties: the public properties and fields of the subclass together
    /// with entries that have no property of their own.
    /// </summary>
    public class ElementModel
    {
        private readonly Dictionary<string, object> entries = new Dictionary<string, object>();

        public string Guid { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The names of the entries and of the members that are set.
        /// </summary>
        public IEnumerable<string> Keys
        {
            get
            {
                return ObjHelper.MemberNames(this).Where(x => x != nameof(Keys) && ObjHelper.GetProperty<object>(this, x) != null)
                    .Concat(entries.Keys).Distinct().ToList();
            }
        }

        public object this[string key]
        {
            get { return ObjHelper.GetProperty<object>(this, key); }
            set { ObjHelper.SetProperty(this, key, value); }
        }

        internal Dictionary<string, object> Entries => entries;

        /// <summary>
        /// Copies each entry onto the property or field of the same name, if there is one.
        /// </summary>
        public void AutoDicToProp()
        {
            foreach (var key in entries.Keys.ToList())
            {
                if (ObjHelper.MemberNames(this).Contains(key))
                {
                    ObjHelper.SetProperty(this, key, entries[key]);
                    entries.Remove(key);
                }
            }
        }
    }
}

namespace SelviRa.Model.ExportModel.ControllerComponents
{
    public enum AutoTestAnalysisorOp
    {
        RstMatch
    }

    /// <summary>
    /// What the capture analysis does and which topics it captures.
    /// </summary>
    public class EasyLabAnalysisorConfig
    {
        public AutoTestAnalysisorOp AutoTestAnalysisorOp { get; set; }

        public List<string> CaptureTopicNames { get; set; }
    }
}
