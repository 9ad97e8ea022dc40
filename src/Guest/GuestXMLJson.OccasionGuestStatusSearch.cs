/*
 * Builds a JSON reply listing an event's guests, grouped by guest group, with each guest's
 * standing for every occasion in a comma-separated id list. It reads four things through ocGuest:
 * the event's e-mail template, the event's guest rows for the search text, the invitation rows for
 * the chosen occasions, and per-guest parent details. It then filters guests by the requested
 * status mode. Each kept guest's occasions are sorted into Waiting, Attending, NonAttending and
 * NotInvite lists. Both success and failure replies are passed through giveJson with the same five
 * top-level keys, so the caller can always read Success and ErrorLog first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using System.Data.SqlTypes;
using ErrorHandler;
namespace Guest
{
   public partial class GuestXMLJson
    {
        
        #region Functions

        #region Guest

        /// <summary>
        /// Returns a JSON string, never throws: any exception raised inside is caught and turned
        /// into a Success "0" reply. vInvStatus picks the filter: 1 keeps guests with a status-0
        /// row for at least one selected occasion, 2 keeps guests missing a row for at least one
        /// selected occasion, and any other value keeps guests that meet either test. vOccIds must
        /// be integers separated by commas; vSearchStr is only handed to GetEventUserOrderBy.
        /// </summary>
        public string GetOccWiseGuestStatusGroupSearch(int vEventId, string vOccIds, int vInvStatus, string vSearchStr)
        {
            try
            {
                // Runs before every ocGuest call below, because those calls are later judged by
                // ocGuest.ErrorFlag and ocGuest.ErrorLog.
                ClearErrors();

                // Only an exact empty string is caught here. A null vOccIds passes this test and
                // only fails at the later Split call, where the NullReferenceException goes to the
                // catch block. That only happens if some group has users; otherwise the reply is a
                // success with an empty list.
                if (vOccIds == String.Empty)
                {
                    // The failure reply keeps the same keys as the success reply, with empty
                    // strings in place of the guest list and template fields.
                    Dictionary<string, object> Failed = new Dictionary<string, object>();
                    Failed.Add("Success", "0");
                    Failed.Add("ErrorLog", "Please Select Occasion");
                    Failed.Add("Guests", "");
                    Failed.Add("EmailTemp", "");
                    Failed.Add("EmailTempId", "");
                    return giveJson(Failed);
                }
                else
                {
                    // etemp becomes 1 if the event has any template row and stays 0 otherwise.
                    // tempid holds the TempId of the last row read, so with rows of TempId 3 then
                    // 8 the reply carries EmailTempId "8".
                    int etemp = 0;
                    DataTable emailtemp = ocGuest.GetEmailTemplate(vEventId);
                    // A null table is treated as a failed lookup, and ocGuest.ErrorLog becomes the
                    // exception text. An empty table is a valid result and leaves etemp and tempid
                    // at 0.
                    if (emailtemp == null)
                    {
                        throw (new Exception(ocGuest.ErrorLog));
                    }
                    int tempid = 0;
                    if (emailtemp.Rows.Count > 0)
                    {
                        etemp = 1;
                        foreach (DataRow dr in emailtemp.Rows)
                        {
                            tempid = Convert.ToInt32(dr["TempId"]);
                        }
                    }

                    // The search filter lives entirely in this call. Every guest processed below
                    // comes from this table, and the same null-means-failure rule applies.
                    DataTable tblGuestList = ocGuest.GetEventUserOrderBy(vEventId, 1, vSearchStr);
                    if (tblGuestList == null)
                    {
                        throw (new Exception(ocGuest.ErrorLog));
                    }

                    // Holds one row per invited guest and occasion, with OccId, UserId, OccName
                    // and GuestStatus. All per-occasion decisions below are made by filtering this
                    // table in memory instead of querying again.
                    DataTable tblOccInvitedList = ocGuest.GetOccwiseGuest(vEventId, vOccIds);
                    if (tblOccInvitedList == null)
                    {
                        throw (new Exception(ocGuest.ErrorLog));
                    }
                    // ToTable with distinct set to true yields one row per GuestGroupId, in the
                    // order each id first appears in the guest list. For example, group ids
                    // 2,5,2,9 become 2,5,9, and that becomes the group order of the reply.
                    DataTable tblgroups = tblGuestList.DefaultView.ToTable(true, "GuestGroupId");
                    // Each entry is one guest record. Group headers are carried on the first
                    // record of each group, not as separate entries.
                    List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
                    // Mode 1 keeps only guests who have at least one status-0 row (reported as
                    // Waiting) among the selected occasions.
                    if (vInvStatus == 1)
                    {
                        foreach (DataRow row in tblgroups.Rows)
                        {
                            int group = Convert.ToInt32(row["GuestGroupId"]);
                            // An empty name is only fatal when ocGuest also sets ErrorFlag. With
                            // no error flag, the group keeps going with an empty GroupName.
                            string grpname = ocGuest.GetGroupName(group, vEventId);
                            if (grpname == String.Empty)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }
                               
                            }

                            // Users of the group are sorted by first name. A group with no
                            // matching users adds nothing, and a group whose users all fail the
                            // filter adds nothing either.
                            DataRow[] users = tblGuestList.Select("GuestGroupId='" + group + "'",  "FirstName ASC");
                            if (users.Length > 0)
                            {
                                // i counts the records already added for this group. It rises only
                                // when a guest is actually added, so a group's header goes to its
                                // first included guest even if earlier guests were skipped.
                                int i = 0;
                                foreach (DataRow dr in users)
                                {
                                    int USERID = Convert.ToInt32(dr["UserId"]);
                                    string fname = Convert.ToString(dr["FirstName"]);
                                    string lname = Convert.ToString((dr["LastName"]));
                                    // Each piece is parsed with Convert.ToInt32, so an input like
                                    // "4,,7" has an empty element that throws a FormatException
                                    // and ends in the failure reply. Surrounding spaces such as
                                    // "4, 7" still parse.
                                    string[] ocs = vOccIds.Split(',');
                                    if (ocs.Length > 0)
                                    {
                                        bool checka = false;
                                        // checka turns true if any selected occasion has a row for
                                        // this user whose status is 0. For example, with "4,7", a
                                        // status-1 row for 4 and no row for 7, checka stays false
                                        // and the guest is left out. Occasions with no row never
                                        // make checka true in this mode.
                                        for (int j = 0; j <= (ocs.Length - 1); j++)
                                        {
                                            int occid = Convert.ToInt32(ocs[j]);
                                            DataRow[] occusers = tblOccInvitedList.Select("OccId='" + occid + "' And UserId='" + USERID + "'");
                                            if (occusers.Length > 0)
                                            {
                                                int gstatus = 0;
                                                // If several rows match one occasion and user, only
                                                // the last row's GuestStatus counts.
                                                foreach (DataRow dr1 in occusers)
                                                {
                                                    gstatus = Convert.ToInt32(dr1["GuestStatus"]);
                                                }
                                                if (gstatus == 0)
                                                {
                                                    checka = true;
                                                }
                                            }                                            
                                        }

                                        if (checka == true)
                                        {
                                            Dictionary<string, object> OccInvite = new Dictionary<string, object>();

                                            // Only the first added record of a group carries the
                                            // real GroupId and GroupName. Later records get empty
                                            // strings, so a client rendering rows in order shows
                                            // the group once.
                                            if (i == 0)
                                            {
                                                OccInvite.Add("GroupId", Convert.ToString(group));
                                                OccInvite.Add("GroupName", Convert.ToString(grpname));
                                                i = i + 1;
                                            }
                                            else
                                            {
                                                OccInvite.Add("GroupId", "");
                                                OccInvite.Add("GroupName", "");
                                            }
                                            OccInvite.Add("UserId", Convert.ToString(dr["UserId"]));
                                            OccInvite.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                                            OccInvite.Add("CreatedName", Convert.ToString(dr["CreatedName"]));                                           
                                           
                                            
                                            // Fetched once per included guest, after the filter,
                                            // so skipped guests cost no parent lookup. A null
                                            // table aborts the whole reply through the catch
                                            // block.
                                            DataTable tblCompParentInfo = ocGuest.GetCompParentName(USERID, vEventId);
                                            if (tblCompParentInfo == null)
                                            {
                                                throw (new Exception(ocGuest.ErrorLog));
                                            }
                                            // With no parent rows the record reports ParentId "0"
                                            // and an empty ParentName. With several rows, the last
                                            // one read fills both fields.
                                            int parentid = 0;
                                            string parentname = string.Empty;
                                            foreach (DataRow dr1 in tblCompParentInfo.Rows)
                                            {
                                                parentid = Convert.ToInt32(dr1["UserId"]);
                                                parentname = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);
                                            }


                                            OccInvite.Add("ParentId", Convert.ToString(parentid));
                                            OccInvite.Add("ParentName", parentname);
                                            // list1 to list4 collect occasions for status 0, 1, 2
                                            // and no invitation row. They are emitted below as
                                            // Waiting, Attending, NonAttending and NotInvite, each
                                            // in the order the ids appear in vOccIds.
                                            List<Dictionary<string, string>> list1 = new List<Dictionary<string, string>>();
                                            List<Dictionary<string, string>> list2 = new List<Dictionary<string, string>>();
                                            List<Dictionary<string, string>> list3 = new List<Dictionary<string, string>>();
                                            List<Dictionary<string, string>> list4 = new List<Dictionary<string, string>>();

                                            for (int j = 0; j <= (ocs.Length - 1); j++)
                                            {
                                                int occid = Convert.ToInt32(ocs[j]);
                                                DataRow[] occusers = tblOccInvitedList.Select("OccId='" + occid + "' And UserId='" + USERID + "'");
                                                // The occasion name is fetched separately here,
                                                // because there is no invitation row to read OccName
                                                // from. As with group names, an empty name is fatal
                                                // only when ErrorFlag is set.
                                                if (occusers.Length == 0)
                                                {
                                                    string occname = ocGuest.GetOccName(occid);
                                                    if (occname == String.Empty)
                                                    {
                                                        if (ocGuest.ErrorFlag)
                                                        {
                                                            throw (new Exception(ocGuest.ErrorLog));
                                                        }
                                                    }
                                                    Dictionary<string, string> itemsDictionary4 = new Dictionary<string, string>();

                                                    itemsDictionary4.Add("OccId", Convert.ToString(occid));
                                                    itemsDictionary4.Add("OccName", Convert.ToString(occname));
                                                    list4.Add(itemsDictionary4);
                                                }
                                                else
                                                {
                                                    string occname = string.Empty;
                                                    int gstatus = 0;
                                                    // For invited occasions, the name and status both
                                                    // come from the last matching invitation row.
                                                    foreach (DataRow dr1 in occusers)
                                                    {
                                                        occname = Convert.ToString(dr1["OccName"]);
                                                        gstatus = Convert.ToInt32(dr1["GuestStatus"]);
                                                    }
                                                    // Only statuses 0, 1 and 2 are placed. A row with
                                                    // any other GuestStatus puts that occasion in none
                                                    // of the four lists.
                                                    if (gstatus == 0)
                                                    {
                                                        Dictionary<string, string> itemsDictionary = new Dictionary<string, string>();

                                                        itemsDictionary.Add("OccId", Convert.ToString(occid));
                                                        itemsDictionary.Add("OccName", Convert.ToString(occname));
                                                        list1.Add(itemsDictionary);
                                                    }
                                                    else if (gstatus == 1)
                                                    {
                                                        Dictionary<string, string> itemsDictionary2 = new Dictionary<string, string>();

                                                        itemsDictionary2.Add("OccId", Convert.ToString(occid));
                                                        itemsDictionary2.Add("OccName", Convert.ToString(occname));
                                                        list2.Add(itemsDictionary2);
                                                    }
                                                    else if (gstatus == 2)
                                                    {
                                                        Dictionary<string, string> itemsDictionary3 = new Dictionary<string, string>();

                                                        itemsDictionary3.Add("OccId", Convert.ToString(occid));
                                                        itemsDictionary3.Add("OccName", Convert.ToString(occname));
                                                        list3.Add(itemsDictionary3);
                                                    }
                                                }
                                            }
                                           


                                            // All four keys are always present, as possibly empty
                                            // lists, so the client can read them without checking
                                            // whether they exist.
                                            OccInvite.Add("Waiting", list1);
                                            OccInvite.Add("Attending", list2);
                                            OccInvite.Add("NonAttending", list3);
                                            OccInvite.Add("NotInvite", list4);

                                            list.Add(OccInvite);
                                        }

                                    }
                                }

                            }

                        }
                        
                    }
                    else if (vInvStatus == 2)
                    {
                        // Mode 2 repeats the group walk, header rule and record layout of mode 1.
                        // Only the test that decides which guests are kept is different.
                        foreach (DataRow row in tblgroups.Rows)
                        {
                            int group = Convert.ToInt32(row["GuestGroupId"]);
                            string grpname = ocGuest.GetGroupName(group, vEventId);
                            if (grpname == String.Empty)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }
                               
                            }

                            DataRow[] users = tblGuestList.Select("GuestGroupId='" + group + "'",  "FirstName ASC");
                            if (users.Length > 0)
                            {
                                int i = 0;
                                foreach (DataRow dr in users)
                                {
                                    int USERID = Convert.ToInt32(dr["UserId"]);
                                    string fname = Convert.ToString(dr["FirstName"]);
                                    string lname = Convert.ToString((dr["LastName"]));
                                    string[] ocs = vOccIds.Split(',');
                                    if (ocs.Length > 0)
                                    {
                                        bool checka = false;
                                        // checka turns true at the first selected occasion with no
                                        // invitation row for this user, and the loop stops there.
                                        // For example, with "4,7", a status-1 row for 4 and no row
                                        // for 7, the guest is kept. A guest with rows for every
                                        // selected occasion is left out, whatever the statuses.
                                        for (int j = 0; j <= (ocs.Length - 1); j++)
                                        {
                                            int occid = Convert.ToInt32(ocs[j]);
                                            DataRow[] occusers = tblOccInvitedList.Select("OccId='" + occid + "' And UserId='" + USERID + "'");
                                            if (occusers.Length == 0)
                                            {
                                                checka = true;
                                                break;
                                            }
                                            
                                        }
                                        if (checka == true)
                                        {
                                            Dictionary<string, object> OccInvite = new Dictionary<string, object>();

                                            // This record's layout matches mode 1. Because i moves
                                            // only on inclusion, the header lands on the first
                                            // guest missing an invitation.
                                            if (i == 0)
                                            {
                                                OccInvite.Add("GroupId", Convert.ToString(group));
                                                OccInvite.Add("GroupName", Convert.ToString(grpname));
                                                i = i + 1;
                                            }
                                            else
                                            {
                                                OccInvite.Add("GroupId", "");
                                                OccInvite.Add("GroupName", "");
                                            }
                                            OccInvite.Add("UserId", Convert.ToString(dr["UserId"]));
                                            OccInvite.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                                            OccInvite.Add("CreatedName", Convert.ToString(dr["CreatedName"]));                                            


                                            // Every record in this mode is certain to have at
                                            // least one NotInvite entry, since that is what let
                                            // the guest in.
                                            DataTable tblCompParentInfo = ocGuest.GetCompParentName(USERID, vEventId);
                                            if (tblCompParentInfo == null)
                                            {
                                                throw (new Exception(ocGuest.ErrorLog));
                                            }
                                            int parentid = 0;
                                            string parentname = string.Empty;
                                            foreach (DataRow dr1 in tblCompParentInfo.Rows)
                                            {
                                                parentid = Convert.ToInt32(dr1["UserId"]);
                                                parentname = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);
                                            }


                                            OccInvite.Add("ParentId", Convert.ToString(parentid));
                                            OccInvite.Add("ParentName", parentname);
                                            List<Dictionary<string, string>> list1 = new List<Dictionary<string, string>>();
                                            List<Dictionary<string, string>> list2 = new List<Dictionary<string, string>>();
                                            List<Dictionary<string, string>> list3 = new List<Dictionary<string, string>>();
                                            List<Dictionary<string, string>> list4 = new List<Dictionary<string, string>>();

                                            // This is the same four-way placement as in mode 1,
                                            // and statuses outside 0 to 2 are again dropped. Any
                                            // change to the placement must be made in all three
                                            // branches to keep the modes consistent.
                                            for (int j = 0; j <= (ocs.Length - 1); j++)
                                            {
                                                int occid = Convert.ToInt32(ocs[j]);
                                                DataRow[] occusers = tblOccInvitedList.Select("OccId='" + occid + "' And UserId='" + USERID + "'");
                                                if (occusers.Length == 0)
                                                {
                                                    string occname = ocGuest.GetOccName(occid);
                                                    if (occname == String.Empty)
                                                    {
                                                        if (ocGuest.ErrorFlag)
                                                        {
                                                            throw (new Exception(ocGuest.ErrorLog));
                                                        }
                                                    }
                                                    Dictionary<string, string> itemsDictionary4 = new Dictionary<string, string>();

                                                    itemsDictionary4.Add("OccId", Convert.ToString(occid));
                                                    itemsDictionary4.Add("OccName", Convert.ToString(occname));
                                                    list4.Add(itemsDictionary4);
                                                }
                                                else
                                                {
                                                    string occname = string.Empty;
                                                    int gstatus = 0;
                                                    foreach (DataRow dr1 in occusers)
                                                    {
                                                        occname = Convert.ToString(dr1["OccName"]);
                                                        gstatus = Convert.ToInt32(dr1["GuestStatus"]);
                                                    }
                                                    if (gstatus == 0)
                                                    {
                                                        Dictionary<string, string> itemsDictionary = new Dictionary<string, string>();

                                                        itemsDictionary.Add("OccId", Convert.ToString(occid));
                                                        itemsDictionary.Add("OccName", Convert.ToString(occname));
                                                        list1.Add(itemsDictionary);
                                                    }
                                                    else if (gstatus == 1)
                                                    {
                                                        Dictionary<string, string> itemsDictionary2 = new Dictionary<string, string>();

                                                        itemsDictionary2.Add("OccId", Convert.ToString(occid));
                                                        itemsDictionary2.Add("OccName", Convert.ToString(occname));
                                                        list2.Add(itemsDictionary2);
                                                    }
                                                    else if (gstatus == 2)
                                                    {
                                                        Dictionary<string, string> itemsDictionary3 = new Dictionary<string, string>();

                                                        itemsDictionary3.Add("OccId", Convert.ToString(occid));
                                                        itemsDictionary3.Add("OccName", Convert.ToString(occname));
                                                        list3.Add(itemsDictionary3);
                                                    }
                                                }
                                            }
                                           


                                            OccInvite.Add("Waiting", list1);
                                            OccInvite.Add("Attending", list2);
                                            OccInvite.Add("NonAttending", list3);
                                            OccInvite.Add("NotInvite", list4);

                                            list.Add(OccInvite);
                                        }

                                    }
                                }

                            }

                        }
                    }
                   else
                    {
                        // Any vInvStatus other than 1 or 2, including 0 and negative values, lands
                        // here. A guest is kept if they lack a row for some selected occasion, or
                        // failing that, if they have a status-0 row. The result is the union of
                        // the two other modes.
                        foreach (DataRow row in tblgroups.Rows)
                        {
                            int group = Convert.ToInt32(row["GuestGroupId"]);
                            string grpname = ocGuest.GetGroupName(group, vEventId);
                            if (grpname == String.Empty)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }
                               
                            }

                            DataRow[] users = tblGuestList.Select("GuestGroupId='" + group + "'",  "FirstName ASC");
                            if (users.Length > 0)
                            {
                                int i = 0;
                                foreach (DataRow dr in users)
                                {
                                    int USERID = Convert.ToInt32(dr["UserId"]);
                                    string fname = Convert.ToString(dr["FirstName"]);
                                    string lname = Convert.ToString((dr["LastName"]));
                                    string[] ocs = vOccIds.Split(',');
                                    if (ocs.Length > 0)
                                    {
                                        bool checka = false;
                                        // This is the mode 2 test, run first. When it succeeds,
                                        // the status-0 test below is never run for this guest.
                                        for (int j = 0; j <= (ocs.Length - 1); j++)
                                        {
                                            int occid = Convert.ToInt32(ocs[j]);
                                            DataRow[] occusers = tblOccInvitedList.Select("OccId='" + occid + "' And UserId='" + USERID + "'");
                                            if (occusers.Length == 0)
                                            {
                                                checka = true;
                                                break;
                                            }

                                        }
                                        if (checka == true)
                                        {
                                            Dictionary<string, object> OccInvite = new Dictionary<string, object>();

                                            // The header counter is shared by both inclusion paths
                                            // in this branch. The first guest kept by either test
                                            // gets the group header.
                                            if (i == 0)
                                            {
                                                OccInvite.Add("GroupId", Convert.ToString(group));
                                                OccInvite.Add("GroupName", Convert.ToString(grpname));
                                                i = i + 1;
                                            }
                                            else
                                            {
                                                OccInvite.Add("GroupId", "");
                                                OccInvite.Add("GroupName", "");
                                            }
                                            OccInvite.Add("UserId", Convert.ToString(dr["UserId"]));
                                            OccInvite.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                                            OccInvite.Add("CreatedName", Convert.ToString(dr["CreatedName"]));
                                            
                                                                                      
                                            DataTable tblCompParentInfo = ocGuest.GetCompParentName(USERID, vEventId);
                                            if (tblCompParentInfo == null)
                                            {
                                                throw (new Exception(ocGuest.ErrorLog));
                                            }
                                            int parentid = 0;
                                            string parentname = string.Empty;
                                            foreach (DataRow dr1 in tblCompParentInfo.Rows)
                                            {
                                                parentid = Convert.ToInt32(dr1["UserId"]);
                                                parentname = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);
                                            }


                                            OccInvite.Add("ParentId", Convert.ToString(parentid));
                                            OccInvite.Add("ParentName", parentname);
                                            List<Dictionary<string, string>> list1 = new List<Dictionary<string, string>>();
                                            List<Dictionary<string, string>> list2 = new List<Dictionary<string, string>>();
                                            List<Dictionary<string, string>> list3 = new List<Dictionary<string, string>>();
                                            List<Dictionary<string, string>> list4 = new List<Dictionary<string, string>>();

                                            // This record is built the same way as in the other
                                            // modes, by a second pass over the occasions.
                                            for (int j = 0; j <= (ocs.Length - 1); j++)
                                            {
                                                int occid = Convert.ToInt32(ocs[j]);
                                                DataRow[] occusers = tblOccInvitedList.Select("OccId='" + occid + "' And UserId='" + USERID + "'");
                                                if (occusers.Length == 0)
                                                {
                                                    string occname = ocGuest.GetOccName(occid);
                                                    if (occname == String.Empty)
                                                    {
                                                        if (ocGuest.ErrorFlag)
                                                        {
                                                            throw (new Exception(ocGuest.ErrorLog));
                                                        }
                                                    }
                                                    Dictionary<string, string> itemsDictionary4 = new Dictionary<string, string>();

                                                    itemsDictionary4.Add("OccId", Convert.ToString(occid));
                                                    itemsDictionary4.Add("OccName", Convert.ToString(occname));
                                                    list4.Add(itemsDictionary4);
                                                }
                                                else
                                                {
                                                    string occname = string.Empty;
                                                    int gstatus = 0;
                                                    foreach (DataRow dr1 in occusers)
                                                    {
                                                        occname = Convert.ToString(dr1["OccName"]);
                                                        gstatus = Convert.ToInt32(dr1["GuestStatus"]);
                                                    }
                                                    if (gstatus == 0)
                                                    {
                                                        Dictionary<string, string> itemsDictionary = new Dictionary<string, string>();

                                                        itemsDictionary.Add("OccId", Convert.ToString(occid));
                                                        itemsDictionary.Add("OccName", Convert.ToString(occname));
                                                        list1.Add(itemsDictionary);
                                                    }
                                                    else if (gstatus == 1)
                                                    {
                                                        Dictionary<string, string> itemsDictionary2 = new Dictionary<string, string>();

                                                        itemsDictionary2.Add("OccId", Convert.ToString(occid));
                                                        itemsDictionary2.Add("OccName", Convert.ToString(occname));
                                                        list2.Add(itemsDictionary2);
                                                    }
                                                    else if (gstatus == 2)
                                                    {
                                                        Dictionary<string, string> itemsDictionary3 = new Dictionary<string, string>();

                                                        itemsDictionary3.Add("OccId", Convert.ToString(occid));
                                                        itemsDictionary3.Add("OccName", Convert.ToString(occname));
                                                        list3.Add(itemsDictionary3);
                                                    }
                                                }
                                            }
                                           


                                            OccInvite.Add("Waiting", list1);
                                            OccInvite.Add("Attending", list2);
                                            OccInvite.Add("NonAttending", list3);
                                            OccInvite.Add("NotInvite", list4);

                                            list.Add(OccInvite);
                                        }
                                        else
                                        {
                                            // This is the second chance for guests invited to
                                            // every selected occasion, using the mode 1 rule. For
                                            // example, with "4,7", rows for 4 at status 0 and 7 at
                                            // status 2 fail the first test. Here checka1 becomes
                                            // true, and the guest gets Waiting [4] and
                                            // NonAttending [7].
                                            bool checka1 = false;
                                            for (int j = 0; j <= (ocs.Length - 1); j++)
                                            {
                                                int occid = Convert.ToInt32(ocs[j]);
                                                DataRow[] occusers = tblOccInvitedList.Select("OccId='" + occid + "' And UserId='" + USERID + "'");
                                                if (occusers.Length > 0)
                                                {
                                                    int gstatus = 0;
                                                    foreach (DataRow dr1 in occusers)
                                                    {
                                                        gstatus = Convert.ToInt32(dr1["GuestStatus"]);
                                                    }
                                                    if (gstatus == 0)
                                                    {
                                                        checka1 = true;
                                                    }
                                                }
                                            }

                                            // A guest invited to all selected occasions with no
                                            // status-0 row, for example all Attending, fails both
                                            // tests and is left out.
                                            if (checka1 == true)
                                            {
                                                Dictionary<string, object> OccInvite = new Dictionary<string, object>();

                                                if (i == 0)
                                                {
                                                    OccInvite.Add("GroupId", Convert.ToString(group));
                                                    OccInvite.Add("GroupName", Convert.ToString(grpname));
                                                    i = i + 1;
                                                }
                                                else
                                                {
                                                    OccInvite.Add("GroupId", "");
                                                    OccInvite.Add("GroupName", "");
                                                }
                                                OccInvite.Add("UserId", Convert.ToString(dr["UserId"]));
                                                OccInvite.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                                                OccInvite.Add("CreatedName", Convert.ToString(dr["CreatedName"]));

                                               

                                                // The parent lookup has the same null-means-failure
                                                // rule, run only for guests kept by this second
                                                // test.
                                                DataTable tblCompParentInfo = ocGuest.GetCompParentName(USERID, vEventId);
                                                if (tblCompParentInfo == null)
                                                {
                                                    throw (new Exception(ocGuest.ErrorLog));
                                                }
                                                int parentid = 0;
                                                string parentname = string.Empty;
                                                foreach (DataRow dr1 in tblCompParentInfo.Rows)
                                                {
                                                    parentid = Convert.ToInt32(dr1["UserId"]);
                                                    parentname = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);
                                                }


                                                OccInvite.Add("ParentId", Convert.ToString(parentid));
                                                OccInvite.Add("ParentName", parentname);
                                                List<Dictionary<string, string>> list1 = new List<Dictionary<string, string>>();
                                                List<Dictionary<string, string>> list2 = new List<Dictionary<string, string>>();
                                                List<Dictionary<string, string>> list3 = new List<Dictionary<string, string>>();
                                                List<Dictionary<string, string>> list4 = new List<Dictionary<string, string>>();

                                                // All occasions have rows on this path, so NotInvite
                                                // stays empty unless the table changed between the
                                                // two passes. The first-pass branch is kept for
                                                // symmetry with the other record builders.
                                                for (int j = 0; j <= (ocs.Length - 1); j++)
                                                {
                                                    int occid = Convert.ToInt32(ocs[j]);
                                                    DataRow[] occusers = tblOccInvitedList.Select("OccId='" + occid + "' And UserId='" + USERID + "'");
                                                    if (occusers.Length == 0)
                                                    {
                                                        string occname = ocGuest.GetOccName(occid);
                                                        if (occname == String.Empty)
                                                        {
                                                            if (ocGuest.ErrorFlag)
                                                            {
                                                                throw (new Exception(ocGuest.ErrorLog));
                                                            }
                                                        }
                                                        Dictionary<string, string> itemsDictionary4 = new Dictionary<string, string>();

                                                        itemsDictionary4.Add("OccId", Convert.ToString(occid));
                                                        itemsDictionary4.Add("OccName", Convert.ToString(occname));
                                                        list4.Add(itemsDictionary4);
                                                    }
                                                    else
                                                    {
                                                        string occname = string.Empty;
                                                        int gstatus = 0;
                                                        foreach (DataRow dr1 in occusers)
                                                        {
                                                            occname = Convert.ToString(dr1["OccName"]);
                                                            gstatus = Convert.ToInt32(dr1["GuestStatus"]);
                                                        }
                                                        if (gstatus == 0)
                                                        {
                                                            Dictionary<string, string> itemsDictionary = new Dictionary<string, string>();

                                                            itemsDictionary.Add("OccId", Convert.ToString(occid));
                                                            itemsDictionary.Add("OccName", Convert.ToString(occname));
                                                            list1.Add(itemsDictionary);
                                                        }
                                                        else if (gstatus == 1)
                                                        {
                                                            Dictionary<string, string> itemsDictionary2 = new Dictionary<string, string>();

                                                            itemsDictionary2.Add("OccId", Convert.ToString(occid));
                                                            itemsDictionary2.Add("OccName", Convert.ToString(occname));
                                                            list2.Add(itemsDictionary2);
                                                        }
                                                        else if (gstatus == 2)
                                                        {
                                                            Dictionary<string, string> itemsDictionary3 = new Dictionary<string, string>();

                                                            itemsDictionary3.Add("OccId", Convert.ToString(occid));
                                                            itemsDictionary3.Add("OccName", Convert.ToString(occname));
                                                            list3.Add(itemsDictionary3);
                                                        }
                                                    }
                                                }



                                                OccInvite.Add("Waiting", list1);
                                                OccInvite.Add("Attending", list2);
                                                OccInvite.Add("NonAttending", list3);
                                                OccInvite.Add("NotInvite", list4);

                                                // Records from both tests go into the same list in
                                                // user order within the group. The reply does not
                                                // mark which test admitted a guest.
                                                list.Add(OccInvite);
                                            }
                                        }

                                    }
                                }

                            }

                        }
                        
                    }

                    // This point is reached after any of the three modes, even when the list is
                    // empty. An event with no matching guests still returns Success "1".
                    Dictionary<string, object> Successful = new Dictionary<string, object>();
                    Successful.Add("Success", "1");
                    Successful.Add("ErrorLog", "");
                    Successful.Add("Guests", list);
                    // Both template values are sent as strings, "0" or "1" for EmailTemp and the
                    // last TempId, or "0", for EmailTempId.
                    Successful.Add("EmailTemp", Convert.ToString(etemp));
                    Successful.Add("EmailTempId", Convert.ToString(tempid));

                    return giveJson(Successful);
                }

                
            }
            catch (Exception Ex)
            {
                // Sets this object's own error state so callers can inspect it after the call. The
                // message is prefixed with the method name and the text from ocGuest.ErrorLog,
                // FormatException or any other failure.
                cErrorFlag = true;
                cErrorLog = "GetOccWiseGuestStatusGroupSearch :" + Ex.Message;
                // Logs the message with the event id appended under the "Wedding" category before
                // building the reply. The client itself only receives cErrorLog, without the event
                // id.
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId+"", "Wedding");
                // Same shape as the empty-selection reply, but ErrorLog carries the exception
                // text. Any records gathered before the failure are discarded.
                Dictionary<string, object> Failed = new Dictionary<string, object>();
                Failed.Add("Success", "0");
                Failed.Add("ErrorLog", cErrorLog);
                Failed.Add("Guests", "");
                Failed.Add("EmailTemp", "");
                Failed.Add("EmailTempId", "");
                return giveJson(Failed);
            }
           
            
        }

        #endregion

        #endregion
    }
}
