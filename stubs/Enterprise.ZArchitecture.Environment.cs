// Replacement written for this project: the registry settings, rows of StmData named by SD_Name and
// owned (SD_Owner) by a branch, a company, or no one (Guid.Empty) where global.
using System;
using System.Linq;
using CargoWise.ApplicationContext;
using CargoWise.EntityFramework;
using CargoWise.Types;
using Enterprise.ZArchitecture.Business;
using Enterprise.ZArchitecture.Schema;

namespace Enterprise.ZArchitecture.Environment
{
    public class RawDataRegistry
    {
        public RegistrySetting<Guid> LocalCartageDriversGroup { get { return new RegistrySetting<Guid>("LOCALCARTAGEDRIVERSGROUP"); } }

        public RegistrySetting<string> LocalTransportMobileSettingsPassword { get { return new RegistrySetting<string>("LOCALTRANSPORTMOBILESETTINGSPASSWORD"); } }
    }

    /// <summary>One setting. A Guid value is kept in SD_GuidValue, any other in SD_StringValue.</summary>
    public class RegistrySetting<T>
    {
        public RegistrySetting(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The value for the current branch, else its company, else the global one.</summary>
        public T Value
        {
            get
            {
                var factory = new BusinessObjectFactory();
                var rows = factory.Load<StmData>(new ZQuery(StmDataSchema.SD_Name, Name));
                var branch = EnvProxy.Instance.CurrentBranch;
                var owners = branch == null ? new[] { Guid.Empty } : new[] { branch.PK.ToGuid(), branch.GB_GC.ToGuid(), Guid.Empty };
                var row = owners.Select(owner => rows.FirstOrDefault(r => r.SD_Owner.ToGuid() == owner)).FirstOrDefault(r => r != null);
                if (row == null)
                    return typeof(T) == typeof(string) ? (T)(object)"" : default(T);
                return typeof(T) == typeof(Guid) ? (T)(object)row.SD_GuidValue.ToGuid() : (T)Convert.ChangeType(row.SD_StringValue.ToString(), typeof(T));
            }
        }

        /// <summary>Stores the value for the branch, else the company, else globally; replaces an earlier one.</summary>
        public void SetValue(Guid company, Guid branch, Guid department, T value)
        {
            var owner = branch != Guid.Empty ? branch : company;
            var factory = new BusinessObjectFactory();
            var query = new ZQuery(StmDataSchema.SD_Name, Name);
            query.AddToFilter(JoinCondition.And, StmDataSchema.SD_Owner, SQLComparisonOperator.Equals, owner);
            var row = factory.LoadTop1<StmData>(query) ?? factory.New<StmData>();
            row.SD_Name = Name;
            row.SD_Owner = owner;
            row.SD_DepartmentGuid = department;
            if (value is Guid)
                row.SD_GuidValue = (Guid)(object)value;
            else
                row.SD_StringValue = Convert.ToString(value);
            factory.Save();
        }
    }
}
