/*
 * Builds JSON reports of guests' per-occasion invitation status for one event, from a
 * comma-separated list of occasion ids. GetOccWiseGuestStatus returns one entry per matching
 * guest, with each selected occasion sorted into Waiting, Attending, NonAttending or NotInvite.
 * GetOccWiseGuestStatusGroupCount counts matching guests per guest group instead, and can run in a
 * reminder mode. Both methods first load the same email-template, event-user and occasion-guest
 * tables through ocGuest. Each then answers every user/occasion question with in-memory
 * DataTable.Select filters on the occasion-guest table, and ends by passing a dictionary to
 * giveJson. A null table or an ocGuest error flag becomes an exception, which each method's catch
 * block logs and turns into its failure result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using ErrorHandler;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// vInvStatus picks the filter. A value of 1 keeps guests with a status-0 row on any
        /// selected occasion. A value of 2 keeps guests missing a row for at least one occasion.
        /// Any other value keeps guests matching either test. The result holds Guests, EmailTemp
        /// ("1" when the event has a template row, else "0") and EmailTempId. Any failure returns
        /// an empty string, not JSON.
        /// </summary>
        public string GetOccWiseGuestStatus(int vEventId,string vOccIds,int vInvStatus)
        {
            try
            {
                // Runs before any lookup. If something fails later, the catch block sets
                // cErrorFlag and cErrorLog itself.
                ClearErrors();
                // Stays 0 when the template query returns an empty table. It becomes 1 as soon as
                // there is at least one row.
                int vEmailTemp = 0;

                // A null table is how ocGuest reports failure here. Throwing with its ErrorLog
                // sends the message into the catch block, so it is logged with the event id.
                DataTable dtEmailTemp = ocGuest.GetEmailTemplate(vEventId);
                if (dtEmailTemp == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                int vTempleteId = 0;
                // With several template rows, the loop overwrites vTempleteId each time, so the
                // TempId of the last row wins. A DBNull TempId would make Convert.ToInt32 throw,
                // which ends in the catch block.
                if (dtEmailTemp.Rows.Count > 0)
                {
                    vEmailTemp = 1;
                    foreach (DataRow dr in dtEmailTemp.Rows)
                    {
                        vTempleteId = Convert.ToInt32(dr["TempId"]);
                    }

                }
               
                // Every branch below walks this table row by row, so the Guests list follows this
                // table's row order. It must supply UserId, FirstName and LastName.
                DataTable dtEventUser = ocGuest.GetEventUserOrderBy(vEventId, 1, "");
                if (dtEventUser == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // Fetched once for all selected occasions. Each user/occasion pair is then looked
                // up in memory with Select, rather than by a query per pair.
                DataTable dtOccGuest = ocGuest.GetOccwiseGuest(vEventId,vOccIds);
                if (dtOccGuest == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                List<Dictionary<string, object>> Guests = new List<Dictionary<string, object>>();
                // Mode 1 has two passes per user. The first pass only decides whether the user has
                // a status-0 row on any selected occasion. The second builds the full per-occasion
                // breakdown for users who pass.
                if (vInvStatus == 1)
                {
                    foreach (DataRow drEventUser in dtEventUser.Rows)
                    {
                        int vUserId = Convert.ToInt32(drEventUser["UserId"]);
                        string vFirstName = Convert.ToString(drEventUser["FirstName"]);
                        string vLastName = Convert.ToString(drEventUser["LastName"]);
                        // Re-split for every user. Convert.ToInt32 tolerates surrounding spaces,
                        // as in "3, 7". An empty element, from "" or "3,,7", throws
                        // FormatException, and the method then returns an empty string.
                        string[] vOccId = vOccIds.Split(',');
                        if (vOccId.Length != 0)
                        {
                            bool vInvStatusFlag = false;
                            // There is no break, so every occasion is checked. The flag ends true
                            // if any one of them has a status-0 row. Occasions with no row do not
                            // set it.
                            for (int i = 0; i <= vOccId.Length - 1; i++)
                            {
                                int vOccId1 = Convert.ToInt32(vOccId[i]);
                                // For occasion 5 and user 12, the filter reads "OccId='5' And
                                // UserId='12'". An empty result means the user has no row for that
                                // occasion.
                                DataRow[] drFr = dtOccGuest.Select("OccId='" + vOccId1 + "' And UserId='" + vUserId + "'");
                                if (drFr.Length != 0)
                                {
                                    int vGuestStatus=0;
                                    // If the same user/occasion pair has several rows, the status
                                    // of the last row decides.
                                    foreach (DataRow dr in drFr)
                                    {
                                        vGuestStatus = Convert.ToInt32(dr["GuestStatus"]);                                     
                                    }
                                    if (vGuestStatus == 0)
                                    {
                                        vInvStatusFlag = true;
                                    }                                  
                                                                      
                                }
                            }
                            if (vInvStatusFlag)
                            {
                                // Each guest entry carries UserId and UserName as strings.
                                // UserName is first and last name joined by one space, and a
                                // missing part becomes an empty string. It also carries four lists
                                // of OccId/OccName pairs.
                                Dictionary<string, object> obj = new Dictionary<string, object>();
                                obj.Add("UserId", Convert.ToString(drEventUser["UserId"]));
                                obj.Add("UserName", Convert.ToString(drEventUser["FirstName"]) + " " + Convert.ToString(drEventUser["LastName"]));
                                List<Dictionary<string, string>> Waiting = new List<Dictionary<string, string>>();
                                Dictionary<string, string> obj1;
                                List<Dictionary<string, string>> Attending = new List<Dictionary<string, string>>();
                                Dictionary<string, string> obj2;
                                List<Dictionary<string, string>> NonAttending = new List<Dictionary<string, string>>();
                                Dictionary<string, string> obj3;
                                List<Dictionary<string, string>> NotInvite = new List<Dictionary<string, string>>();
                                Dictionary<string, string> obj4;
                                // Every selected occasion lands in at most one list. Example with
                                // "3,7": user 12 has a status-0 row for 3 and no row for 7. The
                                // result is Waiting=[3] and NotInvite=[7], where 7's name comes
                                // from GetOccName.
                                for (int i = 0; i <= vOccId.Length - 1; i++)
                                {
                                    int vOccId1 = Convert.ToInt32(vOccId[i]);
                                    DataRow[] drFr = dtOccGuest.Select("OccId='" + vOccId1 + "' And UserId='" + vUserId + "'");
                                    if (drFr.Length == 0)
                                    {
                                        // With no occasion-guest row to read OccName from, the
                                        // name is fetched separately by id.
                                        string vOccName = ocGuest.GetOccName(vOccId1);
                                        // An empty name alone is not treated as failure. It throws
                                        // only when ocGuest.ErrorFlag is also set; otherwise the
                                        // occasion is listed with an empty OccName.
                                        if (vOccName == string.Empty)
                                        {
                                            if (ocGuest.ErrorFlag)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);
                                            }
                                        }
                                        obj4 = new Dictionary<string, string>();
                                        obj4.Add("OccId", Convert.ToString(vOccId1));
                                        obj4.Add("OccName", Convert.ToString(vOccName));
                                        NotInvite.Add(obj4);
                                    }
                                    else
                                    {
                                        string vOccName=string.Empty;
                                        int vGuestStatus=0;
                                        // As in the first pass, the last matching row supplies
                                        // both the name and the status.
                                        foreach (DataRow dr in drFr)
                                        {
                                            vOccName = Convert.ToString(dr["OccName"]);
                                            vGuestStatus = Convert.ToInt32(dr["GuestStatus"]);
                                        }
                                        // Status 0 goes to Waiting, 1 to Attending and 2 to
                                        // NonAttending. A row with any other status value is not
                                        // put in any list.
                                        if (vGuestStatus == 0)
                                        {
                                            obj1 = new Dictionary<string, string>();
                                            obj1.Add("OccId", Convert.ToString(vOccId1));
                                            obj1.Add("OccName", Convert.ToString(vOccName));
                                            Waiting.Add(obj1);
                                        }
                                        else if (vGuestStatus == 1)
                                        {
                                            obj2 = new Dictionary<string, string>();
                                            obj2.Add("OccId", Convert.ToString(vOccId1));
                                            obj2.Add("OccName", Convert.ToString(vOccName));
                                            Attending.Add(obj2);
                                        }
                                        else if (vGuestStatus == 2)
                                        {
                                            obj3 = new Dictionary<string, string>();
                                            obj3.Add("OccId", Convert.ToString(vOccId1));
                                            obj3.Add("OccName", Convert.ToString(vOccName));
                                            NonAttending.Add(obj3);
                                        }
                                    }

                                }
                                // All four lists are added even when empty, so each guest entry
                                // always has the same keys.
                                obj.Add("Waiting", Waiting);
                                obj.Add("Attending", Attending);
                                obj.Add("NonAttending", NonAttending);
                                obj.Add("NotInvite", NotInvite);
                                Guests.Add(obj);
                            }
                        }
                    }
                }
                else if(vInvStatus == 2)
                {
                    // Mode 2 keeps a user as soon as one selected occasion has no row for them.
                    // The status values of existing rows play no part in this decision.
                    foreach (DataRow drEventUser in dtEventUser.Rows)
                    {
                        int vUserId = Convert.ToInt32(drEventUser["UserId"]);
                        string vFirstName = Convert.ToString(drEventUser["FirstName"]);
                        string vLastName = Convert.ToString(drEventUser["LastName"]);
                        string[] vOccId = vOccIds.Split(',');
                        if (vOccId.Length != 0)
                        {
                            bool vOccaFlag = false;
                            for (int i = 0; i <= vOccId.Length - 1; i++)
                            {
                                
                                int vOccId1 = Convert.ToInt32(vOccId[i]);
                               
                                DataRow[] drFr = dtOccGuest.Select("OccId='" + vOccId1 + "' And UserId='" + vUserId + "'");
                               
                                // Breaking on the first missing occasion is enough, because one
                                // gap already qualifies the user.
                                if (drFr.Length == 0)
                                {
                                    vOccaFlag = true;
                                    break;
                                }

                            }
                            if (vOccaFlag)
                            {

                                Dictionary<string, object> obj = new Dictionary<string, object>();
                                obj.Add("UserId", Convert.ToString(drEventUser["UserId"]));
                                obj.Add("UserName", Convert.ToString(drEventUser["FirstName"]) + " " + Convert.ToString(drEventUser["LastName"]));
                                List<Dictionary<string, string>> Waiting = new List<Dictionary<string, string>>();
                                Dictionary<string, string> obj1;
                                List<Dictionary<string, string>> Attending = new List<Dictionary<string, string>>();
                                Dictionary<string, string> obj2;
                                List<Dictionary<string, string>> NonAttending = new List<Dictionary<string, string>>();
                                Dictionary<string, string> obj3;
                                List<Dictionary<string, string>> NotInvite = new List<Dictionary<string, string>>();
                                Dictionary<string, string> obj4;
                                // Users who qualify get the same four-list breakdown as in mode 1.
                                // Here NotInvite holds at least one occasion.
                                for (int i = 0; i <= vOccId.Length - 1; i++)
                                {
                                    int vOccId1 = Convert.ToInt32(vOccId[i]);
                                    DataRow[] drFr = dtOccGuest.Select("OccId='" + vOccId1 + "' And UserId='" + vUserId + "'");
                                    if (drFr.Length == 0)
                                    {
                                        string vOccName = ocGuest.GetOccName(vOccId1);
                                        if (vOccName == string.Empty)
                                        {
                                            if (ocGuest.ErrorFlag)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);
                                            }
                                        }
                                        obj4 = new Dictionary<string, string>();
                                        obj4.Add("OccId", Convert.ToString(vOccId1));
                                        obj4.Add("OccName", Convert.ToString(vOccName));
                                        NotInvite.Add(obj4);
                                    }
                                    else
                                    {
                                        string vOccName = string.Empty;
                                        int vGuestStatus=0;
                                        foreach (DataRow dr in drFr)
                                        {
                                            vOccName=Convert.ToString(dr["OccName"]);
                                            vGuestStatus=Convert.ToInt32(dr["GuestStatus"]);
                                        }
                                        if (vGuestStatus == 0)
                                        {
                                            obj1 = new Dictionary<string, string>();
                                            obj1.Add("OccId", Convert.ToString(vOccId1));
                                            obj1.Add("OccName", Convert.ToString(vOccName));
                                            Waiting.Add(obj1);
                                        }
                                        else if(vGuestStatus == 1)
                                        {
                                            obj2 = new Dictionary<string, string>();
                                            obj2.Add("OccId", Convert.ToString(vOccId1));
                                            obj2.Add("OccName", Convert.ToString(vOccName));
                                            Attending.Add(obj2);
                                        }
                                        else if (vGuestStatus == 2)
                                        {
                                            obj3 = new Dictionary<string, string>();
                                            obj3.Add("OccId", Convert.ToString(vOccId1));
                                            obj3.Add("OccName", Convert.ToString(vOccName));
                                            NonAttending.Add(obj3);
                                        }
                                    }
                                   
                                }
                                obj.Add("Waiting", Waiting);
                                obj.Add("Attending", Attending);
                                obj.Add("NonAttending", NonAttending);
                                obj.Add("NotInvite", NotInvite);
                                Guests.Add(obj);
                            }
                        }
                       
                    }
                }               
                else
                {
                    // Taken for every vInvStatus other than 1 and 2. It first applies the mode-2
                    // test, then falls back to the mode-1 test, so a user qualifies under either
                    // one.
                    foreach (DataRow drEventUser in dtEventUser.Rows)
                    {
                        int vUserId = Convert.ToInt32(drEventUser["UserId"]);
                        string vFirstName = Convert.ToString(drEventUser["FirstName"]);
                        string vLastName = Convert.ToString(drEventUser["LastName"]);
                        string[] vOccId = vOccIds.Split(',');
                        if (vOccId.Length != 0)
                        {
                            bool vGuestStatusFlag = false;
                            for (int i = 0; i <= vOccId.Length - 1; i++)
                            {
                                int vOccId1 = Convert.ToInt32(vOccId[i]);
                                DataRow[] drFr = dtOccGuest.Select("OccId='" + vOccId1 + "' And UserId='" + vUserId + "'");
                                // One missing occasion row is enough to include the user. The
                                // break skips the rest of the scan.
                                if (drFr.Length == 0)
                                {
                                    vGuestStatusFlag = true;
                                    break;
                                }                               
                            }
                            if (vGuestStatusFlag)
                            {
                                // Built exactly as in the other modes, with the same four lists.
                                Dictionary<string, object> obj = new Dictionary<string, object>();
                                obj.Add("UserId", Convert.ToString(drEventUser["UserId"]));
                                obj.Add("UserName", Convert.ToString(drEventUser["FirstName"]) + " " + Convert.ToString(drEventUser["LastName"]));
                                List<Dictionary<string, string>> Waiting = new List<Dictionary<string, string>>();
                                Dictionary<string, string> obj1;
                                List<Dictionary<string, string>> Attending = new List<Dictionary<string, string>>();
                                Dictionary<string, string> obj2;
                                List<Dictionary<string, string>> NonAttending = new List<Dictionary<string, string>>();
                                Dictionary<string, string> obj3;
                                List<Dictionary<string, string>> NotInvite = new List<Dictionary<string, string>>();
                                Dictionary<string, string> obj4;
                                for (int i = 0; i <= vOccId.Length - 1; i++)
                                {
                                    int vOccId1 = Convert.ToInt32(vOccId[i]);

                                    DataRow[] drFr = dtOccGuest.Select("OccId='" + vOccId1 + "' And UserId='" + vUserId + "'");
                                    if (drFr.Length == 0)
                                    {
                                        string vOccName = ocGuest.GetOccName(vOccId1);
                                        if (vOccName == string.Empty)
                                        {
                                            if (ocGuest.ErrorFlag)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);
                                            }
                                        }
                                        obj4 = new Dictionary<string, string>();
                                        obj4.Add("OccId", Convert.ToString(vOccId1));
                                        obj4.Add("OccName", Convert.ToString(vOccName));
                                        NotInvite.Add(obj4);
                                    }
                                    else 
                                    {
                                        string vOccName=string.Empty;
                                        int vGuestStatus=0;
                                        foreach (DataRow dr in drFr)
                                        {
                                            vOccName = Convert.ToString(dr["OccName"]);
                                            vGuestStatus = Convert.ToInt32(dr["GuestStatus"]);
                                        }
                                        if (vGuestStatus == 0)
                                        {
                                            obj1 = new Dictionary<string, string>();
                                            obj1.Add("OccId", Convert.ToString(vOccId1));
                                            obj1.Add("OccName", Convert.ToString(vOccName));
                                            Waiting.Add(obj1);
                                        }
                                        else if (vGuestStatus == 1)
                                        {
                                            obj2 = new Dictionary<string, string>();
                                            obj2.Add("OccId", Convert.ToString(vOccId1));
                                            obj2.Add("OccName", Convert.ToString(vOccName));
                                            Attending.Add(obj2);
                                        }
                                        else if (vGuestStatus == 2)
                                        {
                                            obj3 = new Dictionary<string, string>();
                                            obj3.Add("OccId", Convert.ToString(vOccId1));
                                            obj3.Add("OccName", Convert.ToString(vOccName));
                                            NonAttending.Add(obj3);
                                        }
                                    }

                                   
                                }
                                obj.Add("Waiting", Waiting);
                                obj.Add("Attending", Attending);
                                obj.Add("NonAttending", NonAttending);
                                obj.Add("NotInvite", NotInvite);
                                Guests.Add(obj);
                            }
                            else 
                            {
                                // Reached only when the user has a row for every selected
                                // occasion, so NotInvite stays empty here. The user is then
                                // included only if some occasion's last row has status 0.
                                bool vFlag = false;
                                for (int i = 0; i <= vOccId.Length - 1; i++)
                                {
                                    int vOccId1 = Convert.ToInt32(vOccId[i]);
                                    DataRow[] drFr = dtOccGuest.Select("OccId='" + vOccId1 + "' And UserId='" + vUserId + "'");
                                    if (drFr.Length != 0)
                                    {
                                        int vGuestStatus = 0;
                                        foreach (DataRow dr in drFr)
                                        {
                                            vGuestStatus = Convert.ToInt32(dr["GuestStatus"]);
                                        }
                                        if (vGuestStatus == 0)
                                        {
                                            vFlag = true;
                                        }
                                    }
                                }
                                if (vFlag)
                                {

                                    // Same entry layout as above. Every selected occasion has a
                                    // row here, so each one falls into Waiting, Attending or
                                    // NonAttending, or into none if its status is outside 0–2.
                                    Dictionary<string, object> obj = new Dictionary<string, object>();
                                    obj.Add("UserId", Convert.ToString(drEventUser["UserId"]));
                                    obj.Add("UserName", Convert.ToString(drEventUser["FirstName"]) + " " + Convert.ToString(drEventUser["LastName"]));
                                    List<Dictionary<string, string>> Waiting = new List<Dictionary<string, string>>();
                                    Dictionary<string, string> obj1;
                                    List<Dictionary<string, string>> Attending = new List<Dictionary<string, string>>();
                                    Dictionary<string, string> obj2;
                                    List<Dictionary<string, string>> NonAttending = new List<Dictionary<string, string>>();
                                    Dictionary<string, string> obj3;
                                    List<Dictionary<string, string>> NotInvite = new List<Dictionary<string, string>>();
                                    Dictionary<string, string> obj4;
                                    for (int i = 0; i <= vOccId.Length - 1; i++)
                                    {
                                        int vOccId1 = Convert.ToInt32(vOccId[i]);

                                        DataRow[] drFr = dtOccGuest.Select("OccId='" + vOccId1 + "' And UserId='" + vUserId + "'");
                                        if (drFr.Length == 0)
                                        {
                                            string vOccName = ocGuest.GetOccName(vOccId1);
                                            if (vOccName == string.Empty)
                                            {
                                                if (ocGuest.ErrorFlag)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                            }
                                            obj4 = new Dictionary<string, string>();
                                            obj4.Add("OccId", Convert.ToString(vOccId1));
                                            obj4.Add("OccName", Convert.ToString(vOccName));
                                            NotInvite.Add(obj4);
                                        }
                                        else
                                        {
                                            string vOccName = string.Empty;
                                            int vGuestStatus = 0;
                                            foreach (DataRow dr in drFr)
                                            {
                                                vOccName = Convert.ToString(dr["OccName"]);
                                                vGuestStatus = Convert.ToInt32(dr["GuestStatus"]);
                                            }
                                            if (vGuestStatus == 0)
                                            {
                                                obj1 = new Dictionary<string, string>();
                                                obj1.Add("OccId", Convert.ToString(vOccId1));
                                                obj1.Add("OccName", Convert.ToString(vOccName));
                                                Waiting.Add(obj1);
                                            }
                                            else if (vGuestStatus == 1)
                                            {
                                                obj2 = new Dictionary<string, string>();
                                                obj2.Add("OccId", Convert.ToString(vOccId1));
                                                obj2.Add("OccName", Convert.ToString(vOccName));
                                                Attending.Add(obj2);
                                            }
                                            else if (vGuestStatus == 2)
                                            {
                                                obj3 = new Dictionary<string, string>();
                                                obj3.Add("OccId", Convert.ToString(vOccId1));
                                                obj3.Add("OccName", Convert.ToString(vOccName));
                                                NonAttending.Add(obj3);
                                            }
                                        }

                                    }
                                    obj.Add("Waiting", Waiting);
                                    obj.Add("Attending", Attending);
                                    obj.Add("NonAttending", NonAttending);
                                    obj.Add("NotInvite", NotInvite);
                                    Guests.Add(obj);

                                }
                            }
                        }                       
                    }
                }

                // The top-level object. Guests may be an empty list when no user qualifies. Both
                // template values are sent as strings.
                Dictionary<string, object> ob = new Dictionary<string, object>();
                ob.Add("Guests", Guests);
                ob.Add("EmailTemp", Convert.ToString(vEmailTemp));
                ob.Add("EmailTempId", Convert.ToString(vTempleteId));

                // Only the assembled dictionary is passed on; the JSON text comes from giveJson.
                return giveJson(ob);
                
            }
            catch (Exception Ex)
            {
                // Records the error on the instance and reports it with the event id through
                // objErr. The empty return value tells the caller that no JSON was produced.
                cErrorFlag = true;
                cErrorLog = "GetOccWiseGuestStatus :" + Ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return string.Empty;
            }
        }


        /// <summary>
        /// Returns per-group counts of guests instead of per-guest detail. Groups come from the
        /// caller's group access list (vUserId), and guests join a group through their
        /// GuestGroupId. vInvStatus 1, 2 and 3 choose the filter. vRemainderFlag 1 forces mode 1,
        /// skips the "Couple" group and counts status-1 rows instead of status-0 rows.
        /// </summary>
        public string GetOccWiseGuestStatusGroupCount(int vEventId, string vOccIds, int vInvStatus, int vUserId, int vRemainderFlag = 0)
        {
            try 
            {
                int vGroupIdFlag = 0;
                // Reminder mode overrides whatever vInvStatus the caller passed.
                if (vRemainderFlag == 1)
                {
                    vInvStatus = 1;
                    // A result of 0 without ErrorFlag is accepted. No group is then skipped,
                    // unless one has GroupId 0.
                    vGroupIdFlag = ocGuest.GetEventGroupIdByGroupName(vEventId, "Couple");
                    if (vGroupIdFlag == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }
              
                // Checked after the reminder lookup but before any table is fetched. An empty
                // string returns a well-formed failure object with blank Guests and template
                // fields. A null vOccIds is not caught here.
                if (vOccIds == string.Empty)
                {
                    Dictionary<string, object> objet = new Dictionary<string, object>();
                    objet.Add("Success", "0");
                    objet.Add("ErrorLog", "Please Select Occasion");
                    objet.Add("Guests", "");
                    objet.Add("EmailTemp", "");
                    objet.Add("EmailTempId", "");
                    return giveJson(objet);
                }
               
                // Same template logic as the per-guest report: 1 when any template row exists,
                // with the last row's TempId.
                int vEmailTemp = 0;

                DataTable dtEmailTemp = ocGuest.GetEmailTemplate(vEventId);
                if (dtEmailTemp == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                int vTempleteId = 0;
                if (dtEmailTemp.Rows.Count > 0)
                {
                    vEmailTemp = 1;
                    foreach (DataRow dr in dtEmailTemp.Rows)
                    {
                        vTempleteId = Convert.ToInt32(dr["TempId"]);
                    }

                }
             
                DataTable dtEventUser = ocGuest.GetEventUserOrderBy(vEventId, 1, "");
                if (dtEventUser == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                // All occasion rows for the event and selected occasions, filtered in memory per
                // guest below.
                DataTable dtOccGuest = ocGuest.GetOccwiseGuest(vEventId, vOccIds);
                if (dtOccGuest == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Defines which groups appear, and in what order. Guests whose GuestGroupId
                // matches none of these rows are never counted.
                DataTable dtGroup = ocGuest.GetUserGroupAccess(vUserId, vEventId);
                if (dtGroup == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                
                List<Dictionary<string, object>> Guests = new List<Dictionary<string, object>>();
                // Mode 1 counts, per group, the guests with at least one qualifying row on a
                // selected occasion. A guest with no row on an occasion is not counted for that
                // occasion.
                if (vInvStatus == 1)
                {
                    foreach (DataRow drEventGrp in dtGroup.Rows)
                    {
                        int vGroupId = Convert.ToInt32(drEventGrp["GroupId"]);
                        string vGroupName = Convert.ToString(drEventGrp["GroupName"]);
                        // Reminder mode runs the same counting as the branch below, except that
                        // the "Couple" group is skipped.
                        if (vRemainderFlag == 1)
                        {
                            if (vGroupId != vGroupIdFlag)
                            {
                                Dictionary<string, object> obj = new Dictionary<string, object>();
                                int vTotalCount = 0;
                                // Filter example for group 4: "GuestGroupId='4'". Only that
                                // group's guests are scanned.
                                DataRow[] drGrpUsers = dtEventUser.Select("GuestGroupId='" + vGroupId + "'");
                                if (drGrpUsers.Length != 0)
                                {
                                    foreach (DataRow drEventUser in drGrpUsers)
                                    {
                                        int vUserId1 = Convert.ToInt32(drEventUser["UserId"]);
                                        string vFirstName = Convert.ToString(drEventUser["FirstName"]);
                                        string vLastName = Convert.ToString(drEventUser["LastName"]);
                                        string[] vOccId = vOccIds.Split(',');
                                        if (vOccId.Length != 0)
                                        {
                                            bool vInvStatusFlag = false;
                                            // The break stops at the first qualifying occasion, so
                                            // each guest adds at most 1 to the group total.
                                            for (int i = 0; i <= vOccId.Length - 1; i++)
                                            {
                                                int vOccId1 = Convert.ToInt32(vOccId[i]);
                                                DataRow[] drFr = dtOccGuest.Select("OccId='" + vOccId1 + "' And UserId='" + vUserId1 + "'");
                                                if (drFr.Length != 0)
                                                {
                                                    int vGuestStatus = 0;
                                                    foreach (DataRow dr in drFr)
                                                    {
                                                        vGuestStatus = Convert.ToInt32(dr["GuestStatus"]);
                                                    }
                                                    // In reminder mode a guest counts when the last row
                                                    // for some occasion has status 1. Otherwise status 0
                                                    // is required.
                                                    if (vRemainderFlag == 1)
                                                    {
                                                        if (vGuestStatus == 1)
                                                        {
                                                            vInvStatusFlag = true;
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (vGuestStatus == 0)
                                                        {
                                                            vInvStatusFlag = true;
                                                            break;
                                                        }
                                                    }

                                                }
                                            }
                                            if (vInvStatusFlag)
                                            {
                                                // Example: a group with three guests, two of whom
                                                // have a qualifying row somewhere, ends with
                                                // vTotalCount 2.
                                                vTotalCount = vTotalCount + 1;
                                            }
                                        }
                                    }
                                }
                                // Groups with a zero count are left out of Guests entirely, rather
                                // than listed with "0".
                                if (vTotalCount > 0)
                                {
                                    obj.Add("GroupId", Convert.ToString(vGroupId));
                                    obj.Add("GroupName", vGroupName);
                                    obj.Add("TotalCount", Convert.ToString(vTotalCount));
                                    Guests.Add(obj);
                                } 
                            }
                        }
                        else
                        {
                            // Non-reminder mode 1 counts every accessible group, with status 0 as
                            // the qualifying value.
                            Dictionary<string, object> obj = new Dictionary<string, object>();
                            int vTotalCount = 0;
                            DataRow[] drGrpUsers = dtEventUser.Select("GuestGroupId='" + vGroupId + "'");
                            if (drGrpUsers.Length != 0)
                            {
                                foreach (DataRow drEventUser in drGrpUsers)
                                {
                                    int vUserId1 = Convert.ToInt32(drEventUser["UserId"]);
                                    string vFirstName = Convert.ToString(drEventUser["FirstName"]);
                                    string vLastName = Convert.ToString(drEventUser["LastName"]);
                                    string[] vOccId = vOccIds.Split(',');
                                    if (vOccId.Length != 0)
                                    {
                                        bool vInvStatusFlag = false;
                                        for (int i = 0; i <= vOccId.Length - 1; i++)
                                        {
                                            int vOccId1 = Convert.ToInt32(vOccId[i]);
                                            DataRow[] drFr = dtOccGuest.Select("OccId='" + vOccId1 + "' And UserId='" + vUserId1 + "'");
                                            if (drFr.Length != 0)
                                            {
                                                int vGuestStatus = 0;
                                                foreach (DataRow dr in drFr)
                                                {
                                                    vGuestStatus = Convert.ToInt32(dr["GuestStatus"]);
                                                }
                                                if (vRemainderFlag == 1)
                                                {
                                                    if (vGuestStatus == 1)
                                                    {
                                                        vInvStatusFlag = true;
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    if (vGuestStatus == 0)
                                                    {
                                                        vInvStatusFlag = true;
                                                        break;
                                                    }
                                                }

                                            }
                                        }
                                        if (vInvStatusFlag)
                                        {
                                            vTotalCount = vTotalCount + 1;
                                        }
                                    }
                                }
                            }
                            if (vTotalCount > 0)
                            {
                                obj.Add("GroupId", Convert.ToString(vGroupId));
                                obj.Add("GroupName", vGroupName);
                                obj.Add("TotalCount", Convert.ToString(vTotalCount));
                                Guests.Add(obj);
                            }
                        }
                    }
                }
                else if (vInvStatus == 2)
                {
                    // Mode 2 counts guests who lack a row for at least one selected occasion. The
                    // status values of existing rows play no part.
                    foreach (DataRow drEventGrp in dtGroup.Rows)
                    {
                        int vGroupId = Convert.ToInt32(drEventGrp["GroupId"]);
                        string vGroupName = Convert.ToString(drEventGrp["GroupName"]);
                        Dictionary<string, object> obj = new Dictionary<string, object>();
                        int vTotalCount = 0;
                        DataRow[] drGrpUsers = dtEventUser.Select("GuestGroupId='" + vGroupId + "'");
                        if (drGrpUsers.Length != 0)
                        {
                            foreach (DataRow drEventUser in drGrpUsers)
                            {
                                int vUserId1 = Convert.ToInt32(drEventUser["UserId"]);
                                string vFirstName = Convert.ToString(drEventUser["FirstName"]);
                                string vLastName = Convert.ToString(drEventUser["LastName"]);
                                string[] vOccId = vOccIds.Split(',');
                                if (vOccId.Length != 0)
                                {
                                    bool vOccaFlag = false;
                                    for (int i = 0; i <= vOccId.Length - 1; i++)
                                    {
                                        int vOccId1 = Convert.ToInt32(vOccId[i]);
                                        DataRow[] drFr = dtOccGuest.Select("OccId='" + vOccId1 + "' And UserId='" + vUserId1 + "'");
                                        // The first missing occasion settles the guest, and the
                                        // break keeps each guest to a single count.
                                        if (drFr.Length == 0)
                                        {
                                            vOccaFlag = true;
                                            break;
                                        }
                                    }
                                    if (vOccaFlag)
                                    {
                                        vTotalCount = vTotalCount + 1;
                                    }
                                }
                            }
                        }
                        // As in mode 1, only groups with at least one counted guest are reported.
                        if (vTotalCount > 0)
                        {
                            obj.Add("GroupId", Convert.ToString(vGroupId));
                            obj.Add("GroupName", vGroupName);
                            obj.Add("TotalCount", Convert.ToString(vTotalCount));
                            Guests.Add(obj);
                        }
                    }
                }
                else if (vInvStatus == 3)
                {
                    // Mode 3 counts guests who have any occasion without a row, or whose last row
                    // for some occasion has status 0. It is the same combined test as the
                    // per-guest report's fallback mode.
                    foreach (DataRow drEventGrp in dtGroup.Rows)
                    {
                        int vGroupId = Convert.ToInt32(drEventGrp["GroupId"]);
                        string vGroupName = Convert.ToString(drEventGrp["GroupName"]);
                        Dictionary<string, object> obj = new Dictionary<string, object>();
                        int vTotalCount = 0;
                        DataRow[] drGrpUsers = dtEventUser.Select("GuestGroupId='" + vGroupId + "'");
                        if (drGrpUsers.Length != 0)
                        {
                            foreach (DataRow drEventUser in drGrpUsers)
                            {
                                int vUserId1 = Convert.ToInt32(drEventUser["UserId"]);
                                string vFirstName = Convert.ToString(drEventUser["FirstName"]);
                                string vLastName = Convert.ToString(drEventUser["LastName"]);
                                string[] vOccId = vOccIds.Split(',');
                                if (vOccId.Length != 0)
                                {
                                    bool vGuestStatusFlag = false;
                                    // There is no break. The loop checks every occasion, but the
                                    // flag is only ever set to true, so one match is enough.
                                    for (int i = 0; i <= vOccId.Length - 1; i++)
                                    {
                                        int vOccId1 = Convert.ToInt32(vOccId[i]);
                                        DataRow[] drFr = dtOccGuest.Select("OccId='" + vOccId1 + "' And UserId='" + vUserId1 + "'");
                                        if (drFr.Length == 0)
                                        {
                                            vGuestStatusFlag = true;
                                        }
                                        else
                                        {
                                            int vGuestStatus = 0;
                                            foreach (DataRow dr in drFr)
                                            {
                                                vGuestStatus = Convert.ToInt32(dr["GuestStatus"]);
                                            }
                                            if (vGuestStatus == 0)
                                            {
                                                vGuestStatusFlag = true;
                                            }
                                        }
                                    }
                                    if (vGuestStatusFlag)
                                    {
                                        vTotalCount = vTotalCount + 1;
                                    }
                                    
                                   
                                }
                            }
                        }
                        // Groups with nothing to report are omitted. Each reported group gives
                        // GroupId, GroupName and TotalCount as strings.
                        if (vTotalCount > 0)
                        {
                            obj.Add("GroupId", Convert.ToString(vGroupId));
                            obj.Add("GroupName", vGroupName);
                            obj.Add("TotalCount", Convert.ToString(vTotalCount));
                            Guests.Add(obj);
                        }
                    }
                }

                // Success is "1" even when Guests is empty. This includes a vInvStatus outside
                // 1–3, where no branch adds anything.
                Dictionary<string, object> ob = new Dictionary<string, object>();
                ob.Add("Success", "1");
                ob.Add("ErrorLog", "");
                ob.Add("Guests", Guests);
                ob.Add("EmailTemp", Convert.ToString(vEmailTemp));
                ob.Add("EmailTempId", Convert.ToString(vTempleteId));

                return giveJson(ob);
                               
            }
            catch (Exception Ex)
            {
                // Unlike the per-guest report, failure still returns JSON with the same keys as
                // success. Success is "0" and ErrorLog carries the prefixed exception message.
                cErrorFlag = true;
                cErrorLog = "GetOccWiseGuestStatusGroupCount :" + Ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");

                Dictionary<string, object> objetRes = new Dictionary<string, object>();
                objetRes.Add("Success", "0");
                objetRes.Add("ErrorLog", cErrorLog);
                objetRes.Add("Guests", "");
                objetRes.Add("EmailTemp", "");
                objetRes.Add("EmailTempId", "");
                return giveJson(objetRes);
            }
           
        }
    }
}
