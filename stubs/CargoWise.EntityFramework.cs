// Replacement written for this project: the business object persistence (BusinessObject,
// BusinessObjectFactory, ZQuery) on the SQLite database of stubs/schema.sql.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using CargoWise.ComponentModel;
using CargoWise.Data;
using CargoWise.Schema;
using CargoWise.Types;

namespace CargoWise.EntityFramework
{
    /// <summary>Names the table of a business object and the prefix of its columns (PK is Prefix_PK).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string name, string prefix)
        {
            Name = name;
            Prefix = prefix;
        }

        public string Name { get; private set; }
        public string Prefix { get; private set; }
    }

    public enum JoinCondition
    {
        And,
        Or
    }

    public enum SQLComparisonOperator
    {
        Equals,
        GreaterThanOrEqualToDatePartOnly,
        LessThanOrEqualToDatePartOnly
    }

    /// <summary>The last-modified stamp of a business object.</summary>
    public class Logs
    {
        readonly BusinessObject owner;

        internal Logs(BusinessObject owner)
        {
            this.owner = owner;
        }

        public ZDateTime LastModifiedDate
        {
            get { return owner.GetValue<ZDateTime>(owner.Prefix + "_SystemLastEditTimeUtc"); }
        }
    }

    /// <summary>
    /// Base of the business objects. Column values are kept as the database holds them; typed
    /// properties read and write them by their own name. Objects without a Table attribute are
    /// not stored. For data binding, a property named "A+B" is the property B of the object that
    /// property A holds (see PathProperties).
    /// </summary>
    [Serializable]
    public abstract class BusinessObject : ICustomTypeDescriptor
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal readonly HashSet<string> Changed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();
        readonly Dictionary<string, object> related = new Dictionary<string, object>();
        internal bool IsDeleted;

        public BusinessObjectFactory Factory { get; internal set; }

        public bool IsInDatabase { get; internal set; }

        internal TableAttribute Table { get { return (TableAttribute)Attribute.GetCustomAttribute(GetType(), typeof(TableAttribute)); } }

        internal string Prefix { get { return Table.Prefix; } }

        internal string PKColumn { get { return Prefix + "_PK"; } }

        public ZGuid PK
        {
            get { return Table == null ? ZGuid.Missing : GetValue<ZGuid>(PKColumn); }
        }

        public Logs Logs { get { return new Logs(this); } }

        /// <summary>Marks the object for deletion when its factory saves.</summary>
        public void Delete()
        {
            IsDeleted = true;
        }

        /// <summary>Called once on an object that the factory makes with New.</summary>
        protected internal virtual void OnCreated() { }

        /// <summary>Called before a stored object is written; false leaves it unwritten.</summary>
        protected internal virtual bool OnSaving() { return true; }

        protected T Get<T>([CallerMemberName] string column = null)
        {
            return GetValue<T>(column);
        }

        protected void Set<T>(T value, [CallerMemberName] string column = null)
        {
            SetValue(column, value);
        }

        internal T GetValue<T>(string column)
        {
            object raw;
            Values.TryGetValue(column, out raw);
            return (T)Converter.FromDb(raw, typeof(T));
        }

        internal void SetValue(string column, object value)
        {
            var raw = Converter.ToDb(value);
            object old;
            if (Values.TryGetValue(column, out old) && Equals(old, raw) && !(raw is byte[]))
                return;
            Values[column] = raw;
            Changed.Add(column);
            errors.Remove(column);
        }

        /// <summary>The object whose key the column holds, loaded through the same factory.</summary>
        protected T Reference<T>(string column) where T : BusinessObject, new()
        {
            return Factory.Load<T>(GetValue<ZGuid>(column));
        }

        /// <summary>The first object whose column matches this object's value (a natural key).</summary>
        protected T ReferenceByCode<T>(ColumnSchema targetColumn, string column) where T : BusinessObject, new()
        {
            var code = GetValue<ZString>(column);
            return code.IsEmpty ? null : Factory.LoadTop1<T>(new ZQuery(targetColumn, code));
        }

        /// <summary>The child objects whose foreign key column holds this object's key.</summary>
        protected BusinessObjectCollection<T> Children<T>(string foreignKeyColumn, Action<T> onAddNew = null, [CallerMemberName] string name = null) where T : BusinessObject, new()
        {
            object collection;
            if (!related.TryGetValue(name, out collection))
                related[name] = collection = new BusinessObjectCollection<T>(this, foreignKeyColumn, onAddNew);
            return (BusinessObjectCollection<T>)collection;
        }

        #region Validation

        public bool HasErrors { get { return errors.Values.Any(list => list.Count > 0); } }

        public IList<string> GetErrors(string propertyName)
        {
            List<string> list;
            return errors.TryGetValue(propertyName, out list) ? list : new List<string>();
        }

        public void AddError(string propertyName, string message)
        {
            List<string> list;
            if (!errors.TryGetValue(propertyName, out list))
                errors[propertyName] = list = new List<string>();
            if (!list.Contains(message))
                list.Add(message);
        }

        public void ClearErrors(string propertyName)
        {
            errors.Remove(propertyName);
        }

        /// <summary>When true, property setters leave their checks to Validate.</summary>
        public bool IsValidationSuspended { get; set; }

        protected ZPropertyInfo GetZPropertyInfo(string propertyName)
        {
            return new ZPropertyInfo(this, propertyName);
        }

        /// <summary>Sets a property kept in a field of the object, not in a column.</summary>
        protected void SetNonPersistentPropertyValue<T>(ZPropertyInfo info, ref T field, T value)
        {
            field = value;
        }

        /// <summary>Runs the [MaxLength] and pre-save checks; true when no property has a message.</summary>
        public bool Validate()
        {
            errors.Clear();
            foreach (var property in GetType().GetProperties())
            {
                var max = (MaxLengthAttribute)Attribute.GetCustomAttribute(property, typeof(MaxLengthAttribute));
                if (max != null && Convert.ToString(property.GetValue(this)).Length > max.Length)
                    AddError(property.Name, string.Format("{0} may have at most {1} characters.", ZPropertyInfo.Words(property.Name), max.Length));
            }
            RunPreSaveValidationCore();
            return !HasErrors;
        }

        protected virtual void RunPreSaveValidationCore() { }

        #endregion

        #region ICustomTypeDescriptor: the reflected properties, plus "A+B" paths

        AttributeCollection ICustomTypeDescriptor.GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        string ICustomTypeDescriptor.GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        string ICustomTypeDescriptor.GetComponentName() { return null; }
        TypeConverter ICustomTypeDescriptor.GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() { return null; }
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() { return null; }
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) { return null; }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() { return new PathProperties(TypeDescriptor.GetProperties(this, true)); }
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) { return new PathProperties(TypeDescriptor.GetProperties(this, attributes, true)); }
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) { return this; }

        #endregion
    }

    /// <summary>The children of a business object under one foreign key.</summary>
    public class BusinessObjectCollection<T> : IEnumerable<T> where T : BusinessObject, new()
    {
        readonly BusinessObject parent;
        readonly string foreignKeyColumn;
        readonly Action<T> onAddNew;
        List<T> items;

        internal BusinessObjectCollection(BusinessObject parent, string foreignKeyColumn, Action<T> onAddNew)
        {
            this.parent = parent;
            this.foreignKeyColumn = foreignKeyColumn;
            this.onAddNew = onAddNew;
        }

        List<T> Items
        {
            get
            {
                if (items == null)
                    items = parent.IsInDatabase ? parent.Factory.Load<T>(new ZQuery(new ColumnSchema(foreignKeyColumn), parent.PK)).ToList() : new List<T>();
                items.RemoveAll(item => item.IsDeleted);
                return items;
            }
        }

        public T AddNew()
        {
            var item = parent.Factory.New<T>();
            item.SetValue(foreignKeyColumn, parent.PK);
            if (onAddNew != null)
                onAddNew(item);
            Items.Add(item);
            return item;
        }

        public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// The properties of a business object; Find also answers a path "A+B" (the property B of the
    /// object that property A holds), as grids and data keys name related values.
    /// </summary>
    internal class PathProperties : PropertyDescriptorCollection
    {
        public PathProperties(PropertyDescriptorCollection properties)
            : base(properties.Cast<PropertyDescriptor>().ToArray())
        {
        }

        public override PropertyDescriptor Find(string name, bool ignoreCase)
        {
            var plus = name.IndexOf('+');
            if (plus < 0)
                return base.Find(name, ignoreCase);
            var first = base.Find(name.Substring(0, plus), ignoreCase);
            return first == null ? null : new PathProperty(name, first, name.Substring(plus + 1), ignoreCase);
        }
    }

    internal class PathProperty : PropertyDescriptor
    {
        readonly PropertyDescriptor first;
        readonly string rest;
        readonly bool ignoreCase;

        public PathProperty(string name, PropertyDescriptor first, string rest, bool ignoreCase)
            : base(name, null)
        {
            this.first = first;
            this.rest = rest;
            this.ignoreCase = ignoreCase;
        }

        PropertyDescriptor Next(object owner)
        {
            return owner == null ? null : TypeDescriptor.GetProperties(owner).Find(rest, ignoreCase);
        }

        public override object GetValue(object component)
        {
            var owner = first.GetValue(component);
            var next = Next(owner);
            return next == null ? null : next.GetValue(owner);
        }

        public override Type ComponentType { get { return first.ComponentType; } }
        public override bool IsReadOnly { get { return true; } }
        public override Type PropertyType { get { return typeof(object); } }
        public override bool CanResetValue(object component) { return false; }
        public override void ResetValue(object component) { }
        public override void SetValue(object component, object value) { throw new NotSupportedException(); }
        public override bool ShouldSerializeValue(object component) { return false; }
    }

    /// <summary>A list of business objects that sorts by a property name (or "A+B" path).</summary>
    public class BusinessObjectList<T> : List<T> where T : BusinessObject
    {
        public BusinessObjectList() { }

        public BusinessObjectList(IEnumerable<T> items) : base(items) { }

        public void ApplySort(string propertyName, ListSortDirection direction)
        {
            Func<T, object> value = item => TypeDescriptor.GetProperties(item).Find(propertyName, true).GetValue(item);
            var sorted = direction == ListSortDirection.Ascending ? this.OrderBy(value, Comparer<object>.Default).ToList() : this.OrderByDescending(value, Comparer<object>.Default).ToList();
            Clear();
            AddRange(sorted);
        }

        /// <summary>Sorts by a grid's sort expression ("Name" or "Name DESC"); empty leaves the order.</summary>
        public BusinessObjectList<T> SortBy(string expression)
        {
            if (!string.IsNullOrEmpty(expression))
            {
                var parts = expression.Trim().Split(' ');
                ApplySort(parts[0], parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase) ? ListSortDirection.Descending : ListSortDirection.Ascending);
            }
            return this;
        }
    }

    /// <summary>A WHERE clause built from column conditions; values become parameters.</summary>
    public class ZQuery
    {
        readonly StringBuilder where = new StringBuilder();
        readonly List<object> values = new List<object>();

        public ZQuery() { }

        public ZQuery(ColumnSchema column, object value)
        {
            AddToFilter(JoinCondition.And, column, SQLComparisonOperator.Equals, value);
        }

        public void AddToFilter(JoinCondition join, ColumnSchema column, SQLComparisonOperator comparison, object value)
        {
            if (where.Length > 0)
                where.Append(join == JoinCondition.And ? " AND " : " OR ");
            var parameter = "@p" + values.Count;
            switch (comparison)
            {
                case SQLComparisonOperator.GreaterThanOrEqualToDatePartOnly:
                    where.AppendFormat("date({0}) >= date({1})", column.Name, parameter);
                    break;
                case SQLComparisonOperator.LessThanOrEqualToDatePartOnly:
                    where.AppendFormat("date({0}) <= date({1})", column.Name, parameter);
                    break;
                default:
                    where.AppendFormat("{0} = {1}", column.Name, parameter);
                    break;
            }
            values.Add(Converter.ToDb(value));
        }

        internal string Where { get { return where.Length == 0 ? "1 = 1" : where.ToString(); } }

        internal object[] Values { get { return values.ToArray(); } }
    }

    /// <summary>
    /// Keeps what it loaded or made, one object per key, and saves them all in one transaction.
    /// </summary>
    [Serializable]
    public class BusinessObjectFactory
    {
        readonly List<BusinessObject> objects = new List<BusinessObject>();
        readonly Dictionary<string, BusinessObject> byKey = new Dictionary<string, BusinessObject>();

        static string KeyOf(Type type, Guid pk) { return type.FullName + "|" + pk; }

        void Track(BusinessObject item)
        {
            item.Factory = this;
            objects.Add(item);
            if (item.Table != null)
                byKey[KeyOf(item.GetType(), item.PK)] = item;
        }

        public T New<T>() where T : BusinessObject, new()
        {
            var item = new T();
            if (item.Table != null)
                item.SetValue(item.PKColumn, Guid.NewGuid());
            Track(item);
            item.OnCreated();
            return item;
        }

        /// <summary>An unsaved object under the given key: Load finds it, Save leaves it alone.</summary>
        internal T Preview<T>(Guid key) where T : BusinessObject, new()
        {
            BusinessObject cached;
            if (byKey.TryGetValue(KeyOf(typeof(T), key), out cached))
                return (T)cached;
            var item = new T { Factory = this };
            item.SetValue(item.PKColumn, key);
            byKey[KeyOf(typeof(T), key)] = item;
            return item;
        }

        /// <summary>An empty object that stands for no record; it is never saved.</summary>
        public T GetNull<T>() where T : BusinessObject, new()
        {
            return new T { Factory = this };
        }

        public T Load<T>(ZGuid key) where T : BusinessObject, new()
        {
            if (key.IsEmpty)
                return null;
            BusinessObject cached;
            if (byKey.TryGetValue(KeyOf(typeof(T), key), out cached))
                return cached.IsDeleted ? null : (T)cached;
            var table = new T().Table;
            return LoadTop1<T>(new ZQuery(new ColumnSchema(table.Prefix + "_PK"), key));
        }

        public List<T> Load<T>(ZQuery query) where T : BusinessObject, new()
        {
            var table = new T().Table;
            var result = new List<T>();
            var sql = string.Format("SELECT * FROM {0} WHERE {1}", table.Name, query.Where);
            using (var reader = Db.Connection.Command(sql, query.Values).ExecuteReader())
            {
                while (reader.Read())
                {
                    var pk = Guid.Parse(reader[table.Prefix + "_PK"].ToString());
                    BusinessObject cached;
                    if (byKey.TryGetValue(KeyOf(typeof(T), pk), out cached))
                    {
                        if (!cached.IsDeleted)
                            result.Add((T)cached);
                        continue;
                    }
                    var item = new T { IsInDatabase = true };
                    for (var i = 0; i < reader.FieldCount; i++)
                        item.Values[reader.GetName(i)] = reader.GetValue(i);
                    Track(item);
                    result.Add(item);
                }
            }
            return result;
        }

        public T LoadTop1<T>(ZQuery query) where T : BusinessObject, new()
        {
            return Load<T>(query).FirstOrDefault();
        }

        /// <summary>Writes every new, changed and deleted object in one transaction.</summary>
        public void Save()
        {
            var written = new List<BusinessObject>();
            using (var connection = Db.Open())
            using (var transaction = connection.BeginTransaction())
            {
                var now = DateTime.UtcNow;
                foreach (var item in objects.Where(o => o.Table != null).ToList())
                {
                    var table = item.Table;
                    if (item.IsDeleted)
                    {
                        if (item.IsInDatabase)
                            Db.Execute(connection, string.Format("DELETE FROM {0} WHERE {1} = @p0", table.Name, item.PKColumn), Converter.ToDb(item.PK));
                        continue;
                    }
                    if ((item.IsInDatabase && item.Changed.Count == 0) || !item.OnSaving())
                        continue;
                    item.SetValue(table.Prefix + "_SystemLastEditTimeUtc", now);
                    var columns = item.IsInDatabase ? item.Changed.ToList() : item.Values.Keys.ToList();
                    var values = columns.Select(c => item.Values[c]).ToList();
                    string sql;
                    if (item.IsInDatabase)
                    {
                        sql = string.Format("UPDATE {0} SET {1} WHERE {2} = @p{3}", table.Name,
                            string.Join(", ", columns.Select((c, i) => c + " = @p" + i)), item.PKColumn, columns.Count);
                        values.Add(Converter.ToDb(item.PK));
                    }
                    else
                    {
                        sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", table.Name,
                            string.Join(", ", columns), string.Join(", ", columns.Select((c, i) => "@p" + i)));
                    }
                    Db.Execute(connection, sql, values.ToArray());
                    written.Add(item);
                }
                transaction.Commit();
            }
            foreach (var item in objects.Where(o => o.IsDeleted).ToList())
            {
                objects.Remove(item);
                if (item.Table != null)
                    byKey.Remove(KeyOf(item.GetType(), item.PK));
                item.IsInDatabase = false;
            }
            foreach (var item in written)
            {
                item.IsInDatabase = true;
                item.Changed.Clear();
            }
        }
    }

    /// <summary>Converts property values to the form the database holds, and back.</summary>
    internal static class Converter
    {
        const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public static object ToDb(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is ZString || value is string) return value.ToString();
            if (value is ZGuid) return value.ToString();
            if (value is Guid) return ((Guid)value).ToString("D");
            if (value is ZDateTime) return ((ZDateTime)value).IsEmpty ? (object)DBNull.Value : ((ZDateTime)value).ToDateTime().ToString(DateFormat, CultureInfo.InvariantCulture);
            if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            if (value is bool) return (bool)value ? "Y" : "N";
            if (value is ZBlob) return ((ZBlob)value).IsEmpty ? (object)DBNull.Value : (byte[])(ZBlob)value;
            if (value is Enum) return value.ToString();
            return value;
        }

        public static object FromDb(object raw, Type type)
        {
            var empty = raw == null || raw is DBNull;
            if (type == typeof(ZString)) return new ZString(empty ? "" : Convert.ToString(raw, CultureInfo.InvariantCulture));
            if (type == typeof(string)) return empty ? "" : Convert.ToString(raw, CultureInfo.InvariantCulture);
            if (type == typeof(ZGuid)) return empty || raw.ToString() == "" ? ZGuid.Missing : new ZGuid(Guid.Parse(raw.ToString()));
            if (type == typeof(ZDateTime)) return empty ? new ZDateTime() : new ZDateTime(raw is DateTime ? (DateTime)raw : DateTime.ParseExact(raw.ToString(), DateFormat, CultureInfo.InvariantCulture));
            if (type == typeof(bool)) return !empty && raw.ToString() == "Y";
            if (type == typeof(ZBlob)) return new ZBlob(empty ? null : (byte[])raw);
            if (type.IsEnum) return empty ? Activator.CreateInstance(type) : Enum.Parse(type, raw.ToString());
            if (empty) return type.IsValueType ? Activator.CreateInstance(type) : null;
            return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
        }
    }
}
