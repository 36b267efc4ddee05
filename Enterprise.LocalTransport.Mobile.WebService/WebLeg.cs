/*
 * Flattens a cartage leg from the business layer into a plain property record for the mobile
 * service, pulling addresses, planned and actual times, loose-goods or container measures, notes,
 * the stored signature, run-sheet details and handling instructions. The main constructor reads
 * the leg, its cartage, container, worksheet and booked move, turning missing objects into empty
 * strings and invalid dates into DateTime.MinValue. A second constructor builds a bare record that
 * only marks a leg, by its hash, as removed from the driver. The static GetHashCode gives a change
 * token from the leg's key and last-modified stamps, and ToString joins most fields into one
 * string.
 */
using System;
using Enterprise.Freight.LocalCartage.Business;
using CargoWise.EntityFramework;
using Enterprise.Freight.Common.Business;
using Enterprise.MasterFiles.Business;
using Enterprise.Integration;
using CargoWise.Types;
using Enterprise.ZArchitecture.Business;
using System.Xml.Serialization;
using CargoWise.Schema;
using Enterprise.ZArchitecture.Schema;

namespace Enterprise.LocalTransport.Mobile.WebService
{
  public class WebLeg
  {
    /// <summary>
    /// Change token for a leg: it combines the leg key with the ticks of the cartage's (none for a
    /// leg with no cartage) and the leg's last-modified stamps, so an edit on another day changes it.
    /// </summary>
    public static int GetHashCode(CommonCartageLeg leg)
    {
      // Builds a string from the PK text, the cartage's LastModifiedDate ticks (or nothing) and
      // the leg's LastModifiedDate ticks, then takes that string's hash; only these inputs count,
      // so an edit to mapped fields that leaves both stamps unchanged keeps the same value.
      return (leg.PK.ToString() + (leg.Cartage == null ? "" : leg.Cartage.Logs.LastModifiedDate.ToDateTime().Ticks.ToString()) + leg.Logs.LastModifiedDate.ToDateTime().Ticks).GetHashCode();
    }

    public WebLeg()
    { }

    /// <summary>
    /// Marker record: only Hash and IsRemovedFromDriver are set, and every other property stays at
    /// its default (null strings, DateTime.MinValue, false).
    /// </summary>
    public WebLeg(int removeLegWithHash)
    {
      this.Hash = removeLegWithHash;
      this.IsRemovedFromDriver = true;
    }

    public WebLeg(CommonCartageLeg leg)
    {
	    LegPK = leg.PK.ToGuid();
	    ID = leg.UniqueIDWithJobNumber;

	    // A missing cartage or client yields an empty string rather than a null reference.
	    Client = leg.Cartage == null || leg.Cartage.ClientID == null ? "" : leg.Cartage.ClientID.OH_FullName.ToString();
    	
	    // A null pickup address blanks all four pickup fields together.
	    JobDocAddress pickupAddress = leg.PickupFromDocAddress;
	    PickupCompany = pickupAddress == null ? "" : pickupAddress.E2_CompanyName.ToString();
	    PickupAddress = pickupAddress == null ? "" : pickupAddress.AddressAsASingleLineWithoutCompanyName.ToString();
	    PickupContact = pickupAddress == null ? "" : pickupAddress.E2_Contact.ToString();
	    PickupContactPhone = pickupAddress == null ? "" : pickupAddress.E2_Phone.ToString();

	    // Each invalid stamp maps to DateTime.MinValue; valid ones go through
	    // ToUnspecifiedDateTime.
	    PlannedPickUp   = leg.JU_PlannedPickupTime.IsValid   ? leg.JU_PlannedPickupTime.ToUnspecifiedDateTime()   : DateTime.MinValue;
	    PickupTimeIn    = leg.JU_PickupTimeIn.IsValid        ? leg.JU_PickupTimeIn.ToUnspecifiedDateTime()        : DateTime.MinValue;
	    PickupTimeOut   = leg.JU_PickupTimeOut.IsValid       ? leg.JU_PickupTimeOut.ToUnspecifiedDateTime()       : DateTime.MinValue;
	    
	    JobDocAddress deliveryAddress = leg.DeliverToDocAddress;
	    DeliveryCompany = deliveryAddress == null ? "" : deliveryAddress.E2_CompanyName.ToString();
	    DeliveryAddress = deliveryAddress == null ? "" : deliveryAddress.AddressAsASingleLineWithoutCompanyName.ToString();
	    DeliveryContact = deliveryAddress == null ? "" : deliveryAddress.E2_Contact.ToString();
	    DeliveryContactPhone = deliveryAddress == null ? "" : deliveryAddress.E2_Phone.ToString();
	    
	    PlannedDelivery = leg.JU_EstimatedDeliveryTime.IsValid ? leg.JU_EstimatedDeliveryTime.ToUnspecifiedDateTime() : DateTime.MinValue;
	    DeliveryTimeIn  = leg.JU_DeliverTimeIn.IsValid         ? leg.JU_DeliverTimeIn.ToUnspecifiedDateTime()         : DateTime.MinValue;
	    DeliveryTimeOut = leg.JU_DeliverTimeOut.IsValid        ? leg.JU_DeliverTimeOut.ToUnspecifiedDateTime()        : DateTime.MinValue;

	    // Loose legs take pack, weight and volume from the booked move and leave them null if
	    // there is none; other legs take container number, type and weights only when a container
	    // is attached, so a non-loose leg without one leaves all of these null.
	    if (leg.IsLoose)
	    {
		    if (leg.BookedCtgMove != null)
		    {
			    Packs = leg.BookedCtgMove.EW_BookedPackCount.ToString();
			    PacksUnit = leg.BookedCtgMove.EW_F3_NKPackType.ToString();
			    // Loose weight and volume go through ToStringTrimZeros, while the container
			    // weights below use plain ToString.
			    Weight = leg.BookedCtgMove.EW_BookedWeight.ToStringTrimZeros();
			    WeightUnit = leg.BookedCtgMove.EW_WeightUQ.ToString();
			    Volume = leg.BookedCtgMove.EW_BookedVolume.ToStringTrimZeros();
			    VolumeUnit = leg.BookedCtgMove.EW_VolumeUQ.ToString();
		    }
	    }
	    else if (leg.Container != null)
	    {
		    ContainerNo         = leg.Container.JC_ContainerNum.ToString();
		    ContainerType       = leg.Container.RefContainer.RC_Code.ToString();
            Weight              = leg.Container.JC_GrossWeight.ToString();
            WeightUnit          = leg.Container.JC_GrossWeightUQ.ToString();
            TareWeight          = leg.Container.JC_TareWeight.ToString();
            NetWeight           = leg.Container.JC_Calc_NetWeight.ToString();

		    var pickupType      = leg.PickupDocAddressType;
		    var deliveryType    = leg.DeliverToDocAddressType;

		    // Slot data applies to a Supplier address and the release number to a PortOfDischarge
		    // pickup; otherwise the fields get DateTime.MinValue or ZString.Empty.
		    bool slotPickup     = pickupType   == DocAddressType.Supplier;
		    bool slotDelivery   = deliveryType == DocAddressType.Supplier;
		    bool releasePickup  = pickupType   == DocAddressType.PortOfDischarge;

		    // These go through GetDateTime, which tests IsEmpty, whereas the PickupSlotDateTime
		    // and DeliverySlotDateTime copies further down test IsValid.
		    ContainerPickupSlotDate       = slotPickup ? GetDateTime(leg.Container.JC_ArrivalSlotDateTime) : DateTime.MinValue;
		    ContainerPickupSlotReference  = slotPickup ? leg.Container.JC_ArrivalSlotReference : ZString.Empty;
		    ContainerReleaseNumber        = releasePickup ? leg.Container.JC_ReleaseNum : ZString.Empty;
		    ContainerDeliverySlotDate     = slotDelivery ? GetDateTime(leg.Container.JC_DepartureSlotDateTime) : DateTime.MinValue;
		    ContainerDeliverySlotReference= slotDelivery ? leg.Container.JC_DepartureSlotReference : ZString.Empty;
	    }
    	
	    Notes = leg.JU_LegNotes;
	    GoodsDescription = leg.Cartage == null? "" : leg.Cartage.JJ_GoodsDescription.ToString();
        JobNumber = leg.Cartage == null ? "" : leg.Cartage.JJ_ConsignmentID.ToString();
	    IsLoose = leg.IsLoose;
	    Status = leg.JU_MessageStatus.ToString();
    	
	    // The signature is the first StmData row whose SD_Owner equals the leg's key; with no such
	    // row, Signature stays null.
	    StmData signatureStmData = leg.Factory.LoadTop1<StmData>(new ZQuery(StmDataSchema.SD_Owner, leg.PK));
	    if (signatureStmData != null)
	    {
		    Signature = (byte[])signatureStmData.SD_BinaryValue;
	    }
	    SignedBy = leg.JU_DeliverySignedFor;
        RunSheetSequence = leg.JU_RunSheetSequence.ToString();
        // Without a worksheet the run-sheet start, driver name and vehicle registration fall back
        // to DateTime.MinValue or ZString.Empty.
        RunSheetStartTime = leg.WorkSheet != null ? GetDateTime(leg.WorkSheet.EY_StartTime) : DateTime.MinValue;

	    // Unlike the container branch above, these three checks do not exclude loose legs, so a
	    // loose leg with a container still gets PickupSlotDateTime, DeliverySlotDateTime, their
	    // references and ReleaseNumber.
	    if (leg.PickupDocAddressType == DocAddressType.Supplier && leg.Container != null)
	    {
		    PickupSlotDateTime = leg.Container.JC_ArrivalSlotDateTime.IsValid ? leg.Container.JC_ArrivalSlotDateTime.ToUnspecifiedDateTime() : DateTime.MinValue;
		    PickupSlotRef = leg.Container.JC_ArrivalSlotReference;
	    }

	    if (leg.DeliverToDocAddressType == DocAddressType.Supplier && leg.Container != null)
	    {
		    DeliverySlotDateTime = leg.Container.JC_DepartureSlotDateTime.IsValid ? leg.Container.JC_DepartureSlotDateTime.ToUnspecifiedDateTime() : DateTime.MinValue;
		    DeliverySlotRef = leg.Container.JC_DepartureSlotReference;
	    }

	    if (leg.PickupDocAddressType == DocAddressType.PortOfDischarge && leg.Container != null)
	    {
        ReleaseNumber = leg.Container.JC_ReleaseNum;
	    }

	    DriverName = leg.WorkSheet != null ? leg.WorkSheet.EY_DriversName : ZString.Empty;
	    VehicleReg = leg.WorkSheet != null ? leg.WorkSheet.EY_TruckRegistration : ZString.Empty;

      Handling = string.Empty;
      var noteTypeDescription = PredefinedNoteTypes.Instance.HandlingInstructions.Description;
      // A leg with no cartage has no handling notes.
      StmNote[] notes = leg.Cartage == null ? new StmNote[0] : leg.Cartage.Notes.FindByDescription(noteTypeDescription);
      // Notes join with CRLF, adding a break only when both the text so far and the next note are
      // non-empty; notes "A", "", "B" give "A\r\nB", with no leading or doubled break.
      foreach (StmNote note in notes)
      {
        if (this.Handling != string.Empty && note.ST_NoteDataAsTextConcatenatedAndTrimmed != string.Empty)
        { 
          this.Handling += "\r\n";
        }
        this.Handling += note.ST_NoteDataAsTextConcatenatedAndTrimmed;
      }

	    // Hash depends only on the leg, not on the fields set above, so its place in the
	    // constructor does not change its value.
	    Hash = GetHashCode(leg);
    }

    /// <summary>
    /// An empty ZDateTime becomes DateTime.MinValue, the same no-time value used elsewhere in the
    /// constructor.
    /// </summary>
    private DateTime GetDateTime(ZDateTime dateTime)
    {
      return dateTime.IsEmpty ? DateTime.MinValue : dateTime.ToUnspecifiedDateTime();
    }

    public DateTime RunSheetStartTime { get; set; }

    /// <summary>
    /// Of the constructors, only the int overload sets this to true.
    /// </summary>
    public bool IsRemovedFromDriver { get; set; }
    
    #region Addresses

    public string PickupCompany{get;set;}
    public string PickupAddress{get;set;}
    public string PickupContact{get;set;}
    public string PickupContactPhone { get; set; }
    
    public DateTime PlannedPickUp { get; set; }
    public DateTime PickupTimeIn { get; set; }
    public DateTime PickupTimeOut { get; set; }
    public DateTime ContainerPickupSlotDate { get; set; }
    public string ContainerPickupSlotReference { get; set; }
    public string ContainerReleaseNumber { get; set; }

    public string DeliveryCompany { get; set; }
    public string DeliveryAddress { get; set; }
    public string DeliveryContact { get; set; }
    public string DeliveryContactPhone { get; set; }

    public DateTime PlannedDelivery { get; set; }
    public DateTime DeliveryTimeIn { get; set; }
    public DateTime DeliveryTimeOut { get; set; }
    public DateTime ContainerDeliverySlotDate { get; set; }
    public string ContainerDeliverySlotReference { get; set; }

    #endregion
    #region Job

    public string JobNumber { get; set; }
    public string GoodsDescription { get; set; }
    public string Client { get; set; }

    #endregion

    public Guid LegPK { get; set; }
    public string ID { get; set; }

    public string RunSheetSequence { get; set; }
    public string Status { get; set; }
    public string Notes { get; set; }
    public string SignedBy { get; set; }
    public byte[] Signature { get; set; }
    public bool IsLoose { get; set; }
    public string Packs { get; set; }
    public string PacksUnit { get; set; }
    public string Volume { get; set; }
    public string VolumeUnit { get; set; }
    public string Weight { get; set; }
    public string WeightUnit { get; set; }
    public string TareWeight { get; set; }
    public string NetWeight { get; set; }
    public string ContainerNo { get; set; }
    public string ContainerType { get; set; }
    public DateTime PickupSlotDateTime { get; set; }
    public string PickupSlotRef { get; set; }
    public DateTime DeliverySlotDateTime { get; set; }
    public string DeliverySlotRef { get; set; }
    public string ReleaseNumber { get; set; }

    public string DriverName { get; set; }
    public string VehicleReg { get; set; }

    public string Handling { get; set; }

    public int Hash { get; set; }

    /// <summary>
    /// Concatenates fields with no separators: DateTimes as their Ticks, IsLoose and
    /// IsRemovedFromDriver as True or False, and null strings as nothing; several container slot
    /// fields appear twice, while the actual in/out times, Status, SignedBy, Signature,
    /// RunSheetStartTime and Hash are not included.
    /// </summary>
    public override string ToString()
    {
      return
        LegPK.ToString() +
        this.RunSheetSequence +
        ID +
        this.Client +
        this.PickupCompany +
        this.PickupAddress +
        this.PickupContact +
        this.PickupContactPhone +
        this.PlannedPickUp.Ticks +
        this.ContainerPickupSlotDate.Ticks +
        this.ContainerPickupSlotReference +
        this.ContainerReleaseNumber +
        this.DeliveryCompany +
        this.DeliveryAddress +
        this.DeliveryContact +
        this.DeliveryContactPhone +
        this.PlannedDelivery.Ticks +
        this.ContainerDeliverySlotDate.Ticks +
        this.ContainerDeliverySlotReference +
        this.Packs +
        this.PacksUnit +
        this.Weight +
        this.WeightUnit +
        this.Volume +
        this.VolumeUnit +
        this.ContainerNo +
        this.ContainerType +
        this.Notes +
        this.GoodsDescription +
        this.JobNumber +
        this.IsLoose +
        ContainerDeliverySlotDate.Ticks +
        ContainerDeliverySlotReference +
        ContainerPickupSlotDate.Ticks +
        ContainerPickupSlotReference +
        ContainerReleaseNumber +
        DeliverySlotDateTime.Ticks +
        DeliverySlotRef +
        DriverName +
        Handling +
        IsRemovedFromDriver.ToString() +
        NetWeight +
        PickupSlotDateTime.Ticks +
        PickupSlotRef +
        ReleaseNumber +
        TareWeight +
        VehicleReg;
    }
  }
}
