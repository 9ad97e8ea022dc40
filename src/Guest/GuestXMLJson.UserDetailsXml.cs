/*
 * Builds XML files from the DataTables that ocGuest returns and saves each document to the path
 * the caller gives. Each public method follows the same sequence: fetch tables, treat a null table
 * as failure using ocGuest.ErrorLog as the exception message, build an XmlDocument with a UTF-8
 * declaration, save it, and return true. Any exception is caught in the same method. The catch
 * sets the shared cErrorFlag and cErrorLog fields, reports through objErr with the event id
 * appended, and returns false. Callers must therefore check the Boolean result and then read the
 * error fields; nothing is rethrown.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Web.Script.Serialization;

using Common;


namespace Guest
{
    public partial class GuestXMLJson
    {

        /// <summary>
        /// Writes a UserDetails root whose children appear in a fixed order: MenuDetail,
        /// DrinkDetail, OccList, Menus, Drinks and AdultStatus. All data is fetched and assembled
        /// in memory first, and Save is the final step. A failure part way through therefore writes
        /// no file in this call and only returns false.
        /// </summary>
        public Boolean GetUserMenuDrinkOccDetailsXML(int vUserId,int vEventId,string pfilepath)
        {
            try
            {
                ClearErrors();

                // Only a null table is treated as failure. An empty table is valid and produces an
                // empty MenuDetail element with no Menu children.
                DataTable dt = ocGuest.GetGuestOccMenuDrink(vUserId );
                if(dt== null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable dtG = ocGuest.GetGuestOccDrink(vUserId , vEventId );
                if (dtG== null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }




                // The declaration is appended before the root element so that it is the document's
                // first node. XmlDocument accepts only one root element, so everything after this
                // hangs off ele.
                XmlDocument doc = new XmlDocument();
                XmlDeclaration decNode = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(decNode);

                XmlElement ele = doc.CreateElement("UserDetails");
                doc.AppendChild(ele);


                XmlElement eleMenu = doc.CreateElement("MenuDetail");
                ele.AppendChild(eleMenu );

                XmlElement eleFMenu;
                XmlElement elem;
                XmlElement eMenuId;
                XmlElement eMenuType;

                // Convert.ToString turns a DBNull cell into an empty string, so null MenuId or
                // MenuType columns produce empty elements instead of exceptions.
                foreach (DataRow dr in dt.Rows)
                {
                    elem = doc.CreateElement("Menu");
                    eleMenu.AppendChild(elem);

                    eMenuId = doc.CreateElement("MenuId");
                    eMenuId.InnerText = Convert.ToString( dr["MenuId"]);
                    elem.AppendChild(eMenuId);

                    eMenuType = doc.CreateElement("MenuType");
                    eMenuType.InnerText = Convert.ToString( dr["MenuType"]);
                    elem.AppendChild(eMenuType);


                    
                }


                // eleFMenu holds the DrinkDetail section, built from the same pattern of rows as
                // MenuDetail but using the DrinkId and DrinkType columns of dtG.
                eleFMenu = doc.CreateElement("DrinkDetail");
                ele.AppendChild(eleFMenu);

                XmlElement elemDrink;
                XmlElement eDrinkId;
                XmlElement eDrinkType;

                foreach (DataRow dr in dtG.Rows)
                {
                    elemDrink = doc.CreateElement("Drink");
                    eleFMenu.AppendChild(elemDrink);

                    eDrinkId = doc.CreateElement("DrinkId");
                    eDrinkId.InnerText = Convert.ToString(dr["DrinkId"]);
                    elemDrink.AppendChild(eDrinkId);

                    eDrinkType = doc.CreateElement("DrinkType");
                    eDrinkType.InnerText = Convert.ToString(dr["DrinkType"]);
                    elemDrink.AppendChild(eDrinkType);



                }


                // dtN drives the OccList loop, giving one Occ element per row. dtNUser is only
                // searched by OccId to decide the flag values for that Occ.
                DataTable dtN = ocGuest.GetEventOcc(vEventId);
                if (dtN == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable dtNUser = ocGuest.GetUserAllOcc(vUserId, vEventId);

                if (dtNUser == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlElement eleOccList = doc.CreateElement("OccList");
                ele.AppendChild(eleOccList);
                XmlElement eleOcc;

                // Every Occ gets the same seven children in the same order: OccId, OccName,
                // NotInvite, Waiting, Attending, NotAttending and TableName. Across the four
                // branches below, exactly one of the four flag elements is "1" and the rest are
                // "0".
                foreach (DataRow dr  in dtN.Rows)
                {
                    eleOcc = doc.CreateElement("Occ");
                    eleOccList.AppendChild (eleOcc);



                    // Convert.ToInt32 throws on a DBNull or non-numeric OccId. That exception ends
                    // the whole method in the catch, so no partial file is saved.
                    int vOccId = Convert.ToInt32(dr["OccId"]);
                    String vOccName = Convert.ToString(dr["OccName"]);

                     // The id is embedded in a DataTable filter expression as a quoted literal.
                     // For example, vOccId 7 gives the filter OccId='7'. Select returns every
                     // matching row, possibly none.
                     DataRow[] aaary = dtNUser.Select("OccId='" + vOccId + "'");

                     // No row for this occasion in dtNUser yields NotInvite=1 and an empty
                     // TableName.
                     if (aaary.Length == 0)
                     {

                         XmlElement eOccId = doc.CreateElement("OccId");
                         eOccId.InnerText =Convert.ToString( vOccId );
                         eleOcc.AppendChild(eOccId);

                         XmlElement eOccName = doc.CreateElement("OccName");
                         eOccName.InnerText =  Convert.ToString(vOccName);
                         eleOcc.AppendChild(eOccName);


                         XmlElement eNotInvite = doc.CreateElement("NotInvite");
                         eNotInvite.InnerText = "1";
                         eleOcc.AppendChild(eNotInvite);

                         XmlElement eWaiting = doc.CreateElement("Waiting");
                         eWaiting.InnerText = "0";
                         eleOcc.AppendChild(eWaiting);

                         XmlElement eAttending = doc.CreateElement("Attending");
                         eAttending.InnerText = "0";
                         eleOcc.AppendChild(eAttending);

                         XmlElement eNotAttending = doc.CreateElement("NotAttending");
                         eNotAttending.InnerText = "0";
                         eleOcc.AppendChild(eNotAttending);

                         XmlElement eTableName = doc.CreateElement("TableName");
                         eTableName.InnerText = "";
                         eleOcc.AppendChild(eTableName);

                     }
                     else
                     {
                         // When several rows match, the loop keeps only the last row's
                         // GuestStatus, so the outcome depends on dtNUser's row order. For
                         // example, matched statuses 1 then 2 leave vGuestStatus 2, which takes
                         // the NotAttending branch.
                         int vGuestStatus = 0;
                         foreach (DataRow dru in aaary)
                         {
                             vGuestStatus = Convert.ToInt32(dru["GuestStatus"]);
                         }

                         // The status mapping is: 0 sets Waiting, 1 sets Attending, and any other
                         // value (for example 2 or -1) falls to the final else and sets
                         // NotAttending.
                         if (vGuestStatus == 0)
                         {
                             XmlElement eOccId = doc.CreateElement("OccId");
                             eOccId.InnerText = Convert.ToString(vOccId);
                             eleOcc.AppendChild(eOccId);

                             XmlElement eOccName = doc.CreateElement("OccName");
                             eOccName.InnerText = Convert.ToString(vOccName);
                             eleOcc.AppendChild(eOccName);


                             XmlElement eNotInvite = doc.CreateElement("NotInvite");
                             eNotInvite.InnerText = "0";
                             eleOcc.AppendChild(eNotInvite);

                             XmlElement eWaiting = doc.CreateElement("Waiting");
                             eWaiting.InnerText = "1";
                             eleOcc.AppendChild(eWaiting);

                             XmlElement eAttending = doc.CreateElement("Attending");
                             eAttending.InnerText = "0";
                             eleOcc.AppendChild(eAttending);

                             XmlElement eNotAttending = doc.CreateElement("NotAttending");
                             eNotAttending.InnerText = "0";
                             eleOcc.AppendChild(eNotAttending);
                             

                             XmlElement eTableName = doc.CreateElement("TableName");
                             eTableName.InnerText ="";
                             eleOcc.AppendChild(eTableName);

                         }
                         else if (vGuestStatus == 1)
                         {
                             XmlElement eOccId = doc.CreateElement("OccId");
                             eOccId.InnerText = Convert.ToString(vOccId);
                             eleOcc.AppendChild(eOccId);

                             XmlElement eOccName = doc.CreateElement("OccName");
                             eOccName.InnerText = Convert.ToString(vOccName);
                             eleOcc.AppendChild(eOccName);



                             XmlElement eNotInvite = doc.CreateElement("NotInvite");
                             eNotInvite.InnerText = "0";
                             eleOcc.AppendChild(eNotInvite);

                             XmlElement eWaiting = doc.CreateElement("Waiting");
                             eWaiting.InnerText = "0";
                             eleOcc.AppendChild(eWaiting);

                             XmlElement eAttending = doc.CreateElement("Attending");
                             eAttending.InnerText = "1";
                             eleOcc.AppendChild(eAttending);

                             XmlElement eNotAttending = doc.CreateElement("NotAttending");
                             eNotAttending.InnerText = "0";
                             eleOcc.AppendChild(eNotAttending);

                             // Only the status-1 branch makes this extra call, once per such
                             // occasion. A null result aborts the entire document, not just this
                             // Occ.
                             DataTable dtNu = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);

                             if (dtNu == null)
                             {
                                 throw new Exception(ocGuest.ErrorLog);
                             }

                             // The last row of dtNu supplies the table name. An empty dtNu leaves
                             // vTableName as string.Empty, so TableName is written empty, just as
                             // in the other branches.
                             int vTableId = 0;
                             string vTableName = string.Empty;
                             foreach (DataRow drt in dtNu.Rows)
                             {
                                 vTableId = Convert.ToInt32(drt["TableId"]);
                                 vTableName = Convert.ToString(drt["TableName"]);
                             }

                             XmlElement eTableName = doc.CreateElement("TableName");
                             eTableName.InnerText = Convert.ToString(vTableName);
                             eleOcc.AppendChild(eTableName);

                         }
                         else
                         {
                             XmlElement eOccId = doc.CreateElement("OccId");
                             eOccId.InnerText = Convert.ToString(vOccId);
                             eleOcc.AppendChild(eOccId);

                             XmlElement eOccName = doc.CreateElement("OccName");
                             eOccName.InnerText = Convert.ToString(vOccName);
                             eleOcc.AppendChild(eOccName);

                            XmlElement eNotInvite = doc.CreateElement("NotInvite");
                            eNotInvite.InnerText = "0";
                            eleOcc.AppendChild(eNotInvite);

                            XmlElement eWaiting = doc.CreateElement("Waiting");
                            eWaiting.InnerText = "0";
                            eleOcc.AppendChild(eWaiting);

                            XmlElement eAttending = doc.CreateElement("Attending");
                            eAttending.InnerText = "0";
                            eleOcc.AppendChild(eAttending);

                            XmlElement eNotAttending = doc.CreateElement("NotAttending");
                            eNotAttending.InnerText = "1";
                            eleOcc.AppendChild(eNotAttending);



                         XmlElement eTableName = doc.CreateElement("TableName");
                         eTableName.InnerText = "";
                         eleOcc.AppendChild(eTableName);

                         }

                     }

                }

                // Menus lists every row of the master table regardless of the user's rows. Its
                // child is also named Menu, like the children of MenuDetail, but it carries
                // MenuName instead of MenuType. Readers must tell the two apart by parent element.
                DataTable dtMMaster = ocGuest.GetMenuMaster();
                if (dtMMaster == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                 XmlElement eleMenus = doc.CreateElement("Menus");
                 ele.AppendChild(eleMenus);

                 XmlElement elemM;
                 foreach (DataRow dr in dtMMaster.Rows)
                 {
                     elemM = doc.CreateElement("Menu");
                     eleMenus.AppendChild(elemM);

                     XmlElement eOccId = doc.CreateElement("MenuId");
                     eOccId.InnerText = Convert.ToString(dr["MenuId"]);
                     elemM.AppendChild(eOccId);

                     XmlElement eOccName = doc.CreateElement("MenuName");
                     eOccName.InnerText = Convert.ToString(dr["MenuName"]);
                     elemM.AppendChild(eOccName);
                 }

                 // Drinks is built from the master table the same way Menus is, and it is appended
                 // after Menus to keep the child order of UserDetails fixed.
                 DataTable dtDMaster = ocGuest.GetDrinkMaster();
                 if (dtDMaster == null)
                 {
                     throw new Exception(ocGuest.ErrorLog);
                 }

                 XmlElement eleDrinks = doc.CreateElement("Drinks");
                 ele.AppendChild(eleDrinks);

                 XmlElement elemD;
                 foreach (DataRow dr in dtDMaster.Rows)
                 {
                     elemD = doc.CreateElement("Drink");
                     eleDrinks.AppendChild(elemD);

                     // This reuses the eDrinkId and eDrinkType variables from the DrinkDetail
                     // loop. The elements made earlier are already attached to their parents, so
                     // reassigning the variables leaves them unchanged.
                     eDrinkId = doc.CreateElement("DrinkId");
                     eDrinkId.InnerText = Convert.ToString(dr["DrinkId"]);
                     elemD.AppendChild(eDrinkId);

                     eDrinkType = doc.CreateElement("DrinkType");
                     eDrinkType.InnerText = Convert.ToString(dr["DrinkType"]);
                     elemD.AppendChild(eDrinkType);
                 }


                
                

                // A return of 0 is ambiguous, since it may be a real status or a failure.
                // ErrorFlag is therefore consulted only in that case. Nonzero values are written
                // directly without looking at the flag.
                int vAdultStatus = ocGuest.GetUserAdultStatus_New(vUserId, vEventId);
                if (vAdultStatus == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }


                XmlElement eAdultStatus = doc.CreateElement("AdultStatus");
                eAdultStatus.InnerText = Convert.ToString(vAdultStatus);
                ele.AppendChild(eAdultStatus);




                

                // Save can also throw, for example on an invalid or inaccessible path. That
                // exception is handled by the same catch and the method returns false.
                doc.Save(pfilepath);

                return true;

            }
            catch (Exception e)
            {
                // The catch records the method name plus the exception message in cErrorLog and
                // passes that text, with the event id appended, to objErr along with the "Wedding"
                // argument. No exception escapes to the caller.
                cErrorFlag = true;
                cErrorLog = "GetUserMenuDrinkOccDetailsXML :" + e.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :"+ vEventId,"Wedding");
                return false;
            }

        }


        /// <summary>
        /// Writes a GroupAccess root containing one Group element per row of the event's group
        /// table. Each Group carries GroupId, GroupName, AllowAccess and AllowCount, merged from
        /// the user's access rows matched by group id. It uses the same null-check, save and catch
        /// pattern as the other methods.
        /// </summary>
        public Boolean GetUserGroupAccessXML(int vUserId, int vEventId, string pFilepath)
        {

            try
            {
                ClearErrors();


                DataTable dtN = ocGuest.GetUserGroupAccessEvent(vUserId, vEventId);
                if (dtN == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Here the roles of the two tables are swapped relative to the previous method.
                // dtNUser drives the loop through its GGroupId and GGroupName columns, while dtN
                // is only searched through its GroupId column.
                DataTable dtNUser = ocGuest.GetEventGroupMaster(vEventId);

                if (dtNUser == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }


                XmlDocument doc = new XmlDocument();
                XmlDeclaration decNode = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(decNode);


                XmlElement eleOccList = doc.CreateElement("GroupAccess");
                doc.AppendChild(eleOccList);
                XmlElement eleOcc;

                // An empty dtNUser yields a GroupAccess element with no children, and the file is
                // still saved with a true result.
                foreach (DataRow dr in dtNUser.Rows)
                {
                    eleOcc = doc.CreateElement("Group");
                    eleOccList.AppendChild(eleOcc);



                    int vOccId = Convert.ToInt32(dr["GGroupId"]);
                    String vOccName = Convert.ToString(dr["GGroupName"]);

                    // As with occasions, the id goes into a quoted filter literal. For example,
                    // group 3 becomes GroupId='3'.
                    DataRow[] aaary = dtN.Select("GroupId='" + vOccId + "'");

                    // A group with no access row for this user gets AllowAccess and AllowCount
                    // both written as 0.
                    if (aaary.Length == 0)
                    {

                        XmlElement eOccId = doc.CreateElement("GroupId");
                        eOccId.InnerText = Convert.ToString(vOccId);
                        eleOcc.AppendChild(eOccId);

                        XmlElement eOccName = doc.CreateElement("GroupName");
                        eOccName.InnerText = Convert.ToString(vOccName);
                        eleOcc.AppendChild(eOccName);


                        XmlElement eNotInvite = doc.CreateElement("AllowAccess");
                        eNotInvite.InnerText = "0";
                        eleOcc.AppendChild(eNotInvite);

                        XmlElement eWaiting = doc.CreateElement("AllowCount");
                        eWaiting.InnerText = "0";
                        eleOcc.AppendChild(eWaiting);

                      
                    }
                    else
                    {
                        // With multiple matches the last row wins for both values. They come from
                        // the same row, so AllowAccess and AllowCount always stay paired. Both are
                        // written exactly as converted, so AllowAccess is not restricted to 0 or
                        // 1.
                        int vNotViewed=0;
                        int vAllowedCount=0;
                        foreach (DataRow drn in aaary)
                        {

                         // Convert.ToInt32 throws on DBNull in either column, which fails the
                         // whole method rather than defaulting to 0.
                         vNotViewed = Convert.ToInt32(drn["AllowAccess"]);
                         vAllowedCount=Convert.ToInt32(drn["AllowedCount"]);

                        }

                        XmlElement eOccId = doc.CreateElement("GroupId");
                        eOccId.InnerText = Convert.ToString(vOccId);
                        eleOcc.AppendChild(eOccId);

                        XmlElement eOccName = doc.CreateElement("GroupName");
                        // vOccName is already a string from Convert.ToString, so assigning it
                        // directly produces the same text as the no-match branch.
                        eOccName.InnerText = vOccName;
                        eleOcc.AppendChild(eOccName);

                     

                        XmlElement eNotInvite = doc.CreateElement("AllowAccess");
                        eNotInvite.InnerText = Convert.ToString(vNotViewed);
                        eleOcc.AppendChild(eNotInvite);

                        XmlElement eWaiting = doc.CreateElement("AllowCount");
                        eWaiting.InnerText = Convert.ToString(vAllowedCount );
                        eleOcc.AppendChild(eWaiting);

                     

                    }
                }








                doc.Save(pFilepath);

                return true;


            }


            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserGroupAccessXML :" + e.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return false;
            }


        }


        /// <summary>
        /// Writes a Guests root containing one Guest element per companion row, followed by a
        /// ShowFlag element. ShowFlag reports whether the number of rows returned equals the count
        /// that ocGuest reports separately.
        /// </summary>
        public Boolean GetGuestCompanionsXML(int vGuestId, int vEventId, string pFilepath)
        {
            try
            {
                ClearErrors ();
                
                
                // The third argument is passed as the literal 0. Only a null table is treated as
                // failure; zero rows is valid.
                DataTable dt = ocGuest.GetGuestCompanions(vGuestId, vEventId,0);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }


                // As with the adult status, 0 may mean either a true count of zero or a failure.
                // ErrorFlag decides between them only when the result is 0.
                int vCompCount = ocGuest.GetGuestCompCount(vGuestId, vEventId);

                if (vCompCount == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
               

                // vCount is incremented once per row in the loop, so it ends equal to
                // dt.Rows.Count.
                int vCount = 0;
                XmlDocument doc = new XmlDocument();
                XmlDeclaration decNode = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(decNode);

                
                
                XmlElement ele = doc.CreateElement("Guests");
                doc.AppendChild(ele);

                
                XmlElement elem;


                // Each Guest has eight children in a fixed order. DBNull cells become empty text
                // through Convert.ToString, so no column here can make the loop throw on a null
                // value.
                foreach (DataRow  dr in dt.Rows)
                {
                    elem = doc.CreateElement("Guest");
                    ele.AppendChild(elem);

                    XmlElement eUserId = doc.CreateElement("UserId");
                    eUserId.InnerText = Convert.ToString(dr["UserId"]);
                    elem.AppendChild(eUserId);

                    XmlElement eFirstName = doc.CreateElement("FirstName");
                    eFirstName.InnerText = Convert.ToString(dr["FirstName"]);
                    elem.AppendChild(eFirstName);

                    XmlElement eLastName = doc.CreateElement("LastName");
                    eLastName.InnerText = Convert.ToString(dr["LastName"]);
                    elem.AppendChild(eLastName);

                    XmlElement eGenderId = doc.CreateElement("GenderId");
                    eGenderId.InnerText = Convert.ToString(dr["GenderId"]);
                    elem.AppendChild(eGenderId);

                    XmlElement eGender = doc.CreateElement("Gender");
                    eGender.InnerText = Convert.ToString(dr["Gender"]);
                    elem.AppendChild(eGender);

                    XmlElement eGroupId = doc.CreateElement("GroupId");
                    eGroupId.InnerText = Convert.ToString(dr["GroupId"]);
                    elem.AppendChild(eGroupId);

                    XmlElement eGroupName = doc.CreateElement("GroupName");
                    eGroupName.InnerText = Convert.ToString(dr["GroupName"]);
                    elem.AppendChild(eGroupName);

                    XmlElement eAdultStatus = doc.CreateElement("AdultStatus");
                    eAdultStatus.InnerText = Convert.ToString(dr["AdultStatus"]);
                    elem.AppendChild(eAdultStatus);


                    vCount = vCount + 1;
                }

                int vFlag =0;

                // ShowFlag is 1 only when the counts match exactly. For example, 3 rows against a
                // count of 3 gives 1, and 2 rows against 3 gives 0. Zero rows against a count of 0
                // also gives 1.
                if (vCount == vCompCount)
                {
                    vFlag = 1;
                }

                // ShowFlag is appended after the loop, so it is always the last child of Guests
                // and follows every Guest element.
                XmlElement eShowFlag = doc.CreateElement("ShowFlag");
                eShowFlag.InnerText = vFlag.ToString();
                ele.AppendChild(eShowFlag);


                // Save runs only after both fetches succeed and all elements are built. Any
                // earlier exception leaves no file from this call.
                doc.Save(pFilepath);



                return true;

            }

            catch (Exception e)
            {
                // The error text carries this method's name as a prefix, so log entries from the
                // three methods can be told apart when they share the same event id.
                cErrorFlag = true;
                cErrorLog = "GetGuestCompanionsXML :" + e.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return false;
            }

        }

    }
}
