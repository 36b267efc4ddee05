// Replacement written for this project: the user, branch and department that a call runs as.
using System;
using CargoWise.EntityFramework;
using Enterprise.MasterFiles.Business;
using Enterprise.ZArchitecture.Schema;

namespace CargoWise.ApplicationContext
{
    public class EnvProxy
    {
        public static readonly EnvProxy Instance = new EnvProxy();

        [ThreadStatic] static Context current;

        internal class Context
        {
            public string LoginName;
            public Guid Branch;
            public Guid Department;
            public Context Previous;
        }

        /// <summary>Runs as the given user until the result is disposed, which restores the previous user.</summary>
        public IDisposable SetUserContext(string loginName, Guid branch, Guid department)
        {
            current = new Context { LoginName = loginName, Branch = branch, Department = department, Previous = current };
            return new Restorer(current);
        }

        class Restorer : IDisposable
        {
            readonly Context context;

            public Restorer(Context context)
            {
                this.context = context;
            }

            public void Dispose()
            {
                if (current == context)
                    current = context.Previous;
            }
        }

        /// <summary>The staff member the call runs as; null outside a user context.</summary>
        public GlbStaff CurrentUser
        {
            get { return current == null ? null : new BusinessObjectFactory().LoadTop1<GlbStaff>(new ZQuery(GlbStaffSchema.GS_LoginName, current.LoginName)); }
        }

        /// <summary>The branch of the user context, or else (none, or not on file) the first active branch by code.</summary>
        public GlbBranch CurrentBranch
        {
            get
            {
                var factory = new BusinessObjectFactory();
                var branch = current == null ? null : factory.Load<GlbBranch>(current.Branch);
                if (branch != null)
                    return branch;
                var branches = factory.Load<GlbBranch>(new ZQuery());
                branches.RemoveAll(b => !b.GB_IsActive);
                branches.Sort((a, b) => string.CompareOrdinal(a.GB_Code, b.GB_Code));
                return branches.Count == 0 ? null : branches[0];
            }
        }
    }
}
