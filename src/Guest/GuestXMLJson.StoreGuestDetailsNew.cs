/*
 * Adds a guest, and optionally a companion of another guest, to an event, and returns a JSON
 * string whose "success" is "1" with the user id as "data", or "0" with a message. The method
 * first rejects an email already linked to the event. It then lets roles 1 to 3 through, while
 * other callers must pass companion or group quota checks. After that it reuses a user found by
 * mobile or email, or creates one with a hashed random password and an OTP. It links that user to
 * the event, the parent guest and the parent's occurrences, and subscribes it to every
 * notification. Failures from ocGuest (a null table, false, or 0 with ErrorFlag set) become
 * exceptions that the single catch block turns into an error response.
 */
using ErrorHandler;
using Guest;
using Jayrock.Json;
using System;
using System.Collections.Generic;
using System.Data;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// vParentId is the guest the new person belongs to (0 for none), vCompFlag == 1 marks the
        /// request as a companion addition, vCompCount is how many companions the new guest may
        /// bring, and vGuestTypeId values 2 and 3 take their own branch.
        /// </summary>
        public string StoreGuestDetailsNew(int vEventId, int vLUserId, int vGroupId, int vParentId, int vGuestTypeId, string vFirstName, string vLastName, string vContactNo, string vEmail, int vRole, int vCompCount, int vAdultStatus, string vDialingCode, int vCompFlag, int vFavFlag)
        {
            try
            {
                // Runs before any ocGuest call, so the ErrorFlag and ErrorLog values read below
                // come only from calls made during this request.
                ClearErrors();
                // An empty email skips the duplicate check entirely; a non-empty email is rejected
                // only when its user is already linked to this event, so a user known from another
                // event can still be added here.
                if (vEmail != string.Empty)
                {
                    DataTable dtEmail = ocGuest.CheckEmailexits(vEmail);
                    if (dtEmail == null)
                    {
                        // A null table is how ocGuest reports a failed query; throwing moves
                        // control to the catch block, which sends ErrorLog back as the "data"
                        // text.
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    if (dtEmail.Rows.Count > 0)
                    {
                        int Userid = 0;
                        // If several rows match, the UserId of the last row is the one checked
                        // against the event.
                        foreach (DataRow dr02 in dtEmail.Rows)
                        {
                            Userid = Convert.ToInt32(dr02["UserId"]);
                        }
                        DataTable dtUserEvent = ocGuest.CheckUserEvent(Userid, vEventId);
                        if (dtUserEvent == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        if (dtUserEvent.Rows.Count > 0)
                        {
                            Dictionary<string, string> jsonStatus = new Dictionary<string, string>();
                            jsonStatus.Add("success", "0");
                            jsonStatus.Add("data", "Email Already Exist");
                            // Early return: nothing has been written yet, so the request ends with
                            // no changes.
                            return giveJson(jsonStatus);
                        }
                    }

                }
                // UserId is filled by whichever creation or lookup path runs below and is the
                // value returned on success; mGuestId collects the parent's occurrence ids joined
                // with '_'.
                int UserId = 0;
                string mGuestId = "";
                int iRole = ocGuest.GetUserEventRole(vLUserId, vEventId);
                // A role of 0 is ambiguous: with ErrorFlag set it means the lookup failed, and
                // without it the caller simply has no role and falls into the default branch.
                if (iRole == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                bool pStatus = false;
                // Roles 1, 2 and 3 are always allowed to add. Every other role must pass a
                // companion or group quota check. Each branch either sets pStatus to true or
                // returns an error, so pStatus is true whenever control reaches the save block.
                switch (iRole)
                {
                    case 1:
                    case 2:
                    case 3:
                        // For these roles the companion counts are read only so that a failed
                        // query still surfaces as an error; both outcomes set pStatus to true.
                        if (vCompFlag == 1)
                        {
                            int iGuestCompCount = ocGuest.GetGuestCompCount(vParentId, vEventId);
                            if (iGuestCompCount == 0)
                            {
                                if (ocGuest.ErrorFlag == true)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                pStatus = true;
                            }
                            else
                            {
                                int iParentCompCount = ocGuest.GetParentCompCount(vParentId, vEventId);
                                if (iParentCompCount == 0)
                                {
                                    if (ocGuest.ErrorFlag == true)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                                pStatus = true;
                            }

                        }
                        else
                        {
                            pStatus = true;
                        }
                        break;
                    default:
                        // A companion may only be added when the parent guest has a companion
                        // allowance (GetGuestCompCount) above the number of companions it already
                        // has (GetParentCompCount).
                        if (vCompFlag == 1)
                        {
                            int iGuestCompCount = ocGuest.GetGuestCompCount(vParentId, vEventId);
                            if (iGuestCompCount == 0)
                            {
                                if (ocGuest.ErrorFlag == true)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            // An allowance of 0, once it is known not to be a query failure, means
                            // the parent may not have companions at all.
                            if (iGuestCompCount == 0)
                            {
                                Dictionary<string, string> jsonStatus = new Dictionary<string, string>();
                                jsonStatus.Add("success", "0");
                                jsonStatus.Add("data", "you can not add Compainon with this Guest");
                                return giveJson(jsonStatus);
                            }
                            int iParentCompCount = ocGuest.GetParentCompCount(vParentId, vEventId);
                            if (iParentCompCount == 0)
                            {
                                if (ocGuest.ErrorFlag == true)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            // Example: an allowance of 3 with 2 companions already linked gives 1,
                            // so one more is accepted; an allowance of 2 with 2 linked gives 0 and
                            // the request is refused.
                            int iTotalCompCount = iGuestCompCount - iParentCompCount;
                            if (iTotalCompCount > 0)
                            {
                                pStatus = true;
                            }
                            else
                            {
                                Dictionary<string, string> jsonStatus = new Dictionary<string, string>();
                                jsonStatus.Add("success", "0");
                                jsonStatus.Add("data", "you can not add Compainon with this Guest");
                                return giveJson(jsonStatus);
                            }

                        }
                        else
                        {
                            // Without the companion flag, the caller needs access to the target
                            // group, and the group's head count must stay within AllowedCount.
                            DataTable dtGroupAccess = ocGuest.CheckGroupAccess(vEventId, vLUserId, vGroupId);
                            if (dtGroupAccess == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            int Access = 0, AllowedCount = 0;
                            // If there are no rows, Access stays 0 and the request is refused
                            // below; if there are several, the last row's values are used.
                            foreach (DataRow dr in dtGroupAccess.Rows)
                            {
                                Access = Convert.ToInt32(dr["Access"]);
                                AllowedCount = Convert.ToInt32(dr["AllowedCount"]);
                            }

                            if (Access == 1)
                            {
                                // Access without any allowed count is treated the same as no
                                // access.
                                if (AllowedCount == 0)
                                {
                                    Dictionary<string, string> jsonStatus = new Dictionary<string, string>();
                                    jsonStatus.Add("success", "0");
                                    jsonStatus.Add("data", "you can not add Guest with this Guest");
                                    return giveJson(jsonStatus);
                                }

                                DataTable dtUserCount = ocGuest.GetUserWithCompCountAddByUserGroupIdNoComp(vLUserId, vEventId, vGroupId);
                                if (dtUserCount == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                int iCountParent = 0;
                                // Each guest the caller has added to the group counts once plus
                                // its companions. Example: rows with CompCount 0 and 2 give 1 + 3
                                // = 4.
                                foreach (DataRow dr in dtUserCount.Rows)
                                {
                                    int iCompCount = Convert.ToInt32(dr["CompCount"]);
                                    if (iCompCount == 0)
                                    {
                                        iCountParent = iCountParent + 1;
                                    }
                                    else
                                    {
                                        iCountParent = iCountParent + iCompCount + 1;
                                    }

                                }
                                // The group must not already be full, and the new guest plus its
                                // own companions must still fit. Example: with 4 counted and
                                // AllowedCount 6, vCompCount 1 gives 4 + 1 + 1 = 6 and is allowed,
                                // while vCompCount 2 gives 7 and is refused.
                                if (iCountParent < AllowedCount)
                                {
                                    int iContactMasterCount = iCountParent + 1 + vCompCount;
                                    if (iContactMasterCount <= AllowedCount)
                                    {
                                        pStatus = true;
                                    }
                                    else
                                    {
                                        Dictionary<string, string> jsonStatus = new Dictionary<string, string>();
                                        jsonStatus.Add("success", "0");
                                        jsonStatus.Add("data", "you can not add Guest with this Guest");
                                        return giveJson(jsonStatus);
                                    }
                                }
                                else
                                {
                                    Dictionary<string, string> jsonStatus = new Dictionary<string, string>();
                                    jsonStatus.Add("success", "0");
                                    jsonStatus.Add("data", "you can not add Guest with this Guest");
                                    return giveJson(jsonStatus);
                                }
                            }
                            else
                            {
                                Dictionary<string, string> jsonStatus = new Dictionary<string, string>();
                                jsonStatus.Add("success", "0");
                                jsonStatus.Add("data", "you can not add Guest with this Guest");
                                return giveJson(jsonStatus);
                            }
                        }
                        break;
                }

                if (pStatus == true)
                {
                    // Builds the current local time truncated to whole seconds; it is stored as
                    // the date the user details were added.
                    DateTime dDateAdded = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                    // A six-character random password is generated and only its hash is stored.
                    // The plain value is not included in the response.
                    String iPassword = ocGuestWeb.CreateRandomPassword(6);
                    String sPasswordHash = ocGuestWeb.CreateHash(iPassword);
                    // This OTP is stored only for a brand-new user with no OTP row. If an OTP row
                    // already exists, the stored value replaces this one.
                    String sOTP = ocGuestWeb.CreateRandomOTP(6);
                    bool pNumberExist = false;
                    // For guest types 2 and 3 the mobile number is first looked up within this
                    // event. A match only updates that user's guest type and skips every creation
                    // step, but the notifications below still run for that user.
                    if (vGuestTypeId == 2 || vGuestTypeId == 3)
                    {
                        DataTable dtMobileNumberM = ocGuest.CheckMobile(vContactNo, vEventId);
                        if (dtMobileNumberM == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        if (dtMobileNumberM.Rows.Count > 0)
                        {
                            pNumberExist = true;
                            foreach (DataRow dr in dtMobileNumberM.Rows)
                            {
                                // If several rows match, the last row's UserId is the one updated
                                // and returned.
                                UserId = Convert.ToInt32(dr["UserId"]);
                            }
                            bool bUpdateFavStatus = ocGuest.UpdateUserGuestType(UserId, vEventId, vGuestTypeId);
                            if (bUpdateFavStatus == false)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }

                    }

                    // The remaining paths decide between creating a user and attaching an existing
                    // one. They match by contact number with dialing code, or by email when no
                    // contact number is given.
                    if (pNumberExist == false)
                    {
                        bool pMobileContactNumberExist = false;
                        DataTable dtMobileNumber = new DataTable();
                        // With no contact number and no email, dtMobileNumber stays the empty
                        // table created above, so a new user is always created in that case.
                        if (vContactNo == "")
                        {
                            if (vEmail != string.Empty)
                            {
                                dtMobileNumber = ocGuest.CheckEmailexits(vEmail);
                                if (dtMobileNumber == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            // With no contact number, an email that already exists leads to the
                            // existing-user branch. This is separate from the earlier check, which
                            // only rejected emails already in this event.
                            if (dtMobileNumber.Rows.Count == 0)
                            {
                                pMobileContactNumberExist = true;
                            }
                        }
                        else
                        {
                            dtMobileNumber = ocGuest.CheckMobileNumberWithDCode(vContactNo, vDialingCode);
                            if (dtMobileNumber == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            if (dtMobileNumber.Rows.Count == 0)
                            {
                                pMobileContactNumberExist = true;
                            }
                        }
                        // The new-user path: create the master record, read back its id, and then
                        // store the OTP, role, details, event link, guest row and companion
                        // allowance in that order, since each later call needs UserId.
                        if (pMobileContactNumberExist == true)
                        {
                            bool bUserMaster = ocGuest.StoreUserMaster(vContactNo, 2, vEmail, sPasswordHash, 1);
                            if (bUserMaster == false)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            // The id is fetched back with the same arguments used to create the
                            // record; 0 with ErrorFlag set is a failure.
                            UserId = ocGuest.GetUserId(vContactNo, 2, vEmail, sPasswordHash, 1);
                            if (UserId == 0)
                            {
                                if (ocGuest.ErrorFlag == true)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            DataTable dtUserOTP = ocGuest.GetUIdOTP(UserId);
                            if (dtUserOTP == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            // An existing OTP row for this user is kept, and its value becomes
                            // sOTP; a new OTP is stored only when none exists.
                            if (dtUserOTP.Rows.Count == 0)
                            {
                                bool bUserOTP = ocGuest.StoreUserOTP(UserId, sOTP);
                                if (bUserOTP == false)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                            }
                            else
                            {
                                foreach (DataRow dr in dtUserOTP.Rows)
                                {
                                    sOTP = Convert.ToString(dr["OTP"]);
                                }
                            }

                            bool bUserRole = ocGuest.StoreUserRole(UserId, vRole, vEventId);
                            if (bUserRole == false)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            // A fixed birth date of 1 January 1900 is passed, because the request
                            // carries no birth date.
                            DateTime dDOBDateTime = new DateTime(1900, 1, 1);
                            bool bUserDetails = ocGuest.StoreUserDetails(UserId, vFirstName, vLastName, "", 0, dDOBDateTime, 0, vParentId, vLUserId, dDateAdded, vAdultStatus, vDialingCode);
                            if (bUserDetails == false)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                            bool bUserEvent = ocGuest.StoreUserEvent(UserId, vEventId, 0, vGuestTypeId, vGroupId);
                            if (bUserEvent == false)
                            {
                                throw new Exception(ocGuest.ErrorLog);

                            }
                            // vFavFlag is stored only on this new-user path; the existing-user
                            // path below passes 0 instead.
                            bool bEventGuest = ocGuest.StoreEventGuest(UserId, vEventId, vFirstName, vLastName, "", 0, vAdultStatus, vLUserId, vDialingCode, vFavFlag);
                            if (bEventGuest == false)
                            {
                                throw new Exception(ocGuest.ErrorLog);

                            }
                            bool bGuestCompCount = ocGuest.StoreGuestCompCount(UserId, vCompCount, vEventId);
                            if (bGuestCompCount == false)
                            {
                                throw new Exception(ocGuest.ErrorLog);

                            }
                           
                            // mGuestId is filled only when a parent is given. The ids are joined
                            // with '_' and split again below. Example: occurrences 5 and 9 become
                            // "5_9" and then the array [5, 9].
                            if (vParentId != 0)
                            {
                                DataTable dtUserAllOcc = ocGuest.GetUserAllOcc(vParentId, vEventId);
                                if (dtUserAllOcc == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                foreach (DataRow dr in dtUserAllOcc.Rows)
                                {
                                    int iOccId = Convert.ToInt32(dr["OccId"]);
                                    if (mGuestId == "")
                                    {
                                        mGuestId = Convert.ToString(iOccId);
                                        
                                    }
                                    else
                                    {
                                        mGuestId = mGuestId + "_" + Convert.ToString(iOccId);
                                    }
                                }
                            }
                            // When there is no parent or the parent has no occurrences, mGuestId
                            // stays empty and no occurrence rows are written.
                            if (mGuestId != "")
                            {                                
                                string[] mGuestId1 = mGuestId.Split('_');
                                for (int i = 0; i <= mGuestId1.Length - 1; i++)
                                {
                                    int EventDayOccId = Convert.ToInt32(mGuestId1[i]);
                                    // Guest types 2 and 3 are put down as attending every
                                    // occurrence of the parent, with no further checks.
                                    if (vGuestTypeId == 2 || vGuestTypeId == 3)
                                    {
                                        bool bGuestOcc = ocGuest.StoreGuestEventDefAtten(EventDayOccId, UserId, 0);
                                        if (bGuestOcc == false)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);

                                        }
                                    }
                                    else
                                    {
                                        // If the parent passes CheckParentHost (any row returned),
                                        // the new guest is also marked as attending. The same
                                        // query is repeated for each occurrence.
                                        DataTable dtGuestEventOccFav = ocGuest.CheckParentHost(vParentId, vEventId);
                                        if (dtGuestEventOccFav == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtGuestEventOccFav.Rows.Count > 0)
                                        {
                                            bool bGuestOcc = ocGuest.StoreGuestEventDefAtten(EventDayOccId, UserId, 0);
                                            if (bGuestOcc == false)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);

                                            }
                                        }
                                        else
                                        {
                                            if (vParentId != 0)
                                            {
                                                // Otherwise the new guest takes the parent's status
                                                // for that occurrence: 0 goes to
                                                // StoreGuestEventTable, 1 to attending, and any
                                                // other value to not attending. A 0 with ErrorFlag
                                                // set is a failure instead.
                                                int pOccStatus = ocGuest.GetGuestOccStatus(EventDayOccId, vParentId);
                                                if (pOccStatus == 0)
                                                {
                                                    if (ocGuest.ErrorFlag == true)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);
                                                    }

                                                }
                                                if (pOccStatus == 0)
                                                {
                                                    bool bGuestOcc = ocGuest.StoreGuestEventTable(EventDayOccId, UserId, 0, 0);
                                                    if (bGuestOcc == false)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);

                                                    }

                                                }
                                                else if (pOccStatus == 1)
                                                {
                                                    bool bGuestOcc = ocGuest.StoreGuestEventDefAtten(EventDayOccId, UserId, 0);
                                                    if (bGuestOcc == false)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);

                                                    }
                                                }
                                                else
                                                {
                                                    bool bGuestOcc = ocGuest.StoreGuestEventDefNotAtten(EventDayOccId, UserId, 0);
                                                    if (bGuestOcc == false)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);

                                                    }

                                                }


                                            }
                                            else
                                            {
                                                bool bGuestOcc = ocGuest.StoreGuestEventTable(EventDayOccId, UserId, 0, 0);
                                                if (bGuestOcc == false)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);

                                                }


                                            }

                                        }

                                    }
                                }
                            }

                            // The companion link is stored after the occurrences on this path.
                            // Afterwards the parent's allowance is raised to match its actual
                            // companion count when that count now exceeds it. Example: an
                            // allowance of 2 with 3 linked companions stores 3.
                            if (vParentId != 0)
                            {
                                bool bUserComp = ocGuest.StoreUserCompanion(UserId, vEventId, vParentId);
                                if (bUserComp == false)
                                {
                                    throw new Exception(ocGuest.ErrorLog);

                                }

                                int iParentCount = ocGuest.GetParentCompCount(vParentId, vEventId);
                                if (iParentCount == 0)
                                {
                                    if (ocGuest.ErrorFlag == true)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);

                                    }

                                }
                                int iGuestCompCount = ocGuest.GetGuestCompCount(vParentId, vEventId);
                                if (iGuestCompCount == 0)
                                {
                                    if (ocGuest.ErrorFlag == true)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);

                                    }

                                }
                                if (iParentCount > iGuestCompCount)
                                {
                                    bool bParentCompCount = ocGuest.StoreGuestCompCount(vParentId, iParentCount, vEventId);
                                    if (bParentCompCount == false)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The existing-user path uses the matched user, taking the last row's
                            // UserId when several match, and adds a role for this event only if
                            // the user has none yet.
                            foreach (DataRow dr in dtMobileNumber.Rows)
                            {
                                UserId = Convert.ToInt32(dr["UserId"]);
                            }


                            DataTable dtUserEventRole = ocGuest.CheckUserEventRole(vEventId, UserId);
                            if (dtUserEventRole == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            if(dtUserEventRole.Rows.Count == 0)
                            {
                                bool bUserRole = ocGuest.StoreUserRole(UserId, vRole, vEventId);
                                if (bUserRole == false)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                            }
                            DataTable dtUserEvent = ocGuest.CheckUserEvent(UserId, vEventId);
                            if (dtUserEvent == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            // A user already linked to this event is refused with "Guest Already
                            // Exist", and no notifications are stored. Otherwise the same event,
                            // guest and companion records as for a new user are written, in a
                            // different order.
                            if (dtUserEvent.Rows.Count == 0)
                            {
                                bool bUserEvent = ocGuest.StoreUserEvent(UserId, vEventId, 0, vGuestTypeId, vGroupId);
                                if (bUserEvent == false)
                                {
                                    throw new Exception(ocGuest.ErrorLog);

                                }
                                bool bEventGuest = ocGuest.StoreEventGuest(UserId, vEventId, vFirstName, vLastName, "", 0, vAdultStatus, vLUserId, vDialingCode, 0);
                                if (bEventGuest == false)
                                {
                                    throw new Exception(ocGuest.ErrorLog);

                                }
                                bool bGuestCompCount = ocGuest.StoreGuestCompCount(UserId, vCompCount, vEventId);
                                if (bGuestCompCount == false)
                                {
                                    throw new Exception(ocGuest.ErrorLog);

                                }
                                if (vParentId != 0)
                                {
                                    DataTable dtUserAllOcc = ocGuest.GetUserAllOcc(vParentId, vEventId);
                                    if (dtUserAllOcc == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    // On this path mGuestId has not been filled earlier, so it is
                                    // built here from the parent's occurrences, in the same
                                    // '_'-joined form.
                                    if (mGuestId == "")
                                    {
                                        foreach (DataRow dr in dtUserAllOcc.Rows)
                                        {
                                            int iOccId = Convert.ToInt32(dr["OccId"]);
                                            if (mGuestId == "")
                                            {
                                                mGuestId = Convert.ToString(iOccId);
                                            }
                                            else
                                            {
                                                mGuestId = mGuestId + "_" + Convert.ToString(iOccId);
                                            }
                                        }
                                    }

                                    // Here the companion link and allowance update run before the
                                    // occurrence rows, unlike the new-user path, where they run
                                    // after.
                                    if (vParentId != 0)
                                    {
                                        bool bUserComp = ocGuest.StoreUserCompanion(UserId, vEventId, vParentId);
                                        if (bUserComp == false)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);

                                        }

                                        int iParentCount = ocGuest.GetParentCompCount(vParentId, vEventId);
                                        if (iParentCount == 0)
                                        {
                                            if (ocGuest.ErrorFlag == true)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);

                                            }

                                        }
                                        int iGuestCompCount = ocGuest.GetGuestCompCount(vParentId, vEventId);
                                        if (iGuestCompCount == 0)
                                        {
                                            if (ocGuest.ErrorFlag == true)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);

                                            }

                                        }
                                        if (iParentCount > iGuestCompCount)
                                        {
                                            bool bParentCompCount = ocGuest.StoreGuestCompCount(vParentId, iParentCount, vEventId);
                                            if (bParentCompCount == false)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);
                                            }
                                        }
                                    }
                                }

                                // Occurrence rows follow the same rules as for a new user: types 2
                                // and 3 attend; otherwise a CheckParentHost match means attend;
                                // otherwise the parent's status 0, 1 or any other value decides
                                // the call.
                                if (mGuestId != "")
                                {

                                    string[] mGuestId2 = mGuestId.Split('_');
                                    for (int i = 0; i <= mGuestId2.Length - 1; i++)
                                    {
                                        int EventDayOccId = Convert.ToInt32(mGuestId2[i]);
                                        if (vGuestTypeId == 2 || vGuestTypeId == 3)
                                        {
                                            bool bGuestOcc = ocGuest.StoreGuestEventDefAtten(EventDayOccId, UserId, 0);
                                            if (bGuestOcc == false)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);

                                            }
                                        }
                                        else
                                        {
                                            DataTable dtGuestEventOccFav = ocGuest.CheckParentHost(vParentId, vEventId);
                                            if (dtGuestEventOccFav == null)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);
                                            }
                                            if (dtGuestEventOccFav.Rows.Count > 0)
                                            {
                                                bool bGuestOcc = ocGuest.StoreGuestEventDefAtten(EventDayOccId, UserId, 0);
                                                if (bGuestOcc == false)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);

                                                }
                                            }
                                            else
                                            {
                                                if (vParentId != 0)
                                                {
                                                    int pOccStatus = ocGuest.GetGuestOccStatus(EventDayOccId, vParentId);
                                                    if (pOccStatus == 0)
                                                    {
                                                        if (ocGuest.ErrorFlag == true)
                                                        {
                                                            throw new Exception(ocGuest.ErrorLog);
                                                        }

                                                    }
                                                    if (pOccStatus == 0)
                                                    {
                                                        bool bGuestOcc = ocGuest.StoreGuestEventTable(EventDayOccId, UserId, 0, 0);
                                                        if (bGuestOcc == false)
                                                        {
                                                            throw new Exception(ocGuest.ErrorLog);

                                                        }

                                                    }
                                                    else if (pOccStatus == 1)
                                                    {
                                                        bool bGuestOcc = ocGuest.StoreGuestEventDefAtten(EventDayOccId, UserId, 0);
                                                        if (bGuestOcc == false)
                                                        {
                                                            throw new Exception(ocGuest.ErrorLog);

                                                        }
                                                    }
                                                    else
                                                    {
                                                        bool bGuestOcc = ocGuest.StoreGuestEventDefNotAtten(EventDayOccId, UserId, 0);
                                                        if (bGuestOcc == false)
                                                        {
                                                            throw new Exception(ocGuest.ErrorLog);

                                                        }

                                                    }


                                                }
                                                else
                                                {
                                                    bool bGuestOcc = ocGuest.StoreGuestEventTable(EventDayOccId, UserId, 0, 0);
                                                    if (bGuestOcc == false)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);

                                                    }


                                                }

                                            }

                                        }
                                    }
                                }
                            }
                            else
                            {
                                Dictionary<string, string> jsonStatus = new Dictionary<string, string>();
                                jsonStatus.Add("success", "0");
                                jsonStatus.Add("data", "Guest Already Exist");
                                return giveJson(jsonStatus);
                            }

                        }

                    }
                                      
                    // Every notification id in the master table is stored for the resulting user
                    // with the value 1. A failed insert aborts the request, even though the user
                    // and event rows were written before it.
                    DataTable dtNotificationMaster = ocGuest.GetNotificationMaster();
                    if (dtNotificationMaster == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // An empty notification table stores nothing and is not treated as an error.
                    foreach (DataRow dr in dtNotificationMaster.Rows)
                    {
                        int NotiId = Convert.ToInt32(dr["NotiId"]);

                        bool bNotification = ocGuest.StoreUserNotification(UserId, NotiId, 1);
                        if (bNotification == false)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }


                    }
                }

                // UserId is sent as text. It is the created user, the matched existing user, or
                // the type 2/3 user whose guest type was updated.
                Dictionary<string, string> json = new Dictionary<string, string>();
                json.Add("success", "1");
                json.Add("data", Convert.ToString(UserId));
                return giveJson(json);

            }
            catch (Exception ex)
            {
                // Every exception thrown above ends here. The method name is prefixed to the
                // message and the result is kept in cErrorLog, which is logged with the event id
                // and also returned as "data" with "success" "0".
                cErrorFlag = true;
                cErrorLog = "StoreGuestDetailsNew :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<string, string> json = new Dictionary<string, string>();
                json.Add("success", "0");
                json.Add("data", cErrorLog);
                return giveJson(json);
            }
        }
    }
}
