/*
 * Builds guest-list output for one event: an XML file that lists guests by guest group, with each
 * guest's per-occasion status and table, and a string from giveJson that lists the users tied to
 * the event. Both methods read all data through ocGuest. They throw with ocGuest.ErrorLog when a
 * lookup returns null, or when it returns an empty value while ocGuest.ErrorFlag is set. The catch
 * blocks turn that into cErrorFlag, a method-prefixed cErrorLog and a report to objErr. The XML
 * method first gets the caller's role level and the ordered, searched user table, then splits that
 * table by distinct GuestGroupId. For each user it fetches the companion count, occasion rows,
 * parent and seating, and appends one Group element per user. The whole tree is built in memory
 * and written to pfilepath only at the end, so a failure before that point writes no file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using ErrorHandler;

namespace Guest
{
    public partial class GuestXMLJson
    {
        #region XML Methods


        /// <summary>
        /// Method to List of Users by Filters
        /// File Path :., Name= String Search , OrderBy? 1: Ascending, 2: Descending
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vOrderBy"></param>
        /// <param name="vFOccId"></param>
        /// <param name="vFAttend"></param>
        /// <param name="vSearchStr"></param>
        /// <param name="vLUserId"></param>
        /// <param name="pfilepath"></param>
        /// <returns>True/False</returns>
        public bool GetGuestOccListFilterSearchXML(int vEventId, int vOrderBy, string vFOccId, int vFAttend, string vSearchStr, int vLUserId, string pfilepath)
        {
            // Every failure lands in the single catch below and becomes a false return. That
            // covers failures thrown here from an ocGuest error and those raised by a conversion,
            // a DataTable filter or an XML call.
            try
            {
                // Runs before any ocGuest lookup. When something fails, the catch at the end sets
                // cErrorFlag and cErrorLog.
                ClearErrors();

                // The role level is read once and used only later, to narrow guest group 1 for
                // level 4.
                int hasUserEventRoleLevel = this.ocGuest.GetUserEventRole(vLUserId, vEventId);
                // A level of 0 is not rejected by itself. The call stops only when ocGuest also
                // raises ErrorFlag; otherwise processing continues with level 0.
                if (hasUserEventRoleLevel == 0)
                {
                    if (this.ocGuest.ErrorFlag)
                    {
                        // The exception text is ocGuest.ErrorLog. The catch block prefixes it with
                        // this method's name.
                        throw new Exception(this.ocGuest.ErrorLog);
                    }
                }

                // vOrderBy and vSearchStr are passed straight to the lookup, so row order and the
                // name search are decided there. The rows must carry GuestGroupId, UserId,
                // FirstName and LastName. They also need CreatedBy when the caller's level is 4
                // and group 1 is present.
                var eventUsers =
                    this.ocGuest.GetEventUserOrderBy(vEventId, vOrderBy, vSearchStr);
                // Only null counts as failure. An empty table is accepted and produces a file
                // whose Groups root has no children.
                if (eventUsers == null)
                {
                    throw new Exception(this.ocGuest.ErrorLog);
                }

                // The document is built entirely in memory and only written to disk once every
                // user has been processed.
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl;
                // Declares version 1.0 with utf-8 encoding at the top of the saved file.
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);

                // Groups is the root element. It receives one Group child per user whose occasion
                // rows pass the status filter, not one per guest group.
                XmlElement groupsNode = xmlDoc.CreateElement("Groups");
                xmlDoc.AppendChild(groupsNode);

                // ToTable with distinct set to true keeps one row per GuestGroupId value. Groups
                // are visited in the order their first user appears in the ordered table; for
                // example, users in groups 3, 1, 3, 2 give the visiting order 3, 1, 2.
                var distinctGroup = eventUsers.DefaultView.ToTable(true, new string[] { "GuestGroupId" });
                foreach (DataRow distinctRow in distinctGroup.Rows)
                {
                    // Convert.ToInt32 throws on a DBNull group id, which ends the whole call
                    // through the catch.
                    int groupId = Convert.ToInt32(distinctRow["GuestGroupId"]);

                    // The group name is fetched once per group and reused for every user written
                    // under that group.
                    string groupName = this.ocGuest.GetGroupName(groupId, vEventId);
                    // An empty name with no ErrorFlag is kept, so GroupName is then written as an
                    // empty string.
                    if (groupName == string.Empty)
                    {
                        if (this.ocGuest.ErrorFlag)
                        {
                            throw new Exception(this.ocGuest.ErrorLog);
                        }

                    }


                    DataRow[] groupUsers;
                    // Group 1 is the only group whose member list depends on the caller's role
                    // level.
                    if (groupId == 1)
                    {
                        // hasUserEventRoleLevel == 4 => Group
                        if (hasUserEventRoleLevel == 4)
                        {
                            // For level 4 the rows are narrowed to those whose CreatedBy equals
                            // the caller's user id. For example, if the caller is user 12, only
                            // group-1 guests created by user 12 are listed.
                            groupUsers = eventUsers.Select("GuestGroupId='" + groupId + "' And CreatedBy='" + vLUserId + "'");
                        }
                        else
                        {
                            // Any level other than 4 sees every group-1 row.
                            groupUsers = eventUsers.Select("GuestGroupId='" + groupId + "'");
                        }
                    }
                    else
                    {
                        // Every group other than 1 lists all its rows whatever the caller's level.
                        groupUsers = eventUsers.Select("GuestGroupId='" + groupId + "'");
                    }

                    // A group with no selected users contributes nothing to the file.
                    if (groupUsers.Length > 0)
                    {
                        // Counts users processed so far in this group. In the status-2 filter and
                        // the unfiltered case it decides which user's Group element carries the
                        // group header values.
                        int cntIterator = 0;
                        // GroupCount is the number of users selected for the group before any
                        // status filtering. For example, 4 users of whom only 1 has waiting rows
                        // still give GroupCount 4 on that user's element.
                        int cntGroup = groupUsers.Length;


                        // Users are handled in the order DataTable.Select returns them. Each user
                        // triggers several ocGuest lookups of its own.
                        foreach (DataRow dr in groupUsers)
                        {
                            // intUserId keys every per-user lookup below: companion count,
                            // occasion rows, parent and seating.
                            int intUserId = Convert.ToInt32(dr["UserId"]);
                            string strFirstName = Convert.ToString(dr["FirstName"]);
                            string strLastName = Convert.ToString(dr["LastName"]);
                            // A count of 0 is a valid result. Only 0 together with ErrorFlag
                            // aborts the call.
                            int intCompCount = this.ocGuest.GetGuestCompCount(intUserId, vEventId);
                            if (intCompCount == 0)
                            {
                                if (this.ocGuest.ErrorFlag)
                                {
                                    throw new Exception(this.ocGuest.ErrorLog);
                                }
                            }

                            // AdultStatus is written as this value, which stays 0 for every user.
                            int intAdultStatus = 0;

                            // With intAdultStatus at 0 this test always holds, so ErrorFlag is
                            // checked once more for every user. That includes users whose
                            // companion count was nonzero.
                            if (intAdultStatus == 0)
                            {
                                if (this.ocGuest.ErrorFlag)
                                {
                                    throw new Exception(this.ocGuest.ErrorLog);
                                }
                            }


                            // vFOccId is passed through to narrow the occasions. Each returned row
                            // supplies GuestStatus, OccId and OccName, and the status codes 0, 1
                            // and 2 are split by the branches below.
                            DataTable dtFilterUserOccList = this.ocGuest.GetUserAllOneOcc(intUserId, vEventId, vFOccId);
                            // A null table aborts the call. An empty table simply leaves the user
                            // out in the filtered branches.
                            if (dtFilterUserOccList == null)
                            {
                                throw new Exception(this.ocGuest.ErrorLog);
                            }

                            // vFAttend picks the output: 0 lists waiting rows only, 1 attending
                            // only, 2 not attending only. Any other value lists all three for
                            // every user.
                            if (vFAttend == 0)
                            {
                                // Status '0' rows are the waiting occasions. With none, this user
                                // adds no Group element but still advances cntIterator.
                                DataRow[] waitings = dtFilterUserOccList.Select("GuestStatus='0'");
                                if (waitings.Length > 0)
                                {
                                    // Each qualifying user gets its own Group element. In this
                                    // branch every element repeats the group id, name and count.
                                    XmlElement groupNodeContainer = xmlDoc.CreateElement("Group");
                                    groupsNode.AppendChild(groupNodeContainer);

                                    XmlElement groupIdNode = xmlDoc.CreateElement("GroupId");
                                    // The group id is written as its decimal text, for example 3
                                    // becomes "3".
                                    groupIdNode.InnerText = Convert.ToString(groupId);
                                    groupNodeContainer.AppendChild(groupIdNode);

                                    XmlElement groupNameNode = xmlDoc.CreateElement("GroupName");
                                    groupNameNode.InnerText = Convert.ToString(groupName);
                                    groupNodeContainer.AppendChild(groupNameNode);
                                    XmlElement groupCntNode = xmlDoc.CreateElement("GroupCount");
                                    // Same count for every user of the group, taken from cntGroup
                                    // rather than from the filtered rows.
                                    groupCntNode.InnerText = Convert.ToString(cntGroup);
                                    groupNodeContainer.AppendChild(groupCntNode);



                                    // UserId is copied from the event-user row, not from the
                                    // occasion rows.
                                    XmlElement userIdNode = xmlDoc.CreateElement("UserId");
                                    userIdNode.InnerText = Convert.ToString(dr["UserId"]);
                                    groupNodeContainer.AppendChild(userIdNode);

                                    XmlElement userNameNode = xmlDoc.CreateElement("UserName");
                                    // Joins first and last name with one space, so a missing last
                                    // name leaves a trailing space.
                                    userNameNode.InnerText = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                                    ;
                                    groupNodeContainer.AppendChild(userNameNode);


                                    XmlElement compCountNode = xmlDoc.CreateElement("CompCount");
                                    // Writes the count fetched earlier for this user, 0 included.
                                    compCountNode.InnerText = Convert.ToString(intCompCount);
                                    groupNodeContainer.AppendChild(compCountNode);

                                    XmlElement adultStatusNode = xmlDoc.CreateElement("AdultStatus");
                                    // Always "0" because intAdultStatus is never changed.
                                    adultStatusNode.InnerText = Convert.ToString(intAdultStatus);
                                    groupNodeContainer.AppendChild(adultStatusNode);


                                    // Parent lookup is repeated inside each branch and only runs
                                    // for users that produce a Group element.
                                    var parent = this.ocGuest.GetCompParentName(intUserId, vEventId);
                                    // A null result aborts the call; an empty table is allowed.
                                    if (parent == null)
                                    {
                                        throw new Exception(this.ocGuest.ErrorLog);
                                    }

                                    int intPUserId = 0;
                                    string strPName = string.Empty;
                                    // If several parent rows come back, the last one wins. With no
                                    // rows, ParentId stays 0 and ParentName stays empty.
                                    foreach (DataRow dr1 in parent.Rows)
                                    {
                                        intPUserId = Convert.ToInt32(dr1["UserId"]);
                                        strPName = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);
                                    }
                                    XmlElement uparentIdNode = xmlDoc.CreateElement("ParentId");
                                    uparentIdNode.InnerText = Convert.ToString(intPUserId);
                                    groupNodeContainer.AppendChild(uparentIdNode);

                                    XmlElement upNameNode = xmlDoc.CreateElement("ParentName");
                                    upNameNode.InnerText = strPName;
                                    groupNodeContainer.AppendChild(upNameNode);



                                    // One Waiting child is added per status-0 occasion row, in the
                                    // order Select returns them.
                                    XmlElement waitingsNode = xmlDoc.CreateElement("Waitings");
                                    groupNodeContainer.AppendChild(waitingsNode);
                                    foreach (DataRow drF in waitings)
                                    {
                                        XmlElement waitingNode = xmlDoc.CreateElement("Waiting");
                                        waitingsNode.AppendChild(waitingNode);

                                        // OccId must convert to an integer because it is passed to
                                        // the seating lookup below.
                                        int UOccId = Convert.ToInt32(drF["OccId"]);
                                        string UOccName = Convert.ToString(drF["OccName"]);

                                        XmlElement UOccIdElement = xmlDoc.CreateElement("OccId");
                                        UOccIdElement.InnerText = Convert.ToString(UOccId);
                                        waitingNode.AppendChild(UOccIdElement);

                                        XmlElement UOccNameElement = xmlDoc.CreateElement("OccName");
                                        UOccNameElement.InnerText = Convert.ToString(UOccName);
                                        waitingNode.AppendChild(UOccNameElement);

                                        //Table 
                                        XmlElement TableIdElement = xmlDoc.CreateElement("TableId");
                                        // Both table elements are appended before the lookup, so
                                        // they appear even when the guest has no seating for that
                                        // occasion.
                                        waitingNode.AppendChild(TableIdElement);

                                        XmlElement TableNameElement = xmlDoc.CreateElement("TableName");
                                        waitingNode.AppendChild(TableNameElement);

                                        // Seating is fetched per user and occasion, one ocGuest
                                        // call for every listed occasion row.
                                        DataTable tables = this.ocGuest.GetUserOccEventTable(intUserId, vEventId, UOccId);
                                        // Null means the seating lookup failed and ends the whole
                                        // call.
                                        if (tables == null)
                                        {
                                            throw new Exception(this.ocGuest.ErrorLog);
                                        }

                                        // No seating rows leaves TableId and TableName present but
                                        // empty.
                                        if (tables.Rows.Count == 0)
                                        {
                                            TableIdElement.InnerText = "";
                                            TableNameElement.InnerText = "";
                                        }
                                        else
                                        {
                                            int TableId = 0;
                                            string TableName = string.Empty;

                                            // When several seating rows exist, the last one wins.
                                            // For example, rows with TableId 7 then 9 write 9.
                                            foreach (DataRow dr2 in tables.Rows)
                                            {
                                                TableId = Convert.ToInt32(dr2["TableId"]);
                                                TableName = Convert.ToString(dr2["TableName"]);
                                            }
                                            TableIdElement.InnerText = Convert.ToString(TableId);
                                            TableNameElement.InnerText = TableName;


                                        }

                                    }

                                    // Attendings
                                    XmlElement attendingNode = xmlDoc.CreateElement("Attendings");
                                    // Attendings is added empty in the waiting-only output.
                                    groupNodeContainer.AppendChild(attendingNode);

                                    // NotAttendings
                                    XmlElement notAttendingNode = xmlDoc.CreateElement("NonAttendings");
                                    // This branch closes the Group element with an empty
                                    // NonAttendings element.
                                    groupNodeContainer.AppendChild(notAttendingNode);


                                }

                            }
                            else if (vFAttend == 1)
                            {
                                // Status '1' rows are the attending occasions. A user with none
                                // adds nothing but still advances cntIterator.
                                DataRow[] attendings = dtFilterUserOccList.Select("GuestStatus='1'");
                                if (attendings.Length > 0)
                                {
                                    // Header values are repeated on every user's Group element in
                                    // this branch as well.
                                    XmlElement groupNodeContainer = xmlDoc.CreateElement("Group");
                                    groupsNode.AppendChild(groupNodeContainer);

                                    XmlElement groupIdNode = xmlDoc.CreateElement("GroupId");
                                    groupIdNode.InnerText = Convert.ToString(groupId);
                                    groupNodeContainer.AppendChild(groupIdNode);

                                    XmlElement groupNameNode = xmlDoc.CreateElement("GroupName");
                                    groupNameNode.InnerText = Convert.ToString(groupName);
                                    groupNodeContainer.AppendChild(groupNameNode);

                                    XmlElement groupCntNode = xmlDoc.CreateElement("GroupCount");
                                    groupCntNode.InnerText = Convert.ToString(cntGroup);
                                    groupNodeContainer.AppendChild(groupCntNode);

                                    XmlElement userIdNode = xmlDoc.CreateElement("UserId");
                                    userIdNode.InnerText = Convert.ToString(dr["UserId"]);
                                    groupNodeContainer.AppendChild(userIdNode);

                                    XmlElement userNameNode = xmlDoc.CreateElement("UserName");
                                    userNameNode.InnerText = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                                    ;
                                    groupNodeContainer.AppendChild(userNameNode);


                                    XmlElement compCountNode = xmlDoc.CreateElement("CompCount");
                                    compCountNode.InnerText = Convert.ToString(intCompCount);
                                    groupNodeContainer.AppendChild(compCountNode);

                                    XmlElement adultStatusNode = xmlDoc.CreateElement("AdultStatus");
                                    adultStatusNode.InnerText = Convert.ToString(intAdultStatus);
                                    groupNodeContainer.AppendChild(adultStatusNode);

                                    var parent = this.ocGuest.GetCompParentName(intUserId, vEventId);
                                    if (parent == null)
                                    {
                                        throw new Exception(this.ocGuest.ErrorLog);
                                    }
                                    int intPUserId = 0;
                                    string strPName = string.Empty;
                                    foreach (DataRow dr1 in parent.Rows)
                                    {
                                        intPUserId = Convert.ToInt32(dr1["UserId"]);
                                        strPName = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);
                                    }
                                    XmlElement uparentIdNode = xmlDoc.CreateElement("ParentId");
                                    uparentIdNode.InnerText = Convert.ToString(intPUserId);
                                    groupNodeContainer.AppendChild(uparentIdNode);

                                    XmlElement upNameNode = xmlDoc.CreateElement("ParentName");
                                    upNameNode.InnerText = strPName;
                                    groupNodeContainer.AppendChild(upNameNode);



                                    // Waitings is appended empty, so it sits before Attendings in
                                    // the element order.
                                    XmlElement waitingsNode = xmlDoc.CreateElement("Waitings");
                                    groupNodeContainer.AppendChild(waitingsNode);

                                    XmlElement attendingNode = xmlDoc.CreateElement("Attendings");
                                    groupNodeContainer.AppendChild(attendingNode);

                                    // One Attending child is added per status-1 row, each with its
                                    // occasion and seating.
                                    foreach (DataRow drF in attendings)
                                    {
                                        XmlElement attendingNode1 = xmlDoc.CreateElement("Attending");
                                        attendingNode.AppendChild(attendingNode1);

                                        int UOccId = Convert.ToInt32(drF["OccId"]);
                                        string UOccName = Convert.ToString(drF["OccName"]);

                                        XmlElement UOccIdElement = xmlDoc.CreateElement("OccId");
                                        UOccIdElement.InnerText = Convert.ToString(UOccId);
                                        attendingNode1.AppendChild(UOccIdElement);

                                        XmlElement UOccNameElement = xmlDoc.CreateElement("OccName");
                                        UOccNameElement.InnerText = Convert.ToString(UOccName);
                                        attendingNode1.AppendChild(UOccNameElement);

                                        //Table 
                                        XmlElement TableIdElement = xmlDoc.CreateElement("TableId");
                                        attendingNode1.AppendChild(TableIdElement);

                                        XmlElement TableNameElement = xmlDoc.CreateElement("TableName");
                                        attendingNode1.AppendChild(TableNameElement);

                                        // Seating is looked up per occasion exactly as in the
                                        // waiting branch.
                                        DataTable tables = this.ocGuest.GetUserOccEventTable(intUserId, vEventId, UOccId);
                                        if (tables == null)
                                        {
                                            throw new Exception(this.ocGuest.ErrorLog);
                                        }

                                        if (tables.Rows.Count == 0)
                                        {
                                            TableIdElement.InnerText = "";
                                            TableNameElement.InnerText = "";
                                        }
                                        else
                                        {
                                            int TableId = 0;
                                            string TableName = string.Empty;

                                            foreach (DataRow dr2 in tables.Rows)
                                            {
                                                TableId = Convert.ToInt32(dr2["TableId"]);
                                                TableName = Convert.ToString(dr2["TableName"]);
                                            }
                                            TableIdElement.InnerText = Convert.ToString(TableId);
                                            TableNameElement.InnerText = TableName;


                                        }

                                    }
                                    // Closes the attending output with an empty NonAttendings
                                    // element.
                                    XmlElement NotattendingNode = xmlDoc.CreateElement("NonAttendings");
                                    groupNodeContainer.AppendChild(NotattendingNode);



                                }

                            }
                            else if (vFAttend == 2)
                            {
                                // Status '2' rows are the not-attending occasions.
                                DataRow[] NotAttendings = dtFilterUserOccList.Select("GuestStatus='2'");
                                if (NotAttendings.Length > 0)
                                {
                                    // In this branch the group header appears only on the first
                                    // written element of the group, because of the cntIterator
                                    // test below.
                                    XmlElement groupNodeContainer = xmlDoc.CreateElement("Group");
                                    groupsNode.AppendChild(groupNodeContainer);

                                    XmlElement groupIdNode = xmlDoc.CreateElement("GroupId");
                                    // The header elements are appended empty first and their text
                                    // is chosen afterwards.
                                    groupNodeContainer.AppendChild(groupIdNode);

                                    XmlElement groupNameNode = xmlDoc.CreateElement("GroupName");
                                    groupNodeContainer.AppendChild(groupNameNode);
                                    XmlElement groupCntNode = xmlDoc.CreateElement("GroupCount");
                                    groupNodeContainer.AppendChild(groupCntNode);

                                    // Only the user processed while cntIterator is 0 gets the
                                    // group id, name and count. For example, with three users who
                                    // all have status-2 rows, the first element shows GroupId 5
                                    // and GroupCount 3, and the next two show empty strings.
                                    if (cntIterator == 0)
                                    {
                                        groupIdNode.InnerText = Convert.ToString(groupId);
                                        groupNameNode.InnerText = Convert.ToString(groupName);

                                        groupCntNode.InnerText = Convert.ToString(cntGroup);
                                    }
                                    else
                                    {
                                        groupIdNode.InnerText = "";
                                        groupNameNode.InnerText = "";
                                        groupCntNode.InnerText = "";
                                    }

                                    XmlElement userIdNode = xmlDoc.CreateElement("UserId");
                                    userIdNode.InnerText = Convert.ToString(dr["UserId"]);
                                    groupNodeContainer.AppendChild(userIdNode);

                                    XmlElement userNameNode = xmlDoc.CreateElement("UserName");
                                    userNameNode.InnerText = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                                    ;
                                    groupNodeContainer.AppendChild(userNameNode);


                                    XmlElement compCountNode = xmlDoc.CreateElement("CompCount");
                                    compCountNode.InnerText = Convert.ToString(intCompCount);
                                    groupNodeContainer.AppendChild(compCountNode);

                                    XmlElement adultStatusNode = xmlDoc.CreateElement("AdultStatus");
                                    adultStatusNode.InnerText = Convert.ToString(intAdultStatus);
                                    groupNodeContainer.AppendChild(adultStatusNode);

                                    // Parent details are written on every element here, even when
                                    // the group header is blanked.
                                    var parent = this.ocGuest.GetCompParentName(intUserId, vEventId);
                                    if (parent == null)
                                    {
                                        throw new Exception(this.ocGuest.ErrorLog);
                                    }
                                    int intPUserId = 0;
                                    string strPName = string.Empty;
                                    foreach (DataRow dr1 in parent.Rows)
                                    {
                                        intPUserId = Convert.ToInt32(dr1["UserId"]);
                                        strPName = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);
                                    }
                                    XmlElement uparentIdNode = xmlDoc.CreateElement("ParentId");
                                    uparentIdNode.InnerText = Convert.ToString(intPUserId);
                                    groupNodeContainer.AppendChild(uparentIdNode);

                                    XmlElement upNameNode = xmlDoc.CreateElement("ParentName");
                                    upNameNode.InnerText = strPName;
                                    groupNodeContainer.AppendChild(upNameNode);

                                    // Waitings
                                    XmlElement waitingsNode = xmlDoc.CreateElement("Waitings");
                                    groupNodeContainer.AppendChild(waitingsNode);

                                    // Attendings
                                    XmlElement attendingNode = xmlDoc.CreateElement("Attendings");
                                    groupNodeContainer.AppendChild(attendingNode);

                                    // NotAttendings
                                    XmlElement notAttendingsNode = xmlDoc.CreateElement("NotAttendings");
                                    groupNodeContainer.AppendChild(notAttendingsNode);

                                    // One NotAttending child is added per status-2 row.
                                    foreach (DataRow drF in NotAttendings)
                                    {
                                        XmlElement notAttendingNode = xmlDoc.CreateElement("NotAttending");
                                        notAttendingsNode.AppendChild(notAttendingNode);

                                        int UOccId = Convert.ToInt32(drF["OccId"]);
                                        string UOccName = Convert.ToString(drF["OccName"]);

                                        XmlElement UOccIdElement = xmlDoc.CreateElement("OccId");
                                        UOccIdElement.InnerText = Convert.ToString(UOccId);
                                        notAttendingNode.AppendChild(UOccIdElement);

                                        XmlElement UOccNameElement = xmlDoc.CreateElement("OccName");
                                        UOccNameElement.InnerText = Convert.ToString(UOccName);
                                        notAttendingNode.AppendChild(UOccNameElement);

                                        //Table 
                                        XmlElement TableIdElement = xmlDoc.CreateElement("TableId");
                                        notAttendingNode.AppendChild(TableIdElement);

                                        XmlElement TableNameElement = xmlDoc.CreateElement("TableName");
                                        notAttendingNode.AppendChild(TableNameElement);

                                        // Seating is looked up per occasion, with the same null
                                        // and last-row rules as above.
                                        DataTable tables = this.ocGuest.GetUserOccEventTable(intUserId, vEventId, UOccId);
                                        if (tables == null)
                                        {
                                            throw new Exception(this.ocGuest.ErrorLog);
                                        }

                                        if (tables.Rows.Count == 0)
                                        {
                                            TableIdElement.InnerText = "";
                                            TableNameElement.InnerText = "";
                                        }
                                        else
                                        {
                                            int TableId = 0;
                                            string TableName = string.Empty;

                                            foreach (DataRow dr2 in tables.Rows)
                                            {
                                                TableId = Convert.ToInt32(dr2["TableId"]);
                                                TableName = Convert.ToString(dr2["TableName"]);
                                            }
                                            TableIdElement.InnerText = Convert.ToString(TableId);
                                            TableNameElement.InnerText = TableName;


                                        }

                                    }



                                }
                                else
                                {
                                    // A user with no status-2 rows is skipped before cntIterator++
                                    // runs. For example, if the first user has none, the count
                                    // stays 0 and the second user's element carries the group
                                    // header.
                                    continue;
                                }
                            }
                            else
                            {
                                // Any vFAttend other than 0, 1 or 2 writes a Group element for
                                // every selected user, even one with no occasion rows.
                                XmlElement groupNodeContainer = xmlDoc.CreateElement("Group");
                                groupsNode.AppendChild(groupNodeContainer);

                                XmlElement groupIdNode = xmlDoc.CreateElement("GroupId");
                                groupNodeContainer.AppendChild(groupIdNode);

                                XmlElement groupNameNode = xmlDoc.CreateElement("GroupName");
                                groupNodeContainer.AppendChild(groupNameNode);
                                XmlElement groupCntNode = xmlDoc.CreateElement("GroupCount");
                                groupNodeContainer.AppendChild(groupCntNode);

                                // As in the status-2 branch, only the group's first user carries
                                // the header values. Since no user is skipped here, that is always
                                // the first user of the group.
                                if (cntIterator == 0)
                                {
                                    groupIdNode.InnerText = Convert.ToString(groupId);
                                    groupNameNode.InnerText = Convert.ToString(groupName);

                                    groupCntNode.InnerText = Convert.ToString(cntGroup);
                                }
                                else
                                {
                                    groupIdNode.InnerText = "";
                                    groupNameNode.InnerText = "";
                                    groupCntNode.InnerText = "";
                                }



                                // The user fields follow the same layout as in the filtered
                                // branches.
                                XmlElement userIdNode = xmlDoc.CreateElement("UserId");
                                userIdNode.InnerText = Convert.ToString(dr["UserId"]);
                                groupNodeContainer.AppendChild(userIdNode);

                                XmlElement userNameNode = xmlDoc.CreateElement("UserName");
                                userNameNode.InnerText = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                                ;
                                groupNodeContainer.AppendChild(userNameNode);


                                XmlElement compCountNode = xmlDoc.CreateElement("CompCount");
                                compCountNode.InnerText = Convert.ToString(intCompCount);
                                groupNodeContainer.AppendChild(compCountNode);

                                XmlElement adultStatusNode = xmlDoc.CreateElement("AdultStatus");
                                adultStatusNode.InnerText = Convert.ToString(intAdultStatus);
                                groupNodeContainer.AppendChild(adultStatusNode);


                                // The parent lookup runs for every user in this branch, because
                                // none is filtered out.
                                var parent = this.ocGuest.GetCompParentName(intUserId, vEventId);
                                if (parent == null)
                                {
                                    throw new Exception(this.ocGuest.ErrorLog);
                                }

                                int intPUserId = 0;
                                string strPName = string.Empty;
                                foreach (DataRow dr1 in parent.Rows)
                                {
                                    intPUserId = Convert.ToInt32(dr1["UserId"]);
                                    strPName = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);
                                }
                                XmlElement uparentIdNode = xmlDoc.CreateElement("ParentId");
                                uparentIdNode.InnerText = Convert.ToString(intPUserId);
                                groupNodeContainer.AppendChild(uparentIdNode);

                                XmlElement upNameNode = xmlDoc.CreateElement("ParentName");
                                upNameNode.InnerText = strPName;
                                groupNodeContainer.AppendChild(upNameNode);

                                // Waitings 


                                DataRow[] waitings = dtFilterUserOccList.Select("GuestStatus='0'");

                                // Waitings is always appended and may be empty when the user has
                                // no status-0 rows.
                                XmlElement waitingsNode = xmlDoc.CreateElement("Waitings");
                                groupNodeContainer.AppendChild(waitingsNode);

                                // One Waiting child per status-0 row, each carrying occasion and
                                // seating.
                                foreach (DataRow drF in waitings)
                                {
                                    XmlElement waitingNode = xmlDoc.CreateElement("Waiting");
                                    waitingsNode.AppendChild(waitingNode);

                                    int UOccId = Convert.ToInt32(drF["OccId"]);
                                    string UOccName = Convert.ToString(drF["OccName"]);

                                    XmlElement UOccIdElement = xmlDoc.CreateElement("OccId");
                                    UOccIdElement.InnerText = Convert.ToString(UOccId);
                                    waitingNode.AppendChild(UOccIdElement);

                                    XmlElement UOccNameElement = xmlDoc.CreateElement("OccName");
                                    UOccNameElement.InnerText = Convert.ToString(UOccName);
                                    waitingNode.AppendChild(UOccNameElement);

                                    //Table 
                                    XmlElement TableIdElement = xmlDoc.CreateElement("TableId");
                                    waitingNode.AppendChild(TableIdElement);

                                    XmlElement TableNameElement = xmlDoc.CreateElement("TableName");
                                    waitingNode.AppendChild(TableNameElement);

                                    // The seating lookup here follows the same null and empty
                                    // rules as in the filtered branches.
                                    DataTable tables = this.ocGuest.GetUserOccEventTable(intUserId, vEventId, UOccId);
                                    if (tables == null)
                                    {
                                        throw new Exception(this.ocGuest.ErrorLog);
                                    }

                                    if (tables.Rows.Count == 0)
                                    {
                                        TableIdElement.InnerText = "";
                                        TableNameElement.InnerText = "";
                                    }
                                    else
                                    {
                                        int TableId = 0;
                                        string TableName = string.Empty;

                                        foreach (DataRow dr2 in tables.Rows)
                                        {
                                            TableId = Convert.ToInt32(dr2["TableId"]);
                                            TableName = Convert.ToString(dr2["TableName"]);
                                        }
                                        TableIdElement.InnerText = Convert.ToString(TableId);
                                        TableNameElement.InnerText = TableName;


                                    }

                                }

                                // Attendings  
                                DataRow[] attendings = dtFilterUserOccList.Select("GuestStatus='1'");

                                // Attendings is always appended and may be empty.
                                XmlElement attendingNode = xmlDoc.CreateElement("Attendings");
                                groupNodeContainer.AppendChild(attendingNode);
                                // One Attending child per status-1 row.
                                foreach (DataRow drF in attendings)
                                {
                                    XmlElement attendingNode1 = xmlDoc.CreateElement("Attending");
                                    attendingNode.AppendChild(attendingNode1);

                                    int UOccId = Convert.ToInt32(drF["OccId"]);
                                    string UOccName = Convert.ToString(drF["OccName"]);

                                    XmlElement UOccIdElement = xmlDoc.CreateElement("OccId");
                                    UOccIdElement.InnerText = Convert.ToString(UOccId);
                                    attendingNode1.AppendChild(UOccIdElement);

                                    XmlElement UOccNameElement = xmlDoc.CreateElement("OccName");
                                    UOccNameElement.InnerText = Convert.ToString(UOccName);
                                    attendingNode1.AppendChild(UOccNameElement);

                                    //Table 
                                    XmlElement TableIdElement = xmlDoc.CreateElement("TableId");
                                    attendingNode1.AppendChild(TableIdElement);

                                    XmlElement TableNameElement = xmlDoc.CreateElement("TableName");
                                    attendingNode1.AppendChild(TableNameElement);

                                    // The seating lookup is repeated per attending occasion.
                                    DataTable tables = this.ocGuest.GetUserOccEventTable(intUserId, vEventId, UOccId);
                                    if (tables == null)
                                    {
                                        throw new Exception(this.ocGuest.ErrorLog);
                                    }

                                    if (tables.Rows.Count == 0)
                                    {
                                        TableIdElement.InnerText = "";
                                        TableNameElement.InnerText = "";
                                    }
                                    else
                                    {
                                        int TableId = 0;
                                        string TableName = string.Empty;

                                        foreach (DataRow dr2 in tables.Rows)
                                        {
                                            TableId = Convert.ToInt32(dr2["TableId"]);
                                            TableName = Convert.ToString(dr2["TableName"]);
                                        }
                                        TableIdElement.InnerText = Convert.ToString(TableId);
                                        TableNameElement.InnerText = TableName;


                                    }

                                }
                                // NotAttendings  
                                DataRow[] NotAttendings = dtFilterUserOccList.Select("GuestStatus='2'");

                                // NotAttendings is always appended here and may be empty.
                                XmlElement NotattendingNode = xmlDoc.CreateElement("NotAttendings");
                                groupNodeContainer.AppendChild(NotattendingNode);

                                // One NotAttending child per status-2 row.
                                foreach (DataRow drF in NotAttendings)
                                {
                                    XmlElement notAttendingNode = xmlDoc.CreateElement("NotAttending");
                                    NotattendingNode.AppendChild(notAttendingNode);

                                    int UOccId = Convert.ToInt32(drF["OccId"]);
                                    string UOccName = Convert.ToString(drF["OccName"]);

                                    XmlElement UOccIdElement = xmlDoc.CreateElement("OccId");
                                    UOccIdElement.InnerText = Convert.ToString(UOccId);
                                    notAttendingNode.AppendChild(UOccIdElement);

                                    XmlElement UOccNameElement = xmlDoc.CreateElement("OccName");
                                    UOccNameElement.InnerText = Convert.ToString(UOccName);
                                    notAttendingNode.AppendChild(UOccNameElement);

                                    //Table 
                                    XmlElement TableIdElement = xmlDoc.CreateElement("TableId");
                                    notAttendingNode.AppendChild(TableIdElement);

                                    XmlElement TableNameElement = xmlDoc.CreateElement("TableName");
                                    notAttendingNode.AppendChild(TableNameElement);

                                    // The seating lookup is repeated per not-attending occasion.
                                    DataTable tables = this.ocGuest.GetUserOccEventTable(intUserId, vEventId, UOccId);
                                    if (tables == null)
                                    {
                                        throw new Exception(this.ocGuest.ErrorLog);
                                    }

                                    if (tables.Rows.Count == 0)
                                    {
                                        TableIdElement.InnerText = "";
                                        TableNameElement.InnerText = "";
                                    }
                                    else
                                    {
                                        int TableId = 0;
                                        string TableName = string.Empty;

                                        foreach (DataRow dr2 in tables.Rows)
                                        {
                                            TableId = Convert.ToInt32(dr2["TableId"]);
                                            TableName = Convert.ToString(dr2["TableName"]);
                                        }
                                        TableIdElement.InnerText = Convert.ToString(TableId);
                                        TableNameElement.InnerText = TableName;


                                    }

                                }


                            }

                            // Reached by every user except those skipped by the continue in the
                            // status-2 branch. The next user of the group therefore sees a count
                            // of users already handled.
                            cntIterator++;

                        }


                    }

                }



                // XmlDocument.Save creates or overwrites the file at pfilepath with the whole
                // tree. An error while saving is also caught below.
                xmlDoc.Save(pfilepath);



                // True means the file was written. The caller reads the XML from pfilepath, since
                // nothing else is returned.
                return true;

            }
            catch (Exception ex)
            {
                // Records the failure on this object so the caller can inspect it after receiving
                // false.
                this.cErrorFlag = true;
                // The message is prefixed with the method name to show which step produced it.
                this.cErrorLog = "GetGuestOccListFilterSearchXML :" + ex.Message;
                // The report sent to objErr adds the event id and is filed under the "Wedding"
                // category.
                this.objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");

                // A false return means no file was saved by this call, unless Save itself failed
                // partway through.
                return false;
            }
           

        }
     
        #endregion

        /// <summary>
        /// User Created Name By Event Id
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string GetUserCreatedName(int vEventId)
        {
            // Both success and failure return a string, so the caller tells them apart by
            // cErrorFlag rather than by the return type.
            try
            {
                // Clears error state before the lookup; the catch below sets it again on failure.
                this.ClearErrors();
                // Each returned row must have UserId and UserName columns.
                DataTable dt = this.ocGuest.GetUserCreatedName(vEventId);
                // Only a null table is treated as failure. An empty one gives a Guests entry
                // holding an empty list.
                if (dt == null)
                {
                    throw new Exception(this.ocGuest.ErrorLog);
                }

                List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
                // Rows keep the order the lookup returned them.
                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> row = new Dictionary<string, object>();

                    // Both values are stored as strings through Convert.ToString, so a numeric id
                    // such as 42 becomes "42".
                    row.Add("UserId", Convert.ToString(dr["UserId"]));
                    row.Add("UserName", Convert.ToString(dr["UserName"]));
                    
                    
                    list.Add(row);

                }

                // The list of rows is wrapped under a single "Guests" key before conversion.
                Dictionary<string, object> list2 = new Dictionary<string, object>();
                list2.Add("Guests", list);

                // The string giveJson builds from the wrapped dictionary is the method's result.
                return giveJson(list2);


            }
            catch (Exception ex)
            {
                // Sets the error state that callers use to recognise a failed call.
                this.cErrorFlag = true;
                this.cErrorLog = "GetUserCreatedName :" + ex.Message;
                // Reports the failure with the event id under the same "Wedding" category as the
                // XML method.
                this.objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");

                // On failure the error text itself is returned in place of the normal result.
                return this.cErrorLog;
            }
        }
    }
}
