/*
 * Builds JSON replies for a guest list screen and imports a batch of contacts as event guests.
 * GetOccWiseGuestStatusRSVP reads the caller's role, visible groups, RSVP schedule guests, the
 * event's guests and their per-occasion rows through ocGuest. It then filters each group's guests
 * by the chosen occasions and status mode and returns a grouped list plus a flat list.
 * ImportContactUser parses a JSON array of contacts, normalises each phone number into a country
 * part and a local part, and hands each contact to AddGuestDetails. Both methods call ClearErrors
 * first and turn any exception into a failure payload through giveJson.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Data;
using ErrorHandler;
using Event;
using System.Web;
using System.Text.RegularExpressions;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using System.Data.SqlClient;
using System.Web.Script.Serialization;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// Returns a JSON string whose "Groups" holds one entry per visible group (with GroupCount
        /// and its Guests) and whose "Guests" is the same guest dictionaries as one flat list.
        /// vInvStatus picks the filter: 1 tests occasion status, 2 tests for statuses 5 or 3, and
        /// any other value lists guests missing from an occasion or at status 0. vOccIds is a
        /// comma-separated list of occasion ids such as "3,7".
        /// </summary>
        public string GetOccWiseGuestStatusRSVP(int vEventId, string vOccIds, int vInvStatus, int vRSVPSchId, int vLUserId, int vReminderFlag = 0)
        {

            try
            {
                // Resets cErrorFlag and cErrorLog so that a failure from an earlier call does not
                // leak into this one.
                ClearErrors();

                // A reminder request always runs the vInvStatus 1 branch, whatever status was
                // passed in; that branch then matches status 1 instead of 0.
                if (vReminderFlag == 1)
                {
                    vInvStatus = 1;
                }

                // A result of 0 is only fatal when ocGuest also raised its error flag; otherwise 0
                // flows on as a plain value, and a role of 0 takes the non-host path when
                // vInvStatus is 2.
                int vLUserEventsId = ocGuest.GetUserEventsIdForRole(vLUserId, vEventId);
                if (vLUserEventsId == 0) { if (ocGuest.ErrorFlag) { throw new Exception(ocGuest.ErrorLog); } }

                Int32 vLUserRoleId = ocGuest.GetUserEventRole(vLUserEventsId, vEventId);
                if (vLUserRoleId == 0) { if (ocGuest.ErrorFlag) { throw new Exception(ocGuest.ErrorLog); } }

                // The rows of this table decide which groups appear in the output and in what
                // order; a group missing here is never listed, even if it has guests.
                DataTable dtUserGroup = ocGuest.GetUserGroupAccess(vLUserEventsId, vEventId);
                if (dtUserGroup == null) { throw new Exception(ocGuest.ErrorLog); }

                // Only used later to set each guest's SelectFlag: a guest whose id appears in
                // GuestId of this table gets "1".
                DataTable dtRSVPSchGuest = ocGuest.GetRSVPSchGuest(vRSVPSchId, vEventId);
                if (dtRSVPSchGuest == null) { throw new Exception(ocGuest.ErrorLog); }

                // This check runs only after the role, group and schedule queries, so a database
                // failure there is reported ahead of the missing-occasion message. The reply keeps
                // the same keys as the success payload, with empty values.
                if (vOccIds == string.Empty)
                {
                    Dictionary<string, object> GroupsErr = new Dictionary<string, object>();
                    GroupsErr.Add("Success", "0");
                    GroupsErr.Add("ErrorLog", "Please Select Occasion");
                    GroupsErr.Add("GroupId", "");
                    GroupsErr.Add("GroupName", "");
                    GroupsErr.Add("Guests", "");
                    GroupsErr.Add("Groups", "");
                    GroupsErr.Add("EmailTemp", "");
                    GroupsErr.Add("EmailTempId", "");
                    return giveJson(GroupsErr);
                }

                Int32 vEmailTempFlag = 0;
                // When several template rows come back, the loop leaves vTempId at the last row's
                // TempId; with no rows both EmailTemp and EmailTempId are reported as "0".
                DataTable dtEmailTemp = ocGuest.GetEmailTemplate(vEventId);
                if (dtEmailTemp == null) { throw new Exception(ocGuest.ErrorLog); }
                Int32 vTempId = 0;
                if (dtEmailTemp.Rows.Count > 0)
                {
                    vEmailTempFlag = 1;
                    foreach (DataRow dr in dtEmailTemp.Rows)
                    {
                        vTempId = Convert.ToInt32(dr["TempId"]);
                    }
                }


                // The guest source depends on the mode: vInvStatus 2 with role id 1 reads
                // GetEventUserOrderBy_RSVPForHost, vInvStatus 2 with any other role passes
                // vLUserId to GetEventUserOrderBy_RSVP, and every other mode reads
                // GetEventUserOrderBy.
                DataTable dtTotalGuest = new DataTable();
                if (vInvStatus == 2)
                {
                    if (vLUserRoleId == 1)
                    {
                        dtTotalGuest = ocGuest.GetEventUserOrderBy_RSVPForHost(vEventId, 1, "");
                        if (dtTotalGuest == null) { throw new Exception(ocGuest.ErrorLog); }
                    }
                    else
                    {
                        dtTotalGuest = ocGuest.GetEventUserOrderBy_RSVP(vEventId, 1, "", vLUserId);
                        if (dtTotalGuest == null) { throw new Exception(ocGuest.ErrorLog); }
                    }

                }
                else
                {
                    dtTotalGuest = ocGuest.GetEventUserOrderBy(vEventId, 1, "");
                    if (dtTotalGuest == null) { throw new Exception(ocGuest.ErrorLog); }
                }
                // Holds the per-occasion rows (OccId, UserId, GuestStatus) for the requested
                // occasions; every filter below queries this table in memory.
                DataTable dtOccGuest = ocGuest.GetOccwiseGuest(vEventId, vOccIds);
                if (dtOccGuest == null) { throw new Exception(ocGuest.ErrorLog); }

                // A missing Couple group yields 0 without an error, and then no visible group can
                // match it, so the Couple check below is skipped.
                int vGroupIdCouple = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");
                if (vGroupIdCouple == 0) { if (ocGuest.ErrorFlag) { throw new Exception(ocGuest.ErrorLog); } }


                // Users listed here are left out of every group's guest list, because each guest
                // is looked up in this table before any occasion test.
                DataTable dtBrideGroom = ocGuest.GetEventBrideGroom(vEventId);
                if (dtBrideGroom == null) { throw new Exception(ocGuest.ErrorLog); }

                // Groups gets one dictionary per listed group; Guest collects the same guest
                // dictionaries across all groups and becomes the top-level "Guests" value.
                List<Dictionary<string, object>> Groups = new List<Dictionary<string, object>>();

                List<Dictionary<string, object>> Guest = new List<Dictionary<string, object>>();
                // Status mode: a guest is listed when, for at least one requested occasion, the
                // status read from their occasion row equals 0 (or 1 when vReminderFlag is 1).
                if (vInvStatus == 1)
                {
                    foreach (DataRow drGroup in dtUserGroup.Rows)
                    {
                        List<Dictionary<string, object>> Guests = new List<Dictionary<string, object>>();
                        Int32 vGroupId = Convert.ToInt32(drGroup["GroupId"]);
                        string vGroupName = Convert.ToString(drGroup["GroupName"]);
                        // DataTable.Select builds its filter by string concatenation; GroupId 12
                        // gives "GuestGroupId='12'", and the rows come back ordered by UserId
                        // ascending.
                        DataRow[] drGuestUser = dtTotalGuest.Select("GuestGroupId='" + vGroupId + "'", "UserId ASC");
                        Boolean vCoupleFlag = false;
                        // Only for the Couple group, each guest is looked up in the bride/groom
                        // table; the flag is reassigned on every row, and when it ends true the
                        // group gets no entry in Groups at all.
                        if (vGroupId == vGroupIdCouple)
                        {
                            foreach (DataRow dr in drGuestUser)
                            {
                                int vGstUserId = Convert.ToInt32(dr["UserId"]);
                                DataRow[] drCoupleFlag = dtBrideGroom.Select("UserId='" + vGstUserId + "'");
                                if (drCoupleFlag.Length > 0) { vCoupleFlag = true; }
                                else { vCoupleFlag = false; }
                            }
                        }
                        if (vCoupleFlag == false)
                        {
                            Dictionary<string, object> Group = new Dictionary<string, object>();
                            Group.Add("GroupId", Convert.ToString(vGroupId));
                            Group.Add("GroupName", vGroupName);

                            Int32 vGuestCount = 0;
                            Dictionary<string, object> Guest1 = new Dictionary<string, object>();


                            // A group with no matching rows still gets an entry with GroupCount
                            // "0" and an empty Guests list.
                            if (drGuestUser.Length > 0)
                            {
                                foreach (DataRow dr in drGuestUser)
                                {
                                    Int32 UserId = Convert.ToInt32(dr["UserId"]);
                                    string vFirstName = Convert.ToString(dr["FirstName"]);
                                    string vLastName = Convert.ToString(dr["LastName"]);
                                    string vGuestType = Convert.ToString(dr["GuestType"]);

                                    DataRow[] drGuestCount = dtBrideGroom.Select("UserId='" + UserId + "'");
                                    if (drGuestCount.Length == 0)
                                    {
                                        // vOccIds "3,7" splits into "3" and "7"; a piece that is
                                        // not a number makes Convert.ToInt32 throw, and the catch
                                        // block turns that into a failure reply.
                                        string[] vOccIdList1 = vOccIds.Split(',');
                                        if (vOccIdList1.Length > 0)
                                        {
                                            Boolean vFlag = false;
                                            for (int i = 0; i <= vOccIdList1.Length - 1; i++)
                                            {
                                                Int32 vOccId = Convert.ToInt32(vOccIdList1[i]);
                                                DataRow[] drOccGuest = dtOccGuest.Select("OccId='" + vOccId + "' And UserId='" + UserId + "'");
                                                if (drOccGuest.Length > 0)
                                                {
                                                    Int32 vGuestStatus = 0;
                                                    // If an occasion has several rows for the same
                                                    // guest, only the GuestStatus of the last row is
                                                    // compared.
                                                    foreach (DataRow drInv in drOccGuest)
                                                    {
                                                        vGuestStatus = Convert.ToInt32(drInv["GuestStatus"]);
                                                    }
                                                    // vFlag is never reset inside the loop, so one
                                                    // matching occasion is enough: with occasions 3 and
                                                    // 7 and statuses 2 and 0, the guest is listed.
                                                    if (vReminderFlag == 1)
                                                    {
                                                        if (vGuestStatus == 1)
                                                        {
                                                            vFlag = true;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (vGuestStatus == 0)
                                                        {
                                                            vFlag = true;
                                                        }
                                                    }

                                                }
                                            }
                                            if (vFlag == true)
                                            {
                                                vGuestCount += 1;
                                                // The same dictionary instance is added to the
                                                // group's Guests and to the flat Guest list, so a
                                                // later change to one shows in both.
                                                Guest1 = new Dictionary<string, object>();
                                                Guest1.Add("GroupId", Convert.ToString(vGroupId));
                                                Guest1.Add("GroupName", vGroupName);
                                                Guest1.Add("UserId", Convert.ToString(dr["UserId"]));
                                                Guest1.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                                                Guest1.Add("CreatedName", Convert.ToString(dr["CreatedName"]));

                                                // A database call is made for each listed guest.
                                                // When several parent rows come back, the last one
                                                // wins; with none, ParentId is "0" and ParentName is
                                                // empty.
                                                DataTable dtParent = ocGuest.GetCompParentName(UserId, vEventId);
                                                if (dtParent == null) { throw new Exception(ocGuest.ErrorLog); }
                                                Int32 vParentId = 0;
                                                String vParentName = string.Empty;
                                                foreach (DataRow dr1 in dtParent.Rows)
                                                {
                                                    vParentId = Convert.ToInt32(dr1["UserId"]);
                                                    vParentName = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);

                                                }
                                                Guest1.Add("ParentId", Convert.ToString(vParentId));
                                                Guest1.Add("ParentName", vParentName);

                                                // SelectFlag marks guests already present in the
                                                // RSVP schedule given by vRSVPSchId.
                                                DataRow[] drRSVPGuest = dtRSVPSchGuest.Select("GuestId='" + UserId + "'");
                                                if (drRSVPGuest.Length > 0)
                                                {
                                                    Guest1.Add("SelectFlag", "1");
                                                }
                                                else { Guest1.Add("SelectFlag", "0"); }
                                                Guests.Add(Guest1);
                                                Guest.Add(Guest1);
                                            }
                                        }
                                    }


                                }
                            }


                            // The count is converted to a string, like every other numeric value
                            // in this payload.
                            Group.Add("GroupCount", Convert.ToString(vGuestCount));
                            Group.Add("Guests", Guests);
                            Groups.Add(Group);
                        }
                    }
                }
                else if (vInvStatus == 2)
                {
                    // Mode 2: a guest is listed when any requested occasion has a row for them
                    // with GuestStatus 5 or 3; the loop stops at the first such occasion.
                    foreach (DataRow drGroup in dtUserGroup.Rows)
                    {
                        List<Dictionary<string, object>> Guests = new List<Dictionary<string, object>>();
                        Int32 vGroupId = Convert.ToInt32(drGroup["GroupId"]);
                        string vGroupName = Convert.ToString(drGroup["GroupName"]);
                        // The guest rows here come from the role-dependent RSVP query chosen
                        // earlier, not from GetEventUserOrderBy.
                        DataRow[] drGuestUser = dtTotalGuest.Select("GuestGroupId='" + vGroupId + "'", "UserId ASC");
                        Boolean vCoupleFlag = false;
                        if (vGroupId == vGroupIdCouple)
                        {
                            foreach (DataRow dr in drGuestUser)
                            {
                                int vGstUserId = Convert.ToInt32(dr["UserId"]);
                                DataRow[] drCoupleFlag = dtBrideGroom.Select("UserId='" + vGstUserId + "'");
                                if (drCoupleFlag.Length > 0) { vCoupleFlag = true; }
                                else { vCoupleFlag = false; }
                            }
                        }
                        if (vCoupleFlag == false)
                        {
                            Dictionary<string, object> Group = new Dictionary<string, object>();
                            Group.Add("GroupId", Convert.ToString(vGroupId));
                            Group.Add("GroupName", vGroupName);
                            Dictionary<string, object> Guest1 = new Dictionary<string, object>();
                            Int32 vGuestCount = 0;

                            if (drGuestUser.Length > 0)
                            {
                                foreach (DataRow dr in drGuestUser)
                                {
                                    Int32 UserId = Convert.ToInt32(dr["UserId"]);
                                    string vFirstName = Convert.ToString(dr["FirstName"]);
                                    string vLastName = Convert.ToString(dr["LastName"]);
                                    string vGuestType = Convert.ToString(dr["GuestType"]);

                                    DataRow[] drGuestCount = dtBrideGroom.Select("UserId='" + UserId + "'");
                                    if (drGuestCount.Length == 0)
                                    {
                                        string[] vOccIdList1 = vOccIds.Split(',');
                                        if (vOccIdList1.Length > 0)
                                        {
                                            Boolean vFlag = false;
                                            for (int i = 0; i <= vOccIdList1.Length - 1; i++)
                                            {
                                                Int32 vOccId = Convert.ToInt32(vOccIdList1[i]);
                                                // The status test sits inside the Select filter, so
                                                // matching rows are counted without reading
                                                // GuestStatus in code.
                                                DataRow[] drOccGuest = dtOccGuest.Select("OccId='" + vOccId + "' And UserId='" + UserId + "' AND GuestStatus in(5,3)");
                                                if (drOccGuest.Length > 0)
                                                {
                                                    vFlag = true;
                                                    break;
                                                }

                                            }
                                            if (vFlag == true)
                                            {
                                                vGuestCount += 1;
                                                Guest1 = new Dictionary<string, object>();
                                                Guest1.Add("GroupId", Convert.ToString(vGroupId));
                                                Guest1.Add("GroupName", vGroupName);
                                                Guest1.Add("UserId", Convert.ToString(dr["UserId"]));
                                                Guest1.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                                                Guest1.Add("CreatedName", Convert.ToString(dr["CreatedName"]));
                                                // Same parent and SelectFlag steps as the status
                                                // branch; a null parent table throws and ends the
                                                // whole request with a failure reply.
                                                DataTable dtParent = ocGuest.GetCompParentName(UserId, vEventId);
                                                if (dtParent == null) { throw new Exception(ocGuest.ErrorLog); }
                                                Int32 vParentId = 0;
                                                String vParentName = string.Empty;
                                                foreach (DataRow dr1 in dtParent.Rows)
                                                {
                                                    vParentId = Convert.ToInt32(dr1["UserId"]);
                                                    vParentName = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);

                                                }
                                                Guest1.Add("ParentId", Convert.ToString(vParentId));
                                                Guest1.Add("ParentName", vParentName);
                                                DataRow[] drRSVPGuest = dtRSVPSchGuest.Select("GuestId='" + UserId + "'");
                                                if (drRSVPGuest.Length > 0)
                                                {
                                                    Guest1.Add("SelectFlag", "1");
                                                }
                                                else { Guest1.Add("SelectFlag", "0"); }

                                                Guests.Add(Guest1);
                                                Guest.Add(Guest1);
                                            }

                                        }
                                    }


                                }
                            }


                            Group.Add("GroupCount", Convert.ToString(vGuestCount));
                            Group.Add("Guests", Guests);
                            Groups.Add(Group);
                        }
                    }
                }
                else
                {
                    // Default mode (any vInvStatus besides 1 and 2, with no reminder): a guest is
                    // listed when any requested occasion has no row for them, and failing that,
                    // when some occasion row has status 0.
                    foreach (DataRow drGroup in dtUserGroup.Rows)
                    {
                        List<Dictionary<string, object>> Guests = new List<Dictionary<string, object>>();
                        Int32 vGroupId = Convert.ToInt32(drGroup["GroupId"]);
                        string vGroupName = Convert.ToString(drGroup["GroupName"]);
                        DataRow[] drGuestUser = dtTotalGuest.Select("GuestGroupId='" + vGroupId + "'", "UserId ASC");
                        // Here the group dictionary is built before the Couple check, but it is
                        // only added to Groups when the check leaves the flag false.
                        Dictionary<string, object> Group = new Dictionary<string, object>();
                        Group.Add("GroupId", Convert.ToString(vGroupId));
                        Group.Add("GroupName", vGroupName);
                        Boolean vCoupleFlag = false;
                        if (vGroupId == vGroupIdCouple)
                        {
                            foreach (DataRow dr in drGuestUser)
                            {
                                int vGstUserId = Convert.ToInt32(dr["UserId"]);
                                DataRow[] drCoupleFlag = dtBrideGroom.Select("UserId='" + vGstUserId + "'");
                                if (drCoupleFlag.Length > 0) { vCoupleFlag = true; }
                                else { vCoupleFlag = false; }
                            }
                        }
                        if (vCoupleFlag == false)
                        {
                            Int32 vGuestCount = 0;
                            Dictionary<string, object> Guest1 = new Dictionary<string, object>();

                            if (drGuestUser.Length > 0)
                            {

                                foreach (DataRow dr in drGuestUser)
                                {
                                    Int32 UserId = Convert.ToInt32(dr["UserId"]);
                                    string vFirstName = Convert.ToString(dr["FirstName"]);
                                    string vLastName = Convert.ToString(dr["LastName"]);
                                    string vGuestType = Convert.ToString(dr["GuestType"]);

                                    DataRow[] drGuestCount = dtBrideGroom.Select("UserId='" + UserId + "'");
                                    if (drGuestCount.Length == 0)
                                    {
                                        string[] vOccIdList1 = vOccIds.Split(',');
                                        if (vOccIdList1.Length > 0)
                                        {
                                            Boolean vFlag = false;
                                            for (int i = 0; i <= vOccIdList1.Length - 1; i++)
                                            {
                                                Int32 vOccId = Convert.ToInt32(vOccIdList1[i]);
                                                DataRow[] drOccGuest = dtOccGuest.Select("OccId='" + vOccId + "' And UserId='" + UserId + "'");
                                                // A missing occasion row is enough to list the
                                                // guest, and the loop stops there; with occasions 3
                                                // and 7 and a row only for 3, the guest is listed at
                                                // once.
                                                if (drOccGuest.Length == 0)
                                                {
                                                    vFlag = true;
                                                    break;
                                                }
                                            }
                                            if (vFlag == true)
                                            {
                                                vGuestCount += 1;
                                                Guest1 = new Dictionary<string, object>();
                                                Guest1.Add("GroupId", Convert.ToString(vGroupId));
                                                Guest1.Add("GroupName", vGroupName);
                                                Guest1.Add("UserId", Convert.ToString(dr["UserId"]));
                                                Guest1.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                                                Guest1.Add("CreatedName", Convert.ToString(dr["CreatedName"]));
                                                DataTable dtParent = ocGuest.GetCompParentName(UserId, vEventId);
                                                if (dtParent == null) { throw new Exception(ocGuest.ErrorLog); }
                                                Int32 vParentId = 0;
                                                String vParentName = string.Empty;
                                                foreach (DataRow dr1 in dtParent.Rows)
                                                {
                                                    vParentId = Convert.ToInt32(dr1["UserId"]);
                                                    vParentName = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);

                                                }

                                                Guest1.Add("ParentId", Convert.ToString(vParentId));
                                                Guest1.Add("ParentName", vParentName);

                                                DataRow[] drRSVPGuest = dtRSVPSchGuest.Select("GuestId='" + UserId + "'");
                                                if (drRSVPGuest.Length > 0)
                                                {
                                                    Guest1.Add("SelectFlag", "1");
                                                }
                                                else { Guest1.Add("SelectFlag", "0"); }

                                                Guests.Add(Guest1);
                                                Guest.Add(Guest1);

                                            }
                                            else
                                            {
                                                // Reached only when the guest has a row for every
                                                // requested occasion; the guest is then listed if
                                                // the last row read for any occasion has status 0.
                                                Boolean vFlag1 = false;
                                                for (int i = 0; i <= vOccIdList1.Length - 1; i++)
                                                {
                                                    Int32 vOccId = Convert.ToInt32(vOccIdList1[i]);
                                                    DataRow[] drOccGuest = dtOccGuest.Select("OccId='" + vOccId + "' And UserId='" + UserId + "'");
                                                    if (drOccGuest.Length > 0)
                                                    {
                                                        Int32 vGuestStatus = 0;
                                                        foreach (DataRow drInv in drOccGuest)
                                                        {
                                                            vGuestStatus = Convert.ToInt32(drInv["GuestStatus"]);
                                                        }
                                                        // vFlag1 is never cleared, so a status-0 row on any
                                                        // one occasion lists the guest.
                                                        if (vGuestStatus == 0)
                                                        {
                                                            vFlag1 = true;
                                                        }
                                                    }
                                                }
                                                if (vFlag1 == true)
                                                {
                                                    vGuestCount += 1;
                                                    Guest1 = new Dictionary<string, object>();
                                                    Guest1.Add("GroupId", Convert.ToString(vGroupId));
                                                    Guest1.Add("GroupName", vGroupName);
                                                    Guest1.Add("UserId", Convert.ToString(dr["UserId"]));
                                                    Guest1.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                                                    Guest1.Add("CreatedName", Convert.ToString(dr["CreatedName"]));
                                                    DataTable dtParent = ocGuest.GetCompParentName(UserId, vEventId);
                                                    if (dtParent == null) { throw new Exception(ocGuest.ErrorLog); }
                                                    Int32 vParentId = 0;
                                                    String vParentName = string.Empty;
                                                    foreach (DataRow dr1 in dtParent.Rows)
                                                    {
                                                        vParentId = Convert.ToInt32(dr1["UserId"]);
                                                        vParentName = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);

                                                    }
                                                    Guest1.Add("ParentId", Convert.ToString(vParentId));
                                                    Guest1.Add("ParentName", vParentName);
                                                    DataRow[] drRSVPGuest = dtRSVPSchGuest.Select("GuestId='" + UserId + "'");
                                                    if (drRSVPGuest.Length > 0)
                                                    {
                                                        Guest1.Add("SelectFlag", "1");
                                                    }
                                                    else { Guest1.Add("SelectFlag", "0"); }

                                                    Guests.Add(Guest1);
                                                    Guest.Add(Guest1);
                                                }

                                            }
                                        }
                                    }


                                }
                            }

                            // GroupCount equals the number of guests added to this group's Guests
                            // list, since both are updated together.
                            Group.Add("GroupCount", Convert.ToString(vGuestCount));
                            Group.Add("Guests", Guests);
                            Groups.Add(Group);
                        }
                    }
                }


                // Success payload. GroupId and GroupName are always empty at this level; the data
                // sits in Guests and Groups, and EmailTemp is "1" when the event has at least one
                // template row.
                Dictionary<string, object> Groupss = new Dictionary<string, object>();
                Groupss.Add("Success", "1");
                Groupss.Add("ErrorLog", "");
                Groupss.Add("GroupId", "");
                Groupss.Add("GroupName", "");
                Groupss.Add("Guests", Guest);
                Groupss.Add("Groups", Groups);
                Groupss.Add("EmailTemp", Convert.ToString(vEmailTempFlag));
                Groupss.Add("EmailTempId", Convert.ToString(vTempId));
                return giveJson(Groupss);
            }
            catch (Exception err)
            {
                // Any exception in the method ends up here. It sets the error fields, logs the
                // message with the event id through objErr, and returns the same key set as the
                // success payload with Success "0", so callers can read one shape.
                cErrorFlag = true;
                cErrorLog = "GetOccWiseGuestStatusRSVP :" + err.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<string, object> Groups = new Dictionary<string, object>();
                Groups.Add("Success", "0");
                Groups.Add("ErrorLog", cErrorLog);
                Groups.Add("GroupId", "");
                Groups.Add("GroupName", "");
                Groups.Add("Guests", "");
                Groups.Add("Groups", "");
                Groups.Add("EmailTemp", "");
                Groups.Add("EmailTempId", "");
                return giveJson(Groups);
            }

        }

        /// <summary>
        /// Adds each contact in the JSON array vUserList to event vEventId on behalf of vUserId.
        /// Contacts rejected as an existing guest or an existing email are collected and reported
        /// together. Any other rejection stops the import and returns that message.
        /// </summary>
        public string ImportContactUser(string vUserList, int vUserId, int vEventId, string vOccIds, int vCompFlag)
        {
            try
            {
                // Clears error state because the prefix lookups below decide whether to throw by
                // reading cErrorFlag.
                ClearErrors();

                // The caller's dialing code is the country part used for numbers that do not start
                // with "+". An empty result is accepted unless ocGuest flagged an error.
                string vCountry = ocGuest.GetUserDialingCode(vUserId);
                if (vCountry == string.Empty) { if (ocGuest.ErrorFlag) { throw new Exception(ocGuest.ErrorLog); } }

                string vAlreadyUser = string.Empty;

                List<Dictionary<string, string>> UserNameEmail = new List<Dictionary<string, string>>();
                Dictionary<string, string> Even = new Dictionary<string, string>();

                // The outer array is parsed once. Each element is turned back into text and parsed
                // again as an object so that its fields can be read by name.
                JsonArray arrJson = JsonConvert.Import<JsonArray>(vUserList);
                Dictionary<string, object> Json = new Dictionary<string, object>();
                for (int i = 0; i < arrJson.Length; i++)
                {

                    // Every field is read with ToString before conversion, and each numeric field
                    // is converted later with Convert.ToInt32, so a value that does not convert
                    // throws and fails the whole import.
                    JsonObject objJson = JsonConvert.Import<JsonObject>(arrJson[i].ToString());
                    // Next we can access the json elements. Cast them to a proper
                    // datatype
                    String FirstName = Convert.ToString(objJson["FirstName"].ToString());
                    String LastName = Convert.ToString(objJson["LastName"].ToString());
                    String email = Convert.ToString(objJson["email"].ToString());
                    string contactNo = Convert.ToString(objJson["contactNo"].ToString());
                    string address = Convert.ToString(objJson["address"].ToString());
                    string gender = Convert.ToString(objJson["gender"].ToString());
                    string group = Convert.ToString(objJson["group"].ToString());
                    string roleId = Convert.ToString(objJson["roleId"].ToString());
                    string menu = Convert.ToString(objJson["menu"].ToString());
                    string guestTypeId = Convert.ToString(objJson["guestTypeId"].ToString());
                    string parentId = Convert.ToString(objJson["parentId"].ToString());
                    // The date is parsed with Convert.ToDateTime using the current culture; text
                    // that does not parse raises an exception, which is caught below.
                    DateTime dob = Convert.ToDateTime(objJson["dob"].ToString());
                    string compcount = Convert.ToString(objJson["compCount"].ToString());
                    string adultStatus = Convert.ToString(objJson["adultStatus"].ToString());



                    // An international "00" prefix is rewritten as "+": "00447700" becomes
                    // "+447700". The length guards keep Substring from throwing on numbers shorter
                    // than two characters or empty.
                    string vCheckPlus = contactNo.Length >= 2 ? contactNo.Substring(0, 2) : contactNo;
                    if (vCheckPlus == "00")
                    {
                        string vNumber1 = "+" + contactNo.Substring(2);
                        contactNo = vNumber1;
                    }

                    string vNoCountry = string.Empty;
                    // An empty number fails both prefix tests and falls to the last branch, which
                    // takes the caller's dialing code.
                    string vCheckPlus1 = contactNo.Length >= 1 ? contactNo.Substring(0, 1) : contactNo;
                    if (vCheckPlus1 == "+")
                    {
                        string vCheckNumber = string.Empty;
                        int n = 1;
                        // Grows the prefix one character at a time ("+", "+4", "+44", ...) and
                        // asks the lookup for each; the first non-empty answer becomes vNoCountry
                        // and stops the loop. Spaces are removed only later, so any space in the
                        // prefix is part of the probe.
                        foreach (var f in contactNo)
                        {
                            if (vCheckNumber == string.Empty) { vCheckNumber = Convert.ToString(f); } else { vCheckNumber = vCheckNumber + Convert.ToString(f); }
                            // Numbers starting with "+1" are probed with GetCountryCodePlus1, all
                            // others with GetCountryCode; an empty answer is fatal only when that
                            // lookup set cErrorFlag.
                            if (contactNo.StartsWith("+1") == true)
                            {
                                string vCntryNo2 = GetCountryCodePlus1(vCheckNumber);
                                if (vCntryNo2 == string.Empty) { if (cErrorFlag) { throw new Exception(cErrorLog); } }
                                else
                                {
                                    vNoCountry = vCntryNo2;
                                    break;
                                }
                            }
                            else
                            {

                                string vCntryNo1 = GetCountryCode(vCheckNumber);
                                if (vCntryNo1 == string.Empty) { if (cErrorFlag) { throw new Exception(cErrorLog); } }
                                else
                                {
                                    vNoCountry = vCntryNo1;
                                    break;
                                }
                            }
                            // n ends up equal to the length of the matched prefix: a match on
                            // "+44" breaks on the third character with n = 3. Without any match, n
                            // is the number length plus one.
                            n += 1;
                        }
                        // Removes the matched prefix from the number. For "+1" numbers with no
                        // match, "+1" is used as the country part and the first two characters are
                        // dropped.
                        if (contactNo.StartsWith("+1") == true)
                        {
                            if (vNoCountry == string.Empty)
                            {
                                vNoCountry = "+1";
                                contactNo = contactNo.Remove(0, 2);
                            }
                            else
                            {
                                contactNo = contactNo.Remove(0, n);
                            }
                        }
                        else
                        {
                            // Without a match, only the leading "+" is removed and vNoCountry
                            // stays empty; with a match, n characters are removed, e.g.
                            // "+447700900123" with n = 3 becomes "7700900123".
                            contactNo = contactNo.Remove(0, vNoCountry == string.Empty ? 1 : n);
                        }



                    }
                    else if (vCheckPlus1 == "0")
                    {
                        // A leading trunk "0" is dropped and the caller's dialing code is used:
                        // "07700" becomes "7700".
                        contactNo = contactNo.Remove(0, 1);
                        vNoCountry = vCountry;
                    }
                    else
                    {
                        // A number without "+" or "0" keeps all its digits and also takes the
                        // caller's dialing code.
                        vNoCountry = vCountry;
                    }





                    // Spaces are stripped only after the country part is chosen, so they never
                    // shift the prefix count n.
                    contactNo = contactNo.Trim();
                    contactNo = contactNo.Replace(" ", "");
                    // The group value "1" is translated into this event's own group id through
                    // GetEventGroupIdByGroupId; any other value is passed on as a group id
                    // unchanged.
                    if (group == "1")
                    {
                        int vGroup1 = ocGuest.GetEventGroupIdByGroupId(vEventId, Convert.ToInt32("1"));
                        if (vGroup1 == 0) { if (ocGuest.ErrorFlag) { throw new Exception(ocGuest.ErrorLog); } }
                        group = Convert.ToString(vGroup1);
                    }


                    // Each contact is saved on its own, so contacts handled before a later failure
                    // are not undone here. The reply is a JSON string read through its "success"
                    // and "data" fields.
                    string vUserAdd = AddGuestDetails(vEventId, vUserId, Convert.ToInt32(group), Convert.ToInt32(guestTypeId), FirstName, LastName, contactNo, email, Convert.ToInt32(roleId), Convert.ToInt32(compcount), Convert.ToInt32(adultStatus), vNoCountry, 0);
                    JsonObject objBooking = JsonConvert.Import<JsonObject>(vUserAdd);
                    string vResult = Convert.ToString(objBooking["success"].ToString());
                    string vErrorLog = Convert.ToString(objBooking["data"].ToString());



                    // A "0" result with one of the two duplicate messages is recorded and the
                    // import goes on; any other message ends the import immediately.
                    if (vResult == "0")
                    {
                        // vAlreadyUser builds a comma-separated list of names, but it is only used
                        // to test whether any duplicate was met; the reply carries the
                        // UserNameEmail list.
                        if (vErrorLog == "Guest Already Exist")
                        {
                            Even = new Dictionary<string, string>();
                            Even.Add("UserName", FirstName + " " + LastName);
                            Even.Add("Email", "");
                            UserNameEmail.Add(Even);
                            if (vAlreadyUser == string.Empty)
                            {
                                vAlreadyUser = FirstName + " " + LastName;
                            }
                            else
                            {
                                vAlreadyUser = vAlreadyUser + "," + FirstName + " " + LastName;
                            }

                        }
                        else if (vErrorLog == "Email Already Exist")
                        {
                            // For an email clash the contact's name goes under "Email" and
                            // "UserName" is left empty, so the key that holds the name tells which
                            // kind of duplicate it was.
                            Even = new Dictionary<string, string>();
                            Even.Add("UserName", "");
                            Even.Add("Email", FirstName + " " + LastName);
                            UserNameEmail.Add(Even);
                            if (vAlreadyUser == string.Empty)
                            {
                                vAlreadyUser = FirstName + " " + LastName;
                            }
                            else
                            {
                                vAlreadyUser = vAlreadyUser + "," + FirstName + " " + LastName;
                            }
                        }
                        else
                        {
                            // Json is only filled right before a return, so its keys are never
                            // added twice across loop passes.
                            Json.Add("success", "0");
                            Json.Add("data", vErrorLog);
                            Json.Add("StringData", "0");
                            return giveJson(Json);
                        }
                    }







                }

                // No duplicates: success "1" with empty data. StringData "0" says data is a plain
                // string rather than a list.
                if (vAlreadyUser == string.Empty)
                {
                    Json.Add("success", "1");
                    Json.Add("data", "");
                    Json.Add("StringData", "0");
                    return giveJson(Json);

                }

                // At least one duplicate: success "0", data holds the list of name dictionaries
                // and StringData is "1". Every other contact in the batch has still been passed to
                // AddGuestDetails.
                Json.Add("success", "0");
                Json.Add("data", UserNameEmail);
                Json.Add("StringData", "1");
                return giveJson(Json);








            }
            catch (Exception err)
            {
                // Bad JSON, failed conversions, lookup errors and failures from AddGuestDetails
                // all arrive here. This failure reply carries only success and data, without the
                // StringData key the other replies include.
                cErrorFlag = true;
                cErrorLog = "ImportContactUser :" + err.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");

                Dictionary<string, object> Json = new Dictionary<string, object>();
                Json.Add("success", "0");
                Json.Add("data", cErrorLog);
                return giveJson(Json);
            }
        }



    }
}
