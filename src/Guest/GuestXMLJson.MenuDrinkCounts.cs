/*
 * Builds JSON summaries of guest choices for one occasion and event, and of the groups a user can
 * reach, from DataTables read through ocGuest. Each public method first calls ClearErrors, turns a
 * null table from ocGuest into an exception carrying ocGuest.ErrorLog, flattens rows into lists of
 * string dictionaries and hands a top-level dictionary to giveJson. Failures are caught in the
 * same method that raised them. There cErrorFlag and cErrorLog are set, the message with the event
 * id is passed to objErr under "Wedding" (except in the email lookup), and the caller gets an
 * empty string or null.
 */
#region "References"
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ErrorHandler;
using Guest;
#endregion
namespace Guest
{
    public partial class GuestXMLJson
    {

        #region"Events"

        #region "GetOccMenuDrinkUserCount"
        /// <summary>
        /// Counts, for every menu and every drink in the master tables, how many rows of the
        /// occasion/event selection tables carry that id, so unchosen items still appear with
        /// UserCount "0". The result is
        /// {"Menu":[{MenuId,MenuName,UserCount}],"Drink":[{DrinkId,DrinkName,UserCount}]}. For
        /// example, master menus 1 and 2 with selections 1,1,2 give counts "2" and "1". Selections
        /// whose id is absent from the master are not counted anywhere.
        /// </summary>
        public string GetOccMenuDrinkUserCount(int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();

                //read all menu master
                DataTable ocMenu = ocGuest.GetMenuMaster();
                if (ocMenu == null)
                {
                    // A null table is how ocGuest signals failure; throwing moves control to the
                    // catch below, so the method returns an empty string rather than partial JSON.
                    throw new Exception(ocGuest.ErrorLog);
                }

                //read all drink master
                DataTable ocDrink = ocGuest.GetDrinkMaster();
                if (ocDrink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                //read all user menu list for occasion as per event
                DataTable ocOccUserMenu = ocGuest.GetOccwiseGuestMenu(vOccId, vEventId);
                if (ocOccUserMenu == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                //read all user drink list for occasion as per event
                DataTable ocOccUserDrink = ocGuest.GetOccwiseGuestDrink(vOccId, vEventId);
                if (ocOccUserDrink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // all rows created
                List<Dictionary<string, string>> ocRows = new List<Dictionary<string, string>>();
                Dictionary<string, string> result;

                List<Dictionary<string, string>> ocDrinkRows = new List<Dictionary<string, string>>();
                Dictionary<string, string> resultdrink;

                // set condition for filter menu by menu id and count the users of each menu
                foreach (DataRow ocMenuRow in ocMenu.Rows)
                {
                    result = new Dictionary<string, string>();
                    int imenuId = Convert.ToInt32(ocMenuRow["MenuId"]);
                    string sMenuType = Convert.ToString(ocMenuRow["MenuName"]);
                    // Select compares the MenuId column against a quoted literal built from the
                    // integer, e.g. MenuId='3', and the number of matching rows becomes the count.
                    DataRow[] ocMenuUser = ocOccUserMenu.Select("MenuId='" + imenuId + "'");

                    //Convert the data into list of dictionary
                    result.Add("MenuId", Convert.ToString(imenuId));
                    result.Add("MenuName", Convert.ToString(sMenuType));
                    result.Add("UserCount", Convert.ToString(ocMenuUser.Length));
                    ocRows.Add(result);
                }

                foreach (DataRow ocDrinkRow in ocDrink.Rows)
                {
                    resultdrink = new Dictionary<string, string>();
                    int idrinkId = Convert.ToInt32(ocDrinkRow["DrinkId"]);
                    string sdrinkType = Convert.ToString(ocDrinkRow["DrinkType"]);
                    // Same per-id count as the menu loop, but the label comes from the DrinkType
                    // column while it is exposed under the DrinkName key.
                    DataRow[] ocDrinkUser = ocOccUserDrink.Select("DrinkId='" + idrinkId + "'");

                    //Convert the data into list of dictionary
                    resultdrink.Add("DrinkId", Convert.ToString(idrinkId));
                    resultdrink.Add("DrinkName", Convert.ToString(sdrinkType));
                    resultdrink.Add("UserCount", Convert.ToString(ocDrinkUser.Length));
                    ocDrinkRows.Add(resultdrink);
                }
                // Both lists go under fixed keys, so the JSON always has Menu and Drink arrays,
                // empty when a master table has no rows.
                Dictionary<string, object> ResultMenuDrink = new Dictionary<string, object>();
                //add values in the list of menu and list
                ResultMenuDrink.Add("Menu", ocRows);
                ResultMenuDrink.Add("Drink", ocDrinkRows);

                //convert into json string and set the dictionary value
                return giveJson(ResultMenuDrink);
            }
            catch (Exception ex)
            {
                // Failure returns string.Empty rather than throwing, so callers must check for an
                // empty result or cErrorFlag; the logged text has the event id appended but not
                // the occasion id.
                cErrorFlag = true;
                cErrorLog = "GetOccMenuDrinkUserCount :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return string.Empty;
            }
        }
        #endregion

        #region "GetGuestEmail"
        /// <summary>
        /// Returns the email table from ocGuest unchanged; vGuestIds is passed through exactly as
        /// given, with no parsing here.
        /// </summary>
        public DataTable GetGuestEmail(string vGuestIds, int vEventId)
        {
            try
            {
                ClearErrors();

                //read the guest emails
                DataTable dt = ocGuest.GetGuestEmail(vGuestIds, vEventId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                return dt;
            }
            catch (Exception ex)
            {
                // Unlike the JSON methods this one does not log through objErr, so failure shows
                // only as a null return plus cErrorFlag and cErrorLog.
                cErrorFlag = true;
                cErrorLog = "GetGuestEmail :" + ex.Message;

                return null;
            }
        }
        #endregion

        #region "GetOccMenuDrinkUserCountNew"


        /// <summary>
        /// Occasion-aware variant of the count. Menus come from the occasion's own list when it
        /// marks a default menu, otherwise from the menu master, and drinks are reported only when
        /// the occasion has drinks. Counts use the attending-user tables, and each list that is
        /// filled ends with an id 0 row labelled "No preference selected".
        /// </summary>
        public string GetOccMenuDrinkUserCountNew(int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                int iMenuId = 0;
                // sMenuIdNot starts as "0" so the no-preference id is always excluded from the
                // default menu's count and the IN list below is never empty.
                string sMenuIdNot = "0";
                //read all occ menu default value get
                DataTable ocOccMenu = ocGuest.GetOccMenu(vOccId);
                if (ocOccMenu == null)
                {
                    // A null table only aborts here when ocGuest also raises its error flag.
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Splits occasion menus: non-default ids are appended to sMenuIdNot and the
                // default id is kept in iMenuId. Menus 4 (default), 7 and 9 give iMenuId 4 and
                // sMenuIdNot "0,7,9". If several rows are marked default, the last one read wins.
                foreach (DataRow drOcc in ocOccMenu.Rows)
                {
                    int iOccMenuId = Convert.ToInt32(drOcc["MenuId"]);
                    int iIsDefault = Convert.ToInt32(drOcc["IsDefault"]);
                    if (iIsDefault == 0)
                    {
                        sMenuIdNot += ",";
                        sMenuIdNot = sMenuIdNot + iOccMenuId;
                    }
                    else
                    {
                        iMenuId = iOccMenuId;
                    }

                }

                DataTable ocMenu;
                // all rows created
                List<Dictionary<string, string>> ocRows = new List<Dictionary<string, string>>();
                Dictionary<string, string> result;
                // check if it is if default in occasion if 1 then there are no any preferences , else there are a preferences of user then get data as per below code
                if (iMenuId != 0)
                {

                    //read all user menu list for occasion as per event
                    DataTable ocOccUserMenu = ocGuest.GetOccAttendUserMenu(vOccId, vEventId);
                    if (ocOccUserMenu == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    // check occasion menu row count if 0 then consider as there are no any menu else read a list of menu and bind as per user menu selection
                    if (ocOccMenu.Rows.Count > 0)
                    {
                        foreach (DataRow ocMenuRow in ocOccMenu.Rows)
                        {
                            result = new Dictionary<string, string>();
                            int imenuId = Convert.ToInt32(ocMenuRow["MenuId"]);
                            string sMenuType = Convert.ToString(ocMenuRow["MenuType"]);

                            //Convert the data into list of dictionary
                            result.Add("MenuId", Convert.ToString(imenuId));
                            result.Add("MenuName", Convert.ToString(sMenuType));

                            DataRow[] ocMenuUser = ocOccUserMenu.Select("MenuId='" + imenuId + "'");

                            // The default menu absorbs every selection that is neither a
                            // non-default occasion menu nor no-preference, including ids not
                            // offered for this occasion. With selections 4,4,12,7,0 and sMenuIdNot
                            // "0,7,9", menu 4 gets 3 (4,4,12), menu 7 gets 1 and menu 9 gets 0.
                            if (iMenuId == imenuId)
                            {
                                int icount = 0;
                                // The IN list is built only from integers, so the filter takes the
                                // form MenuId not in(0,7,9).
                                DataRow[] ocMenuUserNot = ocOccUserMenu.Select("MenuId not in(" + sMenuIdNot + ")");
                                icount += ocMenuUserNot.Length;
                                result.Add("UserCount", Convert.ToString(icount));

                            }
                            else
                            {
                                if (ocMenuUser.Length != 0)
                                {
                                    result.Add("UserCount", Convert.ToString(ocMenuUser.Length));
                                }
                                else
                                {
                                    result.Add("UserCount", Convert.ToString("0"));
                                }
                            }

                            ocRows.Add(result);
                        }
                        // Closing row with MenuId 0 counts selections recorded as 0; in the
                        // example above it gets 1. It is added after the loop, so it is the last
                        // menu entry in this branch.
                        result = new Dictionary<string, string>();
                        result.Add("MenuId", Convert.ToString(0));
                        result.Add("MenuName", Convert.ToString("No preference selected"));
                        DataRow[] ocMenuUserN = ocOccUserMenu.Select("MenuId='" + 0 + "'");
                        int icountN = ocMenuUserN.Length;
                        result.Add("UserCount", Convert.ToString(icountN));
                        ocRows.Add(result);
                    }
                }
                else
                {
                    // With no default marked, the full menu master is listed instead of the
                    // occasion's menus, but only if the occasion has at least one menu; otherwise
                    // Menu stays an empty list.
                    if (ocOccMenu.Rows.Count > 0)
                    {
                        //read all menu master
                        ocMenu = ocGuest.GetMenuMaster();
                        if (ocMenu == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        //read all user menu list for occasion as per event
                        DataTable ocOccUserMenu = ocGuest.GetOccAttendUserMenu(vOccId, vEventId);
                        if (ocOccUserMenu == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        // check menu master row count if 0 then consider as there are no any menu else read a list of menu and bind as per user menu selection
                        if (ocMenu.Rows.Count > 0)
                        {
                            foreach (DataRow ocMenuRow in ocMenu.Rows)
                            {
                                result = new Dictionary<string, string>();
                                int imenuId = Convert.ToInt32(ocMenuRow["MenuId"]);
                                string sMenuType = Convert.ToString(ocMenuRow["MenuName"]);

                                result.Add("MenuId", Convert.ToString(imenuId));
                                result.Add("MenuName", Convert.ToString(sMenuType));
                                DataRow[] ocMenuUser = ocOccUserMenu.Select("MenuId='" + imenuId + "'");

                                if (ocMenuUser.Length != 0)
                                {
                                    result.Add("UserCount", Convert.ToString(ocMenuUser.Length));
                                }
                                else
                                {
                                    result.Add("UserCount", Convert.ToString("0"));
                                }

                                ocRows.Add(result);
                            }

                            // Same trailing no-preference row as in the default branch, built only
                            // when the menu master has rows.
                            result = new Dictionary<string, string>();
                            result.Add("MenuId", Convert.ToString(0));
                            result.Add("MenuName", Convert.ToString("No preference selected"));
                            DataRow[] ocMenuUserN = ocOccUserMenu.Select("MenuId='" + 0 + "'");
                            int icountN = ocMenuUserN.Length;
                            result.Add("UserCount", Convert.ToString(icountN));
                            ocRows.Add(result);
                        }
                    }
                }

                // read the occasion drinks and count the users of each drink type
                List<Dictionary<string, string>> ocDrinkRows = new List<Dictionary<string, string>>();
                Dictionary<string, string> resultdrink;

                // ocMenu is reused here to hold the occasion's drinks; only its row count is read,
                // as a switch for the whole drink section.
                ocMenu = ocGuest.GetOccDrink(vOccId);
                if (ocMenu == null)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                if (ocMenu.Rows.Count > 0)
                {
                    // Drink types, not the occasion's drink rows, supply the listed ids, so every
                    // type is reported whenever the occasion has any drink.
                    DataTable ocDrink = ocGuest.GetDrinkTypeJson();
                    if (ocDrink == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    //read all user drink list for occasion as per event
                    DataTable ocOccUserDrink = ocGuest.GetOccAttendUserDrink(vOccId, vEventId);
                    if (ocOccUserDrink == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    if (ocDrink.Rows.Count > 0)
                    {
                        foreach (DataRow ocDrinkRow in ocDrink.Rows)
                        {
                            resultdrink = new Dictionary<string, string>();
                            int idrinkId = Convert.ToInt32(ocDrinkRow["DrinkId"]);
                            string sdrinkType = Convert.ToString(ocDrinkRow["DrinkType"]);

                            resultdrink.Add("DrinkId", Convert.ToString(idrinkId));
                            resultdrink.Add("DrinkName", Convert.ToString(sdrinkType));

                            DataRow[] ocDrinkUser = ocOccUserDrink.Select("DrinkId='" + idrinkId + "'");
                            if (ocDrinkUser.Length != 0)
                            {
                                resultdrink.Add("UserCount", Convert.ToString(ocDrinkUser.Length));
                            }
                            else
                            {
                                resultdrink.Add("UserCount", Convert.ToString("0"));
                            }

                            ocDrinkRows.Add(resultdrink);
                        }

                        // Attendee rows with DrinkId 0 form the trailing no-preference entry,
                        // mirroring the menu lists.
                        DataRow[] ocDrinkUserN = ocOccUserDrink.Select("DrinkId='" + 0 + "'");
                        int icountDrinkN = 0;
                        icountDrinkN = ocDrinkUserN.Length;

                        resultdrink = new Dictionary<string, string>();

                        resultdrink.Add("DrinkId", Convert.ToString(0));
                        resultdrink.Add("DrinkName", Convert.ToString("No preference selected"));
                        resultdrink.Add("UserCount", Convert.ToString(icountDrinkN));
                        ocDrinkRows.Add(resultdrink);

                    }
                }
                // Menu and Drink keys are always present; either array is empty when its branch
                // above added nothing.
                Dictionary<string, object> ResultMenuDrink = new Dictionary<string, object>();
                //add values in the list of menu and list
                ResultMenuDrink.Add("Menu", ocRows);
                ResultMenuDrink.Add("Drink", ocDrinkRows);

                //convert into json string and set the dictionary value
                return giveJson(ResultMenuDrink);


            }
            catch (Exception ex)
            {
                // Same error path as the first count method: the message is logged with the event
                // id and an empty string is returned.
                cErrorFlag = true;
                cErrorLog = "GetOccMenuDrinkUserCountNew :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return string.Empty;
            }
        }




        #endregion

        #region "UserGroupAccess"
        /// <summary>
        /// Lists groups for a user in an event: every row of the access table first, then each own
        /// group whose GroupId is not already in the access table. Access groups 1,2 and own groups
        /// 2,5 give 1,2,5 as {"Groups":[{GroupId,GroupName}]}.
        /// </summary>
        public string UserGroupAccess(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();

                //read all group master
                DataTable ocGroup = ocGuest.GetUserGroupAccess(vUserId, vEventId);
                if (ocGroup == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                //read all gues own group master
                DataTable ocOwnGroup = ocGuest.GetUserOwnGroup(vUserId, vEventId);
                if (ocOwnGroup == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // all rows created
                List<Dictionary<string, string>> ocRows = new List<Dictionary<string, string>>();
                Dictionary<string, string> result;

                // add every group the user has access to
                foreach (DataRow ocGroupRow in ocGroup.Rows)
                {
                    int iGroupId = Convert.ToInt32(ocGroupRow["GroupId"]);
                    string sGroupName = Convert.ToString(ocGroupRow["GroupName"]);


                    //Convert the data into list of dictionary

                    result = new Dictionary<string, string>();
                    result.Add("GroupId", Convert.ToString(iGroupId));
                    result.Add("GroupName", Convert.ToString(sGroupName));
                    ocRows.Add(result);

                }



                foreach (DataRow ocOwnGroupRow in ocOwnGroup.Rows)
                {
                    int iGroupId = Convert.ToInt32(ocOwnGroupRow["GroupId"]);
                    string sGroupName = Convert.ToString(ocOwnGroupRow["GroupName"]);
                    // The duplicate check looks only at the access table, so ids repeated within
                    // one table are not merged.
                    DataRow[] ocGroupUser = ocGroup.Select("GroupId='" + iGroupId + "'");
                    //Convert the data into list of dictionary
                    if (ocGroupUser.Length == 0)
                    {
                        result = new Dictionary<string, string>();
                        result.Add("GroupId", Convert.ToString(iGroupId));
                        result.Add("GroupName", Convert.ToString(sGroupName));
                        ocRows.Add(result);

                    }


                }


                Dictionary<string, object> ResultGroup = new Dictionary<string, object>();
                //add values in the list of groups
                ResultGroup.Add("Groups", ocRows);



                //convert into json string and set the dictionary value
                return giveJson(ResultGroup);
            }
            catch (Exception ex)
            {
                // Errors are handled like the count methods, returning an empty string.
                cErrorFlag = true;
                cErrorLog = "UserGroupAccess :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return string.Empty;
            }
        }
        #endregion


        #endregion



    }
}
