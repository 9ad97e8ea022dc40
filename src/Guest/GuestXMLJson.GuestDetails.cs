/*
 * Serves guest, seating, menu, drink and bride/groom requests by calling the ocGuest field's
 * methods and turning their DataTable rows into dictionaries that giveJson turns into the returned
 * string. Each method first calls ClearErrors. It treats a null table or a false flag from ocGuest
 * as failure by throwing an Exception that carries ocGuest.ErrorLog, and its own catch then sets
 * cErrorFlag and cErrorLog and passes the message to objErr.GetErrorMessage. The two guest update
 * methods share one occasion loop: a pipe-separated list of "occasionId_state" items, where state
 * 0 runs a chain of per-occasion calls for the guest and then for each companion, and any other
 * state stores event rows only when CheckGuestOcc finds none. Nothing here undoes earlier ocGuest
 * calls when a later one fails. Failures come back either as JSON with a "0" success value or as
 * the bare cErrorLog text, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Guest
{
    public partial class GuestXMLJson
    {
        #region Update Guest

        /// <summary>
        /// Updates a guest's master record and details, then applies per-occasion changes from
        /// vEventIds for the guest and their companions. It returns {"success":"1","data":""} when
        /// every call succeeds; otherwise it returns success "0" with the prefixed error text.
        /// vEmail reaches ocGuest only through UpdateGuestMaster, and vEventId is passed to the
        /// details update and to every per-occasion lookup.
        /// </summary>
        public string UpdateGuestDetails(int vUserId, string vFirstName, string vLastName, string vAddress, string vContactNo, string vEmail, int vGender, int vGroup, int vInvitationStatus, int vGuestStatus, int vUpdatedBy, DateTime vDOB, int vCompCount, string vEventIds, int vEventId, int vAdultStatus)
        {
            try
            {
                ClearErrors();
                // Update user
                Boolean flag;

                // The master update runs before the details update. If it returns false, the
                // exception skips the details update and all occasion work.
                flag = ocGuest.UpdateGuestMaster(vUserId, vContactNo, vEmail);
                if (!flag)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // vCompCount and vAdultStatus are stored here, but they play no part in the
                // occasion loop below. Companions there come from ocGuest lookups, not from this
                // count.
                flag = ocGuest.UpdateGuestDetails(vUserId, vFirstName, vLastName, vAddress, vGender, vInvitationStatus, vUpdatedBy, vDOB, vCompCount, vAdultStatus, vEventId);
                if (!flag)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Receives each UpdateGuestOccInvalid result and is checked right away, so after
                // the loop it only ever holds true or its initial false.
                Boolean occFlag = false;

                // update Occasions
                if (vEventIds != "")
                {
                    // vEventIds looks like "12_1|15_0". Split('|') gives "12_1" and "15_0", and
                    // each item is handled in order. An empty string skips the whole loop. A null
                    // value passes the check above and then Split throws a NullReferenceException,
                    // which the catch turns into a "0" response.
                    string[] arrEventIds = vEventIds.Split('|');
                    if (arrEventIds.Length > 0)
                    {
                        for (int i = 0; i <= arrEventIds.Length - 1; i++)
                        {
                            string vEventIdStateId = Convert.ToString(arrEventIds[i]);
                            // Each item must contain an underscore with integers on both sides.
                            // "12" alone makes index 1 throw IndexOutOfRangeException, "a_1" makes
                            // Convert.ToInt32 throw FormatException, and anything after a second
                            // underscore, as in "12_1_9", is ignored. A bad item stops processing
                            // at that point, but items earlier in the list have already been
                            // applied.
                            string[] arrEventIdStateId = vEventIdStateId.Split('_');
                            int vOccIdNew = Convert.ToInt32(arrEventIdStateId[0]);
                            // For "15_0", vOccIdNew is 15 and vStateId is 0, so the first branch
                            // runs. For "12_1", or any non-zero state such as "12_5", the else
                            // branch runs.
                            int vStateId = Convert.ToInt32(arrEventIdStateId[1]);

                            // State 0 runs this sequence for the guest first and then for each
                            // companion. Every seat row from GetUserOccEventTable for this user,
                            // event and occasion goes to UpdateUserChair with 0. Then come
                            // ChangeGuestOccMenuStatus and ChengeGuestOccDrinkStatus with 1, and
                            // last UpdateGuestOccInvalid for the occasion.
                            if (vStateId == 0)
                            {
                                DataTable UserOccEvents = new DataTable();
                                // Looks up by user, event and occasion together. A null result
                                // means failure, while an empty table just means there are no seat
                                // rows to pass on.
                                UserOccEvents = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccIdNew);
                                if (UserOccEvents == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                if (UserOccEvents.Rows.Count > 0)
                                {
                                    foreach (DataRow row in UserOccEvents.Rows)
                                    {
                                        // ChairId and TableId must hold values convertible to int.
                                        // A DBNull in either column makes Convert.ToInt32 throw
                                        // InvalidCastException and aborts the request.
                                        var vChairId = Convert.ToInt32(row["ChairId"]);
                                        var vTableId = Convert.ToInt32(row["TableId"]);
                                        // The arguments go in this order: table id, chair id, the
                                        // literal 0, then vUpdatedBy.
                                        Boolean delFlag = ocGuest.UpdateUserChair(vTableId, vChairId, 0, vUpdatedBy);
                                        if (!delFlag)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                    }
                                }

                                // These two status calls run even when the guest had no seat rows.
                                // They take only the user id and the value 1, with no occasion id.
                                flag = ocGuest.ChangeGuestOccMenuStatus(vUserId, 1);
                                if (!flag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                flag = ocGuest.ChengeGuestOccDrinkStatus(vUserId, 1);
                                if (!flag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                // Runs after the seat and status calls for this guest. It takes
                                // the user id and the occasion id from the current item.
                                occFlag = ocGuest.UpdateGuestOccInvalid(vUserId, vOccIdNew);
                                if (!occFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                DataTable guestComp = new DataTable();
                                // Companions are looked up per occasion here, with the same event
                                // and occasion ids. The else branch uses GetGuestCompanions with 0
                                // instead, so the two branches can see different companion sets.
                                guestComp = ocGuest.GetGuestCompanionsOccWise(vUserId, vEventId, vOccIdNew);
                                if (guestComp == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                // An empty companion table ends the loop at once. Each companion
                                // goes through the same seat, menu, drink and invalid calls as the
                                // guest, in the same order.
                                foreach (DataRow rows6 in guestComp.Rows)
                                {
                                    // The UserId column must convert to int. The value is used as
                                    // the user id for every call in this iteration.
                                    int vCompUserId = Convert.ToInt32(rows6["UserId"]);
                                    DataTable UserOccEventsComp = new DataTable();
                                    UserOccEventsComp = ocGuest.GetUserOccEventTable(vCompUserId, vEventId, vOccIdNew);
                                    if (UserOccEventsComp == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (UserOccEventsComp.Rows.Count > 0)
                                    {
                                        foreach (DataRow rows7 in UserOccEventsComp.Rows)
                                        {
                                            var vChairId = Convert.ToInt32(rows7["ChairId"]);
                                            var vTableId = Convert.ToInt32(rows7["TableId"]);
                                            // Same argument order as the guest's seat call: table
                                            // id, chair id, 0, vUpdatedBy.
                                            Boolean delFlag = ocGuest.UpdateUserChair(vTableId, vChairId, 0, vUpdatedBy);
                                            if (!delFlag)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);
                                            }
                                        }
                                    }

                                    flag = ocGuest.ChangeGuestOccMenuStatus(vCompUserId, 1);
                                    if (!flag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    flag = ocGuest.ChengeGuestOccDrinkStatus(vCompUserId, 1);
                                    if (!flag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    // A false result for any single companion aborts the request.
                                    // Companions already processed keep whatever the earlier calls
                                    // did.
                                    occFlag = ocGuest.UpdateGuestOccInvalid(vCompUserId, vOccIdNew);
                                    if (!occFlag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                            }
                            else
                            {
                                // Any non-zero state reaches this branch. CheckGuestOcc takes only
                                // the guest id and occasion id, and if it returns one or more
                                // rows, nothing is stored for this occasion, for the guest or for
                                // the companions.
                                DataTable Check = new DataTable();
                                Check = ocGuest.CheckGuestOcc(vUserId, vOccIdNew);
                                if (Check == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                if (Check.Rows.Count == 0)
                                {
                                    // StoreGuestEventTable takes the occasion id first and the
                                    // user id second, which is the reverse of most calls here. The
                                    // last two arguments are always 0 in this code.
                                    flag = ocGuest.StoreGuestEventTable(vOccIdNew, vUserId, 0, 0);
                                    if (!flag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    DataTable dtCompanions = new DataTable();
                                    // The third argument is 0, not the occasion id. Companions are
                                    // stored only when the guest had no rows from CheckGuestOcc,
                                    // so companions get no separate check.
                                    dtCompanions = ocGuest.GetGuestCompanions(vUserId, vEventId, 0);
                                    if (dtCompanions == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    foreach (DataRow row2 in dtCompanions.Rows)
                                    {
                                        int vCompUserId = Convert.ToInt32(row2["UserId"]);

                                        flag = ocGuest.StoreGuestEventTable(vOccIdNew, vCompUserId, 0, 0);
                                        if (!flag)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The success response carries an empty "data" value. Callers tell success from
                // failure by the "success" key alone.
                var dic = new Dictionary<string, string>();
                dic.Add("success", "1");
                dic.Add("data", "");
                return giveJson(dic);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The message starts with the method name, for example "UpdateGuestDetails :"
                // followed by ex.Message. The event id is appended only to the text passed to
                // objErr, not to the returned JSON.
                cErrorLog = "UpdateGuestDetails :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                var dic = new Dictionary<string, string>();
                dic.Add("success", "0");
                dic.Add("data", cErrorLog);
                return giveJson(dic);
            }
        }

        /// <summary>
        /// Does the same occasion work as UpdateGuestDetails. The difference is that the guest
        /// itself is updated through one ocGuest.UpdateEventGuest call, which also takes vEventId
        /// and vDialingCode, plus an optional email update. The success and failure responses have
        /// the same shape, with "UpdateEventGuest :" as the error prefix.
        /// </summary>
        public string UpdateEventGuest(int vUserId, int vEventId, string vFirstName, string vLastName, string vUserAddress, int vGenderId, int vAdultStatus, int vUpdatedBy, int vGroup, int vInvitationStatus, int vGuestStatus, int vCompCount, string vEventIds, string vDialingCode, string vEmail)
        {
            try
            {
                ClearErrors();
                // Update user
                Boolean flag = ocGuest.UpdateEventGuest(vUserId, vEventId, vFirstName, vLastName, vUserAddress, vGenderId, vAdultStatus, vUpdatedBy, vInvitationStatus, vCompCount, vDialingCode);
                if (!flag)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // An empty string skips the email update, so sending "" cannot clear an email
                // through this method. A null vEmail is not equal to string.Empty, so it still
                // reaches UpdateUserEmail.
                if (vEmail != string.Empty)
                {
                    flag = ocGuest.UpdateUserEmail(vUserId, vEmail);
                    if (!flag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                
                Boolean occFlag = false;

                // update Occasions
                if (vEventIds != "")
                {
                    // This occasion loop repeats the one in UpdateGuestDetails line for line. A
                    // change to the item format or the call order has to be made in both methods
                    // to keep them in step.
                    string[] arrEventIds = vEventIds.Split('|');
                    if (arrEventIds.Length > 0)
                    {
                        for (int i = 0; i <= arrEventIds.Length - 1; i++)
                        {
                            string vEventIdStateId = Convert.ToString(arrEventIds[i]);
                            string[] arrEventIdStateId = vEventIdStateId.Split('_');
                            // Parsed the same way as the other method: "15_0" gives occasion 15
                            // with state 0, and a missing underscore or a non-numeric part throws
                            // and ends in the "0" response.
                            int vOccIdNew = Convert.ToInt32(arrEventIdStateId[0]);
                            int vStateId = Convert.ToInt32(arrEventIdStateId[1]);

                            // State 0 passes this guest's seat rows to UpdateUserChair with 0,
                            // sets the menu and drink status to 1, calls UpdateGuestOccInvalid,
                            // and then repeats the whole chain for each companion from
                            // GetGuestCompanionsOccWise.
                            if (vStateId == 0)
                            {
                                DataTable UserOccEvents = new DataTable();
                                UserOccEvents = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccIdNew);
                                if (UserOccEvents == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                if (UserOccEvents.Rows.Count > 0)
                                {
                                    foreach (DataRow row in UserOccEvents.Rows)
                                    {
                                        var vChairId = Convert.ToInt32(row["ChairId"]);
                                        var vTableId = Convert.ToInt32(row["TableId"]);
                                        Boolean delFlag = ocGuest.UpdateUserChair(vTableId, vChairId, 0, vUpdatedBy);
                                        if (!delFlag)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                    }
                                }

                                flag = ocGuest.ChangeGuestOccMenuStatus(vUserId, 1);
                                if (!flag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                flag = ocGuest.ChengeGuestOccDrinkStatus(vUserId, 1);
                                if (!flag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                occFlag = ocGuest.UpdateGuestOccInvalid(vUserId, vOccIdNew);
                                if (!occFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                DataTable guestComp = new DataTable();
                                // Companions here are looked up per occasion, while the else
                                // branch below asks GetGuestCompanions with 0 as the third
                                // argument.
                                guestComp = ocGuest.GetGuestCompanionsOccWise(vUserId, vEventId, vOccIdNew);
                                if (guestComp == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                foreach (DataRow rows6 in guestComp.Rows)
                                {
                                    int vCompUserId = Convert.ToInt32(rows6["UserId"]);
                                    DataTable UserOccEventsComp = new DataTable();
                                    UserOccEventsComp = ocGuest.GetUserOccEventTable(vCompUserId, vEventId, vOccIdNew);
                                    if (UserOccEventsComp == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    if (UserOccEventsComp.Rows.Count > 0)
                                    {
                                        foreach (DataRow row7 in UserOccEventsComp.Rows)
                                        {
                                            var vChairId = Convert.ToInt32(row7["ChairId"]);
                                            var vTableId = Convert.ToInt32(row7["TableId"]);
                                            Boolean delFlag = ocGuest.UpdateUserChair(vTableId, vChairId, 0, vUpdatedBy);
                                            if (!delFlag)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);
                                            }
                                        }
                                    }

                                    flag = ocGuest.ChangeGuestOccMenuStatus(vCompUserId, 1);
                                    if (!flag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    flag = ocGuest.ChengeGuestOccDrinkStatus(vCompUserId, 1);
                                    if (!flag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    occFlag = ocGuest.UpdateGuestOccInvalid(vCompUserId, vOccIdNew);
                                    if (!occFlag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                            }
                            else
                            {
                                // For a non-zero state, rows are stored only when CheckGuestOcc
                                // returns none for this guest and occasion. Sending the same item
                                // again stores nothing more as long as that lookup then finds a
                                // row.
                                DataTable Check = new DataTable();
                                Check = ocGuest.CheckGuestOcc(vUserId, vOccIdNew);
                                if (Check == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                if (Check.Rows.Count == 0)
                                {
                                    flag = ocGuest.StoreGuestEventTable(vOccIdNew, vUserId, 0, 0);
                                    if (!flag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    DataTable dtCompanions = new DataTable();
                                    dtCompanions = ocGuest.GetGuestCompanions(vUserId, vEventId, 0);
                                    if (dtCompanions == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    foreach (DataRow row2 in dtCompanions.Rows)
                                    {
                                        int vCompUserId = Convert.ToInt32(row2["UserId"]);
                                        
                                        // The occasion id comes first and the companion's user id
                                        // second, with both trailing arguments 0, matching the
                                        // guest's call just above.
                                        flag = ocGuest.StoreGuestEventTable(vOccIdNew, vCompUserId, 0, 0);
                                        if (!flag)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                var dic = new Dictionary<string, string>();
                dic.Add("success", "1");
                dic.Add("data", "");
                return giveJson(dic);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateEventGuest :" + ex.Message;
                // Logged with the event id appended. The caller gets the shorter cErrorLog inside
                // the "data" key.
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                var dic = new Dictionary<string, string>();
                dic.Add("success", "0");
                dic.Add("data", cErrorLog);
                return giveJson(dic);
            }
        }

        /// <summary>
        /// Builds one JSON holding the event's currency symbol, currency code and country id, a
        /// bride list, a groom list and the full country list. vGuestTypeId selects which list is
        /// filled from the contact-number lookup instead of the event-wide lookup. On failure it
        /// returns the bare cErrorLog text rather than JSON.
        /// </summary>
        public string CheckBrideGroomDetails(int vEventId, string vContactNo, int vGuestTypeId)
        {
            try
            {
                ClearErrors();
                string CurSymbol = string.Empty;
                string strCurrencyCode = string.Empty;
                int countryId = 0;

                // If several rows come back, the loop keeps the last row's values. With no rows,
                // the symbol and code stay empty and countryId stays 0, which is then sent as "0".
                DataTable dtSymbol = ocGuest.GetCurrCodeSymbol(vEventId);
                if (dtSymbol == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                foreach (DataRow row in dtSymbol.Rows)
                {
                    CurSymbol = Convert.ToString(row["CurSymbol"]);
                    strCurrencyCode = Convert.ToString(row["CurrencyCode"]);
                    // CountryId must be convertible to int. A DBNull there throws and the method
                    // returns the error text.
                    countryId = Convert.ToInt32(row["CountryId"]);
                }

                // This lookup always runs, even when vGuestTypeId is neither 2 nor 3 and its rows
                // are never used. A null result still fails the whole call.
                DataTable dt = ocGuest.GetGuestByMnoEventId(vEventId, vContactNo);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // TMale ends as the number of groom entries and TFemale as the number of bride
                // entries. Together they decide the "Success" value at the end.
                var TMale = 0;
                var TFemale = 0;
                List<Dictionary<string, string>> lstGroom = new List<Dictionary<string, string>>();
                // Type 2 fills the groom list from the contact-number rows. Any other type asks
                // GetGroomDetails for the event's groom rows instead.
                if (vGuestTypeId == 2)
                {
                    TMale = dt.Rows.Count;
                    foreach (DataRow row3 in dt.Rows)
                    {
                        var dic = new Dictionary<string, string>();
                        dic.Add("UserId", Convert.ToString(row3["UserId"]));
                        dic.Add("FirstName", Convert.ToString(row3["FirstName"]));
                        dic.Add("LastName", Convert.ToString(row3["LastName"]));
                        dic.Add("Address", Convert.ToString(row3["Address"]));
                        dic.Add("ContactNo", Convert.ToString(row3["ContactNo"]));
                        dic.Add("Email", Convert.ToString(row3["Email"]));
                        dic.Add("AdultStatus", Convert.ToString(row3["AdultStatus"]));
                        dic.Add("DialingCode", Convert.ToString(row3["DialingCode"]));
                        lstGroom.Add(dic);
                    }
                }
                else
                {
                    DataTable dtGRtn = ocGuest.GetGroomDetails(vEventId);
                    if (dtGRtn == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    // With no groom rows for the event, TMale stays 0 and the response is marked
                    // "0" further down.
                    TMale = dtGRtn.Rows.Count;
                    foreach (DataRow row3 in dtGRtn.Rows)
                    {
                        var dic = new Dictionary<string, string>();
                        dic.Add("UserId", Convert.ToString(row3["UserId"]));
                        dic.Add("FirstName", Convert.ToString(row3["FirstName"]));
                        dic.Add("LastName", Convert.ToString(row3["LastName"]));
                        dic.Add("Address", Convert.ToString(row3["Address"]));
                        dic.Add("ContactNo", Convert.ToString(row3["ContactNo"]));
                        dic.Add("Email", Convert.ToString(row3["Email"]));
                        dic.Add("AdultStatus", Convert.ToString(row3["AdultStatus"]));
                        dic.Add("DialingCode", Convert.ToString(row3["DialingCode"]));
                        lstGroom.Add(dic);
                    }
                }
                    List<Dictionary<string, string>> lstBride = new List<Dictionary<string, string>>();
                // Type 3 fills the bride list from the contact-number rows. Any other type,
                // including 2, uses GetBrideDetails, so type 2 still returns the event's bride
                // rows.
                if (vGuestTypeId == 3)
                {
                    // For example, type 3 with two matching rows gives TFemale 2, while the groom
                    // side comes from GetGroomDetails.
                    TFemale = dt.Rows.Count;
                    foreach (DataRow row2 in dt.Rows)
                    {
                        var dic = new Dictionary<string, string>();
                        dic.Add("UserId", Convert.ToString(row2["UserId"]));
                        dic.Add("FirstName", Convert.ToString(row2["FirstName"]));
                        dic.Add("LastName", Convert.ToString(row2["LastName"]));
                        dic.Add("Address", Convert.ToString(row2["Address"]));
                        dic.Add("ContactNo", Convert.ToString(row2["ContactNo"]));
                        dic.Add("Email", Convert.ToString(row2["Email"]));
                        dic.Add("AdultStatus", Convert.ToString(row2["AdultStatus"]));
                        dic.Add("DialingCode", Convert.ToString(row2["DialingCode"]));
                        lstBride.Add(dic);
                    }
                }
                else
                {
                    DataTable dtBRtn = ocGuest.GetBrideDetails(vEventId);
                    if (dtBRtn == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    TFemale = dtBRtn.Rows.Count;
                    foreach (DataRow row2 in dtBRtn.Rows)
                    {
                        var dic = new Dictionary<string, string>();
                        dic.Add("UserId", Convert.ToString(row2["UserId"]));
                        dic.Add("FirstName", Convert.ToString(row2["FirstName"]));
                        dic.Add("LastName", Convert.ToString(row2["LastName"]));
                        dic.Add("Address", Convert.ToString(row2["Address"]));
                        dic.Add("ContactNo", Convert.ToString(row2["ContactNo"]));
                        dic.Add("Email", Convert.ToString(row2["Email"]));
                        dic.Add("AdultStatus", Convert.ToString(row2["AdultStatus"]));
                        dic.Add("DialingCode", Convert.ToString(row2["DialingCode"]));
                        lstBride.Add(dic);
                    }
                }

                // The country list does not depend on the event or the contact number. A null
                // table fails the whole request.
                DataTable dtCountry = ocGuest.GetCountryList();
                if (dtCountry == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                List<Dictionary<string, string>> CountryNames = new List<Dictionary<string, string>>();
                foreach (DataRow row4 in dtCountry.Rows)
                {
                    var dic = new Dictionary<string, string>();
                    dic.Add("CountryId", Convert.ToString(row4["CountryId"]));
                    dic.Add("CountryName", Convert.ToString(row4["CountryName"]));
                    dic.Add("CountryCode", Convert.ToString(row4["CountryCode"]));
                    dic.Add("CurrencySymbol", Convert.ToString(row4["CurrencySymbol"]));
                    CountryNames.Add(dic);
                }

                // Values mix plain strings with lists of dictionaries, which is why the value type
                // is object.
                var dicRtn = new Dictionary<string, object>();
                // "Success" is "0" when either list is empty, even though no error occurred. For
                // example, type 2 with one matching row and no rows from GetBrideDetails gives
                // TMale 1 and TFemale 0, so "0" is returned along with all the other keys. Both
                // branches add the same keys, so only this value differs.
                if (TMale == 0 || TFemale == 0)
                {
                    dicRtn.Add("Success", "0");
                    dicRtn.Add("Symbol", CurSymbol);
                    dicRtn.Add("CurrencyCode", strCurrencyCode);
                    dicRtn.Add("CountryId", Convert.ToString(countryId));
                    dicRtn.Add("Bride", lstBride);
                    dicRtn.Add("Groom", lstGroom);
                    dicRtn.Add("Country", CountryNames);
                }
                else
                {
                    dicRtn.Add("Success", "1");
                    dicRtn.Add("Symbol", CurSymbol);
                    dicRtn.Add("CurrencyCode", strCurrencyCode);
                    dicRtn.Add("CountryId", Convert.ToString(countryId));
                    dicRtn.Add("Bride", lstBride);
                    dicRtn.Add("Groom", lstGroom);
                    dicRtn.Add("Country", CountryNames);
                }
                return giveJson(dicRtn);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "CheckBrideGroomDetails :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                // Returns the plain error string, not JSON, so callers have to handle a non-JSON
                // reply from this method.
                return cErrorLog;
            }
        }
        #endregion Update Guest

        #region Tables Details

        /// <summary>
        /// Passes the occasion id, vTableLike and the event id unchanged to ocGuest.GetTableLike
        /// and returns the rows as a "Table" list of TableId and TableName entries. With no
        /// matching rows, the "Table" key still holds an empty list.
        /// </summary>
        public string GetTableLike(int vOccId, string vTableLike, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocGuest.GetTableLike(vOccId, vTableLike, vEventId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                List<Dictionary<string, string>> lstTables = new List<Dictionary<string, string>>();
                foreach (DataRow row1 in dt.Rows)
                {
                    var dic = new Dictionary<string, string>();
                    dic.Add("TableId", Convert.ToString(row1["TableId"]));
                    dic.Add("TableName", Convert.ToString(row1["TableName"]));
                    lstTables.Add(dic);
                }
                var dicRtn = new Dictionary<string, object>();
                dicRtn.Add("Table", lstTables);
                return giveJson(dicRtn);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTableLike :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                // Returns the bare error text, not JSON, after logging it with the event id.
                return cErrorLog;
            }
        }
        #endregion Tables Details

        #region Guest Occ. Menu/Drink Details

        /// <summary>
        /// Looks up the guest's existing menu rows by guest id alone. If there are any, it calls
        /// ChangeGuestOccMenuStatus with 1 before storing the new menu id. For example, a call with
        /// vMenuId 0 and existing rows runs only the status call and still reports success "1".
        /// </summary>
        public string StoreGuestOccMenuDrink(int vGuestId, int vOccId, int vMenuId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocGuest.GetGuestOccMenuDrink(vGuestId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                if (dt.Rows.Count > 0)
                {
                    // This runs only when rows exist, so a guest with no earlier rows goes
                    // straight to the store step.
                    Boolean flag = ocGuest.ChangeGuestOccMenuStatus(vGuestId, 1);
                    if (!flag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // A menu id of 0 skips the store. Callers can use it to run only the status change
                // on existing rows.
                if (vMenuId != 0)
                {
                    // Takes only the guest id and the menu id.
                    Boolean flag = ocGuest.StoreGuestOccMenuDrink(vGuestId, vMenuId);
                    if (!flag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                var dic = new Dictionary<string, string>();
                dic.Add("success", "1");
                dic.Add("data", "");
                return giveJson(dic);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreGuestOccMenuDrink :" + ex.Message;
                // Unlike the update methods, no event id is added to the logged message.
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                var dic = new Dictionary<string, string>();
                dic.Add("success", "0");
                dic.Add("data", cErrorLog);
                return giveJson(dic);
            }
        }

        /// <summary>
        /// Returns the guest's menu rows under a "Guests" key, each with GuestOccId, GuestId,
        /// MenuId, MenuType and an OccId.
        /// </summary>
        public string GetGuestOccMenuDrink(int vGuestId, int vOccId)
        {
            try
            {
                ClearErrors();
                // The lookup takes only the guest id, so the rows are not narrowed by vOccId.
                DataTable dt = ocGuest.GetGuestOccMenuDrink(vGuestId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                List<Dictionary<string, string>> MenuDrink = new List<Dictionary<string, string>>();
                foreach (DataRow row in dt.Rows)
                {
                    var dic = new Dictionary<string, string>();

                    dic.Add("GuestOccId", Convert.ToString(row["GuestOccId"]));
                    dic.Add("GuestId", Convert.ToString(row["GuestId"]));
                    // OccId repeats the vOccId argument on every entry rather than reading a
                    // column from the row.
                    dic.Add("OccId", Convert.ToString(vOccId));
                    dic.Add("MenuId", Convert.ToString(row["MenuId"]));
                    dic.Add("MenuType", Convert.ToString(row["MenuType"]));

                    MenuDrink.Add(dic);
                }

                var dicRtn = new Dictionary<string, object>();
                dicRtn.Add("Guests", MenuDrink);
                return giveJson(dicRtn);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetGuestOccMenuDrink :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                // Returns the bare error text, not JSON.
                return cErrorLog;
            }
        }

        /// <summary>
        /// The same pattern as StoreGuestOccMenuDrink but for drinks. Existing rows trigger
        /// ChengeGuestOccDrinkStatus with 1, and a non-zero vDrinkId is then stored.
        /// </summary>
        public string StoreGuestOccDrink(int vGuestId, int vOccId, int vDrinkId)
        {
            try
            {
                ClearErrors();
                // Unlike the menu lookup, this one takes both the guest id and the occasion id. So
                // the status call only runs when rows exist for that occasion, even though the
                // status call itself takes only the guest id.
                DataTable dt = ocGuest.GetGuestOccDrink(vGuestId, vOccId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                if (dt.Rows.Count > 0)
                {
                    Boolean flag = ocGuest.ChengeGuestOccDrinkStatus(vGuestId, 1);
                    if (!flag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // A drink id of 0 skips the store, so only the status step can run.
                if (vDrinkId != 0)
                {
                    // Takes only the guest id and the drink id.
                    Boolean flag = ocGuest.StoreGuestOccDrink(vGuestId, vDrinkId);
                    if (!flag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                var dic = new Dictionary<string, string>();
                dic.Add("success", "1");
                dic.Add("data", "");
                return giveJson(dic);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreGuestOccDrink :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                var dic = new Dictionary<string, string>();
                dic.Add("success", "0");
                dic.Add("data", cErrorLog);
                return giveJson(dic);
            }
        }

        /// <summary>
        /// Returns the guest's drink rows for the occasion under a "Guests" key, each with
        /// GuestOccId, GuestId, DrinkId, DrinkType and an OccId.
        /// </summary>
        public string GetGuestOccDrink(int vGuestId, int vOccId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocGuest.GetGuestOccDrink(vGuestId, vOccId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                List<Dictionary<string, string>> MenuDrink = new List<Dictionary<string, string>>();
                foreach (DataRow row in dt.Rows)
                {
                    var dic = new Dictionary<string, string>();

                    dic.Add("GuestOccId", Convert.ToString(row["GuestOccId"]));
                    dic.Add("GuestId", Convert.ToString(row["GuestId"]));
                    // OccId repeats the vOccId argument on every entry, not a value from the row.
                    dic.Add("OccId", Convert.ToString(vOccId));
                    dic.Add("DrinkId", Convert.ToString(row["DrinkId"]));
                    dic.Add("DrinkType", Convert.ToString(row["DrinkType"]));

                    MenuDrink.Add(dic);
                }

                var dicRtn = new Dictionary<string, object>();
                dicRtn.Add("Guests", MenuDrink);
                return giveJson(dicRtn);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetGuestOccDrink :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");
                // Returns the bare error text, not JSON.
                return cErrorLog;
            }
        }

        #endregion Guest Occ. Menu /Drink Details

        #region Get Guests By User Name/EventId

        /// <summary>
        /// Returns the user rows for this user and event under "Guests" and the full role list
        /// under "Role". Both tables are fetched before any output is built, so a null from either
        /// one fails the whole call.
        /// </summary>
        public string GetUserDetails(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocGuest.GetUserDetails(vUserId, vEventId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // The role list does not depend on the user or the event. It is filled even when
                // the user lookup returns no rows, leaving "Guests" empty.
                DataTable dtRole = ocGuest.GetRoleMaster();
                if (dtRole == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                List<Dictionary<string, string>> lstUser = new List<Dictionary<string, string>>();

                foreach (DataRow rows in dt.Rows)
                {
                    var dic = new Dictionary<string, string>();
                    dic.Add("UserId", Convert.ToString(rows["UserId"]));
                    dic.Add("FirstName", Convert.ToString(rows["FirstName"]));
                    dic.Add("LastName", Convert.ToString(rows["LastName"]));
                    dic.Add("Address", Convert.ToString(rows["Address"]));
                    dic.Add("ContactNo", Convert.ToString(rows["ContactNo"]));
                    dic.Add("Email", Convert.ToString(rows["Email"]));
                    dic.Add("GenderId", Convert.ToString(rows["GenderId"]));
                    dic.Add("Gender", Convert.ToString(rows["Gender"]));
                    dic.Add("RoleId", Convert.ToString(rows["RoleId"]));
                    dic.Add("RoleName", Convert.ToString(rows["RoleName"]));
                    // DOB and UpdatedOn go through Convert.ToString(object), so a DateTime value
                    // is formatted with the current culture, and a DBNull gives an empty string.
                    dic.Add("DOB", Convert.ToString(rows["DOB"]));
                    dic.Add("AdultStatus", Convert.ToString(rows["AdultStatus"]));
                    dic.Add("UpdatedOn", Convert.ToString(rows["UpdatedOn"]));
                    lstUser.Add(dic);
                }

                List<Dictionary<string, string>> lstRole = new List<Dictionary<string, string>>();

                foreach (DataRow rows in dtRole.Rows)
                {
                    var dic = new Dictionary<string, string>();
                    dic.Add("RoleId", Convert.ToString(rows["RoleId"]));
                    dic.Add("RoleName", Convert.ToString(rows["RoleName"]));
                    lstRole.Add(dic);
                }

                var dicRtn = new Dictionary<string, object>();
                dicRtn.Add("Guests", lstUser);
                dicRtn.Add("Role", lstRole);
                return giveJson(dicRtn);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserDetails :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                // Returns the bare error text, not JSON, after logging it with the event id
                // appended.
                return cErrorLog;
            }
        }

        #endregion Get Guests By User Name/EventId
    }
}
