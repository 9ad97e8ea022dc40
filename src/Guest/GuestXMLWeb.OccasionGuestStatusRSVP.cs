/*
 * Builds XML guest lists for one event and saves each to the file path it is given, returning true
 * on success and false with cErrorFlag and cErrorLog set on any exception. Each export first pulls
 * several DataTables and ids from ocGuest, treating a null table, or a zero id with
 * ocGuest.ErrorFlag set, as failure. It then filters those tables in memory with DataTable.Select,
 * walking the groups visible to a user and their members. The result is a Data, Groups, Group,
 * Guests, Guest tree with per-group and total counts, built in memory and written by a single Save
 * at the end. The RSVP export picks guests by their per-occasion status and marks RSVP schedule
 * membership; the album export lists group members not yet in an album.
 */
using Core;
using System;
using System.Data;
using System.Linq;
using System.Xml;

namespace Guest
{
    public partial class GuestXMLWeb
    {
        #region Maintain Xml
        /// <summary>
        /// Writes an XML file that lists, for every group returned for vLUserId, the non-couple
        /// guests whose records on the occasions in vOccIds match the mode chosen by vInvStatus and
        /// vReminderFlag. Each listed guest also carries whether it belongs to RSVP schedule
        /// vRSVPSchId. vOccIds must be a comma-separated list of integers; an entry that does not
        /// parse throws once the first non-couple member is checked, and the method then returns
        /// false. The return is true only after the document has been saved.
        /// </summary>
        public bool GetOccWiseGuestStatusRSVPXML(int vEventId, string vOccIds, int vInvStatus, int vRSVPSchId, int vLUserId, string vFilePath, int vReminderFlag = 0)
        {
            try
            {
                // Runs before any query; on failure the catch at the end sets cErrorFlag and
                // cErrorLog for this call.
                ClearErrors();

                // Reminder mode forces the status-1 branch below whatever vInvStatus was passed.
                // Inside that branch the same flag switches the per-occasion test from status 0 to
                // status 1, so reminder callers get guests recorded with status 1 on some listed
                // occasion.
                if (vReminderFlag == 1)
                {
                    vInvStatus = 1;
                }

                #region Get User Role
                // A zero role aborts only when ocGuest reports an error; zero with ErrorFlag clear
                // lets the export carry on.
                int vUserRoleId = ocGuest.GetUserEventRole(vLUserId, vEventId);
                if (vUserRoleId == 0)
                {
                    if (ocGuest.ErrorFlag)
                        throw new Exception(ocGuest.ErrorLog);
                }
                #endregion

                #region Get Event Group Mapping
                // Rows with GroupId and GroupName drive the outer loop of every branch, so only
                // these groups can appear in the XML, in this table's row order. An empty table
                // produces an empty Groups element and TotalCount 0.
                System.Data.DataTable ocGroup = ocGuest.GetUserGroupAccess(vLUserId, vEventId);
                if (ocGroup == null) { throw new Exception(ocGuest.ErrorLog); }
                #endregion

                #region Get RSVP Guest
                // Rows with a GuestId column, matched later against each included guest to write
                // SelectFlag 1 when present and 0 when absent.
                DataTable ocRSVP = ocGuest.GetRSVPSchGuest(vRSVPSchId, vEventId);
                if (ocRSVP == null) { throw new Exception(ocGuest.ErrorLog); }
                #endregion

                int CntTemp = 0;

                #region Get Email TEmplate if Avl
                DataTable ocTemplate = ocGuest.GetEmailTemplate(vEventId);
                if (ocTemplate == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                int vTempId = 0;
                if (ocTemplate.Rows.Count > 0)
                {
                    CntTemp = 1;
                    #region
                    foreach (DataRow oCTemp in ocTemplate.Rows)
                    {
                        vTempId = Convert.ToInt32(oCTemp["TempId"]);
                    }
                    #endregion
                }
                #endregion

                #region Get Guest Occurance Mapping
                // All guests of the event with GuestGroupId, UserId, FirstName, LastName and
                // CreatedName columns. Each group's members are selected from this one table in
                // memory rather than fetched per group.
                DataTable ocGuestOcc = ocGuest.GetEventUserOrderBy(vEventId, 1, "");
                if (ocGuestOcc == null) { throw new Exception(ocGuest.ErrorLog); }
                #endregion

                #region Get Guest Occasion Status

                // Status rows for the requested occasions, with OccId, UserId and GuestStatus
                // columns. A guest with no row for an occasion counts as missing on that occasion,
                // which the status-2 and fallback branches test for.
                DataTable ocGuestOccStatus = ocGuest.GetOccwiseGuest(vEventId, vOccIds);
                if (ocGuestOccStatus == null) { throw new Exception(ocGuest.ErrorLog); }
                #endregion

                #region Get Couple GroupId
                // Zero with ErrorFlag clear means the event has no group named Couple. vCoupleGrId
                // then stays 0, and the couple-group test below can only match a group whose id is
                // 0.
                int vCoupleGrId = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");
                if (vCoupleGrId == 0)
                {
                    if (ocGuest.ErrorFlag)
                        throw new Exception(ocGuest.ErrorLog);
                }
                #endregion

                #region Get Couple Details
                // Rows keyed by UserId for the couple themselves. They are looked up to keep
                // couple members out of every Guest list and to decide whether the couple group is
                // written at all.
                DataTable ocCouple = ocGuest.GetEventBrideGroom(vEventId);
                if (ocCouple == null) { throw new Exception(ocGuest.ErrorLog); }
                #endregion

                #region XML
                //Generate XML Code
                XmlDocument oXmlDoc = new XmlDocument();
                // Nothing is written to vFilePath until the Save call at the end, so a failure
                // during the queries or while building leaves any existing file as it was.
                XmlDeclaration xmlDeclaration = oXmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                oXmlDoc.AppendChild(xmlDeclaration);

                //Create Element
                XmlElement oXmlElement1 = oXmlDoc.CreateElement("Data");
                oXmlDoc.AppendChild(oXmlElement1);

                // Every branch appends its Group elements under this one Groups node; TotalCount
                // is added after it as the last child of Data.
                XmlElement oCInvitations = oXmlDoc.CreateElement("Groups");
                oXmlElement1.AppendChild(oCInvitations);

                // Running total of Guest elements across all groups, written to TotalCount; each
                // group keeps its own GrpCount for GroupCount.
                int GuestCount = 0;
                #region Checked PInvitee
                // Three modes share one layout. 1 (also forced by reminder mode) picks guests by
                // recorded status. 2 picks guests with no status row on some listed occasion. Any
                // other value picks those missing guests plus guests whose status is 0 on a listed
                // occasion.
                if (vInvStatus == 1)
                {

                    foreach (DataRow odr in ocGroup.Rows)
                    {
                        #region

                        // GroupId and GroupName go into the Group element and again into every
                        // Guest, so a single Guest element is readable without its parent Group.
                        int GroupId = Convert.ToInt32(odr["GroupId"]);
                        string GroupName = Convert.ToString(odr["GroupName"]);


                        // Members of this group in ascending UserId order. The filter text is
                        // built by concatenation and compares GuestGroupId with the id as a quoted
                        // literal.
                        DataRow[] ocGInv = ocGuestOcc.Select("GuestGroupId='" + GroupId + "'", "UserId ASC");
                        // AvlFlag decides whether the whole group is skipped, and only the couple
                        // group can set it. The loop overwrites it for each member, so the last
                        // member in UserId order decides. For example, members 10 (couple record)
                        // and 12 (not) leave it false and the group is written; members 12 (not)
                        // and 15 (couple record) leave it true and the group is dropped. An empty
                        // couple group leaves it false.
                        bool AvlFlag = false;
                        if (GroupId == vCoupleGrId)
                        {
                            foreach (DataRow drInvited in ocGInv)
                            {
                                int vGuId = Convert.ToInt32(drInvited["UserId"]);
                                DataRow[] cCoupleRec = ocCouple.Select("UserId='" + vGuId + "'"); //Couple Record
                                if (cCoupleRec.Length > 0)
                                {
                                    AvlFlag = true;
                                }
                                else
                                {
                                    AvlFlag = false;
                                }
                            }
                        }

                        // A written group has GroupId and GroupName first, an optional Guests
                        // list, and GroupCount last. A group with no members still appears, with
                        // GroupCount 0 and no Guests element.
                        if (!AvlFlag)
                        {
                            XmlElement oCGroup = oXmlDoc.CreateElement("Group");
                            oCInvitations.AppendChild(oCGroup);

                            XmlElement oCGroupId = oXmlDoc.CreateElement("GroupId");
                            oCGroupId.InnerText = Convert.ToString(GroupId);
                            oCGroup.AppendChild(oCGroupId);

                            XmlElement oCGroupName = oXmlDoc.CreateElement("GroupName");
                            oCGroupName.InnerText = GroupName;
                            oCGroup.AppendChild(oCGroupName);

                            // Counts the Guest elements written for this group only and resets for
                            // the next group.
                            int GrpCount = 0;
                            if (ocGInv.Length > 0)
                            {
                                // Guests is created as soon as the group has any member. It stays
                                // empty, with GroupCount 0, when every member is filtered out
                                // below.
                                XmlElement oCGroups = oXmlDoc.CreateElement("Guests");
                                oCGroup.AppendChild(oCGroups);
                                foreach (DataRow oDr in ocGInv)
                                {
                                    int vUserId = Convert.ToInt32(oDr["UserId"]);
                                    string vFName = Convert.ToString(oDr["FirstName"]);
                                    string vLName = Convert.ToString(oDr["LastName"]);

                                    // Couple members are skipped one at a time, independent of
                                    // AvlFlag. When the couple group is written, it therefore
                                    // lists only its non-couple members.
                                    DataRow[] cCoupleRec = ocCouple.Select("UserId='" + vUserId + "'"); //Couple Record
                                    if (cCoupleRec.Length == 0)
                                    {
                                        // Split returns at least one entry even for an empty
                                        // string, so the occasion loop always runs.
                                        // Convert.ToInt32 accepts surrounding spaces such as "3,
                                        // 4" but throws a FormatException on an empty or
                                        // non-numeric entry, which the catch turns into a false
                                        // return.
                                        string[] arrOccIds = vOccIds.Split(',');
                                        if (arrOccIds.Length > 0)
                                        {
                                            // AdaFlag is never reset inside the loop, so a single
                                            // matching occasion includes the guest. With vOccIds
                                            // "3,4" and statuses 1 on 3 and 0 on 4, normal mode
                                            // includes the guest through occasion 4 and reminder
                                            // mode through occasion 3.
                                            bool AdaFlag = false;
                                            for (int g = 0; g <= arrOccIds.Length - 1; g++)
                                            {
                                                int vOccId = Convert.ToInt32(arrOccIds[g]);
                                                // Both ids are compared as quoted literals in the
                                                // filter, the same way as the group filter above.
                                                DataRow[] ocNewGuest2 = ocGuestOccStatus.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                                if (ocNewGuest2.Length > 0)
                                                {
                                                    int vInvStatus2 = 0;
                                                    // When several rows exist for one occasion and
                                                    // guest, only the last row's GuestStatus is tested.
                                                    // In this branch an occasion with no row never
                                                    // includes the guest.
                                                    foreach (DataRow oDR2 in ocNewGuest2)
                                                    {
                                                        vInvStatus2 = Convert.ToInt32(oDR2["GuestStatus"]);
                                                    }
                                                    // Reminder mode looks for status 1 and normal mode
                                                    // for status 0; any other status value never
                                                    // includes a guest here.
                                                    if (vReminderFlag == 1)
                                                    {
                                                        if (vInvStatus2 == 1)
                                                        {
                                                            AdaFlag = true;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (vInvStatus2 == 0)
                                                        {
                                                            AdaFlag = true;
                                                        }
                                                    }
                                                }
                                            }
                                            if (AdaFlag)
                                            {
                                                // Both counters rise together for every Guest
                                                // written, so TotalCount always equals the sum of
                                                // all GroupCount values.
                                                GrpCount = GrpCount + 1;
                                                GuestCount = GuestCount + 1;
                                                XmlElement oCGuest = oXmlDoc.CreateElement("Guest");
                                                oCGroups.AppendChild(oCGuest);

                                                XmlElement oCGuestGId = oXmlDoc.CreateElement("GroupId");
                                                oCGuestGId.InnerText = Convert.ToString(GroupId);
                                                oCGuest.AppendChild(oCGuestGId);

                                                XmlElement oCGuestGName = oXmlDoc.CreateElement("GroupName");
                                                oCGuestGName.InnerText = GroupName;
                                                oCGuest.AppendChild(oCGuestGName);

                                                XmlElement oCGuestUId = oXmlDoc.CreateElement("UserId");
                                                oCGuestUId.InnerText = Convert.ToString(oDr["UserId"]);
                                                oCGuest.AppendChild(oCGuestUId);

                                                XmlElement oCGuestUserName = oXmlDoc.CreateElement("UserName");
                                                // First and last name are joined by a single space,
                                                // so a blank part leaves a leading or trailing
                                                // space, and two blanks give " ".
                                                oCGuestUserName.InnerText = Convert.ToString(oDr["FirstName"]) + " " + Convert.ToString(oDr["LastName"]);
                                                oCGuest.AppendChild(oCGuestUserName);

                                                XmlElement oCGuestUserCreatedName = oXmlDoc.CreateElement("CreatedName");
                                                oCGuestUserCreatedName.InnerText = Convert.ToString(oDr["CreatedName"]);
                                                oCGuest.AppendChild(oCGuestUserCreatedName);

                                                #region Get Parent Names
                                                // One ocGuest call is made per included guest, so
                                                // the cost of this step grows with the guest list. A
                                                // null result aborts the whole export.
                                                DataTable ocParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                                if (ocParent == null)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                                int vParentId = 0;
                                                string vParentName = string.Empty;
                                                // When several parent rows come back, the last one
                                                // wins; with none, ParentId is written as 0.
                                                foreach (DataRow odRG in ocParent.Rows)
                                                {
                                                    vParentId = Convert.ToInt32(odRG["UserId"]);
                                                    vParentName = Convert.ToString(odRG["FirstName"]) + " " + Convert.ToString(odRG["LastName"]);
                                                }
                                                XmlElement oCGuestUserPId = oXmlDoc.CreateElement("ParentId");
                                                oCGuestUserPId.InnerText = Convert.ToString(vParentId);
                                                oCGuest.AppendChild(oCGuestUserPId);
                                                XmlElement oCGuestUserPName = oXmlDoc.CreateElement("ParentName");
                                                // ParentName is appended in every case. With no
                                                // parent row it is an empty element rather than a
                                                // missing one.
                                                if (vParentName != "")
                                                {
                                                    oCGuestUserPName.InnerText = vParentName;
                                                }
                                                oCGuest.AppendChild(oCGuestUserPName);
                                                #endregion

                                                #region CheckUserRSVP
                                                // SelectFlag is 1 when the guest's UserId appears as
                                                // a GuestId in the RSVP schedule rows and 0
                                                // otherwise. Every included Guest gets exactly one
                                                // SelectFlag, as its last child.
                                                DataRow[] ocNewUser = ocRSVP.Select("GuestId='" + vUserId + "'");
                                                if (ocNewUser.Length > 0)
                                                {
                                                    XmlElement oCSelectFlag = oXmlDoc.CreateElement("SelectFlag");
                                                    oCSelectFlag.InnerText = Convert.ToString(1);
                                                    oCGuest.AppendChild(oCSelectFlag);
                                                }
                                                else
                                                {
                                                    XmlElement oCSelectFlag = oXmlDoc.CreateElement("SelectFlag");
                                                    oCSelectFlag.InnerText = Convert.ToString(0);
                                                    oCGuest.AppendChild(oCSelectFlag);
                                                }
                                                #endregion
                                            }
                                        }
                                    }
                                }
                            }
                            // GroupCount is appended after Guests, so it is always the last child
                            // of Group.
                            XmlElement oCGrpCount = oXmlDoc.CreateElement("GroupCount");
                            oCGrpCount.InnerText = Convert.ToString(GrpCount);
                            oCGroup.AppendChild(oCGrpCount);
                        }
                        #endregion
                    }
                }
                #endregion

                #region Checked Attending
                else if (vInvStatus == 2)
                {
                    // Status-2 branch: the group walk, couple-group test and Guest layout are the
                    // same as in the status-1 branch; only the per-occasion test differs.
                    foreach (DataRow odr in ocGroup.Rows)
                    {
                        #region
                        int GroupId = Convert.ToInt32(odr["GroupId"]);
                        string GroupName = Convert.ToString(odr["GroupName"]);

                        DataRow[] ocGInv = ocGuestOcc.Select("GuestGroupId='" + GroupId + "'", "UserId ASC");
                        // As in the status-1 branch, the last member in UserId order decides
                        // whether the couple group is dropped.
                        bool AvlFlag = false;
                        if (GroupId == vCoupleGrId)
                        {
                            foreach (DataRow drInvited in ocGInv)
                            {
                                int vGuId = Convert.ToInt32(drInvited["UserId"]);
                                DataRow[] cCoupleRec = ocCouple.Select("UserId='" + vGuId + "'"); //Couple Record
                                if (cCoupleRec.Length > 0)
                                {
                                    AvlFlag = true;
                                }
                                else
                                {
                                    AvlFlag = false;
                                }
                            }
                        }

                        if (!AvlFlag)
                        {
                            XmlElement oCGroup = oXmlDoc.CreateElement("Group");
                            oCInvitations.AppendChild(oCGroup);

                            XmlElement oCGroupId = oXmlDoc.CreateElement("GroupId");
                            oCGroupId.InnerText = Convert.ToString(GroupId);
                            oCGroup.AppendChild(oCGroupId);

                            XmlElement oCGroupName = oXmlDoc.CreateElement("GroupName");
                            oCGroupName.InnerText = GroupName;
                            oCGroup.AppendChild(oCGroupName);

                            int GrpCount = 0;
                            // Groups with no members get no Guests element, but still get
                            // GroupCount 0.
                            if (ocGInv.Length > 0)
                            {
                                XmlElement oCGroups = oXmlDoc.CreateElement("Guests");
                                oCGroup.AppendChild(oCGroups);
                                foreach (DataRow oDr in ocGInv)
                                {
                                    int vUserId = Convert.ToInt32(oDr["UserId"]);
                                    string vFName = Convert.ToString(oDr["FirstName"]);
                                    string vLName = Convert.ToString(oDr["LastName"]);

                                    DataRow[] cCoupleRec = ocCouple.Select("UserId='" + vUserId + "'"); //Couple Record
                                    if (cCoupleRec.Length == 0)
                                    {
                                        string[] arrOccIds = vOccIds.Split(',');
                                        if (arrOccIds.Length > 0)
                                        {
                                            bool AdaFlag = false;
                                            // A guest is picked as soon as one listed occasion has
                                            // no status row for them, and break stops at that
                                            // first gap. With vOccIds "3,4" and a row only for 3,
                                            // g=0 finds a row, g=1 finds none, and the guest is
                                            // included. A guest with rows on all listed occasions
                                            // is left out whatever their GuestStatus.
                                            for (int g = 0; g <= arrOccIds.Length - 1; g++)
                                            {
                                                int vOccId = Convert.ToInt32(arrOccIds[g]);
                                                DataRow[] ocNewGuest2 = ocGuestOccStatus.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                                if (ocNewGuest2.Length == 0)
                                                {
                                                    AdaFlag = true;
                                                    break;
                                                }
                                            }
                                            if (AdaFlag)
                                            {
                                                // Both counters rise together here as well, keeping
                                                // TotalCount equal to the sum of GroupCount values.
                                                GrpCount = GrpCount + 1;
                                                GuestCount = GuestCount + 1;
                                                XmlElement oCGuest = oXmlDoc.CreateElement("Guest");
                                                oCGroups.AppendChild(oCGuest);

                                                XmlElement oCGuestGId = oXmlDoc.CreateElement("GroupId");
                                                oCGuestGId.InnerText = Convert.ToString(GroupId);
                                                oCGuest.AppendChild(oCGuestGId);

                                                XmlElement oCGuestGName = oXmlDoc.CreateElement("GroupName");
                                                oCGuestGName.InnerText = GroupName;
                                                oCGuest.AppendChild(oCGuestGName);

                                                XmlElement oCGuestUId = oXmlDoc.CreateElement("UserId");
                                                oCGuestUId.InnerText = Convert.ToString(oDr["UserId"]);
                                                oCGuest.AppendChild(oCGuestUId);

                                                XmlElement oCGuestUserName = oXmlDoc.CreateElement("UserName");
                                                oCGuestUserName.InnerText = Convert.ToString(oDr["FirstName"]) + " " + Convert.ToString(oDr["LastName"]);
                                                oCGuest.AppendChild(oCGuestUserName);

                                                XmlElement oCGuestUserCreatedName = oXmlDoc.CreateElement("CreatedName");
                                                oCGuestUserCreatedName.InnerText = Convert.ToString(oDr["CreatedName"]);
                                                oCGuest.AppendChild(oCGuestUserCreatedName);

                                                #region Get Parent Names
                                                // One parent lookup per included guest; a null table
                                                // aborts the export, and the last returned row
                                                // supplies ParentId and ParentName.
                                                DataTable ocParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                                if (ocParent == null)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                                int vParentId = 0;
                                                string vParentName = string.Empty;
                                                foreach (DataRow odRG in ocParent.Rows)
                                                {
                                                    vParentId = Convert.ToInt32(odRG["UserId"]);
                                                    vParentName = Convert.ToString(odRG["FirstName"]) + " " + Convert.ToString(odRG["LastName"]);
                                                }
                                                XmlElement oCGuestUserPId = oXmlDoc.CreateElement("ParentId");
                                                oCGuestUserPId.InnerText = Convert.ToString(vParentId);
                                                oCGuest.AppendChild(oCGuestUserPId);
                                                XmlElement oCGuestUserPName = oXmlDoc.CreateElement("ParentName");
                                                if (vParentName != "")
                                                {
                                                    oCGuestUserPName.InnerText = vParentName;
                                                }
                                                oCGuest.AppendChild(oCGuestUserPName);
                                                #endregion

                                                #region CheckUserRSVP
                                                // SelectFlag again reflects membership in the RSVP
                                                // schedule rows, 1 or 0.
                                                DataRow[] ocNewUser = ocRSVP.Select("GuestId='" + vUserId + "'");
                                                if (ocNewUser.Length > 0)
                                                {
                                                    XmlElement oCSelectFlag = oXmlDoc.CreateElement("SelectFlag");
                                                    oCSelectFlag.InnerText = Convert.ToString(1);
                                                    oCGuest.AppendChild(oCSelectFlag);
                                                }
                                                else
                                                {
                                                    XmlElement oCSelectFlag = oXmlDoc.CreateElement("SelectFlag");
                                                    oCSelectFlag.InnerText = Convert.ToString(0);
                                                    oCGuest.AppendChild(oCSelectFlag);
                                                }
                                                #endregion
                                            }
                                        }
                                    }
                                }
                            }
                            // GroupCount closes the Group element after any Guests list.
                            XmlElement oCGrpCount = oXmlDoc.CreateElement("GroupCount");
                            oCGrpCount.InnerText = Convert.ToString(GrpCount);
                            oCGroup.AppendChild(oCGrpCount);
                        }
                        #endregion
                    }
                }
                #endregion

                #region Checked Not Attending
                else
                {
                    // Fallback branch for every vInvStatus other than 1 and 2; reminder mode never
                    // reaches it. It first applies the missing-row test of the status-2 branch.
                    // For guests with a row on every listed occasion, it then applies a status-0
                    // test.
                    foreach (DataRow odr in ocGroup.Rows)
                    {
                        #region
                        int GroupId = Convert.ToInt32(odr["GroupId"]);
                        string GroupName = Convert.ToString(odr["GroupName"]);

                        DataRow[] ocGInv = ocGuestOcc.Select("GuestGroupId='" + GroupId + "'", "UserId ASC");
                        bool AvlFlag = false;
                        // The couple-group rule is the same as in the other branches: the last
                        // member in UserId order decides.
                        if (GroupId == vCoupleGrId)
                        {
                            foreach (DataRow drInvited in ocGInv)
                            {
                                int vGuId = Convert.ToInt32(drInvited["UserId"]);
                                DataRow[] cCoupleRec = ocCouple.Select("UserId='" + vGuId + "'"); //Couple Record
                                if (cCoupleRec.Length > 0)
                                {
                                    AvlFlag = true;
                                }
                                else
                                {
                                    AvlFlag = false;
                                }
                            }
                        }

                        if (!AvlFlag)
                        {
                            XmlElement oCGroup = oXmlDoc.CreateElement("Group");
                            oCInvitations.AppendChild(oCGroup);

                            XmlElement oCGroupId = oXmlDoc.CreateElement("GroupId");
                            oCGroupId.InnerText = Convert.ToString(GroupId);
                            oCGroup.AppendChild(oCGroupId);

                            XmlElement oCGroupName = oXmlDoc.CreateElement("GroupName");
                            oCGroupName.InnerText = GroupName;
                            oCGroup.AppendChild(oCGroupName);

                            int GrpCount = 0;
                            if (ocGInv.Length > 0)
                            {
                                XmlElement oCGroups = oXmlDoc.CreateElement("Guests");
                                oCGroup.AppendChild(oCGroups);
                                foreach (DataRow oDr in ocGInv)
                                {
                                    int vUserId = Convert.ToInt32(oDr["UserId"]);
                                    string vFName = Convert.ToString(oDr["FirstName"]);
                                    string vLName = Convert.ToString(oDr["LastName"]);

                                    DataRow[] cCoupleRec = ocCouple.Select("UserId='" + vUserId + "'"); //Couple Record
                                    if (cCoupleRec.Length == 0)
                                    {
                                        // The same parsing rules apply here: an empty or
                                        // non-numeric occasion id throws and the export returns
                                        // false.
                                        string[] arrOccIds = vOccIds.Split(',');
                                        if (arrOccIds.Length > 0)
                                        {
                                            bool AdaFlag = false;
                                            // First pass: a missing status row on any listed
                                            // occasion includes the guest immediately, and break
                                            // stops at the first gap.
                                            for (int g = 0; g <= arrOccIds.Length - 1; g++)
                                            {
                                                int vOccId = Convert.ToInt32(arrOccIds[g]);
                                                DataRow[] ocNewGuest2 = ocGuestOccStatus.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                                if (ocNewGuest2.Length == 0)
                                                {
                                                    AdaFlag = true;
                                                    break;
                                                }
                                            }

                                            // Guests caught by the missing-row pass are written
                                            // here, with the same element order as the other
                                            // branches.
                                            if (AdaFlag)
                                            {
                                                GrpCount = GrpCount + 1;
                                                GuestCount = GuestCount + 1;
                                                XmlElement oCGuest = oXmlDoc.CreateElement("Guest");
                                                oCGroups.AppendChild(oCGuest);

                                                XmlElement oCGuestGId = oXmlDoc.CreateElement("GroupId");
                                                oCGuestGId.InnerText = Convert.ToString(GroupId);
                                                oCGuest.AppendChild(oCGuestGId);

                                                XmlElement oCGuestGName = oXmlDoc.CreateElement("GroupName");
                                                oCGuestGName.InnerText = GroupName;
                                                oCGuest.AppendChild(oCGuestGName);

                                                XmlElement oCGuestUId = oXmlDoc.CreateElement("UserId");
                                                oCGuestUId.InnerText = Convert.ToString(oDr["UserId"]);
                                                oCGuest.AppendChild(oCGuestUId);

                                                XmlElement oCGuestUserName = oXmlDoc.CreateElement("UserName");
                                                oCGuestUserName.InnerText = Convert.ToString(oDr["FirstName"]) + " " + Convert.ToString(oDr["LastName"]);
                                                oCGuest.AppendChild(oCGuestUserName);

                                                XmlElement oCGuestUserCreatedName = oXmlDoc.CreateElement("CreatedName");
                                                oCGuestUserCreatedName.InnerText = Convert.ToString(oDr["CreatedName"]);
                                                oCGuest.AppendChild(oCGuestUserCreatedName);

                                                #region Get Parent Names
                                                DataTable ocParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                                if (ocParent == null)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                                int vParentId = 0;
                                                string vParentName = string.Empty;
                                                foreach (DataRow odRG in ocParent.Rows)
                                                {
                                                    vParentId = Convert.ToInt32(odRG["UserId"]);
                                                    vParentName = Convert.ToString(odRG["FirstName"]) + " " + Convert.ToString(odRG["LastName"]);
                                                }
                                                XmlElement oCGuestUserPId = oXmlDoc.CreateElement("ParentId");
                                                oCGuestUserPId.InnerText = Convert.ToString(vParentId);
                                                oCGuest.AppendChild(oCGuestUserPId);
                                                XmlElement oCGuestUserPName = oXmlDoc.CreateElement("ParentName");
                                                if (vParentName != "")
                                                {
                                                    oCGuestUserPName.InnerText = vParentName;
                                                }
                                                oCGuest.AppendChild(oCGuestUserPName);
                                                #endregion

                                                #region CheckUserRSVP
                                                DataRow[] ocNewUser = ocRSVP.Select("GuestId='" + vUserId + "'");
                                                if (ocNewUser.Length > 0)
                                                {
                                                    XmlElement oCSelectFlag = oXmlDoc.CreateElement("SelectFlag");
                                                    oCSelectFlag.InnerText = Convert.ToString(1);
                                                    oCGuest.AppendChild(oCSelectFlag);
                                                }
                                                else
                                                {
                                                    XmlElement oCSelectFlag = oXmlDoc.CreateElement("SelectFlag");
                                                    oCSelectFlag.InnerText = Convert.ToString(0);
                                                    oCGuest.AppendChild(oCSelectFlag);
                                                }
                                                #endregion
                                            }
                                            else
                                            {
                                                // Reached only when the guest has a status row on
                                                // every listed occasion. The guest is included if
                                                // any of those occasions has GuestStatus 0, using
                                                // the last row per occasion. With "3,4", statuses 1
                                                // and 0 include the guest, while statuses 1 and 2
                                                // leave them out.
                                                bool CheckNotAttending = false;
                                                for (int g = 0; g <= arrOccIds.Length - 1; g++)
                                                {
                                                    int vOccId = Convert.ToInt32(arrOccIds[g]);
                                                    DataRow[] ocNewGuest2 = ocGuestOccStatus.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                                    if (ocNewGuest2.Length > 0)
                                                    {
                                                        int vInvStatus2 = 0;
                                                        foreach (DataRow oDR2 in ocNewGuest2)
                                                        {
                                                            vInvStatus2 = Convert.ToInt32(oDR2["GuestStatus"]);
                                                        }
                                                        if (vInvStatus2 == 0)
                                                        {
                                                            CheckNotAttending = true;
                                                        }
                                                    }
                                                }
                                                if (CheckNotAttending)
                                                {
                                                    // A guest takes at most one of the two paths, so
                                                    // each guest appears at most once per group, and
                                                    // both counters rise by one either way.
                                                    GrpCount = GrpCount + 1;
                                                    GuestCount = GuestCount + 1;
                                                    XmlElement oCGuest = oXmlDoc.CreateElement("Guest");
                                                    oCGroups.AppendChild(oCGuest);

                                                    XmlElement oCGuestGId = oXmlDoc.CreateElement("GroupId");
                                                    oCGuestGId.InnerText = Convert.ToString(GroupId);
                                                    oCGuest.AppendChild(oCGuestGId);

                                                    XmlElement oCGuestGName = oXmlDoc.CreateElement("GroupName");
                                                    oCGuestGName.InnerText = GroupName;
                                                    oCGuest.AppendChild(oCGuestGName);

                                                    XmlElement oCGuestUId = oXmlDoc.CreateElement("UserId");
                                                    oCGuestUId.InnerText = Convert.ToString(oDr["UserId"]);
                                                    oCGuest.AppendChild(oCGuestUId);

                                                    XmlElement oCGuestUserName = oXmlDoc.CreateElement("UserName");
                                                    oCGuestUserName.InnerText = Convert.ToString(oDr["FirstName"]) + " " + Convert.ToString(oDr["LastName"]);
                                                    oCGuest.AppendChild(oCGuestUserName);

                                                    XmlElement oCGuestUserCreatedName = oXmlDoc.CreateElement("CreatedName");
                                                    oCGuestUserCreatedName.InnerText = Convert.ToString(oDr["CreatedName"]);
                                                    oCGuest.AppendChild(oCGuestUserCreatedName);

                                                    #region Get Parent Names
                                                    // Parent lookup as in the first pass: one call per
                                                    // guest, null aborts, and the last row wins.
                                                    DataTable ocParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                                    if (ocParent == null)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);
                                                    }
                                                    int vParentId = 0;
                                                    string vParentName = string.Empty;
                                                    foreach (DataRow odRG in ocParent.Rows)
                                                    {
                                                        vParentId = Convert.ToInt32(odRG["UserId"]);
                                                        vParentName = Convert.ToString(odRG["FirstName"]) + " " + Convert.ToString(odRG["LastName"]);
                                                    }
                                                    XmlElement oCGuestUserPId = oXmlDoc.CreateElement("ParentId");
                                                    oCGuestUserPId.InnerText = Convert.ToString(vParentId);
                                                    oCGuest.AppendChild(oCGuestUserPId);
                                                    XmlElement oCGuestUserPName = oXmlDoc.CreateElement("ParentName");
                                                    if (vParentName != "")
                                                    {
                                                        oCGuestUserPName.InnerText = vParentName;
                                                    }
                                                    oCGuest.AppendChild(oCGuestUserPName);
                                                    #endregion

                                                    #region CheckUserRSVP
                                                    // SelectFlag for the second path, 1 when the guest
                                                    // is in the RSVP schedule rows and 0 otherwise.
                                                    DataRow[] ocNewUser = ocRSVP.Select("GuestId='" + vUserId + "'");
                                                    if (ocNewUser.Length > 0)
                                                    {
                                                        XmlElement oCSelectFlag = oXmlDoc.CreateElement("SelectFlag");
                                                        oCSelectFlag.InnerText = Convert.ToString(1);
                                                        oCGuest.AppendChild(oCSelectFlag);
                                                    }
                                                    else
                                                    {
                                                        XmlElement oCSelectFlag = oXmlDoc.CreateElement("SelectFlag");
                                                        oCSelectFlag.InnerText = Convert.ToString(0);
                                                        oCGuest.AppendChild(oCSelectFlag);
                                                    }
                                                    #endregion
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // GroupCount covers guests from both passes of this branch.
                            XmlElement oCGrpCount = oXmlDoc.CreateElement("GroupCount");
                            oCGrpCount.InnerText = Convert.ToString(GrpCount);
                            oCGroup.AppendChild(oCGrpCount);
                        }
                        #endregion
                    }
                }
                #endregion

                // TotalCount follows Groups as the last child of Data and equals the number of
                // Guest elements in the document.
                XmlElement oCTCount = oXmlDoc.CreateElement("TotalCount");
                oCTCount.InnerText = Convert.ToString(GuestCount);
                oXmlElement1.AppendChild(oCTCount);

                //Save to XML File
                oXmlDoc.Save(vFilePath);
                #endregion

                // Reached only after Save returned, so true means the file was written.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the queries, from parsing vOccIds, or from Save ends here.
                // The method records it with the method name as prefix and returns false without
                // rethrowing.
                cErrorFlag = true;
                cErrorLog = "GetOccWiseGuestStatusRSVPXML :" + ex.Message;
                return false;
            }
        }

        #region GetXML

        #region Get Event User Album

        /// <summary>
        /// Writes an XML file listing, for each group returned for vUserId, the event guests not
        /// found in the access rows of album vAlbumId. Each group carries its remaining-guest count
        /// and a flag marking the couple group. It returns true after saving; on any exception it
        /// sets the error state, passes a message with the event id to objErr, and returns false.
        /// </summary>
        public bool GetEventUserAlbumXML(int vEventId, int vUserId, int vAlbumId, string vFilePath)
        {
            try
            {
                ClearErrors();

                #region Get Event Album User
                // Rows with a UserId column. Any guest found here is left out of the Guest lists
                // and subtracted from its group's GuestCount.
                System.Data.DataTable ocAlbumUser = ocGuest.GetAlbumUserAccess(vAlbumId, vEventId, "");
                if (ocAlbumUser == null) { throw new Exception(ocGuest.ErrorLog); }
                #endregion

                #region Get Guest Occurance Mapping
                // The same full guest table as the RSVP export, but here each group's members are
                // later sorted by FirstName.
                DataTable ocGuestOcc = ocGuest.GetEventUserOrderBy(vEventId, 1, "");
                if (ocGuestOcc == null) { throw new Exception(ocGuest.ErrorLog); }
                #endregion

                #region Get Event Group Mapping
                // Drives the group loop: every group returned here is written, including the
                // couple group.
                System.Data.DataTable ocEventGroup = ocGuest.GetUserGroupAccess(vUserId, vEventId);
                if (ocEventGroup == null) { throw new Exception(ocGuest.ErrorLog); }
                #endregion

                #region Get Couple GroupId
                // Zero with ErrorFlag clear means no Couple group exists, and only a group with id
                // 0 would then get AllowedFlag 1.
                int vCoupleGrId = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");
                if (vCoupleGrId == 0)
                {
                    if (ocGuest.ErrorFlag)
                        throw new Exception(ocGuest.ErrorLog);
                }
                #endregion

                #region XML
                //Generate Code
                //Create Document
                XmlDocument oXmlDoc = new XmlDocument();
                //Add Declaration
                XmlDeclaration xmlDeclaration = oXmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                // The document stays in memory until the Save below, so a failure before it writes
                // nothing to vFilePath.
                oXmlDoc.AppendChild(xmlDeclaration);

                //Create Element
                XmlElement oXmlElement1 = oXmlDoc.CreateElement("Data");
                oXmlDoc.AppendChild(oXmlElement1);

                //Create SubElements
                XmlElement oXmlSubElement1 = oXmlDoc.CreateElement("Groups");
                oXmlElement1.AppendChild(oXmlSubElement1);
                // Running total of Guest elements across all groups, written as TotalCount after
                // the Groups node.
                int TCount = 0;

                foreach (DataRow odr in ocEventGroup.Rows)
                {
                    #region

                    // The Group element is attached before its children are built. Its children
                    // come in the order GroupId, GroupName, GuestCount, AllowedFlag, Guests,
                    // unlike the RSVP export where the count comes last.
                    XmlElement oXmlSubElement2 = oXmlDoc.CreateElement("Group");
                    oXmlSubElement1.AppendChild(oXmlSubElement2);

                    //Get Group Id and Guest Associate to Group
                    int vGroupId = Convert.ToInt32(odr["GroupId"]);
                    string vGroupName = Convert.ToString(odr["GroupName"]);

                    // Members of this group sorted by first name; the filter compares GuestGroupId
                    // with the id as a quoted literal.
                    DataRow[] ocGInv = ocGuestOcc.Select("GuestGroupId='" + vGroupId + "'", "FirstName ASC");
                    // Starts at the full member count and is reduced below for members already in
                    // the album rows.
                    int vCount = ocGInv.Length;

                    XmlElement oXmlSubElement2GroupId = oXmlDoc.CreateElement("GroupId");
                    oXmlSubElement2GroupId.InnerText = Convert.ToString(vGroupId);
                    oXmlSubElement2.AppendChild(oXmlSubElement2GroupId);
                    XmlElement oXmlSubElement2GroupName = oXmlDoc.CreateElement("GroupName");
                    oXmlSubElement2GroupName.InnerText = vGroupName;
                    oXmlSubElement2.AppendChild(oXmlSubElement2GroupName);

                    #region Count user
                    // Each member found in ocAlbumUser lowers the count by one. With 5 members, 2
                    // of them in the album rows, GuestCount is 3. The Guest loop below applies the
                    // same test, so GuestCount equals the number of Guest elements written for the
                    // group.
                    if (vCount != 0)
                    {
                        foreach (DataRow oDR in ocGInv)
                        {
                            int vGuid = Convert.ToInt32(oDR["UserId"]);
                            DataRow[] ocDRows = ocAlbumUser.Select("UserId='" + vGuid + "'");
                            if (ocDRows.Length > 0)
                            {
                                vCount = vCount - 1;
                            }
                        }
                    }
                    #endregion

                    XmlElement oXmlSubElement2GCount = oXmlDoc.CreateElement("GuestCount");
                    oXmlSubElement2GCount.InnerText = Convert.ToString(vCount);
                    oXmlSubElement2.AppendChild(oXmlSubElement2GCount);

                    // AllowedFlag is 1 only on the group whose id equals vCoupleGrId and 0 on
                    // every other group.
                    if (vCoupleGrId == vGroupId)
                    {
                        XmlElement oXmlSubElement2AFlag = oXmlDoc.CreateElement("AllowedFlag");
                        oXmlSubElement2AFlag.InnerText = Convert.ToString(1);
                        oXmlSubElement2.AppendChild(oXmlSubElement2AFlag);
                    }
                    else
                    {
                        XmlElement oXmlSubElement2AFlag = oXmlDoc.CreateElement("AllowedFlag");
                        oXmlSubElement2AFlag.InnerText = Convert.ToString(0);
                        oXmlSubElement2.AppendChild(oXmlSubElement2AFlag);
                    }

                    // Guests is always written here, even when empty, unlike the RSVP export,
                    // which omits it for groups with no members.
                    XmlElement oXmlSubElement3GuestGrp = oXmlDoc.CreateElement("Guests");
                    oXmlSubElement2.AppendChild(oXmlSubElement3GuestGrp);
                    if (ocGInv.Length != 0)
                    {
                        foreach (DataRow oDR in ocGInv)
                        {
                            int vUserId2 = Convert.ToInt32(oDR["UserId"]);
                            string vFName = Convert.ToString(oDR["FirstName"]);
                            string vLName = Convert.ToString(oDR["LastName"]);

                            // Couple members are not filtered in this export; only presence in the
                            // album rows decides whether a member is listed.
                            DataRow[] ocUser = ocAlbumUser.Select("UserId='" + vUserId2 + "'");
                            if (ocUser.Length == 0)
                            {
                                XmlElement oXmlSubElement4GuestInfo = oXmlDoc.CreateElement("Guest");
                                oXmlSubElement3GuestGrp.AppendChild(oXmlSubElement4GuestInfo);
                                XmlElement oXmlSub4GId = oXmlDoc.CreateElement("GroupId");
                                oXmlSub4GId.InnerText = Convert.ToString(vGroupId);
                                oXmlSubElement4GuestInfo.AppendChild(oXmlSub4GId);
                                XmlElement oXmlSub4GInfo = oXmlDoc.CreateElement("GroupName");
                                oXmlSub4GInfo.InnerText = Convert.ToString(vGroupName);
                                oXmlSubElement4GuestInfo.AppendChild(oXmlSub4GInfo);
                                XmlElement oXmlSub4UId = oXmlDoc.CreateElement("UserId");
                                oXmlSub4UId.InnerText = Convert.ToString(oDR["UserId"]);
                                oXmlSubElement4GuestInfo.AppendChild(oXmlSub4UId);
                                XmlElement oXmlSub4UserName = oXmlDoc.CreateElement("UserName");
                                oXmlSub4UserName.InnerText = Convert.ToString(oDR["FirstName"]) + " " + Convert.ToString(oDR["LastName"]);
                                oXmlSubElement4GuestInfo.AppendChild(oXmlSub4UserName);
                                // The element name is CratedBy, while the RSVP export writes the
                                // same CreatedName column as CreatedName, so consumers must read
                                // each file under its own name.
                                XmlElement oXmlSub4CreatedName = oXmlDoc.CreateElement("CratedBy");
                                oXmlSub4CreatedName.InnerText = Convert.ToString(oDR["CreatedName"]);
                                oXmlSubElement4GuestInfo.AppendChild(oXmlSub4CreatedName);
                                // Counts only the Guest elements actually written, so TotalCount
                                // equals the sum of the GuestCount values.
                                TCount = TCount + 1;
                            }
                        }
                    }
                    #endregion
                }
                #region Total Count
                // TotalCount is appended after Groups as the last child of Data.
                XmlElement oXmlSubElement1TCount = oXmlDoc.CreateElement("TotalCount");
                oXmlSubElement1TCount.InnerText = Convert.ToString(TCount);
                oXmlElement1.AppendChild(oXmlSubElement1TCount);
                #endregion
                //Save to XML File
                oXmlDoc.Save(vFilePath);
                #endregion

                return true;
            }
            catch (Exception ex)
            {
                // Records the failure with the method name as prefix, like the RSVP export. It
                // then builds a second message with the event id appended and passes it, with the
                // literal "Wedding", to objErr.GetErrorMessage before returning false.
                cErrorFlag = true;
                cErrorLog = "GetEventUserAlbumXML :" + ex.Message;
                string strMessage = cErrorLog + " Event Id :" + vEventId;
                objErr.GetErrorMessage(strMessage, "Wedding");
                return false;
            }
        }
        #endregion

        #endregion
        #endregion
    }
}
