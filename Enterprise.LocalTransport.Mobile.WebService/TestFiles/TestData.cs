/*
 * Builds an in-memory fixture: a driver in a drivers group, an AccessKey for that driver, and a
 * cartage job whose one leg sits on the driver's run sheet for today. Every object comes from the
 * factory passed in, and all setup runs inside the constructor, so the fields are filled as soon
 * as construction returns.
 */
using System;
using System.ServiceModel;
using CargoWise.Data;
using CargoWise.EntityFramework;
using CargoWise.ApplicationContext;
using Enterprise.Freight.LocalCartage.Business;
using Enterprise.MasterFiles.Business;
using Enterprise.ZArchitecture.Core;
using Enterprise.ZArchitecture.Environment;
using CargoWise.Types;

namespace Enterprise.LocalTransport.Mobile.WebService.TestFiles
{
    public class TestData
    {
        public string ClientLoginKey;

        public CommonCartage Cartage;
        public CommonBookedCtgMove Move;
        public CommonCartageLeg Leg;

        public CommonWorkSheet RunSheet;

        public AccessKey Key;

        public GlbGroup DriverGroup;
        public GlbStaff Driver1;

        private readonly BusinessObjectFactory factory;

        public TestData(BusinessObjectFactory factory)
        {
            this.factory = factory;

            SetUpData();
        }
        
        private void SetUpData()
        {
            DriverGroup = factory.New<GlbGroup>();

            Driver1 = factory.New<GlbStaff>();
            Driver1.GS_FullName = "Bob Smith";
            Driver1.GS_LoginName = "BOB";
            Driver1.GS_Code = "BS";
            Driver1.StaffPlainTextPassword = "TOPSECRET";
                        
            // Must follow the creation of DriverGroup, because its PK is the value stored in the
            // LocalCartageDriversGroup registry entry.
            new RawDataRegistry().LocalCartageDriversGroup.SetValue(Guid.Empty, Guid.Empty, Guid.Empty, DriverGroup.PK.ToGuid());
            
            Driver1.Groups.Add(DriverGroup);

            // CargowiseKey equals EnvController.SecurityKey, Password repeats the driver's
            // password, Driver is Driver1's PK and Branch is the environment's current branch.
            Key = new AccessKey
            {
                CargowiseKey = new Guid("11111111-1111-1111-1111-111111111111"),
                Driver = Driver1.PK.ToGuid(),
                Password = "TOPSECRET",
                Branch = EnvProxy.Instance.CurrentBranch.PK
            };
            
            Cartage = factory.New<CommonCartage>();
            Cartage.JJ_JobType = "ESLF";

            Move = Cartage.LooseBookedMoves.AddNew();
            Move.EW_BookedPackCount = 10;

            Leg = Move.CartageLegs.AddNew();
            
            RunSheet = factory.New<CommonWorkSheet>();
            RunSheet.EY_StartTime = ZDateTime.Today;
            RunSheet.EY_EndTime = ZDateTime.Today.AddDays(1);
            RunSheet.EY_GS_NKTruckDriver = Driver1.GS_Code;
            // Links the leg to the run sheet, which spans today to tomorrow and names Driver1's
            // code as truck driver.
            Leg.JU_EY_RunSheet = RunSheet.PK;

            // Built the same way Login builds its token (login name, password, two empty strings),
            // so it equals the LoginKey a login for this driver would compute when the stored
            // login name matches.
            ClientLoginKey = Utilities.GenerateSecurityToken("BOB", "TOPSECRET", "", "");
        }   
    }
}
