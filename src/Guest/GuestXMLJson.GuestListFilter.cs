/*
 * Builds a JSON summary of an event's guests, grouped by the groups the calling user may access
 * and filtered by one occasion and an attendance code. The caller's role on the event decides how
 * the flat guest table is loaded. Role 4 gets the users returned for that login plus each user's
 * companions; every other role gets an event-wide ordered list. Each accessible group then gets a
 * TotalCount and a Guests list whose entries carry names, companion counts, parent details and
 * per-occasion table seating, split into Waiting, Attending and NonAttending lists. The same guest
 * dictionaries also go into one flat list, and both lists are serialized together; any failed
 * query ends in the catch, which returns an empty string.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using System.Xml.Serialization;
using Jayrock.Json.Conversion;
using Jayrock.Json;
using ErrorHandler;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// vFAttend picks the filter. Codes 0, 1 and 2 keep guests with a status row of that value.
        /// Codes 3 and 5 keep status 3 or 5 rows whose GuestType is 1 or 3. Code 4 keeps guests
        /// with no status rows at all. Any other value keeps every guest and fills all three
        /// occasion lists. vFOccId is a string that is parsed to int before the occasion queries,
        /// so a non-numeric value such as "abc" throws a FormatException. That exception lands in
        /// the catch, and the method returns an empty string.
        /// </summary>
        public string GetGuestOccListFilter(int vEventId, int vOrderBy, string vFOccId, int vFAttend, int vLUserId)
        {
            try
            {
                ClearErrors();
                // This value stays empty for the whole call and is passed unchanged to each of the
                // three guest-list queries.
                string vGroupIds = string.Empty;
                // A result of 0 is not an error by itself. The code throws only when
                // ocGuest.ErrorFlag is also set, so a zero id without the flag carries on into the
                // role and group-access lookups below.
                int vUserEventId = ocGuest.GetUserEventsIdForRole(vLUserId, vEventId);
                if (vUserEventId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // The same zero-plus-flag test applies here. A role of 4 takes the per-login
                // branch below; any other value, including a zero that passed the check, takes the
                // event-wide branch.
                int vUserRoleId = ocGuest.GetUserEventRole(vUserEventId, vEventId);
                if (vUserRoleId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Whichever branch fills this table, the group loop later reads UserId, FirstName,
                // LastName, GuestGroupId, CreatedName and FavoriteFlag from its rows, so any new
                // source must supply all six columns.
                DataTable dtGuest = new DataTable();
                // In this branch the table is built by hand, one row per returned user, with that
                // user's companions added straight after.
                if (vUserRoleId == 4)
                {
                        // Columns added by name alone default to string. GuestGroupId is typed
                        // int, so the later Select on GuestGroupId compares the quoted group id as
                        // a number against this column.
                        dtGuest.Columns.Add("UserId");
                        dtGuest.Columns.Add("FirstName");
                        dtGuest.Columns.Add("LastName");
                        dtGuest.Columns.Add("GuestGroupId",typeof(int));
                        dtGuest.Columns.Add("CreatedName");
                        dtGuest.Columns.Add("FavoriteFlag");
                        // The login user id goes into this query alongside the event and sort
                        // order. A null result aborts the whole call with the ocGuest error text.
                        DataTable dtEventUsers = ocGuest.GetEventUserAddLUser(vEventId, vOrderBy,vGroupIds, vLUserId);
                        if (dtEventUsers == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    // Rows go in as user first, then that user's companions. For example, user 10
                    // with companions 11 and 12 yields rows 10, 11, 12. The group loop re-sorts by
                    // FirstName, so this insertion order does not reach the output.
                    foreach (DataRow dr in dtEventUsers.Rows)
                        {
                            // Convert.ToInt32 throws on a DBNull UserId or GuestGroupId, and that
                            // exception ends the call through the catch. The string fields convert
                            // DBNull to an empty string instead.
                            int GuestId = Convert.ToInt32(dr["UserId"]);
                            string UserFirstName = Convert.ToString(dr["FirstName"]);
                            string UserLastName = Convert.ToString(dr["LastName"]);
                            int vGroupId = Convert.ToInt32(dr["GuestGroupId"]);
                            string vGroupName = Convert.ToString(dr["CreatedName"]);
                            // FavoriteFlag is copied as the raw cell value without conversion. The
                            // other five values go in in the column order defined above.
                            dtGuest.Rows.Add(GuestId, UserFirstName, UserLastName, vGroupId, vGroupName, dr["FavoriteFlag"]);
                            // One companion query runs for each returned user, so the number of
                            // round trips grows with the guest list. A null table for any single
                            // user aborts the whole result.
                            DataTable dtGestCompanions = ocGuest.GetUserCompanions(vEventId, GuestId);
                            if (dtGestCompanions == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            // Each companion keeps its own GuestGroupId. A companion can therefore
                            // be listed under a different group than the user it was loaded with,
                            // or under no accessible group at all.
                            foreach (DataRow dr1 in dtGestCompanions.Rows)
                            {
                                int CompId = Convert.ToInt32(dr1["UserId"]);
                                string CompFirstName = Convert.ToString(dr1["FirstName"]);
                                string CompLastName = Convert.ToString(dr1["LastName"]);
                                int CompGroupId = Convert.ToInt32(dr1["GuestGroupId"]);
                                string CompName = Convert.ToString(dr1["CreatedName"]);
                                dtGuest.Rows.Add(CompId, CompFirstName, CompLastName, CompGroupId, CompName, dr1["FavoriteFlag"]);
                            }
                        }
                }
                else
            {
                // Attendance code 4 loads through the RSVP variant, which also takes the login
                // user id. Every other code uses the plain ordered list for the event.
                if (vFAttend == 4)
                {
                    dtGuest = ocGuest.GetEventUserOrderBy_RSVP(vEventId, vOrderBy, vGroupIds, vLUserId);
                }
                else
                {
                    // A null result from the plain ordered query aborts with the ocGuest error
                    // text.
                    dtGuest = ocGuest.GetEventUserOrderBy(vEventId, vOrderBy, vGroupIds);
                    if (dtGuest == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
            }
                // Only groups returned here appear in the output. A guest whose GuestGroupId
                // matches none of them is left out of both the per-group lists and the flat Guests
                // list.
                DataTable dtGroup = ocGuest.GetUserGroupAccess(vUserEventId, vEventId);
                if (dtGroup == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // lstGroup holds one object per accessible group. lstAllGroup collects every guest
                // entry across all groups for the top-level Guests key.
                List<Dictionary<string, object>> lstGroup = new List<Dictionary<string, object>>();
                List<Dictionary<string, object>> lstAllGroup = new List<Dictionary<string, object>>();
                // Each pass builds one group object: a TotalCount taken from the occasion status
                // data, then the filtered guest entries for that group.
                foreach (DataRow dr in dtGroup.Rows)
                {
                    // A fresh guest list is created for every group. objInnerArray is declared
                    // here and replaced with a new dictionary for each guest row.
                    var lstGroupGuests = new List <Dictionary<string, object>>();
                    Dictionary<string, object> objInnerArray;
                    int vGroupId = Convert.ToInt32(dr["GroupId"]);
                    string vGroupName = Convert.ToString(dr["GroupName"]);

                    // Every value in the group object is a string, so GroupId 7 is serialized as
                    // "7" rather than as a number.
                    Dictionary<string, object> objinnerGroup = new Dictionary<string, object>();
                    objinnerGroup.Add("GroupId", Convert.ToString(vGroupId));
                    objinnerGroup.Add("GroupName", vGroupName);
                    // vFOccId is parsed here, once per group. The status table is fetched once per
                    // group and feeds only the TotalCount branches below.
                    DataTable dtStatus = ocGuest.GetGroupUserOccStatus(vGroupId, vEventId, Convert.ToInt32(vFOccId), vUserEventId);
                    if (dtStatus == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // TotalCount is chosen by the same codes as the guest filter but read from the
                    // UserStatus column. In every branch both arms write the plain row count, so 3
                    // matching rows gives "3" and none gives "0".
                    if (vFAttend == 0)
                    {
                        // The filter compares UserStatus with the string literal '0'.
                        // DataTable.Select converts the literal to the column's type before
                        // comparing.
                        DataRow[] dsStatus = dtStatus.Select("UserStatus='0'");
                        int vUsers = dsStatus.Length;
                        if (vUsers > 0)
                        {
                            objinnerGroup.Add("TotalCount",Convert .ToString( vUsers));
                        }
                        else
                        {

                            objinnerGroup.Add("TotalCount", Convert.ToString(0));
                        }
                    }
                    else if (vFAttend == 1)
                    {
                        // Code 1 counts the rows whose UserStatus is 1.
                        DataRow[] dsStatus = dtStatus.Select("UserStatus='1'");
                        int vUsers = dsStatus.Length;
                        if (vUsers > 0)
                        {
                            objinnerGroup.Add("TotalCount", Convert.ToString(vUsers));
                        }
                        else
                        {
                            objinnerGroup.Add("TotalCount", Convert.ToString(0));
                        }
                    }
                    else if (vFAttend == 2)
                    {
                        // Code 2 counts the rows whose UserStatus is 2.
                        DataRow[] dsStatus = dtStatus.Select("UserStatus='2'");
                        int vUsers = dsStatus.Length;
                        if (vUsers > 0)
                        {
                            objinnerGroup.Add("TotalCount", Convert.ToString(vUsers));
                        }
                        else
                        {
                            objinnerGroup.Add("TotalCount", Convert.ToString(0));
                        }
                    }
                    else if (vFAttend == 5 || vFAttend == 3)
                    {
                        // Both conditions must hold for a row to count. A row with status 3 and
                        // GuestType 1 is counted; a row with status 5 and GuestType 2 is not.
                        DataRow[] dsStatus = dtStatus.Select("UserStatus in(5,3)  AND GuestType in(1,3)");
                        int vUsers = dsStatus.Length;
                        if (vUsers > 0)
                        {
                            objinnerGroup.Add("TotalCount", Convert.ToString(vUsers));
                        }
                        else
                        {
                            objinnerGroup.Add("TotalCount", Convert.ToString(0));
                        }
                    }
                    else
                    {
                        // This branch covers code 4 and any value outside 0 to 5, such as 6. For
                        // these codes the count is the number of rows in a separate not-invited
                        // query rather than a status filter.
                        DataTable dsNotInvite = ocGuest.GetGroupUserNotInviteOcc(vGroupId, vEventId, Convert.ToInt32(vFOccId), vUserEventId);
                        if (dsNotInvite == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        int vUsers = dsNotInvite.Rows.Count;
                        if (vUsers > 0)
                        {
                            objinnerGroup.Add("TotalCount", Convert.ToString(vUsers));
                        }
                        else
                        {
                            objinnerGroup.Add("TotalCount", Convert.ToString(0));
                        }
                    }
                    // The filter text is built from the group id, for example GuestGroupId='7'.
                    // The matching rows are sorted by FirstName ascending, so guests inside a
                    // group are listed alphabetically by first name whatever order the query
                    // returned.
                    DataRow[] drGuests = dtGuest.Select("GuestGroupId='" + vGroupId + "'", "FirstName ASC");
                    // A group with no guests still reaches lstGroup, with an empty Guests list and
                    // its TotalCount.
                    if (drGuests.Length > 0)
                    {
                        // This count is taken before any attendance filtering. With 5 guests in a
                        // group and 2 matching the attending filter, both entries report
                        // GroupCount "5" while the group's Guests list holds 2.
                        int vGroupUsers = drGuests.Length;
                        foreach (DataRow dr1 in drGuests)
                        {
                            int vUserId = Convert.ToInt32(dr1["UserId"]);
                            string vFirstName = Convert.ToString(dr1["FirstName"]);
                            string vLastName = Convert.ToString(dr1["LastName"]);
                            objInnerArray = new Dictionary<string, object>();
                            // The companion count is read per guest for the chosen occasion. Zero
                            // counts as a failure only when ErrorFlag is also set.
                            int vCompCount = ocGuest.GetGuestCompCount(vUserId, Convert.ToInt32(vFOccId));
                            if (vCompCount == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            // The parent companion count is read per guest for the whole event,
                            // not for one occasion, and uses the same zero-plus-flag check.
                            int vCompAddedCount = ocGuest.GetParentCompCount(vUserId, vEventId);
                            if (vCompAddedCount == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            // This lookup receives vFOccId as the raw string. These three
                            // per-guest queries run for every guest in the group, including those
                            // the filter below then drops.
                            DataTable dtAllStatus = ocGuest.GetUserAllOneOcc(vUserId, vEventId, vFOccId);
                            if (dtAllStatus == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            // This chain mirrors the TotalCount codes but reads GuestStatus from
                            // this guest's own rows. A guest is added only when the branch for the
                            // current code accepts it.
                            if (vFAttend == 0)
                            {
                                // Code 0 keeps the guest only if at least one of their status rows
                                // has GuestStatus 0.
                                DataRow[] drFOccStatus = dtAllStatus.Select("GuestStatus='0'");
                                // A guest with no matching rows gets no entry, though the queries
                                // above have already run for them.
                                if (drFOccStatus.Length>0)
                                {
                                    objInnerArray.Add("GroupId", Convert.ToString(vGroupId));
                                    objInnerArray.Add("GroupName", Convert.ToString(vGroupName));
                                    objInnerArray.Add("GroupCount", Convert.ToString(vGroupUsers));
                                    // UserName joins first and last name with one space, so an
                                    // empty last name gives "Ann " with a trailing space.
                                    objInnerArray.Add("UserId", Convert.ToString(dr1["UserId"]));
                                    objInnerArray.Add("UserName", Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]));
                                    // Clients must read this exact key, "CratedBy", which holds
                                    // the row's CreatedName.
                                    objInnerArray.Add("CratedBy", Convert.ToString(dr1["CreatedName"]));
                                    objInnerArray.Add("CompCount", Convert.ToString(vCompCount));
                                    objInnerArray.Add("AddedCompCount", Convert.ToString(vCompAddedCount));
                                    // FavoriteFlag is added only in this code-0 branch. Entries
                                    // built for other codes have no FavoriteFlag key.
                                    objInnerArray.Add("FavoriteFlag", Convert.ToString(dr1["FavoriteFlag"]));

                                    // This lookup supplies the parent user for the guest. A null
                                    // table aborts the call.
                                    DataTable dtCompName = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtCompName == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    // Both values start empty. The loop keeps the last row, so
                                    // with no rows the entry gets ParentId "0", ParentName "" and
                                    // DelFlag "0". One row for user 31 named Ann Lee gives "31"
                                    // and "Ann Lee".
                                    int ParentId = 0;
                                    string ParentName = string.Empty;
                                    foreach (DataRow dr3 in dtCompName.Rows)
                                    {
                                        ParentId = Convert.ToInt32(dr3["UserId"]);
                                        ParentName = Convert.ToString(dr3["FirstName"]) + " " + Convert.ToString(dr3["LastName"]);
                                    }
                                    if (ParentId != 0)
                                    {
                                        if (dtCompName.Rows.Count == 0)
                                        {
                                            objInnerArray.Add("ParentId", Convert.ToString(0));
                                            objInnerArray.Add("ParentName", Convert.ToString("DeletedGuest"));
                                            objInnerArray.Add("DelFlag", Convert.ToString(1));
                                        }
                                        else
                                        {
                                            objInnerArray.Add("ParentId", Convert.ToString(ParentId));
                                            objInnerArray.Add("ParentName", Convert.ToString(ParentName));
                                            objInnerArray.Add("DelFlag", Convert.ToString(0));
                                        }
                                    }
                                    else
                                    {
                                        objInnerArray.Add("ParentId", Convert.ToString(ParentId));
                                        objInnerArray.Add("ParentName", Convert.ToString(ParentName));
                                        objInnerArray.Add("DelFlag", Convert.ToString(0));
                                    }

                                    // Each matched occasion row becomes one Waiting item. The
                                    // Attending and NonAttending lists are added empty so the
                                    // entry always has all three keys.
                                    var objWaitingOccarray= new  List<Dictionary<string, string>>();
                                    foreach (DataRow dr2 in drFOccStatus)
                                    {
                                        int vOccId=Convert.ToInt32(dr2["OccId"]);
                                        string vOccName=Convert.ToString(dr2["OccName"]);
                                        Dictionary<string, string> objinner = new Dictionary<string, string>();
                                        objinner.Add("OccId", Convert .ToString (vOccId));
                                        objinner.Add("OccName", Convert.ToString(vOccName));
                                        // The seating lookup runs once per matched occasion. An
                                        // empty result gives "" for both TableId and TableName
                                        // rather than "0". With several rows, the last row's table
                                        // is the one kept.
                                        DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtTable == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtTable.Rows.Count == 0)
                                        {
                                            objinner.Add("TableId", "");
                                            objinner.Add("TableName", "");
                                        }
                                        else
                                        {
                                            int TableId = 0;
                                            string TableName = string.Empty;
                                            foreach (DataRow dr3 in dtTable.Rows)
                                            {
                                                TableId = Convert.ToInt32(dr3["TableId"]);
                                                TableName = Convert.ToString(dr3["TableName"]);
                                            }
                                            objinner.Add("TableId", Convert.ToString(TableId));
                                            objinner.Add("TableName", TableName);

                                        }
                                        objWaitingOccarray.Add(objinner);

                                    }
                                    objInnerArray.Add("Waiting", objWaitingOccarray);


                                    // This list is added with no items, so clients always find an
                                    // Attending key on the entry.
                                    var objAttendOccarray = new List<Dictionary<string, string>>();
                                    objInnerArray.Add("Attending", objAttendOccarray);


                                    var objNAttendOccarray = new List<Dictionary<string, string>>();
                                    objInnerArray.Add("NonAttending", objNAttendOccarray);

                                    // The same dictionary instance goes into both the group's list
                                    // and the flat list. The serializer writes it twice, and any
                                    // later change to it would show in both places.
                                    lstGroupGuests.Add(objInnerArray);
                                    lstAllGroup.Add(objInnerArray);
                                }

                            }
                            else if (vFAttend == 1)
                            {
                                // Code 1 keeps guests with a GuestStatus 1 row. Their matched
                                // occasions go into Attending, and Waiting and NonAttending stay
                                // empty.
                                DataRow[] drFOccStatus = dtAllStatus.Select("GuestStatus='1'");
                                if (drFOccStatus.Length>0)
                                {
                                    objInnerArray.Add("GroupId", Convert.ToString(vGroupId));
                                    objInnerArray.Add("GroupName", Convert.ToString(vGroupName));
                                    objInnerArray.Add("GroupCount", Convert.ToString(vGroupUsers));
                                    objInnerArray.Add("UserId", Convert.ToString(dr1["UserId"]));
                                    objInnerArray.Add("UserName", Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]));
                                    objInnerArray.Add("CratedBy", Convert.ToString(dr1["CreatedName"]));
                                    objInnerArray.Add("CompCount", Convert.ToString(vCompCount));
                                    objInnerArray.Add("AddedCompCount", Convert.ToString(vCompAddedCount));

                                    // The parent lookup and the DelFlag keys here follow the same
                                    // rules as in the code-0 branch. This branch adds no
                                    // FavoriteFlag key.
                                    DataTable dtCompName = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtCompName == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    int ParentId = 0;
                                    string ParentName = string.Empty;
                                    foreach (DataRow dr3 in dtCompName.Rows)
                                    {
                                        ParentId = Convert.ToInt32(dr3["UserId"]);
                                        ParentName = Convert.ToString(dr3["FirstName"]) + " " + Convert.ToString(dr3["LastName"]);
                                    }
                                    if (ParentId != 0)
                                    {
                                        if (dtCompName.Rows.Count == 0)
                                        {
                                            objInnerArray.Add("ParentId", Convert.ToString(0));
                                            objInnerArray.Add("ParentName", Convert.ToString("DeletedGuest"));
                                            objInnerArray.Add("DelFlag", Convert.ToString(1));
                                        }
                                        else
                                        {
                                            objInnerArray.Add("ParentId", Convert.ToString(ParentId));
                                            objInnerArray.Add("ParentName", Convert.ToString(ParentName));
                                            objInnerArray.Add("DelFlag", Convert.ToString(0));
                                        }
                                    }
                                    else
                                    {
                                        objInnerArray.Add("ParentId", Convert.ToString(ParentId));
                                        objInnerArray.Add("ParentName", Convert.ToString(ParentName));
                                        objInnerArray.Add("DelFlag", Convert.ToString(0));
                                    }


                                    // Waiting is added empty before Attending is filled, which
                                    // keeps the three-key layout shared by every branch.
                                    var objWaitingOccarray = new List<Dictionary<string, string>>();
                                    objInnerArray.Add("Waiting", objWaitingOccarray);

                                    var objAttendOccarray = new List<Dictionary<string, string>>();
                               
                                    foreach (DataRow dr2 in drFOccStatus)
                                    {
                                        int vOccId = Convert.ToInt32(dr2["OccId"]);
                                        string vOccName = Convert.ToString(dr2["OccName"]);
                                        Dictionary<string, string> objinner = new Dictionary<string, string>();
                                        objinner.Add("OccId", Convert.ToString(vOccId));
                                        objinner.Add("OccName", Convert.ToString(vOccName));
                                        // Seating is looked up per attending occasion. No rows
                                        // gives empty strings, and several rows keep the last one.
                                        DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtTable == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtTable.Rows.Count == 0)
                                        {
                                            objinner.Add("TableId", "");
                                            objinner.Add("TableName", "");
                                        }
                                        else
                                        {
                                            int TableId = 0;
                                            string TableName = string.Empty;
                                            foreach (DataRow dr3 in dtTable.Rows)
                                            {
                                                TableId = Convert.ToInt32(dr3["TableId"]);
                                                TableName = Convert.ToString(dr3["TableName"]);
                                            }
                                            objinner.Add("TableId", Convert.ToString(TableId));
                                            objinner.Add("TableName", TableName);

                                        }
                                        objAttendOccarray.Add(objinner);

                                    }
                                    // The filled Attending list is attached only after every
                                    // matched occasion has been processed.
                                    objInnerArray.Add("Attending", objAttendOccarray);

                                    var objNAttendOccarray = new List<Dictionary<string, string>>();
                                    objInnerArray.Add("NonAttending", objNAttendOccarray);
                                    lstGroupGuests.Add(objInnerArray);
                                    lstAllGroup.Add(objInnerArray);
                                }

                            }
                            else if (vFAttend == 2)
                            {
                                // Code 2 keeps guests with a GuestStatus 2 row. Their matched
                                // occasions go into NonAttending, and the other two lists stay
                                // empty.
                                DataRow[] drFOccStatus = dtAllStatus.Select("GuestStatus='2'");
                                if (drFOccStatus.Length > 0)
                                {
                                    objInnerArray.Add("GroupId", Convert.ToString(vGroupId));
                                    objInnerArray.Add("GroupName", Convert.ToString(vGroupName));
                                    objInnerArray.Add("GroupCount", Convert.ToString(vGroupUsers));
                                    objInnerArray.Add("UserId", Convert.ToString(dr1["UserId"]));
                                    objInnerArray.Add("UserName", Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]));
                                    objInnerArray.Add("CratedBy", Convert.ToString(dr1["CreatedName"]));
                                    objInnerArray.Add("CompCount", Convert.ToString(vCompCount));
                                    objInnerArray.Add("AddedCompCount", Convert.ToString(vCompAddedCount));

                                    DataTable dtCompName = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtCompName == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    int ParentId = 0;
                                    string ParentName = string.Empty;
                                    foreach (DataRow dr3 in dtCompName.Rows)
                                    {
                                        ParentId = Convert.ToInt32(dr3["UserId"]);
                                        ParentName = Convert.ToString(dr3["FirstName"]) + " " + Convert.ToString(dr3["LastName"]);
                                    }
                                    if (ParentId != 0)
                                    {
                                        if (dtCompName.Rows.Count == 0)
                                        {
                                            objInnerArray.Add("ParentId", Convert.ToString(0));
                                            objInnerArray.Add("ParentName", Convert.ToString("DeletedGuest"));
                                            objInnerArray.Add("DelFlag", Convert.ToString(1));
                                        }
                                        else
                                        {
                                            objInnerArray.Add("ParentId", Convert.ToString(ParentId));
                                            objInnerArray.Add("ParentName", Convert.ToString(ParentName));
                                            objInnerArray.Add("DelFlag", Convert.ToString(0));
                                        }
                                    }
                                    else
                                    {
                                        objInnerArray.Add("ParentId", Convert.ToString(ParentId));
                                        objInnerArray.Add("ParentName", Convert.ToString(ParentName));
                                        objInnerArray.Add("DelFlag", Convert.ToString(0));
                                    }


                                    var objWaitingOccarray = new List<Dictionary<string, string>>();
                                    objInnerArray.Add("Waiting", objWaitingOccarray);

                                    var objAttendOccarray = new List<Dictionary<string, string>>();
                                    objInnerArray.Add("Attending", objAttendOccarray);
                                    var objNAttendOccarray = new List<Dictionary<string, string>>();
                               
                                    foreach (DataRow dr2 in drFOccStatus)
                                    {
                                        int vOccId = Convert.ToInt32(dr2["OccId"]);
                                        string vOccName = Convert.ToString(dr2["OccName"]);
                                        Dictionary<string, string> objinner = new Dictionary<string, string>();
                                        objinner.Add("OccId", Convert.ToString(vOccId));
                                        objinner.Add("OccName", Convert.ToString(vOccName));
                                        // Each non-attending occasion gets its seating looked up
                                        // in the same way as in the other branches.
                                        DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtTable == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtTable.Rows.Count == 0)
                                        {
                                            objinner.Add("TableId", "");
                                            objinner.Add("TableName", "");
                                        }
                                        else
                                        {
                                            int TableId = 0;
                                            string TableName = string.Empty;
                                            foreach (DataRow dr3 in dtTable.Rows)
                                            {
                                                TableId = Convert.ToInt32(dr3["TableId"]);
                                                TableName = Convert.ToString(dr3["TableName"]);
                                            }
                                            objinner.Add("TableId", Convert.ToString(TableId));
                                            objinner.Add("TableName", TableName);

                                        }
                                        objNAttendOccarray.Add(objinner);

                                    }
                                    // The NonAttending list is attached after the loop, so it
                                    // holds one item per GuestStatus 2 row.
                                    objInnerArray.Add("NonAttending", objNAttendOccarray);
                                    lstGroupGuests.Add(objInnerArray);
                                    lstAllGroup.Add(objInnerArray);
                                }
                            }
                            else if (vFAttend == 5 || vFAttend == 3)
                            {
                                // Both conditions apply to the guest's own rows, so a status 3 row
                                // with GuestType 2 does not qualify. Entries built in this branch
                                // carry no ParentId, ParentName or DelFlag keys.
                                DataRow[] drFOccStatus = dtAllStatus.Select("GuestStatus in(5,3)  AND GuestType in(1,3)");
                                if (drFOccStatus.Length > 0)
                                {
                                    objInnerArray.Add("GroupId", Convert.ToString(vGroupId));
                                    objInnerArray.Add("GroupName", Convert.ToString(vGroupName));
                                    objInnerArray.Add("GroupCount", Convert.ToString(vGroupUsers));
                                    objInnerArray.Add("UserId", Convert.ToString(dr1["UserId"]));
                                    objInnerArray.Add("UserName", Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]));
                                    objInnerArray.Add("CratedBy", Convert.ToString(dr1["CreatedName"]));
                                    objInnerArray.Add("CompCount", Convert.ToString(vCompCount));
                                    objInnerArray.Add("AddedCompCount", Convert.ToString(vCompAddedCount));


                                    var objWaitingOccarray = new List<Dictionary<string, string>>();
                                    objInnerArray.Add("Waiting", objWaitingOccarray);

                                    var objAttendOccarray = new List<Dictionary<string, string>>();
                                    objInnerArray.Add("Attending", objAttendOccarray);
                                    var objNAttendOccarray = new List<Dictionary<string, string>>();
                                    
                                    // Matched rows for codes 3 and 5 are written into the
                                    // NonAttending list, not into a list of their own.
                                    foreach (DataRow dr2 in drFOccStatus)
                                    {
                                        int vOccId = Convert.ToInt32(dr2["OccId"]);
                                        string vOccName = Convert.ToString(dr2["OccName"]);
                                        Dictionary<string, string> objinner = new Dictionary<string, string>();
                                        objinner.Add("OccId", Convert.ToString(vOccId));
                                        objinner.Add("OccName", Convert.ToString(vOccName));
                                        DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtTable == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtTable.Rows.Count == 0)
                                        {
                                            objinner.Add("TableId", "");
                                            objinner.Add("TableName", "");
                                        }
                                        else
                                        {
                                            int TableId = 0;
                                            string TableName = string.Empty;
                                            foreach (DataRow dr3 in dtTable.Rows)
                                            {
                                                TableId = Convert.ToInt32(dr3["TableId"]);
                                                TableName = Convert.ToString(dr3["TableName"]);
                                            }
                                            objinner.Add("TableId", Convert.ToString(TableId));
                                            objinner.Add("TableName", TableName);

                                        }
                                        objNAttendOccarray.Add(objinner);

                                    }
                                    objInnerArray.Add("NonAttending", objNAttendOccarray);
                                    lstGroupGuests.Add(objInnerArray);
                                    lstAllGroup.Add(objInnerArray);
                                }
                            }
                            else if (vFAttend == 4)
                            {
                                // Code 4 keeps a guest only when the occasion status query
                                // returned no rows at all for them. A guest with any status row,
                                // whatever its value, is left out.
                                if (dtAllStatus.Rows.Count == 0)
                                {
                                    objInnerArray.Add("GroupId", Convert.ToString(vGroupId));
                                    objInnerArray.Add("GroupName", Convert.ToString(vGroupName));
                                    objInnerArray.Add("GroupCount", Convert.ToString(vGroupUsers));
                                    objInnerArray.Add("UserId", Convert.ToString(dr1["UserId"]));
                                    objInnerArray.Add("UserName", Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]));
                                    objInnerArray.Add("CratedBy", Convert.ToString(dr1["CreatedName"]));
                                    objInnerArray.Add("CompCount", Convert.ToString(vCompCount));
                                    objInnerArray.Add("AddedCompCount", Convert.ToString(vCompAddedCount));

                                    // The parent details for code 4 come from the same lookup,
                                    // with the same empty-result defaults of "0" and "".
                                    DataTable dtCompName = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtCompName == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    int ParentId = 0;
                                    string ParentName = string.Empty;
                                    foreach (DataRow dr3 in dtCompName.Rows)
                                    {
                                        ParentId = Convert.ToInt32(dr3["UserId"]);
                                        ParentName = Convert.ToString(dr3["FirstName"]) + " " + Convert.ToString(dr3["LastName"]);
                                    }
                                    if (ParentId != 0)
                                    {
                                        if (dtCompName.Rows.Count == 0)
                                        {
                                            objInnerArray.Add("ParentId", Convert.ToString(0));
                                            objInnerArray.Add("ParentName", Convert.ToString("DeletedGuest"));
                                            objInnerArray.Add("DelFlag", Convert.ToString(1));
                                        }
                                        else
                                        {
                                            objInnerArray.Add("ParentId", Convert.ToString(ParentId));
                                            objInnerArray.Add("ParentName", Convert.ToString(ParentName));
                                            objInnerArray.Add("DelFlag", Convert.ToString(0));
                                        }
                                    }
                                    else
                                    {
                                        objInnerArray.Add("ParentId", Convert.ToString(ParentId));
                                        objInnerArray.Add("ParentName", Convert.ToString(ParentName));
                                        objInnerArray.Add("DelFlag", Convert.ToString(0));
                                    }


                                    var objWaitingOccarray = new List<Dictionary<string, string>>();
                                    objInnerArray.Add("Waiting", objWaitingOccarray);

                                    var objAttendOccarray = new List<Dictionary<string, string>>();
                                    objInnerArray.Add("Attending", objAttendOccarray);
                                    var objNAttendOccarray = new List<Dictionary<string, string>>();
                                  
                                        // There are no occasion rows to copy here, so NonAttending
                                        // gets exactly one placeholder item with OccId "0" and
                                        // empty OccName, TableId and TableName.
                                        Dictionary<string, string> objinner = new Dictionary<string, string>();
                                        objinner.Add("OccId", Convert.ToString(0));
                                        objinner.Add("OccName", Convert.ToString(""));
                                        objinner.Add("TableId", "");
                                        objinner.Add("TableName", "");
                                        objNAttendOccarray.Add(objinner);

                                    
                                    objInnerArray.Add("NonAttending", objNAttendOccarray);

                                    lstGroupGuests.Add(objInnerArray);
                                    lstAllGroup.Add(objInnerArray);
                                }
                            }
                            else
                            {
                                // Any code outside 0 to 5 applies no filter. Every guest in the
                                // group gets an entry with all three occasion lists filled from
                                // their own status rows.
                                objInnerArray.Add("GroupId", Convert.ToString(vGroupId));
                                objInnerArray.Add("GroupName", Convert.ToString(vGroupName));
                                objInnerArray.Add("GroupCount", Convert.ToString(vGroupUsers));
                                objInnerArray.Add("UserId", Convert.ToString(dr1["UserId"]));
                                objInnerArray.Add("UserName", Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]));
                                objInnerArray.Add("CratedBy", Convert.ToString(dr1["CreatedName"]));
                                objInnerArray.Add("CompCount", Convert.ToString(vCompCount));
                                objInnerArray.Add("AddedCompCount", Convert.ToString(vCompAddedCount));

                                DataTable dtCompName = ocGuest.GetCompParentName(vUserId, vEventId);
                                if (dtCompName == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                int ParentId = 0;
                                string ParentName = string.Empty;
                                foreach (DataRow dr3 in dtCompName.Rows)
                                {
                                    ParentId = Convert.ToInt32(dr3["UserId"]);
                                    ParentName = Convert.ToString(dr3["FirstName"]) + " " + Convert.ToString(dr3["LastName"]);
                                }
                                if (ParentId != 0)
                                {
                                    if (dtCompName.Rows.Count == 0)
                                    {
                                        objInnerArray.Add("ParentId", Convert.ToString(0));
                                        objInnerArray.Add("ParentName", Convert.ToString("DeletedGuest"));
                                        objInnerArray.Add("DelFlag", Convert.ToString(1));
                                    }
                                    else
                                    {
                                        objInnerArray.Add("ParentId", Convert.ToString(ParentId));
                                        objInnerArray.Add("ParentName", Convert.ToString(ParentName));
                                        objInnerArray.Add("DelFlag", Convert.ToString(0));
                                    }
                                }
                                else
                                {
                                    objInnerArray.Add("ParentId", Convert.ToString(ParentId));
                                    objInnerArray.Add("ParentName", Convert.ToString(ParentName));
                                    objInnerArray.Add("DelFlag", Convert.ToString(0));
                                }
                               

                                // Rows with GuestStatus 0 become the Waiting items, each with its
                                // seating looked up.
                                DataRow[] drWOccStatus = dtAllStatus.Select("GuestStatus='0'");
                                var objWaitingOccarray = new List<Dictionary<string,string>>();
                                foreach (DataRow dr3 in drWOccStatus)
                                {
                                    int vOccId = Convert.ToInt32(dr3["OccId"]);
                                    string vOccName = Convert.ToString(dr3["OccName"]);
                                    Dictionary<string, string> objinner = new Dictionary<string, string>();
                                    objinner.Add("OccId", Convert.ToString(vOccId));
                                    objinner.Add("OccName", Convert.ToString (vOccName));
                                    // Seating is fetched per occasion. No rows gives empty
                                    // strings, and several rows keep the last row.
                                    DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                    if (dtTable == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    if (dtTable.Rows.Count == 0)
                                    {
                                        objinner.Add("TableId", "");
                                        objinner.Add("TableName", "");
                                    }
                                    else
                                    {
                                        int TableId = 0;
                                        string TableName = string.Empty;
                                        foreach (DataRow dr4 in dtTable.Rows)
                                        {
                                            TableId = Convert.ToInt32(dr4["TableId"]);
                                            TableName = Convert.ToString(dr4["TableName"]);
                                        }
                                        objinner.Add("TableId", Convert.ToString(TableId));
                                        objinner.Add("TableName", TableName);

                                    }
                                    objWaitingOccarray.Add(objinner);

                                }
                                objInnerArray.Add("Waiting", objWaitingOccarray);


                                // Rows with GuestStatus 1 become the Attending items.
                                DataRow[] drAOccStatus = dtAllStatus.Select("GuestStatus='1'");
                                var objAttendOccarray = new List<Dictionary<string, string>>();

                                foreach (DataRow dr3 in drAOccStatus)
                                {
                                    int vOccId = Convert.ToInt32(dr3["OccId"]);
                                    string vOccName = Convert.ToString(dr3["OccName"]);
                                    Dictionary<string, string> objinner = new Dictionary<string, string>();
                                    objinner.Add("OccId", Convert.ToString(vOccId));
                                    objinner.Add("OccName", Convert.ToString(vOccName));
                                    DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                    if (dtTable == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    if (dtTable.Rows.Count == 0)
                                    {
                                        objinner.Add("TableId", "");
                                        objinner.Add("TableName", "");
                                    }
                                    else
                                    {
                                        int TableId = 0;
                                        string TableName = string.Empty;
                                        foreach (DataRow dr4 in dtTable.Rows)
                                        {
                                            TableId = Convert.ToInt32(dr4["TableId"]);
                                            TableName = Convert.ToString(dr4["TableName"]);
                                        }
                                        objinner.Add("TableId", Convert.ToString(TableId));
                                        objinner.Add("TableName", TableName);

                                    }
                                    objAttendOccarray.Add(objinner);

                                }
                                objInnerArray.Add("Attending", objAttendOccarray);

                                // Rows with GuestStatus 2 become the NonAttending items. Rows with
                                // any other status, such as 3 or 5, appear in none of the three
                                // lists.
                                DataRow[] drNAOccStatus = dtAllStatus.Select("GuestStatus='2'");
                                var objNAttendOccarray = new List<Dictionary<string, string>>();

                                foreach (DataRow dr3 in drNAOccStatus)
                                {
                                    int vOccId = Convert.ToInt32(dr3["OccId"]);
                                    string vOccName = Convert.ToString(dr3["OccName"]);
                                    Dictionary<string, string> objinner = new Dictionary<string, string>();
                                    objinner.Add("OccId", Convert.ToString(vOccId));
                                    objinner.Add("OccName", Convert.ToString(vOccName));
                                    DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                    if (dtTable == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    if (dtTable.Rows.Count == 0)
                                    {
                                        objinner.Add("TableId", "");
                                        objinner.Add("TableName", "");
                                    }
                                    else
                                    {
                                        int TableId = 0;
                                        string TableName = string.Empty;
                                        foreach (DataRow dr4 in dtTable.Rows)
                                        {
                                            TableId = Convert.ToInt32(dr4["TableId"]);
                                            TableName = Convert.ToString(dr4["TableName"]);
                                        }
                                        objinner.Add("TableId", Convert.ToString(TableId));
                                        objinner.Add("TableName", TableName);

                                    }
                                    objNAttendOccarray.Add(objinner);

                                }
                                objInnerArray.Add("NonAttending", objNAttendOccarray);

                                // An unfiltered entry is always added, even when all three of its
                                // lists are empty.
                                lstGroupGuests.Add(objInnerArray);
                                lstAllGroup.Add(objInnerArray);
                            }
                        }
                    }
                    // Guests is added last, after GroupId, GroupName and TotalCount, and holds
                    // only the entries that passed the filter.
                    objinnerGroup.Add("Guests", lstGroupGuests);
                    lstGroup.Add(objinnerGroup);
                }

            // The result has two keys. Guests holds the flat list of every entry, and Groups holds
            // one object per accessible group with GroupId, GroupName, TotalCount and that group's
            // own Guests.
            Dictionary<string, object> GroupFinal = new Dictionary<string, object>();
                GroupFinal.Add("Guests", lstAllGroup);
                GroupFinal.Add("Groups", lstGroup);
                // The assembled dictionary is serialized by giveJson, and that string is returned
                // to the caller.
                return giveJson(GroupFinal);
            }
            catch (Exception ex)
            {
                // Every failure ends here, whether a thrown ocGuest error, a parse error or a
                // conversion error. The class error flag and log are set, the message is logged
                // with the event id under the "Wedding" tag, and an empty string is returned.
                cErrorFlag = true;
                cErrorLog = "GetGuestOccListFilter :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return string.Empty;
            }
        }
    }
}
