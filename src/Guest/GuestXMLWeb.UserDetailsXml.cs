/*
 * Builds per-user guest data for a client. Two methods write XML files to a caller-given path, and
 * one returns a JSON string. Each method first calls ClearErrors and then pulls DataTables from
 * ocGuest. A null table, or a zero count while ocGuest.ErrorFlag is set, is turned into an
 * exception carrying ocGuest.ErrorLog. The catch blocks set cErrorFlag and cErrorLog and return
 * false or an empty string, so callers must check the return value before relying on the file or
 * string. GetUserMenuDrinkOccDetailsXML assembles one UserDetails document from several queries,
 * GetGuestCompanionsXML lists companions with count totals, and GetUserGroupAccess serializes
 * group ids and names through giveJson.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;


namespace Guest
{
    public partial class GuestXMLWeb
    {
        /// <summary>
        /// Writes a UserDetails document with its sections in fixed order: MenuDetail, DrinkDetail,
        /// OccList, Menus, Drinks, then the AdultStatus, GroupName, AddedBy and NotinviteAllOcc
        /// leaves. It returns true only after Save completes. Any failed query, conversion or file
        /// write lands in the catch and returns false, and no partial document is saved, because
        /// Save is the last step.
        /// </summary>
        public bool GetUserMenuDrinkOccDetailsXML(int vUserId, int vEventId, string pfilepath)
        {
            try
            {
                // Runs before any query so that the error fields set by the catch below describe
                // only this call.
                ClearErrors();

                // The menu rows are fetched by user alone, while the drink rows below also use the
                // event id. A null table means the data call failed, and its message is rethrown
                // so the catch records it.
                DataTable dt_menu = ocGuest.GetGuestOccMenuDrink(vUserId);
                if (dt_menu == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                DataTable dt_drink = ocGuest.GetGuestOccDrink(vUserId, vEventId);
                if (dt_drink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlDocument xmldoc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldoc.AppendChild(xmldecl);
                XmlElement root1 = xmldoc.CreateElement("UserDetails");
                xmldoc.AppendChild(root1);

                XmlElement root_menu;
                root_menu = xmldoc.CreateElement("MenuDetail");
                root1.AppendChild(root_menu);
                // An empty table still leaves an empty MenuDetail element in place, so the section
                // is always present for readers of the file.
                foreach (DataRow dr in dt_menu.Rows)
                {
                    XmlElement node2 = xmldoc.CreateElement("Menu");
                    root_menu.AppendChild(node2);

                    XmlElement node = xmldoc.CreateElement("MenuId");
                    node.InnerText = Convert.ToString(dr["MenuId"]);
                    node2.AppendChild(node);

                    XmlElement node1 = xmldoc.CreateElement("MenuType");
                    node1.InnerText = Convert.ToString(dr["MenuType"]);
                    node2.AppendChild(node1);
                }

                XmlElement root_drink ;
                root_drink = xmldoc.CreateElement("DrinkDetail");
                root1.AppendChild(root_drink);
                foreach (DataRow dr in dt_drink.Rows)
                {
                    XmlElement node2 = xmldoc.CreateElement("Drink");
                    root_drink.AppendChild(node2);

                    XmlElement node = xmldoc.CreateElement("DrinkId");
                    node.InnerText = Convert.ToString(dr["DrinkId"]);
                    node2.AppendChild(node);

                    XmlElement node1 = xmldoc.CreateElement("DrinkType");
                    node1.InnerText = Convert.ToString(dr["DrinkType"]);
                    node2.AppendChild(node1);
                }


                #region Guest Occasation Start
                DataTable dt_occ = ocGuest.GetEventOcc(vEventId);
                if (dt_occ == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable dt_occevent = ocGuest.GetUserAllOcc(vUserId, vEventId);
                if (dt_occevent == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlElement root2;
                root2 = xmldoc.CreateElement("OccList");
                root1.AppendChild(root2);
                // Starts at 1 and is cleared to 0 once any occasion of the event has a row for
                // this user. It stays 1 when dt_occ is empty or no occasion matches, and it drives
                // the NotinviteAllOcc leaf at the end.
                int nNotinviteAllOcc = 1;
                foreach (DataRow dr in dt_occ.Rows)
                {
                    XmlElement node2 = xmldoc.CreateElement("Occ");
                    root2.AppendChild(node2);

                    int nOccId = Convert.ToInt32(dr["OccId"]);
                    string cOccName = Convert.ToString(dr["OccName"]);
                    // Selects the user's rows for this occasion with a DataTable filter
                    // expression. nOccId is an int, so the quoted text is only digits, for example
                    // OccId='7'.
                    DataRow[] dreventocc = dt_occevent.Select("OccId='" + nOccId + "'");

                    if (dreventocc.Length != 0)
                    {
                        nNotinviteAllOcc = 0;


                        int nGueststatus = 0;
                        // When several rows match, the status of the last row is the one kept.
                        foreach (DataRow dr1 in dreventocc)
                        {
                            nGueststatus = Convert.ToInt32(dr1["GuestStatus"]);
                        }

                        // Maps the status to exactly one flag set to 1: 0 sets Waiting, 1 sets
                        // Attending, and any other value (for example 2) sets NotAttending. Every
                        // branch, including the not-invited one, writes the same seven children in
                        // the same order, so readers can rely on a stable Occ shape.
                        if (nGueststatus == 0)
                        {
                            XmlElement node = xmldoc.CreateElement("OccId");
                            node.InnerText = Convert.ToString(nOccId);
                            node2.AppendChild(node);

                            XmlElement node1 = xmldoc.CreateElement("OccName");
                            node1.InnerText = Convert.ToString(cOccName);
                            node2.AppendChild(node1);

                            XmlElement node3 = xmldoc.CreateElement("NotInvite");
                            node3.InnerText = "0";
                            node2.AppendChild(node3);

                            XmlElement node4 = xmldoc.CreateElement("Waiting");
                            node4.InnerText = "1";
                            node2.AppendChild(node4);

                            XmlElement node5 = xmldoc.CreateElement("Attending");//Attending
                            node5.InnerText = "0";
                            node2.AppendChild(node5);

                            XmlElement node6 = xmldoc.CreateElement("NotAttending");
                            node6.InnerText = "0";
                            node2.AppendChild(node6);

                            XmlElement node7 = xmldoc.CreateElement("TableName");
                            node7.InnerText = "";
                            node2.AppendChild(node7);

                        }
                        else if (nGueststatus == 1)
                        {
                            XmlElement node = xmldoc.CreateElement("OccId");
                            node.InnerText = Convert.ToString(nOccId);
                            node2.AppendChild(node);

                            XmlElement node1 = xmldoc.CreateElement("OccName");
                            node1.InnerText = Convert.ToString(cOccName);
                            node2.AppendChild(node1);

                            XmlElement node3 = xmldoc.CreateElement("NotInvite");
                            node3.InnerText = "0";
                            node2.AppendChild(node3);

                            XmlElement node4 = xmldoc.CreateElement("Waiting");
                            node4.InnerText = "0";
                            node2.AppendChild(node4);

                            XmlElement node5 = xmldoc.CreateElement("Attending");//Attending
                            node5.InnerText = "1";
                            node2.AppendChild(node5);

                            XmlElement node6 = xmldoc.CreateElement("NotAttending");
                            node6.InnerText = "0";
                            node2.AppendChild(node6);

                            // Queried only for occasions the user attends, so there is one extra
                            // call per attending occasion. A null result aborts the whole
                            // document.
                            DataTable dt_tableevent = ocGuest.GetUserOccEventTable(vUserId, vEventId, nOccId);
                            if (dt_tableevent == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                            Int32 nTableId = 0;
                            string cTableName = string.Empty;
                            // The last row's table name wins. An empty result leaves TableName as
                            // an empty string.
                            foreach (DataRow dr2 in dt_tableevent.Rows)
                            {
                                nTableId = Convert.ToInt32(dr2["TableId"]);
                                cTableName = Convert.ToString(dr2["TableName"]);
                            }

                            XmlElement node7 = xmldoc.CreateElement("TableName");
                            node7.InnerText = Convert.ToString(cTableName);
                            node2.AppendChild(node7);
                        }

                        else
                        {
                            XmlElement node = xmldoc.CreateElement("OccId");
                            node.InnerText = Convert.ToString(nOccId);
                            node2.AppendChild(node);

                            XmlElement node1 = xmldoc.CreateElement("OccName");
                            node1.InnerText = Convert.ToString(cOccName);
                            node2.AppendChild(node1);

                            XmlElement node3 = xmldoc.CreateElement("NotInvite");
                            node3.InnerText = "0";
                            node2.AppendChild(node3);

                            XmlElement node4 = xmldoc.CreateElement("Waiting");
                            node4.InnerText = "0";
                            node2.AppendChild(node4);

                            XmlElement node5 = xmldoc.CreateElement("Attending");//Attending
                            node5.InnerText = "0";
                            node2.AppendChild(node5);

                            XmlElement node6 = xmldoc.CreateElement("NotAttending");
                            node6.InnerText = "1";
                            node2.AppendChild(node6);

                            XmlElement node7 = xmldoc.CreateElement("TableName");
                            node7.InnerText = "";
                            node2.AppendChild(node7);
                        }
                    }
                    else
                    {
                        // No row for this occasion, so the occasion is marked with NotInvite set
                        // to 1 and the other three flags set to 0.
                        XmlElement node = xmldoc.CreateElement("OccId");
                        node.InnerText = Convert.ToString(nOccId);
                        node2.AppendChild(node);

                        XmlElement node1 = xmldoc.CreateElement("OccName");
                        node1.InnerText = Convert.ToString(cOccName);
                        node2.AppendChild(node1);

                        XmlElement node3 = xmldoc.CreateElement("NotInvite");
                        node3.InnerText = "1";
                        node2.AppendChild(node3);

                        XmlElement node4 = xmldoc.CreateElement("Waiting");
                        node4.InnerText = "0";
                        node2.AppendChild(node4);

                        XmlElement node5 = xmldoc.CreateElement("Attending");
                        node5.InnerText = "0";
                        node2.AppendChild(node5);

                        XmlElement node6 = xmldoc.CreateElement("NotAttending");
                        node6.InnerText = "0";
                        node2.AppendChild(node6);

                        XmlElement node7 = xmldoc.CreateElement("TableName");
                        node7.InnerText = "";
                        node2.AppendChild(node7);
                    }
                }

                // Menus lists every row of the master table with MenuId and MenuName. MenuDetail
                // above carries only the user's rows, with MenuId and MenuType.
                DataTable dt_menulist = ocGuest.GetMenuMaster();
                if (dt_menulist == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlElement root3;
                root3 = xmldoc.CreateElement("Menus");
                root1.AppendChild(root3);
                foreach (DataRow dr in dt_menulist.Rows)
                {
                    XmlElement node2 = xmldoc.CreateElement("Menu");
                    root3.AppendChild(node2);

                    XmlElement node = xmldoc.CreateElement("MenuId");
                    node.InnerText = Convert.ToString(dr["MenuId"]);
                    node2.AppendChild(node);

                    XmlElement node1 = xmldoc.CreateElement("MenuName");
                    node1.InnerText = Convert.ToString(dr["MenuName"]);
                    node2.AppendChild(node1);
                }
                #endregion

                // Drinks mirrors Menus for the drink master table, reusing the DrinkId and
                // DrinkType element names from DrinkDetail.
                DataTable dt_drinkmaster = ocGuest.GetDrinkMaster();
                if (dt_drinkmaster == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlElement root4;
                root4 = xmldoc.CreateElement("Drinks");
                root1.AppendChild(root4);
                foreach (DataRow dr in dt_drinkmaster.Rows)
                {
                    XmlElement node2 = xmldoc.CreateElement("Drink");
                    root4.AppendChild(node2);

                    XmlElement node = xmldoc.CreateElement("DrinkId");
                    node.InnerText = Convert.ToString(dr["DrinkId"]);
                    node2.AppendChild(node);

                    XmlElement node1 = xmldoc.CreateElement("DrinkType");
                    node1.InnerText = Convert.ToString(dr["DrinkType"]);
                    node2.AppendChild(node1);
                }

                #region Adult Existance liquor status, Group Name and Grouped by User
                // A return of 0 can be either a real status or a failure, so ErrorFlag is
                // consulted only in that case to tell the two apart. Non-zero results are used as
                // they are.
                int nUserStatus = ocGuest.GetUserAdultStatus_New(vUserId, vEventId);
                if (nUserStatus == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                DataTable dtguestgroup = ocGuest.GetGuestGroup(vUserId, vEventId);
                if (dtguestgroup == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                string cGroupName = string.Empty;
                string cAddedBy = string.Empty;
                // If several rows come back, the last row supplies GroupName and AddedBy. With no
                // rows, both leaves are written empty.
                foreach (DataRow dr in dtguestgroup.Rows)
                {
                    cGroupName = Convert.ToString(dr["GroupName"]);
                    cAddedBy = Convert.ToString(dr["CreatedBy"]);
                }

                XmlElement root5 = xmldoc.CreateElement("AdultStatus");
                root5.InnerText = Convert.ToString(nUserStatus);
                root1.AppendChild(root5);


                XmlElement root6 = xmldoc.CreateElement("GroupName");
                root6.InnerText = Convert.ToString(cGroupName);
                root1.AppendChild(root6);

                XmlElement root7 = xmldoc.CreateElement("AddedBy");
                root7.InnerText = Convert.ToString(cAddedBy);
                root1.AppendChild(root7);

                // Writes 1 when no occasion matched the user in the loop above, and 0 otherwise.
                if (nNotinviteAllOcc == 1)
                {
                    XmlElement root8 = xmldoc.CreateElement("NotinviteAllOcc");
                    root8.InnerText = Convert.ToString(1);
                    root1.AppendChild(root8);
                }
                else
                {
                    XmlElement root8 = xmldoc.CreateElement("NotinviteAllOcc");
                    root8.InnerText = Convert.ToString(0);
                    root1.AppendChild(root8);
                }

                #endregion
                // XmlDocument.Save creates or overwrites the file at pfilepath. A missing
                // directory or an access error throws and is reported through the catch.
                xmldoc.Save(pfilepath);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The logged message is prefixed with the method name so the caller can tell which
                // call failed.
                cErrorLog = "GetUserMenuDrinkOccDetailsXML :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns JSON shaped as a GroupType key holding a list of objects with GGroupId and
        /// GGroupName. The parameters arrive as event then user, but are passed to ocGuest as user
        /// then event. With no rows, the list is empty rather than missing, and on failure
        /// string.Empty is returned.
        /// </summary>
        public string GetUserGroupAccess(int vEventId,int vUserId)
        {
            try
            {
                ClearErrors();

                DataTable dtguestgroup = null;
      
                dtguestgroup = ocGuest.GetUserGroupAccess(vUserId, vEventId);
                if (dtguestgroup == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                List<Dictionary<string, string>> mastertable = new List<Dictionary<string, string>>();
                
                Dictionary<string, string> item;


                foreach (DataRow dr in dtguestgroup.Rows)
                {
                    // Each row gets its own dictionary, so list entries never share state. The
                    // column values are copied under keys that carry a G prefix.
                    item = new Dictionary<string, string>();
                    item.Add("GGroupId", Convert.ToString(dr["GroupId"]));
                    item.Add("GGroupName", Convert.ToString(dr["GroupName"]));

                    mastertable.Add(item);
                }

                // The list is wrapped under one key so giveJson emits an object rather than a bare
                // array.
                Dictionary<string, object> data1 = new Dictionary<string, object>();
                data1.Add("GroupType", mastertable);

           
                return giveJson(data1);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "MasterJson :" + ex.Message;
                return string.Empty;
            }
        }

       

        /// <summary>
        /// Writes a Guests document with one Guest element per returned companion row, followed by
        /// the ShowFlag, CompCount and RemainingCount leaves. Like the other XML method, it returns
        /// true only after Save and false on any exception.
        /// </summary>
        public bool GetGuestCompanionsXML(int vGuestId,int vEventId, string pFilepath)
        {
            try
            {
                ClearErrors();

                DataTable dtcomp = ocGuest.GetGuestCompanions(vGuestId, vEventId ,0);
                if (dtcomp == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Like the adult status above, a 0 count is treated as an error only when
                // ocGuest.ErrorFlag is set. Otherwise 0 is a valid total.
                int nCompCount = ocGuest.GetGuestCompCount(vGuestId, vEventId);
                if (nCompCount == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }


                // Counts the Guest elements written, which is compared against the total count
                // afterwards.
                int nCount = 0;
                XmlDocument xmldoc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldoc.AppendChild(xmldecl);

                XmlElement root1 = xmldoc.CreateElement("Guests");
                xmldoc.AppendChild(root1);

                // Each Guest element gets eight children in fixed order, copied from the
                // same-named columns of the row.
                foreach (DataRow dr in dtcomp.Rows)
                {
                    XmlElement node1 = xmldoc.CreateElement("Guest");
                    root1.AppendChild(node1);

                    XmlElement node = xmldoc.CreateElement("UserId");
                    node.InnerText = Convert.ToString(dr["UserId"]);
                    node1.AppendChild(node);
                    
                    XmlElement node60 = xmldoc.CreateElement("FirstName");
                    node60.InnerText = Convert.ToString(dr["FirstName"]);
                    node1.AppendChild(node60);

                    XmlElement node61 = xmldoc.CreateElement("LastName");
                    node61.InnerText = Convert.ToString(dr["LastName"]);
                    node1.AppendChild(node61);

                    XmlElement node2 = xmldoc.CreateElement("GenderId");
                    node2.InnerText = Convert.ToString(dr["GenderId"]);
                    node1.AppendChild(node2);

                    XmlElement node3 = xmldoc.CreateElement("Gender");
                    node3.InnerText = Convert.ToString(dr["Gender"]);
                    node1.AppendChild(node3);

                    XmlElement node5 = xmldoc.CreateElement("GroupId");
                    node5.InnerText = Convert.ToString(dr["GroupId"]);
                    node1.AppendChild(node5);

                    XmlElement node6 = xmldoc.CreateElement("GroupName");
                    node6.InnerText = Convert.ToString(dr["GroupName"]);
                    node1.AppendChild(node6);

                    XmlElement node8 = xmldoc.CreateElement("AdultStatus");
                    node8.InnerText = Convert.ToString(dr["AdultStatus"]);
                    node1.AppendChild(node8);
                    nCount = nCount + 1;
                }

                int nShowFlag = 0;
                // ShowFlag is 1 only when the rows written equal the total count. For example, 5
                // rows against a count of 5 gives ShowFlag 1 and RemainingCount 0, while 3 rows
                // against 5 gives ShowFlag 0 and RemainingCount 2.
                if (nCount == nCompCount)
                {
                    nShowFlag = 1;
                }
                int nRemainingCount = nCompCount - nCount;

                // The three count leaves are appended after all Guest elements, as siblings inside
                // the Guests root.
                XmlElement node18 = xmldoc.CreateElement("ShowFlag");

                node18.InnerText = nShowFlag.ToString();
                root1.AppendChild(node18);
                XmlElement node19 = xmldoc.CreateElement("CompCount");
                node19.InnerText = nCompCount.ToString();
                root1.AppendChild(node19);

                XmlElement node20 = xmldoc.CreateElement("RemainingCount");
                node20.InnerText = nRemainingCount.ToString();
                root1.AppendChild(node20);
                

                // Saving is the last step, so a failed query above never leaves a new file behind.
                xmldoc.Save(pFilepath);
                return true;
            }
            catch (Exception ex)
            {
                // Errors are recorded in the shared fields instead of being rethrown, so the false
                // return is the only signal to the caller.
                cErrorFlag = true;
                cErrorLog = "GetGuestCompanionsXML :" + ex.Message;
                return false;
            }
        }
    }
}
