/*
 * Builds the JSON payloads that describe one event guest. Each method first resolves the passed id
 * to a guest id and guest type through GetGuestIdAndType. It then pulls several DataTables from
 * ocGuest, turns their rows into lists of string dictionaries, and hands the assembled dictionary
 * to giveJson. After each ocGuest call the code reads ocGuest.ErrorFlag and ErrorLog, and
 * ClearErrors resets the class's own error state at the start of each method. Any exception is
 * caught, recorded in cErrorFlag and cErrorLog, reported through objErr, and turned into an empty
 * string, so callers detect failure from the return value rather than from an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Guest
{
    public partial class GuestXMLJson
    {
        #region "GetUserBasicDetails"

        /// <summary>
        /// Returns JSON with a single "User" key wrapping UserDetails, Menu, Drink, LockFlag and
        /// CompFlag, or an empty string on any failure. vGuestId is used both to resolve the guest
        /// id and type and, unresolved, to fetch the occasion list further down.
        /// </summary>
        public string GetUserBasicDetails(int vGuestId, int vEventId, int vLUserId)
        {
            try
            {

                // Resets the error fields first so that cErrorFlag and cErrorLog afterwards
                // describe only this call.
                ClearErrors();
                int vGuestIdGlob = 0;
                int vGuestTypeGlob = 0;

                // If no row comes back, vGuestIdGlob and vGuestTypeGlob stay 0 and are passed as 0
                // to every later lookup. A null table throws only when ocGuest.ErrorFlag is set.
                DataTable DT = ocGuest.GetGuestIdAndType(vGuestId);
                if (DT == null)
                {
                    if (ocGuest.ErrorFlag) { throw new Exception(ocGuest.ErrorLog); }
                }

                if (DT.Rows.Count > 0)
                {
                    // When several rows are returned, the loop overwrites the values each time, so
                    // the last row's GuestId and GuestType win.
                    foreach (DataRow DR in DT.Rows)
                    {
                        vGuestIdGlob = Convert.ToInt32(DR["GuestId"]);
                        vGuestTypeGlob = Convert.ToInt32(DR["GuestType"]);
                    }
                }

                DataTable DTOccOrderWise = ocGuest.GetUserAllOccOrderWise(vGuestIdGlob, vEventId, vGuestTypeGlob);
                // A null table is treated as failure, and ocGuest.ErrorLog becomes the exception
                // message, which the catch block prefixes with the method name.
                if (DTOccOrderWise == null) { throw new Exception(ocGuest.ErrorLog); }

                DataTable DTUserBasic = ocGuest.GetUserBasicDetails(vGuestIdGlob, vEventId, vGuestTypeGlob);
                if (DTUserBasic == null) { throw new Exception(ocGuest.ErrorLog); }


                // User Basic Details - START

                List<Dictionary<string, string>> UserDetails = new List<Dictionary<string, string>>();

                // Builds one dictionary per basic-details row. The parent and deletion lookups
                // inside the loop use only the resolved guest id and type, not values from the
                // row, so every row receives the same parent data.
                foreach (DataRow DR2 in DTUserBasic.Rows)
                {
                    Dictionary<string, string> DetailsUser = new Dictionary<string, string>();

                    DetailsUser.Add("UserId", Convert.ToString(DR2["UserId"]));
                    DetailsUser.Add("FirstName", Convert.ToString(DR2["FirstName"]));
                    DetailsUser.Add("LastName", Convert.ToString(DR2["LastName"]));
                    DetailsUser.Add("GroupId", Convert.ToString(DR2["GroupId"]));
                    DetailsUser.Add("GroupName", Convert.ToString(DR2["GroupName"]));
                    DetailsUser.Add("Email", Convert.ToString(DR2["Email"]));
                    DetailsUser.Add("ContactNo", Convert.ToString(DR2["ContactNo"]));
                    DetailsUser.Add("DialingCode", Convert.ToString(DR2["DialingCode"]));
                    DetailsUser.Add("AdultStatus", Convert.ToString(DR2["AdultStatus"]));
                    DetailsUser.Add("CreatedBy", Convert.ToString(DR2["CreatedBy"]));
                    DetailsUser.Add("CreatedOn", Convert.ToString(DR2["CreatedOn"]));
                    DetailsUser.Add("SignupStatus", Convert.ToString(DR2["SignupStatus"]));
                    // The output key "Favorite" is read from the column "FavoriteFlag". GuestType
                    // comes from the resolved type, not from the row.
                    DetailsUser.Add("Favorite", Convert.ToString(DR2["FavoriteFlag"]));
                    DetailsUser.Add("GuestType", vGuestTypeGlob.ToString());


                    // Reads the parent link for the guest. The last row wins, and with no rows
                    // ParentId, ParentStatus and the parent's GuestType all stay 0.
                    DataTable DT3 = ocGuest.CheckUserParent(vGuestIdGlob, vEventId, vGuestTypeGlob);
                    if (DT3 == null) { throw new Exception(ocGuest.ErrorLog); }


                    int vParentId = 0;
                    int vParentStatus = 0;
                    int vParentGuestType = 0;

                    foreach (DataRow DR3 in DT3.Rows)
                    {
                        vParentId = Convert.ToInt32(DR3["ParentId"]);
                        vParentStatus = Convert.ToInt32(DR3["ParentStatus"]);
                        vParentGuestType = Convert.ToInt32(DR3["GuestType"]);
                    }

                    DetailsUser.Add("ParentId", Convert.ToString(vParentId));

                    // This lookup runs even when vParentId is 0. ParentName is FirstName, a space
                    // and LastName from the last row returned, e.g. "Ann" and "Lee" give "Ann
                    // Lee", and it stays an empty string when no row comes back.
                    DataTable DT4 = ocGuest.GetUserName(vParentId, vParentGuestType);
                    if (DT4 == null) { throw new Exception(ocGuest.ErrorLog); }

                    string vParentName = string.Empty;
                    foreach (DataRow DR4 in DT4.Rows)
                    {

                        vParentName = Convert.ToString(DR4["FirstName"]) + " " + Convert.ToString(DR4["LastName"]);
                    }

                    DetailsUser.Add("ParentName", Convert.ToString(vParentName));

                    // DeletedBy and DeletedOn are added on every path, so each user dictionary
                    // always has the same key set. They are filled only when a parent exists and
                    // its status is exactly 2; otherwise both are empty strings.
                    if (vParentId != 0)
                    {
                        if (vParentStatus == 2)
                        {
                            // Fetches the parent's deletion record for this event. The last row's
                            // DeletedBy and DeletedOn are kept, and both stay empty if the table
                            // has no rows.
                            DataTable DT5 = ocGuest.GetEventGuestDelete(vParentId, vEventId);
                            if (DT5 == null) { throw new Exception(ocGuest.ErrorLog); }

                            string DeletedBy = string.Empty;
                            string DeletedOn = string.Empty;

                            foreach (DataRow DR5 in DT5.Rows)
                            {

                                DeletedBy = Convert.ToString(DR5["DeletedBy"]);
                                DeletedOn = Convert.ToString(DR5["DeletedOn"]);
                            }

                            DetailsUser.Add("DeletedBy", Convert.ToString(DeletedBy));
                            DetailsUser.Add("DeletedOn", Convert.ToString(DeletedOn));


                        }
                        else
                        {
                            DetailsUser.Add("DeletedBy", "");
                            DetailsUser.Add("DeletedOn", "");
                        }
                    }
                    else
                    {
                        DetailsUser.Add("DeletedBy", "");
                        DetailsUser.Add("DeletedOn", "");
                    }



                    UserDetails.Add(DetailsUser);
                }

                // User Basic Details - END

                // Meal Preference - START

                DataTable DTMenu = ocGuest.GetEventMenuUserAttend(vEventId, vGuestIdGlob, vGuestTypeGlob);
                // DTMenu and DTDrink supply the menu and drink options listed for the user.
                // DTUserMenu and DTUserDrink hold the ids the user chose, which are matched
                // against the options below to set SelectedFlag.
                if (DTMenu == null) { throw new Exception(ocGuest.ErrorLog); }



                DataTable DTDrink = ocGuest.GetEventDrinkUserAttend(vEventId, vGuestIdGlob, vGuestTypeGlob);
                if (DTDrink == null) { throw new Exception(ocGuest.ErrorLog); }


                DataTable DTUserMenu = ocGuest.GetUserEventMenu(vEventId, vGuestIdGlob, vGuestTypeGlob);
                if (DTUserMenu == null) { throw new Exception(ocGuest.ErrorLog); }


                DataTable DTUserDrink = ocGuest.GetUserEventDrink(vEventId, vGuestIdGlob, vGuestTypeGlob);
                if (DTUserDrink == null) { throw new Exception(ocGuest.ErrorLog); }

                // Each menu option gets SelectedFlag "1" if DTUserMenu contains its MenuId, else
                // "0". If nothing matched, or there are no options at all, a placeholder with
                // MenuId 0, "No preference selected" and SelectedFlag "1" is appended, so the list
                // always has at least one entry flagged "1".
                List<Dictionary<string, string>> Menu = new List<Dictionary<string, string>>();

                if (DTMenu.Rows.Count > 0)
                {
                    // The one-row branch and the multi-row branch run the same steps, so the
                    // output is the same whichever branch is taken.
                    if (DTMenu.Rows.Count == 1)
                    {
                        int SelectedFlagMenu = 0;

                        foreach (DataRow DRMenu in DTMenu.Rows)
                        {
                            int vMenuId = Convert.ToInt32(DRMenu["MenuId"]);
                            String vMenuType = Convert.ToString(DRMenu["MenuType"]);


                            Dictionary<string, string> MenuPre = new Dictionary<string, string>();

                            MenuPre.Add("MenuId", Convert.ToString(DRMenu["MenuId"]));
                            MenuPre.Add("MenuType", Convert.ToString(DRMenu["MenuType"]));



                            // DataTable.Select filters on a quoted id, e.g. vMenuId 3 gives the
                            // filter MenuId='3'. Any number of matching rows counts as selected.
                            DataRow[] RowMenu = DTUserMenu.Select("MenuId='" + vMenuId + "'");
                            if (RowMenu.Length != 0)
                            {
                                SelectedFlagMenu = 1;
                                MenuPre.Add("SelectedFlag", Convert.ToString(1));

                            }
                            else
                            {
                                MenuPre.Add("SelectedFlag", Convert.ToString(0));
                            }


                            Menu.Add(MenuPre);
                        }

                        // For example, options 1 and 2 with no user choice produce three entries:
                        // 1 with flag 0, 2 with flag 0, and the placeholder 0 with flag 1.
                        if (SelectedFlagMenu == 0)
                        {


                            Dictionary<string, string> MenuPre = new Dictionary<string, string>();

                            MenuPre.Add("MenuId", Convert.ToString(0));
                            MenuPre.Add("MenuType", Convert.ToString("No preference selected"));
                            MenuPre.Add("SelectedFlag", Convert.ToString(1));


                            Menu.Add(MenuPre);
                        }

                    }
                    else
                    {
                        int SelectedFlagMenu = 0;
                        foreach (DataRow DRMenu in DTMenu.Rows)
                        {
                            int vMenuId = Convert.ToInt32(DRMenu["MenuId"]);
                            String vMenuType = Convert.ToString(DRMenu["MenuType"]);


                            Dictionary<string, string> MenuPre = new Dictionary<string, string>();

                            MenuPre.Add("MenuId", Convert.ToString(DRMenu["MenuId"]));
                            MenuPre.Add("MenuType", Convert.ToString(DRMenu["MenuType"]));


                            DataRow[] RowMenu = DTUserMenu.Select("MenuId='" + vMenuId + "'");
                            if (RowMenu.Length != 0)
                            {
                                SelectedFlagMenu = 1;
                                MenuPre.Add("SelectedFlag", Convert.ToString(1));

                            }
                            else
                            {
                                MenuPre.Add("SelectedFlag", Convert.ToString(0));

                            }

                            Menu.Add(MenuPre);
                        }

                        // Same placeholder rule as the single-row branch: it is added only when no
                        // option matched the user's choices.
                        if (SelectedFlagMenu == 0)
                        {
                            Dictionary<string, string> MenuPre = new Dictionary<string, string>();

                            MenuPre.Add("MenuId", Convert.ToString(0));
                            MenuPre.Add("MenuType", Convert.ToString("No preference selected"));
                            MenuPre.Add("SelectedFlag", Convert.ToString(1));


                            Menu.Add(MenuPre);
                        }

                    }





                }
                else
                {
                    // No menu options at all: the list holds only the placeholder, marked
                    // selected.
                    Dictionary<string, string> MenuPre = new Dictionary<string, string>();

                    MenuPre.Add("MenuId", Convert.ToString(0));
                    MenuPre.Add("MenuType", Convert.ToString("No preference selected"));
                    MenuPre.Add("SelectedFlag", Convert.ToString(1));


                    Menu.Add(MenuPre);
                }


                // The drink list follows the same rules as the menu list, using DrinkId, DrinkType
                // and DTUserDrink in place of the menu columns and table.
                List<Dictionary<string, string>> Drink = new List<Dictionary<string, string>>();

                if (DTDrink.Rows.Count > 0)
                {
                    if (DTDrink.Rows.Count == 1)
                    {
                        int SelectedFlagDrink = 0;
                        foreach (DataRow DRDrink in DTDrink.Rows)
                        {
                            int vDrinkId = Convert.ToInt32(DRDrink["DrinkId"]);
                            String vDrinkType = Convert.ToString(DRDrink["DrinkType"]);


                            Dictionary<string, string> DrinkPre = new Dictionary<string, string>();

                            DrinkPre.Add("DrinkId", Convert.ToString(DRDrink["DrinkId"]));
                            DrinkPre.Add("DrinkType", Convert.ToString(DRDrink["DrinkType"]));


                            // Matches this drink option against the user's chosen drinks with a
                            // quoted filter, e.g. DrinkId='5'. Any match marks the option
                            // selected.
                            DataRow[] RowDrink = DTUserDrink.Select("DrinkId='" + vDrinkId + "'");
                            if (RowDrink.Length != 0)
                            {
                                SelectedFlagDrink = 1;
                                DrinkPre.Add("SelectedFlag", Convert.ToString(1));

                            }
                            else
                            {
                                DrinkPre.Add("SelectedFlag", Convert.ToString(0));
                            }




                            Drink.Add(DrinkPre);
                        }

                        // Appends the "No preference selected" placeholder when none of the drink
                        // options matched a user choice.
                        if (SelectedFlagDrink == 0)
                        {


                            Dictionary<string, string> DrinkPre = new Dictionary<string, string>();

                            DrinkPre.Add("DrinkId", Convert.ToString(0));
                            DrinkPre.Add("DrinkType", Convert.ToString("No preference selected"));
                            DrinkPre.Add("SelectedFlag", Convert.ToString(1));


                            Drink.Add(DrinkPre);
                        }

                    }
                    else
                    {
                        int SelectedFlagDrink = 0;
                        foreach (DataRow DRDrink in DTDrink.Rows)
                        {
                            int vDrinkId = Convert.ToInt32(DRDrink["DrinkId"]);
                            String vDrinkType = Convert.ToString(DRDrink["DrinkType"]);


                            Dictionary<string, string> DrinkPre = new Dictionary<string, string>();

                            DrinkPre.Add("DrinkId", Convert.ToString(DRDrink["DrinkId"]));
                            DrinkPre.Add("DrinkType", Convert.ToString(DRDrink["DrinkType"]));


                            DataRow[] RowDrink = DTUserDrink.Select("DrinkId='" + vDrinkId + "'");
                            if (RowDrink.Length != 0)
                            {
                                SelectedFlagDrink = 1;
                                DrinkPre.Add("SelectedFlag", Convert.ToString(1));

                            }
                            else
                            {
                                DrinkPre.Add("SelectedFlag", Convert.ToString(0));
                            }




                            Drink.Add(DrinkPre);
                        }

                        // Same placeholder rule for the multi-row drink branch.
                        if (SelectedFlagDrink == 0)
                        {
                            Dictionary<string, string> DrinkPre = new Dictionary<string, string>();

                            DrinkPre.Add("DrinkId", Convert.ToString(0));
                            DrinkPre.Add("DrinkType", Convert.ToString("No preference selected"));
                            DrinkPre.Add("SelectedFlag", Convert.ToString(1));


                            Drink.Add(DrinkPre);
                        }



                    }

                }
                else
                {
                    // No drink options: the list holds only the placeholder, marked selected.
                    Dictionary<string, string> DrinkPre = new Dictionary<string, string>();

                    DrinkPre.Add("DrinkId", Convert.ToString(0));
                    DrinkPre.Add("DrinkType", Convert.ToString("No preference selected"));
                    DrinkPre.Add("SelectedFlag", Convert.ToString(1));



                    Drink.Add(DrinkPre);
                }


                // Meal Preference - END

                // Occasion Lock - START

                bool vLockFlag = false;

                // Uses the unresolved vGuestId, unlike the lookups above. A null table throws only
                // when ocGuest.ErrorFlag is set.
                DataTable DTGuestOcc = ocGuest.GetGuestOccList(vGuestId, vEventId);
                if (DTGuestOcc == null)
                {
                    if (ocGuest.ErrorFlag) { throw new Exception(ocGuest.ErrorLog); }
                }

                foreach (DataRow DROcc in DTGuestOcc.Rows)
                {
                    int vOccId = Convert.ToInt32(DROcc["OccId"]);

                    // Checks the lock state of each occasion the guest belongs to. A return of -1
                    // throws only when ErrorFlag is set; otherwise it counts as unlocked, because
                    // only a value of 1 sets vLockFlag, and once set it stays true for the rest of
                    // the loop.
                    int vOccLock = ocGuest.GetLockFlag(vOccId);
                    if (vOccLock == -1)
                    {
                        if (ocGuest.ErrorFlag) { throw new Exception(ocGuest.ErrorLog); }
                    }

                    if (vOccLock == 1)
                    {
                        vLockFlag = true;
                    }
                }

                // Occasion Lock - END

                Dictionary<string, object> details = new Dictionary<string, object>();
                // The assembled payload holds lists for UserDetails, Menu and Drink, and "1"/"0"
                // strings for the two flags.
                details.Add("UserDetails", UserDetails);

                details.Add("Menu", Menu);
                details.Add("Drink", Drink);

                // LockFlag is "1" when at least one of the guest's occasions is locked.
                if (vLockFlag)
                {
                    details.Add("LockFlag", "1");
                }
                else
                {
                    details.Add("LockFlag", "0");
                }

                // CompFlag is "1" when the guest has at least one occasion row, regardless of lock
                // state.
                if (DTGuestOcc.Rows.Count > 0)
                {
                    details.Add("CompFlag", "1");
                }
                else
                {
                    details.Add("CompFlag", "0");
                }

                Dictionary<string, object> user = new Dictionary<string, object>();
                // Wraps the payload under "User", so the JSON has a single top-level key.
                // GetUserMenuDrinkOccDetails returns its payload without this wrapper.
                user.Add("User", details);

                return giveJson(user);



            }
            catch (Exception Ex)
            {
                // Records the failure on the instance and logs it with the event id appended under
                // the "Wedding" category. The empty string returned next is the caller's failure
                // signal.
                cErrorFlag = true;
                cErrorLog = "GetUserBasicDetails :" + Ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");

                return string.Empty;

            }
        }

        #endregion



        #region "GetUserMenuDrinkOccDetails"

        /// <summary>
        /// Returns JSON holding Menu, Drink, OccList, MenuMaster, DrinkMaster, AdultStatus,
        /// GroupName, CreatedBy and NotinviteAllOcc, or an empty string on failure.
        /// </summary>
        public string GetUserMenuDrinkOccDetails(int vEUserId, int vEventId)
        {
            try
            {

                ClearErrors();

                int vGuestIdGlob = 0;
                int vGuestTypeGlob = 0;
                // The resolved guest id and type are used only for GetUserAllOccOrderWise and
                // GetUserAdultStatus. The menu, drink, table and group lookups use vEUserId
                // directly.
                DataTable DT = ocGuest.GetGuestIdAndType(vEUserId);
                if (DT == null)
                {
                    if (ocGuest.ErrorFlag) { throw new Exception(ocGuest.ErrorLog); }
                }
                if (DT.Rows.Count > 0)
                {
                    foreach (DataRow DR in DT.Rows)
                    {
                        vGuestIdGlob = Convert.ToInt32(DR["GuestId"]);
                        vGuestTypeGlob = Convert.ToInt32(DR["GuestType"]);
                    }
                }
                // Menu rows are copied as they are, without SelectedFlag. An empty table gives a
                // single placeholder with MenuId 0 and "Not Selected", which is different text
                // from the placeholder in GetUserBasicDetails.
                DataTable DTMenu = ocGuest.GetGuestOccMenuDrink(vEUserId);
                if (DTMenu == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // The drink lookup takes the event id, while the menu lookup above does not. An
                // empty result gives the same "Not Selected" placeholder.
                DataTable DTDrink = ocGuest.GetGuestOccDrink(vEUserId, vEventId);
                if (DTDrink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                List<Dictionary<string, string>> Menu = new List<Dictionary<string, string>>();

                if (DTMenu.Rows.Count > 0)
                {
                    foreach (DataRow DRMenu in DTMenu.Rows)
                    {

                        Dictionary<string, string> MenuPre = new Dictionary<string, string>();

                        MenuPre.Add("MenuId", Convert.ToString(DRMenu["MenuId"]));
                        MenuPre.Add("MenuType", Convert.ToString(DRMenu["MenuType"]));




                        Menu.Add(MenuPre);
                    }
                }
                else
                {
                    Dictionary<string, string> MenuPre = new Dictionary<string, string>();

                    MenuPre.Add("MenuId", Convert.ToString(0));
                    MenuPre.Add("MenuType", Convert.ToString("Not Selected"));


                    Menu.Add(MenuPre);
                }

                List<Dictionary<string, string>> Drink = new List<Dictionary<string, string>>();

                if (DTDrink.Rows.Count > 0)
                {
                    foreach (DataRow DRDrink in DTDrink.Rows)
                    {

                        Dictionary<string, string> DrinkPre = new Dictionary<string, string>();

                        DrinkPre.Add("DrinkId", Convert.ToString(DRDrink["DrinkId"]));
                        DrinkPre.Add("DrinkType", Convert.ToString(DRDrink["DrinkType"]));





                        Drink.Add(DrinkPre);
                    }
                }
                else
                {
                    Dictionary<string, string> DrinkPre = new Dictionary<string, string>();

                    DrinkPre.Add("DrinkId", Convert.ToString(0));
                    DrinkPre.Add("DrinkType", Convert.ToString("Not Selected"));



                    Drink.Add(DrinkPre);
                }


                // Check Notinvite All - Start

                DataTable DTOccOrderWise = ocGuest.GetEventOccOrderWise(vEventId);
                if (DTOccOrderWise == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }


                // Holds the user's per-occasion rows keyed by OccId, each carrying a GuestStatus
                // that decides the occasion's state below.
                DataTable DTUserBasic = ocGuest.GetUserAllOccOrderWise(vGuestIdGlob, vEventId, vGuestTypeGlob);
                if (DTUserBasic == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }


                // Starts at 1 and drops to 0 at the first occasion the user has a row for. It
                // therefore stays 1 when the user matches none of the event's occasions, including
                // when the event has no occasions.
                int NotinviteAll = 1;

                List<Dictionary<string, string>> Occasion = new List<Dictionary<string, string>>();
                // Builds one entry per event occasion, in table order. Exactly one of NotInvite,
                // Waiting, Attending and NotAttending is "1", and the TableName key is always
                // present.
                foreach (DataRow DROccOrderWise in DTOccOrderWise.Rows)
                {
                    Dictionary<string, string> OccasionDetail = new Dictionary<string, string>();

                    int vOccId = Convert.ToInt32(DROccOrderWise["OccId"]);
                    String vOccName = Convert.ToString(DROccOrderWise["OccName"]);


                    // Uses a quoted filter such as OccId='7'. If several rows match, the last
                    // row's GuestStatus decides the state.
                    DataRow[] SelectedFlag = DTUserBasic.Select("OccId='" + vOccId + "'");
                    if (SelectedFlag.Length != 0)
                    {
                        NotinviteAll = 0;

                        int vGuestStatus = 0;
                        foreach (DataRow DR in SelectedFlag)
                        {

                            vGuestStatus = Convert.ToInt32(DR["GuestStatus"]);
                        }
                        // Status 0 maps to Waiting and 1 to Attending; any other value, e.g. 2,
                        // maps to NotAttending.
                        if (vGuestStatus == 0)
                        {
                            OccasionDetail.Add("OccId", Convert.ToString(vOccId));
                            OccasionDetail.Add("OccName", Convert.ToString(vOccName));
                            OccasionDetail.Add("NotInvite", "0");
                            OccasionDetail.Add("Waiting", "1");
                            OccasionDetail.Add("Attending", "0");
                            OccasionDetail.Add("NotAttending", "0");
                            OccasionDetail.Add("TableName", "");
                            Occasion.Add(OccasionDetail);
                        }
                        else if (vGuestStatus == 1)
                        {

                            OccasionDetail.Add("OccId", Convert.ToString(vOccId));
                            OccasionDetail.Add("OccName", Convert.ToString(vOccName));

                            OccasionDetail.Add("NotInvite", "0");
                            OccasionDetail.Add("Waiting", "0");
                            OccasionDetail.Add("Attending", "1");
                            OccasionDetail.Add("NotAttending", "0");


                            // A table assignment is looked up only for attending occasions. The
                            // last row's TableName is used, and it stays empty when the user has
                            // no table.
                            DataTable DTTable = ocGuest.GetUserOccEventTable(vEUserId, vEventId, vOccId);
                            if (DTTable == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                            int vTableId = 0;
                            string vTableName = string.Empty;
                            foreach (DataRow DRG in DTTable.Rows)
                            {
                                vTableId = Convert.ToInt32(DRG["TableId"]);
                                vTableName = Convert.ToString(DRG["TableName"]);
                            }


                            OccasionDetail.Add("TableName", Convert.ToString(vTableName));
                            Occasion.Add(OccasionDetail);
                        }
                        else
                        {
                            OccasionDetail.Add("OccId", Convert.ToString(vOccId));
                            OccasionDetail.Add("OccName", Convert.ToString(vOccName));

                            OccasionDetail.Add("NotInvite", "0");
                            OccasionDetail.Add("Waiting", "0");
                            OccasionDetail.Add("Attending", "0");
                            OccasionDetail.Add("NotAttending", "1");
                            OccasionDetail.Add("TableName", "");
                            Occasion.Add(OccasionDetail);
                        }
                    }
                    else
                    {

                        // The user has no row for this occasion, so it is marked NotInvite.
                        OccasionDetail.Add("OccId", Convert.ToString(vOccId));
                        OccasionDetail.Add("OccName", Convert.ToString(vOccName));

                        OccasionDetail.Add("NotInvite", "1");
                        OccasionDetail.Add("Waiting", "0");
                        OccasionDetail.Add("Attending", "0");
                        OccasionDetail.Add("NotAttending", "0");
                        OccasionDetail.Add("TableName", "");
                        Occasion.Add(OccasionDetail);
                    }
                }


                // Check Notinvite All - End
                DataTable DTMenuMaster = ocGuest.GetMenuMaster();
                if (DTMenuMaster == null) { throw new Exception(ocGuest.ErrorLog); }

                List<Dictionary<string, string>> MenuMaster = new List<Dictionary<string, string>>();

                // Copies every MenuId and MenuName from the menu master table, with no filtering
                // or selection flags.
                foreach (DataRow DRDrink in DTMenuMaster.Rows)
                {

                    Dictionary<string, string> Drinks = new Dictionary<string, string>();


                    Drinks.Add("MenuId", Convert.ToString(DRDrink["MenuId"]));
                    Drinks.Add("MenuName", Convert.ToString(DRDrink["MenuName"]));

                    MenuMaster.Add(Drinks);

                }

                DataTable DTDrinkMaster = ocGuest.GetDrinkTypeJson();
                // Copies every DrinkId and DrinkType from GetDrinkTypeJson in the same way, giving
                // the full drink option list.
                if (DTDrinkMaster == null) { throw new Exception(ocGuest.ErrorLog); }

                List<Dictionary<string, string>> DrinkMaster = new List<Dictionary<string, string>>();

                foreach (DataRow DRDrink in DTDrinkMaster.Rows)
                {

                    Dictionary<string, string> Drinks = new Dictionary<string, string>();


                    Drinks.Add("DrinkId", Convert.ToString(DRDrink["DrinkId"]));
                    Drinks.Add("DrinkType", Convert.ToString(DRDrink["DrinkType"]));

                    DrinkMaster.Add(Drinks);

                }


                // 0 serves both as a status value and as a failure signal, so the call throws only
                // when ErrorFlag is also set. Otherwise 0 is passed through as AdultStatus.
                int vAdultStatus = ocGuest.GetUserAdultStatus(vGuestIdGlob, vEventId, vGuestTypeGlob);
                if (vAdultStatus == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }


                // GroupName and CreatedBy come from the last row returned and stay empty strings
                // when there are no rows.
                DataTable lstGuestList = ocGuest.GetGuestGroup(vEUserId, vEventId);
                if (lstGuestList == null) { throw new Exception(ocGuest.ErrorLog); }

                string GroupName = string.Empty;
                string CreatedBy = string.Empty;
                foreach (DataRow dr in lstGuestList.Rows)
                {
                    GroupName = Convert.ToString(dr["GroupName"]);
                    CreatedBy = Convert.ToString(dr["CreatedBy"]);
                }


                Dictionary<string, object> details = new Dictionary<string, object>();
                details.Add("Menu", Menu);
                details.Add("Drink", Drink);
                details.Add("OccList", Occasion);

                details.Add("MenuMaster", MenuMaster);

                details.Add("DrinkMaster", DrinkMaster);
                // AdultStatus is stored as an integer, unlike the string flags, so its JSON value
                // type differs from theirs.
                details.Add("AdultStatus", Convert.ToInt32(vAdultStatus));

                details.Add("GroupName", GroupName);
                details.Add("CreatedBy", CreatedBy);

                // Reports "1" only when the user is not linked to any of the event's occasions.
                if (NotinviteAll == 1)
                {
                    details.Add("NotinviteAllOcc", "1");
                }
                else
                {
                    details.Add("NotinviteAllOcc", "0");
                }

                // The dictionary is serialized without a wrapper key.
                return giveJson(details);



            }
            catch (Exception Ex)
            {
                // Same failure handling as GetUserBasicDetails: it sets the error fields, logs the
                // message with the event id, and returns an empty string.
                cErrorFlag = true;
                cErrorLog = "GetUserMenuDrinkOccDetails :" + Ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");

                return string.Empty;

            }
        }

        #endregion

    }
}
