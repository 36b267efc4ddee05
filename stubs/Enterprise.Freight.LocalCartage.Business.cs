// Replacement written for this project: the local cartage jobs, their booked moves, legs and the
// run sheets (work sheets) that drivers follow.
using CargoWise.EntityFramework;
using CargoWise.Types;
using Enterprise.Freight.Common.Business;
using Enterprise.MasterFiles.Business;
using Enterprise.ZArchitecture.Business;

namespace Enterprise.Freight.LocalCartage.Business
{
    [Table("JobCartage", "JJ")]
    public class CommonCartage : BusinessObject
    {
        public ZString JJ_JobType { get => Get<ZString>(); set => Set(value); }
        public ZString JJ_ConsignmentID { get => Get<ZString>(); set => Set(value); }
        public ZString JJ_GoodsDescription { get => Get<ZString>(); set => Set(value); }
        public ZGuid JJ_OH_Client { get => Get<ZGuid>(); set => Set(value); }

        public OrgHeader ClientID { get { return Reference<OrgHeader>("JJ_OH_Client"); } }

        public BusinessObjectCollection<StmNote> Notes { get { return Children<StmNote>("ST_ParentID"); } }

        public BusinessObjectCollection<CommonBookedCtgMove> LooseBookedMoves { get { return Children<CommonBookedCtgMove>("EW_JJ"); } }
    }

    [Table("JobCartageBookedMove", "EW")]
    public class CommonBookedCtgMove : BusinessObject
    {
        public ZGuid EW_JJ { get => Get<ZGuid>(); set => Set(value); }
        public int EW_BookedPackCount { get => Get<int>(); set => Set(value); }
        public ZString EW_F3_NKPackType { get => Get<ZString>(); set => Set(value); }
        public decimal EW_BookedWeight { get => Get<decimal>(); set => Set(value); }
        public ZString EW_WeightUQ { get => Get<ZString>(); set => Set(value); }
        public decimal EW_BookedVolume { get => Get<decimal>(); set => Set(value); }
        public ZString EW_VolumeUQ { get => Get<ZString>(); set => Set(value); }

        public CommonCartage Cartage { get { return Reference<CommonCartage>("EW_JJ"); } }

        /// <summary>A leg added here belongs to this move and to its cartage.</summary>
        public BusinessObjectCollection<CommonCartageLeg> CartageLegs
        {
            get { return Children<CommonCartageLeg>("JU_EW", leg => leg.JU_JJ = EW_JJ); }
        }
    }

    /// <summary>
    /// One leg of a cartage: a booked move of loose goods, or a container (JU_JC) when it is not
    /// loose; on a run sheet at its sequence.
    /// </summary>
    [Table("JobCartageLeg", "JU")]
    public class CommonCartageLeg : BusinessObject
    {
        public ZGuid JU_JJ { get => Get<ZGuid>(); set => Set(value); }
        public ZGuid JU_EW { get => Get<ZGuid>(); set => Set(value); }
        public ZGuid JU_JC { get => Get<ZGuid>(); set => Set(value); }
        public ZGuid JU_EY_RunSheet { get => Get<ZGuid>(); set => Set(value); }
        public int JU_RunSheetSequence { get => Get<int>(); set => Set(value); }
        public ZString JU_LegID { get => Get<ZString>(); set => Set(value); }
        public ZGuid JU_E2_PickupFrom { get => Get<ZGuid>(); set => Set(value); }
        public ZGuid JU_E2_DeliverTo { get => Get<ZGuid>(); set => Set(value); }
        public ZDateTime JU_PlannedPickupTime { get => Get<ZDateTime>(); set => Set(value); }
        public ZDateTime JU_PickupTimeIn { get => Get<ZDateTime>(); set => Set(value); }
        public ZDateTime JU_PickupTimeOut { get => Get<ZDateTime>(); set => Set(value); }
        public ZDateTime JU_WaitPointTimeIn { get => Get<ZDateTime>(); set => Set(value); }
        public ZDateTime JU_WaitPointTimeOut { get => Get<ZDateTime>(); set => Set(value); }
        public ZDateTime JU_EstimatedDeliveryTime { get => Get<ZDateTime>(); set => Set(value); }
        public ZDateTime JU_DeliverTimeIn { get => Get<ZDateTime>(); set => Set(value); }
        public ZDateTime JU_DeliverTimeOut { get => Get<ZDateTime>(); set => Set(value); }
        public ZString JU_LegNotes { get => Get<ZString>(); set => Set(value); }
        public ZString JU_MessageStatus { get => Get<ZString>(); set => Set(value); }
        public ZString JU_DeliverySignedFor { get => Get<ZString>(); set => Set(value); }

        public CommonCartage Cartage { get { return Reference<CommonCartage>("JU_JJ"); } }
        public CommonBookedCtgMove BookedCtgMove { get { return Reference<CommonBookedCtgMove>("JU_EW"); } }
        public JobContainer Container { get { return Reference<JobContainer>("JU_JC"); } }
        public CommonWorkSheet WorkSheet { get { return Reference<CommonWorkSheet>("JU_EY_RunSheet"); } }
        public JobDocAddress PickupFromDocAddress { get { return Reference<JobDocAddress>("JU_E2_PickupFrom"); } }
        public JobDocAddress DeliverToDocAddress { get { return Reference<JobDocAddress>("JU_E2_DeliverTo"); } }

        public bool IsLoose { get { return JU_JC.IsEmpty; } }

        /// <summary>The leg's id after its cartage's consignment number: "C0001/2".</summary>
        public string UniqueIDWithJobNumber
        {
            get { return (Cartage == null ? "" : Cartage.JJ_ConsignmentID + "/") + JU_LegID; }
        }

        public DocAddressType PickupDocAddressType
        {
            get { return PickupFromDocAddress == null ? DocAddressType.None : PickupFromDocAddress.E2_AddressType; }
        }

        public DocAddressType DeliverToDocAddressType
        {
            get { return DeliverToDocAddress == null ? DocAddressType.None : DeliverToDocAddress.E2_AddressType; }
        }
    }

    /// <summary>A driver's run sheet for a period; its legs follow it in sequence.</summary>
    [Table("JobCartageRunSheet", "EY")]
    public class CommonWorkSheet : BusinessObject
    {
        public ZString EY_GS_NKTruckDriver { get => Get<ZString>(); set => Set(value); }
        public ZDateTime EY_StartTime { get => Get<ZDateTime>(); set => Set(value); }
        public ZDateTime EY_EndTime { get => Get<ZDateTime>(); set => Set(value); }
        public ZString EY_DriversName { get => Get<ZString>(); set => Set(value); }
        public ZString EY_TruckRegistration { get => Get<ZString>(); set => Set(value); }

        public BusinessObjectCollection<CommonCartageLeg> CartageLegs { get { return Children<CommonCartageLeg>("JU_EY_RunSheet"); } }
    }
}
