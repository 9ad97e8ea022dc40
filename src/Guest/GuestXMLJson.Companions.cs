/*
 * Registers, removes and lists a guest's companions for an event, and each method returns a JSON
 * string that giveJson builds from a dictionary. AddCompanion and DeleteGuest run a fixed sequence
 * of ocGuest calls. Most of those calls count as failed when they return a null table, a 0 id or
 * false while ocGuest.ErrorFlag is set, though some throw on any failure. Any exception becomes a
 * reply of success "0" with the message as data. The two read methods walk the companion rows from
 * ocGuest.GetGuestAllCompDetails, and the second also adds the menu and drink choices for each
 * companion. Every failure path sets the shared cErrorFlag and cErrorLog fields and logs through
 * objErr under "Wedding".
 */
#region ... Using ...

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.Schema;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth;

#endregion

namespace Guest
{
    public partial class GuestXMLJson
    {
        #region ... Class Functions ...

        /// <summary>
        /// @vOccIds in the form occid'_'adultstatus, separated by '|'
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vLUserId"></param>
        /// <param name="vGroupId"></param>
        /// <param name="vParentId"></param>
        /// <param name="vGuestTypeId"></param>
        /// <param name="vFirstName"></param>
        /// <param name="vLastName"></param>
        /// <param name="vContactNo"></param>
        /// <param name="vEmail"></param>
        /// <param name="vRole"></param>
        /// <param name="vOccIds"></param>
        /// <param name="vAdultStatus"></param>
        /// <returns></returns>
        public string AddCompanion(int vEventId, int vLUserId, int vGroupId, int vParentId, int vGuestTypeId, string vFirstName,
                                  string vLastName, string vContactNo, string vEmail, int vRole, string vOccIds, int vAdultStatus, string vDialingCode, int vFavFlag, int vFoodPref, int vDrinkPref)
        {
            // Runs in stages. It resolves the parent's GuestId and GuestType, then refuses an
            // email already attached to the event. It then decides whether the contact number
            // matches an existing user. It either creates a non-user record or reuses the matched
            // user, storing event membership, food, drink, role, the parent link and occasions.
            // Last, it subscribes the UserEvents row to every notification. Both "already exist"
            // replies return before any Store call; on success data holds the UserEvents id.
            try
            {
                List<Dictionary<string, string>> objData = new List<Dictionary<string, string>>();
                int vHostId = 0;
                int vGuestType = 0;
                // Looks up the parent guest. The host id and guest type read here feed
                // StoreUserCompMaster and every GetParentId call below. With several rows the last
                // row wins, and with no rows both values stay 0.
                DataTable dtGuestDetails = ocGuest.GetGuestIdAndType(vParentId);
                if (dtGuestDetails == null)
                {
                    // A null table only aborts when ErrorFlag is set. The same check-then-throw
                    // pattern guards most ocGuest calls in this file, while some calls below throw
                    // on null or false without looking at the flag.
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                if (dtGuestDetails.Rows.Count > 0)
                {
                    foreach (DataRow dtrow in dtGuestDetails.Rows)
                    {
                        vHostId = Convert.ToInt32(dtrow["GuestId"]);
                        vGuestType = Convert.ToInt32(dtrow["GuestType"]);
                    }
                }

                // Starts at 4. The email lookup below may switch it to 2, and its final value goes
                // to every CheckUserEvents, StoreUserEvents, GetUserEventsId and
                // StoreUserCompMaster call in this method.
                int vLoginType = 4;
                ClearErrors();
                // An empty email skips the duplicate check entirely, so a companion with no email
                // is never refused at this stage.
                if (vEmail != string.Empty)
                {
                    DataTable dgUser = ocGuest.CheckEmailexitsForOccgstNonUser(vEmail);
                    if (dgUser == null)
                    {
                        if (ocGuest.ErrorFlag == true)
                            throw new Exception(ocGuest.ErrorLog);
                    }
                    if (dgUser.Rows.Count > 0)
                    {
                        int vGUserId = 0;
                        // Only the last row's UserId and Flag survive the loop. Flag 0 sets login
                        // type 2, Flag 1 sets 4, and any other value keeps the earlier setting.
                        // For example, rows (UserId 7, Flag 1) then (UserId 9, Flag 0) leave
                        // vGUserId 9 and login type 2.
                        foreach (DataRow dr in dgUser.Rows)
                        {
                            vGUserId = Convert.ToInt32(dr["UserId"]);
                            int vTypeFlag = Convert.ToInt32(dr["Flag"]);
                            if (vTypeFlag == 0)
                            {
                                vLoginType = 2;
                            }
                            if (vTypeFlag == 1)
                            {
                                vLoginType = 4;
                            }
                        }
                        // A null result throws here without checking ErrorFlag. Any returned row
                        // means the email's owner is already in this event under that login type,
                        // so the request is refused.
                        DataTable dtGuestdetailUEvents = ocGuest.CheckUserEvents(vGUserId, vEventId, vLoginType);
                        if (dtGuestdetailUEvents == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        if (dtGuestdetailUEvents.Rows.Count > 0)
                        {
                            Dictionary<string, string> dictnon = new Dictionary<string, string>();
                            // The refusal uses the same keys as the error path, with success "0"
                            // and a readable message in data, so callers tell it apart only by the
                            // message text.
                            dictnon.Add("success", Convert.ToString(0));
                            dictnon.Add("data", "Email Already Exist");
                            return giveJson(dictnon);
                        }

                    }
                }
                // This is used to check whether the Guest is already present in the Guest/Guest Master and also as User status
                int vGuestIds = 0;
                int vUserEventsId = 0;  // Store User Events Id
                int vUserRoleId = 0;
                // Resolves the caller's UserEvents id and then the caller's role for the event. A
                // 0 from either lookup only aborts when ocGuest.ErrorFlag is set; otherwise the
                // method carries on.
                int vUserDetailId = ocGuest.GetUserEventsIdForRole(vLUserId, vEventId);
                if (vUserDetailId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }

                vUserRoleId = ocGuest.GetUserEventRole(vUserDetailId, vEventId);
                if (vUserRoleId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                // Rebuilds the current local time from its parts, which drops the sub-second
                // fraction, so 14:05:09.734 becomes 14:05:09.000. The non-user branch passes this
                // same value to each store call and to the Get...Id lookup that follows it.
                DateTime dtToday = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                bool vNonUserFlag = false;
                DataTable dtGDetails = new DataTable();
                // The companion is handled as a non-user when no contact number is given, or when
                // CheckMobileNumberWithDCode_New finds no row for the number and dialing code.
                // Otherwise the matched rows are reused in the else branch below.
                if (vContactNo == "")
                {
                    vNonUserFlag = true;
                }
                else
                {
                    dtGDetails = ocGuest.CheckMobileNumberWithDCode_New(vContactNo, vDialingCode);
                    if (dtGDetails == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    if (dtGDetails.Rows.Count == 0)
                    {
                        vNonUserFlag = true;
                    }
                }
                if (vNonUserFlag)
                {
                    // Creates the non-user record, then reads its id back by passing
                    // GetNonGuestUserId exactly the same field values and timestamp. A false or 0
                    // result is ignored unless ErrorFlag is set.
                    bool vRFlag = ocGuest.StoreOccGuestNonUser(vFirstName, vLastName, vAdultStatus, vContactNo, vEmail, vDialingCode, vLUserId, dtToday);
                    if (vRFlag == false)
                    {
                        if (ocGuest.ErrorFlag == true)
                            throw new Exception(ocGuest.ErrorLog);
                    }

                    vGuestIds = ocGuest.GetNonGuestUserId(vFirstName, vLastName, vAdultStatus, vContactNo, vEmail, vDialingCode, vLUserId, dtToday);
                    if (vGuestIds == 0)
                    {
                        if (ocGuest.ErrorFlag == true)
                            throw new Exception(ocGuest.ErrorLog);
                    }

                    // Adds the new person to the event, then fetches the UserEvents id with the
                    // same eight arguments. That id keys the food, drink, role, occasion and
                    // notification rows written afterwards. A false from StoreUserEvents throws
                    // whatever ErrorFlag says.
                    bool ret1 = ocGuest.StoreUserEvents(vEventId, vGuestIds, vLoginType, vFavFlag, vGuestTypeId, vGroupId, vLUserId, dtToday);
                    if (!ret1)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    vUserEventsId = ocGuest.GetUserEventsId(vEventId, vGuestIds, vLoginType, vFavFlag, vGuestTypeId, vGroupId, vLUserId, dtToday);
                    if (vUserEventsId == 0)
                    {
                        if (ocGuest.ErrorFlag == true)
                            throw new Exception(ocGuest.ErrorLog);
                    }
                    // Food and drink preferences are stored before the role in this branch.
                    // StoreUserRole then runs without first checking for an existing role, whereas
                    // the existing-user branch checks.
                    bool ret2 = ocGuest.StoreGuestOccMenuDrink(vUserEventsId, vFoodPref);
                    if (!ret2)
                    {
                        if (ocGuest.ErrorFlag == true)
                            throw new Exception(ocGuest.ErrorLog);
                    }

                    bool ret3 = ocGuest.StoreGuestOccDrink(vUserEventsId, vDrinkPref);
                    if (!ret3)
                    {
                        if (ocGuest.ErrorFlag == true)
                            throw new Exception(ocGuest.ErrorLog);
                    }
                    // A false result from StoreUserRole throws unconditionally, unlike the food
                    // and drink stores just above it.
                    bool ret = ocGuest.StoreUserRole(vUserEventsId, vRole, vEventId);
                    if (!ret)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // With a non-zero parent, a link row is stored from the host id and guest type
                    // resolved at the top to the newly created guest id. With parent 0 no link is
                    // written.
                    if (vParentId != 0)
                    {
                        // This is used to insert the Companion details in the User comp master.
                        bool ret4 = ocGuest.StoreUserCompMaster(vHostId, vGuestIds, vGuestType, vLoginType, vLUserId, dtToday);
                        if (!ret4)
                        {
                            if (ocGuest.ErrorFlag == true)
                                throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    // This code is used to insert the occasions in sequence wise.
                    if (vOccIds != "")
                    {
                        // To Store the Adult Child Status

                        string[] SArrOccId = vOccIds.Split(Convert.ToChar("|"));
                        if (SArrOccId.Length != 0)
                        {
                            // Each '|'-separated item is an occasion id and an adult/child status
                            // joined by '_'. For vOccIds "12_1|15_0" the loop handles (12, 1) and
                            // then (15, 0). An item without '_' or with non-numeric parts throws
                            // and ends in the catch block.
                            for (int j = 0; j <= SArrOccId.Length - 1; j++)
                            {
                                string vOIds = Convert.ToString(SArrOccId[j]);
                                // SplitOccId By Underscore(_).....
                                string[] SArrOccIdSplit = vOIds.Split('_');
                                int vOccId = Convert.ToInt32(SArrOccIdSplit[0]); // Occ Id
                                int vAduOrChaStatus = Convert.ToInt32(SArrOccIdSplit[1]);
                                // GetParentId resolves an id from the event, the host id and guest
                                // type, and the occasion id. A 0 without ErrorFlag skips this
                                // occasion silently instead of failing the request.
                                int vCompOccId = ocGuest.GetParentId(vEventId, vHostId, vGuestType, vOccId); // Valid Comp Occ Id
                                if (vCompOccId == 0)
                                {
                                    if (ocGuest.ErrorFlag)
                                        throw new Exception(ocGuest.ErrorLog);
                                }
                                if (vCompOccId != 0)
                                {
                                    // Links the occasion to the new UserEvents row with the item's
                                    // adult/child status, a fixed 0 in the fourth position, and
                                    // the id from GetParentId.
                                    bool vRetFlagLink = ocGuest.StoreOccGuestMaster(vOccId, vUserEventsId, vAduOrChaStatus, 0, vCompOccId, vLUserId, dtToday);
                                    if (!vRetFlagLink)
                                    {
                                        if (ocGuest.ErrorFlag == true)
                                            throw new Exception(ocGuest.ErrorLog);
                                    }

                                }
                            }
                        }
                    }
                }
                else
                {
                    // When several rows match the number, the last row's UserId becomes the guest
                    // id.
                    foreach (DataRow dr in dtGDetails.Rows)
                    {
                        vGuestIds = Convert.ToInt32(dr["UserId"]);
                    }
                    // Checks whether that user already belongs to the event under the current
                    // login type. Registration continues only when no row is found; otherwise the
                    // reply is "Guest Already Exist" with success "0".
                    DataTable dtGuestUser = ocGuest.CheckUserEvents(vGuestIds, vEventId, vLoginType);
                    if (dtGuestUser == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    if (dtGuestUser.Rows.Count == 0)
                    {
                        // This branch passes DateTime.Now with milliseconds to StoreUserEvents and
                        // GetUserEventsId, giving both calls the same value. StoreUserCompMaster
                        // and StoreOccGuestMaster below still receive the truncated dtToday.
                        DateTime vCurr_Date = DateTime.Now;
                        // If not then the guest details should be entered in the UserEvents.
                        bool retu = ocGuest.StoreUserEvents(vEventId, vGuestIds, vLoginType, vFavFlag, vGuestTypeId, vGroupId, vLUserId, vCurr_Date);
                        if (!retu)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        vUserEventsId = ocGuest.GetUserEventsId(vEventId, vGuestIds, vLoginType, vFavFlag, vGuestTypeId, vGroupId, vLUserId, vCurr_Date);
                        if (vUserEventsId == 0)
                        {
                            if (ocGuest.ErrorFlag == true)
                                throw new Exception(ocGuest.ErrorLog);
                        }
                        // The role is written only when CheckUserEventRole returns no row for this
                        // event and UserEvents id, so a role that already exists is left as it is.
                        DataTable dtUserPresence = ocGuest.CheckUserEventRole(vEventId, vUserEventsId);
                        if (dtUserPresence == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        if (dtUserPresence.Rows.Count == 0)
                        {
                            bool reta = ocGuest.StoreUserRole(vUserEventsId, vRole, vEventId);
                            if (!reta)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        // Food and drink preferences come after the role here, the reverse of the
                        // non-user branch. Their failures only abort when ErrorFlag is set.
                        bool ret1 = ocGuest.StoreGuestOccMenuDrink(vUserEventsId, vFoodPref);
                        if (!ret1)
                        {
                            if (ocGuest.ErrorFlag == true)
                                throw new Exception(ocGuest.ErrorLog);
                        }

                        bool ret2 = ocGuest.StoreGuestOccDrink(vUserEventsId, vDrinkPref);
                        if (!ret2)
                        {
                            if (ocGuest.ErrorFlag == true)
                                throw new Exception(ocGuest.ErrorLog);
                        }
                        // Writes the same parent link as the non-user branch, with the matched
                        // user's id as the companion.
                        if (vParentId != 0)
                        {
                            // This is used to insert the Companion details in the User comp master.
                            bool ret = ocGuest.StoreUserCompMaster(vHostId, vGuestIds, vGuestType, vLoginType, vLUserId, dtToday);
                            if (!ret)
                            {
                                if (ocGuest.ErrorFlag == true)
                                    throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        // This code is used to insert the occasions in sequence wise.
                        if (vOccIds != "")
                        {
                            string[] SArrOccId = vOccIds.Split(Convert.ToChar("|"));
                            if (SArrOccId.Length != 0)
                            {
                                // Parses occasions the same way as the non-user branch:
                                // 'occid_status' items separated by '|', with occasions that
                                // GetParentId cannot resolve skipped.
                                for (int j = 0; j <= SArrOccId.Length - 1; j++)
                                {
                                    string vOIds = Convert.ToString(SArrOccId[j]);
                                    // SplitOccId By Underscore(_).....
                                    string[] SArrOccIdSplit = vOIds.Split('_');
                                    int vOccId = Convert.ToInt32(SArrOccIdSplit[0]); // Occ Id
                                    int vAduOrChaStatus = Convert.ToInt32(SArrOccIdSplit[1]);
                                    int vCompOccId =ocGuest.GetParentId(vEventId, vHostId, vGuestType, vOccId); // Valid Comp Occ Id
                                    if (vCompOccId == 0)
                                    {
                                        if (ocGuest.ErrorFlag)
                                            throw new Exception(ocGuest.ErrorLog);
                                    }
                                    if (vCompOccId != 0)
                                    {
                                        bool vRetFlag = ocGuest.StoreOccGuestMaster(vOccId, vUserEventsId, vAduOrChaStatus, 0, vCompOccId, vLUserId, dtToday);
                                        if (!vRetFlag)
                                        {
                                            if (ocGuest.ErrorFlag == true)
                                                throw new Exception(ocGuest.ErrorLog);
                                        }

                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Dictionary<string, string> dictnon = new Dictionary<string, string>();
                        dictnon.Add("success", Convert.ToString(0));
                        dictnon.Add("data", "Guest Already Exist");
                        return giveJson(dictnon);
                    }
                }
                // Both registration branches arrive here with vUserEventsId set. Each row of the
                // notification master becomes a StoreUserNotification row for it with the value 1,
                // and the first store that fails throws.
                DataTable dtNoti = new DataTable();
                dtNoti = ocGuest.GetNotificationMaster();
                if (dtNoti == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                foreach (DataRow dr in dtNoti.Rows)
                {
                    int vNotiId = Convert.ToInt32(dr["NotiId"]);
                    bool vStoreFlag = ocGuest.StoreUserNotification(vUserEventsId, vNotiId, 1);
                    if (!vStoreFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // The success reply has success "1" and the UserEvents id as text in data. That id
                // can be "0" if a lookup returned 0 without ErrorFlag being set.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("success", Convert.ToString(1));
                dict.Add("data", Convert.ToString(vUserEventsId));
                return giveJson(dict);
            }
            catch (Exception ex)
            {
                // Any exception ends here, including parse errors from vOccIds. The class-level
                // cErrorFlag and cErrorLog are set, the message is logged with the event id, and
                // the caller gets success "0" with the message as data.
                cErrorFlag = true;
                cErrorLog = "AddCompanion: " + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<string, string> dictnon = new Dictionary<string, string>();
                dictnon.Add("success", Convert.ToString(0));
                dictnon.Add("data", cErrorLog);
                return giveJson(dictnon);
            }
        }

        /// <summary>
        /// This Function is used Delete Companions story
        /// </summary>
        /// <param name="vGuestId"></param>
        /// <param name="vParentId"></param>
        /// <param name="vOccId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vRoleId"></param>
        /// <param name="vLUserId"></param>
        /// <returns></returns>
        public string DeleteGuest(int vGuestId, int vParentId, int vOccId, int vEventId, int vRoleId, int vLUserId)
        {
            // Removes one guest from one occasion. It resolves a companion occasion id when a
            // parent is given, deletes the occasion link and passes each seat row to
            // UpdateUserChair. It then resets menu and drink status and marks the occasion
            // invalid. If GetCompOccList returned no rows, it also invalidates the event
            // membership. With vOccId 0 none of this runs, and the method still returns success.
            try
            {
                ClearErrors();
                int vHostId = 0;
                int vGuestType = 0;
                // Reads GuestId and GuestType for the guest being deleted. The last row wins, and
                // both stay 0 when there is no row.
                DataTable dtGuestDetails = ocGuest.GetGuestIdAndType(vGuestId);
                if (dtGuestDetails == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                if (dtGuestDetails.Rows.Count > 0)
                {
                    foreach (DataRow dtrow in dtGuestDetails.Rows)
                    {
                        vHostId = Convert.ToInt32(dtrow["GuestId"]);
                        vGuestType = Convert.ToInt32(dtrow["GuestType"]);
                    }
                }
                // Current local time without milliseconds, which is handed to ocGuest.DeleteGuest.
                DateTime vCurrentTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                int vCompOccId = 0;
                // Only a guest with a non-zero parent gets a companion occasion id: the parent's
                // GuestId and GuestType go to GetParentId along with the occasion. For a guest
                // with no parent, vCompOccId stays 0 when passed to the delete.
                if (vParentId != 0)
                {
                    int vParentHostId = 0;
                    int vParentGuestType = 0;
                    DataTable dtParentGuest = ocGuest.GetGuestIdAndType(vParentId);
                    if (dtParentGuest == null)
                    {
                        if (ocGuest.ErrorFlag == true)
                            throw new Exception(ocGuest.ErrorLog);
                    }
                    if (dtParentGuest.Rows.Count > 0)
                    {
                        foreach (DataRow dtrow in dtParentGuest.Rows)
                        {
                            vParentHostId = Convert.ToInt32(dtrow["GuestId"]);
                            vParentGuestType = Convert.ToInt32(dtrow["GuestType"]);
                        }
                    }
                    vCompOccId = ocGuest.GetParentId(vEventId, vParentHostId, vParentGuestType, vOccId);
                    if (vCompOccId == 0)
                    {
                        if (ocGuest.ErrorFlag == true)
                            throw new Exception(ocGuest.ErrorLog);
                    }

                }
                if (vOccId != 0)
                {
                    // A false result only aborts when ErrorFlag is set, so the seat, menu, drink
                    // and invalidation steps below still run after a delete that reports false
                    // without an error.
                    bool ret = ocGuest.DeleteGuest(vGuestId, vOccId, vCompOccId, vLUserId, vCurrentTime);
                    if (!ret)
                    {
                        if (ocGuest.ErrorFlag == true)
                            throw new Exception(ocGuest.ErrorLog);
                    }
                    // Fetched after the delete call. Its row count, checked only at the end,
                    // decides whether the guest's UserEvents entry is also invalidated.
                    DataTable dtCGuest = ocGuest.GetCompOccList(vGuestId, vEventId);
                    if (dtCGuest == null)
                    {
                        if (ocGuest.ErrorFlag == true)
                            throw new Exception(ocGuest.ErrorLog);
                    }

                    // Every row for the guest in this occasion holds a table and a chair. Each
                    // pair is passed to UpdateUserChair with 0 as the third argument, and a null
                    // table or false result throws.
                    DataTable dtGet = ocGuest.GetUserOccEventTable(vGuestId, vEventId, vOccId);
                    if (dtGet == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    if (dtGet.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtGet.Rows)
                        {
                            int vChairId = Convert.ToInt32(dr["ChairId"]);
                            int vTableId = Convert.ToInt32(dr["TableId"]);

                            bool ret1 = ocGuest.UpdateUserChair(vTableId, vChairId, 0, vLUserId);
                            if (!ret1)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }
                    // Menu and drink status are set to 1 and the occasion is marked invalid for
                    // the guest. Unlike the earlier lookups, these three calls throw on any false
                    // result.
                    bool ret2 = ocGuest.ChangeGuestOccMenuStatus(vGuestId, 1);
                    if (!ret2)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    bool ret3 = ocGuest.ChengeGuestOccDrinkStatus(vGuestId, 1);
                    if (!ret3)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    bool ret4 = ocGuest.UpdateGuestOccInvalid(vGuestId, vOccId);
                    if (!ret4)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // When GetCompOccList returned no rows, the guest is also invalidated in the
                    // event's UserEvents table. With one or more rows, event membership is kept.
                    if (dtCGuest.Rows.Count == 0)
                    {
                        bool ret5 = ocGuest.InValidUserEventsTable(vGuestId, vEventId, vLUserId);
                        if (!ret5)
                        {
                            if (ocGuest.ErrorFlag == true)
                                throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }
                // The success reply carries an empty data string. Failures go through the catch
                // block, which sets the class error fields and returns success "0" with the
                // prefixed message.
                Dictionary<string, string> dictof = new Dictionary<string, string>();
                dictof.Add("success", Convert.ToString(1));
                dictof.Add("data", Convert.ToString(""));
                return giveJson(dictof);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteGuest:" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<string, string> dictof = new Dictionary<string, string>();
                dictof.Add("success", Convert.ToString(0));
                dictof.Add("data", cErrorLog);
                return giveJson(dictof);
            }
        }

        /// <summary>
        /// This Function ie used to Get the Host Companions Details
        /// </summary>
        /// <param name="vGuestId"></param>
        /// <returns></returns>
        public string GetHostCompDetails(int vGuestId)
        {
            // Lists the guest's companions by calling GetGuestAllCompDetails with vGuestId
            // unchanged and a fixed type of 1. It does not use the resolved id and type that the
            // method below uses, and it adds no menu or drink lists.
            try
            {
                List<Dictionary<string, string>> objData = new List<Dictionary<string, string>>();
                DataTable dt = ocGuest.GetGuestIdAndType(vGuestId);
                int vCType = 1;
                DataTable dtCGuest = ocGuest.GetGuestAllCompDetails(vGuestId, vCType);
                if (dtCGuest == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                if (dtCGuest.Rows.Count > 0)
                {
                    // Each companion row becomes a flat string dictionary, and the key "CopmId" is
                    // copied exactly as the column spells it. Convert.ToString turns a DBNull text
                    // column into an empty string, but a DBNull CopmId or CompType makes
                    // Convert.ToInt32 throw.
                    foreach (DataRow drv in dtCGuest.Rows)
                    {
                        Dictionary<string, string> dictco = new Dictionary<string, string>();

                        int vCompId = Convert.ToInt32(drv["CopmId"]);
                        int vCompType = Convert.ToInt32(drv["CompType"]);
                        string vFirstName = Convert.ToString(drv["FirstName"]);
                        string vLastName = Convert.ToString(drv["LastName"]);
                        string vPhoneNoCode = Convert.ToString(drv["DialingCode"]);
                        string vEmailId = Convert.ToString(drv["Email"]);
                        string vPhoneNo = Convert.ToString(drv["PhoneNo"]);

                        dictco.Add("CopmId", Convert.ToString(vCompId));
                        dictco.Add("CompType", Convert.ToString(vCompType));
                        dictco.Add("FirstName", vFirstName);
                        dictco.Add("LastName", vLastName);
                        dictco.Add("DialingCode", vPhoneNoCode);
                        dictco.Add("Email", vEmailId);
                        dictco.Add("PhoneNo", vPhoneNo);
                        objData.Add(dictco);
                    }
                }
                // On success the reply is a single object {Companion: [...]} with no success key,
                // and an empty list means no companions. Errors return success and data keys
                // instead.
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("Companion", objData);
                return giveJson(dict);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetHostCompDetails :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                Dictionary<string, string> dictof = new Dictionary<string, string>();
                dictof.Add("success", Convert.ToString(0));
                dictof.Add("data", cErrorLog);
                return giveJson(dictof);
            }
        }

        /// <summary>
        /// This Function is used to Edit companions Details
        /// </summary>
        /// <param name="vGuestId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string GetGuestAllCompDetails(int vGuestId, int vEventId)
        {
            // For each companion of a guest, builds its contact fields plus Menus and Drinks lists
            // that flag which event options the companion picked. The guest's GuestId and
            // GuestType are resolved first and passed on. If there is no matching row, both stay
            // 0.
            try
            {
                int vGuestIdEdit = 0;
                int vGuestType = 0;
                List<Dictionary<string, object>> objData = new List<Dictionary<string, object>>();
                DataTable dt = ocGuest.GetGuestIdAndType(vGuestId);
                if (dt == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dtrow in dt.Rows)
                    {
                        vGuestIdEdit = Convert.ToInt32(dtrow["GuestId"]);
                        vGuestType = Convert.ToInt32(dtrow["GuestType"]);
                    }
                }

                DataTable dtCGuest = ocGuest.GetGuestAllCompDetails(vGuestIdEdit, vGuestType);
                if (dtCGuest == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                if (dtCGuest.Rows.Count > 0)
                {
                    // Each companion costs four queries, so the total work grows with the number
                    // of companion rows. Any failed conversion or missing column in one row aborts
                    // the whole reply.
                    foreach (DataRow drv in dtCGuest.Rows)
                    {
                        Dictionary<string, object> dictco;
                        dictco = new Dictionary<string, object>();

                        int vCompId = Convert.ToInt32(drv["CopmId"]);
                        int vCompType = Convert.ToInt32(drv["CompType"]);
                        string vFirstName = Convert.ToString(drv["FirstName"]);
                        string vLastName = Convert.ToString(drv["LastName"]);
                        string vPhoneNoCode = Convert.ToString(drv["DialingCode"]);
                        string vEmailId = Convert.ToString(drv["Email"]);
                        string vPhoneNo = Convert.ToString(drv["PhoneNo"]);
                        string vAdultStatus = Convert.ToString(drv["AdultStatus"]);

                        dictco.Add("CopmId", Convert.ToString(vCompId));
                        dictco.Add("CompType", Convert.ToString(vCompType));
                        dictco.Add("FirstName", vFirstName);
                        dictco.Add("LastName", vLastName);
                        dictco.Add("DialingCode", vPhoneNoCode);
                        dictco.Add("Email", vEmailId);
                        dictco.Add("PhoneNo", vPhoneNo);
                        dictco.Add("AdultStatus", vAdultStatus);

                        // GetEventMenuUserAttend and GetEventDrinkUserAttend supply the option
                        // lists, and GetUserEventMenu and GetUserEventDrink supply the companion's
                        // choices, which are matched below by MenuId and DrinkId. Each null result
                        // throws without consulting ErrorFlag.
                        DataTable dtEventMenu = ocGuest.GetEventMenuUserAttend(vEventId, vCompId, vCompType);
                        if (dtEventMenu == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        DataTable dtEventDrink = ocGuest.GetEventDrinkUserAttend(vEventId, vCompId, vCompType);
                        if (dtEventDrink == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        DataTable dtMenu = ocGuest.GetUserEventMenu(vEventId, vCompId, vCompType);
                        if (dtMenu == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        DataTable dtDrink = ocGuest.GetUserEventDrink(vEventId, vCompId, vCompType);
                        if (dtDrink == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        List<Dictionary<string, string>> objDataMenu = new List<Dictionary<string, string>>();

                        // Every menu list ends with an added entry, MenuId 0 "No preference
                        // selected", whose SelectedFlag is 1 exactly when no real option is
                        // selected. When the event offers no options, this added entry is the only
                        // one and is flagged 1.
                        if (dtEventMenu.Rows.Count > 0)
                        {
                            // For a single option, the added entry takes the opposite of that
                            // option's flag, which gives the same result the multi-option branch
                            // below would produce.
                            if (dtEventMenu.Rows.Count == 1)
                            {
                                foreach (DataRow drM in dtEventMenu.Rows)
                                {
                                    int vMenuId = Convert.ToInt32(drM["MenuId"]);
                                    string vMenuType = Convert.ToString(drM["MenuType"]);
                                    Dictionary<string, string> dictMenus = new Dictionary<string, string>();

                                    dictMenus.Add("MenuId", Convert.ToString(drM["MenuId"]));
                                    dictMenus.Add("MenuType", Convert.ToString(drM["MenuType"]));
                                    // DataTable.Select with a filter expression returns the chosen
                                    // rows that have this MenuId. At least one match sets
                                    // SelectedFlag to 1.
                                    dictMenus.Add("SelectedFlag", Convert.ToString(dtMenu.Select("MenuId='" + vMenuId + "'").Length != 0 ? 1 : 0));
                                    objDataMenu.Add(dictMenus);
                                }
                                Dictionary<string, string> dictMenus1 = new Dictionary<string, string>();
                                dictMenus1.Add("MenuId", Convert.ToString(0));
                                dictMenus1.Add("MenuType", Convert.ToString("No preference selected"));
                                dictMenus1.Add("SelectedFlag", Convert.ToString(objDataMenu[0]["SelectedFlag"] == "1" ? 0 : 1));
                                objDataMenu.Add(dictMenus1);
                            }

                            else
                            {
                                // val becomes 1 once any option is found among the chosen menus.
                                // For example, options 3 and 5 with choice 5 give [3:0, 5:1, 0:0],
                                // and with no choice they give [3:0, 5:0, 0:1]. Several options
                                // can be flagged 1 when the companion has several chosen rows.
                                int val = 0;
                                foreach (DataRow drM in dtEventMenu.Rows)
                                {
                                    int vMenuId = Convert.ToInt32(drM["MenuId"]);
                                    string vMenuType = Convert.ToString(drM["MenuType"]);
                                    Dictionary<string, string> dictMenus = new Dictionary<string, string>();

                                    dictMenus.Add("MenuId", Convert.ToString(drM["MenuId"]));
                                    dictMenus.Add("MenuType", Convert.ToString(drM["MenuType"]));

                                    DataRow[] dr1;
                                    dr1 = dtMenu.Select("MenuId='" + vMenuId + "'");
                                    if (dr1.Length != 0)
                                    {
                                        val = 1;
                                        dictMenus.Add("SelectedFlag", Convert.ToString(1));
                                    }
                                    else
                                    {
                                        dictMenus.Add("SelectedFlag", Convert.ToString(0));
                                    }
                                    objDataMenu.Add(dictMenus);

                                }
                                if (val == 0)
                                {
                                    Dictionary<string, string> dictMenus1 = new Dictionary<string, string>();
                                    dictMenus1.Add("MenuId", Convert.ToString(0));
                                    dictMenus1.Add("MenuType", Convert.ToString("No preference selected"));
                                    dictMenus1.Add("SelectedFlag", Convert.ToString(1));
                                    objDataMenu.Add(dictMenus1);
                                }
                                else
                                {
                                    Dictionary<string, string> dictMenus1 = new Dictionary<string, string>();
                                    dictMenus1.Add("MenuId", Convert.ToString(0));
                                    dictMenus1.Add("MenuType", Convert.ToString("No preference selected"));
                                    dictMenus1.Add("SelectedFlag", Convert.ToString(0));
                                    objDataMenu.Add(dictMenus1);
                                }
                            }
                        }
                        else
                        {
                            Dictionary<string, string> dictMenus1 = new Dictionary<string, string>();
                            dictMenus1.Add("MenuId", Convert.ToString(0));
                            dictMenus1.Add("MenuType", Convert.ToString("No preference selected"));
                            dictMenus1.Add("SelectedFlag", Convert.ToString(1));
                            objDataMenu.Add(dictMenus1);
                        }

                        List<Dictionary<string, string>> objDataDrink = new List<Dictionary<string, string>>();

                        // Drinks follow the same rules as menus, keyed by DrinkId and DrinkType,
                        // with an added DrinkId 0 "No preference selected" entry that is flagged 1
                        // only when nothing matches.
                        if (dtEventDrink.Rows.Count > 0)
                        {
                            if (dtEventDrink.Rows.Count == 1)
                            {
                                foreach (DataRow drD in dtEventDrink.Rows)
                                {
                                    int vDrinkId = Convert.ToInt32(drD["DrinkId"]);
                                    string vDrinkType = Convert.ToString(drD["DrinkType"]);
                                    Dictionary<string, string> dictDrinks = new Dictionary<string, string>();

                                    dictDrinks.Add("DrinkId", Convert.ToString(drD["DrinkId"]));
                                    dictDrinks.Add("DrinkType", Convert.ToString(drD["DrinkType"]));
                                    dictDrinks.Add("SelectedFlag", Convert.ToString(dtDrink.Select("DrinkId='" + vDrinkId + "'").Length != 0 ? 1 : 0));
                                    objDataDrink.Add(dictDrinks);

                                }
                                Dictionary<string, string> dictDrinks1 = new Dictionary<string, string>();
                                dictDrinks1.Add("DrinkId", Convert.ToString(0));
                                dictDrinks1.Add("DrinkType", Convert.ToString("No preference selected"));
                                // With one drink option, the added entry takes the opposite flag,
                                // so an option flagged "1" gives 0 and an option flagged "0" gives
                                // 1.
                                dictDrinks1.Add("SelectedFlag", Convert.ToString(objDataDrink[0]["SelectedFlag"] == "1" ? 0 : 1));
                                objDataDrink.Add(dictDrinks1);

                            }

                            else
                            {
                                // With options 2, 4 and 6 and a chosen DrinkId 4, the list becomes
                                // [2:0, 4:1, 6:0, 0:0].
                                int val = 0;
                                foreach (DataRow drD in dtEventDrink.Rows)
                                {
                                    int vDrinkId = Convert.ToInt32(drD["DrinkId"]);
                                    string vDrinkType = Convert.ToString(drD["DrinkType"]);
                                    Dictionary<string, string> dictDrinks = new Dictionary<string, string>();

                                    dictDrinks.Add("DrinkId", Convert.ToString(drD["DrinkId"]));
                                    dictDrinks.Add("DrinkType", Convert.ToString(drD["DrinkType"]));

                                    DataRow[] dr2;
                                    dr2 = dtDrink.Select("DrinkId='" + vDrinkId + "'");
                                    if (dr2.Length != 0)
                                    {
                                        val = 1;
                                        dictDrinks.Add("SelectedFlag", Convert.ToString(1));
                                    }
                                    else
                                    {
                                        dictDrinks.Add("SelectedFlag", Convert.ToString(0));
                                    }
                                    objDataDrink.Add(dictDrinks);


                                }
                                if (val == 0)
                                {
                                    Dictionary<string, string> dictDrinks1 = new Dictionary<string, string>();
                                    dictDrinks1.Add("DrinkId", Convert.ToString(0));
                                    dictDrinks1.Add("DrinkType", Convert.ToString("No preference selected"));
                                    dictDrinks1.Add("SelectedFlag", Convert.ToString(1));
                                    objDataDrink.Add(dictDrinks1);
                                }
                                else
                                {
                                    Dictionary<string, string> dictDrinks1 = new Dictionary<string, string>();
                                    dictDrinks1.Add("DrinkId", Convert.ToString(0));
                                    dictDrinks1.Add("DrinkType", Convert.ToString("No preference selected"));
                                    dictDrinks1.Add("SelectedFlag", Convert.ToString(0));
                                    objDataDrink.Add(dictDrinks1);
                                }
                            }
                        }
                        else
                        {
                            Dictionary<string, string> dictDrinks1 = new Dictionary<string, string>();
                            dictDrinks1.Add("DrinkId", Convert.ToString(0));
                            dictDrinks1.Add("DrinkType", Convert.ToString("No preference selected"));
                            dictDrinks1.Add("SelectedFlag", Convert.ToString(1));
                            objDataDrink.Add(dictDrinks1);
                        }
                        // The nested lists go in as values, which is why this dictionary maps
                        // strings to objects, unlike the flat string dictionary in
                        // GetHostCompDetails.
                        dictco.Add("Menus", objDataMenu);
                        dictco.Add("Drinks", objDataDrink);

                        objData.Add(dictco);
                    }
                }
                // The outer shape matches GetHostCompDetails, {Companion: [...]}, but here each
                // entry also carries Menus and Drinks arrays.
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("Companion", objData);
                return giveJson(dict);
            }
            catch (Exception ex)
            {
                // Errors, including a missing column or a failed conversion in any companion row,
                // discard the partly built list and return success "0" with the prefixed message.
                cErrorFlag = true;
                cErrorLog = "GetGuestAllCompDetails :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                Dictionary<string, string> dictof = new Dictionary<string, string>();
                dictof.Add("success", Convert.ToString(0));
                dictof.Add("data", cErrorLog);
                return giveJson(dictof);
            }
        }
        #endregion ... Class Functions ...

    }
}
