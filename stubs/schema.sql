-- Replacement written for this project: the database tables (SQLite), as the code and its SQL name
-- them. Keys are Guids as lower-case text, flags 'Y'/'N', times 'yyyy-MM-dd HH:mm:ss' text.
-- Every table has its <prefix>_SystemLastEditTimeUtc stamp, written on each save.

CREATE TABLE GlbCompany (GC_PK TEXT PRIMARY KEY, GC_Code TEXT, GC_Name TEXT, GC_SystemLastEditTimeUtc TEXT);
CREATE TABLE GlbBranch (GB_PK TEXT PRIMARY KEY, GB_Code TEXT, GB_BranchName TEXT, GB_GC TEXT, GB_IsActive TEXT DEFAULT 'Y',
  GB_Phone TEXT, GB_Address1 TEXT, GB_Address2 TEXT, GB_City TEXT, GB_State TEXT, GB_PostCode TEXT, GB_RL_NKHomePort TEXT,
  GB_SystemLastEditTimeUtc TEXT);
CREATE TABLE GlbDepartment (GE_PK TEXT PRIMARY KEY, GE_Code TEXT, GE_Desc TEXT, GE_IsActive TEXT DEFAULT 'Y', GE_SystemLastEditTimeUtc TEXT);
CREATE TABLE GlbStaff (GS_PK TEXT PRIMARY KEY, GS_Code TEXT, GS_LoginName TEXT, GS_FullName TEXT, GS_IsActive TEXT DEFAULT 'Y',
  GS_GE_HomeDepartment TEXT, GS_Password TEXT, GS_SystemLastEditTimeUtc TEXT);
CREATE TABLE GlbGroup (GG_PK TEXT PRIMARY KEY, GG_Code TEXT, GG_Desc TEXT, GG_SystemLastEditTimeUtc TEXT);
CREATE TABLE GlbGroupLink (GK_PK TEXT PRIMARY KEY, GK_GG TEXT, GK_GS TEXT, GK_SystemLastEditTimeUtc TEXT);
CREATE TABLE StmData (SD_PK TEXT PRIMARY KEY, SD_Name TEXT, SD_Owner TEXT, SD_DepartmentGuid TEXT, SD_GuidValue TEXT,
  SD_StringValue TEXT, SD_BinaryValue BLOB, SD_SystemLastEditTimeUtc TEXT);
CREATE TABLE StmNote (ST_PK TEXT PRIMARY KEY, ST_ParentID TEXT, ST_Description TEXT, ST_NoteData TEXT, ST_SystemLastEditTimeUtc TEXT);
CREATE TABLE RefCountry (RN_PK TEXT PRIMARY KEY, RN_Code TEXT, RN_Desc TEXT, RN_SystemLastEditTimeUtc TEXT);
CREATE TABLE RefUNLOCO (RL_PK TEXT PRIMARY KEY, RL_Code TEXT, RL_PortName TEXT, RL_RN_NKCountryCode TEXT, RL_TimeZone TEXT,
  RL_SystemLastEditTimeUtc TEXT);
CREATE TABLE OrgHeader (OH_PK TEXT PRIMARY KEY, OH_Code TEXT, OH_FullName TEXT, OH_SystemLastEditTimeUtc TEXT);
CREATE TABLE RefContainer (RC_PK TEXT PRIMARY KEY, RC_Code TEXT, RC_SystemLastEditTimeUtc TEXT);
CREATE TABLE JobDocAddress (E2_PK TEXT PRIMARY KEY, E2_AddressType TEXT, E2_CompanyName TEXT, E2_Address1 TEXT, E2_Address2 TEXT,
  E2_City TEXT, E2_State TEXT, E2_PostCode TEXT, E2_Contact TEXT, E2_Phone TEXT, E2_SystemLastEditTimeUtc TEXT);
CREATE TABLE JobContainer (JC_PK TEXT PRIMARY KEY, JC_RC TEXT, JC_ContainerNum TEXT, JC_GrossWeight NUMERIC, JC_GrossWeightUQ TEXT,
  JC_TareWeight NUMERIC, JC_ArrivalSlotDateTime TEXT, JC_ArrivalSlotReference TEXT, JC_ReleaseNum TEXT,
  JC_DepartureSlotDateTime TEXT, JC_DepartureSlotReference TEXT, JC_SystemLastEditTimeUtc TEXT);
CREATE TABLE JobCartage (JJ_PK TEXT PRIMARY KEY, JJ_JobType TEXT, JJ_ConsignmentID TEXT, JJ_GoodsDescription TEXT, JJ_OH_Client TEXT,
  JJ_SystemLastEditTimeUtc TEXT);
CREATE TABLE JobCartageBookedMove (EW_PK TEXT PRIMARY KEY, EW_JJ TEXT, EW_BookedPackCount INTEGER, EW_F3_NKPackType TEXT,
  EW_BookedWeight NUMERIC, EW_WeightUQ TEXT, EW_BookedVolume NUMERIC, EW_VolumeUQ TEXT, EW_SystemLastEditTimeUtc TEXT);
CREATE TABLE JobCartageRunSheet (EY_PK TEXT PRIMARY KEY, EY_GS_NKTruckDriver TEXT, EY_StartTime TEXT, EY_EndTime TEXT,
  EY_DriversName TEXT, EY_TruckRegistration TEXT, EY_SystemLastEditTimeUtc TEXT);
CREATE TABLE JobCartageLeg (JU_PK TEXT PRIMARY KEY, JU_JJ TEXT, JU_EW TEXT, JU_JC TEXT, JU_EY_RunSheet TEXT, JU_RunSheetSequence INTEGER,
  JU_LegID TEXT, JU_E2_PickupFrom TEXT, JU_E2_DeliverTo TEXT, JU_PlannedPickupTime TEXT, JU_PickupTimeIn TEXT, JU_PickupTimeOut TEXT,
  JU_WaitPointTimeIn TEXT, JU_WaitPointTimeOut TEXT, JU_EstimatedDeliveryTime TEXT, JU_DeliverTimeIn TEXT, JU_DeliverTimeOut TEXT,
  JU_LegNotes TEXT, JU_MessageStatus TEXT, JU_DeliverySignedFor TEXT, JU_SystemLastEditTimeUtc TEXT);
-- The certification site: org contacts, applicants (login by HA_EmailAddress, HA_Password the hash),
-- skills (HS_Category ACC, ASS or SKL), their materials and tests, the tests set for an applicant
-- (HY) and the applicant's attempts (H3, status as text: Selected, Booked, InProgress, Marked, Pass, Fail).
CREATE TABLE OrgContact (OC_PK TEXT PRIMARY KEY, OC_OH TEXT, OC_ContactName TEXT, OC_Email TEXT, OC_SystemLastEditTimeUtc TEXT);
CREATE TABLE HRJobApplicant (HA_PK TEXT PRIMARY KEY, HA_Title TEXT, HA_FullName TEXT, HA_NameSuffix TEXT, HA_DateOfBirth TEXT,
  HA_Gender TEXT, HA_Address1 TEXT, HA_Address2 TEXT, HA_City TEXT, HA_State TEXT, HA_Postcode TEXT, HA_CountryCode TEXT,
  HA_EmailAddress TEXT, HA_MobilePhone TEXT, HA_HomePhone TEXT, HA_Fax TEXT, HA_WorkPhone TEXT, HA_WorkPhoneExtension TEXT,
  HA_ChallengePhraseType TEXT, HA_ChallengePhrase TEXT, HA_NationalityCode TEXT, HA_Password TEXT,
  HA_AllowAccreditations TEXT DEFAULT 'N', HA_AllowAssessments TEXT DEFAULT 'N', HA_AllowSkillTests TEXT DEFAULT 'N',
  HA_SystemLastEditTimeUtc TEXT);
CREATE TABLE JobSkill (HS_PK TEXT PRIMARY KEY, HS_Code TEXT, HS_SkillDescription TEXT, HS_Category TEXT, HS_CountryCode TEXT,
  HS_SystemLastEditTimeUtc TEXT);
CREATE TABLE JobSkillMaterial (HM_PK TEXT PRIMARY KEY, HM_HS TEXT, HM_Type TEXT, HM_Description TEXT, HM_Url TEXT,
  HM_SystemLastEditTimeUtc TEXT);
CREATE TABLE HRJobSkillTest (HT_PK TEXT PRIMARY KEY, HT_HS TEXT, HT_TestName TEXT, HT_TestDetail TEXT, HT_PassMark NUMERIC,
  HT_IsCertifiable TEXT DEFAULT 'Y', HT_LockoutDays INTEGER DEFAULT 0, HT_TestUrl TEXT, HT_SystemLastEditTimeUtc TEXT);
CREATE TABLE HRJobApplicantSkillTest (HY_PK TEXT PRIMARY KEY, HY_HA TEXT, HY_HT TEXT, HY_Status TEXT DEFAULT 'Selected',
  HY_SystemLastEditTimeUtc TEXT);
CREATE TABLE HRJobApplicantSkillRatingTest (H3_PK TEXT PRIMARY KEY, H3_HA TEXT, H3_HT TEXT, H3_Status TEXT, H3_SkillTestRating NUMERIC,
  H3_CompletionDate TEXT, H3_SystemLastEditTimeUtc TEXT);
-- The random key of the tokens (SecureQueryString), made with the database.
INSERT INTO StmData (SD_PK, SD_Name, SD_Owner, SD_StringValue)
  SELECT lower(substr(h, 1, 8) || '-' || substr(h, 9, 4) || '-' || substr(h, 13, 4) || '-' || substr(h, 17, 4) || '-' || substr(h, 21)),
    'SECUREQUERYSTRINGKEY', '00000000-0000-0000-0000-000000000000', hex(randomblob(64)) FROM (SELECT hex(randomblob(16)) AS h);
