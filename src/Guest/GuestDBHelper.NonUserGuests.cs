/*
 * Wraps a set of stored procedures about non-user guests, their companions and their links to
 * events. Each method builds a fixed-size SqlParameter array, hands it to ocSql with
 * CommandType.StoredProcedure, and turns the result into a bool, an int or a DataTable. Writes use
 * ExecuteNonQuery and the id lookups use ExecuteScalar. The readers open a connection, copy each
 * row into a DataTable with their own column names, and close the connection in finally. No method
 * throws to its caller: every catch sets cErrorFlag, writes a DB_-tagged message to cErrorLog and
 * returns false, 0 or null, so a later failing call overwrites that message.
 */
using Core;
using System;
using System.Data.SqlClient;
using System.Data;

namespace Guest
{
    public partial class GuestDBHelper
    {
        /// <summary>
        /// Inserts one non-user guest through spStoreOccGuestNonUser and reports only success or
        /// failure. No id comes back, so callers that need the new row's id use GetNonGuestUserId,
        /// which takes the same eight values.
        /// </summary>
        public bool StoreOccGuestNonUser(string vFName, string vLName, int vAdultStatus, string vPhoneNo, string vEmail, string vDialCode, int vCreateBy, DateTime vCreatedOn)
        {
            try
            {
                // Runs before any parameters are built; on failure the catch below sets the error
                // fields again for this call.
                ClearErrors();
                string Query;
                // Query holds only the procedure name. CommandType.StoredProcedure makes ADO.NET
                // treat it as a name rather than SQL text, and the values travel as parameters.
                Query = "spStoreOccGuestNonUser";
                // The array length must match the number of slots filled below; a slot left
                // unfilled would be a null element in the parameter list.
                SqlParameter[] param = new SqlParameter[8];
                param[0] = new SqlParameter("@FName", SqlDbType.NVarChar);
                param[0].Value = vFName;
                param[1] = new SqlParameter("@LName", SqlDbType.NVarChar);
                param[1].Value = vLName;
                param[2] = new SqlParameter("@AdultStatus", SqlDbType.Int);
                param[2].Value = vAdultStatus;
                param[3] = new SqlParameter("@PhoneNo", SqlDbType.NVarChar);
                param[3].Value = vPhoneNo;
                param[4] = new SqlParameter("@Email", SqlDbType.NVarChar);
                param[4].Value = vEmail;
                param[5] = new SqlParameter("@DialingCode", SqlDbType.NVarChar);
                param[5].Value = vDialCode;
                // CreatedBy is typed BigInt while the argument is int, so the value widens without
                // loss; for example, 42 is sent as 42.
                param[6] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                param[6].Value = vCreateBy;
                param[7] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The DateTime is formatted as a string with second precision, and ADO.NET
                // converts it back to DateTime when the command runs. Fractional seconds are
                // therefore dropped, so 10:15:30.750 is sent as 10:15:30. Convert.ToDateTime on a
                // DateTime returns it unchanged.
                param[7].Value = Convert.ToDateTime(vCreatedOn).ToString("yyyy-MM-dd HH:mm:ss");               
                // Any SQL error, such as a constraint violation or an unknown procedure, raises an
                // exception that the catch turns into a false return; the call's return value is
                // not used.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Query, param);
                return true;
            }
            catch (Exception ex)
            {
                // Failure is signalled twice: the false return tells the caller to look, and
                // cErrorLog carries the reason, prefixed with a tag naming the method.
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreStoreOccGuestNonUser: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Records a link between a user and a companion in spStoreUserCompMaster, passing the
        /// guest and companion type codes through as given.
        /// </summary>
        public bool StoreUserCompMaster(int vUserId, int vCompId, int vGuestType, int vCompType, int vCreateBy, DateTime vCreatedOn)
        {
            try
            {
                ClearErrors();
                string Query;
                Query = "spStoreUserCompMaster";
                SqlParameter[] param = new SqlParameter[6];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;
                param[1] = new SqlParameter("@CompId", SqlDbType.BigInt);
                param[1].Value = vCompId;
                param[2] = new SqlParameter("@GuestType", SqlDbType.Int);
                param[2].Value = vGuestType;
                param[3] = new SqlParameter("@CompType", SqlDbType.Int);
                param[3].Value = vCompType;
                // The procedure takes this value as @CBY, unlike @CreatedBy in the other inserts,
                // so the name must match the procedure's own signature.
                param[4] = new SqlParameter("@CBY", SqlDbType.BigInt);
                param[4].Value = vCreateBy;
                param[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Uses the same second-precision formatting as the other writes; the value is
                // whatever the caller passes, not the current time.
                param[5].Value = Convert.ToDateTime(vCreatedOn).ToString("yyyy-MM-dd HH:mm:ss");                
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Query, param);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreUserCompMaster: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Attaches a guest to an event in spStoreUserEvents. GetUserEventsId sends the identical
        /// eight parameters to a different procedure and returns an id instead of a bool.
        /// </summary>
        public bool StoreUserEvents(int vEventId, int vGuestId, int vGuestType, int vFavFlag, int vUserTypeId, int vGuestGroupId, int vCreateBy, DateTime vCreatedOn)
        {
            try
            {
                ClearErrors();
                string Query;
                Query = "spStoreUserEvents";
                SqlParameter[] param = new SqlParameter[8];
                param[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[0].Value = vEventId;
                param[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                param[1].Value = vGuestId;
                param[2] = new SqlParameter("@GuestType", SqlDbType.Int);
                param[2].Value = vGuestType;
                // The parameter name @FavriteFlag is written the same way here and in
                // GetUserEventsId, and it must stay in step with the procedure.
                param[3] = new SqlParameter("@FavriteFlag", SqlDbType.Int);
                param[3].Value = vFavFlag;
                param[4] = new SqlParameter("@UserTypeId", SqlDbType.Int);
                param[4].Value = vUserTypeId;
                param[5] = new SqlParameter("@GuestGroupId", SqlDbType.BigInt);
                param[5].Value = vGuestGroupId;
                param[6] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                param[6].Value = vCreateBy;
                param[7] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                param[7].Value = Convert.ToDateTime(vCreatedOn).ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Query, param);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreUserEvents: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Sets a guest's status for one Occ_Id through spUpdateGuestStatus, sending the user id
        /// together with the guest type as the other guest-keyed methods do.
        /// </summary>
        public bool UpdateGuestStatus(int vUserId, int vOccId, int vStatus, int vGuestType, int vUpdatedBy, DateTime vUpdatedOn)
        {
            try
            {
                ClearErrors();
                string Query;
                Query = "spUpdateGuestStatus";
                SqlParameter[] param = new SqlParameter[6];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;
                param[1] = new SqlParameter("@Occ_Id", SqlDbType.BigInt);
                param[1].Value = vOccId;
                param[2] = new SqlParameter("@Status", SqlDbType.Int);
                param[2].Value = vStatus;
                param[3] = new SqlParameter("@GuestType", SqlDbType.Int);
                param[3].Value = vGuestType;
                param[4] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                param[4].Value = vUpdatedBy;
                param[5] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // UpdatedOn comes from the caller here, whereas the invalidate and delete methods
                // below stamp DateTime.Now themselves.
                param[5].Value = Convert.ToDateTime(vUpdatedOn).ToString("yyyy-MM-dd HH:mm:ss");                
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Query, param);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_UpdateGuestStatus: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the first column of the first row from spGetNonGuestUserId as an int, given the
        /// same values StoreOccGuestNonUser stores.
        /// </summary>
        public int GetNonGuestUserId(string vFName, string vLName, int vAdultStatus, string vPhoneNo, string vEmail, string vDialCode, int vCreateBy, DateTime vCreatedOn)
        {
            try
            {
                ClearErrors();
                string Query;
                Query = "spGetNonGuestUserId";
                SqlParameter[] param = new SqlParameter[8];
                param[0] = new SqlParameter("@FName", SqlDbType.NVarChar);
                param[0].Value = vFName;
                param[1] = new SqlParameter("@LName", SqlDbType.NVarChar);
                param[1].Value = vLName;
                param[2] = new SqlParameter("@AdultStatus", SqlDbType.Int);
                param[2].Value = vAdultStatus;
                param[3] = new SqlParameter("@PhoneNo", SqlDbType.NVarChar);
                param[3].Value = vPhoneNo;
                param[4] = new SqlParameter("@Email", SqlDbType.NVarChar);
                param[4].Value = vEmail;
                // This procedure takes the dial code as @DialCode, whereas StoreOccGuestNonUser
                // sends the same value as @DialingCode; each name must match its own procedure.
                param[5] = new SqlParameter("@DialCode", SqlDbType.NVarChar);
                param[5].Value = vDialCode;
                param[6] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                param[6].Value = vCreateBy;
                param[7] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                param[7].Value = Convert.ToDateTime(vCreatedOn).ToString("yyyy-MM-dd HH:mm:ss");
                // Convert.ToInt32 turns a null scalar into 0. A DBNull or a value beyond int range
                // throws and reaches the catch, which also returns 0, so only cErrorFlag tells "no
                // id" apart from failure. For example, a bigint of 3000000000 overflows int and
                // yields 0 with cErrorFlag set.
                int id = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure,
                                        Query, param));
                return id;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetNonGuestUserId :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Reads the first and last names for one user id and guest type into a two-column table.
        /// </summary>
        public DataTable GetUserName(int vUserId, int vGuestType)
        {
            // These are declared outside try so that finally can close the connection on every
            // path; null means no connection has been opened yet.
            SqlDataReader reader;
            SqlConnection oDReaderConn = null;
            try
            {
                ClearErrors();
                DataTable dataTable = new DataTable();
                // Columns added by name only get the string type, so every value read below is
                // stored as text, and a caller that needs numbers must convert.
                dataTable.Columns.Add("FirstName");
                dataTable.Columns.Add("LastName");

                string Query;
                Query = "spGetUserName";
                SqlParameter[] param = new SqlParameter[2];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;
                param[1] = new SqlParameter("@GuestType", SqlDbType.Int);
                param[1].Value = vGuestType;
                // The reader works on this open connection, so the connection must stay open until
                // the loop ends; finally closes it after the return value is set.
                oDReaderConn = ocSql.OpenDatabaseConnection();
                reader = ocSql.ExecuteReader(oDReaderConn, CommandType.StoredProcedure,
                                        Query, param);
                // When there are no rows the method returns an empty table, not null; null is
                // reserved for the failure path.
                while (reader.Read())
                {
                    // The names read from the reader must match the procedure's result columns. A
                    // missing name throws IndexOutOfRangeException, and the whole call then
                    // returns null.
                    dataTable.Rows.Add(reader["FirstName"], reader["LastName"]);
                }
                // Closing the reader here releases the result set; the connection itself is closed
                // separately in finally.
                reader.Close();
                return dataTable;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetUserName1 :" + ex.Message;
                return null;
            }
            finally
            {
                // Finally runs after both the return and the catch, so the connection opened above
                // is closed even when the read throws. If opening failed, oDReaderConn is still
                // null here.
                ocSql.CloseDatabaseConncetion(oDReaderConn);
            }
        }

        /// <summary>
        /// Looks up parent entries for a user in an event, mapping the procedure's Parent_Id,
        /// Valid_Entry and Guest_Type columns to ParentId, ParentStatus and GuestType.
        /// </summary>
        public DataTable CheckUserParent(int vUserId, int vEventId, int vGuestType)
        {
            SqlDataReader reader;
            SqlConnection oDReaderConn = null;
            try
            {
                ClearErrors();
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add("ParentId");
                dataTable.Columns.Add("ParentStatus");
                dataTable.Columns.Add("GuestType");
                string Query;
                Query = "spCheckUserParent";
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;
                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId; 
                param[2] = new SqlParameter("@GuestType", SqlDbType.Int);
                param[2].Value = vGuestType;
                oDReaderConn = ocSql.OpenDatabaseConnection();
                reader = ocSql.ExecuteReader(oDReaderConn, CommandType.StoredProcedure,
                                        Query, param);
                while (reader.Read())
                {
                    // Values are placed by position, so their order must match the order in which
                    // the columns were added above.
                    dataTable.Rows.Add(reader["Parent_Id"], reader["Valid_Entry"], reader["Guest_Type"]);
                }
                reader.Close();
                return dataTable;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_CheckUserParent1 :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oDReaderConn);
            }
        }

        /// <summary>
        /// Takes one user-events row id and returns the guest id and type stored on it, read
        /// through spGetUserIdAndType.
        /// </summary>
        public DataTable GetGuestIdAndType(int vUserEventsId)
        {
            SqlDataReader reader;
            SqlConnection oDReaderConn = null;
            try
            {
                ClearErrors();
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add("GuestId");
                dataTable.Columns.Add("GuestType");
                string Query;
                Query = "spGetUserIdAndType";
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@UserEventsId", SqlDbType.BigInt);
                param[0].Value = vUserEventsId;                
                oDReaderConn = ocSql.OpenDatabaseConnection();
                reader = ocSql.ExecuteReader(oDReaderConn, CommandType.StoredProcedure,
                                        Query, param);
                while (reader.Read())
                {
                    dataTable.Rows.Add(reader["Guest_Id"], reader["Guest_Type"]);
                }
                reader.Close();
                return dataTable;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetGuestIdAndType :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oDReaderConn);
            }
        }

        /// <summary>
        /// Takes the same eight values as StoreUserEvents but runs spGetUserEventsId and returns a
        /// scalar id. It follows the same convention as GetNonGuestUserId: 0 for no result and 0
        /// for failure.
        /// </summary>
        public int GetUserEventsId(int vEventId, int vGuestId, int vGuestType,int vFavFlag, int vUserTypeId, int vGuestGroupId, int vCreateBy, DateTime vCreatedOn)
        {
            try
            {
                ClearErrors();
                string Query;
                Query = "spGetUserEventsId";
                SqlParameter[] param = new SqlParameter[8];
                param[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[0].Value = vEventId;
                param[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                param[1].Value = vGuestId;
                param[2] = new SqlParameter("@GuestType", SqlDbType.Int);
                param[2].Value = vGuestType;
                param[3] = new SqlParameter("@FavriteFlag", SqlDbType.Int);
                param[3].Value = vFavFlag;
                param[4] = new SqlParameter("@UserTypeId", SqlDbType.Int);
                param[4].Value = vUserTypeId;
                param[5] = new SqlParameter("@GuestGroupId", SqlDbType.BigInt);
                param[5].Value = vGuestGroupId;
                param[6] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                param[6].Value = vCreateBy;
                param[7] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                param[7].Value = Convert.ToDateTime(vCreatedOn).ToString("yyyy-MM-dd HH:mm:ss");
                int id = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure,
                                        Query, param));
                return id;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetUserEventsId: " + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Lists the user-events rows for one guest, guest type and event as Id, UserId and
        /// GuestType.
        /// </summary>
        public DataTable GetGstCompListInUserEvents(int vUserId, int vEventId, int vGuestType)
        {
            SqlDataReader reader;
            SqlConnection oDReaderConn = null;
            try
            {
                ClearErrors();
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add("Id");
                dataTable.Columns.Add("UserId");
                dataTable.Columns.Add("GuestType");
                string Query;
                Query = "spGetGstCompListInUserEvents";
                SqlParameter[] param = new SqlParameter[3];
                // The vUserId argument is sent as @GuestId. The parameters are bound by name, so
                // their order differs from the method signature without effect.
                param[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                param[0].Value = vUserId;
                param[1] = new SqlParameter("@GuestType", SqlDbType.Int);
                param[1].Value = vGuestType;
                param[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[2].Value = vEventId;
                oDReaderConn = ocSql.OpenDatabaseConnection();
                reader = ocSql.ExecuteReader(oDReaderConn, CommandType.StoredProcedure,
                                        Query, param);
                while (reader.Read())
                {
                    dataTable.Rows.Add(reader["Id"], reader["Guest_Id"], reader["Guest_Type"]);
                }
                reader.Close();
                return dataTable;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetGstCompListInUserEvents :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oDReaderConn);
            }
        }

        /// <summary>
        /// Returns the user-event rows for one user, event and guest type; an empty table means the
        /// procedure found none.
        /// </summary>
        public DataTable CheckUserEvents(int vUserId, int vEventId, int vGuestType)
        {
            SqlDataReader reader;
            SqlConnection oDReaderConn = null;
            try
            {
                ClearErrors();
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add("UsEveId");
                dataTable.Columns.Add("UserId");
                dataTable.Columns.Add("EventId");
                string Query;
                Query = "spCheckUserEvents";
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;
                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;
                param[2] = new SqlParameter("@GuestType", SqlDbType.Int);
                param[2].Value = vGuestType;
                oDReaderConn = ocSql.OpenDatabaseConnection();
                reader = ocSql.ExecuteReader(oDReaderConn, CommandType.StoredProcedure,
                                        Query, param);
                while (reader.Read())
                {
                    // The table's UsEveId column receives the procedure's Id column, and UserId
                    // and EventId receive User_Id and Event_Id.
                    dataTable.Rows.Add(reader["Id"], reader["User_Id"], reader["Event_Id"]);
                }
                reader.Close();
                return dataTable;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_CheckUserEvents :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oDReaderConn);
            }
        }

        /// <summary>
        /// Reads the detail rows for one guest in an event and chooses the procedure by guest type:
        /// types 1 and 2 use spGetUserBasicDetails, and types 3 and 4 use spGetNonUserBasicDetails.
        /// </summary>
        public DataTable GetUserBasicDetails(int vUserId, int vEventId, int vGuestType)
        {
            SqlDataReader reader;
            SqlConnection oDReaderConn = null;
            try
            {
                ClearErrors();
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add("UserId");
                dataTable.Columns.Add("FirstName");
                dataTable.Columns.Add("LastName");
                dataTable.Columns.Add("GroupId");
                dataTable.Columns.Add("GroupName");
                dataTable.Columns.Add("Email");
                dataTable.Columns.Add("ContactNo");
                dataTable.Columns.Add("DialingCode");
                dataTable.Columns.Add("AdultStatus");
                dataTable.Columns.Add("CreatedBy");
                dataTable.Columns.Add("CreatedOn");
                dataTable.Columns.Add("SignupStatus");
                dataTable.Columns.Add("FavoriteFlag");
                dataTable.Columns.Add("CompCount");
                // Query starts empty, so a guest type outside 1 to 4 selects no procedure and
                // leaves Query empty when it reaches ExecuteReader.
                string Query = ""; 
                if(vGuestType ==1 || vGuestType ==2)
                Query = "spGetUserBasicDetails";
                if(vGuestType ==3 || vGuestType ==4)
		Query = "spGetNonUserBasicDetails";
                // Both procedures receive the same three parameters, so they must accept the same
                // parameter names.
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;
                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;
                param[2] = new SqlParameter("@GuestType", SqlDbType.Int);
                param[2].Value = vGuestType;
                oDReaderConn = ocSql.OpenDatabaseConnection();
                reader = ocSql.ExecuteReader(oDReaderConn, CommandType.StoredProcedure,
                                        Query, param);
                while (reader.Read())
                {
                    // The fourteen values fill the fourteen columns in order. CreatedBy holds a
                    // display name joined from UFirstName and ULastName, so "Ann" and "Lee" give
                    // "Ann Lee", and a null part becomes empty text next to the space. CreatedOn
                    // is reformatted as day-month-year text with time; a DBNull there makes
                    // Convert.ToDateTime throw, and the whole read returns null.
                    dataTable.Rows.Add(reader["User_Id"], reader["FirstName"], reader["LastName"], reader["Guest_Group_Id"]
                        , reader["Guest_Group"], reader["UserEmail"], reader["PhoneNumber"], reader["Dialing_Code"], reader["Adult_Status"]
                        , reader["UFirstName"] + " " + reader["ULastName"], Convert.ToDateTime(reader["CreatedOn"]).ToString("dd-MM-yyyy HH:mm:ss"), reader["UserStatus"], reader["FavoriteFlag"], reader["Companion_Count"]);
                }
                reader.Close();
                return dataTable;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetUserBasicDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oDReaderConn);
            }
        }

        /// <summary>
        /// Returns a parent id for a guest in one event and occasion through spGetParentId.
        /// </summary>
        public int GetParentId(int vEventId,int vGuestId, int vGuestType,int vOccId)
        {
            try
            {
                ClearErrors();
                string Query;
                Query = "spGetParentId";
                SqlParameter[] param = new SqlParameter[4];
                // The guest id is sent as @UserId, and vEventId comes before vGuestId in the
                // signature, so callers must pass arguments in signature order.
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vGuestId;
                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;
                param[2] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[2].Value = vOccId;
                param[3] = new SqlParameter("@GuestType", SqlDbType.Int);
                param[3].Value = vGuestType;
                // A null result becomes 0, and a failure also returns 0 with cErrorFlag set.
                int id = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure,
                                        Query, param));
                return id;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetParentId: " + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Checks whether an email exists on a non-user guest record. Each match adds a row with
        /// the found Id and a Flag of 1, so an empty table means not found and null means the call
        /// failed.
        /// </summary>
        public DataTable CheckEmailexitsForOccgstNonUser(string vUserEmail)
        {
            SqlDataReader reader;
            SqlConnection oDReaderConn = null;
            try
            {
                ClearErrors();
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add("UserId");
                dataTable.Columns.Add("Flag");
                string Query;
                Query = "spCheckEmailexitsInOccGstNonUser";
                SqlParameter[] param = new SqlParameter[1];
                // The parameter is sized to 50 characters, and ADO.NET sends at most that many
                // characters of a longer input string.
                param[0] = new SqlParameter("@UserEmail", SqlDbType.NVarChar, 50);
                param[0].Value = vUserEmail;
                oDReaderConn = ocSql.OpenDatabaseConnection();
                reader = ocSql.ExecuteReader(oDReaderConn, CommandType.StoredProcedure,
                                        Query, param);
                while (reader.Read())
                {
                    dataTable.Rows.Add(reader["Id"], 1);
                }
                reader.Close();
                return dataTable;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_CheckEmailexitsForOccgstNonUser :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oDReaderConn);
            }
        }

        /// <summary>
        /// Looks up non-user guests by mobile number and dialing code and returns them in a
        /// six-column layout whose last three columns are filled with constants.
        /// </summary>
        public DataTable CheckMobileNumberWithDCode_New(string vMobileNumber, string vDialingcode)
        {
            ClearErrors();
            SqlDataReader reader;
            SqlConnection oDReaderConn = null;
            try
            {
                ClearErrors();
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add("UserId");
                dataTable.Columns.Add("MobileNo");
                dataTable.Columns.Add("UserEmail");
                dataTable.Columns.Add("HashKey");
                dataTable.Columns.Add("UserRole");
                dataTable.Columns.Add("Flag");
                string Query;
                Query = "spCheckMobileNumberWithDCode_New";
                SqlParameter[] param = new SqlParameter[2];
                // Both string parameters are sized to 50 characters, so longer input is cut to
                // that length when it is sent.
                param[0] = new SqlParameter("@MobileNo", SqlDbType.NVarChar, 50);
                param[0].Value = vMobileNumber;
                param[1] = new SqlParameter("@DialingCode", SqlDbType.NVarChar, 50);
                param[1].Value = vDialingcode;
                oDReaderConn = ocSql.OpenDatabaseConnection();
                reader = ocSql.ExecuteReader(oDReaderConn, CommandType.StoredProcedure,
                                        Query, param);
                while (reader.Read())
                {
                    // HashKey, UserRole and Flag are set to 0, 4 and 1 on every row rather than
                    // read from the database, so every returned row carries those same three
                    // values.
                    dataTable.Rows.Add(reader["Id"], reader["PhoneNo"], reader["Email"], 0, 4, 1);
                }
                reader.Close();
                return dataTable;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_CheckMobileNumberWithDCode_New :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oDReaderConn);
            }
        }

        /// <summary>
        /// Returns the id that spGetIdByUserIdAndType finds for a user, guest type and event; it
        /// returns 0 both when nothing is found and on failure.
        /// </summary>
        public int GetIdByUserIdAndType(int vUserId, int vGuestType, int vEventId)
        {
            try
            {
                ClearErrors();
                string Query;
                Query = "spGetIdByUserIdAndType";
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;
                param[1] = new SqlParameter("@GuestType", SqlDbType.Int);
                param[1].Value = vGuestType;
                // @EventId is typed Int here, whereas the other methods send event ids as BigInt;
                // any int argument fits either type.
                param[2] = new SqlParameter("@EventId", SqlDbType.Int);
                param[2].Value = vEventId;
                int id = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure,
                                        Query, param));
                return id;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetIdByUserIdAndType :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Marks a guest's user-event link for one event through spInValidUserEventsTable and
        /// stamps the update time itself.
        /// </summary>
        public bool InValidUserEventsTable(int vGuestId, int vEventId, int UpdatedBy)
        {
            try
            {
                ClearErrors();
                string Query;
                Query = "spInValidUserEventsTable";
                SqlParameter[] param = new SqlParameter[4];
                param[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                param[0].Value = vGuestId;
                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;
                param[2] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                param[2].Value = UpdatedBy;
                param[3] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // DateTime.Now is the local time of the machine running this code. It is passed as
                // a DateTime directly, unlike the caller-supplied, string-formatted times above.
                param[3].Value = DateTime.Now;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Query, param);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_InValidUserEventsTable :" + ex.Message;
                return false;
            }
        }

        public bool DeleteOccGstNonUser(int vGuestId, int vLUserId) 
        {
            try
            {
                ClearErrors();
                string Query;
                Query = "spDeteleOccGstNonUser";
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                param[0].Value = vGuestId;
                param[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[1].Value = vLUserId;
                param[2] = new SqlParameter("@UOn", SqlDbType.DateTime);
                param[2].Value = DateTime.Now;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Query, param);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_DeleteOccGstNonUser :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Invalidates one guest's entry under an occasion and parent through
        /// spInValidOccGuestMaster, sending the acting user id and the current time as the update
        /// stamp.
        /// </summary>
        public bool InValidOccGuestMaster(int vGuestId, int vOccId, int vParentId, int vLUserId)
        {
            try
            {
                ClearErrors();
                string Query;
                Query = "spInValidOccGuestMaster";
                SqlParameter[] param = new SqlParameter[5];
                param[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                param[0].Value = vGuestId;
                param[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[1].Value = vOccId;
                param[2] = new SqlParameter("@ParentId", SqlDbType.BigInt);
                param[2].Value = vParentId;
                param[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[3].Value = vLUserId;
                param[4] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // As in the other invalidate and delete calls, the timestamp is taken here, so it
                // records when this method ran rather than a time chosen by the caller.
                param[4].Value = DateTime.Now;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Query, param);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_InValidOccGuestMaster :" + ex.Message;
                return false;
            }
        }
        
    }
}
