/*
 * Builds guest-group reports for one event, either as an XML file or as JSON strings, and updates
 * a user's profile fields. Each public method first calls ClearErrors, then pulls DataTables or
 * scalars from ocGuest. A null table is treated as failure and rethrown with ocGuest.ErrorLog. The
 * rows are then shaped into XmlDocument nodes or nested dictionaries that are passed to giveJson.
 * Any exception sets cErrorFlag and cErrorLog, sends the message to objErr, and ends the method
 * with false, an empty string, or a JSON failure object. Guest lists come from
 * GetEventUserNoCompanion and are then split by GuestGroupId in memory with DataTable.Select.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ErrorHandler;
using System.Data;
using System.Xml;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// Writes an XML file to pfilepath whose Guests root holds one Guest element per group
        /// returned by GetUserGroupAccess. Each Guest element carries GroupId, GroupName,
        /// AllowedCount, AddedCount and RemCount, and the root ends with a RemainingCount total.
        /// Returns true once the file is saved and false after any exception, in which case no file
        /// is written.
        /// </summary>
        public bool GetEventUserGroupRemCountXML(int vUserId, int vEventId, string pfilepath)
        {
            try
            {
                ClearErrors();

                // A role of 0 counts as an error only when ocGuest.ErrorFlag is set; otherwise 0
                // flows on and falls into the default branches below, which output the real
                // counts.
                int vPermissionType = ocGuest.GetUserEventRole(vUserId, vEventId);
                if (vPermissionType == 0)
                {
                    if (ocGuest.ErrorFlag == true) { throw new Exception(ocGuest.ErrorLog); }
                    else { }
                }

                DataTable dt_User = ocGuest.GetUserGroupAccess(vUserId, vEventId);
                if (dt_User == null) { throw new Exception(ocGuest.ErrorLog); }

                XmlDocument myXmlDocument = new XmlDocument();
                XmlDeclaration xmldecl = myXmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);
                myXmlDocument.AppendChild(xmldecl);
                XmlElement myXmlRootElement = myXmlDocument.CreateElement("Guests");
                myXmlDocument.AppendChild(myXmlRootElement);

                int iGTR = 0;

                foreach (DataRow dr in dt_User.Rows)
                {
                    int iGroupId = Convert.ToInt32(dr["GroupId"]);
                    string sGroupName = Convert.ToString(dr["GroupName"]);

                    int AllowedCount = Convert.ToInt32(dr["AllowedCount"]);

                    XmlElement myXMLElement_Guest = myXmlDocument.CreateElement("Guest");
                    myXmlRootElement.AppendChild(myXMLElement_Guest);

                    XmlElement GroupId = myXmlDocument.CreateElement("GroupId");
                    GroupId.InnerText = Convert.ToString(iGroupId);
                    myXMLElement_Guest.AppendChild(GroupId);

                    XmlElement GroupName = myXmlDocument.CreateElement("GroupName");
                    GroupName.InnerText = Convert.ToString(sGroupName);
                    myXMLElement_Guest.AppendChild(GroupName);

                    // Roles 1, 2 and 3 always show AllowedCount 0 whatever the row holds; every
                    // other role, including 0 and 4, shows the row's AllowedCount.
                    switch (vPermissionType)
                    {
                        case 1:
                        case 2:
                        case 3:
                            XmlElement AllowedCt = myXmlDocument.CreateElement("AllowedCount");
                            AllowedCt.InnerText = Convert.ToString(0);
                            myXMLElement_Guest.AppendChild(AllowedCt);
                            break;
                        default:
                            XmlElement aAllowedCt = myXmlDocument.CreateElement("AllowedCount");
                            aAllowedCt.InnerText = Convert.ToString("" + AllowedCount + "");
                            myXMLElement_Guest.AppendChild(aAllowedCt);
                            break;
                    }

                    // Makes one ocGuest call per group, so the number of queries grows with the
                    // number of accessible groups.
                    DataTable dt_UserComp = ocGuest.GetUserWithCompCountAddByUserGroupIdNoComp(vUserId, vEventId, iGroupId);
                    if (dt_UserComp == null) { throw new Exception(ocGuest.ErrorLog); }

                    int vGuestCount = 0;
                    int vSpaceCt = 0;

                    // Each user row adds one guest and takes 1 + CompCount spaces. Example: rows
                    // with CompCount 0 and 2 give vGuestCount 2 and vSpaceCt 1 + 3 = 4. Under role
                    // 4, the second row also adds the row count from GetGuestCompanions, so two
                    // companion rows raise vGuestCount to 4 while vSpaceCt stays 4.
                    foreach (DataRow dt in dt_UserComp.Rows)
                    {
                        int vUserId_ = Convert.ToInt32(dt["UserId"]);
                        int vCompCount = Convert.ToInt32(dt["CompCount"]);

                        if (vCompCount == 0)
                        {
                            vGuestCount += 1;
                            vSpaceCt += 1;
                        }
                        else
                        {
                            vGuestCount += 1;
                            vSpaceCt += vCompCount + 1;

                            if (vPermissionType == 4)
                            {
                                // Companions are looked up for the row's own user (vUserId_), not
                                // for the caller's vUserId.
                                DataTable dt_Comp = ocGuest.GetGuestCompanions(vUserId_, vEventId, 0);
                                if (dt_Comp == null) { throw new Exception(ocGuest.ErrorLog); }
                                vGuestCount += dt_Comp.Rows.Count;
                            }
                        }
                    }

                    // Nothing clamps the result, so it goes negative when spaces exceed the
                    // allowance: AllowedCount 3 with vSpaceCt 4 gives -1. For roles 1–3 it is
                    // still computed and summed into iGTR even though only 0 is written out.
                    int vGTotal = AllowedCount - vSpaceCt;

                    XmlElement AddedCount = myXmlDocument.CreateElement("AddedCount");
                    AddedCount.InnerText = Convert.ToString(vGuestCount);
                    myXMLElement_Guest.AppendChild(AddedCount);

                    // Uses the same role split as AllowedCount, so RemCount is 0 for roles 1–3 and
                    // vGTotal for any other role.
                    switch (vPermissionType)
                    {
                        case 1:
                        case 2:
                        case 3:
                            XmlElement RemCount = myXmlDocument.CreateElement("RemCount");
                            RemCount.InnerText = Convert.ToString(0);
                            myXMLElement_Guest.AppendChild(RemCount);
                            break;
                        default:
                            XmlElement aRemCount = myXmlDocument.CreateElement("RemCount");
                            aRemCount.InnerText = Convert.ToString("" + vGTotal + "");
                            myXMLElement_Guest.AppendChild(aRemCount);
                            break;
                    }

                    // Negative group values also enter this running total, so one over-full group
                    // lowers the event-wide RemainingCount.
                    iGTR += vGTotal;
                }

                // Appended after the loop, so RemainingCount is the last child of Guests,
                // following all Guest elements.
                switch (vPermissionType)
                {
                    case 1:
                    case 2:
                    case 3:
                        XmlElement RemainingCount = myXmlDocument.CreateElement("RemainingCount");
                        RemainingCount.InnerText = Convert.ToString(0);
                        myXmlRootElement.AppendChild(RemainingCount);
                        break;
                    default:
                        XmlElement aRemainingCount = myXmlDocument.CreateElement("RemainingCount");
                        aRemainingCount.InnerText = Convert.ToString("" + iGTR + "");
                        myXmlRootElement.AppendChild(aRemainingCount);
                        break;
                }

                // XmlDocument.Save creates or replaces the file at pfilepath; it is reached only
                // if every query above succeeded.
                myXmlDocument.Save(pfilepath);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventUserGroupRemCountXML :" + ex.Message;

                // The logged text adds the event id to cErrorLog; the caller sees only the false
                // return and the error fields.
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId + "", "Wedding");
                return false;
            }
        }

        /// <summary>
        /// Returns JSON with a Groups list, one entry per group the user can access. GuestCount is
        /// the number of event guests whose GuestGroupId matches that group. AllowedFlag is "1"
        /// only for the group id found under the name "Couple". Returns an empty string on failure.
        /// </summary>
        public string GetEventUserCount(int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();

                // Fetched once and filtered per group below, so the loop makes no further
                // guest-list query for each group.
                DataTable dt_Grp = ocGuest.GetEventUserNoCompanion(vEventId, 1, "");
                if (dt_Grp == null) { throw new Exception(ocGuest.ErrorLog); }

                DataTable dt_User = ocGuest.GetUserGroupAccess(vUserId, vEventId);
                if (dt_User == null) { throw new Exception(ocGuest.ErrorLog); }

                // A zero id without ErrorFlag is accepted; then no real group matches it and
                // AllowedFlag stays "0" on normal ids.
                int AllowedGroupId = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");
                if (AllowedGroupId == 0) { if (ocGuest.ErrorFlag == true) { throw new Exception(ocGuest.ErrorLog); } else { } }

                List<Dictionary<string, object>> Details = new List<Dictionary<string, object>>();

                foreach (DataRow dr in dt_User.Rows)
                {
                    int iGroupId = Convert.ToInt32(dr["GroupId"]);
                    string sGroupName = Convert.ToString(dr["GroupName"]);

                    Dictionary<string, object> Data_ = new Dictionary<string, object>();
                    Data_.Add("GroupId", Convert.ToString(iGroupId));
                    Data_.Add("GroupName", sGroupName);
                    // The group id is wrapped in quotes inside the filter expression and matched
                    // against GuestGroupId; a group with no guests yields an empty array and
                    // GuestCount 0.
                    DataRow[] drG = dt_Grp.Select("GuestGroupId='" + iGroupId + "'");
                    int vnoofguest = drG.Length;
                    // GuestCount is stored as an int, while GroupId and AllowedFlag are strings,
                    // so the JSON mixes number and string values.
                    Data_.Add("GuestCount", vnoofguest);
                    if (AllowedGroupId == iGroupId)
                    {
                        Data_.Add("AllowedFlag", Convert.ToString(1));
                    }
                    else
                    {
                        Data_.Add("AllowedFlag", Convert.ToString(0));
                    }
                    Details.Add(Data_);
                }

                Dictionary<string, object> AllData_ = new Dictionary<string, object>();
                AllData_.Add("Groups", Details);

                return giveJson(AllData_);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventUserCount :" + ex.Message;

                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId + "", "Wedding");
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns JSON with a Guests list for one group, with rows sorted by first name. Only the
        /// first row carries GroupId and GroupName; later rows hold empty strings for both. A group
        /// with no guests yields an empty list.
        /// </summary>
        public string GetEventUserGroup(int vEventId, int vUserId, int vGroupId)
        {
            try
            {
                ClearErrors();

                DataTable dt_Grp = ocGuest.GetEventUserNoCompanion(vEventId, 1, "");
                if (dt_Grp == null) { throw new Exception(ocGuest.ErrorLog); }

                List<Dictionary<string, object>> Details = new List<Dictionary<string, object>>();

                #region FIRST

                string vGroupName = ocGuest.GetGroupName(vGroupId, vEventId);
                // Here an empty group name always aborts, even when ocGuest.ErrorFlag is not set,
                // unlike the search method below.
                if (vGroupName == string.Empty) { throw new Exception(ocGuest.ErrorLog); }

                // The second argument sorts the matching rows by FirstName ascending, which
                // decides which guest gets the group header.
                DataRow[] drG = dt_Grp.Select("GuestGroupId='" + vGroupId + "'", "FirstName ASC");
                if (drG.Length != 0)
                {
                    // Flag for the first row; it is incremented once, so every later row takes the
                    // else branch.
                    int a = 0;
                    foreach (DataRow dr in drG)
                    {
                        int iUserId = Convert.ToInt32(dr["UserId"]);
                        string sFirstname = Convert.ToString(dr["FirstName"]);
                        string sLastname = Convert.ToString(dr["LastName"]);

                        Dictionary<string, object> Data_ = new Dictionary<string, object>();

                        if (a == 0)
                        {
                            Data_.Add("GroupId", Convert.ToString(vGroupId));
                            Data_.Add("GroupName", Convert.ToString(vGroupName));
                            a++;
                        }
                        else
                        {
                            Data_.Add("GroupId", "");
                            Data_.Add("GroupName", "");
                        }

                        Data_.Add("UserId", Convert.ToString(dr["UserId"]));
                        Data_.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                        // The JSON key is spelled "CratedBy" and holds CreatedName; anything
                        // reading this output depends on that exact key.
                        Data_.Add("CratedBy", Convert.ToString(dr["CreatedName"]));
                        Details.Add(Data_);
                    }
                }

                #endregion

                Dictionary<string, object> AllData_ = new Dictionary<string, object>();
                AllData_.Add("Guests", Details);

                return giveJson(AllData_);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventUserGroup :" + ex.Message;

                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId + "", "Wedding");
                return string.Empty;
            }
        }

        /// <summary>
        /// Same row shape as GetEventUserGroup, but across every group that has guests matching
        /// vSearchStr. Groups are emitted in the order their ids first appear in the search result.
        /// Within each group, rows are sorted by first name, and the first row carries the group
        /// header.
        /// </summary>
        public string GetEventUserSearch(int vEventId, int vUserId, string vSearchStr)
        {
            try
            {
                ClearErrors();

                DataTable dt_Grp = ocGuest.GetEventUserNoCompanion(vEventId, 1, vSearchStr);
                if (dt_Grp == null) { throw new Exception(ocGuest.ErrorLog); }

                // ToTable with distinct set to true keeps one row per GuestGroupId, so each group
                // is visited once, however many guests match.
                DataTable dt_GId = dt_Grp.DefaultView.ToTable(true, new string[] { "GuestGroupId" });

                List<Dictionary<string, object>> Details = new List<Dictionary<string, object>>();

                #region FIRST

                foreach (DataRow drG in dt_GId.Rows)
                {
                    int iGroupId = Convert.ToInt32(drG["GuestGroupId"]);
                    string sGroupName = ocGuest.GetGroupName(iGroupId, vEventId);
                    // An empty name is tolerated unless ErrorFlag is set; the group is then
                    // emitted with a blank GroupName.
                    if (sGroupName == string.Empty)
                    {
                        if (ocGuest.ErrorFlag == true) { throw new Exception(ocGuest.ErrorLog); }
                        else { }
                    }

                    // Filters the search-limited table, so only matching guests appear under each
                    // group, not the group's full membership.
                    DataRow[] drG2 = dt_Grp.Select("GuestGroupId='" + iGroupId + "'", "FirstName ASC");
                    if (drG2.Length != 0)
                    {
                        int a = 0;

                        foreach (DataRow dr in drG2)
                        {
                            int iUserId = Convert.ToInt32(dr["UserId"]);
                            string sFirstname = Convert.ToString(dr["FirstName"]);
                            string sLastname = Convert.ToString(dr["LastName"]);

                            Dictionary<string, object> Data_ = new Dictionary<string, object>();

                            if (a == 0)
                            {
                                Data_.Add("GroupId", Convert.ToString(iGroupId));
                                Data_.Add("GroupName", Convert.ToString(sGroupName));
                                a++;
                            }
                            else
                            {
                                Data_.Add("GroupId", "");
                                Data_.Add("GroupName", "");
                            }

                            Data_.Add("UserId", Convert.ToString(dr["UserId"]));
                            Data_.Add("UserName", Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]));
                            Data_.Add("CratedBy", Convert.ToString(dr["CreatedName"]));
                            Details.Add(Data_);
                        }
                    }
                } 

                #endregion

                Dictionary<string, object> AllData_ = new Dictionary<string, object>();
                AllData_.Add("Guests", Details);

                return giveJson(AllData_);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventUserSearch :" + ex.Message;

                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId + "", "Wedding");
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns one JSON object holding the user's name, mobile, email and dialing code, plus
        /// UserTotal and EventDate. UserTotal is the number of rows from GetEventGuestTotal.
        /// EventDate is written as day-month-year, or as an empty string when no date is found.
        /// Returns an empty string on failure.
        /// </summary>
        public string GetUserEventDetails(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();

                DataTable dt_User = ocGuest.GetUserDetailsNew(vUserId);
                if (dt_User == null) { throw new Exception(ocGuest.ErrorLog); }

                Dictionary<string, object> Data_ = new Dictionary<string, object>();

                string vUserName = string.Empty;
                string vMobile = string.Empty;
                string vEmail = string.Empty;                
                string vDCode = string.Empty;

                // If several rows come back, the last one wins; if none come back, all four fields
                // stay empty, but UserId is still output.
                foreach (DataRow dr in dt_User.Rows)
                {
                    vUserName = Convert.ToString(dr["UserName"]);
                    vMobile = Convert.ToString(dr["MobileNumber"]);
                    vEmail = Convert.ToString(dr["Email"]);
                    vDCode = Convert.ToString(dr["DialingCode"]);
                }

                Data_.Add("UserId", Convert.ToString(vUserId));
                Data_.Add("UserName", Convert.ToString(vUserName));
                Data_.Add("MobileNumber", Convert.ToString(vMobile));
                Data_.Add("Email", Convert.ToString(vEmail));
                Data_.Add("DialingCode", vDCode);

                DataTable dt_Guest = ocGuest.GetEventGuestTotal(vEventId);
                if (dt_Guest == null) { throw new Exception(ocGuest.ErrorLog); }

                // The total is the row count of the returned table, so it counts rows, not any
                // quantity column inside them.
                int vTotal = dt_Guest.Rows.Count;
                Data_.Add("UserTotal", Convert.ToString(vTotal));

                DateTime vEventDate = ocGuest.GetTopEventDate(vEventId);

                // The sentinel date compared here means no event date; it is an error only when
                // ocGuest.ErrorFlag is set.
                if (vEventDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocGuest.ErrorFlag == true) { throw new Exception(ocGuest.ErrorLog); }
                    else { }
                }

                // Comparison uses yyyy-MM-dd while output uses dd-MM-yyyy; changing either format
                // string affects which branch is taken or what clients parse.
                if (vEventDate.ToString("yyyy-MM-dd") == "1900-01-01") { Data_.Add("EventDate", Convert.ToString("")); }
                else { Data_.Add("EventDate", vEventDate.ToString("dd-MM-yyyy")); }

                return giveJson(Data_);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserEventDetails :" + ex.Message;

                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId + "", "Wedding");
                return string.Empty;
            }
        }

        /// <summary>
        /// Updates only the fields that differ from the stored user row. Email and mobile are each
        /// checked for an existing owner before being written. First name, last name and adult
        /// status are written together in one call. Returns JSON with success "1" and empty data,
        /// or success "0" with a message.
        /// </summary>
        public string UpdateUserDetails(int vUserId, string vFirstName, string vLastName, string vEmail, string vContactNo, string vDialingCode, int vAdultStatus)
        {
            try
            {
                ClearErrors();
                
                DataTable dt_User = ocGuest.GetUserDetailsById(vUserId);
                if (dt_User == null) { throw new Exception(ocGuest.ErrorLog); }

                string fn = string.Empty;
                string ln = string.Empty;
                string eml = string.Empty;
                string mnum = string.Empty;
                string dCode = string.Empty;
                int ads = 0;
                string orgImg = string.Empty;

                // Last row wins; with no rows the stored values stay empty or 0, so any non-empty
                // input counts as a change.
                foreach (DataRow dr in dt_User.Rows)
                {
                    fn = Convert.ToString(dr["FirstName"]);
                    ln = Convert.ToString(dr["LastName"]);

                    mnum = Convert.ToString(dr["UserPhone"]);
                    dCode = Convert.ToString(dr["DialingCode"]);

                    eml = Convert.ToString(dr["UserEmail"]);

                    ads = Convert.ToInt32(dr["AdultStatus"]);

                    orgImg = Convert.ToString(dr["UserImage"]);
                }

                // An empty vEmail leaves the stored email untouched; there is no way to clear it
                // through this method.
                if (vEmail != string.Empty)
                {
                    if (eml != vEmail)
                    {
                        //check email
                        DataTable dt_Email = ocGuest.CheckEmailexits(vEmail);
                        if (dt_Email == null) { throw new Exception(ocGuest.ErrorLog); }
                        // Any existing row blocks the change. The method returns early, so the
                        // mobile and name steps are skipped.
                        if (dt_Email.Rows.Count > 0)
                        { 
                            Dictionary<string, string> Details = new Dictionary<string, string>();
                            Details.Add("success", "0");                            
                            Details.Add("data", "Email is already exists");
                            return giveJson(Details);
                        }
                        else
                        {
                            // Writes happen one by one. If the later mobile check finds a
                            // duplicate, the email written here stays saved while the method
                            // reports success "0".
                            bool a = ocGuest.UpdateUserEmail(vUserId, vEmail);
                            if (a == false) { throw new Exception(ocGuest.ErrorLog); }
                        }
                    }
                }
                if (vContactNo != string.Empty)
                {
                    // A change to only the dialing code also triggers the check, because the pair
                    // is checked together.
                    if (mnum != vContactNo || dCode != vDialingCode)
                    {
                        //check mobile number
                        DataTable dt_Mobile = ocGuest.CheckMobileNumberWithDCode(vContactNo, vDialingCode);
                        if (dt_Mobile == null) { throw new Exception(ocGuest.ErrorLog); }
                        if (dt_Mobile.Rows.Count > 0)
                        { 
                            Dictionary<string, string> Details = new Dictionary<string, string>();
                            Details.Add("success", "0");
                            Details.Add("data", "Mobile is already exists");
                            return giveJson(Details);
                        }
                        else
                        {
                            bool b = ocGuest.UpdateUserMobile(vUserId, vContactNo, vDialingCode);
                            if (b == false) { throw new Exception(ocGuest.ErrorLog); }
                        }
                    }
                }

                // Names and adult status are always compared, even when empty, so an empty
                // vFirstName replaces a stored first name.
                if (fn != vFirstName || ln != vLastName || ads != vAdultStatus)
                {
                    bool d = ocGuest.UpdateUserDetailsFLA(vUserId, vFirstName, vLastName, vAdultStatus);
                    if (d == false) { throw new Exception(ocGuest.ErrorLog); }
                }

                Dictionary<string, string> Data_ = new Dictionary<string, string>();
                Data_.Add("success", "1");
                Data_.Add("data", "");
                return giveJson(Data_);
            }
            catch (Exception ex)
            {
                // Unlike the other methods, failure still returns JSON, with success "0" and the
                // cErrorLog text in data, rather than an empty string.
                cErrorFlag = true;
                cErrorLog = "UpdateUserDetails :" + ex.Message;

                objErr.GetErrorMessage(cErrorLog , "Wedding");
                Dictionary<string, string> Details = new Dictionary<string, string>();
                Details.Add("success", "0");                
                Details.Add("data", cErrorLog);
                return giveJson(Details);
            }
        }
    }
}
