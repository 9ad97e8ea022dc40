/*
 * Registers a guest or companion for an event and reads guest data back, handing every database
 * step to the GuestDBHelper (ocGDB) and GuestDBWeb (ocDB) helpers. It also copies uploaded images
 * from a per-session temp folder into a per-event, per-user upload folder. StoreGuestData is the
 * main path: it checks the parent's companion quota, finds or creates the user account, links the
 * user to the event with role, details, occasions and attendance, and then subscribes the user to
 * every notification in the master list. Helpers report failure by returning null, false or 0 and
 * setting their own ErrorFlag and ErrorLog. Each public method turns that into an exception,
 * catches it, and reports through this class's ErrorFlag and ErrorLog, so callers must check
 * ErrorFlag after a 0, false or null result.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Guest
{
    public class GuestWeb
    {

        #region local variable

        /// <summary>
        /// True when the last public operation failed. StoreGuestData leaves it false, with a
        /// message in cErrorLog, when it rejects a companion over quota. A 0 result with this flag
        /// false is therefore a business rejection, not an error.
        /// </summary>
        bool cErrorFlag;
        /// <summary>
        /// Message for the last failure or rejection. Messages from caught exceptions are prefixed
        /// with the method name, e.g. "StoreGuestData :" followed by the failing helper's own
        /// ErrorLog text.
        /// </summary>
        string cErrorLog;
        /// <summary>
        /// Helper for user, role, OTP, occasion, attendance, companion and notification records.
        /// Its ErrorFlag is read after a 0 result to tell "nothing found" from a failed query.
        /// </summary>
        GuestDBHelper ocGDB;
        /// <summary>
        /// Helper for the event-guest record, the guest image record and both read methods. Its
        /// ErrorLog becomes the exception message when one of its calls returns false or null.
        /// </summary>
        GuestDBWeb ocDB;
        /// <summary>
        /// Resolves the "UserUploads" and "Temp" folder roots used when moving guest images.
        /// </summary>
        Common.clsComman ocComm = new Common.clsComman();

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Resets the shared error state. Every public operation except the three generators calls
        /// this first, so a flag left by an earlier call does not colour the next result.
        /// </summary>
        public void ClearErrors()
        {

            cErrorFlag = false;
            cErrorLog = String.Empty;

        }

        public Boolean ErrorFlag
        {
            get
            {
                return cErrorFlag;
            }
            set
            {
                cErrorFlag = value;
            }
        }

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

        /// <summary>
        /// Each GuestWeb builds its own helper instances. Their ErrorFlag and ErrorLog are read
        /// right after each call that signals failure.
        /// </summary>
        public GuestWeb()
        {
            ocGDB = new GuestDBHelper();
            ocDB = new GuestDBWeb();
        }


        #endregion

        /// <summary>
        /// Returns the new, reused or matched user id, or 0 on failure or rejection. vOccIds is an
        /// underscore-separated list of occasion ids such as "3_8". vParentId 0 means a primary
        /// guest; any other value adds the guest as that parent's companion. Guest types 2 and 3
        /// are first matched by mobile or email within the event, and they default-attend every
        /// occasion in their list.
        /// </summary>
        public int StoreGuestData(string vFirstName, string vLastName, string vAddress, string vContactNo,
            string vEmail, int vGender, int vMenu, int vGroup, int vRole, int vCreatedBy, int vEventId, int vGuestTypeId,
            int vParentId, DateTime vDOB, string vOccIds, int vCompCount, int vAdultStatus, string vDialingCode, string userDetails, string sessionid, string filename)
        {

            try
            {

                ClearErrors();

                int aUserId = 0;
                // Current local time with milliseconds dropped, e.g. 14:05:09.734 becomes
                // 14:05:09. It is passed to StoreUserDetails as the creation time.
                DateTime aDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

                string aPWD = string.Empty;
                string aHash = string.Empty;
                string aOTP = string.Empty;
                bool ExistUser = false;

                // A companion is accepted only while its parent still has unused companion slots
                // for this event.
                if (vParentId != 0)
                {
                    // The parent's companion allowance for the event. A 0 is either a failed
                    // lookup, when the helper flag is set, or a parent allowed no companions.
                    int aTotaAdultCount = ocGDB.GetGuestCompCount(vParentId, vEventId);
                    if (aTotaAdultCount == 0)
                    {

                        if (ocGDB.ErrorFlag)
                        {
                            throw (new Exception(ocGDB.ErrorLog));
                        }
                        else
                        {
                            // Rejection rather than error: the flag stays false, the message
                            // explains why, and nothing has been written yet.
                            cErrorFlag = false;
                            cErrorLog = "you can not add Compainon with this Guest";
                            return 0;
                        }
                    }

                    // Companions already linked to the parent for this event. A 0 without a helper
                    // error simply means none yet.
                    int aParentCount = ocGDB.GetParentCompCount(vParentId, vEventId);
                    if (aParentCount == 0)
                    {
                        if (ocGDB.ErrorFlag)
                        {
                            throw (new Exception(ocGDB.ErrorLog));
                        }
                    }

                    // Example: an allowance of 2 with 2 companions already linked rejects a third,
                    // while 1 linked lets it proceed.
                    if (aParentCount >= aTotaAdultCount)
                    {
                        cErrorFlag = false;
                        cErrorLog = "you can not add Compainon with this Guest";
                        return 0;
                    }

                }

                // A 6-character password and a 6-digit OTP are generated for every call, even when
                // an existing account is reused. Only the encrypted form of the password reaches
                // the database.
                aPWD = CreateRandomPassword(6);
                aHash = CreateHash(aPWD);
                aOTP = CreateRandomOTP(6);

                // For types 2 and 3, a match on mobile or email within this event updates only the
                // guest type. The whole creation and linking block below is then skipped, and
                // control goes straight to notifications.
                if (vGuestTypeId == 2 || vGuestTypeId == 3)
                {
                    DataTable aDtDetail = ocGDB.CheckMobileEmail(vContactNo, vEmail, vEventId);
                    if (aDtDetail == null)
                    {
                        throw (new Exception(ocGDB.ErrorLog));
                    }
                    else if (aDtDetail.Rows.Count > 0)
                    {
                        ExistUser = true;

                        foreach (DataRow dr in aDtDetail.Rows)
                        {
                            // When several rows match, the UserId of the last row is the one kept.
                            aUserId = Convert.ToInt32(dr["UserId"]);
                        }

                        Boolean aiResult2 = ocGDB.UpdateUserGuestType(aUserId, vEventId, vGuestTypeId);
                        if (!aiResult2)
                        {
                            throw (new Exception(ocGDB.ErrorLog));
                        }
                    }
                    else
                        ExistUser = false;
                }

                    // Reached by all other guest types, and by types 2 and 3 when nothing matched.
                    // The account is looked up globally, by email when no contact number is given
                    // and otherwise by mobile plus dialing code.
                    if (!ExistUser)
                    {
                        bool NewUser = false;
                        // Starts as an empty table. When both contact number and email are empty,
                        // Rows.Count is 0 and the guest is treated as a new user.
                        DataTable adt = new DataTable();
                        if (vContactNo == "")
                        {
                            if (vEmail != string.Empty)
                            {
                                adt = ocGDB.CheckEmailexits(vEmail);
                                if (adt == null)
                                {
                                    throw (new Exception(ocGDB.ErrorLog));
                                }
                            }
                            if (adt.Rows.Count == 0)
                            {
                                NewUser = true;
                            }
                        }
                        else
                        {
                            // When a contact number is given, only mobile plus dialing code is
                            // checked; the email is not consulted.
                            adt = ocGDB.CheckMobileNumberWithDCode(vContactNo, vDialingCode);
                            if (adt == null)
                            {
                                throw (new Exception(ocGDB.ErrorLog));
                            }
                            else if (adt.Rows.Count == 0)
                            {
                                NewUser = true;

                            }
                        }
                        if (NewUser)
                        {
                            // Creates the account row with the encrypted password. The literals 2
                            // and 1 are repeated in GetUserId so that the read-back matches the
                            // row just inserted.
                            Boolean aiResult = ocGDB.StoreUserMaster(vContactNo, 2, vEmail, aHash, 1);
                            if (!aiResult)
                            {
                                throw (new Exception(ocGDB.ErrorLog));
                            }
                            // Reads back the id of the row just inserted. A 0 aborts only when the
                            // helper reports an error.
                            aUserId = ocGDB.GetUserId(vContactNo, 2, vEmail, aHash, 1);
                            if (aUserId == 0)
                            {
                                if (ocGDB.ErrorFlag)
                                {
                                    throw (new Exception(ocGDB.ErrorLog));
                                }
                            }

                            //Check Record Exist for OTP or not  
                            DataTable aTbl = ocGDB.GetUIdOTP(aUserId);
                            // A missing table means the OTP query failed.
                            if (aTbl == null)
                            {
                                throw (new Exception(ocGDB.ErrorLog));
                            }
                            //Is table is blank then only save record
                            else if (aTbl.Rows.Count == 0)
                            {
                                Boolean aiResultOTP = ocGDB.StoreUserOTP(aUserId, aOTP);
                                if (!aiResultOTP)
                                {
                                    throw (new Exception(ocGDB.ErrorLog));
                                }
                            }
                            else
                            {
                                //if Exist then get Record
                                foreach (DataRow dr in aTbl.Rows)
                                {
                                    // An OTP already stored for this user replaces the freshly
                                    // generated one. With several rows, the last one wins.
                                    aOTP = Convert.ToString(dr["OTP"]);

                                }
                            }


                            // Role, details, user-event and event-guest rows are written in this
                            // order. Any failure jumps to the catch, and rows already written are
                            // not undone by this method.
                            Boolean aiResult1 = ocGDB.StoreUserRole(aUserId, vRole, vEventId);
                            if (!aiResult1)
                            {
                                throw (new Exception(ocGDB.ErrorLog));
                            }

                            // vParentId is recorded in the user details, and StoreUserCompanion
                            // links the companion again at the end. The literal 0 is passed
                            // through unchanged, and aDate is the creation time truncated above.
                            Boolean aiResult3 = ocGDB.StoreUserDetails(aUserId, vFirstName, vLastName, vAddress, vGender, vDOB, 0, vParentId, vCreatedBy, aDate, vAdultStatus, vDialingCode);
                            if (!aiResult3)
                            {
                                throw (new Exception(ocGDB.ErrorLog));
                            }

                            Boolean aiResult4 = ocGDB.StoreUserEvent(aUserId, vEventId, 0, vGuestTypeId, vGroup);
                            if (!aiResult4)
                            {
                                throw (new Exception(ocGDB.ErrorLog));
                            }

                            // Event-scoped guest record written through the other helper, carrying
                            // userDetails. Its own ErrorLog is used on failure.
                            Boolean aiResult5 = ocDB.StoreEventGuest(aUserId, vEventId,
                                vFirstName, vLastName, vAddress, vGender, vAdultStatus, vCreatedBy, vDialingCode, userDetails);
                            if (!aiResult5)
                            {
                                throw (new Exception(ocDB.ErrorLog));
                            }


                            // An empty filename means there is no upload. The file moves from
                            // Temp/{sessionid}/{filename} to
                            // UserUploads/{eventId}/{userId}/{filename}; for event 12 and user 345
                            // the target folder is .../UserUploads/12/345.
                            if (filename != "")
                            {
                                string aRoot = string.Empty;
                                string aTempRoot = string.Empty;
                                aRoot = ocComm.GetFilePath("UserUploads");
                                aTempRoot = ocComm.GetFilePath("Temp");
                                aTempRoot = aTempRoot + "/" + sessionid;

                                string OriPath = aRoot + "/" + Convert.ToString(vEventId) + "/" + Convert.ToString(aUserId);

                                if (!Directory.Exists(OriPath))
                                {
                                    Directory.CreateDirectory(OriPath);
                                }

                                string OriFile = OriPath + "/" + filename;
                                string TempFile = aTempRoot + "/" + filename;
                                // The copy happens only when the target does not exist yet, so a
                                // same-named file already there is kept. The image record is
                                // stored either way. File.Copy throws if the temp file is missing,
                                // and the catch turns that into a failure.
                                if (!File.Exists(OriFile))
                                {
                                    File.Copy(TempFile, OriFile, true);
                                }
                                bool aiResult6 = ocDB.StoreGuestImg(aUserId, filename);
                                if (!aiResult6)
                                {
                                    throw (new Exception(ocDB.ErrorLog));
                                }
                            }

                            // Stores vCompCount for this guest and event. It is stored after the
                            // account exists because it is keyed by the new user id.
                            Boolean aiResult7 = ocGDB.StoreGuestCompCount(aUserId, vCompCount, vEventId);
                            if (!aiResult7)
                            {
                                throw (new Exception(ocGDB.ErrorLog));
                            }

                            if (vGuestTypeId == 2 || vGuestTypeId == 3) // Wedding for defautl attend occasion
                            {

                                // For types 2 and 3, the event's wedding occasion is added to the
                                // occasion list so the guest default-attends it.
                                DataTable aDt1 = ocGDB.GetWeddingInfo(vEventId);
                                if (aDt1 == null)
                                {
                                    throw (new Exception(ocGDB.ErrorLog));
                                }
                                else
                                {
                                    string aOName = string.Empty;
                                    DateTime aODate = new DateTime(1900, 1, 1);

                                    // Uses the last row's name and date. With no rows, the name
                                    // stays empty and the date stays 1900-01-01.
                                    foreach (DataRow dr in aDt1.Rows)
                                    {
                                        aOName = Convert.ToString(dr["OccName"]);
                                        aODate = Convert.ToDateTime(dr["WeddingDate"]);
                                    }
                                    // Looks the occasion up by name, calendar date (time dropped)
                                    // and event.
                                    int aOccId = ocGDB.GetOccIdByNameDate(aOName, aODate.Date, vEventId);
                                    if (aOccId == 0)
                                    {
                                        if (ocGDB.ErrorFlag)
                                        {
                                            throw (new Exception(ocGDB.ErrorLog));
                                        }
                                    }

                                    // Appended with an underscore, e.g. "5_7" plus 9 gives
                                    // "5_7_9". An empty list becomes just "9".
                                    if (vOccIds == "")
                                    {
                                        vOccIds = Convert.ToString(aOccId);
                                    }
                                    else
                                    {
                                        vOccIds = vOccIds + "_" + Convert.ToString(aOccId);
                                    }

                                }

                            }

                            // A companion who picked no occasions inherits all of the parent's
                            // occasions for the event. A non-empty vOccIds, including one just
                            // extended with the wedding occasion, is left as it is.
                            if (vParentId != 0)
                            {

                                DataTable aDt2 = ocGDB.GetUserAllOcc(vParentId, vEventId);
                                if (aDt2 == null)
                                {
                                    throw (new Exception(ocGDB.ErrorLog));
                                }


                                if (vOccIds == "")
                                {
                                    // Example: parent rows with OccId 4 and 6 produce "4_6".
                                    foreach (DataRow dr in aDt2.Rows)
                                    {
                                        int aOccId = Convert.ToInt32(dr["OccId"]);

                                        if (vOccIds == "")
                                        {
                                            vOccIds = Convert.ToString(aOccId);
                                        }
                                        else
                                        {
                                            vOccIds = vOccIds + "_" + Convert.ToString(aOccId);
                                        }
                                    }
                                }

                            }

                            // Store attendance for each occasion of the guest
                            if (vOccIds != "")
                            {
                                // Each segment must parse as an int. An empty segment, as in
                                // "4__6", makes Convert.ToInt32 throw and fails the whole call.
                                string[] aOccList = vOccIds.Split('_');
                                foreach (string aOcc in aOccList)
                                {
                                    int aOccId = Convert.ToInt32(aOcc);

                                    // Attendance per occasion works as follows. Types 2 and 3
                                    // always default-attend. Otherwise, a parent found by
                                    // CheckParentHost makes the companion default-attend. Failing
                                    // that, a companion copies the parent's status: 0 gives a
                                    // table entry, 1 attend, any other value not-attend. A guest
                                    // with no parent gets a table entry.
                                    if (vGuestTypeId == 2 || vGuestTypeId == 3)
                                    {
                                        Boolean aiResultAtten = ocGDB.StoreGuestEventDefAtten(aOccId, aUserId, 0);
                                        if (!aiResultAtten)
                                        {
                                            throw (new Exception(ocGDB.ErrorLog));
                                        }
                                    }
                                    else
                                    {
                                        // The host query runs once per occasion with the same
                                        // arguments. With vParentId 0 it is still queried before
                                        // falling to the table entry below.
                                        DataTable aDtHost = ocGDB.CheckParentHost(vParentId, vEventId);
                                        if (aDtHost == null)
                                        {
                                            throw (new Exception(ocGDB.ErrorLog));
                                        }
                                        else if (aDtHost.Rows.Count > 0)
                                        {
                                            Boolean aiResultHost = ocGDB.StoreGuestEventDefAtten(aOccId, aUserId, 0);
                                            if (!aiResultHost)
                                            {
                                                throw (new Exception(ocGDB.ErrorLog));
                                            }
                                        }
                                        else if (vParentId != 0)
                                        {
                                            // A 0 is either the parent's real status or a failed
                                            // lookup; only a helper error aborts.
                                            int aOccStatus = ocGDB.GetGuestOccStatus(aOccId, vParentId);
                                            if (aOccStatus == 0)
                                            {
                                                if (ocGDB.ErrorFlag)
                                                {
                                                    throw (new Exception(ocGDB.ErrorLog));
                                                }
                                            }

                                            Boolean aiResultStatus;
                                            // Example: status 1 stores default attendance, status
                                            // 2 stores default non-attendance, and status 0 stores
                                            // a plain table entry.
                                            if (aOccStatus == 0)
                                            {
                                                aiResultStatus = ocGDB.StoreGuestEventTable(aOccId, aUserId, 0, 0);
                                            }
                                            else if (aOccStatus == 1)
                                            {
                                                aiResultStatus = ocGDB.StoreGuestEventDefAtten(aOccId, aUserId, 0);
                                            }
                                            else
                                            {
                                                aiResultStatus = ocGDB.StoreGuestEventDefNotAtten(aOccId, aUserId, 0);
                                            }
                                            if (!aiResultStatus)
                                            {
                                                throw (new Exception(ocGDB.ErrorLog));
                                            }
                                        }
                                        else
                                        {
                                            Boolean aiResultTable = ocGDB.StoreGuestEventTable(aOccId, aUserId, 0, 0);
                                            if (!aiResultTable)
                                            {
                                                throw (new Exception(ocGDB.ErrorLog));
                                            }
                                        }
                                    }
                                }
                            }

                            // On the new-user path the companion link is written last, after
                            // attendance.
                            if (vParentId != 0)
                            {
                                Boolean aiResult8 = ocGDB.StoreUserCompanion(aUserId, vEventId, vParentId);
                                if (!aiResult8)
                                {
                                    throw (new Exception(ocGDB.ErrorLog));
                                }
                            }


                        }
                        else
                        {

                            // Existing account found by email or mobile. With several rows, the
                            // last UserId is used.
                            foreach (DataRow dr in adt.Rows)
                            {
                                aUserId = Convert.ToInt32(dr["UserId"]);

                            }

                            // Chk Group table for Exist user
                            DataTable adt2 = ocGDB.CheckUserEventRole(vEventId, aUserId);
                            // The role is stored only when this user has none for the event, so
                            // re-adding a known user writes no second role row.
                            if (adt2 == null)
                            {
                                throw (new Exception(ocGDB.ErrorLog));
                            }
                            else if (adt2.Rows.Count == 0)
                            {
                                // store in Group Table for Exist user
                                Boolean aiResult1 = ocGDB.StoreUserRole(aUserId, vRole, vEventId);
                                if (!aiResult1)
                                {
                                    throw (new Exception(ocGDB.ErrorLog));
                                }
                            }

                            // Chk UserEvent for Exist User

                            DataTable adt3 = ocGDB.CheckUserEvent(aUserId, vEventId);
                            // A user not yet in this event goes through the same linking steps as
                            // a new user. Account creation, OTP and StoreUserDetails are skipped,
                            // so name and address reach only the event-guest record. A user
                            // already in the event is rejected below.
                            if (adt3 == null)
                            {
                                throw (new Exception(ocGDB.ErrorLog));
                            }
                            else if (adt3.Rows.Count == 0)
                            {
                                // Store in UserEvent for Exist Guest
                                Boolean aiResult1 = ocGDB.StoreUserEvent(aUserId, vEventId, 0, vGuestTypeId, vGroup);
                                if (!aiResult1)
                                {
                                    throw (new Exception(ocGDB.ErrorLog));

                                }

                                Boolean aiResult3 = ocDB.StoreEventGuest(aUserId, vEventId,
                               vFirstName, vLastName, vAddress, vGender, vAdultStatus, vCreatedBy, vDialingCode, userDetails);
                                if (!aiResult3)
                                {
                                    throw (new Exception(ocDB.ErrorLog));

                                }

                                // Same image move as for a new user, keyed by the existing user
                                // id.
                                if (filename != "")
                                {
                                    string aRoot = string.Empty;
                                    string aTempRoot = string.Empty;
                                    aRoot = ocComm.GetFilePath("UserUploads");
                                    aTempRoot = ocComm.GetFilePath("Temp");
                                    aTempRoot = aTempRoot + "/" + sessionid;

                                    string OriPath = aRoot + "/" + Convert.ToString(vEventId) + "/" + Convert.ToString(aUserId);

                                    if (!Directory.Exists(OriPath))
                                    {
                                        Directory.CreateDirectory(OriPath);
                                    }

                                    string OriFile = OriPath + "/" + filename;
                                    string TempFile = aTempRoot + "/" + filename;
                                    if (!File.Exists(OriFile))
                                    {
                                        File.Copy(TempFile, OriFile, true);


                                    }
                                    bool aiResult6 = ocDB.StoreGuestImg(aUserId, filename);
                                    if (!aiResult6)
                                    {
                                        throw (new Exception(ocDB.ErrorLog));
                                    }
                                }

                                // Stores vCompCount for this guest and event, as on the new-user
                                // path.
                                Boolean aiResult5 = ocGDB.StoreGuestCompCount(aUserId, vCompCount, vEventId);
                                if (!aiResult5)
                                {
                                    throw (new Exception(ocGDB.ErrorLog));
                                }

                                if (vGuestTypeId == 2 || vGuestTypeId == 3) // Wedding for defautl attend occasion
                                {
                                    // Same wedding-occasion step as for a new user, for types 2
                                    // and 3.
                                    DataTable aDt1 = ocGDB.GetWeddingInfo(vEventId);
                                    if (aDt1 == null)
                                    {
                                        throw (new Exception(ocGDB.ErrorLog));
                                    }
                                    else
                                    {
                                        string aOName = string.Empty;
                                        DateTime aODate = new DateTime(1900, 1, 1);

                                        foreach (DataRow dr in aDt1.Rows)
                                        {
                                            aOName = Convert.ToString(dr["OccName"]);
                                            aODate = Convert.ToDateTime(dr["WeddingDate"]);
                                        }
                                        int aOccId = ocGDB.GetOccIdByNameDate(aOName, aODate.Date, vEventId);
                                        if (aOccId == 0)
                                        {
                                            if (ocGDB.ErrorFlag)
                                            {
                                                throw (new Exception(ocGDB.ErrorLog));
                                            }
                                        }

                                        if (vOccIds == "")
                                        {
                                            vOccIds = Convert.ToString(aOccId);
                                        }
                                        else
                                        {
                                            vOccIds = vOccIds + "_" + Convert.ToString(aOccId);
                                        }

                                    }

                                }

                                // Here the companion link is stored before attendance, the reverse
                                // of the new-user path. Parent occasions fill vOccIds only when it
                                // is still empty.
                                if (vParentId != 0)
                                {
                                    DataTable aDt2 = ocGDB.GetUserAllOcc(vParentId, vEventId);
                                    if (aDt2 == null)
                                    {
                                        throw (new Exception(ocGDB.ErrorLog));
                                    }
                                    else if (vOccIds == "")
                                    {
                                        foreach (DataRow dr in aDt2.Rows)
                                        {
                                            int aOccId = Convert.ToInt32(dr["OccId"]);

                                            if (vOccIds == "")
                                            {
                                                vOccIds = Convert.ToString(aOccId);
                                            }
                                            else
                                            {
                                                vOccIds = vOccIds + "_" + Convert.ToString(aOccId);
                                            }
                                        }
                                    }

                                    Boolean aiResult8 = ocGDB.StoreUserCompanion(aUserId, vEventId, vParentId);
                                    if (!aiResult8)
                                    {
                                        throw (new Exception(ocGDB.ErrorLog));
                                    }
                                }

                                // Store attendance for each occasion of the guest
                                if (vOccIds != "")
                                {
                                    string[] aOccList = vOccIds.Split('_');
                                    foreach (string aOcc in aOccList)
                                    {
                                        int aOccId = Convert.ToInt32(aOcc);

                                        // Same per-occasion attendance rules as on the new-user
                                        // path.
                                        if (vGuestTypeId == 2 || vGuestTypeId == 3)
                                        {
                                            Boolean aiResultAtten = ocGDB.StoreGuestEventDefAtten(aOccId, aUserId, 0);
                                            if (!aiResultAtten)
                                            {
                                                throw (new Exception(ocGDB.ErrorLog));
                                            }
                                        }
                                        else
                                        {
                                            DataTable aDtHost = ocGDB.CheckParentHost(vParentId, vEventId);
                                            if (aDtHost == null)
                                            {
                                                throw (new Exception(ocGDB.ErrorLog));
                                            }
                                            else if (aDtHost.Rows.Count > 0)
                                            {
                                                Boolean aiResultHost = ocGDB.StoreGuestEventDefAtten(aOccId, aUserId, 0);
                                                if (!aiResultHost)
                                                {
                                                    throw (new Exception(ocGDB.ErrorLog));
                                                }
                                            }
                                            else if (vParentId != 0)
                                            {
                                                int aOccStatus = ocGDB.GetGuestOccStatus(aOccId, vParentId);
                                                if (aOccStatus == 0)
                                                {
                                                    if (ocGDB.ErrorFlag)
                                                    {
                                                        throw (new Exception(ocGDB.ErrorLog));
                                                    }
                                                }

                                                Boolean aiResultStatus;
                                                if (aOccStatus == 0)
                                                {
                                                    aiResultStatus = ocGDB.StoreGuestEventTable(aOccId, aUserId, 0, 0);
                                                }
                                                else if (aOccStatus == 1)
                                                {
                                                    aiResultStatus = ocGDB.StoreGuestEventDefAtten(aOccId, aUserId, 0);
                                                }
                                                else
                                                {
                                                    aiResultStatus = ocGDB.StoreGuestEventDefNotAtten(aOccId, aUserId, 0);
                                                }
                                                if (!aiResultStatus)
                                                {
                                                    throw (new Exception(ocGDB.ErrorLog));
                                                }
                                            }
                                            else
                                            {
                                                Boolean aiResultTable = ocGDB.StoreGuestEventTable(aOccId, aUserId, 0, 0);
                                                if (!aiResultTable)
                                                {
                                                    throw (new Exception(ocGDB.ErrorLog));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Duplicate guest for this event. Unlike the companion-quota
                                // rejection, this sets the flag to true.
                                cErrorFlag = true;
                                cErrorLog = "Guest Already Exist";
                                return 0;
                            }
                        }

                    }


                //For Activity Notification..
                DataTable adt4 = ocGDB.GetNotificationMaster();

                // Reached by every successful path, including type 2 and 3 matches that skipped
                // linking. One StoreUserNotification row with value 1 is written per master entry.
                // An empty master list stores nothing.
                if (adt4 == null)
                {
                    throw (new Exception(ocGDB.ErrorLog));
                }
                else
                {
                    foreach (DataRow dr in adt4.Rows)
                    {
                        // Each master row must carry an integer NotiId.
                        int aNotification = Convert.ToInt32(dr["NotiId"]);

                        Boolean aiResult = ocGDB.StoreUserNotification(aUserId, aNotification, 1);
                        if (!aiResult)
                        {
                            throw (new Exception(ocGDB.ErrorLog));
                        }

                    }
                }

                // The id of the created, reused or matched user.
                return aUserId;
            }
            catch (Exception ex)
            {
                // Every exception ends here, whether from a helper failure, a bad conversion or
                // file IO. The method returns 0 with the flag true, and rows written before the
                // failure are not undone by this method.
                cErrorFlag = true;
                cErrorLog = "StoreGuestData :" + ex.Message;
                return 0;
            }


        }


        /// <summary>
        /// Builds a password of passwordLength characters from a 48-character set. Each character
        /// uses 4 fresh random bytes read as a uint and reduced modulo 48, e.g. 100 % 48 = 4
        /// selects '6'. A length of 0 returns an empty string, and a negative length throws when
        /// the array is created.
        /// </summary>
        public string CreateRandomPassword(int passwordLength)
        {
            string allowedChars = "*2346789!bcdfghjkmnpqrtvwxyzBCDFGHJKLMNPQRTVWXYZ";
            char[] chars = new char[passwordLength];
            using (RNGCryptoServiceProvider rd = new RNGCryptoServiceProvider())
            {
                byte[] randomBytes = new byte[4];
                for (var i = 0; i < passwordLength; i++)
                {
                    rd.GetBytes(randomBytes);
                    // The uint is reduced modulo the set length, so the index is always in range.
                    chars[i] = allowedChars[(int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)allowedChars.Length)];
                }
            }

            return new string(chars);
        }


        /// <summary>
        /// Produces a reversible encryption of the password, not a one-way hash. Key and IV come
        /// from PBKDF2 (Rfc2898DeriveBytes, 1000 iterations) over a fixed passphrase and salt. The
        /// text is encrypted with Rijndael using a 256-bit key in CBC mode and default padding,
        /// then returned as Base64. This method does not call ClearErrors.
        /// </summary>
        public string CreateHash(string vPassWord)
        {
            string cipherText = "";
            try
            {
                byte[] saltValueBytes = Encoding.ASCII.GetBytes("SALT_VALUE_PLACEHOLDER");
                byte[] initVectorBytes = null;

                // Passphrase, salt and iteration count are fixed, so the same password always
                // yields the same output.
                var Deriver = new Rfc2898DeriveBytes("PASSPHRASE_PLACEHOLDER", saltValueBytes, 1000);

                // Use the password to generate pseudo-random bytes for the encryption
                // key. Specify the size of the key in bytes (instead of bits).
                byte[] keyBytes = Deriver.GetBytes(32);
                // The IV is the next 16 bytes from the same deriver after the key. Swapping these
                // two GetBytes calls would change both values and every stored result.
                initVectorBytes = Deriver.GetBytes(16);

                // Create uninitialized Rijndael encryption object.
                RijndaelManaged symmetricKey = new RijndaelManaged();
                // Rijndael's default block size of 128 bits matches the 16-byte IV.
                symmetricKey.KeySize = 256;
                // It is reasonable to set encryption mode to Cipher Block Chaining
                // (CBC). Use default options for other symmetric key parameters.
                symmetricKey.Mode = CipherMode.CBC;
                symmetricKey.Key = keyBytes;
                symmetricKey.IV = initVectorBytes;

                // Convert our plaintext into a byte array.
                // Let us assume that plaintext contains UTF8-encoded characters.
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(vPassWord);
                var memStream = new MemoryStream();
                // The encryptor uses the key and IV set just above, and writes ciphertext into
                // memStream.
                CryptoStream cryptoStream = new CryptoStream(memStream, symmetricKey.CreateEncryptor(), CryptoStreamMode.Write);
                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

                // Finish encrypting.
                cryptoStream.Close();

                // Convert our encrypted data from a memory stream into a byte array.
                var cipherTextBytes = memStream.ToArray();

                // Example: a 6-character password is 6 UTF-8 bytes, padded to one 16-byte block,
                // which gives 24 Base64 characters.
                cipherText = Convert.ToBase64String(cipherTextBytes);


                return cipherText;
            }
            catch (Exception ex)
            {
                // Sets the flag without clearing the log first, so the message describes only this
                // failure.
                cErrorFlag = true;
                cErrorLog = "CreateHash :" + ex.Message;
                // Returns an empty string on failure, not null.
                return cipherText;
            }

        }



        /// <summary>
        /// Same scheme as CreateRandomPassword over the 10 digits, e.g. a uint of 1234567 gives 7.
        /// Leading zeros are kept because the result is a string.
        /// </summary>
        public string CreateRandomOTP(int passwordLength)
        {
            string allowedChars = "0123456789";
            char[] chars = new char[passwordLength];
            using (RNGCryptoServiceProvider rd = new RNGCryptoServiceProvider())
            {
                byte[] randomBytes = new byte[4];
                for (var i = 0; i < passwordLength; i++)
                {
                    rd.GetBytes(randomBytes);
                    chars[i] = allowedChars[(int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)allowedChars.Length)];
                }
            }

            return new string(chars);
        }


        /// <summary>
        /// Clears errors and forwards the name, dialing code and description update to the helper.
        /// A false result comes back as false with a prefixed ErrorLog.
        /// </summary>
        public bool UpdateEventGuestUserName(int vUserId, int vEventId, string vFirstName, string vLastName, string vDialingCode, string userdescr)
        {

            try
            {

                ClearErrors();
                //parse data and store in table
                Boolean aiResult5 = ocDB.UpdateEventGuestUserName(vUserId, vEventId,
                        vFirstName, vLastName, vDialingCode,userdescr);
                if (!aiResult5)
                {
                    throw (new Exception(ocDB.ErrorLog));
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateEventGuestUserName :" + ex.Message;
                return false;
            }


        }



        /// <summary>
        /// Writes the event-guest record for an already known user id and optionally moves the
        /// uploaded image. It writes no role, occasion, attendance, companion or notification
        /// records.
        /// </summary>
        public Boolean StoreEventGuestweb(int vUserId, int vEventId, string vFirstName, string vLastName, string vUserAddress, int vGenderId, int vAdultStatus, int vCreatedBy, string vDialingCode, string userdetails, string sessionid, string filename)
        {

            try
            {

                ClearErrors();
                //parse data and store in table
                Boolean aiResult5 = ocDB.StoreEventGuest(vUserId, vEventId,
                        vFirstName, vLastName, vUserAddress, vGenderId, vAdultStatus, vCreatedBy, vDialingCode, userdetails);
                if (!aiResult5)
                {
                    throw (new Exception(ocDB.ErrorLog));
                }

                if (filename != "")
                {
                    string aRoot = string.Empty;
                    string aTempRoot = string.Empty;
                    aRoot = ocComm.GetFilePath("UserUploads");
                    aTempRoot = ocComm.GetFilePath("Temp");
                    // Temp files live under a folder named by the session id, so sessionid must
                    // match the one used at upload.
                    aTempRoot = aTempRoot + "/" + sessionid;

                    string OriPath = aRoot + "/" + Convert.ToString(vEventId) + "/" + Convert.ToString(vUserId);

                    if (!Directory.Exists(OriPath))
                    {
                        Directory.CreateDirectory(OriPath);
                    }

                    string OriFile = OriPath + "/" + filename;
                    string TempFile = aTempRoot + "/" + filename;
                    // As in StoreGuestData, an existing target file is kept, and the image record
                    // is stored regardless.
                    if (!File.Exists(OriFile))
                    {
                        File.Copy(TempFile, OriFile, true);
                    }
                    bool aiResult6 = ocDB.StoreGuestImg(vUserId, filename);
                    if (!aiResult6)
                    {
                        throw (new Exception(ocDB.ErrorLog));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreEventGuestweb :" + ex.Message;
                // False with a prefixed ErrorLog covers both the helper failure and any file IO
                // exception.
                return false;
            }


        }

        /// <summary>
        /// Returns the helper's table unchanged. Null means failure with ErrorLog set, while an
        /// empty table is a valid result.
        /// </summary>
        public DataTable GetUserDetailsById(int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable aDt = ocDB.GetUserDetailsById(vUserId);
                if (aDt == null)
                {
                    throw (new Exception(ocDB.ErrorLog));
                }
                return aDt;
            }
            catch (Exception ex)
            {

                cErrorFlag = true;
                cErrorLog = "GetUserDetailsById :" + ex.Message;
                return null;
            }


        }

        /// <summary>
        /// Returns the guest's occasions for the event as the helper gives them. Null signals
        /// failure, and an empty table means none.
        /// </summary>
        public DataTable GetGuestOccassion(int vUserId, int vEventId)
        {

            try
            {
                ClearErrors();
                DataTable aDt = ocDB.GetGuestOccassion(vUserId, vEventId);
                if (aDt == null)
                {
                    throw (new Exception(ocDB.ErrorLog));
                }
                return aDt;
            }
            catch (Exception ex)
            {

                cErrorFlag = true;
                cErrorLog = "GetGuestOccassion :" + ex.Message;
                return null;
            }

        }
    }



}
