/*
 * Adds one guest to an event for a logged-in user and replies with a two-key JSON object:
 * "success" is "1" with the new or reused user id in "data", or "0" with a reason or error text.
 * StoreGuestDetails first rejects an email whose user is already linked to the event. It then
 * decides whether the caller may add guests at all, through event role 1 or a group quota counted
 * in heads, and checks the parent's companion quota when a parent is given. After that it takes
 * one of three routes: it reuses a user found by contact number, creates a new user with role,
 * details, event link, companion count and per-occasion attendance rows, or links an existing user
 * matched by email or number. Each data call signals failure through a null table, a false flag,
 * or zero plus ocGuest.ErrorFlag, and each such failure becomes an exception carrying
 * ocGuest.ErrorLog, caught at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Guest
{
    /// <summary>
    /// Guest JSON Class
    /// </summary>
    public partial class GuestXMLJson
    {
        /// <summary>
        /// StoreGuestDetails
        /// </summary>
        public string StoreGuestDetails(int vEventId, int vLUserId, int vGroupId, int vParentId, int vGuestTypeId, string vFirstName, string vLastName, string vContactNo, string vEmail, int vRole, int vCompCount, int vAdultStatus, string vDialingCode)
        {
            // Every failure below throws into the catch at the end, so failures come back to the
            // caller as a JSON reply. Stores that completed before a failure are not undone
            // anywhere in this method.
            try
            {
                ClearErrors();
                // The duplicate-email guard only runs for a non-empty email; a guest added with no
                // email goes straight to the permission check.
                if (vEmail != string.Empty)
                {
                    // A null table is the data layer's failure signal, distinct from an empty
                    // table, which simply means no user has this email.
                    DataTable oclsTest = ocGuest.CheckEmailexits(vEmail);
                    if (oclsTest == null)
                    {
                        throw (new Exception(ocGuest.ErrorLog));
                    }
                    if (oclsTest.Rows.Count > 0)
                    {
                        // When several rows match, the loop leaves vUId holding the UserId of the
                        // last row, and only that user is checked against the event.
                        int vUId = 0;
                        foreach (DataRow nrow in oclsTest.Rows)
                        {
                            vUId = Convert.ToInt32(nrow["UserId"]);
                        }
                        DataTable oclsUserEvent = ocGuest.CheckUserEvent(vUId, vEventId);
                        if (oclsUserEvent == null)
                        {
                            throw (new Exception(ocGuest.ErrorLog));
                        }
                        // Only a user who has this email and is already tied to this event blocks
                        // the add. A user who has the email but is not tied to the event falls
                        // through and may be linked later in the existing-user branch.
                        if (oclsUserEvent.Rows.Count > 0)
                        {
                            Dictionary<string, string> dictJson = new Dictionary<string, string>();
                            dictJson.Add("success", "0");
                            dictJson.Add("data", "Email Already Exist");
                            return giveJson(dictJson);
                        }
                    }
                }

                // cUserId is filled by whichever branch reuses, creates or finds the guest, and it
                // is the id returned as "data" in the success reply.
                int cUserId = 0;

                // OccasionId collects the parent's occasion ids joined by underscores; for
                // example, ids 4, 7 and 9 become "4_7_9", and the string is split back into
                // numbers when attendance rows are written.
                string OccasionId = "";

                // GetUserEventRole returns 0 both for no role and for a failure, so the ErrorFlag
                // test tells the two apart; a 0 without the flag just means the caller is not role
                // 1.
                int ceventrole = ocGuest.GetUserEventRole(vLUserId, vEventId);
                if (ceventrole == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw (new Exception(ocGuest.ErrorLog));
                    }

                }
                // vCRFlag decides whether the caller may add a guest at all. It stays false unless
                // the caller has role 1 or the group quota allows the add, and false leads to the
                // "can not add Guest with this Group" reply.
                bool vCRFlag = false;
                if (ceventrole == 1)
                {
                    vCRFlag = true;
                }
                else
                {
                    // Without role 1, access comes from the group row for this event, caller and
                    // group. If no row comes back, vAccess stays 0 and the add is refused. If
                    // several rows come back, the last row's Access and AllowedCount are the ones
                    // used.
                    DataTable ocltab = ocGuest.CheckGroupAccess(vEventId, vLUserId, vGroupId);
                    if (ocltab == null)
                    {
                        throw (new Exception(ocGuest.ErrorLog));
                    }
                    int vAccess = 0;
                    int vCountCan = 0;
                    foreach (DataRow nrow in ocltab.Rows)
                    {
                        vAccess = Convert.ToInt32(nrow["Access"]);
                        vCountCan = Convert.ToInt32(nrow["AllowedCount"]);
                    }
                    // Access 1 is the only value that opens the quota check; any other value keeps
                    // vCRFlag false.
                    if (vAccess == 1)
                    {
                        // An AllowedCount of 0 refuses the add even when access is granted.
                        if (vCountCan == 0)
                        {
                            vCRFlag = false;
                        }
                        else
                        {
                            // Counts the heads the caller has already added for this event. Each
                            // returned guest row is one head plus its CompCount companions.
                            DataTable ocGTab = ocGuest.GetUserWithCompCountAddByUser(vLUserId, vEventId);
                            if (ocGTab == null)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }
                            // For rows with CompCount 0, 2 and 1, finCount is 1 + 3 + 2 = 6. With
                            // AllowedCount 6, the test finCount < vCountCan fails and the add is
                            // refused; with AllowedCount 7 it passes.
                            int finCount = 0;
                            foreach (DataRow nrow in ocGTab.Rows)
                            {
                                int vcompCount = Convert.ToInt32(nrow["CompCount"]);
                                if (vcompCount == 0)
                                {
                                    finCount = finCount + 1;
                                }
                                else
                                {
                                    finCount = finCount + vcompCount + 1;
                                }
                            }
                            if (finCount < vCountCan)
                            {
                                vCRFlag = true;
                            }
                            else
                            {
                                vCRFlag = false;
                            }
                        }
                    }
                }


                if (vCRFlag)
                {
                    // A non-zero vParentId means the new guest is a companion of that parent, so
                    // the parent's companion quota is checked before anything is stored.
                    if(vParentId!=0)
                    {
                        // A quota of 0 means the parent may bring no companions. A 0 that comes
                        // from a failure is told apart by ErrorFlag and thrown instead of being
                        // answered.
                        int vcCompCount = ocGuest.GetGuestCompCount(vParentId, vEventId);
                        if (vcCompCount == 0)
                        {
                            if (ocGuest.ErrorFlag)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }
                            Dictionary<string, string> dictJson = new Dictionary<string, string>();
                            dictJson.Add("success", "0");
                            dictJson.Add("data", "you can not add Compainon with this Guest");
                            return giveJson(dictJson);
                            
                        }
                        else
                        {
                            // The count from GetParentCompCount is compared against the quota.
                            // With a quota of 2 and 2 already counted, 2 >= 2 refuses the add;
                            // with 1 already counted, the add goes through.
                            int vcAddCompCount = ocGuest.GetParentCompCount(vParentId, vEventId);
                            if (vcAddCompCount == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }
                            }
                            
                            if(vcAddCompCount >= vcCompCount)
                            {
                                Dictionary<string, string> dictJson = new Dictionary<string, string>();
                                dictJson.Add("success", "0");
                                dictJson.Add("data", "you can not add Compainon with this Guest");
                                return giveJson(dictJson);
                            }
                        }
                    }
                    
                    // The creation time is the current local time without any sub-second part, and
                    // it is passed to StoreUserDetails when a new user is created.
                    DateTime Credate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                    // The password from CreateRandomPassword(6) reaches the user store only as its
                    // CreateHash result, through StoreUserMaster and GetUserId. The password and
                    // the OTP are generated on every call, including paths that reuse an existing
                    // user.
                    string vPassword = ocGuestWeb.CreateRandomPassword(6);
                    string vFiPass = ocGuestWeb.CreateHash(vPassword);
                    string vOTP = ocGuestWeb.CreateRandomOTP(6);

                    // StoreUserFlg becomes true only when guest type 2 or 3 finds an existing user
                    // by contact number for this event. In that case the whole creation and
                    // linking block below is skipped.
                    bool StoreUserFlg = false;

                    // For guest types 2 and 3, a user already matched by contact number within
                    // this event is reused and only has its guest type updated; other guest types
                    // never take this shortcut.
                    if (vGuestTypeId == 2 || vGuestTypeId == 3)
                    {
                        DataTable btUserTable = ocGuest.CheckMobile(vContactNo, vEventId);
                        if (btUserTable == null)
                        {
                            throw (new Exception(ocGuest.ErrorLog));
                        }

                        if (btUserTable.Rows.Count > 0)
                        {
                            StoreUserFlg = true;
                            // With several matches, the last row's UserId is the one that is
                            // updated and returned.
                            foreach (DataRow nrow in btUserTable.Rows)
                            {
                                cUserId = Convert.ToInt32(nrow["UserId"]);
                            }
                            // Only the user id, event and guest type are passed here, so on this
                            // path the name, email, group and companion count given to the method
                            // are not stored.
                            bool ocVisFlg = ocGuest.UpdateUserGuestType(cUserId, vEventId, vGuestTypeId);
                            if (ocVisFlg == false)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }
                        }
                    }

                    if (StoreUserFlg == false)
                    {
                        // blmobile ends up true when no existing user matches, which selects
                        // creating a new user; otherwise the matched user is linked.
                        bool blmobile = false;
                        DataTable oclsmobile=new DataTable();
                        // With no contact number, matching is by email. If the email is empty too,
                        // oclsmobile stays the empty table created above, its row count is 0, and
                        // a new user is created.
                        if (vContactNo == "")
                        {
                            if (vEmail != string.Empty)
                            {
                                oclsmobile = ocGuest.CheckEmailexits(vEmail);
                                if (oclsmobile == null)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }
                            }
                            if (oclsmobile.Rows.Count == 0)
                            {
                                blmobile = true;
                            }
                        }
                        else
                        {
                            // With a contact number, matching uses the number plus the dialing
                            // code; no event id is passed, so a user matched here may come from
                            // any event.
                            oclsmobile = ocGuest.CheckMobileNumberWithDCode(vContactNo, vDialingCode);
                            if (oclsmobile == null)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }
                            if (oclsmobile.Rows.Count == 0)
                            {
                                blmobile = true;
                            }
                        }

                        if (blmobile)
                        {
                            // The new user is created from the contact number, email and hashed
                            // password. GetUserId is then called with the same five values to read
                            // back its id, and a 0 id with ErrorFlag set counts as a failure.
                            bool ocuMFlg = ocGuest.StoreUserMaster(vContactNo, 2, vEmail, vFiPass, 1);
                            if (ocuMFlg == false)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }
                            cUserId = ocGuest.GetUserId(vContactNo, 2, vEmail, vFiPass, 1);
                            if (cUserId == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }
                            }

                            // An OTP already stored for this user is kept and read into vOTP,
                            // taking the last row if there are several. Only when none exists is
                            // the freshly generated OTP stored.
                            DataTable btUOTP = ocGuest.GetUIdOTP(cUserId);
                            if (btUOTP == null)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }
                            if (btUOTP.Rows.Count == 0)
                            {
                                bool btStoreUserOTP = ocGuest.StoreUserOTP(cUserId, vOTP);
                                if (btStoreUserOTP == false)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }
                            }
                            else
                            {
                                foreach (DataRow btROTP in btUOTP.Rows)
                                {
                                    vOTP = Convert.ToString(btROTP["OTP"]);
                                }
                            }

                            // The stores that follow run in a fixed order: role, user details,
                            // user-event link with guest type and group, event guest record, then
                            // companion count. A failure in any of them throws and leaves the
                            // earlier stores in place.
                            bool ocRFlg = ocGuest.StoreUserRole(cUserId, vRole, vEventId);
                            if (ocRFlg == false)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }

                            // StoreUserDetails also records the parent id, the adding user
                            // vLUserId, the creation time and the adult status. The fixed Ddob
                            // value and the empty string and zero arguments are passed as they
                            // stand.
                            DateTime Ddob = new DateTime(1900, 1, 1);
                            bool ocuDFlg = ocGuest.StoreUserDetails(cUserId, vFirstName, vLastName, "", 0, Ddob, 0, vParentId, vLUserId, Credate, vAdultStatus, vDialingCode);
                            if (ocuDFlg == false)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }

                            bool ocUEFlg = ocGuest.StoreUserEvent(cUserId, vEventId, 0, vGuestTypeId, vGroupId);
                            if (ocUEFlg == false)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }

                            bool bteFlg = ocGuest.StoreEventGuest(cUserId, vEventId, vFirstName, vLastName, "", 0, vAdultStatus, vLUserId, vDialingCode, 0);
                            if (bteFlg == false)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }

                            // vCompCount is stored for this user and event as given, including 0.
                            bool ocCCFlg = ocGuest.StoreGuestCompCount(cUserId, vCompCount, vEventId);
                            if (ocCCFlg == false)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }

                            // Only companions inherit occasions here. The parent's occasion ids
                            // are gathered into OccasionId, so a guest without a parent gets no
                            // attendance rows from this block.
                            if (vParentId != 0)
                            {
                                DataTable ocUOTable = ocGuest.GetUserAllOcc(vParentId, vEventId);
                                if (ocUOTable == null)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }
                                foreach (DataRow nrow in ocUOTable.Rows)
                                {
                                    int OccId = Convert.ToInt32(nrow["OccId"]);
                                    if (OccasionId == "")
                                    {
                                        OccasionId = Convert.ToString(OccId);
                                    }
                                    else
                                    {
                                        OccasionId = OccasionId + "_" + Convert.ToString(OccId);
                                    }
                                }
                            }
                            if (OccasionId != "")
                            {
                                // Each occasion id gets one attendance row. Guest types 2 and 3,
                                // and guests whose parent returns rows from CheckParentHost, get a
                                // StoreGuestEventDefAtten row; for all others, the parent's own
                                // status for that occasion decides which row is written.
                                string[] Strarray = OccasionId.Split('_');
                                for (int i = 0; i <= Strarray.Length - 1; i++)
                                {
                                    // OccasionId only ever holds numeric ids joined by "_", so
                                    // each piece converts back to the id it came from.
                                    int vOccid = Convert.ToInt32(Strarray[i]);
                                    if (vGuestTypeId == 2 || vGuestTypeId == 3)
                                    {
                                        bool btAttenFlg = ocGuest.StoreGuestEventDefAtten(vOccid, cUserId, 0);
                                        if (btAttenFlg == false)
                                        {
                                            throw (new Exception(ocGuest.ErrorLog));
                                        }
                                    }
                                    else
                                    {
                                        DataTable occTable = ocGuest.CheckParentHost(vParentId, vEventId);
                                        if (occTable == null)
                                        {
                                            throw (new Exception(ocGuest.ErrorLog));
                                        }
                                        if (occTable.Rows.Count > 0)
                                        {
                                            bool btAttenFlg = ocGuest.StoreGuestEventDefAtten(vOccid, cUserId, 0);
                                            if (btAttenFlg == false)
                                            {
                                                throw (new Exception(ocGuest.ErrorLog));
                                            }
                                        }
                                        else
                                        {
                                            if (vParentId != 0)
                                            {
                                                // The parent's status for this occasion selects the
                                                // row: 0 stores a StoreGuestEventTable row, 1 a
                                                // StoreGuestEventDefAtten row, and any other value a
                                                // StoreGuestEventDefNotAtten row. A 0 that comes
                                                // with ErrorFlag set is thrown before the choice is
                                                // made.
                                                int ccOccStatus = ocGuest.GetGuestOccStatus(vOccid, vParentId);
                                                if (ccOccStatus == 0)
                                                {
                                                    if (ocGuest.ErrorFlag)
                                                    {
                                                        throw (new Exception(ocGuest.ErrorLog));
                                                    }
                                                }
                                                if (ccOccStatus == 0)
                                                {
                                                    bool btOccFlg = ocGuest.StoreGuestEventTable(vOccid, cUserId, 0, 0);
                                                    if (btOccFlg == false)
                                                    {
                                                        throw (new Exception(ocGuest.ErrorLog));
                                                    }
                                                }
                                                else if (ccOccStatus == 1)
                                                {
                                                    bool btAttenFlg = ocGuest.StoreGuestEventDefAtten(vOccid, cUserId, 0);
                                                    if (btAttenFlg == false)
                                                    {
                                                        throw (new Exception(ocGuest.ErrorLog));
                                                    }
                                                }
                                                else
                                                {
                                                    bool btNonFlg = ocGuest.StoreGuestEventDefNotAtten(vOccid, cUserId, 0);
                                                    if (btNonFlg == false)
                                                    {
                                                        throw (new Exception(ocGuest.ErrorLog));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                bool btOccFlg = ocGuest.StoreGuestEventTable(vOccid, cUserId, 0, 0);
                                                if (btOccFlg == false)
                                                {
                                                    throw (new Exception(ocGuest.ErrorLog));
                                                }
                                            }
                                        }
                                    }
                                }

                            }

                            // In this branch the companion link to the parent is written after the
                            // attendance rows; the existing-user branch writes it before them.
                            if (vParentId != 0)
                            {
                                bool ocuCFlg = ocGuest.StoreUserCompanion(cUserId, vEventId, vParentId);
                                if (ocuCFlg == false)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }
                            }

                        }
                        else
                        {
                            // The existing user was matched either by email or by number and
                            // dialing code, and the last matching row's UserId is the one used.
                            foreach (DataRow nrow in oclsmobile.Rows)
                            {
                                cUserId = Convert.ToInt32(nrow["UserId"]);
                            }

                            // A role for this event is added only if the user has none yet, so a
                            // role the user already holds is left unchanged by vRole.
                            DataTable ocUEr = ocGuest.CheckUserEventRole(vEventId, cUserId);
                            if (ocUEr == null)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }
                            if (ocUEr.Rows.Count == 0)
                            {
                                bool ocRFlg = ocGuest.StoreUserRole(cUserId, vRole, vEventId);
                                if (ocRFlg == false)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }
                            }


                            // The user-event link decides the outcome. If the user is already tied
                            // to the event, nothing more is stored and "Guest Already Exist" is
                            // returned, although a role added just above stays stored.
                            DataTable ocCU = ocGuest.CheckUserEvent(cUserId, vEventId);
                            if (ocCU == null)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }
                            if (ocCU.Rows.Count == 0)
                            {
                                // These are the same stores as for a new user, except the user
                                // master, OTP and user details stores.
                                bool ocUEFlg = ocGuest.StoreUserEvent(cUserId, vEventId, 0, vGuestTypeId, vGroupId);
                                if (ocUEFlg == false)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }

                                bool bteFlg = ocGuest.StoreEventGuest(cUserId, vEventId, vFirstName, vLastName, "", 0, vAdultStatus, vLUserId, vDialingCode, 0);
                                if (bteFlg == false)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }

                                bool ocCCFlg = ocGuest.StoreGuestCompCount(cUserId, vCompCount, vEventId);
                                if (ocCCFlg == false)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }
                                if (vParentId != 0)
                                {
                                    DataTable ccOccTable = ocGuest.GetUserAllOcc(vParentId, vEventId);
                                    if (ccOccTable == null)
                                    {
                                        throw (new Exception(ocGuest.ErrorLog));
                                    }

                                    // OccasionId is still empty on this branch, because only the
                                    // new-user branch fills it, so the parent's occasion ids are
                                    // collected here the same way.
                                    if (OccasionId == "")
                                    {
                                        foreach (DataRow ccROcc in ccOccTable.Rows)
                                        {
                                            int OccId = Convert.ToInt32(ccROcc["OccId"]);
                                            if (OccasionId == "")
                                            {
                                                OccasionId = Convert.ToString(OccId);
                                            }
                                            else
                                            {
                                                OccasionId = OccasionId + "_" + Convert.ToString(OccId);
                                            }
                                        }
                                    }
                                }

                                if (vParentId != 0)
                                {
                                    bool ocuCFlg = ocGuest.StoreUserCompanion(cUserId, vEventId, vParentId);
                                    if (ocuCFlg == false)
                                    {
                                        throw (new Exception(ocGuest.ErrorLog));
                                    }
                                }

                                if (OccasionId != "")
                                {
                                    // The per-occasion rules match the new-user branch. Type 2 or
                                    // 3, or a parent that returns rows from CheckParentHost, gives
                                    // a default-attending row; otherwise the parent's status 0, 1
                                    // or any other value selects the table, attending or
                                    // not-attending store.
                                    string[] Strarray = OccasionId.Split('_');
                                    for (int i = 0; i <= Strarray.Length - 1; i++)
                                    {
                                        int vOccid = Convert.ToInt32(Strarray[i]);
                                        if (vGuestTypeId == 2 || vGuestTypeId == 3)
                                        {
                                            bool btAttenFlg = ocGuest.StoreGuestEventDefAtten(vOccid, cUserId, 0);
                                            if (btAttenFlg == false)
                                            {
                                                throw (new Exception(ocGuest.ErrorLog));
                                            }
                                        }
                                        else
                                        {
                                            DataTable occTable = ocGuest.CheckParentHost(vParentId, vEventId);
                                            if (occTable == null)
                                            {
                                                throw (new Exception(ocGuest.ErrorLog));
                                            }
                                            if (occTable.Rows.Count > 0)
                                            {
                                                bool btAttenFlg = ocGuest.StoreGuestEventDefAtten(vOccid, cUserId, 0);
                                                if (btAttenFlg == false)
                                                {
                                                    throw (new Exception(ocGuest.ErrorLog));
                                                }
                                            }
                                            else
                                            {
                                                if (vParentId != 0)
                                                {
                                                    int ccOccStatus = ocGuest.GetGuestOccStatus(vOccid, vParentId);
                                                    if (ccOccStatus == 0)
                                                    {
                                                        if (ocGuest.ErrorFlag)
                                                        {
                                                            throw (new Exception(ocGuest.ErrorLog));
                                                        }
                                                    }
                                                    if (ccOccStatus == 0)
                                                    {
                                                        bool btOccFlg = ocGuest.StoreGuestEventTable(vOccid, cUserId, 0, 0);
                                                        if (btOccFlg == false)
                                                        {
                                                            throw (new Exception(ocGuest.ErrorLog));
                                                        }
                                                    }
                                                    else if (ccOccStatus == 1)
                                                    {
                                                        bool btAttenFlg = ocGuest.StoreGuestEventDefAtten(vOccid, cUserId, 0);
                                                        if (btAttenFlg == false)
                                                        {
                                                            throw (new Exception(ocGuest.ErrorLog));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        bool btNonFlg = ocGuest.StoreGuestEventDefNotAtten(vOccid, cUserId, 0);
                                                        if (btNonFlg == false)
                                                        {
                                                            throw (new Exception(ocGuest.ErrorLog));
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    bool btOccFlg = ocGuest.StoreGuestEventTable(vOccid, cUserId, 0, 0);
                                                    if (btOccFlg == false)
                                                    {
                                                        throw (new Exception(ocGuest.ErrorLog));
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }

                            }
                            else
                            {
                                // Reached when the matched user is already linked to this event.
                                Dictionary<string, string> dictJson = new Dictionary<string, string>();
                                dictJson.Add("success", "0");
                                dictJson.Add("data", "Guest Already Exist");
                                return giveJson(dictJson);
                            }
                        }
                    }


                    // This runs both for the reused type 2 or 3 user and for any newly created or
                    // newly linked user. It stores one StoreUserNotification row with value 1 for
                    // each NotiId in the master list; an empty master list stores nothing and the
                    // call still succeeds.
                    DataTable btNotification = ocGuest.GetNotificationMaster();
                    if (btNotification == null)
                    {
                        throw (new Exception(ocGuest.ErrorLog));
                    }
                    foreach (DataRow btRow in btNotification.Rows)
                    {
                        int vNotiId = Convert.ToInt32(btRow["NotiId"]);
                        bool btTableN = ocGuest.StoreUserNotification(cUserId, vNotiId, 1);
                        if (btTableN == false)
                        {
                            throw (new Exception(ocGuest.ErrorLog));
                        }
                    }
                }
                else
                {
                    // vCRFlag is false here: the caller lacks role 1 and has no group access, an
                    // AllowedCount of 0, or a head quota already used up.
                    Dictionary<string, string> dictJson = new Dictionary<string, string>();
                    dictJson.Add("success", "0");
                    dictJson.Add("data", "you can not add Guest with this Group");
                    return giveJson(dictJson);
                }

               
                // Success reply: "data" carries cUserId as text.
                Dictionary<string, string> dictJson1 = new Dictionary<string, string>();
                dictJson1.Add("success", "1");
                dictJson1.Add("data", Convert.ToString(cUserId));
                return giveJson(dictJson1);


            }
            catch (Exception e)
            {
                // The exception text is prefixed with the method name and stored in cErrorLog with
                // cErrorFlag set. It is then passed with the event id to objErr.GetErrorMessage
                // and returned as the "data" of a failure reply, so the caller sees the message
                // from ocGuest.ErrorLog or from a failed conversion.
                cErrorFlag = true;
                cErrorLog = "StoreGuestDetails :" + e.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                Dictionary<string, string> dictJson = new Dictionary<string, string>();
                dictJson.Add("success", "0");
                dictJson.Add("data", cErrorLog);
                return giveJson(dictJson);
            }
        }
    }
}
