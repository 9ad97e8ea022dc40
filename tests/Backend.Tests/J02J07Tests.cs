/*
 * Drives the guest endpoints end to end through Program.Dispatch with form-style
 * NameValueCollection requests, then checks both the answer body and the rows left behind by
 * querying the database directly through Db.Scalar. AddGuestTests covers the four ways of adding a
 * guest and exposes Text, Call, DetailsRequest and WebGuest, which GuestAndUserDetailsTests reuses
 * to build the people whose details it reads back as JSON strings or as XML files written under
 * the temp folder. Each test makes its own event with Fixtures.NewEvent and fresh phone numbers,
 * so no test depends on people made by another. Ids returned in a JSON body are cut out of it by
 * splitting on double quotes, and most expected JSON is compared as a whole string, so field order
 * and date formats are part of what is checked.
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
    // J02: a host adds a guest (AddGuestDetails, StoreGuestDetails, StoreGuestDetailsNew, StoreGuestData)
    public class AddGuestTests
    {
        /// <summary>
        /// Reads the first column of the first row of a query as text; Convert.ToString makes a
        /// null or DBNull result an empty string, so a missing value compares equal to "".
        /// </summary>
        internal static string Text(string vSql)
        {
            return Convert.ToString(Db.Scalar(vSql));
        }

        /// <summary>
        /// Fails the test unless the status is 200, so every refusal these tests expect arrives as
        /// a body with success 0, never as an error status; the body is returned for string
        /// comparison.
        /// </summary>
        internal static string Call(string vPath, NameValueCollection vValues)
        {
            string body;
            Assert.Equal(200, Program.Dispatch(vPath, vValues, out body));
            return body;
        }

        // The request of StoreGuestDetails and StoreGuestDetailsNew: vLUserId (a user-events id) adds a guest with an account
        // (type 4, role 4) to a group, or a companion of vParentId (a user id)
        internal static NameValueCollection DetailsRequest(Fixtures.CoupleEvent vEvent, int vLUserId, int vGroupId, string vFirstName, string vPhone,
            string vEmail = "", int vParentId = 0, int vCompCount = 1)
        {
            // vCompFlag is "1" exactly when a parent id is given, so a companion request marks
            // itself; vFavFlag is always "1", though only StoreGuestDetailsNew is expected to keep
            // it, while StoreGuestDetails stores FavoriteFlag 0.
            return new NameValueCollection {
                { "vEventId", vEvent.EventId.ToString() }, { "vLUserId", vLUserId.ToString() }, { "vGroupId", vGroupId.ToString() },
                { "vParentId", vParentId.ToString() }, { "vGuestTypeId", "4" }, { "vFirstName", vFirstName }, { "vLastName", "Iyer" },
                { "vContactNo", vPhone }, { "vEmail", vEmail }, { "vRole", "4" }, { "vCompCount", vCompCount.ToString() }, { "vAdultStatus", "2" },
                { "vDialingCode", "+91" }, { "vCompFlag", vParentId == 0 ? "0" : "1" }, { "vFavFlag", "1" } };
        }

        // The request of StoreGuestData: the user who made the event adds a guest with an account to its Family group and to
        // the occasions vOccIds ("id_id")
        internal static NameValueCollection DataRequest(Fixtures.CoupleEvent vEvent, string vFirstName, string vPhone, string vOccIds,
            int vParentId = 0, int vCompCount = 2)
        {
            return new NameValueCollection {
                { "vFirstName", vFirstName }, { "vLastName", "Mehta" }, { "vAddress", "12 Park Street" }, { "vContactNo", vPhone },
                { "vEmail", vFirstName.ToLower() + vPhone + "@mail.test" }, { "vGender", "1" }, { "vMenu", "0" },
                { "vGroup", Fixtures.GroupId(vEvent, 3).ToString() }, { "vRole", "4" }, { "vCreatedBy", vEvent.UserId.ToString() },
                { "vAccountId", vEvent.EventId.ToString() }, { "vEventIds", vOccIds }, { "vGuestTypeId", "4" }, { "vParentId", vParentId.ToString() },
                { "vDOB", "1990-04-05" }, { "vCompCount", vCompCount.ToString() }, { "vAdultStatus", "2" }, { "vDialingCode", "+91" } };
        }

        // A guest with an account added through StoreGuestData to all the event's occasions; returns UserMaster.Id
        internal static int WebGuest(Fixtures.CoupleEvent vEvent, string vFirstName = "Anil", int vCompCount = 2)
        {
            // vEventIds joins the occasion ids with underscores, e.g. occasions 11 and 12 give
            // "11_12", so the guest is invited to every occasion of the event.
            string body = Call("/GuestXMLJson/StoreGuestData", DataRequest(vEvent, vFirstName, Fixtures.NewPhone(), string.Join("_", vEvent.OccIds), 0, vCompCount));
            Assert.StartsWith("{\"success\":\"1\"", body);
            // A success body looks like {"success":"1","data":"42"}; splitting on the double quote
            // gives {, success, :, 1, ",", data, :, 42, } so element 7 is the new id, here 42.
            return Convert.ToInt32(body.Split('"')[7]);
        }

        // A guest's answers for the event's occasions ("occasion:status,...")
        static string Answers(Fixtures.CoupleEvent vEvent, object vUserId)
        {
            // GROUP_CONCAT ordered by occasion id gives e.g. "11:1,12:0" when the first occasion
            // is answered 1 and the second not yet; the join to EventMaster keeps only this
            // event's occasions, so answers in other events never appear.
            return Text("SELECT GROUP_CONCAT(CONCAT(og.Occ_Id, ':', og.Guest_Status) ORDER BY og.Occ_Id) FROM OccGuestMaster og JOIN EventMaster em ON em.Id = og.Occ_Id " +
                "WHERE og.User_Id = " + vUserId + " AND em.Event_Id = " + vEvent.EventId);
        }

        /// <summary>
        /// The argument is a table name with an optional WHERE clause, e.g. "UserEvents WHERE
        /// Event_Id = 7" becomes SELECT COUNT(*) FROM UserEvents WHERE Event_Id = 7.
        /// </summary>
        static int Count(string vSql)
        {
            return Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM " + vSql));
        }

        /// <summary>
        /// A guest without an account is kept in OccGuestNonUser and tied to the event by a
        /// UserEvents row whose Guest_Id points at it; the request must also leave a role, zero
        /// menu and drink choices and three notifications.
        /// </summary>
        [Fact]
        public void AddGuestDetailsAddsAGuestWithoutAccountWithRoleEmptyChoicesAndNotifications()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            string phone = Fixtures.NewPhone(), email = "ravi" + phone + "@mail.test";
            // The highest notification id before the call lets the last check count only
            // notifications this request made; IFNULL gives 0 when the table is still empty.
            string notes = Text("SELECT IFNULL(MAX(Id), 0) FROM UserNotification");
            string body = Call("/GuestXMLJson/AddGuestDetails", Fixtures.GuestRequest(e, "Ravi", phone, email));

            // The new guest is the newest UserEvents row of this event, so its MAX(Id) is the id
            // the body must carry.
            string ue = Text("SELECT MAX(Id) FROM UserEvents WHERE Event_Id = " + e.EventId);
            Assert.Equal("{\"success\":\"1\",\"data\":\"" + ue + "\"}", body);
            // Guest_Type 3 and UserType_Id 4 mark this kind of row, the group is the fourth one of
            // the event, and both CreatedBy columns carry the event maker's user id.
            Assert.Equal("Ravi|Shah|2|" + phone + "|" + email + "|+91|" + e.UserId + "|3|4|" + Fixtures.GroupId(e, 4) + "|0|" + e.UserId,
                Text("SELECT CONCAT_WS('|', n.FirstName, n.LastName, n.Adult_Status, n.PhoneNo, n.Email, n.Dialing_Code, n.CreatedBy, " +
                     "ue.Guest_Type, ue.UserType_Id, ue.Guest_Group_Id, ue.FavoriteFlag, ue.CreatedBy) FROM UserEvents ue JOIN OccGuestNonUser n ON n.Id = ue.Guest_Id WHERE ue.Id = " + ue));
            // For a guest without an account the role row is keyed by the UserEvents id, whereas
            // StoreGuestDetails keys it by the UserMaster id.
            Assert.Equal("4", Text("SELECT GROUP_CONCAT(Role_Id) FROM UserRole WHERE User_Id = " + ue + " AND Event_Id = " + e.EventId));
            // Menu and drink choices start at 0, one row in each table under the same user-events
            // id.
            Assert.Equal("0|0", Text("SELECT CONCAT_WS('|', m.MenuId, d.DrinkId) FROM GuestOccMenu m JOIN GuestOccDrink d ON d.User_Id = m.User_Id WHERE m.User_Id = " + ue));
            // Exactly notification types 1, 2 and 3, each with NotiStatus 1, are expected from
            // this one request.
            Assert.Equal("1,2,3", Text("SELECT GROUP_CONCAT(NotiType_Id ORDER BY NotiType_Id) FROM UserNotification WHERE NotiStatus = 1 AND User_Id = " + ue + " AND Id > " + notes));
        }

        /// <summary>
        /// A phone already known from another event must reuse the stored non-user row, while an
        /// email or phone already in this event is refused without adding anyone.
        /// </summary>
        [Fact]
        public void AddGuestDetailsRefusesAnEmailOrPhoneOfTheEventsGuestsAndAKnownPhoneJoinsTheEvent()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent(), other = Fixtures.NewEvent();
            string phone = Fixtures.NewPhone(), email = "ravi" + phone + "@mail.test";
            // Made in the other event first, so the phone and email exist in the database but not
            // yet among this event's guests.
            Call("/GuestXMLJson/AddGuestDetails", Fixtures.GuestRequest(other, "Ravi", phone, email));

            // the guest known from the other event is added again, not made anew
            string body = Call("/GuestXMLJson/AddGuestDetails", Fixtures.GuestRequest(e, "Ravi", phone));
            Assert.Equal("{\"success\":\"1\",\"data\":\"" + Text("SELECT MAX(Id) FROM UserEvents WHERE Event_Id = " + e.EventId) + "\"}", body);
            // Only one OccGuestNonUser row has the phone, so the second add linked the existing
            // row instead of inserting a copy.
            Assert.Equal(1, Count("OccGuestNonUser WHERE PhoneNo = '" + phone + "'"));
            Assert.Equal("3|4", Text("SELECT CONCAT_WS('|', ue.Guest_Type, r.Role_Id) FROM UserEvents ue JOIN OccGuestNonUser n ON n.Id = ue.Guest_Id " +
                "JOIN UserRole r ON r.User_Id = ue.Id WHERE n.PhoneNo = '" + phone + "' AND ue.Event_Id = " + e.EventId));

            // The count taken before the two refusals must be unchanged after them.
            int people = Count("UserEvents WHERE Event_Id = " + e.EventId);
            // The email now belongs to a guest of this event, so a fresh phone with that email
            // hits the email check; the next call sends the known phone without the email and hits
            // the phone check.
            Assert.Equal("{\"success\":\"0\",\"data\":\"Email Already Exist\"}", Call("/GuestXMLJson/AddGuestDetails", Fixtures.GuestRequest(e, "Rita", Fixtures.NewPhone(), email)));
            Assert.Equal("{\"success\":\"0\",\"data\":\"Guest Already Exist\"}", Call("/GuestXMLJson/AddGuestDetails", Fixtures.GuestRequest(e, "Rita", phone)));
            Assert.Equal(people, Count("UserEvents WHERE Event_Id = " + e.EventId));
        }

        /// <summary>
        /// Adding the maker's own phone as guest type 2, Groom in the guest type list, changes the
        /// maker's own UserEvents row instead of adding a person.
        /// </summary>
        [Fact]
        public void AddGuestDetailsMakesAUserOfTheEventWithTheGroomsPhoneTheGroom()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int people = Count("UserEvents WHERE Event_Id = " + e.EventId);
            NameValueCollection request = Fixtures.GuestRequest(e, "Asha", Text("SELECT PhoneNumber FROM UserMaster WHERE Id = " + e.UserId));
            request["vGuestTypeId"] = "2";
            // The answer is the maker's user-events id; UserType_Id on that row becomes 2 and the
            // event's row count stays the same.
            Assert.Equal("{\"success\":\"1\",\"data\":\"" + e.AccountId + "\"}", Call("/GuestXMLJson/AddGuestDetails", request));
            Assert.Equal("2", Text("SELECT UserType_Id FROM UserEvents WHERE Id = " + e.AccountId));
            Assert.Equal(people, Count("UserEvents WHERE Event_Id = " + e.EventId));
        }

        /// <summary>
        /// StoreGuestDetails makes a UserMaster account with an OTP, a role, an EventGuest copy of
        /// the details and notifications.
        /// </summary>
        [Fact]
        public void StoreGuestDetailsAddsAUserWithAccountOtpRoleAndTheEventsDetails()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            string phone = Fixtures.NewPhone(), email = "meena" + phone + "@mail.test";
            int family = Fixtures.GroupId(e, 3);
            // Same snapshot as above, so only this request's notifications are counted.
            string notes = Text("SELECT IFNULL(MAX(Id), 0) FROM UserNotification");
            string body = Call("/GuestXMLJson/StoreGuestDetails", DetailsRequest(e, e.AccountId, family, "Meena", phone, email));

            // The account is found by its phone, which Fixtures.NewPhone makes fresh for each
            // call.
            string user = Text("SELECT Id FROM UserMaster WHERE PhoneNumber = '" + phone + "'");
            Assert.Equal("{\"success\":\"1\",\"data\":\"" + user + "\"}", body);
            // One OTP row of six characters is joined; UserStatus and Adult_Status are 2,
            // Parent_Id is 0, and CreatedBy is the user-events id sent as vLUserId.
            Assert.Equal("Meena|Iyer|+91|" + email + "|2|2|0|" + e.AccountId + "|6", Text("SELECT CONCAT_WS('|', u.FirstName, u.LastName, u.Dialing_Code, u.UserEmail, " +
                "u.UserStatus, u.Adult_Status, u.Parent_Id, u.CreatedBy, LENGTH(o.OTP)) FROM UserMaster u JOIN UserOTP o ON o.User_Id = u.Id WHERE u.Id = " + user));
            // The Guest_Type 1 row points at the UserMaster id, the role row is keyed by that id
            // with the event id, and Companion_Count is the requested 1.
            Assert.Equal("1|4|" + family + "|1|4", Text("SELECT CONCAT_WS('|', ue.Guest_Type, ue.UserType_Id, ue.Guest_Group_Id, ue.Companion_Count, r.Role_Id) " +
                "FROM UserEvents ue JOIN UserRole r ON r.User_Id = ue.Guest_Id AND r.Event_Id = ue.Event_Id WHERE ue.Guest_Id = " + user + " AND ue.Event_Id = " + e.EventId));
            // EventGuest holds the event's own copy of the name and dialing code; FavoriteFlag is
            // 0 here even though the request sent 1.
            Assert.Equal("Meena|Iyer|+91|0|" + e.AccountId, Text("SELECT CONCAT_WS('|', FirstName, LastName, Dialing_Code, FavoriteFlag, CreatedBy) FROM EventGuest " +
                "WHERE User_Id = " + user + " AND Event_Id = " + e.EventId));
            Assert.Equal("1,2,3", Text("SELECT GROUP_CONCAT(NotiType_Id ORDER BY NotiType_Id) FROM UserNotification WHERE User_Id = " + user + " AND Id > " + notes));
        }

        [Fact]
        public void StoreGuestDetailsRefusesAnEmailOrPhoneOfTheEventsUsersAndAKnownUserJoinsTheEvent()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int family = Fixtures.GroupId(e, 3);
            string phone = Fixtures.NewPhone(), email = "meena" + phone + "@mail.test";
            // The first add succeeds; then the same email with a new phone and the same phone
            // without an email are each refused.
            Call("/GuestXMLJson/StoreGuestDetails", DetailsRequest(e, e.AccountId, family, "Meena", phone, email));
            int people = Count("UserEvents WHERE Event_Id = " + e.EventId);
            Assert.Equal("{\"success\":\"0\",\"data\":\"Email Already Exist\"}",
                Call("/GuestXMLJson/StoreGuestDetails", DetailsRequest(e, e.AccountId, family, "Mina", Fixtures.NewPhone(), email)));
            Assert.Equal("{\"success\":\"0\",\"data\":\"Guest Already Exist\"}", Call("/GuestXMLJson/StoreGuestDetails", DetailsRequest(e, e.AccountId, family, "Mina", phone)));
            Assert.Equal(people, Count("UserEvents WHERE Event_Id = " + e.EventId));

            // a user who has an account joins with it
            string knownPhone = Fixtures.NewPhone();
            // NewUser makes an account that is not yet in the event.
            int known = Fixtures.NewUser("Kavya", "Nair", knownPhone);
            // The answer is the existing account id and no second account is made, while
            // EventGuest takes the requested first name and UserMaster keeps its own, as the next
            // checks show.
            Assert.Equal("{\"success\":\"1\",\"data\":\"" + known + "\"}", Call("/GuestXMLJson/StoreGuestDetails", DetailsRequest(e, e.AccountId, family, "Kavi", knownPhone)));
            Assert.Equal(1, Count("UserMaster WHERE PhoneNumber = '" + knownPhone + "'"));
            Assert.Equal("Kavya|Kavi|4", Text("SELECT CONCAT_WS('|', u.FirstName, g.FirstName, r.Role_Id) FROM UserEvents ue JOIN UserMaster u ON u.Id = ue.Guest_Id " +
                "JOIN EventGuest g ON g.User_Id = u.Id AND g.Event_Id = ue.Event_Id JOIN UserRole r ON r.User_Id = u.Id AND r.Event_Id = ue.Event_Id " +
                "WHERE ue.Guest_Type = 1 AND ue.Guest_Id = " + known + " AND ue.Event_Id = " + e.EventId));

            // and so does one known by the email given without a phone
            int byEmail = Fixtures.NewUser("Lata", "Nair");
            // The account gets an email through SQL, and the request then sends an empty phone, so
            // only the email can find it.
            string mail = "lata" + byEmail + "@mail.test";
            Db.Scalar("UPDATE UserMaster SET UserEmail = '" + mail + "' WHERE Id = " + byEmail);
            Assert.Equal("{\"success\":\"1\",\"data\":\"" + byEmail + "\"}", Call("/GuestXMLJson/StoreGuestDetails", DetailsRequest(e, e.AccountId, family, "Lata", "", mail)));
            Assert.Equal(1, Count("UserMaster WHERE UserEmail = '" + mail + "'"));
        }

        [Fact]
        public void StoreGuestDetailsAddsCompanionsUpToTheParentsCountWithTheParentsAnswers()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int family = Fixtures.GroupId(e, 3);
            // The parent is allowed one companion.
            int parent = WebGuest(e, "Anil", 1);
            // The parent answers 1 for the first occasion, so that copying answers to the
            // companion can be seen.
            Db.Scalar("UPDATE OccGuestMaster SET Guest_Status = 1 WHERE User_Id = " + parent + " AND Occ_Id = " + e.OccIds[0]);

            string body = Call("/GuestXMLJson/StoreGuestDetails", DetailsRequest(e, e.AccountId, family, "Tara", Fixtures.NewPhone(), "", parent));
            // Element 7 of the quote-split body is the companion's UserMaster id.
            string companion = body.Split('"')[7];
            // Parent_Id is set on both the event's row and the account.
            Assert.Equal(parent + "|" + parent, Text("SELECT CONCAT_WS('|', ue.Parent_Id, u.Parent_Id) FROM UserEvents ue JOIN UserMaster u ON u.Id = ue.Guest_Id " +
                "WHERE ue.Guest_Type = 1 AND ue.Guest_Id = " + companion + " AND ue.Event_Id = " + e.EventId));
            // The companion takes the parent's answers, e.g. "11:1,12:0" for a parent who answered
            // the first occasion only.
            Assert.Equal(e.OccIds[0] + ":1," + e.OccIds[1] + ":0", Answers(e, companion));

            // The parent's single place is used, so a second companion is refused, and a parent
            // allowed no companions is refused too; the count below confirms only one companion
            // row exists.
            Assert.Equal("{\"success\":\"0\",\"data\":\"you can not add Compainon with this Guest\"}",
                Call("/GuestXMLJson/StoreGuestDetails", DetailsRequest(e, e.AccountId, family, "Tina", Fixtures.NewPhone(), "", parent)));
            Assert.Equal("{\"success\":\"0\",\"data\":\"you can not add Compainon with this Guest\"}",
                Call("/GuestXMLJson/StoreGuestDetails", DetailsRequest(e, e.AccountId, family, "Tina", Fixtures.NewPhone(), "", WebGuest(e, "Sunil", 0))));
            Assert.Equal(1, Count("UserEvents WHERE Parent_Id = " + parent + " AND Event_Id = " + e.EventId));
        }

        [Fact]
        public void StoreGuestDetailsLetsACoPlannerAddToItsGroupsUpToTheAllowedCount()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int family = Fixtures.GroupId(e, 3);
            // NewGuest returns a UserEvents id; passing it as vLUserId makes that person the one
            // adding, acting as co-planner.
            int planner = Fixtures.NewGuest(e, "Priya");
            // Without any group access the co-planner is refused with the group message.
            Assert.Equal("{\"success\":\"0\",\"data\":\"you can not add Guest with this Group\"}",
                Call("/GuestXMLJson/StoreGuestDetails", DetailsRequest(e, planner, family, "Meena", Fixtures.NewPhone())));

            // Grants the co-planner the Family group with two places; the "_1" suffix is passed as
            // GroupAccess takes it.
            Fixtures.GroupAccess(e, planner, family + "_1", 2);
            string body = Call("/GuestXMLJson/StoreGuestDetails", DetailsRequest(e, planner, family, "Meena", Fixtures.NewPhone()));
            Assert.StartsWith("{\"success\":\"1\"", body);
            // EventGuest.CreatedBy records the co-planner's user-events id, not the maker's.
            Assert.Equal(planner.ToString(), Text("SELECT CreatedBy FROM EventGuest WHERE User_Id = " + body.Split('"')[7] + " AND Event_Id = " + e.EventId));
            // Meena and her companion fill the two places
            Assert.Equal("{\"success\":\"0\",\"data\":\"you can not add Guest with this Group\"}",
                Call("/GuestXMLJson/StoreGuestDetails", DetailsRequest(e, planner, family, "Mina", Fixtures.NewPhone())));
        }

        [Fact]
        public void StoreGuestDetailsNewAddsAUserWithTheFavouriteFlag()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            string phone = Fixtures.NewPhone();
            // The request asks for the fifth group of the event.
            string body = Call("/GuestXMLJson/StoreGuestDetailsNew", DetailsRequest(e, e.AccountId, Fixtures.GroupId(e, 5), "Kiran", phone));

            string user = Text("SELECT Id FROM UserMaster WHERE PhoneNumber = '" + phone + "'");
            Assert.Equal("{\"success\":\"1\",\"data\":\"" + user + "\"}", body);
            // g.FavoriteFlag is 1 from vFavFlag, and o.Id IS NOT NULL reads 1 when an OTP row
            // exists; Companion_Count is the requested 1 and the role is 4.
            Assert.Equal("Kiran|Iyer|2|1|" + Fixtures.GroupId(e, 5) + "|1|1|4", Text("SELECT CONCAT_WS('|', g.FirstName, g.LastName, u.UserStatus, g.FavoriteFlag, " +
                "ue.Guest_Group_Id, ue.Companion_Count, o.Id IS NOT NULL, r.Role_Id) FROM EventGuest g JOIN UserMaster u ON u.Id = g.User_Id " +
                "JOIN UserEvents ue ON ue.Guest_Type = 1 AND ue.Guest_Id = u.Id AND ue.Event_Id = g.Event_Id LEFT JOIN UserOTP o ON o.User_Id = u.Id " +
                "JOIN UserRole r ON r.User_Id = u.Id AND r.Event_Id = g.Event_Id WHERE u.Id = " + user + " AND g.Event_Id = " + e.EventId));
        }

        [Fact]
        public void StoreGuestDetailsNewCountsACoPlannersGuestsWithTheirCompanions()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int family = Fixtures.GroupId(e, 3);
            int planner = Fixtures.NewGuest(e, "Priya");
            // StoreGuestDetailsNew refuses with "with this Guest", where StoreGuestDetails says
            // "with this Group" for the same case.
            const string refused = "{\"success\":\"0\",\"data\":\"you can not add Guest with this Guest\"}";
            Assert.Equal(refused, Call("/GuestXMLJson/StoreGuestDetailsNew", DetailsRequest(e, planner, family, "Meena", Fixtures.NewPhone())));

            // Three places this time, counting each guest together with its companions.
            Fixtures.GroupAccess(e, planner, family + "_1", 3);
            string body = Call("/GuestXMLJson/StoreGuestDetailsNew", DetailsRequest(e, planner, family, "Meena", Fixtures.NewPhone()));
            Assert.StartsWith("{\"success\":\"1\"", body);
            // two places taken: one more guest with a companion would need four
            Assert.Equal(refused, Call("/GuestXMLJson/StoreGuestDetailsNew", DetailsRequest(e, planner, family, "Mina", Fixtures.NewPhone())));

            // Meena may bring one companion
            int meena = Convert.ToInt32(body.Split('"')[7]);
            // Meena was made with a companion count of 1, so one companion of hers is accepted and
            // a second is refused with the companion message, not the group message.
            Assert.StartsWith("{\"success\":\"1\"", Call("/GuestXMLJson/StoreGuestDetailsNew", DetailsRequest(e, planner, family, "Tara", Fixtures.NewPhone(), "", meena)));
            Assert.Equal("{\"success\":\"0\",\"data\":\"you can not add Compainon with this Guest\"}",
                Call("/GuestXMLJson/StoreGuestDetailsNew", DetailsRequest(e, planner, family, "Tina", Fixtures.NewPhone(), "", meena)));
        }

        /// <summary>
        /// Unlike StoreGuestDetails, which refuses a companion for a parent allowed none, the
        /// maker's request here succeeds and raises the parent's Companion_Count from 0 to 1.
        /// </summary>
        [Fact]
        public void StoreGuestDetailsNewRaisesTheParentsCountForAHostsExtraCompanion()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int parent = WebGuest(e, "Anil", 0);
            Assert.StartsWith("{\"success\":\"1\"",
                Call("/GuestXMLJson/StoreGuestDetailsNew", DetailsRequest(e, e.AccountId, Fixtures.GroupId(e, 3), "Tara", Fixtures.NewPhone(), "", parent)));
            Assert.Equal("1", Text("SELECT Companion_Count FROM UserEvents WHERE Guest_Type = 1 AND Guest_Id = " + parent + " AND Event_Id = " + e.EventId));
        }

        [Fact]
        public void StoreGuestDataAddsAUserWithAccountToTheChosenOccasions()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            string phone = Fixtures.NewPhone();
            // Only the second occasion's id is sent, so the guest must be invited to that one
            // alone.
            string body = Call("/GuestXMLJson/StoreGuestData", DataRequest(e, "Anil", phone, e.OccIds[1].ToString()));

            string user = Text("SELECT Id FROM UserMaster WHERE PhoneNumber = '" + phone + "'");
            Assert.Equal("{\"success\":\"1\",\"data\":\"" + user + "\"}", body);
            // The account keeps address, gender, DOB as stored and the email built by DataRequest;
            // UserStatus and Adult_Status are 2.
            Assert.Equal("Anil|Mehta|12 Park Street|1|1990-04-05|2|2|+91|anil" + phone + "@mail.test", Text("SELECT CONCAT_WS('|', FirstName, LastName, User_Address, " +
                "GenderId, DOB, UserStatus, Adult_Status, Dialing_Code, UserEmail) FROM UserMaster WHERE Id = " + user));
            // Companion_Count 2 is DataRequest's default, and g.CreatedBy is the maker's user id
            // sent as vCreatedBy.
            Assert.Equal("4|" + Fixtures.GroupId(e, 3) + "|2|4|" + e.UserId, Text("SELECT CONCAT_WS('|', ue.UserType_Id, ue.Guest_Group_Id, ue.Companion_Count, r.Role_Id, g.CreatedBy) " +
                "FROM UserEvents ue JOIN UserRole r ON r.User_Id = ue.Guest_Id AND r.Event_Id = ue.Event_Id JOIN EventGuest g ON g.User_Id = ue.Guest_Id AND g.Event_Id = ue.Event_Id " +
                "WHERE ue.Guest_Type = 1 AND ue.Guest_Id = " + user + " AND ue.Event_Id = " + e.EventId));
            // invited to the occasion chosen, not answered yet
            Assert.Equal(e.OccIds[1] + ":0", Answers(e, user));
        }

        [Fact]
        public void StoreGuestDataRefusesACompanionBeyondTheCountAndAGuestAlreadyThere()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // The parent is allowed no companions.
            int parent = WebGuest(e, "Anil", 0);
            // The companion request sends no occasion ids and is refused before anything is
            // stored.
            Assert.Equal("{\"success\":\"0\",\"data\":\"you can not add Compainon with this Guest\"}",
                Call("/GuestXMLJson/StoreGuestData", DataRequest(e, "Tara", Fixtures.NewPhone(), "", parent)));
            // Reusing the parent's own phone is refused with a message prefixed by the method
            // name, unlike the other two add methods.
            string phone = Text("SELECT PhoneNumber FROM UserMaster WHERE Id = " + parent);
            Assert.Equal("{\"success\":\"0\",\"data\":\"StoreGuestData :Guest Already Exist\"}", Call("/GuestXMLJson/StoreGuestData", DataRequest(e, "Anil", phone, "")));
            // Both refusals leave the parent as the single row for that account in the event.
            Assert.Equal(1, Count("UserEvents WHERE Guest_Type = 1 AND Guest_Id = " + parent + " AND Event_Id = " + e.EventId));
        }
    }

    // J07: the details of a guest or user, as JSON and as XML files
    public class GuestAndUserDetailsTests
    {
        /// <summary>
        /// The role list that answers end with, ids 1 to 4 in order.
        /// </summary>
        const string Roles = "[{\"RoleId\":\"1\",\"RoleName\":\"Super admin\"},{\"RoleId\":\"2\",\"RoleName\":\"Planner admin\"},{\"RoleId\":\"3\",\"RoleName\":\"Client\"}," +
                             "{\"RoleId\":\"4\",\"RoleName\":\"Guest\"}]";
        /// <summary>
        /// The guest type list, ids 1 to 4 in order.
        /// </summary>
        const string GuestTypes = "[{\"GTypeId\":\"1\",\"GuestType\":\"Host\"},{\"GTypeId\":\"2\",\"GuestType\":\"Groom\"},{\"GTypeId\":\"3\",\"GuestType\":\"Bride\"}," +
                                  "{\"GTypeId\":\"4\",\"GuestType\":\"Guest\"}]";
        /// <summary>
        /// The fields of an occasion row with no table, menu or drink: all empty, with TableStatus
        /// 0.
        /// </summary>
        const string NoTable = "\"TableId\":\"\",\"TableName\":\"\",\"MenuId\":\"\",\"MenuName\":\"\",\"DrinkId\":\"\",\"DrinkName\":\"\",\"TableStatus\":\"0\"";

        static string Text(string vSql)
        {
            return AddGuestTests.Text(vSql);
        }

        static string Call(string vPath, NameValueCollection vValues)
        {
            return AddGuestTests.Call(vPath, vValues);
        }

        /// <summary>
        /// XML endpoints get the output path under both vFilePath and pfilepath; JSON calls pass no
        /// path and send only the two ids.
        /// </summary>
        static NameValueCollection Ids(int vUserId, Fixtures.CoupleEvent vEvent, string vFilePath = null)
        {
            NameValueCollection values = new NameValueCollection { { "vUserId", vUserId.ToString() }, { "vEventId", vEvent.EventId.ToString() } };
            if (vFilePath != null)
            {
                values.Add("vFilePath", vFilePath);
                values.Add("pfilepath", vFilePath);
            }
            return values;
        }

        /// <summary>
        /// A new GUID per call gives each test its own file under the temp folder, so tests never
        /// read one another's output.
        /// </summary>
        static string NewFile()
        {
            return Path.Combine(Path.GetTempPath(), "j07-" + Guid.NewGuid().ToString("N") + ".xml");
        }

        // "Name=value|..." of an element's children
        static string Values(XElement vParent)
        {
            // Joins Name=value pairs with "|"; an element that has children contributes an empty
            // value, so a nested list such as Groups appears as "Groups=", and leaf values are
            // trimmed.
            return string.Join("|", vParent.Elements().Select(x => x.Name.LocalName + "=" + (x.HasElements ? "" : x.Value.Trim())));
        }

        static string Updated(string vTable, string vWhere)
        {
            // Reads the stored UpdatedOn as day-month-year with 24-hour time, the form the
            // endpoints answer, so the expectation matches whatever moment the row was written.
            return Text("SELECT DATE_FORMAT(UpdatedOn, '%d-%m-%Y %H:%i:%s') FROM " + vTable + " WHERE " + vWhere);
        }

        // A guest with an account in the event, invited to all its occasions
        static int WebGuest(Fixtures.CoupleEvent vEvent)
        {
            // Uses AddGuestTests.WebGuest's defaults: the default first name and two companions.
            return AddGuestTests.WebGuest(vEvent);
        }

        static string Phone(int vUserId)
        {
            // Reads back the phone Fixtures.NewPhone gave the account, since every expectation
            // embeds it.
            return Text("SELECT PhoneNumber FROM UserMaster WHERE Id = " + vUserId);
        }

        [Fact]
        public void GetGuestDetailsByIdJsonAnswersTheGuestItsCompanionsOccasionsAndTheMasterLists()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = WebGuest(e);
            // Adds one companion under the guest through StoreGuestDetails, with the companion's
            // own count of 1.
            string body = Call("/GuestXMLJson/StoreGuestDetails", AddGuestTests.DetailsRequest(e, e.AccountId, Fixtures.GroupId(e, 3), "Tara", Fixtures.NewPhone(), "", guest));
            int companion = Convert.ToInt32(body.Split('"')[7]);
            string family = Fixtures.GroupId(e, 3).ToString(), phone = Phone(guest);

            body = Call("/GuestXMLJson/GetGuestDetailsByIdJson", Ids(guest, e));
            // With two allowed and one used, RemCompanionCount is 1; both occasions come with
            // status 0 and no table; DOB is answered as day-month-year; the Role, GuestType and
            // Country lists follow.
            Assert.Equal("{\"Guests\":[{\"UserId\":\"" + guest + "\",\"FirstName\":\"Anil\",\"LastName\":\"Mehta\",\"ContactNo\":\"" + phone + "\",\"Email\":\"anil" + phone +
                "@mail.test\",\"InvitationStatus\":\"0\",\"GuestGroupId\":\"" + family + "\",\"GuestGroup\":\"Family\",\"GuestTypeId\":\"4\",\"GuestType\":\"Guest\"," +
                "\"RoleId\":\"4\",\"RoleName\":\"Guest\",\"DOB\":\"05-04-1990\",\"AdultStatus\":\"2\",\"UpdatedOn\":\"" + Updated("UserMaster", "Id = " + guest) + "\"," +
                "\"DiallingCode\":\"+91\",\"ImageURL\":\"\",\"CompanionCount\":\"2\",\"RemCompanionCount\":\"1\",\"ParentId\":\"0\",\"ParentName\":\"\",\"MultipleFlag\":\"0\"}]," +
                "\"Events\":[{\"GETId\":\"" + Text("SELECT Id FROM OccGuestMaster WHERE User_Id = " + guest + " AND Occ_Id = " + e.OccIds[0]) + "\",\"EventId\":\"" + e.OccIds[0] +
                "\",\"EventName\":\"Wedding\",\"GuestStatus\":\"0\"," + NoTable + "},{\"GETId\":\"" + Text("SELECT Id FROM OccGuestMaster WHERE User_Id = " + guest +
                " AND Occ_Id = " + e.OccIds[1]) + "\",\"EventId\":\"" + e.OccIds[1] + "\",\"EventName\":\"Mehendi\",\"GuestStatus\":\"0\"," + NoTable + "}]," +
                "\"Role\":" + Roles + ",\"GuestType\":" + GuestTypes + ",\"Country\":[{\"CountryId\":\"1\",\"CountryName\":\"India\",\"CountryCode\":\"+91\"," +
                "\"CurrencySymbol\":\"₹\"},{\"CountryId\":\"2\",\"CountryName\":\"United States\",\"CountryCode\":\"+1\",\"CurrencySymbol\":\"$\"},{\"CountryId\":\"3\"," +
                "\"CountryName\":\"United Kingdom\",\"CountryCode\":\"+44\",\"CurrencySymbol\":\"£\"},{\"CountryId\":\"4\",\"CountryName\":\"Germany\",\"CountryCode\":\"+49\"," +
                "\"CurrencySymbol\":\"€\"}]}", body);
            // the companion names the guest it comes with
            Assert.Contains("\"CompanionCount\":\"1\",\"RemCompanionCount\":\"1\",\"ParentId\":\"" + guest + "\",\"ParentName\":\"Anil Mehta\"",
                Call("/GuestXMLJson/GetGuestDetailsByIdJson", Ids(companion, e)));
        }

        [Fact]
        public void GetGuestDetailsByIdJsonLeavesOutOccasionsNotInvitedToAndShowsTheTableMenuDrinkAndOtherEvents()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent(), other = Fixtures.NewEvent();
            int guest = WebGuest(e);
            // Status 5 on the second occasion must drop it from the answer.
            Db.Scalar("UPDATE OccGuestMaster SET Guest_Status = 5 WHERE User_Id = " + guest + " AND Occ_Id = " + e.OccIds[1]);
            // One batch: each LAST_INSERT_ID takes the id of the insert just before it, so the
            // table points at the new EventTable row and the chair at the new table; reordering
            // the inserts would link the wrong rows. The last insert puts the guest in another
            // event.
            Db.Scalar("INSERT INTO EventTable (Event_Id, Occ_Id) VALUES (" + e.EventId + ", " + e.OccIds[0] + "); " +
                      "INSERT INTO TableMaster (EventTable_Id, Event_Id, Table_Name, Table_Type_Id, Chairs_per_Table) VALUES (LAST_INSERT_ID(), " + e.EventId + ", 'Rose', 1, 8); " +
                      "INSERT INTO TableChairs (Table_Id, Guest_Id) VALUES (LAST_INSERT_ID(), " + guest + "); " +
                      "INSERT INTO GuestOccMenu (User_Id, MenuId) VALUES (" + guest + ", 2); INSERT INTO GuestOccDrink (User_Id, DrinkId) VALUES (" + guest + ", 4); " +
                      "INSERT INTO UserEvents (Event_Id, Guest_Id, Guest_Type) VALUES (" + other.EventId + ", " + guest + ", 1)");

            string body = Call("/GuestXMLJson/GetGuestDetailsByIdJson", Ids(guest, e));
            // The table id is found by its name within this event.
            string table = Text("SELECT Id FROM TableMaster WHERE Table_Name = 'Rose' AND Event_Id = " + e.EventId);
            // MultipleFlag 1 follows from the row in the other event; Events holds only the
            // wedding, with the table, menu 2, drink 4, their names and TableStatus 1.
            Assert.Contains("\"MultipleFlag\":\"1\"}],\"Events\":[{\"GETId\":\"" + Text("SELECT Id FROM OccGuestMaster WHERE User_Id = " + guest + " AND Occ_Id = " + e.OccIds[0]) +
                "\",\"EventId\":\"" + e.OccIds[0] + "\",\"EventName\":\"Wedding\",\"GuestStatus\":\"0\",\"TableId\":\"" + table + "\",\"TableName\":\"Rose\",\"MenuId\":\"2\"," +
                "\"MenuName\":\"Non-vegetarian\",\"DrinkId\":\"4\",\"DrinkName\":\"Wine\",\"TableStatus\":\"1\"}],\"Role\"", body);
            // menus and drinks are stored under an id alone: take them away so that no other test's guest of that id meets them
            Db.Scalar("DELETE FROM GuestOccMenu WHERE User_Id = " + guest + " AND MenuId = 2; DELETE FROM GuestOccDrink WHERE User_Id = " + guest + " AND DrinkId = 4");
        }

        [Fact]
        public void GetEvGuestDetailsByIdJsonAnswersTheGuestAsTheEventKnowsIt()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = WebGuest(e);
            // Only the EventGuest copy is changed, so the answer must come from it rather than
            // from UserMaster.
            Db.Scalar("UPDATE EventGuest SET FirstName = 'Anilbhai', User_Address = 'Pune' WHERE User_Id = " + guest + " AND Event_Id = " + e.EventId);
            string phone = Phone(guest);

            string body = Call("/GuestXMLJson/GetEvGuestDetailsByIdJson", Ids(guest, e));
            // Compared up to the Events key; UpdatedOn is read from EventGuest, and this answer
            // carries Address and Gender but no DOB.
            Assert.Equal("{\"Guests\":[{\"UserId\":\"" + guest + "\",\"FirstName\":\"Anilbhai\",\"LastName\":\"Mehta\",\"Address\":\"Pune\",\"ContactNo\":\"" + phone +
                "\",\"Email\":\"anil" + phone + "@mail.test\",\"InvitationStatus\":\"0\",\"GuestGroupId\":\"" + Fixtures.GroupId(e, 3) + "\",\"GuestGroup\":\"Family\"," +
                "\"GenderId\":\"1\",\"Gender\":\"Male\",\"GuestTypeId\":\"4\",\"GuestType\":\"Guest\",\"RoleId\":\"4\",\"RoleName\":\"Guest\",\"AdultStatus\":\"2\"," +
                "\"UpdatedOn\":\"" + Updated("EventGuest", "User_Id = " + guest + " AND Event_Id = " + e.EventId) + "\",\"ImageURL\":\"\",\"CompanionCount\":\"2\"}],", body.Substring(0, body.IndexOf("\"Events\"")));
            // The tail ends with the Role and GuestType lists and has no Country list.
            Assert.Contains("\"EventName\":\"Mehendi\",\"GuestStatus\":\"0\"," + NoTable + "}],\"Role\":" + Roles + ",\"GuestType\":" + GuestTypes + "}", body);
        }

        [Fact]
        public void GetGuestDetailsByIdXmlWritesTheGuestOccasionsRolesAndTypes()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = WebGuest(e);
            string file = NewFile(), phone = Phone(guest);
            // The body is "true" once the file is written.
            Assert.Equal("true", Call("/GuestXMLJson/GetGuestDetailsByIdXML", Ids(guest, e, file)));

            XElement root = XDocument.Load(file).Root;
            // No companions yet, so RemCompanionCount equals CompanionCount 2; unlike the JSON
            // answer, the XML details include Address, GenderId and Gender.
            Assert.Equal("UserId=" + guest + "|FirstName=Anil|LastName=Mehta|Address=12 Park Street|ContactNo=" + phone + "|Email=anil" + phone + "@mail.test|" +
                "InvitationStatus=0|GuestGroupId=" + Fixtures.GroupId(e, 3) + "|GuestGroup=Family|GenderId=1|Gender=Male|GuestTypeId=4|GuestType=Guest|RoleId=4|" +
                "RoleName=Guest|DOB=05-04-1990|AdultStatus=2|UpdatedOn=" + Updated("UserMaster", "Id = " + guest) + "|ImageURL=|CompanionCount=2|RemCompanionCount=2|" +
                "ParentId=0|ParentName=", Values(root.Element("Guest").Element("GuestDetails")));
            // The last occasion element is the Mehendi; in XML the occasion id is named OccId,
            // where JSON uses EventId.
            Assert.Equal("GETId=" + Text("SELECT Id FROM OccGuestMaster WHERE User_Id = " + guest + " AND Occ_Id = " + e.OccIds[1]) + "|OccId=" + e.OccIds[1] +
                "|EventName=Mehendi|GuestStatus=0|TableId=|TableName=|MenuId=|MenuName=|DrinkId=|DrinkName=|TableStatus=0", Values(root.Element("Events").Elements().Last()));
            Assert.Equal("RoleId=4|RoleName=Guest", Values(root.Element("Role").Elements().Last()));
            // The GuestType elements carry ids 1 to 4 in order.
            Assert.Equal("1,2,3,4", string.Join(",", root.Element("GuestType").Elements().Select(x => x.Element("GTypeId").Value)));
        }

        [Fact]
        public void GetEditGuestDetailXmlWritesTheGuestTheOccasionsItIsInvitedToAndAllOccasions()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = WebGuest(e);
            // Status 5 on the first occasion must take it out of the guest's occasions but not out
            // of the full list.
            Db.Scalar("UPDATE OccGuestMaster SET Guest_Status = 5 WHERE User_Id = " + guest + " AND Occ_Id = " + e.OccIds[0]);
            string file = NewFile();
            Assert.Equal("true", Call("/GuestXMLJson/GetEditGuestDetailXML", Ids(guest, e, file)));

            XElement root = XDocument.Load(file).Root;
            Assert.StartsWith("UserId=" + guest + "|FirstName=Anil|LastName=Mehta|Address=12 Park Street|", Values(root.Element("Guest").Element("GuestDetails")));
            // The details carry a GuestStatus of 2 between InvitationStatus and GuestGroupId.
            Assert.Contains("|InvitationStatus=0|GuestStatus=2|GuestGroupId=", Values(root.Element("Guest").Element("GuestDetails")));
            // GuestOcc holds only the second occasion; AllOcc holds both in occasion order.
            Assert.Equal("OccId=" + e.OccIds[1] + "|OccName=Mehendi", string.Join(";", root.Element("GuestOcc").Elements().Select(Values)));
            Assert.Equal("OccId=" + e.OccIds[0] + "|OccName=Wedding;OccId=" + e.OccIds[1] + "|OccName=Mehendi", string.Join(";", root.Element("AllOcc").Elements().Select(Values)));
        }

        [Fact]
        public void GetUserDetailsByIdAnswersTheUsersAccount()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = WebGuest(e);
            string phone = Phone(guest);
            // Only vUserId is sent; UserName is first and last name joined by a space, and
            // UserImage is empty.
            Assert.Equal("{\"UserDetails\":[{\"UserId\":\"" + guest + "\",\"UserName\":\"Anil Mehta\",\"FirstName\":\"Anil\",\"LastName\":\"Mehta\",\"UserPhone\":\"" + phone +
                "\",\"DialingCode\":\"+91\",\"UserEmail\":\"anil" + phone + "@mail.test\",\"AdultStatus\":\"2\",\"UserImage\":\"\"}]}",
                Call("/GuestXMLJson/GetUserDetailsById", new NameValueCollection { { "vUserId", guest.ToString() } }));
        }

        [Fact]
        public void GetUserDetailsAnswersTheUserWithRoleAndTheRoles()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = WebGuest(e);
            string phone = Phone(guest);
            // The guest's account with role 4 and DOB as day-month-year, followed by the role list
            // alone.
            Assert.Equal("{\"Guests\":[{\"UserId\":\"" + guest + "\",\"FirstName\":\"Anil\",\"LastName\":\"Mehta\",\"Address\":\"12 Park Street\",\"ContactNo\":\"" + phone +
                "\",\"Email\":\"anil" + phone + "@mail.test\",\"GenderId\":\"1\",\"Gender\":\"Male\",\"RoleId\":\"4\",\"RoleName\":\"Guest\",\"DOB\":\"05-04-1990\"," +
                "\"AdultStatus\":\"2\",\"UpdatedOn\":\"" + Updated("UserMaster", "Id = " + guest) + "\"}],\"Role\":" + Roles + "}", Call("/GuestXMLJson/GetUserDetails", Ids(guest, e)));
            // the event's maker, whose role the app stored under the user-events id
            Assert.Contains("\"RoleId\":\"1\",\"RoleName\":\"Super admin\",\"DOB\":\"01-01-1900\"", Call("/GuestXMLJson/GetUserDetails", Ids(e.UserId, e)));
        }

        [Fact]
        public void GetUserBasicDetailsAnswersTheGuestWithoutChoicesBeforeItAttends()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // NewGuest with an email makes a guest without an account and returns its UserEvents
            // id.
            int guest = Fixtures.NewGuest(e, "Ravi", "ravi" + e.EventId + "@mail.test");
            string phone = Text("SELECT n.PhoneNo FROM UserEvents ue JOIN OccGuestNonUser n ON n.Id = ue.Guest_Id WHERE ue.Id = " + guest);
            // The answer's UserId is the OccGuestNonUser id, not the UserEvents id sent as
            // vGuestId.
            string nonUser = Text("SELECT Guest_Id FROM UserEvents WHERE Id = " + guest);
            // CreatedBy is the maker's full name and GuestType is 3; before the guest attends
            // anything, Menu and Drink hold only the selected no-preference entry, and LockFlag
            // and CompFlag are 0.
            Assert.Equal("{\"User\":{\"UserDetails\":[{\"UserId\":\"" + nonUser + "\",\"FirstName\":\"Ravi\",\"LastName\":\"Shah\",\"GroupId\":\"" + Fixtures.GroupId(e, 4) +
                "\",\"GroupName\":\"Friends\",\"Email\":\"ravi" + e.EventId + "@mail.test\",\"ContactNo\":\"" + phone + "\",\"DialingCode\":\"+91\",\"AdultStatus\":\"2\"," +
                "\"CreatedBy\":\"Asha Rao\",\"CreatedOn\":\"" + Text("SELECT DATE_FORMAT(CreatedOn, '%d-%m-%Y %H:%i:%s') FROM UserEvents WHERE Id = " + guest) + "\"," +
                "\"SignupStatus\":\"0\",\"Favorite\":\"0\",\"GuestType\":\"3\",\"ParentId\":\"0\",\"ParentName\":\"\",\"DeletedBy\":\"\",\"DeletedOn\":\"\"}]," +
                "\"Menu\":[{\"MenuId\":\"0\",\"MenuType\":\"No preference selected\",\"SelectedFlag\":\"1\"}]," +
                "\"Drink\":[{\"DrinkId\":\"0\",\"DrinkType\":\"No preference selected\",\"SelectedFlag\":\"1\"}],\"LockFlag\":\"0\",\"CompFlag\":\"0\"}}",
                Call("/GuestXMLJson/GetUserBasicDetails", new NameValueCollection { { "vGuestId", guest.ToString() }, { "vEventId", e.EventId.ToString() }, { "vLUserId", e.UserId.ToString() } }));
        }

        [Fact]
        public void GetUserBasicDetailsOffersTheMenusAndDrinksToAnAttendingGuestWithItsChoiceAndTheLock()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = Fixtures.NewGuest(e);
            // The guest attends the first occasion; its menu choice becomes 2 through an UPDATE,
            // which changes only a GuestOccMenu row already there; the first occasion is locked;
            // menus 1 and 2 and drinks 1 and 5 are offered there, menu 3 and drink 2 at the
            // second.
            Db.Scalar("INSERT INTO OccGuestMaster (Occ_Id, User_Id, Guest_Status) VALUES (" + e.OccIds[0] + ", " + guest + ", 1); " +
                      "UPDATE GuestOccMenu SET MenuId = 2 WHERE User_Id = " + guest + "; UPDATE EventMaster SET Lock_Flag = 1 WHERE Id = " + e.OccIds[0] + "; " +
                      "INSERT INTO OccMenu (Occasion_Id, MenuId) VALUES (" + e.OccIds[0] + ", 1), (" + e.OccIds[0] + ", 2), (" + e.OccIds[1] + ", 3); " +
                      "INSERT INTO OccDrink (Occasion_Id, DrinkId) VALUES (" + e.OccIds[0] + ", 1), (" + e.OccIds[0] + ", 5), (" + e.OccIds[1] + ", 2)");
            string body = Call("/GuestXMLJson/GetUserBasicDetails", new NameValueCollection { { "vGuestId", guest.ToString() }, { "vEventId", e.EventId.ToString() }, { "vLUserId", e.UserId.ToString() } });
            // those offered at the wedding, which the guest attends, not at the mehendi
            Assert.Contains("\"Menu\":[{\"MenuId\":\"1\",\"MenuType\":\"Vegetarian\",\"SelectedFlag\":\"0\"},{\"MenuId\":\"2\",\"MenuType\":\"Non-vegetarian\",\"SelectedFlag\":\"1\"}]," +
                "\"Drink\":[{\"DrinkId\":\"1\",\"DrinkType\":\"Soft drinks\",\"SelectedFlag\":\"0\"},{\"DrinkId\":\"5\",\"DrinkType\":\"Whisky\",\"SelectedFlag\":\"0\"},{\"DrinkId\":\"0\",\"DrinkType\":\"No preference selected\",\"SelectedFlag\":\"1\"}]," +
                "\"LockFlag\":\"1\",\"CompFlag\":\"1\"}}", body);
        }

        [Fact]
        public void GetUserBasicDetailsXmlOfTheAppWritesTheUserTheEventsGroupsAndCountries()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = WebGuest(e);
            string file = NewFile(), phone = Phone(guest);
            NameValueCollection request = Ids(guest, e, file);
            // The app's route is asked on behalf of the maker's user-events id.
            request.Add("vLUserId", e.AccountId.ToString());
            Assert.Equal("true", Call("/GuestXMLJson/GetUserBasicDetailsXML", request));

            XElement root = XDocument.Load(file).Root;
            // CompCount 2 and RemainingCount 0 for this guest; Groups and CountryList read empty
            // here because they hold elements.
            Assert.Equal("UserId=" + guest + "|FirstName=Anil|LastName=Mehta|GroupId=" + Fixtures.GroupId(e, 3) + "|GroupName=Family|Email=anil" + phone + "@mail.test|" +
                "ContactNo=" + phone + "|DialingCode=+91|AdultStatus=2|CompCount=2|RemainingCount=0|Groups=|CountryList=", Values(root));
            // All five groups of the event, in this order.
            Assert.Equal("Hosts,Couple,Family,Friends,Colleagues", string.Join(",", root.Element("Groups").Elements().Select(x => x.Element("GroupName").Value)));
            Assert.Equal("+91,+1,+44,+49", string.Join(",", root.Element("CountryList").Elements().Select(x => x.Element("CountryCode").Value)));
        }

        [Fact]
        public void GetUserBasicDetailsXmlOfTheWebsiteWritesTheUserWhoAddedGuestsAndACoPlannersGroups()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = WebGuest(e);
            int planner = Fixtures.NewGuest(e, "Priya");
            int family = Fixtures.GroupId(e, 3);
            // The co-planner gets the Family group with three places.
            Fixtures.GroupAccess(e, planner, family + "_1", 3);
            // The co-planner adds a companion under the guest made by the maker.
            string body = Call("/GuestXMLJson/StoreGuestDetails", AddGuestTests.DetailsRequest(e, planner, family, "Tara", Fixtures.NewPhone(), "", guest));
            string file = NewFile(), phone = Phone(guest);
            // The website's route is asked about the companion on behalf of the co-planner.
            NameValueCollection request = Ids(Convert.ToInt32(body.Split('"')[7]), e, file);
            request.Add("vLUserId", planner.ToString());
            Assert.Equal("true", Call("/GuestXMLWeb/GetUserBasicDetailsXML", request));

            XElement root = XDocument.Load(file).Root;
            string companion = body.Split('"')[7], tara = "UserId=" + companion + "|FirstName=Tara|LastName=Iyer|GroupId=" + family + "|GroupName=Family|";
            // The root starts with the role and the added-by list, then the companion's own
            // details.
            Assert.StartsWith("Role=4|AddedbyList=|" + tara, Values(root));
            // CompCount is the companion's 1, CreatedBy is empty, SignupStatus is 2, and the
            // parent's id and full name follow; the dates come as day-month-year with 24-hour
            // time.
            Assert.EndsWith("|CompCount=1|CreatedBy=|CreatedOn=" + Text("SELECT DATE_FORMAT(CreatedOn, '%d-%m-%Y %H:%i:%s') FROM UserEvents WHERE Guest_Type = 1 " +
                "AND Guest_Id = " + companion + " AND Event_Id = " + e.EventId) + "|SignupStatus=2|ParentId=" + guest + "|ParentName=Anil Mehta|DeletedBy=|DeletedOn=|" +
                "RemainingCount=3|Groups=|CountryList=", Values(root));
            // The added-by list holds only the event maker.
            Assert.Equal("UserId=" + e.UserId + "|UserName=Asha Rao", string.Join(";", root.Element("AddedbyList").Elements().Select(Values)));
            // the co-planner sees its own groups, where a companion takes none of its three places
            Assert.Equal("GroupId=" + family + "|GroupName=Family", string.Join(";", root.Element("Groups").Elements().Select(Values)));
        }

        [Fact]
        public void GetUserDetailsByIdXmlWritesTheUserAndTheCountries()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = WebGuest(e);
            // Gives the account an image file name so ImageURL is filled.
            Db.Scalar("UPDATE UserMaster SET UserImage = 'anil.jpg' WHERE Id = " + guest);
            string file = NewFile(), phone = Phone(guest);
            Assert.Equal("true", Call("/GuestXMLWeb/GetUserDetailsByIdXML", new NameValueCollection { { "vUserId", guest.ToString() }, { "vFilePath", file } }));

            XElement root = XDocument.Load(file).Root;
            // ImageURL is the GetURL() base followed by "GuestImage//", the user id, "//" and the
            // file name.
            Assert.Equal("UserId=" + guest + "|UserName=Anil Mehta|FirstName=Anil|LastName=Mehta|UserPhone=" + phone + "|DialingCode=+91|UserEmail=anil" + phone + "@mail.test|" +
                "AdultStatus=2|UserImage=anil.jpg|ImageURL=" + new Common.clsComman().GetURL() + "GuestImage//" + guest + "//anil.jpg|CountryList=", Values(root));
            Assert.Equal("CountryId=1|CountryName=India|CountryCode=+91", Values(root.Element("CountryList").Elements().First()));
        }

        [Fact]
        public void GetUserEventDetailsAnswersTheUserThePeopleCountAndTheFirstDate()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = WebGuest(e);
            string phone = Phone(guest);
            // UserTotal is 4 and EventDate is the first occasion's date for the default event with
            // one web guest.
            Assert.Equal("{\"UserId\":\"" + guest + "\",\"UserName\":\"Anil Mehta\",\"MobileNumber\":\"" + phone + "\",\"Email\":\"anil" + phone + "@mail.test\"," +
                "\"DialingCode\":\"+91\",\"UserTotal\":\"4\",\"EventDate\":\"01-05-2027\"}", Call("/GuestXMLJson/GetUserEventDetails", Ids(guest, e)));

            // An event whose only occasion is dated 1900-01-01 answers an empty EventDate; with no
            // guest added its total is 3.
            Fixtures.CoupleEvent undated = Fixtures.NewEvent(Fixtures.OccList(Fixtures.Occasion("Mehendi", "1900-01-01")));
            Assert.EndsWith("\"UserTotal\":\"3\",\"EventDate\":\"\"}", Call("/GuestXMLJson/GetUserEventDetails", Ids(undated.UserId, undated)));
        }

        [Fact]
        public void GetUserEventIdAnswersTheUsersUserEventsIdOrZero()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            // The maker's user id maps to the event's AccountId.
            Assert.Equal("{\"success\":\"1\",\"UserEventId\":\"" + e.AccountId + "\"}", Call("/GuestXMLJson/GetUserEventId", Ids(e.UserId, e)));
            // A user outside the event still gets success 1, with UserEventId 0.
            Assert.Equal("{\"success\":\"1\",\"UserEventId\":\"0\"}", Call("/GuestXMLJson/GetUserEventId", Ids(Fixtures.NewUser(), e)));
        }

        [Fact]
        public void GetUserCreatedNameAnswersTheUsersWhoAddedPeople()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            NameValueCollection request = Fixtures.GuestRequest(e, "Ravi", Fixtures.NewPhone());
            int other = Fixtures.NewUser("Vikram", "Sen");
            // vLUserId is swapped for another account, so two different users have now added
            // people to the event.
            request["vLUserId"] = other.ToString();
            Call("/GuestXMLJson/AddGuestDetails", request);
            // The list holds the maker first, then the other user, each named by first and last
            // name.
            Assert.Equal("{\"Guests\":[{\"UserId\":\"" + e.UserId + "\",\"UserName\":\"Asha Rao\"},{\"UserId\":\"" + other + "\",\"UserName\":\"Vikram Sen\"}]}",
                Call("/GuestXMLJson/GetUserCreatedName", new NameValueCollection { { "vEventId", e.EventId.ToString() } }));
        }

        [Fact]
        public void GetGuestGroupDetailsAnswersTheGroupOfAPersonOfTheEvent()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            NameValueCollection request = new NameValueCollection { { "vGuestId", Fixtures.NewGuest(e).ToString() }, { "vEventId", e.EventId.ToString() } };
            // A guest made by NewGuest is in the Friends group.
            Assert.Equal("{\"GroupId\":\"" + Fixtures.GroupId(e, 4) + "\",\"GroupName\":\"Friends\"}", Call("/GuestXMLJson/GetGuestGroupDetails", request));
            // The bride's id answers the Couple group.
            request["vGuestId"] = e.BrideId.ToString();
            Assert.Equal("{\"GroupId\":\"" + Fixtures.GroupId(e, 2) + "\",\"GroupName\":\"Couple\"}", Call("/GuestXMLJson/GetGuestGroupDetails", request));
        }

        [Fact]
        public void GetGuestEmailAnswersThePeoplesNamesPhonesAndEmails()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = Fixtures.NewGuest(e, "Ravi", "ravi" + e.EventId + "@mail.test");
            string phone = Text("SELECT n.PhoneNo FROM UserEvents ue JOIN OccGuestNonUser n ON n.Id = ue.Guest_Id WHERE ue.Id = " + guest);
            string host = Text("SELECT PhoneNumber FROM UserMaster WHERE Id = " + e.UserId);
            // Sixty zero ids precede the real ones and match no one; the answer holds the maker's
            // row, with an empty email, then the guest's, both keyed by user-events id.
            Assert.Equal("[{\"UserId\":\"" + e.AccountId + "\",\"FirstName\":\"Asha\",\"LastName\":\"Rao\",\"ContactNumber\":\"" + host + "\",\"Email\":\"\",\"DialingCode\":\"+91\"}," +
                "{\"UserId\":\"" + guest + "\",\"FirstName\":\"Ravi\",\"LastName\":\"Shah\",\"ContactNumber\":\"" + phone + "\",\"Email\":\"ravi" + e.EventId + "@mail.test\"," +
                "\"DialingCode\":\"+91\"}]", Call("/GuestXMLJson/GetGuestEmail", new NameValueCollection { { "vGuestIds", string.Concat(Enumerable.Repeat("0,", 60)) + e.AccountId + "," + guest }, { "vEventId", e.EventId.ToString() } }));
        }

        [Fact]
        public void XmlMethodsAnswerFalseWhenTheFileCannotBeWritten()
        {
            Fixtures.CoupleEvent e = Fixtures.NewEvent();
            int guest = WebGuest(e);
            // The path lies inside two folders that do not exist, so the file cannot be created.
            string file = Path.Combine(Path.GetTempPath(), "j07-" + Guid.NewGuid().ToString("N"), "missing", "guest.xml");
            // Both XML routes answer "false" in the body; Call still checks for status 200.
            Assert.Equal("false", Call("/GuestXMLJson/GetGuestDetailsByIdXML", Ids(guest, e, file)));
            Assert.Equal("false", Call("/GuestXMLWeb/GetUserDetailsByIdXML", new NameValueCollection { { "vUserId", guest.ToString() }, { "vFilePath", file } }));
        }
    }
}
