/*
 * Builds XML files on disk, and one JSON string, about a user's details, group access, per-group
 * attendance counts and unseated guests for an event, using DataTables returned by ocGuest. Each
 * XML method follows the same path: call ClearErrors, query ocGuest, treat a null table as failure
 * with ocGuest.ErrorLog as the message, build an XmlDocument with a utf-8 declaration, save it to
 * the given path and return true. Any exception is caught, cErrorFlag is set, cErrorLog gets a
 * method prefix and the method returns false. GetUserBasicDetailsXML calls
 * GetEventUserGroupRemCount and reads cErrorFlag before parsing its JSON, because that method
 * returns error text instead of JSON when it fails.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections.Generic;
using Jayrock.Json.Conversion;
using Jayrock.Json;
using ErrorHandler;
using BOConnection;

namespace Guest
{
    public partial class GuestXMLWeb
    {
        #region GetUserBasicDetailsXML

        /// <summary>
        /// Writes a UserDetails document. It holds the role of vUserId, the users returned for the
        /// event, the user's own fields with parent and deletion data, then the remaining count and
        /// group list for the user vLUserId, and finally the country list. The elements appear in
        /// the order they are appended here.
        /// </summary>
        public bool GetUserBasicDetailsXML(int vUserId, int vEventId, string pfilepath, int vLUserId)
        {
            try
            {
                ClearErrors();

                // The third argument 1 is passed through unchanged. A null table means the data
                // layer failed, and its ErrorLog becomes the message recorded by the catch block
                // below.
                DataTable dt = ocGuest.GetUserBasicDetails(vUserId, vEventId, 1);

                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // The role is written into the Role element as returned. No ErrorFlag check
                // follows this call, unlike the later role lookup.
                int roleid = ocGuest.GetUserRole(vUserId);

                XmlDocument doc = new XmlDocument();

                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(dec);

                XmlElement Root = doc.CreateElement("UserDetails");
                doc.AppendChild(Root);

                XmlElement Role = doc.CreateElement("Role");
                Role.InnerText = roleid.ToString();
                Root.AppendChild(Role);

                // Here a null table counts as a failure only when ocGuest.ErrorFlag is set.
                DataTable dt7 = ocGuest.GetUserCreatedName(vEventId);

                if (dt7 == null)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }

                // AddedbyList gets one User child per row of dt7, each holding UserId and
                // UserName. With no rows it is written empty.
                XmlElement AddedbyList = doc.CreateElement("AddedbyList");
                Root.AppendChild(AddedbyList);


                foreach (DataRow dr in dt7.Rows)
                {
                    XmlElement User = doc.CreateElement("User");
                    AddedbyList.AppendChild(User);

                    XmlElement UserId = doc.CreateElement("UserId");
                    UserId.InnerText = Convert.ToString(dr["UserId"]);
                    User.AppendChild(UserId);

                    XmlElement UserName = doc.CreateElement("UserName");
                    UserName.InnerText = Convert.ToString(dr["UserName"]);
                    User.AppendChild(UserName);
                }
           
                // Each row's fields are appended straight under Root with no wrapper element. With
                // two rows the whole sequence from UserId to DeletedOn is repeated as flat
                // siblings, in row order.
                foreach (DataRow dr in dt.Rows )
                {
                    XmlElement UserId = doc.CreateElement("UserId");
                    UserId.InnerText = Convert.ToString(dr["UserId"]);
                    Root.AppendChild(UserId);

                    XmlElement FirstName = doc.CreateElement("FirstName");
                    FirstName.InnerText = Convert.ToString(dr["FirstName"]);
                    Root.AppendChild(FirstName);

                    XmlElement LastName = doc.CreateElement("LastName");
                    LastName.InnerText = Convert.ToString(dr["LastName"]);
                    Root.AppendChild(LastName);

                    XmlElement GroupId = doc.CreateElement("GroupId");
                    GroupId.InnerText = Convert.ToString(dr["GroupId"]);
                    Root.AppendChild(GroupId);

                    XmlElement GroupName = doc.CreateElement("GroupName");
                    GroupName.InnerText = Convert.ToString(dr["GroupName"]);
                    Root.AppendChild(GroupName);

                    XmlElement Email = doc.CreateElement("Email");
                    Email.InnerText = Convert.ToString(dr["Email"]);
                    Root.AppendChild(Email);

                    XmlElement ContactNo = doc.CreateElement("ContactNo");
                    ContactNo.InnerText = Convert.ToString(dr["ContactNo"]);
                    Root.AppendChild(ContactNo);

                    XmlElement DialingCode = doc.CreateElement("DialingCode");
                    DialingCode.InnerText = Convert.ToString(dr["DialingCode"]);
                    Root.AppendChild(DialingCode);

                    XmlElement AdultStatus = doc.CreateElement("AdultStatus");
                    AdultStatus.InnerText = Convert.ToString(dr["AdultStatus"]);
                    Root.AppendChild(AdultStatus);

                    XmlElement CompCount = doc.CreateElement("CompCount");
                    CompCount.InnerText = Convert.ToString(dr["CompCount"]);
                    Root.AppendChild(CompCount);

                    XmlElement CreatedBy = doc.CreateElement("CreatedBy");
                    CreatedBy.InnerText = Convert.ToString(dr["CreatedBy"]);
                    Root.AppendChild(CreatedBy);

                    XmlElement CreatedOn = doc.CreateElement("CreatedOn");
                    CreatedOn.InnerText = Convert.ToString(dr["CreatedOn"]);
                    Root.AppendChild(CreatedOn);

                    XmlElement SignupStatus = doc.CreateElement("SignupStatus");
                    SignupStatus.InnerText = Convert.ToString(dr["SignupStatus"]);
                    Root.AppendChild(SignupStatus);

                    // CheckUserParent is called with vUserId and vEventId, not with values from
                    // the row, so every iteration gets the same parent data.
                    DataTable dtp = ocGuest.CheckUserParent(vUserId, vEventId);

                    if (dtp == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    // Both values stay 0 when dtp has no rows, and 0 means no parent below. When
                    // there are several rows, the last row's values are the ones kept.
                    int parentId = 0;
                    int parentStatus = 0;

                    foreach (DataRow dr1 in dtp.Rows)
                    {
                        parentId = Convert.ToInt32(dr1["ParentId"]);
                        parentStatus = Convert.ToInt32(dr1["ParentStatus"]);
                    }

                    XmlElement ParentId = doc.CreateElement("ParentId");
                    ParentId.InnerText = Convert.ToString(parentId);
                    Root.AppendChild(ParentId);

                    // The name lookup also runs when parentId is 0. In that case it only adds an
                    // empty or unrelated name if that id has rows.
                    DataTable dt1 = ocGuest.GetUserName(parentId);

                    if (dt1 == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    // With no row, name stays empty and ParentName is written as an empty element.
                    // A row with FirstName "A" and LastName "B" gives "A B".
                    string name = string.Empty;

                    foreach (DataRow dr1 in dt1.Rows)
                    {
                        name = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);
                    }

                    XmlElement ParentName = doc.CreateElement("ParentName");
                    if (name != "")
                    {
                        ParentName.InnerText = Convert.ToString(name);
                    }
                    Root.AppendChild(ParentName);

                    // DeletedBy and DeletedOn are appended empty first and filled in below, so
                    // they always come right after ParentName.
                    XmlElement DeletedBy = doc.CreateElement("DeletedBy");
                    Root.AppendChild(DeletedBy);

                    XmlElement DeletedOn = doc.CreateElement("DeletedOn");
                    Root.AppendChild(DeletedOn);

                    // Only a parent whose parentStatus is 2 gets deletion data from
                    // GetEventGuestDelete, and the last row wins there. A parent with any other
                    // status, and a user with no parent, get empty strings in both elements.
                    if (parentId != 0)
                    {
                        if (parentStatus == 2)
                        {
                            DataTable dt2 = ocGuest.GetEventGuestDelete(parentId, vEventId);

                            if (dt2 == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                            string dBy = string.Empty;
                            string dOn = string.Empty;

                            foreach (DataRow dr2 in dt2.Rows)
                            {
                                dBy = Convert.ToString(dr2["DeletedBy"]);
                                dOn = Convert.ToString(dr2["DeletedOn"]);
                            }

                            DeletedBy.InnerText = Convert.ToString(dBy);
                            DeletedOn.InnerText = Convert.ToString(dOn);
                        }
                        else
                        {
                            DeletedBy.InnerText = "";
                            DeletedOn.InnerText = "";
                        }
                    }
                    else
                    {
                        DeletedBy.InnerText = "";
                        DeletedOn.InnerText = "";
                    }
                }

                // The remaining counts are computed for vLUserId, the second user, not for
                // vUserId. GetEventUserGroupRemCount sets cErrorFlag and returns its error text
                // when it fails, so the flag has to be checked before the text is parsed as JSON.
                var vGrpRemain = GetEventUserGroupRemCount(vLUserId, vEventId);

                if (cErrorFlag == true)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // The JSON parses into a JsonObject, and only its top-level RemainingCount is
                // used. GetEventUserGroupRemCount stores that value as a string, for example "6".
                JsonObject jarray = JsonConvert.Import<JsonObject>(vGrpRemain);

                var vRmgrp = Convert.ToString(((Object)jarray["RemainingCount"]).ToString());

                XmlElement edRemGRP = doc.CreateElement("RemainingCount");
                edRemGRP.InnerText = vRmgrp;
                Root.AppendChild(edRemGRP);

                // The role of vLUserId decides which group list is written. A role of 0 stops the
                // method only when ocGuest.ErrorFlag is also set; otherwise it falls through to
                // the non-guest branch.
                int vRole = ocGuest.GetUserEventRole(vLUserId, vEventId);

                if (vRole == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // Groups is appended to Root before it is filled, so it sits between
                // RemainingCount and CountryList in the output.
                XmlElement edGroup = doc.CreateElement("Groups");
                Root.AppendChild(edGroup);


                DataTable dt3 = null;

                // A Guest role gets only the groups it can access, read from the GroupId and
                // GroupName columns. Every other role gets all of the event's groups from
                // GetEventGroupMaster, read from the GGroupId and GGroupName columns. Both
                // branches write the same element names, so consumers see one shape.
                if (vRole == (int)EventRoles.Guest)
                {
                    dt3 = ocGuest.GetUserGroupAccess(vLUserId, vEventId);

                    if (dt3 == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    foreach (DataRow dr2 in dt3.Rows)
                    {
                        XmlElement Group = doc.CreateElement("Group");
                        edGroup.AppendChild(Group);

                        XmlElement GroupId = doc.CreateElement("GroupId");
                        GroupId.InnerText = Convert.ToString(dr2["GroupId"]);
                        Group.AppendChild(GroupId);

                        XmlElement GroupName = doc.CreateElement("GroupName");
                        GroupName.InnerText = Convert.ToString(dr2["GroupName"]);
                        Group.AppendChild(GroupName);
                    }  
                }
                else
                {
                    dt3 = ocGuest.GetEventGroupMaster(vEventId);

                    if (dt3 == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    foreach (DataRow dr2 in dt3.Rows)
                    {
                        XmlElement Group = doc.CreateElement("Group");
                        edGroup.AppendChild(Group);

                        XmlElement GroupId = doc.CreateElement("GroupId");
                        GroupId.InnerText = Convert.ToString(dr2["GGroupId"]);
                        Group.AppendChild(GroupId);

                        XmlElement GroupName = doc.CreateElement("GroupName");
                        GroupName.InnerText = Convert.ToString(dr2["GGroupName"]);
                        Group.AppendChild(GroupName);
                    } 
                }

                // The country list is appended last. Each Country holds CountryId, CountryName and
                // CountryCode, in table row order.
                DataTable dt5 = ocGuest.GetCountryList();

                if (dt5 == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlElement CountryList = doc.CreateElement("CountryList");

                Root.AppendChild(CountryList);

                foreach (DataRow dr3 in dt5.Rows)
                {
                    XmlElement Country = doc.CreateElement("Country");
                    CountryList.AppendChild(Country);
                    XmlElement CountryId = doc.CreateElement("CountryId");
                    CountryId.InnerText = Convert.ToString(dr3["CountryId"]);
                    Country.AppendChild(CountryId);
                    XmlElement CountryName = doc.CreateElement("CountryName");
                    CountryName.InnerText = Convert.ToString(dr3["CountryName"]);
                    Country.AppendChild(CountryName);

                    XmlElement ecCountryCode = doc.CreateElement("CountryCode");
                    ecCountryCode.InnerText = Convert.ToString(dr3["CountryCode"]);
                    Country.AppendChild(ecCountryCode);
                }

                // Save runs only after the whole tree has been built, so an exception at any
                // earlier step leaves nothing written to pfilepath by this call.
                doc.Save(pfilepath);


                return true;
            }
            catch (Exception ex)
            {
                // Callers learn why the call failed by reading cErrorLog after it returns false.
                // The message is prefixed with the method name.
                cErrorFlag = true;
                cErrorLog = "GetUserBasicDetailsXML :" + ex.Message;
                return false;
            }
        }

        #endregion

        #region "GetEventUserGroupRemCount"

        /// <summary>
        /// Returns a JSON object with a Groups array and a total RemainingCount for the groups
        /// vUserId can access. Each Groups entry holds GroupId, GroupName, AllowedCount, AddedCount
        /// and RemainingCount, all as strings. The method makes two passes over the same group
        /// rows: the first counts plain rows per group, and the second counts guests with their
        /// companions to build the total.
        /// </summary>
        public string GetEventUserGroupRemCount(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();

                // A role of 0 stops the method only when ocGuest.ErrorFlag is set. The role is
                // used later to force every remaining count to 0 for admin and client roles.
                int vROle = ocGuest.GetUserEventRole(vUserId, vEventId);

                if (vROle == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // This one table drives both passes. An empty table yields an empty Groups array
                // and a RemainingCount of "0".
                DataTable dtgroup = ocGuest.GetUserGroupAccess(vUserId, vEventId);

                if (dtgroup == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                List<Dictionary<string, object>> evarentList = new List<Dictionary<string, object>>();

                foreach (DataRow dr1 in dtgroup.Rows)
                {
                    int groupId = Convert.ToInt32(dr1["GroupId"]);

                    string groupName = Convert.ToString(dr1["GroupName"]);

                    int allowCount = Convert.ToInt32(dr1["AllowedCount"]);

                    // The event group id is mapped to a group id that is compared with
                    // UserGroups.Couple below. A result of 0 stops the method only when an error
                    // is flagged.
                    int userGrpId = ocGuest.GetGroupIdByEventGroupId(groupId);

                    if (userGrpId == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }

                    Dictionary<string, object> eventData = new Dictionary<string, object>();

                    eventData.Add("GroupId", Convert.ToString(groupId));

                    eventData.Add("GroupName", groupName);

                    eventData.Add("AllowedCount", Convert.ToString(allowCount));

                    // Each returned row counts as one added user; companion counts are ignored in
                    // this pass. AllowedCount 10 with 3 rows gives AddedCount "3" and a per-group
                    // remaining count of 7. rCount can go negative if more rows than allowed
                    // exist.
                    DataTable dtmygroup = ocGuest.GetUserWithCompCountAddByUserGroupId(vUserId, vEventId, groupId);

                    if (dtmygroup == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    int myTotalCount = 0;
                    int rCount;

                    foreach (DataRow dr4 in dtmygroup.Rows)
                    {
                        myTotalCount++;
                    }

                    rCount = allowCount - myTotalCount;

                    eventData.Add("AddedCount", Convert.ToString(myTotalCount));

                    // SuperAdmin, PlannerAdmin and Client roles always get "0" per group. For
                    // other roles the Couple group also gets "0", and every other group gets
                    // allowed minus added.
                    if (vROle == (int)EventRoles.SuperAdmin || vROle == (int)EventRoles.PlannerAdmin
                        || vROle == (int)EventRoles.Client)
                    {
                        eventData.Add("RemainingCount", Convert.ToString(0));
                    }
                    else
                    {
                        if (userGrpId == (int)UserGroups.Couple)
                        {
                            eventData.Add("RemainingCount", Convert.ToString(0));
                        }
                        else
                        {
                            eventData.Add("RemainingCount", Convert.ToString(rCount));
                        }
                    }

                    evarentList.Add(eventData);
                }

                // The total comes from a separate query (the NoComp variant) and counts
                // companions, so it can differ from the sum of the per-group values above. Unlike
                // the per-group values, the Couple group is not zeroed here.
                int groupRemainCount = 0;

                foreach (DataRow dr1 in dtgroup.Rows)
                {
                    int groupId = Convert.ToInt32(dr1["GroupId"]);

                    int allowCount = Convert.ToInt32(dr1["AllowedCount"]);

                    DataTable dtmygroup = ocGuest.GetUserWithCompCountAddByUserGroupIdNoComp(vUserId, vEventId, groupId);

                    if (dtmygroup == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    int myTotalCount1 = 0;
            
                    foreach (DataRow dr4 in dtmygroup.Rows)
                    {
                        // A CompCount that cannot be converted, such as a DBNull, throws, and the
                        // whole call then fails.
                        int compcount = Convert.ToInt32(dr4["CompCount"]);
                        // A guest with no companions counts as 1, and a guest with n companions
                        // counts as n + 1. With AllowedCount 10 and rows with CompCount 0 and 2,
                        // the used count is 1 + 3 = 4, so this group adds 6 to the total.
                        if (compcount == 0)
                        {
                            myTotalCount1++;
                        }
                        else
                        {
                            myTotalCount1 = myTotalCount1 + compcount + 1;
                        }
                    }

                    // Each group's difference is added even when it is negative, so an over-filled
                    // group lowers the total.
                    groupRemainCount = groupRemainCount + (allowCount - myTotalCount1);
                }

                // The top-level object pairs the Groups list with the total. Both are serialized
                // by giveJson, and GetUserBasicDetailsXML reads the RemainingCount value as a
                // string.
                Dictionary<string, object> eventData1 = new Dictionary<string, object>();

                eventData1.Add("Groups", evarentList);
                // The same three roles that got zero per-group values also get a total of "0",
                // whatever the second pass computed.
                if (vROle == (int)EventRoles.SuperAdmin || vROle == (int)EventRoles.PlannerAdmin
                        || vROle == (int)EventRoles.Client)
                {
                    eventData1.Add("RemainingCount", Convert.ToString(0));
                }
                else
                {
                    eventData1.Add("RemainingCount", Convert.ToString(groupRemainCount));
                }

                return giveJson(eventData1);
            }
            catch (Exception ex)
            {
                // On failure the error text itself is returned in place of JSON. It is also passed
                // to objErr.GetErrorMessage with the argument "Wedding", so callers must check
                // cErrorFlag before parsing the result.
                cErrorFlag = true;
                cErrorLog = "GetEventUserGroupRemCount :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog, Convert.ToString("Wedding"));
                return cErrorLog;
            }
        }

        #endregion

        #region GetUserGroupAccessXML

        /// <summary>
        /// Writes a GroupAccess document. It holds the role of vUserId and one Group element for
        /// every group of the event, each merged with the user's access row for that group when one
        /// exists.
        /// </summary>
        public bool GetUserGroupAccessXML(int vUserId, int vEventId, string pFilepath)
        {
            try
            {
                ClearErrors();

                // The role is written without an error check, like the role lookup in
                // GetUserBasicDetailsXML.
                int vRole = ocGuest.GetUserRole(vUserId);

                DataTable dt = ocGuest.GetUserGroupAccessEvent(vUserId, vEventId);

                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable dt1 = ocGuest.GetEventGroupMaster(vEventId);

                if (dt1 == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // The Couple group is found by its name. A result of 0 with no error flag means no
                // group is marked, unless a group id is itself 0.
                int coupleGrpId = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");

                if(coupleGrpId == 0)
                {
                    if(ocGuest.ErrorFlag == true)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                XmlDocument doc = new XmlDocument();

                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(dec);

                XmlElement Root = doc.CreateElement("GroupAccess");
                doc.AppendChild(Root);

                XmlElement Role = doc.CreateElement("Role");
                Role.InnerText = vRole.ToString();
                Root.AppendChild(Role);


                // The event's group master list decides which groups appear, so a group in dt that
                // is missing from dt1 is never written.
                foreach (DataRow dr in dt1.Rows)
                {
                    XmlElement Group = doc.CreateElement("Group");
                    Root.AppendChild(Group);


                    int vGroupId = Convert.ToInt32(dr["GGroupId"]);
                    string vGroupName = Convert.ToString(dr["GGroupName"]);
                    int gMasterId = Convert.ToInt32(dr["GMasterId"]);
                    int allowFlag = 0;

                    // AllowFlag is 1 only for the Couple group and 0 for all others, whether or
                    // not the user has an access row for it.
                    if (vGroupId == coupleGrpId)
                    {
                        allowFlag = 1;
                    }

                    // DataTable.Select filters dt by GroupId with a quoted literal. When several
                    // rows match, the last one supplies AllowAccess and AllowedCount; the count is
                    // written under the element name AllowCount.
                    DataRow[] dr1 = dt.Select("GroupId='" + vGroupId + "'");

                    if (dr1.Length != 0)
                    {
                        int fAccess = 0;
                        int allowCount = 0;

                        foreach (DataRow dr2 in dr1)
                        {
                            fAccess = Convert.ToInt32(dr2["AllowAccess"]);
                            allowCount = Convert.ToInt32(dr2["AllowedCount"]);
                        }

                        XmlElement GroupId = doc.CreateElement("GroupId");
                        GroupId.InnerText = Convert.ToString(vGroupId);
                        Group.AppendChild(GroupId);

                        XmlElement GroupName = doc.CreateElement("GroupName");
                        GroupName.InnerText = vGroupName;
                        Group.AppendChild(GroupName);

                        XmlElement AllowAccess = doc.CreateElement("AllowAccess");
                        AllowAccess.InnerText = Convert.ToString(fAccess);
                        Group.AppendChild(AllowAccess);

                        XmlElement AllowCount = doc.CreateElement("AllowCount");
                        AllowCount.InnerText = Convert.ToString(allowCount);
                        Group.AppendChild(AllowCount);

                        XmlElement GMasterId = doc.CreateElement("GMasterId");
                        GMasterId.InnerText = Convert.ToString(gMasterId);
                        Group.AppendChild(GMasterId);

                        XmlElement AllowFlag = doc.CreateElement("AllowFlag");
                        AllowFlag.InnerText = Convert.ToString(allowFlag);
                        Group.AppendChild(AllowFlag);
                    }
                    else
                    {
                        // A group with no access row for the user is still listed, with
                        // AllowAccess and AllowCount both forced to "0".
                        XmlElement GroupId = doc.CreateElement("GroupId");
                        GroupId.InnerText = Convert.ToString(vGroupId);
                        Group.AppendChild(GroupId);

                        XmlElement GroupName = doc.CreateElement("GroupName");
                        GroupName.InnerText = vGroupName;
                        Group.AppendChild(GroupName);

                        XmlElement AllowAccess = doc.CreateElement("AllowAccess");
                        AllowAccess.InnerText = "0";
                        Group.AppendChild(AllowAccess);

                        XmlElement AllowCount = doc.CreateElement("AllowCount");
                        AllowCount.InnerText = "0";
                        Group.AppendChild(AllowCount);

                        XmlElement GMasterId = doc.CreateElement("GMasterId");
                        GMasterId.InnerText = Convert.ToString(gMasterId);
                        Group.AppendChild(GMasterId);

                        XmlElement AllowFlag = doc.CreateElement("AllowFlag");
                        AllowFlag.InnerText = Convert.ToString(allowFlag);
                        Group.AppendChild(AllowFlag);
                    }
                }

                doc.Save(pFilepath);

                return true;
            }
            catch (Exception ex)
            {
                // The message prefix matches this method's name, so callers can tell which builder
                // failed.
                cErrorFlag = true;
                cErrorLog = "GetUserGroupAccessXML :" + ex.Message;
                return false;
            }
        }

        #endregion 

        #region "GetEventOccGroupFilterCountXML"

        /// <summary>
        /// Writes a Guests document with one Group per group the user can access. For occasion
        /// vOccId each group gets a TotalCount chosen by vFAttend: values 0, 1 and 2 count rows
        /// with that UserStatus, and any other value counts the rows returned by
        /// GetGroupUserNotInviteOcc.
        /// </summary>
        public bool GetEventOccGroupFilterCountXML(int userid, int vOccId, int vEventId, int vFAttend, string pFilepath)
        {
            try
            {
                ClearErrors();

                DataTable dt = ocGuest.GetUserGroupAccess(userid, vEventId);

                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlDocument doc = new XmlDocument();

                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(dec);

                XmlElement Root = doc.CreateElement("Guests");
                doc.AppendChild(Root);

                foreach (DataRow dr in dt.Rows)
                {

                    int vGroupId = Convert.ToInt32(dr["GroupId"]);
                    string vGroupName = Convert.ToString(dr["GroupName"]);

                    int rCount = 0;
                                        
                    // The status table is fetched for every group, including the case where
                    // vFAttend falls through to the last branch and the table is unused. A null
                    // table still fails the call there.
                    DataTable dt1 = ocGuest.GetGroupUserOccStatus(vGroupId, vEventId, vOccId, userid);

                    if (dt1 == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    // Every branch sets flag to true, so each accessible group gets a Group
                    // element even when its count is 0.
                    bool flag = false;

                    if (vFAttend == 0)
                    {                    
                        // The quoted value is compared with the UserStatus column by
                        // DataTable.Select. With vFAttend 0 and rows of status 0, 1 and 0, the
                        // count is 2.
                        DataRow[] dr1 = dt1.Select("UserStatus='0'");

                        int pCount = dr1.Length;

                        flag = true;

                        rCount = pCount;
                    }
                    else if (vFAttend == 1)
                    {                       
                        DataRow[] dr1 = dt1.Select("UserStatus='1'");

                        int pCount = dr1.Length;


                        flag = true;

                        rCount = pCount;
                    }
                    else if (vFAttend == 2)
                    {          
                        DataRow[] dr1 = dt1.Select("UserStatus='2'");

                        int pCount = dr1.Length;

                        flag = true;

                        rCount = pCount;
                    }
                    else
                    {
                        // The fourth case counts every row of a different query, with no status
                        // filter applied.
                        DataTable dt2 = ocGuest.GetGroupUserNotInviteOcc(vGroupId, vEventId, vOccId, userid);

                        if (dt2 == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        int pCount = dt2.Rows.Count;

                        flag = true;

                        rCount = pCount;
                    }

                    if (flag == true)
                    {
                        XmlElement Group = doc.CreateElement("Group");
                        Root.AppendChild(Group);

                        XmlElement GrpId = doc.CreateElement("GroupId");
                        GrpId.InnerText = Convert.ToString(vGroupId);
                        Group.AppendChild(GrpId);

                        XmlElement GrpName = doc.CreateElement("GroupName");
                        GrpName.InnerText = vGroupName;
                        Group.AppendChild(GrpName);

                        XmlElement TotalCount = doc.CreateElement("TotalCount");
                        TotalCount.InnerText = rCount.ToString();
                        Group.AppendChild(TotalCount);


                    }
                }

                // The file is written once, after all groups are processed.
                doc.Save(pFilepath);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The prefix written here is GetGuestOccListFilterGroup, and that is the text
                // callers will find at the start of cErrorLog.
                cErrorLog = "GetGuestOccListFilterGroup :" + ex.Message;
                return false;
            }
        }

        #endregion
                
        #region "GetAllUserXML"

        /// <summary>
        /// Writes a UserList document of the guests of occasion vOccId who have no row in the chair
        /// allocation table. Each entry holds their details, companion count, parent name, menu
        /// rows and drink rows.
        /// </summary>
        public bool GetAllUserXML(int vOccId, int vEventId, string vFilePath)
        {
            try
            {
                ClearErrors();

                DataTable dt = ocGuest.GetAllGuest(vOccId, vEventId);

                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable dt1 = ocGuest.GetChairAllocatUser(vOccId, vEventId);

                if (dt1 == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlDocument doc = new XmlDocument();

                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(dec);

                XmlElement Root = doc.CreateElement("UserList");
                doc.AppendChild(Root);

                foreach (DataRow dr in dt.Rows)
                {
                    int vUserId = Convert.ToInt32(dr["UserId"]);

                    // A user with any allocation row is skipped completely, so the output lists
                    // only guests without an allocation.
                    DataRow[] dr1 = dt1.Select("UserId='" + vUserId + "'");

                    if (dr1.Length == 0)
                    {
                        XmlElement TableList = doc.CreateElement("TableDetails");
                        Root.AppendChild(TableList);

                        XmlElement UserId = doc.CreateElement("UserId");
                        UserId.InnerText = Convert.ToString(dr["UserId"]);
                        TableList.AppendChild(UserId);

                        XmlElement FName = doc.CreateElement("FirstName");
                        FName.InnerText = Convert.ToString(dr["FirstName"]);
                        TableList.AppendChild(FName);

                        XmlElement LName = doc.CreateElement("LastName");
                        LName.InnerText = Convert.ToString(dr["LastName"]);
                        TableList.AppendChild(LName);

                        XmlElement GenderId = doc.CreateElement("GenderId");
                        GenderId.InnerText = Convert.ToString(dr["GenderId"]);
                        TableList.AppendChild(GenderId);

                        XmlElement Gender = doc.CreateElement("Gender");
                        Gender.InnerText = Convert.ToString(dr["Gender"]);
                        TableList.AppendChild(Gender);

                        // AdultStatus is converted to an int and written as UType. A value that
                        // cannot be converted throws and fails the whole file.
                        int aStatus = Convert.ToInt32(dr["AdultStatus"]);
                        XmlElement UType = doc.CreateElement("UType");
                        UType.InnerText = Convert.ToString(aStatus);
                        TableList.AppendChild(UType);

                        XmlElement CreatedBy = doc.CreateElement("CreatedBy");
                        CreatedBy.InnerText = Convert.ToString(dr["CreatedBy"]);
                        TableList.AppendChild(CreatedBy);

                        XmlElement CreatedName = doc.CreateElement("CreatedName");
                        CreatedName.InnerText = Convert.ToString(dr["CreatedName"]);
                        TableList.AppendChild(CreatedName);


                        // A count of 0 stops the method only when an error is flagged. Otherwise 0
                        // is written as the CompCount.
                        int Count = ocGuest.GetParentCompCount(vUserId, vEventId);

                        if (Count == 0)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }

                        XmlElement PCount = doc.CreateElement("CompCount");
                        PCount.InnerText = Convert.ToString(Count);
                        TableList.AppendChild(PCount);

                        DataTable dt3 = ocGuest.GetCompParentName(vUserId, vEventId);

                        if (dt3 == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        // When several parent rows exist, the last one wins. ParentName is left
                        // empty when FirstName is empty, even if a LastName is present.
                        string FName1 = "";
                        string LName1 = "";

                        foreach (DataRow dr11 in dt3.Rows)
                        {
                            FName1 = Convert.ToString(dr11["FirstName"]);
                            LName1 = Convert.ToString(dr11["LastName"]);
                        }

                        XmlElement Pname = doc.CreateElement("ParentName");
                        if (FName1 != "")
                        {
                            Pname.InnerText = FName1 + " " + LName1;
                        }
                        TableList.AppendChild(Pname);

                      
                        // Menus are fetched by user id only, so the OccId written in each
                        // MenuDetails element comes from the vOccId parameter, not from the row.
                        DataTable dtGMenu = ocGuest.GetGuestOccMenuDrink(vUserId);

                        if (dtGMenu == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        // GuestMenu is always appended, even as an empty element, so consumers see
                        // it for every listed user.
                        XmlElement ele = doc.CreateElement("GuestMenu");
                        TableList.AppendChild(ele);

                        foreach (DataRow drMenu in dtGMenu.Rows)
                        {
                            XmlElement TableD = doc.CreateElement("MenuDetails");
                            ele.AppendChild(TableD);

                            XmlElement GOccId = doc.CreateElement("GuestOccId");
                            GOccId.InnerText = Convert.ToString(drMenu["GuestOccId"]);
                            TableD.AppendChild(GOccId);

                            XmlElement GuestId = doc.CreateElement("GuestId");
                            GuestId.InnerText = Convert.ToString(drMenu["GuestId"]);
                            TableD.AppendChild(GuestId);

                            XmlElement OccId = doc.CreateElement("OccId");
                            OccId.InnerText= Convert.ToString(vOccId);
                            TableD.AppendChild(OccId);

                            XmlElement MenuId = doc.CreateElement("MenuId");
                            MenuId.InnerText = Convert.ToString(drMenu["MenuId"]);
                            TableD.AppendChild(MenuId);

                            XmlElement MenuType = doc.CreateElement("MenuType");
                            MenuType.InnerText = Convert.ToString(drMenu["MenuType"]);
                            TableD.AppendChild(MenuType);
                        }

                        // Drinks are fetched by user id and occasion. As with menus, each row's
                        // OccId is written from vOccId.
                        DataTable dtGodrink = ocGuest.GetGuestOccDrink(vUserId, vOccId);

                        if (dtGodrink == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        XmlElement ele1 = doc.CreateElement("GuestDrink");
                        TableList.AppendChild(ele1);

                        foreach (DataRow drDrink in dtGodrink.Rows)
                        {
                            XmlElement TableDr = doc.CreateElement("DrinkDetails");
                            ele1.AppendChild(TableDr);

                            XmlElement GOccId = doc.CreateElement("GuestOccId");
                            GOccId.InnerText = Convert.ToString(drDrink["GuestOccId"]);
                            TableDr.AppendChild(GOccId);

                            XmlElement GuestId = doc.CreateElement("GuestId");
                            GuestId.InnerText = Convert.ToString(drDrink["GuestId"]);
                            TableDr.AppendChild(GuestId);

                            XmlElement OccId = doc.CreateElement("OccId");
                            OccId.InnerText = Convert.ToString(vOccId);
                            TableDr.AppendChild(OccId);

                            XmlElement DrinkId = doc.CreateElement("DrinkId");
                            DrinkId.InnerText = Convert.ToString(drDrink["DrinkId"]);
                            TableDr.AppendChild(DrinkId);

                            XmlElement DrinkType = doc.CreateElement("DrinkType");
                            DrinkType.InnerText = Convert.ToString(drDrink["DrinkType"]);
                            TableDr.AppendChild(DrinkType);


                        }                                             
                    }
                }

                // Saving happens only after every user is processed, so a failure on any one user
                // writes no file from this call.
                doc.Save(vFilePath);

                return true;
            }
            catch (Exception ex)
            {
                // Callers read cErrorLog, prefixed with the method name, after a false return.
                cErrorFlag = true;
                cErrorLog = "GetAllUserXML :" + ex.Message;
                return false;
            }
        }

        #endregion
    }
}
