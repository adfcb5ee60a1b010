// Stand-in for the host SDK's helpers (SelviRa.Core.Helpers, SelviRa.Core.ExtensionMethod).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.Assembly;

namespace SelviRa.Core.Helpers
{
    public enum ComponentViewStyle
    {
        Tagging,
        View,
        Top,
        Blue,
        ComplexSetting
    }

    /// <summary>
    /// Reads and writes an object's public properties and fields by name; an ElementModel keeps
    /// a name that has no member as an entry.
    /// </summary>
    public static class ObjHelper
    {
        public static IEnumerable<string> MemberNames(object obj)
        {
            Type type = obj.GetType();
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => x.CanRead && x.GetIndexParameters().Length == 0).Select(x => x.Name)
                .Concat(type.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(x => x.Name));
        }

        /// <summary>
        /// The value of the member or entry, converted to T; default(T) when there is none.
        /// </summary>
        public static T GetProperty<T>(this object obj, string name)
        {
            Type type = obj.GetType();
            PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            object value = null;
            if (property != null && property.GetIndexParameters().Length == 0)
            {
                value = property.GetValue(obj);
            }
            else if (field != null)
            {
                value = field.GetValue(obj);
            }
            else if (obj is ElementModel model)
            {
                model.Entries.TryGetValue(name, out value);
            }
            return (T)ConvertTo(value, typeof(T));
        }

        /// <summary>
        /// Writes the member of that name, converting the value to its type; without one, an
        /// ElementModel keeps the value as an entry.
        /// </summary>
        public static void SetProperty(this object obj, string name, object value)
        {
            Type type = obj.GetType();
            PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
            {
                property.SetValue(obj, ConvertTo(value, property.PropertyType));
            }
            else if (field != null)
            {
                field.SetValue(obj, ConvertTo(value, field.FieldType));
            }
            else if (obj is ElementModel model)
            {
                model.Entries[name] = value;
            }
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is JToken token)
            {
                return token.ToObject(type);
            }
            if (type.IsEnum)
            {
                return value is string text ? Enum.Parse(type, text) : Enum.ToObject(type, value);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return Convert.ChangeType(value, type);
            }
            return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(value), type);
        }
    }

    public static class IdHelper
    {
        /// <summary>
        /// A new identifier: 32 hex digits, no '_' or '-'.
        /// </summary>
        public static string NewGuid()
        {
            return Guid.NewGuid().ToString("N");
        }
    }

    public static class CodeSnippetSpaceStringHelper
    {
        /// <summary>
        /// One level of indentation in generated Python.
        /// </summary>
        public static string tabSig = "    ";
    }

    public static class AssemblyHelper
    {
        /// <summary>
        /// The text of &lt;name&gt;.json in the folder (the application's folder when null), or null
        /// when there is none.
        /// </summary>
        public static string GetAssemblyJson(string name, string folder)
        {
            string path = Path.Combine(folder ?? AppDomain.CurrentDomain.BaseDirectory, name + ".json");
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }

    public static class JsonHelper
    {
        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    /// <summary>
    /// The host's toolbox: top-level blocks and blocks that link to a controller.
    /// </summary>
    public static class ComponentHelper
    {
        public static List<ComponentModel> Components { get; } = new List<ComponentModel>();

        public static List<ComponentModel> ControllerComponents { get; } = new List<ComponentModel>();
    }
}

namespace SelviRa.Core.ExtensionMethod
{
    public static class CollectionExtension
    {
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
