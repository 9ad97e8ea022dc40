/*
 * Builds a JSON string listing an event's guest groups. Within each group it lists the guests
 * whose per-occasion status fits one of three modes chosen by vInvStatus: status 0 on some
 * occasion (status 1 when sending reminders), status 3 or 5 on some occasion, or a missing or
 * status 0 entry for some occasion. The method first loads every table it needs from ocGuest:
 * role, group access, scheduled RSVP guests, email template, guest list, occasion statuses, couple
 * group and GetEventBrideGroom rows. It then filters these in memory with DataTable.Select. Each
 * listed guest carries parent details and a SelectFlag from the RSVP schedule, and each group
 * carries a GroupCount. A null table, or a zero id with ocGuest.ErrorFlag set, throws, and the
 * catch turns any exception into an empty string after logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Configuration;
using System.Web;
using Newtonsoft.Json;
using System.Web.UI;
using System.Data;
using System.Web.UI.WebControls;
using ErrorHandler;
using Core;
using Jayrock.Json;
using Jayrock;
using Jayrock.Json.Conversion;
using System.Net.Http;
using Google.Apis.Auth.OAuth2;
using System.Web.Script.Serialization;
using NLog;
using Event;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using System.Web.UI.HtmlControls;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// Returns JSON with Groups, EmailTemp and EmailTempId. vOccIds is a comma-separated list
        /// of occasion ids, vRSVPSchId picks the schedule whose guests get SelectFlag "1", and
        /// vFlag == 1 makes GroupCount count only those guests. vInvStatus 1 and 2 select their own
        /// modes, and any other value falls into the pending mode. On failure the result is "" and
        /// cErrorFlag and cErrorLog hold the message.
        /// </summary>
        public string GetOccGuestStatusRSVP(int vEventId, string vOccIds, int vInvStatus, int vRSVPSchId, int vLUserId, int vFlag, int vReminderFlag = 0)
        {
            try
            {
                ClearErrors();
                // The override happens before the guest query is chosen. Reminders therefore load
                // guests through GetEventUserOrderBy rather than the RSVP queries, and the mode 1
                // loop then tests for status 1 instead of 0.
                if (vReminderFlag == 1)
                {
                    vInvStatus = 1;
                }
                // A zero id is fatal only when ocGuest.ErrorFlag is set. A zero without the flag
                // lets the method go on with UsersEventsId 0, which is then passed to the role and
                // group-access lookups.
                int UsersEventsId = ocGuest.GetUserEventsIdForRole(vLUserId, vEventId);
                if (UsersEventsId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new System.Exception(ocGuest.ErrorLog);
                    }
                }

                // The role decides which query feeds mode 2: role 1 uses the host query, and any
                // other role, including 0, uses the query filtered by vLUserId.
                int UserEventRoleId = ocGuest.GetUserEventRole(UsersEventsId, vEventId);
                if (UserEventRoleId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new System.Exception(ocGuest.ErrorLog);
                    }
                }

                // The rows of this table drive the outer loop of every mode. Only groups returned
                // here appear in the output, in the order the table returns them.
                DataTable dtUserGroups = ocGuest.GetUserGroupAccess(UsersEventsId, vEventId);
                if (dtUserGroups == null)
                {
                    throw new System.Exception(ocGuest.ErrorLog);
                }
                // A guest whose UserId matches a GuestId in these rows gets SelectFlag "1" and
                // counts toward SelectedCount.
                DataTable dtRSVPSchGuests = ocGuest.GetRSVPSchGuest(vRSVPSchId, vEventId);
                if (dtRSVPSchGuests == null)
                {
                    throw new System.Exception(ocGuest.ErrorLog);
                }

                // This check runs only after the lookups above, so a lookup failure still ends in
                // an exception and an empty string rather than this message. A null vOccIds does
                // not match here; it later fails on Split, which the catch turns into "". This
                // reply is the only one that carries Success and ErrorLog keys.
                if (vOccIds == string.Empty)
                {
                    Dictionary<string, object> result = new Dictionary<string, object>();
                    result.Add("Success", "0");
                    result.Add("ErrorLog", "Please Select Occasion");
                    result.Add("GroupId", "");
                    result.Add("GroupName", "");
                    result.Add("Guests", "");
                    result.Add("Groups", "");
                    result.Add("EmailTemp", "");
                    result.Add("EmailTempId", "");
                    return giveJson(result);
                }

                int EmailTemp = 0;
                DataTable dtEmailTemplate = ocGuest.GetEmailTemplate(vEventId);
                if (dtEmailTemplate == null)
                {
                    throw new System.Exception(ocGuest.ErrorLog);
                }
                int TempId = 0;

                // If the event has template rows, EmailTemp becomes 1 and TempId takes the TempId
                // of the last row read. With no rows both stay 0 and are sent as "0".
                if (dtEmailTemplate.Rows.Count > 0)
                {
                    EmailTemp = 1;
                    foreach (DataRow dr in dtEmailTemplate.Rows)
                    {
                        TempId = Convert.ToInt32(dr["TempId"]);
                    }
                }

                // The empty table is replaced on every path below. The query depends on both the
                // possibly overridden vInvStatus and the user's role.
                DataTable dtGuestDetails = new DataTable();
                if (vInvStatus == 2)
                {
                    if (UserEventRoleId == 1)
                    {
                        dtGuestDetails = ocGuest.GetEventUserOrderBy_RSVPForHost(vEventId, 1, "");
                        if (dtGuestDetails == null)
                        {
                            throw new System.Exception(ocGuest.ErrorLog);
                        }
                    }
                    else
                    {
                        dtGuestDetails = ocGuest.GetEventUserOrderBy_RSVP(vEventId, 1, "", vLUserId);
                        if (dtGuestDetails == null)
                        {
                            throw new System.Exception(ocGuest.ErrorLog);
                        }
                    }
                }
                else // To Email Multiple/ Pending
                {
                    // Serves every vInvStatus other than 2, which covers mode 1, reminders and the
                    // pending mode.
                    dtGuestDetails = ocGuest.GetEventUserOrderBy(vEventId, 1, "");
                    if (dtGuestDetails == null)
                    {
                        throw new System.Exception(ocGuest.ErrorLog);
                    }
                }

                // Each mode looks up rows in this table by OccId and UserId. A guest with no row
                // for an occasion is skipped in modes 1 and 2 but counts as pending in the last
                // mode.
                DataTable dtGuestStatus = ocGuest.GetOccwiseGuest(vEventId, vOccIds);
                if (dtGuestStatus == null)
                {
                    throw new System.Exception(ocGuest.ErrorLog);
                }

                // A zero without ErrorFlag is accepted. The couple check below then applies only
                // to a group whose GroupId is also 0.
                int CoupleGroupId = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");
                if (CoupleGroupId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new System.Exception(ocGuest.ErrorLog);
                    }
                }

                // Users in these rows are dropped from every group's guest list, and they also
                // decide whether the couple group is shown at all.
                DataTable dtBrideGroom = ocGuest.GetEventBrideGroom(vEventId);
                if (dtBrideGroom == null)
                {
                    throw new System.Exception(ocGuest.ErrorLog);
                }
                // Groups becomes the "Groups" array of the reply; each entry holds one group's id,
                // name, count and guest list.
                List<Dictionary<string, object>> Groups = new List<Dictionary<string, object>>();
                List<Dictionary<string, object>> GuestsList = new List<Dictionary<string, object>>();


                // Mode 1 lists a guest if, for at least one selected occasion, the last status row
                // read is 0, or 1 when vReminderFlag is 1. A guest with no status row for any
                // selected occasion is not listed here, unlike in the pending mode.
                if (vInvStatus == 1) // Not invitted Guest
                {
                    foreach (DataRow drUserGroup in dtUserGroups.Rows)
                    {
                        List<Dictionary<string, object>> Guests = new List<Dictionary<string, object>>();
                        int GuestGroupId = Convert.ToInt32(drUserGroup["GroupId"]);
                        string GuestGroupName = Convert.ToString(drUserGroup["GroupName"]);
                        // Sorting by UserId ASC fixes the guest order within a group. It also
                        // decides which guest the couple check below examines last.
                        DataRow[] foundGroup = dtGuestDetails.Select("GuestGroupId='" + GuestGroupId + "'", "UserId ASC");
                        bool FoundBrdGrm = false;
                        // FoundBrdGrm is overwritten for each guest of the couple group, so only
                        // the guest with the highest UserId decides. If that guest appears in
                        // dtBrideGroom the whole group is left out; otherwise the group is shown
                        // with its remaining guests. Example: guests 10 and 12 with only 12 in
                        // dtBrideGroom hides the group, while only 10 in it shows the group. An
                        // empty couple group is shown.
                        if (GuestGroupId == CoupleGroupId)
                        {
                            foreach (DataRow drs in foundGroup)
                            {
                                int GuestId = Convert.ToInt32(drs["UserId"]);

                                DataRow[] foundBrdGrm = dtBrideGroom.Select("UserId='" + GuestId + "'");
                                if (foundBrdGrm.Length > 0)
                                {
                                    FoundBrdGrm = true;
                                }
                                else
                                {
                                    FoundBrdGrm = false;
                                }
                            }
                        }
                        if (FoundBrdGrm == false)
                        {
                            Dictionary<string, object> Group = new Dictionary<string, object>();
                            Group.Add("GroupId", Convert.ToString(GuestGroupId));
                            Group.Add("GroupName", GuestGroupName);
                            // GroupCount counts guests added to this group, and SelectedCount
                            // counts those among them already on the RSVP schedule.
                            int GroupCount = 0;
                            int SelectedCount = 0;
                            Dictionary<string, object> GuestDetails = new Dictionary<string, object>();
                            // A group with no rows in the guest table skips the loop and is still
                            // added below with count "0" and an empty Guests list.
                            if (foundGroup.Length != 0)
                            {
                                foreach (DataRow drArray in foundGroup)
                                {
                                    int Guestuid = Convert.ToInt32(drArray["UserId"]);
                                    string MailLUserName = Convert.ToString(drArray["FirstName"]);
                                    string LUserLName = Convert.ToString(drArray["LastName"]);
                                    string GuestType = Convert.ToString(drArray["GuestType"]);

                                    // Guests returned by GetEventBrideGroom are not listed in any
                                    // group, not just the couple group.
                                    DataRow[] foundGuest = dtBrideGroom.Select("UserId='" + Guestuid + "'");
                                    if (foundGuest.Length == 0)
                                    {

                                        // The occasion list is split again for each guest. An
                                        // empty element, as in "4,,7", makes Convert.ToInt32
                                        // throw, and the whole call returns "".
                                        string[] Occ = vOccIds.Split(',');
                                        if (Occ.Length != 0)
                                        {
                                            bool InsertGuest = false;
                                            for (int i = 0; i <= Occ.Length - 1; i++)
                                            {
                                                int Occid = Convert.ToInt32(Occ[i]);

                                                DataRow[] foundGuestStatus = dtGuestStatus.Select("OccId='" + Occid + "' And UserId='" + Guestuid + "'");
                                                if (foundGuestStatus.Length != 0)
                                                {
                                                    int Status = 0;
                                                    // When several rows match one occasion and user, the
                                                    // status of the last one wins.
                                                    foreach (DataRow dr in foundGuestStatus)
                                                    {
                                                        Status = Convert.ToInt32(dr["GuestStatus"]);
                                                    }
                                                    // Example with vOccIds "4,7", status 1 on occasion 4
                                                    // and status 0 on occasion 7: a reminder lists the
                                                    // guest through occasion 4, and a normal request
                                                    // lists the guest through occasion 7. The loop does
                                                    // not break, and later occasions can only set
                                                    // InsertGuest, never clear it.
                                                    if (vReminderFlag == 1)
                                                    {
                                                        if (Status == 1) // send reminder to Pending Guest
                                                        {
                                                            InsertGuest = true;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (Status == 0)
                                                        {
                                                            InsertGuest = true;
                                                        }
                                                    }
                                                }
                                            }
                                            // A new dictionary is created for each listed guest,
                                            // so every entry in Guests is separate and gets its
                                            // keys added exactly once.
                                            if (InsertGuest == true)
                                            {
                                                GroupCount = GroupCount + 1;
                                                GuestDetails = new Dictionary<string, object>();
                                                GuestDetails.Add("GroupId", Convert.ToString(GuestGroupId));
                                                GuestDetails.Add("GroupName", GuestGroupName);
                                                GuestDetails.Add("UserId", Convert.ToString(drArray["UserId"]));
                                                GuestDetails.Add("UserName", Convert.ToString(drArray["FirstName"]) + " " + Convert.ToString(drArray["LastName"]));
                                                GuestDetails.Add("CreatedName", Convert.ToString(drArray["CreatedName"]));

                                                // This lookup runs once per listed guest, and a null
                                                // table aborts the whole call.
                                                DataTable dtGetCompParentName = ocGuest.GetCompParentName(Guestuid, vEventId);
                                                if (dtGetCompParentName == null)
                                                {
                                                    throw new System.Exception(ocGuest.ErrorLog);
                                                }

                                                // ParentId and ParentName take the last row
                                                // returned. With no row they stay 0 and empty and
                                                // are sent as "0" and "".
                                                int ParentId = 0;
                                                string ParentName = string.Empty;
                                                foreach (DataRow drp in dtGetCompParentName.Rows)
                                                {
                                                    ParentId = Convert.ToInt32(drp["UserId"]);
                                                    ParentName = Convert.ToString(drp["FirstName"]) + " " + Convert.ToString(drp["LastName"]);
                                                }

                                                GuestDetails.Add("ParentId", Convert.ToString(ParentId));
                                                GuestDetails.Add("ParentName", ParentName);

                                                // SelectFlag is sent as the string "1" or "0", like
                                                // every other value in the guest dictionary.
                                                DataRow[] foundRSVPSchGuest = dtRSVPSchGuests.Select("GuestId='" + Guestuid + "'");
                                                if (foundRSVPSchGuest.Length != 0)
                                                {
                                                    SelectedCount = SelectedCount + 1;
                                                    GuestDetails.Add("SelectFlag", "1");
                                                }
                                                else
                                                {
                                                    GuestDetails.Add("SelectFlag", "0");
                                                }
                                                Guests.Add(GuestDetails);
                                                GuestsList.Add(GuestDetails);
                                            }
                                        }
                                    }
                                }
                            }
                            // Example: a group with 5 listed guests, 2 of them on the schedule,
                            // gets GroupCount "2" when vFlag is 1 and "5" otherwise. The Guests
                            // list holds all 5 either way.
                            if (vFlag == 1)
                            {
                                // For RSVP Schedule
                                GroupCount = SelectedCount;
                            }
                            // Groups whose filtering left no guests are still added, with
                            // GroupCount "0".
                            Group.Add("GroupCount", Convert.ToString(GroupCount));
                            Group.Add("Guests", Guests);
                            Groups.Add(Group);
                        }
                    }
                }
                else if (vInvStatus == 2) // Confirmed Guests
                {
                    // Mode 2 lists guests with status 3 or 5 for at least one selected occasion.
                    // The group loop, couple check, exclusion of dtBrideGroom users and guest
                    // fields follow mode 1.
                    foreach (DataRow drUserGroup in dtUserGroups.Rows)
                    {
                        List<Dictionary<string, object>> Guests = new List<Dictionary<string, object>>();
                        int GuestGroupId = Convert.ToInt32(drUserGroup["GroupId"]);
                        string GuestGroupName = Convert.ToString(drUserGroup["GroupName"]);
                        DataRow[] foundGroup = dtGuestDetails.Select("GuestGroupId='" + GuestGroupId + "'", "UserId ASC");
                        bool FoundBrdGrm = false;
                        if (GuestGroupId == CoupleGroupId)
                        {
                            foreach (DataRow drs in foundGroup)
                            {
                                int GuestId = Convert.ToInt32(drs["UserId"]);

                                DataRow[] foundBrdGrm = dtBrideGroom.Select("UserId='" + GuestId + "'");
                                if (foundBrdGrm.Length > 0)
                                {
                                    FoundBrdGrm = true;
                                }
                                else
                                {
                                    FoundBrdGrm = false;
                                }
                            }
                        }
                        if (FoundBrdGrm == false)
                        {
                            Dictionary<string, object> Group = new Dictionary<string, object>();
                            Group.Add("GroupId", Convert.ToString(GuestGroupId));
                            Group.Add("GroupName", GuestGroupName);
                            Dictionary<string, object> GuestDetails = new Dictionary<string, object>();
                            int GroupCount = 0;
                            int SelectedCount = 0;
                            if (foundGroup.Length != 0)
                            {
                                foreach (DataRow drArray in foundGroup)
                                {
                                    int Guestuid = Convert.ToInt32(drArray["UserId"]);
                                    string MailLUserName = Convert.ToString(drArray["FirstName"]);
                                    string LUserLName = Convert.ToString(drArray["LastName"]);
                                    string GuestType = Convert.ToString(drArray["GuestType"]);

                                    DataRow[] foundGuest = dtBrideGroom.Select("UserId='" + Guestuid + "'");
                                    if (foundGuest.Length == 0)
                                    {

                                        string[] Occ = vOccIds.Split(',');
                                        if (Occ.Length != 0)
                                        {
                                            bool InsertGuest = false;
                                            for (int i = 0; i <= Occ.Length - 1; i++)
                                            {
                                                int Occid = Convert.ToInt32(Occ[i]);
                                                // The status condition is part of the filter, so one
                                                // matching row is enough. Example: vOccIds "4,7"
                                                // with status 2 on occasion 4 and 5 on occasion 7
                                                // lists the guest through occasion 7.
                                                DataRow[] foundGuestStatus = dtGuestStatus.Select("OccId='" + Occid + "' And UserId='" + Guestuid + "' AND GuestStatus in(3,5) ");
                                                if (foundGuestStatus.Length != 0)
                                                {
                                                    InsertGuest = true;
                                                    // Stopping at the first match does not change the
                                                    // outcome; it only skips the remaining occasion
                                                    // lookups.
                                                    break;
                                                }
                                            }
                                            if (InsertGuest == true)
                                            {
                                                GroupCount = GroupCount + 1;

                                                GuestDetails = new Dictionary<string, object>();
                                                GuestDetails.Add("GroupId", Convert.ToString(GuestGroupId));
                                                GuestDetails.Add("GroupName", GuestGroupName);
                                                GuestDetails.Add("UserId", Convert.ToString(drArray["UserId"]));
                                                GuestDetails.Add("UserName", Convert.ToString(drArray["FirstName"]) + " " + Convert.ToString(drArray["LastName"]));
                                                GuestDetails.Add("CreatedName", Convert.ToString(drArray["CreatedName"]));

                                                DataTable dtGetCompParentName = ocGuest.GetCompParentName(Guestuid, vEventId);
                                                if (dtGetCompParentName == null)
                                                {
                                                    throw new System.Exception(ocGuest.ErrorLog);
                                                }

                                                int ParentId = 0;
                                                string ParentName = string.Empty;
                                                foreach (DataRow drp in dtGetCompParentName.Rows)
                                                {
                                                    ParentId = Convert.ToInt32(drp["UserId"]);
                                                    ParentName = Convert.ToString(drp["FirstName"]) + " " + Convert.ToString(drp["LastName"]);
                                                }

                                                GuestDetails.Add("ParentId", Convert.ToString(ParentId));
                                                GuestDetails.Add("ParentName", ParentName);

                                                // A match against the chosen schedule marks the
                                                // guest "1" and raises SelectedCount, which feeds
                                                // GroupCount when vFlag is 1.
                                                DataRow[] foundRSVPSchGuest = dtRSVPSchGuests.Select("GuestId='" + Guestuid + "'");
                                                if (foundRSVPSchGuest.Length != 0)
                                                {
                                                    SelectedCount = SelectedCount + 1;
                                                    GuestDetails.Add("SelectFlag", "1");
                                                }
                                                else
                                                {
                                                    GuestDetails.Add("SelectFlag", "0");
                                                }
                                                Guests.Add(GuestDetails);
                                                GuestsList.Add(GuestDetails);
                                            }
                                        }
                                    }
                                }
                            }

                            // As in mode 1, the count switches to scheduled guests only, while the
                            // Guests list stays complete.
                            if (vFlag == 1)
                            {
                                // For RSVP Schedule
                                GroupCount = SelectedCount;
                            }
                            Group.Add("GroupCount", Convert.ToString(GroupCount));
                            Group.Add("Guests", Guests);
                            Groups.Add(Group);
                        }
                    }
                }
                else // Multiple Guests/Pending Guest
                {
                    // The pending mode covers any vInvStatus other than 1 or 2. It lists a guest
                    // if some selected occasion has no status row at all, or, failing that, if the
                    // last row for some occasion has status 0.
                    foreach (DataRow drUserGroup in dtUserGroups.Rows)
                    {
                        List<Dictionary<string, object>> Guests = new List<Dictionary<string, object>>();
                        int GuestGroupId = Convert.ToInt32(drUserGroup["GroupId"]);
                        string GuestGroupName = Convert.ToString(drUserGroup["GroupName"]);
                        DataRow[] foundGroup = dtGuestDetails.Select("GuestGroupId='" + GuestGroupId + "'", "UserId ASC");

                        // Here the group dictionary is built before the couple check, but it is
                        // added to Groups only when that check passes.
                        Dictionary<string, object> Group = new Dictionary<string, object>();
                        Group.Add("GroupId", Convert.ToString(GuestGroupId));
                        Group.Add("GroupName", GuestGroupName);
                        bool FoundBrdGrm = false;
                        if (GuestGroupId == CoupleGroupId)
                        {
                            foreach (DataRow drs in foundGroup)
                            {
                                int GuestId = Convert.ToInt32(drs["UserId"]);

                                DataRow[] foundBrdGrm = dtBrideGroom.Select("UserId='" + GuestId + "'");
                                if (foundBrdGrm.Length > 0)
                                {
                                    FoundBrdGrm = true;
                                }
                                else
                                {
                                    FoundBrdGrm = false;
                                }
                            }
                        }
                        if (FoundBrdGrm == false)
                        {
                            int GroupCount = 0;
                            int SelectedCount = 0;
                            Dictionary<string, object> GuestDetails = new Dictionary<string, object>();
                            if (foundGroup.Length != 0)
                            {
                                foreach (DataRow drArray in foundGroup)
                                {
                                    int Guestuid = Convert.ToInt32(drArray["UserId"]);
                                    string MailLUserName = Convert.ToString(drArray["FirstName"]);
                                    string LUserLName = Convert.ToString(drArray["LastName"]);
                                    string GuestType = Convert.ToString(drArray["GuestType"]);


                                    DataRow[] foundGuest = dtBrideGroom.Select("UserId='" + Guestuid + "'");
                                    if (foundGuest.Length == 0)
                                    {

                                        string[] Occ = vOccIds.Split(',');
                                        if (Occ.Length != 0)
                                        {
                                            bool InsertGuest = false;
                                            for (int i = 0; i <= Occ.Length - 1; i++)
                                            {
                                                int Occid = Convert.ToInt32(Occ[i]);

                                                // A missing row is enough on its own. Example:
                                                // vOccIds "4,7" with a row only for occasion 4 lists
                                                // the guest at occasion 7 without reading any
                                                // status.
                                                DataRow[] foundGuestStatus = dtGuestStatus.Select("OccId='" + Occid + "' And UserId='" + Guestuid + "'");

                                                if (foundGuestStatus.Length == 0)
                                                {
                                                    InsertGuest = true;
                                                    break;
                                                }
                                            }

                                            if (InsertGuest == true)
                                            {
                                                GroupCount = GroupCount + 1;

                                                GuestDetails = new Dictionary<string, object>();
                                                GuestDetails.Add("GroupId", Convert.ToString(GuestGroupId));
                                                GuestDetails.Add("GroupName", GuestGroupName);
                                                GuestDetails.Add("UserId", Convert.ToString(drArray["UserId"]));
                                                GuestDetails.Add("UserName", Convert.ToString(drArray["FirstName"]) + " " + Convert.ToString(drArray["LastName"]));
                                                GuestDetails.Add("CreatedName", Convert.ToString(drArray["CreatedName"]));

                                                DataTable dtGetCompParentName = ocGuest.GetCompParentName(Guestuid, vEventId);
                                                if (dtGetCompParentName == null)
                                                {
                                                    throw new System.Exception(ocGuest.ErrorLog);
                                                }

                                                int ParentId = 0;
                                                string ParentName = string.Empty;
                                                foreach (DataRow drp in dtGetCompParentName.Rows)
                                                {
                                                    ParentId = Convert.ToInt32(drp["UserId"]);
                                                    ParentName = Convert.ToString(drp["FirstName"]) + " " + Convert.ToString(drp["LastName"]);
                                                }

                                                GuestDetails.Add("ParentId", Convert.ToString(ParentId));
                                                GuestDetails.Add("ParentName", ParentName);

                                                DataRow[] foundRSVPSchGuest = dtRSVPSchGuests.Select("GuestId='" + Guestuid + "'");
                                                if (foundRSVPSchGuest.Length != 0)
                                                {
                                                    SelectedCount = SelectedCount + 1;
                                                    GuestDetails.Add("SelectFlag", "1");
                                                }
                                                else
                                                {
                                                    GuestDetails.Add("SelectFlag", "0");
                                                }
                                                Guests.Add(GuestDetails);
                                                GuestsList.Add(GuestDetails);
                                            }
                                            else
                                            {
                                                // This branch is reached only when every selected
                                                // occasion has a status row for the guest; it then
                                                // looks for status 0 in any of them. Example:
                                                // statuses 2 and 0 list the guest, while statuses 2
                                                // and 3 leave the guest out.
                                                bool FoundPending = false;
                                                for (int i = 0; i <= Occ.Length - 1; i++)
                                                {
                                                    int Occid = Convert.ToInt32(Occ[i]);
                                                    DataRow[] foundGuestStatus = dtGuestStatus.Select("OccId='" + Occid + "' And UserId='" + Guestuid + "'");
                                                    if (foundGuestStatus.Length != 0)
                                                    {
                                                        int Status = 0;
                                                        foreach (DataRow dr in foundGuestStatus)
                                                        {
                                                            Status = Convert.ToInt32(dr["GuestStatus"]);
                                                        }

                                                        if (Status == 0)
                                                        {
                                                            FoundPending = true;
                                                        }
                                                    }
                                                }

                                                // The entry built here has the same keys as the one
                                                // above, so both pending paths give the same guest
                                                // shape.
                                                if (FoundPending == true)
                                                {
                                                    GroupCount = GroupCount + 1;

                                                    GuestDetails = new Dictionary<string, object>();
                                                    GuestDetails.Add("GroupId", Convert.ToString(GuestGroupId));
                                                    GuestDetails.Add("GroupName", GuestGroupName);
                                                    GuestDetails.Add("UserId", Convert.ToString(drArray["UserId"]));
                                                    GuestDetails.Add("UserName", Convert.ToString(drArray["FirstName"]) + " " + Convert.ToString(drArray["LastName"]));
                                                    GuestDetails.Add("CreatedName", Convert.ToString(drArray["CreatedName"]));

                                                    DataTable dtGetCompParentName = ocGuest.GetCompParentName(Guestuid, vEventId);
                                                    if (dtGetCompParentName == null)
                                                    {
                                                        throw new System.Exception(ocGuest.ErrorLog);
                                                    }

                                                    int ParentId = 0;
                                                    string ParentName = string.Empty;
                                                    foreach (DataRow drp in dtGetCompParentName.Rows)
                                                    {
                                                        ParentId = Convert.ToInt32(drp["UserId"]);
                                                        ParentName = Convert.ToString(drp["FirstName"]) + " " + Convert.ToString(drp["LastName"]);
                                                    }

                                                    GuestDetails.Add("ParentId", Convert.ToString(ParentId));
                                                    GuestDetails.Add("ParentName", ParentName);

                                                    DataRow[] foundRSVPSchGuest = dtRSVPSchGuests.Select("GuestId='" + Guestuid + "'");
                                                    if (foundRSVPSchGuest.Length != 0)
                                                    {
                                                        SelectedCount = SelectedCount + 1;
                                                        GuestDetails.Add("SelectFlag", "1");
                                                    }
                                                    else
                                                    {
                                                        GuestDetails.Add("SelectFlag", "0");
                                                    }
                                                    Guests.Add(GuestDetails);
                                                    GuestsList.Add(GuestDetails);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // As in the other modes, vFlag 1 replaces the count with the number of
                            // guests already on the schedule.
                            if (vFlag == 1)
                            {
                                // For RSVP Schedule
                                GroupCount = SelectedCount;
                            }
                            Group.Add("GroupCount", Convert.ToString(GroupCount));
                            Group.Add("Guests", Guests);
                            Groups.Add(Group);
                        }
                    }
                }



                // The success reply has only Groups, EmailTemp and EmailTempId. It has no Success
                // key, unlike the missing-occasion reply, which sends Success "0".
                Dictionary<string, object> Result = new Dictionary<string, object>();
                Result.Add("Groups", Groups);
                Result.Add("EmailTemp", Convert.ToString(EmailTemp));
                Result.Add("EmailTempId", Convert.ToString(TempId));
                return giveJson(Result);
            }
            catch (Exception ex)
            {
                // Any exception ends here, including a bad occasion id or an ocGuest failure
                // thrown above. The message is stored with the method name and logged with the
                // event id, and the caller gets an empty string instead of JSON.
                cErrorFlag = true;
                cErrorLog = "GetOccGuestStatusRSVP :" + ex.Message; objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return "";
            }
        }
    }
}
