/*
 * Covers a guest's view of occasions with the guest's answer and its push (J11), menu and drink
 * choices (J12), and per-occasion counts and locking (J13). J11toJ13.NewScene builds one fresh
 * scene per test, and helpers such as AnilAndTara, AppUser and Choose add people and choices on
 * top of it. Endpoints are reached through Json or Web, which turn alternating names and values
 * into a form. Results are compared whole, through Pick on JSON paths, or through Xml and Flat on
 * a written file. Answers and Choices read the stored rows back as short strings, and push and
 * mail side effects are read through StandIn.Received and the smtp.log in StandIn.RunFolder.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Backend.Tests
{
    // Shared setup of J11 to J13
    static class J11toJ13
    {
        /// <summary>
        /// The reply of a call that succeeded with nothing to return; tests compare whole bodies
        /// against it.
        /// </summary>
        public const string Done = "{\"success\":\"1\",\"data\":\"\"}";

        // A couple's event with an undated mehendi and a wedding on 21 May 2027 at Lake Hall; the wedding offers menus 1 and 2
        // (2 the default) and drinks 3 and 4, and a dress code for men (Suit) and women (Saree). Ravi (a guest without account in
        // Friends, added by the event's maker) is invited to the wedding only, attends it and sits at table Rose.
        public class Scene
        {
            public Fixtures.CoupleEvent E;
            /// <summary>
            /// Ids of the two occasions, of Ravi's user-events entry and of the table Rose.
            /// </summary>
            public int Mehendi, Wedding, Ravi, Table;
        }

        public static Scene NewScene()
        {
            Scene s = new Scene();
            s.E = Fixtures.NewEvent(Fixtures.OccList(Fixtures.Occasion("Mehendi", "1900-01-01"), Fixtures.Occasion("Wedding", "2027-05-21", 1, "Lake Hall", "2 Lake Road")));
            // Occasions keep the order given to OccList, so index 0 is the mehendi and index 1 the
            // wedding.
            s.Mehendi = s.E.OccIds[0];
            s.Wedding = s.E.OccIds[1];
            // A new phone number inside the e-mail keeps each run's address unique, so Ravi's
            // message can be found in the shared mail log.
            s.Ravi = Fixtures.NewGuest(s.E, "Ravi", "ravi" + Fixtures.NewPhone() + "@mail.test");
            // The fourth argument is what the companion test reads back as AllowedCount 1 at the
            // wedding.
            Fixtures.Invite(s.Ravi, s.Wedding, 1, 1);
            s.Table = Fixtures.NewTable(s.E, s.Wedding, "Rose", s.Ravi);
            // Menu 2 is stored with IsDefault 1, the default that GetOccMenuDrinkUserCountNew
            // applies; no drink is marked as default.
            Db.Scalar("INSERT INTO OccMenu (Occasion_Id, MenuId, IsDefault) VALUES (" + s.Wedding + ", 1, 0), (" + s.Wedding + ", 2, 1); " +
                "INSERT INTO OccDrink (Occasion_Id, DrinkId) VALUES (" + s.Wedding + ", 3), (" + s.Wedding + ", 4); " +
                "INSERT INTO OccDressCode (Occasion_Id, DressCode_Id) VALUES (" + s.Wedding + ", 1), (" + s.Wedding + ", 4)");
            return s;
        }

        // A menu and drink choice stored under vId (0: none) in place of the earlier ones
        public static void Choose(int vId, int vMenuId, int vDrinkId)
        {
            // Earlier rows are kept but set to Valid_Entry 0 before the new pair is inserted, so
            // readers that filter on Valid_Entry see only the latest choice. vId is used with user
            // ids, user-events ids and account ids alike, and the new rows carry no occasion id.
            Db.Scalar("UPDATE GuestOccMenu SET Valid_Entry = 0 WHERE User_Id = " + vId + "; UPDATE GuestOccDrink SET Valid_Entry = 0 WHERE User_Id = " + vId +
                "; INSERT INTO GuestOccMenu (User_Id, MenuId) VALUES (" + vId + ", " + vMenuId + "); INSERT INTO GuestOccDrink (User_Id, DrinkId) VALUES (" + vId + ", " + vDrinkId + ")");
        }

        /// <summary>
        /// Json posts to the GuestXMLJson route and Web to GuestXMLWeb; the same method name can
        /// exist in both with different output.
        /// </summary>
        public static string Json(string vMethod, params object[] vNamesValues)
        {
            return AddGuestTests.Call("/GuestXMLJson/" + vMethod, Values(vNamesValues));
        }

        public static string Web(string vMethod, params object[] vNamesValues)
        {
            return AddGuestTests.Call("/GuestXMLWeb/" + vMethod, Values(vNamesValues));
        }

        static NameValueCollection Values(object[] vNamesValues)
        {
            NameValueCollection values = new NameValueCollection();
            for (int i = 0; i < vNamesValues.Length; i += 2)
            {
                // Unlike GuestLists.V, names are cast to string, so a non-string name throws
                // InvalidCastException; an odd count throws IndexOutOfRangeException.
                values.Add((string)vNamesValues[i], Convert.ToString(vNamesValues[i + 1]));
            }
            return values;
        }

        public static string Text(string vSql)
        {
            return AddGuestTests.Text(vSql);
        }

        // The XML file that vWrite writes at a path of its own (it must answer "true"), read back
        public static XElement Xml(Func<string, string> vWrite)
        {
            // vWrite receives the path and decides which parameter carries it.
            string path = Path.Combine(Path.GetTempPath(), "j11-" + Guid.NewGuid().ToString("N") + ".xml");
            Assert.Equal("true", vWrite(path));
            XElement root = XElement.Load(path);
            // The file is deleted once parsed, so only the loaded tree outlives the call.
            File.Delete(path);
            return root;
        }

        // An element's children as "name=value|..." (a child with children of its own as "name=")
        public static string Flat(XElement vParent)
        {
            // Example: <Guest><A> 1 </A><B><C/></B></Guest> gives "A=1|B=". Values are trimmed,
            // and only direct children are visited.
            return string.Join("|", vParent.Elements().Select(x => x.Name.LocalName + "=" + (x.HasElements ? "" : x.Value.Trim())));
        }

        // The link of an occasion's image
        public static string Image(int vOccId)
        {
            // Built from the BaseURL app setting and the Event_Image column of the occasion's row,
            // with the doubled slashes kept exactly as the endpoints write them.
            return ConfigurationManager.AppSettings["BaseURL"] + "Eventimage//" + vOccId + "//" + Text("SELECT Event_Image FROM EventMaster WHERE Id = " + vOccId);
        }

        // A person's answers as "occasion:status,..." (valid ones, oldest first)
        public static string Answers(object vUserId)
        {
            // GROUP_CONCAT ordered by Id gives, for two occasions, something like "51:1,52:0";
            // invalid rows are skipped, so a replaced answer disappears from the string.
            return Text("SELECT GROUP_CONCAT(CONCAT(Occ_Id, ':', Guest_Status) ORDER BY Id) FROM OccGuestMaster WHERE Valid_Entry = 1 AND User_Id = " + vUserId);
        }

        // A JSON answer's values at the paths given (path#: how many), as "value|..."
        public static string Pick(string vJson, params string[] vPaths)
        {
            JToken json = JToken.Parse(vJson);
            // Example: Pick(json, "GuestOcc[0].OccName", "GuestOcc#") gives "Wedding|2" when
            // GuestOcc has two entries. A plain path that finds nothing yields null, which
            // string.Join writes as empty.
            return string.Join("|", vPaths.Select(p => p.EndsWith("#") ? json.SelectToken(p.TrimEnd('#')).Count().ToString() : (string)json.SelectToken(p)));
        }

        // Anil, a guest with an account (StoreGuestData, answers and role under his user id), invited to both occasions, with his
        // companion Tara (StoreGuestDetails), who attends the wedding and chose menu 1 and drink 4 (under her user id); returns their user ids
        public static int[] AnilAndTara(Scene vScene)
        {
            // Index 0 is Anil's user id and index 1 Tara's.
            int[] users = J14toJ21.ParentAndCompanion(vScene.E);
            // Tara's wedding answer is set to 1 here so she counts as attending in the detail and
            // count tests.
            Db.Scalar("UPDATE OccGuestMaster SET Guest_Status = 1 WHERE Occ_Id = " + vScene.Wedding + " AND User_Id = " + users[1]);
            // Her menu 1 and drink 4 are stored under her user id, index 1.
            Choose(users[1], 1, 4);
            return users;
        }

        // The valid choices stored under vId as "menus/drinks"
        public static string Choices(int vId)
        {
            // Each side is wrapped in IFNULL, so a user without valid rows gives "" on that side:
            // no rows at all is "/", menu 2 with drink 4 is "2/4", and a stored drink 0 shows as
            // "0".
            return Text("SELECT CONCAT(IFNULL((SELECT GROUP_CONCAT(MenuId ORDER BY Id) FROM GuestOccMenu WHERE Valid_Entry = 1 AND User_Id = " + vId + "), ''), '/', " +
                "IFNULL((SELECT GROUP_CONCAT(DrinkId ORDER BY Id) FROM GuestOccDrink WHERE Valid_Entry = 1 AND User_Id = " + vId + "), ''))");
        }

        // A guest with an account added in the app (StoreGuestDetails) to Friends; returns its user id
        public static int AppUser(Fixtures.CoupleEvent vEvent, string vFirstName)
        {
            // The user id is index 7 of the reply split on quotes, the data value;
            // Fixtures.GroupId(vEvent, 4) is the group the bodies name Friends.
            return Convert.ToInt32(AddGuestTests.Call("/GuestXMLJson/StoreGuestDetails",
                AddGuestTests.DetailsRequest(vEvent, vEvent.AccountId, Fixtures.GroupId(vEvent, 4), vFirstName, Fixtures.NewPhone())).Split('"')[7]);
        }
    }

    // J11: a guest's occasions with their details, and the guest's answer (which notifies the couple)
    public class GuestOccasionTests
    {
        [Fact]
        public void GetGuestOccassionListsTheUsersOccasionsDatedFirstWithTheAnswers()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            // The user's mehendi answer becomes 3 so that the two occasions carry different
            // statuses.
            Db.Scalar("UPDATE OccGuestMaster SET Guest_Status = 3 WHERE Occ_Id = " + s.Mehendi + " AND User_Id = " + s.E.AccountId);
            // occ builds the exact JSON of one occasion row. VenueId and OccTableId are read from
            // the database because their ids change on every run, and only the wedding has a venue
            // name and address.
            Func<int, string, string, string, int, string> occ = (id, name, date, humanised, status) =>
                "{\"UserId\":\"" + s.E.UserId + "\",\"UserName\":\"Asha Rao\",\"OccId\":\"" + id + "\",\"OccName\":\"" + name + "\",\"OccDate\":\"" + date +
                "\",\"NewOccDate\":\"" + humanised + "\",\"OccTime\":\"00:00\",\"VenueId\":\"" + J11toJ13.Text("SELECT Venue_Id FROM EventMaster WHERE Id = " + id) +
                "\",\"VenueName\":\"" + (id == s.Wedding ? "Lake Hall" : "") + "\",\"Venue_Address\":\"" + (id == s.Wedding ? "2 Lake Road" : "") +
                "\",\"ImageURL\":\"" + J11toJ13.Image(id) + "\",\"GuestStatus\":\"" + status + "\",\"OccTableId\":\"" +
                J11toJ13.Text("SELECT Id FROM OccGuestMaster WHERE Occ_Id = " + id + " AND User_Id = " + s.E.AccountId) + "\"}";
            // The wedding comes first although the mehendi's date is earlier, and each humanised
            // date keeps its leading space.
            Assert.Equal("{\"GuestOcc\":[" + occ(s.Wedding, "Wedding", "21-05-2027", " 21st May 2027", 1) + "," + occ(s.Mehendi, "Mehendi", "01-01-1900", " 1st January 1900", 3) + "]}",
                J11toJ13.Json("GetGuestOccassion", "vUserId", s.E.UserId, "vEventId", s.E.EventId));
        }

        [Fact]
        public void GetGuestOccassionXMLWritesTheOccasionsOfTheAnswersStoredUnderTheUserId()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            int anil = J11toJ13.AnilAndTara(s)[0];
            // Anil's wedding answer becomes 2 before the file is written, and Xml's temp path goes
            // in as vFilePath.
            Db.Scalar("UPDATE OccGuestMaster SET Guest_Status = 2 WHERE Occ_Id = " + s.Wedding + " AND User_Id = " + anil);
            XElement root = J11toJ13.Xml(path => J11toJ13.Json("GetGuestOccassionXML", "vUserId", anil, "vEventId", s.E.EventId, "vFilePath", path));
            // Each GuestDetails element is flattened. The mehendi row comes first here, unlike in
            // GetGuestOccassion, and its VenueId is 0.
            Assert.Equal(new[] {
                    "UserId=" + anil + "|UserName=Anil Mehta|OccId=" + s.Mehendi + "|OccName=Mehendi|OccDate=01-01-1900|OccTime=00:00|VenueId=0|VenueName=|ImageURL=" +
                    J11toJ13.Image(s.Mehendi) + "|GuestStatus=0|OccTableId=" + J11toJ13.Text("SELECT Id FROM OccGuestMaster WHERE Occ_Id = " + s.Mehendi + " AND User_Id = " + anil),
                    "UserId=" + anil + "|UserName=Anil Mehta|OccId=" + s.Wedding + "|OccName=Wedding|OccDate=21-05-2027|OccTime=00:00|VenueId=" +
                    J11toJ13.Text("SELECT Venue_Id FROM EventMaster WHERE Id = " + s.Wedding) + "|VenueName=Lake Hall|ImageURL=" + J11toJ13.Image(s.Wedding) +
                    "|GuestStatus=2|OccTableId=" + J11toJ13.Text("SELECT Id FROM OccGuestMaster WHERE Occ_Id = " + s.Wedding + " AND User_Id = " + anil) },
                root.Elements("GuestDetails").Select(J11toJ13.Flat).ToArray());
        }

        [Fact]
        public void GetGuestOccAllDetailsGivesTheOccasionWithOffersDressCodesTableChoicesAndCompanions()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            // Anil's choices and his table Lily are stored under his account in the event, not his
            // user id, yet the endpoint finds them from vUserId.
            int anil = J11toJ13.AnilAndTara(s)[0], account = J14toJ21.Account(s.E, anil);
            J11toJ13.Choose(account, 2, 3);
            Fixtures.NewTable(s.E, s.Wedding, "Lily", account);
            string json = J11toJ13.Json("GetGuestOccAllDetails", "vUserId", anil, "vEventId", s.E.EventId, "vOccId", s.Wedding);
            // One Pick call covers the occasion data, the OccMenu and OccDrink values (both 1),
            // both dress codes, the table and Tara's group, answer and choices. Her menu carries
            // the wedding's id as its OccId.
            Assert.Equal(anil + "|Wedding|2027-05-21| 21st May 2027|Lake Hall|2|1|1|Non-vegetarian|Beer|Suit|Saree|Lily|Tara|Family|1|Vegetarian|" + s.Wedding + "|Wine",
                J11toJ13.Pick(json, "GuestOcc[0].UserId", "GuestOcc[0].OccName", "GuestOcc[0].OccDate", "GuestOcc[0].NewOccDate", "GuestOcc[0].VenueName",
                    "GuestOcc[0].AdultStatus", "GuestOcc[0].OccMenu", "GuestOcc[0].OccDrink", "GuestOcc[0].GuestMenu[0].MenuType", "GuestOcc[0].GuestDrink[0].DrinkType",
                    "GuestOcc[0].Man[0].DressCode", "GuestOcc[0].Woman[0].DressCode", "GuestOcc[0].TableName", "GuestOcc[0].Companions[0].FirstName",
                    "GuestOcc[0].Companions[0].GroupName", "GuestOcc[0].Companions[0].GuestStatus", "GuestOcc[0].Companions[0].CompGuestMenu[0].MenuType",
                    "GuestOcc[0].Companions[0].CompGuestMenu[0].OccId", "GuestOcc[0].Companions[0].CompGuestDrink[0].DrinkType"));
            // an occasion that offers nothing
            Assert.Equal("0|0|0|0|", J11toJ13.Pick(J11toJ13.Json("GetGuestOccAllDetails", "vUserId", anil, "vEventId", s.E.EventId, "vOccId", s.Mehendi),
                "GuestOcc[0].OccMenu", "GuestOcc[0].OccDrink", "GuestOcc[0].Man#", "GuestOcc[0].Woman#", "GuestOcc[0].TableId"));
        }

        [Fact]
        public void GetGuestOccAllDetailsXMLWritesTheSameWithTheChoicesAndChairUnderTheUserId()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            int anil = J11toJ13.AnilAndTara(s)[0];
            // In this XML variant the choices and chair are stored under the user id itself.
            J11toJ13.Choose(anil, 2, 3);
            int table = Fixtures.NewTable(s.E, s.Wedding, "Lily", anil);
            XElement guest = J11toJ13.Xml(path => J11toJ13.Json("GetGuestOccAllDetailsXML", "vUserId", anil, "vEventId", s.E.EventId, "vOccId", s.Wedding, "vFilePath", path)).Element("Guest");
            // GuestMenu, GuestDrink, Man, Woman and Companions have children, so Flat writes them
            // as bare names and the assertions below open them.
            Assert.Equal("UserId=" + anil + "|OccId=" + s.Wedding + "|OccName=Wedding|OccDate=2027-05-21|OccTime=00:00|VenueId=" + J11toJ13.Text("SELECT Venue_Id FROM EventMaster WHERE Id = " + s.Wedding) +
                "|VenueName=Lake Hall|ImageURL=" + J11toJ13.Image(s.Wedding) + "|OccMenu=1|OccDrink=1|GuestMenu=|GuestDrink=|Man=|Woman=|TableId=" + table + "|TableName=Lily|Companions=", J11toJ13.Flat(guest));
            // MAX(Id) is the row Choose has just inserted, which GuestOccId must name.
            string menu = J11toJ13.Text("SELECT MAX(Id) FROM GuestOccMenu WHERE User_Id = " + anil), drink = J11toJ13.Text("SELECT MAX(Id) FROM GuestOccDrink WHERE User_Id = " + anil);
            Assert.Equal("GuestOccId=" + menu + "|GuestId=" + anil + "|OccId=" + s.Wedding + "|MenuId=2|MenuType=Non-vegetarian", J11toJ13.Flat(guest.Element("GuestMenu").Elements().Single()));
            Assert.Equal("GuestOccId=" + drink + "|GuestId=" + anil + "|OccId=" + s.Wedding + "|DrinkId=3|DrinkType=Beer", J11toJ13.Flat(guest.Element("GuestDrink").Elements().Single()));
            // Single fails unless Tara is the only companion.
            XElement tara = guest.Element("Companions").Elements().Single();
            Assert.Equal("Suit|Saree|Tara|1|Vegetarian|Wine", string.Join("|", guest.Element("Man").Descendants("DressCode").Single().Value, guest.Element("Woman").Descendants("DressCode").Single().Value, tara.Element("FirstName").Value,
                tara.Element("GuestStatus").Value, tara.Element("CompGuestMenu").Descendants("MenuType").Single().Value, tara.Element("CompGuestDrink").Descendants("DrinkType").Single().Value));
        }

        [Fact]
        public void GetGuestOccAllDetailsByUserIdXMLWritesTheGuestAndEachOccasionOfTheAnswers()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            int anil = J11toJ13.AnilAndTara(s)[0];
            XElement root = J11toJ13.Xml(path => J11toJ13.Json("GetGuestOccAllDetailsByUserIdXML", "vUserId", anil, "vEventId", s.E.EventId, "vFilePath", path));
            XElement guest = root.Element("Guest").Element("GuestDetails");
            // CompanionCount is 2 and RemCompanionCount 1, with Tara already added.
            Assert.Equal("Anil|Mehta|Family|Guest|2|1", string.Join("|", new[] { "FirstName", "LastName", "GuestGroup", "RoleName", "CompanionCount", "RemCompanionCount" }.Select(x => guest.Element(x).Value)));
            // Tara is listed at both occasions, while the menu value and the Man count are 1 only
            // at the wedding, which offers them.
            Assert.Equal(new[] { "Mehendi|0|0|Tara", "Wedding|1|1|Tara" }, root.Element("GuestOcc").Elements("GuestOccDetail")
                .Select(x => string.Join("|", x.Element("OccName").Value, x.Element("OccMenu").Value, x.Element("Man").Elements().Count(),
                    string.Join(",", x.Element("Companions").Elements().Select(c => c.Element("FirstName").Value)))).ToArray());
        }

        [Fact]
        public void GetGuestAllOccDetailsGivesEachOccasionOfTheAnswersWithDressCodesAndCompanions()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            int anil = J11toJ13.AnilAndTara(s)[0];
            string json = J11toJ13.Json("GetGuestAllOccDetails", "vUserId", anil, "vEventId", s.E.EventId);
            // The mehendi entry has no dress codes and no menu, and Tara's answer there is 0; at
            // the wedding she attends with her choices.
            Assert.Equal(s.Mehendi + "|0|0|Tara|0|" + s.Wedding + "|Suit|Saree|Tara|1|Vegetarian|Wine", J11toJ13.Pick(json,
                "GuestOcc[0].OccId", "GuestOcc[0].Man#", "GuestOcc[0].GuestMenu#", "GuestOcc[0].Companions[0].FirstName", "GuestOcc[0].Companions[0].GuestStatus",
                "GuestOcc[1].OccId", "GuestOcc[1].Man[0].DressCode", "GuestOcc[1].Woman[0].DressCode", "GuestOcc[1].Companions[0].FirstName",
                "GuestOcc[1].Companions[0].GuestStatus", "GuestOcc[1].Companions[0].CompGuestMenu[0].MenuType", "GuestOcc[1].Companions[0].CompGuestDrink[0].DrinkType"));
        }

        [Fact]
        public void GetUserWithAllOccassionGivesAHostAllOccasionsAndAGuestOnlyThoseItIsInvitedTo()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            // The host's mehendi answer becomes 2, and both occasions are listed with their own
            // statuses.
            Db.Scalar("UPDATE OccGuestMaster SET Guest_Status = 2 WHERE Occ_Id = " + s.Mehendi + " AND User_Id = " + s.E.AccountId);
            string json = J11toJ13.Json("GetUserWithAllOccassion", "vUserId", s.E.UserId, "vEventId", s.E.EventId);
            // The trailing GuestOcc# gives the entry count, 2.
            Assert.Equal(s.E.UserId + "|Asha Rao|" + s.Wedding + "|Wedding|21-05-2027| 21st May 2027|Lake Hall|" + J11toJ13.Image(s.Wedding) + "|1|" + s.Mehendi + "|Mehendi|2|2",
                J11toJ13.Pick(json, "GuestOcc[0].UserId", "GuestOcc[0].UserName", "GuestOcc[0].OccId", "GuestOcc[0].OccName", "GuestOcc[0].OccDate", "GuestOcc[0].NewOccDate",
                    "GuestOcc[0].VenueName", "GuestOcc[0].ImageURL", "GuestOcc[0].GuestStatus", "GuestOcc[1].OccId", "GuestOcc[1].OccName", "GuestOcc[1].GuestStatus", "GuestOcc#"));
            // a guest (role 4, which StoreGuestDetails gave her) sees only the occasions it is invited to
            int priya = J11toJ13.AppUser(s.E, "Priya"), account = J14toJ21.Account(s.E, priya);
            // Her account is invited to the mehendi only, with answer 3, so her list has a single
            // entry.
            Fixtures.Invite(account, s.Mehendi, 3);
            Assert.Equal("Priya Iyer|" + s.Mehendi + "|3|1", J11toJ13.Pick(J11toJ13.Json("GetUserWithAllOccassion", "vUserId", priya, "vEventId", s.E.EventId),
                "GuestOcc[0].UserName", "GuestOcc[0].OccId", "GuestOcc[0].GuestStatus", "GuestOcc#"));
        }

        // The couple sign up (their accounts take their places in the event) and the groom's app has a device token; Priya, a guest
        // with an account, is invited to the wedding; returns { Priya's user id, her account in the event }
        static int[] GroomWithDeviceAndPriya(J11toJ13.Scene vScene, string vDevice)
        {
            // Each couple member's UserEvents row is pointed at a new user with Guest_Type 1, and
            // a device token is stored for the groom only, so only his device can receive a push.
            int groom = Fixtures.NewUser("Raj", "Kumar"), bride = Fixtures.NewUser("Simran", "Kaur");
            Db.Scalar("UPDATE UserEvents SET Guest_Type = 1, Guest_Id = " + groom + " WHERE Id = " + vScene.E.GroomId +
                "; UPDATE UserEvents SET Guest_Type = 1, Guest_Id = " + bride + " WHERE Id = " + vScene.E.BrideId +
                "; INSERT INTO UserToken (User_Id, User_Token) VALUES (" + groom + ", '" + vDevice + "')");
            int priya = J11toJ13.AppUser(vScene.E, "Priya"), account = J14toJ21.Account(vScene.E, priya);
            // Priya's account is invited to the wedding with answer 0, so each test starts from
            // that answer.
            Fixtures.Invite(account, vScene.Wedding, 0);
            return new[] { priya, account };
        }

        static string Answer(J11toJ13.Scene vScene, int vUserId, object vStatus)
        {
            // Every answer targets the wedding, and vPath is the run folder.
            return J11toJ13.Json("UpdateGuestStatusUserId", "vUserId", vUserId, "vOccId", vScene.Wedding, "vGuestSatus", vStatus, "vPath", StandIn.RunFolder);
        }

        [Fact]
        public void UpdateGuestStatusUserIdStoresTheAnswerAndPushesItToTheCouplesDevice()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            string device = StandIn.NewDevice();
            int[] priya = GroomWithDeviceAndPriya(s, device);
            // The reply is Done and the account's only valid wedding answer becomes 1.
            Assert.Equal(J11toJ13.Done, Answer(s, priya[0], 1));
            Assert.Equal(s.Wedding + ":1", J11toJ13.Answers(priya[1]));
            // Exactly one message reached the groom's device.
            JObject sent = StandIn.Received(device).Single();
            Assert.Equal("Attending / Not Attending|Priya Iyer Has Replied To Your Invite.", sent["message"]["notification"]["title"] + "|" + sent["message"]["notification"]["body"]);
            JToken data = sent["message"]["data"];
            // The data block carries the event's id and name, the groom's user-events id, the
            // currency, the wedding's date and OccId 0.
            Assert.Equal(new[] { s.E.EventId.ToString(), "Occasion", "Raj weds Simran", "1", s.E.GroomId.ToString(), "INR", "₹", "2027-05-21 00:00:00", "0" },
                new[] { "EventId", "Module", "EventName", "RoleId", "UserId", "CurrencyCode", "Symbol", "EventDate", "OccId" }.Select(x => (string)data[x]).ToArray());
        }

        [Fact]
        public void UpdateGuestStatusUserIdFreesTheChairOfAGuestNotAttendingAndPushesOnlyToThoseWhoWantIt()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            string device = StandIn.NewDevice();
            int[] priya = GroomWithDeviceAndPriya(s, device);
            // Priya's account is seated at a new table Lily so that the freed chair can be
            // checked.
            int table = Fixtures.NewTable(s.E, s.Wedding, "Lily", priya[1]);
            // The groom's notification setting of type 2 is turned off with NotiStatus 0, so this
            // answer must not be pushed.
            Db.Scalar("UPDATE UserNotification SET NotiStatus = 0 WHERE NotiType_Id = 2 AND User_Id = " + s.E.GroomId);
            Assert.Equal(J11toJ13.Done, Answer(s, priya[0], 2));
            Assert.Equal(s.Wedding + ":2", J11toJ13.Answers(priya[1]));
            // Lily's chair remains, but its Guest_Id is now 0.
            Assert.Equal("0", J11toJ13.Text("SELECT GROUP_CONCAT(Guest_Id) FROM TableChairs WHERE Table_Id = " + table));
            Assert.Empty(StandIn.Received(device));
        }

        [Fact]
        public void UpdateGuestStatusUserIdAnswersTheCodesMessageForABadStatusAndAFailedPush()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            string device = StandIn.NewDevice();
            int[] priya = GroomWithDeviceAndPriya(s, device);
            // Status 300 fails the conversion to a byte, and the message comes back as success 0
            // with the method and procedure names joined by colons. Nothing is stored, so the
            // answer stays 0.
            Assert.Equal("{\"success\":\"0\",\"data\":\"UpdateGuestStatusUserId :DB_UpdateGuestStatusUserId :Failed to convert parameter value from a Int32 to a Byte.\"}", Answer(s, priya[0], 300));
            Assert.Equal(s.Wedding + ":0", J11toJ13.Answers(priya[1]));
            // the push fails after the answer is stored
            string answer = StandIn.WithSetting("FcmSendUrl", "http://127.0.0.1:1/v1/projects/your-firebase-project/messages:send", () => Answer(s, priya[0], 1));
            // The reply reports the SendNotification failure, yet answer 1 is already stored and
            // nothing reached the device.
            Assert.StartsWith("{\"success\":\"0\",\"data\":\"UpdateGuestStatusUserId :SendNotification :", answer);
            Assert.Equal(s.Wedding + ":1", J11toJ13.Answers(priya[1]));
            Assert.Empty(StandIn.Received(device));
        }
    }

    // J12: menu and drink choices per guest and occasion
    public class MenuDrinkChoiceTests
    {
        static string Occ(int vOccId, string vName, string vFlags, string vTable)
        {
            // vFlags holds six comma-separated values: NotInvite, Waiting, Attending,
            // NotAttending, AddToGuestLists and Removetoguestlists. With no table, TableName comes
            // before the two list flags, otherwise after them, matching the key order each case is
            // written in. Example: Occ(5, "Wedding", "0,0,1,0,0,0", "Rose") ends with
            // "Removetoguestlists":"0","TableName":"Rose"}.
            string[] f = vFlags.Split(',');
            return "{\"OccId\":\"" + vOccId + "\",\"OccName\":\"" + vName + "\",\"NotInvite\":\"" + f[0] + "\",\"Waiting\":\"" + f[1] + "\",\"Attending\":\"" + f[2] +
                "\",\"NotAttending\":\"" + f[3] + "\"," + (vTable == null ? "\"TableName\":\"\",\"AddToGuestLists\":\"" + f[4] + "\",\"Removetoguestlists\":\"" + f[5] + "\"}"
                : "\"AddToGuestLists\":\"" + f[4] + "\",\"Removetoguestlists\":\"" + f[5] + "\",\"TableName\":\"" + vTable + "\"}");
        }

        [Fact]
        public void GetGuestMenuDrinkJsonGivesTheHostTheGuestsOccasionsAndDetails()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            // Ravi attends the wedding at Rose. For the mehendi he is not invited and
            // AddToGuestLists is 1. CompId is his Guest_Id, with GuestType 3 and ParentId 0.
            Assert.Equal("{\"OccList\":[" + Occ(s.Wedding, "Wedding", "0,0,1,0,0,0", "Rose") + "," + Occ(s.Mehendi, "Mehendi", "0,0,0,0,1,0", null) + "],\"AdultStatus\":2," +
                "\"GroupName\":\"Friends\",\"CreatedBy\":\"Asha Rao\",\"GroupId\":" + Fixtures.GroupId(s.E, 4) + ",\"CompId\":" + J11toJ13.Text("SELECT Guest_Id FROM UserEvents WHERE Id = " + s.Ravi) +
                ",\"GuestType\":3,\"ParentId\":0,\"NotinviteAllOcc\":\"0\"}",
                J11toJ13.Json("GetGuestMenuDrinkJson", "vUserId", s.Ravi, "vEventId", s.E.EventId, "vLUserId", s.E.UserId, "vRoleId", 1));
        }

        [Fact]
        public void GetGuestMenuDrinkJsonGivesACompanionTheOccasionsOfItsGuestWithTheCompanionsLeft()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            // Tara is added as Ravi's companion at the wedding.
            int tara = Fixtures.NewCompanion(s.E, s.Ravi, "Tara", s.Wedding + "_1");
            // A companion's list holds only her parent's wedding, with AllowedCount 1, AddedCount
            // 0 and RemainingCount 1, GuestType 4 and Ravi as ParentId.
            Assert.Equal(s.Wedding + "|1|0|1|1|1|4|" + s.Ravi + "|0", J11toJ13.Pick(J11toJ13.Json("GetGuestMenuDrinkJson", "vUserId", tara, "vEventId", s.E.EventId, "vLUserId", s.E.UserId, "vRoleId", 1),
                "OccList[0].OccId", "OccList[0].AllowedCount", "OccList[0].AddedCount", "OccList[0].RemainingCount", "OccList[0].Attending", "OccList#", "GuestType", "ParentId", "NotinviteAllOcc"));
        }

        [Fact]
        public void GetGuestMenuDrinkForMyPrefJsonGivesTheUsersChoicesOccasionsAndLock()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            // The choice is stored on the user's account in the event, which this endpoint reads
            // for vUserId.
            J11toJ13.Choose(s.E.AccountId, 2, 3);
            Func<string> prefs = () => J11toJ13.Json("GetGuestMenuDrinkForMyPrefJson", "vUserId", s.E.AccountId, "vEventId", s.E.EventId, "vLUserId", s.E.UserId, "vRoleId", 1);
            string[] paths = { "Menu[1].MenuType", "Menu[1].SelectedFlag", "Menu#", "Drink[0].DrinkType", "Drink[0].SelectedFlag", "OccList[0].OccName", "OccList[0].Attending",
                "OccList#", "GroupName", "LockFlag" };
            // the menus and drinks offered at the wedding, which the user attends
            Assert.Equal("Non-vegetarian|1|2|Beer|1|Wedding|1|2|Hosts|0", J11toJ13.Pick(prefs(), paths));
            // Locking the mehendi alone is enough to turn LockFlag, the last path, to 1.
            Db.Scalar("UPDATE EventMaster SET Lock_Flag = 1 WHERE Id = " + s.Mehendi);
            Assert.EndsWith("|1", J11toJ13.Pick(prefs(), paths));
        }

        [Fact]
        public void GetGuestMenuDrinkJsonXMLWritesTheWebsiteGuestsChoicesAndOccasions()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            // Anil's account gets menu 1, drink 4 and a wedding answer of 1, while his user-id
            // wedding answer is set to 2.
            int anil = J11toJ13.AnilAndTara(s)[0], account = J14toJ21.Account(s.E, anil);
            J11toJ13.Choose(account, 1, 4);
            Fixtures.Invite(account, s.Wedding, 1);
            Db.Scalar("UPDATE OccGuestMaster SET Guest_Status = 2 WHERE Occ_Id = " + s.Wedding + " AND User_Id = " + anil);
            XElement root = J11toJ13.Xml(path => J11toJ13.Web("GetGuestMenuDrinkJsonXML", "vGuestId", anil, "vEventId", s.E.EventId, "vFilePath", path));
            // In the output the choices follow the account rows, while the answers follow the
            // user-id rows, so the wedding shows NotAttending.
            Assert.Equal("Menus=|Drinks=|OccList=|AdultStatus=2|GroupName=Family|CreatedBy=|NotinviteAllOcc=0", J11toJ13.Flat(root));
            // Menus lists ids 1, 2 and 0, and the SelectedFlag values concatenated give "100":
            // menu 1 is chosen.
            Assert.Equal("1,2,0:100", string.Join(",", root.Element("Menus").Elements().Select(m => m.Element("MenuId").Value)) + ":" +
                string.Concat(root.Element("Menus").Elements().Select(m => m.Element("SelectedFlag").Value)));
            Assert.Equal("Wine", root.Element("Drinks").Elements().Single(d => d.Element("SelectedFlag").Value == "1").Element("DrinkType").Value);
            Assert.Equal(new[] { "OccId=" + s.Wedding + "|OccName=Wedding|NotInvite=0|Waiting=0|Attending=0|NotAttending=1|TableName=",
                "OccId=" + s.Mehendi + "|OccName=Mehendi|NotInvite=0|Waiting=1|Attending=0|NotAttending=0|TableName=" }, root.Element("OccList").Elements().Select(J11toJ13.Flat).ToArray());
        }

        /// <summary>
        /// Occasions go in OccIds as "occId_status" pairs joined by "|", and vCreatedBy is the
        /// acting user, which decides what may be invited.
        /// </summary>
        static string Store(J11toJ13.Scene vScene, object vUserId, string vOccIds, int vCreatedBy, int vMenuId = 0, int vDrinkId = 0)
        {
            return J11toJ13.Json("StoreUserMenuDrinkOccDetails", "vUserId", vUserId, "vEventId", vScene.E.EventId, "vMenuId", vMenuId, "vDrinkId", vDrinkId,
                "OccIds", vOccIds, "vCreatedBy", vCreatedBy);
        }

        [Fact]
        public void StoreUserMenuDrinkOccDetailsInvitesTheGuestToAnOccasionAndMailsTheInvitation()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            // Ravi's address is read from the non-user row behind his UserEvents entry so that his
            // message can be found in the shared log.
            string email = J11toJ13.Text("SELECT n.Email FROM UserEvents ue JOIN OccGuestNonUser n ON n.Id = ue.Guest_Id WHERE ue.Id = " + s.Ravi);
            // Inviting him to the mehendi with status 0 also stores menu 2 and drink 4 for him.
            Assert.Equal(J11toJ13.Done, Store(s, s.Ravi, s.Mehendi + "_0", s.E.UserId, 2, 4));
            Assert.Equal(s.Wedding + ":1," + s.Mehendi + ":0", J11toJ13.Answers(s.Ravi));
            // the menu and drink chosen are the guest's
            Assert.Equal("2/4", J11toJ13.Choices(s.Ravi));
            string log = File.ReadAllText(StandIn.RunFolder + "smtp.log");
            // The log is cut from Ravi's To line to the next END MESSAGE so that the checks stay
            // within his own message.
            string mail = log.Substring(log.IndexOf("To: " + email));
            Assert.Contains("Subject: Invitation", mail.Substring(0, mail.IndexOf("END MESSAGE")));
            Assert.Contains("Simran Kaur weds Raj Kumar.  <br> Please click on the below link", mail.Substring(0, mail.IndexOf("END MESSAGE")));
            // his companion's answer hangs on his, and she is mailed too
            email = "tara" + Fixtures.NewPhone() + "@mail.test";
            // Tara is added through AddCompanion with her own address; her id is index 7 of the
            // reply split on quotes.
            int tara = Convert.ToInt32(AddGuestTests.Call("/GuestXMLJson/AddCompanion", Fixtures.CompanionRequest(s.E, s.Ravi, "Tara", Fixtures.NewPhone(), "", email)).Split('"')[7]);
            Assert.Equal(J11toJ13.Done, Store(s, tara, s.Mehendi + "_0", s.E.UserId));
            // Her mehendi row's Parent_Id points to Ravi's newest mehendi row.
            Assert.Equal(J11toJ13.Text("SELECT MAX(Id) FROM OccGuestMaster WHERE Occ_Id = " + s.Mehendi + " AND User_Id = " + s.Ravi),
                J11toJ13.Text("SELECT Parent_Id FROM OccGuestMaster WHERE Occ_Id = " + s.Mehendi + " AND User_Id = " + tara));
            Assert.Contains("To: " + email, File.ReadAllText(StandIn.RunFolder + "smtp.log"));
        }

        [Fact]
        public void StoreUserMenuDrinkOccDetailsRemovesAGuestWithItsCompanionsAndStoresTheUsersOwnChoice()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            int tara = Fixtures.NewCompanion(s.E, s.Ravi, "Tara", s.Wedding + "_1");
            J11toJ13.Choose(s.Ravi, 2, 3);
            // Status 6 at the wedding reaches the companion Tara too, clears Ravi's choices to "/"
            // and empties his chair at Rose.
            Assert.Equal(J11toJ13.Done, Store(s, s.Ravi, s.Wedding + "_6", s.E.UserId));
            Assert.Equal(s.Wedding + ":6", J11toJ13.Answers(s.Ravi));
            Assert.Equal(s.Wedding + ":6", J11toJ13.Answers(tara));
            Assert.Equal("/", J11toJ13.Choices(s.Ravi));
            Assert.Equal("0", J11toJ13.Text("SELECT Guest_Id FROM TableChairs WHERE Table_Id = " + s.Table));
            // the user's own choice (vUserId is the user) is stored on the user's account in the event
            Assert.Equal(J11toJ13.Done, Store(s, s.E.UserId, "", s.E.UserId, 2, 4));
            Assert.Equal("2/4", J11toJ13.Choices(s.E.AccountId));
        }

        [Fact]
        public void StoreUserMenuDrinkOccDetailsLetsACoPlannerInviteOnlyAsManyAsAllowed()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            // Priya has an account but no allowance at any occasion yet.
            int priya = J11toJ13.AppUser(s.E, "Priya"), account = J14toJ21.Account(s.E, priya);
            // Priya may bring nobody to the mehendi; the wedding, where Ravi is already invited, does not count
            Assert.Equal("{\"success\":\"2\",\"data\":\"You can not add guest Mehendi\"}", Store(s, s.Ravi, s.Wedding + "_0|" + s.Mehendi + "_0", priya));
            Assert.Equal(s.Wedding + ":0", J11toJ13.Answers(s.Ravi));
            // An invite of her account to the mehendi with a fourth argument of 1 gives her room
            // for one guest there.
            Fixtures.Invite(account, s.Mehendi, 1, 1);
            Assert.Equal(J11toJ13.Done, Store(s, s.Ravi, s.Mehendi + "_0", priya));
            Assert.Equal(s.Wedding + ":0," + s.Mehendi + ":0", J11toJ13.Answers(s.Ravi));
            // An OccIds token that is not a number fails the integer parse and is reported as
            // success 0.
            Assert.Equal("{\"success\":\"0\",\"data\":\"StoreUserMenuDrinkOccDetails :Input string was not in a correct format.\"}", Store(s, s.Ravi, "Mehendi_0", priya));
        }

        [Fact]
        public void GetUserMenuDrinkOccDetailsGivesTheGuestsChoicesOccasionsAndMasters()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            J11toJ13.Choose(s.Ravi, 2, 3);
            string json = J11toJ13.Json("GetUserMenuDrinkOccDetails", "vEUserId", s.Ravi, "vEventId", s.E.EventId);
            // OccList shows the wedding first (attending, at Rose) and the mehendi second with
            // NotInvite 1; MenuMaster has 3 entries and DrinkMaster 5.
            Assert.Equal("2|Non-vegetarian|3|Beer|Wedding|1|Rose|Mehendi|1|3|5|2|Friends|Asha Rao|0", J11toJ13.Pick(json, "Menu[0].MenuId", "Menu[0].MenuType", "Drink[0].DrinkId",
                "Drink[0].DrinkType", "OccList[0].OccName", "OccList[0].Attending", "OccList[0].TableName", "OccList[1].OccName", "OccList[1].NotInvite", "MenuMaster#", "DrinkMaster#",
                "AdultStatus", "GroupName", "CreatedBy", "NotinviteAllOcc"));
            // Once his rows are marked invalid, the endpoint reports menu 0 and "Not Selected" for
            // both.
            Db.Scalar("UPDATE GuestOccMenu SET Valid_Entry = 0 WHERE User_Id = " + s.Ravi + "; UPDATE GuestOccDrink SET Valid_Entry = 0 WHERE User_Id = " + s.Ravi);
            Assert.Equal("0|Not Selected|Not Selected", J11toJ13.Pick(J11toJ13.Json("GetUserMenuDrinkOccDetails", "vEUserId", s.Ravi, "vEventId", s.E.EventId), "Menu[0].MenuId", "Menu[0].MenuType", "Drink[0].DrinkType"));
        }

        [Fact]
        public void GetUserMenuDrinkOccDetailsXMLWritesTheWebsiteGuestsChoicesOccasionsAndMasters()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            int anil = J11toJ13.AnilAndTara(s)[0];
            J11toJ13.Choose(anil, 2, 4);
            // This endpoint reads the choices stored under the user id.
            XElement root = J11toJ13.Xml(path => J11toJ13.Json("GetUserMenuDrinkOccDetailsXML", "vUserId", anil, "vEventId", s.E.EventId, "pfilepath", path));
            Assert.Equal("MenuDetail=|DrinkDetail=|OccList=|Menus=|Drinks=|AdultStatus=2", J11toJ13.Flat(root));
            // Menus and Drinks hold the masters, 3 and 5 entries, while OccList names the mehendi
            // before the wedding.
            Assert.Equal("MenuId=2|MenuType=Non-vegetarian;DrinkId=4|DrinkType=Wine;Mehendi,Wedding;3;5", string.Join(";", J11toJ13.Flat(root.Element("MenuDetail").Element("Menu")),
                J11toJ13.Flat(root.Element("DrinkDetail").Element("Drink")), string.Join(",", root.Element("OccList").Elements().Select(o => o.Element("OccName").Value)),
                root.Element("Menus").Elements().Count(), root.Element("Drinks").Elements().Count()));
        }

        [Fact]
        public void GuestXMLWebGetUserMenuDrinkOccDetailsXMLWritesTheSameWithGroupAndAddedBy()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            int anil = J11toJ13.AnilAndTara(s)[0];
            J11toJ13.Choose(anil, 2, 4);
            Db.Scalar("UPDATE OccGuestMaster SET Guest_Status = 1 WHERE Occ_Id = " + s.Wedding + " AND User_Id = " + anil);
            Fixtures.NewTable(s.E, s.Wedding, "Lily", anil);
            XElement root = J11toJ13.Xml(path => J11toJ13.Web("GetUserMenuDrinkOccDetailsXML", "vUserId", anil, "vEventId", s.E.EventId, "pfilepath", path));
            // The web variant adds GroupName, AddedBy and NotinviteAllOcc to the same root.
            Assert.Equal("MenuDetail=|DrinkDetail=|OccList=|Menus=|Drinks=|AdultStatus=2|GroupName=Family|AddedBy=|NotinviteAllOcc=0", J11toJ13.Flat(root));
            // The last occasion, the wedding, shows Anil attending at Lily.
            Assert.Equal("OccId=" + s.Wedding + "|OccName=Wedding|NotInvite=0|Waiting=0|Attending=1|NotAttending=0|TableName=Lily", J11toJ13.Flat(root.Element("OccList").Elements().Last()));
            Assert.Equal("Non-vegetarian|Wine", root.Element("MenuDetail").Descendants("MenuType").Single().Value + "|" + root.Element("DrinkDetail").Descendants("DrinkType").Single().Value);
        }

        [Fact]
        public void StoreGuestOccMenuDrinkReplacesTheChoiceAndGetGuestOccMenuDrinkReadsIt()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            Assert.Equal(J11toJ13.Done, J11toJ13.Json("StoreGuestOccMenuDrink", "vGuestId", s.Ravi, "vOccId", s.Wedding, "vMenuId", 1));
            Assert.Equal(J11toJ13.Done, J11toJ13.Json("StoreGuestOccMenuDrink", "vGuestId", s.Ravi, "vOccId", s.Wedding, "vMenuId", 2));
            // Only the newest menu stays valid. The "0" after the slash is a drink row written
            // alongside the menu.
            Assert.Equal("2/0", J11toJ13.Choices(s.Ravi));
            // The one valid row is returned, and its GuestOccId is the highest menu row id.
            Assert.Equal("{\"Guests\":[{\"GuestOccId\":\"" + J11toJ13.Text("SELECT MAX(Id) FROM GuestOccMenu WHERE User_Id = " + s.Ravi) + "\",\"GuestId\":\"" + s.Ravi +
                "\",\"OccId\":\"" + s.Wedding + "\",\"MenuId\":\"2\",\"MenuType\":\"Non-vegetarian\"}]}", J11toJ13.Json("GetGuestOccMenuDrink", "vGuestId", s.Ravi, "vOccId", s.Wedding));
            // menu 0: no choice any more
            Assert.Equal(J11toJ13.Done, J11toJ13.Json("StoreGuestOccMenuDrink", "vGuestId", s.Ravi, "vOccId", s.Wedding, "vMenuId", 0));
            Assert.Equal("{\"Guests\":[]}", J11toJ13.Json("GetGuestOccMenuDrink", "vGuestId", s.Ravi, "vOccId", s.Wedding));
        }

        [Fact]
        public void StoreGuestOccDrinkReplacesTheChoiceAndGetGuestOccDrinkReadsIt()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            Assert.Equal(J11toJ13.Done, J11toJ13.Json("StoreGuestOccDrink", "vGuestId", s.Ravi, "vOccId", s.Wedding, "vDrinkId", 4));
            // Storing drink 4 likewise leaves a menu row of 0 beside it.
            Assert.Equal("0/4", J11toJ13.Choices(s.Ravi));
            Assert.Equal("{\"Guests\":[{\"GuestOccId\":\"" + J11toJ13.Text("SELECT MAX(Id) FROM GuestOccDrink WHERE User_Id = " + s.Ravi) + "\",\"GuestId\":\"" + s.Ravi +
                "\",\"OccId\":\"" + s.Wedding + "\",\"DrinkId\":\"4\",\"DrinkType\":\"Wine\"}]}", J11toJ13.Json("GetGuestOccDrink", "vGuestId", s.Ravi, "vOccId", s.Wedding));
            Assert.Equal(J11toJ13.Done, J11toJ13.Json("StoreGuestOccDrink", "vGuestId", s.Ravi, "vOccId", s.Wedding, "vDrinkId", 0));
            // Drink 0 leaves "0/": the menu 0 row stays valid, and no drink row does.
            Assert.Equal("0/", J11toJ13.Choices(s.Ravi));
        }

        [Fact]
        public void GuestMenuInvalidAndGuestDrinkInvalidLeaveTheGuestWithoutChoice()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            J11toJ13.Choose(s.Ravi, 2, 3);
            // another menu or drink than the guest's leaves the choice
            Assert.Equal(J11toJ13.Done, J11toJ13.Json("GuestMenuInvalid", "vGuestId", s.Ravi, "vOccId", s.Wedding, "vMenuId", 1));
            Assert.Equal(J11toJ13.Done, J11toJ13.Json("GuestDrinkInvalid", "vGuestId", s.Ravi, "vOccId", s.Wedding, "vDrinkId", 4));
            Assert.Equal("2/3", J11toJ13.Choices(s.Ravi));
            // Naming the guest's own menu 2 invalidates it, leaving "/3"; naming drink 3 then
            // clears the drink too.
            Assert.Equal(J11toJ13.Done, J11toJ13.Json("GuestMenuInvalid", "vGuestId", s.Ravi, "vOccId", s.Wedding, "vMenuId", 2));
            Assert.Equal("/3", J11toJ13.Choices(s.Ravi));
            Assert.Equal(J11toJ13.Done, J11toJ13.Json("GuestDrinkInvalid", "vGuestId", s.Ravi, "vOccId", s.Wedding, "vDrinkId", 3));
            Assert.Equal("/", J11toJ13.Choices(s.Ravi));
        }

        [Fact]
        public void GetGuestDrinkMenuOccListForCompGivesTheGuestsChoicesAndTheOccasionsWithRoomForACompanion()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            J11toJ13.Choose(s.Ravi, 2, 3);
            // The JSONPath filters pick the menu and drink entries whose SelectedFlag is "1".
            string[] paths = { "GroupId", "GroupName", "Menu[?(@.SelectedFlag=='1')].MenuType", "Drink[?(@.SelectedFlag=='1')].DrinkType", "Occasion#", "Occasion[0].OccId",
                "Occasion[0].Attending", "Occasion[0].TableName" };
            Func<string> occasions = () => J11toJ13.Json("GetGuestDrinkMenuOccListForComp", "vGuestId", s.Ravi, "vEventId", s.E.EventId);
            // One occasion is listed, the wedding, where he attends at Rose.
            Assert.Equal(Fixtures.GroupId(s.E, 4) + "|Friends|Non-vegetarian|Beer|1|" + s.Wedding + "|1|Rose", J11toJ13.Pick(occasions(), paths));
            // with his one companion, the wedding has no room left
            Fixtures.NewCompanion(s.E, s.Ravi, "Tara", s.Wedding + "_1");
            // The companion fills his one allowed place, so the wedding drops out.
            Assert.Equal("0", J11toJ13.Pick(occasions(), "Occasion#"));
        }

        [Fact]
        public void GetRemainingGuestListForMenuDrinkListsTheCoPlannersAttendingGuestsWithoutChoice()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            int planner = J14toJ21.Account(s.E, J11toJ13.AppUser(s.E, "Priya"));
            // The planner's entry is given access to Friends and to group 2.
            Fixtures.GroupAccess(s.E, planner, Fixtures.GroupId(s.E, 4) + "_1|" + Fixtures.GroupId(s.E, 2) + "_1", 5);
            // The endpoint takes the planner's Guest_Id as vUserId.
            Func<int, string> remaining = occ => J11toJ13.Json("GetRemainingGuestListForMenuDrink", "vUserId", J11toJ13.Text("SELECT Guest_Id FROM UserEvents WHERE Id = " + planner),
                "vEventId", s.E.EventId, "vOccId", occ);
            string ravi = "{\"GuestList\":[{\"GuestId\":\"" + J11toJ13.Text("SELECT Guest_Id FROM UserEvents WHERE Id = " + s.Ravi) + "\",\"GuestName\":\"Ravi Shah\",\"CreatedBy\":\"Asha Rao\"," +
                "\"ParentId\":\"0\",\"ParentName\":\"\",\"GroupId\":\"" + Fixtures.GroupId(s.E, 4) + "\",\"GroupName\":\"Friends\"}]}";
            // the couple (attending, without choice) are not listed
            Assert.Equal(ravi, remaining(s.Wedding));
            J11toJ13.Choose(s.Ravi, 2, 0);
            // A menu without a drink still leaves him listed.
            Assert.Equal(ravi, remaining(s.Wedding));
            J11toJ13.Choose(s.Ravi, 2, 3);
            // Once he has both, the list is empty.
            Assert.Equal("{\"GuestList\":[]}", remaining(s.Wedding));
            // At the mehendi, which offers no menu or drink, a message comes back instead of a
            // list.
            Assert.Equal("{\"success\":\"1\",\"data\":\"No menu and drink selected\"}", remaining(s.Mehendi));
        }

        [Fact]
        public void ProcessGuestMenuAndDrinkTakeAJsonArrayAndAnswerWhetherEveryoneChose()
        {
            // The form value is a JSON array of rows: "true" when no row has id 0, "false" when
            // one does, and "true" for an empty array.
            Assert.Equal("true", J11toJ13.Json("ProcessGuestMenu", "tblGstMenu", "[{\"UserId\":1000001,\"MenuId\":2},{\"UserId\":1000002,\"MenuId\":1}]"));
            Assert.Equal("false", J11toJ13.Json("ProcessGuestMenu", "tblGstMenu", "[{\"UserId\":1000001,\"MenuId\":2},{\"UserId\":1000002,\"MenuId\":0}]"));
            Assert.Equal("true", J11toJ13.Json("ProcessGuestDrink", "tblGstDrink", "[]"));
            Assert.Equal("false", J11toJ13.Json("ProcessGuestDrink", "tblGstDrink", "[{\"UserId\":1000001,\"DrinkId\":0}]"));
            // a row without the column: false, and the error is logged
            string errors = StandIn.ErrorLog();
            Assert.Equal("false", J11toJ13.Json("ProcessGuestDrink", "tblGstDrink", "[{\"UserId\":1000001}]"));
            Assert.Contains("ProcessGuestDrinkProcessGuestDrinkColumn 'DrinkId' does not belong to table", StandIn.ErrorLog().Substring(errors.Length));
            string body;
            // A JSON object instead of an array makes Dispatch answer with status 400.
            Assert.Equal(400, Guest.Program.Dispatch("/GuestXMLJson/ProcessGuestMenu", new NameValueCollection { { "tblGstMenu", "{\"MenuId\":1}" } }, out body));
        }
    }

    // J13: the menu and drink counts of an occasion, and locking the choices
    public class MenuDrinkCountTests
    {
        // At the wedding attend the event's maker (no choice), the groom (menu 1, drink 4), the bride (menu 2, no drink) and Ravi (menu 1, drink 3)
        static J11toJ13.Scene Chosen()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            J11toJ13.Choose(s.Ravi, 1, 3);
            J11toJ13.Choose(s.E.GroomId, 1, 4);
            J11toJ13.Choose(s.E.BrideId, 2, 0);
            return s;
        }

        static string Counts(JToken vList, string vId, string vName)
        {
            // Example: an entry with MenuId 1, MenuName Vegetarian and UserCount 2 gives
            // "1:Vegetarian:2".
            return string.Join(",", vList.Select(x => x[vId] + ":" + x[vName] + ":" + x["UserCount"]));
        }

        static string Counts(XElement vList, string vId, string vName, string vCount = "UserCount")
        {
            // vCount lets the XML drink list, which names its count xUserCount, share this helper.
            return string.Join(",", vList.Elements().Select(x => x.Element(vId).Value + ":" + x.Element(vName).Value + ":" + x.Element(vCount).Value));
        }

        [Fact]
        public void GetOccMenuDrinkUserCountCountsTheAttendingGuestsOfEachMenuAndDrink()
        {
            J11toJ13.Scene s = Chosen();
            // Ravi's answer stored again takes the place of the earlier one: he is counted once
            Assert.Equal(J11toJ13.Done, J11toJ13.Json("StoreUserMenuDrinkOccDetails", "vUserId", s.Ravi, "vEventId", s.E.EventId, "vMenuId", 0, "vDrinkId", 0,
                "OccIds", s.Wedding + "_1", "vCreatedBy", s.E.UserId));
            // Only one valid wedding answer remains for Ravi.
            Assert.Equal(s.Wedding + ":1", J11toJ13.Answers(s.Ravi));
            JObject counts = JObject.Parse(J11toJ13.Json("GetOccMenuDrinkUserCount", "vOccId", s.Wedding, "vEventId", s.E.EventId));
            // Menu 1 counts Ravi and the groom and menu 2 the bride; the maker has no choice, and
            // menu 3 is listed with 0.
            Assert.Equal("1:Vegetarian:2,2:Non-vegetarian:1,3:Vegan:0", Counts(counts["Menu"], "MenuId", "MenuName"));
            // Every drink of the master is listed: beer is Ravi's and wine is the groom's.
            Assert.Equal("1:Soft drinks:0,2:Juice:0,3:Beer:1,4:Wine:1,5:Whisky:0", Counts(counts["Drink"], "DrinkId", "DrinkName"));
            // a guest who does not attend is not counted
            Db.Scalar("UPDATE OccGuestMaster SET Guest_Status = 2 WHERE User_Id = " + s.Ravi);
            Assert.StartsWith("{\"Menu\":[{\"MenuId\":\"1\",\"MenuName\":\"Vegetarian\",\"UserCount\":\"1\"}", J11toJ13.Json("GetOccMenuDrinkUserCount", "vOccId", s.Wedding, "vEventId", s.E.EventId));
        }

        [Fact]
        public void GetOccMenuDrinkUserCountNewCountsTheOccasionsOffersWithTheDefaultForThoseWithoutOwnChoice()
        {
            J11toJ13.Scene s = Chosen();
            JObject counts = JObject.Parse(J11toJ13.Json("GetOccMenuDrinkUserCountNew", "vOccId", s.Wedding, "vEventId", s.E.EventId));
            // menu 2 is the wedding's default: it counts the guests who chose neither menu 1 nor nothing
            Assert.Equal("1:Vegetarian:2,2:Non-vegetarian:1,0:No preference selected:1", Counts(counts["Menu"], "MenuId", "MenuName"));
            // the wedding's drinks have no default: every drink, and those without choice
            Assert.Equal("1:Soft drinks:0,2:Juice:0,3:Beer:1,4:Wine:1,5:Whisky:0,0:No preference selected:2", Counts(counts["Drink"], "DrinkId", "DrinkName"));
            // an occasion that offers nothing counts nothing
            Assert.Equal("{\"Menu\":[],\"Drink\":[]}", J11toJ13.Json("GetOccMenuDrinkUserCountNew", "vOccId", s.Mehendi, "vEventId", s.E.EventId));
        }

        [Fact]
        public void GetOccMenuDrinkUserCountXMLWritesTheCounts()
        {
            J11toJ13.Scene s = Chosen();
            XElement root = J11toJ13.Xml(path => J11toJ13.Web("GetOccMenuDrinkUserCountXML", "vOccId", s.Wedding, "vEventId", s.E.EventId, "vFilePath", path));
            // Same numbers as the JSON count.
            Assert.Equal("1:Vegetarian:2,2:Non-vegetarian:1,3:Vegan:0", Counts(root.Element("Menus"), "MenuId", "MenuName"));
            Assert.Equal("1:Soft drinks:0,2:Juice:0,3:Beer:1,4:Wine:1,5:Whisky:0", Counts(root.Element("Drinks"), "DrinkId", "DrinkName", "xUserCount"));
        }

        [Fact]
        public void GetOccMenuDrinkUserCountNewXMLWritesTheCountsOfTheOccasionsOffers()
        {
            J11toJ13.Scene s = Chosen();
            // the maker's menu 3, which the wedding does not offer, counts with its first menu
            J11toJ13.Choose(s.E.AccountId, 3, 0);
            XElement root = J11toJ13.Xml(path => J11toJ13.Web("GetOccMenuDrinkUserCountNewXML", "vOccId", s.Wedding, "vEventId", s.E.EventId, "vFilePath", path));
            Assert.Equal("Menus=|Drinks=", J11toJ13.Flat(root));
            // Menu 1 now counts Ravi, the groom and the maker's unoffered menu 3, giving 3, and
            // only the offered drinks 3 and 4 appear.
            Assert.Equal("1:Vegetarian:3,2:Non-vegetarian:1", Counts(root.Element("Menus"), "MenuId", "MenuName"));
            Assert.Equal("3:Beer:1,4:Wine:1", Counts(root.Element("Drinks"), "DrinkId", "DrinkName"));
        }

        [Fact]
        public void LockMenuDrinkLocksTheOccasionAndGetLockFlagReadsIt()
        {
            J11toJ13.Scene s = J11toJ13.NewScene();
            // The flag reads 0 before locking.
            Assert.Equal("{\"success\":\"1\",\"data\":\"0\"}", J11toJ13.Json("GetLockFlag", "vOccId", s.Wedding));
            Assert.Equal(J11toJ13.Done, J11toJ13.Json("LockMenuDrink", "vOccId", s.Wedding, "vCreatedBy", s.E.UserId));
            // Lock_Flag and UpdatedBy change on the wedding row only, so the mehendi still reads
            // 0.
            Assert.Equal("1|" + s.E.UserId, J11toJ13.Text("SELECT CONCAT_WS('|', Lock_Flag, UpdatedBy) FROM EventMaster WHERE Id = " + s.Wedding));
            Assert.Equal("{\"success\":\"1\",\"data\":\"1\"}", J11toJ13.Json("GetLockFlag", "vOccId", s.Wedding));
            Assert.Equal("{\"success\":\"1\",\"data\":\"0\"}", J11toJ13.Json("GetLockFlag", "vOccId", s.Mehendi));
        }

        [Fact]
        public void CheckLockMenuDrinkFlagsAnOccasionWhileAnAttendingGuestHasNoMenuOrDrink()
        {
            J11toJ13.Scene s = Chosen();
            Func<string> check = () => J11toJ13.Json("CheckLockMenuDrink", "vEventId", s.E.EventId, "vOccId", s.Wedding, "vUserId", s.E.UserId);
            const string flagged = "{\"success\":\"1\",\"Flag\":\"1\"}";
            // The flag stays 1 while anyone attending lacks a menu or a drink: first the maker,
            // then the bride with no drink; once the bride has both, it drops to 0.
            Assert.Equal(flagged, check());
            J11toJ13.Choose(s.E.AccountId, 2, 3);
            Assert.Equal(flagged, check());
            J11toJ13.Choose(s.E.BrideId, 2, 3);
            Assert.Equal("{\"success\":\"1\",\"Flag\":\"0\"}", check());
        }
    }
}
