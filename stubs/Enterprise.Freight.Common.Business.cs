// Replacement written for this project: the job addresses and containers that cartage legs use.
using System.Linq;
using CargoWise.EntityFramework;
using CargoWise.Types;

namespace Enterprise.Freight.Common.Business
{
    public enum DocAddressType
    {
        None,
        Supplier,
        PortOfDischarge
    }

    [Table("JobDocAddress", "E2")]
    public class JobDocAddress : BusinessObject
    {
        public DocAddressType E2_AddressType { get => Get<DocAddressType>(); set => Set(value); }
        public ZString E2_CompanyName { get => Get<ZString>(); set => Set(value); }
        public ZString E2_Address1 { get => Get<ZString>(); set => Set(value); }
        public ZString E2_Address2 { get => Get<ZString>(); set => Set(value); }
        public ZString E2_City { get => Get<ZString>(); set => Set(value); }
        public ZString E2_State { get => Get<ZString>(); set => Set(value); }
        public ZString E2_PostCode { get => Get<ZString>(); set => Set(value); }
        public ZString E2_Contact { get => Get<ZString>(); set => Set(value); }
        public ZString E2_Phone { get => Get<ZString>(); set => Set(value); }

        /// <summary>The address lines, city, state and postcode that are filled in, joined by ", ".</summary>
        public ZString AddressAsASingleLineWithoutCompanyName
        {
            get
            {
                var parts = new[] { E2_Address1, E2_Address2, E2_City, E2_State, E2_PostCode };
                return string.Join(", ", parts.Where(p => !p.IsEmpty).Select(p => p.ToString()));
            }
        }
    }

    [Table("RefContainer", "RC")]
    public class RefContainer : BusinessObject
    {
        public ZString RC_Code { get => Get<ZString>(); set => Set(value); }
    }

    [Table("JobContainer", "JC")]
    public class JobContainer : BusinessObject
    {
        public ZGuid JC_RC { get => Get<ZGuid>(); set => Set(value); }
        public ZString JC_ContainerNum { get => Get<ZString>(); set => Set(value); }
        public decimal JC_GrossWeight { get => Get<decimal>(); set => Set(value); }
        public ZString JC_GrossWeightUQ { get => Get<ZString>(); set => Set(value); }
        public decimal JC_TareWeight { get => Get<decimal>(); set => Set(value); }
        public ZDateTime JC_ArrivalSlotDateTime { get => Get<ZDateTime>(); set => Set(value); }
        public ZString JC_ArrivalSlotReference { get => Get<ZString>(); set => Set(value); }
        public ZString JC_ReleaseNum { get => Get<ZString>(); set => Set(value); }
        public ZDateTime JC_DepartureSlotDateTime { get => Get<ZDateTime>(); set => Set(value); }
        public ZString JC_DepartureSlotReference { get => Get<ZString>(); set => Set(value); }

        /// <summary>Gross weight less tare weight.</summary>
        public decimal JC_Calc_NetWeight { get { return JC_GrossWeight - JC_TareWeight; } }

        public RefContainer RefContainer { get { return Reference<RefContainer>("JC_RC"); } }
    }
}
