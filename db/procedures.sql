-- The stored procedures that GuestDBHelper and its neighbours call, named as the code names them.
-- Parameters are named as the callers send them, without '@'; columns are qualified with their table's alias.
DELIMITER //

-- GuestDBHelper.GetDrinkTypeJson: the drink types
CREATE PROCEDURE spGetDrinkTypeJson()
BEGIN
  SELECT d.Id, d.Drink_Type FROM DrinkMaster d WHERE d.Valid_Entry = 1 ORDER BY d.Id;
END //

-- GuestDBHelper.GetCurrencyId (EventEntryPoint, EventEntryPointWeb): the currency of a currency code
CREATE PROCEDURE spGetCurrencyId(CurCode VARCHAR(50))
BEGIN
  SELECT c.Id FROM CountryMaster c WHERE c.Currency_Code = CurCode AND c.Valid_Entry = 1 ORDER BY c.Id LIMIT 1;
END //

-- GuestDBHelper.StoreEventInfo: a new event
CREATE PROCEDURE spStoreEventInfo(EventName VARCHAR(200), EventDate DATETIME, EventBudget DECIMAL(18,2), CreatedBy BIGINT,
  CreatedOn DATETIME, OccName VARCHAR(200), EventTypeId INT, CurrencyId BIGINT, EventSubTypeId INT)
BEGIN
  INSERT INTO EventInfo (Event_Name, Event_Date, Event_Budget, CreatedBy, CreatedOn, Occ_Name, EventType_Id, Currency_Id, EventSubType_Id, UpdatedBy, UpdatedOn)
  VALUES (EventName, EventDate, EventBudget, CreatedBy, CreatedOn, OccName, EventTypeId, CurrencyId, EventSubTypeId, CreatedBy, CreatedOn);
END //

-- GuestDBHelper.GetEventInfoId: the id of the event just stored
CREATE PROCEDURE spGetEventInfoId(EventName VARCHAR(200), EventDate DATETIME, EventBudget DECIMAL(18,2), OccName VARCHAR(200),
  EventTypeId INT, CreatedBy BIGINT, CreatedOn DATETIME, CurrencyId BIGINT, EventSubId INT)
BEGIN
  SELECT e.Id FROM EventInfo e
  WHERE e.Event_Name = EventName AND e.EventType_Id = EventTypeId AND e.CreatedBy = CreatedBy AND e.CreatedOn = CreatedOn AND e.Valid_Entry = 1
  ORDER BY e.Id DESC LIMIT 1;
END //

-- GuestDBHelper.UpdateEventDate: the event's main date (its earliest occasion)
CREATE PROCEDURE spUpdateEventDate(EventId BIGINT, EventDate DATETIME)
BEGIN
  UPDATE EventInfo e SET e.Event_Date = EventDate, e.UpdatedOn = NOW() WHERE e.Id = EventId;
END //

-- GuestDBHelper.GetWeddingInfo: an event's name, date, budget and occasion name
CREATE PROCEDURE spGetWeddingInfo(EventId BIGINT)
BEGIN
  SELECT e.Id, e.Event_Name, e.Event_Date, e.Event_Budget, e.Occ_Name AS Occassion_Name
  FROM EventInfo e WHERE e.Id = EventId AND e.Valid_Entry = 1;
END //

-- BudgetMgntXML.StoreBudgetDefault: the budget that a new event starts with
CREATE PROCEDURE spStoreBudgetDefault(Amount DECIMAL(18,2), UserId BIGINT, EventId BIGINT, Occasions TEXT, EventType INT)
BEGIN
  INSERT INTO EventBudget (Event_Id, Amount, Occasions, EventType_Id, CreatedBy) VALUES (EventId, Amount, Occasions, EventType, UserId);
END //

-- GuestDBHelper.StoreEventYearMonthDays: when an undated occasion is planned
CREATE PROCEDURE spStoreEventYearMonthDays(EventId BIGINT, Year BIGINT, Month VARCHAR(50), Days VARCHAR(50), CreatedBy BIGINT, CreatedOn DATETIME)
BEGIN
  INSERT INTO EventYearMonthDays (Event_Id, Year, Month, Days, CreatedBy, CreatedOn) VALUES (EventId, Year, Month, Days, CreatedBy, CreatedOn);
END //

-- GuestDBHelper.GetGuestGroup (EventEntryPoint, EventEntryPointWeb): the group master
CREATE PROCEDURE spGetGuestGroup()
BEGIN
  SELECT g.Id, g.Guest_Group FROM GroupMaster g WHERE g.Valid_Entry = 1 ORDER BY g.Id;
END //

-- GuestDBHelper.AddEditGuestGroupMaster: adds an event group (Id 0) or renames one
CREATE PROCEDURE spAddEditGuestGroupMaster(Id BIGINT, Name VARCHAR(100), UserId BIGINT, EventId BIGINT, GroupId INT)
BEGIN
  IF Id = 0 THEN
    INSERT INTO EventGroupMaster (Event_Id, Group_Name, GroupMaster_Id, CreatedBy, UpdatedBy) VALUES (EventId, Name, GroupId, UserId, UserId);
  ELSE
    UPDATE EventGroupMaster eg SET eg.Group_Name = Name, eg.UpdatedBy = UserId, eg.UpdatedOn = NOW() WHERE eg.Id = Id AND eg.Event_Id = EventId;
  END IF;
END //

-- GuestDBHelper.GetEventGroupIdByGroupId: an event's group made from a master group
CREATE PROCEDURE spGetEventGroupIdByGroupId(EventId BIGINT, GroupId INT)
BEGIN
  SELECT eg.Id FROM EventGroupMaster eg WHERE eg.Event_Id = EventId AND eg.GroupMaster_Id = GroupId AND eg.Valid_Entry = 1 ORDER BY eg.Id LIMIT 1;
END //

-- GuestDBHelper.StoreUserMaster (GuestWeb.StoreGuestData): a new user account
CREATE PROCEDURE spStoreUserMaster(PhoneNumber VARCHAR(50), UserStatus TINYINT, UserEmail VARCHAR(100), HashKey VARCHAR(100), ValidStatus TINYINT)
BEGIN
  INSERT INTO UserMaster (PhoneNumber, UserStatus, UserEmail, HashKey, Valid_Entry) VALUES (PhoneNumber, UserStatus, UserEmail, HashKey, ValidStatus);
END //

-- GuestDBHelper.GetUserId: the id of the user just stored
CREATE PROCEDURE spGetUserId(PhoneNumber VARCHAR(50), UserStatus TINYINT, UserEmail VARCHAR(100), HashKey VARCHAR(100), ValidStatus TINYINT)
BEGIN
  SELECT u.Id FROM UserMaster u WHERE u.PhoneNumber = PhoneNumber AND u.UserEmail = UserEmail AND u.HashKey = HashKey ORDER BY u.Id DESC LIMIT 1;
END //

-- GuestDBHelper.StoreUserDetails: a user's personal details
CREATE PROCEDURE spStoreUserDetails(UserId BIGINT, FirstName VARCHAR(100), LastName VARCHAR(100), UserAddress VARCHAR(200), GenderId INT,
  DOB DATETIME, InvitationStatus INT, ParentId BIGINT, CreatedBy BIGINT, CreatedOn DATETIME, AdultStatus INT, DialingCode VARCHAR(10))
BEGIN
  UPDATE UserMaster u SET u.FirstName = FirstName, u.LastName = LastName, u.User_Address = UserAddress, u.GenderId = GenderId,
    u.DOB = DOB, u.Invitation_Status = InvitationStatus, u.Parent_Id = ParentId, u.CreatedBy = CreatedBy, u.CreatedOn = CreatedOn,
    u.Adult_Status = AdultStatus, u.Dialing_Code = DialingCode
  WHERE u.Id = UserId;
END //

-- GuestDBHelper.GetUserDetailsByUserId: a user's personal details
CREATE PROCEDURE spGetUserDetailsByUserId(UserId BIGINT)
BEGIN
  SELECT u.FirstName, u.LastName, u.User_Address, u.GenderId, u.Invitation_Status, u.Adult_Status, u.Dialing_Code
  FROM UserMaster u WHERE u.Id = UserId AND u.Valid_Entry = 1;
END //

-- GuestDBWeb.StoreGuestImg: a user's picture
CREATE PROCEDURE spStoreGuestImg(GuestId BIGINT, GuestImg VARCHAR(200))
BEGIN
  UPDATE UserMaster u SET u.UserImage = GuestImg WHERE u.Id = GuestId;
END //

-- GuestDBHelper.GetUIdOTP: the OTP of a user
CREATE PROCEDURE spGetUIdOTP(UserId BIGINT)
BEGIN
  SELECT o.User_Id, o.OTP FROM UserOTP o WHERE o.User_Id = UserId ORDER BY o.Id;
END //

-- GuestDBHelper.StoreUserOTP: a user's OTP
CREATE PROCEDURE spStoreUserOTP(UserId BIGINT, OTP VARCHAR(20))
BEGIN
  INSERT INTO UserOTP (User_Id, OTP) VALUES (UserId, OTP);
END //

-- GuestDBHelper.CheckMobileNumberWithDCode: the user account of a phone number
CREATE PROCEDURE spCheckMobileNumberWithDCode(MobileNo VARCHAR(50), DialingCode VARCHAR(10))
BEGIN
  SELECT u.Id, u.PhoneNumber, u.UserEmail, u.HashKey,
    (SELECT IFNULL(MIN(r.Role_Id), 0) FROM UserEvents ue JOIN UserRole r ON r.User_Id = ue.Id AND r.Valid_Entry = 1
     WHERE ue.Guest_Type = 1 AND ue.Guest_Id = u.Id AND ue.Valid_Entry = 1) AS Role_Id
  FROM UserMaster u WHERE u.PhoneNumber = MobileNo AND u.Dialing_Code = DialingCode AND u.Valid_Entry = 1 ORDER BY u.Id;
END //

-- GuestDBHelper.CheckMobileNumberWithDCode_New (AddGuestDetails): the non-user guest of a phone number
CREATE PROCEDURE spCheckMobileNumberWithDCode_New(MobileNo VARCHAR(50), DialingCode VARCHAR(10))
BEGIN
  SELECT n.Id, n.PhoneNo, n.Email FROM OccGuestNonUser n
  WHERE n.PhoneNo = MobileNo AND n.Dialing_Code = DialingCode AND n.Valid_Entry = 1 ORDER BY n.Id;
END //

-- GuestDBHelper.CheckEmailexitsForOccgstNonUser (AddGuestDetails): the non-user guests with an email address
CREATE PROCEDURE spCheckEmailexitsInOccGstNonUser(UserEmail VARCHAR(100))
BEGIN
  SELECT n.Id FROM OccGuestNonUser n WHERE n.Email = UserEmail AND n.Valid_Entry = 1 ORDER BY n.Id;
END //

-- GuestDBHelper.StoreOccGuestNonUser: a new guest without an account
CREATE PROCEDURE spStoreOccGuestNonUser(FName VARCHAR(100), LName VARCHAR(100), AdultStatus INT, PhoneNo VARCHAR(50), Email VARCHAR(100),
  DialingCode VARCHAR(10), CreatedBy BIGINT, CreatedOn DATETIME)
BEGIN
  INSERT INTO OccGuestNonUser (FirstName, LastName, Adult_Status, PhoneNo, Email, Dialing_Code, CreatedBy, CreatedOn, UpdatedBy, UpdatedOn)
  VALUES (FName, LName, AdultStatus, PhoneNo, Email, DialingCode, CreatedBy, CreatedOn, CreatedBy, CreatedOn);
END //

-- GuestDBHelper.GetNonGuestUserId: the id of the non-user guest just stored
CREATE PROCEDURE spGetNonGuestUserId(FName VARCHAR(100), LName VARCHAR(100), AdultStatus INT, PhoneNo VARCHAR(50), Email VARCHAR(100),
  DialCode VARCHAR(10), CreatedBy BIGINT, CreatedOn DATETIME)
BEGIN
  SELECT n.Id FROM OccGuestNonUser n
  WHERE n.FirstName = FName AND n.LastName = LName AND n.PhoneNo = PhoneNo AND n.CreatedBy = CreatedBy AND n.CreatedOn = CreatedOn
  ORDER BY n.Id DESC LIMIT 1;
END //

-- GuestDBHelper.StoreUserEvents: a person joins an event (registered user or non-user, by Guest_Type); one already in it (AddOrUpdateCompOcc
-- again) keeps its row, and so its user-events id, with the flag and group sent
CREATE PROCEDURE spStoreUserEvents(EventId BIGINT, GuestId BIGINT, GuestType INT, FavriteFlag INT, UserTypeId INT, GuestGroupId BIGINT,
  CreatedBy BIGINT, CreatedOn DATETIME)
BEGIN
  IF EXISTS (SELECT 1 FROM UserEvents ue WHERE ue.Event_Id = EventId AND ue.Guest_Id = GuestId AND ue.Guest_Type = GuestType AND ue.Valid_Entry = 1) THEN
    UPDATE UserEvents ue SET ue.FavoriteFlag = FavriteFlag, ue.Guest_Group_Id = GuestGroupId, ue.UpdatedBy = CreatedBy, ue.UpdatedOn = CreatedOn
    WHERE ue.Event_Id = EventId AND ue.Guest_Id = GuestId AND ue.Guest_Type = GuestType AND ue.Valid_Entry = 1;
  ELSE
    INSERT INTO UserEvents (Event_Id, Guest_Id, Guest_Type, FavoriteFlag, UserType_Id, Guest_Group_Id, CreatedBy, CreatedOn, UpdatedBy, UpdatedOn)
    VALUES (EventId, GuestId, GuestType, FavriteFlag, UserTypeId, GuestGroupId, CreatedBy, CreatedOn, CreatedBy, CreatedOn);
  END IF;
END //

-- GuestDBHelper.GetUserEventsId: the user-events id just stored
CREATE PROCEDURE spGetUserEventsId(EventId BIGINT, GuestId BIGINT, GuestType INT, FavriteFlag INT, UserTypeId INT, GuestGroupId BIGINT,
  CreatedBy BIGINT, CreatedOn DATETIME)
BEGIN
  SELECT ue.Id FROM UserEvents ue
  WHERE ue.Event_Id = EventId AND ue.Guest_Id = GuestId AND ue.Guest_Type = GuestType AND ue.Valid_Entry = 1
  ORDER BY ue.Id DESC LIMIT 1;
END //

-- GuestDBHelper.StoreUserEvent (EventEntryPointWeb, GuestWeb.StoreGuestData): a user joins an event
CREATE PROCEDURE spStoreUserEvent(UserId BIGINT, EventId BIGINT, RelationId INT, UserTypeId INT, GuestGroupId INT)
BEGIN
  INSERT INTO UserEvents (Event_Id, Guest_Id, Guest_Type, Relation_Id, UserType_Id, Guest_Group_Id) VALUES (EventId, UserId, 1, RelationId, UserTypeId, GuestGroupId);
END //

-- GuestDBHelper.GetUserEventsIdForRole: a user's user-events id in an event
CREATE PROCEDURE spGetUserEventsIdFoRole(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Id FROM UserEvents ue
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = 1 AND ue.Event_Id = EventId AND ue.Valid_Entry = 1 ORDER BY ue.Id LIMIT 1;
END //

-- GuestDBHelper.CheckUserEvents (AddGuestDetails): a guest's place in an event
CREATE PROCEDURE spCheckUserEvents(UserId BIGINT, EventId BIGINT, GuestType INT)
BEGIN
  SELECT ue.Id, ue.Guest_Id AS User_Id, ue.Event_Id FROM UserEvents ue
  WHERE ue.Guest_Id = UserId AND ue.Event_Id = EventId AND ue.Guest_Type = GuestType AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.CheckUserEvent (GuestWeb.StoreGuestData): a user's place in an event
CREATE PROCEDURE spCheckUserEvent(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Id, ue.Guest_Id AS User_Id, ue.Event_Id FROM UserEvents ue
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = 1 AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.CheckPhNoInEvent: the event's people (users and non-users) with a phone number
CREATE PROCEDURE spCheckPhNoInEvent(MobileNo VARCHAR(50), EventId BIGINT)
BEGIN
  SELECT ue.Guest_Id AS Id, ue.Event_Id, ue.Guest_Type AS GuestType
  FROM UserEvents ue
  LEFT JOIN UserMaster u ON ue.Guest_Type = 1 AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type = 3 AND n.Id = ue.Guest_Id
  WHERE ue.Event_Id = EventId AND ue.Valid_Entry = 1 AND MobileNo <> '' AND (u.PhoneNumber = MobileNo OR n.PhoneNo = MobileNo)
  ORDER BY ue.Id;
END //

-- GuestDBHelper.CheckMobile (AddGuestDetails): the event's users with a phone number
CREATE PROCEDURE spCheckMobile(MobileNo VARCHAR(50), EventId BIGINT)
BEGIN
  SELECT u.Id AS User_Id FROM UserEvents ue JOIN UserMaster u ON u.Id = ue.Guest_Id
  WHERE ue.Guest_Type = 1 AND ue.Event_Id = EventId AND ue.Valid_Entry = 1 AND MobileNo <> '' AND u.PhoneNumber = MobileNo;
END //

-- GuestDBHelper.CheckMobileEmail (GuestWeb.StoreGuestData): the event's users with a phone number or email address
CREATE PROCEDURE spCheckMobileEmail(MobileNo VARCHAR(50), Email VARCHAR(100), EventId BIGINT)
BEGIN
  SELECT u.Id AS User_Id FROM UserEvents ue JOIN UserMaster u ON u.Id = ue.Guest_Id
  WHERE ue.Guest_Type = 1 AND ue.Event_Id = EventId AND ue.Valid_Entry = 1
    AND ((MobileNo <> '' AND u.PhoneNumber = MobileNo) OR (Email <> '' AND u.UserEmail = Email));
END //

-- GuestDBHelper.UpdateUserType: a person of the event becomes groom or bride (type and group)
CREATE PROCEDURE spUpdateUserType(UserId BIGINT, EventId BIGINT, UserType INT, GroupId INT, GuestType INT)
BEGIN
  UPDATE UserEvents ue SET ue.UserType_Id = UserType, ue.Guest_Group_Id = GroupId, ue.UpdatedOn = NOW()
  WHERE ue.Guest_Id = UserId AND ue.Event_Id = EventId AND ue.Guest_Type = GuestType AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.UpdateUserGuestType (AddGuestDetails, GuestWeb.StoreGuestData): the type (UserType_Id) of a user in an event
CREATE PROCEDURE spUpdateUserGuestType(UserId BIGINT, EventId BIGINT, GuestType BIGINT)
BEGIN
  UPDATE UserEvents ue SET ue.UserType_Id = GuestType, ue.UpdatedOn = NOW()
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = 1 AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.StoreGuestCompCount: how many companions a user may bring to an event
CREATE PROCEDURE spStoreGuestCompCount(GuestId BIGINT, CompCount INT, EventId BIGINT)
BEGIN
  UPDATE UserEvents ue SET ue.Companion_Count = CompCount
  WHERE ue.Guest_Id = GuestId AND ue.Guest_Type = 1 AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetGuestCompCount, GetGuestCompCount_New: how many companions a user (UserMaster.Id, or the guest lists' user-events id)
-- may bring (the callers send the event id as OccId)
CREATE PROCEDURE spGetGuestCompCount(UserId BIGINT, OccId BIGINT)
BEGIN
  SELECT ue.Companion_Count FROM UserEvents ue
  WHERE (ue.Guest_Id = UserId AND ue.Guest_Type = 1 OR ue.Id = UserId) AND ue.Event_Id = OccId AND ue.Valid_Entry = 1 ORDER BY ue.Id LIMIT 1;
END //

-- GuestDBHelper.StoreUserCompanion (GuestWeb.StoreGuestData): a user comes to the event as another's companion
CREATE PROCEDURE spStoreUserCompanion(UserId BIGINT, EventId BIGINT, ParentId BIGINT)
BEGIN
  UPDATE UserEvents ue SET ue.Parent_Id = ParentId
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = 1 AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetParentCompCount: how many companions a guest has in an event
CREATE PROCEDURE spGetParentCompCount(ParentId BIGINT, EventId BIGINT)
BEGIN
  SELECT COUNT(*) FROM UserEvents ue WHERE ue.Parent_Id = ParentId AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetUserCompanionList (EventEntryPointWeb): the companions of a person of the event
CREATE PROCEDURE spGetUserCompanionList(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id FROM UserEvents ue WHERE ue.Parent_Id = UserId AND ue.Event_Id = EventId AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetEventHosts: the event's hosts (user-events ids)
CREATE PROCEDURE spGetEventHosts(EventId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id FROM UserEvents ue WHERE ue.Event_Id = EventId AND ue.UserType_Id = 1 AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.CheckParentHost (GuestWeb.StoreGuestData): whether a user is a host of the event
CREATE PROCEDURE spCheckParentHost(EventId BIGINT, UserId BIGINT)
BEGIN
  SELECT ue.Guest_Id AS User_Id FROM UserEvents ue
  WHERE ue.Event_Id = EventId AND ue.Guest_Id = UserId AND ue.Guest_Type = 1 AND ue.UserType_Id = 1 AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetEventBrideGroom: the event's bride and groom (user-events ids, names, types)
CREATE PROCEDURE spGetEventBrideGroom(EventId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName, ue.UserType_Id
  FROM UserEvents ue
  LEFT JOIN UserMaster u ON ue.Guest_Type = 1 AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type = 3 AND n.Id = ue.Guest_Id
  WHERE ue.Event_Id = EventId AND ue.UserType_Id IN (2, 3, 5, 6) AND ue.Valid_Entry = 1
  ORDER BY ue.Id;
END //

-- GuestDBWeb.StoreEventGuest (EventEntryPointWeb, GuestWeb.StoreGuestData): a guest's details as the event knows them, in place of earlier ones
CREATE PROCEDURE spStoreEventGuestWeb(UserId BIGINT, EventId BIGINT, FirstName VARCHAR(100), LastName VARCHAR(100), UserAddress VARCHAR(200),
  GenderId INT, AdultStatus INT, CreatedBy BIGINT, CreatedOn DATETIME, DialingCode VARCHAR(10), userdetails TEXT)
BEGIN
  UPDATE EventGuest eg SET eg.Valid_Entry = 0 WHERE eg.User_Id = UserId AND eg.Event_Id = EventId AND eg.Valid_Entry = 1;
  INSERT INTO EventGuest (User_Id, Event_Id, FirstName, LastName, User_Address, GenderId, Adult_Status, CreatedBy, CreatedOn, Dialing_Code, User_Details, UpdatedBy, UpdatedOn)
  VALUES (UserId, EventId, FirstName, LastName, UserAddress, GenderId, AdultStatus, CreatedBy, CreatedOn, DialingCode, userdetails, CreatedBy, CreatedOn);
END //

-- GuestDBHelper.UpdateEventGuestUserName (EventEntryPoint): a guest's name as the event knows it
CREATE PROCEDURE spUpdateEventGuestUserName(UserId BIGINT, EventId BIGINT, FirstName VARCHAR(100), LastName VARCHAR(100), DialingCode VARCHAR(10))
BEGIN
  UPDATE EventGuest eg SET eg.FirstName = FirstName, eg.LastName = LastName, eg.Dialing_Code = DialingCode, eg.UpdatedOn = NOW()
  WHERE eg.User_Id = UserId AND eg.Event_Id = EventId AND eg.Valid_Entry = 1;
END //

-- GuestDBWeb.UpdateEventGuestUserName (EventEntryPointWeb): a guest's name and details as the event knows them
CREATE PROCEDURE spUpdateEventGuestUserNameWeb(UserId BIGINT, EventId BIGINT, FirstName VARCHAR(100), LastName VARCHAR(100),
  DialingCode VARCHAR(10), UserDescr TEXT)
BEGIN
  UPDATE EventGuest eg SET eg.FirstName = FirstName, eg.LastName = LastName, eg.Dialing_Code = DialingCode, eg.User_Details = UserDescr, eg.UpdatedOn = NOW()
  WHERE eg.User_Id = UserId AND eg.Event_Id = EventId AND eg.Valid_Entry = 1;
END //

-- GuestDBHelper.StoreUserRole: a person's role in an event
CREATE PROCEDURE spStoreUserRole(UserId BIGINT, RoleId BIGINT, EventId BIGINT)
BEGIN
  INSERT INTO UserRole (User_Id, Role_Id, Event_Id) VALUES (UserId, RoleId, EventId);
END //

-- GuestDBHelper.GetUserEventRole: a person's role in an event (0: none), kept under the id asked or, for an account, under its user's id (StoreGuestDetails)
CREATE PROCEDURE spGetUserEventRole(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT r.Role_Id FROM UserRole r WHERE r.Event_Id = EventId AND r.Valid_Entry = 1 AND (r.User_Id = UserId OR r.User_Id =
    (SELECT ue.Guest_Id FROM UserEvents ue WHERE ue.Id = UserId AND ue.Event_Id = EventId AND ue.Guest_Type = 1 AND ue.Valid_Entry = 1))
  ORDER BY r.User_Id = UserId DESC, r.Id DESC LIMIT 1;
END //

-- GuestDBHelper.CheckUserEventRole (GuestWeb.StoreGuestData): a person's role rows in an event
CREATE PROCEDURE spCheckUserEventRole(EventId BIGINT, UserId BIGINT)
BEGIN
  SELECT r.User_Id, r.Event_Id AS Account_Id, r.Role_Id FROM UserRole r WHERE r.Event_Id = EventId AND r.User_Id = UserId AND r.Valid_Entry = 1;
END //

-- GuestDBHelper.CheckVenueNameAdd: a venue by name and address
CREATE PROCEDURE spCheckVenueNameAdd(VenueName VARCHAR(100), VenueAddress VARCHAR(300))
BEGIN
  SELECT v.Id, v.Venue_Name, v.Venue_Address FROM VenueMaster v
  WHERE v.Venue_Name = VenueName AND v.Venue_Address = VenueAddress AND v.Valid_Entry = 1 ORDER BY v.Id;
END //

-- GuestDBHelper.StoreVenueMaster: a new venue
CREATE PROCEDURE spStoreVenueMaster(VenueName VARCHAR(100), VenueAddress VARCHAR(300), City VARCHAR(50), ContactNo VARCHAR(50),
  VenuePhoto VARCHAR(100), CreatedBy BIGINT, CreatedOn DATETIME)
BEGIN
  INSERT INTO VenueMaster (Venue_Name, Venue_Address, City, Contact_No, Venue_Photo, CreatedBy, CreatedOn)
  VALUES (VenueName, VenueAddress, City, ContactNo, VenuePhoto, CreatedBy, CreatedOn);
END //

-- GuestDBHelper.GetVenueId: the id of the venue just stored
CREATE PROCEDURE spGetVenueId(VenueName VARCHAR(100), VenueAddress VARCHAR(300), City VARCHAR(50), ContactNo VARCHAR(50),
  VenuePhoto VARCHAR(100), CreatedBy BIGINT)
BEGIN
  SELECT v.Id FROM VenueMaster v
  WHERE v.Venue_Name = VenueName AND v.Venue_Address = VenueAddress AND v.CreatedBy = CreatedBy AND v.Valid_Entry = 1
  ORDER BY v.Id DESC LIMIT 1;
END //

-- GuestDBHelper.StoreEventMaster: a new occasion of an event
CREATE PROCEDURE spStoreEvent(VenueId BIGINT, EventDate DATETIME, EventTime DATETIME, EventName VARCHAR(100), Discription TEXT,
  CreatedBy BIGINT, CreatedOn DATETIME, EventId BIGINT, IsMain TINYINT, Reorder TINYINT)
BEGIN
  INSERT INTO EventMaster (Event_Id, Venue_Id, Occ_Name, Occ_Date, Occ_Time, Discription, Is_Main, Reorder, CreatedBy, CreatedOn, UpdatedBy, UpdatedOn)
  VALUES (EventId, VenueId, EventName, EventDate, EventTime, Discription, IsMain, Reorder, CreatedBy, CreatedOn, CreatedBy, CreatedOn);
END //

-- GuestDBHelper.GetOccId (EventEntryPoint): the id of the occasion just stored
CREATE PROCEDURE sp_GetOccId(VenueId BIGINT, EventDate DATETIME, EventTime DATETIME, EventName VARCHAR(100), Discription TEXT,
  CreatedBy BIGINT, CreatedOn DATETIME, EventId BIGINT, IsMain TINYINT, Reorder TINYINT)
BEGIN
  SELECT em.Id FROM EventMaster em
  WHERE em.Event_Id = EventId AND em.Occ_Name = EventName AND em.Occ_Date = DATE(EventDate) AND em.Venue_Id = VenueId
    AND em.CreatedBy = CreatedBy AND em.CreatedOn = CreatedOn AND em.Valid_Entry = 1
  ORDER BY em.Id DESC LIMIT 1;
END //

-- GuestDBHelper.GetEventMasterId: the id of the occasion just stored
CREATE PROCEDURE spGetEventIdByData(VenueId BIGINT, EventDate DATETIME, EventTime DATETIME, EventName VARCHAR(100), Discription TEXT,
  CreatedBy BIGINT, CreatedOn DATETIME, EventId BIGINT)
BEGIN
  SELECT em.Id FROM EventMaster em
  WHERE em.Event_Id = EventId AND em.Occ_Name = EventName AND em.Occ_Date = DATE(EventDate) AND em.Venue_Id = VenueId
    AND em.CreatedBy = CreatedBy AND em.CreatedOn = CreatedOn AND em.Valid_Entry = 1
  ORDER BY em.Id DESC LIMIT 1;
END //

-- GuestDBHelper.GetOccIdByNameDate (GuestWeb.StoreGuestData): an event's occasion by name and date
CREATE PROCEDURE spGetOccIdByNameDate(OccName VARCHAR(100), OccDate DATETIME, EventId BIGINT)
BEGIN
  SELECT em.Id FROM EventMaster em
  WHERE em.Event_Id = EventId AND em.Occ_Name = OccName AND em.Occ_Date = DATE(OccDate) AND em.Valid_Entry = 1 ORDER BY em.Id LIMIT 1;
END //

-- GuestDBHelper.GetOccImage: the image of an occasion ('' if none)
CREATE PROCEDURE spGetOccImageById(OccId BIGINT)
BEGIN
  SELECT em.Event_Image FROM EventMaster em WHERE em.Id = OccId AND em.Valid_Entry = 1;
END //

-- GuestDBHelper.GetTop1EntryOfOccImage: the default image that the event's latest occasion got (0: none yet)
CREATE PROCEDURE spGetOccImageTop1Entry(EventId BIGINT)
BEGIN
  SELECT em.Default_Image_Id FROM EventMaster em
  WHERE em.Event_Id = EventId AND em.Default_Image_Id <> 0 AND em.Valid_Entry = 1 ORDER BY em.Id DESC LIMIT 1;
END //

-- GuestDBHelper.GetDefaultOccImgDetails: the first default image from Id on, of an event type (Type 1) or sub-type (Type 2)
CREATE PROCEDURE spGetDefaultOccImageDetails(Id BIGINT, EventSubEventType INT, Type INT)
BEGIN
  SELECT d.Id, d.Image_Name FROM DefaultOccImage d
  WHERE d.Category_Id = EventSubEventType AND d.Category_Type = Type AND d.Id >= Id AND d.Valid_Entry = 1 ORDER BY d.Id LIMIT 1;
END //

-- EventMgnt.StoreEventImage: the image of an occasion and the default image it was copied from
CREATE PROCEDURE spStoreEventImage(OccId BIGINT, ImageName VARCHAR(200), DefaultId INT)
BEGIN
  UPDATE EventMaster em SET em.Event_Image = ImageName, em.Default_Image_Id = DefaultId WHERE em.Id = OccId;
END //

-- GuestDBHelper.StoreOccGuestMaster: a guest's answer for an occasion; it takes the place of the answer stored before, in its row
-- (whose Id its companions' answers hang on), which keeps the companions allowed (CompCount: those of a new answer; the callers send 0)
CREATE PROCEDURE spStoreOccGuestMaster(OccId BIGINT, UserId BIGINT, GuestStatus INT, CompCount INT, ParentId BIGINT, CreatedBy BIGINT, CreatedOn DATETIME)
BEGIN
  IF EXISTS (SELECT 1 FROM OccGuestMaster og WHERE og.Occ_Id = OccId AND og.User_Id = UserId AND og.Valid_Entry = 1) THEN
    UPDATE OccGuestMaster og SET og.Guest_Status = GuestStatus, og.Parent_Id = ParentId, og.UpdatedBy = CreatedBy, og.UpdatedOn = CreatedOn
    WHERE og.Occ_Id = OccId AND og.User_Id = UserId AND og.Valid_Entry = 1;
  ELSE
    INSERT INTO OccGuestMaster (Occ_Id, User_Id, Guest_Status, Comp_Count, Parent_Id, CreatedBy, CreatedOn, UpdatedBy, UpdatedOn)
    VALUES (OccId, UserId, GuestStatus, CompCount, ParentId, CreatedBy, CreatedOn, CreatedBy, CreatedOn);
  END IF;
END //

-- GuestDBHelper.StoreGuestEventAtten (EventEntryPointWeb): a guest attends an occasion (EventId: the occasion)
CREATE PROCEDURE spStoreGuestEventAtten(EventId BIGINT, GuestId BIGINT, TableId BIGINT)
BEGIN
  INSERT INTO OccGuestMaster (Occ_Id, User_Id, Table_Id, Guest_Status) VALUES (EventId, GuestId, TableId, 1);
END //

-- GuestDBHelper.StoreGuestEventDefAtten (GuestWeb.StoreGuestData): a guest attends an occasion by default (EventId: the occasion)
CREATE PROCEDURE spStoreGuestEventDefAtten(EventId BIGINT, GuestId BIGINT, TableId BIGINT)
BEGIN
  CALL spStoreGuestEventTable(EventId, GuestId, TableId, 1);
END //

-- GuestDBHelper.StoreGuestEventDefNotAtten (GuestWeb.StoreGuestData): a guest does not attend an occasion by default (EventId: the occasion)
CREATE PROCEDURE spStoreGuestEventDefNotAtten(EventId BIGINT, GuestId BIGINT, TableId BIGINT)
BEGIN
  CALL spStoreGuestEventTable(EventId, GuestId, TableId, 2);
END //

-- GuestDBHelper.StoreGuestEventTable (GuestWeb.StoreGuestData): a guest's answer and table for an occasion (EventId: the occasion); it takes
-- the place of the answer stored before (a guest deleted in the app and added again keeps its answers under its user id)
CREATE PROCEDURE spStoreGuestEventTable(EventId BIGINT, GuestId BIGINT, TableId BIGINT, GuestStatus TINYINT)
BEGIN
  UPDATE OccGuestMaster og SET og.Valid_Entry = 0 WHERE og.Occ_Id = EventId AND og.User_Id = GuestId AND og.Valid_Entry = 1;
  INSERT INTO OccGuestMaster (Occ_Id, User_Id, Table_Id, Guest_Status) VALUES (EventId, GuestId, TableId, GuestStatus);
END //

-- GuestDBHelper.GetGuestOccStatus (GuestWeb.StoreGuestData): a guest's answer for an occasion
CREATE PROCEDURE spGetGuestOccStatus(UserId BIGINT, OccId BIGINT)
BEGIN
  SELECT og.Guest_Status FROM OccGuestMaster og WHERE og.User_Id = UserId AND og.Occ_Id = OccId AND og.Valid_Entry = 1 ORDER BY og.Id DESC LIMIT 1;
END //

-- GuestDBHelper.GetUserAllOcc (GuestWeb.StoreGuestData): a guest's occasions of an event with the answers
CREATE PROCEDURE spGetUserAllOcc(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT og.Id, og.Occ_Id, em.Occ_Name, og.Guest_Status
  FROM OccGuestMaster og JOIN EventMaster em ON em.Id = og.Occ_Id
  WHERE og.User_Id = UserId AND em.Event_Id = EventId AND og.Valid_Entry = 1 AND em.Valid_Entry = 1 ORDER BY em.Id;
END //

-- GuestDBHelper.StoreGuestOccMenuDrink: a guest's menu choice (MenuId 0: none yet); it takes the place of the choice stored before
CREATE PROCEDURE spStoreGuestOccMenuDrink(GuestId BIGINT, MenuId BIGINT)
BEGIN
  UPDATE GuestOccMenu m SET m.Valid_Entry = 0 WHERE m.User_Id = GuestId AND m.Valid_Entry = 1;
  INSERT INTO GuestOccMenu (User_Id, MenuId) VALUES (GuestId, MenuId);
END //

-- GuestDBHelper.StoreGuestOccDrink: a guest's drink choice (DrinkId 0: none yet); it takes the place of the choice stored before
CREATE PROCEDURE spStoreGuestOccDrink(GuestId BIGINT, DrinkId BIGINT)
BEGIN
  UPDATE GuestOccDrink d SET d.Valid_Entry = 0 WHERE d.User_Id = GuestId AND d.Valid_Entry = 1;
  INSERT INTO GuestOccDrink (User_Id, DrinkId) VALUES (GuestId, DrinkId);
END //

-- GuestDBHelper.GetTaskListDefault: the tasks that a new event of a type starts with
CREATE PROCEDURE spGetTaskListDefault(EventTypeId INT)
BEGIN
  SELECT t.Id, t.DaysBefore, t.TaskList, t.Category_Id FROM TaskListDefault t WHERE t.EventType_Id = EventTypeId AND t.Valid_Entry = 1 ORDER BY t.Id;
END //

-- GuestDBHelper.StoreTaskMgnt: a task of an event
CREATE PROCEDURE spStoreTaskMgnt(TaskName VARCHAR(200), TaskPriority TINYINT, TaskDate DATETIME, TaskCatId INT, Note VARCHAR(200), AssignToId INT,
  IsDone TINYINT, UserId BIGINT, CreatedOn DATETIME, EventId BIGINT, RemindMe DATETIME, DefaultEntry TINYINT, TaskDefId INT,
  TaskTime DATETIME, RemindDate DATETIME)
BEGIN
  INSERT INTO TaskMgnt (Event_Id, Task_Name, Task_Priority, Task_Date, TaskCat_Id, Note, AssignTo_Id, Is_Done, Remind_Me, Default_Entry,
    TaskDef_Id, Task_Time, Remind_Date, CreatedBy, CreatedOn)
  VALUES (EventId, TaskName, TaskPriority, TaskDate, TaskCatId, Note, AssignToId, IsDone, RemindMe, DefaultEntry,
    TaskDefId, TaskTime, RemindDate, UserId, CreatedOn);
END //

-- GuestDBHelper.GetRSVPDefaultTemplate: the RSVP messages that a new event starts with
CREATE PROCEDURE spGetRSVPTemplate()
BEGIN
  SELECT t.Id, t.RSVPTemplate, t.Flag FROM RSVPTemplate t WHERE t.Valid_Entry = 1 ORDER BY t.Id;
END //

-- GuestDBHelper.StoreRSVPEventTemp: an RSVP message of an event
CREATE PROCEDURE spStoreRSVPEventTemp(EventId BIGINT, RSVPTemplate TEXT, CreatedBy BIGINT, Flag INT, Type INT)
BEGIN
  INSERT INTO RSVPEventTemp (Event_Id, RSVPTemplate, Flag, Type, CreatedBy) VALUES (EventId, RSVPTemplate, Flag, Type, CreatedBy);
END //

-- GuestDBHelper.GetNotificationMaster: the kinds of notifications
CREATE PROCEDURE spGetNotificationMaster()
BEGIN
  SELECT n.Id, n.Notification_Type FROM NotificationMaster n WHERE n.Valid_Entry = 1 ORDER BY n.Id;
END //

-- GuestDBHelper.StoreUserNotification (EventEntryPoint, GuestXMLJson.StoreUserNotification): a person's setting for a kind
-- of notification; it takes the place of the setting stored before
CREATE PROCEDURE spStoreUserNotification(UserId BIGINT, NotiTypeId BIGINT, NotiStatus TINYINT)
BEGIN
  UPDATE UserNotification un SET un.Valid_Entry = 0 WHERE un.User_Id = UserId AND un.NotiType_Id = NotiTypeId AND un.Valid_Entry = 1;
  INSERT INTO UserNotification (User_Id, NotiType_Id, NotiStatus) VALUES (UserId, NotiTypeId, NotiStatus);
END //

-- GuestDBHelper.GetUserNotification (GuestXMLJson.GetUserNotificationJson): a person's notification settings with their kinds
CREATE PROCEDURE spGetUserNotification(UserId BIGINT)
BEGIN
  SELECT un.User_Id, un.NotiType_Id, n.Notification_Type, un.NotiStatus
  FROM UserNotification un JOIN NotificationMaster n ON n.Id = un.NotiType_Id
  WHERE un.User_Id = UserId AND un.Valid_Entry = 1 AND n.Valid_Entry = 1 ORDER BY un.NotiType_Id;
END //

-- GuestDBHelper.GetUserToken (GuestXMLJson.UpdateGuestStatusUserId): the device tokens of users (UserIds: UserMaster ids, comma-separated)
CREATE PROCEDURE spGetUserToken(UserIds TEXT)
BEGIN
  SELECT t.User_Id, t.User_Token FROM UserToken t WHERE FIND_IN_SET(t.User_Id, UserIds) > 0 AND t.Valid_Entry = 1 ORDER BY t.Id;
END //

-- GuestDBHelper.GetSMSSetting (GuestXMLJson.SendSMS): the SMS gateway's account and address
CREATE PROCEDURE spGetSMSSetting()
BEGIN
  SELECT s.UserName, s.UserKey, s.APIUrl FROM SMSSetting s WHERE s.Valid_Entry = 1 ORDER BY s.Id;
END //

-- GuestDBHelper.CheckEmailexits (StoreGuestDetails, StoreGuestDetailsNew): the users with an email address
CREATE PROCEDURE spCheckEmailexits(UserEmail VARCHAR(100))
BEGIN
  SELECT u.Id FROM UserMaster u WHERE u.UserEmail = UserEmail AND u.Valid_Entry = 1 ORDER BY u.Id;
END //

-- How many people a co-planner (UserEventsId: user-events id) may add to the groups it has access to: the largest count that
-- StoreUserGroupAccess stored for it at the event's occasions (OccHostEvents), 0 when the hosts set none
CREATE FUNCTION fnCoPlannerAllowedCount(UserEventsId BIGINT, EventId BIGINT) RETURNS INT READS SQL DATA
BEGIN
  RETURN (SELECT COALESCE(MAX(h.Guest_Count), 0) FROM OccHostEvents h JOIN EventMaster em ON em.Id = h.Occ_Id
          WHERE h.UserEvents_Id = UserEventsId AND em.Event_Id = EventId AND h.Valid_Entry = 1);
END //

-- GuestDBHelper.StoreEventGuest (StoreGuestDetails, StoreGuestDetailsNew): a guest's details as the event knows them (CreatedBy: who added the guest),
-- in place of those stored before the guest was deleted
CREATE PROCEDURE spStoreEventGuest(UserId BIGINT, EventId BIGINT, FirstName VARCHAR(100), LastName VARCHAR(100), UserAddress VARCHAR(200),
  GenderId INT, AdultStatus INT, CreatedBy BIGINT, CreatedOn DATETIME, DialingCode VARCHAR(10), FavFlag INT)
BEGIN
  UPDATE EventGuest eg SET eg.Valid_Entry = 0 WHERE eg.User_Id = UserId AND eg.Event_Id = EventId AND eg.Valid_Entry = 1;
  INSERT INTO EventGuest (User_Id, Event_Id, FirstName, LastName, User_Address, GenderId, Adult_Status, CreatedBy, CreatedOn, Dialing_Code, FavoriteFlag, UpdatedBy, UpdatedOn)
  VALUES (UserId, EventId, FirstName, LastName, UserAddress, GenderId, AdultStatus, CreatedBy, CreatedOn, DialingCode, FavFlag, CreatedBy, CreatedOn);
END //

-- GuestDBHelper.CheckGroupAccess (StoreGuestDetails, StoreGuestDetailsNew): a co-planner's access to a group of the event
CREATE PROCEDURE spCheckGroupAccess(EventId BIGINT, UserId BIGINT, GroupId BIGINT)
BEGIN
  SELECT a.Id, a.Access, fnCoPlannerAllowedCount(a.User_Id, eg.Event_Id) AS AllowedCount FROM UserGroupAccess a JOIN EventGroupMaster eg ON eg.Id = a.Group_Id
  WHERE a.User_Id = UserId AND a.Group_Id = GroupId AND eg.Event_Id = EventId AND a.Valid_Entry = 1 ORDER BY a.Id;
END //

-- GuestDBHelper.GetUserWithCompCountAddByUser (StoreGuestDetails): the users that a person added to the event (EventGuest.CreatedBy), with the companions each may bring
CREATE PROCEDURE spGetUserWithCompCountAddByUser(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Guest_Id AS User_Id, eg.FirstName, eg.LastName, ue.Companion_Count
  FROM EventGuest eg JOIN UserEvents ue ON ue.Guest_Id = eg.User_Id AND ue.Guest_Type = 1 AND ue.Event_Id = eg.Event_Id AND ue.Valid_Entry = 1
  WHERE eg.CreatedBy = UserId AND eg.Event_Id = EventId AND eg.Valid_Entry = 1 ORDER BY eg.Id;
END //

-- GuestDBHelper.GetUserWithCompCountAddByUserGroupId (GetEventUserGroupRemCount): the same, in one group (companions too)
CREATE PROCEDURE spGetUserWithCompCountAddByUserGroupId(UserId BIGINT, EventId BIGINT, GroupId BIGINT)
BEGIN
  SELECT ue.Guest_Id AS User_Id, eg.FirstName, eg.LastName, ue.Companion_Count
  FROM EventGuest eg JOIN UserEvents ue ON ue.Guest_Id = eg.User_Id AND ue.Guest_Type = 1 AND ue.Event_Id = eg.Event_Id AND ue.Valid_Entry = 1
  WHERE eg.CreatedBy = UserId AND eg.Event_Id = EventId AND ue.Guest_Group_Id = GroupId AND eg.Valid_Entry = 1 ORDER BY eg.Id;
END //

-- GuestDBHelper.GetUserWithCompCountAddByUserGroupIdNoComp (StoreGuestDetailsNew, GetEventUserGroupRemCount): the same, without the companions
CREATE PROCEDURE spGetUserWithCompCountAddByUserGroupIdNoComp(UserId BIGINT, EventId BIGINT, GroupId BIGINT)
BEGIN
  SELECT ue.Guest_Id AS User_Id, eg.FirstName, eg.LastName, ue.Companion_Count
  FROM EventGuest eg JOIN UserEvents ue ON ue.Guest_Id = eg.User_Id AND ue.Guest_Type = 1 AND ue.Event_Id = eg.Event_Id AND ue.Valid_Entry = 1
  WHERE eg.CreatedBy = UserId AND eg.Event_Id = EventId AND ue.Guest_Group_Id = GroupId AND ue.Parent_Id = 0 AND eg.Valid_Entry = 1
  ORDER BY eg.Id;
END //

-- GuestDBHelper.GetRoleMaster: the roles
CREATE PROCEDURE spGetRoleMaster()
BEGIN
  SELECT r.Id, r.RoleName FROM RoleMaster r WHERE r.Valid_Entry = 1 ORDER BY r.Id;
END //

-- GuestDBHelper.GetGuestTypeMaster: the types of the event's people
CREATE PROCEDURE spGetGuestTypeMaster()
BEGIN
  SELECT t.Id, t.Guest_Type FROM GuestTypeMaster t WHERE t.Valid_Entry = 1 ORDER BY t.Id;
END //

-- GuestDBHelper.GetCountryList: the countries with their dialing codes
CREATE PROCEDURE spGetCountryList()
BEGIN
  SELECT c.Id, c.Country_Name, c.Dialing, c.Currency_Symbol FROM CountryMaster c WHERE c.Valid_Entry = 1 ORDER BY c.Id;
END //

-- GuestDBHelper.GetGuestDetailsById (GetGuestDetailsByIdJson, GetGuestDetailsByIdXML, GetEditGuestDetailXML): a user's details in an event (UserId: UserMaster.Id); the role is stored under the user-events id (app) or the user id (website)
CREATE PROCEDURE spGetGuestDetailsById(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT u.Id AS User_Id, u.FirstName, u.LastName, u.PhoneNumber, u.UserEmail, ue.Guest_Group_Id, IFNULL(g.Group_Name, '') AS Guest_Group,
    u.Invitation_Status, u.UserStatus, ue.UserType_Id, IFNULL(t.Guest_Type, '') AS Guest_Type, IFNULL(rm.Id, 0) AS Role_Id,
    IFNULL(rm.RoleName, '') AS RoleName, u.DOB, u.Adult_Status, u.UpdatedOn AS UpdateOn, u.UserImage, u.Dialing_Code,
    u.User_Address, u.GenderId, IFNULL(gm.Gender, '') AS Gender
  FROM UserEvents ue JOIN UserMaster u ON u.Id = ue.Guest_Id
  LEFT JOIN EventGroupMaster g ON g.Id = ue.Guest_Group_Id
  LEFT JOIN GuestTypeMaster t ON t.Id = ue.UserType_Id
  LEFT JOIN GenderMaster gm ON gm.Id = u.GenderId
  LEFT JOIN RoleMaster rm ON rm.Id = (SELECT r.Role_Id FROM UserRole r
    WHERE r.Event_Id = ue.Event_Id AND r.User_Id IN (ue.Id, ue.Guest_Id) AND r.Valid_Entry = 1 ORDER BY r.Id DESC LIMIT 1)
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = 1 AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetEVGuestDetailsById (GetEvGuestDetailsByIdJson): the same, with the name, address, gender and adult status as the event knows them (EventGuest) where it has them
CREATE PROCEDURE spGetEVGuestDetailsById(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT u.Id AS User_Id, IFNULL(eg.FirstName, u.FirstName) AS FirstName, IFNULL(eg.LastName, u.LastName) AS LastName,
    IFNULL(eg.User_Address, u.User_Address) AS User_Address, u.PhoneNumber, u.UserEmail, ue.Guest_Group_Id, IFNULL(g.Group_Name, '') AS Guest_Group,
    IFNULL(eg.GenderId, u.GenderId) AS GenderId, IFNULL(gm.Gender, '') AS Gender, u.Invitation_Status, u.UserStatus, ue.UserType_Id,
    IFNULL(t.Guest_Type, '') AS Guest_Type, IFNULL(rm.Id, 0) AS Role_Id, IFNULL(rm.RoleName, '') AS RoleName,
    IFNULL(eg.Adult_Status, u.Adult_Status) AS Adult_Status, IFNULL(eg.UpdatedOn, u.UpdatedOn) AS UpdatedOn, u.UserImage
  FROM UserEvents ue JOIN UserMaster u ON u.Id = ue.Guest_Id
  LEFT JOIN EventGuest eg ON eg.Id = (SELECT MAX(x.Id) FROM EventGuest x WHERE x.User_Id = ue.Guest_Id AND x.Event_Id = ue.Event_Id AND x.Valid_Entry = 1)
  LEFT JOIN EventGroupMaster g ON g.Id = ue.Guest_Group_Id
  LEFT JOIN GuestTypeMaster t ON t.Id = ue.UserType_Id
  LEFT JOIN GenderMaster gm ON gm.Id = IFNULL(eg.GenderId, u.GenderId)
  LEFT JOIN RoleMaster rm ON rm.Id = (SELECT r.Role_Id FROM UserRole r
    WHERE r.Event_Id = ue.Event_Id AND r.User_Id IN (ue.Id, ue.Guest_Id) AND r.Valid_Entry = 1 ORDER BY r.Id DESC LIMIT 1)
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = 1 AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetUserDetails (GetUserDetails): a user's details and role in an event
CREATE PROCEDURE spGetUserDetails(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT u.Id AS User_Id, u.FirstName, u.LastName, u.User_Address, u.PhoneNumber, u.UserEmail, u.GenderId, IFNULL(gm.Gender, '') AS Gender,
    IFNULL(rm.Id, 0) AS Role_Id, IFNULL(rm.RoleName, '') AS RoleName, u.DOB, u.Adult_Status, u.UpdatedOn AS UpdateOn
  FROM UserEvents ue JOIN UserMaster u ON u.Id = ue.Guest_Id
  LEFT JOIN GenderMaster gm ON gm.Id = u.GenderId
  LEFT JOIN RoleMaster rm ON rm.Id = (SELECT r.Role_Id FROM UserRole r
    WHERE r.Event_Id = ue.Event_Id AND r.User_Id IN (ue.Id, ue.Guest_Id) AND r.Valid_Entry = 1 ORDER BY r.Id DESC LIMIT 1)
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = 1 AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetUserDetailsById, GuestDBWeb.GetUserDetailsById: a user's account and personal details
CREATE PROCEDURE spGetUserDetailsById(UserId BIGINT)
BEGIN
  SELECT u.Id, u.FirstName, u.LastName, u.PhoneNumber, u.Dialing_Code, u.UserEmail, u.Adult_Status, u.UserImage, u.HashKey AS Password
  FROM UserMaster u WHERE u.Id = UserId AND u.Valid_Entry = 1;
END //

-- GuestDBHelper.GetUserDetailsNew (GetUserEventDetails): a user's name, phone and email
CREATE PROCEDURE spGetUserDetailsNew(UserId BIGINT)
BEGIN
  SELECT u.Id, u.FirstName, u.LastName, u.PhoneNumber, u.UserEmail, u.Dialing_Code FROM UserMaster u WHERE u.Id = UserId AND u.Valid_Entry = 1;
END //

-- GuestDBHelper.GetUserEvent (GetGuestDetailsByIdJson): the events a user belongs to
CREATE PROCEDURE spGetUserEvent(UserId BIGINT)
BEGIN
  SELECT ue.Guest_Id AS User_Id, e.Id AS Event_Id, e.Event_Name, e.Event_Date, e.Event_Image
  FROM UserEvents ue JOIN EventInfo e ON e.Id = ue.Event_Id
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = 1 AND ue.Valid_Entry = 1 AND e.Valid_Entry = 1 ORDER BY e.Id;
END //

-- GuestDBHelper.GetGuestIdAndType: the person (user or non-user) behind a user-events id
CREATE PROCEDURE spGetUserIdAndType(UserEventsId BIGINT)
BEGIN
  SELECT ue.Guest_Id, ue.Guest_Type FROM UserEvents ue WHERE ue.Id = UserEventsId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetGuestCompanions: the companions of a guest in an event: those with UserEvents.Parent_Id the guest's user id
-- (the website's) and those UserCompMaster links to the guest (UserId, GuestType: the app's), with gender for the XML readers
CREATE PROCEDURE spGetGuestCompanions(UserId BIGINT, EventId BIGINT, GuestType BIGINT)
BEGIN
  SELECT c.Guest_Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    c.Guest_Group_Id, IFNULL(g.Group_Name, '') AS Guest_Group, COALESCE(u.Adult_Status, n.Adult_Status, 0) AS Adult_Status,
    IFNULL(u.GenderId, 0) AS GenderId, IFNULL(gm.Gender, '') AS Gender
  FROM UserEvents c
  LEFT JOIN UserMaster u ON c.Guest_Type IN (1, 2) AND u.Id = c.Guest_Id
  LEFT JOIN OccGuestNonUser n ON c.Guest_Type IN (3, 4) AND n.Id = c.Guest_Id
  LEFT JOIN EventGroupMaster g ON g.Id = c.Guest_Group_Id
  LEFT JOIN GenderMaster gm ON gm.Id = u.GenderId
  WHERE c.Event_Id = EventId AND c.Valid_Entry = 1
    AND (c.Parent_Id = UserId OR EXISTS (SELECT 1 FROM UserCompMaster m WHERE m.User_Id = UserId AND m.Guest_Type = GuestType
      AND m.Comp_Id = c.Guest_Id AND m.Comp_Type = c.Guest_Type AND m.Valid_Entry = 1))
  ORDER BY c.Id;
END //

-- GuestDBHelper.GetCompParentName: the user that a companion (UserMaster.Id, or the lists' user-events id) comes with
CREATE PROCEDURE spGetCompParentNameNonUser(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT p.Id AS User_Id, p.FirstName, p.LastName
  FROM UserEvents ue JOIN UserMaster p ON p.Id = ue.Parent_Id
  WHERE (ue.Guest_Id = UserId OR ue.Id = UserId) AND ue.Event_Id = EventId AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetUserOccEventTable: a guest's chair and table at an occasion, with the guest's menu and drink (UserId: the id that the guest's chair, menu and drink are stored under)
CREATE PROCEDURE spGetUserOccEventTable(UserId BIGINT, OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT c.Id, t.Id AS Table_Id, t.Table_Name, IFNULL(gm.MenuId, 0) AS MenuId, IFNULL(m.Menu_Type, '') AS Menu_Type,
    IFNULL(gd.DrinkId, 0) AS DrinkId, IFNULL(d.Drink_Type, '') AS Drink_Type
  FROM TableChairs c JOIN TableMaster t ON t.Id = c.Table_Id
  JOIN EventTable et ON et.Id = t.EventTable_Id
  LEFT JOIN GuestOccMenu gm ON gm.Id = (SELECT MAX(x.Id) FROM GuestOccMenu x WHERE x.User_Id = c.Guest_Id AND x.Valid_Entry = 1)
  LEFT JOIN MenuMaster m ON m.Id = gm.MenuId
  LEFT JOIN GuestOccDrink gd ON gd.Id = (SELECT MAX(y.Id) FROM GuestOccDrink y WHERE y.User_Id = c.Guest_Id AND y.Valid_Entry = 1)
  LEFT JOIN DrinkMaster d ON d.Id = gd.DrinkId
  WHERE c.Guest_Id = UserId AND et.Occ_Id = OccId AND et.Event_Id = EventId AND c.Valid_Entry = 1 AND t.Valid_Entry = 1 AND et.Valid_Entry = 1;
END //

-- GuestDBHelper.CheckEventTable: the seating plan of an occasion (its tables' type, number and chairs)
CREATE PROCEDURE spCheckEventTable(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT et.Id, IFNULL(MAX(t.Table_Type_Id), 0) AS Table_Type_Id, COUNT(t.Id) AS NoOfTables, IFNULL(MAX(t.Chairs_per_Table), 0) AS Chairs_per_Table
  FROM EventTable et LEFT JOIN TableMaster t ON t.EventTable_Id = et.Id AND t.Valid_Entry = 1
  WHERE et.Occ_Id = OccId AND et.Event_Id = EventId AND et.Valid_Entry = 1 GROUP BY et.Id;
END //

-- GuestDBHelper.GetGuestOccassion, GuestDBWeb.GetGuestOccassion (GetEditGuestDetailXML): the occasions a user is invited to (answers stored under the user's id), with venue and image
CREATE PROCEDURE spGetGuestOccassion(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT og.User_Id, em.Id AS Occ_Id, em.Occ_Name, em.Occ_Date, em.Occ_Time, em.Venue_Id, IFNULL(v.Venue_Name, '') AS Venue_Name,
    em.Event_Image, og.Id, IFNULL(u.FirstName, '') AS FirstName, IFNULL(u.LastName, '') AS LastName
  FROM OccGuestMaster og JOIN EventMaster em ON em.Id = og.Occ_Id
  LEFT JOIN VenueMaster v ON v.Id = em.Venue_Id
  LEFT JOIN UserMaster u ON u.Id = og.User_Id
  WHERE og.User_Id = UserId AND em.Event_Id = EventId AND og.Guest_Status <> 5 AND og.Valid_Entry = 1 AND em.Valid_Entry = 1 ORDER BY em.Id;
END //

-- GuestDBHelper.GetEventOcc (GetEditGuestDetailXML): the occasions of an event
CREATE PROCEDURE spGetEventOcc(EventId BIGINT)
BEGIN
  SELECT em.Id, em.Occ_Name, em.Occ_Date, em.Occ_Time, em.Event_Image, em.Venue_Id, IFNULL(v.Venue_Name, '') AS Venue_Name
  FROM EventMaster em LEFT JOIN VenueMaster v ON v.Id = em.Venue_Id WHERE em.Event_Id = EventId AND em.Valid_Entry = 1 ORDER BY em.Id;
END //

-- GuestDBHelper.GetUserBasicDetails (GetUserBasicDetails, GetUserBasicDetailsXML): a user of the event (Guest_Type 1 or 2), with group, who added the user and when, whether the user signed up, favourite flag and companions allowed
CREATE PROCEDURE spGetUserBasicDetails(UserId BIGINT, EventId BIGINT, GuestType INT)
BEGIN
  SELECT ue.Guest_Id AS User_Id, u.FirstName, u.LastName, ue.Guest_Group_Id, IFNULL(g.Group_Name, '') AS Guest_Group, u.UserEmail,
    u.PhoneNumber, u.Dialing_Code, u.Adult_Status, IFNULL(c.FirstName, '') AS UFirstName, IFNULL(c.LastName, '') AS ULastName,
    ue.CreatedOn, u.UserStatus, ue.FavoriteFlag, ue.Companion_Count
  FROM UserEvents ue JOIN UserMaster u ON u.Id = ue.Guest_Id
  LEFT JOIN EventGroupMaster g ON g.Id = ue.Guest_Group_Id
  LEFT JOIN UserMaster c ON c.Id = ue.CreatedBy
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = GuestType AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetUserBasicDetails (GetUserBasicDetails): the same for a guest without an account (Guest_Type 3 or 4; UserStatus 0)
CREATE PROCEDURE spGetNonUserBasicDetails(UserId BIGINT, EventId BIGINT, GuestType INT)
BEGIN
  SELECT ue.Guest_Id AS User_Id, n.FirstName, n.LastName, ue.Guest_Group_Id, IFNULL(g.Group_Name, '') AS Guest_Group, n.Email AS UserEmail,
    n.PhoneNo AS PhoneNumber, n.Dialing_Code, n.Adult_Status, IFNULL(c.FirstName, '') AS UFirstName, IFNULL(c.LastName, '') AS ULastName,
    ue.CreatedOn, 0 AS UserStatus, ue.FavoriteFlag, ue.Companion_Count
  FROM UserEvents ue JOIN OccGuestNonUser n ON n.Id = ue.Guest_Id
  LEFT JOIN EventGroupMaster g ON g.Id = ue.Guest_Group_Id
  LEFT JOIN UserMaster c ON c.Id = ue.CreatedBy
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = GuestType AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.CheckUserParent (GetUserBasicDetails, GetUserBasicDetailsXML, GetGuestMenuDrinkJson, StoreUserMenuDrinkOccDetails): the user a guest comes with (Parent_Id 0: none), that user's Valid_Entry and guest type (the website sends no GuestType: a user);
-- an app companion (UserCompMaster) comes with its guest of the event (Parent_Id: the guest's Guest_Id)
CREATE PROCEDURE spCheckUserParent(UserId BIGINT, EventId BIGINT, GuestType INT)
BEGIN
  SELECT IFNULL(m.User_Id, ue.Parent_Id) AS Parent_Id, IFNULL(p.Valid_Entry, IF(m.Id IS NULL, 0, 1)) AS Valid_Entry, IFNULL(p.Guest_Type, IFNULL(m.Guest_Type, 0)) AS Guest_Type
  FROM UserEvents ue
  LEFT JOIN UserEvents p ON ue.Parent_Id <> 0 AND p.Guest_Id = ue.Parent_Id AND p.Guest_Type = 1 AND p.Event_Id = ue.Event_Id
  LEFT JOIN UserCompMaster m ON ue.Parent_Id = 0 AND m.Comp_Id = ue.Guest_Id AND m.Comp_Type = ue.Guest_Type AND m.Valid_Entry = 1
    AND EXISTS (SELECT 1 FROM UserEvents x WHERE x.Guest_Id = m.User_Id AND x.Guest_Type = m.Guest_Type AND x.Event_Id = ue.Event_Id AND x.Valid_Entry = 1)
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = IFNULL(GuestType, 1) AND ue.Event_Id = EventId AND ue.Valid_Entry = 1 ORDER BY p.Id;
END //

-- GuestDBHelper.GetUserName: the name of a user (GuestType 3 or 4: of a guest without an account)
CREATE PROCEDURE spGetUserName(UserId BIGINT, GuestType INT)
BEGIN
  IF GuestType IN (3, 4) THEN
    SELECT n.FirstName, n.LastName FROM OccGuestNonUser n WHERE n.Id = UserId;
  ELSE
    SELECT u.FirstName, u.LastName FROM UserMaster u WHERE u.Id = UserId;
  END IF;
END //

-- GuestDBHelper.GetEventGuestDelete: who took a user out of the event (UpdatedBy of the no longer valid row) and when
CREATE PROCEDURE spGetEventGuestDelete(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT u.FirstName, u.LastName, ue.UpdatedOn FROM UserEvents ue JOIN UserMaster u ON u.Id = ue.UpdatedBy
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = 1 AND ue.Event_Id = EventId AND ue.Valid_Entry <> 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetUserAllOccOrderWise (GetUserBasicDetails): a guest's answers (stored under the user-events id), dated occasions first by date
CREATE PROCEDURE spGetUserAllOccOrderWise(UserId BIGINT, EventId BIGINT, GuestType INT)
BEGIN
  SELECT og.Id, og.Occ_Id, em.Occ_Name, og.Guest_Status, og.Comp_Count
  FROM UserEvents ue JOIN OccGuestMaster og ON og.User_Id = ue.Id JOIN EventMaster em ON em.Id = og.Occ_Id
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = GuestType AND ue.Event_Id = EventId
    AND ue.Valid_Entry = 1 AND og.Valid_Entry = 1 AND em.Valid_Entry = 1
  ORDER BY em.Occ_Date = '1900-01-01', em.Occ_Date, em.Reorder, em.Id;
END //

-- GuestDBHelper.GetEventMenuUserAttend (GetUserBasicDetails, GetGuestMenuDrinkJsonXML): the menus a guest may choose: those offered (OccMenu) at the
-- occasions of the event it attends (GuestType 0: a user)
CREATE PROCEDURE GetEventMenuUserAttend(EventId BIGINT, UserId BIGINT, GuestType INT)
BEGIN
  SELECT m.Id AS MenuId, m.Menu_Type FROM MenuMaster m
  WHERE m.Valid_Entry = 1 AND EXISTS (SELECT 1 FROM UserEvents ue JOIN OccGuestMaster og ON og.User_Id = ue.Id JOIN EventMaster em ON em.Id = og.Occ_Id
    JOIN OccMenu om ON om.Occasion_Id = em.Id AND om.MenuId = m.Id AND om.Valid_Entry = 1
    WHERE ue.Guest_Id = UserId AND ue.Guest_Type = IF(GuestType = 0, 1, GuestType) AND ue.Event_Id = EventId AND og.Guest_Status = 1
      AND ue.Valid_Entry = 1 AND og.Valid_Entry = 1 AND em.Valid_Entry = 1)
  ORDER BY m.Id;
END //

-- GuestDBHelper.GetEventDrinkUserAttend (GetUserBasicDetails, GetGuestMenuDrinkJsonXML): the drinks a guest may choose: those offered (OccDrink) at the
-- occasions of the event it attends (GuestType 0: a user)
CREATE PROCEDURE spGetEventDrinkUserAttend(EventId BIGINT, UserId BIGINT, GuestType INT)
BEGIN
  SELECT d.Id AS DrinkId, d.Drink_Type FROM DrinkMaster d
  WHERE d.Valid_Entry = 1 AND EXISTS (SELECT 1 FROM UserEvents ue JOIN OccGuestMaster og ON og.User_Id = ue.Id JOIN EventMaster em ON em.Id = og.Occ_Id
    JOIN OccDrink od ON od.Occasion_Id = em.Id AND od.DrinkId = d.Id AND od.Valid_Entry = 1
    WHERE ue.Guest_Id = UserId AND ue.Guest_Type = IF(GuestType = 0, 1, GuestType) AND ue.Event_Id = EventId AND og.Guest_Status = 1
      AND ue.Valid_Entry = 1 AND og.Valid_Entry = 1 AND em.Valid_Entry = 1)
  ORDER BY d.Id;
END //

-- GuestDBHelper.GetUserEventMenu (GetUserBasicDetails, GetGuestMenuDrinkJsonXML): the menu a guest chose (GuestType 0, the website's: a user)
CREATE PROCEDURE spGetUserEventMenu(EventId BIGINT, UserId BIGINT, GuestType INT)
BEGIN
  SELECT gm.MenuId, m.Menu_Type FROM UserEvents ue JOIN GuestOccMenu gm ON gm.User_Id = ue.Id JOIN MenuMaster m ON m.Id = gm.MenuId
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = IF(GuestType = 0, 1, GuestType) AND ue.Event_Id = EventId AND ue.Valid_Entry = 1 AND gm.Valid_Entry = 1;
END //

-- GuestDBHelper.GetUserEventDrink (GetUserBasicDetails, GetGuestMenuDrinkJsonXML): the drink a guest chose (GuestType 0: a user)
CREATE PROCEDURE spGetUserEventDrink(EventId BIGINT, UserId BIGINT, GuestType INT)
BEGIN
  SELECT gd.DrinkId, d.Drink_Type FROM UserEvents ue JOIN GuestOccDrink gd ON gd.User_Id = ue.Id JOIN DrinkMaster d ON d.Id = gd.DrinkId
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = IF(GuestType = 0, 1, GuestType) AND ue.Event_Id = EventId AND ue.Valid_Entry = 1 AND gd.Valid_Entry = 1;
END //

-- GuestDBHelper.GetGuestOccList (GetUserBasicDetails): a guest's occasions of an event with the answers
CREATE PROCEDURE GetGuestOccList(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT og.Occ_Id, em.Occ_Name, og.Guest_Status FROM OccGuestMaster og JOIN EventMaster em ON em.Id = og.Occ_Id
  WHERE og.User_Id = UserId AND em.Event_Id = EventId AND og.Valid_Entry = 1 AND em.Valid_Entry = 1 ORDER BY em.Id;
END //

-- GuestDBHelper.GetLockFlag: whether an occasion's answers and choices are locked
CREATE PROCEDURE spGetLockFlag(OccId BIGINT)
BEGIN
  SELECT em.Lock_Flag FROM EventMaster em WHERE em.Id = OccId;
END //

-- GuestDBHelper.GetUserRole (GuestXMLWeb.GetUserBasicDetailsXML): a user's highest role (0: none)
CREATE PROCEDURE spGetUserRole(UserId BIGINT)
BEGIN
  SELECT IFNULL(MIN(r.Role_Id), 0) FROM UserRole r WHERE r.User_Id = UserId AND r.Valid_Entry = 1;
END //

-- GuestDBHelper.GetUserCreatedName: the users who added people to an event (UserEvents.CreatedBy)
CREATE PROCEDURE spGetUserCreatedName(EventId BIGINT)
BEGIN
  SELECT DISTINCT ue.CreatedBy, u.FirstName, u.LastName FROM UserEvents ue JOIN UserMaster u ON u.Id = ue.CreatedBy
  WHERE ue.Event_Id = EventId AND ue.Valid_Entry = 1 ORDER BY ue.CreatedBy;
END //

-- GuestDBHelper.GetEventGroupMaster: an event's guest groups
CREATE PROCEDURE spGetEventGroupMaster(EventId BIGINT)
BEGIN
  SELECT eg.Id, eg.Group_Name, eg.GroupMaster_Id FROM EventGroupMaster eg WHERE eg.Event_Id = EventId AND eg.Valid_Entry = 1 ORDER BY eg.Id;
END //

-- GuestDBHelper.GetGroupIdByEventGroupId: the master group an event's group was made from
CREATE PROCEDURE spGetGroupIdByEventGroupId(EventGroupId BIGINT)
BEGIN
  SELECT eg.GroupMaster_Id FROM EventGroupMaster eg WHERE eg.Id = EventGroupId;
END //

-- GuestDBHelper.GetUserGroupAccess (GetEventUserGroupRemCount, GuestXMLWeb.GetUserBasicDetailsXML): the groups of an event a co-planner may add guests to, with the number allowed
CREATE PROCEDURE spGetUserGroupAccess(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT eg.Id AS id, eg.Group_Name AS Guest_Group, fnCoPlannerAllowedCount(a.User_Id, eg.Event_Id) AS AllowedCount FROM UserGroupAccess a JOIN EventGroupMaster eg ON eg.Id = a.Group_Id
  WHERE a.User_Id = UserId AND eg.Event_Id = EventId AND a.Access = 1 AND a.Valid_Entry = 1 AND eg.Valid_Entry = 1 ORDER BY eg.Id;
END //

-- GuestDBHelper.GetGuestGroupName (GetGuestGroupDetails): the group of a person of the event
CREATE PROCEDURE spGetGuestGroupNameByEvent(GuestId BIGINT, GuestType INT, EventId BIGINT)
BEGIN
  SELECT ue.Guest_Group_Id, IFNULL(eg.Group_Name, '') AS Group_Name FROM UserEvents ue LEFT JOIN EventGroupMaster eg ON eg.Id = ue.Guest_Group_Id
  WHERE ue.Guest_Id = GuestId AND ue.Guest_Type = GuestType AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetGuestEmail (GetGuestEmail, StoreUserMenuDrinkOccDetails): names, phones and emails of the event's people, companions too (GuestIds: user-events ids, comma-separated)
CREATE PROCEDURE spGetGuestEmail(GuestIds TEXT, EventId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    COALESCE(u.PhoneNumber, n.PhoneNo, '') AS PhoneNumber, COALESCE(u.UserEmail, n.Email, '') AS UserEmail,
    COALESCE(u.Dialing_Code, n.Dialing_Code, '') AS Dialing_Code
  FROM UserEvents ue
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  WHERE FIND_IN_SET(ue.Id, GuestIds) AND ue.Event_Id = EventId AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetEventGuestTotal (GetUserEventDetails): the people of an event
CREATE PROCEDURE spGetEventGuestTotal(EventId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id FROM UserEvents ue WHERE ue.Event_Id = EventId AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetTopEventDate (GetUserEventDetails): the first date of an event's occasions (1900-01-01: none dated)
CREATE PROCEDURE spGetTopEventDate(EventId BIGINT)
BEGIN
  SELECT IFNULL(MIN(em.Occ_Date), CAST('1900-01-01' AS DATE)) FROM EventMaster em
  WHERE em.Event_Id = EventId AND em.Occ_Date > '1900-01-01' AND em.Valid_Entry = 1;
END //

-- J03 to J06: companions, import, edit and delete guests

-- GuestDBHelper.StoreUserCompMaster (AddCompanion, AddHostCompanion): a companion of a guest or host (UserId/GuestType) joins it, in place of
-- the same companion joined before (in another event, or before it was deleted)
CREATE PROCEDURE spStoreUserCompMaster(UserId BIGINT, CompId BIGINT, GuestType INT, CompType INT, CBY BIGINT, CreatedOn DATETIME)
BEGIN
  UPDATE UserCompMaster m SET m.Valid_Entry = 0 WHERE m.User_Id = UserId AND m.Guest_Type = GuestType AND m.Comp_Id = CompId AND m.Valid_Entry = 1;
  INSERT INTO UserCompMaster (User_Id, Guest_Type, Comp_Id, Comp_Type, CreatedBy, CreatedOn) VALUES (UserId, GuestType, CompId, CompType, CBY, CreatedOn);
END //

-- GuestDBHelper.GetParentId (AddCompanion, AddOrUpdateCompOcc, DeleteGuest, DeleteBulkGuest): a guest's answer for an occasion
-- (UserId/GuestType: the guest's Guest_Id/Guest_Type), the Id its companions' answers hang on (0: not invited)
CREATE PROCEDURE spGetParentId(UserId BIGINT, EventId BIGINT, OccId BIGINT, GuestType INT)
BEGIN
  SELECT og.Id FROM UserEvents ue JOIN OccGuestMaster og ON og.User_Id = ue.Id
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = GuestType AND ue.Event_Id = EventId AND og.Occ_Id = OccId
    AND ue.Valid_Entry = 1 AND og.Valid_Entry = 1
  ORDER BY og.Id DESC LIMIT 1;
END //

-- GuestDBHelper.GetCompUserEventsId (AddOrUpdateCompOcc, GetCompOccDetails): a companion's user-events id in an event
CREATE PROCEDURE spGetCompUserEventsId(GuestId BIGINT, GuestType INT, EventId BIGINT)
BEGIN
  SELECT ue.Id FROM UserEvents ue
  WHERE ue.Guest_Id = GuestId AND ue.Guest_Type = GuestType AND ue.Event_Id = EventId AND ue.Valid_Entry = 1 ORDER BY ue.Id DESC LIMIT 1;
END //

-- GuestDBHelper.GetCompDetails (GetCompDetails): a companion (CompType 1/2: a user, 3/4: a non-user, UserStatus 0)
CREATE PROCEDURE spGetComDetails(CompId BIGINT, CompType INT)
BEGIN
  IF CompType IN (3, 4) THEN
    SELECT n.Id AS CompId, CompType AS CompType, n.FirstName, n.LastName, n.Dialing_Code, n.Email, n.PhoneNo, 0 AS UserStatus, n.Adult_Status
    FROM OccGuestNonUser n WHERE n.Id = CompId AND n.Valid_Entry = 1;
  ELSE
    SELECT u.Id AS CompId, CompType AS CompType, u.FirstName, u.LastName, u.Dialing_Code, u.UserEmail AS Email, u.PhoneNumber AS PhoneNo,
      u.UserStatus, u.Adult_Status
    FROM UserMaster u WHERE u.Id = CompId AND u.Valid_Entry = 1;
  END IF;
END //

-- GuestDBHelper.GetGuestAllCompDetails (GetHostCompDetails, GetGuestAllCompDetails): the companions of a guest or host
CREATE PROCEDURE spGetGuestCompDetails(GuestId BIGINT, GuestType INT)
BEGIN
  SELECT m.Comp_Id AS CompId, m.Comp_Type AS CompType, COALESCE(u.FirstName, n.FirstName, '') AS FirstName,
    COALESCE(u.LastName, n.LastName, '') AS LastName, COALESCE(u.Dialing_Code, n.Dialing_Code, '') AS Dialing_Code,
    COALESCE(u.UserEmail, n.Email, '') AS Email, COALESCE(u.PhoneNumber, n.PhoneNo, '') AS PhoneNo,
    COALESCE(u.Adult_Status, n.Adult_Status, 0) AS Adult_Status
  FROM UserCompMaster m
  LEFT JOIN UserMaster u ON m.Comp_Type IN (1, 2) AND u.Id = m.Comp_Id
  LEFT JOIN OccGuestNonUser n ON m.Comp_Type IN (3, 4) AND n.Id = m.Comp_Id
  WHERE m.User_Id = GuestId AND m.Guest_Type = GuestType AND m.Valid_Entry = 1 ORDER BY m.Id;
END //

-- GuestDBHelper.GetGuestCompOccWise (GetCompOccDetails, GetGuestOccWiseCompList): the companions whose answers for an occasion
-- hang on a guest's (GuestId: the guest's user-events id); UserId: the companion's user-events id
CREATE PROCEDURE spGetGuestCompOccWise(GuestId BIGINT, OccId BIGINT)
BEGIN
  SELECT c.User_Id AS UserId, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    cu.Guest_Type AS CompType, c.Guest_Status AS GuestStatus
  FROM OccGuestMaster p JOIN OccGuestMaster c ON c.Parent_Id = p.Id AND c.Occ_Id = p.Occ_Id
  JOIN UserEvents cu ON cu.Id = c.User_Id
  LEFT JOIN UserMaster u ON cu.Guest_Type IN (1, 2) AND u.Id = cu.Guest_Id
  LEFT JOIN OccGuestNonUser n ON cu.Guest_Type IN (3, 4) AND n.Id = cu.Guest_Id
  WHERE p.User_Id = GuestId AND p.Occ_Id = OccId AND p.Valid_Entry = 1 AND c.Valid_Entry = 1 AND cu.Valid_Entry = 1
  ORDER BY c.Id;
END //

-- GuestDBHelper.GetCompOccDetaills (GetCompOccDetails): a companion's answer for an occasion, hanging on a guest's (user-events ids)
CREATE PROCEDURE spGetCompOccDetaills(ParentId BIGINT, CompId BIGINT, OccId BIGINT)
BEGIN
  SELECT c.Occ_Id, c.User_Id, c.Guest_Status FROM OccGuestMaster c JOIN OccGuestMaster p ON p.Id = c.Parent_Id
  WHERE p.User_Id = ParentId AND c.User_Id = CompId AND c.Occ_Id = OccId AND c.Valid_Entry = 1 ORDER BY c.Id;
END //

-- GuestDBHelper.UpdateGuestCompCountOccWise (UpdateGuestCompCountOccWise): how many companions a guest (user-events id) may bring to an occasion
CREATE PROCEDURE spUpdateGuetsCount(GuestId BIGINT, OccId BIGINT, CompCount BIGINT)
BEGIN
  UPDATE OccGuestMaster og SET og.Comp_Count = CompCount, og.UpdatedOn = NOW()
  WHERE og.User_Id = GuestId AND og.Occ_Id = OccId AND og.Valid_Entry = 1;
END //

-- GuestDBHelper.GetAddedByCount (GetGuestOccWiseCompList): the guests a user (UserMaster.Id) added who are invited to an occasion
-- (not their companions), with the companions each may bring to it
CREATE PROCEDURE spGetAddedByCount(UserId BIGINT, EventId BIGINT, OccId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id, og.Comp_Count FROM UserEvents ue JOIN OccGuestMaster og ON og.User_Id = ue.Id
  WHERE ue.CreatedBy = UserId AND ue.Event_Id = EventId AND og.Occ_Id = OccId AND og.Parent_Id = 0 AND og.Guest_Status <> 5
    AND ue.Valid_Entry = 1 AND og.Valid_Entry = 1
  ORDER BY ue.Id;
END //

-- GuestDBHelper.GetGuestAllowedCountByOccId (GetGuestOccWiseCompList): how many companions a person (user-events id) may bring to an occasion
CREATE PROCEDURE spGetGuestAllowedCountByOccId(UserId BIGINT, OccId BIGINT)
BEGIN
  SELECT og.Comp_Count FROM OccGuestMaster og WHERE og.User_Id = UserId AND og.Occ_Id = OccId AND og.Valid_Entry = 1 ORDER BY og.Id DESC LIMIT 1;
END //

-- GuestDBHelper.GetUserDialingCode (ImportContactUser, ImportCompContactUser, ImportHostComp): a user's dialing code
CREATE PROCEDURE spGetUserDialingCode(UserId BIGINT)
BEGIN
  SELECT u.Dialing_Code FROM UserMaster u WHERE u.Id = UserId AND u.Valid_Entry = 1;
END //

-- GuestDBHelper.UpdateNonUserDetails (AddHostCompanion, UpdateEventGuestDetails): a non-user's name, phone and adult status
CREATE PROCEDURE spUpdateNonGuestdetails(UserId BIGINT, FirstName VARCHAR(100), LastName VARCHAR(100), DialCode VARCHAR(10), MobileNo VARCHAR(50),
  UpdatedBy BIGINT, UpdatedOn DATETIME, AdultStatus INT)
BEGIN
  UPDATE OccGuestNonUser n SET n.FirstName = FirstName, n.LastName = LastName, n.Dialing_Code = DialCode, n.PhoneNo = MobileNo,
    n.UpdatedBy = UpdatedBy, n.UpdatedOn = UpdatedOn, n.Adult_Status = AdultStatus
  WHERE n.Id = UserId;
END //

-- GuestDBHelper.UpdateNonUserEmail (AddHostCompanion, UpdateEventGuestDetails): a non-user's email address
CREATE PROCEDURE spUpdateNonUserEmail(UserId BIGINT, Email VARCHAR(100))
BEGIN
  UPDATE OccGuestNonUser n SET n.Email = Email WHERE n.Id = UserId;
END //

-- GuestDBHelper.UpdateGuestDetails (UpdateGuestDetails, AddHostCompanion, UpdateEventGuestDetails): a user's personal details,
-- and the companions the user may bring to the event (none changed when EventId is 0)
CREATE PROCEDURE spUpdateGuestDetails(UserId BIGINT, FirstName VARCHAR(100), LastName VARCHAR(100), Address VARCHAR(200), Gender INT,
  InvitationStatus INT, DOB DATETIME, UpdatedBy BIGINT, UpdatedOn DATETIME, AdultStatus INT, CompCount INT, EventId BIGINT)
BEGIN
  UPDATE UserMaster u SET u.FirstName = FirstName, u.LastName = LastName, u.User_Address = Address, u.GenderId = Gender,
    u.Invitation_Status = InvitationStatus, u.DOB = DOB, u.UpdatedBy = UpdatedBy, u.UpdatedOn = UpdatedOn, u.Adult_Status = AdultStatus
  WHERE u.Id = UserId;
  UPDATE UserEvents ue SET ue.Companion_Count = CompCount
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type IN (1, 2) AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.UpdateGuestMaster (UpdateGuestDetails): a user's phone number and email address
CREATE PROCEDURE spUpdateGuestMaster(UserId BIGINT, ContactNo VARCHAR(50), Email VARCHAR(100))
BEGIN
  UPDATE UserMaster u SET u.PhoneNumber = ContactNo, u.UserEmail = Email WHERE u.Id = UserId;
END //

-- GuestDBHelper.UpdateEventGuest (UpdateEventGuest): a user's details as the event knows them (EventGuest), invitation status
-- and the companions the user may bring to the event
CREATE PROCEDURE UpdateEventGuest(UserId BIGINT, EventId BIGINT, FirstName VARCHAR(100), LastName VARCHAR(100), UserAddress VARCHAR(200),
  GenderId INT, AdultStatus INT, UpdatedBy BIGINT, UpdatedOn DATETIME, InvitationStatus INT, DialingCode VARCHAR(10), CompCount INT)
BEGIN
  UPDATE EventGuest eg SET eg.FirstName = FirstName, eg.LastName = LastName, eg.User_Address = UserAddress, eg.GenderId = GenderId,
    eg.Adult_Status = AdultStatus, eg.Dialing_Code = DialingCode, eg.UpdatedBy = UpdatedBy, eg.UpdatedOn = UpdatedOn
  WHERE eg.User_Id = UserId AND eg.Event_Id = EventId AND eg.Valid_Entry = 1;
  UPDATE UserMaster u SET u.Invitation_Status = InvitationStatus WHERE u.Id = UserId;
  UPDATE UserEvents ue SET ue.Companion_Count = CompCount
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = 1 AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.UpdateUserEmail (UpdateEventGuest, UpdateUserDetails): a user's email address
CREATE PROCEDURE spUpdateUserEmail(UserId BIGINT, Email VARCHAR(100))
BEGIN
  UPDATE UserMaster u SET u.UserEmail = Email WHERE u.Id = UserId;
END //

-- GuestDBHelper.UpdateUserChair (UpdateGuestDetails, UpdateEventGuest, DeleteGuest): who sits on a chair (UserId 0: nobody)
CREATE PROCEDURE spUpdateUserChair(TableId BIGINT, ChairId BIGINT, UserId BIGINT, CreatdBy BIGINT, CreatedOn DATETIME)
BEGIN
  UPDATE TableChairs c SET c.Guest_Id = UserId, c.CreatedBy = CreatdBy, c.CreatedOn = CreatedOn WHERE c.Id = ChairId AND c.Table_Id = TableId;
END //

-- GuestDBHelper.ChangeGuestOccMenuStatus (UpdateGuestDetails, UpdateEventGuest, DeleteGuest): a guest's menu choices whose Valid_Entry
-- is vStatus (the callers send 1: the current ones) are no longer valid
CREATE PROCEDURE spChangeGuestOccMenuStatus(GuestId BIGINT, vStatus TINYINT)
BEGIN
  UPDATE GuestOccMenu m SET m.Valid_Entry = 0 WHERE m.User_Id = GuestId AND m.Valid_Entry = vStatus;
END //

-- GuestDBHelper.ChengeGuestOccDrinkStatus (UpdateGuestDetails, UpdateEventGuest, DeleteGuest): the same for the drink choices
CREATE PROCEDURE spChengeGuestOccDrinkStatus(GuestId BIGINT, vStatus TINYINT)
BEGIN
  UPDATE GuestOccDrink d SET d.Valid_Entry = 0 WHERE d.User_Id = GuestId AND d.Valid_Entry = vStatus;
END //

-- GuestDBHelper.UpdateGuestOccInvalid (UpdateGuestDetails, UpdateEventGuest, DeleteGuest): a guest's answer for an occasion is no longer valid
CREATE PROCEDURE spUpdateGuestOccInvalid(GuestId BIGINT, OccId BIGINT)
BEGIN
  UPDATE OccGuestMaster og SET og.Valid_Entry = 0, og.UpdatedOn = NOW() WHERE og.User_Id = GuestId AND og.Occ_Id = OccId AND og.Valid_Entry = 1;
END //

-- GuestDBHelper.CheckGuestOcc (UpdateGuestDetails, UpdateEventGuest): a guest's answer for an occasion
CREATE PROCEDURE spCheckGuestOcc(GuestId BIGINT, OccId BIGINT)
BEGIN
  SELECT og.Id FROM OccGuestMaster og WHERE og.User_Id = GuestId AND og.Occ_Id = OccId AND og.Valid_Entry = 1 ORDER BY og.Id;
END //

-- GuestDBHelper.GetGuestCompanionsOccWise (UpdateGuestDetails, UpdateEventGuest): the companions of a user (UserEvents.Parent_Id) with
-- their answers for an occasion (stored under their user ids), group, gender and chair (ChairNo: its place at its table)
CREATE PROCEDURE spGetGuestCompanionsOccWise(GuestId BIGINT, EventId BIGINT, OccId BIGINT)
BEGIN
  SELECT c.Guest_Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    IFNULL(u.GenderId, 0) AS GenderId, IFNULL(gm.Gender, '') AS Gender, c.Guest_Group_Id, IFNULL(g.Group_Name, '') AS Guest_Group,
    og.Guest_Status, COALESCE(u.Adult_Status, n.Adult_Status, 0) AS Adult_Status,
    IFNULL((SELECT COUNT(*) FROM TableChairs x WHERE x.Table_Id = ch.Table_Id AND x.Id <= ch.Id), 0) AS ChairNo,
    IFNULL(t.Table_Name, '') AS Table_Name, IFNULL(ch.Id, 0) AS ChairId
  FROM UserEvents c JOIN OccGuestMaster og ON og.User_Id = c.Guest_Id AND og.Occ_Id = OccId AND og.Valid_Entry = 1
  LEFT JOIN UserMaster u ON c.Guest_Type IN (1, 2) AND u.Id = c.Guest_Id
  LEFT JOIN OccGuestNonUser n ON c.Guest_Type IN (3, 4) AND n.Id = c.Guest_Id
  LEFT JOIN GenderMaster gm ON gm.Id = u.GenderId
  LEFT JOIN EventGroupMaster g ON g.Id = c.Guest_Group_Id
  LEFT JOIN TableChairs ch ON ch.Id = (SELECT MAX(y.Id) FROM TableChairs y JOIN TableMaster yt ON yt.Id = y.Table_Id
    JOIN EventTable ye ON ye.Id = yt.EventTable_Id WHERE y.Guest_Id = c.Guest_Id AND ye.Occ_Id = OccId AND y.Valid_Entry = 1)
  LEFT JOIN TableMaster t ON t.Id = ch.Table_Id
  WHERE c.Parent_Id = GuestId AND c.Event_Id = EventId AND c.Valid_Entry = 1 ORDER BY c.Id;
END //

-- GuestDBHelper.GuestCurrEmail (UpdateEventGuestDetails): a guest's email address (UserType 1/2: a user, 3/4: a non-user)
CREATE PROCEDURE spGetGuestCurrEmail(UserId BIGINT, UserType INT)
BEGIN
  IF UserType IN (3, 4) THEN
    SELECT n.Email FROM OccGuestNonUser n WHERE n.Id = UserId AND n.Valid_Entry = 1;
  ELSE
    SELECT u.UserEmail FROM UserMaster u WHERE u.Id = UserId AND u.Valid_Entry = 1;
  END IF;
END //

-- GuestDBHelper.CheckEmailOtherUser (UpdateEventGuestDetails): the other users with an email address
CREATE PROCEDURE spCheckEmailOtherUser(UserId BIGINT, Email VARCHAR(100))
BEGIN
  SELECT u.Id FROM UserMaster u WHERE u.UserEmail = Email AND u.Id <> UserId AND u.Valid_Entry = 1 ORDER BY u.Id;
END //

-- GuestDBHelper.GetUserAdultStatus, GetUserAdultStatus_New (UpdateEventGuestDetails): the adult status of a user of the event
CREATE PROCEDURE spGetUserAdultStatus(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT u.Adult_Status FROM UserEvents ue JOIN UserMaster u ON u.Id = ue.Guest_Id
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type IN (1, 2) AND ue.Event_Id = EventId AND ue.Valid_Entry = 1 ORDER BY ue.Id LIMIT 1;
END //

-- GuestDBHelper.GetUserAdultStatus (UpdateEventGuestDetails): the adult status of a non-user of the event
CREATE PROCEDURE spGetNonUserAdultStatus(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT n.Adult_Status FROM UserEvents ue JOIN OccGuestNonUser n ON n.Id = ue.Guest_Id
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type IN (3, 4) AND ue.Event_Id = EventId AND ue.Valid_Entry = 1 ORDER BY ue.Id LIMIT 1;
END //

-- GuestDBHelper.GuestMenuInvalid (UpdateEventGuestDetails): a guest (user-events id) has not the menu named any more
CREATE PROCEDURE spGuestMenuInvalid(GuestId BIGINT, MenuId BIGINT)
BEGIN
  UPDATE GuestOccMenu m SET m.Valid_Entry = 0 WHERE m.User_Id = GuestId AND m.MenuId = MenuId AND m.Valid_Entry = 1;
END //

-- GuestDBHelper.GuestDrinkInvalid (UpdateEventGuestDetails): a guest (user-events id) has not the drink named any more
CREATE PROCEDURE spGuestDrinkInvalid(GuestId BIGINT, DrinkId BIGINT)
BEGIN
  UPDATE GuestOccDrink d SET d.Valid_Entry = 0 WHERE d.User_Id = GuestId AND d.DrinkId = DrinkId AND d.Valid_Entry = 1;
END //

-- GuestDBHelper.UpdateGuestMenu (UpdateEventGuestDetails): a guest's (user-events id) menu choice
CREATE PROCEDURE spUpdateGuestMenu(UserEventsId BIGINT, MenuId INT)
BEGIN
  IF EXISTS (SELECT 1 FROM GuestOccMenu m WHERE m.User_Id = UserEventsId AND m.Valid_Entry = 1) THEN
    UPDATE GuestOccMenu m SET m.MenuId = MenuId WHERE m.User_Id = UserEventsId AND m.Valid_Entry = 1;
  ELSE
    INSERT INTO GuestOccMenu (User_Id, MenuId) VALUES (UserEventsId, MenuId);
  END IF;
END //

-- GuestDBHelper.UpdateGuestDrink (UpdateEventGuestDetails): a guest's (user-events id) drink choice
CREATE PROCEDURE spUpdateGuestDrink(UserEventsId BIGINT, DrinkId INT)
BEGIN
  IF EXISTS (SELECT 1 FROM GuestOccDrink d WHERE d.User_Id = UserEventsId AND d.Valid_Entry = 1) THEN
    UPDATE GuestOccDrink d SET d.DrinkId = DrinkId WHERE d.User_Id = UserEventsId AND d.Valid_Entry = 1;
  ELSE
    INSERT INTO GuestOccDrink (User_Id, DrinkId) VALUES (UserEventsId, DrinkId);
  END IF;
END //

-- GuestDBHelper.UpdateUserEventGroup (UpdateEventGuestDetails): the group of a person of the event
CREATE PROCEDURE spUpdateUserEventGroup(UserId BIGINT, EventId BIGINT, GroupId INT, GuestType INT)
BEGIN
  UPDATE UserEvents ue SET ue.Guest_Group_Id = GroupId, ue.UpdatedOn = NOW()
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = GuestType AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetGuestCompDetailsEventWise (UpdateEventGuestDetails, GuestGroupMove): a guest's companions in the event, those
-- of the app (UserCompMaster) and those of the website (UserEvents.Parent_Id); User_Id: their user-events ids; UFirstName/ULastName: who added them
CREATE PROCEDURE spGetGuestCompDetailsEventWise(EventId BIGINT, UserId BIGINT, GuestType INT)
BEGIN
  SELECT c.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    c.Guest_Group_Id, IFNULL(a.FirstName, '') AS UFirstName, IFNULL(a.LastName, '') AS ULastName, c.FavoriteFlag
  FROM UserEvents c
  LEFT JOIN UserMaster u ON c.Guest_Type IN (1, 2) AND u.Id = c.Guest_Id
  LEFT JOIN OccGuestNonUser n ON c.Guest_Type IN (3, 4) AND n.Id = c.Guest_Id
  LEFT JOIN UserMaster a ON a.Id = c.CreatedBy
  WHERE c.Event_Id = EventId AND c.Valid_Entry = 1
    AND (c.Parent_Id = UserId OR EXISTS (SELECT 1 FROM UserCompMaster m WHERE m.User_Id = UserId AND m.Guest_Type = GuestType
      AND m.Comp_Id = c.Guest_Id AND m.Comp_Type = c.Guest_Type AND m.Valid_Entry = 1))
  ORDER BY c.Id;
END //

-- GuestDBHelper.UpdateUserDetailsFLA (UpdateUserDetails): a user's name and adult status
CREATE PROCEDURE spUpdateUserDetailsFLA(UserId BIGINT, FirstName VARCHAR(100), LastName VARCHAR(100), AdultStatus INT)
BEGIN
  UPDATE UserMaster u SET u.FirstName = FirstName, u.LastName = LastName, u.Adult_Status = AdultStatus, u.UpdatedOn = NOW() WHERE u.Id = UserId;
END //

-- GuestDBHelper.UpdateUserMobile (UpdateUserDetails): a user's phone number
CREATE PROCEDURE spUpdateUserMobile(UserId BIGINT, Mobile VARCHAR(50), DialingCode VARCHAR(10))
BEGIN
  UPDATE UserMaster u SET u.PhoneNumber = Mobile, u.Dialing_Code = DialingCode, u.UpdatedOn = NOW() WHERE u.Id = UserId;
END //

-- GuestDBHelper.UpdateFavGuestFlag (UpdateFavGuestFlag): whether a person of the event (user-events id) is a favourite
CREATE PROCEDURE spUpdaetFavGuestFlag(GuestId BIGINT, Status INT, EventId BIGINT)
BEGIN
  UPDATE UserEvents ue SET ue.FavoriteFlag = Status WHERE ue.Id = GuestId AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetCurrCodeSymbol (CheckBrideGroomDetails): the event's currency (Country_Code: its code, read as CurrencyCode)
CREATE PROCEDURE spGetCurrCodeSymbol(EventId BIGINT)
BEGIN
  SELECT c.Id AS Country_Id, c.Currency_Code AS Country_Code, c.Currency_Symbol FROM EventInfo e JOIN CountryMaster c ON c.Id = e.Currency_Id
  WHERE e.Id = EventId;
END //

-- GuestDBHelper.GetGuestByMnoEventId (CheckBrideGroomDetails): the event's people with a phone number (User_Id: user-events id)
CREATE PROCEDURE spGetGuestByMnoEventId(EventId BIGINT, MobileNo VARCHAR(50))
BEGIN
  SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    IFNULL(u.User_Address, '') AS User_Address, COALESCE(u.PhoneNumber, n.PhoneNo, '') AS PhoneNumber, COALESCE(u.UserEmail, n.Email, '') AS UserEmail,
    COALESCE(u.Adult_Status, n.Adult_Status, 0) AS Adult_Status, COALESCE(u.Dialing_Code, n.Dialing_Code, '') AS Dialing_Code
  FROM UserEvents ue
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  WHERE ue.Event_Id = EventId AND ue.Valid_Entry = 1 AND MobileNo <> '' AND COALESCE(u.PhoneNumber, n.PhoneNo) = MobileNo ORDER BY ue.Id;
END //

-- GuestDBHelper.GetGroomDetails (CheckBrideGroomDetails): the event's groom (UserType_Id 2 or 5; User_Id: user-events id)
CREATE PROCEDURE spGetGroomDetails(EventId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    IFNULL(u.User_Address, '') AS User_Address, COALESCE(u.PhoneNumber, n.PhoneNo, '') AS PhoneNumber, COALESCE(u.UserEmail, n.Email, '') AS UserEmail,
    COALESCE(u.Adult_Status, n.Adult_Status, 0) AS Adult_Status, COALESCE(u.Dialing_Code, n.Dialing_Code, '') AS Dialing_Code
  FROM UserEvents ue
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  WHERE ue.Event_Id = EventId AND ue.UserType_Id IN (2, 5) AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetBrideDetails (CheckBrideGroomDetails): the event's bride (UserType_Id 3 or 6; User_Id: user-events id)
CREATE PROCEDURE spGetBrideDetails(EventId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    IFNULL(u.User_Address, '') AS User_Address, COALESCE(u.PhoneNumber, n.PhoneNo, '') AS PhoneNumber, COALESCE(u.UserEmail, n.Email, '') AS UserEmail,
    COALESCE(u.Adult_Status, n.Adult_Status, 0) AS Adult_Status, COALESCE(u.Dialing_Code, n.Dialing_Code, '') AS Dialing_Code
  FROM UserEvents ue
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  WHERE ue.Event_Id = EventId AND ue.UserType_Id IN (3, 6) AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.DeleteGuest (DeleteGuest): a guest's answer for an occasion (ParentId: the answer it hangs on, 0: none) is no longer valid
CREATE PROCEDURE spDeteleGuest(GuestId BIGINT, OccId BIGINT, ParentId BIGINT, UpdateBy BIGINT, UpdateOn DATETIME)
BEGIN
  UPDATE OccGuestMaster og SET og.Valid_Entry = 0, og.UpdatedBy = UpdateBy, og.UpdatedOn = UpdateOn
  WHERE og.User_Id = GuestId AND og.Occ_Id = OccId AND og.Parent_Id = ParentId AND og.Valid_Entry = 1;
END //

-- GuestDBHelper.GetCompOccList (DeleteGuest): the answers a guest (user-events id) still has for the event's occasions
CREATE PROCEDURE spGetCompOccList(CompId BIGINT, EventId BIGINT)
BEGIN
  SELECT og.Id, og.Occ_Id, og.User_Id FROM OccGuestMaster og JOIN EventMaster em ON em.Id = og.Occ_Id
  WHERE og.User_Id = CompId AND em.Event_Id = EventId AND og.Valid_Entry = 1 AND em.Valid_Entry = 1 ORDER BY og.Id;
END //

-- GuestDBHelper.InValidUserEventsTable (DeleteGuest, DeleteBulkGuest): a person (user-events id) leaves the event
CREATE PROCEDURE spInValidUserEventsTable(GuestId BIGINT, EventId BIGINT, UpdatedBy BIGINT, UpdatedOn DATETIME)
BEGIN
  UPDATE UserEvents ue SET ue.Valid_Entry = 0, ue.UpdatedBy = UpdatedBy, ue.UpdatedOn = UpdatedOn WHERE ue.Id = GuestId AND ue.Event_Id = EventId;
END //

-- GuestDBHelper.GetUserTypeId (DeleteBulkGuest): the type of a person of the event (UserType_Id; user-events id)
CREATE PROCEDURE spGetUserUserTypeId(UserId BIGINT)
BEGIN
  SELECT ue.UserType_Id FROM UserEvents ue WHERE ue.Id = UserId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.InValidOccGuestMaster (DeleteBulkGuest): a guest's (user-events id) answer for an occasion is no longer valid
-- (UserId: who removed it); the answers that hung on it (ParentId: its Id) become their companions' own
CREATE PROCEDURE spInValidOccGuestMaster(GuestId BIGINT, OccId BIGINT, ParentId BIGINT, UserId BIGINT, UpdatedOn DATETIME)
BEGIN
  UPDATE OccGuestMaster og SET og.Valid_Entry = 0, og.UpdatedBy = UserId, og.UpdatedOn = UpdatedOn
  WHERE og.User_Id = GuestId AND og.Occ_Id = OccId AND og.Valid_Entry = 1;
  UPDATE OccGuestMaster og SET og.Parent_Id = 0, og.UpdatedBy = UserId, og.UpdatedOn = UpdatedOn
  WHERE ParentId <> 0 AND og.Parent_Id = ParentId AND og.Valid_Entry = 1;
END //

-- GuestDBHelper.GetGstCompListInUserEvents (DeleteBulkGuest): a guest's companions (UserCompMaster) in the event (Id: user-events id)
CREATE PROCEDURE spGetGstCompListInUserEvents(GuestId BIGINT, GuestType INT, EventId BIGINT)
BEGIN
  SELECT c.Id, c.Guest_Id, c.Guest_Type FROM UserCompMaster m JOIN UserEvents c ON c.Guest_Id = m.Comp_Id AND c.Guest_Type = m.Comp_Type
  WHERE m.User_Id = GuestId AND m.Guest_Type = GuestType AND c.Event_Id = EventId AND m.Valid_Entry = 1 AND c.Valid_Entry = 1 ORDER BY c.Id;
END //

-- GuestDBHelper.UpdateCompGstType (DeleteBulkGuest): a companion (user-events id) of OldType becomes a guest of NewType
CREATE PROCEDURE spUpdateCompGstType(Id BIGINT, OldType INT, NewType INT)
BEGIN
  UPDATE UserEvents ue SET ue.Guest_Type = NewType, ue.UpdatedOn = NOW() WHERE ue.Id = Id AND ue.Guest_Type = OldType;
END //

-- GuestDBHelper.CheckGuestEventChair (DeleteBulkGuest): the chairs a person (user-events id) has at the event's tables
CREATE PROCEDURE spCheckGuestEventChair(GuestId BIGINT, EventId BIGINT)
BEGIN
  SELECT c.Id, c.Table_Id, c.Guest_Id FROM TableChairs c JOIN TableMaster t ON t.Id = c.Table_Id
  WHERE c.Guest_Id = GuestId AND t.Event_Id = EventId AND c.Valid_Entry = 1 AND t.Valid_Entry = 1 ORDER BY c.Id;
END //

-- GuestDBHelper.UpdateChairUserByChairId (DeleteBulkGuest): a chair becomes empty
CREATE PROCEDURE spUpdateChairUserByChairId(ChairId BIGINT)
BEGIN
  UPDATE TableChairs c SET c.Guest_Id = 0 WHERE c.Id = ChairId;
END //

-- GuestDBHelper.UpdateGuestGroup (GuestGroupMove, GuestGroupMoveConfirm, GetGroupOnlyMove): a person of the event moves to a group
-- (GuestId: the user-events id, or the user id of a person with an account, as GetCompParentName gives a companion's parent)
CREATE PROCEDURE spUpdateGuestGroup(EventId BIGINT, GuestId BIGINT, GroupId BIGINT)
BEGIN
  UPDATE UserEvents ue SET ue.Guest_Group_Id = GroupId, ue.UpdatedOn = NOW()
  WHERE ue.Event_Id = EventId AND ue.Valid_Entry = 1 AND (ue.Id = GuestId OR (ue.Guest_Type = 1 AND ue.Guest_Id = GuestId));
END //

-- GuestDBHelper.DeleteGuestGroupMaster (DeleteGuestGroupMaster): an event's group is deleted (flagged)
CREATE PROCEDURE spDeleteGuestGroupMaster(Id BIGINT, UserId BIGINT, EventId BIGINT)
BEGIN
  UPDATE EventGroupMaster eg SET eg.Valid_Entry = 0, eg.UpdatedBy = UserId, eg.UpdatedOn = NOW() WHERE eg.Id = Id AND eg.Event_Id = EventId;
END //

-- GuestDBHelper.GetUserCompanions (GuestGroupMoveConfirm): the companions of a guest (UserEvents.Parent_Id: the guest's id), as user-events ids,
-- with the name of the user who added them
CREATE PROCEDURE spGetUserCompanions(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT c.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    c.Guest_Group_Id, IFNULL(cu.FirstName, '') AS UFirstName, IFNULL(cu.LastName, '') AS ULastName, c.FavoriteFlag
  FROM UserEvents c
  LEFT JOIN UserMaster u ON c.Guest_Type = 1 AND u.Id = c.Guest_Id
  LEFT JOIN OccGuestNonUser n ON c.Guest_Type = 3 AND n.Id = c.Guest_Id
  LEFT JOIN UserMaster cu ON cu.Id = c.CreatedBy
  WHERE c.Parent_Id = UserId AND c.Event_Id = EventId AND c.Valid_Entry = 1 ORDER BY c.Id;
END //

-- GuestDBHelper.StoreUserGroupAccess (StoreUserGroupAccess): whether a co-planner (UserId: user-events id) may add guests to a group
-- (Status 1: yes); it takes the place of the access stored before
CREATE PROCEDURE spStoreUserGroupAccess(UserId BIGINT, GroupId BIGINT, CreatedBy BIGINT, CreatedOn DATETIME, Status BIGINT)
BEGIN
  UPDATE UserGroupAccess a SET a.Valid_Entry = 0 WHERE a.User_Id = UserId AND a.Group_Id = GroupId AND a.Valid_Entry = 1;
  INSERT INTO UserGroupAccess (User_Id, Group_Id, Access, CreatedBy, CreatedOn) VALUES (UserId, GroupId, Status, CreatedBy, CreatedOn);
END //

-- GuestDBHelper.StoreOccHstEvents (StoreUserGroupAccess): how many people a co-planner may bring to an occasion; it takes the place
-- of the count stored before
CREATE PROCEDURE spStoreOccHstEvents(UserEventsId BIGINT, OccId BIGINT, GuestCount INT, CreatedBy BIGINT, CreatedOn DATETIME)
BEGIN
  UPDATE OccHostEvents h SET h.Valid_Entry = 0 WHERE h.UserEvents_Id = UserEventsId AND h.Occ_Id = OccId AND h.Valid_Entry = 1;
  INSERT INTO OccHostEvents (UserEvents_Id, Occ_Id, Guest_Count, CreatedBy, CreatedOn) VALUES (UserEventsId, OccId, GuestCount, CreatedBy, CreatedOn);
END //

-- GuestDBHelper.GetAllowCount (GetUserGroupAccess): how many people a co-planner (user-events id) may bring to an occasion (none: no row)
CREATE PROCEDURE spGetAllowCount(UserId BIGINT, OccId BIGINT)
BEGIN
  SELECT h.Guest_Count FROM OccHostEvents h WHERE h.UserEvents_Id = UserId AND h.Occ_Id = OccId AND h.Valid_Entry = 1 ORDER BY h.Id DESC LIMIT 1;
END //

-- GuestDBHelper.GetOccName: the name of an occasion
CREATE PROCEDURE spGetOccName(OccId BIGINT)
BEGIN
  SELECT em.Occ_Name FROM EventMaster em WHERE em.Id = OccId;
END //

-- GuestDBHelper.GetUserGroupAccessEvent (GetUserGroupAccess, GetUserGroupAccessXML): the groups of an event a co-planner may add
-- guests to, with the access and the number allowed
CREATE PROCEDURE spGetUserGroupAccessEvent(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT a.Id, a.User_Id AS UserId, a.Group_Id AS GroupId, eg.Group_Name AS Guest_Group, a.Access, fnCoPlannerAllowedCount(a.User_Id, eg.Event_Id) AS AllowedCount
  FROM UserGroupAccess a JOIN EventGroupMaster eg ON eg.Id = a.Group_Id
  WHERE a.User_Id = UserId AND eg.Event_Id = EventId AND a.Access = 1 AND a.Valid_Entry = 1 AND eg.Valid_Entry = 1 ORDER BY eg.Id;
END //

-- GuestDBHelper.GetUserOwnGroup (UserGroupAccess): the group a person of the event (user-events id) is in
CREATE PROCEDURE spGetUserOwnGroup(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Guest_Group_Id, eg.Group_Name FROM UserEvents ue JOIN EventGroupMaster eg ON eg.Id = ue.Guest_Group_Id
  WHERE ue.Id = UserId AND ue.Event_Id = EventId AND ue.Valid_Entry = 1 AND eg.Valid_Entry = 1;
END //

-- GuestDBHelper.GetEventGroupIdByGroupName: an event's group by its name (0: none)
CREATE PROCEDURE spGetEventGroupIdByGroupName(EventId BIGINT, GroupName VARCHAR(100))
BEGIN
  SELECT eg.Id FROM EventGroupMaster eg WHERE eg.Event_Id = EventId AND eg.Group_Name = GroupName AND eg.Valid_Entry = 1 ORDER BY eg.Id LIMIT 1;
END //

-- GuestDBHelper.GetGroupName (GetEventUserGroupAlbum): the name of an event's group ('' if none)
CREATE PROCEDURE spGetGroupName(GroupId BIGINT, EventId BIGINT)
BEGIN
  SELECT eg.Group_Name FROM EventGroupMaster eg WHERE eg.Id = GroupId AND eg.Event_Id = EventId AND eg.Valid_Entry = 1;
END //

-- GuestDBHelper.GetEventUserOrderBy (GetEventUserAlbum, GetEventUserAlbumXML): the people of an event (user-events ids) by first name
-- (Orderby 1: A to Z, else Z to A) whose name contains SerchStr, with their group, who added them, favourite flag and guest type
CREATE PROCEDURE spGetEventUserOrderBy(EventId BIGINT, Orderby INT, SerchStr VARCHAR(50))
BEGIN
  SELECT p.* FROM (
    SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
      ue.Guest_Group_Id, ue.CreatedBy, IFNULL(cu.FirstName, '') AS UFirstName, IFNULL(cu.LastName, '') AS ULastName, ue.FavoriteFlag, ue.Guest_Type
    FROM UserEvents ue
    LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
    LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
    LEFT JOIN UserMaster cu ON cu.Id = ue.CreatedBy
    WHERE ue.Event_Id = EventId AND ue.Valid_Entry = 1) p
  WHERE CONCAT(p.FirstName, ' ', p.LastName) LIKE CONCAT('%', IFNULL(SerchStr, ''), '%')
  ORDER BY CASE WHEN Orderby = 1 THEN p.FirstName END ASC, CASE WHEN Orderby <> 1 THEN p.FirstName END DESC, p.User_Id;
END //

-- GuestDBHelper.GetEventUserNoCompanion (GetEventUserGroupAlbum, GetEventUserCountAlbum): the same without the companions
CREATE PROCEDURE GetEventUserNoCompanion(EventId BIGINT, Orderby INT, SerchStr VARCHAR(50))
BEGIN
  SELECT p.* FROM (
    SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
      ue.Guest_Group_Id, ue.CreatedBy, IFNULL(cu.FirstName, '') AS UFirstName, IFNULL(cu.LastName, '') AS ULastName
    FROM UserEvents ue
    LEFT JOIN UserMaster u ON ue.Guest_Type = 1 AND u.Id = ue.Guest_Id
    LEFT JOIN OccGuestNonUser n ON ue.Guest_Type = 3 AND n.Id = ue.Guest_Id
    LEFT JOIN UserMaster cu ON cu.Id = ue.CreatedBy
    WHERE ue.Event_Id = EventId AND ue.Parent_Id = 0 AND ue.Guest_Type IN (1, 3) AND ue.Valid_Entry = 1) p
  WHERE CONCAT(p.FirstName, ' ', p.LastName) LIKE CONCAT('%', IFNULL(SerchStr, ''), '%')
  ORDER BY CASE WHEN Orderby = 1 THEN p.FirstName END ASC, CASE WHEN Orderby <> 1 THEN p.FirstName END DESC, p.User_Id;
END //

-- GuestDBHelper.GetAlbumUserAccess (GetEventUserAlbum, GetEventUserAlbumXML, GetEventUserGroupAlbum, GetEventUserCountAlbum): the people who
-- may see an album of the event (user-events ids) whose name contains SearchStr, with what they may do and their group
CREATE PROCEDURE spGetAlbumUserAccess(AlbumId BIGINT, EventId BIGINT, SearchStr VARCHAR(50))
BEGIN
  SELECT x.Album_Id, x.User_Id AS UserId, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    x.Album_Like, x.AlbumComment, x.Photo_Upload, ue.Guest_Group_Id, IFNULL(g.Group_Name, '') AS Group_Name
  FROM AlbumUserAccess x JOIN EventAlbum a ON a.Id = x.Album_Id
  JOIN UserEvents ue ON ue.Id = x.User_Id
  LEFT JOIN UserMaster u ON ue.Guest_Type = 1 AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type = 3 AND n.Id = ue.Guest_Id
  LEFT JOIN EventGroupMaster g ON g.Id = ue.Guest_Group_Id
  WHERE x.Album_Id = AlbumId AND a.Event_Id = EventId AND x.Valid_Entry = 1 AND a.Valid_Entry = 1 AND ue.Valid_Entry = 1
    AND CONCAT(COALESCE(u.FirstName, n.FirstName, ''), ' ', COALESCE(u.LastName, n.LastName, '')) LIKE CONCAT('%', IFNULL(SearchStr, ''), '%')
  ORDER BY x.Id;
END //

-- GuestDBHelper.GetTableLike (GetTableLike): the tables of an occasion's seating plan whose name contains TableName
CREATE PROCEDURE spGetTableLike(OccId BIGINT, TableName VARCHAR(50), EventId BIGINT)
BEGIN
  SELECT t.Id, t.Table_Name FROM TableMaster t JOIN EventTable et ON et.Id = t.EventTable_Id
  WHERE et.Occ_Id = OccId AND t.Event_Id = EventId AND t.Table_Name LIKE CONCAT('%', TableName, '%') AND t.Valid_Entry = 1 AND et.Valid_Entry = 1
  ORDER BY t.Table_Name, t.Id;
END //

-- GuestDBHelper.GetMailTemplateDetails (GetMailTemplateDetails): a mail template of an event
CREATE PROCEDURE spGetMailTemplateDetails(EventId BIGINT, ETempId BIGINT)
BEGIN
  SELECT t.Id, t.Email_Subject, t.Email_Body FROM EmailTemplate t WHERE t.Id = ETempId AND t.Event_Id = EventId AND t.Valid_Entry = 1;
END //

-- J08 to J10: guest lists, attendance reports, RSVP schedules. The event's people are UserEvents rows (User_Id: the user-events id);
-- their names come from UserMaster (Guest_Type 1, 2) or OccGuestNonUser (3, 4); the who-added name from UserMaster (CreatedBy).

-- GuestDBHelper.GetMenuMaster (MasterJson, MasterXML): the menus
CREATE PROCEDURE spGetMenuMaster()
BEGIN
  SELECT m.Id, m.Menu_Type FROM MenuMaster m WHERE m.Valid_Entry = 1 ORDER BY m.Id;
END //

-- GuestDBHelper.GetRelationMaster (MasterJson, MasterXML): the relations
CREATE PROCEDURE spGetRelationMaster()
BEGIN
  SELECT r.Id, r.Relation_Name FROM RelationMaster r WHERE r.Valid_Entry = 1 ORDER BY r.Id;
END //

-- GuestDBHelper.GetGenderMaster (MasterJson, MasterXML): the genders
CREATE PROCEDURE spGetGenderMaster()
BEGIN
  SELECT g.Id, g.Gender FROM GenderMaster g WHERE g.Valid_Entry = 1 ORDER BY g.Id;
END //

-- GuestDBHelper.GetEventMaster (MasterXML): an event's occasions with their venue
CREATE PROCEDURE spGetEventMaster(EventId BIGINT)
BEGIN
  SELECT em.Id, em.Venue_Id, IFNULL(v.Venue_Name, '') AS Venue_Name, em.Occ_Name, em.Occ_Date, em.Occ_Time,
    IFNULL(em.Discription, '') AS Discription, em.Event_Image
  FROM EventMaster em LEFT JOIN VenueMaster v ON v.Id = em.Venue_Id
  WHERE em.Event_Id = EventId AND em.Valid_Entry = 1 ORDER BY em.Id;
END //

-- GuestDBHelper.GetGuestData (GetGuestListJson): the event's people with their contact details and companions allowed
CREATE PROCEDURE spGetGuestData(EventId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    IFNULL(u.User_Address, '') AS User_Address, COALESCE(u.PhoneNumber, n.PhoneNo, '') AS PhoneNumber, COALESCE(u.UserEmail, n.Email, '') AS UserEmail,
    IFNULL(u.Invitation_Status, 0) AS Invitation_Status, IFNULL(u.UserStatus, 0) AS UserStatus, ue.Companion_Count AS CompCount,
    IFNULL(u.UserImage, '') AS UserImage, ue.Guest_Type
  FROM UserEvents ue
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  WHERE ue.Event_Id = EventId AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetEventUser (GetGuestOccListJson): the event's people whose name contains SearchStr
CREATE PROCEDURE spGetEventUser(EventId BIGINT, SearchStr VARCHAR(50))
BEGIN
  SELECT p.* FROM (
    SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName
    FROM UserEvents ue
    LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
    LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
    WHERE ue.Event_Id = EventId AND ue.Valid_Entry = 1) p
  WHERE CONCAT(p.FirstName, ' ', p.LastName) LIKE CONCAT('%', IFNULL(SearchStr, ''), '%')
  ORDER BY p.FirstName, p.User_Id;
END //

-- GuestDBHelper.GetUserAllOneOcc (the guest lists): a person's answers (UserId: user-events id) for the occasions OccId lists ("12" or "12,13")
CREATE PROCEDURE spGetUserAllOneOcc(UserId BIGINT, EventId BIGINT, OccId VARCHAR(50))
BEGIN
  SELECT og.Id, og.Occ_Id, em.Occ_Name, og.Guest_Status, ue.Guest_Type
  FROM OccGuestMaster og JOIN EventMaster em ON em.Id = og.Occ_Id JOIN UserEvents ue ON ue.Id = og.User_Id
  WHERE og.User_Id = UserId AND em.Event_Id = EventId AND FIND_IN_SET(og.Occ_Id, REPLACE(OccId, ' ', '')) > 0
    AND og.Valid_Entry = 1 AND em.Valid_Entry = 1
  ORDER BY em.Id;
END //

-- GuestDBHelper.GetEventUserAddLUser (the guest lists of a co-planner): the guests (not companions) that the user UserId (UserMaster.Id, or
-- the user-events id that some callers send) added, whose name contains SerchStr, A to Z (Orderby 1) or Z to A
CREATE PROCEDURE spGetEventUserAddLUser(EventId BIGINT, Orderby INT, SerchStr VARCHAR(50), UserId BIGINT)
BEGIN
  SELECT p.* FROM (
    SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
      ue.Guest_Group_Id, IFNULL(cu.FirstName, '') AS UFirstName, IFNULL(cu.LastName, '') AS ULastName, ue.FavoriteFlag, ue.Guest_Type
    FROM UserEvents ue
    LEFT JOIN UserMaster u ON ue.Guest_Type = 1 AND u.Id = ue.Guest_Id
    LEFT JOIN OccGuestNonUser n ON ue.Guest_Type = 3 AND n.Id = ue.Guest_Id
    LEFT JOIN UserMaster cu ON cu.Id = ue.CreatedBy
    WHERE ue.Event_Id = EventId AND ue.CreatedBy IN (UserId, IFNULL((SELECT me.Guest_Id FROM UserEvents me WHERE me.Id = UserId AND me.Guest_Type = 1), 0)) AND ue.Guest_Type IN (1, 3) AND ue.Parent_Id = 0 AND ue.Valid_Entry = 1) p
  WHERE CONCAT(p.FirstName, ' ', p.LastName) LIKE CONCAT('%', IFNULL(SerchStr, ''), '%')
  ORDER BY CASE WHEN Orderby = 1 THEN p.FirstName END ASC, CASE WHEN Orderby <> 1 THEN p.FirstName END DESC, p.User_Id;
END //

-- GuestDBHelper.GetUserCompanionsSearch (GetGuestOccListFilterSearchXML of a co-planner): the companions that the user
-- UserId (UserMaster.Id or user-events id) added, whose name contains SearchStr
CREATE PROCEDURE spGetUserCompanionsSearch(EventId BIGINT, OrderBy TINYINT, SearchStr VARCHAR(50), UserId BIGINT)
BEGIN
  SELECT p.* FROM (
    SELECT c.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
      c.Guest_Group_Id, IFNULL(cu.FirstName, '') AS UFirstName, IFNULL(cu.LastName, '') AS ULastName
    FROM UserEvents c
    LEFT JOIN UserMaster u ON c.Guest_Type IN (1, 2) AND u.Id = c.Guest_Id
    LEFT JOIN OccGuestNonUser n ON c.Guest_Type IN (3, 4) AND n.Id = c.Guest_Id
    LEFT JOIN UserMaster cu ON cu.Id = c.CreatedBy
    WHERE c.Event_Id = EventId AND c.CreatedBy IN (UserId, IFNULL((SELECT me.Guest_Id FROM UserEvents me WHERE me.Id = UserId AND me.Guest_Type = 1), 0)) AND (c.Parent_Id <> 0 OR c.Guest_Type IN (2, 4)) AND c.Valid_Entry = 1) p
  WHERE CONCAT(p.FirstName, ' ', p.LastName) LIKE CONCAT('%', IFNULL(SearchStr, ''), '%')
  ORDER BY CASE WHEN OrderBy = 1 THEN p.FirstName END ASC, CASE WHEN OrderBy <> 1 THEN p.FirstName END DESC, p.User_Id;
END //

-- GuestDBHelper.GetEventUserOrderBy_RSVP (GetGuestOccListFilter, RSVP lists of a co-planner): the event's people that the user UserId
-- (UserMaster.Id or user-events id) added, as spGetEventUserOrderBy
CREATE PROCEDURE spGetEventUserOrderBy_RSVP(EventId BIGINT, Orderby INT, SerchStr VARCHAR(50), UserId BIGINT)
BEGIN
  SELECT p.* FROM (
    SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
      ue.Guest_Group_Id, ue.CreatedBy, IFNULL(cu.FirstName, '') AS UFirstName, IFNULL(cu.LastName, '') AS ULastName, ue.FavoriteFlag, ue.Guest_Type
    FROM UserEvents ue
    LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
    LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
    LEFT JOIN UserMaster cu ON cu.Id = ue.CreatedBy
    WHERE ue.Event_Id = EventId AND ue.CreatedBy IN (UserId, IFNULL((SELECT me.Guest_Id FROM UserEvents me WHERE me.Id = UserId AND me.Guest_Type = 1), 0)) AND ue.Valid_Entry = 1) p
  WHERE CONCAT(p.FirstName, ' ', p.LastName) LIKE CONCAT('%', IFNULL(SerchStr, ''), '%')
  ORDER BY CASE WHEN Orderby = 1 THEN p.FirstName END ASC, CASE WHEN Orderby <> 1 THEN p.FirstName END DESC, p.User_Id;
END //

-- GuestDBHelper.GetEventUserOrderBy_RSVPForHost (RSVP lists of the host): all the event's people, as spGetEventUserOrderBy
CREATE PROCEDURE spGetEventUserOrderBy_RSVPForHost(EventId BIGINT, Orderby INT, SerchStr VARCHAR(50))
BEGIN
  SELECT p.* FROM (
    SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
      ue.Guest_Group_Id, ue.CreatedBy, IFNULL(cu.FirstName, '') AS UFirstName, IFNULL(cu.LastName, '') AS ULastName, ue.FavoriteFlag, ue.Guest_Type
    FROM UserEvents ue
    LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
    LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
    LEFT JOIN UserMaster cu ON cu.Id = ue.CreatedBy
    WHERE ue.Event_Id = EventId AND ue.Valid_Entry = 1) p
  WHERE CONCAT(p.FirstName, ' ', p.LastName) LIKE CONCAT('%', IFNULL(SerchStr, ''), '%')
  ORDER BY CASE WHEN Orderby = 1 THEN p.FirstName END ASC, CASE WHEN Orderby <> 1 THEN p.FirstName END DESC, p.User_Id;
END //

-- GuestDBHelper.CheckEventGuestDelete (the guest lists): a companion's guest (UserId: UserMaster.Id, or a user-events id) while it is
-- still in the event, with when it was last changed (no row: the guest was deleted)
CREATE PROCEDURE spCheckEventGuestDelete(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName, ue.UpdatedOn
  FROM UserEvents ue
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  WHERE (ue.Id = UserId OR (ue.Guest_Id = UserId AND ue.Guest_Type = 1)) AND ue.Event_Id = EventId AND ue.Valid_Entry = 1
  ORDER BY ue.Id LIMIT 1;
END //

-- GuestDBHelper.GetGroupUserOccStatus (group counts of the lists and reports): the answers at an occasion of the people of a group
CREATE PROCEDURE spGetGroupUserOccStatus(GroupId BIGINT, EventId BIGINT, OccId BIGINT, UserId BIGINT)
BEGIN
  SELECT og.User_Id, og.Guest_Status, ue.Guest_Type
  FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  WHERE ue.Guest_Group_Id = GroupId AND ue.Event_Id = EventId AND og.Occ_Id = OccId AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1
  ORDER BY og.User_Id;
END //

-- GuestDBHelper.GetGroupUserNotInviteOcc (group counts): the people of a group with no answer at an occasion (not invited to it)
CREATE PROCEDURE spGetGroupUserNotInviteOcc(GroupId BIGINT, EventId BIGINT, OccId BIGINT, UserId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id FROM UserEvents ue
  WHERE ue.Guest_Group_Id = GroupId AND ue.Event_Id = EventId AND ue.Valid_Entry = 1
    AND NOT EXISTS (SELECT 1 FROM OccGuestMaster og WHERE og.User_Id = ue.Id AND og.Occ_Id = OccId AND og.Valid_Entry = 1)
  ORDER BY ue.Id;
END //

-- GuestDBHelper.GetAllGuest (GetAllUserCountXML, GetAllUserXML): the people attending an occasion, with who added them
CREATE PROCEDURE spGetAllGuest(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    COALESCE(u.Adult_Status, n.Adult_Status, 0) AS Adult_Status, IFNULL(u.GenderId, 0) AS GenderId, IFNULL(g.Gender, '') AS Gender,
    ue.CreatedBy, IFNULL(cu.FirstName, '') AS CFirstName, IFNULL(cu.LastName, '') AS CLastName
  FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  LEFT JOIN GenderMaster g ON g.Id = u.GenderId
  LEFT JOIN UserMaster cu ON cu.Id = ue.CreatedBy
  WHERE og.Occ_Id = OccId AND ue.Event_Id = EventId AND og.Guest_Status = 1 AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1
  ORDER BY ue.Id;
END //

-- GuestDBHelper.GetAllGuestUserWise (GetAllUserCount of the hosts, who see every guest; UserId: their user-events id): as spGetAllGuest
CREATE PROCEDURE GetAllGuestUserWise(OccId BIGINT, EventId BIGINT, UserId BIGINT)
BEGIN
  CALL spGetAllGuest(OccId, EventId);
END //

-- GuestDBHelper.GetAllGuestUserWise_New (GetAllUserCount of a co-planner): the people attending an occasion that the co-planner
-- (UserId: user-events id) added
CREATE PROCEDURE spGetAllGuestUserWise_New(OccId BIGINT, EventId BIGINT, UserId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    COALESCE(u.Adult_Status, n.Adult_Status, 0) AS Adult_Status, ue.CreatedBy, IFNULL(cu.FirstName, '') AS CFirstName, IFNULL(cu.LastName, '') AS CLastName
  FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  JOIN UserEvents me ON me.Id = UserId AND me.Guest_Type = 1
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  LEFT JOIN UserMaster cu ON cu.Id = ue.CreatedBy
  WHERE og.Occ_Id = OccId AND ue.Event_Id = EventId AND ue.CreatedBy = me.Guest_Id AND og.Guest_Status = 1
    AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1
  ORDER BY ue.Id;
END //

-- GuestDBHelper.GetChairAllocatUser (GetAllUserCountXML, GetAllUserXML): the people seated at an occasion's tables
CREATE PROCEDURE spGetChairAllocatUser(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT c.Guest_Id, COALESCE(u.Adult_Status, n.Adult_Status, 0) AS Adult_Status
  FROM TableChairs c JOIN TableMaster t ON t.Id = c.Table_Id JOIN EventTable et ON et.Id = t.EventTable_Id
  JOIN UserEvents ue ON ue.Id = c.Guest_Id
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  WHERE et.Occ_Id = OccId AND et.Event_Id = EventId AND c.Valid_Entry = 1 AND t.Valid_Entry = 1 AND et.Valid_Entry = 1 AND ue.Valid_Entry = 1
  ORDER BY c.Id;
END //

-- GuestDBHelper.GetChairAllocatUserUserWise (GetAllUserCount of the hosts): as spGetChairAllocatUser
CREATE PROCEDURE spGetChairAllocatUserUserWise(OccId BIGINT, EventId BIGINT, UserId BIGINT)
BEGIN
  CALL spGetChairAllocatUser(OccId, EventId);
END //

-- GuestDBHelper.GetChairAllocatUserUserWise__New (GetAllUserCount of a co-planner): the seated people that the co-planner
-- (UserId: user-events id) added
CREATE PROCEDURE spGetChairAllocatUserUserWise_New(OccId BIGINT, EventId BIGINT, UserId BIGINT)
BEGIN
  SELECT c.Guest_Id, COALESCE(u.Adult_Status, n.Adult_Status, 0) AS Adult_Status
  FROM TableChairs c JOIN TableMaster t ON t.Id = c.Table_Id JOIN EventTable et ON et.Id = t.EventTable_Id
  JOIN UserEvents ue ON ue.Id = c.Guest_Id
  JOIN UserEvents me ON me.Id = UserId AND me.Guest_Type = 1
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  WHERE et.Occ_Id = OccId AND et.Event_Id = EventId AND ue.CreatedBy = me.Guest_Id
    AND c.Valid_Entry = 1 AND t.Valid_Entry = 1 AND et.Valid_Entry = 1 AND ue.Valid_Entry = 1
  ORDER BY c.Id;
END //

-- GuestDBHelper.GetEmptyChairList (GetAllUserCountXML): the empty chairs of an occasion's tables
CREATE PROCEDURE spGetEmptyChairList(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT c.Id, c.Table_Id
  FROM TableChairs c JOIN TableMaster t ON t.Id = c.Table_Id JOIN EventTable et ON et.Id = t.EventTable_Id
  WHERE et.Occ_Id = OccId AND et.Event_Id = EventId AND c.Guest_Id = 0 AND c.Valid_Entry = 1 AND t.Valid_Entry = 1 AND et.Valid_Entry = 1
  ORDER BY c.Id;
END //

-- GuestDBHelper.GetEmptyChairListUserWise (GetAllUserCount): as spGetEmptyChairList
CREATE PROCEDURE spGetEmptyChairListUserWise(OccId BIGINT, EventId BIGINT, UserId BIGINT)
BEGIN
  CALL spGetEmptyChairList(OccId, EventId);
END //

-- GuestDBHelper.GetOccDate (GetAllUserCount, GetAllUserCountXML): an occasion's date
CREATE PROCEDURE spGetOccDate(OccId BIGINT)
BEGIN
  SELECT em.Occ_Date FROM EventMaster em WHERE em.Id = OccId;
END //

-- GuestDBHelper.GetGuestOccMenuDrink (GetAllUserXML): a person's menu choices (GuestId: user-events id)
CREATE PROCEDURE spGetGuestOccMenuDrink(GuestId BIGINT)
BEGIN
  SELECT gm.Id, gm.User_Id, gm.MenuId, IFNULL(m.Menu_Type, '') AS Menu_Type
  FROM GuestOccMenu gm LEFT JOIN MenuMaster m ON m.Id = gm.MenuId
  WHERE gm.User_Id = GuestId AND gm.Valid_Entry = 1 ORDER BY gm.Id;
END //

-- GuestDBHelper.GetGuestOccDrink (GetAllUserXML): a person's drink choices (GuestId: user-events id)
CREATE PROCEDURE spGetGuestOccDrink(GuestId BIGINT)
BEGIN
  SELECT gd.Id, gd.User_Id, gd.DrinkId, IFNULL(d.Drink_Type, '') AS Drink_Type
  FROM GuestOccDrink gd LEFT JOIN DrinkMaster d ON d.Id = gd.DrinkId
  WHERE gd.User_Id = GuestId AND gd.Valid_Entry = 1 ORDER BY gd.Id;
END //

-- GuestDBHelper.GetEmailTemplate (the attendance reports): an event's mail templates
CREATE PROCEDURE spGetEmailTemplate(EventId BIGINT)
BEGIN
  SELECT t.Event_Id, t.Email_Subject, t.Email_Body, t.Id FROM EmailTemplate t WHERE t.Event_Id = EventId AND t.Valid_Entry = 1 ORDER BY t.Id;
END //

-- GuestDBHelper.GetOccwiseGuest (the attendance reports): the answers (Guest_Id: user-events id) at the occasions OccIds lists ("12,13")
CREATE PROCEDURE spGetOccwiseGuest(EventId BIGINT, OccIds VARCHAR(100))
BEGIN
  SELECT og.User_Id AS Guest_Id, og.Occ_Id, em.Occ_Name, og.Guest_Status, em.Occ_Date
  FROM OccGuestMaster og JOIN EventMaster em ON em.Id = og.Occ_Id
  WHERE em.Event_Id = EventId AND FIND_IN_SET(og.Occ_Id, REPLACE(OccIds, ' ', '')) > 0 AND og.Valid_Entry = 1 AND em.Valid_Entry = 1
  ORDER BY og.Id;
END //

-- GuestDBHelper.GetOccEventHeadTable (GetEventUserGroupRemCountNew): the head tables (TableTypeMaster 3) of an occasion's seating plan
CREATE PROCEDURE spGetOccEventHeadTable(EventId BIGINT, OccId BIGINT)
BEGIN
  SELECT t.Id, t.EventTable_Id, t.Table_Name, t.Table_Type_Id, tt.Table_Type, t.Chairs_per_Table
  FROM TableMaster t JOIN EventTable et ON et.Id = t.EventTable_Id JOIN TableTypeMaster tt ON tt.Id = t.Table_Type_Id
  WHERE et.Event_Id = EventId AND et.Occ_Id = OccId AND t.Table_Type_Id = 3 AND t.Valid_Entry = 1 AND et.Valid_Entry = 1
  ORDER BY t.Id;
END //

-- GuestDBHelper.GetOccTableDetails (GetEventUserGroupRemCountNew): the chairs of a table and who sits on them (Guest_Id 0: empty)
CREATE PROCEDURE spGetOccTableDetails(TableId BIGINT, OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT c.Table_Id, c.Guest_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    COALESCE(u.Adult_Status, n.Adult_Status, 0) AS Adult_Status
  FROM TableChairs c JOIN TableMaster t ON t.Id = c.Table_Id JOIN EventTable et ON et.Id = t.EventTable_Id
  LEFT JOIN UserEvents ue ON ue.Id = c.Guest_Id
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  WHERE c.Table_Id = TableId AND et.Occ_Id = OccId AND et.Event_Id = EventId AND c.Valid_Entry = 1
  ORDER BY c.Id;
END //

-- GuestDBHelper.GetUserWithCompCountAddByUserGroupIdNoComp_New (GetEventUserGroupRemCountNew): the guests of a group that the user
-- UserId (UserMaster.Id) added who are invited to an occasion (not companions), with the companions each may bring to it
CREATE PROCEDURE spGetUserWithCompCountAddByUserGroupIdNoComp_New(UserId BIGINT, EventId BIGINT, GroupId BIGINT, OccId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    og.Comp_Count AS Companion_Count
  FROM UserEvents ue JOIN OccGuestMaster og ON og.User_Id = ue.Id
  LEFT JOIN UserMaster u ON ue.Guest_Type = 1 AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type = 3 AND n.Id = ue.Guest_Id
  WHERE ue.CreatedBy = UserId AND ue.Event_Id = EventId AND ue.Guest_Group_Id = GroupId AND og.Occ_Id = OccId AND og.Parent_Id = 0
    AND og.Guest_Status <> 5 AND ue.Guest_Type IN (1, 3) AND ue.Valid_Entry = 1 AND og.Valid_Entry = 1
  ORDER BY ue.Id;
END //

-- GuestDBHelper.GetRSVPSchGuest (the RSVP lists): the guests (user-events ids) an event's RSVP schedule sends to
CREATE PROCEDURE spGetRSVPSchGuest(RSVPSchId BIGINT, EventId BIGINT)
BEGIN
  SELECT sg.Guest_Id FROM RSVPSchGuest sg JOIN RSVPSchedule s ON s.Id = sg.RSVPSch_Id
  WHERE s.Id = RSVPSchId AND s.Event_Id = EventId AND sg.Valid_Entry = 1 AND s.Valid_Entry = 1 ORDER BY sg.Id;
END //

-- GuestDBHelper.GetGuestByRSVPSchId (GetGuestList): the guests of an RSVP schedule with their group and who added them
CREATE PROCEDURE spGetGuestByIdRSVPSchId(RSVPSchId BIGINT)
BEGIN
  SELECT ue.Id AS GuestId, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    ue.Guest_Group_Id, IFNULL(cu.FirstName, '') AS CFirstName, IFNULL(cu.LastName, '') AS CLastName
  FROM RSVPSchGuest sg JOIN RSVPSchedule s ON s.Id = sg.RSVPSch_Id JOIN UserEvents ue ON ue.Id = sg.Guest_Id AND ue.Event_Id = s.Event_Id
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  LEFT JOIN UserMaster cu ON cu.Id = ue.CreatedBy
  WHERE s.Id = RSVPSchId AND sg.Valid_Entry = 1 AND s.Valid_Entry = 1 AND ue.Valid_Entry = 1
  ORDER BY sg.Id;
END //

-- GuestDBHelper.GetGstListByEventId (GetGuestListForManually): the event's people with their group and who added them
CREATE PROCEDURE spGetGstListByEventId(EventId BIGINT)
BEGIN
  SELECT ue.Id AS UserId, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    IFNULL(cu.FirstName, '') AS CFirstName, IFNULL(cu.LastName, '') AS CLastName, ue.Guest_Group_Id AS Guest_group_id
  FROM UserEvents ue
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  LEFT JOIN UserMaster cu ON cu.Id = ue.CreatedBy
  WHERE ue.Event_Id = EventId AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetSentTimeByTempIdAndGuestID (GetGuestList): when a schedule's (TemplateId) messages of a type went to a guest
CREATE PROCEDURE spGetSentTime(TemplateId BIGINT, GuestId BIGINT, SchType BIGINT)
BEGIN
  SELECT st.Id, st.CreatedOn AS COn FROM RSVPSentTime st
  WHERE st.Template_Id = TemplateId AND st.Guest_Id = GuestId AND st.Sch_Type = SchType ORDER BY st.Id;
END //

-- J11 to J13: a guest's occasions and answer; menu and drink choices, counts and locking

-- GuestDBHelper.GetGuestOccassionOrderWise (GetGuestOccassion): the occasions a user (UserMaster.Id) is invited to, with the answers
-- stored under the user's user-events id (not those "not invited"), dated ones first by date; Id: the answer's
CREATE PROCEDURE spGetGuestOccassionOrderWise(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Guest_Id AS User_Id, em.Id AS Occ_Id, em.Occ_Name, em.Occ_Date, em.Occ_Time, em.Venue_Id, IFNULL(v.Venue_Name, '') AS Venue_Name,
    em.Event_Image, og.Id, u.FirstName, u.LastName, IFNULL(v.Venue_Address, '') AS Venue_Address
  FROM UserEvents ue JOIN UserMaster u ON u.Id = ue.Guest_Id
  JOIN OccGuestMaster og ON og.User_Id = ue.Id JOIN EventMaster em ON em.Id = og.Occ_Id
  LEFT JOIN VenueMaster v ON v.Id = em.Venue_Id
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = 1 AND ue.Event_Id = EventId AND em.Event_Id = EventId AND og.Guest_Status <> 5
    AND ue.Valid_Entry = 1 AND og.Valid_Entry = 1 AND em.Valid_Entry = 1
  ORDER BY em.Occ_Date = '1900-01-01', em.Occ_Date, em.Reorder, em.Id;
END //

-- GuestDBHelper.GetEventOccOrderWise (GetUserWithAllOccassion, GetGuestMenuDrinkJson, GetUserMenuDrinkOccDetails...): the occasions
-- of an event, dated ones first by date
CREATE PROCEDURE spGetEventOccOrderWise(EventId BIGINT)
BEGIN
  SELECT em.Id, em.Occ_Name, em.Occ_Date, em.Occ_Time, em.Event_Image, em.Venue_Id, IFNULL(v.Venue_Name, '') AS Venue_Name
  FROM EventMaster em LEFT JOIN VenueMaster v ON v.Id = em.Venue_Id
  WHERE em.Event_Id = EventId AND em.Valid_Entry = 1
  ORDER BY em.Occ_Date = '1900-01-01', em.Occ_Date, em.Reorder, em.Id;
END //

-- GuestDBHelper.GetEventOccOrderWise_New (GetUserWithAllOccassion, GetGuestMenuDrinkJson): the same, only those a person of the
-- event (UserId: user-events id) is invited to
CREATE PROCEDURE spGetEventOccOrderWise_New(EventId BIGINT, UserId BIGINT)
BEGIN
  SELECT em.Id, em.Occ_Name, em.Occ_Date, em.Occ_Time, em.Event_Image, em.Venue_Id, IFNULL(v.Venue_Name, '') AS Venue_Name
  FROM EventMaster em LEFT JOIN VenueMaster v ON v.Id = em.Venue_Id
  WHERE em.Event_Id = EventId AND em.Valid_Entry = 1
    AND EXISTS (SELECT 1 FROM OccGuestMaster og WHERE og.Occ_Id = em.Id AND og.User_Id = UserId AND og.Guest_Status <> 5 AND og.Valid_Entry = 1)
  ORDER BY em.Occ_Date = '1900-01-01', em.Occ_Date, em.Reorder, em.Id;
END //

-- GuestDBHelper.GetOccAllDetails (GetGuestOccAllDetails, GetGuestOccAllDetailsXML): an occasion of an event with its venue
CREATE PROCEDURE spGetOccAllDetails(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT em.Id, em.Occ_Name, em.Occ_Date, em.Occ_Time, em.Venue_Id, IFNULL(v.Venue_Name, '') AS Venue_Name, em.Event_Image
  FROM EventMaster em LEFT JOIN VenueMaster v ON v.Id = em.Venue_Id
  WHERE em.Id = OccId AND em.Event_Id = EventId AND em.Valid_Entry = 1;
END //

-- GuestDBHelper.GetOccDeatils (UpdateGuestStatusUserId): an occasion and its event
CREATE PROCEDURE spGetOccDetails(OccId BIGINT)
BEGIN
  SELECT em.Id, em.Occ_Name, em.Occ_Date, em.Occ_Time, em.Event_Id FROM EventMaster em WHERE em.Id = OccId AND em.Valid_Entry = 1;
END //

-- GuestDBHelper.GetOccMenu (GetGuestOccAllDetails, GetOccMenuDrinkUserCountNew...): the menus offered at an occasion
CREATE PROCEDURE spGetOccMenu(OccId BIGINT)
BEGIN
  SELECT om.Id, om.Occasion_Id, om.MenuId, m.Menu_Type, om.IsDefault FROM OccMenu om JOIN MenuMaster m ON m.Id = om.MenuId
  WHERE om.Occasion_Id = OccId AND om.Valid_Entry = 1 ORDER BY om.Id;
END //

-- GuestDBHelper.GetOccDrink (GetGuestOccAllDetails, GetOccMenuDrinkUserCountNew...): the drinks offered at an occasion
CREATE PROCEDURE spGetOccDrink(OccId BIGINT)
BEGIN
  SELECT od.Id, od.Occasion_Id, od.DrinkId, d.Drink_Type, od.IsDefault FROM OccDrink od JOIN DrinkMaster d ON d.Id = od.DrinkId
  WHERE od.Occasion_Id = OccId AND od.Valid_Entry = 1 ORDER BY od.Id;
END //

-- GuestDBHelper.GetMenuForLockFlag (GetRemainingGuestListForMenuDrink): the menus offered at an occasion
CREATE PROCEDURE spGetMenuForLockFlag(OccId BIGINT)
BEGIN
  SELECT om.Occasion_Id, om.MenuId FROM OccMenu om WHERE om.Occasion_Id = OccId AND om.Valid_Entry = 1 ORDER BY om.Id;
END //

-- GuestDBHelper.GetDrinkForLockFlag (GetRemainingGuestListForMenuDrink): the drinks offered at an occasion
CREATE PROCEDURE spGetDrinkForLockFlag(OccId BIGINT)
BEGIN
  SELECT od.Occasion_Id, od.DrinkId FROM OccDrink od WHERE od.Occasion_Id = OccId AND od.Valid_Entry = 1 ORDER BY od.Id;
END //

-- GuestDBHelper.GetOccDressCodeMan (GetGuestOccAllDetails...): an occasion's dress codes for men
CREATE PROCEDURE spGetOccDressCodeMan(OccId BIGINT)
BEGIN
  SELECT od.Id, od.Occasion_Id, od.DressCode_Id AS ManDressCode_Id, dc.Dress_Code FROM OccDressCode od JOIN DressCodeMaster dc ON dc.Id = od.DressCode_Id
  WHERE od.Occasion_Id = OccId AND dc.GenderId = 1 AND od.Valid_Entry = 1 ORDER BY od.Id;
END //

-- GuestDBHelper.GetOccDressCodeWoman (GetGuestOccAllDetails...): an occasion's dress codes for women
CREATE PROCEDURE GetOccDressCodeWoman(OccId BIGINT)
BEGIN
  SELECT od.Id, od.Occasion_Id, od.DressCode_Id AS WomanDressCode_Id, dc.Dress_Code FROM OccDressCode od JOIN DressCodeMaster dc ON dc.Id = od.DressCode_Id
  WHERE od.Occasion_Id = OccId AND dc.GenderId = 2 AND od.Valid_Entry = 1 ORDER BY od.Id;
END //

-- GuestDBHelper.GetDrinkMaster (GetOccMenuDrinkUserCount, GetUserMenuDrinkOccDetailsXML): the drinks
CREATE PROCEDURE spGetDrinkMaster()
BEGIN
  SELECT d.Id, d.Drink_Type FROM DrinkMaster d WHERE d.Valid_Entry = 1 ORDER BY d.Id;
END //

-- GuestDBHelper.GetEventUserName (UpdateGuestStatusUserId): the name of a person of the event (UserId: user-events id)
CREATE PROCEDURE spGetEventUserName(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName
  FROM UserEvents ue
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  WHERE ue.Id = UserId AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.UpdateGuestStatusUserId (UpdateGuestStatusUserId): a guest's (user-events id) answer for an occasion
CREATE PROCEDURE spUpdateGuestStatusUserId(UserId BIGINT, OccId BIGINT, GuestStatus TINYINT)
BEGIN
  UPDATE OccGuestMaster og SET og.Guest_Status = GuestStatus, og.UpdatedOn = NOW()
  WHERE og.User_Id = UserId AND og.Occ_Id = OccId AND og.Valid_Entry = 1;
END //

-- GuestDBHelper.CheckGuestEventOccChair (UpdateGuestStatusUserId): the chairs a guest (user-events id) has at an occasion's tables
CREATE PROCEDURE spCheckGuestEventOccChair(GuestId BIGINT, EventId BIGINT, OccId BIGINT)
BEGIN
  SELECT c.Id, c.Table_Id, c.Guest_Id FROM TableChairs c JOIN TableMaster t ON t.Id = c.Table_Id JOIN EventTable et ON et.Id = t.EventTable_Id
  WHERE c.Guest_Id = GuestId AND et.Event_Id = EventId AND et.Occ_Id = OccId AND c.Valid_Entry = 1 AND t.Valid_Entry = 1 AND et.Valid_Entry = 1;
END //

-- GuestDBHelper.CheckUserAttNotAttNoti (UpdateGuestStatusUserId): whether a person (user-events id) has the notification of the
-- guests' answers (NotificationMaster 2, 'RSVP answer') on (1)
CREATE PROCEDURE spCheckUserAttNotAttNoti(UserId BIGINT)
BEGIN
  SELECT un.NotiStatus FROM UserNotification un WHERE un.User_Id = UserId AND un.NotiType_Id = 2 AND un.Valid_Entry = 1 ORDER BY un.Id DESC LIMIT 1;
END //

-- GuestDBHelper.GetEventInfoByEventId (JsonForSendNotification): an event's name, date and image
CREATE PROCEDURE spGetEventInfoByEventId(EventId BIGINT)
BEGIN
  SELECT e.Event_Name, e.Event_Date, e.Event_Image FROM EventInfo e WHERE e.Id = EventId AND e.Valid_Entry = 1;
END //

-- GuestDBHelper.GetIdByUserIdAndType (GetGuestMenuDrinkJson, GetGuestMenuDrinkForMyPrefJson): the user-events id of a person
-- (UserId/GuestType: Guest_Id/Guest_Type) in an event
CREATE PROCEDURE spGetIdByUserIdAndType(UserId BIGINT, GuestType INT, EventId INT)
BEGIN
  SELECT ue.Id FROM UserEvents ue
  WHERE ue.Guest_Id = UserId AND ue.Guest_Type = GuestType AND ue.Event_Id = EventId AND ue.Valid_Entry = 1 ORDER BY ue.Id DESC LIMIT 1;
END //

-- GuestDBHelper.GetCreatedByRoleId (GetGuestMenuDrinkJson): who added a person of the event (UserId: user-events id): the role,
-- user-events id (Id) and user id (Guest_Id) of that user in the event
CREATE PROCEDURE spGetCreatedByRoleId(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT IFNULL((SELECT r.Role_Id FROM UserRole r WHERE r.User_Id = c.Id AND r.Event_Id = c.Event_Id AND r.Valid_Entry = 1 ORDER BY r.Id DESC LIMIT 1), 0) AS Role_Id,
    c.Id, c.Guest_Id
  FROM UserEvents ue JOIN UserEvents c ON c.Guest_Id = ue.CreatedBy AND c.Guest_Type = 1 AND c.Event_Id = ue.Event_Id AND c.Valid_Entry = 1
  WHERE ue.Id = UserId AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetAllParentCompListOccWise (StoreUserMenuDrinkOccDetails): the companions whose answers for an occasion hang on
-- a guest's answer (ParentId: its Id); Id: the companion's user-events id
CREATE PROCEDURE spGetAllParentCompOccWise(ParentId BIGINT, OccId BIGINT)
BEGIN
  SELECT ue.Id, ue.Guest_Id, ue.Guest_Type FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  WHERE og.Parent_Id = ParentId AND og.Occ_Id = OccId AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1 ORDER BY og.Id;
END //

-- GuestDBHelper.InvalidOccHostEvent (StoreUserMenuDrinkOccDetails): a co-planner (user-events id) may bring nobody to an occasion any more
CREATE PROCEDURE spInvalidOccHostEvents(UserEventdId BIGINT, OccId BIGINT, UpdatedBy BIGINT, UpdatedOn DATETIME)
BEGIN
  UPDATE OccHostEvents h SET h.Valid_Entry = 0 WHERE h.UserEvents_Id = UserEventdId AND h.Occ_Id = OccId AND h.Valid_Entry = 1;
END //

-- GuestDBHelper.GetGuestGroup(UserId, EventId) (GetUserMenuDrinkOccDetails, GetUserMenuDrinkOccDetailsXML, GetGuestMenuDrinkJsonXML): the group of a
-- person of the event (UserId: user-events id, or UserMaster.Id of a user) and the name of who added the person
CREATE PROCEDURE spGetGuestGroupByUser(UserId BIGINT, EventId BIGINT)
BEGIN
  SELECT IFNULL(g.Group_Name, '') AS Group_Name, TRIM(CONCAT(IFNULL(c.FirstName, ''), ' ', IFNULL(c.LastName, ''))) AS CreatedBy
  FROM UserEvents ue LEFT JOIN EventGroupMaster g ON g.Id = ue.Guest_Group_Id LEFT JOIN UserMaster c ON c.Id = ue.CreatedBy
  WHERE (ue.Id = UserId OR (ue.Guest_Id = UserId AND ue.Guest_Type = 1)) AND ue.Event_Id = EventId AND ue.Valid_Entry = 1;
END //

-- GuestDBHelper.GetOccwiseGuestMenu (GetOccMenuDrinkUserCount, GetOccMenuDrinkUserCountXML): the people attending an occasion
-- (answers under user-events ids) with the menu each chose (0: none)
CREATE PROCEDURE spGetOccwiseGuestMenu(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    IFNULL(gm.MenuId, 0) AS MenuId, IFNULL(m.Menu_Type, '') AS Menu_Type
  FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  LEFT JOIN GuestOccMenu gm ON gm.Id = (SELECT MAX(x.Id) FROM GuestOccMenu x WHERE x.User_Id = ue.Id AND x.Valid_Entry = 1)
  LEFT JOIN MenuMaster m ON m.Id = gm.MenuId
  WHERE og.Occ_Id = OccId AND ue.Event_Id = EventId AND og.Guest_Status = 1 AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetOccwiseGuestDrink (GetOccMenuDrinkUserCount, GetOccMenuDrinkUserCountXML): the same with the drink each chose
CREATE PROCEDURE spGetOccwiseGuestDrink(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Id AS User_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    IFNULL(gd.DrinkId, 0) AS DrinkId, IFNULL(d.Drink_Type, '') AS Drink_Type
  FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  LEFT JOIN GuestOccDrink gd ON gd.Id = (SELECT MAX(y.Id) FROM GuestOccDrink y WHERE y.User_Id = ue.Id AND y.Valid_Entry = 1)
  LEFT JOIN DrinkMaster d ON d.Id = gd.DrinkId
  WHERE og.Occ_Id = OccId AND ue.Event_Id = EventId AND og.Guest_Status = 1 AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetOccAttendUserMenu (GetOccMenuDrinkUserCountNew, GetOccMenuDrinkUserCountNewXML): the people attending an occasion
-- (Guest_Id: user-events id) with the menu each chose (0: none)
CREATE PROCEDURE spGetOccAttendUserMenu(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Id AS Guest_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    og.Occ_Id, IFNULL(gm.MenuId, 0) AS MenuId, IFNULL(m.Menu_Type, '') AS Menu_Type
  FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  LEFT JOIN GuestOccMenu gm ON gm.Id = (SELECT MAX(x.Id) FROM GuestOccMenu x WHERE x.User_Id = ue.Id AND x.Valid_Entry = 1)
  LEFT JOIN MenuMaster m ON m.Id = gm.MenuId
  WHERE og.Occ_Id = OccId AND ue.Event_Id = EventId AND og.Guest_Status = 1 AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetOccAttendUserDrink (GetOccMenuDrinkUserCountNew, GetOccMenuDrinkUserCountNewXML): the same with the drink each chose
CREATE PROCEDURE spGetOccAttendUserDrink(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Id AS Guest_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName,
    og.Occ_Id, IFNULL(gd.DrinkId, 0) AS DrinkId, IFNULL(d.Drink_Type, '') AS Drink_Type
  FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  LEFT JOIN GuestOccDrink gd ON gd.Id = (SELECT MAX(y.Id) FROM GuestOccDrink y WHERE y.User_Id = ue.Id AND y.Valid_Entry = 1)
  LEFT JOIN DrinkMaster d ON d.Id = gd.DrinkId
  WHERE og.Occ_Id = OccId AND ue.Event_Id = EventId AND og.Guest_Status = 1 AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetOccAttendUser (GetOccMenuDrinkUserCountNewXML): the people attending an occasion (Guest_Id: user-events id)
CREATE PROCEDURE spGetOccAttendUser(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Id AS Guest_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName, og.Occ_Id
  FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  WHERE og.Occ_Id = OccId AND ue.Event_Id = EventId AND og.Guest_Status = 1 AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetOccAttendUserForDrink (GetOccMenuDrinkUserCountNewXML): the people attending an occasion, counted for its drink
CREATE PROCEDURE GetOccAttendUserForDrink(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Id AS Guest_Id, COALESCE(u.FirstName, n.FirstName, '') AS FirstName, COALESCE(u.LastName, n.LastName, '') AS LastName, og.Occ_Id
  FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  WHERE og.Occ_Id = OccId AND ue.Event_Id = EventId AND og.Guest_Status = 1 AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetRemainigGuestInMenu (GetRemainingGuestListForMenuDrink): the people attending an occasion who have chosen no menu
-- (UserId: Guest_Id, as GetCompParentName takes it), with who added them and their group
CREATE PROCEDURE spGetRemainigGuestInMenu(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Guest_Id AS UserId, IFNULL(gm.MenuId, 0) AS MenuId, COALESCE(u.FirstName, n.FirstName, '') AS FirstName,
    COALESCE(u.LastName, n.LastName, '') AS LastName, ue.CreatedBy AS createdBy, IFNULL(c.FirstName, '') AS CFirstName,
    IFNULL(c.LastName, '') AS CLastName, ue.Guest_Group_Id
  FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  LEFT JOIN UserMaster c ON c.Id = ue.CreatedBy
  LEFT JOIN GuestOccMenu gm ON gm.Id = (SELECT MAX(x.Id) FROM GuestOccMenu x WHERE x.User_Id = ue.Id AND x.Valid_Entry = 1)
  WHERE og.Occ_Id = OccId AND ue.Event_Id = EventId AND og.Guest_Status = 1 AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1
    AND IFNULL(gm.MenuId, 0) = 0
  ORDER BY ue.Id;
END //

-- GuestDBHelper.GetRemainigGuestInDrink (GetRemainingGuestListForMenuDrink): the same for the drink
CREATE PROCEDURE spGetRemainigGuestInDrink(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Guest_Id AS UserId, IFNULL(gd.DrinkId, 0) AS DrinkId, COALESCE(u.FirstName, n.FirstName, '') AS FirstName,
    COALESCE(u.LastName, n.LastName, '') AS LastName, ue.CreatedBy AS createdBy, IFNULL(c.FirstName, '') AS CFirstName,
    IFNULL(c.LastName, '') AS CLastName, ue.Guest_Group_Id
  FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  LEFT JOIN UserMaster u ON ue.Guest_Type IN (1, 2) AND u.Id = ue.Guest_Id
  LEFT JOIN OccGuestNonUser n ON ue.Guest_Type IN (3, 4) AND n.Id = ue.Guest_Id
  LEFT JOIN UserMaster c ON c.Id = ue.CreatedBy
  LEFT JOIN GuestOccDrink gd ON gd.Id = (SELECT MAX(y.Id) FROM GuestOccDrink y WHERE y.User_Id = ue.Id AND y.Valid_Entry = 1)
  WHERE og.Occ_Id = OccId AND ue.Event_Id = EventId AND og.Guest_Status = 1 AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1
    AND IFNULL(gd.DrinkId, 0) = 0
  ORDER BY ue.Id;
END //

-- GuestDBHelper.GetGuestWithMenu (CheckLockMenuDrink): the people attending an occasion (user-events ids) with the menu each chose (0: none)
CREATE PROCEDURE spGetGuestWithMenu(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Id AS UserId, IFNULL(gm.MenuId, 0) AS MenuId
  FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  LEFT JOIN GuestOccMenu gm ON gm.Id = (SELECT MAX(x.Id) FROM GuestOccMenu x WHERE x.User_Id = ue.Id AND x.Valid_Entry = 1)
  WHERE og.Occ_Id = OccId AND ue.Event_Id = EventId AND og.Guest_Status = 1 AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.GetGuestWithDrink (CheckLockMenuDrink): the same with the drink each chose
CREATE PROCEDURE spGetGuestWithDrink(OccId BIGINT, EventId BIGINT)
BEGIN
  SELECT ue.Id AS UserId, IFNULL(gd.DrinkId, 0) AS DrinkId
  FROM OccGuestMaster og JOIN UserEvents ue ON ue.Id = og.User_Id
  LEFT JOIN GuestOccDrink gd ON gd.Id = (SELECT MAX(y.Id) FROM GuestOccDrink y WHERE y.User_Id = ue.Id AND y.Valid_Entry = 1)
  WHERE og.Occ_Id = OccId AND ue.Event_Id = EventId AND og.Guest_Status = 1 AND og.Valid_Entry = 1 AND ue.Valid_Entry = 1 ORDER BY ue.Id;
END //

-- GuestDBHelper.StoreLockOcc (LockMenuDrink): an occasion's answers and choices are locked (LockFlag 1) from FromDate (ToDate: 2100)
CREATE PROCEDURE spStoreLockOcc(OccId BIGINT, LockFlag INT, FromDate DATETIME, ToDate DATETIME, CBy BIGINT, COn DATETIME)
BEGIN
  UPDATE EventMaster em SET em.Lock_Flag = LockFlag, em.UpdatedBy = CBy, em.UpdatedOn = COn WHERE em.Id = OccId;
END //

DELIMITER ;
