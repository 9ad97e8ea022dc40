/*
 * Builds a JSON reply listing the guests of one guest group for a chosen set of occasions of an
 * event, each with their per-occasion invitation state. The method first loads the event's email
 * template rows, the group name, the event's guest rows and the occasion-guest rows through
 * ocGuest. It then keeps the group's guests that match the vInvStatus rule and sorts every
 * selected occasion for each kept guest into Waiting, Attending, NonAttending or NotInvite lists.
 * Every reply, success or failure, is a dictionary with the same seven keys turned into a string
 * by giveJson. Any exception, including those thrown when an ocGuest call returns null or sets its
 * error flag, becomes a logged failure reply instead of escaping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// To get invited guests with their invitation status with StatusFlag as 1,Not-invited guests with StatusFlag as 2,All guests with StatusFlag as 3
        /// </summary>
        /// <param name="vEventId">EventId by which we have to filter guest users</param>
        /// <param name="vOccIds">Occasion Ids separated by comma which are selected</param>
        /// <param name="vInvStatus">Guest Invitation Status : StatusFlag as 1,Not-invited guests with StatusFlag as 2,All guests with StatusFlag as 3</param> 
        /// <param name="vGroupId">GroupId By which we have to filter guest users</param>
        /// <returns>Returns the list of guest members.</returns>
        public string GetOccWiseGuestStatusGroup(int vEventId, string vOccIds, int vInvStatus, int vGroupId)
        {
            // Failures inside this block all reach the catch block below: conversions, DataTable
            // filters, missing columns and the explicit throws after ocGuest calls. The method
            // therefore returns a JSON string rather than throwing to its caller.
            try
            {
                // ClearErrors runs before any lookup. Within this method, only the catch block
                // sets cErrorFlag and cErrorLog.
                ClearErrors();
                // Only the exact empty string is rejected here. A value such as " " passes this
                // test and, if the group has guests, fails later when its pieces are converted to
                // integers, which produces the generic failure reply instead.
                if (vOccIds == string.Empty)
                {
                    // The early-out reply has the same seven keys as the success reply, with
                    // Success "0", a message in ErrorLog and empty strings for the group, guest
                    // and template values.
                    Dictionary<string, object> ResultInfo4 = new Dictionary<string, object>();
                    ResultInfo4.Add("Success", "0");
                    ResultInfo4.Add("ErrorLog", "Please Select Occasion");
                    ResultInfo4.Add("GroupId", "");
                    ResultInfo4.Add("GroupName", "");
                    ResultInfo4.Add("Guests", "");
                    ResultInfo4.Add("EmailTemp", "");
                    ResultInfo4.Add("EmailTempId", "");
                    return giveJson(ResultInfo4);
                }
                // EmailTemp and TempId keep 0 when the event has no template rows, and both are
                // reported as strings in the reply.
                int EmailTemp = 0;
                DataTable dtEmailTemp = ocGuest.GetEmailTemplate(vEventId);
                // A null table means the lookup failed. Its message is taken from ocGuest.ErrorLog
                // and thrown, so the catch block reports it with the method name in front.
                if (dtEmailTemp == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                int TempId = 0;
                // EmailTemp becomes 1 as soon as there is at least one template row. With several
                // rows the loop leaves TempId at the last row's value, so rows with TempId 4 then
                // 9 give EmailTempId "9".
                if (dtEmailTemp.Rows.Count > 0)
                {
                    EmailTemp = 1;
                    foreach (DataRow dr in dtEmailTemp.Rows)
                    {
                        // A DBNull TempId makes Convert.ToInt32 throw InvalidCastException, which
                        // ends the whole call with the failure reply. The same holds for the later
                        // UserId and GuestStatus reads.
                        TempId = Convert.ToInt32(dr["TempId"]);
                    }
                }
                string vGroupName = ocGuest.GetGroupName(vGroupId, vEventId);
                // An empty name is fatal only when ocGuest.ErrorFlag is set. Otherwise the reply
                // simply carries an empty GroupName, and the guests are still listed.
                if (vGroupName == string.Empty)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Rows read from this table are indexed by the names GuestGroupId, UserId,
                // FirstName, LastName and CreatedName. A missing column throws when first
                // accessed, and that aborts the whole reply.
                DataTable dtGuest = ocGuest.GetEventUserOrderBy(vEventId, Convert.ToInt32(1), "");
                if (dtGuest == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // One table serves all per-occasion checks below. A guest with no row for an
                // occasion is reported under NotInvite for it. GuestStatus 0, 1 and 2 on a row map
                // to Waiting, Attending and NonAttending.
                DataTable dtOccGuest = ocGuest.GetOccwiseGuest(vEventId, vOccIds);
                if (dtOccGuest == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // Holds one dictionary per kept guest. It stays empty, and the reply still reports
                // Success "1", when the group has no guest rows or no guest passes the filter.
                List<Dictionary<string, object>> Guests = new List<Dictionary<string, object>>();

                // Status 1 keeps a group guest only when at least one selected occasion has a row
                // for them whose GuestStatus is 0. With vOccIds "3,7", rows for 3 with status 0
                // and for 7 with status 2 keep the guest. Status 1 for 3 and no row for 7 drop
                // them.
                if(vInvStatus == 1)
                {
                    Dictionary<string, object> info = new Dictionary<string, object>();
                    // The filter text is built from the group id, so vGroupId 5 gives
                    // GuestGroupId='5'. The same group filter starts all three branches.
                    DataRow[] drGrpInv = dtGuest.Select("GuestGroupId='" + vGroupId + "'");
                    if (drGrpInv.Length != 0)
                    {
                        foreach (DataRow dr in drGrpInv)
                        {
                            int UserId = Convert.ToInt32(dr["UserId"]);
                            string FirstName = Convert.ToString(dr["FirstName"]);
                            string LastName = Convert.ToString(dr["LastName"]);
                            // The id list is split on commas and each piece is converted with
                            // Convert.ToInt32, so "3,7" yields occasions 3 and 7. An empty piece,
                            // such as the one after a trailing comma, throws FormatException, and
                            // the whole call returns the failure reply.
                            string[] arrOccIds = vOccIds.Split(',');
                            if (arrOccIds.Length > 0)
                            {
                                Boolean flag = false;
                                for (int i = 0; i <= arrOccIds.Length - 1; i++)
                                {
                                    int occid = Convert.ToInt32(arrOccIds[i]);
                                    // The filter combines occasion and user, so occasion 3 and
                                    // user 12 give OccId='3' And UserId='12'.
                                    DataRow[] dRow = dtOccGuest.Select("OccId='" + occid + "' And UserId='" + UserId + "'");
                                    if (dRow.Length != 0)
                                    {
                                        int GuestStatus = 0;
                                        // When several rows match, the loop keeps the GuestStatus
                                        // of the last one, and only that value decides the flag.
                                        foreach (DataRow drG in dRow)
                                        {
                                            GuestStatus = Convert.ToInt32(drG["GuestStatus"]);
                                        }
                                        // The flag is never reset inside the loop, so one waiting
                                        // occasion is enough to keep the guest whatever the other
                                        // occasions hold.
                                        if (GuestStatus == 0)
                                        {
                                            flag = true;
                                        }
                                    }
                                }
                                if (flag)
                                {
                                    info = new Dictionary<string, object>();
                                    info.Add("UserId", Convert.ToString(dr["UserId"]));
                                    // Convert.ToString turns a DBNull name part into an empty
                                    // string. A guest with FirstName "Ann" and no last name
                                    // therefore gets UserName "Ann " with a trailing space.
                                    info.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                                    info.Add("CreatedName", Convert.ToString(dr["CreatedName"]));
                                    // A null result here aborts the reply for the whole group, not
                                    // just for this guest. With several rows the last one supplies
                                    // ParentId and ParentName. With no rows the entry carries
                                    // ParentId "0" and an empty ParentName.
                                    DataTable dtCompParentName = ocGuest.GetCompParentName(UserId, vEventId);
                                    if (dtCompParentName == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    int ParentId = 0;
                                    string ParentName = string.Empty;
                                    foreach (DataRow drRow in dtCompParentName.Rows)
                                    {
                                        ParentId = Convert.ToInt32(drRow["UserId"]);
                                        ParentName = Convert.ToString(drRow["FirstName"]) + " " + Convert.ToString(drRow["LastName"]);
                                    }
                                    info.Add("ParentId", Convert.ToString(ParentId));
                                    info.Add("ParentName", ParentName);
                                    // The four lists split the selected occasions for this guest.
                                    // Each entry of the split id list lands in exactly one of
                                    // them, unless its row has a GuestStatus other than 0, 1 or 2,
                                    // in which case it lands in none. A repeated id in vOccIds is
                                    // listed once per repetition.
                                    List<Dictionary<string, string>> Waiting = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> Attending = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> NonAttending = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> NotInvite = new List<Dictionary<string, string>>();
                                    for (int i = 0; i <= arrOccIds.Length - 1; i++)
                                    {
                                        int occid = Convert.ToInt32(arrOccIds[i]);
                                        DataRow[] dRow = dtOccGuest.Select("OccId='" + occid + "' And UserId='" + UserId + "'");
                                        // No row means the guest has no record for this occasion,
                                        // so the name cannot come from the OccName column. It is
                                        // fetched with a separate GetOccName call for each such
                                        // occasion and guest.
                                        if (dRow.Length == 0)
                                        {
                                            string vOccName = ocGuest.GetOccName(occid);
                                            // As with the group name, an empty occasion name is
                                            // fatal only when ocGuest.ErrorFlag is set. Otherwise
                                            // the NotInvite entry is added with an empty OccName.
                                            if (vOccName == string.Empty)
                                            {
                                                if (ocGuest.ErrorFlag)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                            }
                                            Dictionary<string, string> info_n = new Dictionary<string, string>();
                                            info_n.Add("OccId", Convert.ToString(occid));
                                            info_n.Add("OccName", Convert.ToString(vOccName));
                                            NotInvite.Add(info_n);
                                        }
                                        else
                                        {
                                            string vOccName = string.Empty;
                                            int vStatus = 0;
                                            // With several matching rows the last one supplies
                                            // both the name and the status, the same choice the
                                            // flag loop made above.
                                            foreach (DataRow drOcc in dRow)
                                            {
                                                vOccName = Convert.ToString(drOcc["OccName"]);
                                                vStatus = Convert.ToInt32(drOcc["GuestStatus"]);
                                            }
                                            // The three status checks test one value, so at most
                                            // one of them adds an entry for this occasion.
                                            if (vStatus == 0)
                                            {
                                                Dictionary<string, string> info_w = new Dictionary<string, string>();
                                                info_w.Add("OccId", Convert.ToString(occid));
                                                info_w.Add("OccName", Convert.ToString(vOccName));
                                                Waiting.Add(info_w);
                                            }
                                            if (vStatus == 1)
                                            {
                                                Dictionary<string, string> info_a = new Dictionary<string, string>();
                                                info_a.Add("OccId", Convert.ToString(occid));
                                                info_a.Add("OccName", Convert.ToString(vOccName));
                                                Attending.Add(info_a);
                                            }
                                            if (vStatus == 2)
                                            {
                                                Dictionary<string, string> info_n = new Dictionary<string, string>();
                                                info_n.Add("OccId", Convert.ToString(occid));
                                                info_n.Add("OccName", Convert.ToString(vOccName));
                                                NonAttending.Add(info_n);
                                            }
                                        }
                                    }
                                    // All four lists are added even when empty, so every guest
                                    // object in the JSON has the same keys. The guest is appended
                                    // only after all occasions are sorted.
                                    info.Add("Waiting", Waiting);
                                    info.Add("Attending", Attending);
                                    info.Add("NonAttending", NonAttending);
                                    info.Add("NotInvite", NotInvite);
                                    Guests.Add(info);
                                }
                            }
                        }
                    }
                }
                else if (vInvStatus == 2)
                {
                    // Status 2 keeps a group guest when at least one selected occasion has no row
                    // for them, whatever the statuses of their other rows. With vOccIds "3,7", a
                    // row for 3 and none for 7 keeps the guest. Rows for both occasions drop them.
                    Dictionary<string, object> info = new Dictionary<string, object>();
                    DataRow[] drGrpInv = dtGuest.Select("GuestGroupId='" + vGroupId + "'");
                    if (drGrpInv.Length != 0)
                    {
                        foreach (DataRow dr in drGrpInv)
                        {
                            int UserId = Convert.ToInt32(dr["UserId"]);
                            string FirstName = Convert.ToString(dr["FirstName"]);
                            string LastName = Convert.ToString(dr["LastName"]);
                            string[] arrOccIds = vOccIds.Split(',');
                            if (arrOccIds.Length > 0)
                            {
                                Boolean flag = false;

                                for (int i = 0; i <= arrOccIds.Length - 1; i++)
                                {
                                    int occid = Convert.ToInt32(arrOccIds[i]);
                                    DataRow[] dRow = dtOccGuest.Select("OccId='" + occid + "' And UserId='" + UserId + "'");
                                    // Stopping at the first missing occasion loses nothing,
                                    // because the per-occasion lists below are rebuilt from every
                                    // selected occasion.
                                    if (dRow.Length == 0)
                                    {
                                        flag = true;
                                        break;
                                    }
                                }
                                if (flag)
                                {
                                    // From here the guest entry is built the same way as in the
                                    // status-1 branch. A change to the guest or occasion shape has
                                    // to be made in all four copies of this block to keep the
                                    // replies alike.
                                    info = new Dictionary<string, object>();
                                    info.Add("UserId", Convert.ToString(dr["UserId"]));
                                    info.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                                    info.Add("CreatedName", Convert.ToString(dr["CreatedName"]));
                                    // As above, a null parent lookup for any one guest turns the
                                    // whole reply into a failure.
                                    DataTable dtCompParentName = ocGuest.GetCompParentName(UserId, vEventId);
                                    if (dtCompParentName == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    int ParentId = 0;
                                    string ParentName = string.Empty;
                                    foreach (DataRow drRow in dtCompParentName.Rows)
                                    {
                                        ParentId = Convert.ToInt32(drRow["UserId"]);
                                        ParentName = Convert.ToString(drRow["FirstName"]) + " " + Convert.ToString(drRow["LastName"]);
                                    }
                                    info.Add("ParentId", Convert.ToString(ParentId));
                                    info.Add("ParentName", ParentName);
                                    List<Dictionary<string, string>> Waiting = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> Attending = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> NonAttending = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> NotInvite = new List<Dictionary<string, string>>();
                                    // Every guest kept by this branch gets at least one NotInvite
                                    // entry, because the selection test above found an occasion
                                    // without a row. The other lists depend on the rows that do
                                    // exist.
                                    for (int i = 0; i <= arrOccIds.Length - 1; i++)
                                    {
                                        int occid = Convert.ToInt32(arrOccIds[i]);
                                        DataRow[] dRow = dtOccGuest.Select("OccId='" + occid + "' And UserId='" + UserId + "'");
                                        if (dRow.Length == 0)
                                        {
                                            // Each missing occasion costs one GetOccName call per
                                            // guest, so the same occasion may be looked up once
                                            // for every guest who lacks it.
                                            string vOccName = ocGuest.GetOccName(occid);
                                            if (vOccName == string.Empty)
                                            {
                                                if (ocGuest.ErrorFlag)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                            }
                                            Dictionary<string, string> info_n = new Dictionary<string, string>();
                                            info_n.Add("OccId", Convert.ToString(occid));
                                            info_n.Add("OccName", Convert.ToString(vOccName));
                                            NotInvite.Add(info_n);
                                        }
                                        else
                                        {
                                            string vOccName = string.Empty;
                                            int vStatus = 0;
                                            foreach (DataRow drOcc in dRow)
                                            {
                                                vOccName = Convert.ToString(drOcc["OccName"]);
                                                vStatus = Convert.ToInt32(drOcc["GuestStatus"]);
                                            }
                                            // The status values are read from the last matching
                                            // row, as in the other branches, so Waiting, Attending
                                            // and NonAttending follow the same mapping everywhere.
                                            if (vStatus == 0)
                                            {
                                                Dictionary<string, string> info_w = new Dictionary<string, string>();
                                                info_w.Add("OccId", Convert.ToString(occid));
                                                info_w.Add("OccName", Convert.ToString(vOccName));
                                                Waiting.Add(info_w);
                                            }
                                            if (vStatus == 1)
                                            {
                                                Dictionary<string, string> info_a = new Dictionary<string, string>();
                                                info_a.Add("OccId", Convert.ToString(occid));
                                                info_a.Add("OccName", Convert.ToString(vOccName));
                                                Attending.Add(info_a);
                                            }
                                            if (vStatus == 2)
                                            {
                                                Dictionary<string, string> info_n = new Dictionary<string, string>();
                                                info_n.Add("OccId", Convert.ToString(occid));
                                                info_n.Add("OccName", Convert.ToString(vOccName));
                                                NonAttending.Add(info_n);
                                            }
                                        }
                                    }
                                    // The guest object keeps the key order UserId, UserName,
                                    // CreatedName, ParentId, ParentName and then the four lists,
                                    // the same order used by the other branches.
                                    info.Add("Waiting", Waiting);
                                    info.Add("Attending", Attending);
                                    info.Add("NonAttending", NonAttending);
                                    info.Add("NotInvite", NotInvite);
                                    Guests.Add(info);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Any vInvStatus other than 1 or 2, including 0 or negative values, lands
                    // here. A guest is kept if some selected occasion has no row for them, or else
                    // if some row ends with GuestStatus 0. That is the union of the status-2 and
                    // status-1 selections, with each guest appearing once.
                    Dictionary<string, object> info = new Dictionary<string, object>();
                    DataRow[] drGrpInv = dtGuest.Select("GuestGroupId='" + vGroupId + "'");
                    if (drGrpInv.Length != 0)
                    {
                        foreach (DataRow dr in drGrpInv)
                        {
                            int UserId = Convert.ToInt32(dr["UserId"]);
                            string FirstName = Convert.ToString(dr["FirstName"]);
                            string LastName = Convert.ToString(dr["LastName"]);
                            string[] arrOccIds = vOccIds.Split(',');
                            if (arrOccIds.Length > 0)
                            {
                                Boolean flag = false;
                                // First test, the same as the status-2 branch. With vOccIds "3,7"
                                // and no row for 7, the guest is kept here and the second test is
                                // never run.
                                for (int i = 0; i <= arrOccIds.Length - 1; i++)
                                {
                                    int occid = Convert.ToInt32(arrOccIds[i]);
                                    DataRow[] dRow = dtOccGuest.Select("OccId='" + occid + "' And UserId='" + UserId + "'");
                                    if (dRow.Length == 0)
                                    {
                                        flag = true;
                                        break;
                                    }

                                }
                                // Guests picked by the missing-row test are added in this branch
                                // and skip the else, so no guest is added twice.
                                if (flag)
                                {
                                    info = new Dictionary<string, object>();
                                    info.Add("UserId", Convert.ToString(dr["UserId"]));
                                    info.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                                    info.Add("CreatedName", Convert.ToString(dr["CreatedName"]));
                                    DataTable dtCompParentName = ocGuest.GetCompParentName(UserId, vEventId);
                                    if (dtCompParentName == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    int ParentId = 0;
                                    string ParentName = string.Empty;
                                    foreach (DataRow drRow in dtCompParentName.Rows)
                                    {
                                        ParentId = Convert.ToInt32(drRow["UserId"]);
                                        ParentName = Convert.ToString(drRow["FirstName"]) + " " + Convert.ToString(drRow["LastName"]);
                                    }
                                    info.Add("ParentId", Convert.ToString(ParentId));
                                    info.Add("ParentName", ParentName);
                                    List<Dictionary<string, string>> Waiting = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> Attending = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> NonAttending = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> NotInvite = new List<Dictionary<string, string>>();
                                    for (int i = 0; i <= arrOccIds.Length - 1; i++)
                                    {
                                        int occid = Convert.ToInt32(arrOccIds[i]);
                                        // This breakdown is built the same way as in the earlier
                                        // branches.
                                        DataRow[] dRow = dtOccGuest.Select("OccId='" + occid + "' And UserId='" + UserId + "'");
                                        if (dRow.Length == 0)
                                        {
                                            string vOccName = ocGuest.GetOccName(occid);
                                            if (vOccName == string.Empty)
                                            {
                                                if (ocGuest.ErrorFlag)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                            }

                                            Dictionary<string, string> info_n = new Dictionary<string, string>();
                                            info_n.Add("OccId", Convert.ToString(occid));
                                            info_n.Add("OccName", Convert.ToString(vOccName));
                                            NotInvite.Add(info_n);
                                        }
                                        else
                                        {
                                            string vOccName = string.Empty;
                                            int vStatus = 0;
                                            foreach (DataRow drOcc in dRow)
                                            {
                                                vOccName = Convert.ToString(drOcc["OccName"]);
                                                vStatus = Convert.ToInt32(drOcc["GuestStatus"]);
                                            }
                                            if (vStatus == 0)
                                            {
                                                Dictionary<string, string> info_w = new Dictionary<string, string>();
                                                info_w.Add("OccId", Convert.ToString(occid));
                                                info_w.Add("OccName", Convert.ToString(vOccName));
                                                Waiting.Add(info_w);
                                            }
                                            if (vStatus == 1)
                                            {
                                                Dictionary<string, string> info_a = new Dictionary<string, string>();
                                                info_a.Add("OccId", Convert.ToString(occid));
                                                info_a.Add("OccName", Convert.ToString(vOccName));
                                                Attending.Add(info_a);
                                            }
                                            if (vStatus == 2)
                                            {
                                                Dictionary<string, string> info_n = new Dictionary<string, string>();
                                                info_n.Add("OccId", Convert.ToString(occid));
                                                info_n.Add("OccName", Convert.ToString(vOccName));
                                                NonAttending.Add(info_n);
                                            }
                                        }
                                    }
                                    info.Add("Waiting", Waiting);
                                    info.Add("Attending", Attending);
                                    info.Add("NonAttending", NonAttending);
                                    info.Add("NotInvite", NotInvite);
                                    // This add covers the missing-row case. The waiting case adds
                                    // its own entry further down.
                                    Guests.Add(info);
                                }
                                else
                                {
                                    // Reached only when the guest has a row for every selected
                                    // occasion. It repeats the status-1 test, so rows for 3 and 7
                                    // with statuses 0 and 2 keep the guest, while statuses 1 and 2
                                    // drop them.
                                    Boolean flagAll = false;
                                    for (int i = 0; i <= arrOccIds.Length - 1; i++)
                                    {
                                        int occid = Convert.ToInt32(arrOccIds[i]);
                                        DataRow[] dRow = dtOccGuest.Select("OccId='" + occid + "' And UserId='" + UserId + "'");
                                        if (dRow.Length != 0)
                                        {
                                            int GuestStatus = 0;
                                            foreach (DataRow drG in dRow)
                                            {
                                                // As elsewhere, the last matching row's GuestStatus
                                                // decides.
                                                GuestStatus = Convert.ToInt32(drG["GuestStatus"]);
                                            }
                                            if (GuestStatus == 0)
                                            {
                                                flagAll = true;
                                            }
                                        }
                                    }
                                    if (flagAll)
                                    {
                                        info = new Dictionary<string, object>();
                                        info.Add("UserId", Convert.ToString(dr["UserId"]));
                                        info.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                                        info.Add("CreatedName", Convert.ToString(dr["CreatedName"]));
                                        // Guests added here always have an empty NotInvite list,
                                        // because the first test already found a row for every
                                        // selected occasion in the same unchanged table.
                                        DataTable dtCompParentName = ocGuest.GetCompParentName(UserId, vEventId);
                                        if (dtCompParentName == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        int ParentId = 0;
                                        string ParentName = string.Empty;
                                        foreach (DataRow drRow in dtCompParentName.Rows)
                                        {
                                            ParentId = Convert.ToInt32(drRow["UserId"]);
                                            ParentName = Convert.ToString(drRow["FirstName"]) + " " + Convert.ToString(drRow["LastName"]);
                                        }
                                        info.Add("ParentId", Convert.ToString(ParentId));
                                        info.Add("ParentName", ParentName);
                                        List<Dictionary<string, string>> Waiting = new List<Dictionary<string, string>>();
                                        List<Dictionary<string, string>> Attending = new List<Dictionary<string, string>>();
                                        List<Dictionary<string, string>> NonAttending = new List<Dictionary<string, string>>();
                                        List<Dictionary<string, string>> NotInvite = new List<Dictionary<string, string>>();

                                        // The loop still checks for missing rows, so this copy
                                        // matches the other three. Only its Waiting, Attending and
                                        // NonAttending lists can receive entries.
                                        for (int i = 0; i <= arrOccIds.Length - 1; i++)
                                        {
                                            int occid = Convert.ToInt32(arrOccIds[i]);
                                            DataRow[] dRow = dtOccGuest.Select("OccId='" + occid + "' And UserId='" + UserId + "'");
                                            if (dRow.Length == 0)
                                            {
                                                string vOccName = ocGuest.GetOccName(occid);
                                                if (vOccName == string.Empty)
                                                {
                                                    if (ocGuest.ErrorFlag)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);
                                                    }
                                                }
                                                Dictionary<string, string> info_n = new Dictionary<string, string>();
                                                info_n.Add("OccId", Convert.ToString(occid));
                                                info_n.Add("OccName", Convert.ToString(vOccName));
                                                NotInvite.Add(info_n);
                                            }
                                            else
                                            {
                                                string vOccName = string.Empty;
                                                int vStatus = 0;
                                                foreach (DataRow drOcc in dRow)
                                                {
                                                    vOccName = Convert.ToString(drOcc["OccName"]);
                                                    vStatus = Convert.ToInt32(drOcc["GuestStatus"]);
                                                }
                                                if (vStatus == 0)
                                                {
                                                    Dictionary<string, string> info_w = new Dictionary<string, string>();
                                                    info_w.Add("OccId", Convert.ToString(occid));
                                                    info_w.Add("OccName", Convert.ToString(vOccName));
                                                    Waiting.Add(info_w);
                                                }
                                                if (vStatus == 1)
                                                {
                                                    Dictionary<string, string> info_a = new Dictionary<string, string>();
                                                    info_a.Add("OccId", Convert.ToString(occid));
                                                    info_a.Add("OccName", Convert.ToString(vOccName));
                                                    Attending.Add(info_a);
                                                }
                                                if (vStatus == 2)
                                                {
                                                    Dictionary<string, string> info_n = new Dictionary<string, string>();
                                                    info_n.Add("OccId", Convert.ToString(occid));
                                                    info_n.Add("OccName", Convert.ToString(vOccName));
                                                    NonAttending.Add(info_n);
                                                }
                                            }
                                        }
                                        // At least one Waiting entry is present for guests added
                                        // here, since flagAll required a row with GuestStatus 0.
                                        info.Add("Waiting", Waiting);
                                        info.Add("Attending", Attending);
                                        info.Add("NonAttending", NonAttending);
                                        info.Add("NotInvite", NotInvite);
                                        Guests.Add(info);
                                    }
                                }
                            }
                        }
                    }
                }
                // The success reply echoes the requested group id as a string. EmailTemp and
                // EmailTempId come from the template lookup at the start, and Guests is the list
                // built above, possibly empty.
                Dictionary<string, object> ResultInfo = new Dictionary<string, object>();
                ResultInfo.Add("Success", "1");
                ResultInfo.Add("ErrorLog", "");
                ResultInfo.Add("GroupId", Convert.ToString(vGroupId));
                ResultInfo.Add("GroupName", vGroupName);
                ResultInfo.Add("Guests", Guests);
                ResultInfo.Add("EmailTemp", Convert.ToString(EmailTemp));
                ResultInfo.Add("EmailTempId", Convert.ToString(TempId));
                return giveJson(ResultInfo);
            }
            catch (Exception ex)
            {
                // The message is prefixed with the method name and kept in cErrorLog. It is passed
                // to objErr.GetErrorMessage together with the event id and the "Wedding" tag, so
                // the log entry identifies the event.
                cErrorFlag = true;
                cErrorLog = "GetOccWiseGuestStatusGroup :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                // The failure reply uses the same keys as the success reply, but Guests is an
                // empty string rather than a list. Callers should read Success before treating
                // Guests as an array.
                Dictionary<string, object> ResultInfo = new Dictionary<string, object>();
                ResultInfo.Add("Success", "0");
                ResultInfo.Add("ErrorLog", cErrorLog);
                ResultInfo.Add("GroupId", "");
                ResultInfo.Add("GroupName", "");
                ResultInfo.Add("Guests", "");
                ResultInfo.Add("EmailTemp", "");
                ResultInfo.Add("EmailTempId", "");
                return giveJson(ResultInfo);
            }
        }
    }
}
