// Replacement written for this project: the value types (ZString, ZGuid, ZDateTime, ZBlob) that the
// sites use, with the conversions and members their code calls.
using System;
using System.Globalization;
using Enterprise.ZArchitecture.Core.Web.Resources;

namespace CargoWise.Types
{
    /// <summary>A string that is never null: a missing value reads as the empty string.</summary>
    [Serializable]
    public struct ZString : IEquatable<ZString>, IComparable
    {
        public static readonly ZString Empty = new ZString("");

        readonly string value;

        public ZString(string value)
        {
            this.value = value;
        }

        public bool IsEmpty { get { return string.IsNullOrEmpty(value); } }

        public int Length { get { return ToString().Length; } }

        public static implicit operator ZString(string value) { return new ZString(value); }
        public static implicit operator string(ZString value) { return value.ToString(); }

        public static bool operator ==(ZString a, ZString b) { return a.Equals(b); }
        public static bool operator !=(ZString a, ZString b) { return !a.Equals(b); }

        public bool Equals(ZString other) { return string.Equals(ToString(), other.ToString()); }
        public override bool Equals(object obj) { return obj is ZString && Equals((ZString)obj) || obj is string && ToString() == (string)obj; }
        public override int GetHashCode() { return ToString().GetHashCode(); }
        public override string ToString() { return value ?? ""; }
        public int CompareTo(object obj) { return string.CompareOrdinal(ToString(), Convert.ToString(obj)); }

        /// <summary>A resource string: the default text given in the call.</summary>
        public static string Get(ResourceStringCategory category, string key, string defaultText)
        {
            return defaultText;
        }

        /// <summary>A resource string formatted with its arguments.</summary>
        public static string Format(ResourceStringCategory category, string key, string defaultFormat, params object[] args)
        {
            return string.Format(defaultFormat, args);
        }
    }

    /// <summary>A Guid key. Empty is Guid.Empty; text is the lower-case "D" form.</summary>
    [Serializable]
    public struct ZGuid : IEquatable<ZGuid>
    {
        /// <summary>The key that stands for no record.</summary>
        public static readonly ZGuid Missing = new ZGuid(Guid.Empty);

        readonly Guid value;

        public ZGuid(Guid value)
        {
            this.value = value;
        }

        public bool IsEmpty { get { return value == Guid.Empty; } }

        public Guid ToGuid() { return value; }

        public static bool TryParse(string text, out ZGuid result)
        {
            Guid guid;
            var ok = Guid.TryParse(text, out guid);
            result = new ZGuid(guid);
            return ok;
        }

        public static implicit operator ZGuid(Guid value) { return new ZGuid(value); }
        public static implicit operator Guid(ZGuid value) { return value.value; }

        public static bool operator ==(ZGuid a, ZGuid b) { return a.value == b.value; }
        public static bool operator !=(ZGuid a, ZGuid b) { return a.value != b.value; }

        public bool Equals(ZGuid other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ZGuid && Equals((ZGuid)obj) || obj is Guid && value == (Guid)obj; }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString("D"); }
    }

    /// <summary>A date and time that may be empty (no value).</summary>
    [Serializable]
    public struct ZDateTime : IComparable
    {
        readonly DateTime? value;

        public ZDateTime(DateTime value)
        {
            this.value = value;
        }

        public static ZDateTime Today { get { return new ZDateTime(DateTime.Today); } }

        public bool IsEmpty { get { return !value.HasValue; } }
        public bool IsValid { get { return value.HasValue && value.Value > DateTime.MinValue; } }

        public int Year { get { return ToDateTime().Year; } }
        public int Month { get { return ToDateTime().Month; } }
        public int Day { get { return ToDateTime().Day; } }
        public int Hour { get { return ToDateTime().Hour; } }
        public int Minute { get { return ToDateTime().Minute; } }
        public int Second { get { return ToDateTime().Second; } }

        public DateTime ToDateTime() { return value ?? DateTime.MinValue; }

        public ZDateTime AddDays(double days) { return IsEmpty ? this : new ZDateTime(value.Value.AddDays(days)); }

        public string ToShortDateString() { return IsEmpty ? "" : value.Value.ToShortDateString(); }
        public string ToLongTimeString() { return IsEmpty ? "" : value.Value.ToLongTimeString(); }

        public static implicit operator ZDateTime(DateTime value) { return new ZDateTime(value); }

        public int CompareTo(object obj) { return ToDateTime().CompareTo(obj is ZDateTime ? ((ZDateTime)obj).ToDateTime() : (DateTime)obj); }
        public override string ToString() { return IsEmpty ? "" : value.Value.ToString(CultureInfo.CurrentCulture); }
    }

    /// <summary>Binary data kept in a BLOB column.</summary>
    [Serializable]
    public struct ZBlob
    {
        readonly byte[] value;

        public ZBlob(byte[] value)
        {
            this.value = value;
        }

        public bool IsEmpty { get { return value == null || value.Length == 0; } }

        public static explicit operator byte[](ZBlob blob) { return blob.value; }
    }

    public static class DecimalExtensions
    {
        /// <summary>The value without trailing zeros after the decimal point: 10.500 gives "10.5".</summary>
        public static string ToStringTrimZeros(this decimal value)
        {
            return value.ToString("0.############################", CultureInfo.CurrentCulture);
        }
    }
}
