/*
 * Builds a guest's menu, drink and occasion preference view for an event as JSON, and stores a
 * comp guest's event, role and occasion rows under a parent guest. Both methods work through the
 * shared ocGuest data object, whose calls signal trouble with a return of 0, -1, false or null. At
 * many points ocGuest.ErrorFlag decides whether such a return is a failure, turned into an
 * exception carrying ocGuest.ErrorLog, or simply an empty result. The read method first resolves
 * the logged-in user's event record, then the guest id and type, and most later lookups key on
 * those values. Both methods catch every exception, set cErrorFlag and cErrorLog, log through
 * objErr and build their output with giveJson.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Text.RegularExpressions;
using System.Data;
using System.Collections.Generic;
using ErrorHandler;
using Jayrock.Json.Conversion;
using System.Net.Mail;
using System.Web.Script.Serialization;
using Google.Apis.Auth.OAuth2;

namespace Guest
{
    /// <summary>
    /// This Class is used to manage Guest xml and json.
    /// </summary>
    public partial class GuestXMLJson
    {
        #region Methods

        /// <summary>
        /// Returns a JSON object with OccList, Menu, Drink, AdultStatus, GroupName, CreatedBy,
        /// NotinviteAllOcc and LockFlag for one guest at one event. vLUserId locates the guest's
        /// event record, which drives most lookups, while vUserId is used only for the lock check
        /// near the end. On any exception the method returns an empty string instead of JSON.
        /// </summary>
        public string GetGuestMenuDrinkForMyPrefJson(int vUserId, int vEventId, int vLUserId, int vRoleId)
        {
            try
            {
                //Get Guest Event Id
                int vLGuestEventId = ocGuest.GetUserEventsIdForRole(vLUserId, vEventId);
                // A zero id counts as a failure only when ocGuest.ErrorFlag is set; with no error
                // the method carries on with 0, and the later lookups then run against that zero
                // id.
                if (vLGuestEventId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                int vParentId = 0;
                int vParentGuestEventId = 0;
                int vParentGuestType = 0;

                // The role found here matters only in the non-comp occasion branch, where role 4
                // selects a slightly different mapping of guest statuses.
                int vLUserGuestRole = ocGuest.GetUserEventRole(vLGuestEventId, vEventId);
                if (vLUserGuestRole == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // Guest id and type default to 0 when the table has no rows; with several rows the
                // values from the last row are kept, because each pass overwrites them.
                int vGuestId = 0;
                int vGuestType = 0;
                DataTable dtGuestInfo = ocGuest.GetGuestIdAndType(vLGuestEventId);
                if (dtGuestInfo == null)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                if (dtGuestInfo.Rows.Count > 0)
                {
                    foreach (DataRow drGuestInfo in dtGuestInfo.Rows)
                    {
                        vGuestId = Convert.ToInt32(drGuestInfo["GuestId"]);
                        vGuestType = Convert.ToInt32(drGuestInfo["GuestType"]);
                    }
                }

                //Get Event Menu User can attend
                DataTable dtMenuUserAttend = ocGuest.GetEventMenuUserAttend(vEventId, vGuestId, vGuestType);
                // The next four lookups all take the event id with the resolved guest id and type.
                // Unlike the calls above, a null result here is always thrown as a failure without
                // consulting ErrorFlag, and the nested else blocks make each lookup run only after
                // the previous one returned a table.
                if (dtMenuUserAttend == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                else
                {
                    //Get Event Drink User can attend
                    DataTable dtDrinkUserAttend = ocGuest.GetEventDrinkUserAttend(vEventId, vGuestId, vGuestType);
                    if (dtDrinkUserAttend == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    else
                    {
                        //Get User Selected Menu
                        DataTable dtMenu = ocGuest.GetUserEventMenu(vEventId, vGuestId, vGuestType);
                        if (dtMenu == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        else
                        {
                            //Get Event Drink
                            DataTable dtDrink = ocGuest.GetUserEventDrink(vEventId, vGuestId, vGuestType);
                            if (dtDrink == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            else
                            {
                                //Final Menu
                                List<Dictionary<string, string>> dMenu = new List<Dictionary<string, string>>();
                                // Each menu the guest may choose from becomes an entry with
                                // MenuId, MenuType and a SelectedFlag of 1 when that menu id
                                // appears among the guest's chosen menus. For example, attendable
                                // menus 3 and 5 with menu 5 chosen give entries 3/0 and 5/1; with
                                // nothing chosen they give 3/0 and 5/0 followed by the placeholder
                                // entry MenuId 0, 'No preference selected', flag 1.
                                if (dtMenuUserAttend.Rows.Count > 0)
                                {
                                    // The one-row and many-row cases build entries of the same
                                    // shape, and both append the placeholder when no menu matched.
                                    if (dtMenuUserAttend.Rows.Count == 1)
                                    {
                                        int i = 0;
                                        foreach (DataRow drMenuUserAttend in dtMenuUserAttend.Rows)
                                        {
                                            int menuId = Convert.ToInt32(drMenuUserAttend["MenuId"]);
                                            string menuType = Convert.ToString(drMenuUserAttend["MenuType"]);
                                            Dictionary<string, string> d = new Dictionary<string, string>();
                                            d.Add("MenuId", Convert.ToString(drMenuUserAttend["MenuId"]));
                                            d.Add("MenuType", Convert.ToString(drMenuUserAttend["MenuType"]));
                                            // DataTable.Select filters dtMenu with an expression
                                            // comparing the MenuId column to the quoted number, so
                                            // one or more matching rows both count as a single
                                            // selection.
                                            DataRow[] drMenu = dtMenu.Select("MenuId='" + menuId + "'");
                                            if (drMenu.Length != 0)
                                            {
                                                // i works as a found flag for the whole loop: once
                                                // any menu matches it stays 1, so the placeholder is
                                                // skipped.
                                                i = 1;
                                                d.Add("SelectedFlag", Convert.ToString(1));
                                            }
                                            else
                                            {
                                                d.Add("SelectedFlag", Convert.ToString(0));
                                            }
                                            dMenu.Add(d);
                                        }
                                        // Reached when none of the attendable menus is among the
                                        // chosen ones; the placeholder carries SelectedFlag 1, so
                                        // it is the only entry marked as the choice.
                                        if (i == 0)
                                        {
                                            Dictionary<string, string> d = new Dictionary<string, string>();
                                            d.Add("MenuId", Convert.ToString(0));
                                            d.Add("MenuType", Convert.ToString("No preference selected"));
                                            d.Add("SelectedFlag", Convert.ToString(1));
                                            dMenu.Add(d);
                                        }
                                    }
                                    else
                                    {
                                        int i = 0;
                                        foreach (DataRow drMenuUserAttend in dtMenuUserAttend.Rows)
                                        {
                                            int menuId = Convert.ToInt32(drMenuUserAttend["MenuId"]);
                                            string menuType = Convert.ToString(drMenuUserAttend["MenuType"]);
                                            Dictionary<string, string> d = new Dictionary<string, string>();
                                            d.Add("MenuId", Convert.ToString(drMenuUserAttend["MenuId"]));
                                            d.Add("MenuType", Convert.ToString(drMenuUserAttend["MenuType"]));
                                            // Same matching as the single-row case: each
                                            // attendable row is checked against the chosen menus
                                            // by MenuId.
                                            DataRow[] drMenu = dtMenu.Select("MenuId='" + menuId + "'");
                                            if (drMenu.Length != 0)
                                            {
                                                i = 1;
                                                d.Add("SelectedFlag", Convert.ToString(1));
                                            }
                                            else
                                            {
                                                d.Add("SelectedFlag", Convert.ToString(0));
                                            }
                                            dMenu.Add(d);
                                        }
                                        if (i == 0)
                                        {
                                            Dictionary<string, string> d = new Dictionary<string, string>();
                                            d.Add("MenuId", Convert.ToString(0));
                                            d.Add("MenuType", Convert.ToString("No preference selected"));
                                            d.Add("SelectedFlag", Convert.ToString(1));
                                            dMenu.Add(d);
                                        }
                                    }
                                }
                                else
                                {
                                    // With no attendable menus the list holds only the placeholder
                                    // entry, so Menu is never an empty array.
                                    Dictionary<string, string> d = new Dictionary<string, string>();
                                    d.Add("MenuId", Convert.ToString(0));
                                    d.Add("MenuType", Convert.ToString("No preference selected"));
                                    d.Add("SelectedFlag", Convert.ToString(1));
                                    dMenu.Add(d);
                                }

                                //Final Drink
                                List<Dictionary<string, string>> dDrink = new List<Dictionary<string, string>>();
                                // Drinks follow the same rule as menus: each attendable drink gets
                                // DrinkId, DrinkType and SelectedFlag 1 if it appears among the
                                // guest's chosen drinks. The 'No preference selected' entry with
                                // DrinkId 0 is appended when none match or none are attendable, so
                                // Drink is never empty.
                                if (dtDrinkUserAttend.Rows.Count > 0)
                                {
                                    if (dtDrinkUserAttend.Rows.Count == 1)
                                    {
                                        int i = 0;
                                        foreach (DataRow drDrinkUserAttend in dtDrinkUserAttend.Rows)
                                        {
                                            int drinkId = Convert.ToInt32(drDrinkUserAttend["DrinkId"]);
                                            string drinkType = Convert.ToString(drDrinkUserAttend["DrinkType"]);
                                            Dictionary<string, string> d = new Dictionary<string, string>();
                                            d.Add("DrinkId", Convert.ToString(drDrinkUserAttend["DrinkId"]));
                                            d.Add("DrinkType", Convert.ToString(drDrinkUserAttend["DrinkType"]));
                                            // The filter compares dtDrink's DrinkId column with
                                            // the current id; a non-empty result marks the drink
                                            // as chosen and sets i.
                                            DataRow[] drDrink = dtDrink.Select("DrinkId='" + drinkId + "'");
                                            if (drDrink.Length != 0)
                                            {
                                                i = 1;
                                                d.Add("SelectedFlag", Convert.ToString(1));
                                            }
                                            else
                                            {
                                                d.Add("SelectedFlag", Convert.ToString(0));
                                            }
                                            dDrink.Add(d);
                                        }
                                        // No attendable drink was chosen, so the placeholder
                                        // becomes the only entry with SelectedFlag 1.
                                        if (i == 0)
                                        {
                                            Dictionary<string, string> d = new Dictionary<string, string>();
                                            d.Add("DrinkId", Convert.ToString(0));
                                            d.Add("DrinkType", Convert.ToString("No preference selected"));
                                            d.Add("SelectedFlag", Convert.ToString(1));
                                            dDrink.Add(d);
                                        }
                                    }
                                    else
                                    {
                                        int i = 0;
                                        foreach (DataRow drDrinkUserAttend in dtDrinkUserAttend.Rows)
                                        {
                                            int drinkId = Convert.ToInt32(drDrinkUserAttend["DrinkId"]);
                                            string drinkType = Convert.ToString(drDrinkUserAttend["DrinkType"]);
                                            Dictionary<string, string> d = new Dictionary<string, string>();
                                            d.Add("DrinkId", Convert.ToString(drDrinkUserAttend["DrinkId"]));
                                            d.Add("DrinkType", Convert.ToString(drDrinkUserAttend["DrinkType"]));
                                            // Same DrinkId match as the single-row case, repeated
                                            // for every attendable drink.
                                            DataRow[] drDrink = dtDrink.Select("DrinkId='" + drinkId + "'");
                                            if (drDrink.Length != 0)
                                            {
                                                i = 1;
                                                d.Add("SelectedFlag", Convert.ToString(1));
                                            }
                                            else
                                            {
                                                d.Add("SelectedFlag", Convert.ToString(0));
                                            }
                                            dDrink.Add(d);
                                        }
                                        if (i == 0)
                                        {
                                            Dictionary<string, string> d = new Dictionary<string, string>();
                                            d.Add("DrinkId", Convert.ToString(0));
                                            d.Add("DrinkType", Convert.ToString("No preference selected"));
                                            d.Add("SelectedFlag", Convert.ToString(1));
                                            dDrink.Add(d);
                                        }
                                    }
                                }
                                else
                                {
                                    // Reached when the event offers this guest no drinks at all.
                                    Dictionary<string, string> d = new Dictionary<string, string>();
                                    d.Add("DrinkId", Convert.ToString(0));
                                    d.Add("DrinkType", Convert.ToString("No preference selected"));
                                    d.Add("SelectedFlag", Convert.ToString(1));
                                    dDrink.Add(d);
                                }

                                //Final Occ List
                                List<Dictionary<string, string>> dOccList = new List<Dictionary<string, string>>();
                                // vOccemptyCount starts at 1 and is cleared as soon as either
                                // branch below finds an occasion row for this guest, whatever its
                                // status; it is sent as NotinviteAllOcc, so '1' means no occasion
                                // row matched.
                                int vOccemptyCount = 1;
                                // Guest types 2 and 4 take the comp path: occasions come from the
                                // parent guest rather than the event, and each entry also reports
                                // the parent's allowance. Every other type lists the event's
                                // occasions against the guest's own occasion rows.
                                if (vGuestType == 2 || vGuestType == 4)
                                {
                                    // CheckUserParent yields the parent's id, status and guest
                                    // type; with several rows the last one wins.
                                    DataTable dtGuestInfoForOccList = ocGuest.CheckUserParent(vGuestId, vEventId, vGuestType);
                                    if (dtGuestInfoForOccList == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    // These stay 0 when CheckUserParent returns no rows, and the
                                    // parent occasion lookup then runs for id 0 and type 0.
                                    int vGuestParentId = 0, vGuestParentStatus = 0, vGuestParentType = 0;
                                    foreach (DataRow drGuestInfoForOccList in dtGuestInfoForOccList.Rows)
                                    {
                                        vGuestParentId = Convert.ToInt32(drGuestInfoForOccList["ParentId"]);
                                        vGuestParentStatus = Convert.ToInt32(drGuestInfoForOccList["ParentStatus"]);
                                        vGuestParentType = Convert.ToInt32(drGuestInfoForOccList["GuestType"]);
                                    }

                                    //Guest OccList
                                    DataTable dtOccList = ocGuest.GetUserAllOccOrderWise(vGuestParentId, vEventId, vGuestParentType);
                                    // The parent's occasions drive the loop in the order the query
                                    // returns them; each row supplies the occasion id, name and
                                    // CompCount, the limit that the added count is compared
                                    // against below.
                                    if (dtOccList == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    foreach (DataRow drOccList in dtOccList.Rows)
                                    {
                                        Dictionary<string, string> d = new Dictionary<string, string>();
                                        int vParentOccId = Convert.ToInt32(drOccList["OccId"]);
                                        string vParentOccName = drOccList["OccName"].ToString();
                                        int vParentOccCompCount = Convert.ToInt32(drOccList["CompCount"]);

                                        // Resolves the parent's guest id from its user id, type
                                        // and event; these arguments do not depend on the
                                        // occasion, so each pass gets the same id.
                                        int vGuestparentGuestId = ocGuest.GetIdByUserIdAndType(vGuestParentId, vGuestParentType, vEventId);
                                        if (vGuestparentGuestId == 0)
                                        {
                                            if (ocGuest.ErrorFlag)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);
                                            }
                                        }

                                        //Get Comp User List for an occ
                                        DataTable dtCompInviteCount = ocGuest.GetGuestCompOccWise(vGuestparentGuestId, vParentOccId);
                                        // Rows here are the comp guests already recorded under the
                                        // parent for this occasion.
                                        if (dtCompInviteCount == null)
                                        {
                                            if (ocGuest.ErrorFlag)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);
                                            }
                                        }

                                        int vCompInviteCount = 0;
                                        // The current guest's own row is left out of the count
                                        // when present, since UserId is compared with this guest's
                                        // event record id. For example, three rows including this
                                        // guest give an added count of 2, while three rows of
                                        // other guests give 3.
                                        DataRow[] drCompDel = dtCompInviteCount.Select("UserId='" + vLGuestEventId + "'");
                                        if (drCompDel.Length != 0)
                                        {
                                            vCompInviteCount = dtCompInviteCount.Rows.Count - 1;
                                        }
                                        else
                                        {
                                            vCompInviteCount = dtCompInviteCount.Rows.Count;
                                        }
                                        // Remaining slots are allowed minus added; for CompCount 4
                                        // and 2 added this is 2. It can be zero or negative, but
                                        // such occasions are dropped by the next check.
                                        int vCompOccRemainingCount = vParentOccCompCount - vCompInviteCount;
                                        // Only occasions with a spare slot after leaving this
                                        // guest out produce an entry; with CompCount 2 and two
                                        // other comp guests the occasion is left out of OccList
                                        // entirely.
                                        if (vParentOccCompCount > vCompInviteCount)
                                        {
                                            // Looks up this guest's own row under the parent for
                                            // the occasion; no row means no entry even when slots
                                            // remain.
                                            DataTable dtGuestCompOccDetails = ocGuest.GetCompOccDetaills(vGuestparentGuestId, vLGuestEventId, vParentOccId);
                                            if (dtGuestCompOccDetails == null)
                                            {
                                                if (ocGuest.ErrorFlag)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                            }
                                            // When several rows come back, the last row's
                                            // GuestStatus decides the entry.
                                            if (dtGuestCompOccDetails.Rows.Count > 0)
                                            {
                                                vOccemptyCount = 0;
                                                int vGuestStatus = 0;
                                                foreach (DataRow drGuestCompOccDetails in dtGuestCompOccDetails.Rows)
                                                {
                                                    vGuestStatus = Convert.ToInt32(drGuestCompOccDetails["GuestStatus"]);
                                                }
                                                // Status 0 maps to Waiting, 1 to Attending with a
                                                // table name, and any other value to NotAttending;
                                                // NotInvite is always 0 in these entries, and
                                                // exactly one of the three status flags is 1.
                                                if (vGuestStatus == 0)
                                                {
                                                    d.Add("OccId", Convert.ToString(vParentOccId));
                                                    d.Add("OccName", Convert.ToString(vParentOccName));
                                                    d.Add("AllowedCount", Convert.ToString(vParentOccCompCount));
                                                    d.Add("AddedCount", Convert.ToString(vCompInviteCount));
                                                    d.Add("RemainingCount", Convert.ToString(vCompOccRemainingCount));
                                                    d.Add("NotInvite", Convert.ToString(0));
                                                    d.Add("Waiting", Convert.ToString(1));
                                                    d.Add("Attending", Convert.ToString(0));
                                                    d.Add("NotAttending", Convert.ToString(0));
                                                    d.Add("TableName", "");
                                                    dOccList.Add(d);
                                                }
                                                else if (vGuestStatus == 1)
                                                {
                                                    // The Attending entry is the only one whose
                                                    // TableName comes from a lookup; every other status
                                                    // sends an empty TableName, so all entries share the
                                                    // same keys.
                                                    d.Add("OccId", Convert.ToString(vParentOccId));
                                                    d.Add("OccName", Convert.ToString(vParentOccName));
                                                    d.Add("AllowedCount", Convert.ToString(vParentOccCompCount));
                                                    d.Add("AddedCount", Convert.ToString(vCompInviteCount));
                                                    d.Add("RemainingCount", Convert.ToString(vCompOccRemainingCount));
                                                    d.Add("NotInvite", Convert.ToString(0));
                                                    d.Add("Waiting", Convert.ToString(0));
                                                    d.Add("Attending", Convert.ToString(1));
                                                    d.Add("NotAttending", Convert.ToString(0));
                                                    // The seating lookup uses this guest's event record
                                                    // and the occasion; the last row's TableName is
                                                    // kept, and an empty table leaves it as an empty
                                                    // string.
                                                    DataTable dtTable = ocGuest.GetUserOccEventTable(vLGuestEventId, vEventId, vParentOccId);
                                                    if (dtTable == null)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);
                                                    }
                                                    int vTableId = 0;
                                                    string vTableName = string.Empty;
                                                    foreach (DataRow drTable in dtTable.Rows)
                                                    {
                                                        vTableId = Convert.ToInt32(drTable["TableId"]);
                                                        vTableName = Convert.ToString(drTable["TableName"]);
                                                    }
                                                    d.Add("TableName", Convert.ToString(vTableName));
                                                    dOccList.Add(d);
                                                }
                                                else
                                                {
                                                    d.Add("OccId", Convert.ToString(vParentOccId));
                                                    d.Add("OccName", Convert.ToString(vParentOccName));
                                                    d.Add("AllowedCount", Convert.ToString(vParentOccCompCount));
                                                    d.Add("AddedCount", Convert.ToString(vCompInviteCount));
                                                    d.Add("RemainingCount", Convert.ToString(vCompOccRemainingCount));
                                                    d.Add("NotInvite", Convert.ToString(0));
                                                    d.Add("Waiting", Convert.ToString(0));
                                                    d.Add("Attending", Convert.ToString(0));
                                                    d.Add("NotAttending", Convert.ToString(1));
                                                    d.Add("TableName", "");
                                                    dOccList.Add(d);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    //Guest Occ List
                                    DataTable dtOccList = ocGuest.GetEventOccOrderWise(vEventId);
                                    // For other guest types every occasion of the event is walked
                                    // in order and matched against the guest's own occasion rows,
                                    // which are fetched once before the loop. Occasions with no
                                    // matching row add nothing to OccList.
                                    if (dtOccList == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    DataTable dtGuestOccList = ocGuest.GetUserAllOccOrderWise(vGuestId, vEventId, vGuestType);
                                    if (dtGuestOccList == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    // Occasion id and name come from the event's table, while the
                                    // status comes from the guest's matching rows.
                                    foreach (DataRow drOccList in dtOccList.Rows)
                                    {

                                        int vOccId = Convert.ToInt32(drOccList["OccId"]);
                                        string vOccName = Convert.ToString(drOccList["OccName"]);

                                        // When this branch is taken, statuses are mapped
                                        // differently from the else branch: here statuses 3 and 5
                                        // leave the occasion out of OccList, although
                                        // vOccemptyCount is still cleared.
                                        if (vLUserGuestRole == 4 || vParentGuestType == 4)
                                        {
                                            if (vParentGuestType == 4)
                                            {
                                                vLUserId = vParentId;
                                                vLGuestEventId = vParentGuestEventId;
                                            }
                                            // Rows are matched by occasion id; with several
                                            // matches the last row's GuestStatus is used.
                                            DataRow[] drGuestOccList = dtGuestOccList.Select("OccId='" + vOccId + "'");
                                            Dictionary<string, string> d = new Dictionary<string, string>();
                                            if (drGuestOccList.Length != 0)
                                            {
                                                // Any matched row clears the empty marker, even one
                                                // with status 3 or 5 that adds no entry below.
                                                vOccemptyCount = 0;
                                                int vGuestStatus = 0;
                                                foreach (DataRow drGuestOcc in drGuestOccList)
                                                {
                                                    vGuestStatus = Convert.ToInt32(drGuestOcc["GuestStatus"]);
                                                }
                                                // Status 0 gives Waiting, 1 gives Attending with a
                                                // table lookup, 3 or 5 give no entry, and anything
                                                // else gives NotAttending. Entries in this path
                                                // carry no AllowedCount, AddedCount or
                                                // RemainingCount, unlike the comp path.
                                                if (vGuestStatus == 0)
                                                {
                                                    d.Add("OccId", Convert.ToString(vOccId));
                                                    d.Add("OccName", Convert.ToString(vOccName));
                                                    d.Add("NotInvite", Convert.ToString(0));
                                                    d.Add("Waiting", Convert.ToString(1));
                                                    d.Add("Attending", Convert.ToString(0));
                                                    d.Add("NotAttending", Convert.ToString(0));
                                                    d.Add("TableName", "");
                                                    dOccList.Add(d);
                                                }
                                                else if (vGuestStatus == 1)
                                                {
                                                    d.Add("OccId", Convert.ToString(vOccId));
                                                    d.Add("OccName", Convert.ToString(vOccName));
                                                    d.Add("NotInvite", Convert.ToString(0));
                                                    d.Add("Waiting", Convert.ToString(0));
                                                    d.Add("Attending", Convert.ToString(1));
                                                    d.Add("NotAttending", Convert.ToString(0));
                                                    // Same seating lookup as the comp path, keyed by the
                                                    // guest's event record and this occasion, with the
                                                    // last row's TableName kept.
                                                    DataTable dtTable = ocGuest.GetUserOccEventTable(vLGuestEventId, vEventId, vOccId);
                                                    if (dtTable == null)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);
                                                    }
                                                    int vTableId = 0;
                                                    string vTableName = string.Empty;
                                                    foreach (DataRow drTable in dtTable.Rows)
                                                    {
                                                        vTableId = Convert.ToInt32(drTable["TableId"]);
                                                        vTableName = Convert.ToString(drTable["TableName"]);
                                                    }
                                                    d.Add("TableName", Convert.ToString(vTableName));
                                                    dOccList.Add(d);
                                                }
                                                else if (vGuestStatus == 3 || vGuestStatus == 5)
                                                {

                                                }
                                                else
                                                {
                                                    d.Add("OccId", Convert.ToString(vOccId));
                                                    d.Add("OccName", Convert.ToString(vOccName));
                                                    d.Add("NotInvite", Convert.ToString(0));
                                                    d.Add("Waiting", Convert.ToString(0));
                                                    d.Add("Attending", Convert.ToString(0));
                                                    d.Add("NotAttending", Convert.ToString(1));
                                                    d.Add("TableName", "");
                                                    dOccList.Add(d);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Outside that branch every status other than 0 and 1,
                                            // including 3 and 5, is reported as NotAttending, so
                                            // each matched occasion yields exactly one entry.
                                            Dictionary<string, string> d = new Dictionary<string, string>();
                                            DataRow[] drGuestOccList = dtGuestOccList.Select("OccId='" + vOccId + "'");
                                            if (drGuestOccList.Length != 0)
                                            {
                                                vOccemptyCount = 0;
                                                int vGuestStatus = 0;
                                                foreach (DataRow drGuestOcc in drGuestOccList)
                                                {
                                                    vGuestStatus = Convert.ToInt32(drGuestOcc["GuestStatus"]);
                                                }
                                                if (vGuestStatus == 0)
                                                {
                                                    d.Add("OccId", Convert.ToString(vOccId));
                                                    d.Add("OccName", Convert.ToString(vOccName));
                                                    d.Add("NotInvite", Convert.ToString(0));
                                                    d.Add("Waiting", Convert.ToString(1));
                                                    d.Add("Attending", Convert.ToString(0));
                                                    d.Add("NotAttending", Convert.ToString(0));
                                                    d.Add("TableName", "");
                                                    dOccList.Add(d);
                                                }
                                                else if (vGuestStatus == 1)
                                                {
                                                    d.Add("OccId", Convert.ToString(vOccId));
                                                    d.Add("OccName", Convert.ToString(vOccName));
                                                    d.Add("NotInvite", Convert.ToString(0));
                                                    d.Add("Waiting", Convert.ToString(0));
                                                    d.Add("Attending", Convert.ToString(1));
                                                    d.Add("NotAttending", Convert.ToString(0));
                                                    // Attending entries again take their TableName from
                                                    // the last row of the seating lookup, or an empty
                                                    // string when there is none.
                                                    DataTable dtTable = ocGuest.GetUserOccEventTable(vLGuestEventId, vEventId, vOccId);
                                                    if (dtTable == null)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);
                                                    }
                                                    int vTableId = 0;
                                                    string vTableName = string.Empty;
                                                    foreach (DataRow drTable in dtTable.Rows)
                                                    {
                                                        vTableId = Convert.ToInt32(drTable["TableId"]);
                                                        vTableName = Convert.ToString(drTable["TableName"]);
                                                    }
                                                    d.Add("TableName", Convert.ToString(vTableName));
                                                    dOccList.Add(d);
                                                }
                                                else
                                                {
                                                    d.Add("OccId", Convert.ToString(vOccId));
                                                    d.Add("OccName", Convert.ToString(vOccName));
                                                    d.Add("NotInvite", Convert.ToString(0));
                                                    d.Add("Waiting", Convert.ToString(0));
                                                    d.Add("Attending", Convert.ToString(0));
                                                    d.Add("NotAttending", Convert.ToString(1));
                                                    d.Add("TableName", "");
                                                    dOccList.Add(d);
                                                }
                                            }
                                        }
                                    }
                                }

                                // A 0 adult status is accepted as a real value unless
                                // ocGuest.ErrorFlag is set, and it is sent as a number, the only
                                // scalar in the result that is not a string.
                                int vAdultStatus = ocGuest.GetUserAdultStatus(vGuestId, vEventId, vGuestType);
                                if (vAdultStatus == 0)
                                {
                                    if (ocGuest.ErrorFlag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }

                                //Get User Group Details
                                DataTable dtGroupNameDetails = ocGuest.GetUserBasicDetails(vGuestId, vEventId, vGuestType);
                                // Group details must come back as a table; an empty one leaves
                                // GroupName and CreatedBy empty, and with several rows the last
                                // one wins.
                                if (dtGroupNameDetails == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                string vGroupName = string.Empty;
                                string vCreatedBy = string.Empty;
                                foreach (DataRow drGroupNameDetails in dtGroupNameDetails.Rows)
                                {
                                    vGroupName = Convert.ToString(drGroupNameDetails["GroupName"]);
                                    vCreatedBy = Convert.ToString(drGroupNameDetails["CreatedBy"]);
                                }

                                //Check Lock or unlock
                                bool vLockFlagStatus = false;
                                // The lock check uses vUserId, not the guest id resolved earlier,
                                // so it reflects the occasions listed for that user at the event.
                                DataTable dtGuestOcc = ocGuest.GetGuestOccList(vUserId, vEventId);
                                if (dtGuestOcc == null)
                                {
                                    if (ocGuest.ErrorFlag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                                // If no occasions are listed for the user the loop does nothing
                                // and LockFlag stays '0'.
                                foreach (DataRow dr in dtGuestOcc.Rows)
                                {
                                    int vOccId = Convert.ToInt32(dr["OccId"]);
                                    int vLockFlag = ocGuest.GetLockFlag(vOccId);
                                    // -1 counts as a failure only with ErrorFlag set; without it
                                    // the value simply does not count as locked.
                                    if (vLockFlag == -1)
                                    {
                                        if (ocGuest.ErrorFlag)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                    }
                                    // One locked occasion is enough: the flag is only ever set to
                                    // true, so for lock flags 0, 1 and 0 the result is locked.
                                    if (vLockFlag == 1)
                                    {
                                        vLockFlagStatus = true;
                                    }
                                }


                                // The response nests the three lists under OccList, Menu and
                                // Drink; every other value except AdultStatus is a string, with
                                // the two flags sent as '1' or '0'.
                                Dictionary<string, object> d1 = new Dictionary<string, object>();
                                d1.Add("OccList", dOccList);
                                d1.Add("Menu", dMenu);
                                d1.Add("Drink", dDrink);
                                d1.Add("AdultStatus", Convert.ToInt32(vAdultStatus));
                                d1.Add("GroupName", vGroupName);
                                d1.Add("CreatedBy", vCreatedBy);
                                // '1' means no occasion row was found for this guest, which on the
                                // comp path includes finding no occasion with a spare slot.
                                if (vOccemptyCount == 1)
                                {
                                    d1.Add("NotinviteAllOcc", Convert.ToString("1"));
                                }
                                else
                                {
                                    d1.Add("NotinviteAllOcc", Convert.ToString("0"));
                                }
                                if (vLockFlagStatus)
                                {
                                    d1.Add("LockFlag", Convert.ToString("1"));
                                }
                                else
                                {
                                    d1.Add("LockFlag", Convert.ToString("0"));
                                }

                                // giveJson turns the nested dictionaries and lists into the
                                // returned string.
                                return giveJson(d1);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any thrown exception ends here, whether from ocGuest failures or from
                // conversions such as Convert.ToInt32 on a bad column value. The message is
                // prefixed with the method name and logged with the event id under the 'Wedding'
                // category, and the instance error flag and log stay set.
                cErrorFlag = true;
                cErrorLog = "GetGuestMenuDrinkForMyPrefJson :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                // An empty string, not JSON, marks failure; callers can read cErrorFlag and
                // cErrorLog for the cause.
                return string.Empty;
            }
        }

        /// <summary>
        /// Stores a comp guest's event record, gives it menu and drink rows and a role if it has
        /// none, then links it to each listed occasion with a status and a parent id. Returns JSON
        /// with success '1' and empty data, or success '0' with the error text in data.
        /// </summary>
        public string AddOrUpdateCompOcc(int vGuestId, int vParentId, string OccIds, int vLUserId, int vEventId, int vCompGuestType, int vRole, int vFavFlag, int vGroupId)
        {
            try
            {
                // Parent guest id and type stay 0 if vParentId finds no row; they are used only
                // for the per-occasion parent id lookup below.
                int vParentGuestId = 0, vParentGuestType = 0;

                //Get Parent Guest Id and Type
                DataTable dt = ocGuest.GetGuestIdAndType(vParentId);
                if (dt == null)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // The same lookup the read method applies to the logged-in user's event record id
                // is applied here to vParentId; with several rows the last one is kept.
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        vParentGuestId = Convert.ToInt32(dr["GuestId"]);
                        vParentGuestType = Convert.ToInt32(dr["GuestType"]);
                    }
                }

                // The timestamp is rebuilt from the current date and time parts, which drops
                // fractions of a second. The same value goes to StoreUserEvents, GetUserEventsId
                // and every StoreOccGuestMaster call, so all rows written in one call share it.
                DateTime vLastUploaded = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                // A failed store is thrown directly, without checking ErrorFlag.
                bool StoreUserEventsFlag = ocGuest.StoreUserEvents(vEventId, vGuestId, vCompGuestType, vFavFlag, 0, vGroupId, vLUserId, vLastUploaded);
                if (!StoreUserEventsFlag)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // The new record's id is looked up with the same arguments that were just stored,
                // including vLastUploaded.
                int vCompGuestEventId = ocGuest.GetUserEventsId(vEventId, vGuestId, vCompGuestType, vFavFlag, 0, vGroupId, vLUserId, vLastUploaded);
                if (vCompGuestEventId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // When that lookup returns 0 without an error, a second lookup by guest, event and
                // type is tried; if that is also 0 without an error, the later steps run with id
                // 0.
                if (vCompGuestEventId == 0)
                {
                    vCompGuestEventId = ocGuest.GetCompUserEventsId(vGuestId, vEventId, vCompGuestType);
                    if (vCompGuestEventId == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }

                //Store GuestOccMenuDrink
                bool vGuestOccMenuDrinkFlag = ocGuest.StoreGuestOccMenuDrink(vCompGuestEventId, 0);
                // Both the menu-and-drink and the drink rows are stored with 0 as the second
                // argument; a false result aborts only when ErrorFlag is set.
                if (!vGuestOccMenuDrinkFlag)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                //Store GuestOccDrink
                bool vGuestOccDrinkFlag = ocGuest.StoreGuestOccDrink(vCompGuestEventId, 0);
                if (!vGuestOccDrinkFlag)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                //Check User Event Role is assigned or not
                DataTable dtRole = ocGuest.CheckUserEventRole(vEventId, vCompGuestEventId);
                // A role is written only when none is found for this event record, so a later call
                // with another vRole does not replace an existing role.
                if (dtRole == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                if (dtRole.Rows.Count == 0)
                {
                    bool vFlagRole = ocGuest.StoreUserRole(vCompGuestEventId, vRole, vEventId);
                    if (!vFlagRole)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // OccIds lists occasions as 'occId_status' pairs joined by '|'; for example
                // '12_1|15_0' links occasion 12 with status 1 and occasion 15 with status 0. An
                // empty string skips the loop, so no occasion rows are stored by this call.
                if (OccIds != string.Empty)
                {
                    string[] vOccIds = OccIds.Split('|');
                    // Split always returns at least one element, so for any non-empty OccIds the
                    // loop runs at least once.
                    if (vOccIds.Length != 0)
                    {
                        // Each pair is handled on its own, in the order it appears in OccIds.
                        for (int i = 0; i <= vOccIds.Length - 1; i++)
                        {
                            string vOccIdExt = Convert.ToString(vOccIds[i]);
                            string[] vOccIdExt1 = vOccIdExt.Split('_');
                            // A piece without '_' or with a part that is not a number throws here
                            // and the catch returns success '0'; pairs earlier in the list have
                            // already been passed to StoreOccGuestMaster by then.
                            int vOccId = Convert.ToInt32(vOccIdExt1[0]);
                            int vStatus = Convert.ToInt32(vOccIdExt1[1]);

                            //Parent ID change
                            int vGuestOccParentId = ocGuest.GetParentId(vEventId, vParentGuestId, vParentGuestType, vOccId);
                            // The parent id stored with each occasion comes from the parent
                            // guest's own entry for that occasion; 0 without an error is passed
                            // through as is.
                            if (vGuestOccParentId == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }

                            // The fourth argument is always 0, and vLUserId is passed alongside
                            // the shared timestamp; a false result aborts only when ErrorFlag is
                            // set.
                            bool vFlag = ocGuest.StoreOccGuestMaster(vOccId, vCompGuestEventId, vStatus, 0, vGuestOccParentId, vLUserId, vLastUploaded);
                            if (!vFlag)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                        }
                    }
                }

                // Success carries an empty data field; it has the same shape as the failure
                // response, so callers can branch on success alone.
                Dictionary<string, string> d = new Dictionary<string, string>();
                d.Add("success", "1");
                d.Add("data", "");

                return giveJson(d);
            }
            catch (Exception ex)
            {
                // Failures are logged like the read method's, but the caller still gets JSON, with
                // success '0' and the prefixed error text in data.
                cErrorFlag = true;
                cErrorLog = "AddOrUpdateCompOcc :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<string, string> d = new Dictionary<string, string>();
                d.Add("success", "0");
                d.Add("data", cErrorLog);

                return giveJson(d);
            }
        }

        #endregion
    }
}
