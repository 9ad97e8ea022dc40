/*
 * Serves guest-list requests for an event as JSON strings, which giveJson builds from dictionaries
 * and lists. GetEventUserGroupRemCountNew looks up the caller's event membership and role through
 * ocGuest. It then walks each group the caller may access to count added guests and remaining
 * places, and adds the occasion's head tables with their seated counts. ImportHostComp and
 * ImportCompContactUser take a JSON array of contacts, split each phone number into a country code
 * and a local number, add each entry as a companion, and collect duplicates into one reply. Every
 * method clears the shared error state first and turns a failed ocGuest call into an exception;
 * its catch sets cErrorFlag and cErrorLog and writes the message to the "Wedding" log through
 * objErr.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using Microsoft.VisualBasic;
using Jayrock.Json.Conversion;
using Jayrock.Json;
using System.Web.Script.Serialization;
using Google.Apis.Auth;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// Returns a JSON object with HeadTable (1 when the occasion has head tables, else 0),
        /// HeadDetails, Groups and RemainingCount. For roles 1, 2 and 3 every allowed and remaining
        /// count is sent as 0, so only other roles, such as Guest (4), see their group limits. On
        /// failure it returns the prefixed error text as a plain string, not as JSON.
        /// </summary>
        public string GetEventUserGroupRemCountNew(int vUserId, int vEventId, int vOccId)
        {
            try
            {
                ClearErrors();
                int vUserEventsId;
                int vRoleId;
                // The user's membership row in the event. A 0 is treated as a failure only when
                // ocGuest also sets ErrorFlag; otherwise 0 flows on as the id.
                int vEventUsersId = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                if (vEventUsersId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                vUserEventsId = vEventUsersId;
                // Role of that membership, compared below with the EventRoles numbers. A 0 without
                // ErrorFlag is kept and falls into the branches that show counts.
                int vEventRoleId = ocGuest.GetUserEventRole(vEventUsersId, vEventId);
                if (vEventRoleId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                vRoleId = vEventRoleId;
                // Groups this membership may see; each row carries GroupId, GroupName and
                // AllowedCount. A null table means the data call failed.
                DataTable tblGroup = ocGuest.GetUserGroupAccess(vUserEventsId, vEventId);
                if (tblGroup == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                List<Dictionary<string, object>> listGroups = new List<Dictionary<string, object>>();
                Dictionary<string, object> rowGroups;
                // Sum of every group's remaining places. It is added up for all roles but reported
                // only when the role is not 1, 2 or 3.
                int vRemainCount = 0;
                foreach (DataRow dr in tblGroup.Rows)
                {
                    int vGroupId = Convert.ToInt32(dr["GroupId"]);
                    string vGroupName = Convert.ToString(dr["GroupName"]);
                    int vGuestCount = Convert.ToInt32(dr["AllowedCount"]);
                    rowGroups = new Dictionary<string, object>();
                    rowGroups.Add("GroupId", Convert.ToString(vGroupId));
                    rowGroups.Add("GroupName", vGroupName);
                    if (vRoleId == 1 || vRoleId == 2 || vRoleId == 3)
                    {
                        rowGroups.Add("AllowedCount", Convert.ToString(0));
                    }
                    else
                    {
                        rowGroups.Add("AllowedCount", Convert.ToString(vGuestCount));
                    }

                    // Users of this group for the occasion, each with its CompCount of companions.
                    DataTable tblUser = ocGuest.GetUserWithCompCountAddByUserGroupIdNoComp_New(vUserId, vEventId, vGroupId, vOccId);
                    if (tblUser == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // vAddedCount1 becomes AddedCount: one per user, plus, for role 4, the
                    // companion rows actually stored for that user. vAddedCount2 drives the
                    // remaining count: one per user plus its CompCount. Example: users A
                    // (CompCount 0) and B (CompCount 2, two stored companions) give vAddedCount1 =
                    // 2 for roles other than 4, or 4 for a Guest, and vAddedCount2 = 1 + 3 = 4.
                    int vAddedCount1 = 0;
                    int vAddedCount2 = 0;
                    foreach (DataRow dr1 in tblUser.Rows)
                    {
                        int vUserId1 = Convert.ToInt32(dr1["UserId"]);
                        int vCompCount1 = Convert.ToInt32(dr1["CompCount"]);
                        if (vCompCount1 == 0)
                        {
                            vAddedCount1 = vAddedCount1 + 1;
                            vAddedCount2 = vAddedCount2 + 1;
                        }
                        else
                        {
                            vAddedCount1 = vAddedCount1 + 1;
                            vAddedCount2 = vAddedCount2 + vCompCount1 + 1;
                            // Only for role 4 are the stored companion rows looked up and counted,
                            // which takes two more data calls for each user with companions.
                            if (vRoleId == 4)
                            {
                                DataTable tblUserId = ocGuest.GetGuestIdAndType(vUserId1);
                                if (tblUserId == null)
                                {
                                    if (ocGuest.ErrorFlag == true)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                } // (IF) TABLE ERROR CHECKING

                                int vGuestId11 = 0;
                                int vGuestType11 = 0;
                                if (tblUserId.Rows.Count > 0)
                                {
                                    // When several rows come back the last one wins. With no rows,
                                    // GuestId and GuestType stay 0 and are passed on as 0.
                                    foreach (DataRow dr13 in tblUserId.Rows)
                                    {
                                        vGuestId11 = Convert.ToInt32(dr13["GuestId"]);
                                        vGuestType11 = Convert.ToInt32(dr13["GuestType"]);
                                    }
                                }
                                DataTable tblCompUser = ocGuest.GetGuestCompanions(vGuestId11, vEventId, vGuestType11);
                                if (tblCompUser == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                } // (IF) TABLE ERROR CHECKING
                                vAddedCount1 = vAddedCount1 + tblCompUser.Rows.Count;
                            }//If role For User If 
                        }
                    }
                    // Remaining places in the group: with AllowedCount 10 and vAddedCount2 4 this
                    // gives 6. It goes negative when more guests were counted than allowed.
                    int vRCount = vGuestCount - vAddedCount2;
                    rowGroups.Add("AddedCount", Convert.ToString(vAddedCount1));
                    if (vRoleId == 1 || vRoleId == 2 || vRoleId == 3)
                    {
                        rowGroups.Add("RemCount", Convert.ToString(0));
                    }
                    else
                    {
                        rowGroups.Add("RemCount", Convert.ToString(vRCount));
                    }
                    vRemainCount = vRemainCount + vRCount;
                    listGroups.Add(rowGroups);
                }
                #region Head Tables
                // Head tables of the occasion; each one adds a HeadDetails entry with its chair
                // count and the number of seats taken.
                DataTable tblHead = ocGuest.GetOccEventHeadTable(vOccId, vEventId);
                if (tblHead == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                List<Dictionary<string, object>> listHead = new List<Dictionary<string, object>>();
                int vHeadTable = 0;
                if (tblHead.Rows.Count > 0)
                {
                    vHeadTable = 1;
                    foreach (DataRow dr in tblHead.Rows)
                    {
                        int vTableId = Convert.ToInt32(dr["TableId"]);
                        int vOccTableId = Convert.ToInt32(dr["OccTableId"]);
                        string vTableName = Convert.ToString(dr["TableName"]);
                        int vTableTypeId = Convert.ToInt32(dr["TableTypeId"]);
                        string vTableType = Convert.ToString(dr["TableType"]);
                        int vNoOfChairs = Convert.ToInt32(dr["NoOfChairs"]);
                        DataTable tblTableUser = ocGuest.GetOccTableDetails(vTableId, vOccId, vEventId);
                        if (tblTableUser == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        int vSeatedCount = 0;
                        // A seat counts as taken only when its UserId is non-zero, so seat rows
                        // with UserId 0 are not counted.
                        foreach (DataRow dr1 in tblTableUser.Rows)
                        {
                            int vTableUserId = Convert.ToInt32(dr1["UserId"]);
                            if (vTableUserId != 0)
                            {
                                vSeatedCount = vSeatedCount + 1;
                            }
                        }
                        rowGroups = new Dictionary<string, object>();
                        rowGroups.Add("TableId", Convert.ToString(vTableId));
                        rowGroups.Add("OccTableId", Convert.ToString(vOccTableId));
                        rowGroups.Add("TableName", Convert.ToString(vTableName));
                        rowGroups.Add("TableTypeId", Convert.ToString(vTableTypeId));
                        rowGroups.Add("TableType", Convert.ToString(vTableType));
                        rowGroups.Add("NoOfChairs", Convert.ToString(vNoOfChairs));
                        rowGroups.Add("SeatedCount", Convert.ToString(vSeatedCount));
                        listHead.Add(rowGroups);
                    }
                }
                #endregion Head Tables

                // rowGroups is reused here as the outer object that wraps the head-table details
                // and the per-group list.
                rowGroups = new Dictionary<string, object>();
                rowGroups.Add("HeadTable", Convert.ToString(vHeadTable));
                rowGroups.Add("HeadDetails", listHead);
                rowGroups.Add("Groups", listGroups);
                if (vRoleId == 1 || vRoleId == 2 || vRoleId == 3)
                {
                    rowGroups.Add("RemainingCount", Convert.ToString(0));
                }
                else
                {
                    rowGroups.Add("RemainingCount", Convert.ToString(vRemainCount));
                }

                return giveJson(rowGroups);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventUserGroupRemCountNew :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return cErrorLog;
            }
        }
        /// <summary>
        /// Adds each contact in vUserList that has a non-zero parentId through AddHostCompanion,
        /// after splitting its phone number into a country code and a local number. Replies success
        /// 1 when nothing was a duplicate, and success 0 with StringData 1 and a list of names when
        /// some were. When an add fails in any other way it replies success 0 with StringData 0 and
        /// the message at once; entries added before that stay added.
        /// </summary>
        public string ImportHostComp(string vUserList, int vUserId, int vEventId, string vOccIds)
        {
            try
            {
                ClearErrors();
                // The user's own dialing code, used for numbers written without an international
                // prefix. An empty code counts as a failure only when ocGuest sets ErrorFlag.
                string vDCode = ocGuest.GetUserDialingCode(vUserId);
                if (vDCode == string.Empty)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                string vRetuResult = string.Empty;
                List<Dictionary<string, string>> tblExistUser = new List<Dictionary<string, string>>();
                Dictionary<string, string> rowUsers;
                // Every key below is read for each element even where its value is not used, and
                // dob goes through Convert.ToDateTime. A dob that does not parse as a date throws,
                // and the catch ends the whole import.
                JsonArray array = (JsonArray)JsonConvert.Import(vUserList);
                Dictionary<string, object> rowRetu = new Dictionary<string, object>();
                for (int i = 0; i < array.Length; i++)
                {
                    JsonObject draft = JsonConvert.Import<JsonObject>(array[i].ToString());
                    string vFName = Convert.ToString(draft["FirstName"].ToString());
                    string vLName = Convert.ToString(draft["LastName"].ToString());
                    string vEmail = Convert.ToString(draft["email"].ToString());
                    string vContact = Convert.ToString(draft["contactNo"].ToString());
                    string vAddress = Convert.ToString(draft["address"].ToString());
                    string vGender = Convert.ToString(draft["gender"].ToString());
                    string vUserGroup = Convert.ToString(draft["group"].ToString());
                    string vRoleId = Convert.ToString(draft["roleId"].ToString());
                    string vMenu = Convert.ToString(draft["menu"].ToString());
                    string vGuestTypeId = Convert.ToString(draft["guestTypeId"].ToString());
                    string vParentId = Convert.ToString(draft["parentId"].ToString());
                    DateTime vDOB = Convert.ToDateTime(draft["dob"].ToString());
                    string vCompCount = Convert.ToString(draft["compCount"].ToString());
                    string vAdultStatus = Convert.ToString(draft["adultStatus"].ToString());

                    #region Internation Code Set

                    // A leading 00 is rewritten as +, so 00 followed by a code is handled the same
                    // as + followed by it.
                    string vCheckChar = vContact.Length >= 2 ? vContact.Substring(0, 2) : vContact;
                    if (vCheckChar == "00")
                    {
                        string vNewStr = "+" + vContact.Substring(2);
                        vContact = vNewStr;
                    }

                    string vContactCode = string.Empty;
                    string vNewCheckChar = vContact.Length >= 1 ? vContact.Substring(0, 1) : vContact;
                    // For + numbers the prefix grows one character at a time ("+", "+4", "+44",
                    // ...), and the first prefix for which the lookup returns a non-empty code
                    // stops the scan. ix then equals that prefix's length. Numbers starting +1 are
                    // looked up with GetCountryCodePlus1, all others with GetCountryCode.
                    if (vNewCheckChar == "+")
                    {
                        #region Check Special Number
                        string str = string.Empty;
                        int ix = 1;
                        foreach (char c in vContact)
                        {
                            if (str == string.Empty)
                            {
                                str = Convert.ToString(c);
                            }
                            else
                            {
                                str = str + Convert.ToString(c);
                            }
                            // An empty lookup result is a miss, and it is an error only when it
                            // leaves cErrorFlag set.
                            if (vContact.StartsWith("+1"))
                            {
                                string vCheckUS = GetCountryCodePlus1(str);
                                if (vCheckUS == string.Empty)
                                {
                                    if (cErrorFlag == true)
                                    {
                                        throw new Exception(cErrorLog);
                                    }
                                }
                                else
                                {
                                    vContactCode = vCheckUS;
                                    break;
                                }
                            }
                            else
                            {
                                string vCheck = GetCountryCode(str);
                                if (vCheck == string.Empty)
                                {
                                    if (cErrorFlag == true)
                                    {
                                        throw new Exception(cErrorLog);
                                    }
                                }
                                else
                                {
                                    vContactCode = vCheck;
                                    break;
                                }
                            }
                            ix += 1;
                        }
                        // Strips the matched prefix. For +1 with no match, the code falls back to
                        // +1 and two characters are removed. For other numbers with no match only
                        // the + is removed and the code stays empty. Example: a match on +44 at ix
                        // 3 turns +447700 into 7700.
                        if (vContact.StartsWith("+1"))
                        {
                            if (vContactCode == string.Empty)
                            {
                                vContactCode = "+1";
                                vContact = vContact.Remove(0, 2);
                            }
                            else
                            {
                                vContact = vContact.Remove(0, ix);
                            }
                        }
                        else
                        {
                            vContact = vContact.Remove(0, vContactCode == string.Empty ? 1 : ix);
                        }
                        #endregion Check Special Number
                    }
                    else if (vNewCheckChar == "0")
                    {
                        // A single leading 0 is dropped, and the user's own dialing code is used
                        // as the country code.
                        vContact = vContact.Remove(0, 1);
                        vContactCode = vDCode;
                    }
                    else
                    {
                        // Any other number is kept as a local number as written, with the user's
                        // dialing code.
                        vContactCode = vDCode;
                    }
                    #endregion Internation Code Set
                    // The stored local number ends up with no spaces anywhere, not only none at
                    // its ends.
                    vContact = vContact.Trim();
                    vContact = vContact.Replace(" ", "");
                    string vReturn = string.Empty;
                    // Entries with parentId 0 are skipped and leave nothing in the reply. The
                    // others are added as host companions, with the last three arguments fixed at
                    // 0.
                    if (Convert.ToInt32(vParentId) != 0)
                    {
                        vReturn = AddHostCompanion(vUserId, Convert.ToInt32(vGuestTypeId), vFName, vLName, vContact, vEmail, Convert.ToInt32(vRoleId), Convert.ToInt32(vAdultStatus), vContactCode, 0, 0, 0);
                    }
                    else
                    {
                        continue;
                    }
                    // AddHostCompanion answers in JSON. A success of "0" with one of the two
                    // duplicate messages is collected; any other failure ends the import.
                    JsonObject set = JsonConvert.Import<JsonObject>(vReturn);
                    string vSuccess = Convert.ToString(set["success"].ToString());
                    string vData = Convert.ToString(set["data"].ToString());
                    if (vSuccess == "0")
                    {
                        // Duplicate guests go into the list under UserName and duplicate emails
                        // under Email, both holding the entry's full name. vRetuResult joins the
                        // names with commas but is only tested for emptiness below.
                        if (vData == "Guest Already Exist")
                        {
                            rowUsers = new Dictionary<string, string>();
                            rowUsers.Add("UserName", vFName + " " + vLName);
                            rowUsers.Add("Email", "");
                            tblExistUser.Add(rowUsers);
                            if (vRetuResult == string.Empty)
                            {
                                vRetuResult = vFName + " " + vLName;
                            }
                            else
                            {
                                vRetuResult = vRetuResult + "," + vFName + " " + vLName;
                            }
                        }
                        else if (vData == "Email Already Exist")
                        {
                            rowUsers = new Dictionary<string, string>();
                            rowUsers.Add("UserName", "");
                            rowUsers.Add("Email", vFName + " " + vLName);
                            tblExistUser.Add(rowUsers);
                            if (vRetuResult == string.Empty)
                            {
                                vRetuResult = vFName + " " + vLName;
                            }
                            else
                            {
                                vRetuResult = vRetuResult + "," + vFName + " " + vLName;
                            }
                        }
                        else
                        {
                            // rowRetu is filled only on the way out, so each key is added once per
                            // call.
                            rowRetu.Add("success", "0");
                            rowRetu.Add("data", vData);
                            rowRetu.Add("StringData", "0");
                            return giveJson(rowRetu);
                        }
                    }
                }
                // success 1 with empty data means no entry was reported as a duplicate; skipped
                // entries with parentId 0 are not mentioned.
                if (vRetuResult == string.Empty)
                {
                    rowRetu.Add("success", "1");
                    rowRetu.Add("data", "");
                    rowRetu.Add("StringData", "0");
                    return giveJson(rowRetu);
                }
                else
                {
                    rowRetu.Add("success", "0");
                    rowRetu.Add("data", tblExistUser);
                    rowRetu.Add("StringData", "1");
                    return giveJson(rowRetu);
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and returned under the label ImportCompContactUser. Unlike
                // GetEventUserGroupRemCountNew, the reply is still JSON, with success 0 and the
                // message as data.
                cErrorFlag = true;
                cErrorLog = "ImportCompContactUser :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<string, object> rowUserCheck = new Dictionary<string, object>();
                rowUserCheck.Add("success", "0");
                rowUserCheck.Add("data", cErrorLog);
                return giveJson(rowUserCheck);
            }
        }
        /// <summary>
        /// Same import flow as ImportHostComp, but each contact is added through AddCompanion to
        /// the given event and occasions (vOccIds), under its parent and group.
        /// </summary>
        public string ImportCompContactUser(string vUserList, int vUserId, int vEventId, string vOccIds)
        {
            try
            {
                ClearErrors();
                // Dialing code used for numbers without + or 00, as in ImportHostComp.
                string vDCode = ocGuest.GetUserDialingCode(vUserId);
                if (vDCode == string.Empty)
                {
                    if (ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                string vRetuResult = string.Empty;
                List<Dictionary<string, string>> tblExistUser = new List<Dictionary<string, string>>();
                Dictionary<string, string> rowUsers;
                // Parsed the same way as in ImportHostComp; a dob that does not parse ends the
                // import through the catch.
                JsonArray array = (JsonArray)JsonConvert.Import(vUserList);
                Dictionary<string, object> rowRetu = new Dictionary<string, object>();
                for (int i = 0; i < array.Length; i++)
                {
                    JsonObject draft = JsonConvert.Import<JsonObject>(array[i].ToString());
                    string vFName = Convert.ToString(draft["FirstName"].ToString());
                    string vLName = Convert.ToString(draft["LastName"].ToString());
                    string vEmail = Convert.ToString(draft["email"].ToString());
                    string vContact = Convert.ToString(draft["contactNo"].ToString());
                    string vAddress = Convert.ToString(draft["address"].ToString());
                    string vGender = Convert.ToString(draft["gender"].ToString());
                    string vUserGroup = Convert.ToString(draft["group"].ToString());
                    string vRoleId = Convert.ToString(draft["roleId"].ToString());
                    string vMenu = Convert.ToString(draft["menu"].ToString());
                    string vGuestTypeId = Convert.ToString(draft["guestTypeId"].ToString());
                    string vParentId = Convert.ToString(draft["parentId"].ToString());
                    DateTime vDOB = Convert.ToDateTime(draft["dob"].ToString());
                    string vCompCount = Convert.ToString(draft["compCount"].ToString());
                    string vAdultStatus = Convert.ToString(draft["adultStatus"].ToString());

                    #region Internation Code Set

                    // Same phone handling as ImportHostComp: 00 becomes +, a + prefix is matched
                    // against country codes one character at a time, and a leading 0 is dropped in
                    // favour of the user's dialing code.
                    string vCheckChar = vContact.Length >= 2 ? vContact.Substring(0, 2) : vContact;
                    if (vCheckChar == "00")
                    {
                        string vNewStr = "+" + vContact.Substring(2);
                        vContact = vNewStr;
                    }

                    string vContactCode = string.Empty;
                    string vNewCheckChar = vContact.Length >= 1 ? vContact.Substring(0, 1) : vContact;
                    if (vNewCheckChar == "+")
                    {
                        #region Check Special Number
                        string str = string.Empty;
                        int ix = 1;
                        foreach (char c in vContact)
                        {
                            if (str == string.Empty)
                            {
                                str = Convert.ToString(c);
                            }
                            else
                            {
                                str = str + Convert.ToString(c);
                            }
                            if (vContact.StartsWith("+1"))
                            {
                                string vCheckUS = GetCountryCodePlus1(str);
                                if (vCheckUS == string.Empty)
                                {
                                    if (cErrorFlag == true)
                                    {
                                        throw new Exception(cErrorLog);
                                    }
                                }
                                else
                                {
                                    vContactCode = vCheckUS;
                                    break;
                                }
                            }
                            else
                            {
                                string vCheck = GetCountryCode(str);
                                if (vCheck == string.Empty)
                                {
                                    if (cErrorFlag == true)
                                    {
                                        throw new Exception(cErrorLog);
                                    }
                                }
                                else
                                {
                                    vContactCode = vCheck;
                                    break;
                                }
                            }
                            ix += 1;
                        }
                        // ix is the length of the matched prefix, so Remove(0, ix) leaves only the
                        // local part of the number.
                        if (vContact.StartsWith("+1"))
                        {
                            if (vContactCode == string.Empty)
                            {
                                vContactCode = "+1";
                                vContact = vContact.Remove(0, 2);
                            }
                            else
                            {
                                vContact = vContact.Remove(0, ix);
                            }
                        }
                        else
                        {
                            vContact = vContact.Remove(0, vContactCode == string.Empty ? 1 : ix);
                        }
                        #endregion Check Special Number
                    }
                    else if (vNewCheckChar == "0")
                    {
                        vContact = vContact.Remove(0, 1);
                        vContactCode = vDCode;
                    }
                    else
                    {
                        vContactCode = vDCode;
                    }
                    #endregion Internation Code Set
                    vContact = vContact.Trim();
                    vContact = vContact.Replace(" ", "");
                    // A group value of "1" is translated through GetEventGroupIdByGroupId into
                    // this event's group id for master group 1 before the companion is added. Any
                    // other value goes to AddCompanion unchanged.
                    if (vUserGroup == "1")
                    {
                        int vGroupId = ocGuest.GetEventGroupIdByGroupId(vEventId, Convert.ToInt32(1));
                        // A 0 counts as a failure only with ErrorFlag set; otherwise 0 is used as
                        // the group id.
                        if (vGroupId == 0)
                        {
                            if (ocGuest.ErrorFlag == true)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            } // CHECKING ERROR
                        }
                        vUserGroup = Convert.ToString(vGroupId);

                    }
                    string vReturn = string.Empty;
                    // AddCompanion is called only for a non-zero parentId. It receives the parent,
                    // group, occasions and adult status from the entry, with the last three
                    // arguments fixed at 0.
                    if (Convert.ToInt32(vParentId) != 0)
                    {
                        vReturn = AddCompanion(vEventId, vUserId, Convert.ToInt32(vUserGroup), Convert.ToInt32(vParentId), Convert.ToInt32(vGuestTypeId), vFName, vLName, vContact, vEmail, Convert.ToInt32(vRoleId), vOccIds, Convert.ToInt32(vAdultStatus), vContactCode, 0, 0, 0);
                    }
                    // The reply is read as JSON with success and data fields and handled as in
                    // ImportHostComp.
                    JsonObject set = JsonConvert.Import<JsonObject>(vReturn);
                    string vSuccess = Convert.ToString(set["success"].ToString());
                    string vData = Convert.ToString(set["data"].ToString());
                    if (vSuccess == "0")
                    {
                        // Duplicates are collected rather than stopping the import, so the caller
                        // gets one list of every name that already existed.
                        if (vData == "Guest Already Exist")
                        {
                            rowUsers = new Dictionary<string, string>();
                            rowUsers.Add("UserName", vFName + " " + vLName);
                            rowUsers.Add("Email", "");
                            tblExistUser.Add(rowUsers);
                            if (vRetuResult == string.Empty)
                            {
                                vRetuResult = vFName + " " + vLName;
                            }
                            else
                            {
                                vRetuResult = vRetuResult + "," + vFName + " " + vLName;
                            }
                        }
                        else if (vData == "Email Already Exist")
                        {
                            rowUsers = new Dictionary<string, string>();
                            rowUsers.Add("UserName", "");
                            rowUsers.Add("Email", vFName + " " + vLName);
                            tblExistUser.Add(rowUsers);
                            if (vRetuResult == string.Empty)
                            {
                                vRetuResult = vFName + " " + vLName;
                            }
                            else
                            {
                                vRetuResult = vRetuResult + "," + vFName + " " + vLName;
                            }
                        }
                        else
                        {
                            // Any other failure returns at once with its message; entries added
                            // before it stay added.
                            rowRetu.Add("success", "0");
                            rowRetu.Add("data", vData);
                            rowRetu.Add("StringData", "0");
                            return giveJson(rowRetu);
                        }
                    }
                }
                // Without duplicates the reply is success 1. Otherwise it is success 0 with
                // StringData 1, which marks data as a list rather than a message.
                if (vRetuResult == string.Empty)
                {
                    rowRetu.Add("success", "1");
                    rowRetu.Add("data", "");
                    rowRetu.Add("StringData", "0");
                    return giveJson(rowRetu);
                }
                else
                {
                    rowRetu.Add("success", "0");
                    rowRetu.Add("data", tblExistUser);
                    rowRetu.Add("StringData", "1");
                    return giveJson(rowRetu);
                }

            }
            catch (Exception ex)
            {
                // Error reply is JSON with success 0 and the message, after the message is logged
                // with the event id to the Wedding log.
                cErrorFlag = true;
                cErrorLog = "ImportCompContactUser :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<string, object> rowUserCheck = new Dictionary<string, object>();
                rowUserCheck.Add("success", "0");
                rowUserCheck.Add("data", cErrorLog);
                return giveJson(rowUserCheck);
            }
        }

    }
}
