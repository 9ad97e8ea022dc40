/*
 * Creates a couple's event from two people's names, phones and types, a budget and a JSON array of
 * occasions, then seeds the records that depend on it, and returns a JSON string built by giveJson
 * with success, AccountId and data keys. EventEntryPoint stores the event and reads its id back.
 * That id then flows through guest groups, the budget default, the creator's user-event and role,
 * both partners as guests, each occasion with its venue, image and host guests, default tasks,
 * RSVP templates and host notifications. Each step reports trouble through the shared ocGuest,
 * ocBudget or ocEvent ErrorFlag and ErrorLog, which the method raises as an exception. Its catch
 * block copies the message into cErrorFlag and cErrorLog, logs it and returns a failure JSON, and
 * nothing here deletes records stored by earlier steps. AddHostCompanion either adds a new
 * non-user companion linked to the logged-in user, or updates an existing companion according to
 * its companion type.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using Jayrock.Json;
using Jayrock.Json.Conversion;
namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// Returns JSON text rather than throwing. On success "success" is "1" and "AccountId"
        /// holds the new event id. On failure "success" is "0" and "data" holds a message. Numeric
        /// arguments arrive as strings and are parsed with Convert, so text that does not parse
        /// raises an exception, and the catch block turns it into the failure JSON. OccList must be
        /// a JSON array of objects, because it is parsed twice below.
        /// </summary>
        public string EventEntryPoint(string vUserName, string vUserPhone, string vUserCountryCode, string vUserType, string vPartnerName, string vPartnerPhone, string vPartnerCountryCode, string vPartnerType, string vEventType, string vEventSubType, string vBudgetAmt, string vCurrencyCode, string OccList, int vUserId, string vImgPath, string DefaultPath, string vDefaultOccImagePath,string vUsrLastName, string vPartnerLastName)
        {
            try
            {
                // Resets the class's shared error state, so a flag left over from an earlier call
                // does not trigger the ErrorFlag checks below.
                ClearErrors();

                // CurrencyId stays 0 when no currency code is given; the event is still stored
                // with that 0.
                int CurrencyId = 0;
                if (vCurrencyCode != "")
                {
                    CurrencyId = ocGuest.GetCurrencyId(vCurrencyCode);
                    // A 0 id counts as failure only when the data layer also set ErrorFlag;
                    // otherwise the event goes on with currency 0. The same "zero plus ErrorFlag"
                    // pattern recurs for most id lookups below.
                    if (CurrencyId == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }
                // This dictionary is used either for the early rejection or, at the very end, for
                // the success result. Nothing is added to it in between.
                Dictionary<string, string> jsonDict = new Dictionary<string, string>();
                // Rejects the request before anything is stored when both numbers are the same
                // string, including when both are empty.
                if (vUserPhone == vPartnerPhone)
                {
                    jsonDict.Add("success", "0");
                    jsonDict.Add("AccountId", Convert.ToString(0));
                    jsonDict.Add("data", "User Number and Partner Number Can't be same");
                    // The rejection reuses the success/AccountId/data shape, with AccountId "0".
                    return giveJson(jsonDict);
                }
                string GroomName = vUserName;
                string BrideName = vPartnerName;
                string GroomLName = vUsrLastName;
                string BrideLName = vPartnerLastName;
                // The title joins the two first names, e.g. "Ann" and "Raj" give "Ann weds Raj".
                // It is passed as both the first and the fifth argument of StoreEventInfo.
                string EventTile = GroomName + " weds " + BrideName;
                // CreatedDate is captured once and reused for every store and read-back below. The
                // lookups then receive exactly the timestamp that was written.
                DateTime CreatedDate = DateTime.Now;
                // 1900-01-01 serves as the "no date yet" value for the event date. It is replaced
                // by the earliest real occasion date near the end, if any occasion has one.
                DateTime ACdate1900 = new DateTime(1900, 01, 01);
                //Storing event in Event Master
                bool EventAdded = ocGuest.StoreEventInfo(EventTile, ACdate1900.Date, Convert.ToDouble(vBudgetAmt), vUserId, EventTile, Convert.ToInt32(vEventType), CreatedDate, CurrencyId, Convert.ToInt32(vEventSubType));
                // A false result is always treated as failure here, with no ErrorFlag check.
                if (!EventAdded)
                {
                     throw new Exception(ocGuest.ErrorLog);
                }
                // The new event's id is found by passing the same values given to StoreEventInfo,
                // in a different argument order. The CreatedDate and title must therefore match
                // what was just stored.
                int GetEventId = ocGuest.GetEventInfoId(EventTile, ACdate1900.Date, Convert.ToDouble(vBudgetAmt), EventTile, Convert.ToInt32(vEventType), vUserId, CreatedDate, CurrencyId, Convert.ToInt32(vEventSubType));
                if (GetEventId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                    // Copies every master guest-group row onto this event. For each row it passes
                    // 0 as the first argument, the master group name and the master GGroupId as
                    // the last argument.
                    DataTable dtGuestGroup = ocGuest.GetGuestGroup();
                    // A null table signals failure; an empty table simply adds no groups.
                    if (dtGuestGroup == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    else
                    {
                        foreach (DataRow drGG in dtGuestGroup.Rows)
                        {
                            int Id = Convert.ToInt32(drGG["GGroupId"]);
                            string Name = Convert.ToString(drGG["GGroupName"]);
                            bool Added = ocGuest.AddEditGuestGroupMaster(0, Name, vUserId, GetEventId, Id);
                            if (!Added)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }
                    // Collects the occasion names into one comma-separated string for the budget
                    // default. For example, names "Mehendi" and "Reception" give
                    // "Mehendi,Reception".
                    string strOccaName = "";

                // This first pass over OccList only reads OccasionName. The full occasion details
                // are parsed again in the second loop further down.
                JsonArray OccArray = JsonConvert.Import<JsonArray>(OccList);
                for (int i = 0; i < OccArray.Length; i++)
                {
                    JsonObject OccasionObj = JsonConvert.Import<JsonObject>(OccArray[i].ToString());
                    string OccName = Convert.ToString(OccasionObj["OccasionName"].ToString());
                    // The first name is appended without a leading comma, and each later one is
                    // prefixed with ",".
                    if (strOccaName == "")
                    {
                        strOccaName += OccName;
                    }
                    else
                    {
                        strOccaName += ",";
                        strOccaName += OccName;
                    }
                }
                // A default budget is stored only for a non-zero amount; "0" or "0.00" skips this
                // step entirely.
                if (Convert.ToDouble(vBudgetAmt) != 0)
                {
                    bool BudgetDefault = ocBudget.StoreBudgetDefault(Convert.ToDouble(vBudgetAmt), vUserId, GetEventId, strOccaName, Convert.ToInt32(vEventType));
                    if (!BudgetDefault)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }
                // Loads the creator's profile row. If several rows come back, the values from the
                // last row are the ones kept.
                DataTable dtProfileInfoByUserId = ocGuest.GetUserDetailsByUserId(vUserId);
                if (dtProfileInfoByUserId == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                string FirstName = string.Empty;
                string LastName = string.Empty;
                string UserAdd = string.Empty;
                int Gender = 0;
                int InvitationStatus = 0;
                int AdultStatus = 0;
                string DialingCode = string.Empty;
                foreach (DataRow dr in dtProfileInfoByUserId.Rows)
                {
                    FirstName = Convert.ToString(dr["FirstName"]);
                    LastName = Convert.ToString(dr["LastName"]);
                    UserAdd = Convert.ToString(dr["UserAddress"]);
                    Gender = Convert.ToInt32(dr["GenderId"]);
                    InvitationStatus = Convert.ToInt32(dr["InvitationStatus"]);
                    AdultStatus = Convert.ToInt32(dr["AdultStatus"]);
                    DialingCode = Convert.ToString(dr["DialingCode"]);
                }

                // Looks up this event's group entry for master group 1, which is the group the
                // creating user is attached to below.
                int UsrEventGroupId = ocGuest.GetEventGroupIdByGroupId(GetEventId, 1);
                if (UsrEventGroupId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Links the creator to the event. GetUserEventsId then reads the row back with
                // exactly the same eight arguments, so both calls must stay in step.
                bool UserEventAmt = ocGuest.StoreUserEvents(GetEventId, vUserId, 1, 0, 1, UsrEventGroupId, vUserId, CreatedDate);
                if (!UserEventAmt)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                int UsrUserEventId = ocGuest.GetUserEventsId(GetEventId, vUserId, 1, 0, 1, UsrEventGroupId, vUserId, CreatedDate);
                
                if (UsrUserEventId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Gives the creator role 1 on the event, using the user-event id just read back.
                bool Flag = ocGuest.StoreUserRole(UsrUserEventId, 1, GetEventId);
                if (!Flag)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                DateTime AC1900 = new DateTime(1900, 01, 01);
                // groom

                UsrEventGroupId = ocGuest.GetEventGroupIdByGroupId(GetEventId, 2);
                // UsrEventGroupId now holds the event's entry for master group 2. Both the user
                // (groom) and the partner (bride) are added to or updated into this group.
                if (UsrEventGroupId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Checks whether the user's phone is already a guest of this new event. No rows
                // means the user is added; otherwise the existing guest's type and group are
                // updated.
                DataTable dtGuestPhNo = ocGuest.CheckPhNoInEvent(vUserPhone, GetEventId);
                if (dtGuestPhNo == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                if (dtGuestPhNo.Rows.Count == 0)//Add Groom in event
                {
                    int AddedUserId = 0;
                    // The fixed arguments ("", 1, 0, 2, 0) are passed unchanged for both partners.
                    // The bride call below differs only in name, phone, type and country code.
                    string strGroomAdd = AddGuestDetails(
                           GetEventId,
                           vUserId,
                           UsrEventGroupId,
                           Convert.ToInt32(vUserType),
                           GroomName,
                           GroomLName,
                           vUserPhone,
                           "",
                           1,
                           0,
                           2,
                           vUserCountryCode,
                           0);

                    string strAddedStatusGroom = string.Empty;
                    // AddGuestDetails returns JSON text. Its "success" value is read only if the
                    // key is present, so a missing key leaves the status empty and is handled as a
                    // success.
                    JsonObject jObjAdd = JsonConvert.Import<JsonObject>(strGroomAdd);
                    if (jObjAdd.Contains("success"))
                    {
                        strAddedStatusGroom = jObjAdd["success"].ToString();
                    }
                    // On a reported failure the method returns here with cErrorLog as the message
                    // and no AccountId key. By this point the event, its groups, budget and the
                    // creator's records have already been stored.
                    if (strAddedStatusGroom == "0")
                    {
                        Dictionary<string, string> jsonDict2 = new Dictionary<string, string>();
                        jsonDict2.Add("success", "0");
                        jsonDict2.Add("data", cErrorLog);
                        return giveJson(jsonDict2);
                    }
                    else
                    {
                        // On success the "data" value carries the new guest's user id, and 0 there
                        // is treated as a failure.
                        AddedUserId = Convert.ToInt32(jObjAdd["data"]);
                        if (AddedUserId == 0)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }
                else//update Groom in event
                {
                    int LoggedInUserId = 0;
                    int EventId = 0;
                    int GuestType = 0;
                    // If several rows match the phone, the values from the last row are used for
                    // the update.
                    foreach (DataRow drGuest in dtGuestPhNo.Rows)
                    {
                        LoggedInUserId = Convert.ToInt32(drGuest["UserId"]);
                        EventId = Convert.ToInt32(drGuest["EventId"]);
                        GuestType = Convert.ToInt32(drGuest["GuestType"]);
                    }
                    bool UserTypeFlag = ocGuest.UpdateUserType(LoggedInUserId, EventId, Convert.ToInt32(vUserType), UsrEventGroupId,GuestType);
                    if (!UserTypeFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }


                // groom end


                //Bride

                DataTable dtBrideGuest = ocGuest.CheckPhNoInEvent(vPartnerPhone, GetEventId);
                // The partner goes through the same add-or-update choice as the user, keyed on the
                // partner's phone.
                if (dtBrideGuest == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                if (dtBrideGuest.Rows.Count == 0)//Add Bride in event
                {
                    int AddedUserId = 0;

                    string strBrideAdd = AddGuestDetails(
                          GetEventId,
                          vUserId,
                          UsrEventGroupId,
                          Convert.ToInt32(vPartnerType),
                          BrideName,
                          BrideLName,
                          vPartnerPhone,
                          "",
                          1,
                          0,
                          2,
                          vPartnerCountryCode,
                          0);

                    string strAddedStatusBride = string.Empty;
                    JsonObject jObjAdd = JsonConvert.Import<JsonObject>(strBrideAdd);
                    if (jObjAdd.Contains("success"))
                    {
                        strAddedStatusBride = jObjAdd["success"].ToString();
                    }
                    if (strAddedStatusBride == "0")
                    {
                        Dictionary<string, string> jsonDict2 = new Dictionary<string, string>();
                        jsonDict2.Add("success", "0");
                        jsonDict2.Add("data", cErrorLog);
                        return giveJson(jsonDict2);
                    }
                    else
                    {
                        AddedUserId = Convert.ToInt32(jObjAdd["data"]);
                        if (AddedUserId == 0)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }
                else//update Bride in event
                {
                    int LoggedInUserId = 0;
                    int EventId = 0;
                    int GuestType = 0;
                    foreach (DataRow drGuest in dtBrideGuest.Rows)
                    {
                        LoggedInUserId = Convert.ToInt32(drGuest["UserId"]);
                        EventId = Convert.ToInt32(drGuest["EventId"]);
                        GuestType = Convert.ToInt32(drGuest["GuestType"]);
                    }

                    // Unlike the user branch, an existing partner also gets name, last name and
                    // country code overwritten before the type update.
                    bool UserNameFlag = ocGuest.UpdateEventGuestUserName(LoggedInUserId, EventId, BrideName,BrideLName, vPartnerCountryCode);
                    if (!UserNameFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    bool UserTypeFlag = ocGuest.UpdateUserType(LoggedInUserId, EventId, Convert.ToInt32(vPartnerType), UsrEventGroupId, GuestType);
                    if (!UserTypeFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                }
                //Bride end



                int CheckFlagDate = 1;
                // CheckFlagDate (declared just above) numbers the occasions that have no date. It
                // starts at 1 and rises only after an undated occasion is stored. For occasions
                // [undated, dated, undated] the stored CheckFlag values are 1, 0 and 2.
                string ImageName = string.Empty;
                // ACdate ends up as the earliest real occasion date, or stays 1900-01-01 when no
                // occasion has a date. It later decides the event date and the task deadlines.
                DateTime ACdate = new DateTime(1900, 01, 01);
                JsonArray OccDetailArray = JsonConvert.Import<JsonArray>(OccList);
                for (int i = 0; i < OccDetailArray.Length; i++)
                {
                    JsonObject OccasionObj = JsonConvert.Import<JsonObject>(OccDetailArray[i].ToString());
                    int OccId = 0;
                    int VenueId = 0;
                    int Year = 0;
                    string Month = string.Empty;
                    string OccName = string.Empty;
                    DateTime OccDate = ACdate;
                    string Days = string.Empty;
                    string IsMain = string.Empty;
                    OccId = Convert.ToInt32(OccasionObj["OccasionId"]);
                    OccName = Convert.ToString(OccasionObj["OccasionName"].ToString());
                    // OccasionDate is parsed with Convert.ToDateTime, so its text must be in a
                    // format the current culture accepts. An undated occasion is expected to send
                    // 1900-01-01.
                    OccDate = Convert.ToDateTime(OccasionObj["OccasionDate"].ToString());
                    Year = Convert.ToInt32(OccasionObj["Year"]);
                    Month = Convert.ToString(OccasionObj["Month"]);
                    Days = Convert.ToString(OccasionObj["Days"]);
                    IsMain = Convert.ToString(OccasionObj["IsMain"]);
                    string OccAdd = Convert.ToString(OccasionObj["OccasionAddress"]);
                    string OccState = Convert.ToString(OccasionObj["OccasionState"]);
                    string OccCity = Convert.ToString(OccasionObj["OccasionCity"]);
                    string OccCountry = Convert.ToString(OccasionObj["OccasionCountry"]);
                    VenueId = Convert.ToInt32(OccasionObj["VenueId"]);
                    string VenueName = Convert.ToString(OccasionObj["VenueName"]);

                    // Dates are compared as "yyyy-MM-dd" strings, so the time part is ignored when
                    // testing for the 1900-01-01 "no date" value.
                    if (OccDate.ToString("yyyy-MM-dd") != "1900-01-01")
                    {
                        // The first real date replaces the placeholder, and each later one
                        // replaces ACdate only if it is earlier. Occasions on the 10th and then
                        // the 5th leave ACdate on the 5th.
                        if (ACdate.ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            ACdate = OccDate.Date;
                        }
                        if (ACdate.Date > OccDate.Date)
                        {
                            ACdate = OccDate.Date;
                        }
                    }
                    else
                    {
                        // An undated occasion instead records its Year, Month and Days values
                        // against the event.
                        bool flagEntryInEventYMD = ocGuest.StoreEventYearMonthDays(GetEventId, Year, Month, Days, vUserId);
                        if (!flagEntryInEventYMD)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }


                    // Resolves a venue only when no VenueId was supplied but a name was. The name
                    // and address are looked up, and the venue is created if absent. If neither an
                    // id nor a name is given, VenueId stays 0 and the occasion is stored with
                    // venue 0.
                    if (VenueId == 0)
                    {
                        if (VenueName != "")
                        {
                            DataTable dtVenueAddStatus = ocGuest.CheckVenueNameAdd(VenueName, OccAdd);
                            if (dtVenueAddStatus == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            if (dtVenueAddStatus.Rows.Count == 0)
                            {
                                bool venueAdd = ocGuest.StoreVenueMaster(VenueName, OccAdd, "", "", "", vUserId);
                                if (!venueAdd)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                // The new venue's id is read back with the same name, address,
                                // three empty strings and user id that were just stored.
                                VenueId = ocGuest.GetVenueId(VenueName, OccAdd, "", "", "", vUserId);
                                if (VenueId == 0)
                                {
                                    if (ocGuest.ErrorFlag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                            }
                            else
                            {
                                // With several matching venues, the id from the last row is kept.
                                foreach (DataRow dr in dtVenueAddStatus.Rows)
                                {
                                    VenueId = Convert.ToInt32(dr["VenueId"]);
                                }
                            }
                        }
                    }
                    // Dated occasions are stored with CheckFlag 0. Undated ones get the running
                    // CheckFlagDate value.
                    int CheckFlag = 0;
                    if (OccDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        CheckFlag = CheckFlagDate;
                    }
                    // Rebuilding "now" from its parts drops the fractional seconds.
                    // StoreEventMaster, GetOccId and GetEventMasterId all receive this one
                    // ACdateTime value, so the read-backs use the timestamp that was written.
                    DateTime ACdateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                    // ACTime is the fixed 1900-01-01 midnight value passed as the occasion time to
                    // the store and both read-backs.
                    DateTime ACTime = new DateTime(1900, 1, 1, 0, 0, 0);

                    bool Added = ocGuest.StoreEventMaster(VenueId, OccDate, ACTime, OccName, "", vUserId, ACdateTime, GetEventId, Convert.ToInt32(IsMain), CheckFlag);
                    if (!Added)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    int OccasionId = ocGuest.GetOccId(VenueId, OccDate, ACTime, OccName, "", vUserId, ACdateTime, GetEventId, Convert.ToInt32(IsMain), CheckFlag);
                    if (OccasionId == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    int OccCount = 0;
                    int flagIsCategoryAdd = 0;
                    int SubEventCategoryId = 1;
                    int DefaultId = 0;
                    // An occasion with a known OccId takes its stored image. An empty name with
                    // ErrorFlag set is a failure; an empty name alone falls through to the
                    // default-image search.
                    ImageName = ocGuest.GetOccImage(OccId);
                    if (ImageName == "")
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    if (ImageName == "")
                    {
                        // Default images are searched only for occasions sent with OccasionId 0. A
                        // known occasion with no image keeps the empty name.
                        if (OccId == 0)
                        {
                            // The search index is one past the event's top image entry, or 0 when
                            // that entry is 0. For example, a top entry of 3 gives OccCount 4.
                            int MaxOccId = ocGuest.GetTop1EntryOfOccImage(GetEventId);
                            if (MaxOccId == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            if (MaxOccId != 0)
                            {
                                OccCount = MaxOccId + 1;
                            }

                            int EventChoice = -1;
                            // A sub type of "0" searches by event type with choice 1; any other
                            // sub type searches by that sub type with choice 2. Both branches set
                            // flagIsCategoryAdd to 1, so the source path below gains the "-100"
                            // folder.
                            if (vEventSubType == "0")
                            {
                                EventChoice = 1;
                                SubEventCategoryId = Convert.ToInt32(vEventType);
                                flagIsCategoryAdd = 1;
                            }
                            else
                            {
                                SubEventCategoryId = Convert.ToInt32(vEventSubType);
                                flagIsCategoryAdd = 1;
                                EventChoice = 2;
                            }
                            DataTable dtDefaultImages = null;
                            dtDefaultImages = ocGuest.GetDefaultOccImgDetails(OccCount, Convert.ToInt32(SubEventCategoryId), EventChoice);
                            if (dtDefaultImages == null)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            // When the first search finds nothing, it retries at one below the top
                            // entry. A top entry of 3 tries index 4 and then 2; a top entry of 0
                            // tries 0 and then -1.
                            if (dtDefaultImages.Rows.Count == 0)
                            {
                                OccCount = MaxOccId - 1;
                                dtDefaultImages = ocGuest.GetDefaultOccImgDetails(OccCount, Convert.ToInt32(SubEventCategoryId), EventChoice);
                                if (dtDefaultImages == null)
                                {
                                    if (ocGuest.ErrorFlag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }

                            }


                            if (dtDefaultImages.Rows.Count > 0)
                            {
                                // With several rows, the image name and default id from the last
                                // row are the ones kept.
                                foreach (DataRow dr in dtDefaultImages.Rows)
                                {
                                    ImageName = Convert.ToString(dr["ImageName"]);
                                    DefaultId = Convert.ToInt32(dr["Id"]);
                                }

                            }
                        }
                    }
                    // Each occasion gets its own folder under vImgPath named by the occasion id,
                    // created when missing.
                    string arrdir = vImgPath + @"//" + OccasionId;
                    if (!Directory.Exists(arrdir))
                    {
                        Directory.CreateDirectory(arrdir);
                    }
                    string destFile = arrdir + @"/" + ImageName;
                    string sourceFile = "";
                    // The source path is built as DefaultPath/eventType[/subType][/-100]/image.
                    // The sub-type folder is left out when the sub type is "0", and "-100" is
                    // added on the default-image path. With DefaultPath "D", type "1", sub type
                    // "0" and no default search, it is "D/1/img.jpg".
                    if (flagIsCategoryAdd == 0)
                    {
                        if (vEventSubType == "0")
                        {
                            sourceFile = DefaultPath + @"/" + vEventType + @"/" + ImageName;
                        }
                        else
                        {
                            sourceFile = DefaultPath + @"/" + vEventType + @"/" + vEventSubType + @"/" + ImageName;
                        }
                    }
                    else
                    {
                        if (vEventSubType == "0")
                        {
                            sourceFile = DefaultPath + @"/" + vEventType + @"/" + "-100" + @"/" + ImageName;
                        }
                        else
                        {
                            sourceFile = DefaultPath + @"/" + vEventType + @"/" + vEventSubType + @"/" + "-100" + @"/" + ImageName;
                        }
                    }
                    // The copy happens only when there is an image name and the destination file
                    // does not already exist, so the overwrite argument has no effect here.
                    if (ImageName != "" && !File.Exists(destFile))
                    {
                        File.Copy(sourceFile, destFile, true);
                    }


                    // The occasion's image row is stored even when ImageName is empty; DefaultId
                    // is 0 unless a default image was chosen.
                    bool Added1 = ocEvent.StoreEventImage(OccasionId, ImageName, DefaultId);
                    if (!Added1)
                    {
                        throw new Exception(ocEvent.ErrorLog);
                    }
                    // Reads the occasion id back with the same values used in StoreEventMaster,
                    // minus the last two arguments. That id is used for the occasion guest rows.
                    int OccId1 = ocGuest.GetEventMasterId(VenueId, OccDate, ACTime, OccName, "", vUserId, ACdateTime, GetEventId);
                    if (OccId1 == 0)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    DataTable dtEventHost = ocGuest.GetEventHosts(GetEventId);
                    if (dtEventHost == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    // Every event host becomes a guest of this occasion. Here a false result fails
                    // only when ErrorFlag is set, whereas in the bride and groom loop below any
                    // false result fails.
                    foreach (DataRow drHOst in dtEventHost.Rows)
                    {
                        int HostId = Convert.ToInt32(drHOst["UserId"]);
                        bool Added2 = ocGuest.StoreOccGuestMaster(OccId1, HostId, 1, 0, 0, vUserId, CreatedDate);
                        if (!Added2)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }
                    DataTable dtEventBridGroom = ocGuest.GetEventBrideGroom(GetEventId);
                    if (dtEventBridGroom == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    foreach (DataRow drHOst in dtEventBridGroom.Rows)
                    {
                        int HostId = Convert.ToInt32(drHOst["UserId"]);
                        bool Added2 = ocGuest.StoreOccGuestMaster(OccId1, HostId, 1, 0, 0, vUserId, CreatedDate);
                        if (!Added2)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    // The undated counter advances only after an undated occasion has been stored,
                    // so each undated occasion gets the next number.
                    if (OccDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        CheckFlagDate++;
                    }
                }
                // The creator's user-event id for the role becomes the owner of every default task
                // stored below.
                int UserAccountId = ocGuest.GetUserEventsIdForRole(vUserId, GetEventId);
                if (UserAccountId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // When at least one occasion had a real date, the event date is set to the
                // earliest one and task deadlines count back from it.
                if (ACdate.ToString("yyyy-MM-dd") != "1900-01-01")
                {
                    bool Flag1 = ocGuest.UpdateEventDate(GetEventId, ACdate.Date);
                    if (!Flag1)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    DataTable dtTask = ocGuest.GetTaskListDefault(Convert.ToInt32(vEventType));
                    if (dtTask == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    foreach (DataRow dr in dtTask.Rows)
                    {
                        int TaskId = Convert.ToInt32(dr["TaskId"]);
                        int TaskDays = Convert.ToInt32(dr["TaskDays"]);
                        string TaskName = Convert.ToString(dr["TaskName"]);
                        int CategoryId = Convert.ToInt32(dr["CategoryId"]);
                        // Each deadline is the earliest occasion date minus TaskDays, moved
                        // forward to today if it falls in the past. With the earliest occasion 30
                        // days ahead and TaskDays 45, the deadline would be 15 days ago, so today
                        // is used.
                        DateTime TaskDeadLine = ACdate.AddDays(-TaskDays);
                        if (TaskDeadLine.Date < CreatedDate.Date)
                        {
                            TaskDeadLine = CreatedDate.Date;
                        }
                        // The other three date arguments of StoreTaskMgnt are the 1900-01-01
                        // value.
                        DateTime ACdate2 = new DateTime(1900, 1, 1, 0, 0, 0);
                        bool Flag11 = ocGuest.StoreTaskMgnt(TaskName, 0, TaskDeadLine, CategoryId, "", UserAccountId, 0, vUserId, CreatedDate, GetEventId, ACdate2, TaskId, ACdate2, ACdate2);
                        if (!Flag11)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }
                else
                {


                    // With no dated occasion, the same default tasks are stored with a 1900-01-01
                    // deadline instead of a computed one.
                    DataTable dtTask = ocGuest.GetTaskListDefault(Convert.ToInt32(vEventType));
                    if (dtTask == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    foreach (DataRow dr in dtTask.Rows)
                    {
                        int TaskId = Convert.ToInt32(dr["TaskId"]);
                        int TaskDays = Convert.ToInt32(dr["TaskDays"]);
                        string TaskName = Convert.ToString(dr["TaskName"]);
                        int CategoryId = Convert.ToInt32(dr["CategoryId"]);
                        DateTime ACdate2 = new DateTime(1900, 1, 1, 0, 0, 0);
                        bool Flag11 = ocGuest.StoreTaskMgnt(TaskName, 0, ACdate2, CategoryId, "", UserAccountId, 0, vUserId, CreatedDate, GetEventId, ACdate2, TaskId, ACdate2, ACdate2);
                        if (!Flag11)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }

                }



                string strSMS = string.Empty;

                // Reads the event's partners back to get their stored full names for the RSVP
                // texts. Rows with UserType 3 or 6 fill the bride name and rows with 2 or 5 fill
                // the groom name, the last matching row winning.
                DataTable dataTableBrideGroom = ocGuest.GetEventBrideGroom(GetEventId);
                if (dataTableBrideGroom == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                string BrideName1 = string.Empty;
                string GroomName1 = string.Empty;
                foreach (DataRow drBrideGroom in dataTableBrideGroom.Rows)
                {
                    int LoggedInUserToBeType = Convert.ToInt32(drBrideGroom["UserType"]);
                    if (LoggedInUserToBeType == 3 || LoggedInUserToBeType == 6)
                    {
                        BrideName1 = Convert.ToString(drBrideGroom["FirstName"]) + " " + Convert.ToString(drBrideGroom["LastName"]);
                    }
                    if (LoggedInUserToBeType == 2 || LoggedInUserToBeType == 5)
                    {
                        GroomName1 = Convert.ToString(drBrideGroom["FirstName"]) + " " + Convert.ToString(drBrideGroom["LastName"]);
                    }
                }
                // Copies every default RSVP template onto the event, with the placeholders
                // replaced by the names found above.
                DataTable dtPredefinedRSVPMessages = ocGuest.GetRSVPDefaultTemplate();
                if (dtPredefinedRSVPMessages == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                if (dtPredefinedRSVPMessages.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtPredefinedRSVPMessages.Rows)
                    {
                        int TemplateId = Convert.ToInt32(dr["TemplateId"]);
                        int TemplateFlag = Convert.ToInt32(dr["Flag"]);
                        // [[BrideName]] is replaced first, while [[GroomName]] is still present.
                        // That lets the Flag 1 check below see whether the groom placeholder
                        // exists.
                        strSMS = Convert.ToString(dr["TemplateText"]).Replace("[[BrideName]]", BrideName1);
                        int GuestCheck = 0;
                        // GuestCheck is 1 for Flag 1 templates containing [[GroomName]], 3 for
                        // Flag 1 templates without it, and 2 for Flag 2. Any other flag leaves it
                        // 0.
                        if (TemplateFlag == 1)
                        {
                            bool check = strSMS.Contains("[[GroomName]]");
                            if (check)
                            {
                                GuestCheck = 1;
                            }
                            else
                            {
                                GuestCheck = 3;
                            }
                        }
                        if (TemplateFlag == 2)
                        {
                            GuestCheck = 2;
                        }
                        strSMS = strSMS.Replace("[[GroomName]]", GroomName1);
                        bool flag = ocGuest.StoreRSVPEventTemp(GetEventId, strSMS, vUserId, TemplateFlag, GuestCheck);
                        if (flag == false)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }


                //Send Notification
                DataTable dtGuests = ocGuest.GetEventHosts(GetEventId);
                // Every host of the event receives every row of the notification master, stored
                // with the value 1. The master list is re-read for each host.
                if (dtGuests == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                foreach (DataRow dr in dtGuests.Rows)
                {
                    int HostId = Convert.ToInt32(dr["UserId"]);
                    DataTable dtNotiMaster = ocGuest.GetNotificationMaster();
                    if (dtNotiMaster == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    foreach (DataRow dr1 in dtNotiMaster.Rows)
                    {
                        int NotificationId = Convert.ToInt32(dr1["NotiId"]);
                        bool Flag3 = ocGuest.StoreUserNotification(HostId, NotificationId, 1);
                        if (!Flag3)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }

                }
                // Success reports the event id as AccountId and an empty data string.
                jsonDict.Add("success", "1");
                jsonDict.Add("AccountId", Convert.ToString(GetEventId));
                jsonDict.Add("data", "");
                return giveJson(jsonDict);
            }
            catch (Exception ex)
            {
                // Any exception above, including parse failures from Convert and the JSON import,
                // lands here. The message is prefixed with the method name, kept in cErrorLog,
                // passed to objErr with "Wedding", and returned as the data of a failure JSON with
                // AccountId "0".
                cErrorFlag = true;
                cErrorLog = "EventEntryPoint :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                Dictionary<string, string> jsonDict = new Dictionary<string, string>();
                jsonDict.Add("success", "0");
                jsonDict.Add("AccountId", Convert.ToString(0));
                jsonDict.Add("data", cErrorLog);
                return giveJson(jsonDict);
            }
        }

        /// <summary>
        /// A vCompanionId of 0 means "add a new companion"; any other value updates that companion.
        /// The result JSON's data holds the new user id when adding, and "0" when updating.
        /// </summary>
        public string AddHostCompanion(int vLUserId, int vGuestTypeId, string vFirstName, string vLastName, string vContactNo, string vEmail, int vRole, int vAdultStatus, string vDialingCode, int vFavFlag, int vCompanionId, int vCompanionType)
        {
            try
            {
                List<Dictionary<string, string>> JsonList = new List<Dictionary<string, string>>();
                int AddedUserId = 0;
                if (vCompanionId == 0)
                {
                    // The guest type defaults to 4. An email match in the lookup below can change
                    // it, with a row Flag of 0 giving 2 and a Flag of 1 giving 4, and the last row
                    // deciding.
                    int guestType = 4;
                    // ClearErrors runs only on this add path; the update branch below starts with
                    // whatever error state is already set.
                    ClearErrors();
                    if (vEmail != string.Empty)
                    {
                        DataTable dtChkExitsVendor = ocGuest.CheckEmailexitsForOccgstNonUser(vEmail);
                        if (dtChkExitsVendor == null)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        // A null table without ErrorFlag reaches this Rows access.
                        if (dtChkExitsVendor.Rows.Count > 0)
                        {
                            int UserId = 0;
                            foreach (DataRow dr in dtChkExitsVendor.Rows)
                            {
                                UserId = Convert.ToInt32(dr["UserId"]);
                                int flag = Convert.ToInt32(dr["Flag"]);
                                if (flag == 0)
                                {
                                    guestType = 2;
                                }
                                if (flag == 1)
                                {
                                    guestType = 4;
                                }
                            }
                        }
                    }
                    // "Now" is truncated to whole seconds and passed to the non-user store, the id
                    // read-back and the companion link. All three therefore get the same
                    // timestamp.
                    DateTime ACdate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                    bool flagAllowed = false;
                    DataTable dtContactNo = new DataTable();
                    // An empty contact number always allows adding. A non-empty one is allowed
                    // only when no existing record matches that number with that dialing code.
                    if (vContactNo == "")
                    {
                        flagAllowed = true;
                    }
                    else
                    {
                        dtContactNo = ocGuest.CheckMobileNumberWithDCode_New(vContactNo, vDialingCode);
                        if (dtContactNo == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        if (dtContactNo.Rows.Count == 0)
                        {
                            flagAllowed = true;
                        }
                    }
                    if (flagAllowed)
                    {
                        bool flagVendor = ocGuest.StoreOccGuestNonUser(vFirstName, vLastName, vAdultStatus, vContactNo, vEmail, vDialingCode, vLUserId, ACdate);
                        if (flagVendor == false)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        // The new non-user's id is read back with the same eight values just
                        // stored.
                        AddedUserId = ocGuest.GetNonGuestUserId(vFirstName, vLastName, vAdultStatus, vContactNo, vEmail, vDialingCode, vLUserId, ACdate);
                        if (AddedUserId == 0)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        // Links the new person to the logged-in user as a companion, with 1 and
                        // the guest type chosen from the email lookup.
                        bool flagVendor1 = ocGuest.StoreUserCompMaster(vLUserId, AddedUserId, 1, guestType, vLUserId, ACdate);
                        if (flagVendor1 == false)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }
                    else
                    {
                        // A number already on record stops the add with "Guest Already Exist". The
                        // email lookup above has no such effect.
                        Dictionary<string, string> jsonDict1 = new Dictionary<string, string>();
                        jsonDict1.Add("success", "0");
                        jsonDict1.Add("data", "Guest Already Exist");
                        return giveJson(jsonDict1);
                    }
                }
                else
                {
                    // Companion types 1 and 2 update guest details, passing a 1900-01-01 birth
                    // date and zeros for the other fields. Types 3 and 4 update the non-user
                    // record and then its email. Any other type updates nothing and still returns
                    // success.
                    if (vCompanionType == 1 || vCompanionType == 2)
                    {
                        // Convert.ToDateTime parses this text with the current culture.
                        DateTime DOB = Convert.ToDateTime("1900-1-1");
                        bool flagG = ocGuest.UpdateGuestDetails(vCompanionId, vFirstName, vLastName, "", 0, 0, vLUserId, DOB, 0, vAdultStatus, 0);
                        if (flagG == false)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }
                    if (vCompanionType == 3 || vCompanionType == 4)
                    {
                        bool flag1 = ocGuest.UpdateNonUserDetails(vCompanionId, vFirstName, vLastName, vDialingCode, vContactNo, vLUserId, DateTime.Now, vAdultStatus);
                        if (flag1 == false)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        bool flag = ocGuest.UpdateNonUserEmail(vCompanionId, vEmail);
                        if (flag == false)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }
                }
                // On the update path AddedUserId was never assigned, so the data value is "0".
                Dictionary<string, string> jsonDict = new Dictionary<string, string>();
                jsonDict.Add("success", "1");
                jsonDict.Add("data", Convert.ToString(AddedUserId));
                return giveJson(jsonDict);
            }
            catch (Exception ex)
            {
                // Failures are recorded in cErrorFlag and cErrorLog with the method name prefixed,
                // logged through objErr with "Wedding", and returned as a failure JSON without an
                // AccountId key.
                cErrorFlag = true;
                cErrorLog = "AddHostCompanion: " + ex.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                Dictionary<string, string> jsonDict = new Dictionary<string, string>();
                jsonDict.Add("success", "0");
                jsonDict.Add("data", cErrorLog);
                return giveJson(jsonDict);
            }
        }
    }
}
