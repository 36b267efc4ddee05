/*
 * Authenticates mobile-device requests and reads lookup lists from the database. EnvController
 * takes an AccessKey, checks its fields, resolves the driver's login name and department through
 * Data, switches the environment user to that driver for its own lifetime, verifies the password
 * and, unless the client sent a matching login key, checks and logs the mobile transport licence.
 * Data runs fixed SQL text and maps each returned row to a CodeDescription through one shared
 * reader loop. The computed token ends up in EnvController.LoginKey, and WebServiceResponse
 * carries a ClientLoginKey string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web.Services.Protocols;
using Enterprise.Freight.LocalCartage.Business;
using CargoWise.Application;
using CargoWise.Data;
using CargoWise.EntityFramework;
using CargoWise.Types;
using Enterprise.Initialisation;
using Enterprise.Licensing;
using Enterprise.MasterFiles.Business;
using Enterprise.ZArchitecture.Core;
using Enterprise.ZArchitecture.Environment;
using Enterprise.ZArchitecture.Schema;
using Enterprise.Environment;
using CargoWise.ApplicationContext;
using Enterprise.Integration.Licensing;

namespace Enterprise.LocalTransport.Mobile.WebService
{
    public class WebServiceResponse
    {
        public WebServiceResponse()
        {
            // Starts as an empty string, so a response built without a key carries "" rather than
            // null.
            ClientLoginKey = "";
        }

        /// <summary>
        /// Returned as the output of all webservice methods.
        /// </summary>
        public string ClientLoginKey { get; set; } 
    }

    public class CodeDescriptionListRespsonse : WebServiceResponse
    {
        public CodeDescriptionListRespsonse()
        {
            // An empty list lets callers add to or return CodeDescriptionList without a null
            // check.
            CodeDescriptionList = new List<CodeDescription>();
        }
        public List<CodeDescription> CodeDescriptionList { get; set; }
    }

    static class Data
    {
        /// <summary>
        /// Active members of the group whose PK is stored in the StmData row named
        /// LOCALCARTAGEDRIVERSGROUP, sorted by full name; the GlbCompany join accepts an owner that
        /// is a company PK or a branch belonging to a company.
        /// </summary>
        const string driversSQL = @"
SELECT GS_PK, GS_Code, GS_FullName, SD_Owner
FROM StmData 
JOIN GlbGroup  ON SD_GuidValue = GG_PK 
JOIN GlbGroupLink ON GK_GG = GG_PK 
JOIN GlbStaff ON GK_GS = GS_PK
LEFT JOIN GlbBranch ON GB_PK = SD_Owner
JOIN GlbCompany ON GC_PK in (SD_Owner, GB_GC)
WHERE SD_Name = 'LOCALCARTAGEDRIVERSGROUP' and GS_IsActive = 'Y'
ORDER BY GS_FullName";

        const string branchesSQL = @"
SELECT GB_PK, GB_Code, GB_BranchName, GB_GC
FROM GlbBranch
JOIN GlbCompany ON GB_GC = GC_PK 
WHERE GB_IsActive = 'Y' 
ORDER BY GB_BranchName";

        /// <summary>
        /// The {0} placeholder receives the driver GUID via String.Format; GS_LoginName becomes the
        /// Description.
        /// </summary>
        const string driverByPKSQL = @"
SELECT GS_PK, GS_Code, GS_LoginName 
FROM GlbStaff 
WHERE GS_PK = '{0}'";

        /// <summary>
        /// Same lookup plus the home department, which GetDepartment reads as the related entity.
        /// </summary>
        const string departmentByDriverSQL = @"
SELECT GS_PK, GS_Code, GS_LoginName, GS_GE_HomeDepartment
FROM GlbStaff
WHERE GS_PK = '{0}'";

        /// <summary>
        /// Has no placeholder, so the String.Format call in GetDepartment leaves the text
        /// unchanged.
        /// </summary>
        const string getBRNDepartmentCommand = @"
SELECT GE_PK, GE_Code, GE_Desc
FROM GlbDepartment
WHERE GE_Code = 'BRN'
and GE_IsActive = 'Y'";
       
        public static List<CodeDescription> GetBranches()
        {
            return GetCollectionFromDB(branchesSQL, GlbBranchSchema.PK.Name, GlbBranchSchema.GB_Code.Name, GlbBranchSchema.GB_BranchName.Name, GlbBranchSchema.GB_GC.Name, CodeDescription.CodeDescriptionType.Branch);
        }
        
        public static List<CodeDescription> GetDrivers()
        {
            return GetCollectionFromDB(driversSQL, GlbStaffSchema.PK.Name, GlbStaffSchema.GS_Code.Name, GlbStaffSchema.GS_FullName.Name, StmDataSchema.SD_Owner.Name, CodeDescription.CodeDescriptionType.Driver);
        }

        /// <summary>
        /// Returns an empty string when no row matches; CheckDriverLoginName treats that as an
        /// unknown driver.
        /// </summary>
        public static string GetDriversLoginName(Guid driverPK)
        {
            List<CodeDescription> list = GetCollectionFromDB(String.Format(driverByPKSQL, driverPK), GlbStaffSchema.PK.Name, GlbStaffSchema.GS_Code.Name, GlbStaffSchema.GS_LoginName.Name, "", CodeDescription.CodeDescriptionType.Driver);
            string result = (list.Count > 0) ? list[0].Description : "";
            return result;
        }

        /// <summary>
        /// Falls back in order: home department, then the first active BRN department, then
        /// Guid.Empty, which CheckDriverDepartment rejects. A driver with a null home department
        /// therefore gets the BRN department's PK.
        /// </summary>
        public static Guid GetDepartment(Guid driverPK)
        {
            List<CodeDescription> deptList = GetCollectionFromDB(String.Format(departmentByDriverSQL, driverPK), GlbStaffSchema.PK.Name, GlbStaffSchema.GS_Code.Name, GlbStaffSchema.GS_LoginName.Name, GlbStaffSchema.GS_GE_HomeDepartment.Name, CodeDescription.CodeDescriptionType.Driver);
            // A missing staff row and a null home department both give Guid.Empty here, since the
            // helper maps DBNull to Guid.Empty.
            Guid result = (deptList.Count > 0) ? deptList[0].RelatedEntityPK : Guid.Empty;
            if (result == Guid.Empty)
            {
                // use the BRN department if the Driver does not have a department
                List<CodeDescription> list = GetCollectionFromDB(String.Format(getBRNDepartmentCommand, driverPK), GlbDepartmentSchema.PK.Name, GlbDepartmentSchema.GE_Code.Name, GlbDepartmentSchema.GE_Desc.Name, "", CodeDescription.CodeDescriptionType.Department);
                result = (list.Count > 0) ? list[0].PK : Guid.Empty;
            }
            return result;
        }

        /// <summary>
        /// Builds one CodeDescription per row, reading columns by name; an empty
        /// relatedEntityColumn leaves RelatedEntityPK at Guid.Empty. The using block disposes the
        /// reader even when a row conversion throws.
        /// </summary>
        static List<CodeDescription> GetCollectionFromDB(string command, string pkColumn, string codeColumn, string descriptionColumn, string relatedEntityColumn, CodeDescription.CodeDescriptionType type)
        {
            List<CodeDescription> list = new List<CodeDescription>();
            using (IDataReader reader = Db.Connection.Command(command).ExecuteReader())
            {
                while (reader.Read())
                {
                    // A PK value whose text is not a GUID makes this constructor throw
                    // FormatException, ending the whole call.
                    Guid newPK = new Guid(reader[pkColumn].ToString());
                    String code = reader[codeColumn].ToString();
                    String description = reader[descriptionColumn].ToString();
                    // The empty-name test short-circuits first so reader[""] is never read, and
                    // DBNull is checked before parsing.
                    Guid relatedEntityPK = ((relatedEntityColumn != "") && (!(reader[relatedEntityColumn] is DBNull))) ? new Guid(reader[relatedEntityColumn].ToString()) : Guid.Empty;
                    list.Add(new CodeDescription(newPK, code, description, relatedEntityPK, type));
                }
            }
            return list;
        }
    }

    /// <summary>
    /// Scopes one authenticated request: the constructor validates the key and switches the
    /// environment user, and Dispose reverts that switch.
    /// </summary>
    internal class EnvController : IDisposable
    {
        /// <summary>
        /// Null until ValidateAndSetUserContext succeeds, which is why Dispose checks it.
        /// </summary>
        IDisposable EnvContext;

        BusinessObjectFactory factory;
        /// <summary>
        /// CheckKeySecurity rejects any AccessKey whose CargowiseKey differs from this GUID.
        /// </summary>
        private readonly Guid SecurityKey = new Guid("11111111-1111-1111-1111-111111111111");

        public EnvController(AccessKey key)
        {   
            try
            {
                Login(key);     // Authenticates the key and sets the user context
            }
            catch
            {
                // A using block does not dispose what its constructor failed to build.
                ((IDisposable)this).Dispose();
                throw;
            }

            // need to initialise environment because some transport logic needs to access the Environment.
            Initialiser.InitialiseForWebServices(Db.ServerName, Db.DatabaseName);         
        }

        /// <summary>
        /// Revert back to original user
        /// </summary>
        void IDisposable.Dispose()
        {
            // Dispose is an explicit interface member, so it is reached only through IDisposable,
            // as a using block or the constructor's cast does.
            if (EnvContext != null) 
                EnvContext.Dispose();
        }
        
        /// <summary>
        /// A wrong password throws before any licence work. Any throw here leaves the temporary
        /// context to be reverted by the constructor's catch.
        /// </summary>
        private void Login (AccessKey key)
        {
            
            // Need to set the Env User and Branch and Department before calculating the client login key
            String driverLoginName = ValidateAndSetUserContext(key);

            // calculate the combination of (Driver LoginName, Key.Password) that should hash to the Key.ClientLoginKey - but do not compare it yet.
            var calculatedClientLoginKey = Utilities.GenerateSecurityToken(driverLoginName, key.Password, "", "");

            // Always check the driver's password against the user's Password from the client.
            if (!Env.CurrentUser.PasswordMatches(key.Password))
            {
                throw new SoapException(ExceptionActor.IncorrectUserCredentials.ToString(), SoapException.ClientFaultCode, new System.Security.SecurityException("Incorect Password."));
            }

            // If the ClientLoginKey matches, skip the licence check and usage log
            if (key.ClientLoginKey != calculatedClientLoginKey)
            {
                // A null ClientLoginKey on a first request never matches, so the licence is
                // checked and one usage entry is logged.
                ValidateLicence();
                CreateLicenceUsageLogEntry(Env.Licence.MobileTransport);
            }
            // Set only after every check passed; after any throw LoginKey stays null.
            LoginKey = calculatedClientLoginKey;   
        }

        String ValidateAndSetUserContext(AccessKey key)
        {
            // The key GUID is checked first, so a wrong GUID yields IncorrectLicence even when
            // other fields are missing.
            CheckKeySecurity(key);
 
            // Presence checks precede the database lookups, so the lookups never run with an empty
            // driver GUID.
            CheckHasKeyBranch(key);
            CheckHasKeyDriver(key);
            CheckHasKeyPassword(key);

            String driverLoginName = CheckDriverLoginName(key);                             // convert the sent GS_PK key to the driver's login name to set the user context below
            Guid driverDepartmentPK = CheckDriverDepartment(key);                         
            // Assigned only after both lookups succeed; a failed lookup leaves nothing for Dispose
            // to revert.
            EnvContext = Env.SetTemporaryUserContext(driverLoginName, key.Branch, driverDepartmentPK);     // Set the user of environment to calling Driver
            return driverLoginName;
        }

        void CheckKeySecurity(AccessKey key)
        {
            if (key.CargowiseKey != SecurityKey)
            {
                throw new SoapException(ExceptionActor.IncorrectLicence.ToString(), SoapException.ClientFaultCode, new System.Security.SecurityException());
            }
        }

        void CheckHasKeyBranch(AccessKey key)
        {
            if (key.Branch == Guid.Empty)
            {
                // Each presence check throws with the IncorrectUserCredentials actor and a client
                // fault code; the inner message names the missing field.
                throw new SoapException(ExceptionActor.IncorrectUserCredentials.ToString(), SoapException.ClientFaultCode, new Exception("No Branch."));
            }
        }

        void CheckHasKeyDriver(AccessKey key)
        {
            if (key.Driver == Guid.Empty)
            {
                throw new SoapException(ExceptionActor.IncorrectUserCredentials.ToString(), SoapException.ClientFaultCode, new Exception("No Driver."));
            }
        }

        void CheckHasKeyPassword(AccessKey key)
        {
            // Only null and "" are rejected; a password of spaces passes on to PasswordMatches.
            if ((key.Password == null) || (key.Password == ""))
            {
                throw new SoapException(ExceptionActor.IncorrectUserCredentials.ToString(), SoapException.ClientFaultCode, new Exception("No Password."));
            }
        }

        String CheckDriverLoginName(AccessKey key)
        {
            // Gets the Driver's LoginName from the device's Driver PK
            String driverLoginName = Data.GetDriversLoginName(key.Driver);
            if (driverLoginName == "")
            {
                throw new SoapException(ExceptionActor.IncorrectUserCredentials.ToString(), SoapException.ClientFaultCode, new Exception("Cannot find Driver."));
            }
            return driverLoginName;
        }

        Guid CheckDriverDepartment(AccessKey key)
        {
            // Gets the Driver's Departments from the device's Driver PK
            Guid driverDepartmentPK = Data.GetDepartment(key.Driver);
            // Guid.Empty means neither a home department nor an active BRN department was found.
            if (driverDepartmentPK == Guid.Empty)
            {
                throw new SoapException(ExceptionActor.IncorrectUserCredentials.ToString(), SoapException.ClientFaultCode, new Exception("Cannot find the Driver's Department."));
            }
            return driverDepartmentPK;
        }

        void ValidateLicence()
        {
            //Check the licence
            LicenceCheckpoint mobileTransport = Env.Licence.MobileTransport;
            if (!mobileTransport.IsRegisteredAndNotExpired)
            {
                throw new SoapException(ExceptionActor.IncorrectLicence.ToString(), SoapException.ClientFaultCode, new System.Security.SecurityException());
            }
        }

        void CreateLicenceUsageLogEntry(LicenceCheckpoint checkpoint)
        {
            ILicenceConsumptionLogCreator creator = ObjectFactory.Get<ILicenceConsumptionLogCreator>();
            creator.CreateLog(checkpoint);
        }

        /// <summary>
        /// A client that later sends this value as ClientLoginKey makes Login skip the licence
        /// check and usage log.
        /// </summary>
        public string LoginKey { get; private set; }

        public BusinessObjectFactory Factory
        {
            get
            {
                // Created on first read and reused for this controller's lifetime.
                return factory ?? (factory = new BusinessObjectFactory());
            }
        }
    }

    /// <summary>
    /// An unset AccessKey has Guid.Empty in each GUID field and null strings; Empty Branch or
    /// Driver and a null Password are rejected, while a null ClientLoginKey only forces the licence
    /// check.
    /// </summary>
    public struct AccessKey
    {
        public Guid Driver { get; set; }
        public string Password { get; set; }
        public Guid Branch { get; set; }
        public Guid CargowiseKey { get; set; }  // the Mobile Device sends this key           
        public string ClientLoginKey { get; set; }
    }
}
