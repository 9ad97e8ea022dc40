/*
 * Gathers a guest's occasion data for an event from tables that ocGuest returns, and turns it into
 * a JSON string or an XML file. Each public method first calls ClearErrors, fetches a top-level
 * table, then for each row runs more ocGuest lookups (menus, drinks, dress codes, seating,
 * companions) and nests the results under fixed key or element names. Any lookup that returns null
 * becomes an exception carrying ocGuest.ErrorLog. The catch blocks share one pattern: they set
 * cErrorFlag and a prefixed cErrorLog and pass the message to objErr. The JSON methods hand a
 * dictionary tree to giveJson; the XML method saves an XmlDocument to a caller-given path.
 */
namespace Guest
{
    using ErrorHandler;
    using Common;
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Xml;
    using Event;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web.Configuration;
    using System.Web.UI;
    using Jayrock.Json;

    public partial class GuestXMLJson
    {
        /// <summary>
        /// Returns the notification settings for the user's guest record in an event as JSON shaped
        /// {"Notification": [ {UserId, NotiTypeId, NotiTypeName, NotiStatus}, ... ]}, with every
        /// value as a string. It returns string.Empty on any failure, so callers must check the
        /// error flag to tell a failure from a real result.
        /// </summary>
        public string GetUserNotificationJson(int vUserId, int vEventId)
        {
            try
            {
                // Resets the shared error state first, so cErrorFlag and cErrorLog after the call
                // describe only this call.
                ClearErrors();

                // Resolves the user and event pair to the guest id that the notification query
                // needs.
                int vGuestId = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                // A zero id is treated as a failure only when ocGuest also raised its error flag.
                // A zero with no flag set falls through, and the notification query then runs with
                // guest id 0.
                if (vGuestId == 0)
                {
                    if (ocGuest.ErrorFlag) { throw new Exception(ocGuest.ErrorLog); }
                }

                DataTable dtGuestNotification = ocGuest.GetUserNotification(vGuestId);
                // A null table means the query failed. Throwing here sends control to the catch
                // with ocGuest's own error text as the message.
                if (dtGuestNotification == null) { throw new Exception(ocGuest.ErrorLog); }
                List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
                Dictionary<string, string> row;
                // Each DataRow becomes one flat string dictionary. Convert.ToString turns a DBNull
                // column into an empty string, so missing values appear as "" rather than null in
                // the JSON.
                foreach (DataRow dr in dtGuestNotification.Rows)
                {
                    row = new Dictionary<string, string>();
                    row.Add("UserId", Convert.ToString(dr["UserId"]));
                    row.Add("NotiTypeId", Convert.ToString(dr["NotiTypeId"]));
                    row.Add("NotiTypeName", Convert.ToString(dr["NotiTypeName"]));
                    row.Add("NotiStatus", Convert.ToString(dr["NotiStatus"]));

                    rows.Add(row);
                }
                // Wraps the list under a single "Notification" key, so the JSON top level is
                // always an object, even when the table has no rows and the list is empty.
                Dictionary<string, object> addGuest;
                addGuest = new Dictionary<string, object>();
                addGuest.Add("Notification", rows);

                return giveJson(addGuest);


            }
            catch (Exception ex)
            {
                // Records the failure in the shared error fields with the method name as prefix.
                // objErr receives the same text together with the "Wedding" argument.
                cErrorFlag = true;
                cErrorLog = "GetUserNotificationJson :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog,"Wedding");
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds JSON shaped {"GuestOcc": [ ... ]} with one entry per occasion row that
        /// GetGuestOccassion returns. Each entry holds flat occasion fields plus the lists
        /// GuestMenu, GuestDrink, Man and Woman, the TableId and TableName strings, and a
        /// Companions list whose items carry their own CompGuestMenu and CompGuestDrink. On failure
        /// it returns the error text, not an empty string.
        /// </summary>
        public string GetGuestAllOccDetails(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
               
                // The top-level query takes both ids. Every nested lookup below runs once per
                // returned row, so the number of database calls grows with occasions and
                // companions. Example: 2 occasions with 3 companions each take 1 + 2 × (6 + 3 × 2)
                // = 25 calls.
                DataTable dt = ocGuest.GetGuestOccassion(vUserId, vEventId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // The rows are typed as object dictionaries because an occasion entry mixes plain
                // strings with nested lists of dictionaries.
                List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
                Dictionary<string, object> row;

                Dictionary<string, object> addGuest1;

                foreach (DataRow dr in dt.Rows)
                {
                    row = new Dictionary<string, object>();

                    row.Add("UserId", Convert.ToString(dr["UserId"]));
                    row.Add("OccId", Convert.ToString(dr["OccId"]));
                    // The occasion id is also kept as an int because it keys the image path and
                    // the per-occasion lookups below. A DBNull or non-numeric OccId makes
                    // Convert.ToInt32 throw, which aborts the whole result through the catch.
                    int vOccId = Convert.ToInt32(dr["OccId"]);
                    row.Add("OccName", Convert.ToString(dr["OccName"]));
                    row.Add("OccDate", Convert.ToString(dr["OccDate"]));
                    row.Add("OccTime", Convert.ToString(dr["OccTime"]));
                    row.Add("VenueId", Convert.ToString(dr["VenueId"]));
                    row.Add("VenueName", Convert.ToString(dr["VenueName"]));

                    string eventImageName = Convert.ToString(dr["EventImage"]);
                    string URL1 = string.Empty;

                    // The image URL is built only when an image name exists; otherwise ImageURL
                    // stays "". Example: a base URL "B", occasion 7 and image "a.jpg" give "B" +
                    // "Eventimage//7//a.jpg". The separators are the literal double slashes in the
                    // code.
                    if (eventImageName != "")
                    {
                        string imageFolderURL = ocComm.GetURL() + "Eventimage//" + vOccId;
                        URL1 = imageFolderURL + "//" + eventImageName;
                    }

                    row.Add("ImageURL", Convert.ToString(URL1));

                    // This lookup takes only the user id, not the occasion, so the same query runs
                    // again for every occasion row. The OccId written into each menu entry comes
                    // from the current occasion (vOccId), not from the returned row.
                    DataTable dtgm = ocGuest.GetGuestOccMenuDrink(vUserId);
                    if (dtgm == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    List<Dictionary<string, string>> gm = new List<Dictionary<string, string>>();
                    Dictionary<string, string> gmrow;

                    foreach (DataRow drgm in dtgm.Rows)
                    {
                        gmrow= new Dictionary<string, string>();
                        gmrow.Add("GuestOccId", Convert.ToString(drgm["GuestOccId"]));
                        gmrow.Add("GuestId", Convert.ToString(drgm["GuestId"]));
                        gmrow.Add("OccId", Convert.ToString(vOccId));
                        gmrow.Add("MenuId", Convert.ToString(drgm["MenuId"]));
                        gmrow.Add("MenuType", Convert.ToString(drgm["MenuType"]));
                        gm.Add(gmrow);


                    }
                    row.Add("GuestMenu", gm);


                    // Drinks are fetched per user and per occasion. As with menus, each entry's
                    // OccId is taken from vOccId.
                    DataTable dtgd = ocGuest.GetGuestOccDrink(vUserId, vOccId);
                    if (dtgd == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    List<Dictionary<string, string>> gd = new List<Dictionary<string, string>>();
                    Dictionary<string, string> gdrow;

                    foreach (DataRow drgm in dtgd.Rows)
                    {
                        gdrow = new Dictionary<string, string>();
                        gdrow.Add("GuestOccId", Convert.ToString(drgm["GuestOccId"]));
                        gdrow.Add("GuestId", Convert.ToString(drgm["GuestId"]));
                        gdrow.Add("OccId", Convert.ToString(vOccId));
                        gdrow.Add("DrinkId", Convert.ToString(drgm["DrinkId"]));
                        gdrow.Add("DrinkType", Convert.ToString(drgm["DrinkType"]));
                        gd.Add(gdrow);


                    }
                    row.Add("GuestDrink", gd);


                    // Both dress-code tables are fetched and checked for null before either list
                    // is built, so a failure in the second one discards the whole response, not
                    // just the "Woman" list.
                    DataTable dtdressman = ocGuest.GetOccDressCodeMan(vOccId);
                    if (dtdressman == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    DataTable dtdresswoman = ocGuest.GetOccDressCodeWoman(vOccId);
                    if (dtdresswoman == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    List<Dictionary<string, string>> lds = new List<Dictionary<string, string>>();
                    Dictionary<string, string> lds1;

                    // Each dress-code row keeps its own OccId column, unlike the menu and drink
                    // entries, which use vOccId.
                    foreach (DataRow drgm in dtdressman.Rows)
                    {
                        lds1 = new Dictionary<string, string>();
                        lds1.Add("OccDressId", Convert.ToString(drgm["OccDressId"]));
                        lds1.Add("OccId", Convert.ToString(drgm["OccId"]));
                        lds1.Add("DressCodeId", Convert.ToString(drgm["DressCodeId"]));
                        lds1.Add("DressCode", Convert.ToString(drgm["DressCode"]));

                        lds.Add(lds1);


                    }

                    List<Dictionary<string, string>> lds2 = new List<Dictionary<string, string>>();
                    Dictionary<string, string> lds21;

                    foreach (DataRow drgm in dtdresswoman.Rows)
                    {
                        lds21 = new Dictionary<string, string>();
                        lds21.Add("OccDressId", Convert.ToString(drgm["OccDressId"]));
                        lds21.Add("OccId", Convert.ToString(drgm["OccId"]));
                        lds21.Add("DressCodeId", Convert.ToString(drgm["DressCodeId"]));
                        lds21.Add("DressCode", Convert.ToString(drgm["DressCode"]));

                        lds2.Add(lds21);


                    }

                    // Men's and women's dress codes go under the separate keys "Man" and "Woman",
                    // one list each and possibly empty.
                    row.Add("Man", lds);
                    row.Add("Woman", lds2);


                    DataTable dt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                    if (dt1 == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // With no seating row the keys still exist with "" values, so every occasion
                    // entry has TableId and TableName.
                    if (dt1.Rows.Count == 0)
                    {
                        row.Add("TableId", "");
                        row.Add("TableName", "");
                    }
                    else
                    {
                        // Keys are added directly to the row dictionary. One seating row sets them
                        // once, but a second row would make Dictionary.Add throw ArgumentException
                        // for the repeated key, sending control to the catch.
                        foreach (DataRow dr1 in dt1.Rows)
                        {
                            row.Add("TableId", Convert.ToString(dr1["TableId"]));
                            row.Add("TableName", Convert.ToString(dr1["TableName"]));
                        }
                    }

                    // Companions are fetched per user, event and occasion. Each companion row
                    // becomes an object dictionary so that it can hold its own menu and drink
                    // lists.
                    DataTable dtcomp = ocGuest.GetGuestCompanionsOccWise(vUserId, vEventId, vOccId);
                    if (dtcomp == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    List<Dictionary<string, object>> lComp = new List<Dictionary<string, object>>();
                    Dictionary<string, object> lComp1;

                    foreach (DataRow dr1 in dtcomp.Rows)
                    {
                        lComp1 = new Dictionary<string, object>();

                        lComp1.Add("UserId", Convert.ToString(dr1["UserId"]));
                        // The companion's own user id keys the companion's menu and drink lookups.
                        // A DBNull here throws InvalidCastException and aborts the whole result.
                        int vUserId1 = Convert.ToInt32(dr1["UserId"]);
                        lComp1.Add("FirstName", Convert.ToString(dr1["FirstName"]));
                        lComp1.Add("LastName", Convert.ToString(dr1["LastName"]));
                        lComp1.Add("GenderId", Convert.ToString(dr1["GenderId"]));
                        lComp1.Add("Gender", Convert.ToString(dr1["Gender"]));
                        lComp1.Add("GroupId", Convert.ToString(dr1["GroupId"]));

                        lComp1.Add("GroupName", Convert.ToString(dr1["GroupName"]));
                        lComp1.Add("GuestStatus", Convert.ToString(dr1["GuestStatus"]));
                        lComp1.Add("AdultStatus", Convert.ToString(dr1["AdultStatus"]));
                        lComp1.Add("ChairNo", Convert.ToString(dr1["ChairNo"]));
                        lComp1.Add("TableName", Convert.ToString(dr1["TableName"]));
                        lComp1.Add("ChairId", Convert.ToString(dr1["ChairId"]));

                        // The companion's menu uses the same user-only query as the main guest,
                        // with OccId again filled from the current occasion.
                        DataTable dtgm1 = ocGuest.GetGuestOccMenuDrink(vUserId1);
                        if (dtgm1 == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        List<Dictionary<string, string>> gm1 = new List<Dictionary<string, string>>();
                        Dictionary<string, string> gmrow1;

                        foreach (DataRow drgm in dtgm1.Rows)
                        {
                            gmrow1 = new Dictionary<string, string>();
                            gmrow1.Add("GuestOccId", Convert.ToString(drgm["GuestOccId"]));
                            gmrow1.Add("GuestId", Convert.ToString(drgm["GuestId"]));
                            gmrow1.Add("OccId", Convert.ToString(vOccId));
                            gmrow1.Add("MenuId", Convert.ToString(drgm["MenuId"]));
                            gmrow1.Add("MenuType", Convert.ToString(drgm["MenuType"]));
                            gm1.Add(gmrow1);


                        }
                        lComp1.Add("CompGuestMenu", gm1);


                        // The companion's drinks are looked up for this occasion only, using the
                        // companion's id and vOccId.
                        DataTable dtgd1 = ocGuest.GetGuestOccDrink(vUserId1, vOccId);
                        if (dtgd1 == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        List<Dictionary<string, string>> gd1 = new List<Dictionary<string, string>>();
                        Dictionary<string, string> gdrow1;

                        foreach (DataRow drgm in dtgd1.Rows)
                        {
                            gdrow1 = new Dictionary<string, string>();
                            gdrow1.Add("GuestOccId", Convert.ToString(drgm["GuestOccId"]));
                            gdrow1.Add("GuestId", Convert.ToString(drgm["GuestId"]));
                            gdrow1.Add("OccId", Convert.ToString(vOccId));
                            gdrow1.Add("DrinkId", Convert.ToString(drgm["DrinkId"]));
                            gdrow1.Add("DrinkType", Convert.ToString(drgm["DrinkType"]));
                            gd1.Add(gdrow1);


                        }
                        lComp1.Add("CompGuestDrink", gd1);


                        // A companion is added only after both of its nested lookups succeed. Any
                        // null table above throws before the add runs.
                        lComp.Add(lComp1);
                    }

                    row.Add("Companions", lComp);

                    // An occasion entry is added only after all its nested lookups succeed. A
                    // failure in any of them skips the rest and returns the error text.
                    rows.Add(row);
                }


                // Wraps the occasion list under the single "GuestOcc" key before serialising,
                // giving a top-level object even when there are no occasions.
                addGuest1 = new Dictionary<string, object>();
                addGuest1.Add("GuestOcc", rows);

                return giveJson(addGuest1);
            }
            catch (Exception ex)
            {
                // Unlike the notification method, this catch returns cErrorLog, so callers receive
                // text starting with "GetGuestAllOccDetails :" in place of JSON. They must check
                // cErrorFlag or that prefix.
                cErrorFlag = true;
                cErrorLog = "GetGuestAllOccDetails :" + ex.Message;
                // The event id is added only to the logged message, not to the returned text.
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId,"Wedding");

                return cErrorLog;
            }
        }

        /// <summary>
        /// Writes one occasion's guest details as an XML file at vFilePath and returns true. On any
        /// failure it returns false with the message in cErrorLog. The element layout mirrors the
        /// JSON from GetGuestAllOccDetails, but it adds OccMenu and OccDrink flag elements and
        /// names each list item element (MenuDetails, DrinkDetails, ManDetails, WomanDetails,
        /// CompanionDetails, CMenuDetails, CDrinkDetails).
        /// </summary>
        public bool GetGuestOccAllDetailsXML(int vUserId, int vEventId, int vOccId, string vFilePath)
        {
            try
            {
                ClearErrors();

                // The occasion comes from the vOccId parameter. Every nested lookup below uses
                // that parameter too, so each Guest element gets the same menus, drinks, dress
                // codes, seating and companions.
                DataTable dt = ocGuest.GetOccAllDetails(vOccId, vEventId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // The declaration gives version 1.0 and utf-8 with no standalone attribute. It
                // must be appended before the root element so it stays the document's first node.
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);

                // "GuestOcc" is the single document element, and each occasion row adds a "Guest"
                // child under it.
                XmlElement rootarr = xmlDoc.CreateElement("GuestOcc");
                xmlDoc.AppendChild(rootarr);

                foreach (DataRow dr in dt.Rows)
                {
                    XmlElement root = xmlDoc.CreateElement("Guest");
                    rootarr.AppendChild(root);

                    XmlElement UserId = xmlDoc.CreateElement("UserId");
                    // UserId is written from the parameter, not from the row.
                    UserId.InnerText = Convert.ToString(vUserId);
                    root.AppendChild(UserId);

                    XmlElement OccId = xmlDoc.CreateElement("OccId");
                    OccId.InnerText = Convert.ToString(dr["OccId"]);
                    root.AppendChild(OccId);

                    XmlElement OccName = xmlDoc.CreateElement("OccName");
                    // Setting InnerText stores the value as text, so markup characters in names
                    // are escaped in the saved file rather than parsed as XML.
                    OccName.InnerText = Convert.ToString(dr["OccName"]);
                    root.AppendChild(OccName);

                    XmlElement OccDate = xmlDoc.CreateElement("OccDate");
                    OccDate.InnerText = Convert.ToString(dr["OccDate"]);
                    root.AppendChild(OccDate);

                    XmlElement OccTime = xmlDoc.CreateElement("OccTime");
                    OccTime.InnerText = Convert.ToString(dr["OccTime"]);
                    root.AppendChild(OccTime);

                    XmlElement VenueId = xmlDoc.CreateElement("VenueId");
                    VenueId.InnerText = Convert.ToString(dr["VenueId"]);
                    root.AppendChild(VenueId);

                    XmlElement VenueName = xmlDoc.CreateElement("VenueName");
                    VenueName.InnerText = Convert.ToString(dr["VenueName"]);
                    root.AppendChild(VenueName);

                    string eventImageName = Convert.ToString(dr["EventImage"]);
                    string URL1 = string.Empty;

                    if (eventImageName != "")
                    {
                        // The image path is built from vOccId, the parameter, not the row's OccId.
                        // The format is the same double-slash one as in the JSON method.
                        string imageFolderURL = ocComm.GetURL() + "Eventimage//" + vOccId;
                        URL1 = imageFolderURL + "//" + eventImageName;
                    }

                    XmlElement ImageURL = xmlDoc.CreateElement("ImageURL");
                    ImageURL.InnerText = Convert.ToString(URL1);
                    root.AppendChild(ImageURL);

                    DataTable dtmenu = ocGuest.GetOccMenu(vOccId);
                    if (dtmenu == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    // OccMenu records only whether the occasion has any menu: "0" for no rows and
                    // "1" for one or more. The menu rows themselves are not written.
                    if (dtmenu.Rows.Count == 0)
                    {
                        XmlElement OccMenu = xmlDoc.CreateElement("OccMenu");
                        OccMenu.InnerText = Convert.ToString(0);
                        root.AppendChild(OccMenu);
                    }
                    else
                    {
                        XmlElement OccMenu = xmlDoc.CreateElement("OccMenu");
                        OccMenu.InnerText = Convert.ToString(1);
                        root.AppendChild(OccMenu);
                    }

                    DataTable dtdrink = ocGuest.GetOccDrink(vOccId);
                    if (dtdrink == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    // OccDrink follows the same 0 or 1 rule, based on whether the occasion's drink
                    // table has rows.
                    if (dtdrink.Rows.Count == 0)
                    {
                        XmlElement OccDrink = xmlDoc.CreateElement("OccDrink");
                        OccDrink.InnerText = Convert.ToString(0);
                        root.AppendChild(OccDrink);
                    }
                    else
                    {
                        XmlElement OccDrink = xmlDoc.CreateElement("OccDrink");
                        OccDrink.InnerText = Convert.ToString(1);
                        root.AppendChild(OccDrink);
                    }

                    // The guest's menu choices use the user-only query, and each MenuDetails gets
                    // its OccId from vOccId.
                    DataTable dtgm = ocGuest.GetGuestOccMenuDrink(vUserId);
                    if (dtgm == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    // The GuestMenu container is appended even when there are no rows, so readers
                    // always find the element, possibly empty.
                    XmlElement GuestMenu = xmlDoc.CreateElement("GuestMenu");
                    root.AppendChild(GuestMenu);

                    foreach (DataRow drgm in dtgm.Rows)
                    {
                        XmlElement MenuDetails = xmlDoc.CreateElement("MenuDetails");
                        GuestMenu.AppendChild(MenuDetails);

                        XmlElement GuestOccId = xmlDoc.CreateElement("GuestOccId");
                        GuestOccId.InnerText = Convert.ToString(drgm["GuestOccId"]);
                        MenuDetails.AppendChild(GuestOccId);

                        XmlElement GuestId = xmlDoc.CreateElement("GuestId");
                        GuestId.InnerText = Convert.ToString(drgm["GuestId"]);
                        MenuDetails.AppendChild(GuestId);

                        XmlElement OccId1 = xmlDoc.CreateElement("OccId");
                        OccId1.InnerText = Convert.ToString(vOccId);
                        MenuDetails.AppendChild(OccId1);

                        XmlElement MenuId = xmlDoc.CreateElement("MenuId");
                        MenuId.InnerText = Convert.ToString(drgm["MenuId"]);
                        MenuDetails.AppendChild(MenuId);

                        XmlElement MenuType = xmlDoc.CreateElement("MenuType");
                        MenuType.InnerText = Convert.ToString(drgm["MenuType"]);
                        MenuDetails.AppendChild(MenuType);
                    }

                    DataTable dtgd = ocGuest.GetGuestOccDrink(vUserId, vOccId);
                    if (dtgd == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    // GuestDrink is always present as well, holding one DrinkDetails per drink row
                    // for this user and occasion.
                    XmlElement GuestDrink = xmlDoc.CreateElement("GuestDrink");
                    root.AppendChild(GuestDrink);

                    foreach (DataRow drgd in dtgd.Rows)
                    {
                        XmlElement DrinkDetails = xmlDoc.CreateElement("DrinkDetails");
                        GuestDrink.AppendChild(DrinkDetails);

                        XmlElement GuestOccId = xmlDoc.CreateElement("GuestOccId");
                        GuestOccId.InnerText = Convert.ToString(drgd["GuestOccId"]);
                        DrinkDetails.AppendChild(GuestOccId);

                        XmlElement GuestId = xmlDoc.CreateElement("GuestId");
                        GuestId.InnerText = Convert.ToString(drgd["GuestId"]);
                        DrinkDetails.AppendChild(GuestId);

                        XmlElement OccId1 = xmlDoc.CreateElement("OccId");
                        OccId1.InnerText = Convert.ToString(vOccId);
                        DrinkDetails.AppendChild(OccId1);

                        XmlElement DrinkId = xmlDoc.CreateElement("DrinkId");
                        DrinkId.InnerText = Convert.ToString(drgd["DrinkId"]);
                        DrinkDetails.AppendChild(DrinkId);

                        XmlElement DrinkType = xmlDoc.CreateElement("DrinkType");
                        DrinkType.InnerText = Convert.ToString(drgd["DrinkType"]);
                        DrinkDetails.AppendChild(DrinkType);
                    }

                    // Both dress-code tables are fetched and checked for null before any Man or
                    // Woman element is built.
                    DataTable dtdressman = ocGuest.GetOccDressCodeMan(vOccId);
                    if (dtdressman == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    DataTable dtdresswoman = ocGuest.GetOccDressCodeWoman(vOccId);
                    if (dtdresswoman == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    // Man and Woman are always appended, one ManDetails or WomanDetails child per
                    // dress-code row. Each child keeps the OccId column from its row.
                    XmlElement Man = xmlDoc.CreateElement("Man");
                    root.AppendChild(Man);

                    foreach (DataRow drdm in dtdressman.Rows)
                    {
                        XmlElement ManDetails = xmlDoc.CreateElement("ManDetails");
                        Man.AppendChild(ManDetails);

                        XmlElement OccDressId = xmlDoc.CreateElement("OccDressId");
                        OccDressId.InnerText = Convert.ToString(drdm["OccDressId"]);
                        ManDetails.AppendChild(OccDressId);

                        XmlElement OccId1 = xmlDoc.CreateElement("OccId");
                        OccId1.InnerText = Convert.ToString(drdm["OccId"]);
                        ManDetails.AppendChild(OccId1);

                        XmlElement DressCodeId = xmlDoc.CreateElement("DressCodeId");
                        DressCodeId.InnerText = Convert.ToString(drdm["DressCodeId"]);
                        ManDetails.AppendChild(DressCodeId);

                        XmlElement DressCode = xmlDoc.CreateElement("DressCode");
                        DressCode.InnerText = Convert.ToString(drdm["DressCode"]);
                        ManDetails.AppendChild(DressCode);
                    }

                    XmlElement Woman = xmlDoc.CreateElement("Woman");
                    root.AppendChild(Woman);


                    foreach (DataRow drdw in dtdresswoman.Rows)
                    {
                        XmlElement WomanDetails = xmlDoc.CreateElement("WomanDetails");
                        Woman.AppendChild(WomanDetails);

                        XmlElement OccDressId = xmlDoc.CreateElement("OccDressId");
                        OccDressId.InnerText = Convert.ToString(drdw["OccDressId"]);
                        WomanDetails.AppendChild(OccDressId);

                        XmlElement OccId1 = xmlDoc.CreateElement("OccId");
                        OccId1.InnerText = Convert.ToString(drdw["OccId"]);
                        WomanDetails.AppendChild(OccId1);

                        XmlElement DressCodeId = xmlDoc.CreateElement("DressCodeId");
                        DressCodeId.InnerText = Convert.ToString(drdw["DressCodeId"]);
                        WomanDetails.AppendChild(DressCodeId);

                        XmlElement DressCode = xmlDoc.CreateElement("DressCode");
                        DressCode.InnerText = Convert.ToString(drdw["DressCode"]);
                        WomanDetails.AppendChild(DressCode);
                    }


                    DataTable dt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                    if (dt1 == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // With no seating row, TableId and TableName are written as empty elements, so
                    // the element pair is always present.
                    if (dt1.Rows.Count == 0)
                    {
                        XmlElement TableId = xmlDoc.CreateElement("TableId");
                        TableId.InnerText = "";
                        root.AppendChild(TableId);

                        XmlElement TableName = xmlDoc.CreateElement("TableName");
                        TableName.InnerText = "";
                        root.AppendChild(TableName);
                    }
                    else
                    {
                        // Unlike the JSON dictionary, XML accepts repeated names, so several
                        // seating rows produce several TableId and TableName pairs under the same
                        // Guest element instead of an error.
                        foreach (DataRow dr1 in dt1.Rows)
                        {
                            XmlElement TableId = xmlDoc.CreateElement("TableId");
                            TableId.InnerText = Convert.ToString(dr1["TableId"]);
                            root.AppendChild(TableId);

                            XmlElement TableName = xmlDoc.CreateElement("TableName");
                            TableName.InnerText = Convert.ToString(dr1["TableName"]);
                            root.AppendChild(TableName);
                        }
                    }

                    DataTable dtcomp = ocGuest.GetGuestCompanionsOccWise(vUserId, vEventId, vOccId);
                    if (dtcomp == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    XmlElement Companions = xmlDoc.CreateElement("Companions");
                    root.AppendChild(Companions);

                    // One CompanionDetails per companion row, each holding the companion's fields
                    // plus its own CompGuestMenu and CompGuestDrink containers.
                    foreach (DataRow dr1 in dtcomp.Rows)
                    {
                        XmlElement CompanionDetails = xmlDoc.CreateElement("CompanionDetails");
                        Companions.AppendChild(CompanionDetails);

                        XmlElement UserId1 = xmlDoc.CreateElement("UserId");
                        UserId1.InnerText = Convert.ToString(dr1["UserId"]);
                        CompanionDetails.AppendChild(UserId1);
                        // The companion's id is parsed to an int for its nested lookups. A DBNull
                        // throws InvalidCastException, which ends the method with false before the
                        // file is saved.
                        int vUserId1 = Convert.ToInt32(dr1["UserId"]);

                        XmlElement FirstName = xmlDoc.CreateElement("FirstName");
                        FirstName.InnerText = Convert.ToString(dr1["FirstName"]);
                        CompanionDetails.AppendChild(FirstName);

                        XmlElement LastName = xmlDoc.CreateElement("LastName");
                        LastName.InnerText = Convert.ToString(dr1["LastName"]);
                        CompanionDetails.AppendChild(LastName);

                        XmlElement GenderId = xmlDoc.CreateElement("GenderId");
                        GenderId.InnerText = Convert.ToString(dr1["GenderId"]);
                        CompanionDetails.AppendChild(GenderId);

                        XmlElement Gender = xmlDoc.CreateElement("Gender");
                        Gender.InnerText = Convert.ToString(dr1["Gender"]);
                        CompanionDetails.AppendChild(Gender);

                        XmlElement GroupId = xmlDoc.CreateElement("GroupId");
                        GroupId.InnerText = Convert.ToString(dr1["GroupId"]);
                        CompanionDetails.AppendChild(GroupId);

                        XmlElement GroupName = xmlDoc.CreateElement("GroupName");
                        GroupName.InnerText = Convert.ToString(dr1["GroupName"]);
                        CompanionDetails.AppendChild(GroupName);


                        XmlElement GuestStatus = xmlDoc.CreateElement("GuestStatus");
                        GuestStatus.InnerText = Convert.ToString(dr1["GuestStatus"]);
                        CompanionDetails.AppendChild(GuestStatus);

                        XmlElement AdultStatus = xmlDoc.CreateElement("AdultStatus");
                        AdultStatus.InnerText = Convert.ToString(dr1["AdultStatus"]);
                        CompanionDetails.AppendChild(AdultStatus);

                        XmlElement ChairNo = xmlDoc.CreateElement("ChairNo");
                        ChairNo.InnerText = Convert.ToString(dr1["ChairNo"]);
                        CompanionDetails.AppendChild(ChairNo);

                        XmlElement TableName1 = xmlDoc.CreateElement("TableName");
                        TableName1.InnerText = Convert.ToString(dr1["TableName"]);
                        CompanionDetails.AppendChild(TableName1);

                        XmlElement ChairId = xmlDoc.CreateElement("ChairId");
                        ChairId.InnerText = Convert.ToString(dr1["ChairId"]);
                        CompanionDetails.AppendChild(ChairId);

                        // The companion's menu uses the user-only query, with OccId written from
                        // vOccId as for the main guest.
                        DataTable dtgm1 = ocGuest.GetGuestOccMenuDrink(vUserId1);
                        if (dtgm1 == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        XmlElement CompGuestMenu = xmlDoc.CreateElement("CompGuestMenu");
                        CompanionDetails.AppendChild(CompGuestMenu);

                        foreach (DataRow drgm in dtgm1.Rows)
                        {
                            XmlElement CMenuDetails = xmlDoc.CreateElement("CMenuDetails");
                            CompGuestMenu.AppendChild(CMenuDetails);

                            XmlElement GuestOccId = xmlDoc.CreateElement("GuestOccId");
                            GuestOccId.InnerText = Convert.ToString(drgm["GuestOccId"]);
                            CMenuDetails.AppendChild(GuestOccId);

                            XmlElement GuestId = xmlDoc.CreateElement("GuestId");
                            GuestId.InnerText = Convert.ToString(drgm["GuestId"]);
                            CMenuDetails.AppendChild(GuestId);

                            XmlElement OccId1 = xmlDoc.CreateElement("OccId");
                            OccId1.InnerText = Convert.ToString(vOccId);
                            CMenuDetails.AppendChild(OccId1);

                            XmlElement MenuId = xmlDoc.CreateElement("MenuId");
                            MenuId.InnerText = Convert.ToString(drgm["MenuId"]);
                            CMenuDetails.AppendChild(MenuId);

                            XmlElement MenuType = xmlDoc.CreateElement("MenuType");
                            MenuType.InnerText = Convert.ToString(drgm["MenuType"]);
                            CMenuDetails.AppendChild(MenuType);
                        }

                        // The companion's drinks are fetched for this occasion, and CompGuestDrink
                        // is appended even when empty.
                        DataTable dtgd1 = ocGuest.GetGuestOccDrink(vUserId1, vOccId);
                        if (dtgd1 == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        XmlElement CompGuestDrink = xmlDoc.CreateElement("CompGuestDrink");
                        CompanionDetails.AppendChild(CompGuestDrink);

                        foreach (DataRow drgd in dtgd1.Rows)
                        {
                            XmlElement CDrinkDetails = xmlDoc.CreateElement("CDrinkDetails");
                            CompGuestDrink.AppendChild(CDrinkDetails);

                            XmlElement GuestOccId = xmlDoc.CreateElement("GuestOccId");
                            GuestOccId.InnerText = Convert.ToString(drgd["GuestOccId"]);
                            CDrinkDetails.AppendChild(GuestOccId);

                            XmlElement GuestId = xmlDoc.CreateElement("GuestId");
                            GuestId.InnerText = Convert.ToString(drgd["GuestId"]);
                            CDrinkDetails.AppendChild(GuestId);

                            XmlElement OccId1 = xmlDoc.CreateElement("OccId");
                            OccId1.InnerText = Convert.ToString(vOccId);
                            CDrinkDetails.AppendChild(OccId1);

                            XmlElement DrinkId = xmlDoc.CreateElement("DrinkId");
                            DrinkId.InnerText = Convert.ToString(drgd["DrinkId"]);
                            CDrinkDetails.AppendChild(DrinkId);

                            XmlElement DrinkType = xmlDoc.CreateElement("DrinkType");
                            DrinkType.InnerText = Convert.ToString(drgd["DrinkType"]);
                            CDrinkDetails.AppendChild(DrinkType);
                        }
                    }

                    
                }

                // The file is written only after the whole tree is built. A failure in any lookup
                // returns false before Save, so this call writes no file in that case. Save
                // replaces an existing file at the path.
                xmlDoc.Save(vFilePath);

                return true;
            }
            catch (Exception ex)
            {
                // Records the prefixed message in the shared error fields and logs it with the
                // event id. The bool result is the only failure signal returned to the caller.
                cErrorFlag = true;
                cErrorLog = "GetGuestOccAllDetailsXML :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return false;
            }
        }
    }
}
