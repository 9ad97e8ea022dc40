/*
 * Checks the J01 flow end to end: each test posts a form through Program.Dispatch to the app route
 * (EventEntryPoint) or the web route (EventEntryPointWeb), then reads back the rows it expects
 * through Db and compares them as text. Each test makes its own user with Fixtures.NewUser and
 * finds its event as the highest EventInfo id created by that user. GROUP_CONCAT and CONCAT_WS
 * flatten many rows into one string, so each expected string fixes both the values and their order
 * by Id.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using Guest;
using Xunit;

namespace Backend.Tests
{
    // J01: a couple's event made from the app (GuestXMLJson.EventEntryPoint)
    public class EventEntryPointTests
    {
        /// <summary>
        /// Convert.ToString turns null and DBNull into an empty string, so a query that finds
        /// nothing (or a GROUP_CONCAT over no rows) compares as "".
        /// </summary>
        static string Text(string vSql)
        {
            return Convert.ToString(Db.Scalar(vSql));
        }

        [Fact]
        public void MakesTheEventItsPeopleOccasionsBudgetTasksMessagesAndSettings()
        {
            int user = Fixtures.NewUser();
            Fixtures.ImageFolders folders = Fixtures.NewImageFolders();
            string groomPhone = Fixtures.NewPhone(), bridePhone = Fixtures.NewPhone();
            // Takes the highest notification id before the request, so the check below counts only
            // rows this request adds (Id > notes); IFNULL gives 0 on an empty table.
            string notes = Text("SELECT IFNULL(MAX(Id), 0) FROM UserNotification");
            string body;
            Assert.Equal(200, Program.Dispatch("/GuestXMLJson/EventEntryPoint", Fixtures.EventRequest(user, folders,
                Fixtures.OccList(Fixtures.Occasion("Wedding", "2027-05-01", 1, "Rose Garden", "1 MG Road"), Fixtures.Occasion("Mehendi", "1900-01-01")),
                groomPhone, bridePhone), out body));

            // The user is new, so the only event it created is the one just made.
            string ev = Text("SELECT MAX(Id) FROM EventInfo WHERE CreatedBy = " + user);
            // AccountId in the answer carries the event id, not a user-events id.
            Assert.Equal("{\"success\":\"1\",\"AccountId\":\"" + ev + "\",\"data\":\"\"}", body);
            // The event name is built as "groom weds bride" from the first names. The budget reads
            // back with two decimals, and type 1 and sub-type 0 come straight from the request.
            Assert.Equal("Raj weds Simran|2027-05-01|50000.00|1|0|INR", Text("SELECT CONCAT_WS('|', e.Event_Name, e.Event_Date, e.Event_Budget, e.EventType_Id, " +
                "e.EventSubType_Id, c.Currency_Code) FROM EventInfo e JOIN CountryMaster c ON c.Id = e.Currency_Id WHERE e.Id = " + ev));
            // The event gets one group per GroupMaster row, with the same master ids and names in
            // the same order.
            Assert.Equal(Text("SELECT GROUP_CONCAT(CONCAT_WS('|', Id, Guest_Group) ORDER BY Id) FROM GroupMaster"),
                Text("SELECT GROUP_CONCAT(CONCAT_WS('|', GroupMaster_Id, Group_Name) ORDER BY Id) FROM EventGroupMaster WHERE Event_Id = " + ev));

            // the user hosts it (group 1); groom and bride are new guests without an account in the couple's group (2)
            Assert.Equal("1|" + user + "|1|1;3|Raj Kumar " + groomPhone + " +91|2|2;3|Simran Kaur " + bridePhone + " +91|3|2",
                Text("SELECT GROUP_CONCAT(CONCAT_WS('|', ue.Guest_Type, IF(ue.Guest_Type = 3, CONCAT_WS(' ', n.FirstName, n.LastName, n.PhoneNo, n.Dialing_Code), ue.Guest_Id), " +
                     "ue.UserType_Id, g.GroupMaster_Id) ORDER BY ue.Id SEPARATOR ';') FROM UserEvents ue JOIN EventGroupMaster g ON g.Id = ue.Guest_Group_Id " +
                     "LEFT JOIN OccGuestNonUser n ON ue.Guest_Type = 3 AND n.Id = ue.Guest_Id WHERE ue.Event_Id = " + ev));
            // The UserEvents ids in Id order: host, groom, bride, as the assertion above fixes.
            string accounts = Text("SELECT GROUP_CONCAT(Id ORDER BY Id) FROM UserEvents WHERE Event_Id = " + ev);
            // Here UserRole.User_Id holds UserEvents ids, and each of the three gets role 1.
            Assert.Equal(accounts, Text("SELECT GROUP_CONCAT(User_Id ORDER BY Id) FROM UserRole WHERE Role_Id = 1 AND Event_Id = " + ev));
            // a[0] is the host's account, a[1] the groom's and a[2] the bride's. string.Format
            // takes the array as its arguments, so {0}, {1} and {2} stand for them.
            string[] a = accounts.Split(',');
            // groom and bride get their settings as they are added, the host at the end; both choose no menu or drink yet
            Assert.Equal(string.Format("{1}:1,{1}:2,{1}:3,{2}:1,{2}:2,{2}:3,{0}:1,{0}:2,{0}:3", a),
                Text("SELECT GROUP_CONCAT(CONCAT(User_Id, ':', NotiType_Id) ORDER BY Id) FROM UserNotification WHERE NotiStatus = 1 AND Id > " + notes));
            // The join pairs each person's menu row with their drink row. The expected value has
            // only the groom's and bride's rows, both 0:0, which shows the host gets none.
            Assert.Equal(string.Format("{1}:0:0,{2}:0:0", a), Text("SELECT GROUP_CONCAT(CONCAT(m.User_Id, ':', m.MenuId, ':', d.DrinkId) ORDER BY m.Id) " +
                "FROM GuestOccMenu m JOIN GuestOccDrink d ON d.User_Id = m.User_Id WHERE FIND_IN_SET(m.User_Id, '" + accounts + "')"));

            // the occasions, with the default images copied in order; the dated one gives the event its date
            Assert.Equal("Wedding|2027-05-01|Rose Garden|1|0|mehendi.jpg|1;Mehendi|1900-01-01||0|1|wedding.jpg|2",
                Text("SELECT GROUP_CONCAT(CONCAT_WS('|', o.Occ_Name, o.Occ_Date, IFNULL(v.Venue_Name, ''), o.Is_Main, o.Reorder, o.Event_Image, o.Default_Image_Id) " +
                     "ORDER BY o.Id SEPARATOR ';') FROM EventMaster o LEFT JOIN VenueMaster v ON v.Id = o.Venue_Id WHERE o.Event_Id = " + ev));
            // NewImageFolders wrote each default image with the text "image <name>", so matching
            // that text proves the file was copied to Img/{occasion id}/{image name}.
            foreach (System.Data.DataRow occ in Db.Rows("SELECT Id, Event_Image FROM EventMaster WHERE Event_Id = " + ev).Rows)
            {
                Assert.Equal("image " + occ["Event_Image"], File.ReadAllText(Path.Combine(folders.Img, Convert.ToString(occ["Id"]), Convert.ToString(occ["Event_Image"]))));
                // Every account of the event (host, groom and bride) is entered as attending
                // (status 1) for each occasion.
                Assert.Equal(accounts, Text("SELECT GROUP_CONCAT(User_Id ORDER BY User_Id) FROM OccGuestMaster WHERE Guest_Status = 1 AND Occ_Id = " + occ["Id"]));
            }
            // Year, Month and Days match the fixed values that Fixtures.Occasion puts in every
            // occasion.
            Assert.Equal("2027|May|1-3", Text("SELECT CONCAT_WS('|', Year, Month, Days) FROM EventYearMonthDays WHERE Event_Id = " + ev));

            // The budget row lists the occasion names, comma-joined in OccList order, under the
            // event type.
            Assert.Equal("50000.00|Wedding,Mehendi|1", Text("SELECT CONCAT_WS('|', Amount, Occasions, EventType_Id) FROM EventBudget WHERE Event_Id = " + ev));
            DateTime wedding = new DateTime(2027, 5, 1);
            // A task falls a given number of days before the wedding. If that day has already
            // passed, it falls today instead, so the expected dates stay right whatever day the
            // test runs.
            Func<int, string> due = days => (wedding.AddDays(-days) < DateTime.Today ? DateTime.Today : wedding.AddDays(-days)).ToString("yyyy-MM-dd");
            // All three tasks are assigned to a[0], the host's UserEvents id, and keep the 180, 60
            // and 14 day order by Id.
            Assert.Equal("Book the venue " + due(180) + ";Send the invitations " + due(60) + ";Confirm the caterer " + due(14),
                Text("SELECT GROUP_CONCAT(CONCAT_WS(' ', Task_Name, Task_Date) ORDER BY Id SEPARATOR ';') FROM TaskMgnt " +
                     "WHERE AssignTo_Id = " + a[0] + " AND Event_Id = " + ev));
            // The three message rows come in Id order with types 1, 3 and 2. The couple's names
            // put the bride first.
            Assert.Equal("1 Simran Kaur and Raj Kumar invite you to their wedding. Will you join us?;3 You are invited to the wedding of Simran Kaur. Will you join us?;" +
                         "2 Thank you for your answer! Simran Kaur and Raj Kumar",
                Text("SELECT GROUP_CONCAT(CONCAT_WS(' ', Type, RSVPTemplate) ORDER BY Id SEPARATOR ';') FROM RSVPEventTemp WHERE Event_Id = " + ev));
        }

        [Fact]
        public void AnOccasionWithoutDefaultImageIsMadeWithoutImage()
        {
            int user = Fixtures.NewUser();
            // NewImageFolders makes default folders only for event type 1, so type 3 finds no
            // default image.
            NameValueCollection request = Fixtures.EventRequest(user, Fixtures.NewImageFolders(), Fixtures.OccList(Fixtures.Occasion("Wedding", "2027-05-01")));
            request["vEventType"] = "3";
            string body;
            // No status code is checked here; only the body and the rows count.
            Program.Dispatch("/GuestXMLJson/EventEntryPoint", request, out body);
            string ev = Text("SELECT MAX(Id) FROM EventInfo WHERE CreatedBy = " + user);
            Assert.Equal("{\"success\":\"1\",\"AccountId\":\"" + ev + "\",\"data\":\"\"}", body);
            // With no default image, Event_Image stays empty and Default_Image_Id stays 0, and the
            // event is still made.
            Assert.Equal("Wedding||0", Text("SELECT CONCAT_WS('|', Occ_Name, Event_Image, Default_Image_Id) FROM EventMaster WHERE Event_Id = " + ev));
        }

        [Fact]
        public void TheSamePhoneForBothAnswersTheCodesMessageAndMakesNoEvent()
        {
            int user = Fixtures.NewUser();
            string phone = Fixtures.NewPhone();
            // The total number of events before the request; if it is unchanged afterwards, the
            // refusal wrote no EventInfo row.
            object events = Db.Scalar("SELECT COUNT(*) FROM EventInfo");
            string body;
            Program.Dispatch("/GuestXMLJson/EventEntryPoint", Fixtures.EventRequest(user, Fixtures.NewImageFolders(),
                Fixtures.OccList(Fixtures.Occasion("Wedding", "2027-05-01")), phone, phone), out body);
            // The refusal answers success "0" with AccountId "0" and the message as data.
            Assert.Equal("{\"success\":\"0\",\"AccountId\":\"0\",\"data\":\"User Number and Partner Number Can't be same\"}", body);
            Assert.Equal(events, Db.Scalar("SELECT COUNT(*) FROM EventInfo"));
        }

        [Fact]
        public void AUserWhoIsTheGroomBecomesTheGroomInsteadOfANewGuest()
        {
            // The user's own phone is passed as the groom's phone, so the groom matches an
            // existing account.
            string phone = Fixtures.NewPhone();
            int user = Fixtures.NewUser("Raju", "Kumar", phone);
            string body;
            Program.Dispatch("/GuestXMLJson/EventEntryPoint", Fixtures.EventRequest(user, Fixtures.NewImageFolders(),
                Fixtures.OccList(Fixtures.Occasion("Wedding", "2027-05-01")), phone), out body);
            string ev = Text("SELECT MAX(Id) FROM EventInfo WHERE CreatedBy = " + user);
            Assert.StartsWith("{\"success\":\"1\",\"AccountId\":\"" + ev + "\"", body);
            // There are only two people: the user as guest type 1 in the groom's place (role 2,
            // couple's group), and the bride as a new type 3 guest. No separate host row is made.
            Assert.Equal("1|2|2;3|3|2", Text("SELECT GROUP_CONCAT(CONCAT_WS('|', ue.Guest_Type, ue.UserType_Id, g.GroupMaster_Id) ORDER BY ue.Id SEPARATOR ';') " +
                "FROM UserEvents ue JOIN EventGroupMaster g ON g.Id = ue.Guest_Group_Id WHERE ue.Event_Id = " + ev));
            // No guest-without-account row is made for the user's phone.
            Assert.Equal(0, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM OccGuestNonUser WHERE PhoneNo = '" + phone + "'")));
            // the messages name the user as the groom, under the user's own name
            Assert.Equal("Simran Kaur and Raju Kumar invite you to their wedding. Will you join us?",
                Text("SELECT RSVPTemplate FROM RSVPEventTemp WHERE Type = 1 AND Event_Id = " + ev));
        }

        [Fact]
        public void UndatedOccasionsKeepTheEventUndatedAndWithoutBudgetNoBudgetIsStored()
        {
            // A first event with the same venue name and address leaves a Lake Hall row for the
            // second event to find.
            Fixtures.CoupleEvent first = Fixtures.NewEvent(Fixtures.OccList(Fixtures.Occasion("Sangeet", "1900-01-01", 0, "Lake Hall", "2 Lake Road")));
            int user = Fixtures.NewUser();
            string body;
            Program.Dispatch("/GuestXMLJson/EventEntryPoint", Fixtures.EventRequest(user, Fixtures.NewImageFolders(),
                Fixtures.OccList(Fixtures.Occasion("Sangeet", "1900-01-01", 0, "Lake Hall", "2 Lake Road"), Fixtures.Occasion("Mehendi", "1900-01-01")),
                vBudget: "0"), out body);
            string ev = Text("SELECT MAX(Id) FROM EventInfo WHERE CreatedBy = " + user);
            Assert.StartsWith("{\"success\":\"1\",\"AccountId\":\"" + ev + "\"", body);
            // CAST gives the date as text, so the comparison does not depend on how the driver
            // returns a date.
            Assert.Equal("1900-01-01", Text("SELECT CAST(Event_Date AS CHAR) FROM EventInfo WHERE Id = " + ev));
            Assert.Equal(0, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM EventBudget WHERE Event_Id = " + ev)));
            // undated occasions are numbered, their plans kept; a known venue is found again, not added
            Assert.Equal("Sangeet|1|" + Text("SELECT Venue_Id FROM EventMaster WHERE Id = " + first.OccIds[0]) + ";Mehendi|2|0",
                Text("SELECT GROUP_CONCAT(CONCAT_WS('|', Occ_Name, Reorder, Venue_Id) ORDER BY Id SEPARATOR ';') FROM EventMaster WHERE Event_Id = " + ev));
            // One Lake Hall row after two events with that venue shows the second event reused the
            // row rather than adding one.
            Assert.Equal(1, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM VenueMaster WHERE Venue_Name = 'Lake Hall'")));
            // One Year/Month/Days row per occasion, two here.
            Assert.Equal(2, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM EventYearMonthDays WHERE Event_Id = " + ev)));
            // With no dated occasion, all three tasks take the placeholder date rather than days
            // before a wedding.
            Assert.Equal("1900-01-01,1900-01-01,1900-01-01", Text("SELECT GROUP_CONCAT(Task_Date) FROM TaskMgnt WHERE Event_Id = " + ev));
        }

        [Fact]
        public void OccasionsTakeTheSubTypesDefaultImagesInTurnAndAMissingImageAnswersTheError()
        {
            int user = Fixtures.NewUser();
            Fixtures.ImageFolders folders = Fixtures.NewImageFolders();
            string body;
            Program.Dispatch("/GuestXMLJson/EventEntryPoint", Fixtures.EventRequest(user, folders,
                Fixtures.OccList(Fixtures.Occasion("Roka", "2027-01-10"), Fixtures.Occasion("Engagement", "2027-02-10"), Fixtures.Occasion("Party", "2027-02-11")),
                vEventSubType: "2"), out body);
            string ev = Text("SELECT MAX(Id) FROM EventInfo WHERE CreatedBy = " + user);
            Assert.StartsWith("{\"success\":\"1\",\"AccountId\":\"" + ev + "\"", body);
            // after the last image of the sub-type, the one before it
            Assert.Equal("engagement.jpg|4;ring.jpg|5;engagement.jpg|4", Text("SELECT GROUP_CONCAT(CONCAT_WS('|', Event_Image, Default_Image_Id) " +
                "ORDER BY Id SEPARATOR ';') FROM EventMaster WHERE Event_Id = " + ev));
            foreach (System.Data.DataRow occ in Db.Rows("SELECT Id, Event_Image FROM EventMaster WHERE Event_Id = " + ev).Rows)
            {
                // Every chosen image, repeated ones included, is copied under its own occasion's
                // folder.
                Assert.True(File.Exists(Path.Combine(folders.Img, Convert.ToString(occ["Id"]), Convert.ToString(occ["Event_Image"]))));
            }

            // Removing the first type-1 default image makes the next type-1 event fail while
            // copying.
            File.Delete(Path.Combine(folders.Default, "1", "-100", "mehendi.jpg"));
            Program.Dispatch("/GuestXMLJson/EventEntryPoint", Fixtures.EventRequest(user, folders, Fixtures.OccList(Fixtures.Occasion("Wedding", "2027-05-01"))), out body);
            // The error answer carries the job name followed by the error text, which names the
            // missing file.
            Assert.StartsWith("{\"success\":\"0\",\"AccountId\":\"0\",\"data\":\"EventEntryPoint :", body);
            Assert.Contains("mehendi.jpg", body);
        }
    }

    // J01: a couple's event made from the website (GuestXMLWeb.EventEntryPointWeb, through GuestWeb and GuestDBWeb)
    public class EventEntryPointWebTests
    {
        static string Text(string vSql)
        {
            return Convert.ToString(Db.Scalar(vSql));
        }

        /// <summary>
        /// The web form sends full names in one field and names an uploaded image in the session's
        /// temporary folder (sesionid, userimage). It has no image folder paths, unlike the app
        /// request.
        /// </summary>
        static NameValueCollection WebRequest(int vUserId, string vGroomPhone, string vBridePhone, string vSession, string vImage)
        {
            return new NameValueCollection {
                { "vUserName", "Raj Kumar" }, { "vUserPhone", vGroomPhone }, { "vUserCountryCode", "+91" }, { "vUserType", "2" },
                { "vPartnerName", "Simran Kaur" }, { "vPartnerPhone", vBridePhone }, { "vPartnerCountryCode", "+91" }, { "vPartnerType", "3" },
                { "vEventType", "1" }, { "vEventSubType", "0" }, { "vBudgetAmt", "1000" }, { "vCurrencyCode", "USD" },
                { "OccList", Fixtures.OccList(Fixtures.Occasion("Wedding", "2027-05-01", 1), Fixtures.Occasion("Mehendi", "1900-01-01")) },
                { "vUserId", vUserId.ToString() }, { "userDetail", "groom details" }, { "partnerDetail", "bride details" },
                { "userimage", vImage }, { "partnerimage", "" }, { "sesionid", vSession }, { "vEventTypeId", "1" } };
        }

        [Fact]
        public void MakesTheEventWithAccountsForGroomAndBride()
        {
            int user = Fixtures.NewUser();
            string groomPhone = Fixtures.NewPhone(), bridePhone = Fixtures.NewPhone(), session = Guid.NewGuid().ToString("N");
            // The groom's image is put where the web job looks for uploads: the Temp folder plus
            // the session id.
            string temp = Path.Combine(new Common.clsComman().GetFilePath("Temp"), session);
            Directory.CreateDirectory(temp);
            File.WriteAllText(Path.Combine(temp, "raj.jpg"), "raj");
            string body;
            Assert.Equal(200, Program.Dispatch("/GuestXMLWeb/EventEntryPointWeb", WebRequest(user, groomPhone, bridePhone, session, "raj.jpg"), out body));

            string ev = Text("SELECT MAX(Id) FROM EventInfo WHERE CreatedBy = " + user);
            Assert.Equal("{\"success\":\"1\",\"AccountId\":\"" + ev + "\",\"data\":\"\"}", body);
            // On this route the name is the two first names joined by a hyphen, and the budget is
            // in USD.
            Assert.Equal("Raj-Simran|2027-05-01|1000.00|USD", Text("SELECT CONCAT_WS('|', e.Event_Name, e.Event_Date, e.Event_Budget, c.Currency_Code) " +
                "FROM EventInfo e JOIN CountryMaster c ON c.Id = e.Currency_Id WHERE e.Id = " + ev));
            // Five groups are made for the event, matching the app route's copy of the master
            // groups.
            Assert.Equal(5, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM EventGroupMaster WHERE Event_Id = " + ev)));
            Assert.Equal(1, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM EventBudget WHERE Amount = 1000 AND Event_Id = " + ev)));

            // groom and bride get accounts with an OTP; everyone (the user too) gets role 1 and the event's details, by user id
            Assert.Equal("Raj|Kumar|+91|2|raj.jpg;Simran|Kaur|+91|2|", Text("SELECT GROUP_CONCAT(CONCAT_WS('|', u.FirstName, u.LastName, u.Dialing_Code, u.UserStatus, u.UserImage) " +
                "ORDER BY u.Id SEPARATOR ';') FROM UserMaster u JOIN UserOTP o ON o.User_Id = u.Id WHERE u.PhoneNumber IN ('" + groomPhone + "', '" + bridePhone + "')"));
            // The maker's UserMaster id first, then the groom's and bride's new ids. The new ids
            // follow Id order, so the groom, added first, comes before the bride.
            string users = user + "," + Text("SELECT GROUP_CONCAT(Id ORDER BY Id) FROM UserMaster WHERE PhoneNumber IN ('" + groomPhone + "', '" + bridePhone + "')");
            // On this route every person is guest type 1 with a UserMaster id as Guest_Id: the
            // maker hosts in group 1, and the groom and bride sit in the couple's group.
            Assert.Equal(user + "|1|1;" + users.Split(',')[1] + "|2|2;" + users.Split(',')[2] + "|3|2",
                Text("SELECT GROUP_CONCAT(CONCAT_WS('|', ue.Guest_Id, ue.UserType_Id, g.GroupMaster_Id) ORDER BY ue.Id SEPARATOR ';') " +
                     "FROM UserEvents ue JOIN EventGroupMaster g ON g.Id = ue.Guest_Group_Id WHERE ue.Guest_Type = 1 AND ue.Event_Id = " + ev));
            // Unlike the app route, UserRole.User_Id here holds UserMaster ids, not UserEvents
            // ids.
            Assert.Equal(users, Text("SELECT GROUP_CONCAT(User_Id ORDER BY Id) FROM UserRole WHERE Role_Id = 1 AND Event_Id = " + ev));
            // The maker's EventGuest row keeps the maker's own names but takes the groom's
            // details. The groom's and bride's names come from splitting the full names in the
            // form.
            Assert.Equal("Asha Rao groom details;Raj Kumar groom details;Simran Kaur bride details",
                Text("SELECT GROUP_CONCAT(CONCAT_WS(' ', FirstName, LastName, User_Details) ORDER BY Id SEPARATOR ';') FROM EventGuest WHERE Event_Id = " + ev));
            // The uploaded image is moved to UserUploads/{event id}/{groom's user id}, keeping its
            // name and content.
            Assert.Equal("raj", File.ReadAllText(Path.Combine(new Common.clsComman().GetFilePath("UserUploads"), ev, users.Split(',')[1], "raj.jpg")));

            // every occasion has the user, groom and bride attending; tasks and messages as the templates are
            string accounts = Text("SELECT GROUP_CONCAT(Id ORDER BY Id) FROM UserEvents WHERE Event_Id = " + ev);
            // Each occasion lists every UserEvents id of the event as attending.
            Assert.Equal("Wedding|" + accounts + ";Mehendi|" + accounts,
                Text("SELECT GROUP_CONCAT(CONCAT_WS('|', o.Occ_Name, (SELECT GROUP_CONCAT(a.User_Id ORDER BY a.User_Id) FROM OccGuestMaster a " +
                     "WHERE a.Guest_Status = 1 AND a.Occ_Id = o.Id)) ORDER BY o.Id SEPARATOR ';') FROM EventMaster o WHERE o.Event_Id = " + ev));
            // Tasks are assigned to the UserMaster id here, where the app route used the host's
            // UserEvents id.
            Assert.Equal(3, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM TaskMgnt WHERE AssignTo_Id = " + user + " AND Event_Id = " + ev)));
            // Message types 1, 1, 2 here, against 1, 3, 2 on the app route.
            Assert.Equal("1,1,2", Text("SELECT GROUP_CONCAT(Type ORDER BY Id) FROM RSVPEventTemp WHERE Event_Id = " + ev));
        }

        [Fact]
        public void AUserWhoIsTheGroomAndABrideWithAnAccountAreTakenAsTheyAreAndTheSamePhoneIsRefused()
        {
            string phone = Fixtures.NewPhone(), bridePhone = Fixtures.NewPhone();
            int user = Fixtures.NewUser("Raju", "Kumar", phone);
            // The bride already has an account under other first names.
            int bride = Fixtures.NewUser("Simi", "Kaur", bridePhone);
            string body;
            // Session "none" and an empty image name mean there is no upload to move.
            Program.Dispatch("/GuestXMLWeb/EventEntryPointWeb", WebRequest(user, phone, bridePhone, "none", ""), out body);
            string ev = Text("SELECT MAX(Id) FROM EventInfo WHERE CreatedBy = " + user);
            Assert.StartsWith("{\"success\":\"1\",\"AccountId\":\"" + ev + "\"", body);
            // Only two rows: the user in the groom's place and the existing bride account; no
            // separate host row.
            Assert.Equal(user + "|2|2;" + bride + "|3|2", Text("SELECT GROUP_CONCAT(CONCAT_WS('|', ue.Guest_Id, ue.UserType_Id, g.GroupMaster_Id) ORDER BY ue.Id SEPARATOR ';') " +
                "FROM UserEvents ue JOIN EventGroupMaster g ON g.Id = ue.Guest_Group_Id WHERE ue.Event_Id = " + ev));
            // The bride's phone still has one account, so no new one was made.
            Assert.Equal(1, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM UserMaster WHERE PhoneNumber = '" + bridePhone + "'")));
            // The user's EventGuest row takes the names from the form ("Raj Kumar"), not the
            // stored "Raju".
            Assert.Equal("Raj Kumar groom details", Text("SELECT CONCAT_WS(' ', FirstName, LastName, User_Details) FROM EventGuest WHERE User_Id = " + user + " AND Event_Id = " + ev));

            object events = Db.Scalar("SELECT COUNT(*) FROM EventInfo");
            // The same phone for groom and bride is refused before any event row is written.
            Program.Dispatch("/GuestXMLWeb/EventEntryPointWeb", WebRequest(user, phone, phone, "none", ""), out body);
            Assert.Equal("{\"success\":\"0\",\"AccountId\":\"0\",\"data\":\"User Number and Partner Number Can't be same\"}", body);
            Assert.Equal(events, Db.Scalar("SELECT COUNT(*) FROM EventInfo"));
        }
    }
}
