/*
 * Writes XML files describing an event's guests and a user's profile; each method builds one
 * XmlDocument and saves it to the path it is given. Data comes from ocGuest as DataTables, and a
 * null table or an empty group name is turned into an exception that carries ocGuest.ErrorLog.
 * Each method returns true once the file is saved and false on any error. On false the message is
 * left in cErrorLog with cErrorFlag set instead of being written to a log file, so callers must
 * read those fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;


using Common;

namespace Guest
{
    public partial class GuestXMLWeb
    {
        /// <summary>
        /// Writes a Groups document with one Group element per group the user may access, giving
        /// its id, name and GuestCount. The counts come from a single query of the event's users,
        /// filtered in memory for each group, so a group with no users still appears with a count
        /// of 0.
        /// </summary>
        public bool GetEventUserCount(int vEventId, int vUserId, string vFilePath)
        {
            try
            {
                //Clearing Variables                
                ClearErrors();

                // Users of the event as returned for the arguments 1 and "". This one table is
                // filtered for each group below instead of being queried once per group.
                DataTable odtUserDetails = ocGuest.GetEventUserNoCompanion(vEventId, 1, "");

                if (odtUserDetails == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Groups the user can access, queried with vUserId. Only these groups appear in
                // the file, so users in other groups are not counted.
                DataTable odtGroupList = ocGuest.GetUserGroupAccess(vUserId, vEventId);

                if (odtGroupList == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlDocument oXdoc = new XmlDocument();
                XmlDeclaration declaration = oXdoc.CreateXmlDeclaration("1.0", "utf-8", null);
                oXdoc.AppendChild(declaration);

                XmlElement Groups = oXdoc.CreateElement("Groups");
                oXdoc.AppendChild(Groups);

                foreach (DataRow odrGroups in odtGroupList.Rows)
                {
                    int iGroupId = Convert.ToInt32(odrGroups["GroupId"]);
                    string vGroupName = Convert.ToString(odrGroups["GroupName"]);

                    XmlElement Group = oXdoc.CreateElement("Group");
                    Groups.AppendChild(Group);

                    XmlElement EGroupId = oXdoc.CreateElement("GroupId");
                    EGroupId.InnerText = Convert.ToString(iGroupId);
                    Group.AppendChild(EGroupId);

                    XmlElement EGroupName = oXdoc.CreateElement("GroupName");
                    EGroupName.InnerText = vGroupName;
                    Group.AppendChild(EGroupName);

                    // DataTable.Select with a filter expression on GuestGroupId, in which the id
                    // is quoted as text.
                    DataRow[] odrUserList = odtUserDetails.Select("GuestGroupId='" + iGroupId + "'");
                    int iGroupCount = odrUserList.Length;

                    XmlElement EGroupCount = oXdoc.CreateElement("GuestCount");
                    EGroupCount.InnerText = iGroupCount.ToString();
                    Group.AppendChild(EGroupCount);
                }

                //close and save the document
                oXdoc.Save(vFilePath);

                return true;
            }

            catch (Exception ex)
            {
                // Any failure before Save means this call does not write the file at vFilePath.
                this.cErrorFlag = true;
                this.cErrorLog = "GetEventUserCount :" + ex.Message;
                return false;
            }
        }// GetEventUserCount

        /// <summary>
        /// Writes a Guests document listing one group's guests, sorted by first name. Each Guest
        /// carries the group id and name, the user id, the full name and CreatedName. A group with
        /// no guests yields an empty Guests element, and the file is still saved.
        /// </summary>
        public bool GetEventUserGroup(int vEventId, int vUserId, int vGroupId, string vFilePath)
        {
            try
            {
                //Clearing Variables                
                ClearErrors();

                DataTable odtUserDetails = ocGuest.GetEventUserNoCompanion(vEventId, 1, "");

                if (odtUserDetails == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlDocument oXdoc = new XmlDocument();
                XmlDeclaration declaration = oXdoc.CreateXmlDeclaration("1.0", "utf-8", null);
                oXdoc.AppendChild(declaration);

                XmlElement Guests = oXdoc.CreateElement("Guests");
                oXdoc.AppendChild(Guests);

                // The group name is required: an empty name is treated as a failed lookup and ends
                // the method before the file is saved.
                string sGroupName = ocGuest.GetGroupName(vGroupId, vEventId);

                if (sGroupName == string.Empty)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Keeps only the event users in this group and sorts them by FirstName, ascending.
                DataRow[] odrGuestsList = odtUserDetails.Select("GuestGroupId='" + vGroupId + "'", "FirstName ASC");

                if (odrGuestsList.Length != 0)
                {
                    foreach (DataRow odrGuests in odrGuestsList)
                    {
                        int iUserId = Convert.ToInt32(odrGuests["UserId"]);
                        string vFirstName = Convert.ToString(odrGuests["FirstName"]);
                        string vLastName = Convert.ToString(odrGuests["LastName"]);

                        XmlElement Guest = oXdoc.CreateElement("Guest");
                        Guests.AppendChild(Guest);

                        XmlElement EGroupId = oXdoc.CreateElement("GroupId");
                        EGroupId.InnerText = Convert.ToString(vGroupId);
                        Guest.AppendChild(EGroupId);

                        XmlElement EGroupName = oXdoc.CreateElement("GroupName");
                        EGroupName.InnerText = sGroupName;
                        Guest.AppendChild(EGroupName);

                        XmlElement EUserId = oXdoc.CreateElement("UserId");
                        EUserId.InnerText = Convert.ToString(iUserId);
                        Guest.AppendChild(EUserId);

                        XmlElement EUserName = oXdoc.CreateElement("UserName");
                        // Full name is the first and last name joined by one space, so a missing
                        // last name leaves a trailing space.
                        EUserName.InnerText = Convert.ToString(odrGuests["FirstName"]) + " " + Convert.ToString(odrGuests["LastName"]);
                        Guest.AppendChild(EUserName);

                        XmlElement ECreatedName = oXdoc.CreateElement("CreatedName");
                        ECreatedName.InnerText = Convert.ToString(odrGuests["CreatedName"]);
                        Guest.AppendChild(ECreatedName);
                    }                    
                }

                //close and save the document
                oXdoc.Save(vFilePath);

                return true;
            }

            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetEventUserGroup :" + ex.Message;
                return false;
            }
        }// GetEventUserGroup
        
        /// <summary>
        /// Writes a UserDetails document with the user's fields, a built image URL and the full
        /// country list. Each details row appends its elements directly under UserDetails, so more
        /// than one row would repeat the same element names one after another.
        /// </summary>
        public bool GetUserDetailsByIdXML(int vUserId, string vFilePath)
        {
            try
            {
                //Clearing Variables                
                ClearErrors();
                DataTable odtDetails = ocGuest.GetUserDetailsById(vUserId);

                if (odtDetails == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlDocument oXdoc = new XmlDocument();
                XmlDeclaration declaration = oXdoc.CreateXmlDeclaration("1.0", "utf-8", null);
                oXdoc.AppendChild(declaration);

                XmlElement UserDetails = oXdoc.CreateElement("UserDetails");
                oXdoc.AppendChild(UserDetails);

                foreach (DataRow odrDetails in odtDetails.Rows)
                {
                    XmlElement EUserId = oXdoc.CreateElement("UserId");
                    EUserId.InnerText = Convert.ToString(odrDetails["UserId"]);
                    UserDetails.AppendChild(EUserId);

                    XmlElement EUserName = oXdoc.CreateElement("UserName");
                    EUserName.InnerText =Convert.ToString(odrDetails["UserName"]);
                    UserDetails.AppendChild(EUserName);

                    XmlElement EFirstName = oXdoc.CreateElement("FirstName");
                    EFirstName.InnerText = Convert.ToString(odrDetails["FirstName"]);
                    UserDetails.AppendChild(EFirstName);

                    XmlElement ELastName = oXdoc.CreateElement("LastName");
                    ELastName.InnerText = Convert.ToString(odrDetails["LastName"]);
                    UserDetails.AppendChild(ELastName);

                    XmlElement EUserPhone = oXdoc.CreateElement("UserPhone");
                    EUserPhone.InnerText = Convert.ToString(odrDetails["UserPhone"]);
                    UserDetails.AppendChild(EUserPhone);

                    XmlElement EDialingCode = oXdoc.CreateElement("DialingCode");
                    EDialingCode.InnerText = Convert.ToString(odrDetails["DialingCode"]);
                    UserDetails.AppendChild(EDialingCode);

                    XmlElement EUserEmail = oXdoc.CreateElement("UserEmail");
                    EUserEmail.InnerText = Convert.ToString(odrDetails["UserEmail"]);
                    UserDetails.AppendChild(EUserEmail);

                    XmlElement EAdultStatus = oXdoc.CreateElement("AdultStatus");
                    EAdultStatus.InnerText = Convert.ToString(odrDetails["AdultStatus"]);
                    UserDetails.AppendChild(EAdultStatus);

                    XmlElement EUserImage = oXdoc.CreateElement("UserImage");
                    EUserImage.InnerText = Convert.ToString(odrDetails["UserImage"]);
                    UserDetails.AppendChild(EUserImage);

                    // ImageURL is built only when the user has an image: the base URL from ocComm,
                    // then GuestImage//, the user id, // and the file name. For example, user 42
                    // with a.jpg gives base + "GuestImage//42//a.jpg"; without an image the URL is
                    // empty.
                    string vProfileImage = Convert.ToString(odrDetails["UserImage"]);
                    string vImageURL = string.Empty;

                    if (vProfileImage != "")
                    {
                        string vUserURL = ocComm.GetURL() + "GuestImage//" + vUserId;
                        vImageURL = vUserURL + "//" + vProfileImage;
                    }

                    XmlElement EImageURL = oXdoc.CreateElement("ImageURL");
                    EImageURL.InnerText = vImageURL;
                    UserDetails.AppendChild(EImageURL);
                }

                //Get Country List
                DataTable odtCountry = new DataTable();
                // Country list, appended inside UserDetails as CountryList, with one Country per
                // row holding its id, name and code.
                odtCountry = ocGuest.GetCountryList();

                if (odtCountry == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlElement Country = oXdoc.CreateElement("CountryList");

                UserDetails.AppendChild(Country);

                foreach (DataRow odrCountry in odtCountry.Rows)
                {
                    XmlElement ECountry = oXdoc.CreateElement("Country");
                    Country.AppendChild(ECountry);

                    XmlElement ECountryId = oXdoc.CreateElement("CountryId");
                    ECountryId.InnerText = Convert.ToString(odrCountry["CountryId"]);
                    ECountry.AppendChild(ECountryId);

                    XmlElement ECountryName = oXdoc.CreateElement("CountryName");
                    ECountryName.InnerText = Convert.ToString(odrCountry["CountryName"]);
                    ECountry.AppendChild(ECountryName);

                    XmlElement ECountryCode = oXdoc.CreateElement("CountryCode");
                    ECountryCode.InnerText = Convert.ToString(odrCountry["CountryCode"]);
                    ECountry.AppendChild(ECountryCode);
                }

                //close and save the document
                oXdoc.Save(vFilePath);

                return true;
            }

            catch (Exception ex)
            {
                // The error goes only to cErrorLog, so the caller must check for the false return
                // to notice it.
                this.cErrorFlag = true;
                this.cErrorLog = "GetUserDetailsByIdXML :" + ex.Message;
                return false;
            }
        }// GetUserDetailsByIdXML    
    }
}
