-- The database of the back end, in MariaDB's dialect: tables, then the master rows that the jobs read.
-- Loaded first, then procedures.sql (scripts/services builds it afresh for the tests).

-- Drinks that a guest may choose
CREATE TABLE DrinkMaster (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Drink_Type VARCHAR(100) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO DrinkMaster (Drink_Type) VALUES ('Soft drinks'), ('Juice'), ('Beer'), ('Wine'), ('Whisky');

-- Users with an account (registered by phone and OTP), with their personal details.
-- Guest_Id of UserEvents when Guest_Type = 1. Valid_Entry 1: usable account.
CREATE TABLE UserMaster (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  PhoneNumber VARCHAR(50) NOT NULL DEFAULT '',
  Dialing_Code VARCHAR(10) NOT NULL DEFAULT '',
  UserEmail VARCHAR(100) NOT NULL DEFAULT '',
  HashKey VARCHAR(100) NOT NULL DEFAULT '',
  UserStatus TINYINT NOT NULL DEFAULT 0,
  FirstName VARCHAR(100) NOT NULL DEFAULT '',
  LastName VARCHAR(100) NOT NULL DEFAULT '',
  User_Address VARCHAR(200) NOT NULL DEFAULT '',
  GenderId INT NOT NULL DEFAULT 0,
  DOB DATE NOT NULL DEFAULT '1900-01-01',
  Invitation_Status INT NOT NULL DEFAULT 0,
  Parent_Id BIGINT NOT NULL DEFAULT 0,
  Adult_Status INT NOT NULL DEFAULT 0,
  UserImage VARCHAR(200) NOT NULL DEFAULT '',
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UpdatedBy BIGINT NOT NULL DEFAULT 0,
  UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- The devices a user's app runs on (User_Id: UserMaster.Id; User_Token: the device's push token)
CREATE TABLE UserToken (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  User_Id BIGINT NOT NULL,
  User_Token VARCHAR(500) NOT NULL,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- One-time passwords sent to a user's phone
CREATE TABLE UserOTP (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  User_Id BIGINT NOT NULL,
  OTP VARCHAR(20) NOT NULL,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Guests without an account (added by a host, or companions); Guest_Id of UserEvents when Guest_Type = 3
CREATE TABLE OccGuestNonUser (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  FirstName VARCHAR(100) NOT NULL DEFAULT '',
  LastName VARCHAR(100) NOT NULL DEFAULT '',
  Adult_Status INT NOT NULL DEFAULT 0,
  PhoneNo VARCHAR(50) NOT NULL DEFAULT '',
  Email VARCHAR(100) NOT NULL DEFAULT '',
  Dialing_Code VARCHAR(10) NOT NULL DEFAULT '',
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UpdatedBy BIGINT NOT NULL DEFAULT 0,
  UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- How a guest is related to the couple (UserEvents.Relation_Id)
CREATE TABLE RelationMaster (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Relation_Name VARCHAR(50) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO RelationMaster (Relation_Name) VALUES ('Family'), ('Relative'), ('Friend'), ('Colleague'), ('Neighbour');

-- Genders
CREATE TABLE GenderMaster (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Gender VARCHAR(50) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO GenderMaster (Gender) VALUES ('Male'), ('Female');

-- Countries with their dialing code and currency; an event's Currency_Id is the Id of its currency's row
CREATE TABLE CountryMaster (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Country_Name VARCHAR(100) NOT NULL,
  Country_Code VARCHAR(10) NOT NULL,
  Dialing VARCHAR(10) NOT NULL,
  Currency_Code VARCHAR(10) NOT NULL,
  Currency_Symbol VARCHAR(10) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO CountryMaster (Country_Name, Country_Code, Dialing, Currency_Code, Currency_Symbol) VALUES
  ('India', 'IN', '+91', 'INR', '₹'), ('United States', 'US', '+1', 'USD', '$'),
  ('United Kingdom', 'GB', '+44', 'GBP', '£'), ('Germany', 'DE', '+49', 'EUR', '€');

-- A couple's event (e.g. a wedding): its name, main date (1900-01-01 until an occasion has a date), type, budget, currency
CREATE TABLE EventInfo (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Event_Name VARCHAR(200) NOT NULL,
  Event_Date DATE NOT NULL DEFAULT '1900-01-01',
  Event_Budget DECIMAL(18,2) NOT NULL DEFAULT 0,
  Occ_Name VARCHAR(200) NOT NULL DEFAULT '',
  EventType_Id INT NOT NULL DEFAULT 0,
  EventSubType_Id INT NOT NULL DEFAULT 0,
  Currency_Id BIGINT NOT NULL DEFAULT 0,
  Event_Image VARCHAR(200) NOT NULL DEFAULT '',
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UpdatedBy BIGINT NOT NULL DEFAULT 0,
  UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- The year, month and days planned for an occasion that has no date yet
CREATE TABLE EventYearMonthDays (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Event_Id BIGINT NOT NULL,
  Year BIGINT NOT NULL DEFAULT 0,
  Month VARCHAR(50) NOT NULL DEFAULT '',
  Days VARCHAR(50) NOT NULL DEFAULT '',
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- Guest groups that every new event starts with (2: the couple's own group, where bride and groom are put)
CREATE TABLE GroupMaster (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Guest_Group VARCHAR(100) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO GroupMaster (Guest_Group) VALUES ('Hosts'), ('Couple'), ('Family'), ('Friends'), ('Colleagues');

-- An event's guest groups (copied from GroupMaster when the event is made, then added or renamed by the hosts)
CREATE TABLE EventGroupMaster (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Event_Id BIGINT NOT NULL,
  Group_Name VARCHAR(100) NOT NULL,
  GroupMaster_Id INT NOT NULL DEFAULT 0,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UpdatedBy BIGINT NOT NULL DEFAULT 0,
  UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- The people of an event (its "accounts": Id is the user-events id that roles, answers and notifications refer to).
-- Guest_Id: UserMaster.Id when Guest_Type = 1 (a user), OccGuestNonUser.Id when Guest_Type = 3 (a non-user);
-- a companion added in the app has Guest_Type 2 (a user) or 4 (a non-user), and its answers hang on its guest's (OccGuestMaster.Parent_Id);
-- UserType_Id: 1 the event's host, 2 or 5 the groom, 3 or 6 the bride, other numbers guests;
-- Guest_Group_Id: EventGroupMaster.Id; Parent_Id: the guest a companion comes with; Companion_Count: companions allowed.
-- Its ids start at 1000001, apart from UserMaster's: UserRole, OccGuestMaster, TableChairs, GuestOccMenu/Drink and
-- UserNotification keep a person under the user-events id (the app) or the user id (the website).
CREATE TABLE UserEvents (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Event_Id BIGINT NOT NULL,
  Guest_Id BIGINT NOT NULL,
  Guest_Type INT NOT NULL DEFAULT 1,
  UserType_Id INT NOT NULL DEFAULT 0,
  Guest_Group_Id BIGINT NOT NULL DEFAULT 0,
  Relation_Id INT NOT NULL DEFAULT 0,
  FavoriteFlag INT NOT NULL DEFAULT 0,
  Companion_Count INT NOT NULL DEFAULT 0,
  Parent_Id BIGINT NOT NULL DEFAULT 0,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UpdatedBy BIGINT NOT NULL DEFAULT 0,
  UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
) AUTO_INCREMENT = 1000001;

-- Who comes with whom (the app's companions; not tied to an event): User_Id/Guest_Type the guest or host (1/2: UserMaster.Id,
-- 3/4: OccGuestNonUser.Id), Comp_Id/Comp_Type the companion likewise; a host's own companions have Guest_Type 1
CREATE TABLE UserCompMaster (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  User_Id BIGINT NOT NULL,
  Guest_Type INT NOT NULL DEFAULT 1,
  Comp_Id BIGINT NOT NULL,
  Comp_Type INT NOT NULL DEFAULT 4,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- A guest's details as one event knows them (the website's guest form)
CREATE TABLE EventGuest (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  User_Id BIGINT NOT NULL,
  Event_Id BIGINT NOT NULL,
  FirstName VARCHAR(100) NOT NULL DEFAULT '',
  LastName VARCHAR(100) NOT NULL DEFAULT '',
  User_Address VARCHAR(200) NOT NULL DEFAULT '',
  GenderId INT NOT NULL DEFAULT 0,
  Adult_Status INT NOT NULL DEFAULT 0,
  Dialing_Code VARCHAR(10) NOT NULL DEFAULT '',
  User_Details TEXT,
  FavoriteFlag INT NOT NULL DEFAULT 0,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UpdatedBy BIGINT NOT NULL DEFAULT 0,
  UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- The groups of an event that a co-planner (User_Id: UserEvents.Id) may add guests to (Access 1; Group_Id: EventGroupMaster.Id);
-- how many people it may add to them is its count in OccHostEvents
CREATE TABLE UserGroupAccess (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  User_Id BIGINT NOT NULL,
  Group_Id BIGINT NOT NULL,
  Access INT NOT NULL DEFAULT 1,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- How many people a co-planner (UserEvents_Id: UserEvents.Id) may bring to an occasion (Guest_Count), as the hosts set it
CREATE TABLE OccHostEvents (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  UserEvents_Id BIGINT NOT NULL,
  Occ_Id BIGINT NOT NULL,
  Guest_Count INT NOT NULL DEFAULT 0,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- Roles in an event (the code compares them: 1, 2 and 3 see all guests, 4 only its groups)
CREATE TABLE RoleMaster (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  RoleName VARCHAR(50) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO RoleMaster (RoleName) VALUES ('Super admin'), ('Planner admin'), ('Client'), ('Guest');

-- Types of the event's people (UserEvents.UserType_Id): 1 host, 2 groom, 3 bride, 4 guest
CREATE TABLE GuestTypeMaster (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Guest_Type VARCHAR(50) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO GuestTypeMaster (Guest_Type) VALUES ('Host'), ('Groom'), ('Bride'), ('Guest');

-- A person's role in an event (User_Id: the UserEvents.Id the app sends; the website sends UserMaster.Id)
CREATE TABLE UserRole (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  User_Id BIGINT NOT NULL,
  Role_Id INT NOT NULL,
  Event_Id BIGINT NOT NULL,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- Places where occasions are held
CREATE TABLE VenueMaster (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Venue_Name VARCHAR(100) NOT NULL,
  Venue_Address VARCHAR(300) NOT NULL DEFAULT '',
  City VARCHAR(50) NOT NULL DEFAULT '',
  Contact_No VARCHAR(50) NOT NULL DEFAULT '',
  Venue_Photo VARCHAR(100) NOT NULL DEFAULT '',
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- The occasions of an event (mehendi, wedding, reception...): date (1900-01-01: not known yet; Reorder then numbers
-- the undated ones), venue, and the image shown for it (Default_Image_Id: the DefaultOccImage it was copied from);
-- Lock_Flag 1: the guests' answers and choices for it are locked
CREATE TABLE EventMaster (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Event_Id BIGINT NOT NULL,
  Venue_Id BIGINT NOT NULL DEFAULT 0,
  Occ_Name VARCHAR(100) NOT NULL,
  Occ_Date DATE NOT NULL DEFAULT '1900-01-01',
  Occ_Time DATETIME NOT NULL DEFAULT '1900-01-01 00:00:00',
  Discription TEXT,
  Is_Main TINYINT NOT NULL DEFAULT 0,
  Reorder TINYINT NOT NULL DEFAULT 0,
  Event_Image VARCHAR(200) NOT NULL DEFAULT '',
  Default_Image_Id INT NOT NULL DEFAULT 0,
  Lock_Flag INT NOT NULL DEFAULT 0,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UpdatedBy BIGINT NOT NULL DEFAULT 0,
  UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- Default images of new occasions, in order, by event type (Category_Type 1) or event sub-type (Category_Type 2);
-- the files are under the caller's default folder: {EventType}/-100/ or {EventType}/{EventSubType}/-100/
CREATE TABLE DefaultOccImage (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Image_Name VARCHAR(200) NOT NULL,
  Category_Id INT NOT NULL,
  Category_Type INT NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO DefaultOccImage (Image_Name, Category_Id, Category_Type) VALUES
  ('mehendi.jpg', 1, 1), ('wedding.jpg', 1, 1), ('reception.jpg', 1, 1),
  ('engagement.jpg', 2, 2), ('ring.jpg', 2, 2);

-- A guest's answer for an occasion (User_Id: UserEvents.Id; Guest_Status as in GuestStatus.cs), companions and table
-- (Comp_Count: companions the guest may bring to it; Parent_Id: a companion's, the Id of its guest's answer)
CREATE TABLE OccGuestMaster (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Occ_Id BIGINT NOT NULL,
  User_Id BIGINT NOT NULL,
  Guest_Status INT NOT NULL DEFAULT 0,
  Comp_Count INT NOT NULL DEFAULT 0,
  Parent_Id BIGINT NOT NULL DEFAULT 0,
  Table_Id BIGINT NOT NULL DEFAULT 0,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UpdatedBy BIGINT NOT NULL DEFAULT 0,
  UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- Menus that a guest may choose
CREATE TABLE MenuMaster (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Menu_Type VARCHAR(100) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO MenuMaster (Menu_Type) VALUES ('Vegetarian'), ('Non-vegetarian'), ('Vegan');

-- The menus offered at an occasion (Occasion_Id: EventMaster.Id; IsDefault 1: the one a guest without a choice gets)
CREATE TABLE OccMenu (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Occasion_Id BIGINT NOT NULL,
  MenuId INT NOT NULL,
  IsDefault INT NOT NULL DEFAULT 0,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- The drinks offered at an occasion (as OccMenu)
CREATE TABLE OccDrink (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Occasion_Id BIGINT NOT NULL,
  DrinkId INT NOT NULL,
  IsDefault INT NOT NULL DEFAULT 0,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- Dress codes (GenderId 1: for men, 2: for women)
CREATE TABLE DressCodeMaster (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Dress_Code VARCHAR(100) NOT NULL,
  GenderId INT NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO DressCodeMaster (Dress_Code, GenderId) VALUES ('Suit', 1), ('Sherwani', 1), ('Kurta', 1), ('Saree', 2), ('Lehenga', 2), ('Gown', 2);

-- The dress codes of an occasion (Occasion_Id: EventMaster.Id)
CREATE TABLE OccDressCode (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Occasion_Id BIGINT NOT NULL,
  DressCode_Id INT NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- A guest's menu choice (User_Id: UserEvents.Id; MenuId 0: not chosen yet)
CREATE TABLE GuestOccMenu (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  User_Id BIGINT NOT NULL,
  MenuId INT NOT NULL DEFAULT 0,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- A guest's drink choice (User_Id: UserEvents.Id; DrinkId 0: not chosen yet)
CREATE TABLE GuestOccDrink (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  User_Id BIGINT NOT NULL,
  DrinkId INT NOT NULL DEFAULT 0,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- Kinds of tables for seating
CREATE TABLE TableTypeMaster (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Table_Type VARCHAR(50) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO TableTypeMaster (Table_Type) VALUES ('Round'), ('Rectangular'), ('Head');

-- The seating plan of an occasion
CREATE TABLE EventTable (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Event_Id BIGINT NOT NULL,
  Occ_Id BIGINT NOT NULL,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- The tables of a seating plan
CREATE TABLE TableMaster (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  EventTable_Id BIGINT NOT NULL,
  Event_Id BIGINT NOT NULL,
  Table_Name VARCHAR(100) NOT NULL,
  Table_Type_Id INT NOT NULL DEFAULT 0,
  Chairs_per_Table INT NOT NULL DEFAULT 0,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- The chairs of a table and who sits on them (Guest_Id: UserEvents.Id, 0: empty)
CREATE TABLE TableChairs (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Table_Id BIGINT NOT NULL,
  Guest_Id BIGINT NOT NULL DEFAULT 0,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- Kinds of notifications a user may switch on or off
CREATE TABLE NotificationMaster (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Notification_Type VARCHAR(100) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO NotificationMaster (Notification_Type) VALUES ('Guest added'), ('RSVP answer'), ('Reminder');

-- A person's notification settings (User_Id: the UserEvents.Id the app sends; NotiStatus 1: on)
CREATE TABLE UserNotification (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  User_Id BIGINT NOT NULL,
  NotiType_Id INT NOT NULL,
  NotiStatus TINYINT NOT NULL DEFAULT 1,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- Tasks that every new event of a type starts with, due DaysBefore its main date
CREATE TABLE TaskListDefault (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  EventType_Id INT NOT NULL,
  TaskList VARCHAR(200) NOT NULL,
  DaysBefore INT NOT NULL DEFAULT 0,
  Category_Id INT NOT NULL DEFAULT 0,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO TaskListDefault (EventType_Id, TaskList, DaysBefore, Category_Id) VALUES
  (1, 'Book the venue', 180, 1), (1, 'Send the invitations', 60, 2), (1, 'Confirm the caterer', 14, 3);

-- An event's tasks (TaskDef_Id: the TaskListDefault it came from; AssignTo_Id: UserEvents.Id)
CREATE TABLE TaskMgnt (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Event_Id BIGINT NOT NULL,
  Task_Name VARCHAR(200) NOT NULL,
  Task_Priority TINYINT NOT NULL DEFAULT 0,
  Task_Date DATE NOT NULL DEFAULT '1900-01-01',
  TaskCat_Id INT NOT NULL DEFAULT 0,
  Note VARCHAR(200) NOT NULL DEFAULT '',
  AssignTo_Id BIGINT NOT NULL DEFAULT 0,
  Is_Done TINYINT NOT NULL DEFAULT 0,
  Remind_Me DATETIME,
  Default_Entry TINYINT NOT NULL DEFAULT 0,
  TaskDef_Id INT NOT NULL DEFAULT 0,
  Task_Time DATETIME,
  Remind_Date DATE NOT NULL DEFAULT '1900-01-01',
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- An event's budget as the couple first gave it (Occasions: the occasions it is for, as the caller lists them)
CREATE TABLE EventBudget (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Event_Id BIGINT NOT NULL,
  Amount DECIMAL(18,2) NOT NULL DEFAULT 0,
  Occasions TEXT,
  EventType_Id INT NOT NULL DEFAULT 0,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- RSVP messages that every new event starts with ([[BrideName]] and [[GroomName]] are filled in;
-- Flag 1: the invitation, 2: the answer's thanks)
CREATE TABLE RSVPTemplate (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  RSVPTemplate TEXT NOT NULL,
  Flag INT NOT NULL DEFAULT 1,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO RSVPTemplate (RSVPTemplate, Flag) VALUES
  ('[[BrideName]] and [[GroomName]] invite you to their wedding. Will you join us?', 1),
  ('You are invited to the wedding of [[BrideName]]. Will you join us?', 1),
  ('Thank you for your answer! [[BrideName]] and [[GroomName]]', 2);

-- An event's RSVP messages (Type 1: invitation naming both, 3: naming the bride only, 2: thanks)
CREATE TABLE RSVPEventTemp (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Event_Id BIGINT NOT NULL,
  RSVPTemplate TEXT NOT NULL,
  Flag INT NOT NULL DEFAULT 1,
  Type INT NOT NULL DEFAULT 0,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- The SMS gateway's account and address (SendSMS reads the last valid row); here the stand-in of stubs/Services
CREATE TABLE SMSSetting (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  UserName VARCHAR(100) NOT NULL,
  UserKey VARCHAR(200) NOT NULL,
  APIUrl VARCHAR(500) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO SMSSetting (UserName, UserKey, APIUrl) VALUES ('wedding', 'YOUR_SMS_KEY', 'http://127.0.0.1:5090/sms');

-- An event's photo albums
CREATE TABLE EventAlbum (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Event_Id BIGINT NOT NULL,
  Album_Name VARCHAR(200) NOT NULL,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- The people who may see an album (User_Id: UserEvents.Id) and whether they may like it, comment on it and upload to it (1: yes)
CREATE TABLE AlbumUserAccess (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Album_Id BIGINT NOT NULL,
  User_Id BIGINT NOT NULL,
  Album_Like INT NOT NULL DEFAULT 1,
  AlbumComment INT NOT NULL DEFAULT 1,
  Photo_Upload INT NOT NULL DEFAULT 0,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- An event's mail templates (subject and body)
CREATE TABLE EmailTemplate (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Event_Id BIGINT NOT NULL,
  Email_Subject VARCHAR(200) NOT NULL,
  Email_Body TEXT NOT NULL,
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- An event's RSVP schedules (when invitations or reminders go out; Sch_Type as the caller numbers them)
CREATE TABLE RSVPSchedule (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Event_Id BIGINT NOT NULL,
  Sch_Type INT NOT NULL DEFAULT 0,
  Sch_Date DATETIME NOT NULL DEFAULT '1900-01-01 00:00:00',
  CreatedBy BIGINT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- The guests a schedule sends to (Guest_Id: UserEvents.Id)
CREATE TABLE RSVPSchGuest (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  RSVPSch_Id BIGINT NOT NULL,
  Guest_Id BIGINT NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);

-- When a schedule's message went to a guest (Template_Id: the schedule, as GetGuestList sends it; Guest_Id: UserEvents.Id)
CREATE TABLE RSVPSentTime (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Template_Id BIGINT NOT NULL,
  Guest_Id BIGINT NOT NULL,
  Sch_Type INT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
