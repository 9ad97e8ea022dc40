/*
 * Builds an XML file for one event that lists, for each group the given user can access, a
 * per-group status count and the guests of that group, filtered by their status for one occasion,
 * and saves it to the given path. Guests come either from a table assembled here from listed users
 * plus their companions (when the user's event role is 4) or straight from the data layer, and
 * they are matched to groups through their GuestGroupId. Every lookup goes through the shared
 * ocGuest object, and a null or flagged result becomes an exception whose message is
 * ocGuest.ErrorLog. A single catch turns any failure into cErrorFlag/cErrorLog and a false result,
 * and because the document lives in memory until the final Save, nothing is written unless every
 * query succeeds.
 */
using System;
using System.Data;

namespace Guest
{
    public partial class GuestXMLWeb
    {
        #region ---------- Get Group & User & User Count ----------
        /// <summary>
        /// Returns true once the file at pfilepath has been saved, and false after recording the
        /// error message. vFAttend picks the guest filter: 0, 1 and 2 keep guests with at least one
        /// occasion row of GuestStatus 0, 1 or 2 and list only those rows. 4 keeps guests with no
        /// status rows at all. Any other value lists every guest with all three status lists.
        /// vFOccId arrives as a string: it is converted to int for the group-level queries but
        /// passed unchanged to GetUserAllOneOcc.
        /// </summary>
        public bool GetGuestOccListFilterXML(int vEventId, int vOrderBy, string vFOccId, int vFAttend, int vLUserId, string pfilepath)
        {
            // Everything below runs inside this one try, so a null table, a flagged zero, a DBNull
            // reaching Convert.ToInt32 (InvalidCastException) or a non-numeric vFOccId
            // (FormatException) all end in the same catch and the same false result.
            try
            {
                // Called before any query. After this point, this method sets cErrorFlag and
                // cErrorLog only in the catch at the end.
                ClearErrors();

                //Side Group
                string vFParentId = string.Empty;


                //1) User List
                int vRole = ocGuest.GetUserEventRole(vLUserId, vEventId);
                // GetUserEventRole uses 0 both as a real role value and as its failure value, so
                // ocGuest.ErrorFlag is what separates them. A 0 with no flag set is not an error,
                // and the build continues down the non-4 path. Both guest-list queries below
                // receive vFParentId, which is always the empty string here.
                if (vRole == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // The shape of dtGuest depends on the role. For role 4 it gets the five columns
                // declared below. Otherwise it is replaced wholesale by the data-layer table,
                // which must still expose UserId, FirstName, LastName, GuestGroupId and
                // CreatedName, because the group loop reads those columns by name.
                DataTable dtGuest = new DataTable();

                // Only role 4 takes this branch. It copies each listed user into a local table and
                // appends that user's companions, so companions take part in the group matching
                // below as ordinary guest rows.
                if (vRole == 4)
                {
                    // Columns added without a type default to string. UserId is therefore stored
                    // as text (42 becomes "42"), and the later Convert.ToInt32 and
                    // Convert.ToString calls on it read that text back.
                    dtGuest.Columns.Add("UserId");
                    dtGuest.Columns.Add("FirstName");
                    dtGuest.Columns.Add("LastName");
                    // GuestGroupId is the only typed column. The later Select compares it to a
                    // quoted group id such as '3', and the DataTable expression engine converts
                    // that literal to the column's int type before comparing.
                    dtGuest.Columns.Add("GuestGroupId", typeof(int));
                    dtGuest.Columns.Add("CreatedName");

                    // vOrderBy is passed on here, but the per-group Select later sorts by
                    // FirstName ascending. The row order this query returns therefore does not
                    // decide the order of guests inside a group in the XML.
                    DataTable dtAll = ocGuest.GetEventUserAddLUser(vEventId, vOrderBy, vFParentId, vLUserId);
                    if (dtAll == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // Each listed user is added first and is followed immediately by that user's
                    // companions. The adjacency does not survive into the output, because rows are
                    // later picked by their own GuestGroupId and re-sorted. For example, A (group
                    // 3) with companions B (group 3) and C (group 5) yields A and B under group 3,
                    // sorted by first name, and C under group 5.
                    foreach (DataRow pRow in dtAll.Rows)
                    {
                        // Convert.ToInt32 throws on a DBNull UserId or GuestGroupId, which aborts
                        // the whole build. Convert.ToString turns a DBNull name into the empty
                        // string instead.
                        int vGuestUserId = Convert.ToInt32(pRow["UserId"]);
                        string vFirstName = Convert.ToString(pRow["FirstName"]);
                        string vLastName = Convert.ToString(pRow["LastName"]);
                        int vGuestGroupId = Convert.ToInt32(pRow["GuestGroupId"]);
                        string vCreatedName = Convert.ToString(pRow["CreatedName"]);

                        dtGuest.Rows.Add(vGuestUserId, vFirstName, vLastName, vGuestGroupId, vCreatedName);

                        // One companion query runs per listed user, so the number of data-layer
                        // calls grows with the size of the event list. A null result stops the
                        // whole build rather than skipping that user.
                        DataTable dtComp = ocGuest.GetUserCompanions(vEventId, vGuestUserId);
                        if (dtComp == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        // Companion rows are appended as they come back. Nothing here checks
                        // whether a companion already exists in dtGuest, so a user returned by
                        // both queries appears as two rows and later as two Guest elements.
                        foreach (DataRow pRow1 in dtComp.Rows)
                        {
                            int vCompUserId = Convert.ToInt32(pRow1["UserId"]);
                            string cFirstName = Convert.ToString(pRow1["FirstName"]);
                            string cLastName = Convert.ToString(pRow1["LastName"]);
                            int cGuestGroupId = Convert.ToInt32(pRow1["GuestGroupId"]);
                            string cCreatedName = Convert.ToString(pRow1["CreatedName"]);

                            dtGuest.Rows.Add(vCompUserId, cFirstName, cLastName, cGuestGroupId, cCreatedName);
                        }
                    }                    
                }
                else
                {
                    // Outside role 4, the data layer's table is used directly, with no companions
                    // added here. The null check is the only validation, and the column names it
                    // must carry are the ones read in the group loop.
                    dtGuest = ocGuest.GetEventUserOrderBy(vEventId, vOrderBy, vFParentId);
                    if (dtGuest == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                //2) Group list
                DataTable dtGroup = ocGuest.GetUserGroupAccess(vLUserId, vEventId);
                // The accessible groups drive the whole output. If this table is empty, the file
                // holds only FAttend and an AllTotalCount of 0, and vFOccId is never converted, so
                // even a non-numeric value does not fail.
                if (dtGroup == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                System.Xml.XmlDocument docXML = new System.Xml.XmlDocument();
                System.Xml.XmlDeclaration xmldecl;
                // The declaration is added before the root, so it becomes the first node, and Save
                // writes it with the utf-8 encoding named here.
                xmldecl = docXML.CreateXmlDeclaration("1.0", "utf-8", null);
                docXML.AppendChild(xmldecl);

                // Groups is the single root. Its children are always FAttend first, then one Group
                // per accessible group in the order the group query returned them, then
                // AllTotalCount last.
                System.Xml.XmlElement root = docXML.CreateElement("Groups");
                docXML.AppendChild(root);

                System.Xml.XmlElement elemFAttend;
                elemFAttend = docXML.CreateElement("FAttend");
                // FAttend echoes the raw filter value, including values the branches below treat
                // as "show everything", such as 3 or -1.
                elemFAttend.InnerText = Convert.ToString(vFAttend);
                root.AppendChild(elemFAttend);
                
                // Running sum of each group's TotalCount, written once after the loop. It counts
                // status rows from the group-level queries, not the Guest elements actually
                // emitted.
                int vAllTotalCount = 0;

                // Each accessible group produces exactly one Group element, whether or not any
                // guest matches it.
                foreach (DataRow pRow in dtGroup.Rows)
                {
                    int vGroupId = Convert.ToInt32(pRow["GroupId"]);
                    string vGroupName = Convert.ToString(pRow["GroupName"]);
                    

                    System.Xml.XmlElement group;
                    // The Group node is attached to the root before its children are built.
                    // XmlDocument edits are in memory, so later appends still land inside it. The
                    // children follow the order GroupId, GroupName, TotalCount, then Guests when
                    // matches exist.
                    group = docXML.CreateElement("Group");
                    root.AppendChild(group);

                    System.Xml.XmlElement elemGroupId;
                    elemGroupId = docXML.CreateElement("GroupId");
                    elemGroupId.InnerText = Convert.ToString(vGroupId);
                    group.AppendChild(elemGroupId);

                    System.Xml.XmlElement elemGroupeName;
                    elemGroupeName = docXML.CreateElement("GroupName");
                    elemGroupeName.InnerText = Convert.ToString(vGroupName);
                    group.AppendChild(elemGroupeName);

                    // Convert.ToInt32(vFOccId) runs again for every group. A null string converts
                    // to 0, while text that is not a number throws FormatException, which ends the
                    // build with false.
                    DataTable dtStatus = ocGuest.GetGroupUserOccStatus(vGroupId, vEventId, Convert.ToInt32(vFOccId), vLUserId);
                    if (dtStatus == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                                                            
                    // This part only produces the group's TotalCount. For filters 0, 1 and 2 it
                    // counts dtStatus rows whose UserStatus matches. Both arms below write the
                    // same number, because the else arm only runs when the count is already 0, so
                    // a group always gets a TotalCount element.
                    if (vFAttend == 0)
                    {
                        // The quoted literal '0' matches whether UserStatus is stored as text or
                        // as a number, because the expression engine converts the literal to the
                        // column type. Rows with any other status are ignored for this count.
                        DataRow[] targetRow = dtStatus.Select("UserStatus='0'");
                        int vTotalCount = targetRow.Length;
                        // Example: three groups with 3, 0 and 5 matching rows give TotalCount
                        // values 3, 0 and 5 and a final AllTotalCount of 8.
                        vAllTotalCount = vAllTotalCount + vTotalCount;
                        if (vTotalCount > 0)
                        {
                            System.Xml.XmlElement elemTotalCount;
                            elemTotalCount = docXML.CreateElement("TotalCount");
                            elemTotalCount.InnerText = Convert.ToString(vTotalCount);
                            group.AppendChild(elemTotalCount);
                        }
                        else
                        {
                            System.Xml.XmlElement elemTotalCount;
                            elemTotalCount = docXML.CreateElement("TotalCount");
                            elemTotalCount.InnerText = Convert.ToString(0);
                            group.AppendChild(elemTotalCount);
                        }
                    }
                    else if (vFAttend == 1)
                    {
                        // Same count as the filter-0 case, but for UserStatus 1. The number comes
                        // from dtStatus, so it can differ from how many Guest elements end up
                        // under this group.
                        DataRow[] targetRow = dtStatus.Select("UserStatus='1'");
                        int vTotalCount = targetRow.Length;
                        vAllTotalCount = vAllTotalCount + vTotalCount;
                        if (vTotalCount > 0)
                        {
                            System.Xml.XmlElement elemTotalCount;
                            elemTotalCount = docXML.CreateElement("TotalCount");
                            elemTotalCount.InnerText = Convert.ToString(vTotalCount);
                            group.AppendChild(elemTotalCount);
                        }
                        else
                        {
                            System.Xml.XmlElement elemTotalCount;
                            elemTotalCount = docXML.CreateElement("TotalCount");
                            elemTotalCount.InnerText = Convert.ToString(0);
                            group.AppendChild(elemTotalCount);
                        }
                    }
                    else if (vFAttend == 2)
                    {
                        // Same count for UserStatus 2. As with the other statuses, a group with no
                        // such rows still records TotalCount 0 and adds nothing to the running
                        // total.
                        DataRow[] targetRow = dtStatus.Select("UserStatus='2'");
                        int vTotalCount = targetRow.Length;
                        vAllTotalCount = vAllTotalCount + vTotalCount;
                        if (vTotalCount > 0)
                        {
                            System.Xml.XmlElement elemTotalCount;
                            elemTotalCount = docXML.CreateElement("TotalCount");
                            elemTotalCount.InnerText = Convert.ToString(vTotalCount);
                            group.AppendChild(elemTotalCount);
                        }
                        else
                        {
                            System.Xml.XmlElement elemTotalCount;
                            elemTotalCount = docXML.CreateElement("TotalCount");
                            elemTotalCount.InnerText = Convert.ToString(0);
                            group.AppendChild(elemTotalCount);
                        }
                    }
                    else
                    {
                        // Every other vFAttend value, including 4 and unrecognised ones such as 3,
                        // counts rows from a separate group query instead of filtering dtStatus.
                        // For those values TotalCount is this table's row count, even though the
                        // guest list below may include every guest of the group.
                        DataTable targetTable = ocGuest.GetGroupUserNotInviteOcc(vGroupId, vEventId, Convert.ToInt32(vFOccId), vLUserId);
                        if (targetTable == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        int vTotalCount = 0;
                        vTotalCount = targetTable.Rows.Count;
                        // The row count of the separate table is added to the same running total
                        // used by the status-based branches, so AllTotalCount always sums
                        // whichever counting rule the filter selected.
                        vAllTotalCount = vAllTotalCount + vTotalCount;
                        if (vTotalCount > 0)
                        {
                            System.Xml.XmlElement elemTotalCount;
                            elemTotalCount = docXML.CreateElement("TotalCount");
                            elemTotalCount.InnerText = Convert.ToString(vTotalCount);
                            group.AppendChild(elemTotalCount);
                        }
                        else
                        {
                            System.Xml.XmlElement elemTotalCount;
                            elemTotalCount = docXML.CreateElement("TotalCount");
                            elemTotalCount.InnerText = Convert.ToString(0);
                            group.AppendChild(elemTotalCount);
                        }
                    }

                    DataRow[] targetRowL;
                    // Guests are matched to this group by their own GuestGroupId and sorted by
                    // FirstName ascending. Guests whose GuestGroupId matches no accessible group
                    // never appear anywhere in the file.
                    targetRowL = dtGuest.Select("GuestGroupId='" + vGroupId + "'", "FirstName ASC");

                    // With no matching guests, the group gets no Guests element at all. With
                    // matches, Guests is added before any status filtering, so it can end up empty
                    // when every guest is filtered out.
                    if (targetRowL.Length !=0)
                    {
                        System.Xml.XmlElement guests;
                        guests = docXML.CreateElement("Guests");
                        group.AppendChild(guests);

                        // This is the group's guest count before status filtering, copied into
                        // each Guest as GroupCount. For example, with four guests in the group and
                        // two having waiting rows under filter 0, two Guest elements are written,
                        // each with GroupCount 4.
                        int guestListCount = targetRowL.Length;

                        foreach (DataRow pRow1 in targetRowL)
                        {
                            int vUserId = Convert.ToInt32(pRow1["UserId"]);
                            string vFirstName = Convert.ToString(pRow1["FirstName"]);
                            string vLastName = Convert.ToString(pRow1["LastName"]);

                            // Both companion counts are fetched for every guest in the group,
                            // before the status filter decides whether a Guest element is written,
                            // so filtered-out guests still cost these queries.
                            int vCompCount = ocGuest.GetGuestCompCount(vUserId, vEventId);

                            // A zero count is ambiguous in the same way as the role lookup. Only a
                            // zero with ocGuest.ErrorFlag set aborts the build, and a plain zero
                            // is written out as CompCount 0.
                            if (vCompCount == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }

                            // The same zero-or-error rule applies to the second count, which is
                            // written out as AddedCompCount.
                            int vCompParentCount = ocGuest.GetParentCompCount(vUserId, vEventId);
                            if (vCompParentCount == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }

                            // These are this guest's status rows for the chosen occasion. Each row
                            // must carry GuestStatus, OccId and OccName, which the branches below
                            // read, and one row produces one Waiting, Attending or NonAttending
                            // entry.
                            DataTable dtStatusAll = ocGuest.GetUserAllOneOcc(vUserId, vEventId, vFOccId);
                            if (dtStatusAll == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            
                            // Filter 0 writes a guest only when at least one of their rows has
                            // GuestStatus 0. Only those rows are listed, under Waitings.
                            if (vFAttend == 0)
                            {
                                DataRow[] targetRowA;
                                targetRowA = dtStatusAll.Select("GuestStatus='0'");

                                // A guest with no status-0 rows is skipped silently. Their group
                                // still counts them in GroupCount, and the Guests container may
                                // stay empty.
                                if (targetRowA.Length != 0)
                                {
                                    System.Xml.XmlElement guest;
                                    guest = docXML.CreateElement("Guest");
                                    guests.AppendChild(guest);

                                    //Guest GroupID
                                    System.Xml.XmlElement elemGuestsId;
                                    elemGuestsId = docXML.CreateElement("GroupId");
                                    elemGuestsId.InnerText = Convert.ToString(vGroupId);
                                    guest.AppendChild(elemGuestsId);

                                    //Guest GroupName
                                    System.Xml.XmlElement elemGuestsName;
                                    elemGuestsName = docXML.CreateElement("GroupName");
                                    elemGuestsName.InnerText = Convert.ToString(vGroupName);
                                    guest.AppendChild(elemGuestsName);

                                    //Guest GroupCount
                                    System.Xml.XmlElement elemGuestCount;
                                    elemGuestCount = docXML.CreateElement("GroupCount");
                                    // GroupCount repeats the pre-filter group size for each guest,
                                    // so every Guest element of one group carries the same value.
                                    elemGuestCount.InnerText = Convert.ToString(guestListCount);
                                    guest.AppendChild(elemGuestCount);

                                    //Guest UserId
                                    System.Xml.XmlElement elemGuestUserId;
                                    elemGuestUserId = docXML.CreateElement("UserId");
                                    // UserId is written from the raw column value rather than from
                                    // the parsed vUserId. For the role 4 table that is the stored
                                    // text, and both forms print the same digits.
                                    elemGuestUserId.InnerText = Convert.ToString(pRow1["UserId"]);
                                    guest.AppendChild(elemGuestUserId);

                                    //Guest UserName
                                    System.Xml.XmlElement elemGuestUserName;
                                    elemGuestUserName = docXML.CreateElement("UserName");
                                    // First and last names are joined with one space and nothing
                                    // is trimmed. An empty last name gives a trailing space ("Ann
                                    // "), and two DBNull names give a single space.
                                    elemGuestUserName.InnerText = Convert.ToString(pRow1["FirstName"]) + " " + Convert.ToString(pRow1["LastName"]);
                                    guest.AppendChild(elemGuestUserName);

                                    //Guest CreatedBy
                                    System.Xml.XmlElement elemGuestCratedUserName;
                                    // The element name CratedBy is part of the output format as
                                    // written. Any reader of this file looks for that exact tag,
                                    // so renaming it changes the file's contract.
                                    elemGuestCratedUserName = docXML.CreateElement("CratedBy");
                                    elemGuestCratedUserName.InnerText = Convert.ToString(pRow1["CreatedName"]);
                                    guest.AppendChild(elemGuestCratedUserName);

                                    //Guest Comp Count
                                    System.Xml.XmlElement elemGuestComp;
                                    elemGuestComp = docXML.CreateElement("CompCount");
                                    elemGuestComp.InnerText = Convert.ToString(vCompCount);
                                    guest.AppendChild(elemGuestComp);

                                    //Guest Comp Parent Count
                                    System.Xml.XmlElement elemGuestParentComp;
                                    elemGuestParentComp = docXML.CreateElement("AddedCompCount");
                                    elemGuestParentComp.InnerText = Convert.ToString(vCompParentCount);
                                    guest.AppendChild(elemGuestParentComp);


                                    // If the parent query returns several rows, the loop below
                                    // keeps only the last row's id and name. With no rows, the id
                                    // stays 0 and the name stays empty, which selects the
                                    // no-parent output.
                                    DataTable dtParentU = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtParentU == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    int vParentUserId = 0;
                                    string vParentUserName = string.Empty;
                                    foreach (DataRow pRow2 in dtParentU.Rows)
                                    {
                                        vParentUserId = Convert.ToInt32(pRow2["UserId"]);
                                        vParentUserName = Convert.ToString(pRow2["FirstName"]) + " " + Convert.ToString(pRow2["LastName"]);
                                    }

                                    if (vParentUserId != 0)
                                    {
                                        DataTable dtPCheckAdd = ocGuest.CheckEventGuestDelete(vParentUserId, vEventId);
                                        if (dtPCheckAdd == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        // A known parent with no rows from CheckEventGuestDelete
                                        // is written as ParentId 0, ParentName "DeletedGuest" and
                                        // DelFlag 1. For example, parent 57 with zero rows gives
                                        // those three values, while parent 57 with one or more
                                        // rows gives ParentId 57, the joined name and DelFlag 0.
                                        if (dtPCheckAdd.Rows.Count == 0)
                                        {
                                            //Guest Parent User ID
                                            System.Xml.XmlElement elemGuestParentUserId;
                                            elemGuestParentUserId = docXML.CreateElement("ParentId");
                                            elemGuestParentUserId.InnerText = Convert.ToString(0);
                                            guest.AppendChild(elemGuestParentUserId);

                                            //Guest Parent User Name
                                            System.Xml.XmlElement elemGuestParentUserName;
                                            elemGuestParentUserName = docXML.CreateElement("ParentName");
                                            elemGuestParentUserName.InnerText = "DeletedGuest";
                                            guest.AppendChild(elemGuestParentUserName);

                                            //Guest DelFlag
                                            System.Xml.XmlElement elemDelFlag;
                                            elemDelFlag = docXML.CreateElement("DelFlag");
                                            elemDelFlag.InnerText = "1";
                                            guest.AppendChild(elemDelFlag);
                                        }
                                        else
                                        {
                                            //Guest Parent User ID
                                            System.Xml.XmlElement elemGuestParentUserId;
                                            elemGuestParentUserId = docXML.CreateElement("ParentId");
                                            elemGuestParentUserId.InnerText = Convert.ToString(vParentUserId);
                                            guest.AppendChild(elemGuestParentUserId);

                                            //Guest Parent User Name
                                            System.Xml.XmlElement elemGuestParentUserName;
                                            elemGuestParentUserName = docXML.CreateElement("ParentName");
                                            elemGuestParentUserName.InnerText = vParentUserName;
                                            guest.AppendChild(elemGuestParentUserName);

                                            //Guest DelFlag
                                            System.Xml.XmlElement elemDelFlag;
                                            elemDelFlag = docXML.CreateElement("DelFlag");
                                            elemDelFlag.InnerText = "0";
                                            guest.AppendChild(elemDelFlag);
                                        }
                                    }
                                    else
                                    {
                                        //Guest Parent User ID
                                        System.Xml.XmlElement elemGuestParentUserId;
                                        // With no parent row, ParentId is 0, ParentName is empty
                                        // and DelFlag is 0. DelFlag is therefore the only field
                                        // that separates "no parent" from "parent deleted", since
                                        // both write ParentId 0.
                                        elemGuestParentUserId = docXML.CreateElement("ParentId");
                                        elemGuestParentUserId.InnerText = Convert.ToString(vParentUserId);
                                        guest.AppendChild(elemGuestParentUserId);

                                        //Guest Parent User Name
                                        System.Xml.XmlElement elemGuestParentUserName;
                                        elemGuestParentUserName = docXML.CreateElement("ParentName");
                                        elemGuestParentUserName.InnerText = vParentUserName;
                                        guest.AppendChild(elemGuestParentUserName);

                                        //Guest DelFlag
                                        System.Xml.XmlElement elemDelFlag;
                                        elemDelFlag = docXML.CreateElement("DelFlag");
                                        elemDelFlag.InnerText = "0";
                                        guest.AppendChild(elemDelFlag);
                                    }

                                    System.Xml.XmlElement elemGuestWaitingSide;
                                    // Waitings is appended before its entries are built. Each
                                    // status-0 row becomes one Waiting entry holding OccId,
                                    // OccName, TableId and TableName, in that order.
                                    elemGuestWaitingSide = docXML.CreateElement("Waitings");
                                    guest.AppendChild(elemGuestWaitingSide);

                                    foreach (DataRow pRowW in targetRowA)
                                    {
                                        // OccId must be non-null: Convert.ToInt32 throws on DBNull
                                        // and ends the build. OccName falls back to the empty
                                        // string for DBNull.
                                        int vOccId = Convert.ToInt32(pRowW["OccId"]);
                                        string vOccName = Convert.ToString(pRowW["OccName"]);

                                        System.Xml.XmlElement elemGuestWaiting;
                                        elemGuestWaiting = docXML.CreateElement("Waiting");
                                        elemGuestWaitingSide.AppendChild(elemGuestWaiting);

                                        System.Xml.XmlElement elemWCOccId;
                                        elemWCOccId = docXML.CreateElement("OccId");
                                        elemWCOccId.InnerText = Convert.ToString(vOccId);
                                        elemGuestWaiting.AppendChild(elemWCOccId);

                                        System.Xml.XmlElement elemWOccName;
                                        elemWOccName = docXML.CreateElement("OccName");
                                        elemWOccName.InnerText = Convert.ToString(vOccName);
                                        elemGuestWaiting.AppendChild(elemWOccName);

                                        // The table lookup runs once per listed occasion per
                                        // guest, so a guest with three waiting occasions triggers
                                        // three queries here.
                                        DataTable dtWT = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtWT == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        // With no table row, TableId and TableName are written as
                                        // empty elements rather than 0, so a reader can tell "no
                                        // table" apart from an id of 0.
                                        if (dtWT.Rows.Count == 0)
                                        {
                                            System.Xml.XmlElement elemGuestWTableId;
                                            elemGuestWTableId = docXML.CreateElement("TableId");
                                            elemGuestWTableId.InnerText = Convert.ToString("");
                                            elemGuestWaiting.AppendChild(elemGuestWTableId);

                                            System.Xml.XmlElement elemGuestWTableName;
                                            elemGuestWTableName = docXML.CreateElement("TableName");
                                            elemGuestWTableName.InnerText = Convert.ToString("");
                                            elemGuestWaiting.AppendChild(elemGuestWTableName);
                                        }
                                        else
                                        {
                                            int vTableId = 0;
                                            string vTableName = string.Empty;

                                            // Only the last row survives when several table rows
                                            // come back. For example, rows (7, "T7") then (9,
                                            // "T9") produce TableId 9 and TableName T9.
                                            foreach (DataRow pRowWT in dtWT.Rows)
                                            {
                                                vTableId = Convert.ToInt32(pRowWT["TableId"]);
                                                vTableName = Convert.ToString(pRowWT["TableName"]);
                                            }

                                            System.Xml.XmlElement elemGuestWTableId;
                                            elemGuestWTableId = docXML.CreateElement("TableId");
                                            elemGuestWTableId.InnerText = Convert.ToString(vTableId);
                                            elemGuestWaiting.AppendChild(elemGuestWTableId);

                                            System.Xml.XmlElement elemGuestWTableName;
                                            elemGuestWTableName = docXML.CreateElement("TableName");
                                            elemGuestWTableName.InnerText = vTableName;
                                            elemGuestWaiting.AppendChild(elemGuestWTableName);
                                        }
                                    }

                                    System.Xml.XmlElement elemGuestAttendingSide;
                                    // Attendings and NonAttendings are still appended, even though
                                    // they stay empty under this filter, so every Guest carries
                                    // the three containers in the order Waitings, Attendings,
                                    // NonAttendings.
                                    elemGuestAttendingSide = docXML.CreateElement("Attendings");
                                    guest.AppendChild(elemGuestAttendingSide);

                                    System.Xml.XmlElement elemGuestNonAttendingSide;
                                    elemGuestNonAttendingSide = docXML.CreateElement("NonAttendings");
                                    guest.AppendChild(elemGuestNonAttendingSide);
                                }
                                                                                
                            }
                            else if (vFAttend == 1)
                            {
                                DataRow[] targetRowA;
                                // Filter 1 mirrors filter 0, but keeps guests with at least one
                                // GuestStatus 1 row and lists those rows under Attendings.
                                targetRowA = dtStatusAll.Select("GuestStatus='1'");

                                // Guests without any status-1 row are skipped, although their
                                // companion counts were already fetched and their group's
                                // GroupCount still includes them.
                                if (targetRowA.Length != 0)
                                {
                                    System.Xml.XmlElement guest;
                                    guest = docXML.CreateElement("Guest");
                                    guests.AppendChild(guest);

                                    //Guest GroupID
                                    System.Xml.XmlElement elemGuestsId;
                                    elemGuestsId = docXML.CreateElement("GroupId");
                                    elemGuestsId.InnerText = Convert.ToString(vGroupId);
                                    guest.AppendChild(elemGuestsId);

                                    //Guest GroupName
                                    System.Xml.XmlElement elemGuestsName;
                                    elemGuestsName = docXML.CreateElement("GroupName");
                                    elemGuestsName.InnerText = Convert.ToString(vGroupName);
                                    guest.AppendChild(elemGuestsName);

                                    //Guest GroupCount
                                    System.Xml.XmlElement elemGuestCount;
                                    elemGuestCount = docXML.CreateElement("GroupCount");
                                    elemGuestCount.InnerText = Convert.ToString(guestListCount);
                                    guest.AppendChild(elemGuestCount);

                                    //Guest UserId
                                    System.Xml.XmlElement elemGuestUserId;
                                    elemGuestUserId = docXML.CreateElement("UserId");
                                    elemGuestUserId.InnerText = Convert.ToString(pRow1["UserId"]);
                                    guest.AppendChild(elemGuestUserId);

                                    //Guest UserName
                                    System.Xml.XmlElement elemGuestUserName;
                                    elemGuestUserName = docXML.CreateElement("UserName");
                                    elemGuestUserName.InnerText = Convert.ToString(pRow1["FirstName"]) + " " + Convert.ToString(pRow1["LastName"]);
                                    guest.AppendChild(elemGuestUserName);

                                    //Guest CreatedBy
                                    System.Xml.XmlElement elemGuestCratedUserName;
                                    elemGuestCratedUserName = docXML.CreateElement("CratedBy");
                                    elemGuestCratedUserName.InnerText = Convert.ToString(pRow1["CreatedName"]);
                                    guest.AppendChild(elemGuestCratedUserName);

                                    //Guest Comp Count
                                    System.Xml.XmlElement elemGuestComp;
                                    elemGuestComp = docXML.CreateElement("CompCount");
                                    elemGuestComp.InnerText = Convert.ToString(vCompCount);
                                    guest.AppendChild(elemGuestComp);

                                    //Guest Comp Parent Count
                                    System.Xml.XmlElement elemGuestParentComp;
                                    elemGuestParentComp = docXML.CreateElement("AddedCompCount");
                                    elemGuestParentComp.InnerText = Convert.ToString(vCompParentCount);
                                    guest.AppendChild(elemGuestParentComp);

                                    // The parent lookup and the three possible
                                    // ParentId/ParentName/DelFlag outcomes are the same as in the
                                    // filter-0 branch: last row wins, an empty deletion check
                                    // marks the parent as deleted, and no row means ParentId 0
                                    // with DelFlag 0.
                                    DataTable dtParentU = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtParentU == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    int vParentUserId = 0;
                                    string vParentUserName = string.Empty;
                                    foreach (DataRow pRow2 in dtParentU.Rows)
                                    {
                                        vParentUserId = Convert.ToInt32(pRow2["UserId"]);
                                        vParentUserName = Convert.ToString(pRow2["FirstName"]) + " " + Convert.ToString(pRow2["LastName"]);
                                    }

                                    if (vParentUserId != 0)
                                    {
                                        DataTable dtPCheckAdd = ocGuest.CheckEventGuestDelete(vParentUserId, vEventId);
                                        if (dtPCheckAdd == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtPCheckAdd.Rows.Count == 0)
                                        {
                                            //Guest Parent User ID
                                            System.Xml.XmlElement elemGuestParentUserId;
                                            elemGuestParentUserId = docXML.CreateElement("ParentId");
                                            elemGuestParentUserId.InnerText = Convert.ToString(0);
                                            guest.AppendChild(elemGuestParentUserId);

                                            //Guest Parent User Name
                                            System.Xml.XmlElement elemGuestParentUserName;
                                            elemGuestParentUserName = docXML.CreateElement("ParentName");
                                            elemGuestParentUserName.InnerText = "DeletedGuest";
                                            guest.AppendChild(elemGuestParentUserName);

                                            //Guest DelFlag
                                            System.Xml.XmlElement elemDelFlag;
                                            elemDelFlag = docXML.CreateElement("DelFlag");
                                            elemDelFlag.InnerText = "1";
                                            guest.AppendChild(elemDelFlag);
                                        }
                                        else
                                        {
                                            //Guest Parent User ID
                                            System.Xml.XmlElement elemGuestParentUserId;
                                            elemGuestParentUserId = docXML.CreateElement("ParentId");
                                            elemGuestParentUserId.InnerText = Convert.ToString(vParentUserId);
                                            guest.AppendChild(elemGuestParentUserId);

                                            //Guest Parent User Name
                                            System.Xml.XmlElement elemGuestParentUserName;
                                            elemGuestParentUserName = docXML.CreateElement("ParentName");
                                            elemGuestParentUserName.InnerText = vParentUserName;
                                            guest.AppendChild(elemGuestParentUserName);

                                            //Guest DelFlag
                                            System.Xml.XmlElement elemDelFlag;
                                            elemDelFlag = docXML.CreateElement("DelFlag");
                                            elemDelFlag.InnerText = "0";
                                            guest.AppendChild(elemDelFlag);
                                        }
                                    }
                                    else
                                    {
                                        //Guest Parent User ID
                                        System.Xml.XmlElement elemGuestParentUserId;
                                        elemGuestParentUserId = docXML.CreateElement("ParentId");
                                        elemGuestParentUserId.InnerText = Convert.ToString(vParentUserId);
                                        guest.AppendChild(elemGuestParentUserId);

                                        //Guest Parent User Name
                                        System.Xml.XmlElement elemGuestParentUserName;
                                        elemGuestParentUserName = docXML.CreateElement("ParentName");
                                        elemGuestParentUserName.InnerText = vParentUserName;
                                        guest.AppendChild(elemGuestParentUserName);

                                        //Guest DelFlag
                                        System.Xml.XmlElement elemDelFlag;
                                        elemDelFlag = docXML.CreateElement("DelFlag");
                                        elemDelFlag.InnerText = "0";
                                        guest.AppendChild(elemDelFlag);
                                    }

                                    // Waitings is written empty and before Attendings, which keeps
                                    // the container order identical to the other filters.
                                    System.Xml.XmlElement elemGuestWaitingSide;
                                    elemGuestWaitingSide = docXML.CreateElement("Waitings");
                                    guest.AppendChild(elemGuestWaitingSide);

                                    System.Xml.XmlElement elemGuestAttendingSide;
                                    elemGuestAttendingSide = docXML.CreateElement("Attendings");
                                    guest.AppendChild(elemGuestAttendingSide);

                                    // Each status-1 row becomes one Attending entry with the same
                                    // four children as a Waiting entry, so readers can parse all
                                    // three lists the same way.
                                    foreach (DataRow pRowA in targetRowA)
                                    {
                                        int vOccId = Convert.ToInt32(pRowA["OccId"]);
                                        string vOccName = Convert.ToString(pRowA["OccName"]);

                                        System.Xml.XmlElement elemGuestAttending;
                                        elemGuestAttending = docXML.CreateElement("Attending");
                                        elemGuestAttendingSide.AppendChild(elemGuestAttending);

                                        System.Xml.XmlElement elemAOccId;
                                        elemAOccId = docXML.CreateElement("OccId");
                                        elemAOccId.InnerText = Convert.ToString(vOccId);
                                        elemGuestAttending.AppendChild(elemAOccId);

                                        System.Xml.XmlElement elemAOccName;
                                        elemAOccName = docXML.CreateElement("OccName");
                                        elemAOccName.InnerText = Convert.ToString(vOccName);
                                        elemGuestAttending.AppendChild(elemAOccName);

                                        // The table for an attending occasion is looked up exactly
                                        // as for a waiting one. A null result aborts the build,
                                        // and an empty result gives blank TableId and TableName.
                                        DataTable dtWT = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtWT == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtWT.Rows.Count == 0)
                                        {
                                            System.Xml.XmlElement elemGuestWTableId;
                                            elemGuestWTableId = docXML.CreateElement("TableId");
                                            elemGuestWTableId.InnerText = Convert.ToString("");
                                            elemGuestAttending.AppendChild(elemGuestWTableId);

                                            System.Xml.XmlElement elemGuestWTableName;
                                            elemGuestWTableName = docXML.CreateElement("TableName");
                                            elemGuestWTableName.InnerText = Convert.ToString("");
                                            elemGuestAttending.AppendChild(elemGuestWTableName);
                                        }
                                        else
                                        {
                                            int vTableId = 0;
                                            string vTableName = string.Empty;

                                            // If several table rows come back, the last one is
                                            // reported, as in the waiting list.
                                            foreach (DataRow pRowWT in dtWT.Rows)
                                            {
                                                vTableId = Convert.ToInt32(pRowWT["TableId"]);
                                                vTableName = Convert.ToString(pRowWT["TableName"]);
                                            }

                                            System.Xml.XmlElement elemGuestWTableId;
                                            elemGuestWTableId = docXML.CreateElement("TableId");
                                            elemGuestWTableId.InnerText = Convert.ToString(vTableId);
                                            elemGuestAttending.AppendChild(elemGuestWTableId);

                                            System.Xml.XmlElement elemGuestWTableName;
                                            elemGuestWTableName = docXML.CreateElement("TableName");
                                            elemGuestWTableName.InnerText = vTableName;
                                            elemGuestAttending.AppendChild(elemGuestWTableName);
                                        }
                                    }

                                    // NonAttendings closes the Guest empty under this filter.
                                    System.Xml.XmlElement elemGuestNonAttendingSide;
                                    elemGuestNonAttendingSide = docXML.CreateElement("NonAttendings");
                                    guest.AppendChild(elemGuestNonAttendingSide);
                                }
                            }
                            else if (vFAttend == 2)
                            {
                                DataRow[] targetRowA;
                                // Filter 2 keeps guests with at least one GuestStatus 2 row and
                                // lists those rows under NonAttendings. Waitings and Attendings
                                // are written first, both empty.
                                targetRowA = dtStatusAll.Select("GuestStatus='2'");

                                // As with the other status filters, a guest with no matching row
                                // gets no Guest element.
                                if (targetRowA.Length != 0)
                                {
                                    System.Xml.XmlElement guest;
                                    guest = docXML.CreateElement("Guest");
                                    guests.AppendChild(guest);

                                    //Guest GroupID
                                    System.Xml.XmlElement elemGuestsId;
                                    elemGuestsId = docXML.CreateElement("GroupId");
                                    elemGuestsId.InnerText = Convert.ToString(vGroupId);
                                    guest.AppendChild(elemGuestsId);

                                    //Guest GroupName
                                    System.Xml.XmlElement elemGuestsName;
                                    elemGuestsName = docXML.CreateElement("GroupName");
                                    elemGuestsName.InnerText = Convert.ToString(vGroupName);
                                    guest.AppendChild(elemGuestsName);

                                    //Guest GroupCount
                                    System.Xml.XmlElement elemGuestCount;
                                    elemGuestCount = docXML.CreateElement("GroupCount");
                                    elemGuestCount.InnerText = Convert.ToString(guestListCount);
                                    guest.AppendChild(elemGuestCount);

                                    //Guest UserId
                                    System.Xml.XmlElement elemGuestUserId;
                                    elemGuestUserId = docXML.CreateElement("UserId");
                                    elemGuestUserId.InnerText = Convert.ToString(pRow1["UserId"]);
                                    guest.AppendChild(elemGuestUserId);

                                    //Guest UserName
                                    System.Xml.XmlElement elemGuestUserName;
                                    elemGuestUserName = docXML.CreateElement("UserName");
                                    elemGuestUserName.InnerText = Convert.ToString(pRow1["FirstName"]) + " " + Convert.ToString(pRow1["LastName"]);
                                    guest.AppendChild(elemGuestUserName);

                                    //Guest CreatedBy
                                    System.Xml.XmlElement elemGuestCratedUserName;
                                    elemGuestCratedUserName = docXML.CreateElement("CratedBy");
                                    elemGuestCratedUserName.InnerText = Convert.ToString(pRow1["CreatedName"]);
                                    guest.AppendChild(elemGuestCratedUserName);

                                    //Guest Comp Count
                                    System.Xml.XmlElement elemGuestComp;
                                    elemGuestComp = docXML.CreateElement("CompCount");
                                    elemGuestComp.InnerText = Convert.ToString(vCompCount);
                                    guest.AppendChild(elemGuestComp);

                                    //Guest Comp Parent Count
                                    System.Xml.XmlElement elemGuestParentComp;
                                    elemGuestParentComp = docXML.CreateElement("AddedCompCount");
                                    elemGuestParentComp.InnerText = Convert.ToString(vCompParentCount);
                                    guest.AppendChild(elemGuestParentComp);

                                    // The parent block follows the same rules as the other
                                    // branches, and the ParentId/ParentName/DelFlag triple is
                                    // always written before the three containers.
                                    DataTable dtParentU = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtParentU == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    int vParentUserId = 0;
                                    string vParentUserName = string.Empty;
                                    foreach (DataRow pRow2 in dtParentU.Rows)
                                    {
                                        vParentUserId = Convert.ToInt32(pRow2["UserId"]);
                                        vParentUserName = Convert.ToString(pRow2["FirstName"]) + " " + Convert.ToString(pRow2["LastName"]);
                                    }

                                    if (vParentUserId != 0)
                                    {
                                        DataTable dtPCheckAdd = ocGuest.CheckEventGuestDelete(vParentUserId, vEventId);
                                        if (dtPCheckAdd == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtPCheckAdd.Rows.Count == 0)
                                        {
                                            //Guest Parent User ID
                                            System.Xml.XmlElement elemGuestParentUserId;
                                            elemGuestParentUserId = docXML.CreateElement("ParentId");
                                            elemGuestParentUserId.InnerText = Convert.ToString(0);
                                            guest.AppendChild(elemGuestParentUserId);

                                            //Guest Parent User Name
                                            System.Xml.XmlElement elemGuestParentUserName;
                                            elemGuestParentUserName = docXML.CreateElement("ParentName");
                                            elemGuestParentUserName.InnerText = "DeletedGuest";
                                            guest.AppendChild(elemGuestParentUserName);

                                            //Guest DelFlag
                                            System.Xml.XmlElement elemDelFlag;
                                            elemDelFlag = docXML.CreateElement("DelFlag");
                                            elemDelFlag.InnerText = "1";
                                            guest.AppendChild(elemDelFlag);
                                        }
                                        else
                                        {
                                            //Guest Parent User ID
                                            System.Xml.XmlElement elemGuestParentUserId;
                                            elemGuestParentUserId = docXML.CreateElement("ParentId");
                                            elemGuestParentUserId.InnerText = Convert.ToString(vParentUserId);
                                            guest.AppendChild(elemGuestParentUserId);

                                            //Guest Parent User Name
                                            System.Xml.XmlElement elemGuestParentUserName;
                                            elemGuestParentUserName = docXML.CreateElement("ParentName");
                                            elemGuestParentUserName.InnerText = vParentUserName;
                                            guest.AppendChild(elemGuestParentUserName);

                                            //Guest DelFlag
                                            System.Xml.XmlElement elemDelFlag;
                                            elemDelFlag = docXML.CreateElement("DelFlag");
                                            elemDelFlag.InnerText = "0";
                                            guest.AppendChild(elemDelFlag);
                                        }
                                    }
                                    else
                                    {
                                        //Guest Parent User ID
                                        System.Xml.XmlElement elemGuestParentUserId;
                                        elemGuestParentUserId = docXML.CreateElement("ParentId");
                                        elemGuestParentUserId.InnerText = Convert.ToString(vParentUserId);
                                        guest.AppendChild(elemGuestParentUserId);

                                        //Guest Parent User Name
                                        System.Xml.XmlElement elemGuestParentUserName;
                                        elemGuestParentUserName = docXML.CreateElement("ParentName");
                                        elemGuestParentUserName.InnerText = vParentUserName;
                                        guest.AppendChild(elemGuestParentUserName);

                                        //Guest DelFlag
                                        System.Xml.XmlElement elemDelFlag;
                                        elemDelFlag = docXML.CreateElement("DelFlag");
                                        elemDelFlag.InnerText = "0";
                                        guest.AppendChild(elemDelFlag);
                                    }

                                    System.Xml.XmlElement elemGuestWaitingSide;
                                    elemGuestWaitingSide = docXML.CreateElement("Waitings");
                                    guest.AppendChild(elemGuestWaitingSide);

                                    System.Xml.XmlElement elemGuestAttendingSide;
                                    elemGuestAttendingSide = docXML.CreateElement("Attendings");
                                    guest.AppendChild(elemGuestAttendingSide);

                                    // NonAttendings is appended before the loop fills it, so the
                                    // entries added below land in the third container.
                                    System.Xml.XmlElement elemGuestNonAttendingSide;
                                    elemGuestNonAttendingSide = docXML.CreateElement("NonAttendings");
                                    guest.AppendChild(elemGuestNonAttendingSide);

                                    foreach (DataRow pRowRs in targetRowA)
                                    {
                                        int vOccId = Convert.ToInt32(pRowRs["OccId"]);
                                        string vOccName = Convert.ToString(pRowRs["OccName"]);

                                        System.Xml.XmlElement elemGuestWaiting;
                                        // The entry is tagged NonAttending, although the local
                                        // variable reuses the waiting name, and its four children
                                        // follow the same order as in the other lists.
                                        elemGuestWaiting = docXML.CreateElement("NonAttending");
                                        elemGuestNonAttendingSide.AppendChild(elemGuestWaiting);

                                        System.Xml.XmlElement elemWOccId;
                                        elemWOccId = docXML.CreateElement("OccId");
                                        elemWOccId.InnerText = Convert.ToString(vOccId);
                                        elemGuestWaiting.AppendChild(elemWOccId);

                                        System.Xml.XmlElement elemWOccName;
                                        elemWOccName = docXML.CreateElement("OccName");
                                        elemWOccName.InnerText = Convert.ToString(vOccName);
                                        elemGuestWaiting.AppendChild(elemWOccName);

                                        // One table lookup runs per non-attending occasion. A null
                                        // result aborts everything, and no rows gives empty
                                        // TableId and TableName.
                                        DataTable dtWT = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtWT == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtWT.Rows.Count == 0)
                                        {
                                            System.Xml.XmlElement elemGuestWTableId;
                                            elemGuestWTableId = docXML.CreateElement("TableId");
                                            elemGuestWTableId.InnerText = Convert.ToString("");
                                            elemGuestWaiting.AppendChild(elemGuestWTableId);

                                            System.Xml.XmlElement elemGuestWTableName;
                                            elemGuestWTableName = docXML.CreateElement("TableName");
                                            elemGuestWTableName.InnerText = Convert.ToString("");
                                            elemGuestWaiting.AppendChild(elemGuestWTableName);
                                        }
                                        else
                                        {
                                            int vTableId = 0;
                                            string vTableName = string.Empty;

                                            // With several table rows, the last row's id and name
                                            // are the ones written.
                                            foreach (DataRow pRowWT in dtWT.Rows)
                                            {
                                                vTableId = Convert.ToInt32(pRowWT["TableId"]);
                                                vTableName = Convert.ToString(pRowWT["TableName"]);
                                            }

                                            System.Xml.XmlElement elemGuestWTableId;
                                            elemGuestWTableId = docXML.CreateElement("TableId");
                                            elemGuestWTableId.InnerText = Convert.ToString(vTableId);
                                            elemGuestWaiting.AppendChild(elemGuestWTableId);

                                            System.Xml.XmlElement elemGuestWTableName;
                                            elemGuestWTableName = docXML.CreateElement("TableName");
                                            elemGuestWTableName.InnerText = vTableName;
                                            elemGuestWaiting.AppendChild(elemGuestWTableName);
                                        }
                                    }
                                }
                            }
                            else if (vFAttend == 4)
                            {
                                // Filter 4 keeps only guests with no status rows at all for the
                                // occasion, whatever their status values. A guest with even one
                                // waiting row is left out.
                                if (dtStatusAll.Rows.Count == 0)
                                {
                                    System.Xml.XmlElement guest;
                                    guest = docXML.CreateElement("Guest");
                                    guests.AppendChild(guest);

                                    //Guest GroupID
                                    System.Xml.XmlElement elemGuestsId;
                                    elemGuestsId = docXML.CreateElement("GroupId");
                                    elemGuestsId.InnerText = Convert.ToString(vGroupId);
                                    guest.AppendChild(elemGuestsId);

                                    //Guest GroupName
                                    System.Xml.XmlElement elemGuestsName;
                                    elemGuestsName = docXML.CreateElement("GroupName");
                                    elemGuestsName.InnerText = Convert.ToString(vGroupName);
                                    guest.AppendChild(elemGuestsName);

                                    //Guest GroupCount
                                    System.Xml.XmlElement elemGuestCount;
                                    elemGuestCount = docXML.CreateElement("GroupCount");
                                    elemGuestCount.InnerText = Convert.ToString(guestListCount);
                                    guest.AppendChild(elemGuestCount);

                                    //Guest UserId
                                    System.Xml.XmlElement elemGuestUserId;
                                    elemGuestUserId = docXML.CreateElement("UserId");
                                    elemGuestUserId.InnerText = Convert.ToString(pRow1["UserId"]);
                                    guest.AppendChild(elemGuestUserId);

                                    //Guest UserName
                                    System.Xml.XmlElement elemGuestUserName;
                                    elemGuestUserName = docXML.CreateElement("UserName");
                                    elemGuestUserName.InnerText = Convert.ToString(pRow1["FirstName"]) + " " + Convert.ToString(pRow1["LastName"]);
                                    guest.AppendChild(elemGuestUserName);

                                    //Guest CreatedBy
                                    System.Xml.XmlElement elemGuestCratedUserName;
                                    elemGuestCratedUserName = docXML.CreateElement("CratedBy");
                                    elemGuestCratedUserName.InnerText = Convert.ToString(pRow1["CreatedName"]);
                                    guest.AppendChild(elemGuestCratedUserName);

                                    //Guest Comp Count
                                    System.Xml.XmlElement elemGuestComp;
                                    elemGuestComp = docXML.CreateElement("CompCount");
                                    elemGuestComp.InnerText = Convert.ToString(vCompCount);
                                    guest.AppendChild(elemGuestComp);

                                    //Guest Comp Parent Count
                                    System.Xml.XmlElement elemGuestParentComp;
                                    elemGuestParentComp = docXML.CreateElement("AddedCompCount");
                                    elemGuestParentComp.InnerText = Convert.ToString(vCompParentCount);
                                    guest.AppendChild(elemGuestParentComp);

                                    // The parent data is still fetched and written for these
                                    // guests, with the same deleted-parent and no-parent rules as
                                    // the other branches.
                                    DataTable dtParentU = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtParentU == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    int vParentUserId = 0;
                                    string vParentUserName = string.Empty;
                                    foreach (DataRow pRow2 in dtParentU.Rows)
                                    {
                                        vParentUserId = Convert.ToInt32(pRow2["UserId"]);
                                        vParentUserName = Convert.ToString(pRow2["FirstName"]) + " " + Convert.ToString(pRow2["LastName"]);
                                    }

                                    if (vParentUserId != 0)
                                    {
                                        DataTable dtPCheckAdd = ocGuest.CheckEventGuestDelete(vParentUserId, vEventId);
                                        if (dtPCheckAdd == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtPCheckAdd.Rows.Count == 0)
                                        {
                                            //Guest Parent User ID
                                            System.Xml.XmlElement elemGuestParentUserId;
                                            elemGuestParentUserId = docXML.CreateElement("ParentId");
                                            elemGuestParentUserId.InnerText = Convert.ToString(0);
                                            guest.AppendChild(elemGuestParentUserId);

                                            //Guest Parent User Name
                                            System.Xml.XmlElement elemGuestParentUserName;
                                            elemGuestParentUserName = docXML.CreateElement("ParentName");
                                            elemGuestParentUserName.InnerText = "DeletedGuest";
                                            guest.AppendChild(elemGuestParentUserName);

                                            //Guest DelFlag
                                            System.Xml.XmlElement elemDelFlag;
                                            elemDelFlag = docXML.CreateElement("DelFlag");
                                            elemDelFlag.InnerText = "1";
                                            guest.AppendChild(elemDelFlag);
                                        }
                                        else
                                        {
                                            //Guest Parent User ID
                                            System.Xml.XmlElement elemGuestParentUserId;
                                            elemGuestParentUserId = docXML.CreateElement("ParentId");
                                            elemGuestParentUserId.InnerText = Convert.ToString(vParentUserId);
                                            guest.AppendChild(elemGuestParentUserId);

                                            //Guest Parent User Name
                                            System.Xml.XmlElement elemGuestParentUserName;
                                            elemGuestParentUserName = docXML.CreateElement("ParentName");
                                            elemGuestParentUserName.InnerText = vParentUserName;
                                            guest.AppendChild(elemGuestParentUserName);

                                            //Guest DelFlag
                                            System.Xml.XmlElement elemDelFlag;
                                            elemDelFlag = docXML.CreateElement("DelFlag");
                                            elemDelFlag.InnerText = "0";
                                            guest.AppendChild(elemDelFlag);
                                        }
                                    }
                                    else
                                    {
                                        //Guest Parent User ID
                                        System.Xml.XmlElement elemGuestParentUserId;
                                        elemGuestParentUserId = docXML.CreateElement("ParentId");
                                        elemGuestParentUserId.InnerText = Convert.ToString(vParentUserId);
                                        guest.AppendChild(elemGuestParentUserId);

                                        //Guest Parent User Name
                                        System.Xml.XmlElement elemGuestParentUserName;
                                        elemGuestParentUserName = docXML.CreateElement("ParentName");
                                        elemGuestParentUserName.InnerText = vParentUserName;
                                        guest.AppendChild(elemGuestParentUserName);

                                        //Guest DelFlag
                                        System.Xml.XmlElement elemDelFlag;
                                        elemDelFlag = docXML.CreateElement("DelFlag");
                                        elemDelFlag.InnerText = "0";
                                        guest.AppendChild(elemDelFlag);
                                    }

                                    System.Xml.XmlElement elemGuestWaitingSide;
                                    elemGuestWaitingSide = docXML.CreateElement("Waitings");
                                    guest.AppendChild(elemGuestWaitingSide);

                                    System.Xml.XmlElement elemGuestAttendingSide;
                                    elemGuestAttendingSide = docXML.CreateElement("Attendings");
                                    guest.AppendChild(elemGuestAttendingSide);

                                    System.Xml.XmlElement elemGuestNonAttendingSide;
                                    elemGuestNonAttendingSide = docXML.CreateElement("NonAttendings");
                                    guest.AppendChild(elemGuestNonAttendingSide);

                                    // Instead of an empty NonAttendings, this branch writes one
                                    // NonAttending entry whose OccId is 0 and whose OccName,
                                    // TableId and TableName are empty. It is the only place an
                                    // OccId of 0 is written, and no table lookup is made for it.
                                    System.Xml.XmlElement elemGuestWaiting;
                                    elemGuestWaiting = docXML.CreateElement("NonAttending");
                                    elemGuestNonAttendingSide.AppendChild(elemGuestWaiting);

                                    System.Xml.XmlElement elemWOccId;
                                    elemWOccId = docXML.CreateElement("OccId");
                                    elemWOccId.InnerText = Convert.ToString(0);
                                    elemGuestWaiting.AppendChild(elemWOccId);

                                    System.Xml.XmlElement elemWOccName;
                                    elemWOccName = docXML.CreateElement("OccName");
                                    elemWOccName.InnerText = Convert.ToString("");
                                    elemGuestWaiting.AppendChild(elemWOccName);

                                    System.Xml.XmlElement elemGuestWTableId;
                                    elemGuestWTableId = docXML.CreateElement("TableId");
                                    elemGuestWTableId.InnerText = Convert.ToString("");
                                    elemGuestWaiting.AppendChild(elemGuestWTableId);

                                    System.Xml.XmlElement elemGuestWTableName;
                                    elemGuestWTableName = docXML.CreateElement("TableName");
                                    elemGuestWTableName.InnerText = Convert.ToString("");
                                    elemGuestWaiting.AppendChild(elemGuestWTableName);
                                }
                            }
                            else
                            {
                                // Any vFAttend other than 0, 1, 2 or 4 writes every guest of the
                                // group, including guests with no status rows, who end up with
                                // three empty containers.
                                System.Xml.XmlElement guest;
                                guest = docXML.CreateElement("Guest");
                                guests.AppendChild(guest);

                                //Guest GroupID
                                System.Xml.XmlElement elemGuestsId;
                                elemGuestsId = docXML.CreateElement("GroupId");
                                elemGuestsId.InnerText = Convert.ToString(vGroupId);
                                guest.AppendChild(elemGuestsId);

                                //Guest GroupName
                                System.Xml.XmlElement elemGuestsName;
                                elemGuestsName = docXML.CreateElement("GroupName");
                                elemGuestsName.InnerText = Convert.ToString(vGroupName);
                                guest.AppendChild(elemGuestsName);

                                //Guest GroupCount
                                System.Xml.XmlElement elemGuestCount;
                                elemGuestCount = docXML.CreateElement("GroupCount");
                                elemGuestCount.InnerText = Convert.ToString(guestListCount);
                                guest.AppendChild(elemGuestCount);

                                //Guest UserId
                                System.Xml.XmlElement elemGuestUserId;
                                elemGuestUserId = docXML.CreateElement("UserId");
                                elemGuestUserId.InnerText = Convert.ToString(pRow1["UserId"]);
                                guest.AppendChild(elemGuestUserId);

                                //Guest UserName
                                System.Xml.XmlElement elemGuestUserName;
                                elemGuestUserName = docXML.CreateElement("UserName");
                                elemGuestUserName.InnerText = Convert.ToString(pRow1["FirstName"]) + " " + Convert.ToString(pRow1["LastName"]);
                                guest.AppendChild(elemGuestUserName);

                                //Guest CreatedBy
                                System.Xml.XmlElement elemGuestCratedUserName;
                                elemGuestCratedUserName = docXML.CreateElement("CratedBy");
                                elemGuestCratedUserName.InnerText = Convert.ToString(pRow1["CreatedName"]);
                                guest.AppendChild(elemGuestCratedUserName);

                                //Guest Comp Count
                                System.Xml.XmlElement elemGuestComp;
                                elemGuestComp = docXML.CreateElement("CompCount");
                                elemGuestComp.InnerText = Convert.ToString(vCompCount);
                                guest.AppendChild(elemGuestComp);

                                //Guest Comp Parent Count
                                System.Xml.XmlElement elemGuestParentComp;
                                elemGuestParentComp = docXML.CreateElement("AddedCompCount");
                                elemGuestParentComp.InnerText = Convert.ToString(vCompParentCount);
                                guest.AppendChild(elemGuestParentComp);

                                // The parent block here has no status condition around it, so
                                // every guest in this mode gets ParentId, ParentName and DelFlag
                                // resolved by the same rules.
                                DataTable dtParentU = ocGuest.GetCompParentName(vUserId, vEventId);
                                if (dtParentU == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                int vParentUserId = 0;
                                string vParentUserName = string.Empty;
                                foreach (DataRow pRow2 in dtParentU.Rows)
                                {
                                    vParentUserId = Convert.ToInt32(pRow2["UserId"]);
                                    vParentUserName = Convert.ToString(pRow2["FirstName"]) + " " + Convert.ToString(pRow2["LastName"]);
                                }

                                if (vParentUserId != 0)
                                {
                                    DataTable dtPCheckAdd = ocGuest.CheckEventGuestDelete(vParentUserId, vEventId);
                                    if (dtPCheckAdd == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    if (dtPCheckAdd.Rows.Count == 0)
                                    {
                                        //Guest Parent User ID
                                        System.Xml.XmlElement elemGuestParentUserId;
                                        elemGuestParentUserId = docXML.CreateElement("ParentId");
                                        elemGuestParentUserId.InnerText = Convert.ToString(0);
                                        guest.AppendChild(elemGuestParentUserId);

                                        //Guest Parent User Name
                                        System.Xml.XmlElement elemGuestParentUserName;
                                        elemGuestParentUserName = docXML.CreateElement("ParentName");
                                        elemGuestParentUserName.InnerText = "DeletedGuest";
                                        guest.AppendChild(elemGuestParentUserName);

                                        //Guest DelFlag
                                        System.Xml.XmlElement elemDelFlag;
                                        elemDelFlag = docXML.CreateElement("DelFlag");
                                        elemDelFlag.InnerText = "1";
                                        guest.AppendChild(elemDelFlag);
                                    }
                                    else
                                    {
                                        //Guest Parent User ID
                                        System.Xml.XmlElement elemGuestParentUserId;
                                        elemGuestParentUserId = docXML.CreateElement("ParentId");
                                        elemGuestParentUserId.InnerText = Convert.ToString(vParentUserId);
                                        guest.AppendChild(elemGuestParentUserId);

                                        //Guest Parent User Name
                                        System.Xml.XmlElement elemGuestParentUserName;
                                        elemGuestParentUserName = docXML.CreateElement("ParentName");
                                        elemGuestParentUserName.InnerText = vParentUserName;
                                        guest.AppendChild(elemGuestParentUserName);

                                        //Guest DelFlag
                                        System.Xml.XmlElement elemDelFlag;
                                        elemDelFlag = docXML.CreateElement("DelFlag");
                                        elemDelFlag.InnerText = "0";
                                        guest.AppendChild(elemDelFlag);
                                    }
                                }
                                else
                                {
                                    //Guest Parent User ID
                                    System.Xml.XmlElement elemGuestParentUserId;
                                    elemGuestParentUserId = docXML.CreateElement("ParentId");
                                    elemGuestParentUserId.InnerText = Convert.ToString(vParentUserId);
                                    guest.AppendChild(elemGuestParentUserId);

                                    //Guest Parent User Name
                                    System.Xml.XmlElement elemGuestParentUserName;
                                    elemGuestParentUserName = docXML.CreateElement("ParentName");
                                    elemGuestParentUserName.InnerText = vParentUserName;
                                    guest.AppendChild(elemGuestParentUserName);

                                    //Guest DelFlag
                                    System.Xml.XmlElement elemDelFlag;
                                    elemDelFlag = docXML.CreateElement("DelFlag");
                                    elemDelFlag.InnerText = "0";
                                    guest.AppendChild(elemDelFlag);
                                }

                                DataRow[] targetRowW;
                                // The waiting list is built from status-0 rows. Rows whose
                                // GuestStatus is outside 0, 1 and 2 match none of the three
                                // selects and are left out of the file.
                                targetRowW = dtStatusAll.Select("GuestStatus='0'");

                                System.Xml.XmlElement elemGuestWaitingSide;
                                elemGuestWaitingSide = docXML.CreateElement("Waitings");
                                guest.AppendChild(elemGuestWaitingSide);

                                foreach (DataRow pRowW in targetRowW)
                                {
                                    int vOccId = Convert.ToInt32(pRowW["OccId"]);
                                    string vOccName = Convert.ToString(pRowW["OccName"]);

                                    System.Xml.XmlElement elemGuestWaiting;
                                    elemGuestWaiting = docXML.CreateElement("Waiting");
                                    elemGuestWaitingSide.AppendChild(elemGuestWaiting);

                                    System.Xml.XmlElement elemWOccId;
                                    elemWOccId = docXML.CreateElement("OccId");
                                    elemWOccId.InnerText = Convert.ToString(vOccId);
                                    elemGuestWaiting.AppendChild(elemWOccId);

                                    System.Xml.XmlElement elemWOccName;
                                    elemWOccName = docXML.CreateElement("OccName");
                                    elemWOccName.InnerText = Convert.ToString(vOccName);
                                    elemGuestWaiting.AppendChild(elemWOccName);

                                    // Every listed occasion across the three lists gets its own
                                    // table query. For example, a guest with two waiting, one
                                    // attending and one non-attending row costs four lookups.
                                    DataTable dtWT = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                    if (dtWT == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    if (dtWT.Rows.Count == 0)
                                    {
                                        System.Xml.XmlElement elemGuestWTableId;
                                        elemGuestWTableId = docXML.CreateElement("TableId");
                                        elemGuestWTableId.InnerText = Convert.ToString("");
                                        elemGuestWaiting.AppendChild(elemGuestWTableId);

                                        System.Xml.XmlElement elemGuestWTableName;
                                        elemGuestWTableName = docXML.CreateElement("TableName");
                                        elemGuestWTableName.InnerText = Convert.ToString("");
                                        elemGuestWaiting.AppendChild(elemGuestWTableName);
                                    }
                                    else
                                    {
                                        int vTableId = 0;
                                        string vTableName = string.Empty;

                                        foreach (DataRow pRowWT in dtWT.Rows)
                                        {
                                            vTableId = Convert.ToInt32(pRowWT["TableId"]);
                                            vTableName = Convert.ToString(pRowWT["TableName"]);
                                        }

                                        System.Xml.XmlElement elemGuestWTableId;
                                        elemGuestWTableId = docXML.CreateElement("TableId");
                                        elemGuestWTableId.InnerText = Convert.ToString(vTableId);
                                        elemGuestWaiting.AppendChild(elemGuestWTableId);

                                        System.Xml.XmlElement elemGuestWTableName;
                                        elemGuestWTableName = docXML.CreateElement("TableName");
                                        elemGuestWTableName.InnerText = vTableName;
                                        elemGuestWaiting.AppendChild(elemGuestWTableName);
                                    }
                                }

                                DataRow[] targetRowA;
                                // The attending list follows the waiting list and is built from
                                // status-1 rows, using the same entry layout and table rules.
                                targetRowA = dtStatusAll.Select("GuestStatus='1'");

                                System.Xml.XmlElement elemGuestAttendingSide;
                                elemGuestAttendingSide = docXML.CreateElement("Attendings");
                                guest.AppendChild(elemGuestAttendingSide);

                                foreach (DataRow pRowA in targetRowA)
                                {
                                    int vOccId = Convert.ToInt32(pRowA["OccId"]);
                                    string vOccName = Convert.ToString(pRowA["OccName"]);

                                    System.Xml.XmlElement elemGuestAttending;
                                    elemGuestAttending = docXML.CreateElement("Attending");
                                    elemGuestAttendingSide.AppendChild(elemGuestAttending);

                                    System.Xml.XmlElement elemAOccId;
                                    elemAOccId = docXML.CreateElement("OccId");
                                    elemAOccId.InnerText = Convert.ToString(vOccId);
                                    elemGuestAttending.AppendChild(elemAOccId);

                                    System.Xml.XmlElement elemAOccName;
                                    elemAOccName = docXML.CreateElement("OccName");
                                    elemAOccName.InnerText = Convert.ToString(vOccName);
                                    elemGuestAttending.AppendChild(elemAOccName);

                                    DataTable dtWT = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                    if (dtWT == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    if (dtWT.Rows.Count == 0)
                                    {
                                        System.Xml.XmlElement elemGuestWTableId;
                                        elemGuestWTableId = docXML.CreateElement("TableId");
                                        elemGuestWTableId.InnerText = Convert.ToString("");
                                        elemGuestAttending.AppendChild(elemGuestWTableId);

                                        System.Xml.XmlElement elemGuestWTableName;
                                        elemGuestWTableName = docXML.CreateElement("TableName");
                                        elemGuestWTableName.InnerText = Convert.ToString("");
                                        elemGuestAttending.AppendChild(elemGuestWTableName);
                                    }
                                    else
                                    {
                                        int vTableId = 0;
                                        string vTableName = string.Empty;

                                        foreach (DataRow pRowWT in dtWT.Rows)
                                        {
                                            vTableId = Convert.ToInt32(pRowWT["TableId"]);
                                            vTableName = Convert.ToString(pRowWT["TableName"]);
                                        }

                                        System.Xml.XmlElement elemGuestWTableId;
                                        elemGuestWTableId = docXML.CreateElement("TableId");
                                        elemGuestWTableId.InnerText = Convert.ToString(vTableId);
                                        elemGuestAttending.AppendChild(elemGuestWTableId);

                                        System.Xml.XmlElement elemGuestWTableName;
                                        elemGuestWTableName = docXML.CreateElement("TableName");
                                        elemGuestWTableName.InnerText = vTableName;
                                        elemGuestAttending.AppendChild(elemGuestWTableName);
                                    }
                                }

                                DataRow[] targetRowRs;
                                // The non-attending list is built last from status-2 rows,
                                // completing the same container order that the filtered modes use.
                                targetRowRs = dtStatusAll.Select("GuestStatus='2'");

                                System.Xml.XmlElement elemGuestNonAttendingSide;
                                elemGuestNonAttendingSide = docXML.CreateElement("NonAttendings");
                                guest.AppendChild(elemGuestNonAttendingSide);

                                foreach (DataRow pRowRs in targetRowRs)
                                {
                                    int vOccId = Convert.ToInt32(pRowRs["OccId"]);
                                    string vOccName = Convert.ToString(pRowRs["OccName"]);

                                    System.Xml.XmlElement elemGuestWaiting;
                                    elemGuestWaiting = docXML.CreateElement("NonAttending");
                                    elemGuestNonAttendingSide.AppendChild(elemGuestWaiting);

                                    System.Xml.XmlElement elemWOccId;
                                    elemWOccId = docXML.CreateElement("OccId");
                                    elemWOccId.InnerText = Convert.ToString(vOccId);
                                    elemGuestWaiting.AppendChild(elemWOccId);

                                    System.Xml.XmlElement elemWOccName;
                                    elemWOccName = docXML.CreateElement("OccName");
                                    elemWOccName.InnerText = Convert.ToString(vOccName);
                                    elemGuestWaiting.AppendChild(elemWOccName);

                                    DataTable dtWT = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                    if (dtWT == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    if (dtWT.Rows.Count == 0)
                                    {
                                        System.Xml.XmlElement elemGuestWTableId;
                                        elemGuestWTableId = docXML.CreateElement("TableId");
                                        elemGuestWTableId.InnerText = Convert.ToString("");
                                        elemGuestWaiting.AppendChild(elemGuestWTableId);

                                        System.Xml.XmlElement elemGuestWTableName;
                                        elemGuestWTableName = docXML.CreateElement("TableName");
                                        elemGuestWTableName.InnerText = Convert.ToString("");
                                        elemGuestWaiting.AppendChild(elemGuestWTableName);
                                    }
                                    else
                                    {
                                        // As in the other lists, only the last table row returned
                                        // for the occasion is written.
                                        int vTableId = 0;
                                        string vTableName = string.Empty;

                                        foreach (DataRow pRowWT in dtWT.Rows)
                                        {
                                            vTableId = Convert.ToInt32(pRowWT["TableId"]);
                                            vTableName = Convert.ToString(pRowWT["TableName"]);
                                        }

                                        System.Xml.XmlElement elemGuestWTableId;
                                        elemGuestWTableId = docXML.CreateElement("TableId");
                                        elemGuestWTableId.InnerText = Convert.ToString(vTableId);
                                        elemGuestWaiting.AppendChild(elemGuestWTableId);

                                        System.Xml.XmlElement elemGuestWTableName;
                                        elemGuestWTableName = docXML.CreateElement("TableName");
                                        elemGuestWTableName.InnerText = vTableName;
                                        elemGuestWaiting.AppendChild(elemGuestWTableName);
                                    }
                                }
                            }
                        }
                    }
                }

                // AllTotalCount is appended after every Group, so it is always the root's last
                // child. Its value is the sum of the per-group TotalCount values.
                System.Xml.XmlElement elemAllTotalCount;
                elemAllTotalCount = docXML.CreateElement("AllTotalCount");
                elemAllTotalCount.InnerText = Convert.ToString(vAllTotalCount);
                root.AppendChild(elemAllTotalCount);

                // Save writes the finished document to pfilepath, replacing any existing file.
                // Because it runs only after every query has succeeded, an earlier failure leaves
                // no new file written by this call, and a failure during saving also ends in the
                // catch.
                docXML.Save(pfilepath);

                // True is returned only when the whole document has been built and saved.
                return true;
            }
            catch (Exception Ex)
            {
                // The error flag and message are the only outputs on failure. Callers must read
                // cErrorLog, because the exception itself is not rethrown.
                cErrorFlag = true;
                // The message is prefixed with the method name and a colon. For data-layer
                // failures, Ex.Message is the ocGuest.ErrorLog text that was used to build the
                // exception.
                cErrorLog = "GetGuestOccListFilterXML :" + Ex.Message;
                return false;
            }
        }
        #endregion              
    }
}
