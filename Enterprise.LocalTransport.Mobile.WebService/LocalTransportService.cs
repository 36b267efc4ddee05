/*
 * Exposes a mobile web service through which a driver's device reads the cartage legs on that
 * driver's run sheets and writes back leg times, status, signer name and signature image. Each
 * public method that takes an AccessKey opens an EnvController for that key inside a using block,
 * loads and changes business objects through its Factory, calls Save once, and returns a response
 * that echoes the controller's LoginKey. GetLegs syncs legs by hash, so the device sends hashes of
 * the legs it holds and gets back only the differences. Run sheets count as today's by the local
 * clock at the branch's home port.
 */
namespace Enterprise.LocalTransport.Mobile.WebService
{
    using Enterprise.Initialisation;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.ServiceModel.Activation;
    using System.Runtime.CompilerServices;
    using Enterprise.ZArchitecture.Schema;
    using Enterprise.Freight.Common.Business;
    using Enterprise.Freight.LocalCartage.Business;
    using Enterprise.MasterFiles.Business;
    using Enterprise.ZArchitecture.Business;
    using CargoWise.EntityFramework;
    using CargoWise.Types;
    

    /// <summary>
    /// The service requires ASP.NET compatibility mode, so WCF calls run through the ASP.NET
    /// pipeline that the WebService base class uses.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class LocalTransportService : System.Web.Services.WebService, ILocalTransportService
    {
        /// <summary>
        /// Ignores s and always returns true without opening an environment or reading the key.
        /// </summary>
        public bool HelloWorld(string s)
        {
            return true;
        }

        public WebServiceResponse UpdateLegSignature(Guid legPK, Byte[] signatureData, AccessKey key)
        {
            using (var env = new EnvController(key))
            {
                var responce = new WebServiceResponse();
                responce.ClientLoginKey = env.LoginKey;

                // Finds the first StmData row whose owner is the leg; it is null when no signature
                // has been stored yet.
                var signature = env.Factory.LoadTop1<StmData>(new ZQuery(StmDataSchema.SD_Owner, legPK));

                // When data is present, the existing row is overwritten, or a new one is created
                // owned by the leg with the department taken from the key's driver.
                if (signatureData != null && signatureData.Length != 0)
                {
                    if (signature == null)
                    {
                        signature = env.Factory.New<StmData>();
                        signature.SD_Owner = legPK;
                        signature.SD_DepartmentGuid = Data.GetDepartment(key.Driver);
                    }

                    signature.SD_BinaryValue = new ZBlob(signatureData);
                }

                // Null or empty data means the signature is cleared, so any stored row is deleted.
                // If there is none, nothing changes, but Save still runs.
                if (signatureData == null || signatureData.Length == 0)
                {
                    if (signature != null)
                    {
                        signature.Delete();
                    }
                }

                env.Factory.Save();

                return responce;
            }
        }

        public WebServiceResponse UpdateLegSignedFor(Guid legPK, string signedFor, AccessKey key)
        {
            using (var env = new EnvController(key))
            {
                var responce = new WebServiceResponse();
                responce.ClientLoginKey = env.LoginKey;

                var leg = env.Factory.Load<CommonCartageLeg>(legPK);
                // Keeps at most 25 characters, so a 30-character name is cut to its first 25. Null
                // and empty values are stored as given.
                leg.JU_DeliverySignedFor = !string.IsNullOrEmpty(signedFor) && signedFor.Length > 25 ? signedFor.Substring(0,25) : signedFor;

                env.Factory.Save();

                return responce;
            }
        }

        public WebServiceResponse SetWIP(Guid legPK, AccessKey key)
        {
            using (var env = new EnvController(key))
            {
                var responce = new WebServiceResponse();
                responce.ClientLoginKey = env.LoginKey;

                var leg = env.Factory.Load<CommonCartageLeg>(legPK);
                // Marks the leg's message status with the code "WIP". SetReject below does the
                // same with "RJ".
                leg.JU_MessageStatus = "WIP";

                env.Factory.Save();

                return responce;
            }
        }

        public WebServiceResponse SetReject(Guid legPK, AccessKey key)
        {
            using (var env = new EnvController(key))
            {
                var responce = new WebServiceResponse();
                responce.ClientLoginKey = env.LoginKey;

                var leg = env.Factory.Load<CommonCartageLeg>(legPK);
                leg.JU_MessageStatus = "RJ";

                env.Factory.Save();

                return responce;
            }
        }

        public WebLegListRespsonse GetLegs(Guid driverPK, AccessKey key, params Int32[] currentLegHashes)
        {
            using (var env = new EnvController(key))
            {
                var responce = new WebLegListRespsonse { ClientLoginKey = env.LoginKey };

                //get run sheets for driver
                var runSheets = GetDriverRunSheetsForToday(driverPK, key, env.Factory);

                //get legs from run sheets
                var serverLegs = runSheets.SelectMany(rs => rs.CartageLegs);

                // An empty hash list means the device holds nothing, so every leg on today's run
                // sheets is sent in full.
                if (!currentLegHashes.Any())
                {
                    responce.WebLegList = new List<WebLeg>(serverLegs.Select(l => new WebLeg(l)));
                }
                else
                {
                    // This is a deferred query, so the hashes are recomputed each time it is
                    // enumerated inside hashesToCreate.
                    var legHashesOnServer = serverLegs.Select(l => WebLeg.GetHashCode(l));

                    //find hashes of legs on client but not on server
                    var legsToDelete = serverLegs.Where(l => !currentLegHashes.Contains(WebLeg.GetHashCode(l)));
                    // Hashes the device sent that match no server leg are returned as WebLeg
                    // objects built from the hash alone.
                    var hashesToCreate = currentLegHashes.Where(h => !legHashesOnServer.Contains(h));

                    var newLegList = new List<WebLeg>();
                    newLegList.AddRange(legsToDelete.Select(l => new WebLeg(l)));
                    newLegList.AddRange(hashesToCreate.Select(h => new WebLeg(h)));
                    responce.WebLegList = newLegList;
                }

                // Both branches end up with a List, so the sort always applies to the full or the
                // difference list.
                responce.WebLegList.Sort(new LegComparer());

                return responce;
            }
        }

        /// <summary>
        /// Orders legs by run sheet start time and breaks ties by RunSheetSequence. The sequence is
        /// compared as a string, so "10" sorts before "9".
        /// </summary>
        class LegComparer : IComparer<WebLeg>
        {
            int IComparer<WebLeg>.Compare(WebLeg x, WebLeg y)
            {
                if (x.RunSheetStartTime == y.RunSheetStartTime)
                {
                    return string.Compare(x.RunSheetSequence, y.RunSheetSequence);
                }
                return x.RunSheetStartTime.CompareTo(y.RunSheetStartTime);
            }
        }

        /// <summary>
        /// Matches run sheets to the driver by the staff member's GS_Code, not by the key. The date
        /// window comes from the branch in the access key.
        /// </summary>
        IEnumerable<CommonWorkSheet> GetDriverRunSheetsForToday(Guid driverPK, AccessKey key, CargoWise.EntityFramework.BusinessObjectFactory factory)
        {
            var driver = factory.Load<GlbStaff>(driverPK);

            var query = new ZQuery(JobCartageRunSheetSchema.EY_GS_NKTruckDriver, driver.GS_Code);
            // Both filters compare dates only. If the branch date is day D, a sheet qualifies when
            // it starts on or after D and ends on or before D+1.
            query.AddToFilter(JoinCondition.And, JobCartageRunSheetSchema.EY_StartTime, CargoWise.EntityFramework.SQLComparisonOperator.GreaterThanOrEqualToDatePartOnly, GetBranchTime(key.Branch,factory));
            query.AddToFilter(JoinCondition.And, JobCartageRunSheetSchema.EY_EndTime, CargoWise.EntityFramework.SQLComparisonOperator.LessThanOrEqualToDatePartOnly, GetBranchTime(key.Branch,factory).AddDays(1));
            return factory.Load<CommonWorkSheet>(query);
        }

        public WebServiceResponse UpdateLegTime(Guid legPK, WebLegTime legTimeType, DateTime time, AccessKey key)
        {
            using (var env = new EnvController(key))
            {
                var responce = new WebServiceResponse();
                responce.ClientLoginKey = env.LoginKey;

                var leg = env.Factory.Load<CommonCartageLeg>(legPK);

                // An unrecognised legTimeType leaves the leg unchanged, but Save is still called.
                switch (legTimeType)
                {
                    case WebLegTime.PickupIn:
                        leg.JU_PickupTimeIn = time;
                        break;
                    case WebLegTime.PickupOut:
                        leg.JU_PickupTimeOut = time;
                        break;
                    case WebLegTime.WaitPointIn:
                        leg.JU_WaitPointTimeIn = time;
                        break;
                    case WebLegTime.WaitPointOut:
                        leg.JU_WaitPointTimeOut = time;
                        break;
                    case WebLegTime.DeliveryIn:
                        leg.JU_DeliverTimeIn = time;
                        break;
                    case WebLegTime.DeliveryOut:
                        leg.JU_DeliverTimeOut = time;
                        break;
                    default:
                        break;
                }

                env.Factory.Save();

                return responce;
            }

        }

        public CompanyInfoResponse GetCompanyInfo(Guid branchPK, AccessKey key)
        {
            using (var env = new EnvController(key))
            {
                var responce = new CompanyInfoResponse();

                var branch = env.Factory.Load<GlbBranch>(branchPK);

                responce.Info = new CompanyInfo(branch);
                // The login key is set after the branch is loaded and CompanyInfo is built from
                // it.
                responce.ClientLoginKey = env.LoginKey;
                return responce;
            }
        }

        public StringRespsonse ConfirmPassword(Guid driverPK, string password, AccessKey key)
        {
            using (var env = new EnvController(key))
            {
                // The settings password is sent back only when the given password matches it.
                var settingsPassword = this.GetSettingsPasswordFromRegistry();
                // A wrong password gets an empty StringField, so the caller can tell a match by a
                // non-empty reply.
                return new StringRespsonse() { ClientLoginKey = env.LoginKey, StringField = password == settingsPassword ? settingsPassword : "" };
            }
        }

        /// <summary>
        /// A fixed string that GetSystemVersion returns unchanged.
        /// </summary>
        private String ServerVersion { get { return "17"; } }

        public String GetSystemVersion()
        {
            return ServerVersion;
        }


        /// <summary>
        /// Unlike the keyed methods, this and GetDrivers take no AccessKey and open no
        /// EnvController.
        /// </summary>
        public List<CodeDescription> GetBranches()
        {
            return Data.GetBranches();
        }

        public List<CodeDescription> GetDrivers()
        {
            return Data.GetDrivers();
        }

        String GetSettingsPasswordFromRegistry()
        {
            return Enterprise.Environment.Env.Registry.LocalTransportMobileSettingsPassword;
        }

        /// <summary>
        /// Takes the current date and time at the branch's home-port UNLOCO location.
        /// </summary>
        DateTime GetBranchTime(Guid branchPK, CargoWise.EntityFramework.BusinessObjectFactory factory)
        {
            var branchUnloco = GetBranchUnloco(branchPK,factory);
            return branchUnloco.LocationDateTime.ToDateTime();
        }

        RefUNLOCO GetBranchUnloco(Guid branchPK, CargoWise.EntityFramework.BusinessObjectFactory factory)
        {
            var branch = factory.Load<GlbBranch>(branchPK);
            // Looks up the UNLOCO reference whose code equals the branch's home port and takes the
            // first match.
            var branchUnloco = factory.LoadTop1<RefUNLOCO>(new ZQuery(RefUNLOCOSchema.RL_Code, branch.GB_RL_NKHomePort));
            return branchUnloco;
        }

        /// <summary>
        /// Returns a fixed enum value and reads no state; Z__ToolFoolerMethod_2 below does the same
        /// with a different enum.
        /// </summary>
        public ExceptionActor Z__ToolFoolerMethod()
        {
            return ExceptionActor.None;
        }

        public LegPropertyNames Z__ToolFoolerMethod_2()
        {
            return LegPropertyNames.Client;
        }
    }
}
