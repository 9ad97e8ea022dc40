/*
 * Builds an XML file describing one guest of an event and saves it to a path. The guest's profile
 * rows, companion counts, image URL and parent guest come from `ocGuest` lookups returned as
 * DataTables. They go under a `GuestOccDetails` root as a `Guest` section, followed by `GuestOcc`
 * with the occasions linked to the guest and `AllOcc` with every occasion of the event. A failed
 * lookup shows up as a null table, or as a zero count with `ocGuest.ErrorFlag` set, and is turned
 * into an exception. One catch turns any exception into a false result with the error recorded, so
 * no partially built document is ever saved.
 */
using System;
using Common;
using System.Data;
using System.Xml;
using Guest;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// Returns true only after the file at `vFilePath` has been written; any failure returns
        /// false and leaves the message in `cErrorLog` instead of letting the exception escape to
        /// the caller.
        /// </summary>
        public bool GetEditGuestDetailXML(int vUserId, int vEventId, string vFilePath)
        {
            try
            {
                ClearErrors();
                DataTable dtGuestDetails;
                // A null table means the lookup failed and its reason is in `ocGuest.ErrorLog`. An
                // empty table is not an error: it just yields an empty `Guest` element.
                dtGuestDetails = ocGuest.GetGuestDetailsById(vUserId, vEventId);
                if (dtGuestDetails == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);
                // The root's children are appended in the order `Guest`, `GuestOcc`, `AllOcc`, and
                // that is the order they appear in the saved file.
                XmlElement GuestOccDetails = xmlDoc.CreateElement("GuestOccDetails");
                xmlDoc.AppendChild(GuestOccDetails);


                XmlElement ParentGuest = xmlDoc.CreateElement("Guest");
                GuestOccDetails.AppendChild(ParentGuest);

                // Each row becomes one `GuestDetails` element, and the child elements below are
                // written in the order they are appended.
                foreach (DataRow dr in dtGuestDetails.Rows)
                {

                    XmlElement GuestDetails = xmlDoc.CreateElement("GuestDetails");
                    ParentGuest.AppendChild(GuestDetails);

                    XmlElement UserId = xmlDoc.CreateElement("UserId");
                    UserId.InnerText = Convert.ToString(dr["UserId"]);
                    GuestDetails.AppendChild(UserId);

                    // The row's `UserId` is parsed to an int and reused as the key for the image
                    // folder and the companion lookups. A DBNull or non-numeric value throws here
                    // and ends up in the catch.
                    int GuestId = Convert.ToInt32(dr["UserId"]);

                    XmlElement FirstName = xmlDoc.CreateElement("FirstName");
                    FirstName.InnerText = Convert.ToString(dr["FirstName"]);
                    GuestDetails.AppendChild(FirstName);

                    XmlElement LastName = xmlDoc.CreateElement("LastName");
                    LastName.InnerText = Convert.ToString(dr["LastName"]);
                    GuestDetails.AppendChild(LastName);

                    XmlElement Address = xmlDoc.CreateElement("Address");
                    Address.InnerText = Convert.ToString(dr["Address"]);
                    GuestDetails.AppendChild(Address);

                    XmlElement ContactNo = xmlDoc.CreateElement("ContactNo");
                    ContactNo.InnerText = Convert.ToString(dr["ContactNo"]);
                    GuestDetails.AppendChild(ContactNo);

                    XmlElement Email = xmlDoc.CreateElement("Email");
                    Email.InnerText = Convert.ToString(dr["Email"]);
                    GuestDetails.AppendChild(Email);

                    XmlElement InvitationStatus = xmlDoc.CreateElement("InvitationStatus");
                    InvitationStatus.InnerText = Convert.ToString(dr["InvitationStatus"]);
                    GuestDetails.AppendChild(InvitationStatus);

                    XmlElement GuestStatus = xmlDoc.CreateElement("GuestStatus");
                    GuestStatus.InnerText = Convert.ToString(dr["GuestStatus"]);
                    GuestDetails.AppendChild(GuestStatus);

                    XmlElement GuestGroupId = xmlDoc.CreateElement("GuestGroupId");
                    GuestGroupId.InnerText = Convert.ToString(dr["GuestGroupId"]);
                    GuestDetails.AppendChild(GuestGroupId);

                    XmlElement GuestGroup = xmlDoc.CreateElement("GuestGroup");
                    GuestGroup.InnerText = Convert.ToString(dr["GuestGroup"]);

                    GuestDetails.AppendChild(GuestGroup);
                    XmlElement GenderId = xmlDoc.CreateElement("GenderId");
                    GenderId.InnerText = Convert.ToString(dr["GenderId"]);
                    GuestDetails.AppendChild(GenderId);


                    XmlElement Gender = xmlDoc.CreateElement("Gender");
                    Gender.InnerText = Convert.ToString(dr["Gender"]);
                    GuestDetails.AppendChild(Gender);

                    XmlElement GuestTypeId = xmlDoc.CreateElement("GuestTypeId");
                    GuestTypeId.InnerText = Convert.ToString(dr["GuestTypeId"]);
                    GuestDetails.AppendChild(GuestTypeId);

                    XmlElement GuestType = xmlDoc.CreateElement("GuestType");
                    GuestType.InnerText = Convert.ToString(dr["GuestType"]);

                    GuestDetails.AppendChild(GuestType);

                    XmlElement RoleId = xmlDoc.CreateElement("RoleId");
                    RoleId.InnerText = Convert.ToString(dr["RoleId"]);
                    GuestDetails.AppendChild(RoleId);

                    XmlElement RoleName = xmlDoc.CreateElement("RoleName");
                    RoleName.InnerText = Convert.ToString(dr["RoleName"]);
                    GuestDetails.AppendChild(RoleName);

                    XmlElement DOB = xmlDoc.CreateElement("DOB");
                    DOB.InnerText = Convert.ToString(dr["DOB"]);
                    GuestDetails.AppendChild(DOB);

                    XmlElement AdultStatus = xmlDoc.CreateElement("AdultStatus");
                    AdultStatus.InnerText = Convert.ToString(dr["AdultStatus"]);
                    GuestDetails.AppendChild(AdultStatus);

                    XmlElement UpdatedOn = xmlDoc.CreateElement("UpdatedOn");
                    UpdatedOn.InnerText = Convert.ToString(dr["UpdatedOn"]);
                    GuestDetails.AppendChild(UpdatedOn);

                    String GuestFullImg = Convert.ToString(dr["GuestImage"]);
                    String GuestImg = string.Empty;


                    // With no image name, `ImageURL` is written empty rather than left out.
                    // Otherwise the value returned by `ocComm.GetURL()` is joined with the folder
                    // and file. For example, base "X/", guest 7 and file "a.jpg" give
                    // "X/GuestImage//7//a.jpg".
                    if (GuestFullImg != "")
                    {
                        string strURL = ocComm.GetURL() + "GuestImage//" + GuestId;
                        GuestImg = strURL + "//" + GuestFullImg;
                    }

                    XmlElement ImageURL = xmlDoc.CreateElement("ImageURL");
                    ImageURL.InnerText = Convert.ToString(GuestImg);
                    GuestDetails.AppendChild(ImageURL);

                    int vCompanionCount;
                    vCompanionCount = ocGuest.GetGuestCompCount(GuestId, vEventId);
                    // Zero is a valid companion count, so it only counts as a failure when
                    // `ocGuest` has also raised its error flag.
                    if (vCompanionCount == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    XmlElement CompanionCount = xmlDoc.CreateElement("CompanionCount");
                    CompanionCount.InnerText = Convert.ToString(vCompanionCount);
                    GuestDetails.AppendChild(CompanionCount);


                    DataTable dtComp;
                    // Each row in this table is a companion already added for this guest at this
                    // event; only the number of rows is used below.
                    dtComp = ocGuest.GetGuestCompanions(GuestId, vEventId, 0);
                    if (dtComp == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    int vAddedComp;
                    vAddedComp = dtComp.Rows.Count;

                    int vRemCompCount;
                    // Remaining companions are the allowed count minus those already added. For
                    // example, 3 allowed and 1 row gives 2. The result is not clamped, so more
                    // rows than the allowance produce a negative number.
                    vRemCompCount = vCompanionCount - vAddedComp;

                    XmlElement RemCompanionCount = xmlDoc.CreateElement("RemCompanionCount");
                    RemCompanionCount.InnerText = Convert.ToString(vRemCompCount);
                    GuestDetails.AppendChild(RemCompanionCount);
                    // This lookup is keyed on the method's `vUserId`, not on the current row's
                    // `GuestId`, so every `GuestDetails` element gets the same parent values.
                    DataTable dtCompParentName = ocGuest.GetCompParentName(vUserId, vEventId);
                    if (dtCompParentName == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    int vParentId = 0;
                    string vParentName = string.Empty;
                    // If there are several rows, the last one wins. With no rows, `ParentId` stays
                    // 0 and `ParentName` stays empty.
                    foreach (DataRow dr1 in dtCompParentName.Rows)
                    {
                        vParentId = Convert.ToInt32(dr1["UserId"]);
                        // A null first or last name turns into an empty string in the
                        // concatenation, so a missing last name leaves a trailing space, as in
                        // "Ann ".
                        vParentName = Convert.ToString(dr1["FirstName"] + " " + dr1["LastName"]);
                    }

                    XmlElement ParentId = xmlDoc.CreateElement("ParentId");
                    ParentId.InnerText = Convert.ToString(vParentId);
                    GuestDetails.AppendChild(ParentId);

                    XmlElement ParentName = xmlDoc.CreateElement("ParentName");
                    ParentName.InnerText = Convert.ToString(vParentName);
                    GuestDetails.AppendChild(ParentName);



                }


                DataTable dtGuestOcc;
                // Both occasion tables are fetched before any occasion element is built, so a
                // failure in either one is raised before the file is saved.
                dtGuestOcc = ocGuest.GetGuestOccassion(vUserId, vEventId);
                if (dtGuestOcc == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable dtGuestEventOcc;
                dtGuestEventOcc = ocGuest.GetEventOcc(vEventId);
                if (dtGuestEventOcc == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlElement GuestOcc = xmlDoc.CreateElement("GuestOcc");
                GuestOccDetails.AppendChild(GuestOcc);

                // Occasions linked to this guest; each becomes a `GuestOccDetail` with its id and
                // name.
                foreach (DataRow dr in dtGuestOcc.Rows)
                {

                    XmlElement GuestOccDetail = xmlDoc.CreateElement("GuestOccDetail");
                    GuestOcc.AppendChild(GuestOccDetail);

                    XmlElement OccId = xmlDoc.CreateElement("OccId");
                    OccId.InnerText = Convert.ToString(dr["OccId"]);
                    GuestOccDetail.AppendChild(OccId);

                    int vOccId = Convert.ToInt32(dr["OccId"]);


                    XmlElement OccName = xmlDoc.CreateElement("OccName");
                    OccName.InnerText = Convert.ToString(dr["OccName"]);
                    GuestOccDetail.AppendChild(OccName);

                }

                XmlElement AllOcc = xmlDoc.CreateElement("AllOcc");
                GuestOccDetails.AppendChild(AllOcc);

                // Every occasion of the event is listed under `AllOcc`, whether or not the guest
                // is linked to it. The overlap with `GuestOcc` is left for the reader of the file
                // to work out.
                foreach (DataRow dr in dtGuestEventOcc.Rows)
                {

                    XmlElement AllOccDetail = xmlDoc.CreateElement("AllOccDetail");
                    AllOcc.AppendChild(AllOccDetail);

                    XmlElement OccId = xmlDoc.CreateElement("OccId");
                    OccId.InnerText = Convert.ToString(dr["OccId"]);
                    AllOccDetail.AppendChild(OccId);

                    XmlElement OccName = xmlDoc.CreateElement("OccName");
                    OccName.InnerText = Convert.ToString(dr["OccName"]);
                    AllOccDetail.AppendChild(OccName);

                }

                // Saving happens only after every lookup has succeeded. If a file already exists
                // at this path it is replaced. Errors from the save itself, such as a missing
                // directory, are also caught below.
                xmlDoc.Save(vFilePath);
                return true;

            }
            catch (Exception ex)
            {
                // Any exception from the steps above ends here. The flag and log are set for the
                // caller to read, and the message is passed to `objErr` together with the event id
                // and the "Wedding" label before false is returned.
                cErrorFlag = true;
                cErrorLog = "GetEditGuestDetailsByIdXML :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return false;
            }
        }
    }
}
