/*
 * Builds an XML file that describes one user's guest record and the occasions of one event. Every
 * piece comes from the ocGuest queries, and nothing is written until the whole tree is built. The
 * single method first walks the guest rows, adding companion counts, an image link and a parent
 * name to each. It then walks the occasion rows and nests menu and drink flags, the user's
 * choices, dress codes, table assignment and per-occasion companions under each. A null table, or
 * a zero result while ocGuest.ErrorFlag is set, becomes an exception that the one catch block
 * records before the method returns false.
 */
using System;
using System.Linq;
using System.Data;
using System.Security.Cryptography;
using System.Web;
using System.Net.Mail;


namespace Guest
{
    public partial class GuestXMLJson
    {

        #region "XML"
        /// <summary>
        /// Returns true only after the document has been written to vFilePath. Any exception raised
        /// while querying, converting or saving ends in the catch block, returns false and leaves
        /// the reason in cErrorLog. vUserId fetches the guest rows and is also passed unchanged to
        /// several per-occasion lookups, so every occasion entry describes that same user.
        /// </summary>
        public bool GetGuestOccAllDetailsByUserIdXML(int vUserId, int vEventId, string vFilePath)
        {
            try
            {
                // Called once before the first lookup; in this method, cErrorFlag and cErrorLog
                // are set only by the catch block at the end.
                ClearErrors();

                // Holds the guest rows for this user and event, in any number. Each row becomes
                // its own GuestDetails element, so zero rows still leave an empty Guest element in
                // the output.
                DataTable ocRow = this.ocGuest.GetGuestDetailsById(vUserId, vEventId);
                // A null table is the failure signal from the query layer. The thrown message is
                // ocGuest.ErrorLog, which the catch block prefixes and records.
                if (ocRow == null)
                {
                    throw new System.Exception(this.ocGuest.ErrorLog);
                }
                // The whole tree is held in memory and saved only at the end, so a lookup or
                // conversion that fails partway through happens before Save and writes no partial
                // document.
                System.Xml.XmlDocument objDoc = new System.Xml.XmlDocument();
                // Declares XML 1.0 with utf-8 encoding and no standalone attribute. It is appended
                // before the root element because a declaration has to be the document's first
                // node.
                System.Xml.XmlDeclaration dec = objDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                objDoc.AppendChild(dec);


                // GuestOccDetails is the single root; Guest and GuestOcc are its two children,
                // filled in that order.
                System.Xml.XmlElement objMainNode = objDoc.CreateElement("GuestOccDetails");
                objDoc.AppendChild(objMainNode);

                System.Xml.XmlElement objNode = objDoc.CreateElement("Guest");
                objMainNode.AppendChild(objNode);

                // One pass per guest row. Each pass runs three extra queries (companion count,
                // companion list and parent name), so the number of database calls grows with the
                // number of guest rows.
                foreach (DataRow r in ocRow.Rows)
                {
                    // Each GuestDetails element is appended under the one shared Guest element.
                    System.Xml.XmlElement objGuest = objDoc.CreateElement("GuestDetails");
                    objNode.AppendChild(objGuest);


                    // Convert.ToString turns a DBNull column into an empty string, so missing
                    // values show up as empty elements rather than errors.
                    System.Xml.XmlElement objUserId = objDoc.CreateElement("UserId");
                    objUserId.InnerText = Convert.ToString(r["UserId"]);
                    objGuest.AppendChild(objUserId);

                    // Converted again, as an integer, because it keys the image path and the
                    // companion queries below. Unlike the string conversions, a DBNull or
                    // non-numeric UserId throws here and sends the method to the catch block.
                    int pUserId = Convert.ToInt32(r["UserId"]);

                    System.Xml.XmlElement objFirstName = objDoc.CreateElement("FirstName");
                    objFirstName.InnerText = Convert.ToString(r["FirstName"]);
                    objGuest.AppendChild(objFirstName);


                    System.Xml.XmlElement objLastName = objDoc.CreateElement("LastName");
                    objLastName.InnerText = Convert.ToString(r["LastName"]);
                    objGuest.AppendChild(objLastName);

                    System.Xml.XmlElement objAddress = objDoc.CreateElement("Address");
                    objAddress.InnerText = Convert.ToString(r["Address"]);
                    objGuest.AppendChild(objAddress);

                    System.Xml.XmlElement objContactNo = objDoc.CreateElement("ContactNo");
                    objContactNo.InnerText = Convert.ToString(r["ContactNo"]);
                    objGuest.AppendChild(objContactNo);

                    System.Xml.XmlElement objEmail = objDoc.CreateElement("Email");
                    objEmail.InnerText = Convert.ToString(r["Email"]);
                    objGuest.AppendChild(objEmail);

                    System.Xml.XmlElement objInvitationStatus = objDoc.CreateElement("InvitationStatus");
                    objInvitationStatus.InnerText = Convert.ToString(r["InvitationStatus"]);
                    objGuest.AppendChild(objInvitationStatus);

                    System.Xml.XmlElement objGuestStatus = objDoc.CreateElement("GuestStatus");
                    objGuestStatus.InnerText = Convert.ToString(r["GuestStatus"]);
                    objGuest.AppendChild(objGuestStatus);

                    System.Xml.XmlElement objGroupId = objDoc.CreateElement("GuestGroupId");
                    objGroupId.InnerText = Convert.ToString(r["GuestGroupId"]);
                    objGuest.AppendChild(objGroupId);
                    System.Xml.XmlElement objGroup = objDoc.CreateElement("GuestGroup");
                    objGroup.InnerText = Convert.ToString(r["GuestGroup"]);
                    objGuest.AppendChild(objGroup);

                    System.Xml.XmlElement objGenderId = objDoc.CreateElement("GenderId");
                    objGenderId.InnerText = Convert.ToString(r["GenderId"]);
                    objGuest.AppendChild(objGenderId);
                    System.Xml.XmlElement objGender = objDoc.CreateElement("Gender");
                    objGender.InnerText = Convert.ToString(r["Gender"]);
                    objGuest.AppendChild(objGender);

                    System.Xml.XmlElement objGuestTypeId = objDoc.CreateElement("GuestTypeId");
                    objGuestTypeId.InnerText = Convert.ToString(r["GuestTypeId"]);
                    objGuest.AppendChild(objGuestTypeId);
                    System.Xml.XmlElement objGuestType = objDoc.CreateElement("GuestType");
                    objGuestType.InnerText = Convert.ToString(r["GuestType"]);
                    objGuest.AppendChild(objGuestType);


                    System.Xml.XmlElement objRoleId = objDoc.CreateElement("RoleId");
                    objRoleId.InnerText = Convert.ToString(r["RoleId"]);
                    objGuest.AppendChild(objRoleId);
                    System.Xml.XmlElement objRoleName = objDoc.CreateElement("RoleName");
                    objRoleName.InnerText = Convert.ToString(r["RoleName"]);
                    objGuest.AppendChild(objRoleName);

                    System.Xml.XmlElement objDOB = objDoc.CreateElement("DOB");
                    objDOB.InnerText = Convert.ToString(r["DOB"]);
                    objGuest.AppendChild(objDOB);



                    System.Xml.XmlElement objAdultStatus = objDoc.CreateElement("AdultStatus");
                    objAdultStatus.InnerText = Convert.ToString(r["AdultStatus"]);
                    objGuest.AppendChild(objAdultStatus);


                    System.Xml.XmlElement objUpdatedOn = objDoc.CreateElement("UpdatedOn");
                    objUpdatedOn.InnerText = Convert.ToString(r["UpdatedOn"]);
                    objGuest.AppendChild(objUpdatedOn);


                    // The image link is built only when the stored file name is non-empty. A
                    // DBNull value converts to an empty string and so also takes the empty-link
                    // path.
                    string vImage = Convert.ToString(r["GuestImage"]);
                    string vImageurl = string.Empty;
                    if (vImage != "")
                    {
                        // For example, pUserId 42 and GuestImage "a.jpg" give the ocComm.GetURL()
                        // result followed by GuestImage//42//a.jpg, with the double slashes copied
                        // from the literals.
                        string vImageurl1 = ocComm.GetURL() + "GuestImage//" + pUserId;
                        vImageurl = vImageurl1 + "//" + vImage;


                    }
                    // ImageURL is emitted for every guest row, holding either the built link or an
                    // empty string.
                    System.Xml.XmlElement objImageURL = objDoc.CreateElement("ImageURL");
                    objImageURL.InnerText = Convert.ToString(vImageurl);
                    objGuest.AppendChild(objImageURL);


                    // A returned 0 is ambiguous, so ocGuest.ErrorFlag decides. If the flag is set,
                    // the lookup failed and the method aborts; if it is clear, the guest really
                    // has a count of zero.
                    int vCompCount = this.ocGuest.GetGuestCompCount(pUserId, vEventId);
                    if (vCompCount == 0)
                    {
                        if (this.ocGuest.ErrorFlag)
                        {
                            throw new System.Exception(this.ocGuest.ErrorLog);
                        }
                    }

                    // CompanionCount holds the raw count, including a genuine 0.
                    System.Xml.XmlElement objCompCount = objDoc.CreateElement("CompanionCount");
                    objCompCount.InnerText = Convert.ToString(vCompCount);
                    objGuest.AppendChild(objCompCount);


                    // The companions already stored for this guest and event. Only their row count
                    // is used, to work out how many remain; the third argument is passed as 0.
                    DataTable ocRowComp = this.ocGuest.GetGuestCompanions(pUserId, vEventId, 0);
                    if (ocRowComp == null)
                    {
                        throw new System.Exception(this.ocGuest.ErrorLog);
                    }

                    int cCompCount = ocRowComp.Rows.Count;
                    // Remaining companions equal the allowed count minus the stored rows, so a
                    // count of 3 with 1 stored row gives 2. No floor is applied, so more stored
                    // rows than the count writes a negative number.
                    int vRemCompCount = vCompCount - cCompCount;


                    System.Xml.XmlElement objRemCompCount = objDoc.CreateElement("RemCompanionCount");
                    objRemCompCount.InnerText = Convert.ToString(vRemCompCount);
                    objGuest.AppendChild(objRemCompCount);


                    // Queried with the method argument vUserId rather than the row's pUserId.
                    // Every guest row therefore gets the same parent lookup, repeated once per
                    // row.
                    DataTable ocParentName = this.ocGuest.GetCompParentName(vUserId, vEventId);
                    if (ocParentName == null)
                    {
                        throw new System.Exception(this.ocGuest.ErrorLog);
                    }

                    // Defaults for when the parent query returns no rows: ParentId is written as 0
                    // and ParentName as an empty string.
                    int pPUserId = 0;
                    string pParentName = string.Empty;
                    // Each row overwrites both values, so with several rows only the last one
                    // reaches the XML.
                    foreach (DataRow rName in ocParentName.Rows)
                    {
                        pPUserId = Convert.ToInt32(rName["UserId"]);
                        // The object-plus-string concatenation renders DBNull as empty text. A row
                        // with FirstName "Ann" and a null LastName gives "Ann " with a trailing
                        // space.
                        pParentName = Convert.ToString((rName["FirstName"]) + " " + (rName["LastName"]));
                    }
                    System.Xml.XmlElement objParentId = objDoc.CreateElement("ParentId");
                    objParentId.InnerText = Convert.ToString(pPUserId);
                    objGuest.AppendChild(objParentId);

                    System.Xml.XmlElement objParentName = objDoc.CreateElement("ParentName");
                    objParentName.InnerText = Convert.ToString(pParentName);
                    objGuest.AppendChild(objParentName);



                }

                //Get Occ Details
                DataTable ocRowOcc = this.ocGuest.GetGuestOccassion(vUserId, vEventId);
                // The occasion rows fetched just above follow the same null-means-failure rule as
                // the guest query.
                if (ocRowOcc == null)
                {
                    throw new System.Exception(this.ocGuest.ErrorLog);
                }

                // GuestOcc is added to the root even when there are no occasion rows, in which
                // case it stays empty.
                System.Xml.XmlElement objGuestOcc = objDoc.CreateElement("GuestOcc");
                objMainNode.AppendChild(objGuestOcc);

                // Each occasion row becomes one GuestOccDetail. Everything nested below it is
                // looked up per occasion, so queries multiply with occasions and with the rows of
                // the inner loop.
                foreach (DataRow ro in ocRowOcc.Rows)
                {
                    System.Xml.XmlElement objGuestOccDetail = objDoc.CreateElement("GuestOccDetail");
                    objGuestOcc.AppendChild(objGuestOccDetail);

                    System.Xml.XmlElement objOccId = objDoc.CreateElement("OccId");
                    objOccId.InnerText = Convert.ToString(ro["OccId"]);
                    objGuestOccDetail.AppendChild(objOccId);

                    // The integer OccId drives the event image path and every per-occasion lookup
                    // below. A DBNull or non-numeric value throws and ends the method.
                    int pOccId = Convert.ToInt32(ro["OccId"]);

                    System.Xml.XmlElement objOccName = objDoc.CreateElement("OccName");
                    objOccName.InnerText = Convert.ToString(ro["OccName"]);
                    objGuestOccDetail.AppendChild(objOccName);

                    System.Xml.XmlElement objOccDate = objDoc.CreateElement("OccDate");
                    objOccDate.InnerText = Convert.ToString(ro["OccDate"]);
                    objGuestOccDetail.AppendChild(objOccDate);

                    System.Xml.XmlElement objOccTime = objDoc.CreateElement("OccTime");
                    objOccTime.InnerText = Convert.ToString(ro["OccTime"]);
                    objGuestOccDetail.AppendChild(objOccTime);

                    System.Xml.XmlElement objVenueId = objDoc.CreateElement("VenueId");
                    objVenueId.InnerText = Convert.ToString(ro["VenueId"]);
                    objGuestOccDetail.AppendChild(objVenueId);

                    System.Xml.XmlElement objVenueName = objDoc.CreateElement("VenueName");
                    objVenueName.InnerText = Convert.ToString(ro["VenueName"]);
                    objGuestOccDetail.AppendChild(objVenueName);

                    // Same empty-name rule as the guest image: no stored name means an empty
                    // ImageURL.
                    string vImage = Convert.ToString(ro["EventImage"]);
                    string vImageurl = string.Empty;
                    if (vImage != "")
                    {
                        // Same shape as the guest link, but under Eventimage// and keyed by OccId.
                        // For example, OccId 7 and EventImage "b.png" give the base URL followed
                        // by Eventimage//7//b.png.
                        string vImageurl1 = ocComm.GetURL() + "Eventimage//" + pOccId;
                        vImageurl = vImageurl1 + "//" + vImage;

                    }
                    System.Xml.XmlElement objImageURL = objDoc.CreateElement("ImageURL");
                    objImageURL.InnerText = Convert.ToString(vImageurl);
                    objGuestOccDetail.AppendChild(objImageURL);


                    // Takes the occasion id first and the user id second. As with the companion
                    // count, a 0 result aborts only when ocGuest.ErrorFlag is set; otherwise 0 is
                    // written as the status.
                    int vGuestOccStatus = this.ocGuest.GetGuestOccStatus(pOccId, vUserId);
                    if (vGuestOccStatus == 0)
                    {
                        if (this.ocGuest.ErrorFlag)
                        {
                            throw new System.Exception(this.ocGuest.ErrorLog);
                        }
                    }

                    System.Xml.XmlElement objGuestStatus = objDoc.CreateElement("GuestStatus");
                    objGuestStatus.InnerText = Convert.ToString(vGuestOccStatus);
                    objGuestOccDetail.AppendChild(objGuestStatus);

                    // Copied straight from the occasion row, separately from the TableId and
                    // TableName pairs that another query adds further down.
                    System.Xml.XmlElement objOccTableId = objDoc.CreateElement("OccTableId");
                    objOccTableId.InnerText = Convert.ToString(ro["OccTableId"]);
                    objGuestOccDetail.AppendChild(objOccTableId);

                    // These rows are only iterated by the loop below; none of their columns are
                    // read.
                    DataTable ocRowDetails = this.ocGuest.GetOccAllDetails(pOccId, vEventId);
                    if (ocRowDetails == null)
                    {
                        throw new System.Exception(this.ocGuest.ErrorLog);
                    }

                    // The body runs once per details row without using rDetails. With no rows,
                    // none of the menu, drink, dress code, table or companion elements are added
                    // for this occasion; with two rows, each of them appears twice.
                    foreach (DataRow rDetails in ocRowDetails.Rows)
                    {
                        // The menu rows serve only to set a flag; their content is not copied into
                        // the XML.
                        DataTable ocRowMenu = this.ocGuest.GetOccMenu(pOccId);
                        if (ocRowMenu == null)
                        {
                            throw new System.Exception(this.ocGuest.ErrorLog);
                        }
                        // OccMenu is 1 when the occasion has at least one menu row and 0 when it
                        // has none. Both branches create the same element name, so only the text
                        // differs.
                        if (ocRowMenu.Rows.Count == 0)
                        {
                            System.Xml.XmlElement objOccMenu1 = objDoc.CreateElement("OccMenu");
                            objOccMenu1.InnerText = Convert.ToString(0);
                            objGuestOccDetail.AppendChild(objOccMenu1);
                        }
                        else
                        {
                            System.Xml.XmlElement objOccMenu = objDoc.CreateElement("OccMenu");
                            objOccMenu.InnerText = Convert.ToString(1);
                            objGuestOccDetail.AppendChild(objOccMenu);

                        }
                        // OccDrink follows the same 1-or-0 rule, using the occasion's drink rows.
                        DataTable ocRowDrink = this.ocGuest.GetOccDrink(pOccId);
                        if (ocRowDrink == null)
                        {
                            throw new System.Exception(this.ocGuest.ErrorLog);
                        }
                        if (ocRowDrink.Rows.Count == 0)
                        {
                            System.Xml.XmlElement objOccDrink1 = objDoc.CreateElement("OccDrink");
                            objOccDrink1.InnerText = Convert.ToString(0);
                            objGuestOccDetail.AppendChild(objOccDrink1);
                        }
                        else
                        {
                            System.Xml.XmlElement objOccDrink = objDoc.CreateElement("OccDrink");
                            objOccDrink.InnerText = Convert.ToString(1);
                            objGuestOccDetail.AppendChild(objOccDrink);
                        }


                        // Fetched by user id alone, without pOccId, so the same menu rows are
                        // listed under every occasion of this user.
                        DataTable ocRowGMenu = this.ocGuest.GetGuestOccMenuDrink(vUserId);
                        if (ocRowGMenu == null)
                        {
                            throw new System.Exception(this.ocGuest.ErrorLog);
                        }

                        // GuestMenu is added even when the query returns no rows, leaving an empty
                        // wrapper.
                        System.Xml.XmlElement objGuestMenu = objDoc.CreateElement("GuestMenu");
                        objGuestOccDetail.AppendChild(objGuestMenu);
                        foreach (DataRow rowMenu in ocRowGMenu.Rows)
                        {
                            System.Xml.XmlElement objMenuDetails = objDoc.CreateElement("MenuDetails");
                            objGuestMenu.AppendChild(objMenuDetails);
                            System.Xml.XmlElement objGuestOccId = objDoc.CreateElement("GuestOccId");
                            objGuestOccId.InnerText = Convert.ToString(rowMenu["GuestOccId"]);
                            objMenuDetails.AppendChild(objGuestOccId);
                            System.Xml.XmlElement objGuestId = objDoc.CreateElement("GuestId");
                            objGuestId.InnerText = Convert.ToString(rowMenu["GuestId"]);
                            objMenuDetails.AppendChild(objGuestId);
                            // This OccId is taken from the current occasion's pOccId, not from a
                            // column of the menu row.
                            System.Xml.XmlElement objMenuOccId = objDoc.CreateElement("OccId");
                            objMenuOccId.InnerText = Convert.ToString(pOccId);
                            objMenuDetails.AppendChild(objMenuOccId);
                            System.Xml.XmlElement objMenuId = objDoc.CreateElement("MenuId");
                            objMenuId.InnerText = Convert.ToString(rowMenu["MenuId"]);
                            objMenuDetails.AppendChild(objMenuId);
                            System.Xml.XmlElement objMenuType = objDoc.CreateElement("MenuType");
                            objMenuType.InnerText = Convert.ToString(rowMenu["MenuType"]);
                            objMenuDetails.AppendChild(objMenuType);
                        }

                        // Unlike the menu query, the drink query takes both the user and the
                        // occasion, so its rows can differ from one occasion to the next.
                        DataTable ocRowGDrink = this.ocGuest.GetGuestOccDrink(vUserId, pOccId);
                        if (ocRowGDrink == null)
                        {
                            throw new System.Exception(this.ocGuest.ErrorLog);
                        }
                        System.Xml.XmlElement objGuestDrink = objDoc.CreateElement("GuestDrink");
                        objGuestOccDetail.AppendChild(objGuestDrink);
                        foreach (DataRow rowDrink in ocRowGDrink.Rows)
                        {
                            System.Xml.XmlElement objDrinkDetails = objDoc.CreateElement("DrinkDetails");
                            objGuestDrink.AppendChild(objDrinkDetails);

                            System.Xml.XmlElement objGuestOccId = objDoc.CreateElement("GuestOccId");
                            objGuestOccId.InnerText = Convert.ToString(rowDrink["GuestOccId"]);
                            objDrinkDetails.AppendChild(objGuestOccId);
                            System.Xml.XmlElement objGuestId = objDoc.CreateElement("GuestId");
                            objGuestId.InnerText = Convert.ToString(rowDrink["GuestId"]);
                            objDrinkDetails.AppendChild(objGuestId);
                            // Also filled from pOccId rather than read from the drink row.
                            System.Xml.XmlElement objDrinkOccId = objDoc.CreateElement("OccId");
                            objDrinkOccId.InnerText = Convert.ToString(pOccId);
                            objDrinkDetails.AppendChild(objDrinkOccId);
                            System.Xml.XmlElement objDrinkId = objDoc.CreateElement("DrinkId");
                            objDrinkId.InnerText = Convert.ToString(rowDrink["DrinkId"]);
                            objDrinkDetails.AppendChild(objDrinkId);
                            System.Xml.XmlElement objDrinkType = objDoc.CreateElement("DrinkType");
                            objDrinkType.InnerText = Convert.ToString(rowDrink["DrinkType"]);
                            objDrinkDetails.AppendChild(objDrinkType);

                        }

                        // Both dress code tables are fetched and null-checked before either is
                        // written, so a failure in either aborts before any Man element is added
                        // in this pass.
                        DataTable ocRowDressM = this.ocGuest.GetOccDressCodeMan(pOccId);
                        if (ocRowDressM == null)
                        {
                            throw new System.Exception(this.ocGuest.ErrorLog);
                        }

                        DataTable ocRowDressW = this.ocGuest.GetOccDressCodeWoman(pOccId);
                        if (ocRowDressW == null)
                        {
                            throw new System.Exception(this.ocGuest.ErrorLog);
                        }

                        // The Man and Woman wrappers are always added, empty when their table has
                        // no rows. Each row gives one ManDetails or WomanDetails, whose OccId
                        // comes from the row itself.
                        System.Xml.XmlElement objMan = objDoc.CreateElement("Man");
                        objGuestOccDetail.AppendChild(objMan);

                        foreach (DataRow rowM in ocRowDressM.Rows)
                        {
                            System.Xml.XmlElement objManDetails = objDoc.CreateElement("ManDetails");
                            objMan.AppendChild(objManDetails);

                            System.Xml.XmlElement objOccDressId = objDoc.CreateElement("OccDressId");
                            objOccDressId.InnerText = Convert.ToString(rowM["OccDressId"]);
                            objManDetails.AppendChild(objOccDressId);
                            System.Xml.XmlElement objManOccId = objDoc.CreateElement("OccId");
                            objManOccId.InnerText = Convert.ToString(rowM["OccId"]);
                            objManDetails.AppendChild(objManOccId);
                            System.Xml.XmlElement objDressCodeId = objDoc.CreateElement("DressCodeId");
                            objDressCodeId.InnerText = Convert.ToString(rowM["DressCodeId"]);
                            objManDetails.AppendChild(objDressCodeId);
                            System.Xml.XmlElement objDressCode = objDoc.CreateElement("DressCode");
                            objDressCode.InnerText = Convert.ToString(rowM["DressCode"]);
                            objManDetails.AppendChild(objDressCode);
                        }

                        System.Xml.XmlElement objWoman = objDoc.CreateElement("Woman");
                        objGuestOccDetail.AppendChild(objWoman);

                        foreach (DataRow rowW in ocRowDressW.Rows)
                        {
                            System.Xml.XmlElement objWomanDetails = objDoc.CreateElement("WomanDetails");
                            objWoman.AppendChild(objWomanDetails);

                            System.Xml.XmlElement objOccDressId = objDoc.CreateElement("OccDressId");
                            objOccDressId.InnerText = Convert.ToString(rowW["OccDressId"]);
                            objWomanDetails.AppendChild(objOccDressId);

                            System.Xml.XmlElement objWomanOccId = objDoc.CreateElement("OccId");
                            objWomanOccId.InnerText = Convert.ToString(rowW["OccId"]);
                            objWomanDetails.AppendChild(objWomanOccId);

                            System.Xml.XmlElement objDressCodeId = objDoc.CreateElement("DressCodeId");
                            objDressCodeId.InnerText = Convert.ToString(rowW["DressCodeId"]);
                            objWomanDetails.AppendChild(objDressCodeId);

                            System.Xml.XmlElement objDressCode = objDoc.CreateElement("DressCode");
                            objDressCode.InnerText = Convert.ToString(rowW["DressCode"]);
                            objWomanDetails.AppendChild(objDressCode);
                        }

                        // The user's table assignment for this event and occasion; the row count
                        // decides between an empty pair and one pair per row.
                        DataTable ocUserTable = this.ocGuest.GetUserOccEventTable(vUserId, vEventId, pOccId);
                        if (ocUserTable == null)
                        {
                            throw new System.Exception(this.ocGuest.ErrorLog);
                        }
                        // With no assignment, TableId and TableName are still written but empty,
                        // so the pair is present either way.
                        if ((ocUserTable.Rows.Count) == 0)
                        {
                            System.Xml.XmlElement objTableId = objDoc.CreateElement("TableId");
                            objTableId.InnerText = Convert.ToString("");
                            objGuestOccDetail.AppendChild(objTableId);

                            System.Xml.XmlElement objTableName = objDoc.CreateElement("TableName");
                            objTableName.InnerText = Convert.ToString("");
                            objGuestOccDetail.AppendChild(objTableName);
                        }
                        else
                        {

                            // Each assignment row appends its TableId and TableName directly under
                            // GuestOccDetail with no wrapper, so two rows give two consecutive
                            // pairs.
                            foreach (DataRow rTable in ocUserTable.Rows)
                            {
                                System.Xml.XmlElement objTableId = objDoc.CreateElement("TableId");
                                objTableId.InnerText = Convert.ToString(rTable["TableId"]);
                                objGuestOccDetail.AppendChild(objTableId);

                                System.Xml.XmlElement objTableName = objDoc.CreateElement("TableName");
                                objTableName.InnerText = Convert.ToString(rTable["TableName"]);
                                objGuestOccDetail.AppendChild(objTableName);
                            }
                        }


                        // The companions for this occasion, looked up by the main user, event and
                        // occasion. The Companions wrapper is added even when no rows come back.
                        DataTable ocRowCompDetails = this.ocGuest.GetGuestCompanionsOccWise(vUserId, vEventId, pOccId);
                        if (ocRowCompDetails == null)
                        {
                            throw new System.Exception(this.ocGuest.ErrorLog);
                        }
                        System.Xml.XmlElement objOccCompanions = objDoc.CreateElement("Companions");
                        objGuestOccDetail.AppendChild(objOccCompanions);

                        // One CompanionDetails per returned row, carrying the seating columns and
                        // its own nested menu and drink lists.
                        foreach (DataRow rCompDetails in ocRowCompDetails.Rows)
                        {
                            System.Xml.XmlElement objCompanionDetails = objDoc.CreateElement("CompanionDetails");
                            objOccCompanions.AppendChild(objCompanionDetails);

                            System.Xml.XmlElement objUserId = objDoc.CreateElement("UserId");
                            objUserId.InnerText = Convert.ToString(rCompDetails["UserId"]);
                            objCompanionDetails.AppendChild(objUserId);
                            // The companion's own id keys that companion's menu and drink lookups
                            // below; a DBNull value here throws and fails the whole method.
                            int cUserId = Convert.ToInt32(rCompDetails["UserId"]);

                            System.Xml.XmlElement objFirstName = objDoc.CreateElement("FirstName");
                            objFirstName.InnerText = Convert.ToString(rCompDetails["FirstName"]);
                            objCompanionDetails.AppendChild(objFirstName);

                            System.Xml.XmlElement objLastName = objDoc.CreateElement("LastName");
                            objLastName.InnerText = Convert.ToString(rCompDetails["LastName"]);
                            objCompanionDetails.AppendChild(objLastName);

                            System.Xml.XmlElement objGenderId = objDoc.CreateElement("GenderId");
                            objGenderId.InnerText = Convert.ToString(rCompDetails["GenderId"]);
                            objCompanionDetails.AppendChild(objGenderId);
                            System.Xml.XmlElement objGender = objDoc.CreateElement("Gender");
                            objGender.InnerText = Convert.ToString(rCompDetails["Gender"]);
                            objCompanionDetails.AppendChild(objGender);

                            System.Xml.XmlElement objGroupId = objDoc.CreateElement("GroupId");
                            objGroupId.InnerText = Convert.ToString(rCompDetails["GroupId"]);
                            objCompanionDetails.AppendChild(objGroupId);
                            System.Xml.XmlElement objGroupName = objDoc.CreateElement("GroupName");
                            objGroupName.InnerText = Convert.ToString(rCompDetails["GroupName"]);
                            objCompanionDetails.AppendChild(objGroupName);

                            System.Xml.XmlElement objAdultStatus = objDoc.CreateElement("AdultStatus");
                            objAdultStatus.InnerText = Convert.ToString(rCompDetails["AdultStatus"]);
                            objCompanionDetails.AppendChild(objAdultStatus);

                            System.Xml.XmlElement objChairNo = objDoc.CreateElement("ChairNo");
                            objChairNo.InnerText = Convert.ToString(rCompDetails["ChairNo"]);
                            objCompanionDetails.AppendChild(objChairNo);

                            System.Xml.XmlElement objTableName = objDoc.CreateElement("TableName");
                            objTableName.InnerText = Convert.ToString(rCompDetails["TableName"]);
                            objCompanionDetails.AppendChild(objTableName);

                            System.Xml.XmlElement objChairId = objDoc.CreateElement("ChairId");
                            objChairId.InnerText = Convert.ToString(rCompDetails["ChairId"]);
                            objCompanionDetails.AppendChild(objChairId);

                            // Same user-only menu query as for the main guest, now with the
                            // companion's id, so this list does not depend on the occasion either.
                            DataTable ocRowGCMenu = this.ocGuest.GetGuestOccMenuDrink(cUserId);
                            if (ocRowGCMenu == null)
                            {
                                throw new System.Exception(this.ocGuest.ErrorLog);
                            }

                            // CompGuestMenu is added to each companion even when the query returns
                            // no rows.
                            System.Xml.XmlElement objCompGuestMenu = objDoc.CreateElement("CompGuestMenu");
                            objCompanionDetails.AppendChild(objCompGuestMenu);
                            foreach (DataRow rowMenu in ocRowGCMenu.Rows)
                            {
                                System.Xml.XmlElement objMenuDetails = objDoc.CreateElement("CMenuDetails");
                                objCompGuestMenu.AppendChild(objMenuDetails);
                                System.Xml.XmlElement objGuestOccId = objDoc.CreateElement("GuestOccId");
                                objGuestOccId.InnerText = Convert.ToString(rowMenu["GuestOccId"]);
                                objMenuDetails.AppendChild(objGuestOccId);
                                System.Xml.XmlElement objGuestId = objDoc.CreateElement("GuestId");
                                objGuestId.InnerText = Convert.ToString(rowMenu["GuestId"]);
                                objMenuDetails.AppendChild(objGuestId);
                                // Filled from pOccId, like the guest's menu entries; CMenuDetails
                                // differs from MenuDetails only in its element name.
                                System.Xml.XmlElement objCMenuOccId = objDoc.CreateElement("OccId");
                                objCMenuOccId.InnerText = Convert.ToString(pOccId);
                                objMenuDetails.AppendChild(objCMenuOccId);
                                System.Xml.XmlElement objMenuId = objDoc.CreateElement("MenuId");
                                objMenuId.InnerText = Convert.ToString(rowMenu["MenuId"]);
                                objMenuDetails.AppendChild(objMenuId);
                                System.Xml.XmlElement objMenuType = objDoc.CreateElement("MenuType");
                                objMenuType.InnerText = Convert.ToString(rowMenu["MenuType"]);
                                objMenuDetails.AppendChild(objMenuType);
                            }

                            // Companion drink choices are filtered by occasion, matching the
                            // guest's drink query.
                            DataTable ocRowGCDrink = this.ocGuest.GetGuestOccDrink(cUserId, pOccId);
                            if (ocRowGCDrink == null)
                            {
                                throw new System.Exception(this.ocGuest.ErrorLog);
                            }
                            System.Xml.XmlElement objCompGuestDrink = objDoc.CreateElement("CompGuestDrink");
                            objCompanionDetails.AppendChild(objCompGuestDrink);
                            foreach (DataRow rowDrink in ocRowGCDrink.Rows)
                            {
                                System.Xml.XmlElement objDrinkDetails = objDoc.CreateElement("CDrinkDetails");
                                objCompGuestDrink.AppendChild(objDrinkDetails);

                                System.Xml.XmlElement objGuestOccId = objDoc.CreateElement("GuestOccId");
                                objGuestOccId.InnerText = Convert.ToString(rowDrink["GuestOccId"]);
                                objDrinkDetails.AppendChild(objGuestOccId);
                                System.Xml.XmlElement objGuestId = objDoc.CreateElement("GuestId");
                                objGuestId.InnerText = Convert.ToString(rowDrink["GuestId"]);
                                objDrinkDetails.AppendChild(objGuestId);
                                // Filled from pOccId rather than read from the companion's drink
                                // row.
                                System.Xml.XmlElement objCDrinkOccId = objDoc.CreateElement("OccId");
                                objCDrinkOccId.InnerText = Convert.ToString(pOccId);
                                objDrinkDetails.AppendChild(objCDrinkOccId);
                                System.Xml.XmlElement objDrinkId = objDoc.CreateElement("DrinkId");
                                objDrinkId.InnerText = Convert.ToString(rowDrink["DrinkId"]);
                                objDrinkDetails.AppendChild(objDrinkId);
                                System.Xml.XmlElement objDrinkType = objDoc.CreateElement("DrinkType");
                                objDrinkType.InnerText = Convert.ToString(rowDrink["DrinkType"]);
                                objDrinkDetails.AppendChild(objDrinkType);
                            }
                        }

                    }

                }

                // Reached only when every lookup and conversion has succeeded. XmlDocument.Save
                // creates or overwrites the file at vFilePath, and an exception from Save is also
                // caught below.
                objDoc.Save(vFilePath);
                return true;
            }
            catch (Exception ex)
            {
                // Every exception from the try block lands here, including the null-table and
                // ErrorFlag cases thrown on purpose above.
                cErrorFlag = true;
                // The stored text is the fixed label followed by the exception message, which for
                // the deliberate throws is ocGuest.ErrorLog.
                cErrorLog = "GetGuestDetailsByIdXML :" + ex.Message;
                // The event id is appended only to the text handed to objErr, not to cErrorLog;
                // the second argument is a fixed category string.
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                // False tells the caller to consult cErrorFlag and cErrorLog, which still hold the
                // reason.
                return false;
            }

        }

        #endregion
    }
}
