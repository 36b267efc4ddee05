// Replacement written for this project: property validation of business objects (mandatory values,
// codes from a list, maximum lengths) and the code/description lists that drop-downs show.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using CargoWise.EntityFramework;

namespace CargoWise.ComponentModel
{
    /// <summary>The most characters the property may hold; Validate checks it.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MaxLengthAttribute : Attribute
    {
        public MaxLengthAttribute(int length)
        {
            Length = length;
        }

        public int Length { get; private set; }
    }

    /// <summary>Names the property of the same object that holds the valid codes (a CodeDescriptionPairList).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ListAttribute : Attribute
    {
        public ListAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class CodeDescriptionPair
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    /// <summary>Codes with their descriptions, in the order added; a code may appear more than once.</summary>
    public class CodeDescriptionPairList : IEnumerable<CodeDescriptionPair>
    {
        readonly List<CodeDescriptionPair> pairs = new List<CodeDescriptionPair>();

        public void AddPair(string code, string description)
        {
            pairs.Add(new CodeDescriptionPair { Code = code ?? "", Description = description ?? "" });
        }

        public bool ContainsCode(string code)
        {
            return pairs.Any(p => p.Code == code);
        }

        /// <summary>The description of the code, or the code itself when the list lacks it.</summary>
        public string GetDescriptionFromCode(string code)
        {
            var pair = pairs.FirstOrDefault(p => p.Code == code);
            return pair == null ? code : pair.Description;
        }

        public IEnumerator<CodeDescriptionPair> GetEnumerator() { return pairs.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>One property of a business object: its value, its list, and its validation messages.</summary>
    public class ZPropertyInfo
    {
        public ZPropertyInfo(BusinessObject owner, string name)
        {
            Owner = owner;
            Name = name;
        }

        public BusinessObject Owner { get; private set; }
        public string Name { get; private set; }

        PropertyInfo Property { get { return Owner.GetType().GetProperty(Name); } }

        public object Value { get { return Property.GetValue(Owner); } }

        /// <summary>The words of the name without its column prefix: "HA_FullName" gives "Full Name".</summary>
        public string DisplayName { get { return Words(Name); } }

        /// <summary>The list that the property's [List] attribute names, or null.</summary>
        public CodeDescriptionPairList List
        {
            get
            {
                var list = (ListAttribute)Attribute.GetCustomAttribute(Property, typeof(ListAttribute));
                var source = list == null ? null : Owner.GetType().GetProperty(list.Name);
                return source == null ? null : source.GetValue(Owner) as CodeDescriptionPairList;
            }
        }

        public void AddError(string message)
        {
            Owner.AddError(Name, message);
        }

        public void ClearAllNotifications()
        {
            Owner.ClearErrors(Name);
        }

        internal static string Words(string name)
        {
            return Regex.Replace(name.Substring(name.LastIndexOf('_') + 1), "(?<=[a-z])(?=[A-Z])", " ");
        }
    }

    public static class MandatoryValidation
    {
        /// <summary>Adds a message when the property is empty.</summary>
        public static void CheckEntered(ZPropertyInfo info)
        {
            if (Convert.ToString(info.Value).Trim().Length == 0)
                info.AddError(info.DisplayName + " is required.");
        }
    }

    public static class ListValidation
    {
        /// <summary>Adds a message when the property holds a code that its list lacks; empty passes.</summary>
        public static void ErrorIfInvalidCode(ZPropertyInfo info)
        {
            var code = Convert.ToString(info.Value);
            var list = info.List;
            if (code.Length > 0 && list != null && !list.ContainsCode(code))
                info.AddError(string.Format("'{0}' is not a valid {1}.", code, info.DisplayName));
        }
    }
}
