/*
 * Wraps stored procedures that read and update guest-event data: occasions and their images, group
 * access, guest lists by occasion, group or user, seating lookups, default task lists and
 * favourite flags. Reading methods open a connection, run a procedure through a data reader, and
 * copy each row by position into a DataTable whose column names and types are declared locally.
 * Writing methods instead hand ocSql a connection string and return a bool, a string or an id.
 * Every method calls ClearErrors first and records failures in the shared error flag and log, so a
 * caller checks the returned null, false, empty string or 0 and then reads the log.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using Core;

namespace Guest
{
    public partial class GuestDBHelper
    {
        /// <summary>
        /// Returns one row per group the user can access in the event, or null on failure; an empty
        /// table means the procedure found no rows, which callers can tell apart from an error.
        /// </summary>
        public DataTable GetUserGroupAccessEvent(int vUserId, int vEventId)
        {
            // Declared outside the try so the finally block can reach it; it is still null if
            // opening the connection throws.
            SqlConnection conn = null;
            try
            {
                // Resets error state before any work so a failure left by an earlier call on this
                // helper is not mistaken for one from this call.
                ClearErrors();
                // The column order here must match the argument order in the Rows.Add call below,
                // because values are placed by position and not by name.
                DataTable ODT = new DataTable();
                ODT.Columns.Add("GroupAccessId", typeof(int));
                ODT.Columns.Add("UserId", typeof(int));
                ODT.Columns.Add("GroupId", typeof(int));
                ODT.Columns.Add("GroupName", typeof(string));
                ODT.Columns.Add("AllowAccess", typeof(int));
                ODT.Columns.Add("AllowedCount", typeof(int));

                string strSQL = "spGetUserGroupAccessEvent";
                SqlParameter[] pParam = new SqlParameter[2];
                // Integer arguments are sent as BigInt; widening int to a 64-bit SQL value cannot
                // overflow.
                pParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                pParam[0].Value = vUserId;
                pParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[1].Value = vEventId;
                // The connection stays open while the reader loops; the reader depends on it until
                // it is closed.
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, strSQL, pParam);
                // Each Read advances one result row; if the procedure returns no rows the loop
                // body never runs and the table comes back with columns but no rows.
                while (dr.Read())
                {
                    // Result columns are renamed by position: Id becomes GroupAccessId,
                    // Guest_Group becomes GroupName and Access becomes AllowAccess. The int
                    // columns convert the reader values on insert, so a value that cannot become
                    // an int, or a missing result column, throws and the method returns null.
                    ODT.Rows.Add(dr["Id"], dr["UserId"], dr["GroupId"], dr["Guest_Group"], dr["Access"], dr["AllowedCount"]);
                }
                // The reader is closed before the finally block closes the connection it reads
                // from.
                dr.Close();
                return ODT;
            }
            catch (Exception ex)
            {
                // A failure anywhere above, including opening the connection or converting a row,
                // lands here and is reported only through the flag, the log text and the null
                // result.
                cErrorFlag = true;
                cErrorLog = "DB_GetUserGroupAccess :" + ex.Message;
                return null;
            }
            finally
            {
                // Runs on success and on failure alike, after the return value has been chosen.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Returns the occasions of an event with their venue and image, or null on failure.
        /// </summary>
        public DataTable GetEventOcc(int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();
                DataTable ODT = new DataTable();
                // OccId and VenueId are held as strings here, while other methods in this class
                // take occasion and venue ids as int.
                ODT.Columns.Add("OccId", typeof(string));
                ODT.Columns.Add("OccName", typeof(string));
                // Both of these columns are typed DateTime, so the formatted strings built for
                // them below are converted back to DateTime when each row is added.
                ODT.Columns.Add("OccDate", typeof(DateTime));
                ODT.Columns.Add("OccTime", typeof(DateTime));
                ODT.Columns.Add("ImageName", typeof(string));
                ODT.Columns.Add("VenueId", typeof(string));
                ODT.Columns.Add("VenueName", typeof(string));

                string strSQL = "spGetEventOcc";
                SqlParameter[] pParam = new SqlParameter[1];
                pParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[0].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, strSQL, pParam);
                while (dr.Read())
                {
                    // Occ_Date is cut to its date and Occ_Time to hours and minutes, so a stored
                    // time of 14:30:45 reaches OccTime as "14:30" with the seconds dropped. A null
                    // Occ_Date or Occ_Time makes Convert.ToDateTime throw, which ends the whole
                    // call with null rather than skipping that row.
                    ODT.Rows.Add(dr["Id"], dr["Occ_Name"], Convert.ToDateTime(dr["Occ_Date"]).ToString("yyyy-MM-dd"), Convert.ToDateTime(dr["Occ_Time"]).ToString("HH:mm"), dr["Event_Image"], dr["Venue_Id"], dr["Venue_Name"]);
                }
                dr.Close();
                return ODT;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventOcc :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

		/// <summary>
		/// Calls the procedure that marks the user's group access for the event invalid, stamping
		/// who did it and when; returns false if anything throws.
		/// </summary>
		public bool UpdateGroupAccessInvalid(int vUserId, int vEventId, int vUpdatedBy)
        {
            try
            {
                ClearErrors();
                string strSQL = "spUpdateGroupAccessInvalid";
                SqlParameter[] pParam = new SqlParameter[4];
                pParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                pParam[0].Value = vUserId;
                pParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[1].Value = vEventId;
                pParam[2] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                pParam[2].Value = vUpdatedBy;
                pParam[3] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // The update time is the server's local clock, sent as text with whole-second
                // precision and converted to DateTime when the command runs.
                pParam[3].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // A connection string is passed instead of an open connection, so this method
                // holds no connection of its own and needs no finally block.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, strSQL, pParam);
                // True only means the call did not throw; the number of rows changed is not
                // checked, so a call matching no rows still returns true.
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateGroupAccessInvalid :" + ex.Message;
                return false;
            }
        }

            

		/// <summary>
		/// Stores a year, month and days selection for an event together with its creator and
		/// creation time; returns false on any exception.
		/// </summary>
		public bool StoreEventYearMonthDays(int vEventId, int vYear, string vMonth, string vDays, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                string strSQL = "spStoreEventYearMonthDays";
                SqlParameter[] pParam = new SqlParameter[6];
                pParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[0].Value = vEventId;
                pParam[1] = new SqlParameter("@Year", SqlDbType.BigInt);
                pParam[1].Value = vYear;
                // Month and Days are free text limited to 50 characters by the parameter size; the
                // layout of their contents is decided by the caller and the procedure, not here.
                pParam[2] = new SqlParameter("@Month", SqlDbType.NVarChar, 50);
                pParam[2].Value = vMonth;
                pParam[3] = new SqlParameter("@Days", SqlDbType.NVarChar, 50);
                pParam[3].Value = vDays;
                pParam[4] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                pParam[4].Value = vCreatedBy;
                pParam[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The creation time is stamped from the server's local clock at whole-second
                // precision and never taken from the caller.
                pParam[5].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, strSQL, pParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreEventYearMonthDays :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Looks up whether a mobile number belongs to a guest of the event; a table with no rows
        /// means no match and null means the lookup failed.
        /// </summary>
        public DataTable CheckPhNoInEvent(string vPhoneNumber, int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();
                DataTable ODT = new DataTable();
                // All three columns are strings, so callers compare these ids as text rather than
                // as numbers.
                ODT.Columns.Add("UserId", typeof(string));
                ODT.Columns.Add("EventId", typeof(string));
                ODT.Columns.Add("GuestType", typeof(string));
                string strSQL = "spCheckPhNoInEvent";
                SqlParameter[] pParam = new SqlParameter[2];
                // The number is passed through unchanged, so any normalising of its format has to
                // happen before this call.
                pParam[0] = new SqlParameter("@MobileNo", SqlDbType.NVarChar, 50);
                pParam[0].Value = vPhoneNumber;
                pParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[1].Value = vEventId;
                 conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, strSQL, pParam);
                while (dr.Read())
                {
                    // The result's Id is exposed as UserId and Event_Id as EventId.
                    ODT.Rows.Add(dr["Id"], dr["Event_Id"], dr["GuestType"]);
                }
                dr.Close();
                return ODT;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckPhNoInEvent :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

		/// <summary>
		/// Sets a user's type, group and guest type within an event in one procedure call; returns
		/// false on failure.
		/// </summary>
		public bool UpdateUserType(int vUserId, int vEventId, int vUserType, int vGroupId, int vGuestType)
        {
            try
            {
                ClearErrors();
                string strSQL = "spUpdateUserType";
                SqlParameter[] pParam = new SqlParameter[5];
                pParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                pParam[0].Value = vUserId;
                pParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[1].Value = vEventId;
                // These three values use Int while the user and event ids above use BigInt,
                // matching the procedure's declared parameter types.
                pParam[2] = new SqlParameter("@UserType", SqlDbType.Int);
                pParam[2].Value = vUserType;
                pParam[3] = new SqlParameter("@GroupId", SqlDbType.Int);
                pParam[3].Value = vGroupId;
                pParam[4] = new SqlParameter("@GuestType", SqlDbType.Int);
                pParam[4].Value = vGuestType;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, strSQL, pParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateUserType :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the stored image name of one occasion, or an empty string on failure.
        /// </summary>
        public string GetOccImage(int vOccId)
        {
            try
            {
                ClearErrors();
                string strSQL = "spGetOccImageById";
                SqlParameter[] pParam = new SqlParameter[1];
                pParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                pParam[0].Value = vOccId;
                // ExecuteScalar yields the first column of the first row; Convert.ToString turns
                // both a missing row and a database null into an empty string, so an occasion with
                // no image returns the same result as a failure, and only the error flag separates
                // the two.
                string resultImage = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), System.Data.CommandType.StoredProcedure, strSQL, pParam));
                return resultImage;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccImage :" + ex.Message;
                // Failure is reported as an empty string rather than null, consistent with the
                // no-image case above.
                return "";
            }
        }

		/// <summary>
		/// Returns an event's guests, filtered by a search string and occasion and sorted by the
		/// chosen order code, or null on failure.
		/// </summary>
		public DataTable GetEventUserOrderBy_New(int vEventId, int vOrderBy, string vSearchStr, int vOccId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();
                DataTable ODT = new DataTable();
                ODT.Columns.Add("UserId", typeof(int));
                ODT.Columns.Add("FirstName", typeof(string));
                ODT.Columns.Add("LastName", typeof(string));
                ODT.Columns.Add("GuestGroupId", typeof(int));
                ODT.Columns.Add("CreatedBy", typeof(int));
                ODT.Columns.Add("CreatedName", typeof(string));
                ODT.Columns.Add("FavoriteFlag", typeof(string));
                string strSQL = "spGetEventUserOrderBy_New";
                SqlParameter[] pParam = new SqlParameter[4];
                pParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[0].Value = vEventId;
                // The meaning of each vOrderBy value is defined by the procedure; this method
                // passes the number through unchanged.
                pParam[1] = new SqlParameter("@Orderby", SqlDbType.Int);
                pParam[1].Value = vOrderBy;
                // Parameter names such as @SerchStr are matched to the procedure by name, so they
                // must keep exactly this spelling; the search text is limited to 50 characters.
                pParam[2] = new SqlParameter("@SerchStr", SqlDbType.NVarChar, 50);
                pParam[2].Value = vSearchStr;
                pParam[3] = new SqlParameter("@OccId", SqlDbType.BigInt);
                pParam[3].Value = vOccId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, strSQL, pParam);
                while (dr.Read())
                {
                    // CreatedName joins the creator's first and last names with a space; a
                    // database null in either part becomes empty text, so a missing first name
                    // gives a leading space.
                    ODT.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Guest_Group_Id"], dr["CreatedBy"], dr["UFirstName"] + " " + dr["ULastName"],dr["FavoriteFlag"]);
                }
                dr.Close();
                return ODT;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventUserOrderBy_New :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

		/// <summary>
		/// Returns the guest id and adult status of each guest the procedure reports for the given
		/// occasion, event and group, or null on failure.
		/// </summary>
		public DataTable GetCoupleTableSeatedGuestId(int vOccId, int vEventId, int vGroupId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();
                DataTable ODT = new DataTable();
                ODT.Columns.Add("UserId", typeof(int));
                ODT.Columns.Add("AdultStatus", typeof(int));

                string strSQL = "spGetCoupleTableSeatedGuestId";
                SqlParameter[] pParam = new SqlParameter[3];
                pParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                pParam[0].Value = vOccId;
                pParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[1].Value = vEventId;
                pParam[2] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                pParam[2].Value = vGroupId;

                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, strSQL, pParam);
                while (dr.Read())
                {
                    // Guest_Id becomes UserId, so callers can treat this table with the same two
                    // columns as the chair allocation lookup below.
                    ODT.Rows.Add(dr["Guest_Id"], dr["Adult_Status"]);
                }
                dr.Close();
                return ODT;
            }
            catch (Exception ex) 
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCoupleTableSeatedGuestId :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Returns the default task list for an event type, with how many days before the event
        /// each task falls, or null on failure.
        /// </summary>
        public DataTable GetTaskListDefault(int vEventTypeId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();
                DataTable ODT = new DataTable();
                // Every column is a string here, including the day count, so callers convert
                // TaskDays before doing date arithmetic with it.
                ODT.Columns.Add("TaskId", typeof(string));
                ODT.Columns.Add("TaskDays", typeof(string));
                ODT.Columns.Add("TaskName", typeof(string));
                ODT.Columns.Add("CategoryId", typeof(string));
                string strSQL = "spGetTaskListDefault";
                SqlParameter[] pParam = new SqlParameter[1];
                pParam[0] = new SqlParameter("@EventTypeId", SqlDbType.Int);
                pParam[0].Value = vEventTypeId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, strSQL, pParam);
                while (dr.Read())
                {
                    // DaysBefore is exposed as TaskDays and TaskList as TaskName.
                    ODT.Rows.Add(dr["Id"], dr["DaysBefore"],dr["TaskList"], dr["Category_Id"]);
                }
                dr.Close();
                return ODT;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetTaskListDefault :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

		/// <summary>
		/// Returns guest id and adult status for the given occasion, event and user, in the same
		/// two-column shape as the couple table lookup above; null on failure.
		/// </summary>
		public DataTable GetChairAllocatUserUserWise__New(int vOccId, int vEventId, int vUserId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();
                DataTable ODT = new DataTable();
                ODT.Columns.Add("UserId", typeof(int));
                ODT.Columns.Add("AdultStatus", typeof(int));

                // The procedure name ends in a single underscore, unlike the method name.
                string strSQL = "spGetChairAllocatUserUserWise_New";
                SqlParameter[] pParam = new SqlParameter[3];
                pParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                pParam[0].Value = vOccId;
                pParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[1].Value = vEventId;
                pParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                pParam[2].Value = vUserId;

                 conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, strSQL, pParam);
                while (dr.Read())
                {
                    ODT.Rows.Add(dr["Guest_Id"], dr["Adult_Status"]);
                }
                dr.Close();
                return ODT;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetChairAllocatUserUserWise_New :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

		/// <summary>
		/// Returns the guests of an occasion for one user with names, adult status and creator, or
		/// null on failure.
		/// </summary>
		public DataTable GetAllGuestUserWise_New(int vOccId, int vEventId, int vUserId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();
                DataTable ODT = new DataTable();
                ODT.Columns.Add("UserId", typeof(int));
                ODT.Columns.Add("FirstName", typeof(string));
                ODT.Columns.Add("LastName", typeof(string));
                // AdultStatus and CreatedBy are strings here, although the same result columns are
                // typed int in some other methods of this class.
                ODT.Columns.Add("AdultStatus", typeof(string));
                ODT.Columns.Add("CreatedBy", typeof(string));
                ODT.Columns.Add("CreatedName", typeof(string));

                string strSQL = "spGetAllGuestUserWise_New";
                SqlParameter[] pParam = new SqlParameter[3];
                pParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                pParam[0].Value = vOccId;
                pParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[1].Value = vEventId;
                pParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                pParam[2].Value = vUserId;

                 conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, strSQL, pParam);
                while (dr.Read())
                {
                    // The creator's display name is built from CFirstName and CLastName, with a
                    // database null in either part becoming empty text.
                    ODT.Rows.Add(dr["User_Id"],dr["FirstName"],dr["LastName"], dr["Adult_Status"], dr["CreatedBy"], dr["CFirstName"] + " " + dr["CLastName"]);
                }
                dr.Close();
                return ODT;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAllGuestUserWise_New: " + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Returns id and adult status for the guests the procedure selects for an occasion and
        /// event, or null on failure.
        /// </summary>
        public DataTable GetAllGuestWithOutComp(int vOccId, int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();
                DataTable ODT = new DataTable();
                ODT.Columns.Add("UserId", typeof(int));
                ODT.Columns.Add("AdultStatus", typeof(string));

                // The procedure name spelled here differs from the method name at its end, so a
                // search by method name will not find it.
                string strSQL = "spGetAllGuestWithOutCom";
                SqlParameter[] pParam = new SqlParameter[2];
                pParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                pParam[0].Value = vOccId;
                pParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[1].Value = vEventId;

                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, strSQL, pParam);
                while (dr.Read())
                {
                    ODT.Rows.Add(dr["User_Id"], dr["Adult_Status"]);
                }
                dr.Close();
                return ODT;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAllGuestWithOutComp:" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Group-filtered form of the method above: the same two columns, with an added group id
        /// parameter.
        /// </summary>
        public DataTable GetAllGuestGroupWiseWithOutComp(int vOccId, int vEventId, int vGroupId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();
                DataTable ODT = new DataTable();
                ODT.Columns.Add("UserId", typeof(int));
                ODT.Columns.Add("AdultStatus", typeof(string));

                string strSQL = "spGetAllGuestGroupWiseWithOutComp";
                SqlParameter[] pParam = new SqlParameter[3];
                pParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                pParam[0].Value = vOccId;
                pParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[1].Value = vEventId;
                pParam[2] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                pParam[2].Value = vGroupId;

                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, strSQL, pParam);
                while (dr.Read())
                {
                    ODT.Rows.Add(dr["User_Id"], dr["Adult_Status"]);
                }
                dr.Close();
                return ODT;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAllGuestGroupWiseWithOutComp :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

		/// <summary>
		/// Returns the companions the procedure links to a guest for an event and occasion,
		/// including each one's group, or null on failure.
		/// </summary>
		public DataTable GetGuestAttCompanions(int vGuestId, int vEventId, int vOccId, int vGuetType)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();
                DataTable ODT = new DataTable();
                ODT.Columns.Add("UserId", typeof(string));
                ODT.Columns.Add("FirstName", typeof(string));
                ODT.Columns.Add("LastName", typeof(string));
                ODT.Columns.Add("GroupId", typeof(string));
                ODT.Columns.Add("GroupName", typeof(string));
                ODT.Columns.Add("AdultStatus", typeof(string));

                string strSQL = "spGetGuestAttCompanions";
                SqlParameter[] pParam = new SqlParameter[4];
                // The guest id argument is sent under the name @UserId.
                pParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                pParam[0].Value = vGuestId;
                pParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[1].Value = vEventId;
                // @Occ_id and @GUestType are spelled as the procedure expects; named parameters
                // bind by name, so their spelling cannot be changed here alone.
                pParam[2] = new SqlParameter("@Occ_id", SqlDbType.BigInt);
                pParam[2].Value = vOccId;
                pParam[3] = new SqlParameter("@GUestType", SqlDbType.BigInt);
                pParam[3].Value = vGuetType;

                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, strSQL, pParam);
                while (dr.Read())
                {
                    // Every column is a string, so the group id and adult status arrive as text.
                    ODT.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Guest_Group_Id"], dr["Guest_Group"], dr["Adult_Status"]);
                }
                dr.Close();
                return ODT;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestCompanions :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

		/// <summary>
		/// Returns the users of the procedure's result for the event with their user type and
		/// creator, or null on failure.
		/// </summary>
		public DataTable GetEventBrideGroomDetails(int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();
                DataTable ODT = new DataTable();
                ODT.Columns.Add("UserId", typeof(int));
                ODT.Columns.Add("FirstName", typeof(string));
                ODT.Columns.Add("LastName", typeof(string));
                ODT.Columns.Add("UserTypeId", typeof(string));
                ODT.Columns.Add("CreatedBy", typeof(string));
                ODT.Columns.Add("CreateName", typeof(string));

                string strSQL = "spGetEventBrideGroomDetails";
                SqlParameter[] pParam = new SqlParameter[1];
                pParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[0].Value = vEventId;

                 conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, strSQL, pParam);
                while (dr.Read())
                {
                    // UserType_Id is exposed as UserTypeId, and the creator name is joined from
                    // CFirstName and CLastName with a space.
                    ODT.Rows.Add(dr["User_Id"],dr["FirstName"],dr["LastName"], dr["UserType_Id"], dr["CreatedBy"], dr["CFirstName"] + " " + dr["CLastName"]);
                }
                dr.Close();
                return ODT;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventBrideGroomDetails: " + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

		/// <summary>
		/// Returns the favourite guests of an occasion and event with their creators' names, or
		/// null on failure.
		/// </summary>
		public DataTable GetFavGuestList(int vOccId, int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();
                DataTable ODT = new DataTable();
                ODT.Columns.Add("UserId", typeof(int));
                ODT.Columns.Add("FirstName", typeof(string));
                ODT.Columns.Add("LastName", typeof(string));
                ODT.Columns.Add("AdultStatus", typeof(string));
                ODT.Columns.Add("CreatedBy", typeof(string));
                ODT.Columns.Add("CreatedName", typeof(string));

                string strSQL = "spGetFavGuestList";
                SqlParameter[] pParam = new SqlParameter[2];
                pParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                pParam[0].Value = vOccId;
                pParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[1].Value = vEventId;

                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, strSQL, pParam);
                while (dr.Read())
                {
                    ODT.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Adult_Status"], dr["CreatedBy"], dr["CFirstName"] + " " + dr["CLastName"]);
                }
                dr.Close();
                return ODT;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetFavGuestList :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Sets a guest's favourite status for an event to the given value; returns false on
        /// failure.
        /// </summary>
        public bool UpdateFavGuestFlag(int GuestId, int Status, int EventId)
        {
            try
            {
                ClearErrors();

                // The procedure is called by this exact name, and the call fails if the database
                // has no procedure spelled this way.
                string strSQL = "spUpdaetFavGuestFlag";
                SqlParameter[] pParam = new SqlParameter[3];
                pParam[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                pParam[0].Value = GuestId;
                pParam[1] = new SqlParameter("@Status", SqlDbType.Int);
                pParam[1].Value = Status;
                pParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[2].Value = EventId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, strSQL, pParam);
                return true;
            }
            catch (Exception ex)
            {
                // This method reports failure through ErrorFlag and ErrorLog, where the other
                // methods of this class set cErrorFlag and cErrorLog.
                ErrorFlag = true;
                ErrorLog = "DB_UpdateFavGuestFlag" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Passes an occasion's details to a procedure and returns the id it reports, or 0 on
        /// failure; vReorder defaults to 0 when the caller omits it.
        /// </summary>
        public int GetOccId(int vVenueId, DateTime vEventDate, DateTime vEventTime, string vEventName, string vDiscription, int vCreatedBy, DateTime vCreatedOn, int vEventId, int vIsMain,int vReorder=0)
        {
            try
            {
                ClearErrors();
                string strSQL = "sp_GetOccId";
                SqlParameter[] pParam = new SqlParameter[10];
                pParam[0] = new SqlParameter("@VenueId", SqlDbType.BigInt);
                pParam[0].Value = vVenueId;
                pParam[1] = new SqlParameter("@EventDate", SqlDbType.DateTime);
                // Only the date part of vEventDate is sent, so its time of day is discarded.
                pParam[1].Value = vEventDate.ToString("yyyy-MM-dd");
                pParam[2] = new SqlParameter("@EventTime", SqlDbType.DateTime);
                // The literal 1900-01-01 in the format is copied as written and only the hour and
                // minute come from vEventTime, so 14:30 is sent as "1900-01-01 14:30" and the date
                // part of vEventTime is discarded.
                pParam[2].Value = vEventTime.ToString("1900-01-01 HH:mm");
                pParam[3] = new SqlParameter("@EventName", SqlDbType.NVarChar,50);
                pParam[3].Value = vEventName;
                // No size is given, so the length is taken from the description value itself
                // rather than capped as the event name is.
                pParam[4] = new SqlParameter("@Discription", SqlDbType.NVarChar);
                pParam[4].Value = vDiscription;
                pParam[5] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                pParam[5].Value = vCreatedBy;
                pParam[6] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Unlike the update methods, the creation time comes from the caller, at
                // whole-second precision.
                pParam[6].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                pParam[7] = new SqlParameter("@EventId", SqlDbType.BigInt);
                pParam[7].Value = vEventId;
                // IsMain and Reorder are sent as TinyInt, whose range is 0 to 255, so a value
                // outside that range cannot be sent and ends the call with 0.
                pParam[8] = new SqlParameter("@IsMain", SqlDbType.TinyInt);
                pParam[8].Value = vIsMain;
                pParam[9] = new SqlParameter("@Reorder", SqlDbType.TinyInt);
                pParam[9].Value = vReorder;
                // The first column of the first row is taken as the id; a missing row converts to
                // 0, and a database null throws and is also returned as 0.
                int Id = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, strSQL, pParam));
                return Id;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_sp_GetOccId: " + ex.Message;
                // 0 doubles as the failure value, so callers must not treat it as a valid occasion
                // id.
                return 0;
            }
        }


    }
}
