/*
 * Builds a JSON list of the guests in one guest group of an event, filtered by each guest's
 * attendance status per occasion, and also provides a text-file logger and a JSON lookup of one
 * user's details. GetGuestOccListFilterGroup picks a source table by the caller's event role and
 * narrows it to the requested group. It then makes several ocGuest calls per guest to collect
 * companion counts, the parent guest, and the seating table for each occasion. Each ocGuest call
 * signals failure by a null or empty result, or by a zero paired with ocGuest.ErrorFlag, and the
 * code turns that into an exception carrying ocGuest.ErrorLog. Both JSON methods catch every
 * exception, set cErrorFlag and cErrorLog, pass the text to objErr and return an empty string
 * instead of JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Data;
using System.IO;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// Returns {"Guests":[...]} for group vGroupId, sorted by first name. vFAttend picks the
        /// filter. With 0, 1 or 2, it keeps guests that have at least one occasion row with that
        /// GuestStatus and fills only the matching list (Waiting, Attending or NonAttending). With
        /// 4, it keeps guests with no occasion rows at all. Any other value keeps every group
        /// member and fills all three lists. vFOccId is only passed on to GetUserAllOneOcc, so that
        /// call decides which occasions count.
        /// </summary>
        public string GetGuestOccListFilterGroup(int vEventId, int vOrderBy, string vFOccId, int vFAttend, int vGroupId, int vLUserId)
        {
            try
            {
                // Reset before any lookup, so cErrorFlag and cErrorLog set in the catch below
                // describe this call only.
                ClearErrors();
                // vFilter stays empty and is passed as the filter argument to both guest queries
                // below.
                string vFilter = string.Empty;

                // A role of 0 is treated as a failure only when ocGuest.ErrorFlag is also set. A
                // zero with the flag clear falls through to the general branch, like any role
                // other than 4.
                int vUserRole = ocGuest.GetUserEventRole(vLUserId, vEventId);
                if (vUserRole == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                DataTable dtEventGuest = new DataTable();
                // Role 4 gets only the guests added by vLUserId plus those guests' companions.
                // Every other role gets the event's full guest list from GetEventUserOrderBy.
                if (vUserRole == 4)
                {
                    // This hand-built table holds only the five columns read later in the method.
                    // Columns added without a type hold strings, so the int ids stored in them are
                    // read back later through Convert.ToInt32.
                    dtEventGuest.Columns.Add("UserId");
                    dtEventGuest.Columns.Add("FirstName");
                    dtEventGuest.Columns.Add("LastName");
                    // GuestGroupId is the only typed column, because the group Select below
                    // filters on it.
                    dtEventGuest.Columns.Add("GuestGroupId", typeof(int));
                    dtEventGuest.Columns.Add("CreatedName");

                    // vOrderBy and the empty filter are passed on here, but the group Select later
                    // re-sorts the selected rows by FirstName.
                    DataTable dtSpecGuest = ocGuest.GetEventUserAddLUser(vEventId, vOrderBy, vFilter, vLUserId);
                    if (dtSpecGuest == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // Each added guest is appended before its companions, so a guest with two
                    // companions contributes three rows. Companions keep their own GuestGroupId,
                    // so they are dropped later if they belong to another group.
                    foreach (DataRow dr in dtSpecGuest.Rows)
                    {
                        int vUserId = Convert.ToInt32(dr["UserId"]);
                        string vFirstName = Convert.ToString(dr["FirstName"]);
                        string vLastName = Convert.ToString(dr["LastName"]);
                        // Convert.ToInt32 throws on a DBNull GuestGroupId. That ends in the catch
                        // block and an empty result for the whole call.
                        int vGuestGroupId = Convert.ToInt32(dr["GuestGroupId"]);
                        string vCreatedName = Convert.ToString(dr["CreatedName"]);

                        // The values go in the column order set up above: UserId, FirstName,
                        // LastName, GuestGroupId, CreatedName.
                        dtEventGuest.Rows.Add(vUserId, vFirstName, vLastName, vGuestGroupId, vCreatedName);

                        // Companions are fetched once per added guest, so this costs one ocGuest
                        // call per row of dtSpecGuest.
                        DataTable dtSubGuest = ocGuest.GetUserCompanions(vEventId, vUserId);
                        if (dtSubGuest == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        // Companion rows are copied column by column, the same way as their parent
                        // row.
                        foreach (DataRow drSub in dtSubGuest.Rows)
                        {
                            int rUserId = Convert.ToInt32(drSub["UserId"]);
                            string rFirstName = Convert.ToString(drSub["FirstName"]);
                            string rLastName = Convert.ToString(drSub["LastName"]);
                            int rGuestGroupId = Convert.ToInt32(drSub["GuestGroupId"]);
                            string rCreatedName = Convert.ToString(drSub["CreatedName"]);

                            dtEventGuest.Rows.Add(rUserId, rFirstName, rLastName, rGuestGroupId, rCreatedName);
                        }
                    }
                }
                else
                {
                    // Here the table comes straight from ocGuest, so it must contain the UserId,
                    // FirstName, LastName, GuestGroupId and CreatedName columns that are read
                    // later.
                    dtEventGuest = ocGuest.GetEventUserOrderBy(vEventId, vOrderBy, vFilter);
                    if (dtEventGuest == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // Guests gets one dictionary per guest that passes the attendance filter. Its
                // Count also decides which row carries the group header.
                List<Dictionary<string, object>> Guests = new List<Dictionary<string, object>>();
                Dictionary<string, object> rowGuest;

                // The group name is fetched once and reused on the header row.
                string gName = ocGuest.GetGroupName(vGroupId, vEventId);
                // An empty group name counts as a failure and aborts the whole call with
                // ocGuest.ErrorLog as the message.
                if (gName == string.Empty)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Keeps only the rows of the requested group, ordered by FirstName ascending.
                // vGroupId is an int, so the built filter reads, for example, GuestGroupId='7'.
                DataRow[] drGuest = dtEventGuest.Select("GuestGroupId='" + vGroupId + "'", "FirstName ASC");
                // If the group has no rows, Guests stays empty and the result is {"Guests":[]}
                // rather than an error.
                if (drGuest.Length != 0)
                {
                    // GroupEle stays 0 until a first guest has been added to Guests. Only the row
                    // built while it is 0 gets GroupId, GroupName and GroupCount; later rows get
                    // empty strings for these keys.
                    int GroupEle = 0;
                    // CountEle is the group size before attendance filtering, so GroupCount can
                    // exceed the number of rows returned. For example, 5 group members of whom
                    // only 2 are waiting give GroupCount "5" and two rows.
                    int CountEle = drGuest.Length;

                    // The per-guest ocGuest calls below run inside this loop, so the number of
                    // database calls grows with the group size.
                    foreach (DataRow row in drGuest)
                    {
                        int userId = Convert.ToInt32(row["UserId"]);
                        string firstName = Convert.ToString(row["FirstName"]);
                        string lastName = Convert.ToString(row["LastName"]);

                        // A fresh dictionary is made for every member, but it is added to Guests
                        // only when the filter branch keeps the guest.
                        rowGuest = new Dictionary<string, object>();

                        // A zero count is ambiguous, so ErrorFlag decides whether it is a real
                        // zero or a failed lookup. Both counts are fetched for every group member,
                        // even members the filter later drops.
                        int vCompCount = ocGuest.GetGuestCompCount(userId, vEventId);
                        if (vCompCount == 0)
                        {
                            if (ocGuest.ErrorFlag == true)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        // Uses the same zero-plus-flag check as above; this value becomes
                        // AddedCompCount.
                        int vAddedCompCount = ocGuest.GetParentCompCount(userId, vEventId);
                        if (vAddedCompCount == 0)
                        {
                            if (ocGuest.ErrorFlag == true)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }

                        // Returns the guest's occasion rows as limited by vFOccId. Each row
                        // carries OccId, OccName and GuestStatus, and the branches below split the
                        // rows by status.
                        DataTable dtGuestOcc = ocGuest.GetUserAllOneOcc(userId, vEventId, vFOccId);
                        if (dtGuestOcc == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        // Status '0' rows become the Waiting list. Attending and NonAttending are
                        // still added as empty lists, so every row returned carries all three
                        // keys.
                        if (vFAttend == 0)
                        {
                            // A guest with no status '0' row is skipped entirely, and Guests.Count
                            // does not change.
                            DataRow[] drEventOcc = dtGuestOcc.Select("GuestStatus='0'");
                            if (drEventOcc.Length != 0)
                            {
                                // GroupEle is still 0 only if no guest has been added to Guests
                                // yet.
                                if (GroupEle == 0)
                                {
                                    rowGuest.Add("GroupId", Convert.ToString(vGroupId));
                                    rowGuest.Add("GroupName", Convert.ToString(gName));
                                    rowGuest.Add("GroupCount", Convert.ToString(CountEle));
                                }
                                else
                                {
                                    // Later rows keep the three group keys with empty values, so
                                    // every row has the same key set.
                                    rowGuest.Add("GroupId", "");
                                    rowGuest.Add("GroupName", "");
                                    rowGuest.Add("GroupCount", "");
                                }
                                // UserName joins first and last name with one space. If both are
                                // empty, it is a single space.
                                rowGuest.Add("UserId", Convert.ToString(row["UserId"]));
                                rowGuest.Add("UserName", Convert.ToString(row["FirstName"]) + " " + Convert.ToString(row["LastName"]));
                                // The output key is CratedBy, filled from the CreatedName column;
                                // renaming it changes the JSON shape.
                                rowGuest.Add("CratedBy", Convert.ToString(row["CreatedName"]));
                                rowGuest.Add("CompCount", Convert.ToString(vCompCount));
                                rowGuest.Add("AddedCompCount", Convert.ToString(vAddedCompCount));

                                // The parent lookup runs only for guests that pass the filter.
                                DataTable dtGuestParent = ocGuest.GetCompParentName(userId, vEventId);
                                if (dtGuestParent == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                // If GetCompParentName returns several rows, the last one wins.
                                // With no rows, the id stays 0 and the name stays empty, and the
                                // else branch emits ParentId "0", ParentName "" and DelFlag "0".
                                int vGuestId = 0;
                                string vGuestName = string.Empty;
                                foreach (DataRow dr in dtGuestParent.Rows)
                                {
                                    vGuestId = Convert.ToInt32(dr["UserId"]);
                                    vGuestName = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                                }

                                if (vGuestId != 0)
                                {
                                    // A nonzero parent id is checked against the event's guests
                                    // before it is shown.
                                    DataTable dtEventGuest1 = ocGuest.CheckEventGuestDelete(vGuestId, vEventId);
                                    if (dtEventGuest1 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    // Zero rows back means the parent is no longer an event guest.
                                    // It is then reported as ParentId "0", ParentName
                                    // "DeletedGuest" and DelFlag "1", which separates a removed
                                    // parent from having no parent.
                                    if (dtEventGuest1.Rows.Count == 0)
                                    {
                                        rowGuest.Add("ParentId", Convert.ToString("0"));
                                        rowGuest.Add("ParentName", Convert.ToString("DeletedGuest"));
                                        rowGuest.Add("DelFlag", Convert.ToString("1"));
                                    }
                                    else
                                    {
                                        rowGuest.Add("ParentId", Convert.ToString(vGuestId));
                                        rowGuest.Add("ParentName", Convert.ToString((vGuestName)));
                                        rowGuest.Add("DelFlag", Convert.ToString("0"));
                                    }
                                }
                                else
                                {
                                    // The no-parent case writes the untouched defaults, 0 and an
                                    // empty name, with DelFlag "0".
                                    rowGuest.Add("ParentId", Convert.ToString(vGuestId));
                                    rowGuest.Add("ParentName", Convert.ToString((vGuestName)));
                                    rowGuest.Add("DelFlag", Convert.ToString("0"));
                                }

                                // Makes one entry per waiting occasion, in the order Select
                                // returns them. The seating table for each entry is looked up
                                // separately.
                                List<Dictionary<string, string>> Waitings = new List<Dictionary<string, string>>();
                                foreach (DataRow rOne in drEventOcc)
                                {
                                    // Convert.ToInt32 throws if OccId is DBNull, and that aborts
                                    // the whole list.
                                    int vOccId = Convert.ToInt32(rOne["OccId"]);
                                    string vOccName = Convert.ToString(rOne["OccName"]);

                                    Dictionary<string, string> W = new Dictionary<string, string>();
                                    W.Add("OccId", Convert.ToString(vOccId));
                                    W.Add("OccName", Convert.ToString(vOccName));

                                    // Costs one ocGuest call per occasion per emitted guest, to
                                    // find that guest's table for the occasion.
                                    DataTable dtOneOccTable = ocGuest.GetUserOccEventTable(userId, vEventId, vOccId);
                                    if (dtOneOccTable == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    // With no table row, TableId and TableName are empty strings
                                    // rather than "0".
                                    if (dtOneOccTable.Rows.Count == 0)
                                    {
                                        W.Add("TableId", "");
                                        W.Add("TableName", "");
                                    }
                                    else
                                    {
                                        // With several table rows, the loop keeps the last row's
                                        // id and name.
                                        int TabId = 0;
                                        string TabName = string.Empty;
                                        foreach (DataRow drTable in dtOneOccTable.Rows)
                                        {
                                            TabId = Convert.ToInt32(drTable["TableId"]);
                                            TabName = Convert.ToString(drTable["TableName"]);
                                        }
                                        W.Add("TableId", Convert.ToString(TabId));
                                        W.Add("TableName", TabName);
                                    }
                                    Waitings.Add(W);
                                }
                                rowGuest.Add("Waiting", Waitings);

                                // These empty lists keep the row shape the same as in the other
                                // filter modes.
                                List<Dictionary<string, string>> Attendings = new List<Dictionary<string, string>>();
                                rowGuest.Add("Attending", Attendings);

                                List<Dictionary<string, string>> NonAttendings = new List<Dictionary<string, string>>();
                                rowGuest.Add("NonAttending", NonAttendings);

                                // Guests.Count grows only here, and the GroupEle update after the
                                // branches relies on that.
                                Guests.Add(rowGuest);
                            }
                        }
                        else if (vFAttend == 1)
                        {
                            // Status '1' rows go to Attending. Waiting is added empty before it
                            // and NonAttending empty after it, so the key set matches the other
                            // branches.
                            DataRow[] drEventOcc = dtGuestOcc.Select("GuestStatus='1'");
                            if (drEventOcc.Length != 0)
                            {
                                if (GroupEle == 0)
                                {
                                    rowGuest.Add("GroupId", Convert.ToString(vGroupId));
                                    rowGuest.Add("GroupName", Convert.ToString(gName));
                                    rowGuest.Add("GroupCount", Convert.ToString(CountEle));
                                }
                                else
                                {
                                    rowGuest.Add("GroupId", "");
                                    rowGuest.Add("GroupName", "");
                                    rowGuest.Add("GroupCount", "");
                                }
                                rowGuest.Add("UserId", Convert.ToString(row["UserId"]));
                                rowGuest.Add("UserName", Convert.ToString(row["FirstName"]) + " " + Convert.ToString(row["LastName"]));
                                rowGuest.Add("CratedBy", Convert.ToString(row["CreatedName"]));
                                rowGuest.Add("CompCount", Convert.ToString(vCompCount));
                                rowGuest.Add("AddedCompCount", Convert.ToString(vAddedCompCount));

                                DataTable dtGuestParent = ocGuest.GetCompParentName(userId, vEventId);
                                if (dtGuestParent == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                int vGuestId = 0;
                                string vGuestName = string.Empty;
                                foreach (DataRow dr in dtGuestParent.Rows)
                                {
                                    vGuestId = Convert.ToInt32(dr["UserId"]);
                                    vGuestName = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                                }

                                if (vGuestId != 0)
                                {
                                    DataTable dtEventGuest1 = ocGuest.CheckEventGuestDelete(vGuestId, vEventId);
                                    if (dtEventGuest1 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (dtEventGuest1.Rows.Count == 0)
                                    {
                                        rowGuest.Add("ParentId", Convert.ToString("0"));
                                        rowGuest.Add("ParentName", Convert.ToString("DeletedGuest"));
                                        rowGuest.Add("DelFlag", Convert.ToString("1"));
                                    }
                                    else
                                    {
                                        rowGuest.Add("ParentId", Convert.ToString(vGuestId));
                                        rowGuest.Add("ParentName", Convert.ToString((vGuestName)));
                                        rowGuest.Add("DelFlag", Convert.ToString("0"));
                                    }
                                }
                                else
                                {
                                    rowGuest.Add("ParentId", Convert.ToString(vGuestId));
                                    rowGuest.Add("ParentName", Convert.ToString((vGuestName)));
                                    rowGuest.Add("DelFlag", Convert.ToString("0"));
                                }

                                // Waiting is empty in attending-only mode.
                                List<Dictionary<string, string>> Waitings = new List<Dictionary<string, string>>();
                                rowGuest.Add("Waiting", Waitings);

                                // Attending entries have the same OccId, OccName, TableId and
                                // TableName shape as the Waiting entries in mode 0.
                                List<Dictionary<string, string>> Attendings = new List<Dictionary<string, string>>();
                                foreach (DataRow rOne in drEventOcc)
                                {
                                    int vOccId = Convert.ToInt32(rOne["OccId"]);
                                    string vOccName = Convert.ToString(rOne["OccName"]);

                                    Dictionary<string, string> W = new Dictionary<string, string>();
                                    W.Add("OccId", Convert.ToString(vOccId));
                                    W.Add("OccName", Convert.ToString(vOccName));

                                    DataTable dtOneOccTable = ocGuest.GetUserOccEventTable(userId, vEventId, vOccId);
                                    if (dtOneOccTable == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    if (dtOneOccTable.Rows.Count == 0)
                                    {
                                        W.Add("TableId", "");
                                        W.Add("TableName", "");
                                    }
                                    else
                                    {
                                        int TabId = 0;
                                        string TabName = string.Empty;
                                        foreach (DataRow drTable in dtOneOccTable.Rows)
                                        {
                                            TabId = Convert.ToInt32(drTable["TableId"]);
                                            TabName = Convert.ToString(drTable["TableName"]);
                                        }
                                        W.Add("TableId", Convert.ToString(TabId));
                                        W.Add("TableName", TabName);
                                    }
                                    Attendings.Add(W);
                                }
                                // The list is attached after it has been filled, between the two
                                // empty lists.
                                rowGuest.Add("Attending", Attendings);

                                List<Dictionary<string, string>> NonAttendings = new List<Dictionary<string, string>>();
                                rowGuest.Add("NonAttending", NonAttendings);

                                Guests.Add(rowGuest);
                            }
                        }
                        else if (vFAttend == 2)
                        {
                            // Status '2' rows fill NonAttending; the other two lists stay empty.
                            DataRow[] drEventOcc = dtGuestOcc.Select("GuestStatus='2'");
                            if (drEventOcc.Length != 0)
                            {
                                if (GroupEle == 0)
                                {
                                    rowGuest.Add("GroupId", Convert.ToString(vGroupId));
                                    rowGuest.Add("GroupName", Convert.ToString(gName));
                                    rowGuest.Add("GroupCount", Convert.ToString(CountEle));
                                }
                                else
                                {
                                    rowGuest.Add("GroupId", "");
                                    rowGuest.Add("GroupName", "");
                                    rowGuest.Add("GroupCount", "");
                                }
                                rowGuest.Add("UserId", Convert.ToString(row["UserId"]));
                                rowGuest.Add("UserName", Convert.ToString(row["FirstName"]) + " " + Convert.ToString(row["LastName"]));
                                rowGuest.Add("CratedBy", Convert.ToString(row["CreatedName"]));
                                rowGuest.Add("CompCount", Convert.ToString(vCompCount));
                                rowGuest.Add("AddedCompCount", Convert.ToString(vAddedCompCount));

                                DataTable dtGuestParent = ocGuest.GetCompParentName(userId, vEventId);
                                if (dtGuestParent == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                int vGuestId = 0;
                                string vGuestName = string.Empty;
                                foreach (DataRow dr in dtGuestParent.Rows)
                                {
                                    vGuestId = Convert.ToInt32(dr["UserId"]);
                                    vGuestName = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                                }

                                if (vGuestId != 0)
                                {
                                    DataTable dtEventGuest1 = ocGuest.CheckEventGuestDelete(vGuestId, vEventId);
                                    if (dtEventGuest1 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (dtEventGuest1.Rows.Count == 0)
                                    {
                                        rowGuest.Add("ParentId", Convert.ToString("0"));
                                        rowGuest.Add("ParentName", Convert.ToString("DeletedGuest"));
                                        rowGuest.Add("DelFlag", Convert.ToString("1"));
                                    }
                                    else
                                    {
                                        rowGuest.Add("ParentId", Convert.ToString(vGuestId));
                                        rowGuest.Add("ParentName", Convert.ToString((vGuestName)));
                                        rowGuest.Add("DelFlag", Convert.ToString("0"));
                                    }
                                }
                                else
                                {
                                    rowGuest.Add("ParentId", Convert.ToString(vGuestId));
                                    rowGuest.Add("ParentName", Convert.ToString((vGuestName)));
                                    rowGuest.Add("DelFlag", Convert.ToString("0"));
                                }

                                // Both other lists are attached empty before NonAttending is
                                // built.
                                List<Dictionary<string, string>> Waitings = new List<Dictionary<string, string>>();
                                rowGuest.Add("Waiting", Waitings);

                                List<Dictionary<string, string>> Attendings = new List<Dictionary<string, string>>();
                                rowGuest.Add("Attending", Attendings);

                                List<Dictionary<string, string>> NonAttendings = new List<Dictionary<string, string>>();
                                // Each non-attending occasion still gets its table lookup, so
                                // TableId can be set even for a guest marked as not attending.
                                foreach (DataRow rOne in drEventOcc)
                                {
                                    int vOccId = Convert.ToInt32(rOne["OccId"]);
                                    string vOccName = Convert.ToString(rOne["OccName"]);

                                    Dictionary<string, string> W = new Dictionary<string, string>();
                                    W.Add("OccId", Convert.ToString(vOccId));
                                    W.Add("OccName", Convert.ToString(vOccName));

                                    DataTable dtOneOccTable = ocGuest.GetUserOccEventTable(userId, vEventId, vOccId);
                                    if (dtOneOccTable == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    if (dtOneOccTable.Rows.Count == 0)
                                    {
                                        W.Add("TableId", "");
                                        W.Add("TableName", "");
                                    }
                                    else
                                    {
                                        int TabId = 0;
                                        string TabName = string.Empty;
                                        foreach (DataRow drTable in dtOneOccTable.Rows)
                                        {
                                            TabId = Convert.ToInt32(drTable["TableId"]);
                                            TabName = Convert.ToString(drTable["TableName"]);
                                        }
                                        W.Add("TableId", Convert.ToString(TabId));
                                        W.Add("TableName", TabName);
                                    }
                                    NonAttendings.Add(W);
                                }
                                rowGuest.Add("NonAttending", NonAttendings);

                                Guests.Add(rowGuest);
                            }
                        }
                        else if (vFAttend == 4)
                        {
                            // Mode 4 keeps only guests with no occasion rows at all, so no
                            // occasion or table lookup is made for them.
                            if (dtGuestOcc.Rows.Count == 0)
                            {
                                if (GroupEle == 0)
                                {
                                    // The header logic is the same as in the other modes: the
                                    // first guest kept gets the group fields.
                                    rowGuest.Add("GroupId", Convert.ToString(vGroupId));
                                    rowGuest.Add("GroupName", Convert.ToString(gName));
                                    rowGuest.Add("GroupCount", Convert.ToString(CountEle));
                                }
                                else
                                {
                                    rowGuest.Add("GroupId", "");
                                    rowGuest.Add("GroupName", "");
                                    rowGuest.Add("GroupCount", "");
                                }
                                rowGuest.Add("UserId", Convert.ToString(row["UserId"]));
                                rowGuest.Add("UserName", Convert.ToString(row["FirstName"]) + " " + Convert.ToString(row["LastName"]));
                                rowGuest.Add("CratedBy", Convert.ToString(row["CreatedName"]));
                                rowGuest.Add("CompCount", Convert.ToString(vCompCount));
                                rowGuest.Add("AddedCompCount", Convert.ToString(vAddedCompCount));

                                // The parent and deleted-parent logic is the same as in the
                                // status-filtered modes.
                                DataTable dtGuestParent = ocGuest.GetCompParentName(userId, vEventId);
                                if (dtGuestParent == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                int vGuestId = 0;
                                string vGuestName = string.Empty;
                                foreach (DataRow dr in dtGuestParent.Rows)
                                {
                                    vGuestId = Convert.ToInt32(dr["UserId"]);
                                    vGuestName = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                                }

                                if (vGuestId != 0)
                                {
                                    DataTable dtEventGuest1 = ocGuest.CheckEventGuestDelete(vGuestId, vEventId);
                                    if (dtEventGuest1 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (dtEventGuest1.Rows.Count == 0)
                                    {
                                        rowGuest.Add("ParentId", Convert.ToString("0"));
                                        rowGuest.Add("ParentName", Convert.ToString("DeletedGuest"));
                                        rowGuest.Add("DelFlag", Convert.ToString("1"));
                                    }
                                    else
                                    {
                                        rowGuest.Add("ParentId", Convert.ToString(vGuestId));
                                        rowGuest.Add("ParentName", Convert.ToString((vGuestName)));
                                        rowGuest.Add("DelFlag", Convert.ToString("0"));
                                    }
                                }
                                else
                                {
                                    rowGuest.Add("ParentId", Convert.ToString(vGuestId));
                                    rowGuest.Add("ParentName", Convert.ToString((vGuestName)));
                                    rowGuest.Add("DelFlag", Convert.ToString("0"));
                                }

                                List<Dictionary<string, string>> Waitings = new List<Dictionary<string, string>>();
                                rowGuest.Add("Waiting", Waitings);

                                List<Dictionary<string, string>> Attendings = new List<Dictionary<string, string>>();
                                rowGuest.Add("Attending", Attendings);

                                List<Dictionary<string, string>> NonAttendings = new List<Dictionary<string, string>>();
                                // A single placeholder entry with OccId "0" and empty strings
                                // marks the guest as having no occasion, so NonAttending is never
                                // empty in this mode.
                                Dictionary<string, string> W = new Dictionary<string, string>();
                                W.Add("OccId", Convert.ToString(0));
                                W.Add("OccName", Convert.ToString(""));
                                W.Add("TableId", "");
                                W.Add("TableName", "");
                                NonAttendings.Add(W);
                                rowGuest.Add("NonAttending", NonAttendings);

                                // A guest that has any occasion row is skipped in this mode.
                                Guests.Add(rowGuest);
                            }

                        }
                        else
                        {
                            // Any other vFAttend value, 3 or -1 for example, applies no filter:
                            // every group member is emitted, including members with no occasion
                            // rows, and all three lists are filled from their matching statuses.
                            if (GroupEle == 0)
                            {
                                rowGuest.Add("GroupId", Convert.ToString(vGroupId));
                                rowGuest.Add("GroupName", Convert.ToString(gName));
                                rowGuest.Add("GroupCount", Convert.ToString(CountEle));
                            }
                            else
                            {
                                rowGuest.Add("GroupId", "");
                                rowGuest.Add("GroupName", "");
                                rowGuest.Add("GroupCount", "");
                            }
                            rowGuest.Add("UserId", Convert.ToString(row["UserId"]));
                            rowGuest.Add("UserName", Convert.ToString(row["FirstName"]) + " " + Convert.ToString(row["LastName"]));
                            rowGuest.Add("CratedBy", Convert.ToString(row["CreatedName"]));
                            rowGuest.Add("CompCount", Convert.ToString(vCompCount));
                            rowGuest.Add("AddedCompCount", Convert.ToString(vAddedCompCount));

                            // The parent lookup runs for every group member here, since none are
                            // filtered out.
                            DataTable dtGuestParent = ocGuest.GetCompParentName(userId, vEventId);
                            if (dtGuestParent == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                            int vGuestId = 0;
                            string vGuestName = string.Empty;
                            foreach (DataRow dr in dtGuestParent.Rows)
                            {
                                vGuestId = Convert.ToInt32(dr["UserId"]);
                                vGuestName = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                            }

                            if (vGuestId != 0)
                            {
                                DataTable dtEventGuest1 = ocGuest.CheckEventGuestDelete(vGuestId, vEventId);
                                if (dtEventGuest1 == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                if (dtEventGuest1.Rows.Count == 0)
                                {
                                    rowGuest.Add("ParentId", Convert.ToString("0"));
                                    rowGuest.Add("ParentName", Convert.ToString("DeletedGuest"));
                                    rowGuest.Add("DelFlag", Convert.ToString("1"));
                                }
                                else
                                {
                                    rowGuest.Add("ParentId", Convert.ToString(vGuestId));
                                    rowGuest.Add("ParentName", Convert.ToString((vGuestName)));
                                    rowGuest.Add("DelFlag", Convert.ToString("0"));
                                }
                            }
                            else
                            {
                                rowGuest.Add("ParentId", Convert.ToString(vGuestId));
                                rowGuest.Add("ParentName", Convert.ToString((vGuestName)));
                                rowGuest.Add("DelFlag", Convert.ToString("0"));
                            }

                            // Rows whose GuestStatus is none of '0', '1' or '2' appear in no list.
                            DataRow[] rowOccId0 = dtGuestOcc.Select("GuestStatus='0'");
                            List<Dictionary<string, string>> Waitings = new List<Dictionary<string, string>>();
                            foreach (DataRow rOne in rowOccId0)
                            {
                                int vOccId = Convert.ToInt32(rOne["OccId"]);
                                string vOccName = Convert.ToString(rOne["OccName"]);

                                Dictionary<string, string> W = new Dictionary<string, string>();
                                W.Add("OccId", Convert.ToString(vOccId));
                                W.Add("OccName", Convert.ToString(vOccName));

                                // Each list does its own table lookup per occasion, so a guest
                                // with three occasions triggers three calls across the lists.
                                DataTable dtOneOccTable = ocGuest.GetUserOccEventTable(userId, vEventId, vOccId);
                                if (dtOneOccTable == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                if (dtOneOccTable.Rows.Count == 0)
                                {
                                    W.Add("TableId", "");
                                    W.Add("TableName", "");
                                }
                                else
                                {
                                    int TabId = 0;
                                    string TabName = string.Empty;
                                    foreach (DataRow drTable in dtOneOccTable.Rows)
                                    {
                                        TabId = Convert.ToInt32(drTable["TableId"]);
                                        TabName = Convert.ToString(drTable["TableName"]);
                                    }
                                    W.Add("TableId", Convert.ToString(TabId));
                                    W.Add("TableName", TabName);
                                }
                                Waitings.Add(W);
                            }
                            rowGuest.Add("Waiting", Waitings);

                            // Attending is built from the same dtGuestOcc with status '1',
                            // independently of the Waiting list.
                            DataRow[] rowOccId1 = dtGuestOcc.Select("GuestStatus='1'");
                            List<Dictionary<string, string>> Attendings = new List<Dictionary<string, string>>();
                            foreach (DataRow rOne in rowOccId1)
                            {
                                int vOccId = Convert.ToInt32(rOne["OccId"]);
                                string vOccName = Convert.ToString(rOne["OccName"]);

                                Dictionary<string, string> W = new Dictionary<string, string>();
                                W.Add("OccId", Convert.ToString(vOccId));
                                W.Add("OccName", Convert.ToString(vOccName));

                                DataTable dtOneOccTable = ocGuest.GetUserOccEventTable(userId, vEventId, vOccId);
                                if (dtOneOccTable == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                if (dtOneOccTable.Rows.Count == 0)
                                {
                                    W.Add("TableId", "");
                                    W.Add("TableName", "");
                                }
                                else
                                {
                                    int TabId = 0;
                                    string TabName = string.Empty;
                                    foreach (DataRow drTable in dtOneOccTable.Rows)
                                    {
                                        TabId = Convert.ToInt32(drTable["TableId"]);
                                        TabName = Convert.ToString(drTable["TableName"]);
                                    }
                                    W.Add("TableId", Convert.ToString(TabId));
                                    W.Add("TableName", TabName);
                                }
                                Attendings.Add(W);
                            }
                            rowGuest.Add("Attending", Attendings);

                            // NonAttending takes the status '2' rows. A guest with no occasion
                            // rows ends up with three empty lists, not the placeholder used in
                            // mode 4.
                            DataRow[] rowOccId2 = dtGuestOcc.Select("GuestStatus='2'");
                            List<Dictionary<string, string>> NonAttendings = new List<Dictionary<string, string>>();
                            foreach (DataRow rOne in rowOccId2)
                            {
                                int vOccId = Convert.ToInt32(rOne["OccId"]);
                                string vOccName = Convert.ToString(rOne["OccName"]);

                                Dictionary<string, string> W = new Dictionary<string, string>();
                                W.Add("OccId", Convert.ToString(vOccId));
                                W.Add("OccName", Convert.ToString(vOccName));

                                DataTable dtOneOccTable = ocGuest.GetUserOccEventTable(userId, vEventId, vOccId);
                                if (dtOneOccTable == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                if (dtOneOccTable.Rows.Count == 0)
                                {
                                    W.Add("TableId", "");
                                    W.Add("TableName", "");
                                }
                                else
                                {
                                    int TabId = 0;
                                    string TabName = string.Empty;
                                    foreach (DataRow drTable in dtOneOccTable.Rows)
                                    {
                                        TabId = Convert.ToInt32(drTable["TableId"]);
                                        TabName = Convert.ToString(drTable["TableName"]);
                                    }
                                    W.Add("TableId", Convert.ToString(TabId));
                                    W.Add("TableName", TabName);
                                }
                                NonAttendings.Add(W);
                            }
                            rowGuest.Add("NonAttending", NonAttendings);

                            // In this mode every group member is added, so GroupEle becomes
                            // nonzero after the first member.
                            Guests.Add(rowGuest);
                        }

                        // GroupEle is set to Guests.Count rather than incremented, so skipped
                        // guests are not counted. For example, if the first member is filtered
                        // out, Count is still 0 and the next member kept gets the header.
                        GroupEle = Guests.Count;
                    }
                }

                // The list is wrapped under a single "Guests" key.
                Dictionary<string, object> Temp = new Dictionary<string, object>();
                Temp.Add("Guests", Guests);

                // giveJson produces the returned string from the wrapper dictionary.
                return giveJson(Temp);
            }
            catch (Exception Ex)
            {
                // The caught message is prefixed with the method name. For ocGuest failures that
                // message is ocGuest.ErrorLog.
                cErrorFlag = true;
                cErrorLog = "GetGuestOccListFilterGroup :" + Ex.Message;
                // The event id is appended only to the text sent to objErr, not to cErrorLog.
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                // An empty string means failure; callers need cErrorFlag or cErrorLog to learn the
                // reason.
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes one timestamped line per call to a fixed text file, creating the folder and file
        /// as needed. Returns true after writing and false if any step throws, so a logging failure
        /// never reaches the caller.
        /// </summary>
        public bool GetErrorMessage(string message, int vUserId, int vEventId, int vRoleId)
        {
            try
            {
                // Each line starts with UserId_ and the user id, for example UserId_12 =>:message.
                string vMessage = "UserId_" + vUserId + " =>:" + message;
                string path = "C:\\Error_Log";
                // Directory.CreateDirectory also creates any missing parent folders.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // The file name is fixed, so every call from every user writes to the same file.
                string filepath = path + "\\Apple_Wedding.txt";
                // An existing file is appended to and a missing one is created, so earlier entries
                // are kept.
                if (File.Exists(filepath))
                {
                    DateTime now = System.DateTime.Now;
                    StreamWriter sw = File.AppendText(filepath);
                    // The timestamp is local time with milliseconds, separated from the message by
                    // two spaces.
                    sw.WriteLine(vMessage + "  " + now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    sw.Close();

                }
                else
                {
                    // The first write creates the file and writes the same line format as the
                    // append branch.
                    DateTime now = System.DateTime.Now;
                    StreamWriter sw = File.CreateText(filepath);
                    sw.WriteLine(vMessage + "  " + now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    sw.Close();
                }
                // Reached only when the directory check and the write both succeeded.
                return true;

            }
            catch (Exception)
            {
                // Any exception is discarded here; the false result is the only sign of failure.
                return false;
            }
        }

        /// <summary>
        /// Returns {"UserDetails":[...]} with one entry per row from ocGuest.GetUserDetailsById and
        /// every value as a string. Zero rows give an empty list.
        /// </summary>
        public string GetUserDetailsById(int vUserId)
        {
            try
            {
                ClearErrors();
                // A null table means the lookup failed, and its ErrorLog becomes the exception
                // message.
                DataTable dtDetials = ocGuest.GetUserDetailsById(vUserId);
                if (dtDetials == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // It is a list even for a single user, so callers read the first element.
                List<Dictionary<string, string>> UserDetails = new List<Dictionary<string, string>>();

                Dictionary<string, string> rowUserDetails;
                // Each row becomes a new dictionary with the same nine keys.
                foreach (DataRow dr in dtDetials.Rows)
                {
                    rowUserDetails = new Dictionary<string, string>();

                    // Convert.ToString turns a DBNull column into an empty string, so null fields
                    // appear as "" rather than null. A missing column throws and ends in the
                    // catch.
                    rowUserDetails.Add("UserId", Convert.ToString(dr["UserId"]));
                    rowUserDetails.Add("UserName", Convert.ToString(dr["UserName"]));
                    rowUserDetails.Add("FirstName", Convert.ToString(dr["FirstName"]));
                    rowUserDetails.Add("LastName", Convert.ToString(dr["LastName"]));
                    rowUserDetails.Add("UserPhone", Convert.ToString(dr["UserPhone"]));
                    rowUserDetails.Add("DialingCode", Convert.ToString(dr["DialingCode"]));
                    rowUserDetails.Add("UserEmail", Convert.ToString(dr["UserEmail"]));
                    rowUserDetails.Add("AdultStatus", Convert.ToString(dr["AdultStatus"]));
                    rowUserDetails.Add("UserImage", Convert.ToString(dr["UserImage"]));

                    UserDetails.Add(rowUserDetails);
                }

                // The wrapper key is UserDetails, and giveJson serialises it into the returned
                // string.
                Dictionary<string, object> Temp = new Dictionary<string, object>();
                Temp.Add("UserDetails", UserDetails);

                return giveJson(Temp);
            }
            catch (Exception Ex)
            {
                // The same error pattern as the group list: set the flag, prefix the method name,
                // log, and return an empty string.
                cErrorFlag = true;
                cErrorLog = "GetUserDetailsById :" + Ex.Message;
                // Unlike the group list, the text logged here carries no id.
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                return string.Empty;
            }
        }
    }
}
