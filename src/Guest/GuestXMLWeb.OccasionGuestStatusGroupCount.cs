/*
 * Writes an XML summary, for one event and a comma-separated list of occasion ids, of how many
 * guests in each group the user can access pass an invitation-status test. The method loads four
 * tables through ocGuest: email templates, event guests, per-occasion guest statuses and the
 * user's group access. A null table stops the run. For each accessible group it picks that group's
 * guests, tests each one against every listed occasion under the rule chosen by vInvStatus, and
 * appends the group's id, name and count. Email template values are added last, and then the
 * document is saved to vFilePath.
 */
using System;
using System.Linq;
using System.Data;
using System.Xml;


namespace Guest
{
    public partial class GuestXMLWeb
    {
        /// <summary>
        /// Returns true once the file is saved. Any exception is caught and returns false with
        /// cErrorFlag and cErrorLog set, including one thrown for a null table or a non-numeric
        /// occasion id. A vInvStatus other than 1, 2 or 3 still writes a file, but its Guests
        /// element has no children.
        /// </summary>
        public bool GetOccWiseGuestStatusGroupCountXML(int vEventId, string vOccIds, int vInvStatus, int vUserId, string vFilePath)
        {
            try
            {

                // Becomes 1 when the event has at least one template row and stays 0 otherwise; it
                // is written as a flag near the end.
                int vEmailTemp = 0;
                DataTable lEmailTemplate = ocGuest.GetEmailTemplate(vEventId);
                if (lEmailTemplate == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }
                int vEmailTempId = 0;
                if (lEmailTemplate.Rows.Count > 0)
                {
                    vEmailTemp = 1;
                    // Each row overwrites the id, so with several template rows the last row's id
                    // is reported; with none it stays 0.
                    foreach (DataRow lDataRow in lEmailTemplate.Rows)
                    {
                        vEmailTempId = Convert.ToInt32(lDataRow["TempId"]);
                    }
                }

                DataTable lGuest = ocGuest.GetEventUserOrderBy(vEventId, 1, "");
                if (lGuest == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }
                XmlDocument lXmlDocument = new XmlDocument();
                XmlDeclaration xmldecl = lXmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);
                lXmlDocument.AppendChild(xmldecl);
                XmlElement lXmlRootNode = lXmlDocument.CreateElement("Data");
                lXmlDocument.AppendChild(lXmlRootNode);

                XmlElement lXmlElementNode = lXmlDocument.CreateElement("Guests");
                lXmlRootNode.AppendChild(lXmlElementNode);


                // Status rows are looked up by OccId and UserId below. In modes 2 and 3, the
                // absence of a row for a guest and occasion is itself one of the tested
                // conditions.
                DataTable lGuestOccStatus = ocGuest.GetOccwiseGuest(vEventId, vOccIds);
                if (lGuestOccStatus == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }

                // Only groups returned here get an element, so the output covers just this user's
                // groups. A group with no matching guests still appears, with TotalCount 0.
                DataTable lUserGroup = ocGuest.GetUserGroupAccess(vUserId, vEventId);
                if (lUserGroup == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }
                // All three branches share the same group loop and output shape and differ only in
                // the per-guest test. Mode 1 counts a guest with any listed occasion whose status
                // is 0. Mode 2 counts a guest missing a status row for any listed occasion. Mode 3
                // counts a guest meeting either condition.
                if (vInvStatus == 1)
                {
                    foreach (DataRow lUserGroupDR in lUserGroup.Rows)
                    {
                        int vGroupId = Convert.ToInt32(lUserGroupDR["GroupId"]);
                        string vGroupName = Convert.ToString(lUserGroupDR["GroupName"]);

                        // Each Guest element holds one group's totals, not a single guest. It is
                        // attached before the count is known and filled with children afterwards.
                        XmlElement lXmlUserNode = lXmlDocument.CreateElement("Guest");
                        lXmlElementNode.AppendChild(lXmlUserNode);
                        int vTotalCount = 0;
                        DataRow[] lGuestDR = lGuest.Select("GuestGroupId='" + vGroupId + "'");
                        if (lGuestDR.Length != 0)
                        {
                            foreach (DataRow lGuestDR1 in lGuestDR)
                            {
                                int vUserId1 = Convert.ToInt32(lGuestDR1["UserId"]);
                                string vFirstName = Convert.ToString(lGuestDR1["FirstName"]);
                                string vLastName = Convert.ToString(lGuestDR1["LastName"]);


                                // The list is split again for every guest, and Split always
                                // returns at least one entry. An empty or non-numeric entry, such
                                // as the trailing comma in "5,7,", makes Convert.ToInt32 throw and
                                // fails the whole call.
                                string[] lAryOccIds = vOccIds.Split(',');
                                if (lAryOccIds.Length != 0)
                                {
                                    bool vAccept = false;
                                    for (int i = 0; i <= lAryOccIds.Length - 1; i++)
                                    {
                                        int vOccId = Convert.ToInt32(lAryOccIds[i]);
                                        DataRow[] lGuestOccStatusDR = lGuestOccStatus.Select("OccId='" + vOccId + "' And UserId='" + vUserId1 + "'");
                                        if (lGuestOccStatusDR.Length != 0)
                                        {
                                            int vGuestStatus = 0;
                                            // If several status rows exist for the same guest and
                                            // occasion, the last one's GuestStatus decides.
                                            foreach (DataRow lGuestOccStatusDR1 in lGuestOccStatusDR)
                                            {
                                                vGuestStatus = Convert.ToInt32(lGuestOccStatusDR1["GuestStatus"]);
                                            }
                                            // Example: with vOccIds "5,7", a guest whose status is
                                            // 2 for occasion 5 and 0 for occasion 7 is counted.
                                            // The break skips the remaining occasions because one
                                            // match is enough. A guest with no row for either
                                            // occasion is not counted in this mode.
                                            if (vGuestStatus == 0)
                                            {
                                                vAccept = true;
                                                break;
                                            }
                                        }
                                    }
                                    // A guest adds at most one to the group total, however many
                                    // occasions qualify.
                                    if (vAccept == true)
                                    {
                                        vTotalCount = vTotalCount + 1;
                                    }
                                }
                            }
                        }
                        XmlElement lXmlOccNode3 = lXmlDocument.CreateElement("GroupId");
                        lXmlOccNode3.InnerText = Convert.ToString(vGroupId);
                        lXmlUserNode.AppendChild(lXmlOccNode3);

                        XmlElement lXmlOccNode4 = lXmlDocument.CreateElement("GroupName");
                        lXmlOccNode4.InnerText = vGroupName;
                        lXmlUserNode.AppendChild(lXmlOccNode4);

                        XmlElement lXmlOccNode5 = lXmlDocument.CreateElement("TotalCount");
                        lXmlOccNode5.InnerText = Convert.ToString(vTotalCount);
                        lXmlUserNode.AppendChild(lXmlOccNode5);

                    }
                }
                else if (vInvStatus == 2)
                {
                    foreach (DataRow lUserGroupDR in lUserGroup.Rows)
                    {
                        int vGroupId = Convert.ToInt32(lUserGroupDR["GroupId"]);
                        string vGroupName = Convert.ToString(lUserGroupDR["GroupName"]);

                        XmlElement lXmlUserNode = lXmlDocument.CreateElement("Guest");
                        lXmlElementNode.AppendChild(lXmlUserNode);
                        int vTotalCount = 0;
                        DataRow[] lGuestDR = lGuest.Select("GuestGroupId='" + vGroupId + "'");
                        if (lGuestDR.Length != 0)
                        {
                            foreach (DataRow lGuestDR1 in lGuestDR)
                            {
                                int vUserId1 = Convert.ToInt32(lGuestDR1["UserId"]);
                                string vFirstName = Convert.ToString(lGuestDR1["FirstName"]);
                                string vLastName = Convert.ToString(lGuestDR1["LastName"]);


                                string[] lAryOccIds = vOccIds.Split(',');
                                if (lAryOccIds.Length != 0)
                                {
                                    bool vReject = false;
                                    for (int i = 0; i <= lAryOccIds.Length - 1; i++)
                                    {
                                        int vOccId = Convert.ToInt32(lAryOccIds[i]);
                                        DataRow[] lGuestOccStatusDR = lGuestOccStatus.Select("OccId='" + vOccId + "' And UserId='" + vUserId1 + "'");
                                        // Unlike mode 1, the status value is never read; only a
                                        // missing row for some listed occasion matters. Example:
                                        // with vOccIds "5,7" and a row for occasion 5 only, the
                                        // guest is counted. With rows for both occasions the guest
                                        // is not counted, whatever the statuses.
                                        if (lGuestOccStatusDR.Length == 0)
                                        {
                                            vReject = true;
                                            break;
                                        }

                                    }
                                    if (vReject == true)
                                    {
                                        vTotalCount = vTotalCount + 1;
                                    }
                                }
                            }
                        }
                        XmlElement lXmlOccNode3 = lXmlDocument.CreateElement("GroupId");
                        lXmlOccNode3.InnerText = Convert.ToString(vGroupId);
                        lXmlUserNode.AppendChild(lXmlOccNode3);

                        XmlElement lXmlOccNode4 = lXmlDocument.CreateElement("GroupName");
                        lXmlOccNode4.InnerText = vGroupName;
                        lXmlUserNode.AppendChild(lXmlOccNode4);

                        XmlElement lXmlOccNode5 = lXmlDocument.CreateElement("TotalCount");
                        lXmlOccNode5.InnerText = Convert.ToString(vTotalCount);
                        lXmlUserNode.AppendChild(lXmlOccNode5);

                    }
                }
                else if (vInvStatus == 3)
                {
                    foreach (DataRow lUserGroupDR in lUserGroup.Rows)
                    {
                        int vGroupId = Convert.ToInt32(lUserGroupDR["GroupId"]);
                        string vGroupName = Convert.ToString(lUserGroupDR["GroupName"]);

                        XmlElement lXmlUserNode = lXmlDocument.CreateElement("Guest");
                        lXmlElementNode.AppendChild(lXmlUserNode);
                        int vTotalCount = 0;
                        DataRow[] lGuestDR = lGuest.Select("GuestGroupId='" + vGroupId + "'");
                        if (lGuestDR.Length != 0)
                        {
                            foreach (DataRow lGuestDR1 in lGuestDR)
                            {
                                int vUserId1 = Convert.ToInt32(lGuestDR1["UserId"]);
                                string vFirstName = Convert.ToString(lGuestDR1["FirstName"]);
                                string vLastName = Convert.ToString(lGuestDR1["LastName"]);


                                string[] lAryOccIds = vOccIds.Split(',');
                                if (lAryOccIds.Length != 0)
                                {
                                    // There is no break here, so every listed occasion is checked.
                                    // The flag only ever changes from false to true, so the count
                                    // is the same as stopping at the first hit.
                                    bool vInviteOrNotResponse = false;
                                    for (int i = 0; i <= lAryOccIds.Length - 1; i++)
                                    {
                                        int vOccId = Convert.ToInt32(lAryOccIds[i]);
                                        DataRow[] lGuestOccStatusDR = lGuestOccStatus.Select("OccId='" + vOccId + "' And UserId='" + vUserId1 + "'");
                                        // Example: with vOccIds "5,7", a guest with status 2 for
                                        // occasion 5 and no row for occasion 7 is counted here,
                                        // though mode 1 would skip them. A guest with non-zero
                                        // statuses for both occasions is not counted.
                                        if (lGuestOccStatusDR.Length == 0)
                                        {
                                            vInviteOrNotResponse = true;
                                        }
                                        else
                                        {
                                            int vGuestStatus = 0;
                                            foreach (DataRow lGuestOccStatusDR1 in lGuestOccStatusDR)
                                            {
                                                vGuestStatus = Convert.ToInt32(lGuestOccStatusDR1["GuestStatus"]);
                                            }
                                            if (vGuestStatus == 0)
                                            {
                                                vInviteOrNotResponse = true;
                                            }
                                        }
                                    }
                                    if (vInviteOrNotResponse == true)
                                    {
                                        vTotalCount = vTotalCount + 1;
                                    }
                                }
                            }
                        }
                        XmlElement lXmlOccNode3 = lXmlDocument.CreateElement("GroupId");
                        lXmlOccNode3.InnerText = Convert.ToString(vGroupId);
                        lXmlUserNode.AppendChild(lXmlOccNode3);

                        XmlElement lXmlOccNode4 = lXmlDocument.CreateElement("GroupName");
                        lXmlOccNode4.InnerText = vGroupName;
                        lXmlUserNode.AppendChild(lXmlOccNode4);

                        XmlElement lXmlOccNode5 = lXmlDocument.CreateElement("TotalCount");
                        lXmlOccNode5.InnerText = Convert.ToString(vTotalCount);
                        lXmlUserNode.AppendChild(lXmlOccNode5);
                    }
                }
                // The template flag and id sit directly under Data, after Guests, and are written
                // in every mode.
                XmlElement lXmlOccNode = lXmlDocument.CreateElement("EmailTemp");
                lXmlOccNode.InnerText = Convert.ToString(vEmailTemp);
                lXmlRootNode.AppendChild(lXmlOccNode);

                XmlElement lXmlOccNode1 = lXmlDocument.CreateElement("EmailTempId");
                lXmlOccNode1.InnerText = Convert.ToString(vEmailTempId);
                lXmlRootNode.AppendChild(lXmlOccNode1);

                // Nothing reaches disk before this call, so a failure earlier leaves any existing
                // file at vFilePath untouched. A successful save replaces that file's contents.
                lXmlDocument.Save(vFilePath);
                return true;
            }
            catch (Exception Ex)
            {
                // The message is prefixed with the operation name. When a table was null, the
                // message is the ocGuest.ErrorLog text.
                cErrorFlag = true;
                cErrorLog = "GetOccWiseGuestStatusGroupCount :" + Ex.Message;
                return false;
            }
        }

    }
}
