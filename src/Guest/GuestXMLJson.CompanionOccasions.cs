/*
 * Builds string responses through giveJson about a guest's occasions within an event, and writes
 * one per-occasion count. Each read method first turns vGuestId into a GuestId and GuestType pair
 * with GetGuestIdAndType, because the occasion, menu, drink and group queries take that pair.
 * GetGuestCompOccWise is the exception and still receives the raw vGuestId. For each occasion row,
 * the CompCount allowance is compared with rows already recorded, and the result becomes flag
 * dictionaries, counts or row listings. All methods share the ocGuest data layer, whose ErrorFlag
 * and ErrorLog turn failed calls into exceptions. Each catch sets cErrorFlag and cErrorLog, logs
 * through objErr under "Wedding", and returns a success "0" payload instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ErrorHandler;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using System.Web.Script.Serialization;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// For each occasion of the guest resolved from vGuestId, builds a dictionary of counts and
        /// status flags as seen from the user resolved from vCompId (cUserId). It returns these
        /// under "Occasion" along with the guest's group id and name. An occasion whose allowance
        /// is already used up, with CompCount not above ComOccCount, gets no entry at all.
        /// </summary>
        public string GetCompOccDetails(Int32 vGuestId, Int32 vEventId, Int32 vCompId, Int32 vCompGuestType)
        {
            try
            {

                // These defaults of 0 remain when GetGuestIdAndType returns no rows, and they are
                // then passed unchanged to the occasion and group queries.
                Int32 lGuestId = 0;
                Int32 lGuestType = 0;
                DataTable dtTabType = new DataTable();
                dtTabType = ocGuest.GetGuestIdAndType(vGuestId);
                if (dtTabType == null)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // A null table only throws when ocGuest.ErrorFlag is set.
                if (dtTabType.Rows.Count > 0)
                {
                    // Each row overwrites the pair, so if several rows come back the last one
                    // wins.
                    foreach (DataRow dr in dtTabType.Rows)
                    {
                        lGuestId = Convert.ToInt32(dr["GuestId"]);
                        lGuestType = Convert.ToInt32(dr["GuestType"]);
                    }
                }

                List<Dictionary<String, String>> DicOccasion = new List<Dictionary<String, String>>();
                Dictionary<String, String> dic = new Dictionary<String, String>();
                // Uses the resolved id and type, not vGuestId. Each row supplies OccId, OccName,
                // CompCount (the allowance) and GuestStatus, which is read as the guest's own
                // status for that occasion.
                DataTable dtOccasion = ocGuest.GetUserAllOccOrderWise(lGuestId, vEventId, lGuestType);
                // Unlike the earlier lookup, a null table here throws whatever ErrorFlag holds.
                // The message comes from ocGuest.ErrorLog and is caught by the handler at the end.
                if (dtOccasion == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                foreach (DataRow row in dtOccasion.Rows)
                {
                    // Each occasion needs a fresh dictionary because DicOccasion holds references,
                    // and the same keys are added again for every occasion. Reusing one instance
                    // would make Add throw on the duplicate keys.
                    dic = new Dictionary<String, String>();
                    Int32 lOccId = Convert.ToInt32(row["OccId"]);
                    String lOccName = row["OccName"].ToString();
                    Int32 CompCount = Convert.ToInt32(row["CompCount"]);
                    Int32 GuestStatus = Convert.ToInt32(row["GuestStatus"]);

                    // Lists the rows already recorded for the raw vGuestId on this occasion. These
                    // rows drive both the added count and the search for cUserId below.
                    DataTable dtOccList = ocGuest.GetGuestCompOccWise(vGuestId, lOccId);
                    if (dtOccList == null)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    // The result does not depend on the occasion, yet it is fetched again for
                    // every occasion row. A result of 0 only throws when ErrorFlag is set;
                    // otherwise it leads to the cUserId == 0 branch further down.
                    Int32 cUserId = ocGuest.GetCompUserEventsId(vCompId, vEventId,vCompGuestType);
                    if (cUserId == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    Int32 ComOccCount = 0;
                    Int32 cAddedCount = 0;
                    // Looks for cUserId among the recorded rows. The filter compares the UserId
                    // column with the number written inside quotes.
                    DataRow[] drUserIdList = dtOccList.Select("UserId='" + cUserId + "'");
                    // If cUserId is already in the list, its own row is left out of the show/hide
                    // test but still counts as added. Example: CompCount 3 with three rows
                    // including cUserId gives ComOccCount 2, AddedCount 3 and RemainingCount 0,
                    // and the occasion is still listed because 3 > 2.
                    if (drUserIdList.Length > 0)
                    {
                        ComOccCount = dtOccList.Rows.Count - 1;
                        cAddedCount = dtOccList.Rows.Count;
                    }
                    else
                    {
                        ComOccCount = dtOccList.Rows.Count;
                        cAddedCount = dtOccList.Rows.Count;
                    }
                    // Goes negative when more rows exist than the allowance, and it is reported as
                    // is.
                    Int32 cRemainingCount = CompCount - cAddedCount;

                    // Occasions failing this test are skipped and add nothing to DicOccasion.
                    if (CompCount > ComOccCount)
                    {
                        // A cUserId of 0 means no user was resolved from vCompId. That case falls
                        // to the final else, which offers AddToGuestLists and sets no GuestFlag
                        // key.
                        if (cUserId != 0)
                        {
                            // Rows for cUserId on this occasion. Only the GuestStatus of the last
                            // row is used in the branches below.
                            DataTable dtCompList = ocGuest.GetCompOccDetaills(vGuestId, cUserId, lOccId);
                            if (dtCompList == null)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            Int32 cStatus = 0;
                            // If the guest's own GuestStatus is neither 3 nor 5, the status of
                            // cUserId picks the flag and GuestFlag is "1". For 3 or 5, the else
                            // branch sets GuestFlag to "0".
                            if (GuestStatus != 3 && GuestStatus != 5)
                            {
                                // An empty list means cUserId has no record on this occasion, so
                                // the entry offers AddToGuestLists instead of showing a status.
                                if (dtCompList.Rows.Count > 0)
                                {
                                    // cStatus ends up as the GuestStatus of the last row.
                                    foreach (DataRow row2 in dtCompList.Rows)
                                    {
                                        cStatus = Convert.ToInt32(row2["GuestStatus"]);
                                    }
                                    // Status 0 sets Waiting, 1 sets Attending along with a table
                                    // name, 5 sets NotInvite, 3 sets Removetoguestlists, and any
                                    // other value sets NotAttending. Each of these five entries
                                    // carries the same thirteen keys.
                                    if (cStatus == 0)
                                    {
                                        dic.Add("OccId", Convert.ToString(lOccId));
                                        dic.Add("OccName", Convert.ToString(lOccName));
                                        dic.Add("AllowedCount", CompCount.ToString());
                                        dic.Add("AddedCount", cAddedCount.ToString());
                                        dic.Add("RemainingCount", cRemainingCount.ToString());
                                        dic.Add("NotInvite", "0");
                                        dic.Add("Waiting", "1");
                                        dic.Add("Attending", "0");
                                        dic.Add("NotAttending", "0");
                                        dic.Add("TableName", "");
                                        dic.Add("AddToGuestLists", "0");
                                        dic.Add("Removetoguestlists", "0");
                                        dic.Add("GuestFlag", "1");
                                        DicOccasion.Add(dic);
                                    }
                                    else if (cStatus == 1)
                                    {
                                        dic.Add("OccId", Convert.ToString(lOccId));
                                        dic.Add("OccName", Convert.ToString(lOccName));
                                        dic.Add("AllowedCount", CompCount.ToString());
                                        dic.Add("AddedCount", cAddedCount.ToString());
                                        dic.Add("RemainingCount", cRemainingCount.ToString());
                                        dic.Add("NotInvite", "0");
                                        dic.Add("Waiting", "0");
                                        dic.Add("Attending", "1");
                                        dic.Add("NotAttending", "0");
                                        dic.Add("AddToGuestLists", "0");
                                        dic.Add("Removetoguestlists", "0");
                                        dic.Add("GuestFlag", "1");
                                        // The table lookup is keyed on cUserId, not on the guest.
                                        // TableName is added after this call, so in this entry it
                                        // comes after GuestFlag instead of in its usual position.
                                        DataTable dtTable = ocGuest.GetUserOccEventTable(cUserId, vEventId, lOccId);
                                        if (dtTable == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        Int32 lTableId = 0;
                                        String lTableName = string.Empty;
                                        // If several rows come back, the last table name wins. If
                                        // there are none, TableName is an empty string.
                                        foreach (DataRow row1 in dtTable.Rows)
                                        {
                                            lTableId = Convert.ToInt32(row1["TableId"]);
                                            lTableName = Convert.ToString(row1["TableName"]);
                                        }
                                        dic.Add("TableName", Convert.ToString(lTableName));
                                        DicOccasion.Add(dic);
                                    }
                                    else if (cStatus == 5)
                                    {
                                        dic.Add("OccId", Convert.ToString(lOccId));
                                        dic.Add("OccName", Convert.ToString(lOccName));
                                        dic.Add("AllowedCount", CompCount.ToString());
                                        dic.Add("AddedCount", cAddedCount.ToString());
                                        dic.Add("RemainingCount", cRemainingCount.ToString());
                                        dic.Add("NotInvite", "1");
                                        dic.Add("Waiting", "0");
                                        dic.Add("Attending", "0");
                                        dic.Add("NotAttending", "0");
                                        dic.Add("TableName", "");
                                        dic.Add("AddToGuestLists", "0");
                                        dic.Add("Removetoguestlists", "0");
                                        dic.Add("GuestFlag", "1");
                                        DicOccasion.Add(dic);
                                    }
                                    else if (cStatus == 3)
                                    {
                                        dic.Add("OccId", Convert.ToString(lOccId));
                                        dic.Add("OccName", Convert.ToString(lOccName));
                                        dic.Add("AllowedCount", CompCount.ToString());
                                        dic.Add("AddedCount", cAddedCount.ToString());
                                        dic.Add("RemainingCount", cRemainingCount.ToString());
                                        dic.Add("NotInvite", "0");
                                        dic.Add("Waiting", "0");
                                        dic.Add("Attending", "0");
                                        dic.Add("NotAttending", "0");
                                        dic.Add("TableName", "");
                                        dic.Add("AddToGuestLists", "0");
                                        dic.Add("Removetoguestlists", "1");
                                        dic.Add("GuestFlag", "1");
                                        DicOccasion.Add(dic);
                                    }
                                    else
                                    {
                                        dic.Add("OccId", Convert.ToString(lOccId));
                                        dic.Add("OccName", Convert.ToString(lOccName));
                                        dic.Add("AllowedCount", CompCount.ToString());
                                        dic.Add("AddedCount", cAddedCount.ToString());
                                        dic.Add("RemainingCount", cRemainingCount.ToString());
                                        dic.Add("NotInvite", "0");
                                        dic.Add("Waiting", "0");
                                        dic.Add("Attending", "0");
                                        dic.Add("NotAttending", "1");
                                        dic.Add("TableName", "");
                                        dic.Add("AddToGuestLists", "0");
                                        dic.Add("Removetoguestlists", "0");
                                        dic.Add("GuestFlag", "1");
                                        DicOccasion.Add(dic);
                                    }
                                }
                                else
                                {
                                    // cUserId has no row on this occasion: all four status flags
                                    // are "0", AddToGuestLists is "1" and GuestFlag is "1".
                                    dic.Add("OccId", Convert.ToString(lOccId));
                                    dic.Add("OccName", Convert.ToString(lOccName));
                                    dic.Add("AllowedCount", CompCount.ToString());
                                    dic.Add("AddedCount", cAddedCount.ToString());
                                    dic.Add("RemainingCount", cRemainingCount.ToString());
                                    dic.Add("NotInvite", "0");
                                    dic.Add("Waiting", "0");
                                    dic.Add("Attending", "0");
                                    dic.Add("NotAttending", "0");
                                    dic.Add("TableName", "");
                                    dic.Add("AddToGuestLists", "1");
                                    dic.Add("Removetoguestlists", "0");
                                    dic.Add("GuestFlag", "1");
                                    DicOccasion.Add(dic);
                                }
                            }
                            else
                            {
                                // Guest status 3 or 5. The last status of cUserId chooses between
                                // a removal entry and an add entry. If dtCompList has no rows,
                                // cStatus stays 0 and the add entry is produced.
                                foreach (DataRow row2 in dtCompList.Rows)
                                {
                                    cStatus = Convert.ToInt32(row2["GuestStatus"]);
                                }
                                if (cStatus == 5 || cStatus == 3)
                                {
                                    // This entry has only eight keys, with no NotInvite, Waiting,
                                    // Attending, NotAttending or AddToGuestLists. Consumers cannot
                                    // expect every occasion entry to carry the same key set.
                                    dic.Add("OccId", Convert.ToString(lOccId));
                                    dic.Add("OccName", Convert.ToString(lOccName));
                                    dic.Add("AllowedCount", CompCount.ToString());
                                    dic.Add("AddedCount", cAddedCount.ToString());
                                    dic.Add("RemainingCount", cRemainingCount.ToString());
                                    dic.Add("TableName", "");
                                    dic.Add("Removetoguestlists", "1");
                                    dic.Add("GuestFlag", "0");
                                    DicOccasion.Add(dic);
                                }
                                else
                                {
                                    // Same thirteen keys as the status entries, but GuestFlag is
                                    // "0" and only AddToGuestLists is set.
                                    dic.Add("OccId", Convert.ToString(lOccId));
                                    dic.Add("OccName", Convert.ToString(lOccName));
                                    dic.Add("AllowedCount", CompCount.ToString());
                                    dic.Add("AddedCount", cAddedCount.ToString());
                                    dic.Add("RemainingCount", cRemainingCount.ToString());
                                    dic.Add("NotInvite", "0");
                                    dic.Add("Waiting", "0");
                                    dic.Add("Attending", "0");
                                    dic.Add("NotAttending", "0");
                                    dic.Add("TableName", "");
                                    dic.Add("AddToGuestLists", "1");
                                    dic.Add("Removetoguestlists", "0");
                                    dic.Add("GuestFlag", "0");
                                    DicOccasion.Add(dic);
                                }
                            }
                        }
                        else
                        {
                            // Reached when cUserId is 0. This entry has twelve keys, with no
                            // GuestFlag.
                            dic.Add("OccId", Convert.ToString(lOccId));
                            dic.Add("OccName", Convert.ToString(lOccName));
                            dic.Add("AllowedCount", CompCount.ToString());
                            dic.Add("AddedCount", cAddedCount.ToString());
                            dic.Add("RemainingCount", cRemainingCount.ToString());
                            dic.Add("NotInvite", "0");
                            dic.Add("Waiting", "0");
                            dic.Add("Attending", "0");
                            dic.Add("NotAttending", "0");
                            dic.Add("TableName", "");
                            dic.Add("AddToGuestLists", "1");
                            dic.Add("Removetoguestlists", "0");
                            DicOccasion.Add(dic);
                        }
                    }

                }

                // The group lookup uses the resolved id and type. With no rows both strings stay
                // empty, and with several rows the last one wins.
                DataTable dtGroupName = ocGuest.GetGuestGroupName(lGuestId, lGuestType, vEventId);
                String strGroupName = "";
                String strGroupId = "";
                foreach (DataRow dr in dtGroupName.Rows)
                {
                    strGroupId = dr["GroupId"].ToString();
                    strGroupName = dr["GroupName"].ToString();
                }

                // The success payload has three keys and, unlike the error payload, no "success"
                // key.
                Dictionary<String, Object> dicoccation = new Dictionary<String, Object>();
                dicoccation.Add("Occasion", DicOccasion);
                dicoccation.Add("GroupId", strGroupId);
                dicoccation.Add("GroupName", strGroupName);
                return giveJson(dicoccation);

            }
            catch (Exception ex)
            {
                // Sets the shared error fields so callers can inspect them after the returned
                // string. The logged text also carries the event id, but the returned text does
                // not.
                cErrorFlag = true;
                cErrorLog = "GetCompOccDetails :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                // Failures come back as an ordinary return value with success "0" and the prefixed
                // message in data. Callers therefore have to inspect the payload; there is no
                // exception to catch.
                Dictionary<String, String> retError = new Dictionary<String, String>();
                retError.Add("success", "0");
                retError.Add("data", cErrorLog);
                return giveJson(retError);

            }
        }


        /// <summary>
        /// Writes vCompCount for vGuestId and vOccId through ocGuest in a single call. It returns
        /// success "1" with empty data, or success "0" with the prefixed error message.
        /// </summary>
        public String UpdateGuestCompCountOccWise(Int32 vGuestId,Int32 vOccId,Int32 vCompCount,Int32 vUserId,Int32 vEventId, Int32 vRoleId)
        {
            try
            {
                ClearErrors();
                // Update to DB
                Boolean retValue = ocGuest.UpdateGuestCompCountOccWise(vGuestId, vOccId, vCompCount);
                // A false result counts as failure, and ocGuest.ErrorLog becomes the exception
                // message.
                if (!retValue)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // Only this method puts a "success" key on its success payload; the read methods
                // in this file return their data dictionaries without one.
                Dictionary<String, String> retError = new Dictionary<String, String>();
                retError.Add("success", "1");
                retError.Add("data", "");
                return giveJson(retError);

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateGuestCompCountOccWise :" + ex.Message;
                // Unlike the other methods here, the logged text carries no event id.
                objErr.GetErrorMessage(cErrorLog , "Wedding");
                Dictionary<String, String> retError = new Dictionary<String, String>();
                retError.Add("success", "0");
                retError.Add("data", cErrorLog);
                return giveJson(retError);

            }
        }


        /// <summary>
        /// Resolves the guest id and type the same way as the other read methods, then returns only
        /// GroupId and GroupName. Both are empty strings when the group query returns no rows.
        /// </summary>
        public string GetGuestGroupDetails(Int32 vGuestId, Int32 vEventId)
        {
            try
            {

                Int32 lGuestId = 0;
                Int32 lGuestType = 0;
                DataTable dtTabType = new DataTable();
                dtTabType = ocGuest.GetGuestIdAndType(vGuestId);
                if (dtTabType == null)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Several rows leave the last pair in place. No rows leave both values at 0 for
                // the group query.
                if (dtTabType.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtTabType.Rows)
                    {
                        lGuestId = Convert.ToInt32(dr["GuestId"]);
                        lGuestType = Convert.ToInt32(dr["GuestType"]);
                    }
                }


                // With several group rows, the last row's id and name are returned.
                DataTable dtGroupName = ocGuest.GetGuestGroupName(lGuestId, lGuestType, vEventId);
                String strGroupName = "";
                String strGroupId = "";
                foreach (DataRow dr in dtGroupName.Rows)
                {
                    strGroupId = dr["GroupId"].ToString();
                    strGroupName = dr["GroupName"].ToString();
                }

                Dictionary<String, Object> dicdetails = new Dictionary<String, Object>();
                dicdetails.Add("GroupId", strGroupId);
                dicdetails.Add("GroupName", strGroupName);
                return giveJson(dicdetails);

            }
            catch (Exception ex)
            {
                // On failure, returns the same error payload shape as the other methods, prefixed
                // with this method's name.
                cErrorFlag = true;
                cErrorLog = "GetGuestGroupDetails :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<String, String> retError = new Dictionary<String, String>();
                retError.Add("success", "0");
                retError.Add("data", cErrorLog);
                return giveJson(retError);

            }
        }


        /// <summary>
        /// Returns the guest's group, a menu list, a drink list and an occasion list in one
        /// payload. The menu and drink lists each end with an entry of id 0 labelled "No preference
        /// selected". That entry's SelectedFlag is 1 exactly when none of the listed options
        /// matched the guest's selection.
        /// </summary>
        public string GetGuestDrinkMenuOccListForComp(Int32 vGuestId, Int32 vEventId)
        {
            try
            {

                Int32 lGuestId = 0;
                Int32 lGuestType = 0;
                DataTable dtTabType = new DataTable();
                dtTabType = ocGuest.GetGuestIdAndType(vGuestId);
                if (dtTabType == null)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                if (dtTabType.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtTabType.Rows)
                    {
                        lGuestId = Convert.ToInt32(dr["GuestId"]);
                        lGuestType = Convert.ToInt32(dr["GuestType"]);
                    }
                }
                // The ...UserAttend tables supply the options that are listed. The
                // GetUserEventMenu and GetUserEventDrink tables are only searched by id to set
                // SelectedFlag. All four queries take the resolved id and type.
                DataTable dtRecMenu = ocGuest.GetEventMenuUserAttend(vEventId, lGuestId, lGuestType);
                // A null result from any of the four queries throws with ocGuest.ErrorLog,
                // whatever ErrorFlag holds.
                if (dtRecMenu == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                DataTable dtRecDrink = ocGuest.GetEventDrinkUserAttend(vEventId, lGuestId, lGuestType);
                if (dtRecDrink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable dtMenu = ocGuest.GetUserEventMenu(vEventId, lGuestId, lGuestType);
                if (dtMenu == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                DataTable dtDrink = ocGuest.GetUserEventDrink(vEventId, lGuestId, lGuestType);
                if (dtDrink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                List<Dictionary<String, String>> DicMenu = new List<Dictionary<String, String>>();
                Dictionary<String, String> dic = new Dictionary<String, String>();
                // The single-row and multi-row branches give the same result. Each option's flag
                // marks a match, and the trailing id 0 entry is flagged only if nothing matched.
                // Example: options 4 and 7 with 7 selected gives 4→0, 7→1, then 0→0.
                if (dtRecMenu.Rows.Count > 0)
                {
                    if (dtRecMenu.Rows.Count == 1)
                    {
                        Int32 lMenuSel = 0;
                        foreach (DataRow row in dtRecMenu.Rows)
                        {
                            Int32 lMenuId = Convert.ToInt32(row["MenuId"]);
                            String lMenuType = Convert.ToString(row["MenuType"]);
                            dic = new Dictionary<String, String>();
                            dic.Add("MenuId", Convert.ToString(row["MenuId"]));
                            dic.Add("MenuType", Convert.ToString(row["MenuType"]));
                            // With one option, lMenuSel is 1 or 0, and the trailing entry below
                            // uses 1 - lMenuSel so exactly one entry is flagged.
                            lMenuSel = dtMenu.Select("MenuId='" + lMenuId + "'").Length > 0 ? 1 : 0;
                            dic.Add("SelectedFlag", Convert.ToString(lMenuSel));
                            DicMenu.Add(dic);
                        }
                        dic = new Dictionary<String, String>();
                        dic.Add("MenuId", Convert.ToString(0));
                        dic.Add("MenuType", Convert.ToString("No preference selected"));
                        dic.Add("SelectedFlag", Convert.ToString(1 - lMenuSel));
                        DicMenu.Add(dic);
                    }
                    else
                    {
                        Int32 lMenuFlag = 0;
                        foreach (DataRow row1 in dtRecMenu.Rows)
                        {
                            Int32 lMenuId = Convert.ToInt32(row1["MenuId"]);
                            String lMenuType = Convert.ToString(row1["MenuType"]);
                            dic = new Dictionary<String, String>();
                            dic.Add("MenuId", Convert.ToString(row1["MenuId"]));
                            dic.Add("MenuType", Convert.ToString(row1["MenuType"]));
                            // The filter compares the MenuId column with the number written inside
                            // quotes.
                            DataRow[] drMenu = dtMenu.Select("MenuId='" + lMenuId + "'");
                            if (drMenu.Length > 0)
                            {
                                // Once any option matches, lMenuFlag stays 1 for the rest of the
                                // loop, and that clears the trailing entry.
                                lMenuFlag = 1;
                                dic.Add("SelectedFlag", Convert.ToString(1));
                            }
                            else
                            {
                                dic.Add("SelectedFlag", Convert.ToString(0));
                            }
                            DicMenu.Add(dic);
                        }
                        if (lMenuFlag == 0)
                        {
                            dic = new Dictionary<String, String>();
                            dic.Add("MenuId", Convert.ToString(0));
                            dic.Add("MenuType", Convert.ToString("No preference selected"));
                            dic.Add("SelectedFlag", Convert.ToString(1));
                            DicMenu.Add(dic);
                        }
                        else
                        {
                            dic = new Dictionary<String, String>();
                            dic.Add("MenuId", Convert.ToString(0));
                            dic.Add("MenuType", Convert.ToString("No preference selected"));
                            dic.Add("SelectedFlag", Convert.ToString(0));
                            DicMenu.Add(dic);
                        }
                    }
                }
                else
                {
                    // No options are listed, so the list holds only the trailing entry, flagged as
                    // selected.
                    dic = new Dictionary<String, String>();
                    dic.Add("MenuId", Convert.ToString(0));
                    dic.Add("MenuType", Convert.ToString("No preference selected"));
                    dic.Add("SelectedFlag", Convert.ToString(1));
                    DicMenu.Add(dic);

                }

                // Mirrors the menu logic, using DrinkId and DrinkType against dtDrink.
                List<Dictionary<String, String>> DicDrink = new List<Dictionary<String, String>>();
                Dictionary<String, String> dic1 = new Dictionary<String, String>();
                if (dtRecDrink.Rows.Count > 0)
                {
                    if (dtRecDrink.Rows.Count == 1)
                    {
                        Int32 lDrinkSel = 0;
                        foreach (DataRow row1 in dtRecDrink.Rows)
                        {
                            Int32 lDrinkId = Convert.ToInt32(row1["DrinkId"]);
                            String lDrinkType = Convert.ToString(row1["DrinkType"]);
                            dic1 = new Dictionary<String, String>();
                            dic1.Add("DrinkId", Convert.ToString(row1["DrinkId"]));
                            dic1.Add("DrinkType", Convert.ToString(row1["DrinkType"]));
                            // Example: a single option with DrinkId 3 that appears in dtDrink
                            // gives it flag 1 and the trailing entry 1 - 1 = 0.
                            lDrinkSel = dtDrink.Select("DrinkId='" + lDrinkId + "'").Length > 0 ? 1 : 0;
                            dic1.Add("SelectedFlag", Convert.ToString(lDrinkSel));
                            DicDrink.Add(dic1);
                        }
                        dic1 = new Dictionary<String, String>();
                        dic1.Add("DrinkId", Convert.ToString(0));
                        dic1.Add("DrinkType", Convert.ToString("No preference selected"));
                        dic1.Add("SelectedFlag", Convert.ToString(1 - lDrinkSel));
                        DicDrink.Add(dic1);
                    }
                    else
                    {
                        Int32 lDrinkFlag = 0;
                        foreach (DataRow row in dtRecDrink.Rows)
                        {
                            Int32 lDrinkId = Convert.ToInt32(row["DrinkId"]);
                            String lDrinkType = Convert.ToString(row["DrinkType"]);
                            dic1 = new Dictionary<String, String>();
                            dic1.Add("DrinkId", Convert.ToString(row["DrinkId"]));
                            dic1.Add("DrinkType", Convert.ToString(row["DrinkType"]));
                            DataRow[] drDrink = dtDrink.Select("DrinkId='" + lDrinkId + "'");
                            if (drDrink.Length > 0)
                            {
                                // Any single match clears the trailing entry's flag, the same way
                                // as for menus.
                                lDrinkFlag = 1;
                                dic1.Add("SelectedFlag", Convert.ToString(1));
                            }
                            else
                            {
                                dic1.Add("SelectedFlag", Convert.ToString(0));
                            }
                            DicDrink.Add(dic1);
                        }
                        if (lDrinkFlag == 0)
                        {
                            dic1 = new Dictionary<String, String>();
                            dic1.Add("DrinkId", Convert.ToString(0));
                            dic1.Add("DrinkType", Convert.ToString("No preference selected"));
                            dic1.Add("SelectedFlag", Convert.ToString(1));
                            DicDrink.Add(dic1);
                        }
                        else
                        {
                            dic1 = new Dictionary<String, String>();
                            dic1.Add("DrinkId", Convert.ToString(0));
                            dic1.Add("DrinkType", Convert.ToString("No preference selected"));
                            dic1.Add("SelectedFlag", Convert.ToString(0));
                            DicDrink.Add(dic1);
                        }
                    }

                }
                else
                {
                    // No drink options: only the trailing entry is added, with flag 1.
                    dic1 = new Dictionary<String, String>();
                    dic1.Add("DrinkId", Convert.ToString(0));
                    dic1.Add("DrinkType", Convert.ToString("No preference selected"));
                    dic1.Add("SelectedFlag", Convert.ToString(1));
                    DicDrink.Add(dic1);

                }



                // Occasion entries here use the guest's own GuestStatus rather than the status of
                // another user, and they carry no count keys.
                List<Dictionary<String, String>> DicOccasion = new List<Dictionary<String, String>>();
                Dictionary<String, String> dic2 = new Dictionary<String, String>();
                DataTable dtOccasion = ocGuest.GetUserAllOccOrderWise(lGuestId, vEventId, lGuestType);
                if (dtOccasion == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                if (dtOccasion.Rows.Count > 0)
                {
                    foreach (DataRow row in dtOccasion.Rows)
                    {
                        dic2 = new Dictionary<String, String>();
                        Int32 lOccId = Convert.ToInt32(row["OccId"]);
                        String lOccName = row["OccName"].ToString();
                        Int32 GuestStatus = Convert.ToInt32(row["GuestStatus"]);
                        Int32 CompCount = Convert.ToInt32(row["CompCount"]);

                        // Rows recorded under the raw vGuestId. A null result only throws when
                        // ErrorFlag is set.
                        DataTable dtguestocclist = ocGuest.GetGuestCompOccWise(vGuestId, lOccId);
                        if (dtguestocclist == null)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        // Every row counts, with no row excluded as in GetCompOccDetails. Example:
                        // CompCount 2 with two rows gives 2 > 2 false, so the occasion is omitted.
                        Int32 lAddOccCount = dtguestocclist.Rows.Count;
                        Int32 lRemainingCount = CompCount - lAddOccCount;

                        if (CompCount > lAddOccCount)
                        {

                            // Status 0 sets Waiting, 1 sets Attending with a table name, and any
                            // other value sets NotAttending. NotInvite is always "0" in this list.
                            if (GuestStatus == 0)
                            {
                                dic2.Add("OccId", Convert.ToString(lOccId));
                                dic2.Add("OccName", Convert.ToString(lOccName));
                                dic2.Add("NotInvite", "0");
                                dic2.Add("Waiting", "1");
                                dic2.Add("Attending", "0");
                                dic2.Add("NotAttending", "0");
                                dic2.Add("TableName", "");
                                DicOccasion.Add(dic2);
                            }
                            else if (GuestStatus == 1)
                            {
                                dic2.Add("OccId", Convert.ToString(lOccId));
                                dic2.Add("OccName", Convert.ToString(lOccName));
                                dic2.Add("NotInvite", "0");
                                dic2.Add("Waiting", "0");
                                dic2.Add("Attending", "1");
                                dic2.Add("NotAttending", "0");
                                // Here the table lookup uses the raw vGuestId. In
                                // GetCompOccDetails it uses cUserId.
                                DataTable dtTable = ocGuest.GetUserOccEventTable(vGuestId, vEventId, lOccId);
                                if (dtTable == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                Int32 lTableId = 0;
                                String lTableName = string.Empty;
                                // The last row's table name wins. With no rows, TableName is an
                                // empty string.
                                foreach (DataRow row1 in dtTable.Rows)
                                {
                                    lTableId = Convert.ToInt32(row1["TableId"]);
                                    lTableName = Convert.ToString(row1["TableName"]);
                                }
                                dic2.Add("TableName", Convert.ToString(lTableName));
                                DicOccasion.Add(dic2);
                            }
                            else
                            {
                                dic2.Add("OccId", Convert.ToString(lOccId));
                                dic2.Add("OccName", Convert.ToString(lOccName));
                                dic2.Add("NotInvite", "0");
                                dic2.Add("Waiting", "0");
                                dic2.Add("Attending", "0");
                                dic2.Add("NotAttending", "1");
                                dic2.Add("TableName", "");
                                DicOccasion.Add(dic2);
                            }
                        }
                    }
                }


                // Group lookup as in the other methods: empty strings if there are no rows, and
                // the last row wins if there are several.
                DataTable dtGroupName = ocGuest.GetGuestGroupName(lGuestId, lGuestType,vEventId);
                String strGroupName = "";
                String strGroupId = "";
                foreach (DataRow dr in dtGroupName.Rows)
                {
                    strGroupId = dr["GroupId"].ToString();
                    strGroupName = dr["GroupName"].ToString();
                }

                // The success payload holds five keys with no "success" key. Menu and Drink are
                // never empty, because each always ends with its trailing entry.
                Dictionary<String, Object> Guestdic = new Dictionary<String, Object>();
                Guestdic.Add("GroupId", strGroupId);
                Guestdic.Add("GroupName", strGroupName);
                Guestdic.Add("Menu", DicMenu);
                Guestdic.Add("Drink", DicDrink);
                Guestdic.Add("Occasion", DicOccasion);
                return giveJson(Guestdic);

            }
            catch (Exception ex)
            {
                // Same error handling as the other read methods, prefixed with this method's name
                // and logged with the event id.
                cErrorFlag = true;
                cErrorLog = "GetGuestDrinkMenuOccListForComp :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<String, String> retError = new Dictionary<String, String>();
                retError.Add("success", "0");
                retError.Add("data", cErrorLog);
                return giveJson(retError);

            }
        }



        /// <summary>
        /// To Get Guest Wise Details 
        /// </summary>
        /// <param name="vGuestId"></param>
        /// <param name="vEventId"></param>
        /// <param name="LUserId"></param>
        /// <returns></returns>
        public String GetGuestOccWiseCompList(Int32 vGuestId, Int32 vEventId, Int32 LUserId)
        {
            // For each occasion of the resolved guest, lists the rows recorded under vGuestId with
            // name, type and status. Alongside these it gives the occasion's allowance and a
            // remaining count computed from data tied to LUserId.
            try
            {
                // Resolved from LUserId and the event, and used only for the allowance lookup
                // further down. A result of 0 only throws when ErrorFlag is set.
                Int32 cUserEventId = ocGuest.GetUserEventsIdForRole(LUserId, vEventId);
                if (cUserEventId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                Int32 lGuestId = 0;
                Int32 lGuestType = 0;
                var jsonresult = new List<Dictionary<String, Object>>();
                DataTable dtTabType = new DataTable();
                dtTabType = ocGuest.GetGuestIdAndType(vGuestId);
                if (dtTabType == null)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // The last row wins if several come back. With no rows, lGuestId and lGuestType
                // stay 0.
                if (dtTabType.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtTabType.Rows)
                    {
                        lGuestId = Convert.ToInt32(dr["GuestId"]);
                        lGuestType = Convert.ToInt32(dr["GuestType"]);

                    }
                }
                // A null occasion table throws whatever ErrorFlag holds.
                DataTable dtOccList = ocGuest.GetUserAllOccOrderWise(lGuestId, vEventId, lGuestType);
                if (dtOccList == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                foreach (DataRow row in dtOccList.Rows)
                {
                    Int32 lStatus = Convert.ToInt32(row["GuestStatus"]);
                    Dictionary<String, Object> Guestdic = new Dictionary<String, Object>();
                    List<Dictionary<String, String>> cDetails = new List<Dictionary<String, String>>();
                    Int32 lOccId = Convert.ToInt32(row["OccId"]);
                    String lOccName = Convert.ToString(row["OccName"]);
                    Int32 lOccAllowedCount = Convert.ToInt32(row["CompCount"]);

                    Int32 lOtherUserId = 0;
                    // Keyed on LUserId and the occasion, not on the guest.
                    DataTable dtotherUserId = ocGuest.GetAddedByCount(LUserId, vEventId, lOccId);
                    if (dtotherUserId == null)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    // Starts at the row count, then adds each row's CompCount, so each row counts
                    // once for itself plus its own CompCount. Example: rows with CompCount 2 and 0
                    // give 2 + 2 + 0 = 4.
                    lOtherUserId = dtotherUserId.Rows.Count;
                    foreach (DataRow dr in dtotherUserId.Rows)
                    {
                        Int32 lComp = Convert.ToInt32(dr["CompCount"]);
                        lOtherUserId = lOtherUserId + lComp;
                    }

                    // This allowance is tied to cUserEventId. A 0 result is treated as an error
                    // only when ErrorFlag is set; otherwise a genuine 0 goes on into the
                    // subtraction.
                    Int32 lAllowedCount = ocGuest.GetGuestAllowedCountByOccId(cUserEventId, lOccId);
                    if (lAllowedCount == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }

                    // Example: allowance 6 with lOtherUserId 4 gives 2. A larger used count gives
                    // a negative value, and it is reported as is.
                    Int32 OccRemainingCount = lAllowedCount - lOtherUserId;

                    DataTable dtOccCompDetailsList = ocGuest.GetGuestCompOccWise(vGuestId, lOccId);
                    if (dtOccCompDetailsList == null)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    // Ends up equal to the number of rows in dtOccCompDetailsList, counted while
                    // the detail list is built.
                    Int32 lOccCompAddedCount = 0;

                    if (dtOccCompDetailsList.Rows.Count > 0)
                    {
                        foreach (DataRow row1 in dtOccCompDetailsList.Rows)
                        {
                            Dictionary<String, String> CompDic = new Dictionary<String, String>();
                            CompDic.Add("UserId", row1["UserId"].ToString());
                            CompDic.Add("FirstName", row1["FirstName"].ToString());
                            CompDic.Add("LastName", row1["LastName"].ToString());
                            CompDic.Add("CompType", row1["CompType"].ToString());
                            // Fails with an exception if GuestStatus is not convertible to an
                            // integer; the handler at the end turns that into the error payload.
                            Int32 lInvitationStatus = Convert.ToInt32(row1["GuestStatus"]);
                            CompDic.Add("InvitationStatus", lInvitationStatus.ToString());
                            cDetails.Add(CompDic);
                            lOccCompAddedCount++;
                        }
                    }
                    // AllowedCount comes from the occasion row's CompCount, not from
                    // lAllowedCount, which is only used for RemainingCount. AddedCount and
                    // RemainingCount are stored as Int32 objects, while the other values are
                    // strings.
                    Guestdic.Add("OccId", Convert.ToString(lOccId));
                    Guestdic.Add("OccName", Convert.ToString(lOccName));
                    Guestdic.Add("AllowedCount", Convert.ToString(lOccAllowedCount));
                    Guestdic.Add("AddedCount", lOccCompAddedCount);
                    Guestdic.Add("RemainingCount", OccRemainingCount);
                    Guestdic.Add("CompDetails", cDetails);
                    jsonresult.Add(Guestdic);
                }
                // Every occasion row yields one entry, including occasions with no recorded rows,
                // whose CompDetails list is empty.
                Dictionary<String, Object> dicGuestList = new Dictionary<String, Object>();
                dicGuestList.Add("OccList", jsonresult);
                return giveJson(dicGuestList);
            }
            catch (Exception ex)
            {
                // Same error handling as the other read methods, prefixed with this method's name.
                cErrorFlag = true;
                cErrorLog = "GetGuestOccWiseCompList :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<String, String> retError = new Dictionary<String, String>();
                retError.Add("success", "0");
                retError.Add("data", cErrorLog);
                return giveJson(retError);
            }
        }

    }
}
