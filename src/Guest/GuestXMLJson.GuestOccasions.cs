/*
 * Builds JSON strings for a guest's view of an event's occasions and records a guest's attendance
 * reply for one occasion. Each public method resets errors, then queries ocGuest for DataTables or
 * ints, copies columns into dictionaries and serialises them with giveJson. ocGuest reports
 * failure through a null table, or through a 0 or false result paired with its ErrorFlag and
 * ErrorLog; the methods rethrow these as exceptions. Each catch block sets this object's
 * cErrorFlag and cErrorLog, logs through objErr, and returns either the error text or a JSON
 * object with success "0". UpdateGuestStatusUserId writes the reply, releases chairs for status 2,
 * then notifies the users returned by GetEventBrideGroom through JsonForSendNotification and
 * SendNotification.
 */
namespace Guest
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using ErrorHandler;
    using Common;

    public partial class GuestXMLJson
    {
        /// <summary>
        /// Returns JSON listing the companions attached to a guest for an event, with the guest's
        /// companion allowance, how many places are left, and the guest's group. On failure it
        /// returns the plain error text rather than JSON.
        /// </summary>
        public string GetGuestCompanions(int vGuestId, int vEventId)
        {
            try
            {
                this.ClearErrors();
                // Turns the user and event into the user-events id that the guest lookups key on.
                // A 0 result counts as a failure only when ocGuest.ErrorFlag is set; otherwise 0
                // is carried forward as the id.
                int cUserEventsId = ocGuest.GetUserEventsIdForRole(vGuestId, vEventId);
                if (cUserEventsId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // GetGuestIdAndType turns the user-events id into the guest id and guest type that
                // the companion query needs.
                DataTable dtGuest = ocGuest.GetGuestIdAndType(cUserEventsId);
                if (dtGuest == null)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // If the table holds several rows, the loop keeps the values of the last one. With
                // no rows, both values stay 0 and the companion query runs with guest id 0 and
                // type 0.
                int iGuestId = 0, iGuestType = 0;
                if (dtGuest.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtGuest.Rows)
                    {
                        iGuestId = Convert.ToInt32(dr["GuestId"]);
                        iGuestType = Convert.ToInt32(dr["GuestType"]);
                    }
                }
                // Companions are queried with the resolved guest id and type, not with the id
                // passed in. A null table always counts as a failure here, whatever the error flag
                // says.
                DataTable dt = ocGuest.GetGuestCompanions(iGuestId, vEventId, iGuestType);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // The allowance is looked up with the original vGuestId and vEventId. A 0 without
                // the error flag is a valid allowance of no companions.
                int iCompCount = ocGuest.GetGuestCompCount(vGuestId, vEventId);
                if (iCompCount == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Counts the companion rows as they are copied, so after the loop it equals
                // dt.Rows.Count.
                int iGuestCount = 0;
                List<Dictionary<string, string>> arr = new List<Dictionary<string, string>>();
                foreach (DataRow dr in dt.Rows)
                {
                    // Each companion becomes a flat map of strings. Convert.ToString turns a
                    // DBNull column into an empty string, so missing values appear as "" in the
                    // JSON.
                    Dictionary<string, string> drr = new Dictionary<string, string>();
                    drr.Add("UserId", Convert.ToString(dr["UserId"]));
                    drr.Add("FirstName", Convert.ToString(dr["FirstName"]));
                    drr.Add("LastName", Convert.ToString(dr["LastName"]));
                    drr.Add("GroupId", Convert.ToString(dr["GroupId"]));
                    drr.Add("GroupName", Convert.ToString(dr["GroupName"]));
                    drr.Add("AdultStatus", Convert.ToString(dr["AdultStatus"]));
                    iGuestCount = iGuestCount + 1;
                    arr.Add(drr);
                }

                // ShowFlag is 1 only when the listed companions exactly fill the allowance. For
                // example, an allowance of 3 with 3 rows gives 1, while 2 rows or 4 rows both give
                // 0.
                int iShowFlag = 0;
                if (iGuestCount == iCompCount)
                {
                    iShowFlag = 1;
                }
                // The remaining count is not clamped, so it goes negative when more companions are
                // listed than allowed. For example, an allowance of 2 with 3 rows gives -1.
                int iRemainingCount = iCompCount - iGuestCount;

                // The guest group comes from a separate detail query on the original ids, and the
                // last row wins. With no rows, the JSON carries "0" and an empty group name.
                DataTable dtGuestDetails = ocGuest.GetGuestDetailsById(vGuestId, vEventId);
                if (dtGuestDetails == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                int iGuestGroupId = 0;
                string cGuestGroup =string.Empty;
                foreach (DataRow dr in dtGuestDetails.Rows)
                {
                    iGuestGroupId =Convert.ToInt32(dr["GuestGroupId"]);
                    cGuestGroup = Convert.ToString(dr["GuestGroup"]);
                }

                // ShowFlag is stored as an int, so it serialises as a JSON number, while the
                // counts and group id go out as strings.
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("Guests", arr);
                dict.Add("ShowFlag", iShowFlag);
                dict.Add("CompCount", Convert.ToString(iCompCount));
                dict.Add("RemainingCount", Convert.ToString(iRemainingCount));
                dict.Add("GuestGroupId", Convert.ToString(iGuestGroupId));
                dict.Add("GuestGroup", Convert.ToString(cGuestGroup));
                return giveJson(dict);
            }
            catch (Exception ex)
            {
                // Any failure ends here, whether rethrown from ocGuest's ErrorLog or raised by a
                // conversion of an unexpected column value. The method-name prefix plus the event
                // id goes to objErr, and the returned string is the error text, so callers must
                // tell it apart from a JSON payload.
                cErrorFlag = true;
                cErrorLog = ("GetGuestCompanions :" + ex.Message);
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId,"Wedding");
                return cErrorLog;
            }
        }

        /// <summary>
        /// Returns JSON with one entry per occasion of the event. Each entry is tagged with the
        /// caller's id and name and with the caller's attendance status for that occasion; on
        /// failure it returns the plain error text.
        /// </summary>
        public string GetUserWithAllOccassion(int vUserId,int vEventId)
        {
            try
            {
                this.ClearErrors();
                int cUserEventsId = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                if (cUserEventsId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // The caller's role in the event decides below which occasion list is loaded. A 0
                // role without the error flag falls into the general branch.
                int iVisitType = ocGuest.GetUserEventRole(cUserEventsId, vEventId);
                if (iVisitType == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Guest id and type are resolved from the user-events id only to look up the
                // display name; the last row wins and no rows leave both at 0.
                DataTable dtGuest = ocGuest.GetGuestIdAndType(cUserEventsId);
                if (dtGuest == null)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                int iGuestId = 0, iGuestType = 0;
                if (dtGuest.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtGuest.Rows)
                    {
                        iGuestId = Convert.ToInt32(dr["GuestId"]);
                        iGuestType = Convert.ToInt32(dr["GuestType"]);
                    }
                }
                DataTable dt = ocGuest.GetUserName(iGuestId, iGuestType);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // The name is first and last name joined by one space. It stays empty when
                // GetUserName returns no rows.
                string cUserName = string.Empty;
                foreach (DataRow dr in dt.Rows)
                {
                    cUserName = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                }

                // Role 4 gets its occasions from GetEventOccOrderWise_New, which also takes the
                // user-events id. Every other role gets the event-wide list from
                // GetEventOccOrderWise. The empty DataTable created here is replaced in both
                // branches.
                DataTable dtOccassion = new DataTable();
                if (iVisitType == 4)
                {
                    dtOccassion = ocGuest.GetEventOccOrderWise_New(vEventId, cUserEventsId);
                    if (dtOccassion == null)
                    {
                        if (ocGuest.ErrorFlag == false)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }
                else
                {
                    dtOccassion = ocGuest.GetEventOccOrderWise(vEventId);
                    if (dtOccassion == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                
                List<Dictionary<string, string>> arr = new List<Dictionary<string, string>>();
                foreach (DataRow dr in dtOccassion.Rows)
                {
                    Dictionary<string, string> drr = new Dictionary<string, string>();
                    // Every occasion entry repeats the caller's id and name, so each entry can be
                    // read on its own.
                    drr.Add("UserId", Convert.ToString(vUserId));
                    drr.Add("UserName", Convert.ToString(cUserName));
                    drr.Add("OccId", Convert.ToString(dr["OccId"]));
                    int iOccasionId = Convert.ToInt32(dr["OccId"]);
                    // The stored date is used twice: zero-padded as day-month-year in OccDate, and
                    // with an ordinal suffix from HumanisedDate in NewOccDate. For example, day 22
                    // of a month produces "22nd" in the humanised form.
                    DateTime occDate = Convert.ToDateTime(dr["OccDate"]);
                    string humanisedDate = HumanisedDate(occDate);
                    drr.Add("OccName", Convert.ToString(dr["OccName"]));
                    drr.Add("OccDate", Convert.ToDateTime(dr["OccDate"]).ToString("dd-MM-yyyy"));
                    drr.Add("NewOccDate", humanisedDate);
                    // Keeps only the hour and minute in 24-hour form, so any date part of the
                    // stored time value is dropped.
                    drr.Add("OccTime", Convert.ToDateTime(dr["OccTime"]).ToString("HH:mm"));
                    drr.Add("VenueId", Convert.ToString(dr["VenueId"]));
                    drr.Add("VenueName", Convert.ToString(dr["VenueName"]));


                    // The image URL is built only when an image name is stored: the GetURL base,
                    // then "Eventimage//", the occasion id, "//" and the file name. Otherwise
                    // ImageURL is an empty string.
                    string Occimg = Convert.ToString(dr["ImageName"]);
                    string OccimgPath = string.Empty;
                    if (Occimg != "")
                    {
                        string strOccLogo = ocComm.GetURL() + "Eventimage//" + iOccasionId;
                        OccimgPath = strOccLogo + "//" + Occimg;
                    }


                    drr.Add("ImageURL", Convert.ToString(OccimgPath));

                    // Runs one status query per occasion row, so the number of database calls
                    // grows with the occasion count. A 0 without the error flag is passed through
                    // as "0".
                    int iGuestStatus = ocGuest.GetGuestOccStatus(iOccasionId, cUserEventsId);
                    if (iGuestStatus == 0)
                    {
                        if (ocGuest.ErrorFlag == true)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    drr.Add("GuestStatus", Convert.ToString(iGuestStatus));
                    // OccTableId is always "0" in this method, while GetGuestOccassion reads it
                    // from the query row.
                    drr.Add("OccTableId", Convert.ToString(0));
                    arr.Add(drr);
                }

                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("GuestOcc", arr);
                return giveJson(dict);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = ("GetUserWithAllOccassion :" + ex.Message);
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return cErrorLog;
            }
        }

        /// <summary>
        /// Records a guest's reply for one occasion and frees the guest's chairs when the reply is
        /// status 2. It then notifies each user returned by GetEventBrideGroom and returns JSON
        /// with success "1", or success "0" plus the error text.
        /// </summary>
        public string UpdateGuestStatusUserId(int vUserId, int vOccId, int vGuestSatus, string vPath)
        {
            try
            {
                this.ClearErrors();
                // The event id is not passed in but read from the occasion row, with the last row
                // winning. It stays 0 when the occasion has no rows, and every later lookup then
                // runs against event 0.
                DataTable dtOcc = ocGuest.GetOccDeatils(vOccId);
                if (dtOcc == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                string cOccName = string.Empty; 
                DateTime dOccDate = new DateTime(1900,1,1);
                int  iEventId = 0;
                foreach (DataRow dr in dtOcc.Rows)
                {
                    cOccName = Convert.ToString(dr["OccName"]);
                    dOccDate = Convert.ToDateTime(dr["OccDate"]);
                    iEventId = Convert.ToInt32(dr["EventId"]);
                }
                // Resolves the replying user's user-events id within that event. This id is what
                // the status update and the chair lookup use.
                int cUserEventsId = ocGuest.GetUserEventsIdForRole(vUserId, iEventId);
                if (cUserEventsId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Loads the replier's first and last name, which forms the notification text. The
                // last row wins and no rows leave the name empty.
                DataTable dt = ocGuest.GetEventUserName(cUserEventsId, iEventId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                int iUserId = 0;
                string cUserName = string.Empty;
                foreach (DataRow dr in dt.Rows)
                {
                    iUserId = Convert.ToInt32(dr["UserId"]);
                    cUserName = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                }

                // Recipients are loaded before anything is written, so a failure here aborts
                // before the status changes.
                DataTable dtEevntUser = ocGuest.GetEventBrideGroom(iEventId);
                if (dtEevntUser == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // A false result from the update always counts as a failure, without consulting
                // the error flag.
                bool bSatus = ocGuest.UpdateGuestStatusUserId(cUserEventsId, vOccId, vGuestSatus);
                if (bSatus == false)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // Only status 2 releases seats. Each chair that CheckGuestEventOccChair returns
                // for this user-events id, event and occasion is passed to
                // UpdateChairUserByChairId, and the first false result aborts the method.
                if (vGuestSatus == 2)
                {
                    DataTable dtChair = ocGuest.CheckGuestEventOccChair(cUserEventsId, iEventId, vOccId);
                    if (dtChair == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    foreach (DataRow dr in dtChair.Rows)
                    {
                        int iChairId = Convert.ToInt32(dr["ChairId"]);
                        int iTableId = Convert.ToInt32(dr["TableId"]);
                        int iGuestId = Convert.ToInt32(dr["GuestId"]);
                        bool bChairStatus = ocGuest.UpdateChairUserByChairId(iChairId);
                        if (bChairStatus == false)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }
            
                // By this point the status change and any chair releases have already been issued.
                // An exception in the notification loop therefore returns success "0" after those
                // writes have been made.
                foreach (DataRow dr in dtEevntUser.Rows)
                {
                    int iBridegroomUserId = Convert.ToInt32(dr["UserId"]);
                    // Each recipient's UserId is passed to GetGuestIdAndType to find the guest id
                    // whose device tokens are wanted. The last row wins, and with no rows the
                    // token lookup runs with "0".
                    DataTable dtFriend = ocGuest.GetGuestIdAndType(iBridegroomUserId);
                    if (dtFriend == null)
                    {
                        if (ocGuest.ErrorFlag == true)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    int iGuestId = 0, iGuestType = 0;
                    if (dtFriend.Rows.Count > 0)
                    {
                        foreach (DataRow drr in dtFriend.Rows)
                        {
                            iGuestId = Convert.ToInt32(drr["GuestId"]);
                            iGuestType = Convert.ToInt32(drr["GuestType"]);
                        }
                    }
                    // Device tokens are fetched with the guest id as a string. One recipient may
                    // have several token rows, and each is sent separately.
                    DataTable dtUserToken = ocGuest.GetUserToken(Convert.ToString(iGuestId));
                    if (dtUserToken == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // Only a result of 1 sends notifications. Any other value, including 0 without
                    // the error flag, silently skips this recipient.
                    int iListAllow = ocGuest.CheckUserAttNotAttNoti(iBridegroomUserId);
                    if (iListAllow == 0)
                    {
                        if (ocGuest.ErrorFlag==true)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    if (iListAllow == 1)
                    {
                        string cDeviceToken = string.Empty;
                        foreach (DataRow drr in dtUserToken.Rows)
                        {
                            cDeviceToken = Convert.ToString(drr["UserToken"]);
                            // Empty tokens are skipped. The text is the replier's full name
                            // followed by " Has Replied To Your Invite."
                            if (cDeviceToken != string.Empty)
                            {
                                string cMessage = string.Empty;
                                cMessage = cUserName + " Has Replied To Your Invite.";
                              
                                // The message is wrapped in a one-key JSON object because
                                // JsonForSendNotification parses its text argument and reads only
                                // the "Message" member.
                                Dictionary<string, object> dict = new Dictionary<string, object>();
                                dict.Add("Message", cMessage);
                                string cJsonText = giveJson(dict);

                                // Passes module "Occasion" and occasion id 0, so the built payload
                                // carries an empty OccName even though a specific occasion was
                                // answered. JsonForSendNotification returns null when it fails.
                                string strJson = JsonForSendNotification(iEventId, cJsonText, Convert.ToInt32(iBridegroomUserId), "Occasion", 0);
                                if (strJson == null)
                                {
                                    if (ocGuest.ErrorFlag == true)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                                // SendNotification receives the device token, the fixed title
                                // "Attending / Not Attending", the payload and vPath. A false
                                // result without this object's error flag moves on to the next
                                // token.
                                bool bStatusRTN = SendNotification(cDeviceToken, "Attending / Not Attending", strJson, vPath);
                                if (bStatusRTN == false)
                                {
                                    if (ErrorFlag == true)
                                    {
                                        throw new Exception(ErrorLog);
                                    }
                                }
                            }
                        }
                    }

                }
               


                // The success reply has an empty data value; callers read the outcome from
                // "success".
                Dictionary<string, string> dict1 = new Dictionary<string, string>();
                dict1.Add("success", "1");
                dict1.Add("data", "");
                return giveJson(dict1);
            }
            catch (Exception ex)
            {
                // Unlike the other methods here, this catch logs without the event id and still
                // answers in JSON, with success "0" and the error text as data.
                cErrorFlag = true;
                cErrorLog = ("UpdateGuestStatusUserId :" + ex.Message);
                objErr.GetErrorMessage(cErrorLog,"Wedding");
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("success", "0");
                dict.Add("data", cErrorLog);
                return giveJson(dict);
            }
        }

        /// <summary>
        /// Returns JSON for one occasion, with the caller's menu and drink choices, dress codes,
        /// table and companions nested inside. On failure it returns the plain error text.
        /// </summary>
        public string GetGuestOccAllDetails(int vUserId,int vEventId,int vOccId)
        {
            try
            {
                this.ClearErrors();

                // Each row of this table produces one entry. All inner lookups below use vOccId
                // rather than the row's OccId, so several rows would repeat the same nested data.
                DataTable dt = ocGuest.GetOccAllDetails(vOccId, vEventId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // Adult status is fetched once and copied into every entry. A 0 without the error
                // flag is sent as "0".
                int iAdultStatus = ocGuest.GetUserAdultStatus_New(vUserId, vEventId);
                if (iAdultStatus == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                int cUserEventsId = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                if (cUserEventsId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                List<Dictionary<string, object>> arr = new List<Dictionary<string, object>>();
                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> drr = new Dictionary<string, object>();
                    drr.Add("UserId", Convert.ToString(vUserId));
                    drr.Add("OccId", Convert.ToString(dr["OccId"]));
                    drr.Add("OccName", Convert.ToString(dr["OccName"]));
                    DateTime occDate = Convert.ToDateTime(dr["OccDate"]);
                    string humanisedDate = HumanisedDate(occDate);
                    // OccDate holds the raw Convert.ToString of the stored value, so its layout
                    // follows the current culture, unlike the fixed day-month-year form in
                    // GetUserWithAllOccassion.
                    drr.Add("OccDate", Convert.ToString(dr["OccDate"]));
                    // When the stored date falls on the fixed 1900-01-01 day, NewOccDate gets the
                    // raw value instead of the humanised form. Comparing the formatted day ignores
                    // any time part.
                    if (occDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        drr.Add("NewOccDate", Convert.ToString(dr["OccDate"]));
                    }
                    else
                    {
                        drr.Add("NewOccDate", Convert.ToString(humanisedDate));
                    }
                    drr.Add("OccTime", Convert.ToString(dr["OccTime"]));
                    drr.Add("VenueId", Convert.ToString(dr["VenueId"]));
                    drr.Add("VenueName", Convert.ToString(dr["VenueName"]));
                    drr.Add("AdultStatus", Convert.ToString(iAdultStatus));

                    // The image comes from the EventImage column, and its URL path uses vOccId.
                    // The URL stays empty when no name is stored.
                    string imgName = Convert.ToString(dr["EventImage"]);
                    string imgPath = string.Empty;

                    if (imgName != "")
                    {
                        string strBrdLogo = ocComm.GetURL() + "Eventimage//" + vOccId;
                        imgPath = strBrdLogo + "//" + imgName;
                    }
                    drr.Add("ImageURL", Convert.ToString(imgPath));

                    // OccMenu and OccDrink are 0/1 flags that only say whether the occasion has
                    // any menu or drink rows at all.
                    DataTable dtOccMenu = ocGuest.GetOccMenu(vOccId);
                    if (dtOccMenu == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    if (dtOccMenu.Rows.Count == 0)
                    {
                        drr.Add("OccMenu", Convert.ToString(0));
                    }
                    else
                    {
                        drr.Add("OccMenu", Convert.ToString(1));
                    }
                    DataTable dtOccDrink = ocGuest.GetOccDrink(vOccId);
                    if (dtOccDrink == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    if (dtOccDrink.Rows.Count == 0)
                    {
                        drr.Add("OccDrink", Convert.ToString(0));
                    }
                    else
                    {
                        drr.Add("OccDrink", Convert.ToString(1));
                    }

                    // The caller's menu choices are queried by user-events id alone, while the
                    // drink choices below use the user-events id plus the occasion.
                    DataTable dtGuestOccMenu = ocGuest.GetGuestOccMenuDrink(cUserEventsId);
                    if (dtGuestOccMenu == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    List<Dictionary<string, string>> arrMenu = new List<Dictionary<string, string>>();
                    foreach (DataRow drMenu in dtGuestOccMenu.Rows)
                    {
                        Dictionary<string, string> drrMenu = new Dictionary<string, string>();
                        drrMenu.Add("GuestOccId", Convert.ToString(drMenu["GuestOccId"]));
                        drrMenu.Add("GuestId", Convert.ToString(drMenu["GuestId"]));
                        drrMenu.Add("MenuId", Convert.ToString(drMenu["MenuId"]));
                        drrMenu.Add("MenuType", Convert.ToString(drMenu["MenuType"]));
                        arrMenu.Add(drrMenu);
                    }
                    drr.Add("GuestMenu", arrMenu);
                    DataTable dtGuestOccDr = ocGuest.GetGuestOccDrink(cUserEventsId,vOccId);
                    if (dtGuestOccDr == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    List<Dictionary<string, string>> arrdr = new List<Dictionary<string, string>>();
                    foreach (DataRow drdr in dtGuestOccDr.Rows)
                    {
                        Dictionary<string, string> drrdr = new Dictionary<string, string>();
                        drrdr.Add("GuestOccId", Convert.ToString(drdr["GuestOccId"]));
                        drrdr.Add("GuestId", Convert.ToString(drdr["GuestId"]));
                        drrdr.Add("DrinkId", Convert.ToString(drdr["DrinkId"]));
                        drrdr.Add("DrinkType", Convert.ToString(drdr["DrinkType"]));
                        arrdr.Add(drrdr);
                    }
                    drr.Add("GuestDrink", arrdr);

                    // Dress codes are loaded as two separate lists and placed under the keys Man
                    // and Woman, with the same four fields in each.
                    DataTable dtManDress = ocGuest.GetOccDressCodeMan(vOccId);
                    if (dtManDress == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    DataTable dtWomanDress = ocGuest.GetOccDressCodeWoman(vOccId);
                    if (dtWomanDress == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    List<Dictionary<string, string>> arrMan = new List<Dictionary<string, string>>();
                    foreach (DataRow drM in dtManDress.Rows)
                    {
                        Dictionary<string, string> drrM = new Dictionary<string, string>();
                        drrM.Add("OccDressId", Convert.ToString(drM["OccDressId"]));
                        drrM.Add("OccId", Convert.ToString(drM["OccId"]));
                        drrM.Add("DressCodeId", Convert.ToString(drM["DressCodeId"]));
                        drrM.Add("DressCode", Convert.ToString(drM["DressCode"]));
                        arrMan.Add(drrM);
                    }
                    List<Dictionary<string, string>> arrWoman = new List<Dictionary<string, string>>();
                    foreach (DataRow drW in dtWomanDress.Rows)
                    {
                        Dictionary<string, string> drrW = new Dictionary<string, string>();
                        drrW.Add("OccDressId", Convert.ToString(drW["OccDressId"]));
                        drrW.Add("OccId", Convert.ToString(drW["OccId"]));
                        drrW.Add("DressCodeId", Convert.ToString(drW["DressCodeId"]));
                        drrW.Add("DressCode", Convert.ToString(drW["DressCode"]));
                        arrWoman.Add(drrW);
                    }
                    drr.Add("Man", arrMan);
                    drr.Add("Woman", arrWoman);

                    DataTable dtTable = ocGuest.GetUserOccEventTable(cUserEventsId, vEventId,vOccId);
                    if (dtTable == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // With no table row, both keys are empty strings, and with one row they carry
                    // its values. A second row would make Dictionary.Add throw for the repeated
                    // key, sending the method to its catch.
                    if (dtTable.Rows.Count == 0)
                    {
                        drr.Add("TableId", "");
                        drr.Add("TableName", "");
                    }
                    else
                    {
                        foreach (DataRow drdr in dtTable.Rows)
                        {
                            drr.Add("TableId", Convert.ToString(drdr["TableId"]));
                            drr.Add("TableName", Convert.ToString(drdr["TableName"]));
                        }
                    }
                    // Companions are looked up by the caller's user id, the event and the
                    // occasion. Each companion then gets its own menu and drink lists, at two
                    // extra queries per companion.
                    DataTable dtGuestCompanions = ocGuest.GetGuestCompanionsOccWise(vUserId, vEventId, vOccId); 
                    if (dtGuestCompanions == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    List<Dictionary<string, object>> arr1 = new List<Dictionary<string, object>>();
                    foreach (DataRow dr1 in dtGuestCompanions.Rows)
                    {
                        Dictionary<string, object> drr1 = new Dictionary<string, object>();
                        drr1.Add("UserId", Convert.ToString(dr1["UserId"]));
                        int iUserId = Convert.ToInt32(dr1["UserId"]);
                        drr1.Add("FirstName", Convert.ToString(dr1["FirstName"]));
                        drr1.Add("LastName", Convert.ToString(dr1["LastName"]));
                        drr1.Add("GenderId", Convert.ToString(dr1["GenderId"]));
                        drr1.Add("Gender", Convert.ToString(dr1["Gender"]));
                        drr1.Add("GroupId", Convert.ToString(dr1["GroupId"]));
                        drr1.Add("GroupName", Convert.ToString(dr1["GroupName"]));
                        drr1.Add("GuestStatus", Convert.ToString(dr1["GuestStatus"]));
                        drr1.Add("AdultStatus", Convert.ToString(dr1["AdultStatus"]));
                        drr1.Add("ChairNo", Convert.ToString(dr1["ChairNo"]));
                        drr1.Add("TableName", Convert.ToString(dr1["TableName"]));
                        drr1.Add("ChairId", Convert.ToString(dr1["ChairId"]));

                        // This lookup passes the companion's UserId. The OccId in each entry is
                        // filled from vOccId, not from the returned row.
                        DataTable dtGuestOccMenu1 = ocGuest.GetGuestOccMenuDrink(iUserId);
                        if (dtGuestOccMenu1 == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        List<Dictionary<string, string>> arrMenu1 = new List<Dictionary<string, string>>();
                        foreach (DataRow drMenu1 in dtGuestOccMenu1.Rows)
                        {
                            Dictionary<string, string> drrMenu1 = new Dictionary<string, string>();
                            drrMenu1.Add("GuestOccId", Convert.ToString(drMenu1["GuestOccId"]));
                            drrMenu1.Add("GuestId", Convert.ToString(drMenu1["GuestId"]));
                            drrMenu1.Add("OccId", Convert.ToString(vOccId));
                            drrMenu1.Add("MenuId", Convert.ToString(drMenu1["MenuId"]));
                            drrMenu1.Add("MenuType", Convert.ToString(drMenu1["MenuType"]));
                            arrMenu1.Add(drrMenu1);
                        }
                        drr1.Add("CompGuestMenu", arrMenu1);

                        DataTable dtGuestOccDr1 = ocGuest.GetGuestOccDrink(iUserId, vOccId);
                        if (dtGuestOccDr1 == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        List<Dictionary<string, string>> arrdr1 = new List<Dictionary<string, string>>();
                        foreach (DataRow drdr1 in dtGuestOccDr1.Rows)
                        {
                            Dictionary<string, string> drrdr1 = new Dictionary<string, string>();
                            drrdr1.Add("GuestOccId", Convert.ToString(drdr1["GuestOccId"]));
                            drrdr1.Add("GuestId", Convert.ToString(drdr1["GuestId"]));
                            drrdr1.Add("OccId", Convert.ToString(vOccId));
                            drrdr1.Add("DrinkId", Convert.ToString(drdr1["DrinkId"]));
                            drrdr1.Add("DrinkType", Convert.ToString(drdr1["DrinkType"]));
                            arrdr1.Add(drrdr1);
                        }
                        drr1.Add("CompGuestDrink", arrdr1);
                        arr1.Add(drr1);
                    }
                    drr.Add("Companions", arr1);
                    arr.Add(drr);
                }

                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("GuestOcc", arr);
                return giveJson(dict);
            }
            catch (Exception ex)
            {
                cErrorFlag =true;
                cErrorLog = ("GetGuestOccAllDetails :" + ex.Message);
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return cErrorLog;
            }
        }

        /// <summary>
        /// Formats a date as the day number with an English ordinal suffix, the full month name and
        /// the year. Days 11, 12 and 13 fall to the default and get "th", while 1, 21 and 31 get
        /// "st", 2 and 22 get "nd", and 3 and 23 get "rd".
        /// </summary>
        private string HumanisedDate(DateTime date)
        {
            var suffix = "th";
            switch (date.Day)
            {
                case 1:
                case 21:
                case 31:
                    suffix = "st";
                    break;
                case 2:
                case 22:
                    suffix = "nd";
                    break;
                case 3:
                case 23:
                    suffix = "rd";
                    break;
                default:
                    suffix = "th";
                    break;
            }
            // Inside {0: d} the format string is " d", including its leading space. That is a
            // custom format giving the day without zero padding, so day 5 yields " 5th" at the
            // start of the result. MMMM takes the month name from the current culture.
            return String.Format("{0: d}{1} {0:MMMM yyyy}", date, suffix);
        }
             

        /// <summary>
        /// Returns JSON of the occasions that GetGuestOccassionOrderWise lists for this user and
        /// event. Each entry carries the user's attendance status and the table id from the row; on
        /// failure it returns the plain error text.
        /// </summary>
        public string GetGuestOccassion(int vUserId,int vEventId)
        {
            try
            {
                this.ClearErrors();
                // The user-events id is needed only for the per-occasion status lookups below. The
                // occasion list itself is queried with the plain user id.
                int cUserEventsId = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                if (cUserEventsId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                DataTable dt = ocGuest.GetGuestOccassionOrderWise(vUserId, vEventId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                List<Dictionary<string, string>> arr = new List<Dictionary<string, string>>();
                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, string> drr = new Dictionary<string, string>();
                    drr.Add("UserId", Convert.ToString(dr["UserId"]));
                    drr.Add("UserName", Convert.ToString(dr["UserName"]));
                    drr.Add("OccId", Convert.ToString(dr["OccId"]));
                    int iOcccasionId = Convert.ToInt32(dr["OccId"]);
                    drr.Add("OccName", Convert.ToString(dr["OccName"]));
                    drr.Add("OccDate", Convert.ToString(dr["OccDate"]));

                    // OccDate must be text in exactly day-month-year form with two-digit day and
                    // month. Any other form makes ParseExact throw FormatException, and the whole
                    // call returns the error text.
                    DateTime occDate = DateTime.ParseExact(Convert.ToString(dr["OccDate"]), "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    string humanisedDate = HumanisedDate(occDate);
                    drr.Add("NewOccDate", humanisedDate);

                    drr.Add("OccTime", Convert.ToString(dr["OccTime"]));
                    drr.Add("VenueId", Convert.ToString(dr["VenueId"]));
                    drr.Add("VenueName", Convert.ToString(dr["VenueName"]));
                    drr.Add("Venue_Address", Convert.ToString(dr["Venue_Address"]));

                    string imgName = Convert.ToString(dr["EventImage"]);
                    string imgPath = string.Empty;
                  
                    // The image URL uses the row's occasion id as the folder and stays empty when
                    // no image name is stored.
                    if (imgName != "")
                    {
                        string strBrdLogo = ocComm.GetURL() + "Eventimage//" + iOcccasionId;
                        imgPath = strBrdLogo + "//" + imgName;
                    }
                    drr.Add("ImageURL", Convert.ToString(imgPath));

                    // Runs one status query per occasion row, keyed by the user-events id. A 0
                    // without the error flag is sent as "0".
                    int iGuestStatus = ocGuest.GetGuestOccStatus(iOcccasionId, cUserEventsId);
                    if (iGuestStatus == 0)
                    {
                        if (ocGuest.ErrorFlag == true)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    drr.Add("GuestStatus", Convert.ToString(iGuestStatus));
                    drr.Add("OccTableId", Convert.ToString(dr["OccTableId"]));
                    arr.Add(drr);
                }
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("GuestOcc", arr);
                return giveJson(dict);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = ("GetGuestOccassion :" + ex.Message);
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return cErrorLog;
            }
        }


        // Builds the JSON body that SendNotification reads: the message of vJsonText with the event's details.
        public string JsonForSendNotification(int vEventId, string vJsonText, int vUserId, string vModule, int vOccId)
        {
            try
            {
                ClearErrors();
                // Parses vJsonText with Jayrock into a JsonObject. Malformed text throws and ends
                // in the catch, which returns null.
                Jayrock.Json.JsonObject obj = Jayrock.Json.Conversion.JsonConvert.Import<Jayrock.Json.JsonObject>(vJsonText);
                // Event details and currency are each loaded once and merged into the flat payload
                // after the fixed keys.
                DataTable dtEvent = ocGuest.GetEventInfoByEventId(vEventId);
                if (dtEvent == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                DataTable dtCurrency = ocGuest.GetCurrCodeSymbol(vEventId);
                if (dtCurrency == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("Message", Convert.ToString(obj["Message"]));
                dict.Add("EventId", Convert.ToString(vEventId));
                dict.Add("Module", vModule);
                dict.Add("UserId", Convert.ToString(vUserId));
                // RoleId is queried when the payload is built, using vUserId and the event.
                dict.Add("RoleId", Convert.ToString(ocGuest.GetUserEventRole(vUserId, vEventId)));
                dict.Add("OccId", Convert.ToString(vOccId));
                // The occasion name is fetched only for a nonzero vOccId; 0 gives an empty
                // OccName.
                dict.Add("OccName", vOccId == 0 ? "" : ocGuest.GetOccName(vOccId));
                // The event and currency tables should hold at most one row each. A second row
                // repeats a key, Dictionary.Add throws ArgumentException and the method returns
                // null. With no rows, those keys are simply absent from the payload.
                foreach (DataRow dr in dtEvent.Rows)
                {
                    dict.Add("EventName", Convert.ToString(dr["EventName"]));
                    dict.Add("EventDate", Convert.ToString(dr["EventDate"]));
                    dict.Add("ImageUrl", Convert.ToString(dr["EventImage"]));
                }
                foreach (DataRow dr in dtCurrency.Rows)
                {
                    dict.Add("CurrencyCode", Convert.ToString(dr["CurrencyCode"]));
                    dict.Add("Symbol", Convert.ToString(dr["CurSymbol"]));
                }
                return giveJson(dict);
            }
            catch (Exception ex)
            {
                // Sets this object's error fields and logs with the event id. It returns null
                // rather than the error text, so callers test for null.
                cErrorFlag = true;
                cErrorLog = "JsonForSendNotification :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return null;
            }
        }
    }
}
