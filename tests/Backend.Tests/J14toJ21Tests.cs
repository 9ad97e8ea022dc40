/*
 * Integration tests that call the guest service's GuestXMLJson and GuestXMLWeb endpoints over HTTP
 * through AddGuestTests.Call. They cover guest groups, co-planner group access, album audiences,
 * seating tables, mail templates and error reports. Each test builds fresh events through
 * Fixtures, so tests share no rows and need no cleanup. A test calls an endpoint and compares the
 * raw JSON or XML answer as exact text, then reads the stored rows with plain SQL to confirm what
 * changed. The J14toJ21 helpers supply the routes, the expected success and refusal bodies, and
 * the "id:group" membership strings that both sides of an assertion are built from.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    // Calls of the start for J14 to J21
    static class J14toJ21
    {
        /// <summary>
        /// The body an endpoint answers when it succeeds with empty data; it is compared as exact
        /// text, so spacing and key order matter.
        /// </summary>
        public const string Done = "{\"success\":\"1\",\"data\":\"\"}";

        /// <summary>
        /// Prefixes the method with the JSON route and returns the answer body unchanged, so
        /// callers compare it verbatim.
        /// </summary>
        public static string Json(string vMethod, NameValueCollection vValues)
        {
            return AddGuestTests.Call("/GuestXMLJson/" + vMethod, vValues);
        }

        /// <summary>
        /// Same call under the Web route; some methods exist under both routes and answer in
        /// different shapes.
        /// </summary>
        public static string Web(string vMethod, NameValueCollection vValues)
        {
            return AddGuestTests.Call("/GuestXMLWeb/" + vMethod, vValues);
        }

        /// <summary>
        /// The reason is pasted into the JSON without escaping, so this only matches messages that
        /// contain no quote or backslash, like the fixed refusal texts used here.
        /// </summary>
        public static string Refused(string vWhy)
        {
            return "{\"success\":\"0\",\"data\":\"" + vWhy + "\"}";
        }

        // The user-events id of a user (UserMaster.Id) in the event
        public static int Account(Fixtures.CoupleEvent vEvent, int vUserId)
        {
            // Gives the UserEvents row of the user in the event where Guest_Type is 1; moves and
            // group reads work on these row ids, not on user ids.
            return Convert.ToInt32(Db.Scalar("SELECT Id FROM UserEvents WHERE Guest_Type = 1 AND Guest_Id = " + vUserId + " AND Event_Id = " + vEvent.EventId));
        }

        // The groups of people (user-events ids), as "id:group,..."
        public static string Groups(params int[] vUserEventsIds)
        {
            // ORDER BY Id makes the list come out ascending by row id, the same order In produces,
            // so the two strings can be compared directly; e.g. rows 12 and 15 in group 40 read
            // "12:40,15:40".
            return AddGuestTests.Text("SELECT GROUP_CONCAT(CONCAT(Id, ':', Guest_Group_Id) ORDER BY Id) FROM UserEvents WHERE Id IN (" + string.Join(",", vUserEventsIds) + ")");
        }

        public static string In(int vGroupId, params int[] vUserEventsIds)
        {
            // Sorts the ids to match the ORDER BY Id in Groups; In(40, 15, 12) gives
            // "12:40,15:40". When two In strings are joined for one comparison, the first must
            // hold the smaller ids.
            return string.Join(",", vUserEventsIds.OrderBy(id => id).Select(id => id + ":" + vGroupId));
        }

        // A parent guest with an account (StoreGuestData, 2 companions allowed) and a companion (StoreGuestDetails), both in Family;
        // returns their user ids
        public static int[] ParentAndCompanion(Fixtures.CoupleEvent vEvent)
        {
            // The returned id is passed as the last argument of DetailsRequest below, which makes
            // Tara the companion of this guest.
            int parent = AddGuestTests.WebGuest(vEvent, "Anil", 2);
            string body = AddGuestTests.Call("/GuestXMLJson/StoreGuestDetails",
                AddGuestTests.DetailsRequest(vEvent, vEvent.AccountId, Fixtures.GroupId(vEvent, 3), "Tara", Fixtures.NewPhone(), "", parent));
            // Splitting {"success":"1","data":"123"} on quotes gives { success : 1 , data : 123 },
            // so index 7 is the data value, the new companion's user id; this depends on success
            // coming before data in the answer.
            return new[] { parent, Convert.ToInt32(body.Split('"')[7]) };
        }

        public static string TempFile()
        {
            // A new GUID in "N" form (32 hex digits, no hyphens) gives every call its own path, so
            // no two tests write the same file.
            return Path.Combine(Path.GetTempPath(), "j14-" + Guid.NewGuid().ToString("N") + ".xml");
        }
    }

    // J14: an event's guest groups are added, renamed and deleted; guests are moved between them
    public class GuestGroupTests
    {
        /// <summary>
        /// Success answer of the group master endpoints, whose data is "true" rather than the empty
        /// data of Done.
        /// </summary>
        const string Stored = "{\"success\":\"1\",\"data\":\"true\"}";

        /// <summary>
        /// An EventGroupId of 0 asks for a new group, and an existing id renames that group, as the
        /// first test shows; vGroupId is always sent as "0".
        /// </summary>
        static NameValueCollection GroupRequest(Fixtures.CoupleEvent vEvent, object vEventGroupId, string vName)
        {
            return new NameValueCollection { { "EventGroupId", vEventGroupId.ToString() }, { "GroupName", vName }, { "UserId", vEvent.UserId.ToString() },
                { "vEventId", vEvent.EventId.ToString() }, { "vGroupId", "0" } };
        }

        /// <summary>
        /// vGuestIds holds ids joined by underscores, e.g. "12_15"; vCreatedBy is the acting user
        /// whose group rights are checked.
        /// </summary>
        static NameValueCollection Move(Fixtures.CoupleEvent vEvent, string vGuestIds, int vGroupId, int vCreatedBy)
        {
            return new NameValueCollection { { "vEventId", vEvent.EventId.ToString() }, { "vGuestIds", vGuestIds }, { "vGroupId", vGroupId.ToString() },
                { "vCreatedBy", vCreatedBy.ToString() } };
        }

        /// <summary>
        /// Guest ids of a table's chairs in chair order; a chair emptied by a move reads 0, so
        /// "0,7" means the first chair was cleared.
        /// </summary>
        static string Chairs(int vTableId)
        {
            return AddGuestTests.Text("SELECT GROUP_CONCAT(Guest_Id ORDER BY Id) FROM TableChairs WHERE Table_Id = " + vTableId);
        }

        [Fact]
        public void AddEditGuestGroupMasterAddsAGroupToTheEventAndRenamesIt()
        {
            // The second event exists only to supply a group that does not belong to e.
            Fixtures.CoupleEvent e = Fixtures.NewEvent(), other = Fixtures.NewEvent();
            Assert.Equal(Stored, J14toJ21.Json("AddEditGuestGroupMaster", GroupRequest(e, 0, "Cousins")));
            // The highest id of the event's groups is the row just added.
            string id = AddGuestTests.Text("SELECT MAX(Id) FROM EventGroupMaster WHERE Event_Id = " + e.EventId);
            // A new group is stored with GroupMaster_Id 0, the calling user as CreatedBy and
            // Valid_Entry 1.
            Assert.Equal("Cousins|0|" + e.UserId + "|1", AddGuestTests.Text("SELECT CONCAT_WS('|', Group_Name, GroupMaster_Id, CreatedBy, Valid_Entry) FROM EventGroupMaster WHERE Id = " + id));

            Assert.Equal(Stored, J14toJ21.Json("AddEditGuestGroupMaster", GroupRequest(e, id, "Cousins abroad")));
            Assert.Equal("Cousins abroad", AddGuestTests.Text("SELECT Group_Name FROM EventGroupMaster WHERE Id = " + id));
            // a group of another event keeps its name
            Assert.Equal(Stored, J14toJ21.Json("AddEditGuestGroupMaster", GroupRequest(e, Fixtures.GroupId(other, 3), "Ours")));
            // The answer still reports success, so only the unchanged name shows that the other
            // event's group was left alone.
            Assert.Equal("Family", AddGuestTests.Text("SELECT Group_Name FROM EventGroupMaster WHERE Id = " + Fixtures.GroupId(other, 3)));
        }

        [Fact]
        public void AddEditGuestGroupMasterAnswersAndLogsTheDatabasesRefusal()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // The log is read before the call so that only the text appended by this call is
            // checked, by cutting off the old length below.
            string errors = StandIn.ErrorLog(), message = "AddEditGuestGroupMaster :DB_AddEditGuestGroupMaster:Data too long for column 'Name'";
            // A 101-character name is too long for the column; the database's message comes back
            // in data with success 0.
            Assert.StartsWith("{\"success\":\"0\",\"data\":\"" + message, J14toJ21.Json("AddEditGuestGroupMaster", GroupRequest(e, 0, new string('x', 101))));
            // A new event starts with five groups (Hosts, Couple, Family, Friends, Colleagues), so
            // a count of 5 means no row was added.
            Assert.Equal("5", AddGuestTests.Text("SELECT COUNT(*) FROM EventGroupMaster WHERE Event_Id = " + e.EventId));
            Assert.StartsWith(message, StandIn.ErrorLog().Substring(errors.Length));
        }

        [Fact]
        public void DeleteGuestGroupMasterFlagsTheEventsGroup()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent(), other = Fixtures.NewEvent();
            // Master id 5 is Colleagues in both events.
            int colleagues = Fixtures.GroupId(e, 5), others = Fixtures.GroupId(other, 5);
            NameValueCollection request = new NameValueCollection { { "EventGroupId", colleagues.ToString() }, { "UserId", e.UserId.ToString() }, { "vEventId", e.EventId.ToString() } };
            Assert.Equal(Stored, J14toJ21.Json("DeleteGuestGroupMaster", request));
            // Deleting only flags the row: Valid_Entry becomes 0 and UpdatedBy the caller, and the
            // row stays.
            Assert.Equal("0|" + e.UserId, AddGuestTests.Text("SELECT CONCAT_WS('|', Valid_Entry, UpdatedBy) FROM EventGroupMaster WHERE Id = " + colleagues));
            // a group of another event is not deleted through this one
            request["EventGroupId"] = others.ToString();
            // The answer is the same success although nothing changes for the other event's group.
            Assert.Equal(Stored, J14toJ21.Json("DeleteGuestGroupMaster", request));
            // The other event's group is still valid.
            Assert.Equal("1", AddGuestTests.Text("SELECT Valid_Entry FROM EventGroupMaster WHERE Id = " + others));
        }

        [Fact]
        public void GuestGroupMoveMovesTheGuestsAndEmptiesTheirChairs()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int ravi = Fixtures.NewGuest(e, "Ravi"), meera = Fixtures.NewGuest(e, "Meera"), family = Fixtures.GroupId(e, 3);
            // Ravi and the bride sit on two chairs of the same table.
            int table = Fixtures.NewTable(e, e.OccIds[0], "Rose", ravi, e.BrideId);
            Assert.Equal(J14toJ21.Done, J14toJ21.Json("GuestGroupMove", Move(e, ravi + "_" + meera, family, e.UserId)));
            Assert.Equal(J14toJ21.In(family, ravi, meera), J14toJ21.Groups(ravi, meera));
            // Ravi's chair is emptied because he moved; the bride's chair keeps her because she
            // was not in the move.
            Assert.Equal("0," + e.BrideId, Chairs(table));
        }

        [Fact]
        public void GuestGroupMoveTakesAGuestWithItsCompanionsAndACompanionWithItsGuest()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int[] users = J14toJ21.ParentAndCompanion(e);
            // ParentAndCompanion returns user ids, so both are turned into user-events ids, which
            // is what vGuestIds and Groups take here; NewGuest ids elsewhere are used directly.
            int parent = J14toJ21.Account(e, users[0]), companion = J14toJ21.Account(e, users[1]), friends = Fixtures.GroupId(e, 4), colleagues = Fixtures.GroupId(e, 5);
            // Only the parent is named, yet the companion moves with it.
            Assert.Equal(J14toJ21.Done, J14toJ21.Json("GuestGroupMove", Move(e, parent.ToString(), friends, e.UserId)));
            Assert.Equal(J14toJ21.In(friends, parent, companion), J14toJ21.Groups(parent, companion));
            // Naming only the companion moves the parent too.
            Assert.Equal(J14toJ21.Done, J14toJ21.Json("GuestGroupMove", Move(e, companion.ToString(), colleagues, e.UserId)));
            Assert.Equal(J14toJ21.In(colleagues, parent, companion), J14toJ21.Groups(parent, companion));
        }

        [Fact]
        public void GuestGroupMoveLetsACoPlannerMoveGuestsOnlyIntoItsGroups()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int family = Fixtures.GroupId(e, 3), ravi = Fixtures.NewGuest(e, "Ravi");
            // Priya is stored in Friends through StoreGuestDetails, and the answer's data is her
            // user id.
            string body = AddGuestTests.Call("/GuestXMLJson/StoreGuestDetails", AddGuestTests.DetailsRequest(e, e.AccountId, Fixtures.GroupId(e, 4), "Priya", Fixtures.NewPhone()));
            int planner = Convert.ToInt32(body.Split('"')[7]);
            // With no group access she is refused before anything moves.
            Assert.Equal(J14toJ21.Refused("User has not group Access"), J14toJ21.Json("GuestGroupMove", Move(e, ravi.ToString(), family, planner)));
            // the access is kept under the co-planner's user-events id, where StoreUserGroupAccess finds the role StoreGuestDetails gave it
            int account = J14toJ21.Account(e, planner);
            // The group list uses the "groupId_access" form of StoreUserGroupAccess, here access 1
            // to Family.
            Fixtures.GroupAccess(e, account, family + "_1", 1);
            Assert.Equal(J14toJ21.Done, J14toJ21.Json("GuestGroupMove", Move(e, ravi.ToString(), family, planner)));
            Assert.Equal(J14toJ21.In(family, ravi), J14toJ21.Groups(ravi));
        }

        [Fact]
        public void GuestGroupMoveConfirmMovesTheGuestsAndLeavesTheirChairs()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int ravi = Fixtures.NewGuest(e, "Ravi"), meera = Fixtures.NewGuest(e, "Meera"), family = Fixtures.GroupId(e, 3);
            int table = Fixtures.NewTable(e, e.OccIds[0], "Rose", ravi);
            // Moved by the account holder, who needs no group access.
            Assert.Equal(J14toJ21.Done, J14toJ21.Json("GuestGroupMoveConfirm", Move(e, ravi + "_" + meera, family, e.AccountId)));
            Assert.Equal(J14toJ21.In(family, ravi, meera), J14toJ21.Groups(ravi, meera));
            // Unlike GuestGroupMove, this method leaves Ravi in his chair.
            Assert.Equal(ravi.ToString(), Chairs(table));
        }

        [Fact]
        public void GuestGroupMoveConfirmLetsACoPlannerMoveOnlyIntoItsGroupsAndWithinItsAllowedCount()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int planner = Fixtures.NewGuest(e, "Priya"), ravi = Fixtures.NewGuest(e, "Ravi"), meera = Fixtures.NewGuest(e, "Meera"), family = Fixtures.GroupId(e, 3);
            // Each step below adds one right: no access row gives the first refusal, access with
            // count 0 the second, count 1 the third, and count 2 finally passes for the two
            // guests.
            Assert.Equal(J14toJ21.Refused("User has not group Access"), J14toJ21.Json("GuestGroupMoveConfirm", Move(e, ravi + "_" + meera, family, planner)));
            Fixtures.GroupAccess(e, planner, family + "_1", 0);
            Assert.Equal(J14toJ21.Refused("User has not allowed count"), J14toJ21.Json("GuestGroupMoveConfirm", Move(e, ravi + "_" + meera, family, planner)));
            Fixtures.GroupAccess(e, planner, family + "_1", 1);
            // Two guests need a count of at least 2, so count 1 is refused.
            Assert.Equal(J14toJ21.Refused("User can not move Guest in this group"), J14toJ21.Json("GuestGroupMoveConfirm", Move(e, ravi + "_" + meera, family, planner)));
            // A refused move leaves both guests in Friends, the group NewGuest puts them in.
            Assert.Equal(J14toJ21.In(Fixtures.GroupId(e, 4), ravi, meera), J14toJ21.Groups(ravi, meera));
            Fixtures.GroupAccess(e, planner, family + "_1", 2);
            Assert.Equal(J14toJ21.Done, J14toJ21.Json("GuestGroupMoveConfirm", Move(e, ravi + "_" + meera, family, planner)));
            Assert.Equal(J14toJ21.In(family, ravi, meera), J14toJ21.Groups(ravi, meera));
        }

        [Fact]
        public void GuestGroupMoveConfirmTakesTheCompanionsAndKeepsPlacesForThoseNotYetAdded()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int[] users = J14toJ21.ParentAndCompanion(e);
            int parent = J14toJ21.Account(e, users[0]), companion = J14toJ21.Account(e, users[1]), friends = Fixtures.GroupId(e, 4), colleagues = Fixtures.GroupId(e, 5);
            // Here vGuestIds carries the parent's user id, not its user-events id as
            // GuestGroupMove took above.
            Assert.Equal(J14toJ21.Done, J14toJ21.Json("GuestGroupMoveConfirm", Move(e, users[0].ToString(), friends, e.AccountId)));
            Assert.Equal(J14toJ21.In(friends, parent, companion), J14toJ21.Groups(parent, companion));
            // the guest, its companion and the place of the second companion allowed make three
            int planner = Fixtures.NewGuest(e, "Priya");
            Fixtures.GroupAccess(e, planner, colleagues + "_1", 2);
            // Count 2 is one short of the three places, so the move is refused.
            Assert.Equal(J14toJ21.Refused("User can not move Guest in this group"), J14toJ21.Json("GuestGroupMoveConfirm", Move(e, users[0].ToString(), colleagues, planner)));
            Fixtures.GroupAccess(e, planner, colleagues + "_1", 3);
            // Count 3 covers the guest, its companion and the place still kept for the second
            // allowed companion.
            Assert.Equal(J14toJ21.Done, J14toJ21.Json("GuestGroupMoveConfirm", Move(e, users[0].ToString(), colleagues, planner)));
            Assert.Equal(J14toJ21.In(colleagues, parent, companion), J14toJ21.Groups(parent, companion));
        }

        [Fact]
        public void GetGroupOnlyMoveMovesTheGuestsGivenAndEmptiesTheirChairs()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int[] users = J14toJ21.ParentAndCompanion(e);
            int parent = J14toJ21.Account(e, users[0]), companion = J14toJ21.Account(e, users[1]), ravi = Fixtures.NewGuest(e, "Ravi");
            int friends = Fixtures.GroupId(e, 4), family = Fixtures.GroupId(e, 3);
            // The table belongs to the second occasion and seats the parent and Ravi.
            int table = Fixtures.NewTable(e, e.OccIds[1], "Lily", parent, ravi);
            // Only the named guest moves; its companion stays in Family, where ParentAndCompanion
            // put it.
            Assert.Equal(J14toJ21.Done, J14toJ21.Json("GetGroupOnlyMove", Move(e, parent.ToString(), friends, e.AccountId)));
            // Joining two In strings works only because the parent's user-events id is smaller
            // than the companion's.
            Assert.Equal(J14toJ21.In(friends, parent) + "," + J14toJ21.In(family, companion), J14toJ21.Groups(parent, companion));
            // The moved parent's chair is emptied and Ravi's is kept.
            Assert.Equal("0," + ravi, Chairs(table));
        }

        [Fact]
        public void GetGroupOnlyMoveLetsACoPlannerMoveOnlyWithinItsAllowedCount()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int planner = Fixtures.NewGuest(e, "Priya"), ravi = Fixtures.NewGuest(e, "Ravi"), meera = Fixtures.NewGuest(e, "Meera"), family = Fixtures.GroupId(e, 3);
            Fixtures.GroupAccess(e, planner, family + "_1", 1);
            // Count 1 refuses two guests at once but lets one through.
            Assert.Equal(J14toJ21.Refused("User can not move Guest in this group"), J14toJ21.Json("GetGroupOnlyMove", Move(e, ravi + "_" + meera, family, planner)));
            Assert.Equal(J14toJ21.Done, J14toJ21.Json("GetGroupOnlyMove", Move(e, ravi.ToString(), family, planner)));
            // Meera, not named in the second call, stays in Friends.
            Assert.Equal(J14toJ21.In(family, ravi) + "," + J14toJ21.In(Fixtures.GroupId(e, 4), meera), J14toJ21.Groups(ravi, meera));
        }

        [Fact]
        public void GetGuestMovePopUpFlagIsSetWhenAGuestIsWaitingAttendingOrNotAttending()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int ravi = Fixtures.NewGuest(e, "Ravi"), meera = Fixtures.NewGuest(e, "Meera");
            // Sends the guest ids joined by underscores, as the move methods take them.
            Func<string, string> flag = ids => J14toJ21.Json("GetGuestMovePopUpFlag", new NameValueCollection {
                { "vGuestIds", ids }, { "vEventId", e.EventId.ToString() }, { "vUserId", e.AccountId.ToString() } });
            // Meera is invited with 3 and 5 and Ravi not at all, which gives flag 0; inviting Ravi
            // with 0 on the second occasion turns it to 1.
            Fixtures.Invite(meera, e.OccIds[0], 3);
            Fixtures.Invite(meera, e.OccIds[1], 5);
            Assert.Equal("{\"success\":\"1\",\"Flag\":\"0\"}", flag(meera + "_" + ravi));
            Fixtures.Invite(ravi, e.OccIds[1], 0);
            Assert.Equal("{\"success\":\"1\",\"Flag\":\"1\"}", flag(meera + "_" + ravi));
            // A name instead of a number fails to parse, and the error text comes back in data
            // with success 0.
            Assert.Equal("{\"success\":\"0\",\"data\":\"GetGuestMovePopUpFlag :Input string was not in a correct format.\"}", flag("Ravi"));
        }
    }

    // J15: the groups a co-planner may add guests to, and how many people it may bring to each occasion
    public class GroupAccessTests
    {
        /// <summary>
        /// The two fields every method here needs.
        /// </summary>
        static NameValueCollection Ids(Fixtures.CoupleEvent vEvent, int vUserId)
        {
            return new NameValueCollection { { "vUserId", vUserId.ToString() }, { "vEventId", vEvent.EventId.ToString() } };
        }

        /// <summary>
        /// Groups go as "groupId_access|..." and occasions as "occId_count|...", e.g. "31_1|32_0"
        /// and "7_3|8_0"; the account acts as vLUserId and the role is 4.
        /// </summary>
        static NameValueCollection StoreRequest(Fixtures.CoupleEvent vEvent, int vUserId, string vGroups, string vOccasions)
        {
            NameValueCollection request = Ids(vEvent, vUserId);
            // The parameter name vGroupAcess is the one the endpoint reads, spelled as it is.
            request.Add(new NameValueCollection { { "vGroupAcess", vGroups }, { "vLUserId", vEvent.AccountId.ToString() }, { "vOccList", vOccasions }, { "vRoleId", "4" } });
            return request;
        }

        static string Access(int vPlanner)
        {
            // Only valid rows, ordered by group id, e.g. "31:1,32:0".
            return AddGuestTests.Text("SELECT GROUP_CONCAT(CONCAT(Group_Id, ':', Access) ORDER BY Group_Id) FROM UserGroupAccess WHERE Valid_Entry = 1 AND User_Id = " + vPlanner);
        }

        static string Counts(int vPlanner)
        {
            // Only valid rows, ordered by occasion id, e.g. "7:3,8:0".
            return AddGuestTests.Text("SELECT GROUP_CONCAT(CONCAT(Occ_Id, ':', Guest_Count) ORDER BY Occ_Id) FROM OccHostEvents WHERE Valid_Entry = 1 AND UserEvents_Id = " + vPlanner);
        }

        // A co-planner (a guest of Friends with role 4) who may add up to 4 people to Family and none to Friends
        static int Planner(Fixtures.CoupleEvent vEvent)
        {
            int planner = Fixtures.NewGuest(vEvent, "Priya");
            // Family with access 1 and Friends with access 0, and 4 as the count.
            Fixtures.GroupAccess(vEvent, planner, Fixtures.GroupId(vEvent, 3) + "_1|" + Fixtures.GroupId(vEvent, 4) + "_0", 4);
            return planner;
        }

        // The groups of a GetUserGroupAccessXML file, as "name:access:count[:master:flag],..."
        static string GroupsOf(string vFile, params string[] vFields)
        {
            // A missing child element casts to a null string, which string.Join writes as empty,
            // so absent fields show as nothing between colons.
            return string.Join(",", XDocument.Load(vFile).Root.Elements("Group").Select(g => string.Join(":", vFields.Select(f => (string)g.Element(f)))));
        }

        [Fact]
        public void StoreUserGroupAccessStoresACoPlannersGroupsAndOccasionCountsInPlaceOfTheEarlierOnes()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int planner = Fixtures.NewGuest(e, "Priya"), family = Fixtures.GroupId(e, 3), friends = Fixtures.GroupId(e, 4);
            Assert.Equal(J14toJ21.Done, J14toJ21.Json("StoreUserGroupAccess",
                StoreRequest(e, planner, family + "_1|" + friends + "_0", e.OccIds[0] + "_3|" + e.OccIds[1] + "_0")));
            Assert.Equal(family + ":1," + friends + ":0", Access(planner));
            Assert.Equal(e.OccIds[0] + ":3," + e.OccIds[1] + ":0", Counts(planner));
            // Both tables record the account passed as vLUserId as CreatedBy, not the co-planner
            // itself.
            Assert.Equal(e.AccountId + "|" + e.AccountId, AddGuestTests.Text("SELECT CONCAT_WS('|', (SELECT MAX(CreatedBy) FROM UserGroupAccess WHERE User_Id = " + planner +
                "), (SELECT MAX(CreatedBy) FROM OccHostEvents WHERE UserEvents_Id = " + planner + "))"));
            // the groups it may add to allow the largest of its occasions' counts
            NameValueCollection request = Ids(e, planner);
            request["pFilepath"] = J14toJ21.TempFile();
            // The call's answer is evaluated before the file is read, because C# evaluates the
            // left operand of + first, so GroupsOf sees the file this call wrote.
            Func<string> groups = () => J14toJ21.Json("GetUserGroupAccessXML", request) + ":" + GroupsOf(request["pFilepath"], "GroupName", "AllowAccess", "AllowCount");
            // Family's count is 3, the larger of the two occasion counts 3 and 0; groups without
            // access show 0.
            Assert.Equal("true:Hosts:0:0,Couple:0:0,Family:1:3,Friends:0:0,Colleagues:0:0", groups());

            // The second store names only Friends and the first occasion.
            Assert.Equal(J14toJ21.Done, J14toJ21.Json("StoreUserGroupAccess", StoreRequest(e, planner, friends + "_1", e.OccIds[0] + "_1")));
            // Family, not named this time, keeps its access, and Friends changes to 1.
            Assert.Equal(family + ":1," + friends + ":1", Access(planner));
            // The first occasion's count is replaced by 1, and the unnamed second occasion keeps
            // 0.
            Assert.Equal(e.OccIds[0] + ":1," + e.OccIds[1] + ":0", Counts(planner));
            // With counts 1 and 0 the largest is 1, so both groups with access now show 1.
            Assert.Equal("true:Hosts:0:0,Couple:0:0,Family:1:1,Friends:1:1,Colleagues:0:0", groups());
        }

        [Fact]
        public void StoreUserGroupAccessWantsAGroupGivesHostsNothingAndNamesTheOccasionsAlreadyFuller()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int planner = Fixtures.NewGuest(e, "Priya"), family = Fixtures.GroupId(e, 3);
            // An empty group list is refused before anything is stored.
            Assert.Equal(J14toJ21.Refused("Please select Valid Group"), J14toJ21.Json("StoreUserGroupAccess", StoreRequest(e, planner, "", e.OccIds[0] + "_1")));
            // the bride has role 1
            Assert.Equal(J14toJ21.Done, J14toJ21.Json("StoreUserGroupAccess", StoreRequest(e, e.BrideId, family + "_1", e.OccIds[0] + "_1")));
            // The call succeeds but stores nothing for her, so both lists are empty.
            Assert.Equal("", Access(e.BrideId) + Counts(e.BrideId));
            // the co-planner added Ravi, who comes to the wedding with a companion: two people
            NameValueCollection request = Fixtures.GuestRequest(e, "Ravi", Fixtures.NewPhone());
            // vLUserId is set to the co-planner's user id, so Ravi counts as added by it.
            request["vLUserId"] = AddGuestTests.Text("SELECT Guest_Id FROM UserEvents WHERE Id = " + planner);
            Fixtures.Invite(Convert.ToInt32(AddGuestTests.Call("/GuestXMLJson/AddGuestDetails", request).Split('"')[7]), e.OccIds[0], 1, 1);
            // The data names the occasion that already holds more people than the new count of 1;
            // that occasion's count is not stored.
            Assert.Equal("{\"success\":\"1\",\"data\":\"Wedding\"}",
                J14toJ21.Json("StoreUserGroupAccess", StoreRequest(e, planner, family + "_1", e.OccIds[0] + "_1|" + e.OccIds[1] + "_1")));
            // Only the second occasion's count is kept.
            Assert.Equal(e.OccIds[1] + ":1", Counts(planner));
            // The group access is stored even though one occasion was rejected.
            Assert.Equal(family + ":1", Access(planner));
        }

        [Fact]
        public void GetUserGroupAccessReadsTheCoPlannersGroupsAndTheCountsOfTheOccasionsItComesTo()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int planner = Planner(e);
            // Only the occasion the co-planner is invited to with 1 appears in the Occasion list
            // below, with the count of 4 from Planner.
            Fixtures.Invite(planner, e.OccIds[0], 1);
            Fixtures.Invite(planner, e.OccIds[1], 5);
            // Friends, held with access 0, is left out of Groups; Family appears with its master
            // id 3.
            Assert.Equal("{\"Groups\":[{\"GroupId\":\"" + Fixtures.GroupId(e, 3) + "\",\"GroupName\":\"Family\",\"GMasterId\":\"3\"}]," +
                "\"Occasion\":[{\"OccId\":\"" + e.OccIds[0] + "\",\"OccName\":\"Wedding\",\"AllowCount\":\"4\"}]}", J14toJ21.Json("GetUserGroupAccess", Ids(e, planner)));
        }

        [Fact]
        public void GuestXMLWebGetUserGroupAccessListsTheCoPlannersGroups()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // The Web route answers a different shape with only the group id and name.
            Assert.Equal("{\"GroupType\":[{\"GGroupId\":\"" + Fixtures.GroupId(e, 3) + "\",\"GGroupName\":\"Family\"}]}", J14toJ21.Web("GetUserGroupAccess", Ids(e, Planner(e))));
        }

        [Fact]
        public void GetUserGroupAccessXMLWritesEveryGroupWithTheCoPlannersAccessAndCount()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            NameValueCollection request = Ids(e, Planner(e));
            request["pFilepath"] = J14toJ21.TempFile();
            Assert.Equal("true", J14toJ21.Json("GetUserGroupAccessXML", request));
            // Every group of the event is written, and those the co-planner holds no row for read
            // 0:0.
            Assert.Equal("Hosts:0:0,Couple:0:0,Family:1:4,Friends:0:0,Colleagues:0:0", GroupsOf(request["pFilepath"], "GroupName", "AllowAccess", "AllowCount"));
        }

        [Fact]
        public void GuestXMLWebGetUserGroupAccessXMLWritesTheRoleAndEveryGroupWithAccessCountAndTheCouplesFlag()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            NameValueCollection request = Ids(e, Planner(e));
            request["pFilepath"] = J14toJ21.TempFile();
            Assert.Equal("true", J14toJ21.Web("GetUserGroupAccessXML", request));
            // The Role element carries the co-planner's role.
            Assert.Equal("4", (string)XDocument.Load(request["pFilepath"]).Root.Element("Role"));
            // The master ids run 1 to 5, and AllowFlag is 1 only for Couple.
            Assert.Equal("Hosts:0:0:1:0,Couple:0:0:2:1,Family:1:4:3:0,Friends:0:0:4:0,Colleagues:0:0:5:0",
                GroupsOf(request["pFilepath"], "GroupName", "AllowAccess", "AllowCount", "GMasterId", "AllowFlag"));
        }

        [Fact]
        public void UserGroupAccessListsTheCoPlannersGroupsThenItsOwnOnce()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int planner = Planner(e), family = Fixtures.GroupId(e, 3), friends = Fixtures.GroupId(e, 4);
            // Family comes from the access list and Friends is the co-planner's own group.
            string expected = "{\"Groups\":[{\"GroupId\":\"" + family + "\",\"GroupName\":\"Family\"},{\"GroupId\":\"" + friends + "\",\"GroupName\":\"Friends\"}]}";
            Assert.Equal(expected, J14toJ21.Json("UserGroupAccess", Ids(e, planner)));
            // Granting access to its own group must not list Friends twice.
            Fixtures.GroupAccess(e, planner, friends + "_1", 0);
            Assert.Equal(expected, J14toJ21.Json("UserGroupAccess", Ids(e, planner)));
        }
    }

    // J16: who of the groups a user may see could still be given an album
    public class AlbumAudienceTests
    {
        /// <summary>
        /// Ravi, Meera and Tara hold user-events row ids, as the UPDATE in NewAlbum shows.
        /// </summary>
        class Album
        {
            public Fixtures.CoupleEvent Event;
            public int Id, Couple, Family, Ravi, Meera, Tara;
        }

        // An event whose host sees Couple and Family; Family holds Ravi (who has the album), Meera and Tara (Meera's companion)
        static Album NewAlbum()
        {
            Album a = new Album { Event = Fixtures.NewEvent() };
            Fixtures.CoupleEvent e = a.Event;
            a.Couple = Fixtures.GroupId(e, 2);
            a.Family = Fixtures.GroupId(e, 3);
            a.Ravi = Fixtures.NewGuest(e, "Ravi");
            a.Meera = Fixtures.NewGuest(e, "Meera");
            a.Tara = Fixtures.NewGuest(e, "Tara");
            // Puts the three guests in Family and sets Tara's Parent_Id to Meera's user id, making
            // Tara her companion; the inner derived table lets MySQL read UserEvents in an UPDATE
            // of the same table.
            Db.Scalar("UPDATE UserEvents SET Guest_Group_Id = " + a.Family + " WHERE Id IN (" + a.Ravi + ", " + a.Meera + ", " + a.Tara + "); " +
                "UPDATE UserEvents SET Parent_Id = (SELECT Guest_Id FROM (SELECT Guest_Id FROM UserEvents WHERE Id = " + a.Meera + ") m) WHERE Id = " + a.Tara);
            // The account can see Couple and Family.
            Fixtures.HostGroupAccess(e.AccountId, a.Couple);
            Fixtures.HostGroupAccess(e.AccountId, a.Family);
            // LAST_INSERT_ID() is the new album's id when Ravi's access row is inserted; the
            // closing SELECT makes the scalar result that id.
            a.Id = Convert.ToInt32(Db.Scalar("INSERT INTO EventAlbum (Event_Id, Album_Name) VALUES (" + e.EventId + ", 'Haldi'); " +
                "INSERT INTO AlbumUserAccess (Album_Id, User_Id) VALUES (LAST_INSERT_ID(), " + a.Ravi + "); SELECT MAX(Id) FROM EventAlbum"));
            return a;
        }

        static NameValueCollection Request(Album vAlbum, int vUserId)
        {
            return new NameValueCollection { { "vEventId", vAlbum.Event.EventId.ToString() }, { "vUserId", vUserId.ToString() }, { "vAlbumId", vAlbum.Id.ToString() } };
        }

        /// <summary>
        /// Expected JSON of one listed guest; the key CratedBy and the creator's name are as the
        /// answers write them.
        /// </summary>
        static string Guest(object vGroupId, string vGroupName, int vUserId, string vName)
        {
            return "{\"GroupId\":\"" + vGroupId + "\",\"GroupName\":\"" + vGroupName + "\",\"UserId\":\"" + vUserId + "\",\"UserName\":\"" + vName + "\",\"CratedBy\":\"Asha Rao\"}";
        }

        [Fact]
        public void GetEventUserAlbumListsTheGuestsOfTheUsersGroupsWhoHaveNotTheAlbum()
        {
            Album a = NewAlbum();
            Fixtures.CoupleEvent e = a.Event;
            // The couple are listed under Couple; Ravi is left out of Family because he already
            // has the album.
            string raj = Guest(a.Couple, "Couple", e.GroomId, "Raj Kumar"), simran = Guest(a.Couple, "Couple", e.BrideId, "Simran Kaur");
            string meera = Guest(a.Family, "Family", a.Meera, "Meera Shah"), tara = Guest(a.Family, "Family", a.Tara, "Tara Shah");
            // Both groups count two guests, and AllowedFlag is 1 for Couple and 0 for Family.
            Assert.Equal("{\"Guests\":[" + raj + "," + simran + "," + meera + "," + tara + "],\"Groups\":[" +
                "{\"GroupId\":\"" + a.Couple + "\",\"GroupName\":\"Couple\",\"GuestCount\":2,\"AllowedFlag\":\"1\",\"Guests\":[" + raj + "," + simran + "]}," +
                "{\"GroupId\":\"" + a.Family + "\",\"GroupName\":\"Family\",\"GuestCount\":2,\"AllowedFlag\":\"0\",\"Guests\":[" + meera + "," + tara + "]}]}",
                J14toJ21.Json("GetEventUserAlbum", Request(a, e.UserId)));
        }

        [Fact]
        public void GetEventUserAlbumXMLWritesTheGroupsWithTheirGuestsWhoHaveNotTheAlbum()
        {
            Album a = NewAlbum();
            NameValueCollection request = Request(a, a.Event.AccountId);
            request["vFilePath"] = J14toJ21.TempFile();
            Assert.Equal("true", J14toJ21.Web("GetEventUserAlbumXML", request));
            XElement data = XDocument.Load(request["vFilePath"]).Root;
            // Each group is flattened to "name:count:flag:guest/creator,..." so the whole file
            // compares as one string.
            Assert.Equal("Couple:2:1:Raj Kumar/Asha Rao,Simran Kaur/Asha Rao|Family:2:0:Meera Shah/Asha Rao,Tara Shah/Asha Rao", string.Join("|", data.Element("Groups").Elements("Group").Select(g =>
                g.Element("GroupName").Value + ":" + g.Element("GuestCount").Value + ":" + g.Element("AllowedFlag").Value + ":" +
                string.Join(",", g.Element("Guests").Elements("Guest").Select(x => x.Element("UserName").Value + "/" + x.Element("CratedBy").Value)))));
            // The total is the sum of the group counts, 2 + 2.
            Assert.Equal("4", data.Element("TotalCount").Value);
        }

        [Fact]
        public void GetEventUserGroupAlbumListsAGroupsGuestsWithoutCompanionsNamingTheGroupOnce()
        {
            Album a = NewAlbum();
            NameValueCollection request = Request(a, a.Event.AccountId);
            request["vGroupId"] = a.Couple.ToString();
            // The group id and name appear only on the first guest; the next guest has them empty.
            Assert.Equal("{\"Guests\":[" + Guest(a.Couple, "Couple", a.Event.GroomId, "Raj Kumar") + "," +
                Guest("", "", a.Event.BrideId, "Simran Kaur") + "]}",
                J14toJ21.Json("GetEventUserGroupAlbum", request));
            request["vGroupId"] = a.Family.ToString();
            // Tara, a companion, is left out, and so is Ravi, who has the album.
            Assert.Equal("{\"Guests\":[" + Guest(a.Family, "Family", a.Meera, "Meera Shah") + "]}", J14toJ21.Json("GetEventUserGroupAlbum", request));
            // a group of another event answers nothing
            request["vGroupId"] = Fixtures.GroupId(Fixtures.NewEvent(), 3).ToString();
            // A group of another event gives an empty body, not an empty list.
            Assert.Equal("", J14toJ21.Json("GetEventUserGroupAlbum", request));
        }

        [Fact]
        public void GetEventUserCountAlbumCountsEachGroupsGuestsWithoutCompanionsWhoHaveNotTheAlbum()
        {
            Album a = NewAlbum();
            // Family counts only Meera, so 1, while GetEventUserAlbum listed two by including her
            // companion.
            Assert.Equal("{\"Groups\":[{\"GroupId\":\"" + a.Couple + "\",\"GroupName\":\"Couple\",\"GuestCount\":2,\"AllowedFlag\":\"1\"}," +
                "{\"GroupId\":\"" + a.Family + "\",\"GroupName\":\"Family\",\"GuestCount\":1,\"AllowedFlag\":\"0\"}]}",
                J14toJ21.Json("GetEventUserCountAlbum", Request(a, a.Event.AccountId)));
        }
    }

    // J17: an occasion's seating tables found by a part of their name
    public class SeatingTableTests
    {
        [Fact]
        public void GetTableLikeFindsTheOccasionsTablesByAPartOfTheName()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // Two tables match on the first occasion, Lily does not match, and Rose 3 belongs to
            // the other occasion.
            int rose1 = Fixtures.NewTable(e, e.OccIds[0], "Rose 1"), rose2 = Fixtures.NewTable(e, e.OccIds[0], "Rose 2");
            Fixtures.NewTable(e, e.OccIds[0], "Lily");
            Fixtures.NewTable(e, e.OccIds[1], "Rose 3");
            // "ose" is inside the name, so the match is not limited to its start.
            NameValueCollection request = new NameValueCollection { { "vOccId", e.OccIds[0].ToString() }, { "vTableLike", "ose" }, { "vEventId", e.EventId.ToString() } };
            Assert.Equal("{\"Table\":[{\"TableId\":\"" + rose1 + "\",\"TableName\":\"Rose 1\"},{\"TableId\":\"" + rose2 + "\",\"TableName\":\"Rose 2\"}]}",
                J14toJ21.Json("GetTableLike", request));
            request["vTableLike"] = "Tulip";
            // No match gives an empty array, not an empty body.
            Assert.Equal("{\"Table\":[]}", J14toJ21.Json("GetTableLike", request));
        }
    }

    // J20: an event's mail template
    public class MailTemplateTests
    {
        [Fact]
        public void GetMailTemplateDetailsReadsTheEventsTemplate()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent(), other = Fixtures.NewEvent();
            // Text runs the insert and returns LAST_INSERT_ID, the new template's id, as text.
            string template = AddGuestTests.Text("INSERT INTO EmailTemplate (Event_Id, Email_Subject, Email_Body) VALUES (" + e.EventId + ", 'Save the date', " +
                "'Dear guest, we are getting married'); SELECT LAST_INSERT_ID()");
            NameValueCollection request = new NameValueCollection { { "vEventId", e.EventId.ToString() }, { "vETempId", template } };
            // The subject comes back under ETampSubject and the body under ETempTitle, keys as the
            // answer spells them.
            Assert.Equal("{\"EmailTemplate\":[{\"ETempId\":\"" + template + "\",\"ETampSubject\":\"Save the date\",\"ETempTitle\":\"Dear guest, we are getting married\"}]}",
                J14toJ21.Json("GetMailTemplateDetails", request));
            request["vEventId"] = other.EventId.ToString();
            // The same template id asked for under another event gives an empty list.
            Assert.Equal("{\"EmailTemplate\":[]}", J14toJ21.Json("GetMailTemplateDetails", request));
        }
    }

    // J21: the app reports an error; it is written where the code writes it (C:\Error_Log\Apple_Wedding.txt: under Mono a file of
    // that name in the folder the program runs in)
    public class ErrorReportTests
    {
        [Fact]
        public void GetErrorMessageAppendsTheUsersMessageToTheAppsLog()
        {
            // What was already in the log is kept so only the line this call appends is checked.
            string file = "C:\\Error_Log\\Apple_Wedding.txt", before = File.Exists(file) ? File.ReadAllText(file) : "";
            Assert.Equal("true", J14toJ21.Json("GetErrorMessage", new NameValueCollection {
                { "message", "The guest list did not load" }, { "vUserId", "7" }, { "vEventId", "3" }, { "vRoleId", "4" } }));
            // The line carries only the user id and the message, then two spaces and a timestamp
            // with milliseconds; the anchors require exactly one line appended, ending in \r\n or
            // \n.
            Assert.Matches(@"^UserId_7 =>:The guest list did not load  \d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}\r?\n$", File.ReadAllText(file).Substring(before.Length));
        }
    }
}
