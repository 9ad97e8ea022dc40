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
    // Shared setup: a registered user, the default occasion images, and a couple's event made through the start
    // (GuestXMLJson.EventEntryPoint), so that each test works on rows of its own.
    static class Fixtures
    {
        static int ocSeq;

        // A phone number that no other row of the run has
        public static string NewPhone()
        {
            return "9" + (Environment.TickCount & 0xFFFFF).ToString("D7") + Interlocked.Increment(ref ocSeq).ToString("D2");
        }

        // A registered user (the one who opens the app and makes the event); returns UserMaster.Id
        public static int NewUser(string vFirstName = "Asha", string vLastName = "Rao", string vPhone = null)
        {
            return Convert.ToInt32(Db.Scalar("INSERT INTO UserMaster (PhoneNumber, Dialing_Code, FirstName, LastName, UserStatus, Adult_Status) " +
                "VALUES ('" + (vPhone ?? NewPhone()) + "', '+91', '" + vFirstName + "', '" + vLastName + "', 1, 2); SELECT LAST_INSERT_ID()"));
        }

        // One occasion of EventEntryPoint's OccList (date 1900-01-01: not known yet)
        public static string Occasion(string vName, string vDate, int vIsMain = 0, string vVenueName = "", string vAddress = "")
        {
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
            Assert.Equal(200, Program.Dispatch("/GuestXMLJson/EventEntryPoint",
                EventRequest(e.UserId, e.Folders, vOccList ?? OccList(Occasion("Wedding", "2027-05-01", 1), Occasion("Mehendi", "1900-01-01"))), out body));
            Assert.StartsWith("{\"success\":\"1\"", body);
            e.EventId = Convert.ToInt32(Db.Scalar("SELECT MAX(Id) FROM EventInfo WHERE CreatedBy = " + e.UserId));
            e.AccountId = Convert.ToInt32(Db.Scalar("SELECT Id FROM UserEvents WHERE Guest_Type = 1 AND Guest_Id = " + e.UserId + " AND Event_Id = " + e.EventId));
            e.GroomId = Convert.ToInt32(Db.Scalar("SELECT Id FROM UserEvents WHERE UserType_Id = 2 AND Event_Id = " + e.EventId));
            e.BrideId = Convert.ToInt32(Db.Scalar("SELECT Id FROM UserEvents WHERE UserType_Id = 3 AND Event_Id = " + e.EventId));
            e.OccIds = Db.Rows("SELECT Id FROM EventMaster WHERE Event_Id = " + e.EventId + " ORDER BY Id").Rows.Cast<DataRow>()
                .Select(r => Convert.ToInt32(r["Id"])).ToList();
            return e;
        }
    }
}
