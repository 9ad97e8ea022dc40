/*
 * Applies guest-list changes for one event through the shared ocGuest data object, and reports
 * each result as a JSON string built by giveJson from a "success" code and a "data" text. One path
 * reads a pipe-separated list of occasion changes for a user. For each change it frees seats,
 * writes occasion entries and menu and drink shares, and then mails the user and records food and
 * drink choices. Other paths invalidate a batch of guests, or edit one guest's details, meal and
 * drink settings and group together with those of the guest's companions. Data calls report
 * failure through ocGuest.ErrorFlag and ErrorLog, which the code turns into exceptions. Each catch
 * sets cErrorFlag and cErrorLog, passes the text and event id to objErr, and returns success "0".
 * MailAllotOcc reports a failure by returning false and filling the same error fields, not by
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Data;
using System.Net.Http;
using Jayrock;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using ErrorHandler;

namespace Guest
{
    public partial class GuestXMLJson
    {
        #region "Stored Json Functions"

        /// <summary>
        /// OccIds holds pipe-separated OccId_Status pairs, for example "12_0|15_6". Each pair is
        /// applied in order, and then the menu and drink ids are stored if non-zero. The result is
        /// JSON with success "1" when everything was applied, "2" with blockedMessage when at least
        /// one occasion hit a family member's allowance, or "0" with the error text. Changes
        /// written before an exception are not undone by this method.
        /// </summary>
        public string StoreUserMenuDrinkOccDetails(int vUserId, int vEventId, int vMenuId, int vDrinkId, string OccIds, int vCreatedBy)
        {
            try
            {
                // gcount is only used as a counter of blocked occasions: its Count decides whether
                // a comma goes before the next name and whether success "2" is returned.
                List<int> gcount = new List<int>();
                // The prefix ends in a space, so blocked occasion names follow it directly, for
                // example "You can not add guest A,B".
                string blockedMessage = "You can not add guest ";

                // uID is the caller's id within this event. A result of 0 only throws if the data
                // layer flagged an error; otherwise the method continues with 0.
                int uID = ocGuest.GetUserEventsIdForRole(vCreatedBy, vEventId);
                if (uID == 0)
                {
                    if (ocGuest.ErrorFlag)
                        throw new Exception(ocGuest.ErrorLog);
                }

                // When callers edit themselves, vUserId is replaced by the event-level id from
                // above, so every later call taking vUserId acts on that id. Example: vUserId =
                // vCreatedBy = 40 and uID = 812, so the later seat, occasion, menu and mail calls
                // all use 812.
                if (vUserId == vCreatedBy)
                {
                    vUserId = uID;
                }
                //getting role for current user
                int currUserRole = ocGuest.GetUserEventRole(uID, vEventId); // 1/2 super admin, 3 host, 4 family, 5 Guest , 100 admin
                // The role is read for uID, not for vCreatedBy directly. Only role 4 goes through
                // the allowance check below; every other role value, including 0 without an error
                // flag, takes the unrestricted branch.
                if (currUserRole == 0)
                {
                    if (ocGuest.ErrorFlag)
                        throw new Exception(ocGuest.ErrorLog);
                }
                // Resets the class error state after the role lookups, so the checks below start
                // without flags left by earlier calls.
                ClearErrors();

                // Both stay 0 when the guest lookup returns no rows. Guest type 0 then skips the
                // parent lookups for types 1 to 4.
                int vGuestId = 0;
                int vGuestType = 0;
                // Maps the user id to its guest id and guest type, which select the parent and
                // companion logic later on.
                DataTable dtguest = ocGuest.GetGuestIdAndType(vUserId);
                if (dtguest == null)
                {
                    if (ocGuest.ErrorFlag)
                        throw new Exception(ocGuest.ErrorLog);
                }

                if (dtguest.Rows.Count > 0)
                {
                    // If several rows come back, the loop keeps the values of the last row.
                    foreach (DataRow drguest in dtguest.Rows)
                    {
                        vGuestId = Convert.ToInt32(drguest["GuestId"]);
                        vGuestType = Convert.ToInt32(drguest["GuestType"]);
                    }
                }
                // Rebuilds the current time without milliseconds. The same timestamp is then
                // passed to every StoreOccGuestMaster call in this request, so all entries from
                // one call share it.
                DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

                // An empty list skips all occasion work and the invitation mail, but the menu and
                // drink updates below still run.
                if (OccIds != string.Empty)
                {
                    string[] occ = OccIds.Split('|');

                    if (occ.Length > 0)
                    {
                        for (int j = 0; j <= occ.Length - 1; j++)
                        {
                            string eid = Convert.ToString(occ[j]);
                            // Splitting "15_6" gives OccId 15 and Status 6. A pair without an
                            // underscore, or with a non-numeric part, throws here, and the catch
                            // returns success "0" after the earlier pairs have already been
                            // applied.
                            string[] eidOccName = eid.Split('_');
                            int OccId = Convert.ToInt32(eidOccName[0]);
                            int Status = Convert.ToInt32(eidOccName[1]);

                            //getting users parentId
                            int ParentId = 0;

                            // For guest types 2 and 4, the parent row is read first, and the
                            // parent's id and type are resolved to a ParentId for this occasion.
                            // Other types keep ParentId 0 here.
                            if ((vGuestType == 2) || (vGuestType == 4)) // regular family plus , spouse family add or remove
                            {
                                // A null table throws unconditionally here. With several rows, the
                                // last row's parent id, status and type are used.
                                DataTable dtparent = ocGuest.CheckUserParent(vGuestId, vEventId, vGuestType);
                                if (dtparent == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                int parentId = 0;
                                int parentStatus = 0;
                                int guestype = 0;
                                foreach (DataRow drparent in dtparent.Rows)
                                {
                                    parentId = Convert.ToInt32(drparent["ParentId"]);
                                    parentStatus = Convert.ToInt32(drparent["ParentStatus"]);
                                    guestype = Convert.ToInt32(drparent["GuestType"]);
                                }
                                // A result of 0 without an error flag is kept, so the occasion
                                // entry is then written with parent 0.
                                ParentId = ocGuest.GetParentId(vEventId, parentId, guestype, OccId);
                                if (ParentId == 0)
                                {
                                    if (ocGuest.ErrorFlag)
                                        throw new Exception(ocGuest.ErrorLog);
                                }
                            }

                            // Status 6 skips the add or remove step entirely and is handled only
                            // by the clearing block further down.
                            if (Status != 6) // 6 comes from family remove occ
                            {
                                // Role 4 callers are limited by an allowance per occasion. Blocked
                                // occasions are collected into the message instead of being
                                // written.
                                if (currUserRole == 4) // family
                                {
                                    int cCount = 0;
                                    //get occ added users
                                    DataTable dtAddByCount = ocGuest.GetAddedByCount(vCreatedBy, vEventId, OccId);
                                    if (dtAddByCount == null)
                                    {
                                        if (ocGuest.ErrorFlag)
                                            throw new Exception(ocGuest.ErrorLog);
                                    }
                                    // The count starts at the number of rows added by the caller
                                    // for this occasion, and each row's CompCount is then added.
                                    // Example: two rows with CompCount 1 and 0 give 2 + 1 + 0 = 3.
                                    cCount = dtAddByCount.Rows.Count;

                                    foreach (DataRow dr1 in dtAddByCount.Rows)
                                    {
                                        int ccount = Convert.ToInt32(dr1["CompCount"]);
                                        cCount = cCount + ccount;
                                    }
                                    /* get total occ added users based on occ assigned */
                                    int gstcount = ocGuest.GetGuestAllowedCountByOccId(uID, OccId);
                                    // The allowance is looked up for uID and this occasion. An
                                    // allowance of 0 blocks the occasion unless the count is 0 and
                                    // the guest already has it, because the count then drops to
                                    // -1.
                                    if (gstcount == 0)
                                    {
                                        if (ocGuest.ErrorFlag)
                                            throw new Exception(ocGuest.ErrorLog);
                                    }
                                    //get Current User invited occ list
                                    DataTable dtUserAllOcc = ocGuest.GetUserAllOccOrderWise(vGuestId, vEventId, vGuestType);
                                    if (dtUserAllOcc == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    // Filters the guest's occasion list to the current OccId; a
                                    // match means this guest already holds the occasion.
                                    DataRow[] dtUserCurrOcc = dtUserAllOcc.Select("OccId='" + OccId + "'");

                                    // An existing entry removes one from the count, so re-saving
                                    // an occasion is not counted against itself. Example:
                                    // allowance 3, count 3 and an existing entry give 2 < 3, so
                                    // the change is applied.
                                    if (dtUserCurrOcc.Length > 0) // if occ already exists
                                    {
                                        cCount = cCount - 1;
                                    }

                                    if (cCount < gstcount)
                                    {
                                        // Status 0 or 2 first vacates any seats the user holds for
                                        // this occasion before the entry is written.
                                        if ((Status == 2) || (Status == 0))
                                        {
                                            ////get users existing table,chair
                                            DataTable dt = ocGuest.GetUserOccEventTable(vUserId, vEventId, OccId);
                                            if (dt == null)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);
                                            }
                                            if (dt.Rows.Count > 0)
                                            {
                                                foreach (DataRow dr1 in dt.Rows)
                                                {
                                                    int ChairId = Convert.ToInt32(dr1["ChairId"]);
                                                    int TableId = Convert.ToInt32(dr1["TableId"]);
                                                    //making table and chai empty
                                                    bool statusTable = ocGuest.UpdateUserChair(TableId, ChairId, 0, vCreatedBy);
                                                    // A failed seat update throws without checking
                                                    // ErrorFlag, so one failure aborts the remaining
                                                    // pairs.
                                                    if (!statusTable)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);
                                                    }
                                                }
                                            }

                                        }

                                        //add occ based on status -(if status 0 add or 1 remove and 3 group change
                                        bool status = ocGuest.StoreOccGuestMaster(OccId, vUserId, Status, 0, ParentId, vCreatedBy, now);
                                        if (!status)
                                        {
                                            if (ocGuest.ErrorFlag)
                                                throw new Exception(ocGuest.ErrorLog);
                                        }

                                        //occ only so in case of add then we are adding except(menu,drin) 0 on share , after that menu add
                                        bool sharemenustatus = ocGuest.StoreGuestOccMenuDrink(vUserId, 0);
                                        if (!sharemenustatus)
                                        {
                                            if (ocGuest.ErrorFlag)
                                                throw new Exception(ocGuest.ErrorLog);
                                        }
                                        bool sharedrinkstatus = ocGuest.StoreGuestOccDrink(vUserId, 0);
                                        if (!sharedrinkstatus)
                                        {
                                            if (ocGuest.ErrorFlag)
                                                throw new Exception(ocGuest.ErrorLog);
                                        }
                                    }
                                    else
                                    {
                                        // The occasion name is only used for the blocked message.
                                        // An empty name without an error flag still counts as
                                        // blocked and adds an empty segment after a comma.
                                        string occName = ocGuest.GetOccName(OccId);
                                        if (occName == string.Empty)
                                        {
                                            if (ocGuest.ErrorFlag)
                                                throw new Exception(ocGuest.ErrorLog);
                                        }
                                        // Example: occasions A then B blocked gives gcount.Count 2
                                        // and the message "You can not add guest A,B".
                                        gcount.Add(1);
                                        if (gcount.Count > 1)
                                        {
                                            blockedMessage += ",";
                                        }
                                        blockedMessage += occName;
                                    }
                                }
                                else // host or admin
                                {
                                    // Non-family roles have no allowance check. Statuses 0 and 2
                                    // free seats and reset menu and drink shares, and then every
                                    // status except 6 writes the entry.
                                    if ((Status == 2) || (Status == 0))
                                    {
                                        ////get users existing table,chair
                                        DataTable dt = ocGuest.GetUserOccEventTable(vUserId, vEventId, OccId);
                                        if (dt == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dt.Rows.Count > 0)
                                        {
                                            foreach (DataRow dr1 in dt.Rows)
                                            {
                                                int ChairId = Convert.ToInt32(dr1["ChairId"]);
                                                int TableId = Convert.ToInt32(dr1["TableId"]);
                                                //making table and chai empty
                                                bool statusTable = ocGuest.UpdateUserChair(TableId, ChairId, 0, vCreatedBy);
                                                if (!statusTable)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                            }
                                        }
                                        //menu,drink update remove
                                        bool menustatus = ocGuest.StoreGuestOccMenuDrink(vUserId, 0);
                                        if (!menustatus)
                                        {
                                            if (ocGuest.ErrorFlag)
                                                throw new Exception(ocGuest.ErrorLog);
                                        }
                                        bool drinkstatus = ocGuest.StoreGuestOccDrink(vUserId, 0);
                                        if (!drinkstatus)
                                        {
                                            if (ocGuest.ErrorFlag)
                                                throw new Exception(ocGuest.ErrorLog);
                                        }
                                    }
                                    //add occ based on status - (if status 0 add or 1 remove and 3 group change
                                    bool status = ocGuest.StoreOccGuestMaster(OccId, vUserId, Status, 0, ParentId, vCreatedBy, now);
                                    if (!status)
                                    {
                                        if (ocGuest.ErrorFlag)
                                            throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                            }

                            // This check is independent of the branch above. Status 3 therefore
                            // goes through both blocks, and for a role 4 caller it still clears
                            // seats and invalidates the occasion even when the allowance blocked
                            // the write above.
                            if ((Status == 6) || (Status == 3)) // 6 comes from family remove occ, 3 comes from group change
                            {
                                //get users existing table,chair
                                DataTable dt = ocGuest.GetUserOccEventTable(vUserId, vEventId, OccId);
                                if (dt == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                if (dt.Rows.Count > 0)
                                {
                                    foreach (DataRow dr1 in dt.Rows)
                                    {
                                        int ChairId = Convert.ToInt32(dr1["ChairId"]);
                                        int TableId = Convert.ToInt32(dr1["TableId"]);
                                        //making table and chai empty
                                        bool statusTable = ocGuest.UpdateUserChair(TableId, ChairId, 0, vCreatedBy);
                                        if (!statusTable)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                    }
                                }

                                // For guest types 1 and 3, ParentId is recomputed from the guest's
                                // own id, and all companions under that parent for this occasion
                                // get the same seat clearing and status entry.
                                if ((vGuestType == 1) || (vGuestType == 3))
                                { // family plus for removing userid entry
                                    ParentId = ocGuest.GetParentId(vEventId, vGuestId, vGuestType, OccId);
                                    if (ParentId == 0)
                                    {
                                        if (ocGuest.ErrorFlag)
                                            throw new Exception(ocGuest.ErrorLog);
                                    }

                                    // Each companion row supplies a user id in column Id. A null
                                    // table without an error flag would leave nothing to iterate
                                    // only if a table is returned.
                                    DataTable dtchildguest = ocGuest.GetAllParentCompListOccWise(ParentId, OccId);
                                    if (dtchildguest == null)
                                    {
                                        if (ocGuest.ErrorFlag)
                                            throw new Exception(ocGuest.ErrorLog);
                                    }
                                    foreach (DataRow dr in dtchildguest.Rows)
                                    {
                                        int guestUserId = Convert.ToInt32(dr["Id"]);

                                        // Companion seats are freed one by one, with the same
                                        // abort-on-failure rule as for the main user.
                                        DataTable dt1 = ocGuest.GetUserOccEventTable(guestUserId, vEventId, OccId);
                                        if (dt1 == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dt1.Rows.Count > 0)
                                        {
                                            foreach (DataRow dr1 in dt1.Rows)
                                            {
                                                int ChairId = Convert.ToInt32(dr1["ChairId"]);
                                                int TableId = Convert.ToInt32(dr1["TableId"]);
                                                //making table and chai empty
                                                bool statusTable = ocGuest.UpdateUserChair(TableId, ChairId, 0, vCreatedBy);
                                                if (!statusTable)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                            }
                                        }

                                        if ((Status == 6) || (Status == 3))
                                        {
                                            // The companion's entry carries the parent id found
                                            // above and the same Status and timestamp as the main
                                            // user.
                                            bool status = ocGuest.StoreOccGuestMaster(OccId, guestUserId, Status, 0, ParentId, vCreatedBy, now);
                                            if (!status)
                                            {
                                                if (ocGuest.ErrorFlag)
                                                    throw new Exception(ocGuest.ErrorLog);
                                            }
                                        }

                                    }
                                }

                                //removing all menu,drink options
                                bool removeSharedMenu = ocGuest.ChangeGuestOccMenuStatus(vUserId, 1);
                                // The menu and drink shares are flagged with 1 before the occasion
                                // itself is invalidated. These two calls and UpdateGuestOccInvalid
                                // throw on any false result.
                                if (!removeSharedMenu)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                bool removeSharedDrink = ocGuest.ChengeGuestOccDrinkStatus(vUserId, 1);
                                if (!removeSharedDrink)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }


                                // Marks this user's entry for the occasion invalid; only the
                                // host-side invalidation below tolerates a false result without an
                                // error flag.
                                bool remove = ocGuest.UpdateGuestOccInvalid(vUserId, OccId);
                                if (!remove)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                //invalid occ
                                bool hoststatus = ocGuest.InvalidOccHostEvent(vUserId, OccId, vCreatedBy);
                                // A false result without ErrorFlag is ignored, so processing
                                // continues to the next pair.
                                if (!hoststatus)
                                {
                                    if (ocGuest.ErrorFlag)
                                        throw new Exception(ocGuest.ErrorLog);
                                }

                                //adding this status for updating after family chage does like removing and adding host
                                if ((Status == 6))
                                {
                                    // Status 6 writes one fresh entry with ParentId 0 after the
                                    // invalidation, so the last entry recorded for the occasion
                                    // carries Status 6 and no parent. Status 3 gets no such entry.
                                    bool statusGroupChange = ocGuest.StoreOccGuestMaster(OccId, vUserId, Status, 0, 0, vCreatedBy, now);
                                    if (!statusGroupChange)
                                    {
                                        if (ocGuest.ErrorFlag)
                                            throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                            }
                        }
                    }
                    // The mail names are read once, after all pairs are processed, and only when
                    // OccIds was non-empty.
                    DataTable dteventBG = ocGuest.GetEventBrideGroom(vEventId);
                    if (dteventBG == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    string evntbridename = string.Empty;
                    string evntgroomname = string.Empty;
                    foreach (DataRow dr in dteventBG.Rows)
                    {
                        int UserType = Convert.ToInt32(dr["UserType"]);
                        // UserType 3 or 6 fills evntbridename and 2 or 5 fills evntgroomname.
                        // Later matching rows overwrite earlier ones, and a missing row leaves the
                        // name empty.
                        if (UserType == 3 || UserType == 6)
                        {
                            evntbridename = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                        }
                        if (UserType == 2 || UserType == 5)
                        {
                            evntgroomname = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                        }
                    }
                    string mailText = "[[BrideName]] weds [[GroomName]].  <br> Please click on the below link and download the app so you can join us in our journey! <br> <a href='https://play.google.com/store/apps/details?id=com.ralvoto.ralvoto'>Download MisaTia App from Playstore</a>";
                    // Both placeholders are replaced as plain text. An empty name leaves only the
                    // surrounding words in the HTML body.
                    mailText = mailText.Replace("[[BrideName]]", evntbridename);
                    mailText = mailText.Replace("[[GroomName]]", evntgroomname);
                    // The user id is passed as a string. With several rows, the contact fields
                    // come from the last row.
                    DataTable dtEmail = ocGuest.GetGuestEmail(Convert.ToString(vUserId), vEventId);
                    if (dtEmail == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    string ContFName = string.Empty;
                    string ContLName = string.Empty;
                    string toMailID = string.Empty;
                    string contactNumber = string.Empty;
                    string dialingCode = string.Empty;
                    foreach (DataRow dr in dtEmail.Rows)
                    {
                        ContFName = Convert.ToString(dr["FirstName"]);
                        ContLName = Convert.ToString(dr["LastName"]);
                        toMailID = Convert.ToString(dr["Email"]);
                        contactNumber = Convert.ToString(dr["ContactNumber"]);
                        dialingCode = Convert.ToString(dr["DialingCode"]);
                    }

                    // A mail is only attempted when an address was found. MailAllotOcc catches its
                    // own errors and returns false, and that result does not change the outcome
                    // reported here.
                    if (toMailID != "")
                    {
                        bool isMailSent = MailAllotOcc(toMailID, "Invitation", mailText);
                    }
                }

                //updating food ref
                if (vMenuId != 0)
                {
                    // A menu id of 0 leaves the menu choice untouched; the same rule applies to
                    // the drink id below.
                    bool foodpref = ocGuest.UpdateGuestMenu(vUserId, vMenuId);
                    if (!foodpref)
                    {
                        if (ocGuest.ErrorFlag)
                            throw new Exception(ocGuest.ErrorLog);
                    }
                }
                //updating drink ref
                if (vDrinkId != 0)
                {
                    bool drinkpref = ocGuest.UpdateGuestDrink(vUserId, vDrinkId);
                    if (!drinkpref)
                    {
                        if (ocGuest.ErrorFlag)
                            throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Any blocked occasion turns the whole result into success "2", even though the
                // other pairs and the menu and drink updates were applied.
                if (gcount.Count > 0)
                {
                    Dictionary<string, string> dictresult = new Dictionary<string, string>();
                    dictresult.Add("success", "2");
                    dictresult.Add("data", blockedMessage);
                    return giveJson(dictresult);
                }
                else
                {
                    Dictionary<string, string> dictresult = new Dictionary<string, string>();
                    dictresult.Add("success", "1");
                    dictresult.Add("data", "");

                    return giveJson(dictresult);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the steps above, including parse errors in OccIds, ends up
                // here and is logged with the event id.
                cErrorFlag = true;
                cErrorLog = "StoreUserMenuDrinkOccDetails :" + ex.Message.ToString();
                objErr.GetErrorMessage((cErrorLog + " Event Id :" + vEventId), "Wedding");
                Dictionary<string, string> dictresult = new Dictionary<string, string>();
                dictresult.Add("success", "0");
                dictresult.Add("data", cErrorLog);
                return giveJson(dictresult);
            }
        }

        /// <summary>
        /// vGuestIds holds pipe-separated UserId_GstId pairs, for example "40_7|41_9". Guests whose
        /// user type is 0 or 1 have their occasions, companion types, seats and event row
        /// invalidated, and the rest are only named in blockedMessage. The result is success "1"
        /// with those names, even when some guests were blocked, or "0" at the first exception,
        /// which stops the remaining guests.
        /// </summary>
        public string DeleteBulkGuest(string vGuestIds, int vEventId, int vCretedBy)
        {
            try
            {
                ClearErrors();
                List<int> gcount = new List<int>();
                string blockedMessage = string.Empty;
                // Splitting "40_7|41_9" gives two entries. An empty input gives one empty entry,
                // which fails to parse and returns success "0".
                string[] guestIds = vGuestIds.Split('|');
                if (guestIds.Length > 0)
                {
                    for (int i = 0; i <= guestIds.Length - 1; i++)
                    {
                        DateTime now = DateTime.Now;
                        string eid = Convert.ToString(guestIds[i]);
                        string[] eidGstName = eid.Split('_');
                        // "40_7" gives vUserId 40 and vGstId 7. A missing second part throws
                        // IndexOutOfRangeException, which is caught below.
                        int vUserId = Convert.ToInt32(eidGstName[0]);

                        int vGstId = Convert.ToInt32(eidGstName[1]);
                        int vGstType = 0;
                        int vGuestId = 0;
                        // The guest id and type come from the user id. With no rows both stay 0,
                        // and later lookups run with 0.
                        DataTable dtguest = ocGuest.GetGuestIdAndType(vUserId);
                        if (dtguest == null)
                        {
                            if (ocGuest.ErrorFlag)
                                throw new Exception(ocGuest.ErrorLog);
                        }
                        if (dtguest.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtguest.Rows)
                            {
                                vGuestId = Convert.ToInt32(dr["GuestId"]);
                                vGstType = Convert.ToInt32(dr["GuestType"]);
                            }
                        }
                        // Only user types 0 and 1 are deleted, and a 0 returned without an error
                        // flag counts as deletable. Any other type is reported by name instead.
                        int UserType = ocGuest.GetUserTypeId(vUserId);
                        if (UserType == 0)
                        {
                            if (ocGuest.ErrorFlag)
                                throw new Exception(ocGuest.ErrorLog);
                        }

                        if ((UserType == 0) || (UserType == 1))
                        {
                            /* get current occ list */
                            DataTable dtUserAllOcc = ocGuest.GetUserAllOccOrderWise(vGuestId, vEventId, vGstType);
                            if (dtUserAllOcc == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            foreach (DataRow dr in dtUserAllOcc.Rows)
                            {
                                int occId = Convert.ToInt32(dr["OccId"]);
                                string occName = Convert.ToString(dr["OccName"]);

                                int parentid = ocGuest.GetParentId(vEventId, vGuestId, vGstType, occId);

                                if (parentid == 0)
                                {
                                    if (ocGuest.ErrorFlag)
                                        throw new Exception(ocGuest.ErrorLog);
                                }

                                // A false result without ErrorFlag is ignored, so the loop
                                // continues with the next occasion.
                                bool invstatus = ocGuest.InValidOccGuestMaster(vUserId, occId, parentid, vCretedBy);
                                if (!invstatus)
                                {
                                    if (ocGuest.ErrorFlag)
                                        throw new Exception(ocGuest.ErrorLog);
                                }
                            }

                            //update guest type whenever drop family plus
                            DataTable dtCompUser = ocGuest.GetGstCompListInUserEvents(vGuestId, vEventId, vGstType);
                            if (dtCompUser == null)
                            {
                                if (ocGuest.ErrorFlag)
                                    throw new Exception(ocGuest.ErrorLog);
                            }
                            if (dtCompUser.Rows.Count > 0)
                            {
                                // Companions of the deleted guest are re-typed: GuestType 2
                                // becomes 1 and 4 becomes 3. Any other type is passed with a new
                                // type of 0. Example: a companion with GuestType 4 is updated from
                                // 4 to 3.
                                foreach (DataRow dr in dtCompUser.Rows)
                                {
                                    int vId = Convert.ToInt32(dr["Id"]);
                                    int vGtype = Convert.ToInt32(dr["GuestType"]);
                                    int vGstType2 = 0;
                                    if (vGtype == 2)
                                    {
                                        vGstType2 = 1;
                                    }
                                    if (vGtype == 4)
                                    {
                                        vGstType2 = 3;
                                    }
                                    bool status1 = ocGuest.UpdateCompGstType(vId, vGtype, vGstType2);
                                    if (!status1)
                                    {
                                        if (ocGuest.ErrorFlag)
                                            throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                            }

                            //making table,chair empty
                            DataTable dt = ocGuest.CheckGuestEventChair(vUserId, vEventId);
                            if (dt == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            // Every seat the user holds in this event is freed by chair id alone;
                            // the table and guest ids are read from the row but not passed.
                            foreach (DataRow dr in dt.Rows)
                            {
                                int chairId = Convert.ToInt32(dr["ChairId"]);
                                int tableId = Convert.ToInt32(dr["TableId"]);
                                int guestId = Convert.ToInt32(dr["GuestId"]);
                                bool chairStatus = ocGuest.UpdateChairUserByChairId(chairId);
                                if (!chairStatus)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                            }

                            // The user's event row is invalidated last, after occasions,
                            // companions and seats have been handled.
                            bool invStatus = ocGuest.InValidUserEventsTable(vUserId, vEventId, vCretedBy);
                            if (!invStatus)
                            {
                                if (ocGuest.ErrorFlag)
                                    throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        else
                        {
                            /* get names of guests that can not be deleted */
                            DataTable dtUserNames = ocGuest.GetUserName(vGuestId, vGstType);
                            if (dtUserNames == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            string ugstName = string.Empty;
                            // Every returned name row is appended. A guest with several rows adds
                            // several names, for example "first last,first last", with a comma
                            // before each name after the first across all blocked guests.
                            foreach (DataRow dr in dtUserNames.Rows)
                            {
                                ugstName = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                                gcount.Add(1);
                                if (gcount.Count > 1)
                                {
                                    blockedMessage += ",";
                                }
                                blockedMessage += ugstName;
                            }
                        }
                    }
                }
                // Success is "1" whether or not any guest was blocked; callers must check whether
                // data is empty to tell the cases apart.
                Dictionary<string, string> dictresult = new Dictionary<string, string>();
                dictresult.Add("success", "1");
                dictresult.Add("data", blockedMessage);
                return giveJson(dictresult);
            }
            catch (Exception ex)
            {
                // An exception stops the loop, so guests later in the list are not processed and
                // are not named in blockedMessage.
                cErrorFlag = true;
                cErrorLog = "DeleteBulkGuest :" + ex.Message.ToString();
                objErr.GetErrorMessage((cErrorLog + " Event Id :" + vEventId), "Wedding");
                Dictionary<string, string> dictresult = new Dictionary<string, string>();
                dictresult.Add("success", "0");
                dictresult.Add("data", cErrorLog);
                return giveJson(dictresult);
            }
        }

        /// <summary>
        /// Updates one guest's name and adult status, and then the menu and drink settings
        /// according to vAdultStatus and vLockFlag. It also stores the email for guest types 3 and
        /// 4 and sets the group for the guest and every companion. The result is success "1", "0"
        /// with "Email is already exists", or "0" with the error text.
        /// </summary>
        public string UpdateEventGuestDetails(int vEUserId, int vEventId, string vFirstName, string vLastName, int vAdultStatus, int vUpdatedBy, int vGroup, string vDialingCode, string vEmail, string vPhoneNo, int vFoodPref, int vDrinkPref, int vLockFlag)
        {
            try
            {
                ClearErrors();
                int vGuestId = 0;
                int vGuestType = 0;
                DataTable dtguest = ocGuest.GetGuestIdAndType(vEUserId);
                if (dtguest == null)
                {
                    if (ocGuest.ErrorFlag)
                        throw new Exception(ocGuest.ErrorLog);
                }

                // With several rows the last one wins; with none, guest id and type stay 0 and
                // neither detail update below runs.
                if (dtguest.Rows.Count > 0)
                {
                    foreach (DataRow drguest in dtguest.Rows)
                    {
                        vGuestId = Convert.ToInt32(drguest["GuestId"]);
                        vGuestType = Convert.ToInt32(drguest["GuestType"]);
                    }
                }
                // The email is only checked when a non-empty value is supplied. An unchanged email
                // skips the duplicate check, and an empty current email without an error flag
                // counts as a change.
                if (vEmail != string.Empty)
                {
                    string currEmail = ocGuest.GuestCurrEmail(vGuestId, vGuestType);
                    if (currEmail == "")
                    {
                        if (ocGuest.ErrorFlag)
                            throw new Exception(ocGuest.ErrorLog);
                    }
                    if (currEmail != vEmail)
                    {
                        // A true result means another guest already uses the address. The method
                        // then returns before any update, so nothing about the guest changes.
                        bool edit = ocGuest.CheckEmailOtherUser(vEmail, vGuestId);
                        if (!edit)
                        {
                            if (ocGuest.ErrorFlag)
                                throw new Exception(ocGuest.ErrorLog);
                        }
                        if (edit)
                        {
                            Dictionary<string, string> dict = new Dictionary<string, string>();
                            dict.Add("success", "0");
                            dict.Add("data", "Email is already exists");
                            return giveJson(dict);
                        }
                    }
                }
                //getting role for current user
                int currUserRole = ocGuest.GetUserEventRole(vUpdatedBy, vEventId); // 1/2 super admin, 3 host, 4 family, 5 Guest , 100 admin
                if (currUserRole == 0)
                {
                    if (ocGuest.ErrorFlag)
                        throw new Exception(ocGuest.ErrorLog);

                }
                //getting adult status for guest
                int isFamPlusGuest = ocGuest.GetUserAdultStatus(vGuestId, vEventId, vGuestType);
                // A result of 0 without an error flag falls into the final else branch. For each
                // vAdultStatus value, the three branches below make the same calls, so only
                // vAdultStatus and vLockFlag change what is written.
                if (isFamPlusGuest == 0)
                {
                    if (ocGuest.ErrorFlag)
                        throw new Exception(ocGuest.ErrorLog);
                }

                // Guest types 1 and 2 are updated with empty placeholders and a 1900-1-1 date
                // instead of the phone fields. Types 3 and 4 use UpdateNonUserDetails with the
                // dialing code and phone. Any other type updates neither.
                if ((vGuestType == 1) || (vGuestType == 2))
                {
                    DateTime dtemptyDob = Convert.ToDateTime("1900-1-1");
                    bool status = ocGuest.UpdateGuestDetails(vGuestId, vFirstName, vLastName, "", 0, 0, vUpdatedBy, dtemptyDob, 0, vAdultStatus, vEventId);
                    if (!status)
                    {
                        if (ocGuest.ErrorFlag)
                            throw new Exception(ocGuest.ErrorLog);
                    }
                }
                if ((vGuestType == 3) || (vGuestType == 4))
                {
                    bool status = ocGuest.UpdateNonUserDetails(vGuestId, vFirstName, vLastName, vDialingCode, vPhoneNo, vUpdatedBy, DateTime.Now, vAdultStatus);
                    if (!status)
                    {
                        if (ocGuest.ErrorFlag)
                            throw new Exception(ocGuest.ErrorLog);
                    }
                }
                //updating display for other guest users whenever status changes
                if (isFamPlusGuest == 2)
                {
                    // vAdultStatus 1 invalidates both menu and drink regardless of vLockFlag.
                    // Status 3 sets the menu only when unlocked and always invalidates the drink.
                    // Any other value sets both only when unlocked. Example: vAdultStatus 2 with
                    // vLockFlag 1 changes neither.
                    if (vAdultStatus == 1) // food updating sharing for other users
                    {
                        // Invalidation failures throw unconditionally, while UpdateGuestMenu and
                        // UpdateGuestDrink failures only throw when ErrorFlag is set.
                        bool menustatus = ocGuest.GuestMenuInvalid(vEUserId, vFoodPref);
                        if (!menustatus)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        bool drinkstatus = ocGuest.GuestDrinkInvalid(vEUserId, vDrinkPref);
                        if (!drinkstatus)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    else if (vAdultStatus == 3) // none , food updating sharing for other users
                    {

                        if (vLockFlag != 1)
                        {
                            bool menustatus = ocGuest.UpdateGuestMenu(vEUserId, vFoodPref);
                            if (!menustatus)
                            {
                                if (ocGuest.ErrorFlag)
                                    throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        bool drinkstatus = ocGuest.GuestDrinkInvalid(vEUserId, vDrinkPref);
                        if (!drinkstatus)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    else // food updating sharing for other users
                    {
                        if (vLockFlag != 1)
                        {
                            bool menustatus = ocGuest.UpdateGuestMenu(vEUserId, vFoodPref);
                            if (!menustatus)
                            {
                                if (ocGuest.ErrorFlag)
                                    throw new Exception(ocGuest.ErrorLog);
                            }

                            bool drinkstatus = ocGuest.UpdateGuestDrink(vEUserId, vDrinkPref);
                            if (!drinkstatus)
                            {
                                if (ocGuest.ErrorFlag)
                                    throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }
                }
                else if (isFamPlusGuest == 3)
                {
                    // The same three-way rule on vAdultStatus and vLockFlag as in the branch
                    // above.
                    if (vAdultStatus == 1) // food updating sharing for other users
                    {
                        bool menustatus = ocGuest.GuestMenuInvalid(vEUserId, vFoodPref);
                        if (!menustatus)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        bool drinkstatus = ocGuest.GuestDrinkInvalid(vEUserId, vDrinkPref);
                        if (!drinkstatus)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    else if (vAdultStatus == 3) // none , food updating sharing for other users
                    {

                        if (vLockFlag != 1)
                        {
                            bool menustatus = ocGuest.UpdateGuestMenu(vEUserId, vFoodPref);
                            if (!menustatus)
                            {
                                if (ocGuest.ErrorFlag)
                                    throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        bool drinkstatus = ocGuest.GuestDrinkInvalid(vEUserId, vDrinkPref);
                        if (!drinkstatus)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    else // food updating sharing for other users
                    {
                        if (vLockFlag != 1)
                        {
                            bool menustatus = ocGuest.UpdateGuestMenu(vEUserId, vFoodPref);
                            if (!menustatus)
                            {
                                if (ocGuest.ErrorFlag)
                                    throw new Exception(ocGuest.ErrorLog);
                            }

                            bool drinkstatus = ocGuest.UpdateGuestDrink(vEUserId, vDrinkPref);
                            if (!drinkstatus)
                            {
                                if (ocGuest.ErrorFlag)
                                    throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }
                }
                else
                {
                    // Also reached when the adult-status lookup returned 0 or any value other than
                    // 2 and 3.
                    if (vAdultStatus == 1) // food updating sharing for other users
                    {
                        bool menustatus = ocGuest.GuestMenuInvalid(vEUserId, vFoodPref);
                        if (!menustatus)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        bool drinkstatus = ocGuest.GuestDrinkInvalid(vEUserId, vDrinkPref);
                        if (!drinkstatus)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    else if (vAdultStatus == 3) // none , food updating sharing for other users
                    {
                        if (vLockFlag != 1)
                        {
                            bool menustatus = ocGuest.UpdateGuestMenu(vEUserId, vFoodPref);
                            if (!menustatus)
                            {
                                if (ocGuest.ErrorFlag)
                                    throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        bool drinkstatus = ocGuest.GuestDrinkInvalid(vEUserId, vDrinkPref);
                        if (!drinkstatus)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    else // food updating sharing for other users
                    {
                        if (vLockFlag != 1)
                        {
                            bool menustatus = ocGuest.UpdateGuestMenu(vEUserId, vFoodPref);
                            if (!menustatus)
                            {
                                if (ocGuest.ErrorFlag)
                                    throw new Exception(ocGuest.ErrorLog);
                            }

                            bool drinkstatus = ocGuest.UpdateGuestDrink(vEUserId, vDrinkPref);
                            if (!drinkstatus)
                            {
                                if (ocGuest.ErrorFlag)
                                    throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }
                }


                // The new email is only written for guest types 3 and 4. For types 1 and 2 it is
                // only checked for duplicates above.
                if (vEmail != string.Empty)
                {
                    if ((vGuestType == 3) || (vGuestType == 4))
                    {
                        bool updateusrmail = ocGuest.UpdateNonUserEmail(vGuestId, vEmail);
                        if (!updateusrmail)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }
                // The group is set for the guest first, then copied to every companion found
                // below. Any failure throws unconditionally.
                bool statusgrp = ocGuest.UpdateUserEventGroup(vGuestId, vEventId, vGroup, vGuestType);
                if (!statusgrp)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                //update occ family for spouse, parent
                DataTable dtfamocc = ocGuest.GetGuestCompDetailsEventWise(vEventId, vGuestId, vGuestType);
                if (dtfamocc == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Each companion row's UserId is mapped to its own guest id and type, so the group
                // update uses the companion's identity and not the main guest's.
                foreach (DataRow dr in dtfamocc.Rows)
                {
                    int oUserId = Convert.ToInt32(dr["UserId"]);
                    int oGuestId = 0;
                    int oGstType = 0;
                    DataTable dtoguest = ocGuest.GetGuestIdAndType(oUserId);
                    if (dtoguest == null)
                    {
                        if (ocGuest.ErrorFlag)
                            throw new Exception(ocGuest.ErrorLog);
                    }
                    // A companion with no guest row keeps id 0 and type 0, and the group update is
                    // still called with those values.
                    if (dtoguest.Rows.Count > 0)
                    {
                        foreach (DataRow oguest in dtoguest.Rows)
                        {
                            oGuestId = Convert.ToInt32(oguest["GuestId"]);
                            oGstType = Convert.ToInt32(oguest["GuestType"]);
                        }
                    }

                    statusgrp = ocGuest.UpdateUserEventGroup(oGuestId, vEventId, vGroup, oGstType);
                    if (!statusgrp)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // Reached only after the details, menu and drink, email and group updates all
                // completed without an exception.
                Dictionary<string, string> dictresult = new Dictionary<string, string>();
                dictresult.Add("success", "1");
                dictresult.Add("data", "");
                return giveJson(dictresult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateEventGuestDetails :" + ex.Message.ToString();
                objErr.GetErrorMessage((cErrorLog + " Event Id :" + vEventId), "Wedding");
                Dictionary<string, string> dictresult = new Dictionary<string, string>();
                dictresult.Add("success", "0");
                dictresult.Add("data", cErrorLog);
                return giveJson(dictresult);
            }
        }
        #endregion

        #region "Mail"
        // Sends a mail (HTML body) through the SMTP server of App.config; true when sent.
        public bool MailAllotOcc(string vTo, string vSubject, string vBody)
        {
            try
            {
                ClearErrors();
                // The sender address comes from AppSettings "MailFrom", and the body is sent as
                // HTML so the markup in the invitation text renders.
                System.Net.Mail.MailMessage oMail = new System.Net.Mail.MailMessage(System.Configuration.ConfigurationManager.AppSettings["MailFrom"], vTo, vSubject, vBody);
                oMail.IsBodyHtml = true;
                // The host and port come from AppSettings "SmtpHost" and "SmtpPort". A non-numeric
                // port throws FormatException here, which is caught below.
                System.Net.Mail.SmtpClient oSmtp = new System.Net.Mail.SmtpClient(System.Configuration.ConfigurationManager.AppSettings["SmtpHost"],
                    Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["SmtpPort"]));
                // Send blocks until the server accepts or rejects the message. Any failure goes to
                // the catch, so the method returns false instead of throwing.
                oSmtp.Send(oMail);
                return true;
            }
            catch (Exception ex)
            {
                // The error fields are set even though the caller receives only false. The text is
                // logged without an event id.
                cErrorFlag = true;
                cErrorLog = "MailAllotOcc :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                return false;
            }
        }
        #endregion
    }
}
