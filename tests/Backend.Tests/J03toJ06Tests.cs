/*
 * Integration tests that drive the guest-list backend's companion, contact-import, edit and delete
 * endpoints and then read the database back to check what each call stored. Each test builds its
 * own event and unused phone numbers with Fixtures, so rows from other tests do not collide. It
 * sends a request through Call and compares the exact response body. It then queries rows through
 * Text, usually squeezed into one string with CONCAT_WS and GROUP_CONCAT. J03toJ06 holds the
 * request builders and read-back queries that all four test classes share. Every class reaches the
 * backend and database only through the same two delegating helpers.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Guest;
using Xunit;

namespace Backend.Tests
{
    // Shared by the J03 to J06 tests
    static class J03toJ06
    {
        /// <summary>
        /// Runs vSql and returns its single value as text. The assertions compare against ""
        /// wherever a GROUP_CONCAT finds no rows, so they rely on a NULL result coming back as an
        /// empty string.
        /// </summary>
        public static string Text(string vSql)
        {
            // All database reads go through AddGuestTests, so these tests share its connection and
            // settings.
            return AddGuestTests.Text(vSql);
        }

        /// <summary>
        /// Sends vValues to the endpoint path and returns the raw response body; every expectation
        /// below is a string comparison against that body.
        /// </summary>
        public static string Call(string vPath, NameValueCollection vValues)
        {
            return AddGuestTests.Call(vPath, vValues);
        }

        // A person's answers ("occasion:status:parent answer,..."), valid ones only
        public static string Answers(object vUserId)
        {
            // Entries come in Occ_Id order, for example "12:1:40,13:2:41" for answers on occasions
            // 12 and 13 that hang on parent answers 40 and 41. Rows with Valid_Entry 0 are left
            // out, so a person taken off every occasion yields "". vUserId is an object so that
            // both int ids and ids read back as strings can be passed. In these tests
            // OccGuestMaster.User_Id holds a UserEvents id.
            return Text("SELECT GROUP_CONCAT(CONCAT_WS(':', Occ_Id, Guest_Status, Parent_Id) ORDER BY Occ_Id) FROM OccGuestMaster WHERE Valid_Entry = 1 AND User_Id = " + vUserId);
        }

        // The Guest_Id of a user-events id
        public static string GuestId(int vUserEventsId)
        {
            // Guest_Id points at UserMaster when Guest_Type is 1 and at OccGuestNonUser for types
            // 3 and 4, as the joins below show; the value is returned as text.
            return Text("SELECT Guest_Id FROM UserEvents WHERE Id = " + vUserEventsId);
        }

        // A table of an occasion with a chair for vGuestId; returns the chair's Id
        public static int Chair(Fixtures.CoupleEvent vEvent, int vOccId, int vGuestId, string vTableName = "Rose")
        {
            // The three inserts must run in this order in one batch. Each LAST_INSERT_ID carries
            // the row just made into the next insert: the EventTable id into TableMaster, then the
            // TableMaster id into TableChairs. The final SELECT yields the chair id that Db.Scalar
            // returns. The table is type 1 with eight chairs, and only its name can be chosen.
            return Convert.ToInt32(Db.Scalar("INSERT INTO EventTable (Event_Id, Occ_Id) VALUES (" + vEvent.EventId + ", " + vOccId + "); " +
                "INSERT INTO TableMaster (EventTable_Id, Event_Id, Table_Name, Table_Type_Id, Chairs_per_Table) VALUES (LAST_INSERT_ID(), " + vEvent.EventId + ", '" +
                vTableName + "', 1, 8); INSERT INTO TableChairs (Table_Id, Guest_Id) VALUES (LAST_INSERT_ID(), " + vGuestId + "); SELECT LAST_INSERT_ID()"));
        }

        // The valid menu and drink choices of a person ("menus|drinks")
        public static string Choices(object vUserId)
        {
            // IFNULL turns a missing list into '', so the result always holds one '|'. Examples:
            // "3|3" is menu 3 and drink 3, "1|" is a menu with no drink, and "|" means no valid
            // choice at all. Several ids on one side would be comma-joined.
            return Text("SELECT CONCAT_WS('|', (SELECT IFNULL(GROUP_CONCAT(MenuId), '') FROM GuestOccMenu WHERE Valid_Entry = 1 AND User_Id = " + vUserId + "), " +
                "(SELECT IFNULL(GROUP_CONCAT(DrinkId), '') FROM GuestOccDrink WHERE Valid_Entry = 1 AND User_Id = " + vUserId + "))");
        }

        /// <summary>
        /// Builds a form from alternating names and values, for example ("a", "1", "b", "2") gives
        /// a=1 and b=2.
        /// </summary>
        public static NameValueCollection Values(params string[] vNamesAndValues)
        {
            NameValueCollection values = new NameValueCollection();
            // Steps by two over the pairs; an odd number of arguments makes the last name read
            // past the end of the array and throw.
            for (int i = 0; i < vNamesAndValues.Length; i += 2)
            {
                // Add appends, so a name given twice keeps both values rather than the second
                // replacing the first.
                values.Add(vNamesAndValues[i], vNamesAndValues[i + 1]);
            }
            return values;
        }

        // The request of AddHostCompanion: the user vUserId adds a companion without an account (vCompanionId 0) or edits one
        public static NameValueCollection HostCompanionRequest(int vUserId, string vFirstName, string vPhone, string vEmail = "", int vCompanionId = 0, int vCompanionType = 0)
        {
            // Guest type 4, role 4, adult status 2, dialing code +91 and last name "Bose" are
            // fixed, and the assertions below expect "Bose". With vCompanionId 0 the call adds a
            // companion. With an id it edits that companion, and vCompanionType 4 targets an
            // OccGuestNonUser row while 1 targets a UserMaster row, as the edit test shows.
            return Values("vLUserId", vUserId.ToString(), "vGuestTypeId", "4", "vFirstName", vFirstName, "vLastName", "Bose", "vContactNo", vPhone, "vEmail", vEmail,
                "vRole", "4", "vAdultStatus", "2", "vDialingCode", "+91", "vFavFlag", "0", "vCompanionId", vCompanionId.ToString(), "vCompanionType", vCompanionType.ToString());
        }

        // A user with an account in the event (StoreGuestData) who may bring two companions, with a companion with an account that the
        // website added (StoreGuestData) and one without that the app added (AddCompanion); returns the user's id and the companions'
        public static int[] UserWithCompanions(Fixtures.CoupleEvent vEvent)
        {
            // The web guest is made with the argument 2; the method's comment reads it as two
            // companions allowed.
            int guest = AddGuestTests.WebGuest(vEvent, "Anil", 2);
            // StoreGuestData adds Tara with this guest as parent on every occasion, whose ids are
            // joined by "_". Splitting the body {"success":"1","data":"N"} on double quotes puts N
            // at index 7.
            string body = Call("/GuestXMLJson/StoreGuestData", AddGuestTests.DataRequest(vEvent, "Tara", Fixtures.NewPhone(), string.Join("_", vEvent.OccIds), guest, 0));
            // NewCompanion needs the guest's UserEvents row (Guest_Type 1), not the UserMaster id.
            // It returns Tina's UserEvents id.
            int tina = Fixtures.NewCompanion(vEvent, Convert.ToInt32(Text("SELECT Id FROM UserEvents WHERE Guest_Type = 1 AND Guest_Id = " + guest + " AND Event_Id = " + vEvent.EventId)), "Tina");
            // The result holds the user's UserMaster id, Tara's id from the response, and Tina's
            // Guest_Id, which GuestId reads from her UserEvents row.
            return new[] { guest, Convert.ToInt32(body.Split('"')[7]), Convert.ToInt32(GuestId(tina)) };
        }
    }

    // J03: companions of a guest or host
    public class CompanionTests
    {
        /// <summary>
        /// Gives this class's tests the shared database reader under a short name.
        /// </summary>
        static string Text(string vSql) { return J03toJ06.Text(vSql); }

        /// <summary>
        /// Gives this class's tests the shared endpoint caller under a short name.
        /// </summary>
        static string Call(string vPath, NameValueCollection vValues) { return J03toJ06.Call(vPath, vValues); }

        [Fact]
        public void AddCompanionAddsACompanionWithoutAccountToTheOccasionsItsGuestIsInvitedTo()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int parent = Fixtures.NewGuest(e);
            int answer = Fixtures.Invite(parent, e.OccIds[0], 1, 2);
            string phone = Fixtures.NewPhone(), email = "tara" + phone + "@mail.test";
            // Records the highest notification id before the call, 0 on an empty table, so the
            // last assertion counts only notifications that the call made.
            string notes = Text("SELECT IFNULL(MAX(Id), 0) FROM UserNotification");

            // The occasion list is "occasion_status" pairs joined by '|': the first occasion with
            // 1 and the second with 0. The parent is invited only to the first.
            string body = Call("/GuestXMLJson/AddCompanion", Fixtures.CompanionRequest(e, parent, "Tara", phone, e.OccIds[0] + "_1|" + e.OccIds[1] + "_0", email));
            // The companion is taken to be the newest UserEvents row of the event, which holds
            // only while nothing else adds to this event meanwhile.
            string companion = Text("SELECT MAX(Id) FROM UserEvents WHERE Event_Id = " + e.EventId);
            Assert.Equal("{\"success\":\"1\",\"data\":\"" + companion + "\"}", body);
            // The companion is stored in OccGuestNonUser, so its event row has no account behind
            // it. Guest_Type and UserType_Id are both 4, it is put in group 4, and the host user
            // is recorded as creator.
            Assert.Equal("Tara|Shah|2|" + phone + "|" + email + "|+91|4|4|" + Fixtures.GroupId(e, 4) + "|" + e.UserId,
                Text("SELECT CONCAT_WS('|', n.FirstName, n.LastName, n.Adult_Status, n.PhoneNo, n.Email, n.Dialing_Code, ue.Guest_Type, ue.UserType_Id, ue.Guest_Group_Id, " +
                     "ue.CreatedBy) FROM UserEvents ue JOIN OccGuestNonUser n ON n.Id = ue.Guest_Id WHERE ue.Id = " + companion));
            // The companion link joins the parent's Guest_Id to the companion's Guest_Id with
            // Guest_Type 3 and Comp_Type 4, both on the OccGuestNonUser side rather than on
            // UserEvents ids.
            Assert.Equal(J03toJ06.GuestId(parent) + "|3|4", Text("SELECT CONCAT_WS('|', User_Id, Guest_Type, Comp_Type) FROM UserCompMaster WHERE Comp_Id = " +
                J03toJ06.GuestId(Convert.ToInt32(companion))));
            // only for the occasion its guest is invited to, hanging on the guest's answer
            Assert.Equal(e.OccIds[0] + ":1:" + answer, J03toJ06.Answers(companion));
            // The companion gets role 4 and no other role.
            Assert.Equal("4", Text("SELECT GROUP_CONCAT(Role_Id) FROM UserRole WHERE User_Id = " + companion));
            // One valid menu, id 3, and one valid drink, id 3, are recorded for the new companion.
            Assert.Equal("3|3", J03toJ06.Choices(companion));
            // Exactly notification types 1, 2 and 3 were created for the companion, in that order
            // by type.
            Assert.Equal("1,2,3", Text("SELECT GROUP_CONCAT(NotiType_Id ORDER BY NotiType_Id) FROM UserNotification WHERE User_Id = " + companion + " AND Id > " + notes));
        }

        [Fact]
        public void AddCompanionRefusesAKnownEmailOrPhoneOfTheEventsCompanionsAndAKnownPhoneJoinsTheEvent()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent(), other = Fixtures.NewEvent();
            int parent = Fixtures.NewGuest(e);
            string phone = Fixtures.NewPhone(), email = "tara" + phone + "@mail.test";
            // The first companion holds both the phone and the email that the two refused calls
            // below reuse.
            Call("/GuestXMLJson/AddCompanion", Fixtures.CompanionRequest(e, parent, "Tara", phone, "", email));
            // Counts the event's people now, so the check after the refusals shows that neither
            // refused call added a row.
            int people = Convert.ToInt32(Text("SELECT COUNT(*) FROM UserEvents WHERE Event_Id = " + e.EventId));

            // A new phone with a known email is refused on the email.
            Assert.Equal("{\"success\":\"0\",\"data\":\"Email Already Exist\"}", Call("/GuestXMLJson/AddCompanion", Fixtures.CompanionRequest(e, parent, "Tina", Fixtures.NewPhone(), "", email)));
            // The known phone with no email is refused as a known guest.
            Assert.Equal("{\"success\":\"0\",\"data\":\"Guest Already Exist\"}", Call("/GuestXMLJson/AddCompanion", Fixtures.CompanionRequest(e, parent, "Tina", phone, "")));
            Assert.Equal(people, Convert.ToInt32(Text("SELECT COUNT(*) FROM UserEvents WHERE Event_Id = " + e.EventId)));

            // in another event the companion known by its phone comes as it is
            string body = Call("/GuestXMLJson/AddCompanion", Fixtures.CompanionRequest(other, Fixtures.NewGuest(other), "Tina", phone, ""));
            // body.Split('"')[7] is the new UserEvents id. The name read back is "Tara", not the
            // "Tina" just sent, so the existing non-user record was joined to the other event as
            // it stands.
            Assert.Equal("Tara|4|4", Text("SELECT CONCAT_WS('|', n.FirstName, ue.Guest_Type, r.Role_Id) FROM UserEvents ue JOIN OccGuestNonUser n ON n.Id = ue.Guest_Id " +
                "JOIN UserRole r ON r.User_Id = ue.Id WHERE ue.Id = " + body.Split('"')[7]));
            // Only one OccGuestNonUser row has the phone, so no second record was made for the
            // other event.
            Assert.Equal("1", Text("SELECT COUNT(*) FROM OccGuestNonUser WHERE PhoneNo = '" + phone + "'"));
        }

        [Fact]
        public void AddHostCompanionAddsACompanionOfTheHost()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            string phone = Fixtures.NewPhone();
            string body = Call("/GuestXMLJson/AddHostCompanion", J03toJ06.HostCompanionRequest(e.UserId, "Mira", phone, "mira" + phone + "@mail.test"));

            // A host companion's id in the response is its OccGuestNonUser id, not a UserEvents
            // id, because a host companion has no place in the event yet.
            string companion = Text("SELECT MAX(Id) FROM OccGuestNonUser WHERE PhoneNo = '" + phone + "'");
            Assert.Equal("{\"success\":\"1\",\"data\":\"" + companion + "\"}", body);
            Assert.Equal("Mira|Bose|2|mira" + phone + "@mail.test|+91|" + e.UserId, Text("SELECT CONCAT_WS('|', FirstName, LastName, Adult_Status, Email, Dialing_Code, CreatedBy) " +
                "FROM OccGuestNonUser WHERE Id = " + companion));
            // Here the link's User_Id is the host's account id and Guest_Type is 1, whereas a
            // guest's companion is linked with Guest_Type 3.
            Assert.Equal(e.UserId + "|1|4", Text("SELECT CONCAT_WS('|', User_Id, Guest_Type, Comp_Type) FROM UserCompMaster WHERE Comp_Id = " + companion));
        }

        [Fact]
        public void AddHostCompanionEditsItsCompanionsWithOrWithoutAccountAndRefusesAKnownPhone()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            string phone = Fixtures.NewPhone(), other = Fixtures.NewPhone();
            // Keeps the new companion's OccGuestNonUser id from index 7 of the response.
            string companion = Call("/GuestXMLJson/AddHostCompanion", J03toJ06.HostCompanionRequest(e.UserId, "Mira", phone)).Split('"')[7];
            // A second host companion with the same phone is refused before any edit is tried.
            Assert.Equal("{\"success\":\"0\",\"data\":\"Guest Already Exist\"}", Call("/GuestXMLJson/AddHostCompanion", J03toJ06.HostCompanionRequest(e.UserId, "Mona", phone)));

            // An edit answers with data "0" rather than an id. Passing the companion's own id with
            // type 4 changes the OccGuestNonUser row in place.
            Assert.Equal("{\"success\":\"1\",\"data\":\"0\"}", Call("/GuestXMLJson/AddHostCompanion",
                J03toJ06.HostCompanionRequest(e.UserId, "Mona", other, "mona@mail.test", Convert.ToInt32(companion), 4)));
            // Phone and email are replaced, and UpdatedBy records the host who edited.
            Assert.Equal("Mona|Bose|" + other + "|mona@mail.test|" + e.UserId, Text("SELECT CONCAT_WS('|', FirstName, LastName, PhoneNo, Email, UpdatedBy) FROM OccGuestNonUser WHERE Id = " + companion));

            // A fresh account stands for a companion with an account; type 1 makes the edit go to
            // UserMaster.
            int user = Fixtures.NewUser();
            // Phone and email are sent empty; the assertion reads back only names, adult status
            // and UpdatedBy.
            Call("/GuestXMLJson/AddHostCompanion", J03toJ06.HostCompanionRequest(e.UserId, "Kiran", "", "", user, 1));
            // The account's name changes to the edit's values, with last name "Bose" from the
            // request builder.
            Assert.Equal("Kiran|Bose|2|" + e.UserId, Text("SELECT CONCAT_WS('|', FirstName, LastName, Adult_Status, UpdatedBy) FROM UserMaster WHERE Id = " + user));
        }

        [Fact]
        public void AddOrUpdateCompOccBringsAHostsCompanionToTheOccasionsOfTheEvent()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // Adds a host companion and keeps its OccGuestNonUser id, which the next call uses as
            // vGuestId.
            string companion = Call("/GuestXMLJson/AddHostCompanion", J03toJ06.HostCompanionRequest(e.UserId, "Mira", Fixtures.NewPhone())).Split('"')[7];
            // Built once so that adding and updating send the same request except for the occasion
            // list. The parent is the event's account, the guest type and role are 4, the
            // favourite flag is 1 and the group is group 1.
            Func<string, string> store = occIds => Call("/GuestXMLJson/AddOrUpdateCompOcc", J03toJ06.Values("vGuestId", companion, "vParentId", e.AccountId.ToString(),
                "OccIds", occIds, "vLUserId", e.UserId.ToString(), "vEventId", e.EventId.ToString(), "vCompGuestType", "4", "vRole", "4",
                "vFavFlag", "1", "vGroupId", Fixtures.GroupId(e, 1).ToString()));

            // The first call makes the companion's event row and one answer for each listed
            // occasion; it answers with empty data.
            Assert.Equal("{\"success\":\"1\",\"data\":\"\"}", store(e.OccIds[0] + "_1|" + e.OccIds[1] + "_2"));
            // Finds the companion's new event row by its Guest_Type 4 and OccGuestNonUser id.
            string joined = Text("SELECT Id FROM UserEvents WHERE Guest_Type = 4 AND Guest_Id = " + companion + " AND Event_Id = " + e.EventId);
            // UserType_Id is 0 here, unlike the 4 given by AddCompanion. The favourite flag, group
            // and creator come from the request, and the role from vRole.
            Assert.Equal("0|1|" + Fixtures.GroupId(e, 1) + "|" + e.UserId + "|4", Text("SELECT CONCAT_WS('|', ue.UserType_Id, ue.FavoriteFlag, ue.Guest_Group_Id, ue.CreatedBy, r.Role_Id) " +
                "FROM UserEvents ue JOIN UserRole r ON r.User_Id = ue.Id WHERE ue.Id = " + joined));
            // Menu 0 and drink 0 are stored as the companion's starting choices.
            Assert.Equal("0|0", J03toJ06.Choices(joined));
            // Reads the parent's answer ids for the two occasions in Occ_Id order; index 0 belongs
            // to the first occasion and index 1 to the second.
            string parentAnswers = Text("SELECT GROUP_CONCAT(Id ORDER BY Occ_Id) FROM OccGuestMaster WHERE User_Id = " + e.AccountId + " AND Occ_Id IN (" + e.OccIds[0] + ", " + e.OccIds[1] + ")");
            // Each companion answer takes the status from its "occasion_status" pair and hangs on
            // the parent's answer for the same occasion, for example occasion 1 with status 1 and
            // occasion 2 with status 2.
            Assert.Equal(e.OccIds[0] + ":1:" + parentAnswers.Split(',')[0] + "," + e.OccIds[1] + ":2:" + parentAnswers.Split(',')[1], J03toJ06.Answers(joined));
            // updated: the companion keeps its place in the event, with one answer an occasion
            Assert.Equal("{\"success\":\"1\",\"data\":\"\"}", store(e.OccIds[0] + "_2|" + e.OccIds[1] + "_1"));
            // GROUP_CONCAT over the valid rows equals the single id kept from the first call, so
            // the update made no second event row.
            Assert.Equal(joined, Text("SELECT GROUP_CONCAT(Id) FROM UserEvents WHERE Valid_Entry = 1 AND Guest_Type = 4 AND Guest_Id = " + companion + " AND Event_Id = " + e.EventId));
            // The statuses are swapped in place while each answer keeps the same parent answer.
            Assert.Equal(e.OccIds[0] + ":2:" + parentAnswers.Split(',')[0] + "," + e.OccIds[1] + ":1:" + parentAnswers.Split(',')[1], J03toJ06.Answers(joined));
        }

        [Fact]
        public void GetCompDetailsAnswersACompanionWithOrWithoutAccount()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            string phone = Fixtures.NewPhone();
            // Keeps the OccGuestNonUser id of a host companion made with both phone and email.
            string companion = Call("/GuestXMLJson/AddHostCompanion", J03toJ06.HostCompanionRequest(e.UserId, "Mira", phone, "mira@mail.test")).Split('"')[7];

            // Type 4 is read from OccGuestNonUser and has UserStatus 0. The keys, including
            // "CopmId" and "Adult_Status", are spelled exactly as the response sends them.
            Assert.Equal("{\"Companion\":[{\"CopmId\":\"" + companion + "\",\"CompType\":\"4\",\"FirstName\":\"Mira\",\"LastName\":\"Bose\",\"DialingCode\":\"+91\"," +
                "\"Email\":\"mira@mail.test\",\"PhoneNo\":\"" + phone + "\",\"UserStatus\":\"0\",\"Adult_Status\":\"2\"}]}",
                Call("/GuestXMLJson/GetCompDetails", J03toJ06.Values("vCompanionId", companion, "vCompType", "4", "LUserId", e.UserId.ToString())));
            // Type 2 with the host's own account id returns the account's details, with UserStatus
            // 1 and an empty email.
            Assert.Equal("{\"Companion\":[{\"CopmId\":\"" + e.UserId + "\",\"CompType\":\"2\",\"FirstName\":\"Asha\",\"LastName\":\"Rao\",\"DialingCode\":\"+91\"," +
                "\"Email\":\"\",\"PhoneNo\":\"" + Text("SELECT PhoneNumber FROM UserMaster WHERE Id = " + e.UserId) + "\",\"UserStatus\":\"1\",\"Adult_Status\":\"2\"}]}",
                Call("/GuestXMLJson/GetCompDetails", J03toJ06.Values("vCompanionId", e.UserId.ToString(), "vCompType", "2", "LUserId", e.UserId.ToString())));
        }

        [Fact]
        public void GetHostCompDetailsAnswersTheHostsCompanions()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            string phone = Fixtures.NewPhone();
            // Mira has a phone and no email.
            string mira = Call("/GuestXMLJson/AddHostCompanion", J03toJ06.HostCompanionRequest(e.UserId, "Mira", phone)).Split('"')[7];
            // Mona has an email and no phone, so the list shows each field empty on one side.
            string mona = Call("/GuestXMLJson/AddHostCompanion", J03toJ06.HostCompanionRequest(e.UserId, "Mona", "", "mona@mail.test")).Split('"')[7];

            // The two companions are listed in the order they were added, each without adult
            // status or user status.
            Assert.Equal("{\"Companion\":[{\"CopmId\":\"" + mira + "\",\"CompType\":\"4\",\"FirstName\":\"Mira\",\"LastName\":\"Bose\",\"DialingCode\":\"+91\",\"Email\":\"\"," +
                "\"PhoneNo\":\"" + phone + "\"},{\"CopmId\":\"" + mona + "\",\"CompType\":\"4\",\"FirstName\":\"Mona\",\"LastName\":\"Bose\",\"DialingCode\":\"+91\"," +
                "\"Email\":\"mona@mail.test\",\"PhoneNo\":\"\"}]}", Call("/GuestXMLJson/GetHostCompDetails", J03toJ06.Values("vGuestId", e.UserId.ToString())));
        }

        [Fact]
        public void AGuestsCompanionAddedAgainInAnotherEventIsListedOnce()
        {
            // the same non-user guest (found by phone) brings the same companion to two events
            string phone = Fixtures.NewPhone(), taraPhone = Fixtures.NewPhone();
            // Both events get the same phones, so the second AddGuestDetails finds the non-user
            // guest by phone and AddCompanion finds Tara the same way.
            string[] lists = new[] { Fixtures.NewEvent(), Fixtures.NewEvent() }.Select(e =>
            {
                // Index 7 of the response is the parent's UserEvents id in that event.
                int parent = Convert.ToInt32(Call("/GuestXMLJson/AddGuestDetails", Fixtures.GuestRequest(e, "Ravi", phone)).Split('"')[7]);
                // Only the start of the body is checked, because the data holds an id that differs
                // per event.
                Assert.StartsWith("{\"success\":\"1\"", Call("/GuestXMLJson/AddCompanion", Fixtures.CompanionRequest(e, parent, "Tara", taraPhone, "")));
                // Each event's companion list is read right after its own companion is added.
                return Call("/GuestXMLJson/GetGuestAllCompDetails", J03toJ06.Values("vGuestId", parent.ToString(), "vEventId", e.EventId.ToString()));
            }).ToArray();
            // Splitting on the Tara name token and skipping the first piece leaves one piece per
            // occurrence. A list naming Tara twice would split into three pieces, leave two, and
            // fail Single.
            Assert.All(lists, list => Assert.Single(list.Split(new[] { "\"FirstName\":\"Tara\"" }, StringSplitOptions.None).Skip(1)));
        }

        [Fact]
        public void GetGuestAllCompDetailsAnswersTheCompanionsWithTheirChoicesOnceTheyAttend()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int parent = Fixtures.NewGuest(e);
            // The parent attends the first occasion with a companion count of 2.
            Fixtures.Invite(parent, e.OccIds[0], 1, 2);
            // Tara attends the first occasion.
            int tara = Fixtures.NewCompanion(e, parent, "Tara", e.OccIds[0] + "_1");
            // Tina is added to the first occasion with status 0.
            int tina = Fixtures.NewCompanion(e, parent, "Tina", e.OccIds[0] + "_0");
            // The first occasion offers menus 1, 2 and 3 and only drink 3; the lists in the
            // response are built from these offers.
            Db.Scalar("INSERT INTO OccMenu (Occasion_Id, MenuId) VALUES (" + e.OccIds[0] + ", 1), (" + e.OccIds[0] + ", 2), (" + e.OccIds[0] + ", 3); " +
                "INSERT INTO OccDrink (Occasion_Id, DrinkId) VALUES (" + e.OccIds[0] + ", 3)");

            // Companions come in the order they were added, so Tara's entry starts the body and
            // Tina's ends it.
            string body = Call("/GuestXMLJson/GetGuestAllCompDetails", J03toJ06.Values("vGuestId", parent.ToString(), "vEventId", e.EventId.ToString()));
            // The no-preference entry, id 0, follows the offered items and stays unselected when a
            // real choice is made.
            string none = "{\"MenuId\":\"0\",\"MenuType\":\"No preference selected\",\"SelectedFlag\":\"0\"}";
            // Tara's stored menu 3 is the one flagged as selected; her drinks are checked on their
            // own below.
            Assert.StartsWith("{\"Companion\":[{\"CopmId\":\"" + J03toJ06.GuestId(tara) + "\",\"CompType\":\"4\",\"FirstName\":\"Tara\",\"LastName\":\"Shah\",\"DialingCode\":\"+91\"," +
                "\"Email\":\"\",\"PhoneNo\":\"" + Text("SELECT PhoneNo FROM OccGuestNonUser WHERE Id = " + J03toJ06.GuestId(tara)) + "\",\"AdultStatus\":\"2\"," +
                "\"Menus\":[{\"MenuId\":\"1\",\"MenuType\":\"Vegetarian\",\"SelectedFlag\":\"0\"},{\"MenuId\":\"2\",\"MenuType\":\"Non-vegetarian\",\"SelectedFlag\":\"0\"}," +
                "{\"MenuId\":\"3\",\"MenuType\":\"Vegan\",\"SelectedFlag\":\"1\"}," + none + "],\"Drinks\":[", body);
            // the one drink offered, which she chose, is listed beside no preference
            Assert.Contains("\"Drinks\":[{\"DrinkId\":\"3\",\"DrinkType\":\"Beer\",\"SelectedFlag\":\"1\"},{\"DrinkId\":\"0\",\"DrinkType\":\"No preference selected\",\"SelectedFlag\":\"0\"}]", body);
            // a companion who does not attend yet has no choice to make
            Assert.EndsWith("\"FirstName\":\"Tina\",\"LastName\":\"Shah\",\"DialingCode\":\"+91\",\"Email\":\"\",\"PhoneNo\":\"" +
                Text("SELECT PhoneNo FROM OccGuestNonUser WHERE Id = " + J03toJ06.GuestId(tina)) + "\",\"AdultStatus\":\"2\"," +
                "\"Menus\":[{\"MenuId\":\"0\",\"MenuType\":\"No preference selected\",\"SelectedFlag\":\"1\"}]," +
                "\"Drinks\":[{\"DrinkId\":\"0\",\"DrinkType\":\"No preference selected\",\"SelectedFlag\":\"1\"}]}]}", body);
        }

        [Fact]
        public void GetCompOccDetailsAnswersTheCompanionsPlaceAtEachOccasionOfItsGuest()
        {
            // Three occasions whose ids come back in this order in OccIds. The wedding gets an
            // extra argument of 1, and the mehendi a 1900-01-01 date.
            Fixtures.CoupleEvent e = Fixtures.NewEvent(Fixtures.OccList(Fixtures.Occasion("Wedding", "2027-05-01", 1), Fixtures.Occasion("Mehendi", "1900-01-01"),
                Fixtures.Occasion("Reception", "2027-05-02")));
            int parent = Fixtures.NewGuest(e);
            // The parent answers the wedding with status 1, the mehendi with status 0 and the
            // reception with status 3, each with a companion count of 1.
            Fixtures.Invite(parent, e.OccIds[0], 1, 1);
            Fixtures.Invite(parent, e.OccIds[1], 0, 1);
            Fixtures.Invite(parent, e.OccIds[2], 3, 1);
            // The companion gets answers on the wedding, status 1, and the reception, status 5,
            // but none on the mehendi.
            int companion = Fixtures.NewCompanion(e, parent, "Tara", e.OccIds[0] + "_1|" + e.OccIds[2] + "_5");
            // Seats the companion at a wedding table named "Rose", which the response reports as
            // TableName.
            J03toJ06.Chair(e, e.OccIds[0], companion);

            // vCompId is the companion's OccGuestNonUser id with guest type 4, not its UserEvents
            // id.
            string body = Call("/GuestXMLJson/GetCompOccDetails", J03toJ06.Values("vGuestId", parent.ToString(), "vEventId", e.EventId.ToString(),
                "vCompId", J03toJ06.GuestId(companion), "vCompGuestType", "4"));
            // attending the wedding at its table; may be added to the mehendi; not invited to the reception, to which its guest may come
            Assert.Equal("{\"Occasion\":[{\"OccId\":\"" + e.OccIds[0] + "\",\"OccName\":\"Wedding\",\"AllowedCount\":\"1\",\"AddedCount\":\"1\",\"RemainingCount\":\"0\"," +
                "\"NotInvite\":\"0\",\"Waiting\":\"0\",\"Attending\":\"1\",\"NotAttending\":\"0\",\"AddToGuestLists\":\"0\",\"Removetoguestlists\":\"0\",\"GuestFlag\":\"1\"," +
                "\"TableName\":\"Rose\"},{\"OccId\":\"" + e.OccIds[2] + "\",\"OccName\":\"Reception\",\"AllowedCount\":\"1\",\"AddedCount\":\"1\",\"RemainingCount\":\"0\"," +
                "\"TableName\":\"\",\"Removetoguestlists\":\"1\",\"GuestFlag\":\"0\"},{\"OccId\":\"" + e.OccIds[1] + "\",\"OccName\":\"Mehendi\",\"AllowedCount\":\"1\"," +
                "\"AddedCount\":\"0\",\"RemainingCount\":\"1\",\"NotInvite\":\"0\",\"Waiting\":\"0\",\"Attending\":\"0\",\"NotAttending\":\"0\",\"TableName\":\"\"," +
                "\"AddToGuestLists\":\"1\",\"Removetoguestlists\":\"0\",\"GuestFlag\":\"1\"}],\"GroupId\":\"" + Fixtures.GroupId(e, 4) + "\",\"GroupName\":\"Friends\"}", body);
        }

        [Fact]
        public void GetGuestCompanionsAnswersTheUsersCompanionsAndHowManyMoreItMayBring()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // ids holds the user's account id, Tara's id and Tina's Guest_Id.
            int[] ids = J03toJ06.UserWithCompanions(e);

            // vGuestId is the user's account id, not its UserEvents id.
            string body = Call("/GuestXMLJson/GetGuestCompanions", J03toJ06.Values("vGuestId", ids[0].ToString(), "vEventId", e.EventId.ToString()));
            // Tara is in group 3, "Family", and Tina in group 4, "Friends". ShowFlag is an
            // unquoted number. Two companions of two allowed leave RemainingCount 0.
            Assert.Equal("{\"Guests\":[{\"UserId\":\"" + ids[1] + "\",\"FirstName\":\"Tara\",\"LastName\":\"Mehta\",\"GroupId\":\"" + Fixtures.GroupId(e, 3) + "\"," +
                "\"GroupName\":\"Family\",\"AdultStatus\":\"2\"},{\"UserId\":\"" + ids[2] + "\",\"FirstName\":\"Tina\",\"LastName\":\"Shah\",\"GroupId\":\"" +
                Fixtures.GroupId(e, 4) + "\",\"GroupName\":\"Friends\",\"AdultStatus\":\"2\"}],\"ShowFlag\":1,\"CompCount\":\"2\",\"RemainingCount\":\"0\"," +
                "\"GuestGroupId\":\"" + Fixtures.GroupId(e, 3) + "\",\"GuestGroup\":\"Family\"}", body);
        }

        /// <summary>
        /// Asks the endpoint of class vClass to write its XML to a new temp file named by a GUID,
        /// and expects "true" in reply. It then flattens the root's children to "name=value" joined
        /// by ';'. A child with elements of its own becomes its children's values joined by '|',
        /// for example "Guest=12|Tara|...;ShowFlag=0".
        /// </summary>
        static string CompanionsXml(string vClass, Fixtures.CoupleEvent vEvent, int vGuestId)
        {
            // A GUID file name keeps tests running side by side from writing to the same file.
            string file = Path.Combine(Path.GetTempPath(), "j03-" + Guid.NewGuid().ToString("N") + ".xml");
            Assert.Equal("true", Call("/" + vClass + "/GetGuestCompanionsXML", J03toJ06.Values("vGuestId", vGuestId.ToString(), "vEventId", vEvent.EventId.ToString(), "pFilepath", file)));
            XElement root = XDocument.Load(file).Root;
            return string.Join(";", root.Elements().Select(x => x.Name.LocalName + "=" + (x.HasElements ? string.Join("|", x.Elements().Select(y => y.Value)) : x.Value)));
        }

        // (the website's XML sends no guest type: the companions that the website added)
        [Fact]
        public void GetGuestCompanionsXmlOfTheAppWritesTheWebsitesCompanionsWithGenderAndTheShowFlag()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int[] ids = J03toJ06.UserWithCompanions(e);
            // Only Tara, added by the website, is written, with 1 and "Male" among her fields.
            // Tina, added by the app, does not appear, and ShowFlag is 0 here while the JSON list
            // above gives 1.
            Assert.Equal("Guest=" + ids[1] + "|Tara|Mehta|1|Male|" + Fixtures.GroupId(e, 3) + "|Family|2;ShowFlag=0", CompanionsXml("GuestXMLJson", e, ids[0]));
        }

        [Fact]
        public void GetGuestCompanionsXmlOfTheWebsiteWritesTheWebsitesCompanionsAndTheCounts()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int[] ids = J03toJ06.UserWithCompanions(e);
            // The website's class writes the same Guest and ShowFlag and adds the counts: 2
            // companions allowed with 1 remaining, where the JSON list reports 0 remaining.
            Assert.Equal("Guest=" + ids[1] + "|Tara|Mehta|1|Male|" + Fixtures.GroupId(e, 3) + "|Family|2;ShowFlag=0;CompCount=2;RemainingCount=1",
                CompanionsXml("GuestXMLWeb", e, ids[0]));
        }

        [Fact]
        public void GetGuestOccWiseCompListAnswersAGuestsCompanionsPerOccasionAndWhatIsLeftOfTheCoPlannersCount()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // The co-planner is a website guest with an account; its account id is used as the
            // logged-in user below.
            int planner = AddGuestTests.WebGuest(e, "Priya");
            // Invites the co-planner's UserEvents row to the wedding with status 1 and a count of
            // 5.
            Fixtures.Invite(Convert.ToInt32(Text("SELECT Id FROM UserEvents WHERE Guest_Type = 1 AND Guest_Id = " + planner + " AND Event_Id = " + e.EventId)), e.OccIds[0], 1, 5);
            NameValueCollection request = Fixtures.GuestRequest(e, "Ravi", Fixtures.NewPhone());
            // Setting the logged-in user makes the co-planner, not the host, the one who adds the
            // guest.
            request["vLUserId"] = planner.ToString();
            // Index 7 of the response is the new guest's UserEvents id.
            int guest = Convert.ToInt32(Call("/GuestXMLJson/AddGuestDetails", request).Split('"')[7]);
            // The guest attends the wedding with a companion count of 2, which is the AllowedCount
            // reported.
            Fixtures.Invite(guest, e.OccIds[0], 1, 2);
            int companion = Fixtures.NewCompanion(e, guest, "Tara", e.OccIds[0] + "_1");

            // the co-planner may bring 5 to the wedding: its guest and the guest's 2 companions leave 2
            Assert.Equal("{\"OccList\":[{\"OccId\":\"" + e.OccIds[0] + "\",\"OccName\":\"Wedding\",\"AllowedCount\":\"2\",\"AddedCount\":1,\"RemainingCount\":2," +
                "\"CompDetails\":[{\"UserId\":\"" + companion + "\",\"FirstName\":\"Tara\",\"LastName\":\"Shah\",\"CompType\":\"4\",\"InvitationStatus\":\"1\"}]}]}",
                Call("/GuestXMLJson/GetGuestOccWiseCompList", J03toJ06.Values("vGuestId", guest.ToString(), "vEventId", e.EventId.ToString(), "LUserId", planner.ToString())));
        }

        [Fact]
        public void UpdateGuestCompCountOccWiseSetsHowManyCompanionsAGuestMayBringToAnOccasion()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = Fixtures.NewGuest(e);
            // Both occasions start with a companion count of 1.
            Fixtures.Invite(guest, e.OccIds[0], 1, 1);
            Fixtures.Invite(guest, e.OccIds[1], 1, 1);
            // Changes the count on the first occasion only, to 3.
            Assert.Equal("{\"success\":\"1\",\"data\":\"\"}", Call("/GuestXMLJson/UpdateGuestCompCountOccWise", J03toJ06.Values("vGuestId", guest.ToString(),
                "vOccId", e.OccIds[0].ToString(), "vCompCount", "3", "vUserId", e.UserId.ToString(), "vEventId", e.EventId.ToString(), "vRoleId", "1")));
            // "3,1" in Occ_Id order shows the second occasion kept its count of 1.
            Assert.Equal("3,1", Text("SELECT GROUP_CONCAT(Comp_Count ORDER BY Occ_Id) FROM OccGuestMaster WHERE User_Id = " + guest));
        }

        [Fact]
        public void GetCompanionTabFlagShowsTheTabOnceTheGuestIsInvitedOtherThanMaybe()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = Fixtures.NewGuest(e);
            // The same request is sent three times while the guest's answers change in between.
            NameValueCollection request = J03toJ06.Values("vGuestId", guest.ToString(), "vEventId", e.EventId.ToString(), "vUserId", e.UserId.ToString());
            // With no answers yet the flag is 0.
            Assert.Equal("{\"success\":\"1\",\"Flag\":\"0\"}", Call("/GuestXMLJson/GetCompanionTabFlag", request));
            Fixtures.Invite(guest, e.OccIds[0], 3);
            // Statuses 3 and 5 still give flag 0; the second answer's id is kept for the update
            // below.
            int answer = Fixtures.Invite(guest, e.OccIds[1], 5);
            Assert.Equal("{\"success\":\"1\",\"Flag\":\"0\"}", Call("/GuestXMLJson/GetCompanionTabFlag", request));
            // Changing one answer to status 2 is enough to turn the flag to 1.
            Db.Scalar("UPDATE OccGuestMaster SET Guest_Status = 2 WHERE Id = " + answer);
            Assert.Equal("{\"success\":\"1\",\"Flag\":\"1\"}", Call("/GuestXMLJson/GetCompanionTabFlag", request));
        }
    }

    // J04: guests, companions and host companions imported from the phone's contacts
    public class ImportContactsTests
    {
        /// <summary>
        /// Gives this class's tests the shared database reader under a short name.
        /// </summary>
        static string Text(string vSql) { return J03toJ06.Text(vSql); }

        /// <summary>
        /// Gives this class's tests the shared endpoint caller under a short name.
        /// </summary>
        static string Call(string vPath, NameValueCollection vValues) { return J03toJ06.Call(vPath, vValues); }

        // A phone contact as the app sends it (guest type 4, role 4, one companion allowed; group: the event's group, "1" its hosts)
        static string Contact(string vFirstName, string vContactNo, string vEmail = "", string vGroup = "0", int vParentId = 0)
        {
            // Builds the contact's JSON by plain concatenation, so the values are written into it
            // exactly as given. The last name is always "Das".
            return "{\"FirstName\":\"" + vFirstName + "\",\"LastName\":\"Das\",\"email\":\"" + vEmail + "\",\"contactNo\":\"" + vContactNo + "\",\"address\":\"\"," +
                   "\"gender\":\"1\",\"group\":\"" + vGroup + "\",\"roleId\":\"4\",\"menu\":\"0\",\"guestTypeId\":\"4\",\"parentId\":\"" + vParentId + "\"," +
                   "\"dob\":\"1990-01-01\",\"compCount\":\"1\",\"adultStatus\":\"2\"}";
        }

        static NameValueCollection Import(Fixtures.CoupleEvent vEvent, string vOccIds, params string[] vContacts)
        {
            // The contacts go as one JSON array in vUserList. vOccIds lists "occasion_status"
            // pairs, and vCompFlag is always 0.
            return J03toJ06.Values("vUserList", "[" + string.Join(",", vContacts) + "]", "vUserId", vEvent.UserId.ToString(), "vEventId", vEvent.EventId.ToString(),
                "vOccIds", vOccIds, "vCompFlag", "0");
        }

        // "first name:dialing code:phone:group" of the event's people without an account, by phone
        static string People(Fixtures.CoupleEvent vEvent, params string[] vPhones)
        {
            // Rows come in UserEvents id order, which is the order the import made them; a phone
            // matching nobody yields "". An empty group, as for host companions, would drop its
            // separator, because CONCAT_WS skips NULLs.
            return Text("SELECT GROUP_CONCAT(CONCAT_WS(':', n.FirstName, n.Dialing_Code, n.PhoneNo, ue.Guest_Group_Id) ORDER BY ue.Id) FROM UserEvents ue " +
                "JOIN OccGuestNonUser n ON n.Id = ue.Guest_Id WHERE ue.Guest_Type IN (3, 4) AND ue.Event_Id = " + vEvent.EventId + " AND n.PhoneNo IN ('" +
                string.Join("','", vPhones) + "')");
        }

        [Fact]
        public void ImportContactUserAddsEachContactAsAGuestWithTheDialingCodeOfItsNumber()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // c is a new phone with its first three characters cut off, used below after a longer
            // country prefix.
            string a = Fixtures.NewPhone(), b = Fixtures.NewPhone(), c = Fixtures.NewPhone().Substring(3), d = Fixtures.NewPhone();
            string friends = Fixtures.GroupId(e, 4).ToString();
            // Four number formats are sent: "0091" before a, "+44 " with a space before b, "+1242"
            // before c, and a single leading "0" before d. Anu's group is "1".
            string body = Call("/GuestXMLJson/ImportContactUser", Import(e, "", Contact("Mina", "0091" + a, "", friends), Contact("Lata", "+44 " + b, "", friends),
                Contact("Joy", "+1242" + c, "", friends), Contact("Anu", "0" + d, "", "1")));

            // StringData 0 and empty data mean that no contact was refused as known.
            Assert.Equal("{\"success\":\"1\",\"data\":\"\",\"StringData\":\"0\"}", body);
            // The prefix is split off into the dialing code: "0091" gives +91, "+44 " gives +44,
            // "+1242" gives "+1-242", and a lone leading 0 gives +91. Only the bare digits stay as
            // the phone. Group "1" becomes the event's group 1.
            Assert.Equal("Mina:+91:" + a + ":" + friends + ",Lata:+44:" + b + ":" + friends + ",Joy:+1-242:" + c + ":" + friends + ",Anu:+91:" + d + ":" + Fixtures.GroupId(e, 1),
                People(e, a, b, c, d));
        }

        [Fact]
        public void ImportContactUserListsTheContactsWhosePhoneOrEmailTheEventHas()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            string phone = Fixtures.NewPhone(), email = "mina" + phone + "@mail.test", other = Fixtures.NewPhone();
            // Mina is first imported with both a phone and an email.
            Call("/GuestXMLJson/ImportContactUser", Import(e, "", Contact("Mina", phone, email)));

            // A contact known by phone is listed with its name in UserName and an empty Email. One
            // known by email is listed with an empty UserName and its name in the Email field.
            // Lata, unknown, is not listed, and any refusal gives success 0 with StringData 1.
            Assert.Equal("{\"success\":\"0\",\"data\":[{\"UserName\":\"Mina Das\",\"Email\":\"\"},{\"UserName\":\"\",\"Email\":\"Meena Das\"}],\"StringData\":\"1\"}",
                Call("/GuestXMLJson/ImportContactUser", Import(e, "", Contact("Mina", phone), Contact("Meena", other, email), Contact("Lata", Fixtures.NewPhone()))));
            // Meena, refused on the email, was not added under her new phone.
            Assert.Equal("", People(e, other));
        }

        [Fact]
        public void ImportCompContactUserAddsTheContactsAsCompanionsOfTheirGuestsAndListsTheKnownOnes()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int parent = Fixtures.NewGuest(e);
            // The parent attends the first occasion with a count of 2; its answer id is what the
            // companions' answers hang on.
            int answer = Fixtures.Invite(parent, e.OccIds[0], 1, 2);
            string a = Fixtures.NewPhone(), b = Fixtures.NewPhone(), friends = Fixtures.GroupId(e, 4).ToString();

            // Each contact's parentId is the parent's UserEvents id, and both are put on the first
            // occasion with status 0. Lata's number has a leading "0".
            string body = Call("/GuestXMLJson/ImportCompContactUser", Import(e, e.OccIds[0] + "_0", Contact("Mina", a, "", friends, parent), Contact("Lata", "0" + b, "", friends, parent)));
            Assert.Equal("{\"success\":\"1\",\"data\":\"\",\"StringData\":\"0\"}", body);
            Assert.Equal("Mina:+91:" + a + ":" + friends + ",Lata:+91:" + b + ":" + friends, People(e, a, b));
            // Two companion links were made with Guest_Type 3 and Comp_Type 4 under the parent's
            // Guest_Id.
            Assert.Equal("2", Text("SELECT COUNT(*) FROM UserCompMaster WHERE Guest_Type = 3 AND Comp_Type = 4 AND User_Id = " + J03toJ06.GuestId(parent)));
            // Both companions got a status 0 answer on the first occasion hanging on the parent's
            // answer.
            Assert.Equal("2", Text("SELECT COUNT(*) FROM OccGuestMaster WHERE Guest_Status = 0 AND Occ_Id = " + e.OccIds[0] + " AND Parent_Id = " + answer));

            // Importing Mina again by phone is refused, and she is listed as a known contact.
            Assert.Equal("{\"success\":\"0\",\"data\":[{\"UserName\":\"Mina Das\",\"Email\":\"\"}],\"StringData\":\"1\"}",
                Call("/GuestXMLJson/ImportCompContactUser", Import(e, "", Contact("Mina", a, "", friends, parent))));
        }

        [Fact]
        public void ImportHostCompAddsTheContactsAsTheHostsCompanionsAndPassesOverAContactWithoutParent()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            string a = Fixtures.NewPhone(), b = Fixtures.NewPhone();
            // Both contacts name parent 1 and group "0"; Mina's number carries "+91".
            Assert.Equal("{\"success\":\"1\",\"data\":\"\",\"StringData\":\"0\"}",
                Call("/GuestXMLJson/ImportHostComp", Import(e, "", Contact("Mina", "+91" + a, "", "0", 1), Contact("Lata", b, "lata@mail.test", "0", 1))));
            // The host's companion links use Guest_Type 1. Mina's empty email still leaves a
            // trailing ':', because an empty string, unlike NULL, is kept by CONCAT_WS.
            Assert.Equal("Mina:+91:" + a + ":,Lata:+91:" + b + ":lata@mail.test", Text("SELECT GROUP_CONCAT(CONCAT_WS(':', n.FirstName, n.Dialing_Code, n.PhoneNo, n.Email) " +
                "ORDER BY n.Id) FROM UserCompMaster m JOIN OccGuestNonUser n ON n.Id = m.Comp_Id WHERE m.Guest_Type = 1 AND m.User_Id = " + e.UserId));

            // ImportHostComp adds only contacts that name a parent and passes over another; a number whose code is not known keeps its digits
            string joy = Fixtures.NewPhone(), kala = Fixtures.NewPhone();
            // Joy has parentId 0 and Kala has parentId 1 with a "+28" prefix.
            Assert.Equal("{\"success\":\"1\",\"data\":\"\",\"StringData\":\"0\"}",
                Call("/GuestXMLJson/ImportHostComp", Import(e, "", Contact("Joy", joy), Contact("Kala", "+28" + kala, "", "0", 1))));
            // Only Kala's row exists. Her code is empty and her phone keeps "28" in front of the
            // digits, whereas a "+91" prefix is split off.
            Assert.Equal("Kala::28" + kala, Text("SELECT GROUP_CONCAT(CONCAT_WS(':', n.FirstName, n.Dialing_Code, n.PhoneNo)) FROM OccGuestNonUser n WHERE n.PhoneNo IN ('" + joy + "', '28" + kala + "')"));
        }
    }

    // J05: edit a guest or user, mark a favourite, check the bride's and groom's details
    public class EditGuestTests
    {
        /// <summary>
        /// Gives this class's tests the shared database reader under a short name.
        /// </summary>
        static string Text(string vSql) { return J03toJ06.Text(vSql); }

        /// <summary>
        /// Gives this class's tests the shared endpoint caller under a short name.
        /// </summary>
        static string Call(string vPath, NameValueCollection vValues) { return J03toJ06.Call(vPath, vValues); }

        static string UserEventsId(Fixtures.CoupleEvent vEvent, int vUserId)
        {
            // Returns the UserEvents id, as text, of an account holder (Guest_Type 1) in the
            // event.
            return Text("SELECT Id FROM UserEvents WHERE Guest_Type = 1 AND Guest_Id = " + vUserId + " AND Event_Id = " + vEvent.EventId);
        }

        [Fact]
        public void UpdateGuestDetailsChangesTheUserAndTakesItWithItsCompanionsOffAnOccasionOrOntoOne()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // Anil is a website guest with an account, made with the argument 2.
            int guest = AddGuestTests.WebGuest(e, "Anil", 2);
            // Tara is stored as Anil's companion in group 3, and her id is read from index 7 of
            // the response.
            string body = Call("/GuestXMLJson/StoreGuestDetails", AddGuestTests.DetailsRequest(e, e.AccountId, Fixtures.GroupId(e, 3), "Tara", Fixtures.NewPhone(), "", guest));
            int companion = Convert.ToInt32(body.Split('"')[7]);
            // Seats Anil at a table on the first occasion, so the update must free the chair.
            int chair = J03toJ06.Chair(e, e.OccIds[0], guest);
            // Gives Anil menu 2 and drink 4, and invalidates both people's answers on the second
            // occasion so that the update has to put them back.
            Db.Scalar("INSERT INTO GuestOccMenu (User_Id, MenuId) VALUES (" + guest + ", 2); INSERT INTO GuestOccDrink (User_Id, DrinkId) VALUES (" + guest + ", 4); " +
                      "UPDATE OccGuestMaster SET Valid_Entry = 0 WHERE Occ_Id = " + e.OccIds[1] + " AND User_Id IN (" + guest + ", " + companion + ")");
            string phone = Fixtures.NewPhone();

            // vEventIds takes the first occasion off with "_0" and puts the second on with "_1".
            // vCompCount 3 and vAdultStatus 3 go to different tables.
            body = Call("/GuestXMLJson/UpdateGuestDetails", J03toJ06.Values("vUserId", guest.ToString(), "vFirstName", "Anand", "vLastName", "Joshi", "vAddress", "Pune",
                "vContactNo", phone, "vEmail", "anand@mail.test", "vGender", "1", "vGroup", "0", "vInvitationStatus", "1", "vGuestStatus", "0", "vUpdatedBy", e.UserId.ToString(),
                "vDOB", "1988-02-03", "vCompCount", "3", "vEventIds", e.OccIds[0] + "_0|" + e.OccIds[1] + "_1", "vEventId", e.EventId.ToString(), "vAdultStatus", "3"));
            Assert.Equal("{\"success\":\"1\",\"data\":\"\"}", body);
            // Name, address, phone, email, gender, invitation status, birth date, adult status and
            // UpdatedBy land on UserMaster. The companion count lands on the event row as
            // Companion_Count.
            Assert.Equal("Anand|Joshi|Pune|" + phone + "|anand@mail.test|1|1|1988-02-03|3|" + e.UserId + "|3", Text("SELECT CONCAT_WS('|', u.FirstName, u.LastName, " +
                "u.User_Address, u.PhoneNumber, u.UserEmail, u.GenderId, u.Invitation_Status, u.DOB, u.Adult_Status, u.UpdatedBy, ue.Companion_Count) FROM UserMaster u " +
                "JOIN UserEvents ue ON ue.Guest_Id = u.Id AND ue.Guest_Type = 1 WHERE u.Id = " + guest + " AND ue.Event_Id = " + e.EventId));
            // off the wedding (with its chair, menu and drink) and onto the mehendi, with its companion
            Assert.Equal(e.OccIds[1] + ":0:0", J03toJ06.Answers(guest));
            // The companion follows its guest onto the second occasion. Both new answers have
            // status 0 and parent 0, although their list entry ends in 1.
            Assert.Equal(e.OccIds[1] + ":0:0", J03toJ06.Answers(companion));
            // The chair on the first occasion is freed by setting its Guest_Id to 0, not by
            // deleting the row.
            Assert.Equal("0", Text("SELECT Guest_Id FROM TableChairs WHERE Id = " + chair));
            // Both of Anil's choices are gone, leaving only the separator.
            Assert.Equal("|", J03toJ06.Choices(guest));
        }

        [Fact]
        public void UpdateEventGuestChangesTheUserAsTheEventKnowsIt()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = AddGuestTests.WebGuest(e, "Anil", 2);
            // Keeps the account's email so the first update can be shown to leave it alone.
            string email = Text("SELECT UserEmail FROM UserMaster WHERE Id = " + guest);
            // vEventIds is empty, so no occasion changes; the first call sends an empty email.
            NameValueCollection request = J03toJ06.Values("vUserId", guest.ToString(), "vEventId", e.EventId.ToString(), "vFirstName", "Anand", "vLastName", "Joshi",
                "vUserAddress", "Pune", "vGenderId", "2", "vAdultStatus", "3", "vUpdatedBy", e.UserId.ToString(), "vGroup", "0", "vInvitationStatus", "1", "vGuestStatus", "0",
                "vCompCount", "1", "vEventIds", "", "vDialingCode", "+44", "vEmail", "");

            Assert.Equal("{\"success\":\"1\",\"data\":\"\"}", Call("/GuestXMLJson/UpdateEventGuest", request));
            // Names, address, gender, adult status, dialing code and UpdatedBy land on the
            // per-event EventGuest row. Invitation status stays on UserMaster and the count on
            // UserEvents. The unchanged email shows that an empty vEmail leaves the account's
            // email as it was.
            Assert.Equal("Anand|Joshi|Pune|2|3|+44|" + e.UserId + "|1|1|" + email, Text("SELECT CONCAT_WS('|', g.FirstName, g.LastName, g.User_Address, g.GenderId, g.Adult_Status, " +
                "g.Dialing_Code, g.UpdatedBy, u.Invitation_Status, ue.Companion_Count, u.UserEmail) FROM EventGuest g JOIN UserMaster u ON u.Id = g.User_Id " +
                "JOIN UserEvents ue ON ue.Guest_Id = u.Id AND ue.Guest_Type = 1 AND ue.Event_Id = g.Event_Id WHERE g.User_Id = " + guest + " AND g.Event_Id = " + e.EventId));
            // Only a non-empty email reaches UserMaster.
            request["vEmail"] = "anand@mail.test";
            Call("/GuestXMLJson/UpdateEventGuest", request);
            Assert.Equal("anand@mail.test", Text("SELECT UserEmail FROM UserMaster WHERE Id = " + guest));
        }

        /// <summary>
        /// Every call sends the same name "Ravi Verma", dialing code +44, phone 7700900123 and
        /// group 3, with the event's account as UpdatedBy. Only the guest, adult status, email,
        /// food, drink and lock flag vary, defaulting to food 2, drink 4 and lock 0.
        /// </summary>
        static NameValueCollection DetailsRequest(Fixtures.CoupleEvent vEvent, int vGuestId, int vAdultStatus, string vEmail, int vFood = 2, int vDrink = 4, int vLock = 0)
        {
            return J03toJ06.Values("vEUserId", vGuestId.ToString(), "vEventId", vEvent.EventId.ToString(), "vFirstName", "Ravi", "vLastName", "Verma",
                "vAdultStatus", vAdultStatus.ToString(), "vUpdatedBy", vEvent.AccountId.ToString(), "vGroup", Fixtures.GroupId(vEvent, 3).ToString(), "vDialingCode", "+44",
                "vEmail", vEmail, "vPhoneNo", "7700900123", "vFoodPref", vFood.ToString(), "vDrinkPref", vDrink.ToString(), "vLockFlag", vLock.ToString());
        }

        [Fact]
        public void UpdateEventGuestDetailsChangesAGuestWithoutAccountItsChoicesAndItsCompanionsGroup()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = Fixtures.NewGuest(e);
            // The companion is added so the group change can be seen to reach it too.
            int companion = Fixtures.NewCompanion(e, guest);

            // vEUserId here is the guest's UserEvents id.
            Assert.Equal("{\"success\":\"1\",\"data\":\"\"}", Call("/GuestXMLJson/UpdateEventGuestDetails", DetailsRequest(e, guest, 2, "ravi@mail.test")));
            // A guest without an account has its details written to its OccGuestNonUser row.
            Assert.Equal("Ravi|Verma|2|+44|7700900123|ravi@mail.test|" + e.AccountId, Text("SELECT CONCAT_WS('|', n.FirstName, n.LastName, n.Adult_Status, n.Dialing_Code, " +
                "n.PhoneNo, n.Email, n.UpdatedBy) FROM UserEvents ue JOIN OccGuestNonUser n ON n.Id = ue.Guest_Id WHERE ue.Id = " + guest));
            // Food 2 and drink 4 from the request become the guest's menu and drink.
            Assert.Equal("2|4", J03toJ06.Choices(guest));
            string family = Fixtures.GroupId(e, 3).ToString();
            // The companion is moved into group 3 along with its guest.
            Assert.Equal(family + "," + family, Text("SELECT GROUP_CONCAT(Guest_Group_Id ORDER BY Id) FROM UserEvents WHERE Id IN (" + guest + ", " + companion + ")"));
        }

        [Fact]
        public void UpdateEventGuestDetailsRefusesAnotherUsersEmailAndKeepsTheChoicesThatTheAdultStatusAllows()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = Fixtures.NewGuest(e);
            // (the check compares the guest's id with users' ids: take a user whose id differs)
            int owner = Fixtures.NewUser();
            // Draws one more user if the ids match, since the check compares ids and an equal id
            // would hide the refusal.
            if (owner.ToString() == J03toJ06.GuestId(guest))
            {
                owner = Fixtures.NewUser();
            }
            // Gives the other user an email that the guest then tries to take.
            Db.Scalar("UPDATE UserMaster SET UserEmail = 'owner" + owner + "@mail.test' WHERE Id = " + owner);
            Assert.Equal("{\"success\":\"0\",\"data\":\"Email is already exists\"}", Call("/GuestXMLJson/UpdateEventGuestDetails",
                DetailsRequest(e, guest, 2, "owner" + owner + "@mail.test")));

            // a teen has a menu but no drink, a child neither; a locked occasion keeps the menu
            // (each removes only the choice it names)
            Call("/GuestXMLJson/UpdateEventGuestDetails", DetailsRequest(e, guest, 2, ""));
            // With adult status 3 and food 1 the menu becomes 1 and the drink is dropped, giving
            // "1|".
            Call("/GuestXMLJson/UpdateEventGuestDetails", DetailsRequest(e, guest, 3, "", 1));
            Assert.Equal("1|", J03toJ06.Choices(guest));
            // With lock 1 the food 2 and drink 4 of a status 2 request leave "1|" unchanged.
            Call("/GuestXMLJson/UpdateEventGuestDetails", DetailsRequest(e, guest, 2, "", 2, 4, 1));
            Assert.Equal("1|", J03toJ06.Choices(guest));
            // With adult status 1 both choices go, leaving "|".
            Call("/GuestXMLJson/UpdateEventGuestDetails", DetailsRequest(e, guest, 1, "", 1));
            Assert.Equal("|", J03toJ06.Choices(guest));

            // a guest with an account has its account's details changed
            int user = AddGuestTests.WebGuest(e);
            // Passes the account holder's UserEvents id, found through its Guest_Type 1 row.
            Call("/GuestXMLJson/UpdateEventGuestDetails", DetailsRequest(e, Convert.ToInt32(UserEventsId(e, user)), 2, ""));
            // The account's names and adult status change, and the event row takes group 3.
            Assert.Equal("Ravi|Verma|2|" + Fixtures.GroupId(e, 3), Text("SELECT CONCAT_WS('|', u.FirstName, u.LastName, u.Adult_Status, ue.Guest_Group_Id) FROM UserMaster u " +
                "JOIN UserEvents ue ON ue.Guest_Id = u.Id AND ue.Guest_Type = 1 WHERE u.Id = " + user + " AND ue.Event_Id = " + e.EventId));
        }

        static NameValueCollection UserRequest(int vUserId, string vEmail, string vPhone)
        {
            // Always sends the name "Asha Menon", dialing code +91 and adult status 3; only the
            // email and phone vary.
            return J03toJ06.Values("vUserId", vUserId.ToString(), "vFirstName", "Asha", "vLastName", "Menon", "vEmail", vEmail, "vContactNo", vPhone,
                "vDialingCode", "+91", "vAdultStatus", "3");
        }

        [Fact]
        public void UpdateUserDetailsChangesTheUsersAccount()
        {
            int user = Fixtures.NewUser();
            string phone = Fixtures.NewPhone();
            // A new user with unused email and phone is accepted.
            Assert.Equal("{\"success\":\"1\",\"data\":\"\"}", Call("/GuestXMLJson/UpdateUserDetails", UserRequest(user, "asha" + phone + "@mail.test", phone)));
            // All six fields are written to the user's own UserMaster row.
            Assert.Equal("Asha|Menon|3|asha" + phone + "@mail.test|" + phone + "|+91", Text("SELECT CONCAT_WS('|', FirstName, LastName, Adult_Status, UserEmail, PhoneNumber, " +
                "Dialing_Code) FROM UserMaster WHERE Id = " + user));
        }

        [Fact]
        public void UpdateUserDetailsRefusesAnotherUsersEmailOrPhone()
        {
            int user = Fixtures.NewUser(), other = Fixtures.NewUser();
            // The other user's stored phone is the one the second call tries to take.
            string email = "other" + other + "@mail.test", phone = Text("SELECT PhoneNumber FROM UserMaster WHERE Id = " + other);
            Db.Scalar("UPDATE UserMaster SET UserEmail = '" + email + "' WHERE Id = " + other);
            // The email clash is reported with an empty phone sent.
            Assert.Equal("{\"success\":\"0\",\"data\":\"Email is already exists\"}", Call("/GuestXMLJson/UpdateUserDetails", UserRequest(user, email, "")));
            // The phone clash is reported with an empty email sent.
            Assert.Equal("{\"success\":\"0\",\"data\":\"Mobile is already exists\"}", Call("/GuestXMLJson/UpdateUserDetails", UserRequest(user, "", phone)));
            // The last name is still "Rao" and the email still empty, so neither refused call
            // wrote anything.
            Assert.Equal("Asha|Rao|", Text("SELECT CONCAT_WS('|', FirstName, LastName, UserEmail) FROM UserMaster WHERE Id = " + user));
        }

        [Fact]
        public void UpdateFavGuestFlagMarksAndUnmarksAFavourite()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = Fixtures.NewGuest(e);
            // This endpoint's form names start with 'j'; jGuestId is the UserEvents id.
            NameValueCollection request = J03toJ06.Values("jGuestId", guest.ToString(), "jStatus", "1", "jEventId", e.EventId.ToString());
            Assert.Equal("{\"success\":\"1\",\"data\":\"\"}", Call("/GuestXMLJson/UpdateFavGuestFlag", request));
            // The flag lives on the guest's event row.
            Assert.Equal("1", Text("SELECT FavoriteFlag FROM UserEvents WHERE Id = " + guest));
            request["jStatus"] = "0";
            // Sending 0 clears the flag again.
            Call("/GuestXMLJson/UpdateFavGuestFlag", request);
            Assert.Equal("0", Text("SELECT FavoriteFlag FROM UserEvents WHERE Id = " + guest));
        }

        /// <summary>
        /// Builds the expected JSON of a person without an account in the event, reading the phone
        /// from its OccGuestNonUser row. Address and email are expected empty, adult status 2 and
        /// dialing code +91.
        /// </summary>
        static string Person(int vUserEventsId, string vFirstName, string vLastName)
        {
            // The person is identified by the UserEvents id passed in.
            return "{\"UserId\":\"" + vUserEventsId + "\",\"FirstName\":\"" + vFirstName + "\",\"LastName\":\"" + vLastName + "\",\"Address\":\"\",\"ContactNo\":\"" +
                   Text("SELECT n.PhoneNo FROM UserEvents ue JOIN OccGuestNonUser n ON n.Id = ue.Guest_Id WHERE ue.Id = " + vUserEventsId) +
                   "\",\"Email\":\"\",\"AdultStatus\":\"2\",\"DialingCode\":\"+91\"}";
        }

        [Fact]
        public void CheckBrideGroomDetailsAnswersTheCoupleTheCurrencyAndTheCountries()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // An empty phone with guest type 4 asks for the couple as the event has them.
            NameValueCollection request = J03toJ06.Values("vEventId", e.EventId.ToString(), "vContactNo", "", "vGuestTypeId", "4");
            string body = Call("/GuestXMLJson/CheckBrideGroomDetails", request);
            // Only the start is compared, because the country list goes on after its first entry.
            Assert.StartsWith("{\"Success\":\"1\",\"Symbol\":\"₹\",\"CurrencyCode\":\"INR\",\"CountryId\":\"1\",\"Bride\":[" + Person(e.BrideId, "Simran", "Kaur") + "]," +
                "\"Groom\":[" + Person(e.GroomId, "Raj", "Kumar") + "],\"Country\":[{\"CountryId\":\"1\",\"CountryName\":\"India\",\"CountryCode\":\"+91\",\"CurrencySymbol\":\"₹\"},", body);

            // the groom to be is the person with the phone number given: nobody has it
            request["vGuestTypeId"] = "2";
            // With guest type 2 the given phone picks the groom; a new phone matches nobody.
            request["vContactNo"] = Fixtures.NewPhone();
            // No match gives Success 0 and an empty Groom, while Bride still comes back.
            Assert.StartsWith("{\"Success\":\"0\",\"Symbol\":\"₹\",\"CurrencyCode\":\"INR\",\"CountryId\":\"1\",\"Bride\":[" + Person(e.BrideId, "Simran", "Kaur") + "],\"Groom\":[],",
                Call("/GuestXMLJson/CheckBrideGroomDetails", request));
            // Vikram becomes a guest whose phone the next request uses; his last name comes out as
            // "Shah".
            int guest = Fixtures.NewGuest(e, "Vikram");
            // The phone is read from the guest's OccGuestNonUser row.
            request["vContactNo"] = Text("SELECT n.PhoneNo FROM UserEvents ue JOIN OccGuestNonUser n ON n.Id = ue.Guest_Id WHERE ue.Id = " + guest);
            // The person owning that phone is returned as the groom.
            Assert.Contains("\"Groom\":[" + Person(guest, "Vikram", "Shah") + "]", Call("/GuestXMLJson/CheckBrideGroomDetails", request));
        }
    }

    // J06: delete a guest with what hangs on it, and several at once
    public class DeleteGuestTests
    {
        /// <summary>
        /// Gives this class's tests the shared database reader under a short name.
        /// </summary>
        static string Text(string vSql) { return J03toJ06.Text(vSql); }

        /// <summary>
        /// Gives this class's tests the shared endpoint caller under a short name.
        /// </summary>
        static string Call(string vPath, NameValueCollection vValues) { return J03toJ06.Call(vPath, vValues); }

        [Fact]
        public void DeleteGuestTakesACompanionOffAnOccasionAndOutOfTheEventWithItsLast()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int parent = Fixtures.NewGuest(e);
            // The parent attends both occasions with a count of 1 each; the second answer's id is
            // checked below.
            Fixtures.Invite(parent, e.OccIds[0], 1, 1);
            int answer = Fixtures.Invite(parent, e.OccIds[1], 1, 1);
            // The companion attends both occasions with status 1.
            int companion = Fixtures.NewCompanion(e, parent, "Tara", e.OccIds[0] + "_1|" + e.OccIds[1] + "_1");
            // Seats the companion at a table on the first occasion, so the deletion must free the
            // chair.
            int chair = J03toJ06.Chair(e, e.OccIds[0], companion);
            // vGuestId and vParentId are UserEvents ids, and vOccId names the one occasion to
            // leave.
            NameValueCollection request = J03toJ06.Values("vGuestId", companion.ToString(), "vParentId", parent.ToString(), "vOccId", e.OccIds[0].ToString(),
                "vEventId", e.EventId.ToString(), "vRoleId", "1", "vLUserId", e.UserId.ToString());

            // The first deletion takes the companion off the first occasion only.
            Assert.Equal("{\"success\":\"1\",\"data\":\"\"}", Call("/GuestXMLJson/DeleteGuest", request));
            // Only the second occasion's answer is still valid, hanging on the parent's answer.
            Assert.Equal(e.OccIds[1] + ":1:" + answer, J03toJ06.Answers(companion));
            // The invalidated answer records the host as UpdatedBy.
            Assert.Equal(e.UserId.ToString(), Text("SELECT UpdatedBy FROM OccGuestMaster WHERE Occ_Id = " + e.OccIds[0] + " AND User_Id = " + companion));
            // The chair is freed to 0 while the companion's event row stays valid, because it
            // still has an occasion.
            Assert.Equal("0|1", Text("SELECT CONCAT_WS('|', (SELECT Guest_Id FROM TableChairs WHERE Id = " + chair + "), Valid_Entry) FROM UserEvents WHERE Id = " + companion));
            // The companion's choices are cleared by the first deletion.
            Assert.Equal("|", J03toJ06.Choices(companion));

            // Deleting the companion's last occasion also takes it out of the event.
            request["vOccId"] = e.OccIds[1].ToString();
            Call("/GuestXMLJson/DeleteGuest", request);
            // No valid answer is left, so Answers gives "".
            Assert.Equal("", J03toJ06.Answers(companion));
            // The event row is now invalid and records who deleted it.
            Assert.Equal("0|" + e.UserId, Text("SELECT CONCAT_WS('|', Valid_Entry, UpdatedBy) FROM UserEvents WHERE Id = " + companion));
        }

        [Fact]
        public void DeleteBulkGuestDeletesGuestsWithTheirAnswersAndChairsLeavesTheirCompanionsOnTheirOwnAndNamesTheCouple()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            NameValueCollection request = Fixtures.GuestRequest(e, "Ravi", Fixtures.NewPhone());
            // Guest type 1 makes this guest one whose companions are kept after it goes.
            request["vGuestTypeId"] = "1";
            // Index 7 of the response is the new guest's UserEvents id.
            int guest = Convert.ToInt32(Call("/GuestXMLJson/AddGuestDetails", request).Split('"')[7]);
            Fixtures.Invite(guest, e.OccIds[0], 1, 1);
            // The companion attends the first occasion under the guest.
            int companion = Fixtures.NewCompanion(e, guest, "Tara", e.OccIds[0] + "_1");
            // Seats the guest at a table on the first occasion.
            int chair = J03toJ06.Chair(e, e.OccIds[0], guest);

            // vGuestIds lists "UserEvents id_Guest_Id" pairs joined by '|'. The groom is sent with
            // 0 as its second part.
            string body = Call("/GuestXMLJson/DeleteBulkGuest", J03toJ06.Values("vGuestIds", guest + "_" + J03toJ06.GuestId(guest) + "|" + e.GroomId + "_0",
                "vEventId", e.EventId.ToString(), "vCretedBy", e.UserId.ToString()));
            // The data names the groom, "Raj Kumar", the couple member who was sent but not
            // deleted.
            Assert.Equal("{\"success\":\"1\",\"data\":\"Raj Kumar\"}", body);
            // The guest's event row is invalid and records the deleter. Its chair is 0, and its
            // valid-answer list is '', which ends the string in '|'.
            Assert.Equal("0|" + e.UserId + "|0|", Text("SELECT CONCAT_WS('|', ue.Valid_Entry, ue.UpdatedBy, (SELECT Guest_Id FROM TableChairs WHERE Id = " + chair + "), " +
                "(SELECT IFNULL(GROUP_CONCAT(Id), '') FROM OccGuestMaster WHERE Valid_Entry = 1 AND User_Id = ue.Id)) FROM UserEvents ue WHERE ue.Id = " + guest));
            // the companion stays, as a guest of its own with its own answer
            Assert.Equal("3|1|" + e.OccIds[0] + ":1:0", Text("SELECT CONCAT_WS('|', Guest_Type, Valid_Entry) FROM UserEvents WHERE Id = " + companion) + "|" + J03toJ06.Answers(companion));
            // The groom's event row is still valid.
            Assert.Equal("1", Text("SELECT Valid_Entry FROM UserEvents WHERE Id = " + e.GroomId));
        }
    }
}
