/*
 * Builds an XML file listing one event's guests, grouped by guest group and filtered by each
 * guest's response status, and saves it to pfilepath. GetGuestOccListFilterSearchXML first reads
 * the role of vLUserId in the event. Role 4 gets a user table built from event users plus their
 * companions; every other role gets the table that ocGuest.GetEventUserOrderBy returns. Each
 * distinct GuestGroupId in that table becomes a Group element, and its User children carry
 * companion counts, parent details and per-Occ table seating, with non-matching users and emptied
 * groups pruned. Failures reported by ocGuest through null, zero or empty results plus ErrorFlag
 * and ErrorLog are rethrown, caught at the end, copied into cErrorFlag and cErrorLog, and turned
 * into a false return.
 */
using System;
using ErrorHandler;
using Core;
using System.Xml;
using System.Data;
using System.Linq;

namespace Guest
{
    public partial class GuestXMLWeb
    {
        /// <summary>
        /// Returns true once the whole document has been written to pfilepath, and false after any
        /// exception, including InvalidCastException from Convert.ToInt32 on a DBNull id. vFAttend
        /// picks the filter: 0, 1 and 2 keep only users with at least one Occ row whose GuestStatus
        /// equals that digit. Any other value keeps every user and lists all three status lists.
        /// vFOccId is passed only to GetUserAllOneOcc. vOrderBy and vSearchStr are passed only to
        /// the user and companion fetches, and vSearchStr also chooses the role-4 path.
        /// </summary>
        public bool GetGuestOccListFilterSearchXML(int vEventId, int vOrderBy, string vFOccId, int vFAttend, string vSearchStr, int vLUserId, string pfilepath)
        {
            try
            {
                // Runs before any ocGuest call. The catch block at the end is the only place in
                // this method that sets cErrorFlag and cErrorLog.
                ClearErrors();

                #region システム管理者チェック
                //------------------------
                // システム管理者チェック
                //------------------------
                int vUserRole = ocGuest.GetUserEventRole(vLUserId, vEventId);
                // A role of 0 is ambiguous: it is either a real result or a failed lookup. Only
                // ocGuest.ErrorFlag tells them apart, so an error-free 0 passes through and is
                // treated like any other role other than 4.
                if (vUserRole == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                #endregion

                // ユーザ取得
                DataTable dt = new DataTable();
                // Role 4 assembles its own table from users and their companions. The five columns
                // are the ones the grouping and XML code below reads from every row, so the other
                // path's table must also supply them.
                if (vUserRole == 4)
                {
                    // Columns added without a type are string columns, so UserId, FirstName,
                    // LastName and CreatedName hold text here. UserId is turned back into an int
                    // by Convert.ToInt32 when members are read.
                    dt.Columns.Add("UserId");
                    dt.Columns.Add("FirstName");
                    dt.Columns.Add("LastName");
                    // Typing GuestGroupId as int gives the distinct-group step and the per-group
                    // Select an integer column to work on. Values from the source rows are
                    // converted with Convert.ToInt32 before being added.
                    dt.Columns.Add("GuestGroupId", typeof(int));
                    dt.Columns.Add("CreatedName");

                    // The comparison is exact. A null vSearchStr is not equal to string.Empty, so
                    // it takes the search branch below along with any non-empty text.
                    if (vSearchStr == string.Empty)
                    {
                        // The same user fetch is made in both branches with the same arguments.
                        // The branches differ only in how companions are gathered and where their
                        // rows land in dt.
                        DataTable dtUsers = ocGuest.GetEventUserAddLUser(vEventId, vOrderBy, vSearchStr, vLUserId);
                        if (dtUsers == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        // Without a search, each user's row is followed directly by that user's
                        // companion rows. This row order later decides which group is met first
                        // and the order of members inside each group.
                        foreach (DataRow dr in dtUsers.Rows)
                        {
                            int pUserId = Convert.ToInt32(dr["UserId"]);
                            string pFirstName = Convert.ToString(dr["FirstName"]);
                            string pLastName = Convert.ToString(dr["LastName"]);
                            int pGuestGroupId = Convert.ToInt32(dr["GuestGroupId"]);
                            string pCreatedName = Convert.ToString(dr["CreatedName"]);
                            // Rows are added positionally, so the argument order must match the
                            // column order declared above: UserId, FirstName, LastName,
                            // GuestGroupId, CreatedName.
                            dt.Rows.Add(pUserId, pFirstName, pLastName, pGuestGroupId, pCreatedName);

                            // One companion query runs per listed user. A null result aborts the
                            // whole build through the catch block.
                            DataTable dtComp = ocGuest.GetUserCompanions(vEventId, pUserId);
                            if (dtComp == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            // Companion rows carry their own GuestGroupId. A companion therefore
                            // appears under its own group, which may differ from the group of the
                            // user it follows.
                            foreach (DataRow drComp in dtComp.Rows)
                            {
                                int pCUserId = Convert.ToInt32(drComp["UserId"]);
                                string pCFirstName = Convert.ToString(drComp["FirstName"]);
                                string pCLastName = Convert.ToString(drComp["LastName"]);
                                int pCGuestGroupId = Convert.ToInt32(drComp["GuestGroupId"]);
                                string pCCreatedName = Convert.ToString(drComp["CreatedName"]);
                                dt.Rows.Add(pCUserId, pCFirstName, pCLastName, pCGuestGroupId, pCCreatedName);
                            }
                        }
                    }
                    else
                    {
                        // In search mode, all matching users are added first. Companion rows come
                        // afterwards from a separate search query.
                        DataTable dtUsers = ocGuest.GetEventUserAddLUser(vEventId, vOrderBy, vSearchStr, vLUserId);
                        if (dtUsers == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        foreach (DataRow dr in dtUsers.Rows)
                        {
                            int pUserId = Convert.ToInt32(dr["UserId"]);
                            string pFirstName = Convert.ToString(dr["FirstName"]);
                            string pLastName = Convert.ToString(dr["LastName"]);
                            int pGuestGroupId = Convert.ToInt32(dr["GuestGroupId"]);
                            string pCreatedName = Convert.ToString(dr["CreatedName"]);
                            dt.Rows.Add(pUserId, pFirstName, pLastName, pGuestGroupId, pCreatedName);
                        }
                        // The search-aware companion query takes the same order, search and caller
                        // arguments as the user fetch. Its rows are appended after every user row
                        // rather than beside their user, so groups met only through companions
                        // come last in the group order.
                        DataTable dtCompPSearch = ocGuest.GetUserCompanionsSearch(vEventId, vOrderBy, vSearchStr, vLUserId);
                        if (dtCompPSearch == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        // Matching users and matching companions are appended in two passes. A
                        // person returned by both queries gets two rows and two User elements.
                        foreach (DataRow drCompPSearch in dtCompPSearch.Rows)
                        {
                            int pCUserId = Convert.ToInt32(drCompPSearch["UserId"]);
                            string pCFirstName = Convert.ToString(drCompPSearch["FirstName"]);
                            string pCLastName = Convert.ToString(drCompPSearch["LastName"]);
                            int pCGuestGroupId = Convert.ToInt32(drCompPSearch["GuestGroupId"]);
                            string pCCreatedName = Convert.ToString(drCompPSearch["CreatedName"]);
                            dt.Rows.Add(pCUserId, pCFirstName, pCLastName, pCGuestGroupId, pCCreatedName);
                        }
                    }
                }
                else
                {
                    // For every role other than 4, the table from GetEventUserOrderBy replaces the
                    // empty one created above. It must expose UserId, FirstName, LastName,
                    // GuestGroupId and CreatedName, because each is read by name below.
                    dt = ocGuest.GetEventUserOrderBy(vEventId, vOrderBy, vSearchStr);
                    if (dt == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // The document is built fully in memory and saved only at the end. A failure
                // partway through therefore leaves nothing written by this call.
                XmlDocument xmldoc = new XmlDocument();
                //------------------
                // XMLの作成
                //------------------
                // XML宣言
                XmlDeclaration xmldecl;
                // Declares XML version 1.0 with utf-8 encoding and no standalone attribute.
                xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldoc.AppendChild(xmldecl);

                // ルートノード
                XmlElement outgroups = xmldoc.CreateElement("Groups");
                // Groups is the single root. Group elements are appended to it and may later be
                // removed again when they end up with no users.
                xmldoc.AppendChild(outgroups);

                // Echoes the vFAttend value used for filtering, so a reader of the file can tell
                // which status lists are meant to be filled.
                XmlElement fAttNode = xmldoc.CreateElement("FAttend");
                fAttNode.InnerText = vFAttend.ToString();
                outgroups.AppendChild(fAttNode);

                // Produces one row per distinct GuestGroupId, in order of first appearance in dt's
                // default view. For example, rows with group ids 2, 1, 2, 3 yield the list 2, 1,
                // 3, so each group is emitted once.
                DataTable dtGroupList = dt.DefaultView.ToTable(true, "GuestGroupId");
                foreach (DataRow drGroupList in dtGroupList.Rows)
                {
                    int vGGroupId = Convert.ToInt32(drGroupList["GuestGroupId"]);
                    // An empty name with ErrorFlag set aborts the build. An empty name without an
                    // error is kept and written as an empty GroupName.
                    string vGroupName = ocGuest.GetGroupName(vGGroupId, vEventId);
                    if (vGroupName == string.Empty)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }

                    DataRow[] drGReg;
                    // Every branch below passes the same filter text, so group 1 and role 4 select
                    // exactly the same rows as any other group. The id is quoted inside the
                    // expression string.
                    if (vGGroupId == 1)
                    {
                        if (vUserRole == 4)
                        {
                            drGReg = dt.Select("GuestGroupId='" + vGGroupId + "'");
                        }
                        else
                        {
                            drGReg = dt.Select("GuestGroupId='" + vGGroupId + "'");
                        }
                    }
                    else
                    {
                        drGReg = dt.Select("GuestGroupId='" + vGGroupId + "'");
                    }
                    // A group id taken from dt normally matches at least one row. Only a non-empty
                    // match produces a Group element.
                    if (drGReg.Length != 0)
                    {
                        // Counts the users actually kept for this group under the vFAttend filter.
                        // Removed users are not counted, so the final value equals the number of
                        // User children left.
                        int vUsers = 0;
                        XmlElement groupNode = xmldoc.CreateElement("Group");
                        outgroups.AppendChild(groupNode);
                        XmlElement gIdNode = xmldoc.CreateElement("GroupId");
                        gIdNode.InnerText = System.Convert.ToString(vGGroupId);
                        groupNode.AppendChild(gIdNode);
                        XmlElement gNameNode = xmldoc.CreateElement("GroupName");
                        gNameNode.InnerText = System.Convert.ToString(vGroupName);
                        groupNode.AppendChild(gNameNode);
                        // GroupCount is created empty here and filled in only after the member
                        // loop, once vUsers is known.
                        XmlElement gCountNode = xmldoc.CreateElement("GroupCount");
                        groupNode.AppendChild(gCountNode);

                        // Users holds one User element per member that passes the filter. Its
                        // child count is checked after the loop to decide whether the group
                        // survives.
                        XmlElement usersNode = xmldoc.CreateElement("Users");
                        groupNode.AppendChild(usersNode);

                        foreach (DataRow drMember in drGReg)
                        {
                            int vUserId = Convert.ToInt32(drMember["UserId"]);
                            string vFirstName = Convert.ToString(drMember["FirstName"]);
                            string vLastName = Convert.ToString(drMember["LastName"]);

                            // The User element is attached before the filter is evaluated. Each
                            // filtered branch below either fills it or removes it again, so no
                            // empty User survives.
                            XmlElement userNode = xmldoc.CreateElement("User");
                            usersNode.AppendChild(userNode);

                            //-------------------
                            // 同伴者数算出
                            //-------------------
                            int vCompCntF = ocGuest.GetGuestCompCount(vUserId, vEventId);
                            // As with the role lookup, a count of 0 is accepted as real unless
                            // ErrorFlag is set.
                            if (vCompCntF == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            // A second companion count, written as AddedCompCount next to
                            // CompCount. It is checked the same way as the first one.
                            int vCompCnts = ocGuest.GetParentCompCount(vUserId, vEventId);
                            if (vCompCnts == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }

                            // vCompChkStauts is fixed at 0 here. That 0 is what every AdultStatus
                            // element receives.
                            int vCompChkStauts = 0;
                            if (vCompChkStauts == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }

                            //-------------------
                            // 参加者を含めて、登録OCCの抽出
                            //-------------------
                            DataTable dtRegOcc = ocGuest.GetUserAllOneOcc(vUserId, vEventId, vFOccId);
                            // dtRegOcc holds this user's Occ rows for vFOccId. Every filter branch
                            // selects from it by GuestStatus, and a null result aborts the build.
                            if (dtRegOcc == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            // Each of the cases 0, 1 and 2 uses a single status digit to decide
                            // whether the user is kept and which list gets filled. The final else
                            // handles every other value and keeps the user unconditionally.
                            if (vFAttend == 0)
                            {
                                //-------------------
                                // 各ユーザの未決のOCCを抽出
                                //-------------------
                                DataRow[] drOccList = dtRegOcc.Select("GuestStatus='0'");
                                // A user with no GuestStatus '0' rows is dropped from this group
                                // in the else part below.
                                if (drOccList.Length != 0)
                                {
                                    // Incremented before any child element is written, together
                                    // with the decision to keep this user.
                                    vUsers++;

                                    XmlElement userIdNode = xmldoc.CreateElement("UserId");
                                    userIdNode.InnerText = System.Convert.ToString(drMember["UserId"]);
                                    userNode.AppendChild(userIdNode);
                                    XmlElement userNameNode = xmldoc.CreateElement("UserName");
                                    // The display name is FirstName, one space, then LastName. For
                                    // example, "A" and "B" give "A B", and an empty LastName still
                                    // leaves the trailing space.
                                    userNameNode.InnerText = System.Convert.ToString(drMember["FirstName"]) + " " + System.Convert.ToString(drMember["LastName"]);
                                    userNode.AppendChild(userNameNode);
                                    XmlElement createdByNode = xmldoc.CreateElement("CreatedBy");
                                    createdByNode.InnerText = System.Convert.ToString(drMember["CreatedName"]);
                                    userNode.AppendChild(createdByNode);
                                    XmlElement compCntNode = xmldoc.CreateElement("CompCount");
                                    compCntNode.InnerText = System.Convert.ToString(vCompCntF);
                                    userNode.AppendChild(compCntNode);
                                    XmlElement comAddedCompCntNode = xmldoc.CreateElement("AddedCompCount");
                                    comAddedCompCntNode.InnerText = System.Convert.ToString(vCompCnts);
                                    userNode.AppendChild(comAddedCompCntNode);
                                    XmlElement vAdultStatusNode = xmldoc.CreateElement("AdultStatus");
                                    vAdultStatusNode.InnerText = System.Convert.ToString(vCompChkStauts);
                                    userNode.AppendChild(vAdultStatusNode);

                                    // Looks up the parent of this user for ParentId and
                                    // ParentName. A null result aborts the build, while an empty
                                    // table simply leaves no parent.
                                    DataTable dtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtParent == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    int vCompParentId = 0;
                                    string vCompParentName = string.Empty;
                                    // If several parent rows are returned, the last row wins,
                                    // because each iteration overwrites both values. With zero
                                    // rows, the id stays 0 and the name stays empty.
                                    foreach (DataRow drParent in dtParent.Rows)
                                    {
                                        vCompParentId = Convert.ToInt32(drParent["UserId"]);
                                        vCompParentName = Convert.ToString(drParent["FirstName"]) + " " + Convert.ToString(drParent["LastName"]);
                                    }
                                    // All three parent-related elements are appended first and
                                    // filled afterwards, so their position in User does not depend
                                    // on whether a parent exists.
                                    XmlElement vCompParentIdNode = xmldoc.CreateElement("ParentId");
                                    userNode.AppendChild(vCompParentIdNode);
                                    XmlElement vCompParentNameNode = xmldoc.CreateElement("ParentName");
                                    userNode.AppendChild(vCompParentNameNode);
                                    XmlElement vDelFlagNode = xmldoc.CreateElement("DelFlag");
                                    userNode.AppendChild(vDelFlagNode);
                                    // The deletion check runs only for a real parent id. Its table
                                    // is tested only for null, and DelFlag is written as "0"
                                    // whether or not it has rows.
                                    if (vCompParentId != 0)
                                    {
                                        DataTable dtUserDel = ocGuest.CheckEventGuestDelete(vCompParentId, vEventId);
                                        if (dtUserDel == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        vCompParentIdNode.InnerText = Convert.ToString(vCompParentId);
                                        vCompParentNameNode.InnerText = vCompParentName;
                                        vDelFlagNode.InnerText = Convert.ToString("0");
                                    }
                                    else
                                    {
                                        // Without a parent, ParentId is written as "0" and
                                        // ParentName is left as an empty element.
                                        vCompParentIdNode.InnerText = Convert.ToString(vCompParentId);
                                        vDelFlagNode.InnerText = Convert.ToString("0");
                                    }

                                    // In the waiting filter, only Waitings is filled. Its entries
                                    // are exactly the GuestStatus '0' rows selected above.
                                    XmlElement WaitingsNode = xmldoc.CreateElement("Waitings");
                                    userNode.AppendChild(WaitingsNode);
                                    foreach (DataRow drOcc in drOccList)
                                    {
                                        XmlElement WaitingNode = xmldoc.CreateElement("Waiting");
                                        WaitingsNode.AppendChild(WaitingNode);

                                        int vOccId = Convert.ToInt32(drOcc["OccId"]);
                                        string vOccName = Convert.ToString(drOcc["OccName"]);

                                        // Each Waiting records the Occ id and name from the
                                        // dtRegOcc row. TableId and TableName are appended empty
                                        // and filled after the seating lookup.
                                        XmlElement oNode = xmldoc.CreateElement("OccId");
                                        oNode.InnerText = System.Convert.ToString(vOccId);
                                        WaitingNode.AppendChild(oNode);
                                        XmlElement oNNode = xmldoc.CreateElement("OccName");
                                        oNNode.InnerText = System.Convert.ToString(vOccName);
                                        WaitingNode.AppendChild(oNNode);
                                        XmlElement tNode = xmldoc.CreateElement("TableId");
                                        WaitingNode.AppendChild(tNode);
                                        XmlElement tNNode = xmldoc.CreateElement("TableName");
                                        WaitingNode.AppendChild(tNNode);

                                        // One seating query runs per listed Occ. Its result
                                        // decides the TableId and TableName text of the entry just
                                        // created.
                                        DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtTable == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        // No seating row means both table elements stay as empty
                                        // text rather than being omitted.
                                        if (dtTable.Rows.Count == 0)
                                        {
                                            tNode.InnerText = "";
                                            tNNode.InnerText = "";
                                        }
                                        else
                                        {
                                            int vTableId = 0;
                                            string vTableName = string.Empty;

                                            // When several seating rows come back, the last one's
                                            // TableId and TableName are written. For example, rows
                                            // (5, "T5") then (7, "T7") produce TableId 7.
                                            foreach (DataRow drTable in dtTable.Rows)
                                            {
                                                vTableId = Convert.ToInt32(drTable["TableId"]);
                                                vTableName = Convert.ToString(drTable["TableName"]);
                                            }
                                            tNode.InnerText = System.Convert.ToString(vTableId);
                                            tNNode.InnerText = vTableName;
                                        }
                                    }
                                    // Empty Attendings and NonAttendings elements follow Waitings,
                                    // so each kept User has the same set of container elements in
                                    // this filter.
                                    XmlElement AttendingsNode = xmldoc.CreateElement("Attendings");
                                    userNode.AppendChild(AttendingsNode);
                                    XmlElement NonAttendingsNode = xmldoc.CreateElement("NonAttendings");
                                    userNode.AppendChild(NonAttendingsNode);
                                }
                                else
                                {
                                    // Takes back the User element appended earlier. vUsers is not
                                    // incremented, so the user counts neither toward GroupCount
                                    // nor toward keeping the group.
                                    usersNode.RemoveChild(userNode);
                                }
                            }
                            else if (vFAttend == 1)
                            {
                                //-------------------
                                // 各ユーザの参加算出
                                //-------------------
                                DataRow[] drOccList = dtRegOcc.Select("GuestStatus='1'");
                                // Attending filter: the user is kept only when at least one
                                // GuestStatus '1' row exists.
                                if (drOccList.Length != 0)
                                {
                                    // Same counting rule as the waiting filter. Only kept users
                                    // raise GroupCount.
                                    vUsers++;

                                    XmlElement userIdNode = xmldoc.CreateElement("UserId");
                                    userIdNode.InnerText = System.Convert.ToString(drMember["UserId"]);
                                    userNode.AppendChild(userIdNode);
                                    XmlElement userNameNode = xmldoc.CreateElement("UserName");
                                    userNameNode.InnerText = System.Convert.ToString(drMember["FirstName"]) + " " + System.Convert.ToString(drMember["LastName"]);
                                    userNode.AppendChild(userNameNode);
                                    XmlElement createdByNode = xmldoc.CreateElement("CreatedBy");
                                    createdByNode.InnerText = System.Convert.ToString(drMember["CreatedName"]);
                                    userNode.AppendChild(createdByNode);
                                    XmlElement compCntNode = xmldoc.CreateElement("CompCount");
                                    compCntNode.InnerText = System.Convert.ToString(vCompCntF);
                                    userNode.AppendChild(compCntNode);
                                    XmlElement comAddedCompCntNode = xmldoc.CreateElement("AddedCompCount");
                                    comAddedCompCntNode.InnerText = System.Convert.ToString(vCompCnts);
                                    userNode.AppendChild(comAddedCompCntNode);
                                    XmlElement vAdultStatusNode = xmldoc.CreateElement("AdultStatus");
                                    vAdultStatusNode.InnerText = System.Convert.ToString(vCompChkStauts);
                                    userNode.AppendChild(vAdultStatusNode);

                                    // The parent lookup and the DelFlag rules are the same as in
                                    // the waiting filter.
                                    DataTable dtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtParent == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    int vCompParentId = 0;
                                    string vCompParentName = string.Empty;
                                    foreach (DataRow drParent in dtParent.Rows)
                                    {
                                        vCompParentId = Convert.ToInt32(drParent["UserId"]);
                                        vCompParentName = Convert.ToString(drParent["FirstName"]) + " " + Convert.ToString(drParent["LastName"]);
                                    }
                                    XmlElement vCompParentIdNode = xmldoc.CreateElement("ParentId");
                                    userNode.AppendChild(vCompParentIdNode);
                                    XmlElement vCompParentNameNode = xmldoc.CreateElement("ParentName");
                                    userNode.AppendChild(vCompParentNameNode);
                                    XmlElement vDelFlagNode = xmldoc.CreateElement("DelFlag");
                                    userNode.AppendChild(vDelFlagNode);
                                    if (vCompParentId != 0)
                                    {
                                        DataTable dtUserDel = ocGuest.CheckEventGuestDelete(vCompParentId, vEventId);
                                        if (dtUserDel == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        vCompParentIdNode.InnerText = Convert.ToString(vCompParentId);
                                        vCompParentNameNode.InnerText = vCompParentName;
                                        vDelFlagNode.InnerText = Convert.ToString("0");
                                    }
                                    else
                                    {
                                        vCompParentIdNode.InnerText = Convert.ToString(vCompParentId);
                                        vDelFlagNode.InnerText = Convert.ToString("0");
                                    }

                                    // An empty Waitings element is written before Attendings, so
                                    // container order stays Waitings, Attendings, then the
                                    // status-2 list.
                                    XmlElement WaitingsNode = xmldoc.CreateElement("Waitings");
                                    userNode.AppendChild(WaitingsNode);
                                    XmlElement AttendingsNode = xmldoc.CreateElement("Attendings");
                                    userNode.AppendChild(AttendingsNode);

                                    // One Attending per GuestStatus '1' row. Each one is seated
                                    // with the same last-row-wins table lookup.
                                    foreach (DataRow drOcc in drOccList)
                                    {
                                        XmlElement AttendingNode = xmldoc.CreateElement("Attending");
                                        AttendingsNode.AppendChild(AttendingNode);

                                        int vOccId = Convert.ToInt32(drOcc["OccId"]);
                                        string vOccName = Convert.ToString(drOcc["OccName"]);

                                        XmlElement oNode = xmldoc.CreateElement("OccId");
                                        oNode.InnerText = System.Convert.ToString(vOccId);
                                        AttendingNode.AppendChild(oNode);
                                        XmlElement oNNode = xmldoc.CreateElement("OccName");
                                        oNNode.InnerText = System.Convert.ToString(vOccName);
                                        AttendingNode.AppendChild(oNNode);
                                        XmlElement tNode = xmldoc.CreateElement("TableId");
                                        AttendingNode.AppendChild(tNode);
                                        XmlElement tNNode = xmldoc.CreateElement("TableName");
                                        AttendingNode.AppendChild(tNNode);

                                        // A null seating table aborts the entire file, not just
                                        // this entry.
                                        DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtTable == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtTable.Rows.Count == 0)
                                        {
                                            tNode.InnerText = "";
                                            tNNode.InnerText = "";
                                        }
                                        else
                                        {
                                            int vTableId = 0;
                                            string vTableName = string.Empty;

                                            foreach (DataRow drTable in dtTable.Rows)
                                            {
                                                vTableId = Convert.ToInt32(drTable["TableId"]);
                                                vTableName = Convert.ToString(drTable["TableName"]);
                                            }
                                            tNode.InnerText = System.Convert.ToString(vTableId);
                                            tNNode.InnerText = vTableName;
                                        }
                                    }
                                    // The status-2 container is written empty after Attendings,
                                    // under the element name NonAttendings.
                                    XmlElement NonAttendingsNode = xmldoc.CreateElement("NonAttendings");
                                    userNode.AppendChild(NonAttendingsNode);
                                }
                                else
                                {
                                    // Users with no attending rows are removed here. If every
                                    // member of a group is removed, the group itself is dropped
                                    // after the loop.
                                    usersNode.RemoveChild(userNode);
                                }
                            }
                            else if (vFAttend == 2)
                            {
                                //-------------------
                                // 各ユーザの不参加算出
                                //-------------------
                                DataRow[] drOccList = dtRegOcc.Select("GuestStatus='2'");
                                // Non-attending filter: the user is kept only when at least one
                                // GuestStatus '2' row exists.
                                if (drOccList.Length != 0)
                                {
                                    vUsers++;

                                    XmlElement userIdNode = xmldoc.CreateElement("UserId");
                                    userIdNode.InnerText = System.Convert.ToString(drMember["UserId"]);
                                    userNode.AppendChild(userIdNode);
                                    XmlElement userNameNode = xmldoc.CreateElement("UserName");
                                    userNameNode.InnerText = System.Convert.ToString(drMember["FirstName"]) + " " + System.Convert.ToString(drMember["LastName"]);
                                    userNode.AppendChild(userNameNode);
                                    XmlElement createdByNode = xmldoc.CreateElement("CreatedBy");
                                    createdByNode.InnerText = System.Convert.ToString(drMember["CreatedName"]);
                                    userNode.AppendChild(createdByNode);
                                    XmlElement compCntNode = xmldoc.CreateElement("CompCount");
                                    compCntNode.InnerText = System.Convert.ToString(vCompCntF);
                                    userNode.AppendChild(compCntNode);
                                    XmlElement comAddedCompCntNode = xmldoc.CreateElement("AddedCompCount");
                                    comAddedCompCntNode.InnerText = System.Convert.ToString(vCompCnts);
                                    userNode.AppendChild(comAddedCompCntNode);
                                    XmlElement vAdultStatusNode = xmldoc.CreateElement("AdultStatus");
                                    vAdultStatusNode.InnerText = System.Convert.ToString(vCompChkStauts);
                                    userNode.AppendChild(vAdultStatusNode);

                                    // Same parent lookup as the other filters. If several rows
                                    // come back, the last one supplies the ParentId and
                                    // ParentName.
                                    DataTable dtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtParent == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    int vCompParentId = 0;
                                    string vCompParentName = string.Empty;
                                    foreach (DataRow drParent in dtParent.Rows)
                                    {
                                        vCompParentId = Convert.ToInt32(drParent["UserId"]);
                                        vCompParentName = Convert.ToString(drParent["FirstName"]) + " " + Convert.ToString(drParent["LastName"]);
                                    }
                                    XmlElement vCompParentIdNode = xmldoc.CreateElement("ParentId");
                                    userNode.AppendChild(vCompParentIdNode);
                                    XmlElement vCompParentNameNode = xmldoc.CreateElement("ParentName");
                                    userNode.AppendChild(vCompParentNameNode);
                                    XmlElement vDelFlagNode = xmldoc.CreateElement("DelFlag");
                                    userNode.AppendChild(vDelFlagNode);
                                    if (vCompParentId != 0)
                                    {
                                        DataTable dtUserDel = ocGuest.CheckEventGuestDelete(vCompParentId, vEventId);
                                        if (dtUserDel == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        vCompParentIdNode.InnerText = Convert.ToString(vCompParentId);
                                        vCompParentNameNode.InnerText = vCompParentName;
                                        vDelFlagNode.InnerText = Convert.ToString("0");
                                    }
                                    else
                                    {
                                        vCompParentIdNode.InnerText = Convert.ToString(vCompParentId);
                                        vDelFlagNode.InnerText = Convert.ToString("0");
                                    }
                                    // Empty Waitings and Attendings come first, then the filled
                                    // list of status-2 entries under the element name
                                    // NotAttendings.
                                    XmlElement WaitingsNode = xmldoc.CreateElement("Waitings");
                                    userNode.AppendChild(WaitingsNode);
                                    XmlElement AttendingsNode = xmldoc.CreateElement("Attendings");
                                    userNode.AppendChild(AttendingsNode);
                                    XmlElement NotAttendingsNode = xmldoc.CreateElement("NotAttendings");
                                    userNode.AppendChild(NotAttendingsNode);

                                    // One NotAttending per GuestStatus '2' row. Each carries
                                    // OccId, OccName and the seating found for that Occ.
                                    foreach (DataRow drOcc in drOccList)
                                    {
                                        XmlElement NotAttendingNode = xmldoc.CreateElement("NotAttending");
                                        NotAttendingsNode.AppendChild(NotAttendingNode);

                                        int vOccId = Convert.ToInt32(drOcc["OccId"]);
                                        string vOccName = Convert.ToString(drOcc["OccName"]);

                                        XmlElement oNode = xmldoc.CreateElement("OccId");
                                        oNode.InnerText = System.Convert.ToString(vOccId);
                                        NotAttendingNode.AppendChild(oNode);
                                        XmlElement oNNode = xmldoc.CreateElement("OccName");
                                        oNNode.InnerText = System.Convert.ToString(vOccName);
                                        NotAttendingNode.AppendChild(oNNode);
                                        XmlElement tNode = xmldoc.CreateElement("TableId");
                                        NotAttendingNode.AppendChild(tNode);
                                        XmlElement tNNode = xmldoc.CreateElement("TableName");
                                        NotAttendingNode.AppendChild(tNNode);

                                        // Same per-Occ seating query as in the other lists. A null
                                        // result aborts the build.
                                        DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtTable == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtTable.Rows.Count == 0)
                                        {
                                            tNode.InnerText = "";
                                            tNNode.InnerText = "";
                                        }
                                        else
                                        {
                                            int vTableId = 0;
                                            string vTableName = string.Empty;

                                            foreach (DataRow drTable in dtTable.Rows)
                                            {
                                                vTableId = Convert.ToInt32(drTable["TableId"]);
                                                vTableName = Convert.ToString(drTable["TableName"]);
                                            }
                                            tNode.InnerText = System.Convert.ToString(vTableId);
                                            tNNode.InnerText = vTableName;
                                        }
                                    }
                                }
                                else
                                {
                                    // No status-2 rows means the user is removed from this group's
                                    // Users and is not counted.
                                    usersNode.RemoveChild(userNode);
                                }
                            }
                            else
                            {
                                // Any vFAttend value other than 0, 1 or 2 keeps every member, even
                                // one with no Occ rows at all. In that case all three lists are
                                // written empty.
                                vUsers++;

                                XmlElement userIdNode = xmldoc.CreateElement("UserId");
                                userIdNode.InnerText = System.Convert.ToString(drMember["UserId"]);
                                userNode.AppendChild(userIdNode);
                                XmlElement userNameNode = xmldoc.CreateElement("UserName");
                                userNameNode.InnerText = System.Convert.ToString(drMember["FirstName"]) + " " + System.Convert.ToString(drMember["LastName"]);
                                userNode.AppendChild(userNameNode);
                                XmlElement createdByNode = xmldoc.CreateElement("CreatedBy");
                                createdByNode.InnerText = System.Convert.ToString(drMember["CreatedName"]);
                                userNode.AppendChild(createdByNode);
                                XmlElement compCntNode = xmldoc.CreateElement("CompCount");
                                compCntNode.InnerText = System.Convert.ToString(vCompCntF);
                                userNode.AppendChild(compCntNode);
                                XmlElement comAddedCompCntNode = xmldoc.CreateElement("AddedCompCount");
                                comAddedCompCntNode.InnerText = System.Convert.ToString(vCompCnts);
                                userNode.AppendChild(comAddedCompCntNode);
                                XmlElement vAdultStatusNode = xmldoc.CreateElement("AdultStatus");
                                vAdultStatusNode.InnerText = System.Convert.ToString(vCompChkStauts);
                                userNode.AppendChild(vAdultStatusNode);

                                // Parent details are gathered exactly as in the filtered branches.
                                // The last row of the parent table wins.
                                DataTable dtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                if (dtParent == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                int vCompParentId = 0;
                                string vCompParentName = string.Empty;
                                foreach (DataRow drParent in dtParent.Rows)
                                {
                                    vCompParentId = Convert.ToInt32(drParent["UserId"]);
                                    vCompParentName = Convert.ToString(drParent["FirstName"]) + " " + Convert.ToString(drParent["LastName"]);
                                }
                                XmlElement vCompParentIdNode = xmldoc.CreateElement("ParentId");
                                userNode.AppendChild(vCompParentIdNode);
                                XmlElement vCompParentNameNode = xmldoc.CreateElement("ParentName");
                                userNode.AppendChild(vCompParentNameNode);
                                XmlElement vDelFlagNode = xmldoc.CreateElement("DelFlag");
                                userNode.AppendChild(vDelFlagNode);

                                // The deletion check result is tested only for null. DelFlag is
                                // written as "0" on both paths.
                                if (vCompParentId != 0)
                                {
                                    DataTable dtUserDel = ocGuest.CheckEventGuestDelete(vCompParentId, vEventId);
                                    if (dtUserDel == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    vCompParentIdNode.InnerText = Convert.ToString(vCompParentId);
                                    vCompParentNameNode.InnerText = vCompParentName;
                                    vDelFlagNode.InnerText = Convert.ToString("0");
                                }
                                else
                                {
                                    vCompParentIdNode.InnerText = Convert.ToString(vCompParentId);
                                    vDelFlagNode.InnerText = Convert.ToString("0");
                                }
                                // The three status selections partition the rows by GuestStatus
                                // '0', '1' and '2'. Rows with any other status appear in none of
                                // the three lists.
                                DataRow[] drWOccList = dtRegOcc.Select("GuestStatus='0'");
                                XmlElement WaitingsNodeW = xmldoc.CreateElement("Waitings");
                                userNode.AppendChild(WaitingsNodeW);
                                // Each waiting Occ gets its own seating query. For example, a user
                                // with 3 Occ rows across the three lists triggers 3 seating
                                // queries in this branch.
                                foreach (DataRow drWOcc in drWOccList)
                                {
                                    XmlElement WaitingNode = xmldoc.CreateElement("Waiting");
                                    WaitingsNodeW.AppendChild(WaitingNode);

                                    int vOccId = Convert.ToInt32(drWOcc["OccId"]);
                                    string vOccName = Convert.ToString(drWOcc["OccName"]);

                                    XmlElement oNode = xmldoc.CreateElement("OccId");
                                    oNode.InnerText = System.Convert.ToString(vOccId);
                                    WaitingNode.AppendChild(oNode);
                                    XmlElement oNNode = xmldoc.CreateElement("OccName");
                                    oNNode.InnerText = System.Convert.ToString(vOccName);
                                    WaitingNode.AppendChild(oNNode);
                                    XmlElement tNode = xmldoc.CreateElement("TableId");
                                    WaitingNode.AppendChild(tNode);
                                    XmlElement tNNode = xmldoc.CreateElement("TableName");
                                    WaitingNode.AppendChild(tNNode);

                                    DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                    if (dtTable == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    if (dtTable.Rows.Count == 0)
                                    {
                                        tNode.InnerText = "";
                                        tNNode.InnerText = "";
                                    }
                                    else
                                    {
                                        int vTableId = 0;
                                        string vTableName = string.Empty;

                                        foreach (DataRow drTable in dtTable.Rows)
                                        {
                                            vTableId = Convert.ToInt32(drTable["TableId"]);
                                            vTableName = Convert.ToString(drTable["TableName"]);
                                        }
                                        tNode.InnerText = System.Convert.ToString(vTableId);
                                        tNNode.InnerText = vTableName;
                                    }
                                }
                                // Attending rows are listed after the waiting rows. Each one uses
                                // the same seating lookup and last-row-wins rule.
                                DataRow[] drAOccList = dtRegOcc.Select("GuestStatus='1'");
                                XmlElement AttendingsNodeA = xmldoc.CreateElement("Attendings");
                                userNode.AppendChild(AttendingsNodeA);
                                foreach (DataRow drAOcc in drAOccList)
                                {
                                    XmlElement AttendingNode = xmldoc.CreateElement("Attending");
                                    AttendingsNodeA.AppendChild(AttendingNode);

                                    int vOccId = Convert.ToInt32(drAOcc["OccId"]);
                                    string vOccName = Convert.ToString(drAOcc["OccName"]);

                                    XmlElement oNode = xmldoc.CreateElement("OccId");
                                    oNode.InnerText = System.Convert.ToString(vOccId);
                                    AttendingNode.AppendChild(oNode);
                                    XmlElement oNNode = xmldoc.CreateElement("OccName");
                                    oNNode.InnerText = System.Convert.ToString(vOccName);
                                    AttendingNode.AppendChild(oNNode);
                                    XmlElement tNode = xmldoc.CreateElement("TableId");
                                    AttendingNode.AppendChild(tNode);
                                    XmlElement tNNode = xmldoc.CreateElement("TableName");
                                    AttendingNode.AppendChild(tNNode);

                                    DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                    if (dtTable == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    if (dtTable.Rows.Count == 0)
                                    {
                                        tNode.InnerText = "";
                                        tNNode.InnerText = "";
                                    }
                                    else
                                    {
                                        int vTableId = 0;
                                        string vTableName = string.Empty;

                                        foreach (DataRow drTable in dtTable.Rows)
                                        {
                                            vTableId = Convert.ToInt32(drTable["TableId"]);
                                            vTableName = Convert.ToString(drTable["TableName"]);
                                        }
                                        tNode.InnerText = System.Convert.ToString(vTableId);
                                        tNNode.InnerText = vTableName;
                                    }
                                }
                                // Status-2 rows are written last, under the element name
                                // NotAttendings, completing the three lists for the unfiltered
                                // case.
                                DataRow[] drNAOccList = dtRegOcc.Select("GuestStatus='2'");
                                XmlElement NotAttendingsNode = xmldoc.CreateElement("NotAttendings");
                                userNode.AppendChild(NotAttendingsNode);
                                foreach (DataRow drNAOcc in drNAOccList)
                                {
                                    XmlElement NotAttendingNode = xmldoc.CreateElement("NotAttending");
                                    NotAttendingsNode.AppendChild(NotAttendingNode);

                                    int vOccId = Convert.ToInt32(drNAOcc["OccId"]);
                                    string vOccName = Convert.ToString(drNAOcc["OccName"]);

                                    XmlElement oNode = xmldoc.CreateElement("OccId");
                                    oNode.InnerText = System.Convert.ToString(vOccId);
                                    NotAttendingNode.AppendChild(oNode);
                                    XmlElement oNNode = xmldoc.CreateElement("OccName");
                                    oNNode.InnerText = System.Convert.ToString(vOccName);
                                    NotAttendingNode.AppendChild(oNNode);
                                    XmlElement tNode = xmldoc.CreateElement("TableId");
                                    NotAttendingNode.AppendChild(tNode);
                                    XmlElement tNNode = xmldoc.CreateElement("TableName");
                                    NotAttendingNode.AppendChild(tNNode);

                                    DataTable dtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                    if (dtTable == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    if (dtTable.Rows.Count == 0)
                                    {
                                        tNode.InnerText = "";
                                        tNNode.InnerText = "";
                                    }
                                    else
                                    {
                                        int vTableId = 0;
                                        string vTableName = string.Empty;

                                        foreach (DataRow drTable in dtTable.Rows)
                                        {
                                            vTableId = Convert.ToInt32(drTable["TableId"]);
                                            vTableName = Convert.ToString(drTable["TableName"]);
                                        }
                                        tNode.InnerText = System.Convert.ToString(vTableId);
                                        tNNode.InnerText = vTableName;
                                    }
                                }
                            }
                        }
                        // A group whose members were all filtered out is removed from the root.
                        // For example, with vFAttend 1 and no member holding a GuestStatus '1'
                        // row, that group does not appear in the file.
                        if (!usersNode.HasChildNodes)
                        {
                            outgroups.RemoveChild(groupNode);
                        }
                        // Written after the possible removal, so a dropped group's count only
                        // lands on a detached node. For example, members A (statuses 1 and 0) and
                        // B (status 0) under vFAttend 1 keep only A and give GroupCount 1.
                        gCountNode.InnerText = System.Convert.ToString(vUsers);
                    }
                }
                // Reached only when every lookup above has succeeded. Saving writes the whole
                // document to pfilepath in one step.
                xmldoc.Save(pfilepath);

                return true;
            }
            catch (Exception ex)
            {
                // Every failure, whether an ocGuest error rethrown above or a conversion or save
                // exception, ends here. The method name is prefixed to the message so the logged
                // text identifies where it came from.
                cErrorFlag = true;
                cErrorLog = "GetGuestOccListFilterSearchXML :" + ex.Message;
                return false;
            }
        }
    }
}
