/*
 * Stores a user's group-access flags and occasion allowances, reads the groups and occasions a
 * user may see, moves guests (with their companion links) into a group after a capacity check, and
 * builds per-group guest lists for an album. Each public method calls ClearErrors first and then
 * works through the ocGuest and ocGDB data objects, which return DataTables or sentinel values. A
 * sentinel (null, 0, false or empty) counts as a failure either always or only when ErrorFlag is
 * set, depending on the call. A failure is rethrown and caught at method level, which sets
 * cErrorFlag and cErrorLog, reports through objErr with the event id, and returns either a success
 * "0" JSON or an empty string. Results are built as dictionaries and lists and serialized by
 * giveJson.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Event;
using ErrorHandler;
using Budgets;
using Jayrock.Json;
namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// vGroupAcess is a '|' separated list of "Id_Flag" pairs and vOccList a '|' separated list
        /// of "OccId_Count" pairs. The JSON data field holds a comma-joined list of occasion names
        /// whose requested count was too low. Storage happens only when the user's role in the
        /// event is 4. Any other role skips to a success "1" with empty data and stores nothing.
        /// </summary>
        public string StoreUserGroupAccess(int vUserId, int vEventId, string vGroupAcess, int vLUserId, string vOccList, int vRoleId)
        {
            try
            {
                ClearErrors();
                // Only an exactly empty string is rejected here, with a success "0" message,
                // before any lookup is made.
                if (vGroupAcess == string.Empty)
                {
                    Dictionary<string, string> iDict = new Dictionary<string, string>();
                    iDict.Add("success", "0");
                    iDict.Add("data", "Please select Valid Group");
                    return giveJson(iDict);
                }
                // A role of 0 is a failure only when ErrorFlag is set. Otherwise it simply fails
                // the role 4 test below, and the method returns success with nothing stored.
                Int32 RoleId = ocGuest.GetUserEventRole(vUserId, vEventId);
                if (RoleId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // inList grows by one for each rejected occasion name, so a comma goes before
                // every name except the first; tString accumulates the names.
                List<Int32> inList = new List<Int32>();
                string tString = "";
                DataTable dt = ocGuest.GetGuestIdAndType(vUserId);
                if (dt == null)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                int GuestId = 0;
                int GuestType = 0;
                // When several rows come back, the last one wins. With no rows, GuestId stays 0,
                // and that 0 is what GetAddedByCount receives below.
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        GuestId = Convert.ToInt32(dr["GuestId"]);
                        GuestType = Convert.ToInt32(dr["GuestType"]);
                    }
                }
                if (RoleId == 4)
                {
                    //Store GroupAccess
                    string[] temp = vGroupAcess.Split('|');

                    // String.Split always returns at least one element, so every entry of
                    // vGroupAcess is processed. For example, "12_1|15_0" gives two calls.
                    if (temp.Length > 0)
                    {

                        //store userGroupAccess
                        for (int j = 0; j <= temp.Length - 1; j++)
                        {
                            String iCount = Convert.ToString(temp[j]);
                            string[] intArr2 = iCount.Split('_');
                            Int32 Id = Convert.ToInt32(intArr2[0]);
                            // "12_1" yields Id 12 and Flag 1. An entry without '_' or with
                            // non-numeric text throws, and the outer catch returns success "0";
                            // entries stored before it stay stored.
                            Int32 Flag = Convert.ToInt32(intArr2[1]);
                            // A false result aborts only when ErrorFlag is set; otherwise the loop
                            // moves on to the next entry.
                            Boolean chkGroupAccess = ocGuest.StoreUserGroupAccess(vUserId, Id, vLUserId, Flag);
                            if (chkGroupAccess == false)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                        }
                        //Store Occasion
                        string[] occ = vOccList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        // RemoveEmptyEntries means an empty vOccList or stray separators such as
                        // "5_3||" produce no occasion work for the empty parts.
                        if (occ.Length > 0)
                        {
                            for (int i = 0; i <= occ.Length - 1; i++)
                            {
                                String iCount = Convert.ToString(occ[i]);
                                string[] intArr2 = iCount.Split('_');
                                Int32 Id = Convert.ToInt32(intArr2[0]);
                                // "5_3" yields occasion 5 with a requested count of 3.
                                Int32 Count = Convert.ToInt32(intArr2[1]);

                                int cCount = 0;
                                // These are the rows already added for this guest, event and
                                // occasion; their number and their companion counts make up the
                                // current usage.
                                DataTable dtAddedByCnt = ocGuest.GetAddedByCount(GuestId, vEventId, Id);
                                if (dtAddedByCnt == null)
                                {
                                    if (ocGuest.ErrorFlag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                                // Each row counts as one plus its CompCount. For example, two rows
                                // with CompCount 1 and 2 give 2 + 1 + 2 = 5.
                                cCount = dtAddedByCnt.Rows.Count;
                                foreach (DataRow dr in dtAddedByCnt.Rows)
                                {
                                    int count = Convert.ToInt32(dr["CompCount"]);
                                    cCount = cCount + count;
                                }
                                // The request is stored only if it does not fall below current
                                // usage. With cCount 5, a Count of 5 is stored, but a Count of 4
                                // adds the occasion's name to the reply instead.
                                if (cCount <= Count)
                                {

                                    // The history is written through ocGDB, not ocGuest, so its
                                    // ErrorFlag and ErrorLog are the ones checked.
                                    Boolean storeEventOccHistory = ocGDB.StoreOccHstEvents(vUserId, Id, Count, vLUserId);
                                    if (storeEventOccHistory == false)
                                    {
                                        if (ocGDB.ErrorFlag)
                                        {
                                            throw new Exception(ocGDB.ErrorLog);
                                        }
                                    }
                                }
                                else
                                {
                                    string occName = ocGDB.GetOccName(Id);
                                    // An empty name without ErrorFlag is not an error, and an
                                    // empty entry is then appended between the commas.
                                    if (occName == string.Empty)
                                    {
                                        if (ocGDB.ErrorFlag)
                                        {
                                            throw new Exception(ocGDB.ErrorLog);
                                        }
                                    }
                                    string msg = occName;
                                    inList.Add(1);
                                    if (inList.Count > 1)
                                    {
                                        tString = tString + ",";
                                    }
                                    tString = tString + msg;
                                }


                            }
                        }
                    }
                }
                // Success is "1" even when some occasions were rejected; the caller tells the two
                // apart by whether data is empty.
                Dictionary<string, string> oDict = new Dictionary<string, string>();
                oDict.Add("success", "1");
                oDict.Add("data", tString);
                return giveJson(oDict);

            }
            catch (Exception Ex)
            {
                // The exception text is returned to the caller in data as well as being logged
                // with the event id.
                cErrorFlag = true;
                cErrorLog = "StoreUserGroupAccess :" + Ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<string, string> oDict = new Dictionary<string, string>();
                oDict.Add("success", "0");
                oDict.Add("data", cErrorLog);
                return giveJson(oDict);
            }
        }
        /// <summary>
        /// Returns JSON with "Groups", the event groups the user holds access rows for, and
        /// "Occasion", the user's occasions with their allowed counts. On failure it returns an
        /// empty string, not JSON.
        /// </summary>
        public string GetUserGroupAccess(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable dtUA = ocGuest.GetUserGroupAccessEvent(vUserId, vEventId);
                if (dtUA == null)
                {
                    // Unlike the role lookups, a null table here is always a failure, whether or
                    // not ErrorFlag is set.
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable dt = ocGuest.GetEventGroupMaster(vEventId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                int coupleGroupid = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");
                if (coupleGroupid == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                List<Dictionary<string, string>> oGroup = new List<Dictionary<string, string>>();
                foreach (DataRow dr in dt.Rows)
                {
                    int GroupId = Convert.ToInt32(dr["GGroupId"]);
                    string GroupName = Convert.ToString(dr["GGroupName"]);
                    int GMasterId = Convert.ToInt32(dr["GMasterId"]);
                    Dictionary<string, string> gDict = new Dictionary<string, string>();
                    // A group is listed if any access row carries its id, whatever the other
                    // values in that row; group ids are integers, so the quoted filter only
                    // compares numbers.
                    DataRow[] dUA = dtUA.Select("GroupId='" + GroupId + "'");
                    if (dUA.Length != 0)
                    {
                        gDict.Add("GroupId", Convert.ToString(GroupId));
                        gDict.Add("GroupName", GroupName);
                        gDict.Add("GMasterId", Convert.ToString(GMasterId));
                        oGroup.Add(gDict);
                    }
                }
                #region GuestOccList
                List<Dictionary<string, string>> oOccList = new List<Dictionary<string, string>>();
                DataTable dtOcc = ocGuest.GetGuestOccList(vUserId, vEventId);
                if (dtOcc == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                foreach (DataRow dr in dtOcc.Rows)
                {
                    Dictionary<string, string> cDict = new Dictionary<string, string>();
                    int OccId = Convert.ToInt32(dr["OccId"]);
                    string OccName = dr["OccName"].ToString();
                    int GuestStatus = Convert.ToInt32(dr["GuestStatus"]);
                    // Occasions whose GuestStatus is 5 or 3 are left out of the reply.
                    if (GuestStatus != 5 && GuestStatus != 3)
                    {
                        int iCount = ocGuest.GetAllowCount(vUserId, OccId);
                        // An allowed count of 0 is valid and is returned as "0" unless ErrorFlag
                        // shows the lookup failed.
                        if (iCount == 0)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        cDict.Add("OccId", OccId.ToString());
                        cDict.Add("OccName", OccName);
                        cDict.Add("AllowCount", iCount.ToString());
                        oOccList.Add(cDict);
                    }
                }
                #endregion

                // The payload mixes two lists under fixed keys, so the JSON is an object holding
                // two arrays of string maps.
                Dictionary<string, object> payload = new Dictionary<string, object>();
                payload.Add("Groups", oGroup);
                payload.Add("Occasion", oOccList);
                return giveJson(payload);
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserGroupAccess :" + Ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                // Callers get an empty string on error, so they must check for it before parsing.
                return string.Empty;
            }
        }
        /// <summary>
        /// vGuestIds is a '_' separated list of guest ids. The method first collects into dt every
        /// id to move: each selected guest, its companion parent if it has one, and the companions
        /// that GetGuestCompDetailsEventWise returns. It then checks the acting user's right to
        /// fill vGroupId and updates every collected id.
        /// </summary>
        public string GuestGroupMove(int vEventId, string vGuestIds, int vGroupId, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                // The acting user is resolved from vCreatedBy to an event user id. A result of 0
                // without ErrorFlag continues, and the role lookup then receives 0.
                int vUserId = ocGuest.GetUserEventsIdForRole(vCreatedBy, vEventId);
                if (vUserId == 0)
                {
                    if(ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                int RoleId = ocGuest.GetUserEventRole(vUserId, vEventId);

                if (RoleId == 0)
                {
                    if(ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // dt is a one-column set of ids to move. The Select checks before each Rows.Add
                // keep an id from being added twice when it is reached through several selected
                // guests.
                DataTable dt = new DataTable();
                dt.Columns.Add("GuestId", typeof(Int32));
                int compCount = 0;
                // "7_9" yields guests 7 and 9. An empty or non-numeric part throws in
                // Convert.ToInt32 and ends in a success "0" reply.
                string[] conditions = vGuestIds.Split('_');
                if (conditions.Length > 0)
                {
                    for (int i = 0; i <= conditions.Length - 1; i++)
                    {
                        Int32 vGuestId = Convert.ToInt32(conditions[i]);

                        //get guest id
                        DataTable dtGT = ocGuest.GetGuestIdAndType(vGuestId);
                        // A null table without ErrorFlag falls through to dtGT.Rows; any exception
                        // raised there is handled by the method's catch.
                        if (dtGT == null)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        int GuestId = 0;
                        int GuestType = 0;
                        // As elsewhere, the last row wins, and with no rows GuestId and GuestType
                        // stay 0 for the lookups that follow.
                        if (dtGT.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtGT.Rows)
                            {
                                GuestId = Convert.ToInt32(dr["GuestId"]);
                                GuestType = Convert.ToInt32(dr["GuestType"]);
                            }
                        }
                        //check guest comp
                        DataTable dtComp = ocGuest.GetCompParentName(GuestId, vEventId);
                        if (dtComp == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        int compParentId = 0;
                        string Name = string.Empty;

                        // compParentId ends as the UserId of the last returned row; 0 means no
                        // parent row was found, so the guest is handled as a primary guest.
                        foreach (DataRow dr in dtComp.Rows)
                        {
                            compParentId = Convert.ToInt32(dr["UserId"]);
                            Name = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                        }
                        // Primary guest case: the selected id is added, then every user returned
                        // as its companion, each only once.
                        if (compParentId == 0)
                        {
                            DataRow[] dtUserId = dt.Select("GuestId='" + vGuestId + "'");
                            if (dtUserId.Length == 0)
                            {

                                // The id added here is the one from vGuestIds, while the companion
                                // lookup uses the GuestId resolved from it. Companions go in by
                                // their UserId, and all of them share the GuestId column.
                                dt.Rows.Add(vGuestId);
                                int totalComp = 0;
                                DataTable dtUser = ocGuest.GetGuestCompDetailsEventWise(vEventId, GuestId, GuestType);
                                if (dtUser == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                totalComp = totalComp + dtUser.Rows.Count;
                                int wcomp = 0;
                                foreach (DataRow drUser in dtUser.Rows)
                                {
                                    int UserId = Convert.ToInt32(drUser["UserId"]);
                                    dtUserId = dt.Select("GuestId='" + UserId + "'");
                                    if (dtUserId.Length == 0)
                                    {
                                        dt.Rows.Add(UserId);
                                    }
                                    wcomp = wcomp + 1;
                                }
                                compCount = compCount + (totalComp - wcomp);
                            }
                        }
                        else
                        {
                            // Companion case: the selected id and its parent's UserId are both
                            // added, then the companions found for this guest, so a guest and its
                            // parent move together.
                            DataRow[] dtUserId = dt.Select("GuestId='" + vGuestId + "'");
                            if (dtUserId.Length == 0)
                            {
                                dt.Rows.Add(vGuestId);

                                dtUserId = dt.Select("GuestId='" + compParentId + "'");
                                if (dtUserId.Length == 0)
                                {
                                    dt.Rows.Add(compParentId);
                                }

                                int totalComp = 0;
                                DataTable dtUser = ocGuest.GetGuestCompDetailsEventWise(vEventId, GuestId, GuestType);
                                if (dtUser == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                totalComp = totalComp + dtUser.Rows.Count;
                                int withoutComp = 0;
                                foreach (DataRow drUser in dtUser.Rows)
                                {
                                    int UserId = Convert.ToInt32(drUser["UserId"]);
                                    dtUserId = dt.Select("GuestId='" + UserId + "'");
                                    if (dtUserId.Length == 0)
                                    {
                                        dt.Rows.Add(UserId);
                                    }
                                    withoutComp = withoutComp + 1;
                                }
                                compCount = compCount + (totalComp - withoutComp);
                            }
                        }
                    }
                }
                //check access

                Boolean flag = false;
                // Roles 1, 2 and 3 skip the group access and capacity checks entirely; any other
                // role, including 0, goes through them.
                switch (RoleId)
                {
                    case 1:
                    case 2:
                    case 3:
                        flag = true;
                        break;
                    default:
                        break;
                }
                if (flag)
                {
                    flag = true;
                }
                else
                {
                    //check group access
                    DataTable dtGA = ocGuest.CheckGroupAccess(vEventId, vUserId, vGroupId);
                    // From here on, each rejection returns a success "0" message immediately, and
                    // nothing has been updated yet.
                    if (dtGA == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    Int32 Access = 0;
                    Int32 allCount = 0;
                    // The last row wins. With no rows, Access stays 0 and the reply is "User has
                    // not group Access".
                    foreach (DataRow dr in dtGA.Rows)
                    {
                        Access = Convert.ToInt32(dr["Access"]);
                        allCount = Convert.ToInt32(dr["AllowedCount"]);
                    }
                    if (Access == 1)
                    {
                        // An AllowedCount of 0 or below is refused before any usage is counted.
                        if (allCount > 0)
                        {

                            DataTable dtCAC = ocGuest.GetUserWithCompCountAddByUserGroupIdNoComp(vUserId, vEventId, vGroupId);
                            if (dtCAC == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            int CompleteCount = 0;
                            // Usage counts each user already added to the group as one plus its
                            // companions. For example, rows with CompCount 0 and 2 give 1 + 3 = 4.
                            foreach (DataRow dr in dtCAC.Rows)
                            {
                                int tUserId = Convert.ToInt32(dr["UserId"]);
                                int tcompCount = Convert.ToInt32(dr["CompCount"]);
                                if (tcompCount == 0)
                                {
                                    CompleteCount = CompleteCount + 1;
                                }
                                else
                                {
                                    CompleteCount = CompleteCount + tcompCount + 1;
                                }
                            }
                            // The remaining capacity is the allowance less usage. With
                            // AllowedCount 10 and usage 4, 6 places remain.
                            int cAllCount = allCount - CompleteCount;
                            int tempCount = dt.Rows.Count + compCount;

                            // The move fits when the ids in dt plus compCount do not exceed the
                            // remaining places. With 6 remaining, 6 ids with compCount 0 are
                            // allowed and 7 are refused.
                            if (tempCount <= cAllCount)
                            {
                                flag = true;
                            }
                            else
                            {
                                Dictionary<string, string> oDict = new Dictionary<string, string>();
                                oDict.Add("success", "0");
                                oDict.Add("data", "User can not move Guest in this group");
                                return giveJson(oDict);
                            }
                        }
                        else
                        {
                            Dictionary<string, string> aDict = new Dictionary<string, string>();
                            aDict.Add("success", "0");
                            aDict.Add("data", "User has not allowed count");
                            return giveJson(aDict);
                        }
                    }
                    else
                    {
                        Dictionary<string, string> aDict = new Dictionary<string, string>();
                        aDict.Add("success", "0");
                        aDict.Add("data", "User has not group Access");
                        return giveJson(aDict);
                    }
                }
                if (flag)
                {
                    // Each id is moved and its chairs updated before the next id, so an exception
                    // partway returns success "0" after the earlier calls have already run.
                    foreach (DataRow dr in dt.Rows)
                    {
                        Int32 GuestId = Convert.ToInt32(dr["GuestId"]);
                        Boolean uGGroup = ocGuest.UpdateGuestGroup(vEventId, GuestId, vGroupId);
                        if (uGGroup == false)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        //change in chair
                        DataTable dtChair = ocGuest.CheckGuestEventChair(GuestId, vEventId);
                        // Every chair row returned for this guest in the event is passed by
                        // ChairId to UpdateChairUserByChairId, so moving a group also changes
                        // seating.
                        if (dtChair == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        foreach (DataRow dr1 in dtChair.Rows)
                        {
                            Int32 ChairId = Convert.ToInt32(dr1["ChairId"]);
                            Int32 TableId = Convert.ToInt32(dr1["TableId"]);
                            Int32 ChairGuestId = Convert.ToInt32(dr1["GuestId"]);

                            Boolean dtChair1 = ocGuest.UpdateChairUserByChairId(ChairId);
                            if (dtChair1 == false)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }
                }
                // The reply reaches here only after every id in dt has been processed; data is
                // empty on success.
                Dictionary<string, string> payload = new Dictionary<string, string>();
                payload.Add("success", "1");
                payload.Add("data", "");
                return giveJson(payload);
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GuestGroupMove :" + Ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<string, string> payload = new Dictionary<string, string>();
                payload.Add("success", "0");
                payload.Add("data", cErrorLog);
                return giveJson(payload);
            }
        }
        /// <summary>
        /// Builds, for each group the user can access, the group's guests who are not yet linked to
        /// the album, plus a count of them. It also returns the same guests as one flat list.
        /// Failures return an empty string, not JSON.
        /// </summary>
        public string GetEventUserAlbum(int vEventId, int vUserId, int vAlbumId)
        {
            try
            {
                ClearErrors();
                // These rows are the users already linked to vAlbumId, and a user found here is
                // excluded from the counts and lists below.
                DataTable dt = ocGuest.GetAlbumUserAccess(vAlbumId, vEventId, "");
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // This is all event users; each group's members are picked out by GuestGroupId
                // below.
                DataTable dtGuest = ocGuest.GetEventUserOrderBy(vEventId, 1, "");
                if (dtGuest == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // The groups come from vUserId's event user id, not from vUserId itself; 0 without
                // ErrorFlag is passed on to the group lookup.
                int UserGroupEventId = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                if (UserGroupEventId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                DataTable dtUG = ocGuest.GetUserGroupAccess(UserGroupEventId, vEventId);
                if (dtUG == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                int coupleGroupId = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");
                if (coupleGroupId == 0)
                {
                    if(ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                List<Dictionary<string, object>> oGroup = new List<Dictionary<string, object>>();
                List<Dictionary<string, object>> oGuest = new List<Dictionary<string, object>>();
                foreach (DataRow dr in dtUG.Rows)
                {
                    List<Dictionary<string, object>> oFGuest = new List<Dictionary<string, object>>();

                    int GroupId = Convert.ToInt32(dr["GroupId"]);
                    string GroupName = Convert.ToString(dr["GroupName"]);

                    // The group's members are sorted by FirstName ascending, which sets the order
                    // of both guest lists.
                    DataRow[] dtGG = dtGuest.Select("GuestGroupId='" + GroupId + "'", "FirstName ASC");
                    // The count starts at the group size and loses one for each member already in
                    // the album. With 8 members and 3 in the album, GuestCount is 5, which always
                    // equals the number of entries placed in Guests below.
                    int tCount = dtGG.Length;
                    Dictionary<string, object> gDict = new Dictionary<string, object>();
                    gDict.Add("GroupId", Convert.ToString(GroupId));
                    gDict.Add("GroupName", GroupName);
                    if (dtGG.Length > 0)
                    {
                        foreach (DataRow dr1 in dtGG)
                        {
                            int UserId = Convert.ToInt32(dr1["UserId"]);
                            DataRow[] dtUA = dt.Select("UserId='" + UserId + "'");
                            if (dtUA.Length > 0)
                            {
                                tCount = tCount - 1;
                            }
                        }
                    }
                    gDict.Add("GuestCount", tCount);
                    // AllowedFlag is "1" only for the group that matched the name "Couple"; all
                    // other groups get "0".
                    if (coupleGroupId == GroupId)
                    {
                        gDict.Add("AllowedFlag", Convert.ToString(1));
                    }
                    else
                    {
                        gDict.Add("AllowedFlag", Convert.ToString(0));
                    }
                    if (dtGG.Length > 0)
                    {
                        foreach (DataRow dr1 in dtGG)
                        {
                            int UserId = Convert.ToInt32(dr1["UserId"]);
                            string FirstName = Convert.ToString(dr1["FirstName"]);
                            string LastName = Convert.ToString(dr1["LastName"]);
                            DataRow[] dtUA = dt.Select("UserId='" + UserId + "'");
                            // The same test as the counting loop, negated, so only members not yet
                            // linked to the album are listed.
                            if (dtUA.Length == 0)
                            {
                                Dictionary<string, object> gDict1 = new Dictionary<string, object>();
                                gDict1.Add("GroupId", Convert.ToString(GroupId));
                                gDict1.Add("GroupName", Convert.ToString(GroupName));
                                gDict1.Add("UserId", Convert.ToString(dr1["UserId"]));
                                gDict1.Add("UserName", Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]));
                                // The key CratedBy carries the CreatedName column of the member's
                                // row.
                                gDict1.Add("CratedBy", Convert.ToString(dr1["CreatedName"]));
                                oFGuest.Add(gDict1);
                                // The same dictionary goes into both the group's list and the flat
                                // list, so the top-level Guests is every group's list joined in
                                // group order.
                                oGuest.Add(gDict1);

                            }
                        }
                    }
                    gDict.Add("Guests", oFGuest);
                    oGroup.Add(gDict);

                }
                    // The top-level JSON holds the flat Guests list and the Groups list, with each
                    // group embedding its own Guests.
                    Dictionary<string, object> payload = new Dictionary<string, object>();
                    payload.Add("Guests", oGuest);
                    payload.Add("Groups", oGroup);
                    return giveJson(payload);
                }
                catch (Exception Ex)
                {
                    cErrorFlag = true;
                    cErrorLog = "GetEventUserAlbum :" + Ex.Message;
                    objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                    // As in GetUserGroupAccess, an empty string signals failure to the caller.
                    return string.Empty;
                }
            }
        }
    }
