/*
 * Builds XML documents for guest screens from DataTables returned by ocGuest and saves each one to
 * the file path passed in. GetGuestOccListFilterGroupXML lists the users who added guests to an
 * event, then the members of one guest group. Under each member it groups the occasion rows into
 * Waitings, Attendings or NotAttendings by GuestStatus, and gives each entry a table assignment.
 * GetUserBasicDetailsXML writes one guest's fields, a RemainingCount parsed from the JSON that
 * GetEventUserGroupRemCount returns, the event's group list and the country list. Both methods
 * call ClearErrors first and throw when a query returns null or when ocGuest raises its error
 * flag. Their catch blocks set cErrorFlag and cErrorLog, pass the message and event id to objErr,
 * and return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Xml;
using Jayrock.Json;
using Jayrock.Json.Conversion;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// Writes a Groups document for one guest group of an event, filtered by attendance.
        /// vFAttend chooses which GuestStatus rows appear under each member: 0 keeps '0' rows under
        /// Waitings, 1 keeps '1' rows under Attendings, 2 keeps '2' rows under NotAttendings, and
        /// any other value writes all three lists. With 0, 1 or 2, a member who has no row of that
        /// status is left out of the output. vOrderBy goes only to GetEventUserOrderBy and vFOccId
        /// only to GetUserAllOneOcc. Returns true once the file is saved at pfilepath.
        /// </summary>
        public bool GetGuestOccListFilterGroupXML(Int32 vEventId, Int32 vOrderBy, string vFOccId, Int32 vFAttend, Int32 vGroupId, string pfilepath)
        {
            try
            {
                ClearErrors();
                // The access link id passed to GetEventUserOrderBy is always empty from this
                // method.
                string vFAccessLinkId = string.Empty;
                // dt holds the event's guest rows, fetched with vOrderBy. This method reads it
                // only through the Select on GuestGroupId further down, which picks out the
                // members of the requested group.
                DataTable dt = ocGuest.GetEventUserOrderBy(vEventId, vOrderBy, vFAccessLinkId);
                // A null table makes ocGuest.ErrorLog the exception message. The catch then
                // prefixes the method name and records it.
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // The whole document is built in memory and written only by doc.Save at the end.
                // An exception before that point therefore leaves nothing written to pfilepath by
                // this call.
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(xmldecl);
                // Groups is the single root element. It receives AddedbyList first and then
                // exactly one Group element, whatever the group's size.
                XmlElement Groups = doc.CreateElement("Groups");
                doc.AppendChild(Groups);

                DataTable dtUserCreatedName = ocGuest.GetUserCreatedName(vEventId);
                // Unlike dt above, a null result here throws only when ocGuest.ErrorFlag is set.
                if (dtUserCreatedName == null)
                {
                    if (ocGuest.ErrorFlag) throw new Exception(ocGuest.ErrorLog);
                }
                // AddedbyList holds one User per row of dtUserCreatedName, each with UserId and
                // UserName copied as text. It does not depend on vGroupId or vFAttend.
                XmlElement AddedbyList = doc.CreateElement("AddedbyList");
                Groups.AppendChild(AddedbyList);

                foreach (DataRow dr in dtUserCreatedName.Rows)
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

                string vGroupName = ocGuest.GetGroupName(vGroupId, vEventId);
                // An empty group name aborts only when ocGuest.ErrorFlag is set. Otherwise the
                // Group is still written, with an empty GroupName.
                if (vGroupName == String.Empty)
                {
                    if (ocGuest.ErrorFlag) 
                    { 
                        throw new Exception(ocGuest.ErrorLog); 
                    }
                }
                // The filter string is built by concatenation. For example, vGroupId 12 gives
                // GuestGroupId='12', which DataTable.Select compares against that column in every
                // row of dt.
                DataRow[] drGroup = dt.Select("GuestGroupId='" + vGroupId + "'");
                // The Group element is written even when no member matches. Its GroupId echoes
                // vGroupId rather than a value read from dt.
                XmlElement Group = doc.CreateElement("Group");
                Groups.AppendChild(Group);

                XmlElement GroupId = doc.CreateElement("GroupId");
                Group.AppendChild(GroupId);

                XmlElement GroupName = doc.CreateElement("GroupName");
                Group.AppendChild(GroupName);

                GroupId.InnerText = Convert.ToString(vGroupId);
                GroupName.InnerText = Convert.ToString(vGroupName);
                // When the group has members, Group gets a Users list with one candidate User per
                // member. When it has none, the else branch gives Group a single GroupCount of 0
                // and no Users element.
                if (drGroup.Length != 0)
                {
                    Int32 vLoop = 0;
                    // vLoopEnd is the number of matching rows before any attendance filtering.
                    // Each User's GroupCount is therefore the group size, not the number of Users
                    // left after removals.
                    Int32 vLoopEnd = drGroup.Length;
                    XmlElement Users = doc.CreateElement("Users");
                    Group.AppendChild(Users);
                    
                    // Every member first gets a User element. That element is removed after the
                    // branches if no UserId child was added to it.
                    foreach (DataRow drGroup_dr in drGroup)
                    {
                        XmlElement User = doc.CreateElement("User");
                        Users.AppendChild(User);

                        Int32 vUserId = Convert.ToInt32(drGroup_dr["UserId"]);
                        string vFirstName = Convert.ToString(drGroup_dr["FirstName"]);
                        string vLastName = Convert.ToString(drGroup_dr["LastName"]);

                        // GroupCount is always the first child of a User. Example: in a group of 3
                        // filtered with vFAttend 1 where only one member has a '1' row, the single
                        // remaining User still shows GroupCount 3.
                        XmlElement GroupCount = doc.CreateElement("GroupCount");
                        User.AppendChild(GroupCount);
                        GroupCount.InnerText = Convert.ToString(vLoopEnd);
                        // vAdultStatus is set to 0 and never changed, so every AdultStatus element
                        // this method writes holds 0. The check below it only rethrows an error
                        // already flagged on ocGuest.
                        Int32 vAdultStatus = 0;
                        if (vAdultStatus == 0)
                        {
                            if (ocGuest.ErrorFlag) 
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }                                
                        }

                        // A count of 0 is treated as a failure only when ocGuest.ErrorFlag is set.
                        // Members whose count is really 0 pass through and get CompCount 0.
                        Int32 vCompCount = ocGuest.GetGuestCompCount(vUserId, vEventId);
                        if (vCompCount == 0)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }

                        // dtUser is fetched with vFOccId and holds this member's rows. Each row's
                        // GuestStatus decides which list it lands in, and its OccId and OccName
                        // fill the entry. A null table aborts the whole document, not just this
                        // member.
                        DataTable dtUser = ocGuest.GetUserAllOneOcc(vUserId, vEventId, vFOccId);
                        if (dtUser == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        // Filter 0: only members with at least one GuestStatus '0' row get
                        // content. Their rows become Waiting entries, and empty Attendings and
                        // NonAttendings elements are appended after Waitings.
                        if (vFAttend == 0)
                        {
                            // GuestStatus is matched against the string literal '0' in the Select
                            // filter, and the filtered rows keep the order Select returns them in.
                            DataRow[] drWait = dtUser.Select("GuestStatus='0'");
                            if (drWait.Length != 0)
                            {
                                XmlElement eleUserId = doc.CreateElement("UserId");
                                eleUserId.InnerText = Convert.ToString(drGroup_dr["UserId"]);
                                User.AppendChild(eleUserId);

                                XmlElement eleUserName = doc.CreateElement("UserName");
                                eleUserName.InnerText = Convert.ToString(drGroup_dr["FirstName"]) + " " +
                                                        Convert.ToString(drGroup_dr["LastName"]);
                                User.AppendChild(eleUserName);

                                XmlElement eleCompCount = doc.CreateElement("CompCount");
                                eleCompCount.InnerText = Convert.ToString(vCompCount);
                                User.AppendChild(eleCompCount);

                                XmlElement eleAdultStatus = doc.CreateElement("AdultStatus");
                                eleAdultStatus.InnerText = Convert.ToString(vAdultStatus);
                                User.AppendChild(eleAdultStatus);

                                // The parent lookup runs once per member that has content. A null
                                // table aborts the whole document.
                                DataTable dtParentName = ocGuest.GetCompParentName(vUserId, vEventId);
                                if (dtParentName == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                // If dtParentName has several rows, the id and name from the last
                                // row are kept. With no rows, ParentId is written as 0 and
                                // ParentName as empty text.
                                Int32 vParentId = 0;
                                string vParentName = string.Empty;
                                foreach (DataRow drParent in dtParentName.Rows)
                                {
                                    vParentId = Convert.ToInt32(drParent["UserId"]);
                                    vParentName = Convert.ToString(drParent["FirstName"]) + " " +
                                                  Convert.ToString(drParent["LastName"]);
                                }

                                XmlElement eleParentId = doc.CreateElement("ParentId");
                                eleParentId.InnerText = Convert.ToString(vParentId);
                                User.AppendChild(eleParentId);

                                XmlElement eleParentName = doc.CreateElement("ParentName");
                                eleParentName.InnerText = vParentName;
                                User.AppendChild(eleParentName);

                                XmlElement Waitings = doc.CreateElement("Waitings");
                                User.AppendChild(Waitings);

                                // Each '0' row becomes one Waiting entry holding its OccId,
                                // OccName and the table assignment for that occasion.
                                foreach (DataRow drWait_dr in drWait)
                                {
                                    XmlElement Wait = doc.CreateElement("Waiting");
                                    Waitings.AppendChild(Wait);

                                    Int32 vOccId = Convert.ToInt32(drWait_dr["OccId"]);
                                    string vOccName = Convert.ToString(drWait_dr["OccName"]);

                                    XmlElement eleOccId = doc.CreateElement("OccId");
                                    eleOccId.InnerText = Convert.ToString(vOccId);
                                    Wait.AppendChild(eleOccId);

                                    XmlElement eleOccName = doc.CreateElement("OccName");
                                    eleOccName.InnerText = Convert.ToString(vOccName);
                                    Wait.AppendChild(eleOccName);

                                    // TableId and TableName are appended before the lookup, so
                                    // both are present in the entry even when no table is found.
                                    XmlElement eleTableId = doc.CreateElement("TableId");
                                    Wait.AppendChild(eleTableId);
                                    XmlElement eleTableName = doc.CreateElement("TableName");
                                    Wait.AppendChild(eleTableName);

                                    // The table lookup runs once per status row. A member with n
                                    // matching rows therefore makes n calls here.
                                    DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                    if (dtTable == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    // When no table row is found, both elements get empty text
                                    // instead of a number or name.
                                    if (dtTable.Rows.Count == 0)
                                    {
                                        eleTableId.InnerText = "";
                                        eleTableName.InnerText = "";
                                    }
                                    else
                                    {
                                        // The starting value 0 is never written, because this
                                        // branch runs only when there is at least one row. With
                                        // several rows, the last row's id and name win.
                                        Int32 vTableId = 0;
                                        string vTableName = string.Empty;
                                        foreach (DataRow dr in dtTable.Rows)
                                        {
                                            vTableId = Convert.ToInt32(dr["TableId"]);
                                            vTableName = Convert.ToString(dr["TableName"]);
                                        }
                                        eleTableId.InnerText = Convert.ToString(vTableId);
                                        eleTableName.InnerText = vTableName;
                                    }
                                }

                                // The other two lists are appended empty after Waitings, so in
                                // this branch the User carries all three list elements, in that
                                // order.
                                XmlElement Attendings = doc.CreateElement("Attendings");
                                User.AppendChild(Attendings);
                                XmlElement NonAttendings = doc.CreateElement("NonAttendings");
                                User.AppendChild(NonAttendings);
                            }
                        }
                        else if (vFAttend == 1)
                        {
                            // Filter 1 follows the same shape as filter 0. Here '1' rows fill
                            // Attendings, an empty Waitings comes before it, and an empty
                            // NonAttendings comes after it.
                            DataRow[] drAttend = dtUser.Select("GuestStatus='1'");
                            if (drAttend.Length != 0)
                            {
                                XmlElement eleUserId = doc.CreateElement("UserId");
                                eleUserId.InnerText = Convert.ToString(drGroup_dr["UserId"]);
                                User.AppendChild(eleUserId);

                                XmlElement eleUserName = doc.CreateElement("UserName");
                                eleUserName.InnerText = Convert.ToString(drGroup_dr["FirstName"]) + " " +
                                                        Convert.ToString(drGroup_dr["LastName"]);
                                User.AppendChild(eleUserName);

                                XmlElement eleCompCount = doc.CreateElement("CompCount");
                                eleCompCount.InnerText = Convert.ToString(vCompCount);
                                User.AppendChild(eleCompCount);

                                XmlElement eleAdultStatus = doc.CreateElement("AdultStatus");
                                eleAdultStatus.InnerText = Convert.ToString(vAdultStatus);
                                User.AppendChild(eleAdultStatus);

                                // Same parent rule as filter 0: a null table aborts, several rows
                                // keep the last one, and no rows gives 0 and empty text.
                                DataTable dtParentName = ocGuest.GetCompParentName(vUserId, vEventId);
                                if (dtParentName == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                Int32 vParentId = 0;
                                string vParentName = string.Empty;
                                foreach (DataRow drParent in dtParentName.Rows)
                                {
                                    vParentId = Convert.ToInt32(drParent["UserId"]);
                                    vParentName = Convert.ToString(drParent["FirstName"]) + " " +
                                                  Convert.ToString(drParent["LastName"]);
                                }

                                XmlElement eleParentId = doc.CreateElement("ParentId");
                                eleParentId.InnerText = Convert.ToString(vParentId);
                                User.AppendChild(eleParentId);

                                XmlElement eleParentName = doc.CreateElement("ParentName");
                                eleParentName.InnerText = vParentName;
                                User.AppendChild(eleParentName);

                                // Waitings is added empty so that Attendings keeps its place as
                                // the second list.
                                XmlElement Waitings = doc.CreateElement("Waitings");
                                User.AppendChild(Waitings);
                                XmlElement Attendings = doc.CreateElement("Attendings");
                                User.AppendChild(Attendings);

                                // Each GuestStatus '1' row becomes one Attending entry holding its
                                // occasion and table assignment.
                                foreach (DataRow drAttend_dr in drAttend)
                                {
                                    XmlElement Attend = doc.CreateElement("Attending");
                                    Attendings.AppendChild(Attend);

                                    Int32 vOccId = Convert.ToInt32(drAttend_dr["OccId"]);
                                    string vOccName = Convert.ToString(drAttend_dr["OccName"]);

                                    XmlElement eleOccId = doc.CreateElement("OccId");
                                    eleOccId.InnerText = Convert.ToString(vOccId);
                                    Attend.AppendChild(eleOccId);

                                    XmlElement eleOccName = doc.CreateElement("OccName");
                                    eleOccName.InnerText = Convert.ToString(vOccName);
                                    Attend.AppendChild(eleOccName);

                                    XmlElement eleTableId = doc.CreateElement("TableId");
                                    Attend.AppendChild(eleTableId);
                                    XmlElement eleTableName = doc.CreateElement("TableName");
                                    Attend.AppendChild(eleTableName);

                                    // Same table rule as for Waiting entries: a null table aborts,
                                    // no rows gives empty text, and several rows keep the last
                                    // one.
                                    DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                    if (dtTable == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (dtTable.Rows.Count == 0)
                                    {
                                        eleTableId.InnerText = "";
                                        eleTableName.InnerText = "";
                                    }
                                    else
                                    {
                                        Int32 vTableId = 0;
                                        string vTableName = string.Empty;
                                        foreach (DataRow dr in dtTable.Rows)
                                        {
                                            vTableId = Convert.ToInt32(dr["TableId"]);
                                            vTableName = Convert.ToString(dr["TableName"]);
                                        }
                                        eleTableId.InnerText = Convert.ToString(vTableId);
                                        eleTableName.InnerText = vTableName;
                                    }
                                }

                                XmlElement NonAttendings = doc.CreateElement("NonAttendings");
                                User.AppendChild(NonAttendings);
                            }
                        }
                        else if (vFAttend == 2)
                        {
                            // Filter 2: '2' rows fill NotAttendings, and empty Waitings and
                            // Attendings elements are placed before it.
                            DataRow[] drNotAttend = dtUser.Select("GuestStatus='2'");
                            if (drNotAttend.Length != 0)
                            {
                                XmlElement eleUserId = doc.CreateElement("UserId");
                                eleUserId.InnerText = Convert.ToString(drGroup_dr["UserId"]);
                                User.AppendChild(eleUserId);

                                XmlElement eleUserName = doc.CreateElement("UserName");
                                eleUserName.InnerText = Convert.ToString(drGroup_dr["FirstName"]) + " " +
                                                        Convert.ToString(drGroup_dr["LastName"]);
                                User.AppendChild(eleUserName);

                                XmlElement eleCompCount = doc.CreateElement("CompCount");
                                eleCompCount.InnerText = Convert.ToString(vCompCount);
                                User.AppendChild(eleCompCount);

                                XmlElement eleAdultStatus = doc.CreateElement("AdultStatus");
                                eleAdultStatus.InnerText = Convert.ToString(vAdultStatus);
                                User.AppendChild(eleAdultStatus);

                                // Same parent lookup and last-row-wins rule as in the other
                                // filters.
                                DataTable dtParentName = ocGuest.GetCompParentName(vUserId, vEventId);
                                if (dtParentName == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                Int32 vParentId = 0;
                                string vParentName = string.Empty;
                                foreach (DataRow drParent in dtParentName.Rows)
                                {
                                    vParentId = Convert.ToInt32(drParent["UserId"]);
                                    vParentName = Convert.ToString(drParent["FirstName"]) + " " +
                                                  Convert.ToString(drParent["LastName"]);
                                }

                                XmlElement eleParentId = doc.CreateElement("ParentId");
                                eleParentId.InnerText = Convert.ToString(vParentId);
                                User.AppendChild(eleParentId);

                                XmlElement eleParentName = doc.CreateElement("ParentName");
                                eleParentName.InnerText = vParentName;
                                User.AppendChild(eleParentName);

                                XmlElement Waitings = doc.CreateElement("Waitings");
                                User.AppendChild(Waitings);
                                XmlElement Attendings = doc.CreateElement("Attendings");
                                User.AppendChild(Attendings);
                                XmlElement NotAttendings = doc.CreateElement("NotAttendings");
                                User.AppendChild(NotAttendings);

                                // Each GuestStatus '2' row becomes one NotAttending entry holding
                                // its occasion and table assignment.
                                foreach (DataRow drNotAttend_dr in drNotAttend)
                                {
                                    XmlElement NotAttend = doc.CreateElement("NotAttending");
                                    NotAttendings.AppendChild(NotAttend);

                                    Int32 vOccId = Convert.ToInt32(drNotAttend_dr["OccId"]);
                                    string vOccName = Convert.ToString(drNotAttend_dr["OccName"]);

                                    XmlElement eleOccId = doc.CreateElement("OccId");
                                    eleOccId.InnerText = Convert.ToString(vOccId);
                                    NotAttend.AppendChild(eleOccId);

                                    XmlElement eleOccName = doc.CreateElement("OccName");
                                    eleOccName.InnerText = Convert.ToString(vOccName);
                                    NotAttend.AppendChild(eleOccName);

                                    XmlElement eleTableId = doc.CreateElement("TableId");
                                    NotAttend.AppendChild(eleTableId);
                                    XmlElement eleTableName = doc.CreateElement("TableName");
                                    NotAttend.AppendChild(eleTableName);

                                    // Same table rule: a null table aborts, no rows gives empty
                                    // text, and several rows keep the last one.
                                    DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                    if (dtTable == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (dtTable.Rows.Count == 0)
                                    {
                                        eleTableId.InnerText = "";
                                        eleTableName.InnerText = "";
                                    }
                                    else
                                    {
                                        Int32 vTableId = 0;
                                        string vTableName = string.Empty;
                                        foreach (DataRow dr in dtTable.Rows)
                                        {
                                            vTableId = Convert.ToInt32(dr["TableId"]);
                                            vTableName = Convert.ToString(dr["TableName"]);
                                        }
                                        eleTableId.InnerText = Convert.ToString(vTableId);
                                        eleTableName.InnerText = vTableName;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any vFAttend other than 0, 1 or 2 writes UserId without checking any
                            // status rows. This User is therefore never removed below, even when
                            // dtUser has no rows.
                            XmlElement eleUserId = doc.CreateElement("UserId");
                            eleUserId.InnerText = Convert.ToString(drGroup_dr["UserId"]);
                            User.AppendChild(eleUserId);

                            XmlElement eleUserName = doc.CreateElement("UserName");
                            eleUserName.InnerText = Convert.ToString(drGroup_dr["FirstName"]) + " " +
                                                    Convert.ToString(drGroup_dr["LastName"]);
                            User.AppendChild(eleUserName);

                            XmlElement eleCompCount = doc.CreateElement("CompCount");
                            eleCompCount.InnerText = Convert.ToString(vCompCount);
                            User.AppendChild(eleCompCount);

                            XmlElement eleAdultStatus = doc.CreateElement("AdultStatus");
                            eleAdultStatus.InnerText = Convert.ToString(vAdultStatus);
                            User.AppendChild(eleAdultStatus);

                            // Same parent lookup as in the filtered branches. The last row wins,
                            // and with no rows the values are 0 and empty text.
                            DataTable dtParentName = ocGuest.GetCompParentName(vUserId, vEventId);
                            if (dtParentName == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                            Int32 vParentId = 0;
                            string vParentName = string.Empty;
                            foreach (DataRow drParent in dtParentName.Rows)
                            {
                                vParentId = Convert.ToInt32(drParent["UserId"]);
                                vParentName = Convert.ToString(drParent["FirstName"]) + " " +
                                              Convert.ToString(drParent["LastName"]);
                            }

                            XmlElement eleParentId = doc.CreateElement("ParentId");
                            eleParentId.InnerText = Convert.ToString(vParentId);
                            User.AppendChild(eleParentId);

                            XmlElement eleParentName = doc.CreateElement("ParentName");
                            eleParentName.InnerText = vParentName;
                            User.AppendChild(eleParentName);

                            // All three statuses are written in turn, each as its own list, which
                            // may be empty: '0' rows under Waitings, then '1' under Attendings,
                            // then '2' under NotAttendings. Rows with any other GuestStatus appear
                            // in none of them.
                            DataRow[] drWait = dtUser.Select("GuestStatus='0'");
                            XmlElement Waitings = doc.CreateElement("Waitings");
                            User.AppendChild(Waitings);

                            foreach (DataRow dr in drWait)
                            {
                                XmlElement Wait = doc.CreateElement("Waiting");
                                Waitings.AppendChild(Wait);

                                Int32 vOccId = Convert.ToInt32(dr["OccId"]);
                                string vOccName = Convert.ToString(dr["OccName"]);

                                XmlElement eleOccId = doc.CreateElement("OccId");
                                eleOccId.InnerText = Convert.ToString(vOccId);
                                Wait.AppendChild(eleOccId);

                                XmlElement eleOccName = doc.CreateElement("OccName");
                                eleOccName.InnerText = Convert.ToString(vOccName);
                                Wait.AppendChild(eleOccName);

                                XmlElement eleTableId = doc.CreateElement("TableId");
                                Wait.AppendChild(eleTableId);
                                XmlElement eleTableName = doc.CreateElement("TableName");
                                Wait.AppendChild(eleTableName);

                                // The table assignment is looked up per occasion, as in the
                                // filtered branches, so empty or multiple results are handled the
                                // same way.
                                DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                if (dtTable == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                if (dtTable.Rows.Count == 0)
                                {

                                    eleTableId.InnerText = "";
                                    eleTableName.InnerText = "";
                                }
                                else
                                {
                                    Int32 vTableId = 0;
                                    string vTableName = string.Empty;
                                    foreach (DataRow drOcc in dtTable.Rows)
                                    {
                                        vTableId = Convert.ToInt32(drOcc["TableId"]);
                                        vTableName = Convert.ToString(drOcc["TableName"]);
                                    }

                                    eleTableId.InnerText = Convert.ToString(vTableId);
                                    eleTableName.InnerText = vTableName;
                                }
                            }

                            // Attendings always follows Waitings here, even when this member has
                            // no '1' rows.
                            DataRow[] drAttend = dtUser.Select("GuestStatus='1'");
                            XmlElement Attendings = doc.CreateElement("Attendings");
                            User.AppendChild(Attendings);

                            foreach (DataRow dr in drAttend)
                            {
                                XmlElement Attend = doc.CreateElement("Attending");
                                Attendings.AppendChild(Attend);
                                Int32 vOccId = Convert.ToInt32(dr["OccId"]);
                                string vOccName = Convert.ToString(dr["OccName"]);

                                XmlElement eleOccId = doc.CreateElement("OccId");
                                eleOccId.InnerText = Convert.ToString(vOccId);
                                Attend.AppendChild(eleOccId);

                                XmlElement eleOccName = doc.CreateElement("OccName");
                                eleOccName.InnerText = Convert.ToString(vOccName);
                                Attend.AppendChild(eleOccName);

                                XmlElement eleTableId = doc.CreateElement("TableId");
                                Attend.AppendChild(eleTableId);
                                XmlElement eleTableName = doc.CreateElement("TableName");
                                Attend.AppendChild(eleTableName);

                                // Same table lookup and last-row-wins rule as in the Waitings list
                                // above.
                                DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                if (dtTable == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                if (dtTable.Rows.Count == 0)
                                {
                                    eleTableId.InnerText = "";
                                    eleTableName.InnerText = "";
                                }
                                else
                                {
                                    Int32 vTableId = 0;
                                    string vTableName = string.Empty;
                                    foreach (DataRow drOcc in dtTable.Rows)
                                    {
                                        vTableId = Convert.ToInt32(drOcc["TableId"]);
                                        vTableName = Convert.ToString(drOcc["TableName"]);
                                    }

                                    eleTableId.InnerText = Convert.ToString(vTableId);
                                    eleTableName.InnerText = vTableName;
                                }
                            }

                            // NotAttendings is the last list appended to this User.
                            DataRow[] drNotAttend = dtUser.Select("GuestStatus='2'");
                            XmlElement NotAttendings = doc.CreateElement("NotAttendings");
                            User.AppendChild(NotAttendings);

                            foreach (DataRow dr in drNotAttend)
                            {
                                XmlElement NotAttend = doc.CreateElement("NotAttending");
                                NotAttendings.AppendChild(NotAttend);

                                Int32 vOccId = Convert.ToInt32(dr["OccId"]);
                                string vOccName = Convert.ToString(dr["OccName"]);

                                XmlElement eleOccId = doc.CreateElement("OccId");
                                eleOccId.InnerText = Convert.ToString(vOccId);
                                NotAttend.AppendChild(eleOccId);

                                XmlElement eleOccName = doc.CreateElement("OccName");
                                eleOccName.InnerText = Convert.ToString(vOccName);
                                NotAttend.AppendChild(eleOccName);

                                XmlElement eleTableId = doc.CreateElement("TableId");
                                NotAttend.AppendChild(eleTableId);
                                XmlElement eleTableName = doc.CreateElement("TableName");
                                NotAttend.AppendChild(eleTableName);

                                // Same table rule for NotAttending entries: a null table aborts,
                                // and no rows gives empty TableId and TableName.
                                DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                if (dtTable == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                if (dtTable.Rows.Count == 0)
                                {
                                    eleTableId.InnerText = "";
                                    eleTableName.InnerText = "";
                                }
                                else
                                {
                                    Int32 vTableId = 0;
                                    string vTableName = string.Empty;
                                    foreach (DataRow drOcc in dtTable.Rows)
                                    {
                                        vTableId = Convert.ToInt32(drOcc["TableId"]);
                                        vTableName = Convert.ToString(drOcc["TableName"]);
                                    }

                                    eleTableId.InnerText = Convert.ToString(vTableId);
                                    eleTableName.InnerText = vTableName;
                                }
                            }
                        }

                        // A User with no UserId child holds only GroupCount. This happens under
                        // filters 0, 1 and 2 when the member had no row of the requested status,
                        // and removing the element keeps such members out of Users.
                        if (User.SelectSingleNode("UserId") == null)
                        {
                            Users.RemoveChild(User);
                        }

                        vLoop = vLoop + 1;
                    }
                }
                else
                {
                    // In an empty group, GroupCount sits directly under Group. When the group has
                    // members, GroupCount sits inside each User instead.
                    XmlElement GroupCount = doc.CreateElement("GroupCount");
                    Group.AppendChild(GroupCount);
                    GroupCount.InnerText = "0";
                }
                // Reaching this line means every query and lookup above succeeded.
                // XmlDocument.Save writes to pfilepath and replaces any existing content there.
                doc.Save(pfilepath);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception ends here, whether from a failed query or from a conversion such
                // as Convert.ToInt32 on a DBNull column. The method name is prefixed to the
                // message, the event id is appended for objErr, and the caller sees false plus
                // cErrorFlag and cErrorLog.
                cErrorFlag = true;
                cErrorLog = "GetGuestOccListFilterGroupXML :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return false;
            }
        }
        /// <summary>
        /// Writes a UserDetails document for guest vUserId in an event. Under one root it places,
        /// in order, the guest's own fields, a RemainingCount from GetEventUserGroupRemCount, the
        /// event's groups and the country list. vUserId chooses the guest whose fields are written,
        /// while vLUserId is passed only to the remaining-count call. Returns true after saving to
        /// pfilepath, and false after recording the error in cErrorFlag and cErrorLog.
        /// </summary>
        public bool GetUserBasicDetailsXML(Int32 vUserId, Int32 vEventId, string pfilepath, Int32 vLUserId)
        {
            try
            {
                ClearErrors();
                // The third argument is always passed as 1 from here. A null table aborts, while
                // an empty table just leaves no detail fields under the root.
                DataTable dt = ocGuest.GetUserBasicDetails(vUserId, vEventId, 1);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(xmldecl);
                // The root element is named UserDetails, although the variable is Users. The
                // detail fields are appended to it directly, with no wrapper element per row.
                XmlElement Users = doc.CreateElement("UserDetails");
                doc.AppendChild(Users);

                // Each row appends ten fields, from UserId through CompCount, as siblings under
                // the root. A result with two rows would therefore give two runs of those fields
                // that only their order separates.
                foreach (DataRow dr in dt.Rows)
                {
                    XmlElement UserId = doc.CreateElement("UserId");
                    UserId.InnerText = Convert.ToString(dr["UserId"]);
                    Users.AppendChild(UserId);

                    XmlElement FirstName = doc.CreateElement("FirstName");
                    FirstName.InnerText = Convert.ToString(dr["FirstName"]);
                    Users.AppendChild(FirstName);

                    XmlElement LastName = doc.CreateElement("LastName");
                    LastName.InnerText = Convert.ToString(dr["LastName"]);
                    Users.AppendChild(LastName);

                    XmlElement GroupId = doc.CreateElement("GroupId");
                    GroupId.InnerText = Convert.ToString(dr["GroupId"]);
                    Users.AppendChild(GroupId);

                    XmlElement GroupName = doc.CreateElement("GroupName");
                    GroupName.InnerText = Convert.ToString(dr["GroupName"]);
                    Users.AppendChild(GroupName);

                    XmlElement Email = doc.CreateElement("Email");
                    Email.InnerText = Convert.ToString(dr["Email"]);
                    Users.AppendChild(Email);

                    XmlElement ContactNo = doc.CreateElement("ContactNo");
                    ContactNo.InnerText = Convert.ToString(dr["ContactNo"]);
                    Users.AppendChild(ContactNo);

                    XmlElement DialingCode = doc.CreateElement("DialingCode");
                    DialingCode.InnerText = Convert.ToString(dr["DialingCode"]);
                    Users.AppendChild(DialingCode);

                    // AdultStatus and CompCount are copied from the row here, unlike
                    // GetGuestOccListFilterGroupXML, which writes a fixed AdultStatus and looks up
                    // CompCount separately.
                    XmlElement AdultStatus = doc.CreateElement("AdultStatus");
                    AdultStatus.InnerText = Convert.ToString(dr["AdultStatus"]);
                    Users.AppendChild(AdultStatus);

                    XmlElement CompCount = doc.CreateElement("CompCount");
                    CompCount.InnerText = Convert.ToString(dr["CompCount"]);
                    Users.AppendChild(CompCount);
                }

                //For group remaining count
                string vGroupRemJson = GetEventUserGroupRemCount(vLUserId, vEventId);
                // A set cErrorFlag after GetEventUserGroupRemCount aborts the method. The
                // exception message is taken from ocGuest.ErrorLog, not from cErrorLog.
                if (cErrorFlag)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                //To convert Json string to Object
                JsonObject vGroupRemObj = JsonConvert.Import<JsonObject>(vGroupRemJson);

                //To convert Object of Json to String
                string vStringGroupRemCount = System.Convert.ToString(vGroupRemObj["RemainingCount"].ToString());
                // The JSON text is parsed with Jayrock into a JsonObject, and its RemainingCount
                // member is written as text. For example, a member value of 4 gives a
                // RemainingCount element holding 4, placed directly under the root after the
                // detail fields.
                XmlElement GroupRemCount = doc.CreateElement("RemainingCount");
                GroupRemCount.InnerText = vStringGroupRemCount;
                Users.AppendChild(GroupRemCount);

                //Get Event Group Master GGroupId, GGroupName
                DataTable dtGroup = ocGuest.GetEventGroupMaster(vEventId);
                // A null group master table aborts the method before any group or country data is
                // added.
                if (dtGroup == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlElement Groups = doc.CreateElement("Groups");
                Users.AppendChild(Groups);

                // The master columns GGroupId and GGroupName are written as GroupId and GroupName
                // inside each Group. As a result, the root has a GroupId both among the guest's
                // fields and inside every Group.
                foreach (DataRow dr in dtGroup.Rows)
                {
                    XmlElement Group = doc.CreateElement("Group");
                    Groups.AppendChild(Group);

                    XmlElement GroupId = doc.CreateElement("GroupId");
                    GroupId.InnerText = Convert.ToString(dr["GGroupId"]);
                    Group.AppendChild(GroupId);

                    XmlElement GroupName = doc.CreateElement("GroupName");
                    GroupName.InnerText = Convert.ToString(dr["GGroupName"]);
                    Group.AppendChild(GroupName);
                }

                //Get Country List
                DataTable dtCountry = ocGuest.GetCountryList();
                // A null country table aborts the method. An empty one still leaves an empty
                // CountryList element.
                if (dtCountry == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlElement CountryList = doc.CreateElement("CountryList");
                Users.AppendChild(CountryList);

                // Each country row gives one Country element with CountryId, CountryName and
                // CountryCode as text. CountryList is the last child of the root.
                foreach (DataRow dr in dtCountry.Rows)
                {
                    XmlElement Country = doc.CreateElement("Country");
                    CountryList.AppendChild(Country);

                    XmlElement CountryId = doc.CreateElement("CountryId");
                    CountryId.InnerText = Convert.ToString(dr["CountryId"]);
                    Country.AppendChild(CountryId);

                    XmlElement CountryName = doc.CreateElement("CountryName");
                    CountryName.InnerText = Convert.ToString(dr["CountryName"]);
                    Country.AppendChild(CountryName);

                    XmlElement CountryCode = doc.CreateElement("CountryCode");
                    CountryCode.InnerText = Convert.ToString(dr["CountryCode"]);
                    Country.AppendChild(CountryCode);
                }
                // The file is written only after all four data sources have been read
                // successfully.
                doc.Save(pfilepath);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a JSON parse error or a missing column in a row, is
                // reported under this method's name with the event id, and the method returns
                // false.
                cErrorFlag = true;
                cErrorLog = "GetUserBasicDetailsXML :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return false;
            }
        }
    }
}
