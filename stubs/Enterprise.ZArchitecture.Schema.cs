// Replacement written for this project: the schema classes that name the columns the code queries.
using CargoWise.Schema;

namespace Enterprise.ZArchitecture.Schema
{
    public static class GlbBranchSchema
    {
        public static readonly ColumnSchema PK = new ColumnSchema("GB_PK");
        public static readonly ColumnSchema GB_Code = new ColumnSchema("GB_Code");
        public static readonly ColumnSchema GB_BranchName = new ColumnSchema("GB_BranchName");
        public static readonly ColumnSchema GB_GC = new ColumnSchema("GB_GC");
    }

    public static class GlbStaffSchema
    {
        public static readonly ColumnSchema PK = new ColumnSchema("GS_PK");
        public static readonly ColumnSchema GS_Code = new ColumnSchema("GS_Code");
        public static readonly ColumnSchema GS_FullName = new ColumnSchema("GS_FullName");
        public static readonly ColumnSchema GS_LoginName = new ColumnSchema("GS_LoginName");
        public static readonly ColumnSchema GS_GE_HomeDepartment = new ColumnSchema("GS_GE_HomeDepartment");
    }

    public static class GlbDepartmentSchema
    {
        public static readonly ColumnSchema PK = new ColumnSchema("GE_PK");
        public static readonly ColumnSchema GE_Code = new ColumnSchema("GE_Code");
        public static readonly ColumnSchema GE_Desc = new ColumnSchema("GE_Desc");
    }

    public static class StmDataSchema
    {
        public static readonly ColumnSchema SD_Owner = new ColumnSchema("SD_Owner");
        public static readonly ColumnSchema SD_Name = new ColumnSchema("SD_Name");
    }

    public static class JobCartageRunSheetSchema
    {
        public static readonly ColumnSchema EY_GS_NKTruckDriver = new ColumnSchema("EY_GS_NKTruckDriver");
        public static readonly ColumnSchema EY_StartTime = new ColumnSchema("EY_StartTime");
        public static readonly ColumnSchema EY_EndTime = new ColumnSchema("EY_EndTime");
    }

    public static class RefUNLOCOSchema
    {
        public static readonly ColumnSchema RL_Code = new ColumnSchema("RL_Code");
    }

    public static class RefCountrySchema
    {
        public static readonly ColumnSchema RN_Code = new ColumnSchema("RN_Code");
        public static readonly ColumnSchema RN_Desc = new ColumnSchema("RN_Desc");
    }
}
