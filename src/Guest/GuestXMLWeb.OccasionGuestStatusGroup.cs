/*
 * Builds an XML file that lists the members of one guest group and, for each occasion in a
 * comma-separated list, places the member under waiting, attending, non-attending or not-invited.
 * All data comes from ocGuest: the event's email template, the group name, the event's users with
 * their GuestGroupId, and the occasion-wise guest rows that hold each user's GuestStatus per
 * occasion. vInvStatus decides which members are written. With 1, a member needs at least one
 * listed occasion with status 0. With 2, a member needs at least one listed occasion with no row.
 * Any other value accepts either condition. The document gets a Data root holding Guests, then
 * GroupId, GroupName, EmailTemp and EmailTempId, and is saved to vFilePath. Failures are reported
 * through cErrorFlag, cErrorLog and a false return instead of an exception.
 */
using System;
using System.Linq;
using System.Web;
using System.Xml;
using Jayrock.Json;
using System.Data;

namespace Guest
{
    public partial class GuestXMLWeb
    {
        #region Manage Guest

        /// <summary>
        /// Get Occ wise guest status group
        /// </summary>
        public Boolean GetOccWiseGuestStatusGroup(Int32 vEventId, String vOccIds, Int32 vInvStatus, Int32 vGroupId, String vFilePath)
        {
            // Every step runs inside this one try block. An explicit throw after a failed ocGuest
            // lookup and an exception from a conversion, an XML call or the file write all end in
            // the catch, which records the message and returns false. True is returned only after
            // xmlDoc.Save has completed, so a caller can treat true as "the file at vFilePath was
            // written".
            try
            {
                // This is called before any lookup. The ocGuest ErrorFlag and ErrorLog values read
                // below are checked right after each individual call, so each check reflects the
                // call it follows.
                ClearErrors();
                // Get Event Email Template
                Int32 vIsEmailTemp = 0;
                // A null table means the lookup failed, and the run stops with the data layer's
                // ErrorLog as the message. An empty table is not an error; it leaves both
                // EmailTemp and EmailTempId at 0 in the output.
                DataTable dt_mailtemp = ocGuest.GetEmailTemplate(vEventId);
                if (dt_mailtemp == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }
                // This stays 0 when the event has no template rows, and 0 is what gets written to
                // EmailTempId in that case.
                Int32 vMailTempId = 0;
                if (dt_mailtemp.Rows.Count > 0)
                {
                    // The flag only records that at least one template row exists; it becomes the
                    // EmailTemp element (1 or 0) at the end of the document.
                    vIsEmailTemp = 1;
                    foreach (DataRow drET in dt_mailtemp.Rows)
                    {
                        // The loop overwrites the id on every row, so with several rows the last
                        // one wins. For example, rows with TempId 4 and then 7 give EmailTempId 7.
                        vMailTempId = Convert.ToInt32(drET["TempId"]);
                    }
                }

                // Get Occ Group Name
                String vGroupName = ocGuest.GetGroupName(vGroupId, vEventId);
                // An empty group name alone is accepted. It is treated as a failure only when
                // ocGuest.ErrorFlag is also set; otherwise the run continues and GroupName is
                // written as an empty element.
                if (vGroupName == string.Empty)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw (new Exception(ocGuest.ErrorLog));
                    }
                }

                // Event User Group wise

                DataTable dt_orderby = ocGuest.GetEventUserOrderBy(vEventId, 1, "");
                // dt_orderby supplies one row per event user, with the UserId, FirstName,
                // LastName, CreatedName and GuestGroupId columns read by all three branches below;
                // it is fetched with the fixed arguments 1 and an empty string. A null result
                // aborts the run.
                if (dt_orderby == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }

                // dt_gs is fetched with the same vOccIds string and holds the per-occasion rows.
                // Every occasion check below filters it by OccId and UserId and reads GuestStatus
                // and OccName from the matches. A missing row is what the code treats as "not
                // invited".
                DataTable dt_gs = ocGuest.GetOccwiseGuest(vEventId, vOccIds);
                if (dt_gs == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }
                // The document is built fully in memory and only written to disk at the end, so a
                // failure anywhere before Save leaves no new file behind from this call.
                XmlDocument xmlDoc = new XmlDocument();
                // The declaration is appended before the root, so the saved file starts with an
                // XML 1.0 declaration naming utf-8.
                XmlDeclaration xmlDec = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmlDec);

                // Data is the single root. Guests is appended to it first, so it comes before
                // GroupId, GroupName, EmailTemp and EmailTempId, which are added after the
                // branches finish.
                XmlElement partreqMainElement = xmlDoc.CreateElement("Data");
                xmlDoc.AppendChild(partreqMainElement);

                // Guests can stay empty when no member passes the filter. The file is still saved
                // with the group and template elements in that case.
                XmlElement GuestsElement = xmlDoc.CreateElement("Guests");
                partreqMainElement.AppendChild(GuestsElement);

                // Status filter 1 writes a member only when at least one listed occasion has a row
                // whose final GuestStatus is 0, which is the status later written under Waitings.
                // Members whose every listed occasion is status 1, status 2 or missing are left
                // out entirely.
                if (vInvStatus == 1)
                {
                    // This narrows the event's users to the requested group. If no row matches,
                    // the loop never runs and Guests stays empty. The same filter opens each of
                    // the three branches.
                    DataRow[] foundRows = dt_orderby.Select("GuestGroupId='" + vGroupId + "'");
                    if (foundRows.Length > 0)
                    {
                        foreach (DataRow drow in foundRows)
                        {
                            // vUserId is the key used with every dt_gs filter and with the parent
                            // lookup for this member.
                            Int32 vUserId = Convert.ToInt32(drow["UserId"]);
                            String cFName = Convert.ToString(drow["FirstName"]);
                            String cLName = Convert.ToString(drow["LastName"]);

                            // Occ's Wise Guest

                            String[] arrOcc = vOccIds.Split(',');
                            if (arrOcc.Length > 0)
                            {
                                // vFlag is set once any listed occasion has status 0 for this
                                // member. It is never reset inside the loop, so one waiting
                                // occasion is enough to include the member.
                                Boolean vFlag = false;
                                for (int i = 0; i <= arrOcc.Length - 1; i++)
                                {
                                    // Each piece of vOccIds is converted on its own. Surrounding
                                    // spaces such as in "10, 20" are accepted, but an empty or
                                    // non-numeric piece (for example from a trailing comma) throws
                                    // a FormatException, which the catch turns into a false
                                    // return.
                                    Int32 vOccId = Convert.ToInt32(arrOcc[i]);
                                    // The filter is built from the two integers, so the text
                                    // always has the form OccId='n' And UserId='m'. Zero matches
                                    // means this member has no row for this occasion.
                                    DataRow[] foundGS = dt_gs.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                    if (foundGS.Length > 0)
                                    {
                                        Int32 vGuestStatus = 0;
                                        foreach (DataRow drowgs in foundGS)
                                        {
                                            // If several rows match, the loop keeps overwriting
                                            // the status, so only the last matching row decides
                                            // the result.
                                            vGuestStatus = Convert.ToInt32(drowgs["GuestStatus"]);
                                        }
                                        if (vGuestStatus == 0)
                                        {
                                            vFlag = true;
                                        }
                                    }
                                }
                                // A member who fails the test gets no Guest element at all, not
                                // even an empty one.
                                if (vFlag)
                                {
                                    // The Guest element is attached before it is filled. The order
                                    // of the AppendChild calls below fixes the child order:
                                    // UserId, UserName, CreatedName, ParentId, ParentName, then
                                    // the four occasion lists.
                                    XmlElement GuestElement = xmlDoc.CreateElement("Guest");
                                    GuestsElement.AppendChild(GuestElement);

                                    XmlElement InnerUserElement = xmlDoc.CreateElement("UserId");
                                    // UserId is written from the raw row value rather than from
                                    // the converted vUserId, so the text is whatever
                                    // Convert.ToString gives for the column.
                                    InnerUserElement.InnerText = Convert.ToString(drow["UserId"]);
                                    GuestElement.AppendChild(InnerUserElement);

                                    XmlElement InnerUserNameElement = xmlDoc.CreateElement("UserName");
                                    // The two name parts are always joined with a space. A DBNull
                                    // part converts to an empty string, so a missing last name
                                    // yields the first name followed by a trailing space.
                                    InnerUserNameElement.InnerText = (Convert.ToString(drow["FirstName"]) + " " + Convert.ToString(drow["LastName"]));
                                    GuestElement.AppendChild(InnerUserNameElement);

                                    XmlElement InnerUserCreateElement = xmlDoc.CreateElement("CreatedName");
                                    // CreatedName is copied from the same dt_orderby row without
                                    // any check; a DBNull value becomes an empty element.
                                    InnerUserCreateElement.InnerText = Convert.ToString(drow["CreatedName"]);
                                    GuestElement.AppendChild(InnerUserCreateElement);

                                    // This is one extra ocGuest call for each member that is
                                    // written. A null result aborts the whole run, while an empty
                                    // table just means the member has no parent row.
                                    DataTable dtCompParentName = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtCompParentName == null)
                                    {
                                        throw (new Exception(ocGuest.ErrorLog));
                                    }
                                    // These defaults are what is written when the lookup returns
                                    // no rows: ParentId 0 and an empty ParentName.
                                    Int32 vParentId = 0;
                                    String cParentName = string.Empty;
                                    foreach (DataRow drowcpn in dtCompParentName.Rows)
                                    {
                                        // With several parent rows, the last row's id and name
                                        // overwrite the earlier ones.
                                        vParentId = Convert.ToInt32(drowcpn["UserId"]);
                                        cParentName = Convert.ToString(drowcpn["FirstName"]) + " " + Convert.ToString(drowcpn["LastName"]);
                                    }
                                    XmlElement PIdElement = xmlDoc.CreateElement("ParentId");
                                    PIdElement.InnerText = Convert.ToString(vParentId);
                                    GuestElement.AppendChild(PIdElement);

                                    XmlElement PNameElement = xmlDoc.CreateElement("ParentName");
                                    // Any parent row produces at least the joining space, so the
                                    // name is non-empty whenever a row was read. Only the no-row
                                    // case leaves ParentName as an empty element.
                                    if (cParentName != "")
                                    {
                                        PNameElement.InnerText = cParentName;
                                    }
                                    GuestElement.AppendChild(PNameElement);

                                    // All four list containers are created for every written
                                    // member, even when they end up empty. A reader of the file
                                    // can therefore rely on each Guest having Waitings,
                                    // Attendings, NonAttendings and NotInvites.
                                    XmlElement WaitingsElement = xmlDoc.CreateElement("Waitings");
                                    GuestElement.AppendChild(WaitingsElement);

                                    XmlElement AttendingsElement = xmlDoc.CreateElement("Attendings");
                                    GuestElement.AppendChild(AttendingsElement);

                                    XmlElement NonAttendingsElement = xmlDoc.CreateElement("NonAttendings");
                                    GuestElement.AppendChild(NonAttendingsElement);

                                    XmlElement NotInvitesElement = xmlDoc.CreateElement("NotInvites");
                                    GuestElement.AppendChild(NotInvitesElement);

                                    // This second pass goes over every listed occasion again, in
                                    // vOccIds order, and files each one under at most one list.
                                    // Take "10,20,30", where the member has status 1 on 10, status
                                    // 0 on 20 and no row for 30: 10 goes to Attendings, 20 to
                                    // Waitings and 30 to NotInvites.
                                    for (int j = 0; j <= arrOcc.Length - 1; j++)
                                    {
                                        Int32 vOccId = Convert.ToInt32(arrOcc[j]);
                                        DataRow[] foundGS = dt_gs.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                        // With no dt_gs row there is no OccName column to read, so
                                        // the occasion's name is fetched separately by id.
                                        if (foundGS.Length == 0)
                                        {
                                            String cOccName = ocGuest.GetOccName(vOccId);
                                            // The same rule as for the group name applies: an
                                            // empty name fails the run only when ocGuest.ErrorFlag
                                            // is set; otherwise an empty OccName element is
                                            // written.
                                            if (cOccName == string.Empty)
                                            {
                                                if (ocGuest.ErrorFlag)
                                                {
                                                    throw (new Exception(ocGuest.ErrorLog));
                                                }
                                            }
                                            // Each uninvited occasion becomes its own NotInvite
                                            // entry holding OccId and OccName. Listing an id twice
                                            // in vOccIds makes it appear twice.
                                            XmlElement NotInviteElement = xmlDoc.CreateElement("NotInvite");
                                            NotInvitesElement.AppendChild(NotInviteElement);

                                            XmlElement NOccIdElement = xmlDoc.CreateElement("OccId");
                                            NOccIdElement.InnerText = Convert.ToString(vOccId);
                                            NotInviteElement.AppendChild(NOccIdElement);

                                            XmlElement NOccNameElement = xmlDoc.CreateElement("OccName");
                                            NOccNameElement.InnerText = Convert.ToString(cOccName);
                                            NotInviteElement.AppendChild(NOccNameElement);
                                        }
                                        else
                                        {
                                            // Name and status start empty and 0, but the else path
                                            // is only reached with at least one matching row, so
                                            // the loop always replaces them.
                                            String vOccname = String.Empty;
                                            Int32 vGuStatus = 0;
                                            foreach (DataRow drAdmin in foundGS)
                                            {
                                                // As in the first pass, the last matching row
                                                // supplies both the occasion name and the status
                                                // that picks the list.
                                                vOccname = Convert.ToString(drAdmin["OccName"]);
                                                vGuStatus = Convert.ToInt32(drAdmin["GuestStatus"]);
                                            }
                                            // Status 0 files the occasion under Waitings, the same
                                            // value that qualified the member in the first pass.
                                            if (vGuStatus == 0)
                                            {
                                                XmlElement WaitingElement = xmlDoc.CreateElement("Waiting");
                                                WaitingsElement.AppendChild(WaitingElement);

                                                XmlElement OccIdElement = xmlDoc.CreateElement("OccId");
                                                OccIdElement.InnerText = Convert.ToString(vOccId);
                                                WaitingElement.AppendChild(OccIdElement);

                                                XmlElement OccNameElement = xmlDoc.CreateElement("OccName");
                                                OccNameElement.InnerText = Convert.ToString(vOccname);
                                                WaitingElement.AppendChild(OccNameElement);
                                            }
                                            else if (vGuStatus == 1)
                                            {
                                                // Status 1 files the occasion under Attendings.
                                                XmlElement AttendingElement = xmlDoc.CreateElement("Attending");
                                                AttendingsElement.AppendChild(AttendingElement);

                                                XmlElement AOccIdElement = xmlDoc.CreateElement("OccId");
                                                AOccIdElement.InnerText = Convert.ToString(vOccId);
                                                AttendingElement.AppendChild(AOccIdElement);

                                                XmlElement AOccNameElement = xmlDoc.CreateElement("OccName");
                                                AOccNameElement.InnerText = Convert.ToString(vOccname);
                                                AttendingElement.AppendChild(AOccNameElement);
                                            }
                                            else if (vGuStatus == 2)
                                            {
                                                // Status 2 files the occasion under NonAttendings.
                                                // Any other status value matches none of the three
                                                // cases, so that occasion appears in no list for
                                                // this member.
                                                XmlElement NonAttendingElement = xmlDoc.CreateElement("NonAttending");
                                                NonAttendingsElement.AppendChild(NonAttendingElement);

                                                XmlElement NAOccIdElement = xmlDoc.CreateElement("OccId");
                                                NAOccIdElement.InnerText = Convert.ToString(vOccId);
                                                NonAttendingElement.AppendChild(NAOccIdElement);

                                                XmlElement NAOccNameElement = xmlDoc.CreateElement("OccName");
                                                NAOccNameElement.InnerText = Convert.ToString(vOccname);
                                                NonAttendingElement.AppendChild(NAOccNameElement);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (vInvStatus == 2)
                {
                    // Status filter 2 writes a member only when at least one listed occasion has
                    // no dt_gs row for them, whatever the statuses of the others. The per-member
                    // output below is built exactly as in the first branch.
                    DataRow[] foundRows = dt_orderby.Select("GuestGroupId='" + vGroupId + "'");
                    if (foundRows.Length > 0)
                    {
                        foreach (DataRow drow in foundRows)
                        {
                            Int32 vUserId = Convert.ToInt32(drow["UserId"]);
                            String cFName = Convert.ToString(drow["FirstName"]);
                            String cLName = Convert.ToString(drow["LastName"]);

                            // Occ's Wise Guest

                            String[] arrOcc = vOccIds.Split(',');
                            if (arrOcc.Length > 0)
                            {
                                // vFound starts false and becomes true on the first listed
                                // occasion with no row.
                                Boolean vFound = false;
                                for (int i = 0; i <= arrOcc.Length - 1; i++)
                                {
                                    // The same per-piece conversion applies here; a bad piece in
                                    // vOccIds ends the run in the catch.
                                    Int32 vOccId = Convert.ToInt32(arrOcc[i]);
                                    DataRow[] foundGS = dt_gs.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                    if (foundGS.Length == 0)
                                    {
                                        // One missing occasion settles the test, so the loop stops
                                        // there instead of checking the rest.
                                        vFound = true;
                                        break;
                                    }
                                }
                                // Members who have rows for every listed occasion are skipped in
                                // this branch, even if some of those rows have status 0.
                                if (vFound)
                                {
                                    XmlElement GuestElement = xmlDoc.CreateElement("Guest");
                                    GuestsElement.AppendChild(GuestElement);

                                    XmlElement InnerUserElement = xmlDoc.CreateElement("UserId");
                                    InnerUserElement.InnerText = Convert.ToString(drow["UserId"]);
                                    GuestElement.AppendChild(InnerUserElement);

                                    XmlElement InnerUserNameElement = xmlDoc.CreateElement("UserName");
                                    InnerUserNameElement.InnerText = (Convert.ToString(drow["FirstName"]) + " " + Convert.ToString(drow["LastName"]));
                                    GuestElement.AppendChild(InnerUserNameElement);

                                    XmlElement InnerUserCreateElement = xmlDoc.CreateElement("CreatedName");
                                    InnerUserCreateElement.InnerText = Convert.ToString(drow["CreatedName"]);
                                    GuestElement.AppendChild(InnerUserCreateElement);

                                    // The parent lookup and its defaults work as in the first
                                    // branch: null aborts, no rows give 0 and an empty name,
                                    // several rows keep the last.
                                    DataTable dtCompParentName = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtCompParentName == null)
                                    {
                                        throw (new Exception(ocGuest.ErrorLog));
                                    }
                                    Int32 vParentId = 0;
                                    String cParentName = string.Empty;
                                    foreach (DataRow drowcpn in dtCompParentName.Rows)
                                    {
                                        vParentId = Convert.ToInt32(drowcpn["UserId"]);
                                        cParentName = Convert.ToString(drowcpn["FirstName"]) + " " + Convert.ToString(drowcpn["LastName"]);
                                    }
                                    XmlElement PIdElement = xmlDoc.CreateElement("ParentId");
                                    PIdElement.InnerText = Convert.ToString(vParentId);
                                    GuestElement.AppendChild(PIdElement);

                                    XmlElement PNameElement = xmlDoc.CreateElement("ParentName");
                                    // A read parent row always yields a name containing the space,
                                    // so this test only leaves the element empty when no row came
                                    // back.
                                    if (cParentName != "")
                                    {
                                        PNameElement.InnerText = cParentName;
                                    }
                                    GuestElement.AppendChild(PNameElement);

                                    // The four containers are again always present, so the file
                                    // has the same shape in all three branches.
                                    XmlElement WaitingsElement = xmlDoc.CreateElement("Waitings");
                                    GuestElement.AppendChild(WaitingsElement);

                                    XmlElement AttendingsElement = xmlDoc.CreateElement("Attendings");
                                    GuestElement.AppendChild(AttendingsElement);

                                    XmlElement NonAttendingsElement = xmlDoc.CreateElement("NonAttendings");
                                    GuestElement.AppendChild(NonAttendingsElement);

                                    XmlElement NotInvitesElement = xmlDoc.CreateElement("NotInvites");
                                    GuestElement.AppendChild(NotInvitesElement);

                                    // Every listed occasion is classified here, not only the
                                    // missing ones, so a member included for one uninvited
                                    // occasion still shows their waiting, attending and
                                    // non-attending occasions.
                                    for (int j = 0; j <= arrOcc.Length - 1; j++)
                                    {
                                        Int32 vOccId = Convert.ToInt32(arrOcc[j]);
                                        DataRow[] foundGS = dt_gs.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                        // This is the missing-row case that also qualified the
                                        // member, so at least one NotInvite entry is written in
                                        // this branch.
                                        if (foundGS.Length == 0)
                                        {
                                            // The name lookup happens once per uninvited occasion
                                            // per member, so the same occasion id can be looked up
                                            // many times across members.
                                            String cOccName = ocGuest.GetOccName(vOccId);
                                            if (cOccName == string.Empty)
                                            {
                                                if (ocGuest.ErrorFlag)
                                                {
                                                    throw (new Exception(ocGuest.ErrorLog));
                                                }
                                            }
                                            XmlElement NotInviteElement = xmlDoc.CreateElement("NotInvite");
                                            NotInvitesElement.AppendChild(NotInviteElement);

                                            XmlElement NOccIdElement = xmlDoc.CreateElement("OccId");
                                            NOccIdElement.InnerText = Convert.ToString(vOccId);
                                            NotInviteElement.AppendChild(NOccIdElement);

                                            XmlElement NOccNameElement = xmlDoc.CreateElement("OccName");
                                            NOccNameElement.InnerText = Convert.ToString(cOccName);
                                            NotInviteElement.AppendChild(NOccNameElement);
                                        }
                                        else
                                        {
                                            String vOccname = String.Empty;
                                            Int32 vGuStatus = 0;
                                            // The last matching row decides both name and status,
                                            // the same as in the first branch.
                                            foreach (DataRow drAdmin in foundGS)
                                            {
                                                vOccname = Convert.ToString(drAdmin["OccName"]);
                                                vGuStatus = Convert.ToInt32(drAdmin["GuestStatus"]);
                                            }
                                            // Status 0 again goes to Waitings. Status 1 and 2 go
                                            // to Attendings and NonAttendings below, and other
                                            // values are dropped.
                                            if (vGuStatus == 0)
                                            {
                                                XmlElement WaitingElement = xmlDoc.CreateElement("Waiting");
                                                WaitingsElement.AppendChild(WaitingElement);

                                                XmlElement OccIdElement = xmlDoc.CreateElement("OccId");
                                                OccIdElement.InnerText = Convert.ToString(vOccId);
                                                WaitingElement.AppendChild(OccIdElement);

                                                XmlElement OccNameElement = xmlDoc.CreateElement("OccName");
                                                OccNameElement.InnerText = Convert.ToString(vOccname);
                                                WaitingElement.AppendChild(OccNameElement);
                                            }
                                            else if (vGuStatus == 1)
                                            {
                                                // The Attending entry mirrors the Waiting one: an
                                                // OccId child followed by an OccName child.
                                                XmlElement AttendingElement = xmlDoc.CreateElement("Attending");
                                                AttendingsElement.AppendChild(AttendingElement);

                                                XmlElement AOccIdElement = xmlDoc.CreateElement("OccId");
                                                AOccIdElement.InnerText = Convert.ToString(vOccId);
                                                AttendingElement.AppendChild(AOccIdElement);

                                                XmlElement AOccNameElement = xmlDoc.CreateElement("OccName");
                                                AOccNameElement.InnerText = Convert.ToString(vOccname);
                                                AttendingElement.AppendChild(AOccNameElement);
                                            }
                                            else if (vGuStatus == 2)
                                            {
                                                // The NonAttending entry has the same two children.
                                                // A status outside 0 to 2 writes nothing for that
                                                // occasion.
                                                XmlElement NonAttendingElement = xmlDoc.CreateElement("NonAttending");
                                                NonAttendingsElement.AppendChild(NonAttendingElement);

                                                XmlElement NAOccIdElement = xmlDoc.CreateElement("OccId");
                                                NAOccIdElement.InnerText = Convert.ToString(vOccId);
                                                NonAttendingElement.AppendChild(NAOccIdElement);

                                                XmlElement NAOccNameElement = xmlDoc.CreateElement("OccName");
                                                NAOccNameElement.InnerText = Convert.ToString(vOccname);
                                                NonAttendingElement.AppendChild(NAOccNameElement);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Any other vInvStatus value, including 0 or a negative number, combines both
                    // tests. A member is written if any listed occasion has no row; failing that,
                    // if any listed occasion has status 0. Only members whose every listed
                    // occasion has a row with a status other than 0 are skipped.
                    DataRow[] foundRows = dt_orderby.Select("GuestGroupId='" + vGroupId + "'");
                    if (foundRows.Length > 0)
                    {
                        foreach (DataRow drow in foundRows)
                        {
                            Int32 vUserId = Convert.ToInt32(drow["UserId"]);
                            String cFName = Convert.ToString(drow["FirstName"]);
                            String cLName = Convert.ToString(drow["LastName"]);

                            //Occ's Wise Guest

                            String[] arrOcc = vOccIds.Split(',');
                            if (arrOcc.Length > 0)
                            {
                                // The first test is the same missing-row search as in branch 2,
                                // stopping at the first occasion without a row.
                                Boolean vFound = false;
                                for (int i = 0; i <= arrOcc.Length - 1; i++)
                                {
                                    // The same conversion rules for the vOccIds pieces hold here.
                                    Int32 vOccId = Convert.ToInt32(arrOcc[i]);
                                    DataRow[] foundGS = dt_gs.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                    if (foundGS.Length == 0)
                                    {
                                        vFound = true;
                                        break;
                                    }
                                }
                                // When a missing occasion is found, the member is written at once
                                // and the status-0 test in the else part below is not run.
                                if (vFound)
                                {
                                    XmlElement GuestElement = xmlDoc.CreateElement("Guest");
                                    GuestsElement.AppendChild(GuestElement);

                                    XmlElement InnerUserElement = xmlDoc.CreateElement("UserId");
                                    InnerUserElement.InnerText = Convert.ToString(drow["UserId"]);
                                    GuestElement.AppendChild(InnerUserElement);

                                    XmlElement InnerUserNameElement = xmlDoc.CreateElement("UserName");
                                    InnerUserNameElement.InnerText = (Convert.ToString(drow["FirstName"]) + " " + Convert.ToString(drow["LastName"]));
                                    GuestElement.AppendChild(InnerUserNameElement);

                                    XmlElement InnerUserCreateElement = xmlDoc.CreateElement("CreatedName");
                                    InnerUserCreateElement.InnerText = Convert.ToString(drow["CreatedName"]);
                                    GuestElement.AppendChild(InnerUserCreateElement);

                                    // Null aborts; no rows give ParentId 0 and an empty
                                    // ParentName; several rows keep the last.
                                    DataTable dtCompParentName = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtCompParentName == null)
                                    {
                                        throw (new Exception(ocGuest.ErrorLog));
                                    }
                                    Int32 vParentId = 0;
                                    String cParentName = string.Empty;
                                    foreach (DataRow drowcpn in dtCompParentName.Rows)
                                    {
                                        vParentId = Convert.ToInt32(drowcpn["UserId"]);
                                        cParentName = Convert.ToString(drowcpn["FirstName"]) + " " + Convert.ToString(drowcpn["LastName"]);
                                    }
                                    XmlElement PIdElement = xmlDoc.CreateElement("ParentId");
                                    PIdElement.InnerText = Convert.ToString(vParentId);
                                    GuestElement.AppendChild(PIdElement);

                                    XmlElement PNameElement = xmlDoc.CreateElement("ParentName");
                                    if (cParentName != "")
                                    {
                                        PNameElement.InnerText = cParentName;
                                    }
                                    GuestElement.AppendChild(PNameElement);

                                    // All four containers are created, as in the other branches.
                                    XmlElement WaitingsElement = xmlDoc.CreateElement("Waitings");
                                    GuestElement.AppendChild(WaitingsElement);

                                    XmlElement AttendingsElement = xmlDoc.CreateElement("Attendings");
                                    GuestElement.AppendChild(AttendingsElement);

                                    XmlElement NonAttendingsElement = xmlDoc.CreateElement("NonAttendings");
                                    GuestElement.AppendChild(NonAttendingsElement);

                                    XmlElement NotInvitesElement = xmlDoc.CreateElement("NotInvites");
                                    GuestElement.AppendChild(NotInvitesElement);

                                    // Each listed occasion is filed into one list or none, in
                                    // vOccIds order.
                                    for (int j = 0; j <= arrOcc.Length - 1; j++)
                                    {
                                        Int32 vOccId = Convert.ToInt32(arrOcc[j]);
                                        DataRow[] foundGS = dt_gs.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                        if (foundGS.Length == 0)
                                        {
                                            // The uninvited occasion's name comes from its id,
                                            // because dt_gs has no row for it.
                                            String cOccName = ocGuest.GetOccName(vOccId);
                                            if (cOccName == string.Empty)
                                            {
                                                if (ocGuest.ErrorFlag)
                                                {
                                                    throw (new Exception(ocGuest.ErrorLog));
                                                }
                                            }
                                            // At least one NotInvite entry is guaranteed on this
                                            // path, since a missing row is what brought the member
                                            // here.
                                            XmlElement NotInviteElement = xmlDoc.CreateElement("NotInvite");
                                            NotInvitesElement.AppendChild(NotInviteElement);

                                            XmlElement NOccIdElement = xmlDoc.CreateElement("OccId");
                                            NOccIdElement.InnerText = Convert.ToString(vOccId);
                                            NotInviteElement.AppendChild(NOccIdElement);

                                            XmlElement NOccNameElement = xmlDoc.CreateElement("OccName");
                                            NOccNameElement.InnerText = Convert.ToString(cOccName);
                                            NotInviteElement.AppendChild(NOccNameElement);
                                        }
                                        else
                                        {
                                            // These defaults are always replaced, because this
                                            // path needs at least one matching row.
                                            String vOccname = String.Empty;
                                            Int32 vGuStatus = 0;
                                            foreach (DataRow drAdmin in foundGS)
                                            {
                                                vOccname = Convert.ToString(drAdmin["OccName"]);
                                                vGuStatus = Convert.ToInt32(drAdmin["GuestStatus"]);
                                            }
                                            // The status mapping is the same as elsewhere: 0 to
                                            // Waitings, 1 to Attendings, 2 to NonAttendings,
                                            // others to no list.
                                            if (vGuStatus == 0)
                                            {
                                                XmlElement WaitingElement = xmlDoc.CreateElement("Waiting");
                                                WaitingsElement.AppendChild(WaitingElement);

                                                XmlElement OccIdElement = xmlDoc.CreateElement("OccId");
                                                OccIdElement.InnerText = Convert.ToString(vOccId);
                                                WaitingElement.AppendChild(OccIdElement);

                                                XmlElement OccNameElement = xmlDoc.CreateElement("OccName");
                                                OccNameElement.InnerText = Convert.ToString(vOccname);
                                                WaitingElement.AppendChild(OccNameElement);
                                            }
                                            else if (vGuStatus == 1)
                                            {
                                                XmlElement AttendingElement = xmlDoc.CreateElement("Attending");
                                                AttendingsElement.AppendChild(AttendingElement);

                                                // OccId is written from the converted integer, so
                                                // leading spaces in the vOccIds piece do not appear
                                                // in the output.
                                                XmlElement AOccIdElement = xmlDoc.CreateElement("OccId");
                                                AOccIdElement.InnerText = Convert.ToString(vOccId);
                                                AttendingElement.AppendChild(AOccIdElement);

                                                XmlElement AOccNameElement = xmlDoc.CreateElement("OccName");
                                                AOccNameElement.InnerText = Convert.ToString(vOccname);
                                                AttendingElement.AppendChild(AOccNameElement);
                                            }
                                            else if (vGuStatus == 2)
                                            {
                                                XmlElement NonAttendingElement = xmlDoc.CreateElement("NonAttending");
                                                NonAttendingsElement.AppendChild(NonAttendingElement);

                                                // The id and name written here come from the same
                                                // dt_gs match that chose the list.
                                                XmlElement NAOccIdElement = xmlDoc.CreateElement("OccId");
                                                NAOccIdElement.InnerText = Convert.ToString(vOccId);
                                                NonAttendingElement.AppendChild(NAOccIdElement);

                                                XmlElement NAOccNameElement = xmlDoc.CreateElement("OccName");
                                                NAOccNameElement.InnerText = Convert.ToString(vOccname);
                                                NonAttendingElement.AppendChild(NAOccNameElement);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // This part runs only when every listed occasion had a row for
                                    // the member. It then applies the first branch's test. For
                                    // "10,20" with statuses 1 and 0, vFlag becomes true and the
                                    // member is written; with statuses 1 and 2, the member is
                                    // skipped.
                                    Boolean vFlag = false;
                                    for (int i = 0; i <= arrOcc.Length - 1; i++)
                                    {
                                        Int32 vOccId = Convert.ToInt32(arrOcc[i]);
                                        // Every occasion is checked here with no early exit,
                                        // though one status-0 match is already enough to set
                                        // vFlag.
                                        DataRow[] foundGS = dt_gs.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                        if (foundGS.Length > 0)
                                        {
                                            Int32 vGuestStatus = 0;
                                            foreach (DataRow drowgs in foundGS)
                                            {
                                                // The last matching row's status decides, as in the
                                                // first branch.
                                                vGuestStatus = Convert.ToInt32(drowgs["GuestStatus"]);
                                            }
                                            if (vGuestStatus == 0)
                                            {
                                                vFlag = true;
                                            }
                                        }
                                    }
                                    // On this path NotInvites will stay empty, since every listed
                                    // occasion was found to have a row.
                                    if (vFlag)
                                    {
                                        // The Guest element and its children are built exactly as
                                        // on the missing-row path above, so both kinds of
                                        // qualifying member look the same in the file.
                                        XmlElement GuestElement = xmlDoc.CreateElement("Guest");
                                        GuestsElement.AppendChild(GuestElement);

                                        XmlElement InnerUserElement = xmlDoc.CreateElement("UserId");
                                        InnerUserElement.InnerText = Convert.ToString(drow["UserId"]);
                                        GuestElement.AppendChild(InnerUserElement);

                                        XmlElement InnerUserNameElement = xmlDoc.CreateElement("UserName");
                                        InnerUserNameElement.InnerText = (Convert.ToString(drow["FirstName"]) + " " + Convert.ToString(drow["LastName"]));
                                        GuestElement.AppendChild(InnerUserNameElement);

                                        XmlElement InnerUserCreateElement = xmlDoc.CreateElement("CreatedName");
                                        InnerUserCreateElement.InnerText = Convert.ToString(drow["CreatedName"]);
                                        GuestElement.AppendChild(InnerUserCreateElement);

                                        // The parent lookup follows the same rules: null aborts,
                                        // no rows give 0 and an empty name, several rows keep the
                                        // last.
                                        DataTable dtCompParentName = ocGuest.GetCompParentName(vUserId, vEventId);
                                        if (dtCompParentName == null)
                                        {
                                            throw (new Exception(ocGuest.ErrorLog));
                                        }
                                        Int32 vParentId = 0;
                                        String cParentName = string.Empty;
                                        foreach (DataRow drowcpn in dtCompParentName.Rows)
                                        {
                                            vParentId = Convert.ToInt32(drowcpn["UserId"]);
                                            cParentName = Convert.ToString(drowcpn["FirstName"]) + " " + Convert.ToString(drowcpn["LastName"]);
                                        }
                                        XmlElement PIdElement = xmlDoc.CreateElement("ParentId");
                                        PIdElement.InnerText = Convert.ToString(vParentId);
                                        GuestElement.AppendChild(PIdElement);

                                        XmlElement PNameElement = xmlDoc.CreateElement("ParentName");
                                        // A read parent row always includes the joining space, so
                                        // only the no-row case leaves this element empty.
                                        if (cParentName != "")
                                        {
                                            PNameElement.InnerText = cParentName;
                                        }
                                        GuestElement.AppendChild(PNameElement);

                                        // The four containers are present even though NotInvites
                                        // cannot receive an entry on this path.
                                        XmlElement WaitingsElement = xmlDoc.CreateElement("Waitings");
                                        GuestElement.AppendChild(WaitingsElement);

                                        XmlElement AttendingsElement = xmlDoc.CreateElement("Attendings");
                                        GuestElement.AppendChild(AttendingsElement);

                                        XmlElement NonAttendingsElement = xmlDoc.CreateElement("NonAttendings");
                                        GuestElement.AppendChild(NonAttendingsElement);

                                        XmlElement NotInvitesElement = xmlDoc.CreateElement("NotInvites");
                                        GuestElement.AppendChild(NotInvitesElement);

                                        // This classification pass still handles the missing-row
                                        // case for completeness, but on this path every occasion
                                        // has a row, so only the status lists are filled.
                                        for (int j = 0; j <= arrOcc.Length - 1; j++)
                                        {
                                            Int32 vOccId = Convert.ToInt32(arrOcc[j]);
                                            DataRow[] foundGS = dt_gs.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                            if (foundGS.Length == 0)
                                            {
                                                // The id-based name lookup is not reached on this
                                                // path, because every listed occasion already has a
                                                // row.
                                                String cOccName = ocGuest.GetOccName(vOccId);
                                                if (cOccName == string.Empty)
                                                {
                                                    if (ocGuest.ErrorFlag)
                                                    {
                                                        throw (new Exception(ocGuest.ErrorLog));
                                                    }
                                                }
                                                XmlElement NotInviteElement = xmlDoc.CreateElement("NotInvite");
                                                NotInvitesElement.AppendChild(NotInviteElement);

                                                XmlElement NOccIdElement = xmlDoc.CreateElement("OccId");
                                                NOccIdElement.InnerText = Convert.ToString(vOccId);
                                                NotInviteElement.AppendChild(NOccIdElement);

                                                XmlElement NOccNameElement = xmlDoc.CreateElement("OccName");
                                                NOccNameElement.InnerText = Convert.ToString(cOccName);
                                                NotInviteElement.AppendChild(NOccNameElement);
                                            }
                                            else
                                            {
                                                // Name and status come from the last matching row.
                                                String vOccname = String.Empty;
                                                Int32 vGuStatus = 0;
                                                foreach (DataRow drAdmin in foundGS)
                                                {
                                                    vOccname = Convert.ToString(drAdmin["OccName"]);
                                                    vGuStatus = Convert.ToInt32(drAdmin["GuestStatus"]);
                                                }
                                                // At least one occasion lands here, because a
                                                // status-0 row is what set vFlag.
                                                if (vGuStatus == 0)
                                                {
                                                    XmlElement WaitingElement = xmlDoc.CreateElement("Waiting");
                                                    WaitingsElement.AppendChild(WaitingElement);

                                                    XmlElement OccIdElement = xmlDoc.CreateElement("OccId");
                                                    OccIdElement.InnerText = Convert.ToString(vOccId);
                                                    WaitingElement.AppendChild(OccIdElement);

                                                    XmlElement OccNameElement = xmlDoc.CreateElement("OccName");
                                                    OccNameElement.InnerText = Convert.ToString(vOccname);
                                                    WaitingElement.AppendChild(OccNameElement);
                                                }
                                                else if (vGuStatus == 1)
                                                {
                                                    // Status 1 goes to Attendings.
                                                    XmlElement AttendingElement = xmlDoc.CreateElement("Attending");
                                                    AttendingsElement.AppendChild(AttendingElement);

                                                    XmlElement AOccIdElement = xmlDoc.CreateElement("OccId");
                                                    AOccIdElement.InnerText = Convert.ToString(vOccId);
                                                    AttendingElement.AppendChild(AOccIdElement);

                                                    XmlElement AOccNameElement = xmlDoc.CreateElement("OccName");
                                                    AOccNameElement.InnerText = Convert.ToString(vOccname);
                                                    AttendingElement.AppendChild(AOccNameElement);
                                                }
                                                else if (vGuStatus == 2)
                                                {
                                                    // Status 2 goes to NonAttendings; other values leave
                                                    // the occasion out of every list.
                                                    XmlElement NonAttendingElement = xmlDoc.CreateElement("NonAttending");
                                                    NonAttendingsElement.AppendChild(NonAttendingElement);

                                                    XmlElement NAOccIdElement = xmlDoc.CreateElement("OccId");
                                                    NAOccIdElement.InnerText = Convert.ToString(vOccId);
                                                    NonAttendingElement.AppendChild(NAOccIdElement);

                                                    XmlElement NAOccNameElement = xmlDoc.CreateElement("OccName");
                                                    NAOccNameElement.InnerText = Convert.ToString(vOccname);
                                                    NonAttendingElement.AppendChild(NAOccNameElement);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Save Xml Data

                XmlElement GIdElement = xmlDoc.CreateElement("GroupId");
                // The requested group id is written even when no member was found, so the file
                // always names the group it was built for.
                GIdElement.InnerText = Convert.ToString(vGroupId);
                partreqMainElement.AppendChild(GIdElement);

                XmlElement GNameElement = xmlDoc.CreateElement("GroupName");
                // The name is whatever GetGroupName returned, possibly empty.
                GNameElement.InnerText = vGroupName;
                partreqMainElement.AppendChild(GNameElement);

                // Event Mail Template Exits
                XmlElement InnerIsEmailTempElement = xmlDoc.CreateElement("EmailTemp");
                // This is 1 when the template lookup returned any row and 0 otherwise.
                InnerIsEmailTempElement.InnerText = Convert.ToString(vIsEmailTemp);
                partreqMainElement.AppendChild(InnerIsEmailTempElement);

                XmlElement InnerMailTempIdElement = xmlDoc.CreateElement("EmailTempId");
                // This is the last row's TempId, or 0 when there was no template.
                InnerMailTempIdElement.InnerText = Convert.ToString(vMailTempId);
                partreqMainElement.AppendChild(InnerMailTempIdElement);
                // End

                xmlDoc.Save(vFilePath);
                // True means the file at vFilePath now holds this call's output.
                return true;
            }
            catch (Exception Ex)
            {
                // The failure is recorded on this object instead of being rethrown, so callers
                // must check the return value and read the error log themselves.
                cErrorFlag = true;
                // The method name is prepended so the logged message shows where the failure
                // happened; the message itself is the thrown exception's text, which for lookup
                // failures is ocGuest.ErrorLog.
                cErrorLog = "GetOccWiseGuestStatusGroup :" + Ex.Message;
                return false;
            }
        }

        #endregion
    }
}
