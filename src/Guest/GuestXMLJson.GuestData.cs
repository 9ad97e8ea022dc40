/*
 * Builds the JSON strings for the guest screens. Each method reads one or more DataTables from
 * ocGuest or ocGuestWeb and turns every row into a dictionary of string values. It gathers the
 * lists under fixed top-level keys and serialises the result through giveJson. A null table from
 * the data layer counts as failure: its ErrorLog text is thrown, and one catch block per method
 * sets cErrorFlag and cErrorLog and logs the message through objErr under the "Wedding" label.
 * Callers must know each method's failure shape. MasterJson, GetGuestListJson and
 * GetGuestOccListJson return String.Empty, StoreGuestData returns JSON with success "0", and the
 * two details methods return the bare error text. All of them except GetGuestOccListJson call
 * ClearErrors before their first fetch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Jayrock.Json;
using ErrorHandler;
using Common;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// Fetches six lookup tables and emits them as one JSON object with keys Menu, Relations,
        /// Gender, GroupType, Role and GuestType. The whole result is all or nothing: one null
        /// table discards the rest and the caller gets an empty string. Note that the output keys
        /// differ from the local names, for example Genders is emitted as "Gender" and Groups as
        /// "GroupType".
        /// </summary>
        public String MasterJson(int vEventId)
        {
            try
            {
                ClearErrors();

                // The data layer reports failure by returning null and leaving its message in
                // ErrorLog. Throwing here carries that message into the catch block, which
                // prefixes it with the method name.
                DataTable dtMenuMaster = ocGuest.GetMenuMaster();
                if (dtMenuMaster == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                DataTable dtRelationMaster = ocGuest.GetRelationMaster();
                if (dtRelationMaster == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                DataTable dtGenderMaster = ocGuest.GetGenderMaster();
                if (dtGenderMaster == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                // The group lookup is the only one of the six that takes the event id, so group
                // entries depend on vEventId while the other five lists come from calls with no
                // arguments.
                DataTable dtGroupMaster = ocGuest.GetEventGroupMaster(vEventId);
                if (dtGroupMaster == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                DataTable dtRoleMaster = ocGuest.GetRoleMaster();
                if (dtRoleMaster == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                DataTable dtGuestTypeMaster = ocGuest.GetGuestTypeMaster();
                if (dtGuestTypeMaster == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                // Each lookup row becomes a two-key dictionary. Convert.ToString maps a DBNull
                // cell to "", so a null name reaches the client as an empty string rather than
                // JSON null. A missing column throws and fails the whole response.
                var Relations = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtRelationMaster.Rows)
                {
                    var relRow = new Dictionary<string, string>();

                    relRow.Add("RelationId", Convert.ToString(dr["RelationId"]));
                    relRow.Add("RelationName", Convert.ToString(dr["RelationName"]));

                    Relations.Add(relRow);
                }

                var Menu = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtMenuMaster.Rows)
                {
                    var menuRow = new Dictionary<string, string>();

                    menuRow.Add("MenuId", Convert.ToString(dr["MenuId"]));
                    menuRow.Add("MenuName", Convert.ToString(dr["MenuName"]));

                    Menu.Add(menuRow);
                }

                var Genders = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtGenderMaster.Rows)
                {
                    var genRow = new Dictionary<string, string>();

                    genRow.Add("GenderId", Convert.ToString(dr["GenderId"]));
                    genRow.Add("GenderName", Convert.ToString(dr["GenderName"]));

                    Genders.Add(genRow);
                }

                var Groups = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtGroupMaster.Rows)
                {
                    var GRow = new Dictionary<string, string>();

                    GRow.Add("GGroupId", Convert.ToString(dr["GGroupId"]));
                    GRow.Add("GGroupName", Convert.ToString(dr["GGroupName"]));

                    Groups.Add(GRow);
                }

                var Role = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtRoleMaster.Rows)
                {
                    var RRow = new Dictionary<string, string>();

                    RRow.Add("RoleId", Convert.ToString(dr["RoleId"]));
                    RRow.Add("RoleName", Convert.ToString(dr["RoleName"]));

                    Role.Add(RRow);
                }

                var GuestType = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtGuestTypeMaster.Rows)
                {
                    var RRow = new Dictionary<string, string>();

                    RRow.Add("GTypeId", Convert.ToString(dr["GTypeId"]));
                    RRow.Add("GuestType", Convert.ToString(dr["GuestType"]));

                    GuestType.Add(RRow);
                }

                // The values are lists of dictionaries, so the serialised shape is
                // {"Menu":[{"MenuId":"…","MenuName":"…"},…],"Relations":[…],…}, with every id sent
                // as a string.
                Dictionary<string, object> JsonData = new Dictionary<string, object>();

                JsonData.Add("Menu", Menu);
                JsonData.Add("Relations", Relations);
                JsonData.Add("Gender", Genders);
                JsonData.Add("GroupType", Groups);
                JsonData.Add("Role", Role);
                JsonData.Add("GuestType", GuestType);

                return giveJson(JsonData);
            }
            catch (System.Exception excp)
            {
                // On any failure the caller receives only String.Empty, so it has to read
                // cErrorFlag or cErrorLog to learn the reason. The event id is appended to the
                // logged text only, not to cErrorLog.
                cErrorFlag = true;
                cErrorLog = "MasterJson :" + excp.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");

                return String.Empty;
            }
        }

        /// <summary>
        /// Saves one guest through ocGuestWeb.StoreGuestData and wraps the int it returns as
        /// {"success":…,"data":…}. The argument order here differs from the data call: vEventIds
        /// moves to just after vDOB, vGuestTypeId and vParentId move ahead of vDOB, and three empty
        /// strings are added at the end. Any change to either signature must keep these positions
        /// lined up.
        /// </summary>
        public String StoreGuestData(String vFirstName, String vLastName, String vAddress, String vContactNo, String vEmail, int vGender, int vMenu,
                                int vGroup, int vRole, int vCreatedBy, int vAccountId, String vEventIds, int vGuestTypeId, int vParentId, DateTime vDOB, int vCompCount, int vAdultStatus, string vDialingCode)
        {
            try
            {
                ClearErrors();

                // A non-zero OutVal counts as success and is returned as the data value. For
                // example, OutVal 57 gives {"success":"1","data":"57"}.
                int OutVal = ocGuestWeb.StoreGuestData(vFirstName, vLastName, vAddress, vContactNo, vEmail, vGender, vMenu, vGroup,
                                                     vRole, vCreatedBy, vAccountId, vGuestTypeId, vParentId, vDOB, vEventIds, vCompCount, vAdultStatus, vDialingCode, "", "", "");

                // Zero has two meanings. If ErrorFlag is set, the call failed and control goes to
                // the catch block. If it is not set, the data layer refused the save, and its
                // ErrorLog text is passed to the client as {"success":"0","data":<that text>}.
                if (OutVal == 0)
                {

                    if (ocGuestWeb.ErrorFlag)
                    {
                        throw (new System.Exception(ocGuestWeb.ErrorLog));
                    }
                    else
                    {

                        Dictionary<string, string> JsonData = new Dictionary<string, string>();

                        JsonData.Add("success", "0");
                        JsonData.Add("data", ocGuestWeb.ErrorLog);

                        return giveJson(JsonData);
                    }

                }

                var outData = new Dictionary<string, string>();
                outData.Add("success", "1");
                outData.Add("data", Convert.ToString(OutVal));

                return giveJson(outData);
            }
            catch (System.Exception excp)
            {
                cErrorFlag = true;
                cErrorLog = "StoreGuestData :" + excp.Message;
                // The number logged after the "Event Id :" label in this method is vAccountId.
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vAccountId, "Wedding");

                // Unlike the read methods, failure here still produces parseable JSON. success is
                // "0" and data holds "StoreGuestData :" followed by the exception message.
                var outData = new Dictionary<string, string>();
                outData.Add("success", "0");
                outData.Add("data", cErrorLog);

                return giveJson(outData);
            }
        }

        /// <summary>
        /// Lists every guest row for the event under the single key "Guests". Each entry carries
        /// identity, contact, invitation status, companion count, guest type and a built image URL.
        /// </summary>
        public String GetGuestListJson(int vEventId)
        {
            try
            {
                ClearErrors();

                DataTable dtGuestMaster = ocGuest.GetGuestData(vEventId);
                if (dtGuestMaster == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                var Guests = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtGuestMaster.Rows)
                {
                    var RRow = new Dictionary<string, string>();

                    RRow.Add("UserId", Convert.ToString(dr["UserId"]));
                    // UserId is read twice, once as text for the output and once as an int for the
                    // image path. A DBNull UserId makes Convert.ToInt32 throw, which turns the
                    // whole list into an empty string.
                    int UserId = Convert.ToInt32(dr["UserId"]);
                    RRow.Add("FirstName", Convert.ToString(dr["FirstName"]));
                    RRow.Add("LastName", Convert.ToString(dr["LastName"]));
                    RRow.Add("Address", Convert.ToString(dr["Address"]));
                    RRow.Add("ContactNo", Convert.ToString(dr["ContactNo"]));
                    RRow.Add("Email", Convert.ToString(dr["Email"]));
                    RRow.Add("InvitationStatus", Convert.ToString(dr["InvitationStatus"]));
                    RRow.Add("CompCount", Convert.ToString(dr["CompCount"]));
                    RRow.Add("GuestType", Convert.ToString(dr["GuestType"]));

                    // Storing Image
                    string GuestImage = Convert.ToString(dr["GuestImage"]);
                    string imageURL = string.Empty;

                    // An empty or DBNull image name leaves ImageURL as "". Otherwise the path is
                    // GetURL() + "GuestImage//" + UserId + "//" + file name. For example, UserId
                    // 12 with file a.jpg gives GetURL() + "GuestImage//12//a.jpg", double slashes
                    // included.
                    if (GuestImage != "")
                    {
                        String StoreDir = ocComm.GetURL() + "GuestImage//" + UserId;
                        imageURL = StoreDir + "//" + GuestImage;
                    }

                    RRow.Add("ImageURL", Convert.ToString(imageURL));

                    Guests.Add(RRow);
                }

                Dictionary<string, object> JsonData = new Dictionary<string, object>();
                JsonData.Add("Guests", Guests);

                return giveJson(JsonData);

            }
            catch (System.Exception excp)
            {
                cErrorFlag = true;
                cErrorLog = "GetGuestListJson :" + excp.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");

                return String.Empty;
            }
        }

        /// <summary>
        /// For each user that GetEventUser returns for the event and search string, this makes one
        /// more GetUserAllOcc query. It then sorts that user's occasions into Waiting, Attending
        /// and NonAttending lists. It does not call ClearErrors, so error state set before the call
        /// is not reset here on success.
        /// </summary>
        public String GetGuestOccListJson(int vEventId, String vSearchStr)
        {
            try
            {
                DataTable dtGuestMaster = ocGuest.GetEventUser(vEventId, vSearchStr);

                if (dtGuestMaster == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                // The entries hold nested lists next to string values, so they are typed
                // Dictionary<string, object>, not Dictionary<string, string> as in the other list
                // methods.
                var Guests = new List<Dictionary<string, object>>();

                foreach (DataRow dr in dtGuestMaster.Rows)
                {
                    Int32 UserId = Convert.ToInt32(dr["UserId"]);
                    String FirstName = Convert.ToString(dr["FirstName"]);
                    String LastName = Convert.ToString(dr["LastName"]);
                    var RRow = new Dictionary<string, object>();

                    RRow.Add("UserId", Convert.ToString(dr["UserId"]));
                    // UserName is first and last name joined by a single space. If both are
                    // DBNull, the value is " ".
                    RRow.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));

                    // A null occasion table for any one user aborts the whole response, including
                    // users already processed.
                    DataTable dtUserOcc = ocGuest.GetUserAllOcc(UserId, vEventId);

                    if (dtUserOcc == null)
                    {
                        throw (new System.Exception(ocGuest.ErrorLog));
                    }

                    // Select filters with a string comparison on GuestStatus. Status '0' goes to
                    // Waiting, '1' to Attending and '2' to NonAttending. A row with any other
                    // status lands in none of the three lists. For example, a status-5 occasion is
                    // not reported.
                    DataRow[] dr1 = dtUserOcc.Select("GuestStatus='0'");

                    var WaitingOcc = new List<Dictionary<string, string>>();

                    foreach (DataRow drOcc in dr1)
                    {
                        // OccId passes through Convert.ToInt32 before it becomes a string again,
                        // so a DBNull or non-numeric OccId throws and fails the entire response.
                        Int32 OccId = Convert.ToInt32(drOcc["OccId"]);
                        String OccName = Convert.ToString(drOcc["OccName"]);
                        var row = new Dictionary<string, string>();
                        row.Add("OccId", Convert.ToString(OccId));
                        row.Add("OccName", Convert.ToString(OccName));
                        WaitingOcc.Add(row);

                    }

                    RRow.Add("Waiting", WaitingOcc);

                    DataRow[] dr2 = dtUserOcc.Select("GuestStatus='1'");

                    var AttendingOcc = new List<Dictionary<string, string>>();

                    foreach (DataRow drOcc in dr2)
                    {
                        Int32 OccId = Convert.ToInt32(drOcc["OccId"]);
                        String OccName = Convert.ToString(drOcc["OccName"]);
                        var row = new Dictionary<string, string>();
                        row.Add("OccId", Convert.ToString(OccId));
                        row.Add("OccName", Convert.ToString(OccName));
                        AttendingOcc.Add(row);

                    }

                    RRow.Add("Attending", AttendingOcc);

                    DataRow[] dr3 = dtUserOcc.Select("GuestStatus='2'");

                    var NonAttendingOcc = new List<Dictionary<string, string>>();

                    foreach (DataRow drOcc in dr3)
                    {
                        Int32 OccId = Convert.ToInt32(drOcc["OccId"]);
                        String OccName = Convert.ToString(drOcc["OccName"]);
                        var row = new Dictionary<string, string>();
                        row.Add("OccId", Convert.ToString(OccId));
                        row.Add("OccName", Convert.ToString(OccName));
                        NonAttendingOcc.Add(row);


                    }

                    RRow.Add("NonAttending", NonAttendingOcc);

                    Guests.Add(RRow);

                }

                Dictionary<string, object> JsonData = new Dictionary<string, object>();
                JsonData.Add("Guests", Guests);

                return giveJson(JsonData);
            }
            catch (System.Exception excp)
            {

                cErrorFlag = true;
                cErrorLog = "GetGuestOccListJson :" + excp.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");

                return String.Empty;
            }
        }

        /// <summary>
        /// Returns one guest's full profile for an event under the keys Guests, Events, Role,
        /// GuestType and Country. It loads five tables first. Then, for each guest row, it queries
        /// companion count, guest id and type, stored companions and parent. For each occasion it
        /// queries the assigned table and the table check. Country is fetched last, so a failure at
        /// any step discards everything built before it.
        /// </summary>
        public String GetGuestDetailsByIdJson(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();

                DataTable dtGuest = ocGuest.GetGuestDetailsById(vUserId, vEventId);

                if (dtGuest == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                // This table is used only for its row count, which sets MultipleFlag further down.
                DataTable dtUserClasses = ocGuest.GetUserEvent(vUserId);
                if (dtUserClasses == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                DataTable dtRoleMaster = ocGuest.GetRoleMaster();
                if (dtRoleMaster == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                DataTable dtGuestType = ocGuest.GetGuestTypeMaster();
                if (dtGuestType == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                DataTable dtUserEvent = ocGuest.GetUserAllOcc(vUserId, vEventId);

                if (dtUserEvent == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                var Guests = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtGuest.Rows)
                {
                    var RRow = new Dictionary<string, string>();

                    RRow.Add("UserId", Convert.ToString(dr["UserId"]));
                    int UserId = Convert.ToInt32(dr["UserId"]);
                    RRow.Add("FirstName", Convert.ToString(dr["FirstName"]));
                    RRow.Add("LastName", Convert.ToString(dr["LastName"]));
                    RRow.Add("ContactNo", Convert.ToString(dr["ContactNo"]));
                    RRow.Add("Email", Convert.ToString(dr["Email"]));
                    RRow.Add("InvitationStatus", Convert.ToString(dr["InvitationStatus"]));
                    RRow.Add("GuestGroupId", Convert.ToString(dr["GuestGroupId"]));
                    RRow.Add("GuestGroup", Convert.ToString(dr["GuestGroup"]));
                    RRow.Add("GuestTypeId", Convert.ToString(dr["GuestTypeId"]));
                    RRow.Add("GuestType", Convert.ToString(dr["GuestType"]));
                    RRow.Add("RoleId", Convert.ToString(dr["RoleId"]));
                    RRow.Add("RoleName", Convert.ToString(dr["RoleName"]));
                    RRow.Add("DOB", Convert.ToString(dr["DOB"]));
                    RRow.Add("AdultStatus", Convert.ToString(dr["AdultStatus"]));
                    RRow.Add("UpdatedOn", Convert.ToString(dr["UpdatedOn"]));
                    RRow.Add("DiallingCode", Convert.ToString(dr["DiallingCode"]));

                    // Storing Image
                    string GuestImage = Convert.ToString(dr["GuestImage"]);
                    string imageURL = string.Empty;

                    if (GuestImage != "")
                    {
                        String StoreDir = ocComm.GetURL() + "GuestImage//" + UserId;
                        imageURL = StoreDir + "//" + GuestImage;
                    }

                    RRow.Add("ImageURL", Convert.ToString(imageURL));

                    // GetGuestCompCount returns 0 both for a guest with no companions and for a
                    // failed query. The ErrorFlag check separates the two, so a genuine zero is
                    // emitted as "0".
                    int CompanionCount = ocGuest.GetGuestCompCount(UserId, vEventId);

                    if (CompanionCount == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw (new System.Exception(ocGuest.ErrorLog));
                        }
                    }

                    RRow.Add("CompanionCount", Convert.ToString(CompanionCount));

                    // Get Guest Id & Guest type

                    DataTable dtGuestIdAndType = ocGuest.GetGuestIdAndType(ocGuest.GetUserEventsIdForRole(UserId, vEventId));

                    if (dtGuestIdAndType == null)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw (new System.Exception(ocGuest.ErrorLog));
                        }
                    }

                    Int32 GuestId = 0;
                    Int32 GuestTypeVal = 0;

                    if (dtGuestIdAndType.Rows.Count > 0)
                    {
                        // If there are several rows, the last one wins. If there are none, GuestId
                        // and GuestTypeVal stay 0, and the companion query below runs with those
                        // zeros.
                        foreach (DataRow drGuest in dtGuestIdAndType.Rows)
                        {
                            GuestId = Convert.ToInt32(drGuest["GuestId"]);
                            GuestTypeVal = Convert.ToInt32(drGuest["GuestType"]);
                        }
                    }

                    // Get companions
                    DataTable dtGuestComp = ocGuest.GetGuestCompanions(GuestId, vEventId, GuestTypeVal);

                    if (dtGuestComp == null)
                    {
                        throw (new System.Exception(ocGuest.ErrorLog));
                    }

                    // RemainingCount is the allowed companion count minus the companions already
                    // stored. For example, 3 allowed with 1 stored gives "2". With 1 allowed and 2
                    // stored, the value is "-1", because nothing clamps it.
                    int StoredCount = dtGuestComp.Rows.Count;

                    int RemainingCount = CompanionCount - StoredCount;

                    RRow.Add("RemCompanionCount", Convert.ToString(RemainingCount));

                    // Get parent name

                    DataTable dtGuestParent = ocGuest.GetCompParentName(vUserId, vEventId);

                    if (dtGuestParent == null)
                    {
                        throw (new System.Exception(ocGuest.ErrorLog));
                    }

                    Int32 ParentId = 0;
                    String ParentName = string.Empty;

                    // When the lookup returns no rows, ParentId is "0" and ParentName is "". When
                    // it returns several, the last row's values are kept.
                    foreach (DataRow drParent in dtGuestParent.Rows)
                    {
                        ParentId = Convert.ToInt32(drParent["UserId"]);
                        // Concatenating the two row objects with " " renders DBNull as an empty
                        // string, so a missing last name leaves a trailing space.
                        ParentName = Convert.ToString(drParent["FirstName"] + " " + drParent["LastName"]);
                    }

                    RRow.Add("ParentId", Convert.ToString(ParentId));
                    RRow.Add("ParentName", Convert.ToString(ParentName));

                    // MultipleFlag is "1" only when GetUserEvent returned more than one row for
                    // this user. Zero or one row gives "0".
                    if (dtUserClasses.Rows.Count > 1)
                    {
                        RRow.Add("MultipleFlag", Convert.ToString("1"));
                    }
                    else
                    {
                        RRow.Add("MultipleFlag", Convert.ToString("0"));
                    }

                    Guests.Add(RRow);
                }

                // Occasions are the user's rows from GetUserAllOcc. Note that OccId and OccName
                // are emitted under the keys EventId and EventName.
                var Occasion = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtUserEvent.Rows)
                {
                    int Status = Convert.ToInt32(dr["GuestStatus"]);

                    // Rows with GuestStatus 5 are left out of Events. Every other status,
                    // including values outside 0 to 2, is emitted.
                    if (Status != 5)
                    {
                        var row = new Dictionary<string, string>();
                        row.Add("GETId", Convert.ToString(dr["GETId"]));
                        row.Add("EventId", Convert.ToString(dr["OccId"]));
                        int OccId = Convert.ToInt32(dr["OccId"]);
                        row.Add("EventName", Convert.ToString(dr["OccName"]));
                        row.Add("GuestStatus", Convert.ToString(dr["GuestStatus"]));
                        // Get table
                        DataTable dtGetTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, OccId);
                        if (dtGetTable == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        // The six table keys are always present, as empty strings when no table is
                        // assigned, so every Events entry has the same shape. The table query must
                        // return at most one row, because a second row repeats the keys and
                        // Dictionary.Add throws. That turns the whole response into error text.
                        if (dtGetTable.Rows.Count == 0)
                        {
                            row.Add("TableId", "");
                            row.Add("TableName", "");
                            row.Add("MenuId", "");
                            row.Add("MenuName", "");
                            row.Add("DrinkId", "");
                            row.Add("DrinkName", "");
                        }
                        else
                        {
                            foreach (DataRow tab in dtGetTable.Rows)
                            {
                                row.Add("TableId", Convert.ToString(tab["TableId"]));
                                row.Add("TableName", Convert.ToString(tab["TableName"]));
                                row.Add("MenuId", Convert.ToString(tab["MenuId"]));
                                row.Add("MenuName", Convert.ToString(tab["MenuName"]));
                                row.Add("DrinkId", Convert.ToString(tab["DrinkId"]));
                                row.Add("DrinkName", Convert.ToString(tab["DrinkName"]));
                            }
                        }

                        // TableStatus depends only on whether CheckEventTable finds rows for this
                        // occasion and event. It is "1" even when this guest has no table
                        // assigned.
                        DataTable dtCheckTable = ocGuest.CheckEventTable(OccId, vEventId);
                        if (dtCheckTable == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        if (dtCheckTable.Rows.Count > 0)
                        {
                            row.Add("TableStatus", "1");
                        }
                        else
                        {
                            row.Add("TableStatus", "0");
                        }

                        Occasion.Add(row);
                    }
                }

                //     **************** GETTING MASTER LISTS ********************


                var Role = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtRoleMaster.Rows)
                {
                    var RRow = new Dictionary<string, string>();

                    RRow.Add("RoleId", Convert.ToString(dr["RoleId"]));
                    RRow.Add("RoleName", Convert.ToString(dr["RoleName"]));

                    Role.Add(RRow);
                }

                var GuestType = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtGuestType.Rows)
                {
                    var RRow = new Dictionary<string, string>();

                    RRow.Add("GTypeId", Convert.ToString(dr["GTypeId"]));
                    RRow.Add("GuestType", Convert.ToString(dr["GuestType"]));

                    GuestType.Add(RRow);
                }

                // Countries are emitted with id, name, dialling code and currency symbol. This is
                // the only master list that GetEvGuestDetailsByIdJson below does not include.
                DataTable dtCountry = ocGuest.GetCountryList();
                if (dtCountry == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                var Country = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtCountry.Rows)
                {
                    var RRow = new Dictionary<string, string>();

                    RRow.Add("CountryId", Convert.ToString(dr["CountryId"]));
                    RRow.Add("CountryName", Convert.ToString(dr["CountryName"]));
                    RRow.Add("CountryCode", Convert.ToString(dr["CountryCode"]));
                    RRow.Add("CurrencySymbol", Convert.ToString(dr["CurrencySymbol"]));

                    Country.Add(RRow);
                }

                Dictionary<string, object> JsonData = new Dictionary<string, object>();
                JsonData.Add("Guests", Guests);
                JsonData.Add("Events", Occasion);
                JsonData.Add("Role", Role);
                JsonData.Add("GuestType", GuestType);
                JsonData.Add("Country", Country);

                return giveJson(JsonData);
            }
            catch (System.Exception excp)
            {
                // Unlike StoreGuestData, this failure path returns the plain text
                // "GetGuestDetailsByIdJson :" plus the message, not JSON. Callers must detect that
                // the string does not parse before treating it as an error.
                cErrorFlag = true;
                cErrorLog = "GetGuestDetailsByIdJson :" + excp.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");

                return cErrorLog;
            }
        }

        /// <summary>
        /// Follows the same pattern as GetGuestDetailsByIdJson, but reads its guest rows from
        /// GetEVGuestDetailsById. Each guest entry adds Address, GenderId and Gender, and leaves
        /// out DOB, DiallingCode, remaining companions, parent and MultipleFlag. The top-level keys
        /// are Guests, Events, Role and GuestType, with no Country list.
        /// </summary>
        public String GetEvGuestDetailsByIdJson(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();

                DataTable dtGuest = ocGuest.GetEVGuestDetailsById(vUserId, vEventId);

                if (dtGuest == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                DataTable dtRoleMaster = ocGuest.GetRoleMaster();
                if (dtRoleMaster == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                DataTable dtGuestType = ocGuest.GetGuestTypeMaster();
                if (dtGuestType == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                DataTable dtUserEvent = ocGuest.GetUserAllOcc(vUserId, vEventId);

                if (dtUserEvent == null)
                {
                    throw (new System.Exception(ocGuest.ErrorLog));
                }

                var Guests = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtGuest.Rows)
                {
                    var RRow = new Dictionary<string, string>();

                    RRow.Add("UserId", Convert.ToString(dr["UserId"]));
                    int UserId = Convert.ToInt32(dr["UserId"]);
                    RRow.Add("FirstName", Convert.ToString(dr["FirstName"]));
                    RRow.Add("LastName", Convert.ToString(dr["LastName"]));
                    RRow.Add("Address", Convert.ToString(dr["Address"]));
                    RRow.Add("ContactNo", Convert.ToString(dr["ContactNo"]));
                    RRow.Add("Email", Convert.ToString(dr["Email"]));
                    RRow.Add("InvitationStatus", Convert.ToString(dr["InvitationStatus"]));
                    RRow.Add("GuestGroupId", Convert.ToString(dr["GuestGroupId"]));
                    RRow.Add("GuestGroup", Convert.ToString(dr["GuestGroup"]));
                    RRow.Add("GenderId", Convert.ToString(dr["GenderId"]));
                    RRow.Add("Gender", Convert.ToString(dr["Gender"]));
                    RRow.Add("GuestTypeId", Convert.ToString(dr["GuestTypeId"]));
                    RRow.Add("GuestType", Convert.ToString(dr["GuestType"]));
                    RRow.Add("RoleId", Convert.ToString(dr["RoleId"]));
                    RRow.Add("RoleName", Convert.ToString(dr["RoleName"]));
                    RRow.Add("AdultStatus", Convert.ToString(dr["AdultStatus"]));
                    RRow.Add("UpdatedOn", Convert.ToString(dr["UpdatedOn"]));

                    // Storing Image
                    string GuestImage = Convert.ToString(dr["GuestImage"]);
                    string imageURL = string.Empty;

                    if (GuestImage != "")
                    {
                        String StoreDir = ocComm.GetURL() + "GuestImage//" + UserId;
                        imageURL = StoreDir + "//" + GuestImage;
                    }

                    RRow.Add("ImageURL", Convert.ToString(imageURL));

                    // The zero returned by GetGuestCompCount is disambiguated through ErrorFlag in
                    // the same way as in the method above. A real zero is emitted and a failed
                    // query aborts.
                    int CompanionCount = ocGuest.GetGuestCompCount(UserId, vEventId);

                    if (CompanionCount == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw (new System.Exception(ocGuest.ErrorLog));
                        }
                    }

                    RRow.Add("CompanionCount", Convert.ToString(CompanionCount));

                    Guests.Add(RRow);
                }

                var Occasion = new List<Dictionary<string, string>>();

                // There is no GuestStatus filter here, so status-5 occasions are emitted as well,
                // unlike the method above.
                foreach (DataRow dr in dtUserEvent.Rows)
                {
                    var row = new Dictionary<string, string>();
                    row.Add("GETId", Convert.ToString(dr["GETId"]));
                    row.Add("EventId", Convert.ToString(dr["OccId"]));
                    int OccId = Convert.ToInt32(dr["OccId"]);
                    row.Add("EventName", Convert.ToString(dr["OccName"]));
                    row.Add("GuestStatus", Convert.ToString(dr["GuestStatus"]));
                    // Get table
                    DataTable dtGetTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, OccId);
                    if (dtGetTable == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    // The same one-row rule applies as above: two table rows for one occasion
                    // repeat the six keys and fail the whole response through Dictionary.Add.
                    if (dtGetTable.Rows.Count == 0)
                    {
                        row.Add("TableId", "");
                        row.Add("TableName", "");
                        row.Add("MenuId", "");
                        row.Add("MenuName", "");
                        row.Add("DrinkId", "");
                        row.Add("DrinkName", "");
                    }
                    else
                    {
                        foreach (DataRow tab in dtGetTable.Rows)
                        {
                            row.Add("TableId", Convert.ToString(tab["TableId"]));
                            row.Add("TableName", Convert.ToString(tab["TableName"]));
                            row.Add("MenuId", Convert.ToString(tab["MenuId"]));
                            row.Add("MenuName", Convert.ToString(tab["MenuName"]));
                            row.Add("DrinkId", Convert.ToString(tab["DrinkId"]));
                            row.Add("DrinkName", Convert.ToString(tab["DrinkName"]));
                        }
                    }

                    // TableStatus reflects whether the occasion has any table for the event, not
                    // whether this guest has one.
                    DataTable dtCheckTable = ocGuest.CheckEventTable(OccId, vEventId);
                    if (dtCheckTable == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    if (dtCheckTable.Rows.Count > 0)
                    {
                        row.Add("TableStatus", "1");
                    }
                    else
                    {
                        row.Add("TableStatus", "0");
                    }

                    Occasion.Add(row);

                }

                //     **************** GETTING MASTER LISTS ********************


                var Role = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtRoleMaster.Rows)
                {
                    var RRow = new Dictionary<string, string>();

                    RRow.Add("RoleId", Convert.ToString(dr["RoleId"]));
                    RRow.Add("RoleName", Convert.ToString(dr["RoleName"]));

                    Role.Add(RRow);
                }

                var GuestType = new List<Dictionary<string, string>>();

                foreach (DataRow dr in dtGuestType.Rows)
                {
                    var RRow = new Dictionary<string, string>();

                    RRow.Add("GTypeId", Convert.ToString(dr["GTypeId"]));
                    RRow.Add("GuestType", Convert.ToString(dr["GuestType"]));

                    GuestType.Add(RRow);
                }

                Dictionary<string, object> JsonData = new Dictionary<string, object>();
                JsonData.Add("Guests", Guests);
                JsonData.Add("Events", Occasion);
                JsonData.Add("Role", Role);
                JsonData.Add("GuestType", GuestType);

                return giveJson(JsonData);
            }
            catch (System.Exception excp)
            {
                // As in GetGuestDetailsByIdJson, the failure result is the plain error text
                // "GetEvGuestDetailsByIdJson :" plus the message, not a JSON object.
                cErrorFlag = true;
                cErrorLog = "GetEvGuestDetailsByIdJson :" + excp.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");

                return cErrorLog;
            }
        }
    }
}
