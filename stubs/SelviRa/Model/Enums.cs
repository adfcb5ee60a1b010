// Stand-in for the host SDK's enums and clone attribute (SelviRa.Model.Enums, SelviRa.Model.Attributes).
using System;

namespace SelviRa.Model.Enums
{
    public enum VariableType
    {
        Object,
        ObjectArray,
        Bool,
        String,
        Double,
        Double64Array,
        Array,
        Structure,
        Int,
        Int32,
        Char8,
        UInt8
    }

    public enum VariableSourceEnum
    {
        Internal_variable,
        ComponentInner,
        Dependency,
        Built
    }

    public enum LibTypeEnum
    {
        Python,
        Binary,
        Normal
    }

    public enum ImportTypeEnum
    {
        Normal,
        Behind,
        None
    }

    public enum RefreshTypes
    {
        Normal
    }
}

namespace SelviRa.Model.Attributes
{
    public enum CloneMode
    {
        DepthCopy,
        Full,
        ByReference,
        Text,
        Dynamic
    }

    /// <summary>
    /// Tells the host how to copy a member when a block is cloned.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class CloneParameterAttribute : Attribute
    {
        public CloneParameterAttribute()
        {
        }

        public CloneParameterAttribute(CloneMode mode, int level = 0)
        {
            CloneMode = mode;
            Level = level;
        }

        public CloneMode CloneMode { get; set; }

        public int Level { get; set; }
    }
}
