/*
 * Produces JSON summaries of an event's guests. GetAllUserCount looks up the caller's role, then
 * counts attending guests, chair-allocated guests and empty chairs for one occasion. For role 4 it
 * leaves out users found in the complementary list, and it splits allocated guests into baby, kid
 * and adult counts by AdultStatus. GetGuestOccListJsonWithFilter groups event users by the first
 * character of their first name and attaches the occasions where each user is waiting, attending
 * or not attending, optionally narrowed to one status. Both methods set cErrorFlag and cErrorLog,
 * log the error and return an empty string when anything fails.
 */
using System.Xml.Xsl;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System;
using System.Web;
using Budgets;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using Common;

namespace Guest
{
    public partial class GuestXMLJson
    {
        #region "Methodes"

        /// <summary>
        /// Returns a JSON object with six integers: AttendGuest, AllocateGuest, EmptyChair,
        /// BabyCount, KidsCount and AdultCount.
        /// </summary>
        public string GetAllUserCount(int vOccId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();

                // A zero id or role stops the method only when ocGuest.ErrorFlag is set. Otherwise
                // the zero values are passed on to the later queries.
                int vEUserId = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                if (vEUserId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }
                int vRoleId = ocGuest.GetUserEventRole(vEUserId, vEventId);
                if (vRoleId == 0)
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }

                DataTable oGuest = new DataTable();
                DataTable oComplementary = null;

                #region "Attending Guest"

                int vTotalAttendingGuest = 0;
                // For role 4, guests are copied into a new table, leaving out any user listed in
                // oComplementary. Other roles use the query result as it is.
                if (vRoleId == 4)
                {
                    oGuest.Columns.Add("UserId", typeof(int));
                    oGuest.Columns.Add("FirstName");
                    oGuest.Columns.Add("LastName");
                    oGuest.Columns.Add("AdultStatus");
                    oGuest.Columns.Add("CreatedBy");
                    oGuest.Columns.Add("CreatedName");

                    DataTable oAllGuest = ocGuest.GetAllGuestUserWise_New(vOccId, vEventId, vEUserId);
                    if (oAllGuest == null)
                        throw new Exception(ocGuest.ErrorLog);

                    // The complementary list is loaded once here. The "Allocate Guest" section
                    // below reuses it for the same exclusion.
                    oComplementary = ocGuest.GetGuestCompOccWise(vEUserId, vOccId);

                    if (oComplementary == null)
                    {
                        if (ocGuest.ErrorFlag == true)
                            throw new Exception(ocGuest.ErrorLog);
                    }
                    foreach (DataRow dr in oAllGuest.Rows)
                    {
                        int vUId = Convert.ToInt32(dr["UserId"]);
                        string vFName = Convert.ToString(dr["FirstName"]);
                        string vLName = Convert.ToString(dr["LastName"]);
                        string vAdultStatus = Convert.ToString(dr["AdultStatus"]);
                        int vCreatedBy = Convert.ToInt32(dr["CreatedBy"]);
                        string vCreatedName = Convert.ToString(dr["CreatedName"]);

                        // Any row returned here marks the user as complementary, so the user is
                        // not copied. For example, guests 10, 11 and 12 with 11 complementary give
                        // AttendGuest 2.
                        DataRow[] drowS = oComplementary.Select("UserId='" + vUId + "'");
                        if (drowS.Length == 0)
                        {
                            oGuest.Rows.Add(vUId, vFName, vLName, vAdultStatus, vCreatedBy, vCreatedName);
                        }
                    }
                }
                else
                {
                    oGuest = ocGuest.GetAllGuestUserWise(vOccId, vEventId, vEUserId);
                    if (oGuest == null)
                        throw new Exception(ocGuest.ErrorLog);
                }
                vTotalAttendingGuest = oGuest.Rows.Count;
                #endregion

                #region "Allocate Guest"

                DataTable oAllocatedGuest = new DataTable();
                if (vRoleId == 4)
                {
                    oAllocatedGuest.Columns.Add("UserId", typeof(int));
                    oAllocatedGuest.Columns.Add("AdultStatus", typeof(int));

                    // This applies the same complementary exclusion to allocated guests for role
                    // 4. It keeps only UserId and AdultStatus, which are all the count loop below
                    // reads.
                    DataTable dtAllocGuest = ocGuest.GetChairAllocatUserUserWise__New(vOccId, vEventId, vEUserId);

                    if (dtAllocGuest == null)
                        throw new Exception(ocGuest.ErrorLog);

                    foreach (DataRow dr in dtAllocGuest.Rows)
                    {
                        int vUId = Convert.ToInt32(dr["UserId"]);
                        int vAdultStatus = Convert.ToInt32(dr["AdultStatus"]);

                        DataRow[] drowS = oComplementary.Select("UserId='" + vUId + "'");
                        if (drowS.Length == 0)
                        {
                            oAllocatedGuest.Rows.Add(vUId, vAdultStatus);
                        }
                    }
                }
                else
                {
                    oAllocatedGuest = ocGuest.GetChairAllocatUserUserWise(vOccId, vEventId, vEUserId);
                    if (oAllocatedGuest == null)
                        throw new Exception(ocGuest.ErrorLog);
                }

                int vTotalAllocateGuest = oAllocatedGuest.Rows.Count;

                #endregion

                #region "Empty Chair"
                // Empty chairs are counted as the query returns them, for every role, with no
                // complementary exclusion.
                DataTable oEmptyChair = ocGuest.GetEmptyChairListUserWise(vOccId, vEventId, vEUserId);
                if (oEmptyChair == null)
                    throw new Exception(ocGuest.ErrorLog);

                int vTotalEmptyChair = oEmptyChair.Rows.Count;
                #endregion

                #region "Baby Chair"
                // GetOccDate signals a missing date with a fixed sentinel date. That result stops
                // the method only when ocGuest.ErrorFlag is set.
                DateTime vOccDate = ocGuest.GetOccDate(vOccId);
                if (vOccDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocGuest.ErrorFlag == true)
                        throw new Exception(ocGuest.ErrorLog);
                }

                #region "Calculate Guest"
                int vAdultGuest = 0, vKidsGuest = 0, vBaby = 0;
                // AdultStatus 1 counts as a baby and 2 as an adult. Any other value counts as a
                // kid, so the three counts always add up to AllocateGuest. For example, statuses
                // 1, 2, 2 and 0 give BabyCount 1, AdultCount 2 and KidsCount 1.
                foreach (DataRow dr in oAllocatedGuest.Rows)
                {
                    int vAdultStatus = Convert.ToInt32(dr["AdultStatus"]);
                    if (vAdultStatus == 1)
                        vBaby++;
                    else if (vAdultStatus == 2)
                        vAdultGuest++;
                    else
                        vKidsGuest++;
                }



                #endregion

                #endregion

                Dictionary<string, Object> oJ = new Dictionary<string, object>();
                oJ.Add("AttendGuest", vTotalAttendingGuest);
                oJ.Add("AllocateGuest", vTotalAllocateGuest);
                oJ.Add("EmptyChair", vTotalEmptyChair);
                oJ.Add("BabyCount", vBaby);
                oJ.Add("KidsCount", vKidsGuest);
                oJ.Add("AdultCount", vAdultGuest);

                return giveJson(oJ);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAllUserCount: " + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return string.Empty;
            }
        }

        /// <summary>
        /// vSearchStr is passed on to GetEventUserOrderBy. vOrderBy 1 orders the letter buckets A
        /// to Z, and any other value orders them Z to A. vFAttend works as in GetEventAllUser: 0, 1
        /// or 2 keeps only users with that status, and any other value keeps everyone.
        /// </summary>
        public string GetGuestOccListJsonWithFilter(int vEventId, int vOrderBy, string vFOccId,int vFAttend, string vSearchStr)
        {
            try
            {
                ClearErrors();

                DataTable dtEvent = ocGuest.GetEventUserOrderBy(vEventId, vOrderBy,vSearchStr);
                if (dtEvent == null)
                    throw new Exception(ocGuest.ErrorLog);

                string vAlphaChar = string.Empty;
                if (vOrderBy == 1)
                {
                    vAlphaChar = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                }
                else
                {
                    vAlphaChar = "ZYXWVUTSRQPONMLKJIHGFEDCBA";
                }
                // Adds extra buckets for other leading characters: each distinct upper-cased first
                // character that is a letter or digit and not already in the alphabet, in row
                // order. For example, first names "émile" and "7even" add "É7". An empty FirstName
                // yields '\0', which is skipped.
                vAlphaChar += string.Concat(dtEvent.Rows.Cast<DataRow>().Select(guest => char.ToUpper(Convert.ToString(guest["FirstName"]).FirstOrDefault())).Where(c => char.IsLetterOrDigit(c) && vAlphaChar.IndexOf(c) < 0).Distinct());

                List<Dictionary<string, Object>> listalphaChar = new List<Dictionary<string, object>>();

                // Every character yields a bucket, even one with no users, which is emitted with
                // an empty list.
                foreach (char cVal in vAlphaChar)
                {
                    string vFindChar = Convert.ToString(cVal);
                    Dictionary<string, Object> char_val = new Dictionary<string, Object>();
                    // The name is matched by prefix with DataTable LIKE. Under the table's default
                    // case-insensitive comparison, lower-case first names fall into the upper-case
                    // bucket.
                    DataRow[] drowsUsers = dtEvent.Select("FirstName LIKE '" + vFindChar + "%'");
                    
                    List<Dictionary<string, Object>> users = new List<Dictionary<string, object>>();
                    if (drowsUsers.Length != 0)
                    {
                        foreach (DataRow drowUser in drowsUsers)
                        {
                            int vUserId = Convert.ToInt32(drowUser["UserId"]);
                            string vEuFName = Convert.ToString(drowUser["FirstName"]);
                            string vEuLName = Convert.ToString(drowUser["LastName"]);

                            Dictionary<string, Object> user = new Dictionary<string, object>();

                            // Runs one occasion query per user. It throws on a null result even
                            // when that user would be filtered out.
                            DataTable dtAllOcc = ocGuest.GetUserAllOneOcc(vUserId, vEventId, vFOccId);
                            if (dtAllOcc == null)
                                throw new Exception(ocGuest.ErrorLog);

                            // For vFAttend 0, 1 or 2, the user is kept only if at least one
                            // occasion has that GuestStatus. Only the matching list is filled, and
                            // the other two are added empty. Status 0 fills Waiting, 1 fills
                            // Attending and 2 fills NonAttending.
                            if (vFAttend == 0)
                            {
                                DataRow[] drowsWO = dtAllOcc.Select("GuestStatus='0'");
                                if (drowsWO.Length !=0)
                                {
                                    user.Add("UserId", Convert.ToString(drowUser["UserId"]));
                                    user.Add("UserName", Convert.ToString(drowUser["FirstName"]) + " " + Convert.ToString(drowUser["LastName"]));

                                    List<Dictionary<string, string>> listWO = new List<Dictionary<string, string>>();
                                    foreach (DataRow drowWO in drowsWO)
                                    {
                                        int vOccId = Convert.ToInt32(drowWO["OccId"]);
                                        string vOccName = Convert.ToString(drowWO["OccName"]);
                                        Dictionary<string, string> okoO = new Dictionary<string, string>();
                                        okoO.Add("OccId", Convert.ToString(vOccId));
                                        okoO.Add("OccName", Convert.ToString(vOccName));
                                        listWO.Add(okoO);
                                    }
                                    user.Add("Waiting",listWO);

                                    List<Dictionary<string, string>> listAO = new List<Dictionary<string, string>>();
                                    user.Add("Attending", listAO);

                                    List<Dictionary<string, string>> listNAO = new List<Dictionary<string, string>>();
                                    user.Add("NonAttending", listNAO);
                                }
                            }
                            else if (vFAttend == 1)
                            {
                                DataRow[] drowsAO = dtAllOcc.Select("GuestStatus='1'");
                                if (drowsAO.Length !=0)
                                {
                                    user.Add("UserId", Convert.ToString(drowUser["UserId"]));
                                    user.Add("UserName", Convert.ToString(drowUser["FirstName"]) + " " + Convert.ToString(drowUser["LastName"]));

                                    List<Dictionary<string, string>> listWO = new List<Dictionary<string, string>>();
                                    user.Add("Waiting", listWO);

                                    List<Dictionary<string, string>> listAO = new List<Dictionary<string, string>>();
                                    foreach (DataRow drowAO in drowsAO)
                                    {
                                        int vOccId = Convert.ToInt32(drowAO["OccId"]);
                                        string vOccName = Convert.ToString(drowAO["OccName"]);
                                        Dictionary<string, string> okoA = new Dictionary<string, string>();
                                        okoA.Add("OccId", Convert.ToString(vOccId));
                                        okoA.Add("OccName", Convert.ToString(vOccName));
                                        listAO.Add(okoA);
                                    }
                                    user.Add("Attending", listAO);

                                    List<Dictionary<string, string>> listNAO = new List<Dictionary<string, string>>();
                                    user.Add("NonAttending", listNAO);
                                }
                            }
                            else if (vFAttend == 2)
                            {
                                DataRow[] drowsNAO = dtAllOcc.Select("GuestStatus='2'");
                                if (drowsNAO.Length != 0)
                                {
                                    user.Add("UserId", Convert.ToString(drowUser["UserId"]));
                                    user.Add("UserName", Convert.ToString(drowUser["FirstName"]) + " " + Convert.ToString(drowUser["LastName"]));

                                    List<Dictionary<string, string>> listWO = new List<Dictionary<string, string>>();
                                    user.Add("Waiting", listWO);

                                    List<Dictionary<string, string>> listAO = new List<Dictionary<string, string>>();
                                    user.Add("Attending", listAO);

                                    List<Dictionary<string, string>> listNAO = new List<Dictionary<string, string>>();
                                    foreach (DataRow drowNAO in drowsNAO)
                                    {
                                        int vOccId = Convert.ToInt32(drowNAO["OccId"]);
                                        string vOccName = Convert.ToString(drowNAO["OccName"]);
                                        Dictionary<string, string> okoNA = new Dictionary<string, string>();
                                        okoNA.Add("OccId", Convert.ToString(vOccId));
                                        okoNA.Add("OccName", Convert.ToString(vOccName));
                                        listNAO.Add(okoNA);
                                    }
                                    user.Add("NonAttending", listNAO);
                                }
                            }
                            else
                            {

                                user.Add("UserId", Convert.ToString(drowUser["UserId"]));
                                user.Add("UserName", Convert.ToString(drowUser["FirstName"]) + " " + Convert.ToString(drowUser["LastName"]));

                                DataRow[] drowsWO = dtAllOcc.Select("GuestStatus='0'");
                                List<Dictionary<string, string>> listWO = new List<Dictionary<string, string>>();
                                foreach (DataRow drowWO in drowsWO)
                                {
                                    int vOccId = Convert.ToInt32(drowWO["OccId"]);
                                    string vOccName = Convert.ToString(drowWO["OccName"]);
                                    Dictionary<string, string> okoO = new Dictionary<string, string>();
                                    okoO.Add("OccId", Convert.ToString(vOccId));
                                    okoO.Add("OccName", Convert.ToString(vOccName));
                                    listWO.Add(okoO);
                                }
                                user.Add("Waiting", listWO);

                                DataRow[] drowsAO = dtAllOcc.Select("GuestStatus='1'");
                                List<Dictionary<string, string>> listAO = new List<Dictionary<string, string>>();
                                foreach (DataRow drowAO in drowsAO)
                                {
                                    int vOccId = Convert.ToInt32(drowAO["OccId"]);
                                    string vOccName = Convert.ToString(drowAO["OccName"]);
                                    Dictionary<string, string> okoA = new Dictionary<string, string>();
                                    okoA.Add("OccId", Convert.ToString(vOccId));
                                    okoA.Add("OccName", Convert.ToString(vOccName));
                                    listAO.Add(okoA);
                                }
                                user.Add("Attending", listAO);

                                DataRow[] drowsNAO = dtAllOcc.Select("GuestStatus='2'");
                                List<Dictionary<string, string>> listNAO = new List<Dictionary<string, string>>();
                                foreach (DataRow drowNAO in drowsNAO)
                                {
                                    int vOccId = Convert.ToInt32(drowNAO["OccId"]);
                                    string vOccName = Convert.ToString(drowNAO["OccName"]);
                                    Dictionary<string, string> okoNA = new Dictionary<string, string>();
                                    okoNA.Add("OccId", Convert.ToString(vOccId));
                                    okoNA.Add("OccName", Convert.ToString(vOccName));
                                    listNAO.Add(okoNA);
                                }
                                user.Add("NonAttending", listNAO);
                            }

                            // A user who failed the status filter leaves an empty dictionary and
                            // is dropped here.
                            if (user.Count != 0)
                                users.Add(user);
                        }
                    }
                    // Each bucket is its own single-key dictionary, so "Guests" serializes as a
                    // list like [{"A":[...]},{"B":[]}] rather than as one object.
                    char_val.Add(Convert.ToString(cVal), users);
                    listalphaChar.Add(char_val);
                }

                Dictionary<string, Object> oJ = new Dictionary<string, object>();
                oJ.Add("Guests", listalphaChar);

                return giveJson(oJ);

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetGuestOccListJsonWithFilter :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return string.Empty;
            }
        }

        #endregion
    }
}
