using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using Guest;
using Xunit;

namespace Backend.Tests
{
    // Shared setup: a registered user, the default occasion images, a couple's event made through the start
    // (GuestXMLJson.EventEntryPoint) and its guests (GuestXMLJson.AddGuestDetails), so that each test works on rows of its own.
    static class Fixtures
    {
        static int ocSeq;

        // A phone number that no other row of the run has
        public static string NewPhone()
        {
            // The low 20 bits of TickCount (0 to 1048575, never negative) fill seven digits and
            // the counter fills two: low bits 12345 and call 1 give "9001234501". From the 100th
            // call on, the counter takes three digits.
            return "9" + (Environment.TickCount & 0xFFFFF).ToString("D7") + Interlocked.Increment(ref ocSeq).ToString("D2");
        }

        // A registered user (the one who opens the app and makes the event); returns UserMaster.Id
        public static int NewUser(string vFirstName = "Asha", string vLastName = "Rao", string vPhone = null)
        {
            // Names and phone go into the SQL text as they are, so they must hold no single quote.
            // LAST_INSERT_ID in the same text gives this insert's Id.
            return Convert.ToInt32(Db.Scalar("INSERT INTO UserMaster (PhoneNumber, Dialing_Code, FirstName, LastName, UserStatus, Adult_Status) " +
                "VALUES ('" + (vPhone ?? NewPhone()) + "', '+91', '" + vFirstName + "', '" + vLastName + "', 1, 2); SELECT LAST_INSERT_ID()"));
        }

        // One occasion of EventEntryPoint's OccList (date 1900-01-01: not known yet)
        public static string Occasion(string vName, string vDate, int vIsMain = 0, string vVenueName = "", string vAddress = "")
        {
            // This is built as text, so names, date and address must hold no double quote or
            // backslash. Year, Month and Days are the same for every occasion.
            return "{\"OccasionId\":0,\"OccasionName\":\"" + vName + "\",\"OccasionDate\":\"" + vDate + "\",\"Year\":2027,\"Month\":\"May\",\"Days\":\"1-3\"," +
                   "\"IsMain\":" + vIsMain + ",\"OccasionAddress\":\"" + vAddress + "\",\"OccasionState\":\"\",\"OccasionCity\":\"\",\"OccasionCountry\":\"\"," +
                   "\"VenueId\":0,\"VenueName\":\"" + vVenueName + "\"}";
        }

        public static string OccList(params string[] vOccasions)
        {
            return "[" + string.Join(",", vOccasions) + "]";
        }

        // The folders EventEntryPoint copies occasion images between: Default/{type}/-100 and Default/{type}/{subtype}/-100
        // hold the default images of db/schema.sql; Img receives them
        public class ImageFolders
        {
            public string Root, Default, Img;
        }

        public static ImageFolders NewImageFolders()
        {
            ImageFolders f = new ImageFolders();
            // Each call gets a new folder under the temp path, so events never share image files.
            // Nothing here deletes it.
            f.Root = Path.Combine(Path.GetTempPath(), "j01-" + Guid.NewGuid().ToString("N"));
            f.Default = Path.Combine(f.Root, "default");
            f.Img = Path.Combine(f.Root, "img");
            foreach (string name in new[] { "mehendi.jpg", "wedding.jpg", "reception.jpg" })
            {
                Directory.CreateDirectory(Path.Combine(f.Default, "1", "-100"));
                File.WriteAllText(Path.Combine(f.Default, "1", "-100", name), "image " + name);
            }
            foreach (string name in new[] { "engagement.jpg", "ring.jpg" })
            {
                Directory.CreateDirectory(Path.Combine(f.Default, "1", "2", "-100"));
                File.WriteAllText(Path.Combine(f.Default, "1", "2", "-100", name), "image " + name);
            }
            Directory.CreateDirectory(f.Img);
            return f;
        }

        // The request of EventEntryPoint: the user (vUserId) makes the event of a groom and a bride who are new to it
        public static NameValueCollection EventRequest(int vUserId, ImageFolders vFolders, string vOccList,
            string vGroomPhone = null, string vBridePhone = null, string vEventSubType = "0", string vBudget = "50000")
        {
            // Groom type 2 and bride type 3 are what NewEvent looks for in UserEvents.UserType_Id.
            // DefaultPath and vDefaultOccImagePath both name the default folder.
            return new NameValueCollection {
                { "vUserName", "Raj" }, { "vUsrLastName", "Kumar" }, { "vUserPhone", vGroomPhone ?? NewPhone() }, { "vUserCountryCode", "+91" }, { "vUserType", "2" },
                { "vPartnerName", "Simran" }, { "vPartnerLastName", "Kaur" }, { "vPartnerPhone", vBridePhone ?? NewPhone() }, { "vPartnerCountryCode", "+91" }, { "vPartnerType", "3" },
                { "vEventType", "1" }, { "vEventSubType", vEventSubType }, { "vBudgetAmt", vBudget }, { "vCurrencyCode", "INR" },
                { "OccList", vOccList }, { "vUserId", vUserId.ToString() },
                { "vImgPath", vFolders.Img }, { "DefaultPath", vFolders.Default }, { "vDefaultOccImagePath", vFolders.Default } };
        }

        // The ids of an event made by NewEvent
        public class CoupleEvent
        {
            public int EventId;
            public int UserId;       // UserMaster.Id of the user who made it
            public int AccountId;    // that user's UserEvents.Id in the event (roles, answers, notifications)
            public int GroomId;      // UserEvents.Id of the groom
            public int BrideId;      // UserEvents.Id of the bride
            public List<int> OccIds; // the occasions, in the order of OccList
            public ImageFolders Folders;
        }

        // A new event through the start: made by a new user, for a new groom and bride, with a dated wedding and an
        // undated mehendi (or the occasions given)
        public static CoupleEvent NewEvent(string vOccList = null)
        {
            CoupleEvent e = new CoupleEvent { UserId = NewUser(), Folders = NewImageFolders() };
            string body;
            // Dispatch is called directly, with no listener, so values go in without URL encoding.
            Assert.Equal(200, Program.Dispatch("/GuestXMLJson/EventEntryPoint",
                EventRequest(e.UserId, e.Folders, vOccList ?? OccList(Occasion("Wedding", "2027-05-01", 1), Occasion("Mehendi", "1900-01-01"))), out body));
            Assert.StartsWith("{\"success\":\"1\"", body);
            // The user is new to this call, so the largest event Id they created is this one.
            e.EventId = Convert.ToInt32(Db.Scalar("SELECT MAX(Id) FROM EventInfo WHERE CreatedBy = " + e.UserId));
            e.AccountId = Convert.ToInt32(Db.Scalar("SELECT Id FROM UserEvents WHERE Guest_Type = 1 AND Guest_Id = " + e.UserId + " AND Event_Id = " + e.EventId));
            // There must be only one groom (type 2) and one bride (type 3) per event, or Scalar
            // would take whichever row comes first.
            e.GroomId = Convert.ToInt32(Db.Scalar("SELECT Id FROM UserEvents WHERE UserType_Id = 2 AND Event_Id = " + e.EventId));
            e.BrideId = Convert.ToInt32(Db.Scalar("SELECT Id FROM UserEvents WHERE UserType_Id = 3 AND Event_Id = " + e.EventId));
            e.OccIds = Db.Rows("SELECT Id FROM EventMaster WHERE Event_Id = " + e.EventId + " ORDER BY Id").Rows.Cast<DataRow>()
                .Select(r => Convert.ToInt32(r["Id"])).ToList();
            return e;
        }

        // The event's group made from a master group (GroupMaster: 1 Hosts, 2 Couple, 3 Family, 4 Friends, 5 Colleagues)
        public static int GroupId(CoupleEvent vEvent, int vMasterGroupId)
        {
            // The event's groups carry their master group in GroupMaster_Id, so their ids differ
            // between events.
            return Convert.ToInt32(Db.Scalar("SELECT Id FROM EventGroupMaster WHERE GroupMaster_Id = " + vMasterGroupId + " AND Event_Id = " + vEvent.EventId));
        }

        // The request of AddGuestDetails: the user who made the event adds a guest without an account to its Friends group
        // (guest type 4, role 4, one companion allowed)
        public static NameValueCollection GuestRequest(CoupleEvent vEvent, string vFirstName, string vPhone, string vEmail = "")
        {
            return new NameValueCollection {
                { "vEventId", vEvent.EventId.ToString() }, { "vLUserId", vEvent.UserId.ToString() }, { "vGroupId", GroupId(vEvent, 4).ToString() },
                { "vGuestTypeId", "4" }, { "vFirstName", vFirstName }, { "vLastName", "Shah" }, { "vContactNo", vPhone }, { "vEmail", vEmail },
                { "vRole", "4" }, { "vCompCount", "1" }, { "vAdultStatus", "2" }, { "vDialingCode", "+91" }, { "vFavFlag", "0" } };
        }

        // A guest added to the event through the start (GuestXMLJson.AddGuestDetails); returns the guest's UserEvents.Id
        public static int NewGuest(CoupleEvent vEvent, string vFirstName = "Ravi", string vEmail = "")
        {
            string body;
            Assert.Equal(200, Program.Dispatch("/GuestXMLJson/AddGuestDetails", GuestRequest(vEvent, vFirstName, NewPhone(), vEmail), out body));
            Assert.StartsWith("{\"success\":\"1\"", body);
            // The id is the value of the second member. {"success":"1","data":"123"} splits on
            // quotes into {, success, :, 1, ",", data, :, 123, }, and piece 7 is 123.
            return Convert.ToInt32(body.Split('"')[7]);
        }

        // A co-planner's access to groups of the event ("groupId_access|...") and how many people it may bring to the wedding, as the
        // hosts give them: through GuestXMLJson.StoreUserGroupAccess (vUserEventsId: the co-planner's UserEvents.Id, of role 4)
        public static void GroupAccess(CoupleEvent vEvent, int vUserEventsId, string vGroupAcess, int vAllowedCount)
        {
            string body;
            // Here vUserId is a UserEvents.Id and vLUserId is the account's UserEvents.Id, unlike
            // GuestRequest, which sends UserMaster.Id. vOccList "57_2" allows 2 people to occasion
            // 57, the event's first.
            Assert.Equal(200, Program.Dispatch("/GuestXMLJson/StoreUserGroupAccess", new NameValueCollection {
                { "vUserId", vUserEventsId.ToString() }, { "vEventId", vEvent.EventId.ToString() }, { "vGroupAcess", vGroupAcess },
                { "vLUserId", vEvent.AccountId.ToString() }, { "vOccList", vEvent.OccIds[0] + "_" + vAllowedCount }, { "vRoleId", "4" } }, out body));
            Assert.Equal("{\"success\":\"1\",\"data\":\"\"}", body);
            // The body alone does not show that rows were stored, so the table is checked too.
            Assert.NotEqual(0, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM UserGroupAccess WHERE Valid_Entry = 1 AND User_Id = " + vUserEventsId)));
        }

        // A group that the event's own account sees (no job gives the hosts' account, of role 1, access: a row of UserGroupAccess)
        public static void HostGroupAccess(int vUserEventsId, int vGroupId)
        {
            Db.Scalar("INSERT INTO UserGroupAccess (User_Id, Group_Id) VALUES (" + vUserEventsId + ", " + vGroupId + ")");
        }

        // A table of an occasion's seating plan (EventTable, TableMaster) with a chair for each guest given (UserEvents.Id); returns TableMaster.Id
        public static int NewTable(CoupleEvent vEvent, int vOccId, string vName, params int[] vGuestIds)
        {
            string occasion = vEvent.EventId + ", " + vOccId, plan = "FROM EventTable WHERE Event_Id = " + vEvent.EventId + " AND Occ_Id = " + vOccId;
            // EventTable gets a row only if the occasion has none, so every table of one occasion
            // shares the plan's MIN(Id). The aggregate SELECT always yields one row, so
            // TableMaster always gets one and LAST_INSERT_ID is its Id. Chairs_per_Table is the
            // number of guests given.
            int table = Convert.ToInt32(Db.Scalar("INSERT INTO EventTable (Event_Id, Occ_Id) SELECT " + occasion + " FROM DUAL WHERE NOT EXISTS (SELECT 1 " + plan + "); " +
                "INSERT INTO TableMaster (EventTable_Id, Event_Id, Table_Name, Chairs_per_Table) SELECT MIN(Id), " + vEvent.EventId + ", '" + vName + "', " +
                vGuestIds.Length + " " + plan + "; SELECT LAST_INSERT_ID()"));
            foreach (int guest in vGuestIds)
            {
                // Each guest takes one chair, so a table given no guests has none.
                Db.Scalar("INSERT INTO TableChairs (Table_Id, Guest_Id) VALUES (" + table + ", " + guest + ")");
            }
            return table;
        }

        // A person's answer for an occasion (OccGuestMaster, under the user-events id) as the answering jobs store it: the status
        // (GuestStatus) and how many companions it may bring; returns its Id (the Parent_Id of its companions' answers)
        public static int Invite(int vUserEventsId, int vOccId, int vStatus = 0, int vCompCount = 0)
        {
            return Convert.ToInt32(Db.Scalar("INSERT INTO OccGuestMaster (Occ_Id, User_Id, Guest_Status, Comp_Count) VALUES (" + vOccId + ", " +
                vUserEventsId + ", " + vStatus + ", " + vCompCount + "); SELECT LAST_INSERT_ID()"));
        }

        // The request of AddCompanion: the user who made the event adds a companion without an account (type 4, role 4, Friends
        // group, vegan menu 3 and beer 3) to the guest vParentId (a user-events id), for the occasions vOccIds ("occId_status|...")
        public static NameValueCollection CompanionRequest(CoupleEvent vEvent, int vParentId, string vFirstName, string vPhone, string vOccIds, string vEmail = "")
        {
            NameValueCollection values = GuestRequest(vEvent, vFirstName, vPhone, vEmail);
            values.Remove("vCompCount");
            values.Add("vParentId", vParentId.ToString());
            values.Add("vOccIds", vOccIds);
            values.Add("vFoodPref", "3");
            values.Add("vDrinkPref", "3");
            return values;
        }

        // A companion of vParentId added through the start (GuestXMLJson.AddCompanion); returns its UserEvents.Id
        public static int NewCompanion(CoupleEvent vEvent, int vParentId, string vFirstName = "Tara", string vOccIds = "")
        {
            string body;
            Assert.Equal(200, Program.Dispatch("/GuestXMLJson/AddCompanion", CompanionRequest(vEvent, vParentId, vFirstName, NewPhone(), vOccIds), out body));
            Assert.StartsWith("{\"success\":\"1\"", body);
            // This is the same split as in NewGuest: the id is the value of data, the second
            // member.
            return Convert.ToInt32(body.Split('"')[7]);
        }
    }
}
