/*
 * Tests the guest-list, attendance-report and RSVP endpoints of the GuestXMLJson and GuestXMLWeb
 * classes against one shared guest setup. Each test builds a fresh GuestLists, which creates an
 * event, three guests across two groups and their answers at two occasions. It then calls an
 * endpoint through AddGuestTests.Call, with name/value pairs built by GuestLists.V. JSON answers
 * are read by searching the text, and XML endpoints write a temporary file that is loaded back.
 * GuestLists.Ids reduces either form to the order in which the three known guests first appear, so
 * most checks compare a short name list such as "Anil,Ravi".
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // Shared by the J08 to J10 tests: an event with guests in two groups and answers for two occasions
    class GuestLists
    {
        /// <summary>
        /// The fixture event; the occasion ids, group ids and the account and user ids passed to
        /// the endpoints all come from it.
        /// </summary>
        public Fixtures.CoupleEvent E;
        /// <summary>
        /// Database ids: Wed and Meh are the first and second of the event's occasions, Family and
        /// Friends are group ids, and Ravi, Meera and Anil are guest ids that Ids maps back to
        /// names.
        /// </summary>
        public int Wed, Meh, Family, Friends, Ravi, Meera, Anil;
        /// <summary>
        /// Ev is the event id as text and Occs is the two occasion ids joined with a comma, e.g.
        /// "12,13", for the endpoints that take several occasions.
        /// </summary>
        public string Ev, Occs;

        // Ravi and Meera (Friends) and Anil (Family), added by the event's user; answers: Ravi attends the wedding and waits on the
        // mehendi, Meera does not attend the wedding (not invited to the mehendi), Anil waits on the wedding and attends the mehendi.
        // The user (its user-events id) sees Family and Friends, with no count set; Ravi sits at the wedding's table "Rose" beside an empty chair.
        public GuestLists()
        {
            // Each GuestLists builds its own event, so tests never share guests or answers.
            E = Fixtures.NewEvent();
            Wed = E.OccIds[0]; Meh = E.OccIds[1]; Family = Fixtures.GroupId(E, 3); Friends = Fixtures.GroupId(E, 4);
            Ravi = Fixtures.NewGuest(E, "Ravi"); Meera = Fixtures.NewGuest(E, "Meera");
            // Anil goes through AddGuestDetails rather than NewGuest so that his group can be set
            // to Family with vGroupId.
            NameValueCollection anil = Fixtures.GuestRequest(E, "Anil", Fixtures.NewPhone());
            anil.Set("vGroupId", Family.ToString());
            // The new id is the fourth double-quoted string of the reply: splitting
            // {"A":"1","B":"2"} on quotes gives {, A, :, 1, ",", B, :, 2, so index 7 holds 2.
            Anil = Convert.ToInt32(AddGuestTests.Call("/GuestXMLJson/AddGuestDetails", anil).Split('"')[7]);
            // Read against the answers described above, the third argument is 1 for attending, 0
            // for waiting and 2 for not attending; Meera gets no mehendi row, which keeps her not
            // invited there.
            Fixtures.Invite(Ravi, Wed, 1); Fixtures.Invite(Ravi, Meh, 0); Fixtures.Invite(Meera, Wed, 2);
            // Anil's extra argument 2 goes with the two companions counted in
            // GetEventUserGroupRemCountNew.
            Fixtures.Invite(Anil, Wed, 0, 2); Fixtures.Invite(Anil, Meh, 1);
            Fixtures.HostGroupAccess(E.AccountId, Family); Fixtures.HostGroupAccess(E.AccountId, Friends);
            // The wedding table "Rose" holds Ravi plus one empty chair, which gives the seated and
            // empty-chair counts checked later.
            Fixtures.NewTable(E, Wed, "Rose", Ravi, 0);
            Ev = E.EventId.ToString(); Occs = Wed + "," + Meh;
        }

        /// <summary>
        /// Turns alternating names and values into form values, e.g. V("vEventId", 5, "vOrderBy",
        /// 1) gives vEventId=5 and vOrderBy=1; an odd count throws IndexOutOfRangeException on the
        /// last name.
        /// </summary>
        public static NameValueCollection V(params object[] vNamesAndValues)
        {
            NameValueCollection values = new NameValueCollection();
            for (int i = 0; i < vNamesAndValues.Length; i += 2)
            {
                // Convert.ToString renders numbers and ids as text; a repeated name is appended to
                // the existing entry as a comma-separated value instead of replacing it.
                values.Add(Convert.ToString(vNamesAndValues[i]), Convert.ToString(vNamesAndValues[i + 1]));
            }
            return values;
        }

        public static string Json(string vMethod, params object[] vNamesAndValues)
        {
            // Every JSON endpoint here lives under /GuestXMLJson/, so only the method name and its
            // pairs vary.
            return AddGuestTests.Call("/GuestXMLJson/" + vMethod, V(vNamesAndValues));
        }

        // An XML method of vClass that writes the file named by vFileName: returns the file read back
        public static XDocument Xml(string vClass, string vMethod, string vFileName, params object[] vNamesAndValues)
        {
            // A new GUID, formatted "N" as 32 hex digits, gives each call its own file in the temp
            // folder.
            string file = Path.Combine(Path.GetTempPath(), "j08-" + Guid.NewGuid().ToString("N") + ".xml");
            // The file name is added as one more pair under vFileName, because the classes use
            // different parameter names (vFilePath, pfilepath, filepath, pFilepath); the call must
            // reply exactly "true" before the file is read.
            Assert.Equal("true", AddGuestTests.Call("/" + vClass + "/" + vMethod, V(vNamesAndValues.Concat(new object[] { vFileName, file }).ToArray())));
            return XDocument.Load(file);
        }

        // The values of the elements named vName, in order ("a,b")
        public static string All(XDocument vDoc, string vName)
        {
            // Descendants searches the whole document in order, so nested elements of the same
            // name all count; no match gives an empty string.
            return string.Join(",", vDoc.Descendants(vName).Select(x => x.Value));
        }

        // The user-events ids in a JSON text, in order
        public string Ids(string vJson)
        {
            // For each of the three ids, this finds the first place the id appears as a quoted
            // string, drops ids that never appear and sorts the rest by position. For example,
            // Anil found at 10 and Ravi at 50 with Meera absent gives "Anil,Ravi". Guests other
            // than these three, such as the event's own people, are never reported.
            return string.Join(",", new[] { Ravi, Meera, Anil }.Select(id => new { id, at = vJson.IndexOf("\"" + id + "\"") })
                .Where(x => x.at >= 0).OrderBy(x => x.at).Select(x => x.id == Ravi ? "Ravi" : x.id == Meera ? "Meera" : "Anil"));
        }

        public string Ids(XDocument vDoc)
        {
            // Quoting the contents of every UserId element lets the JSON search work on XML; an id
            // held only in other elements is not counted.
            return Ids(vDoc.ToString().Replace("<UserId>", "\"").Replace("</UserId>", "\""));
        }
    }

    // J08: guest lists filtered by occasion, attendance, group and search text, with counts
    public class GuestListTests
    {
        [Fact]
        public void MasterJsonAndMasterXmlListTheMastersAndTheOccasions()
        {
            // The constructor inserts the whole setup, so each test starts from this state plus
            // whatever the test adds.
            GuestLists g = new GuestLists();
            string body = GuestLists.Json("MasterJson", "vEventId", g.Ev);
            // The master lists include the menu and relation tables as well as the event's own
            // groups, matched here with the Friends group id.
            Assert.Contains("{\"MenuId\":\"3\",\"MenuName\":\"Vegan\"}", body);
            Assert.Contains("{\"RelationId\":\"3\",\"RelationName\":\"Friend\"}", body);
            Assert.Contains("{\"GGroupId\":\"" + g.Friends + "\",\"GGroupName\":\"Friends\"}", body);
            XDocument xml = GuestLists.Xml("GuestXMLJson", "MasterXML", "vFilePath", "vEventId", g.Ev);
            // The XML form writes the relation names in the listed order and the two occasions in
            // OccIds order.
            Assert.Equal("Family,Relative,Friend,Colleague,Neighbour", GuestLists.All(xml, "RelationName"));
            Assert.Equal("Wedding,Mehendi", GuestLists.All(xml, "OccName"));
        }

        [Fact]
        public void GetGuestListJsonListsTheEventsPeople()
        {
            GuestLists g = new GuestLists();
            string body = GuestLists.Json("GetGuestListJson", "vEventId", g.Ev);
            // Without filters the reply lists the three guests in the order they were added.
            Assert.Equal("Ravi,Meera,Anil", g.Ids(body));
            Assert.Contains("\"UserId\":\"" + g.Anil + "\",\"FirstName\":\"Anil\",\"LastName\":\"Shah\"", body);
        }

        [Fact]
        public void GetGuestOccListJsonSortsEachMatchingGuestsOccasionsByAnswer()
        {
            GuestLists g = new GuestLists();
            // The lower-case "sha" matching every surname "Shah" shows the search ignores case.
            string body = GuestLists.Json("GetGuestOccListJson", "vEventId", g.Ev, "vSearchStr", "sha");
            // Every guest matches, and the reply is sorted by first name: Anil, Meera, Ravi.
            Assert.Equal("Anil,Meera,Ravi", g.Ids(body));
            // Ravi's mehendi answer (0) falls under Waiting and his wedding answer (1) under
            // Attending.
            Assert.Contains("\"UserName\":\"Ravi Shah\",\"Waiting\":[{\"OccId\":\"" + g.Meh + "\",\"OccName\":\"Mehendi\"}],\"Attending\":[{\"OccId\":\"" + g.Wed + "\"", body);
        }

        [Fact]
        public void GetGuestOccListJsonWithFilterListsByLetterTheGuestsWithThatAnswer()
        {
            GuestLists g = new GuestLists();
            // Attending at either occasion: Ravi attends the wedding, Anil the mehendi and Meera
            // neither, so Anil and Ravi are returned in A-to-Z order (vOrderBy 1).
            string attending = GuestLists.Json("GetGuestOccListJsonWithFilter", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Occs, "vFAttend", 1, "vSearchStr", "Shah");
            Assert.Equal("Anil,Ravi", g.Ids(attending));
            // Guests are keyed by first letter, and only the matching answer is listed, so Anil's
            // Waiting stays empty although he waits on the wedding.
            Assert.Contains("{\"A\":[{\"UserId\":\"" + g.Anil + "\",\"UserName\":\"Anil Shah\",\"Waiting\":[],\"Attending\":[{\"OccId\":\"" + g.Meh + "\"", attending);
            // not attending, Z to A; any other answer: everyone, with all their answers
            Assert.Equal("Meera", g.Ids(GuestLists.Json("GetGuestOccListJsonWithFilter", "vEventId", g.Ev, "vOrderBy", 2, "vFOccId", g.Occs, "vFAttend", 2, "vSearchStr", "")));
            // With answer 9 everyone is listed, and vOrderBy 2 puts them Z to A: Ravi, Meera,
            // Anil.
            Assert.Equal("Ravi,Meera,Anil", g.Ids(GuestLists.Json("GetGuestOccListJsonWithFilter", "vEventId", g.Ev, "vOrderBy", 2, "vFOccId", g.Occs, "vFAttend", 9, "vSearchStr", "Shah")));
            // a first name that starts with no letter of A to Z is listed under its own first letter
            int elodie = Fixtures.NewGuest(g.E, "Élodie");
            Fixtures.Invite(elodie, g.Wed, 1);
            Assert.Contains("{\"É\":[{\"UserId\":\"" + elodie + "\"", GuestLists.Json("GetGuestOccListJsonWithFilter", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Wed, "vFAttend", 1, "vSearchStr", ""));
        }

        [Fact]
        public void GetGuestOccListJsonWithFilterNewTagsTheFirstOfALetterAndNamesTheTable()
        {
            GuestLists g = new GuestLists();
            int elodie = Fixtures.NewGuest(g.E, "Élodie");
            Fixtures.Invite(elodie, g.Wed, 1);
            // Élodie is not one of the ids Ids maps, so only Ravi shows in the name list, while
            // the raw body still holds her.
            string body = GuestLists.Json("GetGuestOccListJsonWithFilterNew", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Wed, "vFAttend", 1, "vSearchStr", "Shah");
            Assert.Equal("Ravi", g.Ids(body));
            // A guest carries a "tag" with the letter when it is the first of that letter, here É
            // and R.
            Assert.Contains("\"tag\":\"É\",\"UserId\":\"" + elodie + "\"", body);
            Assert.Contains("\"tag\":\"R\",\"UserId\":\"" + g.Ravi + "\"", body);
            // The wedding entry names the guest's table, and Ravi's is Rose.
            Assert.Contains("\"OccName\":\"Wedding\",\"TableId\":\"", body);
            Assert.Contains("\"TableName\":\"Rose\"", body);
        }

        [Fact]
        public void GetGuestOccListWithFilterXmlWritesTheGuestsWithThatAnswer()
        {
            GuestLists g = new GuestLists();
            int elodie = Fixtures.NewGuest(g.E, "Élodie");
            // Élodie waits on the wedding, adding a third waiting guest.
            Fixtures.Invite(elodie, g.Wed, 0);
            XDocument xml = GuestLists.Xml("GuestXMLJson", "GetGuestOccListWithFilterXML", "vFilePath", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Occs, "vFAttend", 0, "vSearchStr", "Shah");
            Assert.Equal("Anil,Ravi", g.Ids(xml));
            // Waiting at either occasion gives Anil (wedding), Ravi (mehendi) and Élodie
            // (wedding): three Guest elements.
            Assert.Equal(3, xml.Descendants("Guest").Count());
            Assert.Contains(elodie.ToString(), GuestLists.All(xml, "UserId"));
            // One occasion per guest in list order; Wedding,Mehendi,Wedding places Élodie after
            // Ravi, after the A-to-Z letters.
            Assert.Equal("Wedding,Mehendi,Wedding", GuestLists.All(xml, "OccName"));
        }

        [Fact]
        public void GetGuestOccListFilterCountsEachGroupsAnswersAtTheOccasion()
        {
            GuestLists g = new GuestLists();
            // With the event's user as vLUserId, attending at the wedding gives only Ravi.
            string body = GuestLists.Json("GetGuestOccListFilter", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Wed, "vFAttend", 1, "vLUserId", g.E.UserId);
            Assert.Equal("Ravi", g.Ids(body));
            // Family is still listed, with a count of 0 and no guests, because Anil only waits at
            // the wedding.
            Assert.Contains("{\"GroupId\":\"" + g.Family + "\",\"GroupName\":\"Family\",\"TotalCount\":\"0\",\"Guests\":[]}", body);
            Assert.Contains("{\"GroupId\":\"" + g.Friends + "\",\"GroupName\":\"Friends\",\"TotalCount\":\"1\"", body);
            // 4: the guests the user added who are not invited to the occasion
            body = GuestLists.Json("GetGuestOccListFilter", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Meh, "vFAttend", 4, "vLUserId", g.E.UserId);
            Assert.Equal("Meera", g.Ids(body));
        }

        [Fact]
        public void GetGuestOccListFilterAndGetEventAllUserListACoPlannersOwnGuests()
        {
            GuestLists g = new GuestLists();
            // Priya is stored in Friends, and her new id is read from index 7 of the split reply,
            // as in the constructor.
            int planner = Convert.ToInt32(AddGuestTests.Call("/GuestXMLJson/StoreGuestDetails",
                AddGuestTests.DetailsRequest(g.E, g.E.AccountId, g.Friends, "Priya", Fixtures.NewPhone())).Split('"')[7]);
            // Her returned id is then given group access to Friends through the account obtained
            // by J14toJ21.Account.
            int account = J14toJ21.Account(g.E, planner);
            Fixtures.GroupAccess(g.E, account, g.Friends + "_1", 5);
            NameValueCollection request = Fixtures.GuestRequest(g.E, "Kiran", Fixtures.NewPhone());
            // Adding Kiran with the planner as vLUserId records the planner as the one who added
            // him.
            request.Set("vLUserId", planner.ToString());
            int kiran = Convert.ToInt32(AddGuestTests.Call("/GuestXMLJson/AddGuestDetails", request).Split('"')[7]);
            Fixtures.Invite(kiran, g.Wed, 0);
            string body = GuestLists.Json("GetGuestOccListFilter", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Wed, "vFAttend", 0, "vLUserId", planner);
            Assert.Contains("\"UserId\":\"" + kiran + "\",\"UserName\":\"Kiran Shah\"", body);
            Assert.Contains("\"FavoriteFlag\":\"0\"", body);
            // Anil also waits at the wedding but is absent, so the planner's list holds only the
            // guests the planner added.
            Assert.Equal("", g.Ids(body));
            // filtered by who added them
            body = GuestLists.Json("GetEventAllUser", "vEventId", g.Ev, "vUserId", planner, "vFOccId", g.Wed, "vOrderBy", 1, "vFAttend", 0, "vFilterUserId", planner);
            Assert.Contains("\"UserId\":\"" + kiran + "\",\"UserName\":\"Kiran Shah\"", body);
        }

        [Fact]
        public void GetGuestOccListFilterXmlWritesTheGroupsAndTheirCounts()
        {
            GuestLists g = new GuestLists();
            // The web XML waits at the wedding for the account: Anil.
            XDocument xml = GuestLists.Xml("GuestXMLWeb", "GetGuestOccListFilterXML", "pfilepath", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Wed, "vFAttend", 0, "vLUserId", g.E.AccountId);
            Assert.Equal("Anil", g.Ids(xml));
            // Family counts 1 and Friends 0, and AllTotalCount sums them to 1.
            Assert.Equal("1,0", GuestLists.All(xml, "TotalCount"));
            Assert.Equal("1", GuestLists.All(xml, "AllTotalCount"));
        }

        [Fact]
        public void GetGuestOccListFilterGroupListsOneGroup()
        {
            GuestLists g = new GuestLists();
            // Only Friends at the wedding with answer 2 gives Meera; GroupCount 2 counts the whole
            // group, Ravi and Meera, not just the match.
            string body = GuestLists.Json("GetGuestOccListFilterGroup", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Wed, "vFAttend", 2, "vGroupId", g.Friends, "vLUserId", g.E.UserId);
            Assert.Equal("Meera", g.Ids(body));
            Assert.Contains("\"GroupName\":\"Friends\",\"GroupCount\":\"2\",\"UserId\":\"" + g.Meera + "\"", body);
            // the group goes with the first guest shown, also when the guests before are not
            body = GuestLists.Json("GetGuestOccListFilterGroup", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Wed, "vFAttend", 1, "vGroupId", g.Friends, "vLUserId", g.E.UserId);
            Assert.Contains("\"GroupName\":\"Friends\",\"GroupCount\":\"2\",\"UserId\":\"" + g.Ravi + "\"", body);
        }

        [Fact]
        public void GetGuestOccListFilterGroupXmlWritesOneGroupsGuestsWithThatAnswer()
        {
            GuestLists g = new GuestLists();
            // This JSON-class XML takes no vLUserId; waiting at either occasion within Friends
            // gives Ravi, who waits on the mehendi.
            XDocument json = GuestLists.Xml("GuestXMLJson", "GetGuestOccListFilterGroupXML", "pfilepath", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Occs, "vFAttend", 0, "vGroupId", g.Friends);
            Assert.Equal("Ravi", g.Ids(json));
            Assert.Single(json.Descendants("Users").Elements("User"));
            // AddedbyList names the user who added the guests, the event's user.
            Assert.Equal(g.E.UserId.ToString(), json.Descendants("AddedbyList").Single().Element("User").Element("UserId").Value);
            // The web class needs vLUserId; waiting at the wedding within Family gives Anil and a
            // GroupCount of 1.
            XDocument web = GuestLists.Xml("GuestXMLWeb", "GetGuestOccListFilterGroupXML", "pfilepath", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Wed, "vFAttend", 0, "vGroupId", g.Family, "vLUserId", g.E.AccountId);
            Assert.Equal("Anil", g.Ids(web));
            Assert.Equal("1", GuestLists.All(web, "GroupCount"));
        }

        [Fact]
        public void GetGuestOccListFilterSearchXmlWritesTheMatchingGuestsByGroup()
        {
            GuestLists g = new GuestLists();
            // A "Shah" search waiting at the wedding matches only Anil.
            XDocument json = GuestLists.Xml("GuestXMLJson", "GetGuestOccListFilterSearchXML", "pfilepath", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Wed, "vFAttend", 0, "vSearchStr", "Shah", "vLUserId", g.E.AccountId);
            Assert.Equal("Anil", g.Ids(json));
            // "Rav" matches Ravi among those attending the wedding.
            XDocument web = GuestLists.Xml("GuestXMLWeb", "GetGuestOccListFilterSearchXML", "pfilepath", "vEventId", g.Ev, "vOrderBy", 1, "vFOccId", g.Wed, "vFAttend", 1, "vSearchStr", "Rav", "vLUserId", g.E.AccountId);
            Assert.Equal("Ravi", g.Ids(web));
            // Groups without a matching guest are left out, so only Friends is written.
            Assert.Equal("Friends", GuestLists.All(web, "GroupName"));
        }

        [Fact]
        public void GetEventAllUserListsTheUsersGroupsWithTheirGuests()
        {
            GuestLists g = new GuestLists();
            // Not attending at the wedding gives Meera; with the event's user, Friends shows
            // AllowedFlag 1 and a GroupCount of 2.
            string body = GuestLists.Json("GetEventAllUser", "vEventId", g.Ev, "vUserId", g.E.UserId, "vFOccId", g.Wed, "vOrderBy", 1, "vFAttend", 2);
            Assert.Equal("Meera", g.Ids(body));
            Assert.Contains("{\"GroupId\":\"" + g.Friends + "\",\"GroupName\":\"Friends\",\"AllowedFlag\":\"1\",\"GroupCount\":\"2\"", body);
            // filtered by who added them
            Assert.Equal("", g.Ids(GuestLists.Json("GetEventAllUser", "vEventId", g.Ev, "vUserId", g.E.UserId, "vFOccId", g.Wed, "vOrderBy", 1, "vFAttend", 2, "vFilterUserId", "0")));
        }

        [Fact]
        public void GetEventUserSearchListsTheMatchingGuestsByGroup()
        {
            GuestLists g = new GuestLists();
            // "i" matches Ravi and Anil but not "Meera" or "Shah", so Meera drops out; Family is
            // listed before Friends.
            string body = GuestLists.Json("GetEventUserSearch", "vEventId", g.Ev, "vUserId", g.E.UserId, "vSearchStr", "i");
            Assert.Equal("Anil,Ravi", g.Ids(body));
            Assert.Contains("{\"GroupId\":\"" + g.Family + "\",\"GroupName\":\"Family\",\"UserId\":\"" + g.Anil + "\"", body);
        }

        [Fact]
        public void GetEventUserCountCountsTheGuestsOfTheUsersGroups()
        {
            GuestLists g = new GuestLists();
            // Family holds Anil and Friends holds Ravi and Meera; GuestCount is an unquoted number
            // while the other values are quoted, and AllowedFlag is 0 for the account id.
            Assert.Equal("{\"Groups\":[{\"GroupId\":\"" + g.Family + "\",\"GroupName\":\"Family\",\"GuestCount\":1,\"AllowedFlag\":\"0\"},{\"GroupId\":\"" + g.Friends +
                "\",\"GroupName\":\"Friends\",\"GuestCount\":2,\"AllowedFlag\":\"0\"}]}", GuestLists.Json("GetEventUserCount", "vEventId", g.Ev, "vUserId", g.E.AccountId));
            XDocument xml = GuestLists.Xml("GuestXMLWeb", "GetEventUserCount", "vFilePath", "vEventId", g.Ev, "vUserId", g.E.AccountId);
            // The XML form gives the same counts in group order.
            Assert.Equal("1,2", GuestLists.All(xml, "GuestCount"));
        }

        [Fact]
        public void GetEventUserGroupListsAGroupAndRefusesAGroupOfAnotherEvent()
        {
            GuestLists g = new GuestLists();
            string body = GuestLists.Json("GetEventUserGroup", "vEventId", g.Ev, "vUserId", g.E.AccountId, "vGroupId", g.Friends);
            // Friends' guests come back by first name: Meera before Ravi.
            Assert.Equal("Meera,Ravi", g.Ids(body));
            XDocument xml = GuestLists.Xml("GuestXMLWeb", "GetEventUserGroup", "vFilePath", "vEventId", g.Ev, "vUserId", g.E.AccountId, "vGroupId", g.Family);
            Assert.Equal("Anil", g.Ids(xml));
            // Group 0 is refused with an empty reply from JSON and "false" from the web XML class.
            Assert.Equal("", GuestLists.Json("GetEventUserGroup", "vEventId", g.Ev, "vUserId", g.E.AccountId, "vGroupId", 0));
            // Path.GetTempFileName creates a real file to pass as vFilePath, though no document is
            // written to it.
            Assert.Equal("false", AddGuestTests.Call("/GuestXMLWeb/GetEventUserGroup", GuestLists.V("vEventId", g.Ev, "vUserId", g.E.AccountId, "vGroupId", 0, "vFilePath", Path.GetTempFileName())));
        }

        [Fact]
        public void GetAllUserCountCountsAttendingSeatedAndEmptyChairs()
        {
            GuestLists g = new GuestLists();
            // attending the wedding: the user, the groom, the bride (EventEntryPoint) and Ravi; Ravi (an adult) is seated beside an empty chair
            Assert.Equal("{\"AttendGuest\":4,\"AllocateGuest\":1,\"EmptyChair\":1,\"BabyCount\":0,\"KidsCount\":0,\"AdultCount\":1}",
                GuestLists.Json("GetAllUserCount", "vOccId", g.Wed, "vEventId", g.Ev, "vUserId", g.E.UserId));
            // The row count of attending wedding rows in OccGuestMaster agrees with AttendGuest 4
            // in the reply.
            Assert.Equal("4", AddGuestTests.Text("SELECT COUNT(*) FROM OccGuestMaster WHERE Occ_Id = " + g.Wed + " AND Guest_Status = 1"));
        }

        [Fact]
        public void GetAllUserCountXmlWritesTheSameCounts()
        {
            GuestLists g = new GuestLists();
            XDocument xml = GuestLists.Xml("GuestXMLJson", "GetAllUserCountXML", "vFilePath", "vOccId", g.Wed, "vEventId", g.Ev);
            // Each element is read separately and joined with "|": the wedding name, 4 attending,
            // 1 seated, 1 empty chair and 1 adult.
            Assert.Equal("Wedding|4|1|1|1", string.Join("|", new[] { "OccName", "AttendGuest", "AllocateGuest", "EmptyChair", "AdultCount" }.Select(n => GuestLists.All(xml, n))));
        }

        [Fact]
        public void GetAllUserXmlWritesTheAttendingGuestsWithoutAChair()
        {
            GuestLists g = new GuestLists();
            // Meera now attends the mehendi, so both she and Anil attend it, and neither has a
            // chair because the only table is at the wedding.
            Fixtures.Invite(g.Meera, g.Meh, 1);
            foreach (string cls in new[] { "GuestXMLJson", "GuestXMLWeb" })
            {
                XDocument xml = GuestLists.Xml(cls, "GetAllUserXML", "vFilePath", "vOccId", g.Meh, "vEventId", g.Ev);
                Assert.Equal("Meera,Anil", g.Ids(xml));
                // each guest's menu and drink, at the occasion listed (AddGuestDetails stored none chosen yet)
                Assert.Equal(g.Meh + "," + g.Meh, GuestLists.All(new XDocument(xml.Descendants("TableDetails").First(t => t.Element("FirstName").Value == "Meera")), "OccId"));
            }
            // At the wedding Ravi is seated, and the other attendees are not among the three
            // mapped ids, so the list is empty.
            Assert.Equal("", g.Ids(GuestLists.Xml("GuestXMLJson", "GetAllUserXML", "vFilePath", "vOccId", g.Wed, "vEventId", g.Ev)));
        }
    }

    // J09: occasion-wise attendance reports
    public class AttendanceReportTests
    {
        [Fact]
        public void GetOccWiseGuestStatusListsTheWaitingAndTheNotInvited()
        {
            GuestLists g = new GuestLists();
            // Waiting (vInvStatus 1) across both occasions: Anil at the wedding and Ravi at the
            // mehendi.
            string waiting = GuestLists.Json("GetOccWiseGuestStatus", "vEventId", g.Ev, "vOccIds", g.Occs, "vInvStatus", 1);
            Assert.Equal("Anil,Ravi", g.Ids(waiting));
            // With no email template for the event, both template fields are "0".
            Assert.EndsWith("\"EmailTemp\":\"0\",\"EmailTempId\":\"0\"}", waiting);
            string notInvited = GuestLists.Json("GetOccWiseGuestStatus", "vEventId", g.Ev, "vOccIds", g.Occs, "vInvStatus", 2);
            // With vInvStatus 2, Meera's wedding answer falls under NonAttending and the mehendi,
            // where she has no row, under NotInvite.
            Assert.Contains("\"UserName\":\"Meera Shah\",\"Waiting\":[],\"Attending\":[],\"NonAttending\":[{\"OccId\":\"" + g.Wed + "\",\"OccName\":\"Wedding\"}],\"NotInvite\":[{\"OccId\":\"" + g.Meh, notInvited);
        }

        [Fact]
        public void GetOccWiseGuestStatusGroupListsOneGroupWithTheMailTemplate()
        {
            GuestLists g = new GuestLists();
            // The template row is inserted first; LAST_INSERT_ID returns its id, and the reply is
            // expected to carry that id.
            string temp = AddGuestTests.Text("INSERT INTO EmailTemplate (Event_Id, Email_Subject, Email_Body) VALUES (" + g.Ev + ", 'Hi', 'Come'); SELECT LAST_INSERT_ID()");
            string body = GuestLists.Json("GetOccWiseGuestStatusGroup", "vEventId", g.Ev, "vOccIds", g.Occs, "vInvStatus", 1, "vGroupId", g.Family);
            Assert.Equal("Anil", g.Ids(body));
            // Once a template exists, EmailTemp turns to "1" and EmailTempId is that row's id.
            Assert.EndsWith("\"EmailTemp\":\"1\",\"EmailTempId\":\"" + temp + "\"}", body);
            // The same waiting filter within Friends gives Ravi, written with his group name.
            XDocument xml = GuestLists.Xml("GuestXMLWeb", "GetOccWiseGuestStatusGroup", "vFilePath", "vEventId", g.Ev, "vOccIds", g.Occs, "vInvStatus", 1, "vGroupId", g.Friends);
            Assert.Equal("Ravi", g.Ids(xml));
            Assert.Equal("Friends", GuestLists.All(xml, "GroupName"));
        }

        [Fact]
        public void GetOccWiseGuestStatusGroupCountCountsTheWaitingOrTheReminded()
        {
            GuestLists g = new GuestLists();
            // waiting at the wedding: Anil (Family)
            Assert.Contains("\"Guests\":[{\"GroupId\":\"" + g.Family + "\",\"GroupName\":\"Family\",\"TotalCount\":\"1\"}]",
                GuestLists.Json("GetOccWiseGuestStatusGroupCount", "vEventId", g.Ev, "vOccIds", g.Wed, "vInvStatus", 1, "vUserId", g.E.AccountId));
            // the reminder counts those who attend
            Assert.Contains("\"Guests\":[{\"GroupId\":\"" + g.Friends + "\",\"GroupName\":\"Friends\",\"TotalCount\":\"1\"}]",
                GuestLists.Json("GetOccWiseGuestStatusGroupCount", "vEventId", g.Ev, "vOccIds", g.Wed, "vInvStatus", 0, "vUserId", g.E.AccountId, "vRemainderFlag", 1));
            // An empty vOccIds is answered with the ErrorLog message instead of counts.
            Assert.Contains("\"ErrorLog\":\"Please Select Occasion\"", GuestLists.Json("GetOccWiseGuestStatusGroupCount", "vEventId", g.Ev, "vOccIds", "", "vInvStatus", 1, "vUserId", g.E.AccountId));
        }

        [Fact]
        public void GetOccWiseGuestStatusGroupCountXmlWritesTheCounts()
        {
            GuestLists g = new GuestLists();
            XDocument xml = GuestLists.Xml("GuestXMLWeb", "GetOccWiseGuestStatusGroupCountXML", "vFilePath", "vEventId", g.Ev, "vOccIds", g.Meh, "vInvStatus", 1, "vUserId", g.E.AccountId);
            // The XML form keeps zero groups: at the mehendi only Ravi waits, giving Family:0 and
            // Friends:1.
            Assert.Equal("Family:0,Friends:1", string.Join(",", xml.Descendants("Guest").Select(x => x.Element("GroupName").Value + ":" + x.Element("TotalCount").Value)));
        }

        [Fact]
        public void GetOccWiseGuestStatusGroupSearchListsTheMatchingGuests()
        {
            GuestLists g = new GuestLists();
            // "Rav" among the waiting matches Ravi only.
            string body = GuestLists.Json("GetOccWiseGuestStatusGroupSearch", "vEventId", g.Ev, "vOccIds", g.Occs, "vInvStatus", 1, "vSearchStr", "Rav");
            Assert.Equal("Ravi", g.Ids(body));
            XDocument xml = GuestLists.Xml("GuestXMLWeb", "GetOccWiseGuestStatusGroupSearch", "vFilePath", "vEventId", g.Ev, "vOccIds", g.Occs, "vInvStatus", 1, "vSearchStr", "Shah");
            // "Shah" matches both waiting guests, and they are grouped Family (Anil) then Friends
            // (Ravi).
            Assert.Equal("Anil,Ravi", g.Ids(xml));
            Assert.Equal("Family,Friends", GuestLists.All(xml, "GroupName"));
        }

        [Fact]
        public void GetEventOccGroupFilterCountCountsEachGroupsAnswer()
        {
            GuestLists g = new GuestLists();
            // Answer 2 at the wedding is Meera alone in Friends, and Family with 0 is left out.
            Assert.Equal("{\"Guests\":[{\"GroupId\":\"" + g.Friends + "\",\"GroupName\":\"Friends\",\"TotalCount\":\"1\"}]}",
                GuestLists.Json("GetEventOccGroupFilterCount", "userid", g.E.AccountId, "vOccId", g.Wed, "vEventId", g.Ev, "vFAttend", 2));
            // any other answer: those not invited to the occasion
            Assert.Equal("{\"Guests\":[{\"GroupId\":\"" + g.Friends + "\",\"GroupName\":\"Friends\",\"TotalCount\":\"1\"}]}",
                GuestLists.Json("GetEventOccGroupFilterCount", "userid", g.E.AccountId, "vOccId", g.Meh, "vEventId", g.Ev, "vFAttend", 3));
            // Answer 0 at the wedding in XML lists every group: Family 1 (Anil) and Friends 0.
            XDocument xml = GuestLists.Xml("GuestXMLWeb", "GetEventOccGroupFilterCountXML", "pFilepath", "userid", g.E.AccountId, "vOccId", g.Wed, "vEventId", g.Ev, "vFAttend", 0);
            Assert.Equal("Family:1,Friends:0", string.Join(",", xml.Descendants("Group").Select(x => x.Element("GroupName").Value + ":" + x.Element("TotalCount").Value)));
        }

        [Fact]
        public void GetEventUserGroupRemCountGivesTheHostsGroupsWithNothingRemaining()
        {
            GuestLists g = new GuestLists();
            // The fixture sets no allowed count, so every allowed, added and remaining value is 0,
            // for each group and in total.
            string expected = "{\"Groups\":[{\"GroupId\":\"" + g.Family + "\",\"GroupName\":\"Family\",\"AllowedCount\":\"0\",\"AddedCount\":\"0\",\"RemainingCount\":\"0\"}," +
                "{\"GroupId\":\"" + g.Friends + "\",\"GroupName\":\"Friends\",\"AllowedCount\":\"0\",\"AddedCount\":\"0\",\"RemainingCount\":\"0\"}],\"RemainingCount\":\"0\"}";
            Assert.Equal(expected, GuestLists.Json("GetEventUserGroupRemCount", "vUserId", g.E.AccountId, "vEventId", g.Ev));
            // The web class gives the identical JSON text for the same pairs.
            Assert.Equal(expected, AddGuestTests.Call("/GuestXMLWeb/GetEventUserGroupRemCount", GuestLists.V("vUserId", g.E.AccountId, "vEventId", g.Ev)));
        }

        [Fact]
        public void GetEventUserGroupRemCountNewCountsTheInvitedGuestsAndTheHeadTable()
        {
            GuestLists g = new GuestLists();
            // Changing Rose's table type to 3 is what makes it appear as the head table.
            Db.Scalar("UPDATE TableMaster SET Table_Type_Id = 3 WHERE Table_Name = 'Rose' AND Event_Id = " + g.Ev);
            string body = GuestLists.Json("GetEventUserGroupRemCountNew", "vUserId", g.E.UserId, "vEventId", g.Ev, "vOccId", g.Wed);
            Assert.Contains("\"HeadTable\":\"1\"", body);
            // Rose has 2 chairs, Ravi and the empty one, with 1 seated.
            Assert.Contains("\"TableName\":\"Rose\",\"TableTypeId\":\"3\",\"TableType\":\"Head\",\"NoOfChairs\":\"2\",\"SeatedCount\":\"1\"", body);
            // Anil may bring two companions: he and they count in Family's AddedCount only for a co-planner; the host sees the guests
            Assert.Contains("{\"GroupId\":\"" + g.Family + "\",\"GroupName\":\"Family\",\"AllowedCount\":\"0\",\"AddedCount\":\"1\",\"RemCount\":\"0\"}", body);
            // Friends' AddedCount of 2 is Ravi and Meera.
            Assert.Contains("{\"GroupId\":\"" + g.Friends + "\",\"GroupName\":\"Friends\",\"AllowedCount\":\"0\",\"AddedCount\":\"2\",\"RemCount\":\"0\"}", body);
        }

        [Fact]
        public void GetEventUserGroupRemCountXmlWritesTheGroups()
        {
            GuestLists g = new GuestLists();
            XDocument json = GuestLists.Xml("GuestXMLJson", "GetEventUserGroupRemCountXML", "pfilepath", "vUserId", g.E.AccountId, "vEventId", g.Ev);
            Assert.Equal("Family,Friends", GuestLists.All(json, "GroupName"));
            XDocument web = GuestLists.Xml("GuestXMLWeb", "GetEventUserGroupRemCountXML", "filepath", "vUserId", g.E.AccountId, "vEventId", g.Ev);
            Assert.Equal("Family,Friends", GuestLists.All(web, "GroupName"));
            // A single "0" means the web XML writes one RemainingCount element rather than one per
            // group.
            Assert.Equal("0", GuestLists.All(web, "RemainingCount"));
        }
    }

    // J10: RSVP schedules and reminder lists
    public class RsvpTests
    {
        // A schedule of the event that sends to Ravi and Anil, with one message sent to Ravi; returns its id
        static int Schedule(GuestLists g)
        {
            // LAST_INSERT_ID gives the schedule's new id, used in the inserts that follow.
            int id = Convert.ToInt32(Db.Scalar("INSERT INTO RSVPSchedule (Event_Id, Sch_Type) VALUES (" + g.Ev + ", 1); SELECT LAST_INSERT_ID()"));
            // Ravi and Anil are both scheduled, but only Ravi gets a sent-time row, keyed by the
            // schedule id and type 1.
            Db.Scalar("INSERT INTO RSVPSchGuest (RSVPSch_Id, Guest_Id) VALUES (" + id + ", " + g.Ravi + "), (" + id + ", " + g.Anil + "); " +
                "INSERT INTO RSVPSentTime (Template_Id, Guest_Id, Sch_Type, CreatedOn) VALUES (" + id + ", " + g.Ravi + ", 1, '2027-04-01 10:30:00')");
            // A new schedule is made per call, so a test that calls this twice would get two
            // schedules.
            return id;
        }

        [Fact]
        public void GetOccWiseGuestStatusRsvpMarksTheScheduledGuests()
        {
            GuestLists g = new GuestLists();
            int sch = Schedule(g);
            // Both waiting guests, Anil and Ravi, are listed, whether scheduled or not.
            string waiting = GuestLists.Json("GetOccWiseGuestStatusRSVP", "vEventId", g.Ev, "vOccIds", g.Occs, "vInvStatus", 1, "vRSVPSchId", sch, "vLUserId", g.E.UserId);
            Assert.Equal("Anil,Ravi", g.Ids(waiting));
            // SelectFlag is 1 because Anil is in the schedule, and ParentId 0 with an empty
            // ParentName means he has no parent guest.
            Assert.Contains("\"UserId\":\"" + g.Anil + "\",\"UserName\":\"Anil Shah\",\"CreatedName\":\"Asha Rao\",\"ParentId\":\"0\",\"ParentName\":\"\",\"SelectFlag\":\"1\"", waiting);
            // the reminder lists those who attend
            Assert.Equal("Anil,Ravi", g.Ids(GuestLists.Json("GetOccWiseGuestStatusRSVP", "vEventId", g.Ev, "vOccIds", g.Occs, "vInvStatus", 2, "vRSVPSchId", sch, "vLUserId", g.E.UserId, "vReminderFlag", 1)));
            // As in the group count, an empty vOccIds returns the ErrorLog message.
            Assert.Contains("\"ErrorLog\":\"Please Select Occasion\"", GuestLists.Json("GetOccWiseGuestStatusRSVP", "vEventId", g.Ev, "vOccIds", "", "vInvStatus", 1, "vRSVPSchId", sch, "vLUserId", g.E.UserId));
        }

        [Fact]
        public void GetOccWiseGuestStatusRsvpXmlWritesTheGroupsAndTheTotal()
        {
            GuestLists g = new GuestLists();
            // The schedule is created inline; waiting at the wedding is Anil, who is scheduled.
            XDocument xml = GuestLists.Xml("GuestXMLWeb", "GetOccWiseGuestStatusRSVPXML", "vFilePath", "vEventId", g.Ev, "vOccIds", g.Wed, "vInvStatus", 1, "vRSVPSchId", Schedule(g), "vLUserId", g.E.AccountId);
            Assert.Equal("Anil", g.Ids(xml));
            Assert.Equal("1", GuestLists.All(xml, "SelectFlag"));
            // The XML has a single TotalCount of 1 for the one waiting guest.
            Assert.Equal("1", GuestLists.All(xml, "TotalCount"));
        }

        [Fact]
        public void GetOccGuestStatusRsvpListsTheWaitingByGroup()
        {
            GuestLists g = new GuestLists();
            // Waiting at the mehendi is Ravi alone, so Friends' GroupCount is 1 here, counting
            // matches rather than the group's size.
            string body = GuestLists.Json("GetOccGuestStatusRSVP", "vEventId", g.Ev, "vOccIds", g.Meh, "vInvStatus", 1, "vRSVPSchId", Schedule(g), "vLUserId", g.E.UserId, "vFlag", 1);
            Assert.Equal("Ravi", g.Ids(body));
            Assert.Contains("{\"GroupId\":\"" + g.Friends + "\",\"GroupName\":\"Friends\",\"GroupCount\":\"1\"", body);
        }

        [Fact]
        public void GetOccWiseGuestStatusGroupRsvpListsOneGroup()
        {
            GuestLists g = new GuestLists();
            // Meera is the only Friends guest not attending, and SelectFlag 0 shows she is outside
            // the schedule.
            string body = GuestLists.Json("GetOccWiseGuestStatusGroupRSVP", "vEventId", g.Ev, "vOccIds", g.Occs, "vInvStatus", 2, "vGroupId", g.Friends, "vRSVPSchId", Schedule(g));
            Assert.Equal("Meera", g.Ids(body));
            Assert.Contains("\"SelectFlag\":\"0\"", body);
        }

        [Fact]
        public void GetGuestListListsAScheduledGuestsWithTheirSentTimes()
        {
            GuestLists g = new GuestLists();
            int sch = Schedule(g);
            string body = GuestLists.Json("GetGuestList", "vRSVPSchId", sch, "vUserId", g.E.UserId, "vEventId", g.Ev, "vSchType", 1);
            // Only the schedule's two guests are listed, Family's Anil before Friends' Ravi.
            Assert.Equal("Anil,Ravi", g.Ids(body));
            // Ravi's stored send time comes back formatted as day-month-year with a 12-hour clock
            // and AM/PM.
            Assert.Contains("\"GuestId\":\"" + g.Ravi + "\",\"FirstName\":\"Ravi\",\"LastName\":\"Shah\",\"CreatedBy\":\"Asha Rao\",\"ParentId\":\"0\",\"ParentName\":\"\",\"SentTime\":[{\"Time\":\"01-04-2027 10:30 AM\"}]", body);
            Assert.Contains("\"GroupName\":\"Family\",\"AllowedCount\":\"0\",\"TotalGuest\":\"1\"", body);
            // Schedule id 0 matches no schedule guests, giving an empty GroupList.
            Assert.Equal("{\"GroupList\":[]}", GuestLists.Json("GetGuestList", "vRSVPSchId", 0, "vUserId", g.E.UserId, "vEventId", g.Ev, "vSchType", 1));
        }

        [Fact]
        public void GetGuestListForManuallyListsTheGuestsOfTheUsersGroups()
        {
            GuestLists g = new GuestLists();
            string body = GuestLists.Json("GetGuestListForManually", "vUserId", g.E.UserId, "vEventId", g.Ev);
            // All guests in the user's groups are listed, Family first and then Friends in the
            // order added.
            Assert.Equal("Anil,Ravi,Meera", g.Ids(body));
            // Friends' TotalGuest of 2 covers Ravi and Meera.
            Assert.Contains("\"GroupName\":\"Friends\",\"AllowedCount\":\"0\",\"TotalGuest\":\"2\"", body);
        }
    }
}
