/*
 * Builds JSON strings that describe the guests of one guest group for an event, either with their
 * RSVP status on each chosen occasion or with their access to a photo album. Each public method
 * first calls ClearErrors and pulls DataTables from ocGuest. A null table counts as a failure and
 * is rethrown with ocGuest.ErrorLog. The tables are then filtered in memory with DataTable.Select
 * and assembled into nested dictionaries and lists, which giveJson serializes. Each method catches
 * its own failures: it sets cErrorFlag and cErrorLog, logs through objErr with the event id, and
 * returns either a Success 0 object or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ErrorHandler;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// Return occ wise guest status group wise RSVP data in json format
        /// 
        /// </summary>
        /// <param name="vEventId"> Event Id </param>
        /// <param name="vOccIds"> group by occ id eg:- 1 or 1,2,3 </param>
        /// <param name="vInvStatus"> Invitation id | 0:Not Invited | 1:Waiting | 2:Response</param>
        /// <param name="vGroupId"> Group Id  </param>
        /// <param name="vRSVPSchId">RSVP Schedule schedule</param>
        /// <param name="vReminderFlag">Agenda Reminder FLag</param>
        /// <returns></returns>
        public string GetOccWiseGuestStatusGroupRSVP(int vEventId, string vOccIds, int vInvStatus, int vGroupId, int vRSVPSchId,int vReminderFlag=0)
        {
            // Every failure in the body ends in the catch below, which returns the same seven-key
            // object with Success 0 instead of throwing to the caller. That includes a
            // FormatException from a non-numeric entry in vOccIds and any ocGuest failure rethrown
            // as an exception.
            try
            {
                // Called before any lookup, so error state left by an earlier call on this
                // instance is handled before new work begins. The catch block is the only place in
                // this method that sets cErrorFlag and cErrorLog.
                ClearErrors();
                // In reminder mode the filter always takes the vInvStatus 1 branch, whatever
                // status the caller passed. Inside that branch the flag then switches the
                // selection test from GuestStatus 0 to GuestStatus 1.
                if(vReminderFlag==1)
                {
                    vInvStatus = 1;
                }
                // Guests already attached to the RSVP schedule. The table is used only later, to
                // set each guest's SelectFlag by matching its GuestId column against the user id.
                // A null table means the lookup failed.
                DataTable schGuest = ocGuest.GetRSVPSchGuest(vRSVPSchId,vEventId);
                if (schGuest == null)
                {
                    // The exception text is ocGuest's own error log, so the catch below reports
                    // the data-layer message prefixed with this method's name.
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Checked after the schedule lookup, so a failed schedule query still reports its
                // own error first. Only the exact empty string takes this path, and the reply has
                // the success key set with Success 0 and blank values.
                if(vOccIds ==string.Empty)
                {
                    Dictionary<string, object> jsonRow = new Dictionary<string, object>();
                    // Success is sent as the string "0" rather than a boolean, matching the "1" of
                    // the success reply at the end of the method.
                    jsonRow.Add("Success", "0");
                    jsonRow.Add("ErrorLog", "Please Select Occasion");
                    jsonRow.Add("GroupId", "");
                    jsonRow.Add("GroupName", "");
                    jsonRow.Add("Guests", "");
                    jsonRow.Add("EmailTemp", "");
                    jsonRow.Add("EmailTempId", "");
                    return giveJson(jsonRow);
                }

                // temp becomes the EmailTemp flag in the reply: 1 when the event has at least one
                // email template row, otherwise 0.
                int temp = 0;
                DataTable temp1 = ocGuest.GetEmailTemplate(vEventId);
                    if (temp1 == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                
                int tempId = 0;
                // When several template rows exist, the loop leaves tempId holding the TempId of
                // the last row. With no rows, tempId stays 0 and EmailTempId is sent as "0".
                if (temp1.Rows.Count > 0)
                {
                    temp = 1;
                    foreach (DataRow tRow in temp1.Rows)
                    {
                        tempId = Convert.ToInt32(tRow["TempId"]);
                    }
                }
                
                // An empty name is an error only when ocGuest.ErrorFlag is set. Otherwise the
                // lookup is taken to have succeeded, and an empty GroupName is returned in the
                // JSON.
                string vGroupName = ocGuest.GetGroupName(vGroupId, vEventId);
                if(vGroupName==string.Empty)
                { 
                    if(ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                
                // Event users, filtered below by GuestGroupId down to the members of vGroupId.
                // This table supplies UserId, FirstName, LastName and CreatedName for each output
                // row.
                DataTable GA1 = ocGuest.GetEventUserOrderBy(vEventId, 1, "");
                    if (GA1 == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                
                // Invitation rows for the requested occasions. A user with no row for an occasion
                // is treated as not invited to it, and GuestStatus 0, 1 and 2 map to the Waiting,
                // Attending and NonAttending lists.
                DataTable GA = ocGuest.GetOccwiseGuest(vEventId, vOccIds);
                if(GA==null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Output list, with one dictionary for each member who passes the active branch's
                // selection test. The three branches differ only in how a member is selected; the
                // guest object they build is identical.
                List<Dictionary<string, object>> jsonGuest = new List<Dictionary<string, object>>();
                // A member is selected when, on at least one listed occasion, their invitation row
                // has GuestStatus 0, or GuestStatus 1 in reminder mode. Members with no row on any
                // listed occasion are never selected in this branch.
                if (vInvStatus == 1)
                {
                    Dictionary<string, object> aRow = new Dictionary<string, object>();
                    // The group id is quoted inside the filter expression and compared against the
                    // GuestGroupId column. No match leaves the guest list empty, but the reply is
                    // still a success.
                    DataRow[] GAR = GA1.Select("GuestGroupId='" + vGroupId + "'");
                    if (GAR.Length > 0)
                    {
                        foreach (DataRow dRow in GAR)
                        {
                            // userId is the key for every later lookup: invitation rows, the
                            // parent lookup and the schedule table.
                            Int32 userId = Convert.ToInt32(dRow["UserId"]);
                            String fName = Convert.ToString(dRow["FirstName"]);
                            String lName = Convert.ToString(dRow["LastName"]);
                            // Split runs once per member. Every entry must parse as an integer:
                            // "1,2" gives occasions 1 and 2, while an empty entry such as the
                            // middle of "1,,2" throws and ends in the catch.
                            string[] parts = vOccIds.Split(',');
                            if (parts.Length > 0)
                            {
                                bool selectFlag = false;
                                // selectFlag is only ever set to true, never reset, so a single
                                // matching occasion is enough to select the member.
                                for (int i = 0; i <= parts.Length - 1; i++)
                                {
                                    int vOccId = Convert.ToInt32(parts[i]);
                                    
                                    // Looks up the member's invitation row for this occasion. If
                                    // several rows match the same occasion and user, the inner
                                    // loop keeps the GuestStatus of the last one.
                                    DataRow[] gRow = GA.Select("OccId='" + vOccId + "' And UserId='" + userId + "'");
                                    if (gRow.Length > 0)
                                    {
                                        int vGuestStatus = 0;
                                        foreach(DataRow g1Row in gRow)
                                        {
                                            vGuestStatus = Convert.ToInt32(g1Row["GuestStatus"]);
                                        }
                                        // Example with occasions "1,2", status 0 on occasion 1 and
                                        // status 1 on occasion 2: the member is selected in normal
                                        // mode by occasion 1 and in reminder mode by occasion 2.
                                        if(vReminderFlag==1)
                                        {
                                            if (vGuestStatus == 1)
                                            {
                                                selectFlag = true;
                                            }
                                        }
                                        else
                                        {
                                            if (vGuestStatus == 0)
                                            {
                                                selectFlag = true;
                                            }
                                        }
                                    }
                                }
                                if (selectFlag)
                                {
                                    // A fresh dictionary per guest, because each one is added to
                                    // jsonGuest by reference. Reusing one dictionary would make
                                    // Add throw on the duplicate UserId key.
                                    aRow = new Dictionary<string, object>();
                                    aRow.Add("UserId", Convert.ToString(dRow["UserId"]));
                                    // The display name joins the first and last name with one
                                    // space, so a missing last name leaves a trailing space.
                                    aRow.Add("UserName", Convert.ToString(dRow["FirstName"]) + " " + Convert.ToString(dRow["LastName"]));
                                    aRow.Add("CreatedName", Convert.ToString(dRow["CreatedName"]));
                                    // Looks up this user's companion parent, and a null table
                                    // aborts the whole reply. With no rows the defaults remain,
                                    // giving ParentId "0" and an empty ParentName. With several
                                    // rows the last one wins.
                                    DataTable GA2 = ocGuest.GetCompParentName(userId, vEventId);
                                    if (GA2 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    Int32 parentId = 0;
                                    String parentName = string.Empty;
                                    foreach (DataRow aRow1 in GA2.Rows)
                                    {
                                        parentId = Convert.ToInt32(aRow1["UserId"]);
                                        parentName = Convert.ToString(aRow1["FirstName"]) + " " + Convert.ToString(aRow1["LastName"]);
                                    }
                                    aRow.Add("ParentId", Convert.ToString(parentId));
                                    aRow.Add("ParentName", parentName);
                                    // SelectFlag is "1" when the user has at least one row in the
                                    // RSVP schedule's guest table, else "0". It does not affect
                                    // whether the guest is listed.
                                    DataRow[] schRow = schGuest.Select("GuestId='" + userId + "'");
                                    if (schRow.Length > 0)
                                    {
                                        aRow.Add("SelectFlag", "1");
                                    }
                                    else
                                    {
                                        aRow.Add("SelectFlag", "0");
                                    }
                                    // Each listed occasion lands in exactly one of these lists,
                                    // unless its status is outside 0 to 2, in which case it
                                    // appears in none.
                                    List<Dictionary<string, string>> jsonWaiting = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> jsonAttending = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> jsonNonAttending = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> jsonNotInvite = new List<Dictionary<string, string>>();
                                    // The second pass goes through every listed occasion again,
                                    // not only the ones that caused selection, so each guest gets
                                    // a full per-occasion picture in the order given by vOccIds.
                                    for (int j = 0; j <= parts.Length - 1; j++)
                                    {
                                        int vOccId = Convert.ToInt32(parts[j]);
                                        
                                        DataRow[] gRow = GA.Select("OccId='" + vOccId + "' And UserId='" + userId + "'");
                                        // With no invitation row, there is no GA row to read the
                                        // occasion name from, so it comes from GetOccName. An
                                        // empty name is accepted unless ocGuest.ErrorFlag reports
                                        // a failure.
                                        if (gRow.Length == 0)
                                        {
                                            string vOccName = ocGuest.GetOccName(vOccId);
                                            if (vOccName == string.Empty)
                                            {
                                                if(ocGuest.ErrorFlag)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                            }
                                    
                                            Dictionary<string, string> gRow1 = new Dictionary<string, string>();
                                            gRow1.Add("OccId", Convert.ToString(vOccId));
                                            gRow1.Add("OccName", Convert.ToString(vOccName));
                                            jsonNotInvite.Add(gRow1);
                                        }
                                        else
                                        {
                                            // With a row present, the name and status come from
                                            // the row itself, the last matching row winning.
                                            // Example: status 2 on occasion 3 adds OccId "3" with
                                            // the row's OccName to NonAttending.
                                            string vOccName = string.Empty;
                                            int vGuestStatus = 0;
                                            foreach (DataRow g1Row in gRow)
                                            {
                                                vOccName = Convert.ToString(g1Row["OccName"]);
                                                vGuestStatus = Convert.ToInt32(g1Row["GuestStatus"]);
                                            }
                                            if (vGuestStatus == 0)
                                            {
                                                Dictionary<string, string> g1Row = new Dictionary<string, string>();
                                                g1Row.Add("OccId", Convert.ToString(vOccId));
                                                g1Row.Add("OccName", Convert.ToString(vOccName));
                                                jsonWaiting.Add(g1Row);
                                            }
                                            else if (vGuestStatus == 1)
                                            {
                                                Dictionary<string, string> g2Row = new Dictionary<string, string>();
                                                g2Row.Add("OccId", Convert.ToString(vOccId));
                                                g2Row.Add("OccName", Convert.ToString(vOccName));
                                                jsonAttending.Add(g2Row);
                                            }
                                            else if (vGuestStatus == 2)
                                            {
                                                Dictionary<string, string> g3Row = new Dictionary<string, string>();
                                                g3Row.Add("OccId", Convert.ToString(vOccId));
                                                g3Row.Add("OccName", Convert.ToString(vOccName));
                                                jsonNonAttending.Add(g3Row);
                                            }
                                        }
                                    }
                                    // The four lists are always added, even when empty, so every
                                    // guest object carries the same keys.
                                    aRow.Add("Waiting", jsonWaiting);
                                    aRow.Add("Attending", jsonAttending);
                                    aRow.Add("NonAttending", jsonNonAttending);
                                    aRow.Add("NotInvite", jsonNotInvite);
                                    jsonGuest.Add(aRow);
                                }
                            }
                        }
                    }
                }
                else if (vInvStatus == 2)
                {
                    // A member is selected as soon as one listed occasion has no invitation row
                    // for them. Their existing statuses play no part in the choice.
                    Dictionary<string, object> aRow = new Dictionary<string, object>();
                    DataRow[] GAR = GA1.Select("GuestGroupId='" + vGroupId + "'");
                    if (GAR.Length > 0)
                    {
                        foreach (DataRow dRow in GAR)
                        {
                            Int32 userId = Convert.ToInt32(dRow["UserId"]);
                            String fName = Convert.ToString(dRow["FirstName"]);
                            String lName = Convert.ToString(dRow["LastName"]);
                            string[] parts = vOccIds.Split(',');
                            if (parts.Length > 0)
                            {
                                bool selectFlag = false;
                                for (int i = 0; i <= parts.Length - 1; i++)
                                {
                                    int vOccId = Convert.ToInt32(parts[i]);
                                    
                                    // The break stops at the first uninvited occasion, since one
                                    // is enough. With "1,2" and a row only for occasion 1, the
                                    // member is selected when occasion 2 is checked.
                                    DataRow[] gRow = GA.Select("OccId='" + vOccId + "' And UserId='" + userId + "'");
                                    if (gRow.Length == 0)
                                    {
                                        selectFlag = true;
                                        break;
                                    }
                                }
                                if (selectFlag)
                                {
                                    // Same object layout as the status 1 branch, so consumers see
                                    // identical guest objects whichever filter chose them.
                                    aRow = new Dictionary<string, object>();
                                    aRow.Add("UserId", Convert.ToString(dRow["UserId"]));
                                    aRow.Add("UserName", Convert.ToString(dRow["FirstName"]) + " " + Convert.ToString(dRow["LastName"]));
                                    aRow.Add("CreatedName", Convert.ToString(dRow["CreatedName"]));
                                    DataTable GA2 = ocGuest.GetCompParentName(userId, vEventId);
                                    if (GA2 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    Int32 parentId = 0;
                                    String parentName = string.Empty;
                                    foreach (DataRow aRow1 in GA2.Rows)
                                    {
                                        parentId = Convert.ToInt32(aRow1["UserId"]);
                                        parentName = Convert.ToString(aRow1["FirstName"]) + " " + Convert.ToString(aRow1["LastName"]);
                                    }
                                    aRow.Add("ParentId", Convert.ToString(parentId));
                                    aRow.Add("ParentName", parentName);
                                    // The schedule membership flag is computed exactly as in the
                                    // other branches, from GuestId matches in the schedule table.
                                    DataRow[] schRow = schGuest.Select("GuestId='" + userId + "'");
                                    if (schRow.Length > 0)
                                    {
                                        aRow.Add("SelectFlag", "1");
                                    }
                                    else
                                    {
                                        aRow.Add("SelectFlag", "0");
                                    }
                                    List<Dictionary<string, string>> jsonWaiting = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> jsonAttending = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> jsonNonAttending = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> jsonNotInvite = new List<Dictionary<string, string>>();
                                    // The per-occasion lists are built as before. A selected
                                    // member here always has at least one entry in NotInvite,
                                    // because the selection test found a missing row.
                                    for (int j = 0; j <= parts.Length - 1; j++)
                                    {
                                        int vOccId = Convert.ToInt32(parts[j]);
                                        DataRow[] gRow = GA.Select("OccId='" + vOccId + "' And UserId='" + userId + "'");
                                        if (gRow.Length == 0)
                                        {
                                            string vOccName = ocGuest.GetOccName(vOccId);
                                            if (vOccName == string.Empty)
                                            {
                                                if(ocGuest.ErrorFlag)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                            }
                                            
                                            Dictionary<string, string> gRow1 = new Dictionary<string, string>();
                                            gRow1.Add("OccId", Convert.ToString(vOccId));
                                            gRow1.Add("OccName", Convert.ToString(vOccName));
                                            jsonNotInvite.Add(gRow1);
                                        }
                                        else
                                        {
                                            string vOccName = string.Empty;
                                            int vGuestStatus = 0;
                                            foreach (DataRow g1Row in gRow)
                                            {
                                                vOccName = Convert.ToString(g1Row["OccName"]);
                                                vGuestStatus = Convert.ToInt32(g1Row["GuestStatus"]);
                                            }
                                            if (vGuestStatus == 0)
                                            {
                                                Dictionary<string, string> g1Row = new Dictionary<string, string>();
                                                g1Row.Add("OccId", Convert.ToString(vOccId));
                                                g1Row.Add("OccName", Convert.ToString(vOccName));
                                                jsonWaiting.Add(g1Row);
                                            }
                                            else if (vGuestStatus == 1)
                                            {
                                                Dictionary<string, string> g2Row = new Dictionary<string, string>();
                                                g2Row.Add("OccId", Convert.ToString(vOccId));
                                                g2Row.Add("OccName", Convert.ToString(vOccName));
                                                jsonAttending.Add(g2Row);
                                            }
                                            else if (vGuestStatus == 2)
                                            {
                                                Dictionary<string, string> g3Row = new Dictionary<string, string>();
                                                g3Row.Add("OccId", Convert.ToString(vOccId));
                                                g3Row.Add("OccName", Convert.ToString(vOccName));
                                                jsonNonAttending.Add(g3Row);
                                            }
                                        }
                                    }
                                    aRow.Add("Waiting", jsonWaiting);
                                    aRow.Add("Attending", jsonAttending);
                                    aRow.Add("NonAttending", jsonNonAttending);
                                    aRow.Add("NotInvite", jsonNotInvite);
                                    jsonGuest.Add(aRow);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // This branch handles vInvStatus 0 and any value other than 1 or 2. A member
                    // is selected if any listed occasion lacks an invitation row. If they are
                    // invited to every listed occasion, they are selected when at least one of
                    // those rows has GuestStatus 0.
                    Dictionary<string, object> aRow = new Dictionary<string, object>();
                    DataRow[] GAR = GA1.Select("GuestGroupId='" + vGroupId + "'");
                    if (GAR.Length > 0)
                    {
                        foreach (DataRow dRow in GAR)
                        {
                            Int32 userId = Convert.ToInt32(dRow["UserId"]);
                            String fName = Convert.ToString(dRow["FirstName"]);
                            String lName = Convert.ToString(dRow["LastName"]);
                            string[] parts = vOccIds.Split(',');
                            if (parts.Length > 0)
                            {
                                bool selectFlag = false;
                                
                                // This first pass uses the same test as the status 2 branch, and
                                // the break ends it at the first occasion with no row.
                                for (int i = 0; i <= parts.Length - 1; i++)
                                {
                                    int vOccId = Convert.ToInt32(parts[i]);
                                    
                                    DataRow[] gRow = GA.Select("OccId='" + vOccId + "' And UserId='" + userId + "'");
                                    if (gRow.Length == 0)
                                    {
                                        selectFlag = true;
                                        break;
                                    }
                                }
                                // Members missing from some occasion are emitted here. The else
                                // branch handles members invited to every listed occasion.
                                if (selectFlag)
                                {
                                    aRow = new Dictionary<string, object>();
                                    aRow.Add("UserId", Convert.ToString(dRow["UserId"]));
                                    aRow.Add("UserName", Convert.ToString(dRow["FirstName"]) + " " + Convert.ToString(dRow["LastName"]));
                                    aRow.Add("CreatedName", Convert.ToString(dRow["CreatedName"]));
                                    DataTable GA2 = ocGuest.GetCompParentName(userId, vEventId);
                                    if (GA2 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    Int32 parentId = 0;
                                    String parentName = string.Empty;
                                    foreach (DataRow aRow1 in GA2.Rows)
                                    {
                                        parentId = Convert.ToInt32(aRow1["UserId"]);
                                        parentName = Convert.ToString(aRow1["FirstName"]) + " " + Convert.ToString(aRow1["LastName"]);
                                    }
                                    aRow.Add("ParentId", Convert.ToString(parentId));
                                    aRow.Add("ParentName", parentName);
                                    // The schedule flag is set the same way as in the other paths,
                                    // and it does not affect selection.
                                    DataRow[] schRow = schGuest.Select("GuestId='" + userId + "'");
                                    if (schRow.Length > 0)
                                    {
                                        aRow.Add("SelectFlag", "1");
                                    }
                                    else
                                    {
                                        aRow.Add("SelectFlag", "0");
                                    }
                                    List<Dictionary<string, string>> jsonWaiting = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> jsonAttending = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> jsonNonAttending = new List<Dictionary<string, string>>();
                                    List<Dictionary<string, string>> jsonNotInvite = new List<Dictionary<string, string>>();
                                    // The occasion lists are filled as in the other branches.
                                    // NotInvite is non-empty on this path, because at least one
                                    // occasion had no row.
                                    for (int j = 0; j <= parts.Length - 1; j++)
                                    {
                                        int vOccId = Convert.ToInt32(parts[j]);
                                        DataRow[] gRow = GA.Select("OccId='" + vOccId + "' And UserId='" + userId + "'");
                                        if (gRow.Length == 0)
                                        {
                                            string vOccName = ocGuest.GetOccName(vOccId);
                                            if (vOccName == string.Empty)
                                            {
                                                if(ocGuest.ErrorFlag)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                            }
                                            Dictionary<string, string> gRow1 = new Dictionary<string, string>();
                                            gRow1.Add("OccId", Convert.ToString(vOccId));
                                            gRow1.Add("OccName", Convert.ToString(vOccName));
                                            jsonNotInvite.Add(gRow1);
                                        }
                                        else
                                        {
                                            string vOccName = string.Empty;
                                            int vGuestStatus = 0;
                                            foreach (DataRow g1Row in gRow)
                                            {
                                                vOccName = Convert.ToString(g1Row["OccName"]);
                                                vGuestStatus = Convert.ToInt32(g1Row["GuestStatus"]);
                                            }
                                            if (vGuestStatus == 0)
                                            {
                                                Dictionary<string, string> g1Row = new Dictionary<string, string>();
                                                g1Row.Add("OccId", Convert.ToString(vOccId));
                                                g1Row.Add("OccName", Convert.ToString(vOccName));
                                                jsonWaiting.Add(g1Row);
                                            }
                                            else if (vGuestStatus == 1)
                                            {
                                                Dictionary<string, string> g2Row = new Dictionary<string, string>();
                                                g2Row.Add("OccId", Convert.ToString(vOccId));
                                                g2Row.Add("OccName", Convert.ToString(vOccName));
                                                jsonAttending.Add(g2Row);
                                            }
                                            else if (vGuestStatus == 2)
                                            {
                                                Dictionary<string, string> g3Row = new Dictionary<string, string>();
                                                g3Row.Add("OccId", Convert.ToString(vOccId));
                                                g3Row.Add("OccName", Convert.ToString(vOccName));
                                                jsonNonAttending.Add(g3Row);
                                            }
                                        }
                                    }
                                    aRow.Add("Waiting", jsonWaiting);
                                    aRow.Add("Attending", jsonAttending);
                                    aRow.Add("NonAttending", jsonNonAttending);
                                    aRow.Add("NotInvite", jsonNotInvite);
                                    jsonGuest.Add(aRow);
                                }
                                else
                                {
                                    // This second test is reached only when every listed occasion
                                    // has a row; it selects the member if any of those rows is
                                    // still at GuestStatus 0. Example: statuses 1 and 2 on
                                    // occasions 1 and 2 leave the member out, while statuses 0 and
                                    // 1 include them.
                                    bool selectFlag1 = false;
                                    for (int i = 0; i <= parts.Length - 1; i++)
                                    {
                                        int vOccId = Convert.ToInt32(parts[i]);

                                        // The last matching row per occasion decides the status,
                                        // as in the first branch.
                                        DataRow[] gRow = GA.Select("OccId='" + vOccId + "' And UserId='" + userId + "'");
                                        if (gRow.Length>0)
                                        {
                                            int vGuestStatus = 0;
                                            foreach (DataRow g1Row in gRow)
                                            {
                                                vGuestStatus = Convert.ToInt32(g1Row["GuestStatus"]);
                                            }
                                            if (vGuestStatus == 0)
                                            {
                                                selectFlag1 = true;
                                            }
                                        }
                                    }
                                    if(selectFlag1)
                                    {
                                        // The guest object is built exactly as in the other
                                        // selection paths. NotInvite is always empty here, because
                                        // every occasion was found in the first pass.
                                        aRow = new Dictionary<string, object>();
                                        aRow.Add("UserId", Convert.ToString(dRow["UserId"]));
                                        aRow.Add("UserName", Convert.ToString(dRow["FirstName"]) + " " + Convert.ToString(dRow["LastName"]));
                                        aRow.Add("CreatedName", Convert.ToString(dRow["CreatedName"]));
                                        // A null parent table aborts the whole reply even this
                                        // deep in the loop, discarding guests already collected.
                                        DataTable GA2 = ocGuest.GetCompParentName(userId, vEventId);
                                        if (GA2 == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        Int32 parentId = 0;
                                        String parentName = string.Empty;
                                        foreach (DataRow aRow1 in GA2.Rows)
                                        {
                                            parentId = Convert.ToInt32(aRow1["UserId"]);
                                            parentName = Convert.ToString(aRow1["FirstName"]) + " " + Convert.ToString(aRow1["LastName"]);
                                        }
                                        aRow.Add("ParentId", Convert.ToString(parentId));
                                        aRow.Add("ParentName", parentName);
                                        DataRow[] schRow = schGuest.Select("GuestId='" + userId + "'");
                                        if (schRow.Length > 0)
                                        {
                                            aRow.Add("SelectFlag", "1");
                                        }
                                        else
                                        {
                                            aRow.Add("SelectFlag", "0");
                                        }
                                        List<Dictionary<string, string>> jsonWaiting = new List<Dictionary<string, string>>();
                                        List<Dictionary<string, string>> jsonAttending = new List<Dictionary<string, string>>();
                                        List<Dictionary<string, string>> jsonNonAttending = new List<Dictionary<string, string>>();
                                        List<Dictionary<string, string>> jsonNotInvite = new List<Dictionary<string, string>>();
                                        // Each occasion falls into Waiting, Attending or
                                        // NonAttending by its status, and at least one lands in
                                        // Waiting, because that is what selected the member.
                                        for (int j = 0; j <= parts.Length - 1; j++)
                                        {
                                            int vOccId = Convert.ToInt32(parts[j]);
                                            DataRow[] gRow = GA.Select("OccId='" + vOccId + "' And UserId='" + userId + "'");
                                            if (gRow.Length == 0)
                                            {
                                                string vOccName = ocGuest.GetOccName(vOccId);
                                                if (vOccName == string.Empty)
                                                {
                                                    if(ocGuest.ErrorFlag)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);
                                                    }
                                                }
                                                Dictionary<string, string> gRow1 = new Dictionary<string, string>();
                                                gRow1.Add("OccId", Convert.ToString(vOccId));
                                                gRow1.Add("OccName", Convert.ToString(vOccName));
                                                jsonNotInvite.Add(gRow1);
                                            }
                                            else
                                            {
                                                string vOccName = string.Empty;
                                                int vGuestStatus = 0;
                                                foreach (DataRow g1Row in gRow)
                                                {
                                                    vOccName = Convert.ToString(g1Row["OccName"]);
                                                    vGuestStatus = Convert.ToInt32(g1Row["GuestStatus"]);
                                                }
                                                if (vGuestStatus == 0)
                                                {
                                                    Dictionary<string, string> g1Row = new Dictionary<string, string>();
                                                    g1Row.Add("OccId", Convert.ToString(vOccId));
                                                    g1Row.Add("OccName", Convert.ToString(vOccName));
                                                    jsonWaiting.Add(g1Row);
                                                }
                                                else if (vGuestStatus == 1)
                                                {
                                                    Dictionary<string, string> g2Row = new Dictionary<string, string>();
                                                    g2Row.Add("OccId", Convert.ToString(vOccId));
                                                    g2Row.Add("OccName", Convert.ToString(vOccName));
                                                    jsonAttending.Add(g2Row);
                                                }
                                                else if (vGuestStatus == 2)
                                                {
                                                    Dictionary<string, string> g3Row = new Dictionary<string, string>();
                                                    g3Row.Add("OccId", Convert.ToString(vOccId));
                                                    g3Row.Add("OccName", Convert.ToString(vOccName));
                                                    jsonNonAttending.Add(g3Row);
                                                }
                                            }
                                        }
                                        aRow.Add("Waiting", jsonWaiting);
                                        aRow.Add("Attending", jsonAttending);
                                        aRow.Add("NonAttending", jsonNonAttending);
                                        aRow.Add("NotInvite", jsonNotInvite);
                                        jsonGuest.Add(aRow);
                                    }
                                }
                            }
                        }
                    }
                }

                // Success reply: Guests is a list, possibly empty. EmailTemp is "1" or "0" and
                // EmailTempId is the last template id or "0". Every scalar value is sent as a
                // string.
                Dictionary<string, object> jsonRow1 = new Dictionary<string, object>();
                jsonRow1.Add("Success", "1");
                jsonRow1.Add("ErrorLog", "");
                // GroupId echoes the requested id even when the group name came back empty.
                jsonRow1.Add("GroupId", Convert.ToString(vGroupId));
                jsonRow1.Add("GroupName", vGroupName);
                jsonRow1.Add("Guests", jsonGuest);
                jsonRow1.Add("EmailTemp", Convert.ToString(temp));
                jsonRow1.Add("EmailTempId", Convert.ToString(tempId));
                return giveJson(jsonRow1);
            }
            catch (Exception ex)
            {
                // The prefixed message is kept in cErrorLog and also written through objErr with
                // the event id and the fixed category "Wedding".
                cErrorFlag = true;
                cErrorLog = "GetOccWiseGuestStatusGroupRSVP :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId,
                    "Wedding");
                // The failure reply keeps the success key set but uses empty strings, so Guests is
                // a string here rather than a list. Callers should test Success before reading it.
                Dictionary<string, object> jsonRow = new Dictionary<string, object>();
                jsonRow.Add("Success", "0");
                jsonRow.Add("ErrorLog", cErrorLog);
                jsonRow.Add("GroupId", "");
                jsonRow.Add("GroupName", "");
                jsonRow.Add("Guests", "");
                jsonRow.Add("EmailTemp", "");
                jsonRow.Add("EmailTempId", "");
                return giveJson(jsonRow);
            }
        }
        /// <summary>
        /// Return Group-Wise Guest 
        /// </summary>
        /// <param name="vEventId">Event Id</param>
        /// <param name="vUserId">User Id</param>
        /// <param name="vGroupId">Group Id</param>
        /// <param name="vAlbumId">Album Id</param>
        /// <returns></returns>
        public string GetEventUserGroupAlbum(int vEventId, int vUserId, int vGroupId, int vAlbumId)
        {
            // Lists the members of vGroupId who do not yet appear in the album's access table,
            // sorted by first name. Only the first listed member carries GroupId and GroupName;
            // later ones have them blank.
            try
            {
                ClearErrors();
                // Users who already have access to the album. Matching below uses UserId only.
                DataTable GA = ocGuest.GetAlbumUserAccess(vAlbumId, vEventId, "");
                if (GA == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // The event user list is the source of group membership. Its GuestGroupId,
                // FirstName, LastName and CreatedName columns are read below.
                DataTable GA1 = ocGuest.GetEventUserNoCompanion(vEventId, 1, "");
                if (GA1 == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                List<Dictionary<string, object>> jsonGuest = new List<Dictionary<string, object>>();

                // Unlike the RSVP method, an empty group name always aborts here, even when
                // ocGuest.ErrorFlag is not set, and ends in the catch with whatever ErrorLog
                // holds.
                string vGroupName = ocGuest.GetGroupName(vGroupId, vEventId);
                if (vGroupName == string.Empty)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // The second argument sorts matches by FirstName ascending, which fixes the order
                // of the guests in the JSON.
                DataRow[] GAR = GA1.Select("GuestGroupId='" + vGroupId + "'", "FirstName ASC");
                if (GAR.Length > 0)
                {
                    Dictionary<string, object> aRow = new Dictionary<string, object>();
                    // vFlag counts header rows written. Once it is 1, later rows get empty GroupId
                    // and GroupName, so the group label appears once. Example: members A, B and C
                    // with B already in the album give A with the group fields, then C with
                    // blanks.
                    int vFlag = 0;
                    foreach (DataRow dRow in GAR)
                    {
                        Int32 userId = Convert.ToInt32(dRow["UserId"]);
                        String fName = Convert.ToString(dRow["FirstName"]);
                        String lName = Convert.ToString(dRow["LastName"]);
                        // Only members with no access row are listed; a single matching row is
                        // enough to skip the member.
                        DataRow[] gRow = GA.Select("UserId='" + userId + "'");
                        if (gRow.Length == 0)
                        {
                            // A new dictionary per guest, since each one is kept in jsonGuest.
                            aRow = new Dictionary<string, object>();
                            if (vFlag == 0)
                            {
                                aRow.Add("GroupId", Convert.ToString(vGroupId));
                                aRow.Add("GroupName", Convert.ToString(vGroupName));
                                vFlag++;
                            }
                            else
                            {
                                aRow.Add("GroupId", "");
                                aRow.Add("GroupName", "");
                            }
                            aRow.Add("UserId", Convert.ToString(dRow["UserId"]));
                            aRow.Add("UserName", Convert.ToString(dRow["FirstName"]) + " " + Convert.ToString(dRow["LastName"]));
                            // The creator's name comes from the CreatedName column and is emitted
                            // under the key CratedBy, the name consumers must read.
                            aRow.Add("CratedBy", Convert.ToString(dRow["CreatedName"]));
                            jsonGuest.Add(aRow);
                        }
                    }
                }

                // The success reply has only a Guests list and no Success flag. An empty list
                // means every member already has access or the group has no members.
                Dictionary<string, object> jsonRow = new Dictionary<string, object>();
                jsonRow.Add("Guests", jsonGuest);
                return giveJson(jsonRow);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventUserGroupAlbum :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId,
                    "Wedding");
                // Failure returns an empty string, not JSON, so callers must check for it before
                // parsing. The details are kept in cErrorLog.
                return string.Empty;
            }
        }
        /// <summary>
        /// Return Event User Count Album 
        /// </summary>
        /// <param name="vEventId">Event Id</param>
        /// <param name="vUserId">User Id</param>
        /// <param name="vAlbumId">Album Id</param>
        /// <returns></returns>
        public string GetEventUserCountAlbum(int vEventId, int vUserId, int vAlbumId)
        {
            // For each group the user may access, reports how many of its members still lack
            // access to the album, plus an AllowedFlag marking the event's Couple group.
            try
            {
                ClearErrors();


                // Album access rows, used below only to test whether a given UserId already has
                // access.
                DataTable GA = ocGuest.GetAlbumUserAccess(vAlbumId, vEventId, "");
                if (GA == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // Event users grouped by GuestGroupId. Each group's members are counted from this
                // table.
                DataTable GA1 = ocGuest.GetEventUserNoCompanion(vEventId, 1, "");
                if (GA1 == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // Groups visible to vUserId. This table drives the output, with one entry per row
                // in its order.
                DataTable GA2 = ocGuest.GetUserGroupAccess(vUserId, vEventId);
                if (GA2 == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Looks up the group id by the literal name "Couple". Zero with ErrorFlag set is a
                // failure; zero without it means no such group, and AllowedFlag is then "1" only
                // for a group whose id is also 0.
                Int32 coupleGroupId = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");
                if (coupleGroupId == 0)
                {
                    if(ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                List<Dictionary<string, object>> jsonGroup = new List<Dictionary<string, object>>();
                // GroupId and GroupName are read from each accessible-group row and echoed
                // unchanged into the output.
                foreach (DataRow aRow in GA2.Rows)
                {
                    Int32 gId = Convert.ToInt32(aRow["GroupId"]);
                    string gName = Convert.ToString(aRow["GroupName"]);
                    Dictionary<string, object> gRow = new Dictionary<string, object>();
                    gRow.Add("GroupId", Convert.ToString(gId));
                    gRow.Add("GroupName", gName);
                    // The count starts as the number of event users in the group, and every one of
                    // them that has an access row is subtracted. Example: 5 members with 2 already
                    // in the album gives GuestCount 3.
                    DataRow[] aRow1 = GA1.Select("GuestGroupId='" + gId + "'");
                    Int32 gCount = aRow1.Length;
                    if (gCount > 0)
                    {
                        foreach (DataRow aRow2 in aRow1)
                        {
                            int userId = Convert.ToInt32(aRow2["UserId"]);
                            DataRow[] gRow1 = GA.Select("UserId='" + userId + "'");
                            // Each member is subtracted at most once, however many access rows
                            // match, so the count cannot go below zero.
                            if (gRow1.Length > 0)
                            {
                                gCount = gCount - 1;
                            }
                        }
                    }
                    // GuestCount is added as an Int32, while GroupId and AllowedFlag are added as
                    // strings.
                    gRow.Add("GuestCount", gCount);
                    // AllowedFlag is "1" only for the group whose id equals the Couple group id,
                    // and "0" for all others.
                    if (coupleGroupId == gId)
                    {
                        gRow.Add("AllowedFlag", Convert.ToString(1));
                    }
                    else
                    {
                        gRow.Add("AllowedFlag", Convert.ToString(0));
                    }
                    jsonGroup.Add(gRow);
                }
                // The reply is a single Groups list; a user with no accessible groups gets an
                // empty list.
                Dictionary<string, object> jsonRow = new Dictionary<string, object>();
                jsonRow.Add("Groups", jsonGroup);
                return giveJson(jsonRow);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The log prefix here is "GetEventUserCount", so that is the text to search for in
                // the error log for this method. The caller receives an empty string.
                cErrorLog = "GetEventUserCount :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId,
                    "Wedding");
                return string.Empty;
            }
        }
    }
}
