/*
 * Builds JSON for an event's guest list and adds a new guest to an event. GetEventAllUser looks up
 * the caller's role and accessible groups through ocGuest. It gathers either the caller's own
 * guests with their companions (role 4) or every event user, places them under each accessible
 * group, and keeps those whose status at the requested occasion matches. AddGuestDetails checks
 * the email and phone number against existing users, then reuses or creates a user and links it to
 * the event with a role, menu and drink rows, and notification rows. Both methods treat a null or
 * zero result from ocGuest as a failure only when its ErrorFlag is set, and they record errors in
 * cErrorFlag, cErrorLog and objErr.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ErrorHandler;
namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// Returns a JSON object holding "Guests", a flat list of every entry across groups, and
        /// "Groups", one entry per accessible group with its own "Guests" list. On any exception it
        /// returns an empty string. vFAttend values 0, 1 and 2 keep only guests with that
        /// GuestStatus, and any other value keeps every guest. vFilterUserId narrows guests by
        /// creator, except for role 4.
        /// </summary>
        public string GetEventAllUser(int vEventId, int vUserId, String vFOccId, int vOrderBy, int vFAttend, String vFilterUserId = "")
        {
            try
            {
                // A zero id alone does not abort. The method throws only when ocGuest.ErrorFlag is
                // also set, so otherwise it goes on and the zero id is passed to the role and
                // group-access lookups.
                int iUserEventId = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                if (iUserEventId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                int vEventRole = ocGuest.GetUserEventRole(iUserEventId, vEventId);
                if (vEventRole == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // The rows of this table drive the outer loop further down, one output group per
                // row. A guest whose GuestGroupId matches none of these rows appears in neither
                // output list.
                DataTable dtLUserGroupAccess = ocGuest.GetUserGroupAccess(iUserEventId, vEventId);
                if (dtLUserGroupAccess == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // This id marks the group that gets AllowedFlag "0". If no group has this name and
                // no error flag is set, iGroupId stays 0, and only a group whose GroupId is 0
                // would be marked.
                int iGroupId = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");
                if (iGroupId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // For role 4 the guest table is built by hand with the columns the grouping loop
                // reads. It has no CreatedBy column, which is why the creator filter below is
                // skipped for this role.
                DataTable dtLUserGroupAccessGuest = new DataTable();
                if (vEventRole == 4)
                {
                    dtLUserGroupAccessGuest.Columns.Add("UserId");
                    dtLUserGroupAccessGuest.Columns.Add("FirstName");
                    dtLUserGroupAccessGuest.Columns.Add("LastName");
                    dtLUserGroupAccessGuest.Columns.Add("GuestGroupId", typeof(int));
                    dtLUserGroupAccessGuest.Columns.Add("CreatedName");
                    dtLUserGroupAccessGuest.Columns.Add("FavoriteFlag");
                    dtLUserGroupAccessGuest.Columns.Add("GuestType");
                    // Lists the users that vUserId added to the event. Each one is copied in and
                    // immediately followed by its companions.
                    DataTable dtLUserGroupAccessGuestTemp = ocGuest.GetEventUserAddLUser(vEventId, vOrderBy, "", vUserId);
                    if (dtLUserGroupAccessGuestTemp == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    foreach (DataRow dw1 in dtLUserGroupAccessGuestTemp.Rows)
                    {
                        int iUserId = Convert.ToInt32(dw1["UserId"]);
                        String FirstName1 = Convert.ToString(dw1["FirstName"]);
                        String LastName1 = Convert.ToString(dw1["LastName"]);
                        int iGuestGroupId1 = Convert.ToInt32(dw1["GuestGroupId"]);
                        String CreatedName1 = Convert.ToString(dw1["CreatedName"]);
                        String FavoriteFlag1 = Convert.ToString(dw1["FavoriteFlag"]);
                        String GuestType1 = Convert.ToString(dw1["GuestType"]);
                        dtLUserGroupAccessGuest.Rows.Add(iUserId, FirstName1, LastName1, iGuestGroupId1, CreatedName1, FavoriteFlag1, GuestType1);

                        // Runs one query per guest. Companion rows keep their own GuestGroupId, so
                        // a companion can be listed under a different group than the guest it came
                        // with.
                        DataTable dtLCompanions = ocGuest.GetUserCompanions(vEventId, iUserId);
                        if (dtLCompanions == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        foreach (DataRow dw in dtLCompanions.Rows)
                        {
                            int iUserId2 = Convert.ToInt32(dw["UserId"]);
                            String FirstName2 = Convert.ToString(dw["FirstName"]);
                            String LastName2 = Convert.ToString(dw["LastName"]);
                            int iGuestGroupId2 = Convert.ToInt32(dw["GuestGroupId"]);
                            String CreatedName2 = Convert.ToString(dw["CreatedName"]);
                            String FavoriteFlag2 = Convert.ToString(dw["FavoriteFlag"]);
                            String GuestType2 = Convert.ToString(dw1["GuestType"]);
                            dtLUserGroupAccessGuest.Rows.Add(iUserId2, FirstName2, LastName2, iGuestGroupId2, CreatedName2, FavoriteFlag2, GuestType2);
                        }
                    }
                }
                else
                {
                    // Every other role sees all users of the event, using the requested order and
                    // an empty search string.
                    dtLUserGroupAccessGuest = ocGuest.GetEventUserOrderBy(vEventId, vOrderBy, "");
                    if (dtLUserGroupAccessGuest == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                List<Dictionary<string, object>> lstGroup = new List<Dictionary<string, object>>();
                List<Dictionary<string, object>> lstGuestAll = new List<Dictionary<string, object>>();
                // Each accessible group yields one "Groups" entry. That entry reuses the same
                // guest dictionaries that go into the flat list.
                foreach (DataRow dw in dtLUserGroupAccess.Rows)
                {
                    List<Dictionary<string, object>> lstGuest = new List<Dictionary<string, object>>();
                    int iGroupId2 = Convert.ToInt32(dw["GroupId"]);
                    String vGroupName = Convert.ToString(dw["GroupName"]);
                    DataRow[] dwGuest;
                    // vFilterUserId is placed inside the IN list as given, so it has to be a
                    // comma-separated id list. For example, "12,15" becomes "CreatedBy in
                    // (12,15)". Both branches sort by FirstName ascending, whatever vOrderBy is.
                    if (vFilterUserId != "" && vEventRole != 4)
                    {
                        dwGuest = dtLUserGroupAccessGuest.Select("GuestGroupId='" + iGroupId2 + "' And CreatedBy in (" + vFilterUserId + ")", "FirstName ASC");
                    }
                    else
                    {
                        dwGuest = dtLUserGroupAccessGuest.Select("GuestGroupId='" + iGroupId2 + "'", "FirstName ASC");
                    }
                    // GroupCount counts the group's guests before the status filter. For example,
                    // 3 guests with vFAttend 1 and only one of them attending gives GroupCount "3"
                    // but a single entry in Guests.
                    int Count = dwGuest.Length;
                    Dictionary<string, object> dict1 = new Dictionary<string, object>();
                    dict1.Add("GroupId", Convert.ToString(iGroupId2));
                    dict1.Add("GroupName", vGroupName);
                    // Only the group found by name above gets AllowedFlag "0". Every other
                    // accessible group gets "1".
                    if (iGroupId2 == iGroupId)
                    {
                        dict1.Add("AllowedFlag", "0");
                    }
                    else
                    {
                        dict1.Add("AllowedFlag", "1");
                    }
                    dict1.Add("GroupCount", Convert.ToString(Count));
                    Dictionary<string, object> dict;
                    if (dwGuest.Length > 0)
                    {
                        foreach (DataRow dw1 in dwGuest)
                        {
                            dict = new Dictionary<string, object>();
                            int iUserId = Convert.ToInt32(dw1["UserId"]);
                            String vFirstName = Convert.ToString(dw1["FirstName"]);
                            String vLastName = Convert.ToString(dw1["LastName"]);
                            String vCreatedBy = Convert.ToString(dw1["CreatedName"]);
                            String vFavFlag = Convert.ToString(dw1["FavoriteFlag"]);
                            String vGuestType = Convert.ToString(dw1["GuestType"]);
                            // Loads the guest's occasion rows for vFOccId once per guest. A guest
                            // passes a status branch below when at least one of these rows has the
                            // requested GuestStatus.
                            DataTable dsLUserGroupAccessOcc = ocGuest.GetUserAllOneOcc(iUserId, vEventId, vFOccId);

                            if (dsLUserGroupAccessOcc == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            // The four branches build identical dictionaries and differ only in
                            // the GuestStatus they require. A change to the entry's fields has to
                            // be repeated in all four.
                            if (vFAttend == 0)
                            {
                                DataRow[] dwGAccess = dsLUserGroupAccessOcc.Select("GuestStatus='0'");
                                if (dwGAccess.Length > 0)
                                {
                                    dict.Add("GroupId", Convert.ToString(iGroupId2));
                                    dict.Add("GroupName", vGroupName);
                                    dict.Add("GroupCount", Convert.ToString(Count));
                                    dict.Add("UserId", Convert.ToString(iUserId));
                                    dict.Add("UserName", Convert.ToString(vFirstName) + " " + Convert.ToString(vLastName));
                                    dict.Add("CreatedName", Convert.ToString(vCreatedBy));
                                    dict.Add("FavoriteFlag", Convert.ToString(vFavFlag));
                                    // If several parent rows come back, the loop keeps the last
                                    // one. With no rows, ParentId stays 0 and ParentName stays
                                    // empty.
                                    DataTable dwUserData = ocGuest.GetCompParentName(iUserId, vEventId);
                                    if (dwUserData == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    int ParentId = 0;
                                    String ParentName = String.Empty;
                                    foreach (DataRow dx in dwUserData.Rows)
                                    {
                                        ParentId = Convert.ToInt32(dx["UserId"]);
                                        ParentName = Convert.ToString(dx["FirstName"]) + " " + Convert.ToString(dx["LastName"]);
                                    }
                                    dict.Add("ParentId", Convert.ToString(ParentId));
                                    dict.Add("ParentName", ParentName);
                                    // The same dictionary instance goes into both the group's list
                                    // and the flat list.
                                    lstGuest.Add(dict);
                                    lstGuestAll.Add(dict);
                                }
                            }
                            else if (vFAttend == 1)
                            {
                                DataRow[] dwGAccess = dsLUserGroupAccessOcc.Select("GuestStatus='1'");
                                if (dwGAccess.Length > 0)
                                {
                                    dict.Add("GroupId", Convert.ToString(iGroupId2));
                                    dict.Add("GroupName", vGroupName);
                                    dict.Add("GroupCount", Convert.ToString(Count));
                                    dict.Add("UserId", Convert.ToString(iUserId));
                                    dict.Add("UserName", Convert.ToString(vFirstName) + " " + Convert.ToString(vLastName));
                                    dict.Add("CreatedName", Convert.ToString(vCreatedBy));
                                    dict.Add("FavoriteFlag", Convert.ToString(vFavFlag));
                                    DataTable dwUserData = ocGuest.GetCompParentName(iUserId, vEventId);
                                    if (dwUserData == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    int ParentId = 0;
                                    String ParentName = String.Empty;
                                    foreach (DataRow dx in dwUserData.Rows)
                                    {
                                        ParentId = Convert.ToInt32(dx["UserId"]);
                                        ParentName = Convert.ToString(dx["FirstName"]) + " " + Convert.ToString(dx["LastName"]);
                                    }
                                    dict.Add("ParentId", Convert.ToString(ParentId));
                                    dict.Add("ParentName", ParentName);
                                    lstGuest.Add(dict);
                                    lstGuestAll.Add(dict);
                                }
                            }
                            else if (vFAttend == 2)
                            {
                                DataRow[] dwGAccess = dsLUserGroupAccessOcc.Select("GuestStatus='2'");
                                if (dwGAccess.Length > 0)
                                {
                                    dict.Add("GroupId", Convert.ToString(iGroupId2));
                                    dict.Add("GroupName", vGroupName);
                                    dict.Add("GroupCount", Convert.ToString(Count));
                                    dict.Add("UserId", Convert.ToString(iUserId));
                                    dict.Add("UserName", Convert.ToString(vFirstName) + " " + Convert.ToString(vLastName));
                                    dict.Add("CreatedName", Convert.ToString(vCreatedBy));
                                    dict.Add("FavoriteFlag", Convert.ToString(vFavFlag));
                                    DataTable dwUserData = ocGuest.GetCompParentName(iUserId, vEventId);
                                    if (dwUserData == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    int ParentId = 0;
                                    String ParentName = String.Empty;
                                    foreach (DataRow dx in dwUserData.Rows)
                                    {
                                        ParentId = Convert.ToInt32(dx["UserId"]);
                                        ParentName = Convert.ToString(dx["FirstName"]) + " " + Convert.ToString(dx["LastName"]);
                                    }
                                    dict.Add("ParentId", Convert.ToString(ParentId));
                                    dict.Add("ParentName", ParentName);
                                    lstGuest.Add(dict);
                                    lstGuestAll.Add(dict);
                                }
                            }
                            else
                            {
                                dict.Add("GroupId", Convert.ToString(iGroupId2));
                                dict.Add("GroupName", vGroupName);
                                dict.Add("GroupCount", Convert.ToString(Count));
                                dict.Add("UserId", Convert.ToString(iUserId));
                                dict.Add("UserName", Convert.ToString(vFirstName) + " " + Convert.ToString(vLastName));
                                dict.Add("CreatedName", Convert.ToString(vCreatedBy));
                                dict.Add("FavoriteFlag", Convert.ToString(vFavFlag));
                                DataTable dwUserData = ocGuest.GetCompParentName(iUserId, vEventId);
                                if (dwUserData == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                int ParentId = 0;
                                String ParentName = String.Empty;
                                foreach (DataRow dx in dwUserData.Rows)
                                {
                                    ParentId = Convert.ToInt32(dx["UserId"]);
                                    ParentName = Convert.ToString(dx["FirstName"]) + " " + Convert.ToString(dx["LastName"]);
                                }
                                dict.Add("ParentId", Convert.ToString(ParentId));
                                dict.Add("ParentName", ParentName);
                                lstGuest.Add(dict);
                                lstGuestAll.Add(dict);
                            }
                        }
                        
                    }
                    else
                    {
                        // A group with no matching guests gets one placeholder entry with only the
                        // group fields and no UserId, and that entry also goes into the flat list.
                        // A group whose guests were all removed by the status filter gets no entry
                        // at all.
                        dict = new Dictionary<string, object>();
                        dict.Add("GroupId", Convert.ToString(iGroupId2));
                        dict.Add("GroupName", vGroupName);
                        dict.Add("GroupCount", Convert.ToString(Count));
                        lstGuest.Add(dict);
                        lstGuestAll.Add(dict);
                    }

                    dict1.Add("Guests", lstGuest);
                    
                    lstGroup.Add(dict1);
                }
                Dictionary<string, object> dictAll = new Dictionary<string, object>();
                dictAll.Add("Guests", lstGuestAll);
                dictAll.Add("Groups", lstGroup);
                return giveJson(dictAll);
            }
            catch (Exception ex)
            {
                // Errors are recorded on the instance and logged with the event id. Callers can
                // tell failure from success only by the empty string or by cErrorFlag.
                cErrorFlag = true;
                cErrorLog = "GetEventAllUser :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return string.Empty;
            }
        }  

        /// <summary>
        /// Returns JSON with "success" and "data". On success, "success" is "1" and "data" holds
        /// the new user-event id. On a duplicate email or guest, or on any exception, "success" is
        /// "0" and "data" holds the message.
        /// </summary>
        public string AddGuestDetails(int vEventId, int vLUserId, int vGroupId, int vGuestTypeId, string vFirstName, string vLastName, string vContactNo, string vEmail, int vRole, int vCompCount, int vAdultStatus, String vDialingCode,int vFavFlag)
        {
            try
            {
                // vFlag starts at 3 and can be changed by the email or phone checks. It is then
                // stored with the user-event row and used to look up existing links.
                int vFlag = 3; ClearErrors();
                // An empty email skips the duplicate check entirely.
                if (vEmail != string.Empty) 
                {
                    DataTable dtLUserEmail = ocGuest.CheckEmailexitsForOccgstNonUser(vEmail);
                    if (dtLUserEmail == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    if (dtLUserEmail.Rows.Count > 0)
                    {
                        int vNoUserId = 0;
                        // When several rows match, the last row's UserId and Flag win. A Flag
                        // other than 0 or 1 leaves vFlag unchanged.
                        foreach (DataRow dw in dtLUserEmail.Rows)
                        {
                            vNoUserId = Convert.ToInt32(dw["UserId"]);
                            int eFlag = Convert.ToInt32(dw["Flag"]);
                            if (eFlag == 0)
                            {
                                vFlag = 1;
                            }
                            if (eFlag == 1)
                            {
                                vFlag = 3;
                            }
                        }
                        // The method returns "Email Already Exist" before any write, but only when
                        // the matched user is already linked to this event under the current
                        // vFlag.
                        DataTable dtLUserEvents = ocGuest.CheckUserEvents(vNoUserId, vEventId, vFlag);
                        if (dtLUserEvents == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        if (dtLUserEvents.Rows.Count > 0)
                        {
                            Dictionary<string, string> dict = new Dictionary<string, string>();
                            dict.Add("success", "0");
                            dict.Add("data", "Email Already Exist");
                            return giveJson(dict);
                        }

                    }
                }
               
                int vNonGuestUserId = 0;
                int iUserEventId = 0;

                // A zero id or role stops the method only when ocGuest reports an error.
                int iLUserEventId = ocGuest.GetUserEventsIdForRole(vLUserId, vEventId);
                if (iLUserEventId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                int vEventRole = ocGuest.GetUserEventRole(iLUserEventId, vEventId);
                if (vEventRole == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // The current time is cut to whole seconds. The same dtCur value is passed to each
                // store call and to the lookup that follows it, and each lookup takes the same
                // argument list as its store call.
                DateTime dtCur = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                Boolean CheckMobile = false;
                // For guest types 2 and 3, a phone number already known within this event reuses
                // that user. The user's guest type is updated, and nothing is created. With
                // several matches, the last row's UserId is used.
                if (vGuestTypeId == 2 || vGuestTypeId == 3)
                {
                    DataTable dtLUserProfile = ocGuest.CheckMobile(vContactNo, vEventId);
                    if (dtLUserProfile == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    if (dtLUserProfile.Rows.Count > 0)
                    {
                        CheckMobile = true;
                        foreach (DataRow dwu in dtLUserProfile.Rows)
                        {
                            vNonGuestUserId = Convert.ToInt32(dwu["UserId"]);
                        }
                        Boolean vResult2 = ocGuest.UpdateUserGuestType(vNonGuestUserId, vEventId, vGuestTypeId);
                        if (!vResult2)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        iUserEventId = ocGuest.GetUserEventsIdForRole(vNonGuestUserId, vEventId);
                        if (iUserEventId == 0 && ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }

                // Reached when the phone number was not matched within the event, or when the
                // guest type is not 2 or 3. The number is then checked together with the dialing
                // code.
                if (CheckMobile == false)
                {
                    Boolean vCheckMobile = false;
                    DataTable dtUser = new DataTable();
                    // An empty contact number skips the lookup and always creates a new user.
                    if (vContactNo == "")
                    {
                        vCheckMobile = true;
                    }
                    else
                    {
                        dtUser = ocGuest.CheckMobileNumberWithDCode_New(vContactNo, vDialingCode);
                        if (dtUser == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        // No match creates a new user with vFlag 3. A match reuses the user, and
                        // vFlag comes from the last row's Flag: 0 gives 1, 1 gives 3.
                        if (dtUser.Rows.Count == 0)
                        {
                            vCheckMobile = true;
                            vFlag = 3;
                        }
                        if (dtUser.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtUser.Rows)
                            {
                                int CFlag = Convert.ToInt32(dr["Flag"]);
                                if (CFlag == 0)
                                {
                                    vFlag = 1;
                                }
                                if (CFlag == 1)
                                {
                                    vFlag = 3;
                                }
                            }
                        }
                    }
                    if (vCheckMobile == true)
                    {
                        // The creation steps run in order, and each lookup supplies the id the
                        // next store call needs: store the user, read its id, store the event
                        // link, read the user-event id, add menu and drink rows with 0, then store
                        // the role. A store that returns false without ErrorFlag does not stop the
                        // sequence.
                        Boolean vResult = ocGuest.StoreOccGuestNonUser(vFirstName, vLastName, vAdultStatus, vContactNo, vEmail, vDialingCode, vLUserId, dtCur);
                        if (!vResult)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        vNonGuestUserId = ocGuest.GetNonGuestUserId(vFirstName, vLastName, vAdultStatus, vContactNo, vEmail, vDialingCode, vLUserId, dtCur);
                        if (vNonGuestUserId == 0)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                        }
                        Boolean vRes = ocGuest.StoreUserEvents(vEventId, vNonGuestUserId, vFlag, vFavFlag, vGuestTypeId, vGroupId, vLUserId, dtCur);
                        if (!vRes)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        iUserEventId = ocGuest.GetUserEventsId(vEventId, vNonGuestUserId, vFlag, vFavFlag, vGuestTypeId, vGroupId, vLUserId, dtCur);
                        if (iUserEventId == 0)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                        }
                       

                        Boolean cRes = ocGuest.StoreGuestOccMenuDrink(iUserEventId, 0);
                        if (!cRes)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }

                        Boolean aRes = ocGuest.StoreGuestOccDrink(iUserEventId, 0);
                        if (!aRes)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }

                        Boolean vRes3 = ocGuest.StoreUserRole(iUserEventId, vRole, vEventId);
                        if (!vRes3)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }

                    }
                    else
                    {
                        // Reuses the matched user, taking the last row's UserId. Unlike the
                        // creation branch, this path adds no menu or drink rows. It passes the
                        // untruncated DateTime.Now to both the store and the lookup.
                        foreach (DataRow dr in dtUser.Rows)
                        {
                            vNonGuestUserId = Convert.ToInt32(dr["UserId"]);
                        }
                        DataTable dtLUEFlag0 = ocGuest.CheckUserEvents(vNonGuestUserId, vEventId, vFlag);
                        if (dtLUEFlag0 == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        if (dtLUEFlag0.Rows.Count == 0)
                        {
                            DateTime dt = DateTime.Now;
                            Boolean ct = ocGuest.StoreUserEvents(vEventId, vNonGuestUserId, vFlag, vFavFlag, vGuestTypeId, vGroupId, vLUserId, dt);
                            if (!ct)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            iUserEventId = ocGuest.GetUserEventsId(vEventId, vNonGuestUserId, vFlag, vFavFlag, vGuestTypeId, vGroupId, vLUserId, dt);
                            if (iUserEventId == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }

                           
                            Boolean vRes = ocGuest.StoreUserRole(iUserEventId, vRole, vEventId);
                            if (!vRes)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                        }
                        else
                        {
                            // The user is already linked to this event under vFlag, so the method
                            // returns before any write.
                            Dictionary<string, string> dict = new Dictionary<string, string>();
                            dict.Add("success", "0");
                            dict.Add("data", "Guest Already Exist");
                            return giveJson(dict);
                        }
                    }
                }
               
                // Every path that reaches this point, including the reuse by phone for types 2 and
                // 3, gets one notification row per master NotiId, each stored with value 1.
                DataTable dtLNotiMaster = ocGuest.GetNotificationMaster();
                if (dtLNotiMaster == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                
                foreach (DataRow dw in dtLNotiMaster.Rows)
                {
                    int NotiId = Convert.ToInt32(dw["NotiId"]);

                    Boolean aRes = ocGuest.StoreUserNotification(iUserEventId, NotiId, 1);
                    if (!aRes)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                Dictionary<string, string> dict1 = new Dictionary<string, string>();
                dict1.Add("success", "1");
                dict1.Add("data", Convert.ToString(iUserEventId));
                return giveJson(dict1);
            }
            catch (Exception ex)
            {
                // Unlike GetEventAllUser, this method still returns JSON on failure, with
                // "success" "0" and the logged message as "data".
                cErrorFlag = true;
                cErrorLog = "AddGuestDetails: " + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("success", "0");
                dict.Add("data", cErrorLog);
                return giveJson(dict);
            }
        }
    }
}
