/*
 * Builds an XML report of event guests, grouped by guest group, and writes it to a file. For each
 * selected occasion it shows whether the guest is waiting, attending, not attending or not
 * invited. It first loads the email template rows, the event's users and the user-to-occasion rows
 * through ocGuest. It then walks the distinct groups, the users of each group sorted by first
 * name, and the comma-separated occasion ids. Which users get a Guest element depends on
 * vInvStatus and vReminderFlag, but every emitted Guest gets the same kind of per-occasion
 * breakdown. The document is saved only after it is fully built; any exception is recorded in
 * cErrorFlag and cErrorLog and reported by returning false.
 */
using System;
using System.Data;
using System.Web;
using System.Xml;

namespace Guest
{
    public partial class GuestXMLWeb
    {
        /// <summary>
        /// Returns true after writing the XML to vFilePath, or false on any exception. vOccIds is a
        /// comma-separated list of integer occasion ids such as "3,7". vInvStatus chooses the guest
        /// filter: 1 keeps guests with a qualifying status on at least one listed occasion; 2 keeps
        /// guests who have no row for at least one listed occasion; any other value keeps guests
        /// who either have a missing occasion or are waiting on one. vReminderFlag equal to 1
        /// forces the first filter and changes which status qualifies.
        /// </summary>
        public Boolean GetOccWiseGuestStatusGroupSearch(int vEventId, string vOccIds, int vInvStatus, string vSearchStr, string vFilePath, int vReminderFlag = 0)
        {
            // The whole body sits in one try, so a null table, a bad occasion id, a failed lookup
            // or a file write error all end in the same false result instead of escaping to the
            // caller.
            try
            {
                // Called before any data is read; on failure the catch block at the end sets
                // cErrorFlag and cErrorLog for this call.
                ClearErrors();
                // Only the exact value 1 counts here. With it, the first branch is always taken
                // whatever status was passed, and inside that branch status 1 qualifies instead of
                // 0. Any other flag value, including 2, leaves vInvStatus as given.
                if (vReminderFlag == 1)
                {
                    vInvStatus = 1;
                }
                // Becomes 1 when the event has at least one email template row and stays 0
                // otherwise; it is written to the EmailTemp element after the guest list.
                int vEmailTemp = 0;
                // Read before any guest data, so a failing lookup stops the method before anything
                // is built. A null table is treated as failure and its ErrorLog text becomes the
                // exception message; an empty table is not an error.
                DataTable dtEmailTemp = ocGuest.GetEmailTemplate(vEventId);
                if (dtEmailTemp == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // Holds the TempId of the last row the loop visits, so with several template rows
                // only the final one is reported.
                int vEmailTempId = 0;
                // With no template rows the loop is skipped and both template values stay 0.
                if (dtEmailTemp.Rows.Count > 0)
                {
                    vEmailTemp = 1;
                    foreach (DataRow dr in dtEmailTemp.Rows)
                    {
                        // Convert.ToInt32 throws on a DBNull TempId, which ends the method through
                        // the catch block.
                        vEmailTempId = Convert.ToInt32(dr["TempId"]);
                    }
                }
                // Every user the report can mention comes from this table. vSearchStr is passed
                // through unchanged and is not used anywhere else in this method.
                DataTable dtEventUser = ocGuest.GetEventUserOrderBy(vEventId, 1, vSearchStr);
                if (dtEventUser == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // Fetched with the same vOccIds string. Each row pairs a user with an occasion and
                // carries at least OccId, UserId, OccName and GuestStatus, as read below. When a
                // user has no row for an occasion, that occasion is reported as not invited.
                DataTable dtOccGuest = ocGuest.GetOccwiseGuest(vEventId, vOccIds);
                if (dtOccGuest == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // ToTable with distinct set to true keeps one row per GuestGroupId value, so each
                // group is visited once even though many users share it. Groups follow the order
                // in which their first member appears in the user table, because the default view
                // adds no sort of its own.
                DataTable dtGuestGroupId = dtEventUser.DefaultView.ToTable(true, "GuestGroupId");

                // The document is built entirely in memory and written only at the end, so a
                // failure before Save writes nothing from this call.
                XmlDocument xDoc = new XmlDocument();
                // With the encoding declared as utf-8, XmlDocument.Save writes the file in UTF-8.
                XmlDeclaration xDeclaration = xDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xDoc.AppendChild(xDeclaration);

                // Root element. It holds Guests first and then EmailTemp and EmailTempId, which
                // are appended after the branches finish.
                XmlElement eleData = xDoc.CreateElement("Data");
                xDoc.AppendChild(eleData);

                // Receives one Guest child per user who passes the chosen filter; it stays empty
                // if no user qualifies.
                XmlElement eleGuests = xDoc.CreateElement("Guests");
                eleData.AppendChild(eleGuests);

                // The three branches share the same outer walk over groups and users and the same
                // per-occasion breakdown. They differ in the test that decides whether a user gets
                // a Guest element and in the order and set of that element's children.
                if (vInvStatus == 1)
                {
                    // Branch for vInvStatus 1, or any call with vReminderFlag 1. A user is listed
                    // when at least one listed occasion has a row whose status matches the target:
                    // 0 normally, or 1 in reminder mode. Users with no row for any listed occasion
                    // are never listed here.
                    foreach (DataRow drGroupId in dtGuestGroupId.Rows)
                    {
                        int vGroupId = Convert.ToInt32(drGroupId["GuestGroupId"]);
                        // An empty name alone is accepted and written as an empty GroupName; it
                        // counts as a failure only when ocGuest also reports ErrorFlag. The lookup
                        // runs once per group before its users are tested, so it happens even when
                        // no user in the group qualifies.
                        string vGroupName = ocGuest.GetGroupName(vGroupId, vEventId);
                        if (vGroupName == string.Empty)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        // Picks this group's users sorted by first name, which sets the order of
                        // Guest elements within a group. The group id is placed in the filter
                        // expression as a quoted literal and compared against the column.
                        DataRow[] drEventUser = dtEventUser.Select("GuestGroupId='" + vGroupId + "'", "FirstName ASC");
                        if (drEventUser.Length != 0)
                        {
                            foreach (DataRow drUser in drEventUser)
                            {
                                // Convert.ToInt32 throws on a DBNull UserId, which ends the whole
                                // method through the catch block.
                                int vUserId = Convert.ToInt32(drUser["UserId"]);
                                // Split again for each user. "3,7" yields "3" and "7". A trailing
                                // comma, as in "3,7,", yields an empty last piece that makes the
                                // parse below throw. Repeated ids such as "3,3" are handled twice,
                                // both in the test and in the breakdown.
                                string[] strParse = vOccIds.Split(',');
                                if (strParse.Length != 0)
                                {
                                    // Set by any listed occasion whose status matches. Once true
                                    // it stays true, and the loop still runs through the remaining
                                    // occasions.
                                    Boolean vCheck = false;
                                    for (int i = 0; i <= strParse.Length - 1; ++i)
                                    {
                                        // Spaces around an id, as in "3, 7", are accepted by the
                                        // parse; letters or an empty piece throw a format
                                        // exception and the method returns false.
                                        int vOccId = Convert.ToInt32(strParse[i]);
                                        // Finds this user's rows for one occasion; an empty result
                                        // means the user has no row for it.
                                        DataRow[] drOccGuest = dtOccGuest.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                        if (drOccGuest.Length != 0)
                                        {
                                            int vGuestStatus = 0;
                                            // If several rows match, the status of the last one is
                                            // the one tested.
                                            foreach (DataRow drSub in drOccGuest)
                                            {
                                                vGuestStatus = Convert.ToInt32(drSub["GuestStatus"]);
                                            }
                                            // Reminder mode: for "3,7" with status 0 on 3 and
                                            // status 1 on 7, occasion 7 sets vCheck and the user
                                            // is listed. Without reminder mode the same user is
                                            // listed because of occasion 3.
                                            if (vReminderFlag == 1)
                                            {
                                                if (vGuestStatus == 1)
                                                {
                                                    vCheck = true;
                                                }
                                            }
                                            else
                                            {
                                                // Normal mode in this branch: only status 0
                                                // qualifies, so a user whose rows are all 1 or 2 is
                                                // left out.
                                                if (vGuestStatus == 0)
                                                {
                                                    vCheck = true;
                                                }
                                            }
                                        }
                                    }
                                    // Only users who passed the test get a Guest element; everyone
                                    // else in the group is skipped without further lookups.
                                    if (vCheck)
                                    {
                                        // In this branch the children come in the order UserId,
                                        // UserName, GroupId, GroupName, CreatedName, ParentId,
                                        // ParentName, then the four status containers.
                                        XmlElement eleGuest = xDoc.CreateElement("Guest");
                                        eleGuests.AppendChild(eleGuest);

                                        XmlElement eleUserId = xDoc.CreateElement("UserId");
                                        eleUserId.InnerText = Convert.ToString(drUser["UserId"]);
                                        eleGuest.AppendChild(eleUserId);

                                        XmlElement eleUserName = xDoc.CreateElement("UserName");
                                        // First and last names are joined with one space.
                                        // Convert.ToString turns a DBNull part into an empty
                                        // string, so a missing last name leaves a trailing space.
                                        eleUserName.InnerText = Convert.ToString(drUser["FirstName"]) + " " + Convert.ToString(drUser["LastName"]);
                                        eleGuest.AppendChild(eleUserName);

                                        // GroupId comes from the distinct group row, not the user
                                        // row; it equals the user's GuestGroupId because of the
                                        // group filter above.
                                        XmlElement eleGroupId = xDoc.CreateElement("GroupId");
                                        eleGroupId.InnerText = Convert.ToString(vGroupId);
                                        eleGuest.AppendChild(eleGroupId);

                                        XmlElement eleGroupName = xDoc.CreateElement("GroupName");
                                        eleGroupName.InnerText = Convert.ToString(vGroupName);
                                        eleGuest.AppendChild(eleGroupName);

                                        // CreatedName is copied from the user row as is.
                                        XmlElement eleSrcMemberName = xDoc.CreateElement("CreatedName");
                                        eleSrcMemberName.InnerText = Convert.ToString(drUser["CreatedName"]);
                                        eleGuest.AppendChild(eleSrcMemberName);

                                        // Looked up once per listed guest. A null table is treated
                                        // as failure, while an empty table yields ParentId 0 and
                                        // an empty ParentName.
                                        DataTable dtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                        if (dtParent == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        // These defaults are used when the table has no rows. If
                                        // it has several, the last row's id and name are kept.
                                        int vParentId = 0;
                                        string vParentName = string.Empty;
                                        foreach (DataRow dr in dtParent.Rows)
                                        {
                                            vParentId = Convert.ToInt32(dr["UserId"]);
                                            vParentName = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                                        }

                                        XmlElement eleParentId = xDoc.CreateElement("ParentId");
                                        eleParentId.InnerText = Convert.ToString(vParentId);
                                        eleGuest.AppendChild(eleParentId);

                                        // Left without text when no parent name was found, so the
                                        // element is still present but empty.
                                        XmlElement eleParentName = xDoc.CreateElement("ParentName");
                                        if (vParentName != "")
                                        {
                                            eleParentName.InnerText = vParentName;
                                        }
                                        eleGuest.AppendChild(eleParentName);

                                        // All four containers are added even when they end up
                                        // empty, so every listed Guest carries the same four
                                        // status elements.
                                        XmlElement eleWaitings = xDoc.CreateElement("Waitings");
                                        eleGuest.AppendChild(eleWaitings);

                                        XmlElement eleAttendings = xDoc.CreateElement("Attendings");
                                        eleGuest.AppendChild(eleAttendings);

                                        XmlElement eleNonAttendings = xDoc.CreateElement("NonAttendings");
                                        eleGuest.AppendChild(eleNonAttendings);

                                        XmlElement eleNotInvites = xDoc.CreateElement("NotInvites");
                                        eleGuest.AppendChild(eleNotInvites);

                                        // Second pass over the same occasions, in list order,
                                        // placing each occasion in one of the containers or in
                                        // none. For example, with "3,7", a status 0 row on 3 and
                                        // no row on 7 give one Waiting entry for 3 and one
                                        // NotInvite entry for 7.
                                        for (int j = 0; j <= strParse.Length - 1; ++j)
                                        {
                                            int vOccId = Convert.ToInt32(strParse[j]);
                                            DataRow[] drOccGuest = dtOccGuest.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                            // With no row for this user, the occasion is reported
                                            // as not invited. Its name needs a separate lookup,
                                            // because there is no row to read it from.
                                            if (drOccGuest.Length == 0)
                                            {
                                                // Same error rule as for the group name: an empty
                                                // name is written as is unless ocGuest reports
                                                // ErrorFlag.
                                                string vOccName = ocGuest.GetOccName(vOccId);
                                                if (vOccName == string.Empty)
                                                {
                                                    if (ocGuest.ErrorFlag)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);
                                                    }
                                                }
                                                // NotInvite entries hold only OccId and OccName.
                                                XmlElement eleNotInvite = xDoc.CreateElement("NotInvite");
                                                eleNotInvites.AppendChild(eleNotInvite);

                                                XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                eleOccId.InnerText = Convert.ToString(vOccId);
                                                eleNotInvite.AppendChild(eleOccId);

                                                XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                eleOccName.InnerText = Convert.ToString(vOccName);
                                                eleNotInvite.AppendChild(eleOccName);
                                            }
                                            else
                                            {
                                                // Name and status come from the last matching row
                                                // when there are several.
                                                string vOccName = string.Empty;
                                                int vGuestStatus = 0;
                                                foreach (DataRow drSub in drOccGuest)
                                                {
                                                    vOccName = Convert.ToString(drSub["OccName"]);
                                                    vGuestStatus = Convert.ToInt32(drSub["GuestStatus"]);
                                                }
                                                // Only statuses 0, 1 and 2 are placed; any other
                                                // value leaves the occasion out of all four
                                                // containers for this guest.
                                                if (vGuestStatus == 0)
                                                {
                                                    XmlElement eleWaiting = xDoc.CreateElement("Waiting");
                                                    eleWaitings.AppendChild(eleWaiting);

                                                    XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                    eleOccId.InnerText = Convert.ToString(vOccId);
                                                    eleWaiting.AppendChild(eleOccId);

                                                    XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                    eleOccName.InnerText = Convert.ToString(vOccName);
                                                    eleWaiting.AppendChild(eleOccName);
                                                }
                                                else if (vGuestStatus == 1)
                                                {
                                                    // Status 1 entries go under Attendings with the same
                                                    // OccId and OccName pair used by the other
                                                    // containers.
                                                    XmlElement eleAttending = xDoc.CreateElement("Attending");
                                                    eleAttendings.AppendChild(eleAttending);

                                                    XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                    eleOccId.InnerText = Convert.ToString(vOccId);
                                                    eleAttending.AppendChild(eleOccId);

                                                    XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                    eleOccName.InnerText = Convert.ToString(vOccName);
                                                    eleAttending.AppendChild(eleOccName);
                                                }
                                                else if (vGuestStatus == 2)
                                                {
                                                    // Status 2 entries go under NonAttendings.
                                                    XmlElement eleNonAttending = xDoc.CreateElement("NonAttending");
                                                    eleNonAttendings.AppendChild(eleNonAttending);

                                                    XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                    eleOccId.InnerText = Convert.ToString(vOccId);
                                                    eleNonAttending.AppendChild(eleOccId);

                                                    XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                    eleOccName.InnerText = Convert.ToString(vOccName);
                                                    eleNonAttending.AppendChild(eleOccName);
                                                }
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
                    // Branch for vInvStatus 2: a user is listed as soon as one listed occasion has
                    // no row for them, whatever the statuses on the others. With "3,7" and rows
                    // for both occasions, the user is left out even if both are still waiting.
                    foreach (DataRow drGroupId in dtGuestGroupId.Rows)
                    {
                        int vGroupId = Convert.ToInt32(drGroupId["GuestGroupId"]);
                        // Same rule as in the first branch: an empty group name is an error only
                        // when ErrorFlag is set.
                        string vGroupName = ocGuest.GetGroupName(vGroupId, vEventId);
                        if (vGroupName == string.Empty)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        // Same per-group selection as in the first branch, so the users in a group
                        // keep first-name order.
                        DataRow[] drEventUser = dtEventUser.Select("GuestGroupId='" + vGroupId + "'", "FirstName ASC");
                        if (drEventUser.Length != 0)
                        {
                            foreach (DataRow drUser in drEventUser)
                            {
                                int vUserId = Convert.ToInt32(drUser["UserId"]);
                                // The id list is parsed again per user here too, so a bad id fails
                                // the method at the first user reached.
                                string[] strParse = vOccIds.Split(',');
                                if (strParse.Length != 0)
                                {
                                    // Starts false and only a missing occasion sets it; existing
                                    // rows and their statuses never affect it in this branch.
                                    Boolean vCheck = false;
                                    for (int i = 0; i <= strParse.Length - 1; ++i)
                                    {
                                        int vOccId = Convert.ToInt32(strParse[i]);
                                        DataRow[] drOccGuest = dtOccGuest.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'" );
                                        // Detects the first listed occasion that has no row for
                                        // this user.
                                        if (drOccGuest.Length == 0)
                                        {
                                            vCheck = true;
                                            // One missing occasion is enough, so the rest of the
                                            // list is not tested here; the breakdown below still
                                            // visits every occasion.
                                            break;
                                        }
                                    }
                                    // Users with a row for every listed occasion are skipped
                                    // without a parent lookup.
                                    if (vCheck)
                                    {
                                        // In this branch the children start with GroupId and
                                        // GroupName, then UserId, UserName and CreatedName, so
                                        // their order differs from the first branch.
                                        XmlElement eleGuest = xDoc.CreateElement("Guest");
                                        eleGuests.AppendChild(eleGuest);

                                        XmlElement eleGroupId = xDoc.CreateElement("GroupId");
                                        eleGuest.AppendChild(eleGroupId);

                                        XmlElement eleGroupName = xDoc.CreateElement("GroupName");
                                        eleGuest.AppendChild(eleGroupName);

                                        // The text is set after both elements are attached; the
                                        // saved output is the same as setting it first.
                                        eleGroupId.InnerText = Convert.ToString(vGroupId);
                                        eleGroupName.InnerText = Convert.ToString(vGroupName);

                                        XmlElement eleUserId = xDoc.CreateElement("UserId");
                                        eleUserId.InnerText = Convert.ToString(drUser["UserId"]);
                                        eleGuest.AppendChild(eleUserId);

                                        XmlElement eleUserName = xDoc.CreateElement("UserName");
                                        eleUserName.InnerText = Convert.ToString(drUser["FirstName"]) + " " + Convert.ToString(drUser["LastName"]);
                                        eleGuest.AppendChild(eleUserName);

                                        XmlElement eleSrcMemberName = xDoc.CreateElement("CreatedName");
                                        eleSrcMemberName.InnerText = Convert.ToString(drUser["CreatedName"]);
                                        eleGuest.AppendChild(eleSrcMemberName);

                                        // Parent lookup once per listed guest, with the same
                                        // handling of a null or empty table as in the first
                                        // branch.
                                        DataTable dtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                        if (dtParent == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        int vParentId = 0;
                                        string vParentName = string.Empty;
                                        foreach (DataRow dr in dtParent.Rows)
                                        {
                                            vParentId = Convert.ToInt32(dr["UserId"]);
                                            vParentName = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                                        }

                                        XmlElement eleParentId = xDoc.CreateElement("ParentId");
                                        eleParentId.InnerText = Convert.ToString(vParentId);
                                        eleGuest.AppendChild(eleParentId);

                                        // Same empty-element rule for ParentName as in the first
                                        // branch.
                                        XmlElement eleParentName = xDoc.CreateElement("ParentName");
                                        if (vParentName != "")
                                        {
                                            eleParentName.InnerText = vParentName;
                                        }
                                        eleGuest.AppendChild(eleParentName);
                                        
                                        // The containers are always present. This branch lists
                                        // only users missing from some occasion, so NotInvites
                                        // here always receives at least one entry.
                                        XmlElement eleWaitings = xDoc.CreateElement("Waitings");
                                        eleGuest.AppendChild(eleWaitings);

                                        XmlElement eleAttendings = xDoc.CreateElement("Attendings");
                                        eleGuest.AppendChild(eleAttendings);

                                        XmlElement eleNonAttendings = xDoc.CreateElement("NonAttendings");
                                        eleGuest.AppendChild(eleNonAttendings);

                                        XmlElement eleNotInvites = xDoc.CreateElement("NotInvites");
                                        eleGuest.AppendChild(eleNotInvites);

                                        // Same per-occasion breakdown as in the first branch:
                                        // missing rows become NotInvite, and statuses 0, 1 and 2
                                        // become Waiting, Attending and NonAttending.
                                        for (int j = 0; j <= strParse.Length - 1; ++j)
                                        {
                                            int vOccId = Convert.ToInt32(strParse[j]);
                                            DataRow[] drOccGuest = dtOccGuest.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                            if (drOccGuest.Length == 0)
                                            {
                                                // Name lookup for an occasion with no row; it raises
                                                // a failure only when ErrorFlag is set.
                                                string vOccName = ocGuest.GetOccName(vOccId);
                                                if (vOccName == string.Empty)
                                                {
                                                    if (ocGuest.ErrorFlag)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);
                                                    }
                                                }
                                                XmlElement eleNotInvite = xDoc.CreateElement("NotInvite");
                                                eleNotInvites.AppendChild(eleNotInvite);

                                                XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                eleOccId.InnerText = Convert.ToString(vOccId);
                                                eleNotInvite.AppendChild(eleOccId);

                                                XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                eleOccName.InnerText = Convert.ToString(vOccName);
                                                eleNotInvite.AppendChild(eleOccName);
                                            }
                                            else
                                            {
                                                // The last matching row supplies both name and
                                                // status.
                                                string vOccName = string.Empty;
                                                int vGuestStatus = 0;
                                                foreach (DataRow drSub in drOccGuest)
                                                {
                                                    vOccName = Convert.ToString(drSub["OccName"]);
                                                    vGuestStatus = Convert.ToInt32(drSub["GuestStatus"]);
                                                }
                                                // Statuses outside 0 to 2 add nothing for this
                                                // occasion.
                                                if (vGuestStatus == 0)
                                                {
                                                    XmlElement eleWaiting = xDoc.CreateElement("Waiting");
                                                    eleWaitings.AppendChild(eleWaiting);

                                                    XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                    eleOccId.InnerText = Convert.ToString(vOccId);
                                                    eleWaiting.AppendChild(eleOccId);

                                                    XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                    eleOccName.InnerText = Convert.ToString(vOccName);
                                                    eleWaiting.AppendChild(eleOccName);
                                                }
                                                else if (vGuestStatus == 1)
                                                {
                                                    XmlElement eleAttending = xDoc.CreateElement("Attending");
                                                    eleAttendings.AppendChild(eleAttending);

                                                    XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                    eleOccId.InnerText = Convert.ToString(vOccId);
                                                    eleAttending.AppendChild(eleOccId);

                                                    XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                    eleOccName.InnerText = Convert.ToString(vOccName);
                                                    eleAttending.AppendChild(eleOccName);
                                                }
                                                else if (vGuestStatus == 2)
                                                {
                                                    XmlElement eleNonAttending = xDoc.CreateElement("NonAttending");
                                                    eleNonAttendings.AppendChild(eleNonAttending);

                                                    XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                    eleOccId.InnerText = Convert.ToString(vOccId);
                                                    eleNonAttending.AppendChild(eleOccId);

                                                    XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                    eleOccName.InnerText = Convert.ToString(vOccName);
                                                    eleNonAttending.AppendChild(eleOccName);
                                                }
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
                    // Branch for every other vInvStatus value, such as 0 or 3. A user is listed if
                    // any listed occasion has no row for them, or, failing that, if any listed
                    // occasion has status 0. With "3,7", rows on both with statuses 1 and 2 leave
                    // the user out, while statuses 0 and 2 bring them in through the second test.
                    foreach (DataRow drGroupId in dtGuestGroupId.Rows)
                    {
                        int vGroupId = Convert.ToInt32(drGroupId["GuestGroupId"]);
                        string vGroupName = ocGuest.GetGroupName(vGroupId, vEventId);
                        if (vGroupName == string.Empty)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        // Group users are again sorted by first name; the group name was looked up
                        // above under the ErrorFlag rule.
                        DataRow[] drEventUser = dtEventUser.Select("GuestGroupId='" + vGroupId + "'", "FirstName ASC");
                        if (drEventUser.Length != 0)
                        {
                            foreach (DataRow drUser in drEventUser)
                            {
                                int vUserId = Convert.ToInt32(drUser["UserId"]);
                                string[] strParse = vOccIds.Split(',');
                                if (strParse.Length != 0)
                                {
                                    // First test, the same as in the second branch; it stops at
                                    // the first occasion without a row.
                                    Boolean vCheck = false;
                                    for (int i = 0; i <= strParse.Length - 1; ++i)
                                    {
                                        int vOccId = Convert.ToInt32(strParse[i]);
                                        DataRow[] drOccGuest = dtOccGuest.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                        // An empty result means no row for this user and occasion,
                                        // which alone qualifies the user.
                                        if (drOccGuest.Length == 0)
                                        {
                                            vCheck = true;
                                            break;
                                        }
                                    }
                                    // Users who pass the first test get the full Guest element,
                                    // with GroupId and GroupName first, as in the second branch.
                                    if (vCheck)
                                    {
                                        XmlElement eleGuest = xDoc.CreateElement("Guest");
                                        eleGuests.AppendChild(eleGuest);

                                        XmlElement eleGroupId = xDoc.CreateElement("GroupId");
                                        eleGroupId.InnerText = Convert.ToString(vGroupId);
                                        eleGuest.AppendChild(eleGroupId);

                                        XmlElement eleGroupName = xDoc.CreateElement("GroupName");
                                        eleGroupName.InnerText = Convert.ToString(vGroupName);
                                        eleGuest.AppendChild(eleGroupName);
                                        
                                        XmlElement eleUserId = xDoc.CreateElement("UserId");
                                        eleUserId.InnerText = Convert.ToString(drUser["UserId"]);
                                        eleGuest.AppendChild(eleUserId);

                                        XmlElement eleUserName = xDoc.CreateElement("UserName");
                                        eleUserName.InnerText = Convert.ToString(drUser["FirstName"]) + " " + Convert.ToString(drUser["LastName"]);
                                        eleGuest.AppendChild(eleUserName);

                                        XmlElement eleSrcMemberName = xDoc.CreateElement("CreatedName");
                                        eleSrcMemberName.InnerText = Convert.ToString(drUser["CreatedName"]);
                                        eleGuest.AppendChild(eleSrcMemberName);

                                        // Same parent lookup: a null table fails the method, and
                                        // no rows give ParentId 0.
                                        DataTable dtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                        if (dtParent == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        int vParentId = 0;
                                        string vParentName = string.Empty;
                                        foreach (DataRow dr in dtParent.Rows)
                                        {
                                            vParentId = Convert.ToInt32(dr["UserId"]);
                                            vParentName = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                                        }

                                        XmlElement eleParentId = xDoc.CreateElement("ParentId");
                                        eleParentId.InnerText = Convert.ToString(vParentId);
                                        eleGuest.AppendChild(eleParentId);

                                        XmlElement eleParentName = xDoc.CreateElement("ParentName");
                                        if (vParentName != "")
                                        {
                                            eleParentName.InnerText = vParentName;
                                        }
                                        eleGuest.AppendChild(eleParentName);

                                        XmlElement eleWaitings = xDoc.CreateElement("Waitings");
                                        eleGuest.AppendChild(eleWaitings);

                                        XmlElement eleAttendings = xDoc.CreateElement("Attendings");
                                        eleGuest.AppendChild(eleAttendings);

                                        XmlElement eleNonAttendings = xDoc.CreateElement("NonAttendings");
                                        eleGuest.AppendChild(eleNonAttendings);

                                        XmlElement eleNotInvites = xDoc.CreateElement("NotInvites");
                                        eleGuest.AppendChild(eleNotInvites);

                                        // Full breakdown for users missing from at least one
                                        // occasion, so NotInvites is never empty for these guests.
                                        for (int j = 0; j <= strParse.Length - 1; ++j)
                                        {
                                            int vOccId = Convert.ToInt32(strParse[j]);
                                            DataRow[] drOccGuest = dtOccGuest.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                            if (drOccGuest.Length == 0)
                                            {
                                                string vOccName = ocGuest.GetOccName(vOccId);
                                                if (vOccName == string.Empty)
                                                {
                                                    if (ocGuest.ErrorFlag)
                                                    {
                                                        throw new Exception(ocGuest.ErrorLog);
                                                    }
                                                }
                                                XmlElement eleNotInvite = xDoc.CreateElement("NotInvite");
                                                eleNotInvites.AppendChild(eleNotInvite);

                                                XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                eleOccId.InnerText = Convert.ToString(vOccId);
                                                eleNotInvite.AppendChild(eleOccId);

                                                XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                eleOccName.InnerText = Convert.ToString(vOccName);
                                                eleNotInvite.AppendChild(eleOccName);
                                            }
                                            else
                                            {
                                                string vOccName = string.Empty;
                                                int vGuestStatus = 0;
                                                foreach (DataRow drSub in drOccGuest)
                                                {
                                                    vOccName = Convert.ToString(drSub["OccName"]);
                                                    vGuestStatus = Convert.ToInt32(drSub["GuestStatus"]);
                                                }
                                                // Status 0 goes to Waitings, 1 to Attendings and 2
                                                // to NonAttendings; other values are dropped.
                                                if (vGuestStatus == 0)
                                                {
                                                    XmlElement eleWaiting = xDoc.CreateElement("Waiting");
                                                    eleWaitings.AppendChild(eleWaiting);

                                                    XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                    eleOccId.InnerText = Convert.ToString(vOccId);
                                                    eleWaiting.AppendChild(eleOccId);

                                                    XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                    eleOccName.InnerText = Convert.ToString(vOccName);
                                                    eleWaiting.AppendChild(eleOccName);
                                                }
                                                else if (vGuestStatus == 1)
                                                {
                                                    XmlElement eleAttending = xDoc.CreateElement("Attending");
                                                    eleAttendings.AppendChild(eleAttending);

                                                    XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                    eleOccId.InnerText = Convert.ToString(vOccId);
                                                    eleAttending.AppendChild(eleOccId);

                                                    XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                    eleOccName.InnerText = Convert.ToString(vOccName);
                                                    eleAttending.AppendChild(eleOccName);
                                                }
                                                else if (vGuestStatus == 2)
                                                {
                                                    XmlElement eleNonAttending = xDoc.CreateElement("NonAttending");
                                                    eleNonAttendings.AppendChild(eleNonAttending);

                                                    XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                    eleOccId.InnerText = Convert.ToString(vOccId);
                                                    eleNonAttending.AppendChild(eleOccId);

                                                    XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                    eleOccName.InnerText = Convert.ToString(vOccName);
                                                    eleNonAttending.AppendChild(eleOccName);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Second test, reached only when the user has a row for
                                        // every listed occasion: any row with status 0 qualifies
                                        // them.
                                        Boolean vCheckFlag = false;
                                        // Unlike the first test, this loop has no early exit, so
                                        // every listed occasion is checked even after a match.
                                        for (int k = 0; k <= strParse.Length - 1; ++k)
                                        {
                                            int vOccId = Convert.ToInt32(strParse[k]);
                                            // Each lookup here finds at least one row, because the
                                            // first test found no missing occasion for this user.
                                            DataRow[] drOccGuest = dtOccGuest.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                            if (drOccGuest.Length != 0)
                                            {
                                                int vGuestStatus = 0;
                                                // With several rows, the last row's status is the
                                                // one tested.
                                                foreach (DataRow drSub in drOccGuest)
                                                {
                                                    vGuestStatus = Convert.ToInt32(drSub["GuestStatus"]);
                                                }
                                                if (vGuestStatus == 0)
                                                {
                                                    vCheckFlag = true;
                                                }
                                            }
                                        }
                                        // Users who have rows everywhere and no status 0 are left
                                        // out of the report.
                                        if (vCheckFlag)
                                        {
                                            // Guest elements added here have no GroupId or
                                            // GroupName children and start with UserId, so readers
                                            // of the file cannot rely on those two elements being
                                            // present in every Guest.
                                            XmlElement eleGuest = xDoc.CreateElement("Guest");
                                            eleGuests.AppendChild(eleGuest);

                                            XmlElement eleUserId = xDoc.CreateElement("UserId");
                                            eleUserId.InnerText = Convert.ToString(drUser["UserId"]);
                                            eleGuest.AppendChild(eleUserId);

                                            XmlElement eleUserName = xDoc.CreateElement("UserName");
                                            eleUserName.InnerText = Convert.ToString(drUser["FirstName"]) + " " + Convert.ToString(drUser["LastName"]);
                                            eleGuest.AppendChild(eleUserName);

                                            XmlElement eleSrcMemberName = xDoc.CreateElement("CreatedName");
                                            eleSrcMemberName.InnerText = Convert.ToString(drUser["CreatedName"]);
                                            eleGuest.AppendChild(eleSrcMemberName);

                                            // Same parent lookup and defaults as above.
                                            DataTable dtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                            if (dtParent == null)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);
                                            }
                                            int vParentId = 0;
                                            string vParentName = string.Empty;
                                            foreach (DataRow dr in dtParent.Rows)
                                            {
                                                vParentId = Convert.ToInt32(dr["UserId"]);
                                                vParentName = Convert.ToString(dr["FirstName"]) + " " + Convert.ToString(dr["LastName"]);
                                            }

                                            XmlElement eleParentId = xDoc.CreateElement("ParentId");
                                            eleParentId.InnerText = Convert.ToString(vParentId);
                                            eleGuest.AppendChild(eleParentId);

                                            XmlElement eleParentName = xDoc.CreateElement("ParentName");
                                            if (vParentName != "")
                                            {
                                                eleParentName.InnerText = vParentName;
                                            }
                                            eleGuest.AppendChild(eleParentName);

                                            XmlElement eleWaitings = xDoc.CreateElement("Waitings");
                                            eleGuest.AppendChild(eleWaitings);

                                            XmlElement eleAttendings = xDoc.CreateElement("Attendings");
                                            eleGuest.AppendChild(eleAttendings);

                                            XmlElement eleNonAttendings = xDoc.CreateElement("NonAttendings");
                                            eleGuest.AppendChild(eleNonAttendings);

                                            XmlElement eleNotInvites = xDoc.CreateElement("NotInvites");
                                            eleGuest.AppendChild(eleNotInvites);

                                            // This user has a row for every listed occasion. Each
                                            // occasion therefore lands in Waitings, Attendings or
                                            // NonAttendings, or nowhere for other statuses, and
                                            // NotInvites stays empty.
                                            for (int j = 0; j <= strParse.Length - 1; ++j)
                                            {
                                                int vOccId = Convert.ToInt32(strParse[j]);
                                                DataRow[] drOccGuest = dtOccGuest.Select("OccId='" + vOccId + "' And UserId='" + vUserId + "'");
                                                if (drOccGuest.Length == 0)
                                                {
                                                    string vOccName = ocGuest.GetOccName(vOccId);
                                                    if (vOccName == string.Empty)
                                                    {
                                                        if (ocGuest.ErrorFlag)
                                                        {
                                                            throw new Exception(ocGuest.ErrorLog);
                                                        }
                                                    }
                                                    XmlElement eleNotInvite = xDoc.CreateElement("NotInvite");
                                                    eleNotInvites.AppendChild(eleNotInvite);

                                                    XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                    eleOccId.InnerText = Convert.ToString(vOccId);
                                                    eleNotInvite.AppendChild(eleOccId);

                                                    XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                    eleOccName.InnerText = Convert.ToString(vOccName);
                                                    eleNotInvite.AppendChild(eleOccName);
                                                }
                                                else
                                                {
                                                    string vOccName = string.Empty;
                                                    int vGuestStatus = 0;
                                                    foreach (DataRow drSub in drOccGuest)
                                                    {
                                                        vOccName = Convert.ToString(drSub["OccName"]);
                                                        vGuestStatus = Convert.ToInt32(drSub["GuestStatus"]);
                                                    }
                                                    // At least one occasion takes this path, since the
                                                    // user qualified through the status 0 test.
                                                    if (vGuestStatus == 0)
                                                    {
                                                        XmlElement eleWaiting = xDoc.CreateElement("Waiting");
                                                        eleWaitings.AppendChild(eleWaiting);

                                                        XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                        eleOccId.InnerText = Convert.ToString(vOccId);
                                                        eleWaiting.AppendChild(eleOccId);

                                                        XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                        eleOccName.InnerText = Convert.ToString(vOccName);
                                                        eleWaiting.AppendChild(eleOccName);
                                                    }
                                                    else if (vGuestStatus == 1)
                                                    {
                                                        XmlElement eleAttending = xDoc.CreateElement("Attending");
                                                        eleAttendings.AppendChild(eleAttending);

                                                        XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                        eleOccId.InnerText = Convert.ToString(vOccId);
                                                        eleAttending.AppendChild(eleOccId);

                                                        XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                        eleOccName.InnerText = Convert.ToString(vOccName);
                                                        eleAttending.AppendChild(eleOccName);
                                                    }
                                                    else if (vGuestStatus == 2)
                                                    {
                                                        XmlElement eleNonAttending = xDoc.CreateElement("NonAttending");
                                                        eleNonAttendings.AppendChild(eleNonAttending);

                                                        XmlElement eleOccId = xDoc.CreateElement("OccId");
                                                        eleOccId.InnerText = Convert.ToString(vOccId);
                                                        eleNonAttending.AppendChild(eleOccId);

                                                        XmlElement eleOccName = xDoc.CreateElement("OccName");
                                                        eleOccName.InnerText = Convert.ToString(vOccName);
                                                        eleNonAttending.AppendChild(eleOccName);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Appended after Guests, so in the saved file the template flag and id follow the
                // guest list under Data.
                XmlElement eleEmailTemp = xDoc.CreateElement("EmailTemp");
                eleEmailTemp.InnerText = Convert.ToString(vEmailTemp);
                eleData.AppendChild(eleEmailTemp);

                // 0 when the event has no template rows; otherwise the TempId of the last row
                // read.
                XmlElement eleEmailTempId = xDoc.CreateElement("EmailTempId");
                eleEmailTempId.InnerText = Convert.ToString(vEmailTempId);
                eleData.AppendChild(eleEmailTempId);

                // Writes the whole document to vFilePath in one call, replacing any existing file
                // at that path. An I/O error here still ends in the catch block with a false
                // result.
                xDoc.Save(vFilePath);

                // Reached only after the file was written.
                return true;
            }
            catch (Exception Ex)
            {
                // Any exception from the lookups, the id parsing, the row conversions or the save
                // lands here. The method reports failure through its return value and these fields
                // instead of rethrowing.
                cErrorFlag = true;
                // The message is prefixed with the method name so the log shows where the failure
                // came from; only the message text is kept, not the exception itself.
                cErrorLog = "GetOccWiseGuestStatusGroupSearch :" + Ex.Message;
                return false;
            }
        }
    }
}
