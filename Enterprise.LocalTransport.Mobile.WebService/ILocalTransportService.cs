/*
 * Defines the WCF contract for a mobile driver client: fetching a driver's legs, recording pickup,
 * wait-point and delivery times, signatures, the signed-for name and work-in-progress or reject
 * states, and looking up branches, drivers, company info and the system version. Most leg
 * operations take an AccessKey, while GetBranches, GetDrivers, GetSystemVersion and HelloWorld
 * take none. The enums declared here cross the contract as parameter or return types.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Enterprise.LocalTransport.Mobile.WebService
{
  /// <summary>
  /// Six stamps, an In and an Out for each of pickup, wait point and delivery; UpdateLegTime takes
  /// one of them together with a time in UTC.
  /// </summary>
  public enum WebLegTime
  {
    PickupIn,
    PickupOut,
    WaitPointIn,
    WaitPointOut,
    DeliveryIn,
    DeliveryOut
  }
  
  public enum ExceptionActor
  {
    IncorrectUserCredentials,
    IncorrectSecurityKey,
    IncorrectDb,
    IncorrectLicence,
    None
  }

  /// <summary>
  /// Every entry except PickupTime and DeliveryTime matches a property name on WebLeg.
  /// </summary>
  public enum LegPropertyNames
  {
    RunSheetStartTime,
    IsRemovedFromDriver,
    PickupCompany,
    PickupAddress,
    PickupContact,
    PickupContactPhone,
    PlannedPickUp,
    PickupTimeIn,
    PickupTimeOut ,
    ContainerPickupSlotDate,
    ContainerPickupSlotReference,
    ContainerReleaseNumber,
    DeliveryCompany,
    DeliveryAddress,
    DeliveryContact,
    DeliveryContactPhone,
    PlannedDelivery,
    DeliveryTimeIn,
    DeliveryTimeOut,
    ContainerDeliverySlotDate,
    ContainerDeliverySlotReference,
    JobNumber,
    GoodsDescription,
    Client,
    LegPK,
    ID,
    Notes,
    IsLoose,
    SignedBy,
    Signature,
    Status,
    RunSheetSequence,
    Packs,
    PacksUnit,
    Volume,
    VolumeUnit,
    Weight,
    WeightUnit,
    NetWeight,
    TareWeight,
    ContainerNo,
    ContainerType,
    PickupTime,
    DeliveryTime,
    PickupSlotDateTime,
    PickupSlotRef,
    DeliverySlotDateTime,
    DeliverySlotRef,
    ReleaseNumber,
    DriverName,
    VehicleReg,
    Handling,
    Hash
  }
  [ServiceContract]
  public interface ILocalTransportService
  {
    [OperationContract]
    bool HelloWorld(String s);
    
    [OperationContract]
    WebServiceResponse UpdateLegSignature(Guid legPK, byte[] signatureData, AccessKey key);
    [OperationContract]
    WebServiceResponse SetWIP(Guid legPK, AccessKey key);
    [OperationContract]
    WebServiceResponse SetReject(Guid legPK, AccessKey key);

    [OperationContract]
    WebLegListRespsonse GetLegs(Guid driverPK, AccessKey key, params int[] currentLegHashes);

    [OperationContract]
    WebServiceResponse UpdateLegSignedFor(Guid legPK, string signedFor, AccessKey key);

    [OperationContract]
    WebServiceResponse UpdateLegTime(Guid legPK, WebLegTime legTime, DateTime timeInUTC, AccessKey key);

    [OperationContract]
    StringRespsonse ConfirmPassword(Guid driverPK, string password, AccessKey key);

    [OperationContract]
    List<CodeDescription> GetBranches();

    /// <summary> Provide the given branch pk to retrive the company info of the branch </summary>
    [OperationContract]
    CompanyInfoResponse GetCompanyInfo(Guid branchPK, AccessKey key);

    [OperationContract]
    List<CodeDescription> GetDrivers();

    [OperationContract]
    string GetSystemVersion();

    /// <summary>
    /// Its return type places ExceptionActor in an operation signature, and so in the contract's
    /// metadata.
    /// </summary>
    [OperationContract]
    ExceptionActor Z__ToolFoolerMethod();

    [OperationContract]
    LegPropertyNames Z__ToolFoolerMethod_2();
  }
}
