/*
 * Builds XML reports of menu and drink choices for an event and saves each one to a path the
 * caller gives. GetOccMenuDrinkUserCountNewXML counts how many attendees chose each menu and each
 * drink for one occasion. GetGuestMenuDrinkJsonXML lists one guest's menu and drink options with
 * selection flags, then the guest's status for each occasion, the adult status and the group
 * details. Both read their tables through ocGuest and turn a null table into an exception that
 * carries ocGuest.ErrorLog. On failure they set cErrorFlag and cErrorLog and return false instead
 * of throwing. UserCompanion is a separate wrapper that forwards a store call to UserCompDBHelper
 * and keeps its own error flag and log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Xml.XPath;


namespace Guest
{
    public partial class GuestXMLWeb
    {
        #region Public Functions

        /// <summary>
        /// Writes a Counts document for occasion vOccId within event vEventId to vFilePath. It has
        /// a Menus section and then a Drinks section, and each Menu or Drink element carries an id,
        /// a name and a UserCount. It returns true only after the file is saved. Any lookup
        /// failure, conversion error or save error is caught and returned as false, with the reason
        /// in cErrorLog.
        /// </summary>
        public bool GetOccMenuDrinkUserCountNewXML(int vOccId, int vEventId, string vFilePath)
        {
            try
            {
                // Called first, before any table is read. The catch at the end is what sets
                // cErrorFlag and cErrorLog when this call fails.
                ClearErrors();

                //**** Counts Menu Drink***
                //Get Menu
                DataTable dt_Menu0 = ocGuest.GetOccMenu(vOccId);
                // A null table means the lookup failed. Its ErrorLog text becomes the exception
                // message, and the catch prefixes that message with the method name.
                if (dt_Menu0 == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                //Get Occ Attend User Menu
                DataTable dt_AttendUserMenu = ocGuest.GetOccAttendUserMenu(vOccId, vEventId);
                if (dt_AttendUserMenu == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // The document is an XML declaration followed by a Counts root, which holds Menus
                // and then Drinks, in the order they are appended below.
                XmlDocument xdoc = new XmlDocument();
                XmlDeclaration xdec = xdoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xdoc.AppendChild(xdec);
                //CreateTag: Counts
                XmlElement xRootCounts = xdoc.CreateElement("Counts");
                xdoc.AppendChild(xRootCounts);

                //CreateTag: Menus
                XmlElement xRootMenus = xdoc.CreateElement("Menus");
                xRootCounts.AppendChild(xRootMenus);
                // With no menu rows, Menus stays an empty element and the code goes straight on to
                // the drinks.
                if (dt_Menu0.Rows.Count > 0)
                {
                    // With exactly one menu, its count comes from a separate attendee query and
                    // not from per-menu selections. Every attendee that query returns is counted
                    // against that single menu.
                    if (dt_Menu0.Rows.Count == 1)
                    {
                        foreach (DataRow dr in dt_Menu0.Rows)
                        {
                            //CreateTag: Menu
                            XmlElement xRootMenu = xdoc.CreateElement("Menu");
                            xRootMenus.AppendChild(xRootMenu);

                            int MenuId = Convert.ToInt32(dr["MenuId"]);
                            string MenuType = Convert.ToString(dr["MenuType"]);

                            XmlElement xMenuId = xdoc.CreateElement("MenuId");
                            xMenuId.InnerText = Convert.ToString(MenuId);
                            xRootMenu.AppendChild(xMenuId);

                            XmlElement xMenuName = xdoc.CreateElement("MenuName");
                            xMenuName.InnerText = Convert.ToString(MenuType);
                            xRootMenu.AppendChild(xMenuName);

                            // The loop runs exactly once in this branch, so this query is made
                            // once. UserCount is simply the number of rows it returns.
                            DataTable dt_AttendUser0 = ocGuest.GetOccAttendUser(vOccId, vEventId);
                            if (dt_AttendUser0 == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                            XmlElement xMenuUserCount = xdoc.CreateElement("UserCount");
                            xMenuUserCount.InnerText = Convert.ToString(dt_AttendUser0.Rows.Count);
                            xRootMenu.AppendChild(xMenuUserCount);
                        }
                    }
                    else
                    {
                        // dt_Occ is a scratch table of (id, name, count) rows that is filled
                        // before any Menu element is written. MenuId is typed int, so the string
                        // ids added below are converted, and the Select filters later compare them
                        // as numbers.
                        DataTable dt_Occ = new DataTable();
                        dt_Occ.Columns.Add("MenuId", typeof(int));
                        dt_Occ.Columns.Add("MenuName");
                        dt_Occ.Columns.Add("UserCount");

                        // Rows whose MenuId is 0 are dropped first. They are then neither matched
                        // to a menu nor included in the leftover count added after the loop.
                        DataRow[] dr_AttendUserMenu_Table = dt_AttendUserMenu.Select("MenuId='0'");
                        if (dr_AttendUserMenu_Table.Length > 0)
                        {
                            foreach (DataRow drNotAttending in dr_AttendUserMenu_Table)
                            {
                                dt_AttendUserMenu.Rows.Remove(drNotAttending);
                            }
                        }
                        foreach (DataRow dr in dt_Menu0.Rows)
                        {
                            int MenuId = Convert.ToInt32(dr["MenuId"]);
                            string MenuType = Convert.ToString(dr["MenuType"]);

                            // The numeric id is placed into the filter text, so MenuId='5' matches
                            // rows whose MenuId value is 5.
                            DataRow[] dr_AttendUserMenu = dt_AttendUserMenu.Select("MenuId='" + MenuId + "'");
                            if (dr_AttendUserMenu.Length > 0)
                            {
                                dt_Occ.Rows.Add(Convert.ToString(MenuId), Convert.ToString(MenuType), Convert.ToString(dr_AttendUserMenu.Length));
                                foreach (DataRow drAttendUser in dr_AttendUserMenu)
                                {
                                    dt_AttendUserMenu.Rows.Remove(drAttendUser);
                                }
                            }
                            else
                            {
                                // A menu that nobody picked still gets a row with count 0, so it
                                // can appear with UserCount 0 rather than being skipped.
                                dt_Occ.Rows.Add(Convert.ToString(MenuId), Convert.ToString(MenuType), Convert.ToString(0));
                            }
                        }
                        // Example: the menus are 5 and 7 and the attendee rows have MenuIds 5, 5,
                        // 0 and 9. The 0 row is removed, menu 5 gets 2, menu 7 gets 0, and the
                        // single row left over (the 9) becomes one extra dt_Occ row.
                        if (dt_AttendUserMenu.Rows.Count > 0)
                        {
                            //**new added for not selected attend**
                            int NotMenuId = Convert.ToInt32(dt_Menu0.Rows[0][2].ToString());
                            string NotMenuType = Convert.ToString(dt_Menu0.Rows[0][3].ToString());
                            dt_Occ.Rows.Add(Convert.ToString(NotMenuId), Convert.ToString(NotMenuType), Convert.ToString(dt_AttendUserMenu.Rows.Count));
                        }

                        // Menu elements are written in dt_Menu0 order, not in dt_Occ order. The
                        // extra leftover row appears in the output only by being added into the
                        // menu whose id matches it.
                        if (dt_Occ.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dt_Menu0.Rows)
                            {
                                int MenuId = Convert.ToInt32(dr["MenuId"]);
                                string MenuType = Convert.ToString(dr["MenuType"]);

                                // This Select can return more than one row: the menu's own row,
                                // plus the leftover row when its id equals this menu's id. The
                                // loop below adds them together.
                                DataRow[] dr_Occ = dt_Occ.Select("MenuId='" + MenuId + "'");

                                //CreateTag: Menu
                                XmlElement xRootMenu = xdoc.CreateElement("Menu");
                                xRootMenus.AppendChild(xRootMenu);

                                XmlElement xMenuId = xdoc.CreateElement("MenuId");
                                xMenuId.InnerText = Convert.ToString(MenuId);
                                xRootMenu.AppendChild(xMenuId);

                                XmlElement xMenuName = xdoc.CreateElement("MenuName");
                                xMenuName.InnerText = Convert.ToString(MenuType);
                                xRootMenu.AppendChild(xMenuName);

                                // A menu with no dt_Occ row gets a Menu element without a
                                // UserCount child.
                                if (dr_Occ.Length > 0)
                                {
                                    int UserMenuCount = 0;
                                    foreach (DataRow drOcc in dr_Occ)
                                    {
                                        // UserCount was stored as text and is parsed back here.
                                        // Example: menu 5 has its own row with count 2, and the
                                        // leftover row also has id 5 with count 1, so UserCount is
                                        // 3.
                                        int UserCount = Convert.ToInt32(drOcc["UserCount"]);
                                        UserMenuCount = UserMenuCount + UserCount;
                                    }

                                    XmlElement xMenuUserCount = xdoc.CreateElement("UserCount");
                                    xMenuUserCount.InnerText = Convert.ToString(UserMenuCount);
                                    xRootMenu.AppendChild(xMenuUserCount);
                                }
                            }
                        }
                    }
                }

                //**** Drink***

                //Get Drink
                DataTable dt_Drink = ocGuest.GetOccDrink(vOccId);
                // The drink section follows the menu logic step by step, using DrinkId and
                // DrinkType, GetOccAttendUserDrink for the per-drink choices and
                // GetOccAttendUserForDrink for the single-drink count.
                if (dt_Drink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                //Get Occ Attend User Drink
                DataTable dt_AttendUserDrink = ocGuest.GetOccAttendUserDrink(vOccId, vEventId);
                // Like the menu table, this attendee-per-drink table is reduced in place as rows
                // are counted, so it is not reused after this section.
                if (dt_AttendUserDrink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                //CreateTag: Drinks
                XmlElement xRootDrinks = xdoc.CreateElement("Drinks");
                // Drinks is appended after Menus, so it is always the second child of Counts.
                xRootCounts.AppendChild(xRootDrinks);

                // With no drink rows, Drinks stays empty and the document is saved with only
                // whatever the menu section produced.
                if (dt_Drink.Rows.Count > 0)
                {
                    // With exactly one drink, every attendee returned by GetOccAttendUserForDrink
                    // is counted against it, whatever drink they chose.
                    if (dt_Drink.Rows.Count == 1)
                    {
                        foreach (DataRow dr in dt_Drink.Rows)
                        {
                            //CreateTag: Drink
                            XmlElement xRootDrink = xdoc.CreateElement("Drink");
                            xRootDrinks.AppendChild(xRootDrink);

                            int DrinkId = Convert.ToInt32(dr["DrinkId"]);
                            string DrinkType = Convert.ToString(dr["DrinkType"]);

                            XmlElement xDrinkId = xdoc.CreateElement("DrinkId");
                            xDrinkId.InnerText = Convert.ToString(DrinkId);
                            xRootDrink.AppendChild(xDrinkId);

                            XmlElement xDrinkName = xdoc.CreateElement("DrinkName");
                            xDrinkName.InnerText = Convert.ToString(DrinkType);
                            xRootDrink.AppendChild(xDrinkName);

                            // This query runs once, because this branch has a single drink row.
                            // UserCount is the number of rows it returns.
                            DataTable dt_AttendUserD0 = ocGuest.GetOccAttendUserForDrink(vOccId, vEventId);
                            if (dt_AttendUserD0 == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            XmlElement xDrinkUserCount = xdoc.CreateElement("UserCount");
                            xDrinkUserCount.InnerText = Convert.ToString(dt_AttendUserD0.Rows.Count);
                            xRootDrink.AppendChild(xDrinkUserCount);
                        }
                    }
                    else
                    {
                        // A new scratch table, separate from the menu one, holding (DrinkId,
                        // DrinkName, UserCount) with DrinkId typed int.
                        DataTable dt_Occ = new DataTable();
                        dt_Occ.Columns.Add("DrinkId", typeof(int));
                        dt_Occ.Columns.Add("DrinkName");
                        dt_Occ.Columns.Add("UserCount");

                        // Rows with DrinkId 0 are removed so they are neither counted against a
                        // drink nor included in the leftover count.
                        DataRow[] dr_AttendUserDrink_Table = dt_AttendUserDrink.Select("DrinkId='0'");
                        if (dr_AttendUserDrink_Table.Length > 0)
                        {
                            foreach (DataRow drNotAttending in dr_AttendUserDrink_Table)
                            {
                                dt_AttendUserDrink.Rows.Remove(drNotAttending);
                            }
                        }
                        foreach (DataRow dr in dt_Drink.Rows)
                        {
                            int DrinkId = Convert.ToInt32(dr["DrinkId"]);
                            string DrinkType = Convert.ToString(dr["DrinkType"]);

                            // The matching rows are counted and then removed, so after the loop
                            // dt_AttendUserDrink keeps only the rows whose DrinkId matched no
                            // drink.
                            DataRow[] dr_AttendUserDrink = dt_AttendUserDrink.Select("DrinkId='" + DrinkId + "'");
                            if (dr_AttendUserDrink.Length > 0)
                            {
                                dt_Occ.Rows.Add(Convert.ToString(DrinkId), Convert.ToString(DrinkType), Convert.ToString(dr_AttendUserDrink.Length));
                                foreach (DataRow drAttendUser in dr_AttendUserDrink)
                                {
                                    dt_AttendUserDrink.Rows.Remove(drAttendUser);
                                }
                            }
                            else
                            {
                                dt_Occ.Rows.Add(Convert.ToString(DrinkId), Convert.ToString(DrinkType), Convert.ToString(0));
                            }
                        }
                        // Any remaining rows become one extra dt_Occ row. Its count is the number
                        // of those rows.
                        if (dt_AttendUserDrink.Rows.Count > 0)
                        {
                            //**new added for not selected attend**
                            int NotDrinkId = Convert.ToInt32(dt_Drink.Rows[0][2].ToString());
                            string NotDrinkType = Convert.ToString(dt_Drink.Rows[0][3].ToString());
                            dt_Occ.Rows.Add(Convert.ToString(NotDrinkId), Convert.ToString(NotDrinkType), Convert.ToString(dt_AttendUserDrink.Rows.Count));
                        }

                        if (dt_Occ.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dt_Drink.Rows)
                            {
                                //CreateTag: Drink
                                XmlElement xRootDrink = xdoc.CreateElement("Drink");
                                xRootDrinks.AppendChild(xRootDrink);

                                int DrinkId = Convert.ToInt32(dr["DrinkId"]);
                                string DrinkType = Convert.ToString(dr["DrinkType"]);

                                // This may return the drink's own row plus the leftover row when
                                // their ids match. Their counts are summed below.
                                DataRow[] dr_Occ = dt_Occ.Select("DrinkId='" + DrinkId + "'");

                                XmlElement xDrinkId = xdoc.CreateElement("DrinkId");
                                xDrinkId.InnerText = Convert.ToString(DrinkId);
                                xRootDrink.AppendChild(xDrinkId);

                                XmlElement xDrinkName = xdoc.CreateElement("DrinkName");
                                xDrinkName.InnerText = Convert.ToString(DrinkType);
                                xRootDrink.AppendChild(xDrinkName);

                                // A drink with no dt_Occ row is written without a UserCount
                                // element.
                                if (dr_Occ.Length > 0)
                                {
                                    int UserDrinkCount = 0;
                                    foreach (DataRow drOcc in dr_Occ)
                                    {
                                        // Example: drink 3 has 4 matched attendees and the
                                        // leftover row also carries id 3 with 2, so UserCount is
                                        // written as 6.
                                        int UserCount = Convert.ToInt32(drOcc["UserCount"]);
                                        UserDrinkCount = UserDrinkCount + UserCount;
                                    }

                                    XmlElement xDrinkUserCount = xdoc.CreateElement("UserCount");
                                    xDrinkUserCount.InnerText = Convert.ToString(UserDrinkCount);
                                    xRootDrink.AppendChild(xDrinkUserCount);
                                }
                            }
                        }
                    }
                }


                // The save happens only after both sections are built. A failure earlier means no
                // file is written, and an invalid path or a write error also ends in the catch.
                xdoc.Save(vFilePath);
                return true;
            }
            catch (Exception ex)
            {
                // Errors are reported through the flag, the log and the false return, not by
                // rethrowing. Callers must check the result.
                cErrorFlag = true;
                cErrorLog = "GetOccMenuDrinkUserCountNewXML :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes a UserDetails document for guest vGuestId in event vEventId to vFilePath. It
        /// holds Menus, Drinks, an OccList with one Occs entry per occasion, then AdultStatus,
        /// GroupName, CreatedBy and NotinviteAllOcc, in that order. It returns true after saving,
        /// and false with cErrorLog set on any failure.
        /// </summary>
        public bool GetGuestMenuDrinkJsonXML(Int32 vGuestId, int vEventId, string vFilePath)
        {
            try
            {
                // Called before any lookup. The catch at the end sets cErrorFlag and cErrorLog for
                // failures in this call.
                ClearErrors();


                //Get EventMenu UserAttend
                DataTable dt_EventMenu = ocGuest.GetEventMenuUserAttend(vEventId, vGuestId, 0);
                if (dt_EventMenu == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                //Get EventDrink UserAttend
                DataTable dt_EventDrink = ocGuest.GetEventDrinkUserAttend(vEventId, vGuestId, 0);
                if (dt_EventDrink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                //Get Guest Selected Menu
                DataTable dt_GuestEventMenu = ocGuest.GetUserEventMenu(vEventId, vGuestId, 0);
                if (dt_GuestEventMenu == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                //Get Guest Selected Drink
                DataTable dt_GuestEventDrink = ocGuest.GetUserEventDrink(vEventId, vGuestId, 0);
                if (dt_GuestEventDrink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                //**** Menu Info***
                XmlDocument xdoc = new XmlDocument();
                XmlDeclaration xdec = xdoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xdoc.AppendChild(xdec);
                XmlElement xRoot = xdoc.CreateElement("UserDetails");
                xdoc.AppendChild(xRoot);
                //CreateTag: Menus
                XmlElement xRootMenus = xdoc.CreateElement("Menus");
                xRoot.AppendChild(xRootMenus);

                // With exactly one event menu, it is marked SelectedFlag 1 without checking the
                // guest's selections, and no placeholder entry is added.
                if (dt_EventMenu.Rows.Count > 0)
                {
                    if (dt_EventMenu.Rows.Count == 1)
                    {
                        foreach (DataRow dr in dt_EventMenu.Rows)
                        {
                            int MenuId = Convert.ToInt32(dr["MenuId"]);
                            string MenuType = Convert.ToString(dr["MenuType"]);

                            //CreateTag: Menu 
                            XmlElement xRootMenu = xdoc.CreateElement("Menu");
                            xRootMenus.AppendChild(xRootMenu);

                            XmlElement xMenuId = xdoc.CreateElement("MenuId");
                            xMenuId.InnerText = Convert.ToString(MenuId);
                            xRootMenu.AppendChild(xMenuId);

                            XmlElement xMenuType = xdoc.CreateElement("MenuType");
                            xMenuType.InnerText = Convert.ToString(MenuType);
                            xRootMenu.AppendChild(xMenuType);

                            XmlElement xSelected = xdoc.CreateElement("SelectedFlag");
                            xSelected.InnerText = Convert.ToString("1");
                            xRootMenu.AppendChild(xSelected);
                        }
                    }
                    else
                    {
                        // FlagCount becomes 1 as soon as any event menu matches one of the guest's
                        // selections. It only decides how the placeholder entry below is flagged.
                        int FlagCount = 0;

                        foreach (DataRow dr in dt_EventMenu.Rows)
                        {
                            int MenuId = Convert.ToInt32(dr["MenuId"]);
                            string MenuType = Convert.ToString(dr["MenuType"]);

                            //CreateTag: Menu 
                            XmlElement xRootMenu = xdoc.CreateElement("Menu");
                            xRootMenus.AppendChild(xRootMenu);

                            XmlElement xMenuId = xdoc.CreateElement("MenuId");
                            xMenuId.InnerText = Convert.ToString(MenuId);
                            xRootMenu.AppendChild(xMenuId);

                            XmlElement xMenuType = xdoc.CreateElement("MenuType");
                            xMenuType.InnerText = Convert.ToString(MenuType);
                            xRootMenu.AppendChild(xMenuType);

                            // A menu counts as selected when the guest's menu table has at least
                            // one row with the same MenuId.
                            DataRow[] dr_GuestMenu = dt_GuestEventMenu.Select("MenuId='" + MenuId + "'");
                            if (dr_GuestMenu.Length > 0)
                            {
                                FlagCount = 1;

                                XmlElement xSelected = xdoc.CreateElement("SelectedFlag");
                                xSelected.InnerText = Convert.ToString("1");
                                xRootMenu.AppendChild(xSelected);
                            }
                            else
                            {
                                XmlElement xSelected = xdoc.CreateElement("SelectedFlag");
                                xSelected.InnerText = Convert.ToString("0");
                                xRootMenu.AppendChild(xSelected);
                            }
                        }
                        // A placeholder entry with MenuId 0 and the text "Please Select Menu" is
                        // always appended last. It is flagged 1 only when none of the real menus
                        // were selected. Example: the menus are 3 and 4 and the guest chose 4, so
                        // the flags are 3:0, 4:1 and placeholder:0.
                        if (FlagCount == 0)
                        {
                            XmlElement xRootMenu = xdoc.CreateElement("Menu");
                            xRootMenus.AppendChild(xRootMenu);

                            XmlElement xMenuId = xdoc.CreateElement("MenuId");
                            xMenuId.InnerText = Convert.ToString(0);
                            xRootMenu.AppendChild(xMenuId);

                            XmlElement xMenuType = xdoc.CreateElement("MenuType");
                            xMenuType.InnerText = Convert.ToString("Please Select Menu");
                            xRootMenu.AppendChild(xMenuType);

                            XmlElement xSelected = xdoc.CreateElement("SelectedFlag");
                            xSelected.InnerText = Convert.ToString("1");
                            xRootMenu.AppendChild(xSelected);
                        }
                        else
                        {
                            XmlElement xRootMenu = xdoc.CreateElement("Menu");
                            xRootMenus.AppendChild(xRootMenu);

                            XmlElement xMenuId = xdoc.CreateElement("MenuId");
                            xMenuId.InnerText = Convert.ToString(0);
                            xRootMenu.AppendChild(xMenuId);

                            XmlElement xMenuType = xdoc.CreateElement("MenuType");
                            xMenuType.InnerText = Convert.ToString("Please Select Menu");
                            xRootMenu.AppendChild(xMenuType);

                            XmlElement xSelected = xdoc.CreateElement("SelectedFlag");
                            xSelected.InnerText = Convert.ToString("0");
                            xRootMenu.AppendChild(xSelected);
                        }
                    }
                }
                else
                {
                    // When the event has no menus, the placeholder is the only entry and it is
                    // flagged as selected.
                    XmlElement xRootMenu = xdoc.CreateElement("Menu");
                    xRootMenus.AppendChild(xRootMenu);

                    XmlElement xMenuId = xdoc.CreateElement("MenuId");
                    xMenuId.InnerText = Convert.ToString(0);
                    xRootMenu.AppendChild(xMenuId);

                    XmlElement xMenuType = xdoc.CreateElement("MenuType");
                    xMenuType.InnerText = Convert.ToString("Please Select Menu");
                    xRootMenu.AppendChild(xMenuType);

                    XmlElement xSelected = xdoc.CreateElement("SelectedFlag");
                    xSelected.InnerText = Convert.ToString("1");
                    xRootMenu.AppendChild(xSelected);
                }

                //**** Drink Info***
                //CreateTag: Drinks
                XmlElement xRootDrinks = xdoc.CreateElement("Drinks");
                xRoot.AppendChild(xRootDrinks);

                // The drink options follow the same three cases as the menus: one drink is
                // auto-selected, several drinks are flagged against the guest's drink table with a
                // placeholder last, and no drinks leaves only a selected placeholder.
                if (dt_EventDrink.Rows.Count > 0)
                {
                    if (dt_EventDrink.Rows.Count == 1)
                    {
                        foreach (DataRow dr in dt_EventDrink.Rows)
                        {
                            int DrinkId = Convert.ToInt32(dr["DrinkId"]);
                            string DrinkType = Convert.ToString(dr["DrinkType"]);

                            //CreateTag: Drink 
                            XmlElement xRootDrink = xdoc.CreateElement("Drink");
                            xRootDrinks.AppendChild(xRootDrink);

                            XmlElement xDrinkId = xdoc.CreateElement("DrinkId");
                            xDrinkId.InnerText = Convert.ToString(DrinkId);
                            xRootDrink.AppendChild(xDrinkId);

                            XmlElement xDrinkType = xdoc.CreateElement("DrinkType");
                            xDrinkType.InnerText = Convert.ToString(DrinkType);
                            xRootDrink.AppendChild(xDrinkType);

                            XmlElement xSelected = xdoc.CreateElement("SelectedFlag");
                            xSelected.InnerText = Convert.ToString("1");
                            xRootDrink.AppendChild(xSelected);
                        }
                    }
                    else
                    {
                        // Set to 1 when any event drink appears among the guest's drink
                        // selections. The placeholder's flag is then 0.
                        int FlagCount = 0;

                        foreach (DataRow dr in dt_EventDrink.Rows)
                        {
                            int DrinkId = Convert.ToInt32(dr["DrinkId"]);
                            string DrinkType = Convert.ToString(dr["DrinkType"]);

                            //CreateTag: Drink 
                            XmlElement xRootDrink = xdoc.CreateElement("Drink");
                            xRootDrinks.AppendChild(xRootDrink);

                            XmlElement xDrinkId = xdoc.CreateElement("DrinkId");
                            xDrinkId.InnerText = Convert.ToString(DrinkId);
                            xRootDrink.AppendChild(xDrinkId);

                            XmlElement xDrinkType = xdoc.CreateElement("DrinkType");
                            xDrinkType.InnerText = Convert.ToString(DrinkType);
                            xRootDrink.AppendChild(xDrinkType);

                            // Matching is by DrinkId against the guest's selected-drink table, and
                            // any number of matching rows counts as selected.
                            DataRow[] dr_GuestDrink = dt_GuestEventDrink.Select("DrinkId='" + DrinkId + "'");
                            if (dr_GuestDrink.Length > 0)
                            {
                                FlagCount = 1;

                                XmlElement xSelected = xdoc.CreateElement("SelectedFlag");
                                xSelected.InnerText = Convert.ToString("1");
                                xRootDrink.AppendChild(xSelected);
                            }
                            else
                            {
                                XmlElement xSelected = xdoc.CreateElement("SelectedFlag");
                                xSelected.InnerText = Convert.ToString("0");
                                xRootDrink.AppendChild(xSelected);
                            }
                        }
                        // No drink matched, so the "Please Select Drink" placeholder with id 0 is
                        // flagged 1.
                        if (FlagCount == 0)
                        {
                            XmlElement xRootDrink = xdoc.CreateElement("Drink");
                            xRootDrinks.AppendChild(xRootDrink);

                            XmlElement xDrinkId = xdoc.CreateElement("DrinkId");
                            xDrinkId.InnerText = Convert.ToString(0);
                            xRootDrink.AppendChild(xDrinkId);

                            XmlElement xDrinkType = xdoc.CreateElement("DrinkType");
                            xDrinkType.InnerText = Convert.ToString("Please Select Drink");
                            xRootDrink.AppendChild(xDrinkType);

                            XmlElement xSelected = xdoc.CreateElement("SelectedFlag");
                            xSelected.InnerText = Convert.ToString("1");
                            xRootDrink.AppendChild(xSelected);
                        }
                        else
                        {
                            XmlElement xRootDrink = xdoc.CreateElement("Drink");
                            xRootDrinks.AppendChild(xRootDrink);

                            XmlElement xDrinkId = xdoc.CreateElement("DrinkId");
                            xDrinkId.InnerText = Convert.ToString(0);
                            xRootDrink.AppendChild(xDrinkId);

                            XmlElement xDrinkType = xdoc.CreateElement("DrinkType");
                            xDrinkType.InnerText = Convert.ToString("Please Select Drink");
                            xRootDrink.AppendChild(xDrinkType);

                            XmlElement xSelected = xdoc.CreateElement("SelectedFlag");
                            xSelected.InnerText = Convert.ToString("0");
                            xRootDrink.AppendChild(xSelected);
                        }
                    }
                }
                else
                {
                    // With no event drinks, the placeholder is written alone and marked selected.
                    XmlElement xRootDrink = xdoc.CreateElement("Drink");
                    xRootDrinks.AppendChild(xRootDrink);

                    XmlElement xDrinkId = xdoc.CreateElement("DrinkId");
                    xDrinkId.InnerText = Convert.ToString(0);
                    xRootDrink.AppendChild(xDrinkId);

                    XmlElement xDrinkType = xdoc.CreateElement("DrinkType");
                    xDrinkType.InnerText = Convert.ToString("Please Select Drink");
                    xRootDrink.AppendChild(xDrinkType);

                    XmlElement xSelected = xdoc.CreateElement("SelectedFlag");
                    xSelected.InnerText = Convert.ToString("1");
                    xRootDrink.AppendChild(xSelected);
                }

                //***Occ Info***
                //Get EventId wise OccId with Order Wise List
                DataTable dt_OccId = ocGuest.GetEventOccOrderWise(vEventId);
                // The rows of this table decide both which occasions are listed and their order in
                // OccList.
                if (dt_OccId == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                //Occ Selected Event Table With OccId
                DataTable dt_OccTable = ocGuest.GetUserAllOcc(vGuestId, vEventId);

                // Holds the guest's rows per occasion. An occasion missing from this table is
                // reported as NotInvite.
                if (dt_OccTable == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Starts at 1 and is set to 0 as soon as any occasion has a row for this guest. It
                // drives the NotinviteAllOcc value written at the end.
                int genoAllOccNotinvite = 1;

                XmlElement xRootOccList = xdoc.CreateElement("OccList");
                xRoot.AppendChild(xRootOccList);

                // Each occasion gets one Occs element with OccId, OccName, the four status fields
                // and TableName. Exactly one of NotInvite, Waiting, Attending and NotAttending is
                // set to 1.
                foreach (DataRow dr in dt_OccId.Rows)
                {
                    //CreateTag: Occs
                    XmlElement xRootOcc = xdoc.CreateElement("Occs");
                    xRootOccList.AppendChild(xRootOcc);

                    int OccId = Convert.ToInt32(dr["OccId"]);
                    string OccName = Convert.ToString(dr["OccName"]);

                    DataRow[] dr_Occ = dt_OccTable.Select("OccId='" + OccId + "'");
                    if (dr_Occ.Length > 0)
                    {
                        genoAllOccNotinvite = 0;
                        // If the guest has several rows for the same occasion, the GuestStatus of
                        // the last row is the one used.
                        int GuestStatus = 0;
                        foreach (DataRow drTable in dr_Occ)
                        {
                            GuestStatus = Convert.ToInt32(drTable["GuestStatus"]);
                        }
                        // GuestStatus 0 maps to Waiting, 1 maps to Attending, and any other value
                        // maps to NotAttending. Only Attending looks up a table name; the other
                        // cases write an empty TableName.
                        if (GuestStatus == 0)
                        {
                            //Occ Name And Status
                            XmlElement xOccId = xdoc.CreateElement("OccId");
                            xOccId.InnerText = Convert.ToString(OccId);
                            xRootOcc.AppendChild(xOccId);

                            XmlElement xOccName = xdoc.CreateElement("OccName");
                            xOccName.InnerText = Convert.ToString(OccName);
                            xRootOcc.AppendChild(xOccName);

                            XmlElement xOccNotInvite = xdoc.CreateElement("NotInvite");
                            xOccNotInvite.InnerText = Convert.ToString(0);
                            xRootOcc.AppendChild(xOccNotInvite);

                            XmlElement xOccWaiting = xdoc.CreateElement("Waiting");
                            xOccWaiting.InnerText = Convert.ToString(1);
                            xRootOcc.AppendChild(xOccWaiting);

                            XmlElement xOccAttending = xdoc.CreateElement("Attending");
                            xOccAttending.InnerText = Convert.ToString(0);
                            xRootOcc.AppendChild(xOccAttending);

                            XmlElement xOccNotAttending = xdoc.CreateElement("NotAttending");
                            xOccNotAttending.InnerText = Convert.ToString(0);
                            xRootOcc.AppendChild(xOccNotAttending);

                            XmlElement xOccTabelName = xdoc.CreateElement("TableName");
                            xOccTabelName.InnerText = Convert.ToString("");
                            xRootOcc.AppendChild(xOccTabelName);
                        }
                        else if (GuestStatus == 1)
                        {
                            //Occ Name And Status
                            XmlElement xOccId = xdoc.CreateElement("OccId");
                            xOccId.InnerText = Convert.ToString(OccId);
                            xRootOcc.AppendChild(xOccId);

                            XmlElement xOccName = xdoc.CreateElement("OccName");
                            xOccName.InnerText = Convert.ToString(OccName);
                            xRootOcc.AppendChild(xOccName);

                            XmlElement xOccNotInvite = xdoc.CreateElement("NotInvite");
                            xOccNotInvite.InnerText = Convert.ToString(0);
                            xRootOcc.AppendChild(xOccNotInvite);

                            XmlElement xOccWaiting = xdoc.CreateElement("Waiting");
                            xOccWaiting.InnerText = Convert.ToString(0);
                            xRootOcc.AppendChild(xOccWaiting);

                            XmlElement xOccAttending = xdoc.CreateElement("Attending");
                            xOccAttending.InnerText = Convert.ToString(1);
                            xRootOcc.AppendChild(xOccAttending);

                            XmlElement xOccNotAttending = xdoc.CreateElement("NotAttending");
                            xOccNotAttending.InnerText = Convert.ToString(0);
                            xRootOcc.AppendChild(xOccNotAttending);

                            // The seating lookup runs once per attending occasion. A null result
                            // aborts the whole call through the catch.
                            DataTable dt_EventOccTable = ocGuest.GetUserOccEventTable(vGuestId, vEventId, OccId);
                            if (dt_EventOccTable == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            int TableId = 0;
                            string TableName = string.Empty;
                            // If there are several table rows, the last one's name is written. If
                            // there are none, TableName stays empty.
                            foreach (DataRow drTable in dt_EventOccTable.Rows)
                            {
                                TableId = Convert.ToInt32(drTable["TableId"]);
                                TableName = Convert.ToString(drTable["TableName"]);
                            }
                            XmlElement xOccTabelName = xdoc.CreateElement("TableName");
                            xOccTabelName.InnerText = Convert.ToString(TableName);
                            xRootOcc.AppendChild(xOccTabelName);
                        }
                        else
                        {
                            //Occ Name And Status
                            XmlElement xOccId = xdoc.CreateElement("OccId");
                            xOccId.InnerText = Convert.ToString(OccId);
                            xRootOcc.AppendChild(xOccId);

                            XmlElement xOccName = xdoc.CreateElement("OccName");
                            xOccName.InnerText = Convert.ToString(OccName);
                            xRootOcc.AppendChild(xOccName);

                            XmlElement xOccNotInvite = xdoc.CreateElement("NotInvite");
                            xOccNotInvite.InnerText = Convert.ToString(0);
                            xRootOcc.AppendChild(xOccNotInvite);

                            XmlElement xOccWaiting = xdoc.CreateElement("Waiting");
                            xOccWaiting.InnerText = Convert.ToString(0);
                            xRootOcc.AppendChild(xOccWaiting);

                            XmlElement xOccAttending = xdoc.CreateElement("Attending");
                            xOccAttending.InnerText = Convert.ToString(0);
                            xRootOcc.AppendChild(xOccAttending);

                            XmlElement xOccNotAttending = xdoc.CreateElement("NotAttending");
                            xOccNotAttending.InnerText = Convert.ToString(1);
                            xRootOcc.AppendChild(xOccNotAttending);

                            XmlElement xOccTabelName = xdoc.CreateElement("TableName");
                            xOccTabelName.InnerText = Convert.ToString("");
                            xRootOcc.AppendChild(xOccTabelName);
                        }
                    }
                    else
                    {
                        //Occ Name And Status
                        XmlElement xOccId = xdoc.CreateElement("OccId");
                        xOccId.InnerText = Convert.ToString(OccId);
                        xRootOcc.AppendChild(xOccId);

                        XmlElement xOccName = xdoc.CreateElement("OccName");
                        xOccName.InnerText = Convert.ToString(OccName);
                        xRootOcc.AppendChild(xOccName);

                        XmlElement xOccNotInvite = xdoc.CreateElement("NotInvite");
                        xOccNotInvite.InnerText = Convert.ToString(1);
                        xRootOcc.AppendChild(xOccNotInvite);

                        XmlElement xOccWaiting = xdoc.CreateElement("Waiting");
                        xOccWaiting.InnerText = Convert.ToString(0);
                        xRootOcc.AppendChild(xOccWaiting);

                        XmlElement xOccAttending = xdoc.CreateElement("Attending");
                        xOccAttending.InnerText = Convert.ToString(0);
                        xRootOcc.AppendChild(xOccAttending);

                        XmlElement xOccNotAttending = xdoc.CreateElement("NotAttending");
                        xOccNotAttending.InnerText = Convert.ToString(0);
                        xRootOcc.AppendChild(xOccNotAttending);

                        XmlElement xOccTabelName = xdoc.CreateElement("TableName");
                        xOccTabelName.InnerText = Convert.ToString("");
                        xRootOcc.AppendChild(xOccTabelName);
                    }

                }

                // A return of 0 is treated as an error only when ocGuest.ErrorFlag is set.
                // Otherwise 0 is written as a normal AdultStatus value.
                int AdultStatus = ocGuest.GetUserAdultStatus_New(vGuestId, vEventId);
                if (AdultStatus == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                //Get EventGroup Name And EventGroup Created By
                DataTable dt_GroupDetails = ocGuest.GetGuestGroup(vGuestId, vEventId);
                // A null group table aborts the call. An empty table leaves GroupName and
                // CreatedBy as empty strings.
                if (dt_GroupDetails == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                string GroupName = string.Empty;
                string GroupCBY = string.Empty;
                // With several group rows, the values from the last row are the ones written.
                foreach (DataRow dr in dt_GroupDetails.Rows)
                {
                    GroupName = Convert.ToString(dr["GroupName"]);
                    GroupCBY = Convert.ToString(dr["CreatedBy"]);
                }

                // These elements are appended after OccList, so they come last under UserDetails.
                XmlElement xAdStatus = xdoc.CreateElement("AdultStatus");
                xAdStatus.InnerText = Convert.ToString(AdultStatus);
                xRoot.AppendChild(xAdStatus);
                XmlElement xGroupName = xdoc.CreateElement("GroupName");
                xGroupName.InnerText = GroupName;
                xRoot.AppendChild(xGroupName);
                XmlElement xGroupCBy = xdoc.CreateElement("CreatedBy");
                xGroupCBy.InnerText = GroupCBY;
                xRoot.AppendChild(xGroupCBy);
                // Example: for occasions 1 and 2, if the guest has rows for neither,
                // NotinviteAllOcc is 1. If the guest has a row for occasion 2 with any status, it
                // is 0.
                if (genoAllOccNotinvite == 1)
                {
                    XmlElement xNotinviteAllOcc = xdoc.CreateElement("NotinviteAllOcc");
                    xNotinviteAllOcc.InnerText = "1";
                    xRoot.AppendChild(xNotinviteAllOcc);
                }
                else
                {
                    XmlElement xNotinviteAllOcc = xdoc.CreateElement("NotinviteAllOcc");
                    xNotinviteAllOcc.InnerText = "0";
                    xRoot.AppendChild(xNotinviteAllOcc);
                }

                // The document is written to vFilePath only after every section is built. A save
                // failure is reported through the catch like any other error.
                xdoc.Save(vFilePath);
                return true;
            }
            catch (Exception ex)
            {
                // The exception is turned into a false return with the method name prefixed to the
                // message in cErrorLog.
                cErrorFlag = true;
                cErrorLog = "GetGuestMenuDrinkJsonXML :" + ex.Message;
                return false;
            }
        }

        #endregion Public Functions
    }

    /// <summary>
    /// Wraps UserCompDBHelper for storing a user-companion pairing. Failures are exposed through
    /// ErrorFlag and ErrorLog instead of exceptions.
    /// </summary>
    public class UserCompanion
    {
        #region Variable Declarations

        /// <summary>
        /// Created once in the constructor and used by every call on this instance.
        /// </summary>
        private UserCompDBHelper ocUCDBH;

        #endregion Variable Declarations

        #region Error Handling Properties

        private bool cErrorFlag;
        private string cErrorLog;
        /// <summary>
        /// This is the only place that clears the error state. StoreUserCompMaster sets cErrorFlag
        /// on failure but never resets it, so the flag stays set until ClearErrors is called.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }
        /// <summary>
        /// Read after a call returns false to see whether a failure was recorded. It can also be
        /// set directly.
        /// </summary>
        public bool ErrorFlag
        {
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }
        /// <summary>
        /// Holds the last failure message, prefixed with the name of the method that failed.
        /// </summary>
        public string ErrorLog
        {
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }

        #endregion Error Handling Properties

        #region Constructor

        /// <summary>
        /// Each UserCompanion gets its own UserCompDBHelper, so no helper state is shared between
        /// instances.
        /// </summary>
        public UserCompanion()
        {
            ocUCDBH = new UserCompDBHelper();
        }

        #endregion Constructor

        #region Public Functions


        /// <summary>
        /// Returns false only when the helper returns false and has its ErrorFlag set, or when the
        /// helper call throws. A false result with no helper error still returns true.
        /// </summary>
        public bool StoreUserCompMaster(Int32 vUserId, Int32 vCompId)
        {
            try
            {
                bool blReturn = ocUCDBH.StoreUserCompMaster(vUserId, vCompId);
                // A false result from the helper is treated as a failure only when its ErrorFlag
                // confirms one. Otherwise the call is counted as a success.
                if (blReturn == false)
                {
                    if (ocUCDBH.ErrorFlag)
                    {
                        throw new Exception(ocUCDBH.ErrorLog);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Records the failure with a "StoreUserCompMaster: " prefix and returns false
                // instead of propagating the exception.
                cErrorFlag = true;
                cErrorLog = "StoreUserCompMaster: " + ex.Message;
                return false;
            }
        }

        #endregion Public Functions
    }
}
