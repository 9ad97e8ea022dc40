/*
 * Builds one XML file that describes a single guest for one event and reports success as a bool,
 * and also holds two private lookups that turn a dialling prefix into a normalised country-code
 * string. GetGuestDetailsByIdXML pulls several DataTables from ocGuest and turns any null result
 * into an exception carrying ocGuest.ErrorLog. It then writes a Guests root holding the guest
 * rows, the guest's occasions with table, menu and drink assignments, and the full role and
 * guest-type lists, and saves it to the given path. Any exception in it, and in both lookups,
 * lands in a catch that sets cErrorFlag and cErrorLog and passes the message to objErr. The two
 * lookups share only those error fields with the XML builder; each matches its input against a
 * fixed set of exact strings and returns string.Empty when nothing matches.
 */
using Common;
using ErrorHandler;
using System;
using System.Data;
using System.Data.SqlClient;
using Jayrock.Json;
using System.Xml;
using System.Net.Mail;
using Budgets;
using Microsoft.SqlServer.Server;
using Jayrock.Json.Conversion;
using System.Web.Script.Serialization;
using System.Net.Http;
using System.Security.Cryptography;

namespace Guest
{
    public partial class GuestXMLJson
    {

        /// <summary>
        /// Returns true only after the whole document has been built and saved to vFilePath.
        /// Returns false, after logging, if any lookup fails, any column read throws, or the save
        /// throws. vUserId selects the guest and is also passed to the occasion, table and parent
        /// lookups, while vEventId scopes every lookup. Save is the last step inside the try, so a
        /// failure in any earlier step leaves the target file untouched by this call.
        /// </summary>
        public bool GetGuestDetailsByIdXML(int vUserId, int vEventId, string vFilePath)
        {

            try
            {
                // Runs before any lookup. On failure the catch block at the end fills cErrorFlag
                // and cErrorLog again, and a caller reads them after a false return.
                ClearErrors();
                // ocGuest signals failure by returning null and leaving the reason in ErrorLog.
                // Each null check here rethrows that text as an Exception, so the single catch at
                // the end records it with this method's name in front. An empty table is not a
                // failure: zero detail rows still yield a document with an empty Guest element.
                DataTable ldtbDetail = ocGuest.GetGuestDetailsById(vUserId, vEventId);
                if (ldtbDetail == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // The role and guest-type master lists and the occasion list are all fetched
                // before any XML is built. A failure in any of them therefore aborts the call
                // before the per-guest companion and parent lookups run.
                DataTable ldtbRole = ocGuest.GetRoleMaster();
                if (ldtbRole == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                DataTable ldtbGuestType = ocGuest.GetGuestTypeMaster();
                if (ldtbGuestType == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // Rows from this table drive the Events section further down. Each row must carry
                // GETId, OccId, OccName and GuestStatus columns, and OccId must convert to an int
                // because it is passed into two further lookups.
                DataTable ldtbYear2 = ocGuest.GetUserAllOcc(vUserId, vEventId);
                if (ldtbYear2 == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }


                // The declaration is appended first so it comes before the root element.
                // XmlDocument allows only one root element, so everything else hangs off the
                // Guests node created next.
                XmlDocument ldocXMLdoc = new XmlDocument();
                XmlDeclaration ldocXMLDecl = ldocXMLdoc.CreateXmlDeclaration("1.0", "utf-8", null);
                ldocXMLdoc.AppendChild(ldocXMLDecl);

                // Guests is the single root. Its direct children are, in order, Guest, Events,
                // Role and GuestType, and that order follows the order of the AppendChild calls
                // below.
                XmlElement GuestNode = ldocXMLdoc.CreateElement("Guests");
                ldocXMLdoc.AppendChild(GuestNode);


                // One Guest element is created however many detail rows come back. Each detail row
                // adds its own GuestDetails child under it, so several rows give several sibling
                // GuestDetails and zero rows give an empty Guest.
                XmlElement Guests = ldocXMLdoc.CreateElement("Guest");
                GuestNode.AppendChild(Guests);
                foreach (DataRow row in ldtbDetail.Rows)
                {
                    // Every child written for this row goes under this GuestDetails element, in
                    // the same order as the statements below, ending with CompanionCount,
                    // RemCompanionCount, ParentId and ParentName.
                    XmlElement GuestDetails = ldocXMLdoc.CreateElement("GuestDetails");
                    Guests.AppendChild(GuestDetails);

                    // Each scalar column is copied into a child element of the same name using
                    // Convert.ToString, which turns DBNull into an empty string, so a null column
                    // becomes an empty element rather than an error. A row that lacks any named
                    // column throws an ArgumentException, which ends the whole call through the
                    // catch.
                    XmlElement UserId = ldocXMLdoc.CreateElement("UserId");
                    UserId.InnerText = Convert.ToString(row["UserId"]);
                    GuestDetails.AppendChild(UserId);

                    // UserId is read a second time as an int for the image path and the companion
                    // lookups. Unlike the string copy above, Convert.ToInt32 throws on DBNull or
                    // non-numeric text, which makes the whole method return false.
                    int GUserId = Convert.ToInt32(row["UserId"]);
                    XmlElement FirstName = ldocXMLdoc.CreateElement("FirstName");
                    FirstName.InnerText = Convert.ToString(row["FirstName"]);
                    GuestDetails.AppendChild(FirstName);

                    XmlElement LastName = ldocXMLdoc.CreateElement("LastName");
                    LastName.InnerText = Convert.ToString(row["LastName"]);
                    GuestDetails.AppendChild(LastName);

                    XmlElement Address = ldocXMLdoc.CreateElement("Address");
                    Address.InnerText = Convert.ToString(row["Address"]);
                    GuestDetails.AppendChild(Address);

                    XmlElement ContactNo = ldocXMLdoc.CreateElement("ContactNo");
                    ContactNo.InnerText = Convert.ToString(row["ContactNo"]);
                    GuestDetails.AppendChild(ContactNo);

                    XmlElement Email = ldocXMLdoc.CreateElement("Email");
                    Email.InnerText = Convert.ToString(row["Email"]);
                    GuestDetails.AppendChild(Email);

                    XmlElement InvitationStatus = ldocXMLdoc.CreateElement("InvitationStatus");
                    InvitationStatus.InnerText = Convert.ToString(row["InvitationStatus"]);
                    GuestDetails.AppendChild(InvitationStatus);

                    // Each id and text pair (GuestGroupId with GuestGroup, GenderId with Gender,
                    // GuestTypeId with GuestType, RoleId with RoleName) is copied straight from
                    // the detail row. The detail query must therefore already return both values;
                    // nothing here looks them up in the master tables fetched above.
                    XmlElement GuestGroupId = ldocXMLdoc.CreateElement("GuestGroupId");
                    GuestGroupId.InnerText = Convert.ToString(row["GuestGroupId"]);
                    GuestDetails.AppendChild(GuestGroupId);

                    XmlElement GuestGroup = ldocXMLdoc.CreateElement("GuestGroup");
                    GuestGroup.InnerText = Convert.ToString(row["GuestGroup"]);
                    GuestDetails.AppendChild(GuestGroup);

                    XmlElement GenderId = ldocXMLdoc.CreateElement("GenderId");
                    GenderId.InnerText = Convert.ToString(row["GenderId"]);
                    GuestDetails.AppendChild(GenderId);

                    XmlElement Gender = ldocXMLdoc.CreateElement("Gender");
                    Gender.InnerText = Convert.ToString(row["Gender"]);
                    GuestDetails.AppendChild(Gender);

                    XmlElement GuestTypeId = ldocXMLdoc.CreateElement("GuestTypeId");
                    GuestTypeId.InnerText = Convert.ToString(row["GuestTypeId"]);
                    GuestDetails.AppendChild(GuestTypeId);

                    XmlElement GuestType = ldocXMLdoc.CreateElement("GuestType");
                    GuestType.InnerText = Convert.ToString(row["GuestType"]);
                    GuestDetails.AppendChild(GuestType);

                    XmlElement RoleId = ldocXMLdoc.CreateElement("RoleId");
                    RoleId.InnerText = Convert.ToString(row["RoleId"]);
                    GuestDetails.AppendChild(RoleId);

                    XmlElement RoleName = ldocXMLdoc.CreateElement("RoleName");
                    RoleName.InnerText = Convert.ToString(row["RoleName"]);
                    GuestDetails.AppendChild(RoleName);

                    // If DOB and UpdatedOn hold DateTime values, Convert.ToString formats them
                    // with the current thread culture, so their text depends on the server culture
                    // rather than following a fixed XML date format.
                    XmlElement DOB = ldocXMLdoc.CreateElement("DOB");
                    DOB.InnerText = Convert.ToString(row["DOB"]);
                    GuestDetails.AppendChild(DOB);

                    XmlElement AdultStatus = ldocXMLdoc.CreateElement("AdultStatus");
                    AdultStatus.InnerText = Convert.ToString(row["AdultStatus"]);
                    GuestDetails.AppendChild(AdultStatus);

                    XmlElement UpdatedOn = ldocXMLdoc.CreateElement("UpdatedOn");
                    UpdatedOn.InnerText = Convert.ToString(row["UpdatedOn"]);
                    GuestDetails.AppendChild(UpdatedOn);

                    // ImageURL is written for every row. It stays empty when the GuestImage column
                    // is empty or DBNull, because both convert to an empty string and fail the
                    // check below.
                    string VGuestImage = Convert.ToString(row["GuestImage"]);
                    string VGuestImgName = string.Empty;
                    if (VGuestImage != "")
                    {
                        // The URL is the base returned by ocComm.GetURL(), then GuestImage, the
                        // guest's user id and the file name, joined with double slashes exactly as
                        // written. For user id 42 and image a.jpg the result is the base followed
                        // by GuestImage//42//a.jpg. Nothing is inserted between the base and
                        // GuestImage, so any separator there must come from the base itself.
                        string VIPath = ocComm.GetURL() + "GuestImage//" + GUserId;
                        VGuestImgName = VIPath + "//" + VGuestImage;
                    }
                    XmlElement VImageURL = ldocXMLdoc.CreateElement("ImageURL");
                    VImageURL.InnerText = Convert.ToString(VGuestImgName);
                    GuestDetails.AppendChild(VImageURL);

                    // A count of zero can be a real zero or a failed lookup. ocGuest.ErrorFlag is
                    // checked only in that case to tell the two apart; a real zero is written out
                    // as 0.
                    int vCompCount = ocGuest.GetGuestCompCount(GUserId, vEventId);
                    if (vCompCount == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    XmlElement vCCount = ldocXMLdoc.CreateElement("CompanionCount");
                    vCCount.InnerText = Convert.ToString(vCompCount);
                    GuestDetails.AppendChild(vCCount);

                    // The third argument is passed as 0. Only the number of rows returned is used,
                    // to work out how many companion places are still open.
                    DataTable ldtbComp = ocGuest.GetGuestCompanions(GUserId, vEventId, 0);
                    if (ldtbComp == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    int vRecCompCount = ldtbComp.Rows.Count;
                    // The remaining count is the allowed count minus the companion rows already
                    // recorded. An allowed count of 3 with 1 companion row gives 2, and an allowed
                    // count of 0 with no rows gives 0.
                    int vCompRemCount = vCompCount - vRecCompCount;


                    XmlElement vRemCompCount = ldocXMLdoc.CreateElement("RemCompanionCount");
                    vRemCompCount.InnerText = Convert.ToString(vCompRemCount);
                    GuestDetails.AppendChild(vRemCompCount);

                    // Called with the requested vUserId, not the row's GUserId. Every detail row
                    // therefore repeats the same call and receives the same ParentId and
                    // ParentName.
                    DataTable ldtbParent = ocGuest.GetCompParentName(vUserId, vEventId);
                    if (ldtbParent == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // These defaults, 0 and an empty string, are what gets written when the parent
                    // table has no rows.
                    int vParentId = 0;
                    string vParentName = string.Empty;
                    // If several parent rows come back, each one overwrites the values before it,
                    // so the last row in the table is the one written out.
                    foreach (DataRow rows in ldtbParent.Rows)
                    {
                        vParentId = Convert.ToInt32(rows["UserId"]);
                        // The two column objects are joined around a space before conversion, so a
                        // DBNull part adds an empty string. With both parts missing the result is
                        // a single space, and with only FirstName present it ends in a trailing
                        // space.
                        vParentName = Convert.ToString(rows["FirstName"] + " " + rows["LastName"]);
                    }
                    XmlElement vPId = ldocXMLdoc.CreateElement("ParentId");
                    vPId.InnerText = Convert.ToString(vParentId);
                    GuestDetails.AppendChild(vPId);

                    XmlElement vPName = ldocXMLdoc.CreateElement("ParentName");
                    vPName.InnerText = Convert.ToString(vParentName);
                    GuestDetails.AppendChild(vPName);

                }


                // Events is appended to the root after Guest, so it is a sibling of Guest, not a
                // child of it. Its children are named TableDetails, although each one describes a
                // single occasion row from GetUserAllOcc.
                XmlElement YearNode = ldocXMLdoc.CreateElement("Events");
                GuestNode.AppendChild(YearNode);

                // For each occasion, the element gets its ids, name and status, then the table,
                // menu and drink fields, then a TableStatus flag, in that order.
                foreach (DataRow dr in ldtbYear2.Rows)
                {
                    XmlElement EventsDet = ldocXMLdoc.CreateElement("TableDetails");
                    YearNode.AppendChild(EventsDet);

                    XmlElement GETId = ldocXMLdoc.CreateElement("GETId");
                    GETId.InnerText = Convert.ToString(dr["GETId"]);
                    EventsDet.AppendChild(GETId);

                    // The element keeps the column name OccId, while the name element further down
                    // is written as EventName although it is read from the OccName column.
                    XmlElement EventId = ldocXMLdoc.CreateElement("OccId");
                    EventId.InnerText = Convert.ToString(dr["OccId"]);
                    EventsDet.AppendChild(EventId);

                    // OccId is converted to an int because the two per-occasion lookups below need
                    // it. It is a different value from the method's vEventId, which stays the
                    // outer scope for both calls.
                    int VeventId = Convert.ToInt32(dr["OccId"]);
                    XmlElement OccName = ldocXMLdoc.CreateElement("EventName");
                    OccName.InnerText = Convert.ToString(dr["OccName"]);
                    EventsDet.AppendChild(OccName);

                    XmlElement GuestStatus = ldocXMLdoc.CreateElement("GuestStatus");
                    GuestStatus.InnerText = Convert.ToString(dr["GuestStatus"]);
                    EventsDet.AppendChild(GuestStatus);

                    // Arguments are the requested user, the outer event, then this row's occasion
                    // id.
                    DataTable ldtbEvent = ocGuest.GetUserOccEventTable(vUserId, vEventId, VeventId);
                    if (ldtbEvent == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // With no assignment rows, the six table, menu and drink elements are still
                    // written with empty text. Every TableDetails therefore has the same set of
                    // child elements whether or not any assignment exists.
                    if (ldtbEvent.Rows.Count == 0)
                    {

                        XmlElement TableId = ldocXMLdoc.CreateElement("TableId");
                        TableId.InnerText = "";
                        EventsDet.AppendChild(TableId);

                        XmlElement TableName = ldocXMLdoc.CreateElement("TableName");
                        TableName.InnerText = "";
                        EventsDet.AppendChild(TableName);

                        XmlElement MenuId = ldocXMLdoc.CreateElement("MenuId");
                        MenuId.InnerText = "";
                        EventsDet.AppendChild(MenuId);

                        XmlElement MenuName = ldocXMLdoc.CreateElement("MenuName");
                        MenuName.InnerText = "";
                        EventsDet.AppendChild(MenuName);

                        XmlElement DrinkId = ldocXMLdoc.CreateElement("DrinkId");
                        DrinkId.InnerText = "";
                        EventsDet.AppendChild(DrinkId);

                        XmlElement DrinkName = ldocXMLdoc.CreateElement("DrinkName");
                        DrinkName.InnerText = "";
                        EventsDet.AppendChild(DrinkName);

                    }
                    else
                    {
                        // With several assignment rows, each row appends another set of six
                        // elements to the same TableDetails. Readers then see repeated TableId,
                        // TableName, MenuId, MenuName, DrinkId and DrinkName siblings in row
                        // order, not one nested group per row.
                        foreach (DataRow row in ldtbEvent.Rows)
                        {

                            XmlElement TableId = ldocXMLdoc.CreateElement("TableId");
                            TableId.InnerText = Convert.ToString(row["TableId"]);
                            EventsDet.AppendChild(TableId);

                            XmlElement TableName = ldocXMLdoc.CreateElement("TableName");
                            TableName.InnerText = Convert.ToString(row["TableName"]);
                            EventsDet.AppendChild(TableName);

                            XmlElement MenuId = ldocXMLdoc.CreateElement("MenuId");
                            MenuId.InnerText = Convert.ToString(row["MenuId"]);
                            EventsDet.AppendChild(MenuId);

                            XmlElement MenuName = ldocXMLdoc.CreateElement("MenuName");
                            MenuName.InnerText = Convert.ToString(row["MenuName"]);
                            EventsDet.AppendChild(MenuName);

                            XmlElement DrinkId = ldocXMLdoc.CreateElement("DrinkId");
                            DrinkId.InnerText = Convert.ToString(row["DrinkId"]);
                            EventsDet.AppendChild(DrinkId);

                            XmlElement DrinkName = ldocXMLdoc.CreateElement("DrinkName");
                            DrinkName.InnerText = Convert.ToString(row["DrinkName"]);
                            EventsDet.AppendChild(DrinkName);

                        }
                    }

                    // CheckEventTable takes the occasion id first and the outer event id second,
                    // the reverse of the order used in the call above. Only whether it returns any
                    // rows matters.
                    DataTable ldtbGetTable = ocGuest.CheckEventTable(VeventId, vEventId);
                    if (ldtbGetTable == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // TableStatus is 1 when at least one row comes back and 0 for an empty table.
                    // A null table has already thrown, so this element is written exactly once per
                    // occasion.
                    if (ldtbGetTable.Rows.Count > 0)
                    {
                        XmlElement TableStatus = ldocXMLdoc.CreateElement("TableStatus");
                        TableStatus.InnerText = Convert.ToString(1);
                        EventsDet.AppendChild(TableStatus);

                    }
                    else
                    {
                        XmlElement TableStatus = ldocXMLdoc.CreateElement("TableStatus");
                        TableStatus.InnerText = Convert.ToString(0);
                        EventsDet.AppendChild(TableStatus);
                    }
                }


                // The role and guest-type sections list every row from the master tables fetched
                // at the start, not just the values tied to this guest. Both sections are written
                // even when the guest has no detail rows or no occasions.
                XmlElement RoleNode = ldocXMLdoc.CreateElement("Role");
                GuestNode.AppendChild(RoleNode);

                foreach (DataRow dr in ldtbRole.Rows)
                {
                    XmlElement RolesDet = ldocXMLdoc.CreateElement("RoleDetails");
                    RoleNode.AppendChild(RolesDet);

                    // RoleDetails reuses the element names RoleId and RoleName from GuestDetails,
                    // but under a different parent, so readers must select by path, not by name
                    // alone.
                    XmlElement RoleId = ldocXMLdoc.CreateElement("RoleId");
                    RoleId.InnerText = Convert.ToString(dr["RoleId"]);
                    RolesDet.AppendChild(RoleId);

                    XmlElement RoleName = ldocXMLdoc.CreateElement("RoleName");
                    RoleName.InnerText = Convert.ToString(dr["RoleName"]);
                    RolesDet.AppendChild(RoleName);
                }


                // This section element has the same name, GuestType, as the field inside each
                // GuestDetails and the child of each GTDetails. The three are told apart only by
                // their position in the tree.
                XmlElement GuestTypeNode = ldocXMLdoc.CreateElement("GuestType");
                GuestNode.AppendChild(GuestTypeNode);

                foreach (DataRow dr in ldtbGuestType.Rows)
                {
                    XmlElement GTypeDet = ldocXMLdoc.CreateElement("GTDetails");
                    GuestTypeNode.AppendChild(GTypeDet);

                    // The master table's id column is GTypeId, which differs from the GuestTypeId
                    // column read from the detail rows. Both names are kept as they are in the
                    // output.
                    XmlElement GTypeId = ldocXMLdoc.CreateElement("GTypeId");
                    GTypeId.InnerText = Convert.ToString(dr["GTypeId"]);
                    GTypeDet.AppendChild(GTypeId);

                    XmlElement GuestType = ldocXMLdoc.CreateElement("GuestType");
                    GuestType.InnerText = Convert.ToString(dr["GuestType"]);
                    GTypeDet.AppendChild(GuestType);
                }




                // Save writes the document with the utf-8 encoding named in the declaration and
                // replaces any existing file at vFilePath. An invalid path, a missing directory or
                // lack of write access throws here and is reported through the catch like a lookup
                // failure.
                ldocXMLdoc.Save(vFilePath);

                return true;

            }
            catch (Exception e)
            {
                // The error text starts with the method name so the log shows where it came from.
                // The event id is added only to the message sent to objErr, not to cErrorLog.
                cErrorFlag = true;
                cErrorLog = "GetGuestDetailsByIdXML :" + e.Message;
                // The second argument is the fixed string Wedding, the same value both lookups
                // below pass in their catch blocks.
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                // The exception is not rethrown, so the false return and cErrorFlag are the only
                // signals a caller gets.
                return false;

            }

        }



        /// This Function GetCountryCodePlus one return the country code in below +1, but why this is useful b'coz their are countries who have same country code as 1,
        /// So for finidng the specific country code we use the area code which is specified after country code so, that we we can find the specific country

        private string GetCountryCodePlus1(string vPhoneNumber) // start- For Single Code
        {
            // Matches the whole input against fixed strings made of +1 and three more digits, and
            // returns the hyphenated +1-xxx form. The comparison is exact and case-sensitive with
            // no trimming. A value with spaces, a dash already present, or more digits after the
            // area code falls to the default and yields an empty string.
            try
            {

                // Starts empty, so the result is an empty string unless a listed case assigns it.
                string b = string.Empty;
                // A null vPhoneNumber matches no case and goes to the default branch, so it
                // returns an empty string rather than throwing.
                switch (vPhoneNumber)
                {

                    // Most cases return the input with a hyphen inserted after +1; for example,
                    // +1242 becomes +1-242.
                    case "+1242":
                        b = "+1-242";
                        break;
                    case "+1246":
                        b = "+1-246";
                        break;
                    case "+1264":
                        b = "+1-264";
                        break;
                    case "+1268":
                        b = "+1-268";
                        break;
                    case "+1284":
                        b = "+1-284";
                        break;
                    case "+1340":
                        b = "+1-340";
                        break;
                    case "+1345":
                        b = "+1-345";
                        break;
                    case "+1441":
                        b = "+1-441";
                        break;
                    case "+1473":
                        b = "+1-473";
                        break;


                    case "+1649":
                        b = "+1-649";
                        break;
                    // This case does not repeat its own digits: +1658 returns +1-876, the same
                    // string the +1876 case returns, so callers get one value for both inputs.
                    case "+1658":
                        b = "+1-876";
                        break;
                    case "+1876":
                        b = "+1-876";
                        break;
                    case "+1664":
                        b = "+1-664";
                        break;
                    case "+1670":
                        b = "+1-670";
                        break;
                    case "+1671":
                        b = "+1-671";
                        break;
                    case "+1684":
                        b = "+1-684";
                        break;
                    case "+1721":
                        b = "+1-721";
                        break;
                    case "+1758":
                        b = "+1-758";
                        break;



                    case "+1767":
                        b = "+1-767";
                        break;
                    case "+1784":
                        b = "+1-784";
                        break;
                    case "+1787":
                        b = "+1-787";
                        break;
                    // The +1809, +1829 and +1849 cases all return +1-809, so the three inputs
                    // collapse to one result.
                    case "+1809":
                        b = "+1-809";
                        break;
                    case "+1829":
                        b = "+1-809";
                        break;
                    case "+1849":
                        b = "+1-809";
                        break;
                    case "+1868":
                        b = "+1-868";
                        break;
                    case "+1869":
                        b = "+1-869";
                        break;
                    case "+1939":
                        b = "+1-939";
                        break;
                    // Inputs outside the listed set, including +1 on its own, give an empty
                    // string. An empty string is the only value that signals no match.
                    default:
                        b = string.Empty;
                        break;
                }
                return b;

            }
            catch (Exception e)
            {
                // No event id is available here, so only the method name goes into the log. The
                // return is the same empty string as a non-match, so only cErrorFlag tells a
                // failure apart from an unknown prefix.
                cErrorFlag = true;
                cErrorLog = "GetCountryCodePlus1 :" + e.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");

                return string.Empty;

            }

        } //End
        /// This Function GetCountryCode returnsn the code of the country by which a countey specific caller have been calling to other country using his mobile.
        private string GetCountryCode(string vPhoneNumber) // start- For Single Code
        {
            // Works as a membership test over a fixed list of country prefixes that have one to
            // three digits after the plus sign. Each listed input is returned unchanged, and
            // anything else yields an empty string.
            try
            {

                // Starts empty, so the result is an empty string unless a listed case assigns it.
                string a = string.Empty;
                // The match is exact on the whole string, so the caller must pass only the prefix.
                // A prefix followed by subscriber digits never matches, and null falls to the
                // default.
                switch (vPhoneNumber)
                {
                    // Each case sets a to the same text as its label, so the output equals the
                    // input whenever a case is hit.
                    case "+20":
                        a = "+20";
                        break;
                    case "+27":
                        a = "+27";
                        break;
                    case "+211":
                        a = "+211";
                        break;
                    case "+212":
                        a = "+212";
                        break;
                    case "+213":
                        a = "+213";
                        break;
                    case "+216":
                        a = "+216";
                        break;
                    case "+218":
                        a = "+218";
                        break;
                    case "+220":
                        a = "+220";
                        break;
                    case "+221":
                        a = "+221";
                        break;
                    case "+222":
                        a = "+222";
                        break;
                    case "+223":
                        a = "+223";
                        break;
                    case "+224":
                        a = "+224";
                        break;
                    case "+225":
                        a = "+225";
                        break;
                    case "+226":
                        a = "+226";
                        break;
                    case "+227":
                        a = "+227";
                        break;
                    case "+228":
                        a = "+228";
                        break;
                    case "+229":
                        a = "+229";
                        break;
                    case "+230":
                        a = "+230";
                        break;
                    case "+231":
                        a = "+231";
                        break;
                    case "+232":
                        a = "+232";
                        break;
                    case "+233":
                        a = "+233";
                        break;
                    case "+234":
                        a = "+234";
                        break;
                    case "+235":
                        a = "+235";
                        break;
                    case "+236":
                        a = "+236";
                        break;
                    case "+237":
                        a = "+237";
                        break;
                    case "+238":
                        a = "+238";
                        break;
                    case "+239":
                        a = "+239";
                        break;
                    case "+240":
                        a = "+240";
                        break;
                    case "+241":
                        a = "+241";
                        break;
                    case "+242":
                        a = "+242";
                        break;
                    case "+243":
                        a = "+243";
                        break;
                    case "+244":
                        a = "+244";
                        break;
                    case "+245":
                        a = "+245";
                        break;
                    case "+246":
                        a = "+246";
                        break;
                    case "+247":
                        a = "+247";
                        break;
                    case "+248":
                        a = "+248";
                        break;
                    case "+249":
                        a = "+249";
                        break;
                    case "+250":
                        a = "+250";
                        break;
                    case "+251":
                        a = "+251";
                        break;
                    case "+252":
                        a = "+252";
                        break;
                    case "+253":
                        a = "+253";
                        break;
                    case "+254":
                        a = "+254";
                        break;
                    case "+255":
                        a = "+255";
                        break;
                    case "+256":
                        a = "+256";
                        break;
                    case "+257":
                        a = "+257";
                        break;
                    case "+258":
                        a = "+258";
                        break;
                    case "+260":
                        a = "+260";
                        break;
                    case "+261":
                        a = "+261";
                        break;
                    case "+262":
                        a = "+262";
                        break;
                    case "+263":
                        a = "+263";
                        break;
                    case "+264":
                        a = "+264";
                        break;
                    case "+265":
                        a = "+265";
                        break;
                    case "+266":
                        a = "+266";
                        break;
                    case "+267":
                        a = "+267";
                        break;
                    case "+268":
                        a = "+268";
                        break;
                    case "+269":
                        a = "+269";
                        break;
                    case "+290":
                        a = "+290";
                        break;
                    case "+291":
                        a = "+291";
                        break;
                    case "+297":
                        a = "+297";
                        break;
                    case "+298":
                        a = "+298";
                        break;
                    case "+299":
                        a = "+299";
                        break;
                    case "+30":
                        a = "+30";
                        break;
                    case "+31":
                        a = "+31";
                        break;
                    case "+32":
                        a = "+32";
                        break;
                    case "+33":
                        a = "+33";
                        break;
                    case "+34":
                        a = "+34";
                        break;
                    case "+36":
                        a = "+36";
                        break;
                    case "+39":
                        a = "+39";
                        break;
                    case "+350":
                        a = "+350";
                        break;
                    case "+351":
                        a = "+351";
                        break;
                    case "+352":
                        a = "+352";
                        break;
                    case "+353":
                        a = "+353";
                        break;
                    case "+354":
                        a = "+354";
                        break;
                    case "+355":
                        a = "+355";
                        break;
                    case "+356":
                        a = "+356";
                        break;
                    case "+357":
                        a = "+357";
                        break;
                    case "+358":
                        a = "+358";
                        break;
                    case "+359":
                        a = "+359";
                        break;
                    case "+370":
                        a = "+370";
                        break;
                    case "+371":
                        a = "+371";
                        break;
                    case "+372":
                        a = "+372";
                        break;
                    case "+373":
                        a = "+373";
                        break;
                    case "+374":
                        a = "+374";
                        break;
                    case "+375":
                        a = "+375";
                        break;
                    case "+376":
                        a = "+376";
                        break;
                    case "+377":
                        a = "+377";
                        break;
                    case "+378":
                        a = "+378";
                        break;
                    case "+379":
                        a = "+379";
                        break;
                    case "+380":
                        a = "+380";
                        break;
                    case "+381":
                        a = "+381";
                        break;
                    case "+382":
                        a = "+382";
                        break;
                    case "+383":
                        a = "+383";
                        break;
                    case "+385":
                        a = "+385";
                        break;
                    case "+386":
                        a = "+386";
                        break;
                    case "+387":
                        a = "+387";
                        break;
                    case "+389":
                        a = "+389";
                        break;
                    case "+40":
                        a = "+40";
                        break;
                    case "+41":
                        a = "+41";
                        break;
                    case "+42":
                        a = "+42";
                        break;
                    case "+43":
                        a = "+43";
                        break;
                    case "+44":
                        a = "+44";
                        break;
                    case "+45":
                        a = "+45";
                        break;
                    case "+46":
                        a = "+46";
                        break;
                    case "+47":
                        a = "+47";
                        break;
                    case "+48":
                        a = "+48";
                        break;
                    case "+49":
                        a = "+49";
                        break;
                    case "+420":
                        a = "+420";
                        break;
                    case "+421":
                        a = "+421";
                        break;
                    case "+423":
                        a = "+423";
                        break;
                    case "+51":
                        a = "+51";
                        break;
                    case "+52":
                        a = "+52";
                        break;
                    case "+53":
                        a = "+53";
                        break;
                    case "+54":
                        a = "+54";
                        break;
                    case "+55":
                        a = "+55";
                        break;
                    case "+56":
                        a = "+56";
                        break;
                    case "+57":
                        a = "+57";
                        break;
                    case "+58":
                        a = "+58";
                        break;
                    case "+500":
                        a = "+500";
                        break;
                    case "+501":
                        a = "+501";
                        break;
                    case "+502":
                        a = "+502";
                        break;
                    case "+503":
                        a = "+503";
                        break;
                    case "+504":
                        a = "+504";
                        break;
                    case "+505":
                        a = "+505";
                        break;
                    case "+506":
                        a = "+506";
                        break;
                    case "+507":
                        a = "+507";
                        break;
                    case "+508":
                        a = "+508";
                        break;
                    case "+509":
                        a = "+509";
                        break;
                    case "+590":
                        a = "+590";
                        break;
                    case "+591":
                        a = "+591";
                        break;
                    case "+592":
                        a = "+592";
                        break;
                    case "+593":
                        a = "+593";
                        break;
                    case "+594":
                        a = "+594";
                        break;
                    case "+595":
                        a = "+595";
                        break;
                    case "+596":
                        a = "+596";
                        break;
                    case "+597":
                        a = "+597";
                        break;
                    case "+598":
                        a = "+598";
                        break;
                    case "+599":
                        a = "+599";
                        break;
                    case "+60":
                        a = "+60";
                        break;
                    case "+61":
                        a = "+61";
                        break;
                    case "+62":
                        a = "+62";
                        break;
                    case "+63":
                        a = "+63";
                        break;
                    case "+64":
                        a = "+64";
                        break;
                    case "+65":
                        a = "+65";
                        break;
                    case "+66":
                        a = "+66";
                        break;
                    case "+670":
                        a = "+670";
                        break;
                    case "+672":
                        a = "+672";
                        break;
                    case "+673":
                        a = "+673";
                        break;
                    case "+674":
                        a = "+674";
                        break;
                    case "+675":
                        a = "+675";
                        break;
                    case "+676":
                        a = "+676";
                        break;
                    case "+677":
                        a = "+677";
                        break;
                    case "+678":
                        a = "+678";
                        break;
                    case "+679":
                        a = "+679";
                        break;
                    case "+680":
                        a = "+680";
                        break;
                    case "+681":
                        a = "+681";
                        break;
                    case "+682":
                        a = "+682";
                        break;
                    case "+683":
                        a = "+683";
                        break;
                    case "+685":
                        a = "+685";
                        break;
                    case "+686":
                        a = "+686";
                        break;
                    case "+687":
                        a = "+687";
                        break;
                    case "+688":
                        a = "+688";
                        break;
                    case "+689":
                        a = "+689";
                        break;
                    case "+690":
                        a = "+690";
                        break;
                    case "+691":
                        a = "+691";
                        break;
                    case "+692":
                        a = "+692";
                        break;
                    // The +7 case and the two-digit +73, +74, +76, +77, +78 and +79 cases are
                    // separate labels. Because matching is exact, +75 has no case and returns an
                    // empty string, and so do +70 through +72.
                    case "+7":
                        a = "+7";
                        break;
                    case "+73":
                        a = "+73";
                        break;
                    case "+74":
                        a = "+74";
                        break;
                    case "+76":
                        a = "+76";
                        break;
                    case "+77":
                        a = "+77";
                        break;
                    case "+78":
                        a = "+78";
                        break;
                    case "+79":
                        a = "+79";
                        break;
                    case "+81":
                        a = "+81";
                        break;
                    case "+82":
                        a = "+82";
                        break;
                    case "+84":
                        a = "+84";
                        break;
                    case "+86":
                        a = "+86";
                        break;
                    case "+800":
                        a = "+800";
                        break;
                    case "+801":
                        a = "+801";
                        break;
                    case "+850":
                        a = "+850";
                        break;
                    case "+852":
                        a = "+852";
                        break;
                    case "+853":
                        a = "+853";
                        break;
                    case "+855":
                        a = "+855";
                        break;
                    case "+856":
                        a = "+856";
                        break;
                    case "+870":
                        a = "+870";
                        break;
                    case "+878":
                        a = "+878";
                        break;
                    case "+880":
                        a = "+880";
                        break;
                    case "+881":
                        a = "+881";
                        break;
                    case "+882":
                        a = "+882";
                        break;
                    case "+883":
                        a = "+883";
                        break;
                    case "+886":
                        a = "+886";
                        break;
                    case "+888":
                        a = "+888";
                        break;
                    case "+90":
                        a = "+90";
                        break;
                    case "+91":
                        a = "+91";
                        break;
                    case "+92":
                        a = "+92";
                        break;
                    case "+93":
                        a = "+93";
                        break;
                    case "+94":
                        a = "+94";
                        break;
                    case "+95":
                        a = "+95";
                        break;
                    case "+98":
                        a = "+98";
                        break;
                    case "+960":
                        a = "+960";
                        break;
                    case "+961":
                        a = "+961";
                        break;
                    case "+962":
                        a = "+962";
                        break;
                    case "+963":
                        a = "+963";
                        break;
                    case "+964":
                        a = "+964";
                        break;
                    case "+965":
                        a = "+965";
                        break;
                    case "+966":
                        a = "+966";
                        break;
                    case "+967":
                        a = "+967";
                        break;
                    case "+968":
                        a = "+968";
                        break;
                    case "+970":
                        a = "+970";
                        break;
                    case "+971":
                        a = "+971";
                        break;
                    case "+972":
                        a = "+972";
                        break;
                    case "+973":
                        a = "+973";
                        break;
                    case "+974":
                        a = "+974";
                        break;
                    case "+975":
                        a = "+975";
                        break;
                    case "+976":
                        a = "+976";
                        break;
                    case "+977":
                        a = "+977";
                        break;
                    case "+979":
                        a = "+979";
                        break;
                    case "+991":
                        a = "+991";
                        break;
                    case "+992":
                        a = "+992";
                        break;
                    case "+993":
                        a = "+993";
                        break;
                    case "+994":
                        a = "+994";
                        break;
                    case "+995":
                        a = "+995";
                        break;
                    case "+996":
                        a = "+996";
                        break;
                    case "+997":
                        a = "+997";
                        break;
                    case "+998":
                        a = "+998";
                        break;
                    // Any prefix not listed returns an empty string. That includes +1 and the +1
                    // area-code forms handled by GetCountryCodePlus1, because neither appears in
                    // this list.
                    default:
                        a = string.Empty;
                        break;
                }
                return a;

            }
            catch (Exception e)
            {
                // Follows the same pattern as the other two catch blocks: it sets the shared error
                // fields and logs under the method name. It then returns the same empty string as
                // a non-match.
                cErrorFlag = true;
                cErrorLog = "GetCountryCode :" + e.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");

                return string.Empty;

            }

        } // end
    }



}
