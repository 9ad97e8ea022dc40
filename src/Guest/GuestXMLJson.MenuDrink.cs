/*
 * Builds a JSON description of one guest's standing at one event: for each occasion it may list,
 * the guest's invitation state (waiting, attending with table, not attending, not invited,
 * removed, or open to be added), plus the guest's group, creator, adult status and parent. Data
 * comes from ocGuest calls that return DataTables or ints and report failure through
 * ocGuest.ErrorFlag and ocGuest.ErrorLog. Guest types 2 and 4 take their occasion list from their
 * parent guest and are filtered by the parent's companion quota. Every other guest takes the
 * event's occasions, and a quota filter applies only when the logged-in user or the guest's
 * creator has role 4. Each per-occasion dictionary goes into one list, which is wrapped with the
 * guest details and passed to giveJson; any exception sets cErrorFlag and cErrorLog and returns an
 * empty string.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Data;
using ErrorHandler;
using System.Dynamic;
using Jayrock.Json;
using Jayrock.Json.Conversion;

#endregion
namespace Guest
{
    public partial class GuestXMLJson
    {
        #region Methids

        /// <summary>
        /// Returns the JSON string for guest vUserId at event vEventId, looked at from the
        /// logged-in user vLUserId. On any failure it returns String.Empty, so callers must check
        /// for an empty result or for cErrorFlag rather than expect a thrown exception.
        /// </summary>
        public String GetGuestMenuDrinkJson(int vUserId, int vEventId, int vLUserId, int vRoleId)
        {
            
            // Every error path inside throws a plain Exception carrying ocGuest.ErrorLog, so the
            // single catch at the end turns all failures into the same flag, log and empty-string
            // result.
            try
            {
                
                //Get User Event Id
                int vUserEventId = ocGuest.GetUserEventsIdForRole(vLUserId, vEventId);
                // A zero id counts as an error only when ocGuest.ErrorFlag is set; with the flag
                // clear, zero is kept and passed to the later lookups. The same pattern repeats
                // after each int-returning call below.
                if (vUserEventId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // These three creator values are filled only in the non-child branch when the
                // logged-in role is not 4; everywhere else they stay 0, so the later
                // vCreatedForRoleId == 4 tests are false.
                int vCretedForUserId = 0;
                int vCreatedForRoleId = 0;
                int vCreatedForUserEventId = 0;
                //To get user role id
                int vUserRoleId = ocGuest.GetUserEventRole(vUserEventId, vEventId);
                // vUserRoleId decides, in the non-child branch, whether the event's occasions come
                // from the logged-in user's own user event (role 4) or from the guest's creator.
                if (vUserRoleId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                //User Id and Guest Id
                int vGuestId = 0;
                int vGuestType = 0;
                // Yields the guest's id and guest type for vUserId; the type picks between the
                // parent-driven and event-driven branches below.
                DataTable objGuestData = ocGuest.GetGuestIdAndType(vUserId);
                if (objGuestData == null)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                // When several rows come back, the last row's values win. When none come back,
                // vGuestId and vGuestType stay 0, and type 0 sends control to the event-driven
                // branch.
                if (objGuestData.Rows.Count > 0)
                {
                    foreach (DataRow Rows in objGuestData.Rows)
                    {
                        vGuestId = Convert.ToInt32(Rows["GuestId"]);
                        vGuestType = Convert.ToInt32(Rows["GuestType"]);
                    }
                }

                // Holds one dictionary per occasion that passes the filters below; it is emitted
                // as "OccList". The set of keys differs between branches, so consumers cannot
                // assume every key is present.
                List<Dictionary<string, string>> objDicOcc = new List<Dictionary<string, string>>();
                Dictionary<string, string> DicOCC;
                // Starts at 1 and is cleared to 0 as soon as any listed occasion has a record for
                // this guest; it becomes "NotinviteAllOcc" in the output.
                int NotInviteAllOcc = 1;
                // Stays 0 unless the guest is type 2 or 4 and has a non-zero parent; it is emitted
                // as "ParentId".
                int vParentId = 0;
                // Guest types 2 and 4 are handled through a parent guest: the occasion list, the
                // quota and the companion counts all come from the parent's records.
                if (vGuestType == 2 || vGuestType == 4)
                {
                    // Unlike most calls here, a null result throws without checking ErrorFlag.
                    DataTable objDtCheckParentId = ocGuest.CheckUserParent(vGuestId, vEventId, vGuestType);
                    if (objDtCheckParentId == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    int vParentGuestId = 0;
                    int vParentStatus = 0;
                    int vParentGuestType = 0;
                    // The last row's parent id, status and type win. With no rows the parent id
                    // stays 0, the id lookup below is skipped, and the occasion query still runs
                    // with parent id 0 and type 0.
                    foreach (DataRow Rows in objDtCheckParentId.Rows)
                    {
                        vParentGuestId = Convert.ToInt32(Rows["ParentId"]);
                        vParentStatus = Convert.ToInt32(Rows["ParentStatus"]);
                        vParentGuestType = Convert.ToInt32(Rows["GuestType"]);
                    }
                    if (vParentGuestId != 0)
                    {
                        // Maps the parent's guest id and type to the id emitted as "ParentId".
                        vParentId = ocGuest.GetIdByUserIdAndType(vParentGuestId, vParentGuestType, vEventId);
                        if (vParentId == 0)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }
                    //Logic To Find User Occ
                    //Get Guest OCc Details
                    DataTable objDt = ocGuest.GetUserAllOccOrderWise(vParentGuestId, vEventId, vParentGuestType);
                    if (objDt == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);

                    }
                    foreach (DataRow Rows in objDt.Rows)
                    {
                        // A fresh dictionary is made for every occasion row, but it is added to
                        // the list only in the branches below; when the parent's quota is already
                        // used up, the occasion is silently left out.
                        DicOCC = new Dictionary<string, string>();
                        int vOccId = Convert.ToInt32(Rows["OccId"]);
                        string vOccName = Rows["OccName"].ToString();
                        int vAllowedCount = Convert.ToInt32(Rows["CompCount"]);
                        int vGuestStatus = Convert.ToInt32(Rows["GuestStatus"]);
                        // Called per row with the same parent arguments as above; the result is
                        // the parent's event-level id, which keys the companion lookups for this
                        // occasion.
                        int vGuestEventId = ocGuest.GetIdByUserIdAndType(vParentGuestId, vParentGuestType, vEventId);
                        if (vGuestEventId == 0)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        //To Get Added Companion counts
                        DataTable objDtComp = ocGuest.GetGuestCompOccWise(vGuestEventId, vOccId);
                        if (objDtComp == null)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        int vAddedCount = 0;
                        // If the current guest is already one of those companions, their own row
                        // is left out of the count so it does not block them. Example: CompCount 3
                        // with 3 rows including this user gives AddedCount 2 and RemainingCount 1,
                        // and 3 > 2 keeps the occasion; if the 3 rows don't include the user,
                        // AddedCount is 3 and the occasion is dropped.
                        DataRow[] rowUser = objDtComp.Select("UserId='" + vUserId + "'");
                        if (rowUser.Length != 0)
                        {
                            vAddedCount = objDtComp.Rows.Count - 1;
                        }
                        else
                        {
                            vAddedCount = objDtComp.Rows.Count;
                        }
                        // Computed before the quota test; it is emitted only for occasions that
                        // pass it, where it is always at least 1.
                        int vRemainCount = vAllowedCount - vAddedCount;

                        // Only occasions where the parent still has room (after the adjustment
                        // above) produce an entry.
                        if (vAllowedCount > vAddedCount)
                        {

                            //Current User Or Current Guest Type  User Wise Invitation
                            DataTable objDtGuest = ocGuest.GetCompOccDetaills(vGuestEventId, vUserId, vOccId);
                            if (objDtGuest == null)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            // Any own record for a listed occasion means the guest is not "not
                            // invited to all", so the flag drops to 0.
                            if (objDtGuest.Rows.Count > 0)
                            {
                                NotInviteAllOcc = 0;
                                int vChildGuestStatus = 0;
                                // The parent's own status picks the mapping: unless the parent is
                                // 3 or 5, the child's status maps to a single state flag and the
                                // entry gets GuestFlag "1"; otherwise a reduced entry with
                                // GuestFlag "0" is built in the else branch.
                                if (vGuestStatus != 3 && vGuestStatus != 5)
                                {

                                    // The status of the last matching row is used.
                                    foreach (DataRow Row in objDtGuest.Rows)
                                    {
                                        vChildGuestStatus = Convert.ToInt32(Row["GuestStatus"]);
                                    }
                                    // Child status 0 marks the entry as Waiting; 1 is Attending
                                    // with a table name; 5 is NotInvite; 3 is Removetoguestlists;
                                    // any other value is NotAttending.
                                    if (vChildGuestStatus == 0)
                                    {
                                        DicOCC.Add("OccId", Convert.ToString(vOccId));
                                        DicOCC.Add("OccName", Convert.ToString(vOccName));
                                        DicOCC.Add("AllowedCount", vAllowedCount.ToString());
                                        DicOCC.Add("AddedCount", vAddedCount.ToString());
                                        DicOCC.Add("RemainingCount", vRemainCount.ToString());
                                        DicOCC.Add("NotInvite", "0");
                                        DicOCC.Add("Waiting", "1");
                                        DicOCC.Add("Attending", "0");
                                        DicOCC.Add("NotAttending", "0");
                                        DicOCC.Add("TableName", "");
                                        DicOCC.Add("AddToGuestLists", "0");
                                        DicOCC.Add("Removetoguestlists", "0");
                                        DicOCC.Add("GuestFlag", "1");
                                        objDicOcc.Add(DicOCC);
                                    }
                                    else if (vChildGuestStatus == 1)
                                    {
                                        DicOCC.Add("OccId", Convert.ToString(vOccId));
                                        DicOCC.Add("OccName", Convert.ToString(vOccName));
                                        DicOCC.Add("AllowedCount", vAllowedCount.ToString());
                                        DicOCC.Add("AddedCount", vAddedCount.ToString());
                                        DicOCC.Add("RemainingCount", vRemainCount.ToString());
                                        DicOCC.Add("NotInvite", "0");
                                        DicOCC.Add("Waiting", "0");
                                        DicOCC.Add("Attending", "1");
                                        DicOCC.Add("NotAttending", "0");
                                        // In the Attending case TableName is added after the table
                                        // lookup rather than in sequence; the key set is the same
                                        // as in the sibling cases.
                                        DicOCC.Add("GuestFlag", "1");
                                        //To Get User Table
                                        DataTable objDtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (objDtTable == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);

                                        }
                                        int vTableId = 0;
                                        string vTableName = string.Empty;
                                        // The last row's table name is used; with no rows,
                                        // TableName is an empty string.
                                        foreach (DataRow TableRow in objDtTable.Rows)
                                        {
                                            vTableId = Convert.ToInt32(TableRow["TableId"]);
                                            vTableName = Convert.ToString(TableRow["TableName"]);
                                        }
                                        DicOCC.Add("TableName", Convert.ToString(vTableName));
                                        DicOCC.Add("AddToGuestLists", "0");
                                        DicOCC.Add("Removetoguestlists", "0");
                                        objDicOcc.Add(DicOCC);
                                    }
                                    else if (vChildGuestStatus == 5)
                                    {
                                        DicOCC.Add("OccId", Convert.ToString(vOccId));
                                        DicOCC.Add("OccName", Convert.ToString(vOccName));
                                        DicOCC.Add("AllowedCount", vAllowedCount.ToString());
                                        DicOCC.Add("AddedCount", vAddedCount.ToString());
                                        DicOCC.Add("RemainingCount", vRemainCount.ToString());
                                        DicOCC.Add("NotInvite", "1");
                                        DicOCC.Add("Waiting", "0");
                                        DicOCC.Add("Attending", "0");
                                        DicOCC.Add("NotAttending", "0");
                                        DicOCC.Add("TableName", "");
                                        DicOCC.Add("AddToGuestLists", "0");
                                        DicOCC.Add("Removetoguestlists", "0");
                                        DicOCC.Add("GuestFlag", "1");
                                        objDicOcc.Add(DicOCC);
                                    }
                                    else if (vChildGuestStatus == 3)
                                    {
                                        DicOCC.Add("OccId", Convert.ToString(vOccId));
                                        DicOCC.Add("OccName", Convert.ToString(vOccName));
                                        DicOCC.Add("AllowedCount", vAllowedCount.ToString());
                                        DicOCC.Add("AddedCount", vAddedCount.ToString());
                                        DicOCC.Add("RemainingCount", vRemainCount.ToString());
                                        DicOCC.Add("NotInvite", "0");
                                        DicOCC.Add("Waiting", "0");
                                        DicOCC.Add("Attending", "0");
                                        DicOCC.Add("NotAttending", "0");
                                        DicOCC.Add("TableName", "");
                                        DicOCC.Add("AddToGuestLists", "0");
                                        DicOCC.Add("Removetoguestlists", "1");
                                        DicOCC.Add("GuestFlag", "1");
                                        objDicOcc.Add(DicOCC);
                                    }
                                    else
                                    {
                                        DicOCC.Add("OccId", Convert.ToString(vOccId));
                                        DicOCC.Add("OccName", Convert.ToString(vOccName));
                                        DicOCC.Add("AllowedCount", vAllowedCount.ToString());
                                        DicOCC.Add("AddedCount", vAddedCount.ToString());
                                        DicOCC.Add("RemainingCount", vRemainCount.ToString());
                                        DicOCC.Add("NotInvite", "0");
                                        DicOCC.Add("Waiting", "0");
                                        DicOCC.Add("Attending", "0");
                                        DicOCC.Add("NotAttending", "1");
                                        DicOCC.Add("TableName", "");
                                        DicOCC.Add("AddToGuestLists", "0");
                                        DicOCC.Add("Removetoguestlists", "0");
                                        DicOCC.Add("GuestFlag", "1");
                                        objDicOcc.Add(DicOCC);
                                    }
                                }
                                else
                                {
                                    // The parent has status 3 or 5 here, so the child can only be
                                    // offered for removal or for adding, and its entry is marked
                                    // GuestFlag "0".
                                    foreach (DataRow Row in objDtGuest.Rows)
                                    {
                                        vChildGuestStatus = Convert.ToInt32(Row["GuestStatus"]);
                                    }
                                    // Child status 5 or 3 under such a parent gives a shorter
                                    // entry with no NotInvite, Waiting, Attending, NotAttending or
                                    // AddToGuestLists keys, only Removetoguestlists "1".
                                    if (vChildGuestStatus == 5 || vChildGuestStatus == 3)
                                    {
                                        DicOCC.Add("OccId", Convert.ToString(vOccId));
                                        DicOCC.Add("OccName", Convert.ToString(vOccName));
                                        DicOCC.Add("AllowedCount", vAllowedCount.ToString());
                                        DicOCC.Add("AddedCount", vAddedCount.ToString());
                                        DicOCC.Add("RemainingCount", vRemainCount.ToString());
                                        DicOCC.Add("TableName", "");
                                        DicOCC.Add("Removetoguestlists", "1");
                                        DicOCC.Add("GuestFlag", "0");
                                        objDicOcc.Add(DicOCC);
                                    }
                                    else
                                    {
                                        // Any other child status is offered for adding
                                        // (AddToGuestLists "1") with all state flags at 0.
                                        DicOCC.Add("OccId", Convert.ToString(vOccId));
                                        DicOCC.Add("OccName", Convert.ToString(vOccName));
                                        DicOCC.Add("AllowedCount", vAllowedCount.ToString());
                                        DicOCC.Add("AddedCount", vAddedCount.ToString());
                                        DicOCC.Add("RemainingCount", vRemainCount.ToString());
                                        DicOCC.Add("NotInvite", "0");
                                        DicOCC.Add("Waiting", "0");
                                        DicOCC.Add("Attending", "0");
                                        DicOCC.Add("NotAttending", "0");
                                        DicOCC.Add("TableName", "");
                                        DicOCC.Add("AddToGuestLists", "1");
                                        DicOCC.Add("Removetoguestlists", "0");
                                        DicOCC.Add("GuestFlag", "0");
                                        objDicOcc.Add(DicOCC);
                                    }

                                }
                            }
                            else
                            {
                                // No own record for this occasion: the guest is offered for
                                // adding. This entry carries no GuestFlag key, and NotInviteAllOcc
                                // is left unchanged.
                                DicOCC.Add("OccId", Convert.ToString(vOccId));
                                DicOCC.Add("OccName", Convert.ToString(vOccName));
                                DicOCC.Add("AllowedCount", vAllowedCount.ToString());
                                DicOCC.Add("AddedCount", vAddedCount.ToString());
                                DicOCC.Add("RemainingCount", vRemainCount.ToString());
                                DicOCC.Add("NotInvite", "0");
                                DicOCC.Add("Waiting", "0");
                                DicOCC.Add("Attending", "0");
                                DicOCC.Add("NotAttending", "0");
                                DicOCC.Add("TableName", "");
                                DicOCC.Add("AddToGuestLists", "1");
                                DicOCC.Add("Removetoguestlists", "0");
                                objDicOcc.Add(DicOCC);
                            }
                        }
                    }


                }
                //checks whether user role id is 4 or not
                else
                {
                    // Guests of any type other than 2 or 4: the occasion list comes from the event
                    // itself, chosen by the role of the logged-in user or of the guest's creator.
                    DataTable objDt;

                    // Role 4 gets the event's occasions scoped to the logged-in user's own user
                    // event id.
                    if (vUserRoleId == 4)
                    {
                        //To get all occ details for event
                        objDt = ocGuest.GetEventOccOrderWise_New(vEventId, vUserEventId);
                        if (objDt == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);

                        }

                    }
                    else
                    {
                        //Get created by user occ details
                        DataTable objDtRole = ocGuest.GetCreatedByRoleId(vUserId, vEventId);
                        if (objDtRole == null)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        foreach (DataRow Roles in objDtRole.Rows)
                        {
                            vCreatedForRoleId = Convert.ToInt32(Roles["RoleId"]);
                            vCreatedForUserEventId = Convert.ToInt32(Roles["UserEventId"]);
                            vCretedForUserId = Convert.ToInt32(Roles["UserId"]);
                        }
                        // When the creator has role 4, the occasions are scoped to the creator's
                        // user event, just as they are for a role-4 login.
                        if (vCreatedForRoleId == 4)
                        {
                            //To get all occ details for event
                            objDt = ocGuest.GetEventOccOrderWise_New(vEventId, vCreatedForUserEventId);
                            if (objDt == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);

                            }
                        }
                        else
                        {
                            // Otherwise the event's full occasion list is used, with no per-user
                            // scoping.
                            objDt = ocGuest.GetEventOccOrderWise(vEventId);
                            if (objDt == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);

                            }
                        }
                    }
                    //To get Guest OCc Details
                    DataTable objDtGuest = ocGuest.GetUserAllOccOrderWise(vGuestId, vEventId, vGuestType);
                    if (objDtGuest == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                    // One pass over the chosen occasion list; in the quota branch an occasion may
                    // be skipped, in the other branch every occasion gives one entry.
                    foreach (DataRow Rows in objDt.Rows)
                    {
                        int vOccId = Convert.ToInt32(Rows["OccId"]);
                        string vOccName = Convert.ToString(Rows["OccName"]);


                        // The quota check applies only when the logged-in user or the guest's
                        // creator has role 4; for anyone else every occasion is listed with the
                        // guest's state.
                        if (vUserRoleId == 4 || vCreatedForRoleId == 4)
                        {
                            //To change User Id For Parent Login
                            if (vCreatedForRoleId == 4)
                            {
                                // The quota is counted against the creator instead of the
                                // logged-in user: the method parameter vLUserId and the shared
                                // vUserEventId are overwritten here, with the same values on every
                                // pass.
                                vLUserId = vCretedForUserId;
                                vUserEventId = vCreatedForUserEventId;
                            }

                            int vAddedCount = 0;
                            // The used quota is the number of guests added by this user for the
                            // occasion plus each one's own CompCount. Example: two rows with
                            // CompCount 1 and 0 give 2 + 1 = 3.
                            DataTable objDtAdded = ocGuest.GetAddedByCount(vLUserId, vEventId, vOccId);
                            if (objDtAdded == null)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            vAddedCount = objDtAdded.Rows.Count;

                            foreach (DataRow Dr in objDtAdded.Rows)
                            {
                                int vCompCount = Convert.ToInt32(Dr["CompCount"]);
                                vAddedCount = vAddedCount + vCompCount;
                            }

                            // Gets the allowance for this occasion from the user event. A zero
                            // allowance with no error flag falls through, and the quota test below
                            // then normally drops the occasion.
                            int vAllowedCount = ocGuest.GetGuestAllowedCountByOccId(vUserEventId, vOccId);
                            if (vAllowedCount == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                            int vCompCount1 = 0;
                            // If the guest already has a record for this occasion, one slot is
                            // taken off the used count so the guest's own place does not block
                            // them. Example: allowance 4, used 4, guest has a row gives 3, and 4 >
                            // 3 lists it; without a row it stays 4 and the occasion is dropped.
                            DataRow[] rowUser = objDtGuest.Select("OccId='" + vOccId + "'");
                            if (rowUser.Length != 0)
                            {
                                vCompCount1 = vAddedCount - 1;
                            }
                            else
                            {
                                vCompCount1 = vAddedCount;
                            }
                            if (vAllowedCount > vCompCount1)
                            {
                                // Entries in this branch carry only the state flags, with no
                                // AllowedCount, AddedCount, RemainingCount or GuestFlag keys.
                                DicOCC = new Dictionary<string, string>();

                                if (rowUser.Length != 0)
                                {
                                    NotInviteAllOcc = 0;
                                    int vGuestStatus = 0;
                                    // Several matching rows are possible; the last row's status
                                    // decides the entry.
                                    foreach (DataRow Row in rowUser)
                                    {
                                        vGuestStatus = Convert.ToInt32(Row["GuestStatus"]);
                                    }
                                    // Status 0 is Waiting, 1 is Attending with a table name, 5 is
                                    // NotInvite, 3 is Removetoguestlists, and any other value is
                                    // NotAttending, the same mapping as in the parent branch.
                                    if (vGuestStatus == 0)
                                    {
                                        DicOCC.Add("OccId", Convert.ToString(vOccId));
                                        DicOCC.Add("OccName", Convert.ToString(vOccName));
                                        DicOCC.Add("NotInvite", "0");
                                        DicOCC.Add("Waiting", "1");
                                        DicOCC.Add("Attending", "0");
                                        DicOCC.Add("NotAttending", "0");
                                        DicOCC.Add("TableName", "");
                                        DicOCC.Add("AddToGuestLists", "0");
                                        DicOCC.Add("Removetoguestlists", "0");
                                        objDicOcc.Add(DicOCC);
                                    }
                                    else if (vGuestStatus == 1)
                                    {
                                        DicOCC.Add("OccId", Convert.ToString(vOccId));
                                        DicOCC.Add("OccName", Convert.ToString(vOccName));
                                        DicOCC.Add("NotInvite", "0");
                                        DicOCC.Add("Waiting", "0");
                                        DicOCC.Add("Attending", "1");
                                        DicOCC.Add("NotAttending", "0");
                                        DicOCC.Add("AddToGuestLists", "0");
                                        DicOCC.Add("Removetoguestlists", "0");

                                        //To Get User Table
                                        DataTable objDtTable = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (objDtTable == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);

                                        }
                                        int vTableId = 0;
                                        string vTableName = string.Empty;
                                        foreach (DataRow Rows1 in objDtTable.Rows)
                                        {
                                            vTableId = Convert.ToInt32(Rows1["TableId"]);
                                            vTableName = Convert.ToString(Rows1["TableName"]);
                                        }
                                        DicOCC.Add("TableName", Convert.ToString(vTableName));
                                        objDicOcc.Add(DicOCC);
                                    }
                                    else if (vGuestStatus == 5)
                                    {
                                        DicOCC.Add("OccId", Convert.ToString(vOccId));
                                        DicOCC.Add("OccName", Convert.ToString(vOccName));
                                        DicOCC.Add("NotInvite", "1");
                                        DicOCC.Add("Waiting", "0");
                                        DicOCC.Add("Attending", "0");
                                        DicOCC.Add("NotAttending", "0");
                                        DicOCC.Add("TableName", "");
                                        DicOCC.Add("AddToGuestLists", "0");
                                        DicOCC.Add("Removetoguestlists", "0");
                                        objDicOcc.Add(DicOCC);
                                    }
                                    else if (vGuestStatus == 3)
                                    {
                                        DicOCC.Add("OccId", Convert.ToString(vOccId));
                                        DicOCC.Add("OccName", Convert.ToString(vOccName));
                                        DicOCC.Add("NotInvite", "0");
                                        DicOCC.Add("Waiting", "0");
                                        DicOCC.Add("Attending", "0");
                                        DicOCC.Add("NotAttending", "0");
                                        DicOCC.Add("TableName", "");
                                        DicOCC.Add("AddToGuestLists", "0");
                                        DicOCC.Add("Removetoguestlists", "1");
                                        objDicOcc.Add(DicOCC);
                                    }
                                    else
                                    {
                                        DicOCC.Add("OccId", Convert.ToString(vOccId));
                                        DicOCC.Add("OccName", Convert.ToString(vOccName));
                                        DicOCC.Add("NotInvite", "0");
                                        DicOCC.Add("Waiting", "0");
                                        DicOCC.Add("Attending", "0");
                                        DicOCC.Add("NotAttending", "1");
                                        DicOCC.Add("TableName", "");
                                        DicOCC.Add("AddToGuestLists", "0");
                                        DicOCC.Add("Removetoguestlists", "0");
                                        objDicOcc.Add(DicOCC);
                                    }
                                }
                                else
                                {
                                    // No record for this occasion: the guest is offered for
                                    // adding, and NotInviteAllOcc stays as it was.
                                    DicOCC.Add("OccId", Convert.ToString(vOccId));
                                    DicOCC.Add("OccName", Convert.ToString(vOccName));
                                    DicOCC.Add("NotInvite", "0");
                                    DicOCC.Add("Waiting", "0");
                                    DicOCC.Add("Attending", "0");
                                    DicOCC.Add("NotAttending", "0");
                                    DicOCC.Add("TableName", "");
                                    DicOCC.Add("AddToGuestLists", "1");
                                    DicOCC.Add("Removetoguestlists", "0");
                                    objDicOcc.Add(DicOCC);
                                }
                            }
                        }
                        else
                        {
                            // Without a role-4 user there is no quota test, so every occasion in
                            // objDt yields exactly one entry.
                            DicOCC = new Dictionary<string, string>();
                            // Matches the guest's records for this occasion; a non-empty match
                            // means the guest has a standing for it and clears NotInviteAllOcc.
                            DataRow[] rowUser = objDtGuest.Select("OccId='" + vOccId + "'");
                            if (rowUser.Length != 0)
                            {
                                NotInviteAllOcc = 0;
                                int vGuestStatus = 0;
                                foreach (DataRow Row in rowUser)
                                {
                                    vGuestStatus = Convert.ToInt32(Row["GuestStatus"]);
                                }

                                // The same status-to-flag mapping as in the quota branch: 0
                                // Waiting, 1 Attending with a table, 5 NotInvite, 3
                                // Removetoguestlists, others NotAttending.
                                if (vGuestStatus == 0)
                                {
                                    DicOCC.Add("OccId", Convert.ToString(vOccId));
                                    DicOCC.Add("OccName", Convert.ToString(vOccName));
                                    DicOCC.Add("NotInvite", "0");
                                    DicOCC.Add("Waiting", "1");
                                    DicOCC.Add("Attending", "0");
                                    DicOCC.Add("NotAttending", "0");
                                    DicOCC.Add("TableName", "");
                                    DicOCC.Add("AddToGuestLists", "0");
                                    DicOCC.Add("Removetoguestlists", "0");
                                    objDicOcc.Add(DicOCC);
                                }
                                else if (vGuestStatus == 1)
                                {
                                    DicOCC.Add("OccId", Convert.ToString(vOccId));
                                    DicOCC.Add("OccName", Convert.ToString(vOccName));
                                    DicOCC.Add("NotInvite", "0");
                                    DicOCC.Add("Waiting", "0");
                                    DicOCC.Add("Attending", "1");
                                    DicOCC.Add("NotAttending", "0");
                                    DicOCC.Add("AddToGuestLists", "0");
                                    DicOCC.Add("Removetoguestlists", "0");

                                    //To Get User Table
                                    DataTable objDtTable1 = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                    if (objDtTable1 == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);

                                    }
                                    int vTableId = 0;
                                    string vTableName = string.Empty;
                                    // The last table row wins; with no rows, TableName is empty.
                                    foreach (DataRow Rows2 in objDtTable1.Rows)
                                    {
                                        vTableId = Convert.ToInt32(Rows2["TableId"]);
                                        vTableName = Convert.ToString(Rows2["TableName"]);
                                    }
                                    DicOCC.Add("TableName", Convert.ToString(vTableName));
                                    objDicOcc.Add(DicOCC);
                                }
                                else if (vGuestStatus == 5)
                                {
                                    DicOCC.Add("OccId", Convert.ToString(vOccId));
                                    DicOCC.Add("OccName", Convert.ToString(vOccName));
                                    DicOCC.Add("NotInvite", "1");
                                    DicOCC.Add("Waiting", "0");
                                    DicOCC.Add("Attending", "0");
                                    DicOCC.Add("NotAttending", "0");
                                    DicOCC.Add("TableName", "");
                                    DicOCC.Add("AddToGuestLists", "0");
                                    DicOCC.Add("Removetoguestlists", "0");
                                    objDicOcc.Add(DicOCC);
                                }
                                else if (vGuestStatus == 3)
                                {
                                    DicOCC.Add("OccId", Convert.ToString(vOccId));
                                    DicOCC.Add("OccName", Convert.ToString(vOccName));
                                    DicOCC.Add("NotInvite", "0");
                                    DicOCC.Add("Waiting", "0");
                                    DicOCC.Add("Attending", "0");
                                    DicOCC.Add("NotAttending", "0");
                                    DicOCC.Add("TableName", "");
                                    DicOCC.Add("AddToGuestLists", "0");
                                    DicOCC.Add("Removetoguestlists", "1");
                                    objDicOcc.Add(DicOCC);
                                }
                                else
                                {
                                    DicOCC.Add("OccId", Convert.ToString(vOccId));
                                    DicOCC.Add("OccName", Convert.ToString(vOccName));
                                    DicOCC.Add("NotInvite", "0");
                                    DicOCC.Add("Waiting", "0");
                                    DicOCC.Add("Attending", "0");
                                    DicOCC.Add("NotAttending", "1");
                                    DicOCC.Add("TableName", "");
                                    DicOCC.Add("AddToGuestLists", "0");
                                    DicOCC.Add("Removetoguestlists", "0");
                                    objDicOcc.Add(DicOCC);
                                }
                            }
                            else
                            {
                                // The guest has no record for this occasion, so only
                                // AddToGuestLists is set.
                                DicOCC.Add("OccId", Convert.ToString(vOccId));
                                DicOCC.Add("OccName", Convert.ToString(vOccName));
                                DicOCC.Add("NotInvite", "0");
                                DicOCC.Add("Waiting", "0");
                                DicOCC.Add("Attending", "0");
                                DicOCC.Add("NotAttending", "0");
                                DicOCC.Add("TableName", "");
                                DicOCC.Add("AddToGuestLists", "1");
                                DicOCC.Add("Removetoguestlists", "0");
                                objDicOcc.Add(DicOCC);
                            }
                        }
                    }
                }

                // Runs on both branches using the guest's own id and type, not the parent's; 0 is
                // treated as an error only when ErrorFlag is set, and is otherwise emitted as is.
                int vAdultStatus = ocGuest.GetUserAdultStatus(vGuestId, vEventId, vGuestType);
                if (vAdultStatus == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                //To Get User Event Basic Details
                DataTable objDtBasicDtls = ocGuest.GetUserBasicDetails(vGuestId, vEventId, vGuestType);
                if (objDtBasicDtls == null)
                {
                    throw new Exception(ocGuest.ErrorLog);

                }
                string vGroupName = string.Empty;
                int vGroupId = 0;
                string vCreatedBy = string.Empty;
                // The last row's values win; with no rows, GroupName and CreatedBy are empty
                // strings and GroupId is 0.
                foreach (DataRow Rows in objDtBasicDtls.Rows)
                {
                    vGroupName = Convert.ToString(Rows["GroupName"]);
                    vCreatedBy = Convert.ToString(Rows["CreatedBy"]);
                    vGroupId = Convert.ToInt32(Rows["GroupId"]);
                }
                // Top-level JSON object: "OccList" is the per-occasion list built above, and
                // "CompId" carries the guest's own id, while "ParentId" is 0 for guests without a
                // resolved parent.
                Dictionary<string, object> objGuest = new Dictionary<string, object>();
                objGuest.Add("OccList", objDicOcc);
                objGuest.Add("AdultStatus", Convert.ToInt32(vAdultStatus));
                objGuest.Add("GroupName", vGroupName);
                objGuest.Add("CreatedBy", vCreatedBy);
                objGuest.Add("GroupId", vGroupId);
                objGuest.Add("CompId", vGuestId);
                objGuest.Add("GuestType", vGuestType);
                objGuest.Add("ParentId", vParentId);
                // Emitted as a string, "1" when no listed occasion had a record for the guest,
                // which also covers an empty OccList; otherwise "0".
                if (NotInviteAllOcc == 1)
                {
                    objGuest.Add("NotinviteAllOcc", "1");
                }
                else
                {
                    objGuest.Add("NotinviteAllOcc", "0");
                }
                // giveJson turns the dictionary, including the nested list of string dictionaries,
                // into the returned JSON text.
                return giveJson(objGuest);
            }
            catch (Exception Ex)
            {
                // Records the failure on this instance with the method name as a prefix, sends it
                // with the event id under the "Wedding" tag to objErr, and returns an empty string
                // instead of rethrowing.
                this.cErrorFlag = true;
                cErrorLog = "GetGuestMenuDrinkJson :" + Ex.Message;
                objErr.GetErrorMessage(this.cErrorLog + " Event Id :" + vEventId, "Wedding");
                return String.Empty;
            }
        }

        #endregion
    }
}
