/*
 * Turns guest, companion, menu, drink and lock data fetched through a GuestDBHelper into JSON
 * strings, with one public method per request. Each method queries the helper and treats a null
 * table, a zero id or a false result as a failure only when the helper's ErrorFlag is set; it then
 * throws so its own catch block can record the message. Those catch blocks store the message in
 * cErrorFlag and cErrorLog, most also pass it to the error handler, and every string-returning
 * method then returns {"success":"0","data":message}. The guest list methods share one pattern:
 * resolve the caller's role id for the event, load the groups that role can see, and match guest
 * rows to each group with DataTable.Select. ClearErrors resets the shared error fields but is
 * called at the start of only three methods, so otherwise the fields keep the last failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Jayrock.Json;
using Jayrock;
using Jayrock.Json.Conversion;
using Common;

using System.Data.SqlClient;
using System.Data;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// Set to true by every catch block in this class. CheckLockMenuDrink reads it after a
        /// Process method returns false, to tell a real failure apart from a guest who has no
        /// selection.
        /// </summary>
        private Boolean cErrorFlag;
        /// <summary>
        /// Holds the last failure message, prefixed with the failing method's name. The same text
        /// is copied into the data value of the error JSON.
        /// </summary>
        private String cErrorLog;

        /// <summary>
        /// Resets both error fields. A caller that reuses one instance must do this before reading
        /// ErrorFlag, or a failure from an earlier call will still show.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = String.Empty;
        }

        /// <summary>
        /// Reads and writes cErrorFlag, so catch blocks that use the property and those that use
        /// the field change the same value.
        /// </summary>
        public Boolean ErrorFlag { get { return cErrorFlag; } set { cErrorFlag = value; } }

        public String ErrorLog { get { return cErrorLog; } set { cErrorLog = value; } }


        /// <summary>
        /// Every database call in the methods below goes through this helper, and its ErrorFlag and
        /// ErrorLog are read right after each call.
        /// </summary>
        GuestDBHelper ocGuest;
        Budgets.BudgetMgntXML ocBudget;
        GuestDBHelper ocGDB;
        Event.EventMgnt ocEvent;
        /// <summary>
        /// Receives the method-prefixed message, together with the label "Wedding", from most catch
        /// blocks.
        /// </summary>
        ErrorHandler.ErrorHandlerClass objErr = new ErrorHandler.ErrorHandlerClass();
        clsComman ocComm = new clsComman();
        GuestWeb ocGuestWeb = new GuestWeb();

        /*/// <summary>   /// To Instance Class  /// </summary>   */
        public GuestXMLJson()
        {
            // Each instance builds its own helper objects, so the error state read from ocGuest
            // comes only from calls made by this instance.
            ocGuest = new GuestDBHelper();
            ocBudget = new Budgets.BudgetMgntXML();
            ocGDB = new GuestDBHelper();
            ocEvent = new Event.EventMgnt();
        }

        /// <summary>
        /// To Convert into JSON format.
        /// </summary>
        /// <param name="convertme"></param>
        /// <returns></returns>
        private String giveJson(object convertme)
        {
            // Serializes with Jayrock, so a Dictionary<string,string> becomes a JSON object and a
            // List of dictionaries becomes an array of objects. Every public string method returns
            // through here.
            string jsondata = JsonConvert.ExportToString(convertme);
            return jsondata;
        }

        /// <summary>
        /// To Get GuestMovePopUpFlag
        /// </summary>
        /// <param name="vGuestIds"></param>
        /// <param name="vEventId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public String GetGuestMovePopUpFlag(String vGuestIds, Int32 vEventId, Int32 vUserId)
        {
            try
            {
                bool flag = false;
                // Guest ids arrive joined by underscores, so "12_34" gives {"12","34"}. An empty
                // string gives one empty element, which Convert.ToInt32 rejects, so the catch
                // block returns success 0.
                string[] arrGsId = vGuestIds.Split('_');
                if (arrGsId != null && arrGsId.Length > 0)
                {
                    // Once any guest sets flag, later ids are skipped without a database call.
                    // With "12_34", only guest 12 is queried if guest 12 already matches.
                    for (int i = 0; i <= arrGsId.Length - 1; i++)
                    {
                        if (flag == false)//to get false value,we will run loop
                        {
                            int vGsId = Convert.ToInt32(arrGsId[i]);
                            // Here a null table always raises the helper's ErrorLog, even when the
                            // helper's ErrorFlag is not set.
                            DataTable tblGuest = ocGuest.GetGuestOccList(vGsId, vEventId);
                            if (tblGuest == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            else
                            {
                                foreach (DataRow dr in tblGuest.Rows)
                                {
                                    int OccId = Convert.ToInt32(dr["OccId"]);
                                    string OccName = (dr["OccName"]).ToString();
                                    int GuestStatus = Convert.ToInt32(dr["GuestStatus"]);
                                    // Flag turns true if any occasion row of this guest has one of
                                    // these three statuses; any other status leaves it as it was.
                                    if (GuestStatus == Convert.ToInt32(Guest.GuestStatus.Participating) || GuestStatus == Convert.ToInt32(Guest.GuestStatus.Not_willing_to_share_an_opinion) || GuestStatus == Convert.ToInt32(Guest.GuestStatus.Not_sure))
                                    {
                                        flag = true;
                                    }
                                }
                            }
                        }
                    }
                }
                // Success is "1" in both branches and only Flag differs: "1" when at least one
                // guest matched, "0" otherwise, including when no guest has any occasion rows.
                if (flag == true)
                {
                    Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                    dicretunval.Add("success", "1");
                    dicretunval.Add("Flag", "1");
                    return giveJson(dicretunval);
                }
                else
                {
                    Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                    dicretunval.Add("success", "1");
                    dicretunval.Add("Flag", "0");
                    return giveJson(dicretunval);
                }
            }
            catch (Exception ex)
            {
                // A parse, database or conversion failure anywhere above ends here. The method
                // name is put before the message, which is then logged and returned as data.
                cErrorFlag = true;
                cErrorLog = "GetGuestMovePopUpFlag :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                dicretunval.Add("success", "0");
                dicretunval.Add("data", cErrorLog);
                return giveJson(dicretunval);
            }
        }
        /// <summary>
        /// To Get CompanionTabFlag
        /// </summary>
        /// <param name="vGuestId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public String GetCompanionTabFlag(Int32 vGuestId, Int32 vEventId, Int32 vUserId)
        {
            try
            {
                int i_GuestId = 0;
                int i_GuestType = 0;
                // Each row overwrites both values, so with several rows the last row's GuestId and
                // GuestType are used. With no rows both stay 0 and are passed on as 0.
                DataTable dt_GuestIdAndType = ocGuest.GetGuestIdAndType(vGuestId);
                if (dt_GuestIdAndType == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                if (dt_GuestIdAndType.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt_GuestIdAndType.Rows)
                    {
                        i_GuestId = Convert.ToInt32(dr["GuestId"]);
                        i_GuestType = Convert.ToInt32(dr["GuestType"]);
                    }
                }

                // The resolved id and type, not the vGuestId argument, select the occasions that
                // are checked.
                DataTable dt = ocGuest.GetUserAllOccOrderWise(i_GuestId, vEventId, i_GuestType);
                if (dt == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                // bFlag starts false, so a list made only of excluded statuses answers Flag 0.
                bool bFlag = false;
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        int iGuestStatus = Convert.ToInt32(dr["GuestStatus"]);
                        // For example, statuses {Not_invited, Participating} give Flag 1, while
                        // {Maybe_all, Not_invited} give Flag 0, because only a status outside the
                        // two listed ones sets bFlag.
                        if (iGuestStatus != Convert.ToInt32(Guest.GuestStatus.Maybe_all) &&
                            iGuestStatus != Convert.ToInt32(Guest.GuestStatus.Not_invited))//  if user maybe all and not invited  then flag will false,else true.
                        {
                            bFlag = true;
                        }
                    }

                    if (bFlag == true)
                    {
                        Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                        dicretunval.Add("success", "1");
                        dicretunval.Add("Flag", "1");
                        return giveJson(dicretunval);
                    }
                    else
                    {
                        Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                        dicretunval.Add("success", "1");
                        dicretunval.Add("Flag", "0");
                        return giveJson(dicretunval);
                    }

                }
                else
                {
                    // An empty occasion list also gives success 1 with Flag 0, the same answer as
                    // a list whose rows are all excluded.
                    Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                    dicretunval.Add("success", "1");
                    dicretunval.Add("Flag", "0");
                    return giveJson(dicretunval);
                }
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetCompDetails :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                dicretunval.Add("success", "0");
                dicretunval.Add("data", cErrorLog);
                return giveJson(dicretunval);
            }
        }
        /// <summary>
        /// Returns {"Companion":[...]} with one object per row of the helper's companion table. An
        /// empty table gives an empty array, and the success key appears only in the failure shape.
        /// </summary>
        public String GetCompDetails(Int32 vCompanionId, Int32 vCompType, Int32 LUserId)
        {
            try
            {
                List<Dictionary<String, String>> companionlist = new List<Dictionary<String, String>>();
                DataTable tbl = ocGuest.GetCompDetails(vCompanionId, vCompType);
                if (tbl == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                if (tbl.Rows.Count > 0)
                {
                    foreach (DataRow dr in tbl.Rows)
                    {
                        // A new dictionary is made for each row because the list keeps references;
                        // reusing one dictionary would make every entry show the last row.
                        Dictionary<String, String> dic = new Dictionary<String, String>();
                        int CopmId = Convert.ToInt32(dr["CopmId"]);
                        int CompType = Convert.ToInt32(dr["CompType"]);
                        String CompName = Convert.ToString(dr["FirstName"]);
                        String CompLastName = Convert.ToString(dr["LastName"]);
                        String dialing_code = Convert.ToString(dr["DialingCode"]);
                        String Email = Convert.ToString(dr["Email"]);
                        String Phone = Convert.ToString(dr["PhoneNo"]);
                        String userstatus = Convert.ToString(dr["UserStatus"]);
                        String adultstatus = Convert.ToString(dr["Adult_Status"]);

                        dic.Add("CopmId", CopmId.ToString());
                        dic.Add("CompType", vCompType.ToString());
                        dic.Add("FirstName", CompName);
                        dic.Add("LastName", CompLastName);
                        dic.Add("DialingCode", dialing_code);
                        dic.Add("Email", Email);
                        dic.Add("PhoneNo", Phone);
                        dic.Add("UserStatus", userstatus);
                        dic.Add("Adult_Status", adultstatus);
                        companionlist.Add(dic);
                    }

                }
                // Wraps the array under a single key so that the response is a JSON object, not a
                // bare array.
                Dictionary<String, Object> dictionarysetevalue = new Dictionary<String, Object>();
                dictionarysetevalue.Add("Companion", companionlist);
                return giveJson(dictionarysetevalue);
            }

            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetCompDetails :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                dicretunval.Add("success", "0");
                dicretunval.Add("data", cErrorLog);
                return giveJson(dicretunval);
            }
        }



        /// <summary>
        /// To Get Event Id For Role
        /// </summary>
        /// <param name="vUserId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public String GetUserEventId(Int32 vUserId, Int32 vEventId)
        {
            try
            {
                // A zero id counts as an error only when the helper's ErrorFlag is set; otherwise
                // 0 is sent back as UserEventId "0".
                Int32 id = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                if (id == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                // The role id is sent as text, so 42 becomes "42".
                Dictionary<String, String> dictionarysetevalue = new Dictionary<String, String>();
                dictionarysetevalue.Add("success", "1");
                dictionarysetevalue.Add("UserEventId", id.ToString());
                return giveJson(dictionarysetevalue);
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                // The method name and the message are joined with no separator. The logged text
                // adds the name again in front of ErrorLog, which already starts with it.
                ErrorLog = "GetUserEventId" + ex.Message;
                objErr.GetErrorMessage("GetUserEventId" + ErrorLog.ToString(), "Wedding");
                Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                dicretunval.Add("success", "0");
                dicretunval.Add("data", ErrorLog);
                return giveJson(dicretunval);
            }
        }
        /// <summary>
        /// To Get Remaining Guest List For Menu and Drink
        /// </summary>
        /// <param name="vUserId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vOccId"></param>
        /// <returns></returns>
        public String GetRemainingGuestListForMenuDrink(Int32 vUserId, Int32 vEventId, Int32 vOccId)
        {
            try
            {
                // Clears any error state left on this instance by earlier calls before the first
                // lookup.
                ClearErrors();
                // Working table that collects guests and drops duplicates. Its columns are created
                // with no type, so values are stored as strings and Select compares them as
                // strings.
                DataTable tbl = new DataTable();
                tbl.Columns.Add("GuestId");
                tbl.Columns.Add("GuestName");
                tbl.Columns.Add("CreatedBy");
                tbl.Columns.Add("ParentId");
                tbl.Columns.Add("ParentName");
                tbl.Columns.Add("GroupId");
                tbl.Columns.Add("GroupName");
                List<Dictionary<string, Object>> returnvalues = new List<Dictionary<string, Object>>();
                Dictionary<string, Object> dic;
                // Role id of the user in this event; the next call uses it to choose which groups
                // the user may see.
                Int32 evnttuserrole = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                if (evnttuserrole == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                DataTable tbl_UserGrp = ocGuest.GetUserGroupAccess(evnttuserrole, vEventId);
                if (tbl_UserGrp == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // Id of the event's "Couple" group, which the loop below leaves out. If no such
                // group exists and no error is flagged, this is 0, and only a group whose id is 0
                // would be skipped.
                Int32 Couple_GoupId = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");
                if (Couple_GoupId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }

                // The menu and drink lock tables decide whether there is anything to list. The
                // drink table is read only when the menu table is empty, and when both are empty
                // the method returns a fixed message instead of a guest list.
                DataTable tbl_GstMenu = ocGuest.GetMenuForLockFlag(vOccId);
                if (tbl_GstMenu == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                if (tbl_GstMenu.Rows.Count == 0)
                {
                    DataTable tbl_GstDrink = ocGuest.GetDrinkForLockFlag(vOccId);
                    if (tbl_GstDrink == null)
                    {
                        if (ocGuest.ErrorFlag == true)
                            throw new Exception(ocGuest.ErrorLog);
                    }
                    if (tbl_GstDrink.Rows.Count == 0)
                    {
                        Dictionary<String, String> dictionarysetevalue = new Dictionary<String, String>();
                        dictionarysetevalue.Add("success", "1");
                        dictionarysetevalue.Add("data", "No menu and drink selected");
                        return giveJson(dictionarysetevalue);
                    }
                }


                // Guests still without a menu and guests still without a drink for this occasion
                // come from two separate tables. Both need GroupId, UserId, FirstName, LastName
                // and CreatedName columns.
                DataTable tbl__dr_menu = ocGuest.GetRemainigGuestInMenu(vOccId, vEventId);
                if (tbl__dr_menu == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }

                DataTable tbl__dr_drink = ocGuest.GetRemainigGuestInDrink(vOccId, vEventId);
                if (tbl__dr_drink == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }

                // Groups are walked in the order the access table returns them, and within each
                // group the menu rows are handled before the drink rows.
                foreach (DataRow rw in tbl_UserGrp.Rows)
                {
                    int iGroupId = Convert.ToInt32(rw["GroupId"]);
                    string sGroupName = Convert.ToString(rw["GroupName"]);
                    // Skipping the Couple group here means its guests never show up in the
                    // remaining list.
                    if (Couple_GoupId != iGroupId)
                    {
                        //GuestMenu
                        DataRow[] foundRows_menu;
                        // iGroupId is an int, so the filter built is text such as GroupId='3'.
                        foundRows_menu = tbl__dr_menu.Select("GroupId='" + iGroupId + "'");
                        if (foundRows_menu.Length != 0)
                        {
                            foreach (DataRow dr_menu in foundRows_menu)
                            {
                                int iGuestId = Convert.ToInt32(dr_menu["UserId"]);
                                string iGuestName = Convert.ToString(dr_menu["FirstName"]) + " " + Convert.ToString(dr_menu["LastName"]);
                                string iCreatorName = Convert.ToString(dr_menu["CreatedName"]);
                                //Getting GuestParentName///////
                                DataTable tbl_Parent = ocGuest.GetCompParentName(iGuestId, vEventId);
                                if (tbl_Parent == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                // If the parent table has several rows, the last one wins; with no
                                // rows the guest keeps parent id 0 and an empty parent name.
                                int iParentId_Guest = 0;
                                string iParentName_Guest = "";
                                if (tbl_Parent != null)
                                {
                                    foreach (DataRow dr_Parent in tbl_Parent.Rows)
                                    {
                                        iParentId_Guest = Convert.ToInt32(dr_Parent["UserId"]);
                                        iParentName_Guest = Convert.ToString(dr_Parent["FirstName"]) + " " + Convert.ToString(dr_Parent["LastName"]);
                                    }
                                }

                                //GuestParentName End//////

                                DataRow[] found;
                                // A guest already collected is not added again. Someone missing
                                // both a menu and a drink, or found under two groups, is listed
                                // once with the group found first; guest 7 in both the menu and
                                // drink rows of group 3 gives a single row with GroupId 3.
                                found = tbl.Select("GuestId='" + iGuestId + "'");
                                if (found.Length == 0)
                                {
                                    // Values go in column order: GuestId, GuestName, CreatedBy,
                                    // ParentId, ParentName, GroupId, GroupName.
                                    tbl.Rows.Add(iGuestId, iGuestName, iCreatorName, iParentId_Guest, iParentName_Guest, iGroupId, sGroupName);
                                }
                            }

                        }

                        //GuestDrink
                        DataRow[] foundRows_drink;
                        // Drink rows use the same group filter, the same parent lookup and the
                        // same de-duplication against the working table as the menu rows.
                        foundRows_drink = tbl__dr_drink.Select("GroupId='" + iGroupId + "'");
                        if (foundRows_drink.Length != 0)
                        {
                            foreach (DataRow dr_drink in foundRows_drink)
                            {
                                int iGuestId = Convert.ToInt32(dr_drink["UserId"]);
                                string iGuestName = Convert.ToString(dr_drink["FirstName"]) + " " + Convert.ToString(dr_drink["LastName"]);
                                string iCreatorName = Convert.ToString(dr_drink["CreatedName"]);
                                //Getting GuestParentName///////
                                DataTable tbl_Parent = ocGuest.GetCompParentName(iGuestId, vEventId);
                                if (tbl_Parent == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                int iParentId_Guest = 0;
                                string iParentName_Guest = "";

                                // As with menu rows, the last parent row found sets the id and the
                                // name.
                                foreach (DataRow dr_Parent in tbl_Parent.Rows)
                                {
                                    iParentId_Guest = Convert.ToInt32(dr_Parent["UserId"]);
                                    iParentName_Guest = Convert.ToString(dr_Parent["FirstName"]) + " " + Convert.ToString(dr_Parent["LastName"]);
                                }

                                //GuestParentName End//////
                                DataRow[] found;
                                found = tbl.Select("GuestId='" + iGuestId + "'");
                                if (found.Length == 0)
                                {
                                    tbl.Rows.Add(iGuestId, iGuestName, iCreatorName, iParentId_Guest, iParentName_Guest, iGroupId, sGroupName);
                                }
                            }

                        }
                    }
                }

                // Each collected row becomes one object of string values in the GuestList array.
                foreach (DataRow dr in tbl.Rows)
                {
                    dic = new Dictionary<string, object>();
                    dic.Add("GuestId", dr["GuestId"].ToString());
                    dic.Add("GuestName", dr["GuestName"].ToString());
                    dic.Add("CreatedBy", dr["CreatedBy"].ToString());
                    dic.Add("ParentId", dr["ParentId"].ToString());
                    dic.Add("ParentName", dr["ParentName"].ToString());
                    dic.Add("GroupId", dr["GroupId"].ToString());
                    dic.Add("GroupName", dr["GroupName"].ToString());

                    returnvalues.Add(dic);
                }
                // On success the result holds only the GuestList key and has no success key.
                dic = new Dictionary<string, Object>();
                dic.Add("GuestList", returnvalues);
                return giveJson(dic);
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "GetRemainingGuestListForMenuDrink" + ex.Message;
                objErr.GetErrorMessage("GetRemainingGuestListForMenuDrink" + ErrorLog.ToString(), "Wedding");
                Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                dicretunval.Add("success", "0");
                dicretunval.Add("data", ErrorLog);
                return giveJson(dicretunval);
            }
        }

        /// <summary>
        /// To Get Lock Flag For Menu and Drink
        /// </summary>
        /// <param name="vOccId"></param>
        /// <returns></returns>
        public String GetLockFlag(Int32 vOccId)
        {
            try
            {
                // A result of -1 may mean failure. It becomes an exception only when the helper's
                // ErrorFlag is set; otherwise "-1" is returned as data.
                Int32 lockflag = ocGuest.GetLockFlag(vOccId);
                if (lockflag == -1)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                // data holds the lock value as text, so 1 becomes "1".
                Dictionary<String, String> dictionarysetevalue = new Dictionary<String, String>();
                dictionarysetevalue.Add("success", "1");
                dictionarysetevalue.Add("data", lockflag.ToString());
                return giveJson(dictionarysetevalue);
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "GetLockFlag" + ex.Message;
                objErr.GetErrorMessage("GetLockFlag" + ErrorLog.ToString(), "Wedding");
                Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                dicretunval.Add("success", "0");
                dicretunval.Add("data", ErrorLog);
                return giveJson(dicretunval);
            }
        }

        /// <summary>
        /// To Check Lock Status For Menu and Drink
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vOccId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public String CheckLockMenuDrink(Int32 vEventId, Int32 vOccId, Int32 vUserId)
        {
            try
            {
                // Decides whether the occasion can be locked. Flag 1 comes back as soon as a guest
                // lacks a menu, or, when every guest has a menu, as soon as one lacks a drink.
                // Flag 0 means every guest has both.
                DataTable tbl_Menu = ocGuest.GetGuestWithMenu(vOccId, vEventId);
                if (tbl_Menu == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                // A false result can mean a guest with MenuId 0 or an exception inside
                // ProcessGuestMenu, so ErrorFlag is checked to tell the two apart.
                bool flagm = ProcessGuestMenu(tbl_Menu);
                if (flagm == false)
                {
                    if (ErrorFlag == true)
                        throw new Exception(ErrorLog);
                    else
                    {
                        Dictionary<String, String> dictionarysetevalue = new Dictionary<String, String>();
                        dictionarysetevalue.Add("success", "1");
                        dictionarysetevalue.Add("Flag", "1");//To Lock Menu
                        return giveJson(dictionarysetevalue);
                    }
                }
                else
                {
                    if (flagm == true)
                    {

                        DataTable tbl_Drink = ocGuest.GetGuestWithDrink(vOccId, vEventId);
                        if (tbl_Drink == null)
                        {
                            if (ocGuest.ErrorFlag == true)
                                throw new Exception(ocGuest.ErrorLog);
                        }
                        // The drink check runs only after every menu row passed; a false result is
                        // read the same way as for the menu.
                        bool flagd = ProcessGuestDrink(tbl_Drink);
                        if (flagd == false)
                        {
                            if (ErrorFlag == true)
                                throw new Exception(ErrorLog);
                            else
                            {
                                Dictionary<String, String> dictionarysetevalue1 = new Dictionary<String, String>();
                                dictionarysetevalue1.Add("success", "1");
                                dictionarysetevalue1.Add("Flag", "1");//To Lock Menu
                                return giveJson(dictionarysetevalue1);
                            }
                        }
                    }
                }

                // Reached only when both checks returned true, for example when every MenuId and
                // DrinkId is non-zero, or when both tables are empty.
                Dictionary<String, String> dictionarysetevalue2 = new Dictionary<String, String>();
                dictionarysetevalue2.Add("success", "1");
                dictionarysetevalue2.Add("Flag", "0");
                return giveJson(dictionarysetevalue2);
            }
            catch (Exception ex)
            {

                ErrorFlag = true;
                ErrorLog = "CheckLockMenuDrink" + ex.Message;
                objErr.GetErrorMessage("CheckLockMenuDrink" + ErrorLog.ToString(), "Wedding");
                Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                dicretunval.Add("success", "0");
                dicretunval.Add("data", ErrorLog);
                return giveJson(dicretunval);
            }
        }

        /// <summary>
        /// Returns true when no row has MenuId 0, which includes an empty table, and false at the
        /// first row with 0. A null table, or a MenuId that Convert.ToInt32 cannot convert, raises
        /// inside the loop, sets the error fields and also returns false.
        /// </summary>
        public bool ProcessGuestMenu(DataTable tblGstMenu)
        {

            try
            {
                // Stops at the first zero, so later rows are never checked.
                foreach (DataRow dr in tblGstMenu.Rows)
                {
                    int iMenuId = Convert.ToInt32(dr["MenuId"]);
                    if (iMenuId == 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "ProcessGuestMenu" + ex.Message;
                objErr.GetErrorMessage("ProcessGuestMenu" + ErrorLog.ToString(), "Wedding");
                return false;
            }
        }

        /// <summary>
        /// Applies the same rule as ProcessGuestMenu to DrinkId: it returns true only when no row
        /// has 0, and false on a zero or on an exception.
        /// </summary>
        public bool ProcessGuestDrink(DataTable tblGstDrink)
        {

            try
            {
                foreach (DataRow dr in tblGstDrink.Rows)
                {
                    int iDrinkId = Convert.ToInt32(dr["DrinkId"]);
                    if (iDrinkId == 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "ProcessGuestDrink" + ex.Message;
                objErr.GetErrorMessage("ProcessGuestDrink" + ErrorLog.ToString(), "Wedding");
                return false;
            }
        }

        /// <summary>
        /// To Update Fav Guest Flag
        /// </summary>
        /// <param name="jGuestId"></param>
        /// <param name="jStatus"></param>
        /// <param name="jEventId"></param>
        /// <returns></returns>
        public String UpdateFavGuestFlag(Int32 jGuestId, Int32 jStatus, Int32 jEventId)
        {
            try
            {
                // jStatus is passed through unchanged. On success the JSON carries an empty data
                // string.
                bool updateflag = ocGuest.UpdateFavGuestFlag(jGuestId, jStatus, jEventId);
                if (updateflag == false)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }

                Dictionary<String, String> dictionarysetevalue = new Dictionary<String, String>();
                dictionarysetevalue.Add("success", "1");
                dictionarysetevalue.Add("data", "");
                return giveJson(dictionarysetevalue);
            }

            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "UpdateFavGuestFlag" + ex.Message;
                objErr.GetErrorMessage("UpdateFavGuestFlag" + ErrorLog.ToString(), "Wedding");
                Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                dicretunval.Add("success", "0");
                dicretunval.Add("data", ErrorLog);
                return giveJson(dicretunval);
            }
        }


        public String LockMenuDrink(Int32 vOccId, Int32 vCreatedBy)
        {
            try
            {
                // The current local time is passed for both timestamp arguments, next to an expiry
                // parsed from a constant string.
                DateTime tdate = System.DateTime.Now;
                DateTime expdate = Convert.ToDateTime("2100-01-01");
                bool updateflag = ocGuest.StoreLockOcc(vOccId, 1, tdate, expdate, vCreatedBy, tdate);
                // As in the other methods, false without the helper's ErrorFlag still returns
                // success 1.
                if (updateflag == false)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }

                Dictionary<String, String> dictionarysetevalue = new Dictionary<String, String>();
                dictionarysetevalue.Add("success", "1");
                dictionarysetevalue.Add("data", "");
                return giveJson(dictionarysetevalue);
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "LockMenuDrink" + ex.Message;
                objErr.GetErrorMessage("LockMenuDrink" + ErrorLog.ToString(), "Wedding");
                Dictionary<string, String> dicretunval = new Dictionary<string, string>();
                dicretunval.Add("success", "0");
                dicretunval.Add("data", ErrorLog);
                return giveJson(dicretunval);
            }
        }
        /// <summary>
        /// To Get Guest List For Manually - Event id wise
        /// </summary>
        /// <param name="vUserId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public String GetGuestListForManually(Int32 vUserId, Int32 vEventId)
        {
            try
            {
                // Builds {"GroupList":[...]}. For each visible group other than the Couple group
                // that has at least one guest in the event, it adds an object with GroupId,
                // GroupName, AllowedCount, TotalGuest and a Guest array.
                ClearErrors();
                Int32 evnttuserrole = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                if (evnttuserrole == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                DataTable tbl_UserGrp = ocGuest.GetUserGroupAccess(evnttuserrole, vEventId);
                if (tbl_UserGrp == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                Int32 Couple_GoupId = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");
                if (Couple_GoupId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }

                // All guests of the event are loaded once and filtered in memory per group, but
                // the parent lookup below still makes one database call per guest.
                DataTable tbl_Guest = ocGuest.GetGstListByEventId(vEventId);
                if (tbl_Guest == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }

                List<Dictionary<string, Object>> returnvalues = new List<Dictionary<string, Object>>();

                Dictionary<string, Object> diction, dicGroup, dicguest;
                // One object is built per visible group, and the group dictionary is created only
                // after at least one guest matches.
                foreach (DataRow rw in tbl_UserGrp.Rows)
                {
                    int totalguest = 0;
                    int iGroupId = Convert.ToInt32(rw["GroupId"]);
                    string sGroupName = Convert.ToString(rw["GroupName"]);
                    // AllowedCount is copied into the output as text and is not compared with the
                    // number of guests found.
                    int iAllowedCount = Convert.ToInt32(rw["AllowedCount"]);
                    if (Couple_GoupId != iGroupId)
                    {
                        List<Dictionary<string, Object>> guestlist = new List<Dictionary<string, Object>>();
                        DataRow[] foundRows_menu;
                        foundRows_menu = tbl_Guest.Select("GroupId='" + iGroupId + "'");
                        // Groups with no matching guests are left out entirely rather than listed
                        // with TotalGuest 0.
                        if (foundRows_menu.Length != 0)
                        {
                            dicGroup = new Dictionary<string, object>();
                            dicGroup.Add("GroupId", Convert.ToString(iGroupId));
                            dicGroup.Add("GroupName", sGroupName);
                            dicGroup.Add("AllowedCount", Convert.ToString(iAllowedCount));
                            foreach (DataRow dr_menu in foundRows_menu)
                            {
                                dicguest = new Dictionary<string, Object>();

                                int iGuestId = Convert.ToInt32(dr_menu["GuestId"]);
                                string iGuestFName = Convert.ToString(dr_menu["FirstName"]);
                                string iGuestLName = Convert.ToString(dr_menu["LastName"]);
                                string iCreatorName = Convert.ToString(dr_menu["CreatedName"]);
                                //Getting GuestParentName///////
                                DataTable tbl_Parent = ocGuest.GetCompParentName(iGuestId, vEventId);
                                if (tbl_Parent == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                Int32 iParentId_Guest = 0;
                                String iParentName_Guest = "";
                                foreach (DataRow dr_Parent in tbl_Parent.Rows)
                                {
                                    iParentId_Guest = Convert.ToInt32(dr_Parent["UserId"]);
                                    iParentName_Guest = Convert.ToString(dr_Parent["FirstName"]) + " " + Convert.ToString(dr_Parent["LastName"]);
                                }
                                //GuestParentName End//////
                                dicguest.Add("GuestId", iGuestId.ToString());
                                dicguest.Add("FirstName", iGuestFName);
                                dicguest.Add("LastName", iGuestLName);
                                dicguest.Add("CreatedBy", iCreatorName);
                                dicguest.Add("ParentId", Convert.ToString(iParentId_Guest));
                                dicguest.Add("ParentName", iParentName_Guest);
                                guestlist.Add(dicguest);
                                // TotalGuest equals the number of entries in the Guest array, so
                                // three matching rows give "3".
                                totalguest++;
                            }
                            dicGroup.Add("TotalGuest", totalguest.ToString());
                            dicGroup.Add("Guest", guestlist);
                            returnvalues.Add(dicGroup);
                        }
                    }
                }

                diction = new Dictionary<string, Object>();
                diction.Add("GroupList", returnvalues);
                return giveJson(diction);
            }

            catch (Exception ex)
            {
                // This catch sets the error fields and returns the error JSON without passing the
                // message to the error handler.
                cErrorFlag = true;
                cErrorLog = "GetGuestListForManually :" + ex.Message;
                Dictionary<String, String> dicretunval = new Dictionary<String, String>();
                dicretunval.Add("success", "0");
                dicretunval.Add("data", cErrorLog);
                return giveJson(dicretunval);
            }
        }

        /// <summary>
        /// To Get Guest List
        /// </summary>
        /// <param name="vRSVPSchId"></param>
        /// <param name="vUserId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public String GetGuestList(Int32 vRSVPSchId, Int32 vUserId, Int32 vEventId, Int32 vSchType)
        {
            try
            {
                // Uses the same group walk as GetGuestListForManually, with three differences:
                // guests come from the RSVP schedule given by vRSVPSchId, the Couple group is not
                // skipped, and each guest also gets a SentTime array.
                ClearErrors();
                Int32 evnttuserrole = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                if (evnttuserrole == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                DataTable tbl_UserGrp = ocGuest.GetUserGroupAccess(evnttuserrole, vEventId);
                if (tbl_UserGrp == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable tbl_Guest = ocGuest.GetGuestByRSVPSchId(vRSVPSchId);
                if (tbl_Guest == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }

                List<Dictionary<string, Object>> returnvalues = new List<Dictionary<string, Object>>();

                Dictionary<string, Object> diction, dicGroup, dicguest, dicsent;
                foreach (DataRow rw in tbl_UserGrp.Rows)
                {
                    int totalguest = 0;
                    int iGroupId = Convert.ToInt32(rw["GroupId"]);
                    string sGroupName = Convert.ToString(rw["GroupName"]);
                    // As in the manual list, AllowedCount is only echoed as text.
                    int iAllowedCount = Convert.ToInt32(rw["AllowedCount"]);
                    List<Dictionary<string, Object>> guestlist = new List<Dictionary<string, Object>>();
                    DataRow[] foundRows_menu;
                    // Filter text such as GroupId='5' is matched against the GroupId column of the
                    // RSVP table.
                    foundRows_menu = tbl_Guest.Select("GroupId='" + iGroupId + "'");
                    if (foundRows_menu.Length != 0)
                    {
                        dicGroup = new Dictionary<string, object>();
                        dicGroup.Add("GroupId", Convert.ToString(iGroupId));
                        dicGroup.Add("GroupName", sGroupName);
                        dicGroup.Add("AllowedCount", Convert.ToString(iAllowedCount));
                        foreach (DataRow dr_menu in foundRows_menu)
                        {
                            dicguest = new Dictionary<string, Object>();

                            int iGuestId = Convert.ToInt32(dr_menu["GuestId"]);
                            string iGuestFName = Convert.ToString(dr_menu["FirstName"]);
                            string iGuestLName = Convert.ToString(dr_menu["LastName"]);
                            string iCreatorName = Convert.ToString(dr_menu["CreatedName"]);
                            //Getting GuestParentName///////
                            DataTable tbl_Parent = ocGuest.GetCompParentName(iGuestId, vEventId);
                            if (tbl_Parent == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            Int32 iParentId_Guest = 0;
                            String iParentName_Guest = "";
                            foreach (DataRow dr_Parent in tbl_Parent.Rows)
                            {
                                iParentId_Guest = Convert.ToInt32(dr_Parent["UserId"]);
                                iParentName_Guest = Convert.ToString(dr_Parent["FirstName"]) + " " + Convert.ToString(dr_Parent["LastName"]);
                            }
                            //GuestParentName End//////
                            dicguest.Add("GuestId", iGuestId.ToString());
                            dicguest.Add("FirstName", iGuestFName);
                            dicguest.Add("LastName", iGuestLName);
                            dicguest.Add("CreatedBy", iCreatorName);
                            dicguest.Add("ParentId", Convert.ToString(iParentId_Guest));
                            dicguest.Add("ParentName", iParentName_Guest);
                            List<Dictionary<string, Object>> sent = new List<Dictionary<string, Object>>();
                            // Send times are looked up per guest for this schedule id and schedule
                            // type, and each row's DateTime becomes one {"Time":...} object.
                            DataTable tblsent = ocGuest.GetSentTimeByTempIdAndGuestID(vRSVPSchId, iGuestId, vSchType);
                            if (tblsent == null)
                            {
                                if (ocGuest.ErrorFlag == true)
                                    throw new Exception(ocGuest.ErrorLog);
                            }
                            // A guest with no send rows gets an empty SentTime array.
                            foreach (DataRow dr in tblsent.Rows)
                            {
                                dicsent = new Dictionary<string, Object>();
                                DateTime dt = Convert.ToDateTime(dr["DateTime"]);
                                // Uses day-month-year with a 12-hour clock and an AM/PM designator
                                // from the current culture, so 14:05 shows as 02:05 PM.
                                dicsent.Add("Time", dt.ToString("dd-MM-yyyy hh:mm tt"));
                                sent.Add(dicsent);
                            }
                            dicguest.Add("SentTime", sent);
                            guestlist.Add(dicguest);
                            totalguest++;
                        }
                        dicGroup.Add("TotalGuest", totalguest.ToString());
                        dicGroup.Add("Guest", guestlist);
                        returnvalues.Add(dicGroup);
                    }
                }

                // On success the outer object holds only the GroupList key.
                diction = new Dictionary<string, Object>();
                diction.Add("GroupList", returnvalues);
                return giveJson(diction);
            }

            catch (Exception ex)
            {
                // Like the manual list, this catch fills the error fields and returns the error
                // JSON without logging through the error handler.
                cErrorFlag = true;
                cErrorLog = "GetGuestList :" + ex.Message;
                Dictionary<String, String> dicretunval = new Dictionary<String, String>();
                dicretunval.Add("success", "0");
                dicretunval.Add("data", cErrorLog);
                return giveJson(dicretunval);
            }
        }
    }
}
