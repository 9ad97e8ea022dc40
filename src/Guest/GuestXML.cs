/*
 * Builds XML files about an event's guests by reading DataTables and counts from a guest database
 * helper and writing each result to a caller-given path with XmlDocument.Save. The files cover a
 * guest's profile, occasions, companions, seating, menus, drinks, dress codes, group listings
 * filtered by reply status, group access, and album eligibility. Every public builder clears the
 * error state, fetches its tables, and treats a null table as failure; a zero or empty scalar
 * counts as failure only when the helper's ErrorFlag is set. It then builds the element tree,
 * saves, and returns true. Any exception ends in the builder's catch, which sets ErrorFlag and a
 * labelled ErrorLog and returns false. Saving is the last step, so a failed call writes no file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Data;
using ErrorHandler;
using Common;
using Budgets;

namespace Guest
{
    /// <summary>
    /// Holds state: one instance keeps the helper objects and the last error. ErrorFlag and
    /// ErrorLog therefore describe only the most recent public call, and each builder resets them
    /// on entry through ClearErrors.
    /// </summary>
    public class GuestXML
    {
        #region "Local Variables"
        /// <summary>
        /// Backing store for ErrorFlag. It is set to true only inside the builders' catch blocks
        /// and cleared by ClearErrors at the start of every builder.
        /// </summary>
        private bool cErrorFlag;
        /// <summary>
        /// Backing store for ErrorLog. After a failure it holds the builder's label, a space and
        /// colon, and the exception message, which is usually the helper's own ErrorLog forwarded
        /// by a throw.
        /// </summary>
        private string cErrorLog;
        #endregion

        #region "Declarations"
        /// <summary>
        /// Only GetEventUserAlbumXML uses this object, to pass its error text together with the
        /// event id to GetErrorMessage.
        /// </summary>
        ErrorHandlerClass objErr = new ErrorHandlerClass();
        /// <summary>
        /// Supplies the base URL through GetURL. Both the guest image path and the occasion image
        /// path are built by appending folder names and ids to it.
        /// </summary>
        clsComman ocComm = new clsComman();
        /// <summary>
        /// Source of every table and scalar read here, shared by all builders on this instance. The
        /// code treats a null table as failure and throws its ErrorLog. For int or string returns,
        /// zero or empty is ambiguous, and only its ErrorFlag decides whether it was an error.
        /// </summary>
        GuestDBHelper ocGuest;
        BudgetMgntXML ocBudget;
        #endregion

        #region "Propery Statements"
        #region "Functions"
        /// <summary>
        /// Resets both error fields. Every builder calls this first, so a failure left from an
        /// earlier call cannot be mistaken for a failure of a later, successful one.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }
        #endregion

        #region "Error"
        /// <summary>
        /// True after a builder has returned false. Callers check the bool result first and then
        /// read this flag and ErrorLog for the reason.
        /// </summary>
        public bool ErrorFlag
        {
            get
            {
                return cErrorFlag;
            }
            // Public setter, so outside code can also raise or clear the flag directly without
            // going through ClearErrors; the builders overwrite it on their next call either way.
            set
            {
                cErrorFlag = value;
            }
        }

        /// <summary>
        /// Text of the last failure, prefixed with the failing builder's label, or an empty string
        /// after ClearErrors has run.
        /// </summary>
        public string ErrorLog
        {
            get
            {
                return cErrorLog;
            }
            set
            {
                cErrorLog = value;
            }
        }
        #endregion
        #endregion

        #region "Contructor"
        /// <summary>
        /// Creates the helpers once per instance. Every builder then reuses the same ocGuest, so
        /// that helper's ErrorFlag and ErrorLog always reflect whichever of its methods ran last,
        /// which is why each check reads them right after the call it guards.
        /// </summary>
        public GuestXML()
        {
            ocGuest = new GuestDBHelper();
            ocBudget = new BudgetMgntXML();
        }
        #endregion

        #region "GetGuestOccAllDetailsByUserIdXML"
        /// <summary>
        /// Writes the full profile of one guest for an event under a GuestOccDetails root. A Guest
        /// section comes first, with one GuestDetails per row of GetGuestDetailsById. A GuestOcc
        /// section follows, with one GuestOccDetail per occasion of the user. Each occasion carries
        /// its image, the user's status, menu and drink availability flags, the user's menu and
        /// drink choices, dress codes for men and women, the user's table, and every companion with
        /// seat, table and their own menu and drink choices.
        /// </summary>
        public bool GetGuestOccAllDetailsByUserIdXML(int vUserId, int vEventId, string vFilePath)
        {
            try
            {
                // Reset first so that ErrorLog after this call describes only this call.
                ClearErrors();
                DataTable ocDataTable = ocGuest.GetGuestDetailsById(vUserId, vEventId);
                // A null table is the helper's failure signal; throwing its ErrorLog carries the
                // message into the catch below. An empty table is not a failure and simply leaves
                // the Guest element without children.
                if (ocDataTable == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                XmlDocument xmldocument = new XmlDocument();
                // Writes a version 1.0, UTF-8 declaration. It must precede the root, and
                // XmlDocument accepts only one root element, so both sections below hang under the
                // single GuestOccDetails element.
                XmlDeclaration xmldeclaration = xmldocument.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldocument.AppendChild(xmldeclaration);

                // Root element for both sections. Guest is appended first and GuestOcc last, so
                // that is their order in the file.
                XmlElement UserDetails = xmldocument.CreateElement("GuestOccDetails");
                xmldocument.AppendChild(UserDetails);

                XmlElement Guest = xmldocument.CreateElement("Guest");
                UserDetails.AppendChild(Guest);

                #region "GuestDetails"
                // Normally one row for one guest, but every returned row gets its own GuestDetails
                // block. For each block the image, companion count, remaining companions and
                // parent lookups run again.
                foreach (DataRow dr in ocDataTable.Rows)
                {
                    XmlElement GuestDetails = xmldocument.CreateElement("GuestDetails");
                    Guest.AppendChild(GuestDetails);


                    #region "UserId"
                    XmlElement UserId = xmldocument.CreateElement("UserId");
                    UserId.InnerText = Convert.ToString(dr["UserId"]);
                    GuestDetails.AppendChild(UserId);
                    // Numeric copy of the row's UserId, used for the image folder and the
                    // companion lookups. Convert.ToInt32 throws on a DBNull value, which aborts
                    // the whole file.
                    int vGuestId = Convert.ToInt32(dr["UserId"]);
                    #endregion

                    #region "FirstName"
                    XmlElement FirstName = xmldocument.CreateElement("FirstName");
                    FirstName.InnerText = Convert.ToString(dr["FirstName"]);
                    GuestDetails.AppendChild(FirstName);
                    #endregion

                    #region "LastName"
                    XmlElement LastName = xmldocument.CreateElement("LastName");
                    LastName.InnerText = Convert.ToString(dr["LastName"]);
                    GuestDetails.AppendChild(LastName);
                    #endregion

                    #region "Address"
                    XmlElement Address = xmldocument.CreateElement("Address");
                    Address.InnerText = Convert.ToString(dr["Address"]);
                    GuestDetails.AppendChild(Address);
                    #endregion

                    #region "ContactNo"
                    XmlElement ContactNo = xmldocument.CreateElement("ContactNo");
                    ContactNo.InnerText = Convert.ToString(dr["ContactNo"]);
                    GuestDetails.AppendChild(ContactNo);
                    #endregion

                    #region "Email"
                    XmlElement Email = xmldocument.CreateElement("Email");
                    Email.InnerText = Convert.ToString(dr["Email"]);
                    GuestDetails.AppendChild(Email);
                    #endregion

                    #region "InvitationStatus"
                    XmlElement InvitationStatus = xmldocument.CreateElement("InvitationStatus");
                    InvitationStatus.InnerText = Convert.ToString(dr["InvitationStatus"]);
                    GuestDetails.AppendChild(InvitationStatus);
                    #endregion

                    #region "GuestStatus"
                    XmlElement GuestStatus = xmldocument.CreateElement("GuestStatus");
                    GuestStatus.InnerText = Convert.ToString(dr["GuestStatus"]);
                    GuestDetails.AppendChild(GuestStatus);
                    #endregion

                    #region "GuestGroupId"
                    XmlElement GuestGroupId = xmldocument.CreateElement("GuestGroupId");
                    GuestGroupId.InnerText = Convert.ToString(dr["GuestGroupId"]);
                    GuestDetails.AppendChild(GuestGroupId);
                    #endregion

                    #region "GuestGroup"
                    XmlElement GuestGroup = xmldocument.CreateElement("GuestGroup");
                    GuestGroup.InnerText = Convert.ToString(dr["GuestGroup"]);
                    GuestDetails.AppendChild(GuestGroup);
                    #endregion

                    #region "GenderId"
                    XmlElement GenderId = xmldocument.CreateElement("GenderId");
                    GenderId.InnerText = Convert.ToString(dr["GenderId"]);
                    GuestDetails.AppendChild(GenderId);
                    #endregion

                    #region "Gender"
                    XmlElement Gender = xmldocument.CreateElement("Gender");
                    Gender.InnerText = Convert.ToString(dr["Gender"]);
                    GuestDetails.AppendChild(Gender);
                    #endregion

                    #region "GuestTypeId"
                    XmlElement GuestTypeId = xmldocument.CreateElement("GuestTypeId");
                    GuestTypeId.InnerText = Convert.ToString(dr["GuestTypeId"]);
                    GuestDetails.AppendChild(GuestTypeId);
                    #endregion

                    #region "GuestType"
                    XmlElement GuestType = xmldocument.CreateElement("GuestType");
                    GuestType.InnerText = Convert.ToString(dr["GuestType"]);
                    GuestDetails.AppendChild(GuestType);
                    #endregion

                    #region "RoleId"
                    XmlElement RoleId = xmldocument.CreateElement("RoleId");
                    RoleId.InnerText = Convert.ToString(dr["RoleId"]);
                    GuestDetails.AppendChild(RoleId);
                    #endregion

                    #region "RoleName"
                    XmlElement RoleName = xmldocument.CreateElement("RoleName");
                    RoleName.InnerText = Convert.ToString(dr["RoleName"]);
                    GuestDetails.AppendChild(RoleName);
                    #endregion

                    #region "DOB"
                    XmlElement DOB = xmldocument.CreateElement("DOB");
                    DOB.InnerText = Convert.ToString(dr["DOB"]);
                    GuestDetails.AppendChild(DOB);
                    #endregion

                    #region "AdultStatus"
                    XmlElement AdultStatus = xmldocument.CreateElement("AdultStatus");
                    AdultStatus.InnerText = Convert.ToString(dr["AdultStatus"]);
                    GuestDetails.AppendChild(AdultStatus);
                    #endregion

                    #region "UpdatedOn"
                    XmlElement UpdatedOn = xmldocument.CreateElement("UpdatedOn");
                    UpdatedOn.InnerText = Convert.ToString(dr["UpdatedOn"]);
                    GuestDetails.AppendChild(UpdatedOn);
                    #endregion

                    #region "Guest Image"
                    // Convert.ToString turns a DBNull into an empty string, so a missing image
                    // name yields an empty ImageURL element instead of a path ending in a
                    // separator.
                    string ImageName = Convert.ToString(dr["GuestImage"]);
                    string ImagePath = string.Empty;
                    if (ImageName != "")
                    {
                        // The path is the GetURL base, the literal GuestImage//, and the guest id,
                        // then // and the file name. For guest 42 with image a.jpg, the text
                        // becomes the base followed by GuestImage//42//a.jpg.
                        string CompNotifyURL = ocComm.GetURL() + "GuestImage//" + vGuestId;
                        ImagePath = CompNotifyURL + "//" + ImageName;

                    }

                    // The element is always appended, empty when there is no image, so consumers
                    // can rely on ImageURL being present in every GuestDetails.
                    XmlElement GImageURL = xmldocument.CreateElement("ImageURL");
                    GImageURL.InnerText = Convert.ToString(ImagePath);
                    GuestDetails.AppendChild(GImageURL);
                    #endregion

                    #region "CompanionCount"
                    // Allowed number of companions for this guest in the event; it is also the
                    // starting figure for the remaining-companion calculation below.
                    int CompCount = ocGuest.GetGuestCompCount(vGuestId, vEventId);
                    // Zero is both a legitimate count and the helper's failure value, so only a
                    // set ErrorFlag turns it into an exception.
                    if (CompCount == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }

                    XmlElement xmlCompCunt = xmldocument.CreateElement("CompanionCount");
                    xmlCompCunt.InnerText = Convert.ToString(CompCount);
                    GuestDetails.AppendChild(xmlCompCunt);
                    #endregion

                    #region "Remaining Companion Count"
                    // Companions already added for this guest; the third argument is passed as 0.
                    // The table itself is only used for its row count.
                    DataTable ocdtCompFriend = ocGuest.GetGuestCompanions(vGuestId, vEventId, 0);
                    if (ocdtCompFriend == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    int countCompRow = ocdtCompFriend.Rows.Count;
                    // Remaining slots are the allowed count minus the added companions. With
                    // CompCount 3 and two companion rows the result is 1. The subtraction is not
                    // clamped, so more rows than the allowance would write a negative number.
                    int remCompcount = CompCount - countCompRow;

                    XmlElement xmlRemCompcount = xmldocument.CreateElement("RemCompanionCount");
                    xmlRemCompcount.InnerText = Convert.ToString(remCompcount);
                    GuestDetails.AppendChild(xmlRemCompcount);
                    #endregion

                    #region "Parent Name"	
                    // The parent lookup is keyed by the method's vUserId argument, not by the
                    // row's own UserId, so every GuestDetails block in a multi-row result gets the
                    // same parent.
                    DataTable ocDtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                    if (ocDtParent == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    int ParentId = 0;
                    string ParentName = string.Empty;
                    // When several rows come back, the last one wins. With none, ParentId stays 0
                    // and ParentName stays empty, and both elements are still written.
                    foreach (DataRow dr1 in ocDtParent.Rows)
                    {
                        ParentId = Convert.ToInt32(dr1["UserId"]);
                        // The objects are concatenated before conversion, and a DBNull contributes
                        // an empty string. A person with only a first name therefore ends up as
                        // that name followed by a single space.
                        ParentName = Convert.ToString(dr1["FirstName"] + " " + dr1["LastName"]);
                    }
                    XmlElement xmlParentId = xmldocument.CreateElement("ParentId");
                    xmlParentId.InnerText = Convert.ToString(ParentId);
                    GuestDetails.AppendChild(xmlParentId);
                    XmlElement xmlParentName = xmldocument.CreateElement("ParentName");
                    xmlParentName.InnerText = Convert.ToString(ParentName);
                    GuestDetails.AppendChild(xmlParentName);
                    #endregion                    
                    
                }
                #endregion

                #region "Occassions Detail"
                // Occasions this user is linked to for the event. Each row becomes one
                // GuestOccDetail, and a null result aborts the file after the Guest section was
                // already built in memory but before anything is saved.
                DataTable ocdt = ocGuest.GetGuestOccassion(vUserId, vEventId);
                if (ocdt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Occasion section, appended after Guest under the same root.
                XmlElement xmlOccs = xmldocument.CreateElement("GuestOcc");
                UserDetails.AppendChild(xmlOccs);
                foreach (DataRow dr in ocdt.Rows)
                {
                    XmlElement xmlOcc = xmldocument.CreateElement("GuestOccDetail");
                    xmlOccs.AppendChild(xmlOcc);

                    #region "OccId"
                    XmlElement xmlOccId = xmldocument.CreateElement("OccId");
                    xmlOccId.InnerText = Convert.ToString(dr["OccId"]);
                    xmlOcc.AppendChild(xmlOccId);
                    // The numeric occasion id drives every per-occasion lookup below: the image
                    // folder, status, menu and drink masters, dress codes, table and companions. A
                    // DBNull value throws here.
                    int vOccId = Convert.ToInt32(dr["OccId"]);
                    #endregion                    

                    #region "OccName"
                    XmlElement xmlOccName = xmldocument.CreateElement("OccName");
                    xmlOccName.InnerText = Convert.ToString(dr["OccName"]);
                    xmlOcc.AppendChild(xmlOccName);
                    #endregion

                    #region "OccDate"
                    XmlElement xmlOccDate = xmldocument.CreateElement("OccDate");
                    xmlOccDate.InnerText = Convert.ToString(dr["OccDate"]);
                    xmlOcc.AppendChild(xmlOccDate);
                    #endregion

                    #region "OccTime"
                    XmlElement xmlOccTime = xmldocument.CreateElement("OccTime");
                    xmlOccTime.InnerText = Convert.ToString(dr["OccTime"]);
                    xmlOcc.AppendChild(xmlOccTime);
                    #endregion

                    #region "Venue"
                    XmlElement xmlVenueId = xmldocument.CreateElement("VenueId");
                    xmlVenueId.InnerText = Convert.ToString(dr["VenueId"]);
                    xmlOcc.AppendChild(xmlVenueId);
                    XmlElement xmlVenue = xmldocument.CreateElement("VenueName");
                    xmlVenue.InnerText = Convert.ToString(dr["VenueName"]);
                    xmlOcc.AppendChild(xmlVenue);
                    #endregion

                    #region "Occ ImageURL"
                    // Same empty-name rule as the guest image, but the folder literal is
                    // Eventimage// followed by the occasion id. Occasion 7 with image b.png gives
                    // the base URL plus Eventimage//7//b.png.
                    string ImageName = Convert.ToString(dr["EventImage"]);
                    string ImagePath = string.Empty;
                    if (ImageName != "")
                    {
                        string OccImageURL = ocComm.GetURL() + "Eventimage//" + vOccId;
                        ImagePath = OccImageURL + "//" + ImageName;

                    }

                    XmlElement xmlOccImageURL = xmldocument.CreateElement("ImageURL");
                    xmlOccImageURL.InnerText = Convert.ToString(ImagePath);
                    xmlOcc.AppendChild(xmlOccImageURL);
                    #endregion

                    #region "GuestStatus"
                    // Status of this user at this occasion. The helper takes the occasion id first
                    // and the user id second.
                    int GuestStatusNo = ocGuest.GetGuestOccStatus(vOccId, vUserId);
                    // As with counts, a zero status is only a failure when the helper's ErrorFlag
                    // is set; otherwise 0 is written as the status.
                    if (GuestStatusNo == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }

                    XmlElement xmlOccStatus = xmldocument.CreateElement("GuestStatus");
                    xmlOccStatus.InnerText = Convert.ToString(GuestStatusNo);
                    xmlOcc.AppendChild(xmlOccStatus);
                    #endregion

                    #region "Menu,Drink,DressCode,Table"
                    // OccTableId is copied straight from the occasion row and is separate from the
                    // guest-specific TableId written further down.
                    XmlElement xmlOccTableId = xmldocument.CreateElement("OccTableId");
                    xmlOccTableId.InnerText = Convert.ToString(dr["OccTableId"]);
                    xmlOcc.AppendChild(xmlOccTableId);

                    // The block that follows runs once per row of this table and reads nothing
                    // from dr1. Each row therefore appends another full set of menu, drink,
                    // dress-code, table and companion elements to the same GuestOccDetail, and an
                    // empty table appends none of them.
                    DataTable DTAll = ocGuest.GetOccAllDetails(vOccId, vEventId);
                    if (DTAll == null)
                    { throw new Exception(ocGuest.ErrorLog); }
                    foreach (DataRow dr1 in DTAll.Rows)
                    {
                        #region "Menu (Added)"

                        // Menu master for the occasion, used only to decide the OccMenu flag.
                        DataTable ocOccMenu = ocGuest.GetOccMenu(vOccId);
                        if (ocOccMenu == null)
                        { throw new Exception(ocGuest.ErrorLog); }

                        // OccMenu is a presence flag: 0 when the occasion has no menu rows, 1 when
                        // it has any, however many there are.
                        if (ocOccMenu.Rows.Count == 0)
                        {
                            XmlElement xmlMenuInv = xmldocument.CreateElement("OccMenu");
                            xmlMenuInv.InnerText = Convert.ToString(0);
                            xmlOcc.AppendChild(xmlMenuInv);
                        }
                        else
                        {
                            XmlElement xmlMenuInv = xmldocument.CreateElement("OccMenu");
                            xmlMenuInv.InnerText = Convert.ToString(1);
                            xmlOcc.AppendChild(xmlMenuInv);
                        }
                        #endregion

                        #region "Drink (Added)"
                        // Drink master for the occasion, used only for the OccDrink flag.
                        DataTable ocOccDrink = ocGuest.GetOccDrink(vOccId);
                        if (ocOccDrink == null)
                        { throw new Exception(ocGuest.ErrorLog); }

                        // OccDrink follows the same rule as OccMenu: 0 for no drink rows,
                        // otherwise 1.
                        if (ocOccDrink.Rows.Count == 0)
                        {
                            XmlElement xmlDrinkInv = xmldocument.CreateElement("OccDrink");
                            xmlDrinkInv.InnerText = Convert.ToString(0);
                            xmlOcc.AppendChild(xmlDrinkInv);
                        }
                        else
                        {
                            XmlElement xmlDrink = xmldocument.CreateElement("OccDrink");
                            xmlDrink.InnerText = Convert.ToString(1);
                            xmlOcc.AppendChild(xmlDrink);
                        }
                        #endregion

                        #region "Drink,Menu (Selected)"
                        // Menu selections are fetched by user id alone. Each row becomes a
                        // MenuDetails entry under GuestMenu, and GuestMenu is written even when it
                        // is empty.
                        DataTable ocdtMenuDrink = ocGuest.GetGuestOccMenuDrink(vUserId);
                        if (ocdtMenuDrink == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        XmlElement xmlMenu = xmldocument.CreateElement("GuestMenu");
                        xmlOcc.AppendChild(xmlMenu);
                        foreach (DataRow dr2 in ocdtMenuDrink.Rows)
                        {
                            XmlElement xmlMenuDetails = xmldocument.CreateElement("MenuDetails");
                            xmlMenu.AppendChild(xmlMenuDetails);

                            #region "GuestOccId"
                            XmlElement GuestOccId = xmldocument.CreateElement("GuestOccId");
                            GuestOccId.InnerText = Convert.ToString(dr2["GuestOccId"]);
                            xmlMenuDetails.AppendChild(GuestOccId);
                            #endregion

                            #region "GuestId"
                            XmlElement GuestId = xmldocument.CreateElement("GuestId");
                            GuestId.InnerText = Convert.ToString(dr2["GuestId"]);
                            xmlMenuDetails.AppendChild(GuestId);
                            #endregion

                            #region "OccId"
                            XmlElement OccId = xmldocument.CreateElement("OccId");
                            OccId.InnerText = Convert.ToString(dr2["OccId"]);
                            xmlMenuDetails.AppendChild(OccId);
                            #endregion

                            #region "MenuId"
                            XmlElement MenuId = xmldocument.CreateElement("MenuId");
                            MenuId.InnerText = Convert.ToString(dr2["MenuId"]);
                            xmlMenuDetails.AppendChild(MenuId);
                            #endregion

                            #region "MenuType"
                            XmlElement MenuType = xmldocument.CreateElement("MenuType");
                            MenuType.InnerText = Convert.ToString(dr2["MenuType"]);
                            xmlMenuDetails.AppendChild(MenuType);
                            #endregion
                        }

                        // Drink selections for this user and occasion. Each row becomes a
                        // DrinkDetails entry under GuestDrink, which is also written when empty.
                        DataTable ocdtDrink = ocGuest.GetGuestOccDrink(vUserId, vOccId);
                        if (ocdtDrink == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        XmlElement xmlDrink1 = xmldocument.CreateElement("GuestDrink");
                        xmlOcc.AppendChild(xmlDrink1);
                        foreach (DataRow dr2 in ocdtDrink.Rows)
                        {
                            XmlElement xmlDirnkDetails = xmldocument.CreateElement("DrinkDetails");
                            xmlDrink1.AppendChild(xmlDirnkDetails);

                            #region "GuestOccId"
                            XmlElement GuestOccId = xmldocument.CreateElement("GuestOccId");
                            GuestOccId.InnerText = Convert.ToString(dr2["GuestOccId"]);
                            xmlDirnkDetails.AppendChild(GuestOccId);
                            #endregion

                            #region "GuestId"
                            XmlElement GuestId = xmldocument.CreateElement("GuestId");
                            GuestId.InnerText = Convert.ToString(dr2["GuestId"]);
                            xmlDirnkDetails.AppendChild(GuestId);
                            #endregion

                            #region "OccId"
                            XmlElement OccId = xmldocument.CreateElement("OccId");
                            OccId.InnerText = Convert.ToString(dr2["OccId"]);
                            xmlDirnkDetails.AppendChild(OccId);
                            #endregion

                            #region "DrinkId"
                            XmlElement DrinkId = xmldocument.CreateElement("DrinkId");
                            DrinkId.InnerText = Convert.ToString(dr2["DrinkId"]);
                            xmlDirnkDetails.AppendChild(DrinkId);
                            #endregion

                            #region "DrinkType"
                            XmlElement DrinkType = xmldocument.CreateElement("DrinkType");
                            DrinkType.InnerText = Convert.ToString(dr2["DrinkType"]);
                            xmlDirnkDetails.AppendChild(DrinkType);
                            #endregion
                        }
                        #endregion

                        #region "DressCode,OccTable(Guest Specific)"
                        // Both dress-code tables are fetched before either section is built; a
                        // null from either aborts the whole file.
                        DataTable ocDressManDt = ocGuest.GetOccDressCodeMan(vOccId);
                        if (ocDressManDt == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        DataTable ocDressWomanDt = ocGuest.GetOccDressCodeWoman(vOccId);
                        if (ocDressWomanDt == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        // Man and Woman are always appended. Each holds one details entry per
                        // dress-code row with the same four fields: OccDressId, OccId, DressCodeId
                        // and DressCode.
                        XmlElement xmlMan = xmldocument.CreateElement("Man");
                        xmlOcc.AppendChild(xmlMan);
                        foreach (DataRow dr2 in ocDressManDt.Rows)
                        {
                            XmlElement xmlManDetails = xmldocument.CreateElement("ManDetails");
                            xmlMan.AppendChild(xmlManDetails);

                            #region "OccDressId"
                            XmlElement OccDressId = xmldocument.CreateElement("OccDressId");
                            OccDressId.InnerText = Convert.ToString(dr2["OccDressId"]);
                            xmlManDetails.AppendChild(OccDressId);
                            #endregion

                            #region "OccId"
                            XmlElement OccId = xmldocument.CreateElement("OccId");
                            OccId.InnerText = Convert.ToString(dr2["OccId"]);
                            xmlManDetails.AppendChild(OccId);
                            #endregion

                            #region "DressCodeId"
                            XmlElement DressCodeId = xmldocument.CreateElement("DressCodeId");
                            DressCodeId.InnerText = Convert.ToString(dr2["DressCodeId"]);
                            xmlManDetails.AppendChild(DressCodeId);
                            #endregion

                            #region "DressCode"
                            XmlElement DressCode = xmldocument.CreateElement("DressCode");
                            DressCode.InnerText = Convert.ToString(dr2["DressCode"]);
                            xmlManDetails.AppendChild(DressCode);
                            #endregion
                        }

                        // Mirror of the Man section for the women's dress-code table; the entries
                        // are named WomanDetails.
                        XmlElement xmlWoman = xmldocument.CreateElement("Woman");
                        xmlOcc.AppendChild(xmlWoman);
                        foreach (DataRow dr2 in ocDressWomanDt.Rows)
                        {
                            XmlElement xmlWomanDetails = xmldocument.CreateElement("WomanDetails");
                            xmlWoman.AppendChild(xmlWomanDetails);

                            #region "OccDressId"
                            XmlElement OccDressId = xmldocument.CreateElement("OccDressId");
                            OccDressId.InnerText = Convert.ToString(dr2["OccDressId"]);
                            xmlWomanDetails.AppendChild(OccDressId);
                            #endregion

                            #region "OccId"
                            XmlElement OccId = xmldocument.CreateElement("OccId");
                            OccId.InnerText = Convert.ToString(dr2["OccId"]);
                            xmlWomanDetails.AppendChild(OccId);
                            #endregion

                            #region "DressCodeId"
                            XmlElement DressCodeId = xmldocument.CreateElement("DressCodeId");
                            DressCodeId.InnerText = Convert.ToString(dr2["DressCodeId"]);
                            xmlWomanDetails.AppendChild(DressCodeId);
                            #endregion

                            #region "DressCode"
                            XmlElement DressCode = xmldocument.CreateElement("DressCode");
                            DressCode.InnerText = Convert.ToString(dr2["DressCode"]);
                            xmlWomanDetails.AppendChild(DressCode);
                            #endregion
                        }

                        // Guest-specific seating for this occasion, looked up by user, event and
                        // occasion.
                        DataTable ocdtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                        if (ocdtTable == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        // With no seating row, empty TableId and TableName are still written so
                        // the element layout stays the same. Otherwise one TableId/TableName pair
                        // is appended per row, directly under GuestOccDetail and not wrapped in a
                        // container.
                        if (ocdtTable.Rows.Count == 0)
                        {
                            XmlElement xmlTableId = xmldocument.CreateElement("TableId");
                            xmlTableId.InnerText = "";
                            xmlOcc.AppendChild(xmlTableId);
                            XmlElement xmlTableName = xmldocument.CreateElement("TableName");
                            xmlTableName.InnerText = "";
                            xmlOcc.AppendChild(xmlTableName);
                        }
                        else
                        {
                            foreach (DataRow dr2 in ocdtTable.Rows)
                            {
                                XmlElement xmlTableId = xmldocument.CreateElement("TableId");
                                xmlTableId.InnerText = Convert.ToString(dr2["TableId"]);
                                xmlOcc.AppendChild(xmlTableId);
                                XmlElement xmlTableName = xmldocument.CreateElement("TableName");
                                xmlTableName.InnerText = Convert.ToString(dr2["TableName"]);
                                xmlOcc.AppendChild(xmlTableName);
                            }
                        }
                        #endregion

                        #region "Companions Menu, Drink, DressCode,Table (GuestCompanions)"
                        // Companions of this user at this occasion, each with chair and table.
                        // They become CompanionDetails entries under Companions, which is written
                        // even when empty.
                        DataTable ocdtCompOcc = ocGuest.GetGuestCompanionsOccWise(vUserId, vEventId, vOccId);
                        if (ocdtCompOcc == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        #region "Companions list"
                        XmlElement xmlComps = xmldocument.CreateElement("Companions");
                        xmlOcc.AppendChild(xmlComps);

                        // For each companion the menu and drink lookups are repeated with the
                        // companion's own user id. This produces CompGuestMenu and CompGuestDrink
                        // inside that companion's CompanionDetails.
                        foreach (DataRow dr2 in ocdtCompOcc.Rows)
                        {
                            XmlElement xmlComp = xmldocument.CreateElement("CompanionDetails");
                            xmlComps.AppendChild(xmlComp);

                            #region "UserId"
                            XmlElement xmlCompUserId = xmldocument.CreateElement("UserId");
                            xmlCompUserId.InnerText = Convert.ToString(dr2["UserId"]);
                            xmlComp.AppendChild(xmlCompUserId);
                            // Companion id used for that companion's menu and drink lookups. A
                            // DBNull value here throws and fails the file.
                            int vCompUserId = Convert.ToInt32(dr2["UserId"]);
                            #endregion

                            #region "FirstName"
                            XmlElement xmlCompFirstName = xmldocument.CreateElement("FirstName");
                            xmlCompFirstName.InnerText = Convert.ToString(dr2["FirstName"]);
                            xmlComp.AppendChild(xmlCompFirstName);
                            #endregion

                            #region "LastName"
                            XmlElement xmlCompLastName = xmldocument.CreateElement("LastName");
                            xmlCompLastName.InnerText = Convert.ToString(dr2["LastName"]);
                            xmlComp.AppendChild(xmlCompLastName);
                            #endregion

                            #region "GenderId"
                            XmlElement xmlCompGenderId = xmldocument.CreateElement("GenderId");
                            xmlCompGenderId.InnerText = Convert.ToString(dr2["GenderId"]);
                            xmlComp.AppendChild(xmlCompGenderId);
                            #endregion

                            #region "Gender"
                            XmlElement xmlCompGender = xmldocument.CreateElement("Gender");
                            xmlCompGender.InnerText = Convert.ToString(dr2["Gender"]);
                            xmlComp.AppendChild(xmlCompGender);
                            #endregion

                            #region "GroupId"
                            XmlElement xmlCompGroupId = xmldocument.CreateElement("GroupId");
                            xmlCompGroupId.InnerText = Convert.ToString(dr2["GroupId"]);
                            xmlComp.AppendChild(xmlCompGroupId);
                            #endregion

                            #region "GroupName"
                            XmlElement xmlCompGroupName = xmldocument.CreateElement("GroupName");
                            xmlCompGroupName.InnerText = Convert.ToString(dr2["GroupName"]);
                            xmlComp.AppendChild(xmlCompGroupName);
                            #endregion

                            #region "AdultStatus"
                            XmlElement xmlCompAdultStatus = xmldocument.CreateElement("AdultStatus");
                            xmlCompAdultStatus.InnerText = Convert.ToString(dr2["AdultStatus"]);
                            xmlComp.AppendChild(xmlCompAdultStatus);
                            #endregion

                            #region "ChairNo"
                            XmlElement xmlChairNo = xmldocument.CreateElement("ChairNo");
                            xmlChairNo.InnerText = Convert.ToString(dr2["ChairNo"]);
                            xmlComp.AppendChild(xmlChairNo);
                            #endregion

                            #region "TableName"
                            XmlElement xmlTableName = xmldocument.CreateElement("TableName");
                            xmlTableName.InnerText = Convert.ToString(dr2["TableName"]);
                            xmlComp.AppendChild(xmlTableName);
                            #endregion

                            #region "ChairId"
                            XmlElement xmlChairId = xmldocument.CreateElement("ChairId");
                            xmlChairId.InnerText = Convert.ToString(dr2["ChairId"]);
                            xmlComp.AppendChild(xmlChairId);
                            #endregion

                            #region "Companions Menu & Drink"
                            // Same menu lookup as for the main guest, keyed by the companion id;
                            // the entries are named CMenuDetails.
                            DataTable ocdtCompMenuDrink = ocGuest.GetGuestOccMenuDrink(vCompUserId);
                            if (ocdtCompMenuDrink == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                            XmlElement xmlCompMenu = xmldocument.CreateElement("CompGuestMenu");
                            xmlComp.AppendChild(xmlCompMenu);
                            foreach (DataRow dr3 in ocdtCompMenuDrink.Rows)
                            {
                                XmlElement xmlCompMenuDetails = xmldocument.CreateElement("CMenuDetails");
                                xmlCompMenu.AppendChild(xmlCompMenuDetails);

                                #region "GuestOccId"
                                XmlElement GuestOccId = xmldocument.CreateElement("GuestOccId");
                                GuestOccId.InnerText = Convert.ToString(dr3["GuestOccId"]);
                                xmlCompMenuDetails.AppendChild(GuestOccId);
                                #endregion

                                #region "GuestId"
                                XmlElement GuestId = xmldocument.CreateElement("GuestId");
                                GuestId.InnerText = Convert.ToString(dr3["GuestId"]);
                                xmlCompMenuDetails.AppendChild(GuestId);
                                #endregion

                                #region "OccId"
                                XmlElement OccId = xmldocument.CreateElement("OccId");
                                OccId.InnerText = Convert.ToString(dr3["OccId"]);
                                xmlCompMenuDetails.AppendChild(OccId);
                                #endregion

                                #region "MenuId"
                                XmlElement MenuId = xmldocument.CreateElement("MenuId");
                                MenuId.InnerText = Convert.ToString(dr3["MenuId"]);
                                xmlCompMenuDetails.AppendChild(MenuId);
                                #endregion

                                #region "MenuType"
                                XmlElement MenuType = xmldocument.CreateElement("MenuType");
                                MenuType.InnerText = Convert.ToString(dr3["MenuType"]);
                                xmlCompMenuDetails.AppendChild(MenuType);
                                #endregion
                            }

                            // Drinks this companion chose for the current occasion; the entries
                            // are named CDrinkDetails under CompGuestDrink.
                            DataTable ocdtCompDrink = ocGuest.GetGuestOccDrink(vCompUserId, vOccId);
                            if (ocdtCompDrink == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                            XmlElement xmlCompDrink = xmldocument.CreateElement("CompGuestDrink");
                            xmlComp.AppendChild(xmlCompDrink);
                            foreach (DataRow dr3 in ocdtCompDrink.Rows)
                            {
                                XmlElement xmlCompDirnkDetails = xmldocument.CreateElement("CDrinkDetails");
                                xmlCompDrink.AppendChild(xmlCompDirnkDetails);

                                #region "GuestOccId"
                                XmlElement GuestOccId = xmldocument.CreateElement("GuestOccId");
                                GuestOccId.InnerText = Convert.ToString(dr3["GuestOccId"]);
                                xmlCompDirnkDetails.AppendChild(GuestOccId);
                                #endregion

                                #region "GuestId"
                                XmlElement GuestId = xmldocument.CreateElement("GuestId");
                                GuestId.InnerText = Convert.ToString(dr3["GuestId"]);
                                xmlCompDirnkDetails.AppendChild(GuestId);
                                #endregion

                                #region "OccId"
                                XmlElement OccId = xmldocument.CreateElement("OccId");
                                OccId.InnerText = Convert.ToString(dr3["OccId"]);
                                xmlCompDirnkDetails.AppendChild(OccId);
                                #endregion

                                #region "DrinkId"
                                XmlElement DrinkId = xmldocument.CreateElement("DrinkId");
                                DrinkId.InnerText = Convert.ToString(dr3["DrinkId"]);
                                xmlCompDirnkDetails.AppendChild(DrinkId);
                                #endregion

                                #region "DrinkType"
                                XmlElement DrinkType = xmldocument.CreateElement("DrinkType");
                                DrinkType.InnerText = Convert.ToString(dr3["DrinkType"]);
                                xmlCompDirnkDetails.AppendChild(DrinkType);
                                #endregion
                            }
                            #endregion
                        }
                        #endregion
                        #endregion
                    }
                    #endregion
                }
                #endregion

                // Save runs only after the entire tree is built. XmlDocument.Save creates the file
                // at vFilePath or overwrites an existing one.
                xmldocument.Save(vFilePath);
                return true;
            }

            catch (Exception Ex)
            {
                // Every helper failure, conversion error or save error lands here. The logged
                // label is GetGuestDetailsByIdXML, so search for that text rather than the method
                // name when reading logs.
                cErrorFlag = true;
                cErrorLog = "GetGuestDetailsByIdXML :" + Ex.Message;
                return false;
            }
        }
        #endregion

        #region "GetEditGuestDetailXML"
        /// <summary>
        /// Writes the data for editing one guest under a GuestOccDetails root. The Guest section is
        /// the same as in the full-details builder. It is followed by a short GuestOcc list holding
        /// only the id and name of the user's occasions, then an AllOcc list of every occasion in
        /// the event. A form can compare the two lists by OccId to tick the occasions the guest
        /// belongs to.
        /// </summary>
        public bool GetEditGuestDetailXML(int vUserId, int vEventId, string vFilePath)
        {
            try
            {
                // Reset so that a failure from an earlier call does not remain visible after this
                // one.
                ClearErrors();
                DataTable ocDataTable = ocGuest.GetGuestDetailsById(vUserId, vEventId);
                if (ocDataTable == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                XmlDocument xmldocument = new XmlDocument();
                XmlDeclaration xmldeclaration = xmldocument.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldocument.AppendChild(xmldeclaration);

                XmlElement UserDetails = xmldocument.CreateElement("GuestOccDetails");
                xmldocument.AppendChild(UserDetails);

                XmlElement Guest = xmldocument.CreateElement("Guest");
                UserDetails.AppendChild(Guest);

                #region "GuestDetails"
                // Built exactly like the Guest section of GetGuestOccAllDetailsByUserIdXML,
                // including the image URL, companion counts and parent. Changing one without the
                // other makes the two files differ in shape.
                foreach (DataRow dr in ocDataTable.Rows)
                {
                    XmlElement GuestDetails = xmldocument.CreateElement("GuestDetails");
                    Guest.AppendChild(GuestDetails);


                    #region "UserId"
                    XmlElement UserId = xmldocument.CreateElement("UserId");
                    UserId.InnerText = Convert.ToString(dr["UserId"]);
                    GuestDetails.AppendChild(UserId);
                    // Numeric id for the image folder and companion lookups; a DBNull here throws.
                    int vGuestId = Convert.ToInt32(dr["UserId"]);
                    #endregion

                    #region "FirstName"
                    XmlElement FirstName = xmldocument.CreateElement("FirstName");
                    FirstName.InnerText = Convert.ToString(dr["FirstName"]);
                    GuestDetails.AppendChild(FirstName);
                    #endregion

                    #region "LastName"
                    XmlElement LastName = xmldocument.CreateElement("LastName");
                    LastName.InnerText = Convert.ToString(dr["LastName"]);
                    GuestDetails.AppendChild(LastName);
                    #endregion

                    #region "Address"
                    XmlElement Address = xmldocument.CreateElement("Address");
                    Address.InnerText = Convert.ToString(dr["Address"]);
                    GuestDetails.AppendChild(Address);
                    #endregion

                    #region "ContactNo"
                    XmlElement ContactNo = xmldocument.CreateElement("ContactNo");
                    ContactNo.InnerText = Convert.ToString(dr["ContactNo"]);
                    GuestDetails.AppendChild(ContactNo);
                    #endregion

                    #region "Email"
                    XmlElement Email = xmldocument.CreateElement("Email");
                    Email.InnerText = Convert.ToString(dr["Email"]);
                    GuestDetails.AppendChild(Email);
                    #endregion

                    #region "InvitationStatus"
                    XmlElement InvitationStatus = xmldocument.CreateElement("InvitationStatus");
                    InvitationStatus.InnerText = Convert.ToString(dr["InvitationStatus"]);
                    GuestDetails.AppendChild(InvitationStatus);
                    #endregion

                    #region "GuestStatus"
                    XmlElement GuestStatus = xmldocument.CreateElement("GuestStatus");
                    GuestStatus.InnerText = Convert.ToString(dr["GuestStatus"]);
                    GuestDetails.AppendChild(GuestStatus);
                    #endregion

                    #region "GuestGroupId"
                    XmlElement GuestGroupId = xmldocument.CreateElement("GuestGroupId");
                    GuestGroupId.InnerText = Convert.ToString(dr["GuestGroupId"]);
                    GuestDetails.AppendChild(GuestGroupId);
                    #endregion

                    #region "GuestGroup"
                    XmlElement GuestGroup = xmldocument.CreateElement("GuestGroup");
                    GuestGroup.InnerText = Convert.ToString(dr["GuestGroup"]);
                    GuestDetails.AppendChild(GuestGroup);
                    #endregion

                    #region "GenderId"
                    XmlElement GenderId = xmldocument.CreateElement("GenderId");
                    GenderId.InnerText = Convert.ToString(dr["GenderId"]);
                    GuestDetails.AppendChild(GenderId);
                    #endregion

                    #region "Gender"
                    XmlElement Gender = xmldocument.CreateElement("Gender");
                    Gender.InnerText = Convert.ToString(dr["Gender"]);
                    GuestDetails.AppendChild(Gender);
                    #endregion

                    #region "GuestTypeId"
                    XmlElement GuestTypeId = xmldocument.CreateElement("GuestTypeId");
                    GuestTypeId.InnerText = Convert.ToString(dr["GuestTypeId"]);
                    GuestDetails.AppendChild(GuestTypeId);
                    #endregion

                    #region "GuestType"
                    XmlElement GuestType = xmldocument.CreateElement("GuestType");
                    GuestType.InnerText = Convert.ToString(dr["GuestType"]);
                    GuestDetails.AppendChild(GuestType);
                    #endregion

                    #region "RoleId"
                    XmlElement RoleId = xmldocument.CreateElement("RoleId");
                    RoleId.InnerText = Convert.ToString(dr["RoleId"]);
                    GuestDetails.AppendChild(RoleId);
                    #endregion

                    #region "RoleName"
                    XmlElement RoleName = xmldocument.CreateElement("RoleName");
                    RoleName.InnerText = Convert.ToString(dr["RoleName"]);
                    GuestDetails.AppendChild(RoleName);
                    #endregion

                    #region "DOB"
                    XmlElement DOB = xmldocument.CreateElement("DOB");
                    DOB.InnerText = Convert.ToString(dr["DOB"]);
                    GuestDetails.AppendChild(DOB);
                    #endregion

                    #region "AdultStatus"
                    XmlElement AdultStatus = xmldocument.CreateElement("AdultStatus");
                    AdultStatus.InnerText = Convert.ToString(dr["AdultStatus"]);
                    GuestDetails.AppendChild(AdultStatus);
                    #endregion

                    #region "UpdatedOn"
                    XmlElement UpdatedOn = xmldocument.CreateElement("UpdatedOn");
                    UpdatedOn.InnerText = Convert.ToString(dr["UpdatedOn"]);
                    GuestDetails.AppendChild(UpdatedOn);
                    #endregion

                    #region "Guest Image"
                    // An empty or DBNull image name leaves ImageURL empty. Otherwise the text is
                    // the base URL, GuestImage//, the guest id, // and the file name.
                    string ImageName = Convert.ToString(dr["GuestImage"]);
                    string ImagePath = string.Empty;
                    if (ImageName != "")
                    {
                        string CompNotifyURL = ocComm.GetURL() + "GuestImage//" + vGuestId;
                        ImagePath = CompNotifyURL + "//" + ImageName;

                    }

                    XmlElement GImageURL = xmldocument.CreateElement("ImageURL");
                    GImageURL.InnerText = Convert.ToString(ImagePath);
                    GuestDetails.AppendChild(GImageURL);
                    #endregion

                    #region "CompanionCount"
                    // Zero is a valid allowance; only a set ErrorFlag makes it a failure.
                    int CompCount = ocGuest.GetGuestCompCount(vGuestId, vEventId);
                    if (CompCount == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }

                    XmlElement xmlCompCunt = xmldocument.CreateElement("CompanionCount");
                    xmlCompCunt.InnerText = Convert.ToString(CompCount);
                    GuestDetails.AppendChild(xmlCompCunt);
                    #endregion

                    #region "Remaining Companion Count"
                    DataTable ocdtCompFriend = ocGuest.GetGuestCompanions(vGuestId, vEventId, 0);
                    if (ocdtCompFriend == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    int countCompRow = ocdtCompFriend.Rows.Count;
                    // Remaining companion slots are the allowance minus the companions already
                    // added. For example, 2 allowed and 2 added gives 0.
                    int remCompcount = CompCount - countCompRow;

                    XmlElement xmlRemCompcount = xmldocument.CreateElement("RemCompanionCount");
                    xmlRemCompcount.InnerText = Convert.ToString(remCompcount);
                    GuestDetails.AppendChild(xmlRemCompcount);
                    #endregion

                    #region "Parent Name"	
                    DataTable ocDtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                    if (ocDtParent == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    int ParentId = 0;
                    string ParentName = string.Empty;
                    // The last parent row wins. With none, ParentId stays 0 and ParentName stays
                    // empty.
                    foreach (DataRow dr1 in ocDtParent.Rows)
                    {
                        ParentId = Convert.ToInt32(dr1["UserId"]);
                        ParentName = Convert.ToString(dr1["FirstName"] + " " + dr1["LastName"]);

                    }
                    XmlElement xmlParentId = xmldocument.CreateElement("ParentId");
                    xmlParentId.InnerText = Convert.ToString(ParentId);
                    GuestDetails.AppendChild(xmlParentId);
                    XmlElement xmlParentName = xmldocument.CreateElement("ParentName");
                    xmlParentName.InnerText = Convert.ToString(ParentName);
                    GuestDetails.AppendChild(xmlParentName);
                    #endregion
                }
                #endregion

                #region "Occassions Detail"
                // The user's occasions and all event occasions are both fetched before either list
                // is written, so a failure in either aborts before any occasion element exists.
                DataTable ocdt = ocGuest.GetGuestOccassion(vUserId, vEventId);
                if (ocdt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable DTAllOcc = ocGuest.GetEventOcc(vEventId);
                if (DTAllOcc == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                #region "User Specific Occ Info"
                // GuestOcc holds only the occasions linked to this user, with nothing but the id
                // and name of each.
                XmlElement xmlOccs = xmldocument.CreateElement("GuestOcc");
                UserDetails.AppendChild(xmlOccs);
                foreach (DataRow dr in ocdt.Rows)
                {
                    XmlElement xmlOcc = xmldocument.CreateElement("GuestOccDetail");
                    xmlOccs.AppendChild(xmlOcc);

                    #region "OccId"
                    XmlElement xmlOccId = xmldocument.CreateElement("OccId");
                    xmlOccId.InnerText = Convert.ToString(dr["OccId"]);
                    xmlOcc.AppendChild(xmlOccId);
                    int vOccId = Convert.ToInt32(dr["OccId"]);
                    #endregion

                    #region "OccName"
                    XmlElement xmlOccName = xmldocument.CreateElement("OccName");
                    xmlOccName.InnerText = Convert.ToString(dr["OccName"]);
                    xmlOcc.AppendChild(xmlOccName);
                    #endregion
                }
                #endregion

                #region "All Occ Info"
                // AllOcc lists every occasion of the event regardless of the user. Each entry has
                // the same OccId and OccName pair, so the two lists can be matched directly.
                XmlElement xmlAllOccs = xmldocument.CreateElement("AllOcc");
                UserDetails.AppendChild(xmlAllOccs);
                foreach (DataRow dr1 in DTAllOcc.Rows)
                {
                    XmlElement xmlAllOcc = xmldocument.CreateElement("AllOccDetail");
                    xmlAllOccs.AppendChild(xmlAllOcc);

                    #region "OccId"
                    XmlElement xmlAllOccId = xmldocument.CreateElement("OccId");
                    xmlAllOccId.InnerText = Convert.ToString(dr1["OccId"]);
                    xmlAllOcc.AppendChild(xmlAllOccId);
                    #endregion

                    #region "OccName"
                    XmlElement xmlAllOccName = xmldocument.CreateElement("OccName");
                    xmlAllOccName.InnerText = Convert.ToString(dr1["OccName"]);
                    xmlAllOcc.AppendChild(xmlAllOccName);
                    #endregion
                }
                #endregion
                #endregion




                // Saved only after both lists are complete; any earlier throw leaves the path
                // untouched.
                xmldocument.Save(vFilePath);
                return true;
            }

            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEditGuestDetailsByIdXML :" + Ex.Message;
                return false;
            }
        }
        #endregion

        #region "GetGuestOccListFilterGroupXML"
        /// <summary>
        /// Writes one group of an event's guest list, filtered by reply status. vGroupId picks the
        /// group and vFOccId is passed to the per-user occasion query. vFAttend selects 0 waiting,
        /// 1 attending or 2 not attending, and any other value lists all three. vLUserId is the
        /// logged-in user whose event role limits visible guests. vOrderBy is passed through to the
        /// user queries.
        /// </summary>
        public bool GetGuestOccListFilterGroupXML(int vEventId, int vOrderBy, string vFOccId, int vFAttend, int vGroupId, int vLUserId, string pfilepath)
        {
            try
            {
                // Reset the error pair before any lookup.
                ClearErrors();

                // Always empty here, so the user queries are not narrowed by search text.
                string vFilterCriteria = string.Empty;

                // Event role of the logged-in user. Role 4 restricts the list to guests that user
                // added, together with their companions; every other role sees the whole event.
                int RoleType = ocGuest.GetUserEventRole(vLUserId, vEventId);
                // A zero result without ErrorFlag is an ordinary role value and falls through to
                // the full-event branch.
                if (RoleType == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                XmlDocument xmldocument1 = new XmlDocument();
                XmlDeclaration xmldeclaration = xmldocument1.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldocument1.AppendChild(xmldeclaration);

                XmlElement xmlGroups = xmldocument1.CreateElement("Groups");
                xmldocument1.AppendChild(xmlGroups);

                // Replaced by the helper's table for roles other than 4. For role 4 it is filled
                // by hand, so its column names must match what the Select below filters on
                // (GuestGroupId) and sorts on (FirstName), and what the user loop reads.
                DataTable ocdt = new DataTable();
                if (RoleType == 4)
                {
                    ocdt.Columns.Add("UserId");
                    ocdt.Columns.Add("FirstName");
                    ocdt.Columns.Add("LastName");
                    // GuestGroupId is typed as int so that the later filter compares group ids as
                    // numbers. The other added columns default to string.
                    ocdt.Columns.Add("GuestGroupId", typeof(int));
                    ocdt.Columns.Add("CreatedName");

                    // Users added by the logged-in user, with the empty filter text and vOrderBy
                    // passed through.
                    DataTable ocdtuser = ocGuest.GetEventUserAddLUser(vEventId, vOrderBy, vFilterCriteria, vLUserId);
                    if (ocdtuser == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    // Each added guest is copied and then immediately followed by that guest's
                    // companions, so companions appear even though the first query did not return
                    // them. The insertion order does not survive, because the later Select sorts
                    // by first name.
                    foreach (DataRow drrow in ocdtuser.Rows)
                    {
                        // A DBNull UserId or GuestGroupId makes Convert.ToInt32 throw, which fails
                        // the whole file.
                        int userid = Convert.ToInt32(drrow["UserId"]);
                        string firstname = Convert.ToString(drrow["FirstName"]);
                        string lastname = Convert.ToString(drrow["LastName"]);
                        int GuestGroupId = Convert.ToInt32(drrow["GuestGroupId"]);
                        string CreatedName = Convert.ToString(drrow["CreatedName"]);
                        ocdt.Rows.Add(userid, firstname, lastname, GuestGroupId, CreatedName);

                        // Companions of this added guest for the event. A guest with none adds no
                        // extra rows; a null result is a failure.
                        DataTable dtcoupleinvite = ocGuest.GetUserCompanions(vEventId, userid);
                        if (dtcoupleinvite == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        // Each companion row is copied with the same five fields. The companion
                        // keeps its own GuestGroupId, so it may land in a different group than the
                        // guest who brought it.
                        foreach (DataRow drdt in dtcoupleinvite.Rows)
                        {
                            int userid1 = Convert.ToInt32(drdt["UserId"]);
                            string firstname1 = Convert.ToString(drdt["FirstName"]);
                            string lastname1 = Convert.ToString(drdt["LastName"]);
                            int GuestGroupId1 = Convert.ToInt32(drdt["GuestGroupId"]);
                            string CreatedName1 = Convert.ToString(drdt["CreatedName"]);
                            ocdt.Rows.Add(userid1, firstname1, lastname1, GuestGroupId1, CreatedName1);
                        }
                    }
                }
                else
                {
                    // Other roles get every user of the event, in the order chosen by vOrderBy.
                    ocdt = ocGuest.GetEventUserOrderBy(vEventId, vOrderBy, vFilterCriteria);
                    if (ocdt == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // Unlike the search builder, an empty group name is treated as failure even when
                // the helper's ErrorFlag is clear. A group without a name therefore makes the
                // method return false with whatever ErrorLog the helper currently holds.
                string GroupName = ocGuest.GetGroupName(vGroupId, vEventId);
                if (GroupName == string.Empty)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Keeps only the rows of the requested group, sorted by first name ascending. For
                // example, rows in groups 3, 5 and 3 with vGroupId 3 leave two rows in
                // alphabetical order.
                DataRow[] EventGroupRows = ocdt.Select("GuestGroupId='" + vGroupId + "'", "FirstName ASC");


                // Exactly one Group element is written, carrying the requested id and the resolved
                // name, whether or not the group has members.
                XmlElement xmlGroup = xmldocument1.CreateElement("Group");
                xmlGroups.AppendChild(xmlGroup);

                XmlElement xmlGroupId = xmldocument1.CreateElement("GroupId");
                xmlGroup.AppendChild(xmlGroupId);

                XmlElement xmlGroupName = xmldocument1.CreateElement("GroupName");
                xmlGroup.AppendChild(xmlGroupName);

                xmlGroupId.InnerText = Convert.ToString(vGroupId);
                xmlGroupName.InnerText = Convert.ToString(GroupName);

                // Users is always present, even when the group is empty.
                XmlElement xmlUsers = xmldocument1.CreateElement("Users");
                xmlGroup.AppendChild(xmlUsers);


                // With members, each User carries its own GroupCount. With none, a single
                // GroupCount of 0 is placed directly under Group instead.
                if (EventGroupRows.Length != 0)
                {
                    int CountUser = 0;
                    int rowcount = EventGroupRows.Length;


                    #region "Users List"
                    // The User element is appended before the status filter runs. A member with no
                    // occasion in the requested status therefore still produces a User containing
                    // only GroupCount.
                    foreach (DataRow userDR in EventGroupRows)
                    {
                        XmlElement xmlUser = xmldocument1.CreateElement("User");
                        xmlUsers.AppendChild(xmlUser);

                        int vUserId = Convert.ToInt32(userDR["UserId"]);
                        string FirstName = Convert.ToString(userDR["FirstName"]);
                        string LastName = Convert.ToString(userDR["LastName"]);

                        #region "GroupCount"

                        XmlElement xmlGroupCount = xmldocument1.CreateElement("GroupCount");
                        xmlUser.AppendChild(xmlGroupCount);
                        // Every User gets the same value, the number of members in the group. For
                        // example, four members give 4 in each of the four User elements,
                        // regardless of how many pass the status filter.
                        xmlGroupCount.InnerText = Convert.ToString(rowcount);
                        #endregion

                        #region "AdultStatus"
                        int AdultStatusNo = 0;
                        if (AdultStatusNo == 0)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        #endregion

                        #region "CompanionCount"
                        // Allowed companions for this member; zero only fails when the helper
                        // flags an error.
                        int CompCount = ocGuest.GetGuestCompCount(vUserId, vEventId);
                        if (CompCount == 0)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        #endregion

                        #region "CompParentCount"
                        // Written later as AddedCompCount. Zero is again only a failure when
                        // ErrorFlag is set.
                        int CompParentCount = ocGuest.GetParentCompCount(vUserId, vEventId);
                        if (CompParentCount == 0)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        #endregion

                        // Occasions of this member narrowed by vFOccId. Its GuestStatus column,
                        // compared as the strings '0', '1' and '2', decides which list each
                        // occasion lands in.
                        DataTable ocdtoccname = ocGuest.GetUserAllOneOcc(vUserId, vEventId, vFOccId);
                        if (ocdtoccname == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        // With vFAttend 0, only members with at least one occasion awaiting a
                        // reply get full details.
                        if (vFAttend == 0)
                        {
                            #region "Waiting"
                            // Rows with status 0. If there are none, nothing but GroupCount is
                            // written for this member.
                            DataRow[] waitingrow = ocdtoccname.Select("GuestStatus='0'");
                            if (waitingrow.Length != 0)
                            {
                                #region "UserId"
                                XmlElement xmlUserId = xmldocument1.CreateElement("UserId");
                                xmlUserId.InnerText = Convert.ToString(userDR["UserId"]);
                                xmlUser.AppendChild(xmlUserId);
                                #endregion

                                #region "UserName"
                                XmlElement xmlUserName = xmldocument1.CreateElement("UserName");
                                xmlUserName.InnerText = Convert.ToString(userDR["FirstName"] + " " + userDR["LastName"]);
                                xmlUser.AppendChild(xmlUserName);
                                #endregion

                                #region "CompCount"
                                XmlElement xmlInvited = xmldocument1.CreateElement("CompCount");
                                xmlInvited.InnerText = Convert.ToString(CompCount);
                                xmlUser.AppendChild(xmlInvited);
                                #endregion

                                #region "CratedBy"
                                XmlElement xmlCompCount = xmldocument1.CreateElement("CratedBy");
                                xmlCompCount.InnerText = Convert.ToString(userDR["CreatedName"]);
                                xmlUser.AppendChild(xmlCompCount);
                                #endregion

                                #region "AdultStatus"
                                XmlElement xmlAdultStatus = xmldocument1.CreateElement("AdultStatus");
                                xmlAdultStatus.InnerText = Convert.ToString(AdultStatusNo);
                                xmlUser.AppendChild(xmlAdultStatus);
                                #endregion

                                #region "CompParentCount"
                                XmlElement xmlAddedCompCount = xmldocument1.CreateElement("AddedCompCount");
                                xmlAddedCompCount.InnerText = Convert.ToString(CompParentCount);
                                xmlUser.AppendChild(xmlAddedCompCount);
                                #endregion

                                #region "Parent Detail"
                                // The last parent row wins. With none, ParentId stays 0 and
                                // ParentName stays empty, and both elements are written either
                                // way.
                                DataTable ocDtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                if (ocDtParent == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                int ParentId = 0;
                                string ParentName = string.Empty;
                                foreach (DataRow dr1 in ocDtParent.Rows)
                                {
                                    ParentId = Convert.ToInt32(dr1["UserId"]);
                                    ParentName = Convert.ToString(dr1["FirstName"] + " " + dr1["LastName"]);
                                }
                                XmlElement xmlParentId = xmldocument1.CreateElement("ParentId");
                                xmlParentId.InnerText = Convert.ToString(ParentId);
                                xmlUser.AppendChild(xmlParentId);
                                XmlElement xmlParentName = xmldocument1.CreateElement("ParentName");
                                xmlParentName.InnerText = Convert.ToString(ParentName);
                                xmlUser.AppendChild(xmlParentName);
                                #endregion

                                #region "Waitings"
                                XmlElement xmlWaitings = xmldocument1.CreateElement("Waitings");
                                xmlUser.AppendChild(xmlWaitings);
                                // One Waiting entry per matching occasion, holding the occasion
                                // id, its name and the member's table at that occasion.
                                foreach (DataRow ocdr1 in waitingrow)
                                {
                                    XmlElement xmlWaiting = xmldocument1.CreateElement("Waiting");
                                    xmlWaitings.AppendChild(xmlWaiting);

                                    int occId = Convert.ToInt32(ocdr1["OccId"]);
                                    string occName = Convert.ToString(ocdr1["OccName"]);

                                    #region "OccId"
                                    XmlElement OccId = xmldocument1.CreateElement("OccId");
                                    OccId.InnerText = Convert.ToString(occId);
                                    xmlWaiting.AppendChild(OccId);
                                    #endregion

                                    #region "OccName"
                                    XmlElement OccName = xmldocument1.CreateElement("OccName");
                                    OccName.InnerText = Convert.ToString(occName);
                                    xmlWaiting.AppendChild(OccName);
                                    #endregion

                                    #region "TableId"
                                    // TableId and TableName are created here but appended only
                                    // after the lookup, so they always follow OccName inside the
                                    // entry.
                                    XmlElement xmltableid = xmldocument1.CreateElement("TableId");

                                    #endregion

                                    #region "TableName"
                                    XmlElement xmltablename = xmldocument1.CreateElement("TableName");

                                    #endregion

                                    DataTable ocdt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, occId);
                                    if (ocdt1 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    // No seating row gives empty text in both elements. With
                                    // several rows, only the last row's id and name are kept. A
                                    // DBNull TableId throws.
                                    if (ocdt1.Rows.Count == 0)
                                    {
                                        xmltableid.InnerText = "";
                                        xmltablename.InnerText = "";
                                        xmlWaiting.AppendChild(xmltableid);
                                        xmlWaiting.AppendChild(xmltablename);
                                    }
                                    else
                                    {
                                        int ID = 0;
                                        string Name = string.Empty;

                                        foreach (DataRow dr1 in ocdt1.Rows)
                                        {
                                            ID = Convert.ToInt32(dr1["TableId"]);
                                            Name = Convert.ToString(dr1["TableName"]);
                                        }
                                        xmltableid.InnerText = Convert.ToString(ID);
                                        xmlWaiting.AppendChild(xmltableid);
                                        xmltablename.InnerText = Name;
                                        xmlWaiting.AppendChild(xmltablename);
                                    }
                                }
                                #endregion

                                #region "Attendings&NonAttendings"
                                // Empty Attendings and NonAttendings keep the same child layout as
                                // the other status branches.
                                XmlElement xmlAttendings = xmldocument1.CreateElement("Attendings");
                                xmlUser.AppendChild(xmlAttendings);

                                XmlElement xmlNonAttendings = xmldocument1.CreateElement("NonAttendings");
                                xmlUser.AppendChild(xmlNonAttendings);
                                #endregion
                            }
                            #endregion
                        }
                        else if (vFAttend == 1)
                        {
                            #region "Attending"
                            // With vFAttend 1, only members attending at least one occasion get
                            // full details.
                            DataRow[] AttendngRows = ocdtoccname.Select("GuestStatus='1'");
                            if (AttendngRows.Length != 0)
                            {
                                #region "UserId"
                                XmlElement xmlUserId = xmldocument1.CreateElement("UserId");
                                xmlUserId.InnerText = Convert.ToString(userDR["UserId"]);
                                xmlUser.AppendChild(xmlUserId);
                                #endregion

                                #region "UserName"
                                XmlElement xmlUserName = xmldocument1.CreateElement("UserName");
                                xmlUserName.InnerText = Convert.ToString(userDR["FirstName"] + " " + userDR["LastName"]);
                                xmlUser.AppendChild(xmlUserName);
                                #endregion

                                #region "CompCount"
                                XmlElement xmlInvited = xmldocument1.CreateElement("CompCount");
                                xmlInvited.InnerText = Convert.ToString(CompCount);
                                xmlUser.AppendChild(xmlInvited);
                                #endregion

                                #region "CratedBy"
                                XmlElement xmlCompCount = xmldocument1.CreateElement("CratedBy");
                                xmlCompCount.InnerText = Convert.ToString(userDR["CreatedName"]);
                                xmlUser.AppendChild(xmlCompCount);
                                #endregion

                                #region "AdultStatus"
                                XmlElement xmlAdultStatus = xmldocument1.CreateElement("AdultStatus");
                                xmlAdultStatus.InnerText = Convert.ToString(AdultStatusNo);
                                xmlUser.AppendChild(xmlAdultStatus);
                                #endregion

                                #region "CompParentCount"
                                XmlElement xmlAddedCompCount = xmldocument1.CreateElement("AddedCompCount");
                                xmlAddedCompCount.InnerText = Convert.ToString(CompParentCount);
                                xmlUser.AppendChild(xmlAddedCompCount);
                                #endregion

                                #region "Parent Detail"
                                DataTable ocDtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                if (ocDtParent == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                int ParentId = 0;
                                string ParentName = string.Empty;
                                foreach (DataRow dr1 in ocDtParent.Rows)
                                {
                                    ParentId = Convert.ToInt32(dr1["UserId"]);
                                    ParentName = Convert.ToString(dr1["FirstName"] + " " + dr1["LastName"]);
                                }
                                XmlElement xmlParentId = xmldocument1.CreateElement("ParentId");
                                xmlParentId.InnerText = Convert.ToString(ParentId);
                                xmlUser.AppendChild(xmlParentId);
                                XmlElement xmlParentName = xmldocument1.CreateElement("ParentName");
                                xmlParentName.InnerText = Convert.ToString(ParentName);
                                xmlUser.AppendChild(xmlParentName);
                                #endregion

                                #region "Waitings"
                                // Waitings is written empty so the layout matches the other
                                // branches; Attendings then receives one Attending per matching
                                // occasion.
                                XmlElement xmlWaitings = xmldocument1.CreateElement("Waitings");
                                xmlUser.AppendChild(xmlWaitings);

                                XmlElement xmlAttendings = xmldocument1.CreateElement("Attendings");
                                xmlUser.AppendChild(xmlAttendings);
                                foreach (DataRow ocdr1 in AttendngRows)
                                {
                                    XmlElement xmlAttending = xmldocument1.CreateElement("Attending");
                                    xmlAttendings.AppendChild(xmlAttending);

                                    int occId = Convert.ToInt32(ocdr1["OccId"]);
                                    string occName = Convert.ToString(ocdr1["OccName"]);

                                    #region "OccId"
                                    XmlElement OccId = xmldocument1.CreateElement("OccId");
                                    OccId.InnerText = Convert.ToString(occId);
                                    xmlAttending.AppendChild(OccId);
                                    #endregion

                                    #region "OccName"
                                    XmlElement OccName = xmldocument1.CreateElement("OccName");
                                    OccName.InnerText = Convert.ToString(occName);
                                    xmlAttending.AppendChild(OccName);
                                    #endregion

                                    #region "TableId"
                                    XmlElement xmltableid = xmldocument1.CreateElement("TableId");

                                    #endregion

                                    #region "TableName"
                                    XmlElement xmltablename = xmldocument1.CreateElement("TableName");

                                    #endregion

                                    // Seating for this member at this attended occasion.
                                    DataTable ocdt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, occId);
                                    if (ocdt1 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (ocdt1.Rows.Count == 0)
                                    {
                                        xmltableid.InnerText = "";
                                        xmltablename.InnerText = "";
                                        xmlAttending.AppendChild(xmltableid);
                                        xmlAttending.AppendChild(xmltablename);
                                    }
                                    else
                                    {
                                        int ID = 0;
                                        string Name = string.Empty;

                                        // If several seating rows exist, the last row's values are
                                        // written.
                                        foreach (DataRow dr1 in ocdt1.Rows)
                                        {
                                            ID = Convert.ToInt32(dr1["TableId"]);
                                            Name = Convert.ToString(dr1["TableName"]);
                                        }
                                        xmltableid.InnerText = Convert.ToString(ID);
                                        xmlAttending.AppendChild(xmltableid);
                                        xmltablename.InnerText = Name;
                                        xmlAttending.AppendChild(xmltablename);
                                    }
                                }

                                #region "NonAttendings"
                                // NonAttendings is empty in this branch.
                                XmlElement xmlNonAttendings = xmldocument1.CreateElement("NonAttendings");
                                xmlUser.AppendChild(xmlNonAttendings);
                                #endregion
                                #endregion
                            }
                            #endregion
                        }
                        else if (vFAttend == 2)
                        {
                            #region "NotAttending"
                            // With vFAttend 2, only members who declined at least one occasion get
                            // full details.
                            DataRow[] NotAttendngRows = ocdtoccname.Select("GuestStatus='2'");
                            if (NotAttendngRows.Length != 0)
                            {
                                #region "UserId"
                                XmlElement xmlUserId = xmldocument1.CreateElement("UserId");
                                xmlUserId.InnerText = Convert.ToString(userDR["UserId"]);
                                xmlUser.AppendChild(xmlUserId);
                                #endregion

                                #region "UserName"
                                XmlElement xmlUserName = xmldocument1.CreateElement("UserName");
                                xmlUserName.InnerText = Convert.ToString(userDR["FirstName"] + " " + userDR["LastName"]);
                                xmlUser.AppendChild(xmlUserName);
                                #endregion

                                #region "CompCount"
                                XmlElement xmlInvited = xmldocument1.CreateElement("CompCount");
                                xmlInvited.InnerText = Convert.ToString(CompCount);
                                xmlUser.AppendChild(xmlInvited);
                                #endregion

                                #region "CratedBy"
                                XmlElement xmlCompCount = xmldocument1.CreateElement("CratedBy");
                                xmlCompCount.InnerText = Convert.ToString(userDR["CreatedName"]);
                                xmlUser.AppendChild(xmlCompCount);
                                #endregion

                                #region "AdultStatus"
                                XmlElement xmlAdultStatus = xmldocument1.CreateElement("AdultStatus");
                                xmlAdultStatus.InnerText = Convert.ToString(AdultStatusNo);
                                xmlUser.AppendChild(xmlAdultStatus);
                                #endregion

                                #region "CompParentCount"
                                XmlElement xmlAddedCompCount = xmldocument1.CreateElement("AddedCompCount");
                                xmlAddedCompCount.InnerText = Convert.ToString(CompParentCount);
                                xmlUser.AppendChild(xmlAddedCompCount);
                                #endregion

                                #region "Parent Detail"
                                DataTable ocDtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                if (ocDtParent == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                int ParentId = 0;
                                string ParentName = string.Empty;
                                foreach (DataRow dr1 in ocDtParent.Rows)
                                {
                                    ParentId = Convert.ToInt32(dr1["UserId"]);
                                    ParentName = Convert.ToString(dr1["FirstName"] + " " + dr1["LastName"]);
                                }
                                XmlElement xmlParentId = xmldocument1.CreateElement("ParentId");
                                xmlParentId.InnerText = Convert.ToString(ParentId);
                                xmlUser.AppendChild(xmlParentId);
                                XmlElement xmlParentName = xmldocument1.CreateElement("ParentName");
                                xmlParentName.InnerText = Convert.ToString(ParentName);
                                xmlUser.AppendChild(xmlParentName);
                                #endregion

                                #region "Waitings"
                                // Empty Waitings and Attendings come first, followed by the filled
                                // NonAttendings list.
                                XmlElement xmlWaitings = xmldocument1.CreateElement("Waitings");
                                xmlUser.AppendChild(xmlWaitings);

                                XmlElement xmlAttendings = xmldocument1.CreateElement("Attendings");
                                xmlUser.AppendChild(xmlAttendings);

                                XmlElement xmlNotAttendings = xmldocument1.CreateElement("NonAttendings");
                                xmlUser.AppendChild(xmlNotAttendings);

                                foreach (DataRow ocdr1 in NotAttendngRows)
                                {
                                    // This builder names the entries NonAttending in every branch.
                                    // The search builder uses NotAttending for the same data in
                                    // some branches, so consumers of both files must accept both
                                    // names.
                                    XmlElement xmlNotAttending = xmldocument1.CreateElement("NonAttending");
                                    xmlNotAttendings.AppendChild(xmlNotAttending);

                                    int occId = Convert.ToInt32(ocdr1["OccId"]);
                                    string occName = Convert.ToString(ocdr1["OccName"]);

                                    #region "OccId"
                                    XmlElement OccId = xmldocument1.CreateElement("OccId");
                                    OccId.InnerText = Convert.ToString(occId);
                                    xmlNotAttending.AppendChild(OccId);
                                    #endregion

                                    #region "OccName"
                                    XmlElement OccName = xmldocument1.CreateElement("OccName");
                                    OccName.InnerText = Convert.ToString(occName);
                                    xmlNotAttending.AppendChild(OccName);
                                    #endregion

                                    #region "TableId"
                                    XmlElement xmltableid = xmldocument1.CreateElement("TableId");

                                    #endregion

                                    #region "TableName"
                                    XmlElement xmltablename = xmldocument1.CreateElement("TableName");

                                    #endregion

                                    // Seating for this member at this declined occasion; the empty
                                    // and last-row rules are the same as in the other lists.
                                    DataTable ocdt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, occId);
                                    if (ocdt1 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (ocdt1.Rows.Count == 0)
                                    {
                                        xmltableid.InnerText = "";
                                        xmltablename.InnerText = "";
                                        xmlNotAttending.AppendChild(xmltableid);
                                        xmlNotAttending.AppendChild(xmltablename);
                                    }
                                    else
                                    {
                                        int ID = 0;
                                        string Name = string.Empty;

                                        foreach (DataRow dr1 in ocdt1.Rows)
                                        {
                                            ID = Convert.ToInt32(dr1["TableId"]);
                                            Name = Convert.ToString(dr1["TableName"]);
                                        }
                                        xmltableid.InnerText = Convert.ToString(ID);
                                        xmlNotAttending.AppendChild(xmltableid);
                                        xmltablename.InnerText = Name;
                                        xmlNotAttending.AppendChild(xmltablename);
                                    }
                                }
                                #endregion
                            }
                            #endregion
                        }
                        else
                        {
                            #region "UserId"
                            // Any other vFAttend value writes full details for every member, even
                            // one with no occasions at all.
                            XmlElement xmlUserId = xmldocument1.CreateElement("UserId");
                            xmlUserId.InnerText = Convert.ToString(userDR["UserId"]);
                            xmlUser.AppendChild(xmlUserId);
                            #endregion

                            #region "UserName"
                            XmlElement xmlUserName = xmldocument1.CreateElement("UserName");
                            xmlUserName.InnerText = Convert.ToString(userDR["FirstName"] + " " + userDR["LastName"]);
                            xmlUser.AppendChild(xmlUserName);
                            #endregion

                            #region "CompCount"
                            XmlElement xmlInvited = xmldocument1.CreateElement("CompCount");
                            xmlInvited.InnerText = Convert.ToString(CompCount);
                            xmlUser.AppendChild(xmlInvited);
                            #endregion

                            #region "CratedBy"
                            XmlElement xmlCompCount = xmldocument1.CreateElement("CratedBy");
                            xmlCompCount.InnerText = Convert.ToString(userDR["CreatedName"]);
                            xmlUser.AppendChild(xmlCompCount);
                            #endregion

                            #region "AdultStatus"
                            XmlElement xmlAdultStatus = xmldocument1.CreateElement("AdultStatus");
                            xmlAdultStatus.InnerText = Convert.ToString(AdultStatusNo);
                            xmlUser.AppendChild(xmlAdultStatus);
                            #endregion

                            #region "CompParentCount"
                            XmlElement xmlAddedCompCount = xmldocument1.CreateElement("AddedCompCount");
                            xmlAddedCompCount.InnerText = Convert.ToString(CompParentCount);
                            xmlUser.AppendChild(xmlAddedCompCount);
                            #endregion

                            #region "Parent Detail"
                            DataTable ocDtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                            if (ocDtParent == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                            int ParentId = 0;
                            string ParentName = string.Empty;
                            foreach (DataRow dr1 in ocDtParent.Rows)
                            {
                                ParentId = Convert.ToInt32(dr1["UserId"]);
                                ParentName = Convert.ToString(dr1["FirstName"] + " " + dr1["LastName"]);
                            }
                            XmlElement xmlParentId = xmldocument1.CreateElement("ParentId");
                            xmlParentId.InnerText = Convert.ToString(ParentId);
                            xmlUser.AppendChild(xmlParentId);
                            XmlElement xmlParentName = xmldocument1.CreateElement("ParentName");
                            xmlParentName.InnerText = Convert.ToString(ParentName);
                            xmlUser.AppendChild(xmlParentName);
                            #endregion

                            #region "Waitings"
                            // In this branch Waitings is always written, even when empty.
                            DataRow[] waitingrow = ocdtoccname.Select("GuestStatus='0'");
                            XmlElement xmlWaitings = xmldocument1.CreateElement("Waitings");
                            xmlUser.AppendChild(xmlWaitings);
                            foreach (DataRow ocdr1 in waitingrow)
                            {
                                XmlElement xmlWaiting = xmldocument1.CreateElement("Waiting");
                                xmlWaitings.AppendChild(xmlWaiting);

                                int occId = Convert.ToInt32(ocdr1["OccId"]);
                                string occName = Convert.ToString(ocdr1["OccName"]);

                                #region "OccId"
                                XmlElement OccId = xmldocument1.CreateElement("OccId");
                                OccId.InnerText = Convert.ToString(occId);
                                xmlWaiting.AppendChild(OccId);
                                #endregion

                                #region "OccName"
                                XmlElement OccName = xmldocument1.CreateElement("OccName");
                                OccName.InnerText = Convert.ToString(occName);
                                xmlWaiting.AppendChild(OccName);
                                #endregion

                                #region "TableId"
                                XmlElement xmltableid = xmldocument1.CreateElement("TableId");

                                #endregion

                                #region "TableName"
                                XmlElement xmltablename = xmldocument1.CreateElement("TableName");

                                #endregion

                                // Seating lookup per waiting occasion, using the same empty and
                                // last-row rules.
                                DataTable ocdt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, occId);
                                if (ocdt1 == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                if (ocdt1.Rows.Count == 0)
                                {
                                    xmltableid.InnerText = "";
                                    xmltablename.InnerText = "";
                                    xmlWaiting.AppendChild(xmltableid);
                                    xmlWaiting.AppendChild(xmltablename);
                                }
                                else
                                {
                                    int ID = 0;
                                    string Name = string.Empty;

                                    foreach (DataRow dr1 in ocdt1.Rows)
                                    {
                                        ID = Convert.ToInt32(dr1["TableId"]);
                                        Name = Convert.ToString(dr1["TableName"]);
                                    }
                                    xmltableid.InnerText = Convert.ToString(ID);
                                    xmlWaiting.AppendChild(xmltableid);
                                    xmltablename.InnerText = Name;
                                    xmlWaiting.AppendChild(xmltablename);
                                }
                            }
                            #endregion

                            #region "Attending"
                            DataRow[] AttendngRows = ocdtoccname.Select("GuestStatus='1'");
                            // Unlike Waitings, Attendings and NonAttendings are written in this
                            // branch only when they have rows, so consumers must treat them as
                            // optional.
                            if (AttendngRows.Length != 0)
                            {
                                XmlElement xmlAttendings = xmldocument1.CreateElement("Attendings");
                                xmlUser.AppendChild(xmlAttendings);
                                foreach (DataRow ocdr1 in AttendngRows)
                                {
                                    XmlElement xmlAttending = xmldocument1.CreateElement("Attending");
                                    xmlAttendings.AppendChild(xmlAttending);

                                    int occId = Convert.ToInt32(ocdr1["OccId"]);
                                    string occName = Convert.ToString(ocdr1["OccName"]);

                                    #region "OccId"
                                    XmlElement OccId = xmldocument1.CreateElement("OccId");
                                    OccId.InnerText = Convert.ToString(occId);
                                    xmlAttending.AppendChild(OccId);
                                    #endregion

                                    #region "OccName"
                                    XmlElement OccName = xmldocument1.CreateElement("OccName");
                                    OccName.InnerText = Convert.ToString(occName);
                                    xmlAttending.AppendChild(OccName);
                                    #endregion

                                    #region "TableId"
                                    XmlElement xmltableid = xmldocument1.CreateElement("TableId");

                                    #endregion

                                    #region "TableName"
                                    XmlElement xmltablename = xmldocument1.CreateElement("TableName");

                                    #endregion

                                    // Seating per attended occasion.
                                    DataTable ocdt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, occId);
                                    if (ocdt1 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (ocdt1.Rows.Count == 0)
                                    {
                                        xmltableid.InnerText = "";
                                        xmltablename.InnerText = "";
                                        xmlAttending.AppendChild(xmltableid);
                                        xmlAttending.AppendChild(xmltablename);
                                    }
                                    else
                                    {
                                        int ID = 0;
                                        string Name = string.Empty;

                                        foreach (DataRow dr1 in ocdt1.Rows)
                                        {
                                            ID = Convert.ToInt32(dr1["TableId"]);
                                            Name = Convert.ToString(dr1["TableName"]);
                                        }
                                        xmltableid.InnerText = Convert.ToString(ID);
                                        xmlAttending.AppendChild(xmltableid);
                                        xmltablename.InnerText = Name;
                                        xmlAttending.AppendChild(xmltablename);
                                    }
                                }
                            }
                            #endregion

                            #region "NonAttending"
                            // NonAttendings appears only when at least one occasion has status 2.
                            DataRow[] NotAttendngRows = ocdtoccname.Select("GuestStatus='2'");
                            if (NotAttendngRows.Length != 0)
                            {
                                XmlElement xmlNotAttendings = xmldocument1.CreateElement("NonAttendings");
                                xmlUser.AppendChild(xmlNotAttendings);
                                foreach (DataRow ocdr1 in NotAttendngRows)
                                {
                                    XmlElement xmlNotAttending = xmldocument1.CreateElement("NonAttending");
                                    xmlNotAttendings.AppendChild(xmlNotAttending);

                                    int occId = Convert.ToInt32(ocdr1["OccId"]);
                                    string occName = Convert.ToString(ocdr1["OccName"]);

                                    #region "OccId"
                                    XmlElement OccId = xmldocument1.CreateElement("OccId");
                                    OccId.InnerText = Convert.ToString(occId);
                                    xmlNotAttending.AppendChild(OccId);
                                    #endregion

                                    #region "OccName"
                                    XmlElement OccName = xmldocument1.CreateElement("OccName");
                                    OccName.InnerText = Convert.ToString(occName);
                                    xmlNotAttending.AppendChild(OccName);
                                    #endregion

                                    #region "TableId"
                                    XmlElement xmltableid = xmldocument1.CreateElement("TableId");

                                    #endregion

                                    #region "TableName"
                                    XmlElement xmltablename = xmldocument1.CreateElement("TableName");

                                    #endregion

                                    // Seating per declined occasion.
                                    DataTable ocdt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, occId);
                                    if (ocdt1 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (ocdt1.Rows.Count == 0)
                                    {
                                        xmltableid.InnerText = "";
                                        xmltablename.InnerText = "";
                                        xmlNotAttending.AppendChild(xmltableid);
                                        xmlNotAttending.AppendChild(xmltablename);
                                    }
                                    else
                                    {
                                        int ID = 0;
                                        string Name = string.Empty;

                                        foreach (DataRow dr1 in ocdt1.Rows)
                                        {
                                            ID = Convert.ToInt32(dr1["TableId"]);
                                            Name = Convert.ToString(dr1["TableName"]);
                                        }
                                        xmltableid.InnerText = Convert.ToString(ID);
                                        xmlNotAttending.AppendChild(xmltableid);
                                        xmltablename.InnerText = Name;
                                        xmlNotAttending.AppendChild(xmltablename);
                                    }
                                }
                            }
                            #endregion
                        }
                        CountUser++;
                    }
                    #endregion
                }
                else
                {
                    #region "GroupCount"

                    // Empty group: GroupCount 0 sits directly under Group, next to the empty Users
                    // element.
                    XmlElement xmlGroupCount = xmldocument1.CreateElement("GroupCount");
                    xmlGroup.AppendChild(xmlGroupCount);
                    xmlGroupCount.InnerText = "0";
                    #endregion
                }


                // Saved only after every member has been processed.
                xmldocument1.Save(pfilepath);
                return true;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetGuestOccListFilterGroup :" + Ex.Message;
                return false;
            }
        }
        #endregion
        
        #region "GetUserBasicDetailsXML"
        /// <summary>
        /// Writes form data for one user under a single UserDetails root. It contains the user's
        /// own fields, the list of users who added guests to the event, the event's groups, and the
        /// country list. The user fields sit directly under the root with no wrapper, followed by
        /// the AddedbyList, Groups and CountryList containers.
        /// </summary>
        public bool GetUserBasicDetailsXML(int vUserId, int vEventId, string pfilepath)
        {
            try
            {
                ClearErrors();
                // The third argument is passed as 0. Each row writes its fields straight under
                // UserDetails, so a result with more than one row would repeat the same element
                // names side by side.
                DataTable ocdt = ocGuest.GetUserBasicDetails(vUserId, vEventId, 0);
                if (ocdt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                XmlDocument xmldocument = new XmlDocument();
                XmlDeclaration xmldeclaration = xmldocument.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldocument.AppendChild(xmldeclaration);

                XmlElement xmlLogin = xmldocument.CreateElement("UserDetails");
                xmldocument.AppendChild(xmlLogin);
                foreach (DataRow dr in ocdt.Rows)
                {
                    #region "UserId"
                    XmlElement xmlUserId = xmldocument.CreateElement("UserId");
                    xmlUserId.InnerText = Convert.ToString(dr["UserId"]);
                    xmlLogin.AppendChild(xmlUserId);
                    #endregion

                    #region "FirstName"
                    XmlElement xmlFirstName = xmldocument.CreateElement("FirstName");
                    xmlFirstName.InnerText = Convert.ToString(dr["FirstName"]);
                    xmlLogin.AppendChild(xmlFirstName);
                    #endregion

                    #region "LastName"
                    XmlElement xmlLastName = xmldocument.CreateElement("LastName");
                    xmlLastName.InnerText = Convert.ToString(dr["LastName"]);
                    xmlLogin.AppendChild(xmlLastName);
                    #endregion

                    #region "GroupId"
                    XmlElement xmlGroupId = xmldocument.CreateElement("GroupId");
                    xmlGroupId.InnerText = Convert.ToString(dr["GroupId"]);
                    xmlLogin.AppendChild(xmlGroupId);
                    #endregion

                    #region "GroupName"
                    XmlElement xmlGroupName = xmldocument.CreateElement("GroupName");
                    xmlGroupName.InnerText = Convert.ToString(dr["GroupName"]);
                    xmlLogin.AppendChild(xmlGroupName);
                    #endregion

                    #region "Email"
                    XmlElement xmlEmail = xmldocument.CreateElement("Email");
                    // An empty or DBNull email leaves the Email element empty; the element itself
                    // is always appended.
                    if (Convert.ToString(dr["Email"]) != string.Empty)
                    {
                        xmlEmail.InnerText = Convert.ToString(dr["Email"]);
                    }
                    xmlLogin.AppendChild(xmlEmail);
                    #endregion

                    #region "ContactNo"
                    XmlElement xmlMobileNo = xmldocument.CreateElement("ContactNo");
                    xmlMobileNo.InnerText = Convert.ToString(dr["ContactNo"]);
                    xmlLogin.AppendChild(xmlMobileNo);
                    #endregion

                    #region "DialingCode"
                    XmlElement xmlDialingId = xmldocument.CreateElement("DialingCode");
                    xmlDialingId.InnerText = Convert.ToString(dr["DialingCode"]);
                    xmlLogin.AppendChild(xmlDialingId);
                    #endregion

                    #region "AdultStatus"
                    XmlElement xmlAdultStatus = xmldocument.CreateElement("AdultStatus");
                    xmlAdultStatus.InnerText = Convert.ToString(dr["AdultStatus"]);
                    xmlLogin.AppendChild(xmlAdultStatus);
                    #endregion

                    #region "CompCount"
                    XmlElement xmlCompCount = xmldocument.CreateElement("CompCount");
                    xmlCompCount.InnerText = Convert.ToString(dr["CompCount"]);
                    xmlLogin.AppendChild(xmlCompCount);
                    #endregion
                }

                #region "AddedbyList"
                // Users who added guests for this event. Each becomes a User element with UserId
                // and UserName under AddedbyList.
                DataTable ocmlist = ocGuest.GetUserCreatedName(vEventId);
                if (ocmlist == null)
                {
                    if (ocGuest.ErrorFlag)
                        throw new Exception(ocGuest.ErrorLog);
                }
                XmlElement xmlAddedbyLists = xmldocument.CreateElement("AddedbyList");
                xmlLogin.AppendChild(xmlAddedbyLists);
                foreach (DataRow dr in ocmlist.Rows)
                {
                    XmlElement xmlAddedbyUser = xmldocument.CreateElement("User");
                    xmlAddedbyLists.AppendChild(xmlAddedbyUser);

                    #region "UserId"
                    XmlElement xmlUserId = xmldocument.CreateElement("UserId");
                    xmlUserId.InnerText = Convert.ToString(dr["UserId"]);
                    xmlAddedbyUser.AppendChild(xmlUserId);
                    #endregion

                    #region "UserName"
                    XmlElement xmlUserName = xmldocument.CreateElement("UserName");
                    xmlUserName.InnerText = Convert.ToString(dr["UserName"]);
                    xmlAddedbyUser.AppendChild(xmlUserName);
                    #endregion
                }
                #endregion

                #region "Group"
                // Group master rows use the columns GGroupId and GGroupName, which are written out
                // as GroupId and GroupName.
                DataTable ocGMasterDT = ocGuest.GetEventGroupMaster(vEventId);
                if (ocGMasterDT == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlElement xmlGroups = xmldocument.CreateElement("Groups");
                xmlLogin.AppendChild(xmlGroups);
                foreach (DataRow dr in ocGMasterDT.Rows)
                {
                    XmlElement xmlgroup = xmldocument.CreateElement("Group");
                    xmlGroups.AppendChild(xmlgroup);

                    #region "GroupId"
                    XmlElement xmlGroupId = xmldocument.CreateElement("GroupId");
                    xmlGroupId.InnerText = Convert.ToString(dr["GGroupId"]);
                    xmlgroup.AppendChild(xmlGroupId);
                    #endregion

                    #region "GroupName"
                    XmlElement xmlGroupName = xmldocument.CreateElement("GroupName");
                    xmlGroupName.InnerText = Convert.ToString(dr["GGroupName"]);
                    xmlgroup.AppendChild(xmlGroupName);
                    #endregion
                }
                #endregion

                #region "CountryList"
                // The country list does not depend on the user or the event. Each row provides
                // CountryId, CountryName and CountryCode.
                DataTable ocCountry = ocGuest.GetCountryList();
                if (ocCountry == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlElement xmlCountryLists = xmldocument.CreateElement("CountryList");
                xmlLogin.AppendChild(xmlCountryLists);
                foreach (DataRow dr in ocCountry.Rows)
                {
                    XmlElement xmlCountry = xmldocument.CreateElement("Country");
                    xmlCountryLists.AppendChild(xmlCountry);

                    #region "CountryId"
                    XmlElement xmlCountryId = xmldocument.CreateElement("CountryId");
                    xmlCountryId.InnerText = Convert.ToString(dr["CountryId"]);
                    xmlCountry.AppendChild(xmlCountryId);
                    #endregion

                    #region "CountryName"
                    XmlElement xmlCountryName = xmldocument.CreateElement("CountryName");
                    xmlCountryName.InnerText = Convert.ToString(dr["CountryName"]);
                    xmlCountry.AppendChild(xmlCountryName);
                    #endregion

                    #region "CountryCode"
                    XmlElement xmlCountryCode = xmldocument.CreateElement("CountryCode");
                    xmlCountryCode.InnerText = Convert.ToString(dr["CountryCode"]);
                    xmlCountry.AppendChild(xmlCountryCode);
                    #endregion
                }
                #endregion

                // Saved only once all four parts are built.
                xmldocument.Save(pfilepath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserBasicDetailsXML :" + ex.Message;
                return false;
            }
        }
        #endregion

        #region "GetGuestCompanionsXML"
        /// <summary>
        /// Writes the companions already added for a guest as Guest entries under a Guests root. A
        /// ShowFlag follows them: 1 when the number of companions equals the guest's allowed
        /// companion count, otherwise 0.
        /// </summary>
        public bool GetGuestCompanionsXML(int vGuestId, int vEventId, string pFilepath)
        {
            try
            {
                ClearErrors();
                // The third argument is passed as 0, the same call the details builders use for
                // their remaining-companion figure.
                DataTable ocdt = ocGuest.GetGuestCompanions(vGuestId, vEventId, 0);
                if (ocdt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Zero is a valid allowance; it is a failure only when ErrorFlag is set.
                int Compcount = ocGuest.GetGuestCompCount(vGuestId, vEventId);
                if (Compcount == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // Incremented once per companion written, so it ends equal to the row count of
                // ocdt.
                int Count = 0;

                XmlDocument xmldocument = new XmlDocument();
                XmlDeclaration xmldeclaration = xmldocument.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldocument.AppendChild(xmldeclaration);

                XmlElement xmlRoot = xmldocument.CreateElement("Guests");
                xmldocument.AppendChild(xmlRoot);

                foreach (DataRow dr in ocdt.Rows)
                {
                    XmlElement xmlGuest = xmldocument.CreateElement("Guest");
                    xmlRoot.AppendChild(xmlGuest);
                    #region "UserId"
                    XmlElement xmlUserId = xmldocument.CreateElement("UserId");
                    xmlUserId.InnerText = Convert.ToString(dr["UserId"]);
                    xmlGuest.AppendChild(xmlUserId);
                    #endregion

                    #region "FirstName"
                    XmlElement xmlFristName = xmldocument.CreateElement("FirstName");
                    xmlFristName.InnerText = Convert.ToString(dr["FirstName"]);
                    xmlGuest.AppendChild(xmlFristName);
                    #endregion

                    #region "LastName"
                    XmlElement xmlLastName = xmldocument.CreateElement("LastName");
                    xmlLastName.InnerText = Convert.ToString(dr["LastName"]);
                    xmlGuest.AppendChild(xmlLastName);
                    #endregion

                    #region "GenderId"
                    XmlElement xmlGenderId = xmldocument.CreateElement("GenderId");
                    xmlGenderId.InnerText = Convert.ToString(dr["GenderId"]);
                    xmlGuest.AppendChild(xmlGenderId);
                    #endregion

                    #region "Gender"
                    XmlElement xmlGender = xmldocument.CreateElement("Gender");
                    xmlGender.InnerText = Convert.ToString(dr["Gender"]);
                    xmlGuest.AppendChild(xmlGender);
                    #endregion

                    #region "GroupId"
                    XmlElement xmlGroupId = xmldocument.CreateElement("GroupId");
                    xmlGroupId.InnerText = Convert.ToString(dr["GroupId"]);
                    xmlGuest.AppendChild(xmlGroupId);
                    #endregion

                    #region "GroupName"
                    XmlElement xmlGroupName = xmldocument.CreateElement("GroupName");
                    xmlGroupName.InnerText = Convert.ToString(dr["GroupName"]);
                    xmlGuest.AppendChild(xmlGroupName);
                    #endregion

                    #region "AdultStatus"
                    XmlElement xmlAdultStatus = xmldocument.CreateElement("AdultStatus");
                    xmlAdultStatus.InnerText = Convert.ToString(dr["AdultStatus"]);
                    xmlGuest.AppendChild(xmlAdultStatus);
                    #endregion

                    Count++;
                }

                // Examples: an allowance of 2 with two companions gives 1; an allowance of 2 with
                // one companion gives 0; an allowance of 0 with no companions gives 1. Any
                // mismatch, above or below, gives 0.
                int showflag = 0;
                if (Count == Compcount)
                {
                    showflag = 1;
                }
                // ShowFlag is a sibling of the Guest elements and comes after all of them under
                // Guests.
                XmlElement xmlShowFlag = xmldocument.CreateElement("ShowFlag");
                xmlShowFlag.InnerText = showflag.ToString();
                xmlRoot.AppendChild(xmlShowFlag);

                xmldocument.Save(pFilepath);
                return true;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetGuestCompanionsXML :" + Ex.Message;
                return false;
            }
        }
        #endregion

        #region "GetGuestOccListFilterSearchXML"
        /// <summary>
        /// Writes the event's guest list grouped by guest group, after a search. vSearchStr is
        /// passed to the user query, vFOccId to the per-user occasion query, and vFAttend picks the
        /// status filter as in the group builder. vFilterUserId, when not empty, is a
        /// comma-separated list of creator ids. It takes priority over the role-4 rule that limits
        /// the list to guests the logged-in user created.
        /// </summary>
        public bool GetGuestOccListFilterSearchXML(int vEventId, int vOrderBy, string vFOccId, int vFAttend, string vSearchStr, int vLUserId, string pfilepath, string vFilterUserId = "")
        {
            try
            {
                ClearErrors();

                #region "Role Id"
                // The role only limits rows when vFilterUserId is empty. Zero without ErrorFlag is
                // a normal value.
                int RoleType = ocGuest.GetUserEventRole(vLUserId, vEventId);
                if (RoleType == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                #endregion

                // Unlike the group builder, every role gets the full event query here; any
                // restriction happens later through a CreatedBy filter on the result.
                DataTable ocdt = ocGuest.GetEventUserOrderBy(vEventId, vOrderBy, vSearchStr);
                if (ocdt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                XmlDocument xmldocument1 = new XmlDocument();
                XmlDeclaration xmldeclaration = xmldocument1.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldocument1.AppendChild(xmldeclaration);

                XmlElement xmlGroups = xmldocument1.CreateElement("Groups");
                xmldocument1.AppendChild(xmlGroups);

                // Collects the distinct GuestGroupId values of the result through DataView.ToTable
                // with distinct set to true. Rows in groups 3, 3 and 5 give two groups, 3 and 5.
                // Groups with no matching users never appear.
                DataTable ocdtGroups = ocdt.DefaultView.ToTable(true, "GuestGroupId");

                foreach (DataRow dr in ocdtGroups.Rows)
                {
                    int vGroupId = Convert.ToInt32(dr["GuestGroupId"]);

                    // An empty name is accepted unless the helper flags an error, in which case
                    // the group is written with an empty GroupName.
                    string GroupName = ocGuest.GetGroupName(vGroupId, vEventId);
                    if (GroupName == string.Empty)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    DataRow[] EventGroupRows;
                    if (vFilterUserId != "")
                    {
                        // Each id is trimmed and parsed to int, so " 12, 7" becomes "12,7" for the
                        // IN list. A non-numeric entry throws FormatException and fails the whole
                        // file.
                        string vCreatorList = string.Join(",", vFilterUserId.Split(',').Select(s => Convert.ToInt32(s.Trim())));
                        // Combines the group filter with the creator list, giving for example
                        // GuestGroupId='3' And CreatedBy in (12,7).
                        EventGroupRows = ocdt.Select("GuestGroupId='" + Convert.ToInt32(vGroupId) + "' And CreatedBy in (" + vCreatorList + ")");
                    }
                    else
                    {
                        if (RoleType == 4)
                        {
                            // Role 4 without an explicit creator list sees only the guests it
                            // created itself.
                            EventGroupRows = ocdt.Select("GuestGroupId='" + Convert.ToInt32(vGroupId) + "' And CreatedBy='" + vLUserId + "'");
                        }
                        else
                        {
                            EventGroupRows = ocdt.Select("GuestGroupId='" + Convert.ToInt32(vGroupId) + "'");
                        }
                    }

                    // Group, GroupId and GroupName are written for every distinct group, even when
                    // the creator filter left the group with no users.
                    XmlElement xmlGroup = xmldocument1.CreateElement("Group");
                    xmlGroups.AppendChild(xmlGroup);

                    XmlElement xmlGroupId = xmldocument1.CreateElement("GroupId");
                    xmlGroup.AppendChild(xmlGroupId);

                    XmlElement xmlGroupName = xmldocument1.CreateElement("GroupName");
                    xmlGroup.AppendChild(xmlGroupName);

                    xmlGroupId.InnerText = Convert.ToString(vGroupId);
                    xmlGroupName.InnerText = Convert.ToString(GroupName);

                    // With no rows after filtering, the Group has no Users element and no
                    // GroupCount. The group builder instead writes a GroupCount of 0.
                    if (EventGroupRows.Length != 0)
                    {
                        int CountUser = 0;
                        int rowcount = EventGroupRows.Length;

                        #region "Users List"
                        XmlElement xmlUsers = xmldocument1.CreateElement("Users");
                        xmlGroup.AppendChild(xmlUsers);
                        // Each User is appended before the status check. A user with no occasion
                        // in the requested status therefore leaves a User holding only GroupCount.
                        foreach (DataRow userDR in EventGroupRows)
                        {
                            XmlElement xmlUser = xmldocument1.CreateElement("User");
                            xmlUsers.AppendChild(xmlUser);

                            int vUserId = Convert.ToInt32(userDR["UserId"]);
                            string FirstName = Convert.ToString(userDR["FirstName"]);
                            string LastName = Convert.ToString(userDR["LastName"]);

                            #region "GroupCount"

                            XmlElement xmlGroupCount = xmldocument1.CreateElement("GroupCount");
                            xmlUser.AppendChild(xmlGroupCount);
                            // The number of users in this group after filtering, repeated on every
                            // User.
                            xmlGroupCount.InnerText = Convert.ToString(rowcount);
                            #endregion

                            #region "CompanionCount"
                            // Allowed companions; zero is only a failure when ErrorFlag is set.
                            int CompCount = ocGuest.GetGuestCompCount(vUserId, vEventId);
                            if (CompCount == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            #endregion

                            #region "AdultStatus"
                            int AdultStatusNo = 0;
                            if (AdultStatusNo == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            #endregion

                            #region "CompParentCount"
                            // Written later as AddedCompCount; zero with ErrorFlag clear is a
                            // normal value.
                            int CompParentCount = ocGuest.GetParentCompCount(vUserId, vEventId);
                            if (CompParentCount == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            #endregion

                            // Occasions of this user narrowed by vFOccId. GuestStatus '0', '1' and
                            // '2' sort them into the waiting, attending and not-attending lists.
                            DataTable ocdtoccname = ocGuest.GetUserAllOneOcc(vUserId, vEventId, vFOccId);
                            if (ocdtoccname == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            if (vFAttend == 0)
                            {
                                #region "Waiting"
                                DataRow[] waitingrow = ocdtoccname.Select("GuestStatus='0'");
                                if (waitingrow.Length != 0)
                                {
                                    #region "UserId"
                                    XmlElement xmlUserId = xmldocument1.CreateElement("UserId");
                                    xmlUserId.InnerText = Convert.ToString(userDR["UserId"]);
                                    xmlUser.AppendChild(xmlUserId);
                                    #endregion

                                    #region "UserName"
                                    XmlElement xmlUserName = xmldocument1.CreateElement("UserName");
                                    xmlUserName.InnerText = Convert.ToString(userDR["FirstName"] + " " + userDR["LastName"]);
                                    xmlUser.AppendChild(xmlUserName);
                                    #endregion

                                    #region "CratedBy"
                                    // Element order in this builder is UserId, UserName, CratedBy,
                                    // CompCount. The group builder writes CompCount before
                                    // CratedBy, so consumers that read by position see different
                                    // layouts in the two files.
                                    XmlElement xmlCompCount = xmldocument1.CreateElement("CratedBy");
                                    xmlCompCount.InnerText = Convert.ToString(userDR["CreatedName"]);
                                    xmlUser.AppendChild(xmlCompCount);
                                    #endregion

                                    #region "CompCount"
                                    XmlElement xmlInvited = xmldocument1.CreateElement("CompCount");
                                    xmlInvited.InnerText = Convert.ToString(CompCount);
                                    xmlUser.AppendChild(xmlInvited);
                                    #endregion

                                    #region "CompParentCount"
                                    XmlElement xmlAddedCompCount = xmldocument1.CreateElement("AddedCompCount");
                                    xmlAddedCompCount.InnerText = Convert.ToString(CompParentCount);
                                    xmlUser.AppendChild(xmlAddedCompCount);
                                    #endregion

                                    #region "AdultStatus"
                                    XmlElement xmlAdultStatus = xmldocument1.CreateElement("AdultStatus");
                                    xmlAdultStatus.InnerText = Convert.ToString(AdultStatusNo);
                                    xmlUser.AppendChild(xmlAdultStatus);
                                    #endregion

                                    #region "Parent Detail"
                                    // The last parent row wins. With none, ParentId stays 0 and
                                    // ParentName stays empty.
                                    DataTable ocDtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (ocDtParent == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    int ParentId = 0;
                                    string ParentName = string.Empty;
                                    foreach (DataRow dr1 in ocDtParent.Rows)
                                    {
                                        ParentId = Convert.ToInt32(dr1["UserId"]);
                                        ParentName = Convert.ToString(dr1["FirstName"] + " " + dr1["LastName"]);
                                    }
                                    XmlElement xmlParentId = xmldocument1.CreateElement("ParentId");
                                    xmlParentId.InnerText = Convert.ToString(ParentId);
                                    xmlUser.AppendChild(xmlParentId);
                                    XmlElement xmlParentName = xmldocument1.CreateElement("ParentName");
                                    xmlParentName.InnerText = Convert.ToString(ParentName);
                                    xmlUser.AppendChild(xmlParentName);
                                    #endregion

                                    #region "Waitings"
                                    XmlElement xmlWaitings = xmldocument1.CreateElement("Waitings");
                                    xmlUser.AppendChild(xmlWaitings);
                                    foreach (DataRow ocdr1 in waitingrow)
                                    {
                                        XmlElement xmlWaiting = xmldocument1.CreateElement("Waiting");
                                        xmlWaitings.AppendChild(xmlWaiting);

                                        int occId = Convert.ToInt32(ocdr1["OccId"]);
                                        string occName = Convert.ToString(ocdr1["OccName"]);

                                        #region "OccId"
                                        XmlElement OccId = xmldocument1.CreateElement("OccId");
                                        OccId.InnerText = Convert.ToString(occId);
                                        xmlWaiting.AppendChild(OccId);
                                        #endregion

                                        #region "OccName"
                                        XmlElement OccName = xmldocument1.CreateElement("OccName");
                                        OccName.InnerText = Convert.ToString(occName);
                                        xmlWaiting.AppendChild(OccName);
                                        #endregion

                                        #region "TableId"
                                        // Here the table elements are appended immediately and
                                        // filled after the lookup. The resulting order inside the
                                        // entry is the same as in the group builder.
                                        XmlElement xmltableid = xmldocument1.CreateElement("TableId");
                                        xmlWaiting.AppendChild(xmltableid);
                                        #endregion

                                        #region "TableName"
                                        XmlElement xmltablename = xmldocument1.CreateElement("TableName");
                                        xmlWaiting.AppendChild(xmltablename);
                                        #endregion

                                        DataTable ocdt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, occId);
                                        if (ocdt1 == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }

                                        // No seating row leaves both elements empty. With several
                                        // rows, the last row's id and name are written.
                                        if (ocdt1.Rows.Count == 0)
                                        {
                                            xmltableid.InnerText = "";
                                            xmltablename.InnerText = "";
                                        }
                                        else
                                        {
                                            int ID = 0;
                                            string Name = string.Empty;

                                            foreach (DataRow dr1 in ocdt1.Rows)
                                            {
                                                ID = Convert.ToInt32(dr1["TableId"]);
                                                Name = Convert.ToString(dr1["TableName"]);
                                            }
                                            xmltableid.InnerText = Convert.ToString(ID);
                                            xmltablename.InnerText = Name;
                                        }
                                    }
                                    #endregion

                                    #region "Attendings&NonAttendings"
                                    // Empty Attendings and NonAttendings keep a consistent layout
                                    // when filtering by waiting.
                                    XmlElement xmlAttendings = xmldocument1.CreateElement("Attendings");
                                    xmlUser.AppendChild(xmlAttendings);

                                    XmlElement xmlNonAttendings = xmldocument1.CreateElement("NonAttendings");
                                    xmlUser.AppendChild(xmlNonAttendings);
                                    #endregion
                                }
                                #endregion
                            }
                            else if (vFAttend == 1)
                            {
                                #region "Attending"
                                // With vFAttend 1, only users attending at least one occasion get
                                // full details.
                                DataRow[] AttendngRows = ocdtoccname.Select("GuestStatus='1'");
                                if (AttendngRows.Length != 0)
                                {
                                    #region "UserId"
                                    XmlElement xmlUserId = xmldocument1.CreateElement("UserId");
                                    xmlUserId.InnerText = Convert.ToString(userDR["UserId"]);
                                    xmlUser.AppendChild(xmlUserId);
                                    #endregion

                                    #region "UserName"
                                    XmlElement xmlUserName = xmldocument1.CreateElement("UserName");
                                    xmlUserName.InnerText = Convert.ToString(userDR["FirstName"] + " " + userDR["LastName"]);
                                    xmlUser.AppendChild(xmlUserName);
                                    #endregion

                                    #region "CratedBy"
                                    XmlElement xmlCompCount = xmldocument1.CreateElement("CratedBy");
                                    xmlCompCount.InnerText = Convert.ToString(userDR["CreatedName"]);
                                    xmlUser.AppendChild(xmlCompCount);
                                    #endregion

                                    #region "CompCount"
                                    XmlElement xmlInvited = xmldocument1.CreateElement("CompCount");
                                    xmlInvited.InnerText = Convert.ToString(CompCount);
                                    xmlUser.AppendChild(xmlInvited);
                                    #endregion

                                    #region "CompParentCount"
                                    XmlElement xmlAddedCompCount = xmldocument1.CreateElement("AddedCompCount");
                                    xmlAddedCompCount.InnerText = Convert.ToString(CompParentCount);
                                    xmlUser.AppendChild(xmlAddedCompCount);
                                    #endregion

                                    #region "AdultStatus"
                                    XmlElement xmlAdultStatus = xmldocument1.CreateElement("AdultStatus");
                                    xmlAdultStatus.InnerText = Convert.ToString(AdultStatusNo);
                                    xmlUser.AppendChild(xmlAdultStatus);
                                    #endregion

                                    #region "Parent Detail"
                                    DataTable ocDtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (ocDtParent == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    int ParentId = 0;
                                    string ParentName = string.Empty;
                                    foreach (DataRow dr1 in ocDtParent.Rows)
                                    {
                                        ParentId = Convert.ToInt32(dr1["UserId"]);
                                        ParentName = Convert.ToString(dr1["FirstName"] + " " + dr1["LastName"]);
                                    }
                                    XmlElement xmlParentId = xmldocument1.CreateElement("ParentId");
                                    xmlParentId.InnerText = Convert.ToString(ParentId);
                                    xmlUser.AppendChild(xmlParentId);
                                    XmlElement xmlParentName = xmldocument1.CreateElement("ParentName");
                                    xmlParentName.InnerText = Convert.ToString(ParentName);
                                    xmlUser.AppendChild(xmlParentName);
                                    #endregion

                                    #region "Waitings-Attendings"
                                    // Waitings is written empty ahead of the filled Attendings
                                    // list.
                                    XmlElement xmlWaitings = xmldocument1.CreateElement("Waitings");
                                    xmlUser.AppendChild(xmlWaitings);

                                    XmlElement xmlAttendings = xmldocument1.CreateElement("Attendings");
                                    xmlUser.AppendChild(xmlAttendings);
                                    foreach (DataRow ocdr1 in AttendngRows)
                                    {
                                        XmlElement xmlAttending = xmldocument1.CreateElement("Attending");
                                        xmlAttendings.AppendChild(xmlAttending);

                                        int occId = Convert.ToInt32(ocdr1["OccId"]);
                                        string occName = Convert.ToString(ocdr1["OccName"]);

                                        #region "OccId"
                                        XmlElement OccId = xmldocument1.CreateElement("OccId");
                                        OccId.InnerText = Convert.ToString(occId);
                                        xmlAttending.AppendChild(OccId);
                                        #endregion

                                        #region "OccName"
                                        XmlElement OccName = xmldocument1.CreateElement("OccName");
                                        OccName.InnerText = Convert.ToString(occName);
                                        xmlAttending.AppendChild(OccName);
                                        #endregion

                                        #region "TableId"
                                        XmlElement xmltableid = xmldocument1.CreateElement("TableId");
                                        xmlAttending.AppendChild(xmltableid);
                                        #endregion

                                        #region "TableName"
                                        XmlElement xmltablename = xmldocument1.CreateElement("TableName");
                                        xmlAttending.AppendChild(xmltablename);
                                        #endregion

                                        DataTable ocdt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, occId);
                                        if (ocdt1 == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }

                                        if (ocdt1.Rows.Count == 0)
                                        {
                                            xmltableid.InnerText = "";
                                            xmltablename.InnerText = "";
                                        }
                                        else
                                        {
                                            int ID = 0;
                                            string Name = string.Empty;

                                            // The last seating row wins if there are several.
                                            foreach (DataRow dr1 in ocdt1.Rows)
                                            {
                                                ID = Convert.ToInt32(dr1["TableId"]);
                                                Name = Convert.ToString(dr1["TableName"]);
                                            }
                                            xmltableid.InnerText = Convert.ToString(ID);
                                            xmltablename.InnerText = Name;
                                        }
                                    }

                                    #region "Non Attendings"
                                    // This branch names the empty list NonAttendings. The
                                    // not-attending and unfiltered branches below use
                                    // NotAttendings instead.
                                    XmlElement xmlNonAttendings = xmldocument1.CreateElement("NonAttendings");
                                    xmlUser.AppendChild(xmlNonAttendings);
                                    #endregion
                                    #endregion
                                }
                                #endregion
                            }
                            else if (vFAttend == 2)
                            {
                                #region "NotAttending"
                                // With vFAttend 2, only users who declined at least one occasion
                                // get full details.
                                DataRow[] NotAttendngRows = ocdtoccname.Select("GuestStatus='2'");
                                if (NotAttendngRows.Length != 0)
                                {
                                    #region "UserId"
                                    XmlElement xmlUserId = xmldocument1.CreateElement("UserId");
                                    xmlUserId.InnerText = Convert.ToString(userDR["UserId"]);
                                    xmlUser.AppendChild(xmlUserId);
                                    #endregion

                                    #region "UserName"
                                    XmlElement xmlUserName = xmldocument1.CreateElement("UserName");
                                    xmlUserName.InnerText = Convert.ToString(userDR["FirstName"] + " " + userDR["LastName"]);
                                    xmlUser.AppendChild(xmlUserName);
                                    #endregion

                                    #region "CratedBy"
                                    XmlElement xmlCompCount = xmldocument1.CreateElement("CratedBy");
                                    xmlCompCount.InnerText = Convert.ToString(userDR["CreatedName"]);
                                    xmlUser.AppendChild(xmlCompCount);
                                    #endregion

                                    #region "CompCount"
                                    XmlElement xmlInvited = xmldocument1.CreateElement("CompCount");
                                    xmlInvited.InnerText = Convert.ToString(CompCount);
                                    xmlUser.AppendChild(xmlInvited);
                                    #endregion

                                    #region "CompParentCount"
                                    XmlElement xmlAddedCompCount = xmldocument1.CreateElement("AddedCompCount");
                                    xmlAddedCompCount.InnerText = Convert.ToString(CompParentCount);
                                    xmlUser.AppendChild(xmlAddedCompCount);
                                    #endregion

                                    #region "AdultStatus"
                                    XmlElement xmlAdultStatus = xmldocument1.CreateElement("AdultStatus");
                                    xmlAdultStatus.InnerText = Convert.ToString(AdultStatusNo);
                                    xmlUser.AppendChild(xmlAdultStatus);
                                    #endregion

                                    #region "Parent Detail"
                                    DataTable ocDtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (ocDtParent == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    int ParentId = 0;
                                    string ParentName = string.Empty;
                                    foreach (DataRow dr1 in ocDtParent.Rows)
                                    {
                                        ParentId = Convert.ToInt32(dr1["UserId"]);
                                        ParentName = Convert.ToString(dr1["FirstName"] + " " + dr1["LastName"]);
                                    }
                                    XmlElement xmlParentId = xmldocument1.CreateElement("ParentId");
                                    xmlParentId.InnerText = Convert.ToString(ParentId);
                                    xmlUser.AppendChild(xmlParentId);
                                    XmlElement xmlParentName = xmldocument1.CreateElement("ParentName");
                                    xmlParentName.InnerText = Convert.ToString(ParentName);
                                    xmlUser.AppendChild(xmlParentName);
                                    #endregion

                                    #region "Waitings-Attendings-NotAttendings"
                                    XmlElement xmlWaitings = xmldocument1.CreateElement("Waitings");
                                    xmlUser.AppendChild(xmlWaitings);

                                    XmlElement xmlAttendings = xmldocument1.CreateElement("Attendings");
                                    xmlUser.AppendChild(xmlAttendings);

                                    // The names here are NotAttendings and NotAttending, unlike
                                    // the NonAttendings used in the waiting and attending branches
                                    // and throughout the group builder.
                                    XmlElement xmlNotAttendings = xmldocument1.CreateElement("NotAttendings");
                                    xmlUser.AppendChild(xmlNotAttendings);

                                    foreach (DataRow ocdr1 in NotAttendngRows)
                                    {
                                        XmlElement xmlNotAttending = xmldocument1.CreateElement("NotAttending");
                                        xmlNotAttendings.AppendChild(xmlNotAttending);

                                        int occId = Convert.ToInt32(ocdr1["OccId"]);
                                        string occName = Convert.ToString(ocdr1["OccName"]);

                                        #region "OccId"
                                        XmlElement OccId = xmldocument1.CreateElement("OccId");
                                        OccId.InnerText = Convert.ToString(occId);
                                        xmlNotAttending.AppendChild(OccId);
                                        #endregion

                                        #region "OccName"
                                        XmlElement OccName = xmldocument1.CreateElement("OccName");
                                        OccName.InnerText = Convert.ToString(occName);
                                        xmlNotAttending.AppendChild(OccName);
                                        #endregion

                                        #region "TableId"
                                        XmlElement xmltableid = xmldocument1.CreateElement("TableId");
                                        xmlNotAttending.AppendChild(xmltableid);
                                        #endregion

                                        #region "TableName"
                                        XmlElement xmltablename = xmldocument1.CreateElement("TableName");
                                        xmlNotAttending.AppendChild(xmltablename);
                                        #endregion

                                        // Seating per declined occasion, using the same empty and
                                        // last-row rules.
                                        DataTable ocdt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, occId);
                                        if (ocdt1 == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }

                                        if (ocdt1.Rows.Count == 0)
                                        {
                                            xmltableid.InnerText = "";
                                            xmltablename.InnerText = "";
                                        }
                                        else
                                        {
                                            int ID = 0;
                                            string Name = string.Empty;

                                            foreach (DataRow dr1 in ocdt1.Rows)
                                            {
                                                ID = Convert.ToInt32(dr1["TableId"]);
                                                Name = Convert.ToString(dr1["TableName"]);
                                            }
                                            xmltableid.InnerText = Convert.ToString(ID);
                                            xmltablename.InnerText = Name;
                                        }
                                    }
                                    #endregion
                                }
                                #endregion
                            }
                            else
                            {
                                #region "UserId"
                                // Unfiltered: every user gets all three lists, and each list is
                                // written even when empty, which differs from the group builder's
                                // unfiltered branch.
                                XmlElement xmlUserId = xmldocument1.CreateElement("UserId");
                                xmlUserId.InnerText = Convert.ToString(userDR["UserId"]);
                                xmlUser.AppendChild(xmlUserId);
                                #endregion

                                #region "UserName"
                                XmlElement xmlUserName = xmldocument1.CreateElement("UserName");
                                xmlUserName.InnerText = Convert.ToString(userDR["FirstName"] + " " + userDR["LastName"]);
                                xmlUser.AppendChild(xmlUserName);
                                #endregion

                                #region "CratedBy"
                                XmlElement xmlCompCount = xmldocument1.CreateElement("CratedBy");
                                xmlCompCount.InnerText = Convert.ToString(userDR["CreatedName"]);
                                xmlUser.AppendChild(xmlCompCount);
                                #endregion

                                #region "CompCount"
                                XmlElement xmlInvited = xmldocument1.CreateElement("CompCount");
                                xmlInvited.InnerText = Convert.ToString(CompCount);
                                xmlUser.AppendChild(xmlInvited);
                                #endregion

                                #region "CompParentCount"
                                XmlElement xmlAddedCompCount = xmldocument1.CreateElement("AddedCompCount");
                                xmlAddedCompCount.InnerText = Convert.ToString(CompParentCount);
                                xmlUser.AppendChild(xmlAddedCompCount);
                                #endregion

                                #region "AdultStatus"
                                XmlElement xmlAdultStatus = xmldocument1.CreateElement("AdultStatus");
                                xmlAdultStatus.InnerText = Convert.ToString(AdultStatusNo);
                                xmlUser.AppendChild(xmlAdultStatus);
                                #endregion

                                #region "Parent Detail"
                                DataTable ocDtParent = ocGuest.GetCompParentName(vUserId, vEventId);
                                if (ocDtParent == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                int ParentId = 0;
                                string ParentName = string.Empty;
                                foreach (DataRow dr1 in ocDtParent.Rows)
                                {
                                    ParentId = Convert.ToInt32(dr1["UserId"]);
                                    ParentName = Convert.ToString(dr1["FirstName"] + " " + dr1["LastName"]);
                                }
                                XmlElement xmlParentId = xmldocument1.CreateElement("ParentId");
                                xmlParentId.InnerText = Convert.ToString(ParentId);
                                xmlUser.AppendChild(xmlParentId);
                                XmlElement xmlParentName = xmldocument1.CreateElement("ParentName");
                                xmlParentName.InnerText = Convert.ToString(ParentName);
                                xmlUser.AppendChild(xmlParentName);
                                #endregion

                                #region "Waiting"
                                // All waiting occasions of the user, each with its seating.
                                DataRow[] waitingrow = ocdtoccname.Select("GuestStatus='0'");
                                XmlElement xmlWaitings = xmldocument1.CreateElement("Waitings");
                                xmlUser.AppendChild(xmlWaitings);
                                foreach (DataRow ocdr1 in waitingrow)
                                {
                                    XmlElement xmlWaiting = xmldocument1.CreateElement("Waiting");
                                    xmlWaitings.AppendChild(xmlWaiting);

                                    int occId = Convert.ToInt32(ocdr1["OccId"]);
                                    string occName = Convert.ToString(ocdr1["OccName"]);

                                    #region "OccId"
                                    XmlElement OccId = xmldocument1.CreateElement("OccId");
                                    OccId.InnerText = Convert.ToString(occId);
                                    xmlWaiting.AppendChild(OccId);
                                    #endregion

                                    #region "OccName"
                                    XmlElement OccName = xmldocument1.CreateElement("OccName");
                                    OccName.InnerText = Convert.ToString(occName);
                                    xmlWaiting.AppendChild(OccName);
                                    #endregion

                                    #region "TableId"
                                    XmlElement xmltableid = xmldocument1.CreateElement("TableId");
                                    xmlWaiting.AppendChild(xmltableid);
                                    #endregion

                                    #region "TableName"
                                    XmlElement xmltablename = xmldocument1.CreateElement("TableName");
                                    xmlWaiting.AppendChild(xmltablename);
                                    #endregion

                                    DataTable ocdt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, occId);
                                    if (ocdt1 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (ocdt1.Rows.Count == 0)
                                    {
                                        xmltableid.InnerText = "";
                                        xmltablename.InnerText = "";
                                    }
                                    else
                                    {
                                        int ID = 0;
                                        string Name = string.Empty;

                                        foreach (DataRow dr1 in ocdt1.Rows)
                                        {
                                            ID = Convert.ToInt32(dr1["TableId"]);
                                            Name = Convert.ToString(dr1["TableName"]);
                                        }
                                        xmltableid.InnerText = Convert.ToString(ID);
                                        xmltablename.InnerText = Name;
                                    }
                                }
                                #endregion

                                #region "Attending"
                                // All attended occasions, written under Attendings even when there
                                // are none.
                                DataRow[] AttendngRows = ocdtoccname.Select("GuestStatus='1'");
                                XmlElement xmlAttendings = xmldocument1.CreateElement("Attendings");
                                xmlUser.AppendChild(xmlAttendings);
                                foreach (DataRow ocdr1 in AttendngRows)
                                {
                                    XmlElement xmlAttending = xmldocument1.CreateElement("Attending");
                                    xmlAttendings.AppendChild(xmlAttending);

                                    int occId = Convert.ToInt32(ocdr1["OccId"]);
                                    string occName = Convert.ToString(ocdr1["OccName"]);

                                    #region "OccId"
                                    XmlElement OccId = xmldocument1.CreateElement("OccId");
                                    OccId.InnerText = Convert.ToString(occId);
                                    xmlAttending.AppendChild(OccId);
                                    #endregion

                                    #region "OccName"
                                    XmlElement OccName = xmldocument1.CreateElement("OccName");
                                    OccName.InnerText = Convert.ToString(occName);
                                    xmlAttending.AppendChild(OccName);
                                    #endregion

                                    #region "TableId"
                                    XmlElement xmltableid = xmldocument1.CreateElement("TableId");
                                    xmlAttending.AppendChild(xmltableid);
                                    #endregion

                                    #region "TableName"
                                    XmlElement xmltablename = xmldocument1.CreateElement("TableName");
                                    xmlAttending.AppendChild(xmltablename);
                                    #endregion

                                    DataTable ocdt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, occId);
                                    if (ocdt1 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (ocdt1.Rows.Count == 0)
                                    {
                                        xmltableid.InnerText = "";
                                        xmltablename.InnerText = "";
                                    }
                                    else
                                    {
                                        int ID = 0;
                                        string Name = string.Empty;

                                        foreach (DataRow dr1 in ocdt1.Rows)
                                        {
                                            ID = Convert.ToInt32(dr1["TableId"]);
                                            Name = Convert.ToString(dr1["TableName"]);
                                        }
                                        xmltableid.InnerText = Convert.ToString(ID);
                                        xmltablename.InnerText = Name;                                        
                                    }
                                }
                                #endregion

                                #region "NotAttending"
                                // All declined occasions, written under NotAttendings even when
                                // there are none.
                                DataRow[] NotAttendngRows = ocdtoccname.Select("GuestStatus='2'");
                                XmlElement xmlNotAttendings = xmldocument1.CreateElement("NotAttendings");
                                xmlUser.AppendChild(xmlNotAttendings);
                                foreach (DataRow ocdr1 in NotAttendngRows)
                                {
                                    XmlElement xmlNotAttending = xmldocument1.CreateElement("NotAttending");
                                    xmlNotAttendings.AppendChild(xmlNotAttending);

                                    int occId = Convert.ToInt32(ocdr1["OccId"]);
                                    string occName = Convert.ToString(ocdr1["OccName"]);

                                    #region "OccId"
                                    XmlElement OccId = xmldocument1.CreateElement("OccId");
                                    OccId.InnerText = Convert.ToString(occId);
                                    xmlNotAttending.AppendChild(OccId);
                                    #endregion

                                    #region "OccName"
                                    XmlElement OccName = xmldocument1.CreateElement("OccName");
                                    OccName.InnerText = Convert.ToString(occName);
                                    xmlNotAttending.AppendChild(OccName);
                                    #endregion

                                    #region "TableId"
                                    XmlElement xmltableid = xmldocument1.CreateElement("TableId");
                                    xmlNotAttending.AppendChild(xmltableid);
                                    #endregion

                                    #region "TableName"
                                    XmlElement xmltablename = xmldocument1.CreateElement("TableName");
                                    xmlNotAttending.AppendChild(xmltablename);
                                    #endregion

                                    DataTable ocdt1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, occId);
                                    if (ocdt1 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (ocdt1.Rows.Count == 0)
                                    {
                                        xmltableid.InnerText = "";
                                        xmltablename.InnerText = "";
                                    }
                                    else
                                    {
                                        int ID = 0;
                                        string Name = string.Empty;

                                        foreach (DataRow dr1 in ocdt1.Rows)
                                        {
                                            ID = Convert.ToInt32(dr1["TableId"]);
                                            Name = Convert.ToString(dr1["TableName"]);
                                        }
                                        xmltableid.InnerText = Convert.ToString(ID);
                                        xmltablename.InnerText = Name;
                                    }
                                }
                                #endregion
                            }
                        }
                        #endregion
                    }
                }

                // Saved only after every group and user has been processed.
                xmldocument1.Save(pfilepath);
                return true;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetGuestOccListFilterSearchXML :" + Ex.Message;
                return false;
            }
        }
        #endregion

        #region "GetUserGroupAccessXML"
        /// <summary>
        /// Writes one Group entry for every group defined for the event. Each entry states whether
        /// the user may access the group and how many guests are allowed, together with the group's
        /// GMasterId from the master table. Groups without an access row for the user get
        /// AllowAccess 0 and AllowCount 0.
        /// </summary>
        public bool GetUserGroupAccessXML(int vUserId, int vEventId, string pFilepath)
        {
            try
            {
                ClearErrors();
                // Access rows of this user for the event, matched to the master groups by GroupId.
                DataTable ocGroupAccess = ocGuest.GetUserGroupAccessEvent(vUserId, vEventId);
                if (ocGroupAccess == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // The group master drives the output, so every defined group appears exactly once
                // whatever the access table holds.
                DataTable ocGMasterDT = ocGuest.GetEventGroupMaster(vEventId);
                if (ocGMasterDT == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }


                XmlDocument xmldocument = new XmlDocument();
                XmlDeclaration xmldeclaration = xmldocument.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldocument.AppendChild(xmldeclaration);

                XmlElement xmlGroupAccess = xmldocument.CreateElement("GroupAccess");
                xmldocument.AppendChild(xmlGroupAccess);

                foreach (DataRow dr1 in ocGMasterDT.Rows)
                {
                    XmlElement xmlgroup = xmldocument.CreateElement("Group");
                    xmlGroupAccess.AppendChild(xmlgroup);

                    int GroupId = Convert.ToInt32(dr1["GGroupId"]);
                    string GroupName = Convert.ToString(dr1["GGroupName"]);
                    // A DBNull in GGroupId or GMasterId makes Convert.ToInt32 throw and fails the
                    // file.
                    int GMasterId = Convert.ToInt32(dr1["GMasterId"]);

                    // Filters the access table by the master's group id.
                    DataRow[] drrows = ocGroupAccess.Select("GroupId='" + GroupId + "'");

                    if (drrows.Length != 0)
                    {
                        int AllowAccess = 0;
                        int AllowCount = 0;

                        // With several access rows for one group, the last row's values are used.
                        // A DBNull in either column throws.
                        foreach (DataRow dr2 in drrows)
                        {
                            AllowAccess = Convert.ToInt32(dr2["AllowAccess"]);
                            AllowCount = Convert.ToInt32(dr2["AllowedCount"]);
                        }


                        XmlElement xmlgroupid = xmldocument.CreateElement("GroupId");
                        xmlgroupid.InnerText = Convert.ToString(GroupId);
                        xmlgroup.AppendChild(xmlgroupid);

                        XmlElement xmlgroupname = xmldocument.CreateElement("GroupName");
                        xmlgroupname.InnerText = GroupName;
                        xmlgroup.AppendChild(xmlgroupname);

                        XmlElement xmlAllowAccess = xmldocument.CreateElement("AllowAccess");
                        xmlAllowAccess.InnerText = Convert.ToString(AllowAccess);
                        xmlgroup.AppendChild(xmlAllowAccess);

                        XmlElement xmlcount = xmldocument.CreateElement("AllowCount");
                        xmlcount.InnerText = Convert.ToString(AllowCount);
                        xmlgroup.AppendChild(xmlcount);

                        XmlElement xmlGMasterId = xmldocument.CreateElement("GMasterId");
                        xmlGMasterId.InnerText = Convert.ToString(GMasterId);
                        xmlgroup.AppendChild(xmlGMasterId);
                    }
                    else
                    {
                        // No access row: the same five elements are written, with both values
                        // fixed at 0.
                        XmlElement xmlgroupId = xmldocument.CreateElement("GroupId");
                        xmlgroupId.InnerText = Convert.ToString(GroupId);
                        xmlgroup.AppendChild(xmlgroupId);

                        XmlElement xmlgroupName = xmldocument.CreateElement("GroupName");
                        xmlgroupName.InnerText = GroupName;
                        xmlgroup.AppendChild(xmlgroupName);

                        XmlElement xmlAllowAccess = xmldocument.CreateElement("AllowAccess");
                        xmlAllowAccess.InnerText = "0";
                        xmlgroup.AppendChild(xmlAllowAccess);

                        XmlElement xmlcount = xmldocument.CreateElement("AllowCount");
                        xmlcount.InnerText = "0";
                        xmlgroup.AppendChild(xmlcount);

                        XmlElement xmlGMasterId = xmldocument.CreateElement("GMasterId");
                        xmlGMasterId.InnerText = Convert.ToString(GMasterId);
                        xmlgroup.AppendChild(xmlGMasterId);
                    }
                }


                // Saved only after every master group has been written.
                xmldocument.Save(pFilepath);
                return true;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserGroupAccessXML :" + Ex.Message;
                return false;
            }
        }
        #endregion

        #region "GetUserMenuDrinkOccDetailsXML"
        /// <summary>
        /// Writes a user's menu and drink choices under a UserDetails root. It adds invitation and
        /// reply flags for every occasion of the event, the full menu and drink masters, an
        /// AdultStatus element, and a NotinviteAllOcc flag. That flag is 1 when none of the event's
        /// occasions matched one of the user's occasion rows.
        /// </summary>
        public bool GetUserMenuDrinkOccDetailsXML(int vUserId, int vEventId, string pfilepath)
        {
            try
            {
                ClearErrors();
                #region "UserSelected Menu-Drink"
                // Menu selections keyed by user only. Each row becomes a Menu with MenuId and
                // MenuType under MenuDetail.
                DataTable ocdj = ocGuest.GetGuestOccMenuDrink(vUserId);
                if (ocdj == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Drink selections for the user. Each row becomes a Drink with DrinkId and
                // DrinkType under DrinkDetail.
                DataTable ocdtUserDrink = ocGuest.GetGuestOccDrink(vUserId, vEventId);
                if (ocdtUserDrink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                #endregion

                #region "XML"
                XmlDocument xmldocument = new XmlDocument();
                XmlDeclaration xmldeclaration = xmldocument.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldocument.AppendChild(xmldeclaration);

                XmlElement Userdetail = xmldocument.CreateElement("UserDetails");
                xmldocument.AppendChild(Userdetail);

                #region "MenuDetail"
                XmlElement xmlmenudetail = xmldocument.CreateElement("MenuDetail");
                Userdetail.AppendChild(xmlmenudetail);

                foreach (DataRow dr1 in ocdj.Rows)
                {
                    XmlElement menu = xmldocument.CreateElement("Menu");
                    xmlmenudetail.AppendChild(menu);

                    XmlElement xmlMenuId = xmldocument.CreateElement("MenuId");
                    xmlMenuId.InnerText = Convert.ToString(dr1["MenuId"]);
                    menu.AppendChild(xmlMenuId);

                    XmlElement xmlMenuType = xmldocument.CreateElement("MenuType");
                    xmlMenuType.InnerText = Convert.ToString(dr1["MenuType"]);
                    menu.AppendChild(xmlMenuType);
                }
                #endregion

                #region "DrinkDetail"
                XmlElement xmldrinkdetail = xmldocument.CreateElement("DrinkDetail");
                Userdetail.AppendChild(xmldrinkdetail);

                foreach (DataRow dr1 in ocdtUserDrink.Rows)
                {
                    XmlElement drink = xmldocument.CreateElement("Drink");
                    xmldrinkdetail.AppendChild(drink);

                    XmlElement DrinkId = xmldocument.CreateElement("DrinkId");
                    DrinkId.InnerText = Convert.ToString(dr1["DrinkId"]);
                    drink.AppendChild(DrinkId);

                    XmlElement DrinkType = xmldocument.CreateElement("DrinkType");
                    DrinkType.InnerText = Convert.ToString(dr1["DrinkType"]);
                    drink.AppendChild(DrinkType);
                }
                #endregion

                #region "Not I Invite"
                // All occasions of the event and all occasions of the user are fetched first.
                // Every event occasion is then classified against the user's rows.
                DataTable ocallocc = ocGuest.GetEventOcc(vEventId);
                if (ocallocc == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable ocuserallocc = ocGuest.GetUserAllOcc(vUserId, vEventId);
                if (ocuserallocc == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Starts at 1 and drops to 0 as soon as any event occasion has a matching user
                // row. With no event occasions it stays 1.
                int NotInviteAllOccFlag = 1;


                XmlElement xmlOccList = xmldocument.CreateElement("OccList");
                Userdetail.AppendChild(xmlOccList);

                foreach (DataRow dr1 in ocallocc.Rows)
                {
                    XmlElement xmlOcc = xmldocument.CreateElement("Occ");
                    xmlOccList.AppendChild(xmlOcc);

                    int occId = Convert.ToInt32(dr1["OccId"]);
                    string occName = Convert.ToString(dr1["OccName"]);
                    // Matches by occasion id. An occasion with no user row is written as one the
                    // user was not invited to.
                    DataRow[] ocdrrows = ocuserallocc.Select("OccId='" + occId + "'");

                    if (ocdrrows.Length != 0)
                    {
                        NotInviteAllOccFlag = 0;
                        int status = 0;
                        // If several rows match, the GuestStatus of the last one is used.
                        foreach (DataRow dr2 in ocdrrows)
                        {
                            status = Convert.ToInt32(dr2["GuestStatus"]);
                        }
                        // Exactly one of NotInvite, Waiting, Attending and NotAttending is 1 in
                        // each Occ. Status 0 sets Waiting, status 1 sets Attending, any other
                        // value sets NotAttending, and no user row sets NotInvite. For example,
                        // status 1 gives NotInvite 0, Waiting 0, Attending 1, NotAttending 0, plus
                        // the table name.
                        if (status == 0)
                        {
                            #region "OccId"
                            XmlElement xmlocc = xmldocument.CreateElement("OccId");
                            xmlocc.InnerText = Convert.ToString(occId);
                            xmlOcc.AppendChild(xmlocc);
                            #endregion

                            #region "OccName"
                            XmlElement oxmlocc = xmldocument.CreateElement("OccName");
                            oxmlocc.InnerText = Convert.ToString(occName);
                            xmlOcc.AppendChild(oxmlocc);
                            #endregion

                            #region "NotInvite"
                            XmlElement xmlnotinvite = xmldocument.CreateElement("NotInvite");
                            xmlnotinvite.InnerText = Convert.ToString("0");
                            xmlOcc.AppendChild(xmlnotinvite);
                            #endregion

                            #region "Waiting"
                            XmlElement xmlWaiting = xmldocument.CreateElement("Waiting");
                            xmlWaiting.InnerText = Convert.ToString("1");
                            xmlOcc.AppendChild(xmlWaiting);
                            #endregion

                            #region "Attending"
                            XmlElement xmlAttending = xmldocument.CreateElement("Attending");
                            xmlAttending.InnerText = Convert.ToString("0");
                            xmlOcc.AppendChild(xmlAttending);
                            #endregion

                            #region "NotAttending"
                            XmlElement xmlNotAttending = xmldocument.CreateElement("NotAttending");
                            xmlNotAttending.InnerText = Convert.ToString("0");
                            xmlOcc.AppendChild(xmlNotAttending);
                            #endregion

                            #region "TableName"
                            // The table name is looked up only for attending occasions; waiting
                            // ones write it empty.
                            XmlElement xmltablename = xmldocument.CreateElement("TableName");
                            xmltablename.InnerText = "";
                            xmlOcc.AppendChild(xmltablename);
                            #endregion
                        }
                        else if (status == 1)
                        {
                            #region "OccId"
                            XmlElement xmlocc = xmldocument.CreateElement("OccId");
                            xmlocc.InnerText = Convert.ToString(occId);
                            xmlOcc.AppendChild(xmlocc);
                            #endregion

                            #region "OccName"
                            XmlElement oxmlocc = xmldocument.CreateElement("OccName");
                            oxmlocc.InnerText = Convert.ToString(occName);
                            xmlOcc.AppendChild(oxmlocc);
                            #endregion

                            #region "NotInvite"
                            XmlElement xmlnotinvite = xmldocument.CreateElement("NotInvite");
                            xmlnotinvite.InnerText = Convert.ToString("0");
                            xmlOcc.AppendChild(xmlnotinvite);
                            #endregion

                            #region "Waiting"
                            XmlElement xmlWaiting = xmldocument.CreateElement("Waiting");
                            xmlWaiting.InnerText = Convert.ToString("0");
                            xmlOcc.AppendChild(xmlWaiting);
                            #endregion

                            #region "Attending"
                            XmlElement xmlAttending = xmldocument.CreateElement("Attending");
                            xmlAttending.InnerText = Convert.ToString("1");
                            xmlOcc.AppendChild(xmlAttending);
                            #endregion

                            #region "NotAttending"
                            XmlElement xmlNotAttending = xmldocument.CreateElement("NotAttending");
                            xmlNotAttending.InnerText = Convert.ToString("0");
                            xmlOcc.AppendChild(xmlNotAttending);
                            #endregion

                            #region "TableName"
                            // Seating for this attended occasion. With no row the name stays
                            // empty; with several rows the last one wins.
                            DataTable ocdt = ocGuest.GetUserOccEventTable(vUserId, vEventId, occId);
                            if (ocdt == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                            int ID = 0;
                            string Name = string.Empty;

                            foreach (DataRow dr11 in ocdt.Rows)
                            {
                                ID = Convert.ToInt32(dr11["TableId"]);
                                Name = Convert.ToString(dr11["TableName"]);
                            }

                            XmlElement xmltablename = xmldocument.CreateElement("TableName");
                            xmltablename.InnerText = Convert.ToString(Name);
                            xmlOcc.AppendChild(xmltablename);
                            #endregion
                        }
                        else
                        {
                            #region "OccId"
                            // Any status other than 0 or 1 is written as not attending with an
                            // empty table name.
                            XmlElement xmlocc = xmldocument.CreateElement("OccId");
                            xmlocc.InnerText = Convert.ToString(occId);
                            xmlOcc.AppendChild(xmlocc);
                            #endregion

                            #region "OccName"
                            XmlElement oxmlocc = xmldocument.CreateElement("OccName");
                            oxmlocc.InnerText = Convert.ToString(occName);
                            xmlOcc.AppendChild(oxmlocc);
                            #endregion

                            #region "NotInvite"
                            XmlElement xmlnotinvite = xmldocument.CreateElement("NotInvite");
                            xmlnotinvite.InnerText = Convert.ToString("0");
                            xmlOcc.AppendChild(xmlnotinvite);
                            #endregion

                            #region "Waiting"
                            XmlElement xmlWaiting = xmldocument.CreateElement("Waiting");
                            xmlWaiting.InnerText = Convert.ToString("0");
                            xmlOcc.AppendChild(xmlWaiting);
                            #endregion

                            #region "Attending"
                            XmlElement xmlAttending = xmldocument.CreateElement("Attending");
                            xmlAttending.InnerText = Convert.ToString("0");
                            xmlOcc.AppendChild(xmlAttending);
                            #endregion

                            #region "NotAttending"
                            XmlElement xmlNotAttending = xmldocument.CreateElement("NotAttending");
                            xmlNotAttending.InnerText = Convert.ToString("1");
                            xmlOcc.AppendChild(xmlNotAttending);
                            #endregion

                            #region "TableName"
                            XmlElement xmltablename = xmldocument.CreateElement("TableName");
                            xmltablename.InnerText = "";
                            xmlOcc.AppendChild(xmltablename);
                            #endregion
                        }
                    }
                    else
                    {
                        #region "OccId"
                        // Not invited: only NotInvite is 1, and TableName is empty.
                        XmlElement xmlocc = xmldocument.CreateElement("OccId");
                        xmlocc.InnerText = Convert.ToString(occId);
                        xmlOcc.AppendChild(xmlocc);
                        #endregion

                        #region "OccName"
                        XmlElement oxmlocc = xmldocument.CreateElement("OccName");
                        oxmlocc.InnerText = Convert.ToString(occName);
                        xmlOcc.AppendChild(oxmlocc);
                        #endregion

                        #region "NotInvite"
                        XmlElement xmlnotinvite = xmldocument.CreateElement("NotInvite");
                        xmlnotinvite.InnerText = Convert.ToString("1");
                        xmlOcc.AppendChild(xmlnotinvite);
                        #endregion

                        #region "Waiting"
                        XmlElement xmlWaiting = xmldocument.CreateElement("Waiting");
                        xmlWaiting.InnerText = Convert.ToString("0");
                        xmlOcc.AppendChild(xmlWaiting);
                        #endregion

                        #region "Attending"
                        XmlElement xmlAttending = xmldocument.CreateElement("Attending");
                        xmlAttending.InnerText = Convert.ToString("0");
                        xmlOcc.AppendChild(xmlAttending);
                        #endregion

                        #region "NotAttending"
                        XmlElement xmlNotAttending = xmldocument.CreateElement("NotAttending");
                        xmlNotAttending.InnerText = Convert.ToString("0");
                        xmlOcc.AppendChild(xmlNotAttending);
                        #endregion

                        #region "TableName"
                        XmlElement xmltablename = xmldocument.CreateElement("TableName");
                        xmltablename.InnerText = "";
                        xmlOcc.AppendChild(xmltablename);
                        #endregion
                    }
                }
                #endregion

                #region "Menu,Drink"
                // Both masters are fetched before either list is written; neither depends on the
                // user or the event.
                DataTable DTMenu = ocGuest.GetMenuMaster();
                if (DTMenu == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable DTDrink = ocGuest.GetDrinkMaster();
                if (DTDrink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Full menu master, one Menu per row with MenuId and MenuName.
                XmlElement xmlMenus = xmldocument.CreateElement("Menus");
                Userdetail.AppendChild(xmlMenus);
                foreach (DataRow dr1 in DTMenu.Rows)
                {
                    XmlElement xmlMenu = xmldocument.CreateElement("Menu");
                    xmlMenus.AppendChild(xmlMenu);

                    XmlElement xmlMenuId = xmldocument.CreateElement("MenuId");
                    xmlMenuId.InnerText = Convert.ToString(dr1["MenuId"]);
                    xmlMenu.AppendChild(xmlMenuId);

                    XmlElement xmlMenuName = xmldocument.CreateElement("MenuName");
                    xmlMenuName.InnerText = Convert.ToString(dr1["MenuName"]);
                    xmlMenu.AppendChild(xmlMenuName);
                }

                // Full drink master, one Drink per row with DrinkId and DrinkType.
                XmlElement xmlDrinks = xmldocument.CreateElement("Drinks");
                Userdetail.AppendChild(xmlDrinks);
                foreach (DataRow dr1 in DTDrink.Rows)
                {
                    XmlElement xmlDrink = xmldocument.CreateElement("Drink");
                    xmlDrinks.AppendChild(xmlDrink);

                    XmlElement xmlDrinkId = xmldocument.CreateElement("DrinkId");
                    xmlDrinkId.InnerText = Convert.ToString(dr1["DrinkId"]);
                    xmlDrink.AppendChild(xmlDrinkId);

                    XmlElement xmlDrinkType = xmldocument.CreateElement("DrinkType");
                    xmlDrinkType.InnerText = Convert.ToString(dr1["DrinkType"]);
                    xmlDrink.AppendChild(xmlDrinkType);

                }
                #endregion

                #region "Adult Status"
                int AdultStatusNo = 0;
                if (AdultStatusNo == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                XmlElement xmlAdultStatus = xmldocument.CreateElement("AdultStatus");
                xmlAdultStatus.InnerText = Convert.ToString(AdultStatusNo);
                Userdetail.AppendChild(xmlAdultStatus);
                #endregion

                #region "NotInviteAllFlag"
                // 1 when no event occasion matched a user row, including an event with no
                // occasions at all; otherwise 0.
                if (NotInviteAllOccFlag == 1)
                {
                    XmlElement xmlNotInviteAllOccFlag = xmldocument.CreateElement("NotinviteAllOcc");
                    xmlNotInviteAllOccFlag.InnerText = Convert.ToString("1");
                    Userdetail.AppendChild(xmlNotInviteAllOccFlag);
                }
                else
                {
                    XmlElement xmlNotInviteAllOccFlag = xmldocument.CreateElement("NotinviteAllOcc");
                    xmlNotInviteAllOccFlag.InnerText = Convert.ToString("0");
                    Userdetail.AppendChild(xmlNotInviteAllOccFlag);
                }
                #endregion

                // Saved only after every section is built.
                xmldocument.Save(pfilepath);
                #endregion

                return true;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserMenuDrinkOccDetailsXML :" + Ex.Message;
                return false;
            }
        }
        #endregion

        #region "GetEventUserAlbumXML"
        /// <summary>
        /// Writes one Group entry for each group the user may access. Each entry lists the event's
        /// guests in that group who are not yet in album vAlbumId, together with a count of them.
        /// It also carries an AllowedFlag that is 1 only for the event's group named Couple.
        /// </summary>
        public bool GetEventUserAlbumXML(int vEventId, int vUserId, int vAlbumId, string pfilepath)
        {
            try
            {
                ClearErrors();
                // Users already in the album; the third argument is passed as an empty string.
                DataTable ocAlbumUser = ocGuest.GetAlbumUserAccess(vAlbumId, vEventId, "");
                if (ocAlbumUser == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // All event users with order option 1 and no search text. They are split by group
                // below.
                DataTable ocEventUser = ocGuest.GetEventUserOrderBy(vEventId, 1, "");
                if (ocEventUser == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Groups the user may access, each supplying GroupId and GroupName. Only these
                // groups appear in the file.
                DataTable ocGroupAccess = ocGuest.GetUserGroupAccess(vUserId, vEventId);
                if (ocGroupAccess == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Id of the event's group named Couple. A zero result fails only when ErrorFlag is
                // set; otherwise the zero is kept and used as is in the comparison below.
                int CoupleGroupId = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");
                if (CoupleGroupId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                XmlDocument xmldocument = new XmlDocument();
                XmlDeclaration xmldeclaration = xmldocument.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldocument.AppendChild(xmldeclaration);

                XmlElement UserDetails = xmldocument.CreateElement("Groups");
                xmldocument.AppendChild(UserDetails);

                foreach (DataRow dr in ocGroupAccess.Rows)
                {
                    int vGroupId = Convert.ToInt32(dr["GroupId"]);
                    string GroupName = Convert.ToString(dr["GroupName"]);

                    // Members of this group sorted by first name ascending.
                    DataRow[] drrows = ocEventUser.Select("GuestGroupId='" + vGroupId + "'", "FirstName ASC");
                    int GuestCount = drrows.Length;

                    XmlElement xmlgroup = xmldocument.CreateElement("Group");
                    UserDetails.AppendChild(xmlgroup);

                    XmlElement xmlgroupId = xmldocument.CreateElement("GroupId");
                    xmlgroupId.InnerText = Convert.ToString(vGroupId);
                    xmlgroup.AppendChild(xmlgroupId);

                    XmlElement xmlGroupName = xmldocument.CreateElement("GroupName");
                    xmlGroupName.InnerText = GroupName;
                    xmlgroup.AppendChild(xmlGroupName);

                    // Starts from the member count and subtracts one for each member already in
                    // the album. For example, 5 members with 2 in the album leave a GuestCount of
                    // 3.
                    if (GuestCount != 0)
                    {
                        foreach (DataRow dr1 in drrows)
                        {
                            int UserId = Convert.ToInt32(dr1["UserId"]);
                            DataRow[] albumUserRow = ocAlbumUser.Select("UserId='" + UserId + "'");
                            if (albumUserRow.Length != 0)
                            {
                                GuestCount--;
                            }
                        }
                    }

                    #region "GuestCount"
                    XmlElement xmlGuestCount = xmldocument.CreateElement("GuestCount");
                    xmlGuestCount.InnerText = GuestCount.ToString();
                    xmlgroup.AppendChild(xmlGuestCount);
                    #endregion

                    // AllowedFlag is 1 only for the group whose id equals the Couple group id, and
                    // 0 for every other group.
                    if (CoupleGroupId == vGroupId)
                    {
                        #region "Allowed Couple Group"
                        XmlElement xmlCoupleFlag = xmldocument.CreateElement("AllowedFlag");
                        xmlCoupleFlag.InnerText = "1";
                        xmlgroup.AppendChild(xmlCoupleFlag);
                        #endregion
                    }
                    else
                    {
                        XmlElement xmlCoupleFlag = xmldocument.CreateElement("AllowedFlag");
                        xmlCoupleFlag.InnerText = "0";
                        xmlgroup.AppendChild(xmlCoupleFlag);
                    }

                    // Guests is always written. It is empty when the group has no members or every
                    // member is already in the album.
                    XmlElement xmlGuests = xmldocument.CreateElement("Guests");
                    xmlgroup.AppendChild(xmlGuests);

                    if (drrows.Length != 0)
                    {
                        foreach (DataRow dr1 in drrows)
                        {
                            int UserId = Convert.ToInt32(dr1["UserId"]);
                            string FirstName = Convert.ToString(dr1["FirstName"]);
                            string LastName = Convert.ToString(dr1["LastName"]);

                            DataRow[] albumUserRow = ocAlbumUser.Select("UserId='" + UserId + "'");
                            // Only members missing from the album are listed, so the number of
                            // Guest entries equals GuestCount.
                            if (albumUserRow.Length == 0)
                            {
                                #region "Guest Info"
                                XmlElement xmlGuest = xmldocument.CreateElement("Guest");
                                xmlGuests.AppendChild(xmlGuest);

                                #region "GroupId"
                                XmlElement xmlUserId = xmldocument.CreateElement("GroupId");
                                xmlUserId.InnerText = Convert.ToString(vGroupId);
                                xmlGuest.AppendChild(xmlUserId);
                                #endregion

                                #region "GroupName"
                                XmlElement xmlUserName = xmldocument.CreateElement("GroupName");
                                xmlUserName.InnerText = Convert.ToString(GroupName);
                                xmlGuest.AppendChild(xmlUserName);
                                #endregion

                                #region "UserId"
                                XmlElement xmlGName = xmldocument.CreateElement("UserId");
                                xmlGName.InnerText = Convert.ToString(dr1["UserId"]);
                                xmlGuest.AppendChild(xmlGName);
                                #endregion

                                #region "UserName"
                                XmlElement xmlUserNames = xmldocument.CreateElement("UserName");
                                xmlUserNames.InnerText = Convert.ToString(dr1["FirstName"] + " " + dr1["LastName"]);
                                xmlGuest.AppendChild(xmlUserNames);
                                #endregion

                                #region "CratedBy"
                                XmlElement xmlCompCount = xmldocument.CreateElement("CratedBy");
                                xmlCompCount.InnerText = Convert.ToString(dr1["CreatedName"]);
                                xmlGuest.AppendChild(xmlCompCount);
                                #endregion

                                #endregion
                            }
                        }
                    }
                }

                // Saved only after every accessible group is written.
                xmldocument.Save(pfilepath);
                return true;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventUserAlbumXML :" + Ex.Message;
                // This builder alone also passes the message, the event id and the literal Wedding
                // to the error handler's GetErrorMessage, in addition to setting ErrorLog.
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return false;
            }
        }
        #endregion
    }
}
