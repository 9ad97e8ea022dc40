/*
 * Wraps a set of SQL Server stored procedures that read and write guests, their event and group
 * links, seating tables and chairs, mobile-number lookups and user roles for the partial
 * GuestDBHelper class. Each public method follows the same path: it calls ClearErrors, builds a
 * SqlParameter array, and runs one named procedure through the ocSql helper. Writes use
 * ExecuteNonQuery and return a bool, GetOccDate uses ExecuteScalar, and reads stream a
 * SqlDataReader into a DataTable whose columns are built by hand. No exception leaves these
 * methods; the catch blocks set the shared cErrorFlag and cErrorLog fields and return false, null
 * or a fixed fallback date.
 */
using System;
using System.Security.Cryptography;
using System.Data;

using Core;
using ErrorHandler;
using Budgets;
using System.Data.SqlClient;

namespace Guest
{
    public partial class GuestDBHelper
    {
        /// <summary>
        /// Sends the user id, contact number and email to spUpdateGuestMaster; returns true once
        /// the call completes without an exception and false after recording the error.
        /// </summary>
        public bool UpdateGuestMaster(int vUserId, string vContactNo, string vEmail)
        {
            try
            {
                // Called first in every method here, before any parameter is built; after a false,
                // null or fallback return, callers read cErrorFlag and cErrorLog, which the catch
                // block sets.
                ClearErrors();
                String lcStoreProc = "spUpdateGuestMaster";
                SqlParameter[] parameters = new SqlParameter[3];
                // The C# int widens without loss into the BigInt parameter, so a user id of 42
                // reaches the procedure as 42.
                parameters[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[0].Value = vUserId;
                // With a declared size of 50, ADO.NET truncates a longer string value to 50
                // characters, so an over-long contact number is cut rather than rejected on this
                // side.
                parameters[1] = new SqlParameter("@ContactNo", SqlDbType.NVarChar, 50);
                parameters[1].Value = vContactNo;
                parameters[2] = new SqlParameter("@Email", SqlDbType.NVarChar, 100);
                parameters[2].Value = vEmail;
                // Receives a connection string rather than an open SqlConnection, so this write
                // method holds no connection of its own and has nothing to close in a finally
                // block.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lcStoreProc, parameters);
                // True only says that no exception was thrown; the affected-row count is not
                // checked, so an id that matches no row still returns true.
                return true;
            }
            catch (Exception ex)
            {
                // The message is prefixed with the method tag so the logged text names which
                // procedure wrapper failed.
                cErrorFlag = true;
                cErrorLog = "DB_UpdateGuestMaster :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes the group and guest type for one user within one event through
        /// spUpdateUserEventGroup; the result is true on completion and false after recording the
        /// error.
        /// </summary>
        public bool UpdateUserEventGroup(int vUserId, int vEventId, int vGroupId, int vGuestType)
        {
            try
            {
                ClearErrors();
                String lcStoreProc = "spUpdateUserEventGroup";
                SqlParameter[] parameters = new SqlParameter[4];
                parameters[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[0].Value = vUserId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;
                // GroupId and GuestType are declared as Int here, while the read methods below
                // pass GroupId and GuestType as BigInt.
                parameters[2] = new SqlParameter("@GroupId", SqlDbType.Int);
                parameters[2].Value = vGroupId;
                parameters[3] = new SqlParameter("@GuestType", SqlDbType.Int);
                parameters[3].Value = vGuestType;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lcStoreProc, parameters);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateUserEventGroup :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Passes a table id and guest id to spStoreTableChairs; the boolean result follows the
        /// same rule as the other write methods.
        /// </summary>
        public bool StoreTableChairs(int vTableId, int vGuestId)
        {
            try
            {
                ClearErrors();
                String lcStoreProc = "spStoreTableChairs";
                SqlParameter[] parameters = new SqlParameter[2];
                parameters[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                parameters[0].Value = vTableId;
                parameters[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                parameters[1].Value = vGuestId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lcStoreProc, parameters);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreTableChairs :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists guests for one occasion and event; returns a populated table, an empty table when
        /// the procedure yields no rows, or null when any step throws.
        /// </summary>
        public DataTable GetAllGuest(int vOccId, int vEventId)
        {
            // Declared outside the try so the finally block can reach it; it stays null if the try
            // fails before OpenDatabaseConnection returns.
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                // Only UserId is given a type; every other column added without one defaults to
                // string, so values such as GenderId are stored as text.
                otable.Columns.Add("UserId", typeof(int));
                otable.Columns.Add("FirstName");
                otable.Columns.Add("LastName");
                otable.Columns.Add("AdultStatus");
                otable.Columns.Add("CreatedBy");
                otable.Columns.Add("CreatedName");
                otable.Columns.Add("GenderId");
                otable.Columns.Add("Gender");

                String lcStoreProc = "spGetAllGuest";
                SqlParameter[] parameters = new SqlParameter[2];
                parameters[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parameters[0].Value = vOccId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;

                // Unlike the write methods, reads open a connection explicitly, because the
                // SqlDataReader needs it to stay open until every row has been read.
                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                // Each Read call moves to the next result row; when the procedure returns no rows
                // the loop never runs and the empty table is still returned.
                while (dr.Read())
                {
                    // Values are matched to columns by position, so their order must follow the
                    // Columns.Add calls above. CreatedName joins two fields with a space, for
                    // example "Ann" and "Lee" give "Ann Lee"; a DBNull field adds as an empty
                    // string, giving " Lee".
                    otable.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Adult_Status"], dr["CreatedBy"], dr["CFirstName"] + " " + dr["CLastName"], dr["GenderId"], dr["Gender"]);
                }
                // The reader is closed before returning; the finally block then closes the
                // connection that the reader was using.
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAllGuest :" + ex.Message;
                // Null separates a failure from a query that simply matched nothing, which returns
                // an empty table.
                return null;
            }
            finally
            {
                // Runs on both the success and the failure path, including when oconn is still
                // null.
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Like GetAllGuest but also passes a user id and builds only six columns, with no GenderId
        /// or Gender.
        /// </summary>
        public DataTable GetAllGuestUserWise(int vOccId, int vEventId, int vUserId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                otable.Columns.Add("UserId", typeof(int));
                otable.Columns.Add("FirstName");
                otable.Columns.Add("LastName");
                otable.Columns.Add("AdultStatus");
                otable.Columns.Add("CreatedBy");
                otable.Columns.Add("CreatedName");

                // The procedure name is used exactly as written here, without the sp prefix that
                // the other calls in this class carry.
                String lcStoreProc = "GetAllGuestUserWise";
                SqlParameter[] parameters = new SqlParameter[3];
                parameters[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parameters[0].Value = vOccId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;
                parameters[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[2].Value = vUserId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                while (dr.Read())
                {
                    otable.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Adult_Status"], dr["CreatedBy"], dr["CFirstName"] + " " + dr["CLastName"]);
                }
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAllGuestUserWise :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Lists companion guests for one user within an occasion and event, with gender included;
        /// failure handling matches the other readers.
        /// </summary>
        public DataTable GetAllGuestCompanion(int vOccId, int vEventId, int vUserId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                otable.Columns.Add("UserId", typeof(int));
                otable.Columns.Add("FirstName");
                otable.Columns.Add("LastName");
                // Here GenderId and Gender come before AdultStatus, unlike GetAllGuest, so code
                // that reads these rows by column index gets a different order than it would from
                // GetAllGuest.
                otable.Columns.Add("GenderId");
                otable.Columns.Add("Gender");
                otable.Columns.Add("AdultStatus");
                otable.Columns.Add("CreatedBy");
                otable.Columns.Add("CreatedName");

                String lcStoreProc = "spGetAllGuestCompanion";
                SqlParameter[] parameters = new SqlParameter[3];
                // The parameters are listed in a different order than in the other readers; for a
                // stored procedure call, SqlClient binds them by parameter name, so the array
                // order does not matter.
                parameters[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[0].Value = vUserId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;
                parameters[2] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parameters[2].Value = vOccId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                while (dr.Read())
                {
                    // The positional order here must match the column order of this table, with
                    // gender fields placed before Adult_Status.
                    otable.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["GenderId"], dr["Gender"], dr["Adult_Status"], dr["CreatedBy"], dr["CFirstName"] + " " + dr["CLastName"]);
                }
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAllGuestCompanion :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Lists guests for one group within an occasion and event and returns the same six columns
        /// as GetAllGuestUserWise.
        /// </summary>
        public DataTable GetAllGuestGroupWise(int vOccId, int vEventId, int vGroupId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                otable.Columns.Add("UserId", typeof(int));
                otable.Columns.Add("FirstName");
                otable.Columns.Add("LastName");
                otable.Columns.Add("AdultStatus");
                otable.Columns.Add("CreatedBy");
                otable.Columns.Add("CreatedName");

                String lcStoreProc = "spGetAllGuestGroupWise";
                SqlParameter[] parameters = new SqlParameter[3];
                parameters[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parameters[0].Value = vOccId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;
                // GroupId is sent as BigInt here, while UpdateUserEventGroup writes it as Int; the
                // int argument fits either type.
                parameters[2] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                parameters[2].Value = vGroupId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                while (dr.Read())
                {
                    otable.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Adult_Status"], dr["CreatedBy"], dr["CFirstName"] + " " + dr["CLastName"]);
                }
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAllGuestGroupWise :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Narrows the group listing further by user id, passing four parameters to
        /// spGetAllGuestGroupUserId.
        /// </summary>
        public DataTable GetAllGuestGroupUserId(int vOccId, int vEventId, int vGroupId, int vUserId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                otable.Columns.Add("UserId", typeof(int));
                otable.Columns.Add("FirstName");
                otable.Columns.Add("LastName");
                otable.Columns.Add("AdultStatus");
                otable.Columns.Add("CreatedBy");
                otable.Columns.Add("CreatedName");

                String lcStoreProc = "spGetAllGuestGroupUserId";
                SqlParameter[] parameters = new SqlParameter[4];
                parameters[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parameters[0].Value = vOccId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;
                parameters[2] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                parameters[2].Value = vGroupId;
                parameters[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[3].Value = vUserId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                while (dr.Read())
                {
                    otable.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Adult_Status"], dr["CreatedBy"], dr["CFirstName"] + " " + dr["CLastName"]);
                }
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAllGuestGroupUserId :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Adds a guest-type filter to the group and user listing; the five values are passed
        /// through unchanged and the six-column row shape stays the same.
        /// </summary>
        public DataTable GetAllGuestGroupUserCompanion(int vOccId, int vEventId, int vGroupId, int vUserId, int vGuestType)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                otable.Columns.Add("UserId", typeof(int));
                otable.Columns.Add("FirstName");
                otable.Columns.Add("LastName");
                otable.Columns.Add("AdultStatus");
                otable.Columns.Add("CreatedBy");
                otable.Columns.Add("CreatedName");

                String lcStoreProc = "spGetAllGuestGroupUserCompanion";
                SqlParameter[] parameters = new SqlParameter[5];
                parameters[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parameters[0].Value = vOccId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;
                parameters[2] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                parameters[2].Value = vGroupId;
                parameters[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[3].Value = vUserId;
                // GuestType is BigInt in this call but Int in UpdateUserEventGroup; the same int
                // argument fits both types.
                parameters[4] = new SqlParameter("@GuestType", SqlDbType.BigInt);
                parameters[4].Value = vGuestType;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                while (dr.Read())
                {
                    otable.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Adult_Status"], dr["CreatedBy"], dr["CFirstName"] + " " + dr["CLastName"]);
                }
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAllGuestGroupUserCompanion :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Returns the guests that spGetChairAllocatUser reports for an occasion and event, as id
        /// and adult status pairs.
        /// </summary>
        public DataTable GetChairAllocatUser(int vOccId, int vEventId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                otable.Columns.Add("UserId", typeof(int));
                // Both columns are typed int, so Rows.Add converts each reader value to int; a
                // value that cannot convert throws, and the catch then returns null.
                otable.Columns.Add("AdultStatus", typeof(int));

                String lcStoreProc = "spGetChairAllocatUser";
                SqlParameter[] parameters = new SqlParameter[2];
                parameters[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parameters[0].Value = vOccId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                while (dr.Read())
                {
                    // The Guest_Id field fills the column named UserId, so callers see guest ids
                    // under that name.
                    otable.Rows.Add(dr["Guest_Id"], dr["Adult_Status"]);
                }
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetChairAllocatUser :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Same two-column shape as GetChairAllocatUser, with an added user id filter passed to
        /// spGetChairAllocatUserUserWise.
        /// </summary>
        public DataTable GetChairAllocatUserUserWise(int vOccId, int vEventId, int vUserId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                otable.Columns.Add("UserId", typeof(int));
                otable.Columns.Add("AdultStatus", typeof(int));

                String lcStoreProc = "spGetChairAllocatUserUserWise";
                SqlParameter[] parameters = new SqlParameter[3];
                parameters[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parameters[0].Value = vOccId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;
                parameters[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[2].Value = vUserId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                while (dr.Read())
                {
                    otable.Rows.Add(dr["Guest_Id"], dr["Adult_Status"]);
                }
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetChairAllocatUserUserWise :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Same two-column shape again, with the procedure name spGetChairAllocatUserComapnion used
        /// as spelled here, taking occasion, event and user ids.
        /// </summary>
        public DataTable GetChairAllocatUserComapnion(int vOccId, int vEventId, int vUserId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                otable.Columns.Add("UserId", typeof(int));
                otable.Columns.Add("AdultStatus", typeof(int));

                String lcStoreProc = "spGetChairAllocatUserComapnion";
                SqlParameter[] parameters = new SqlParameter[3];
                parameters[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parameters[0].Value = vOccId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;
                parameters[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[2].Value = vUserId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                while (dr.Read())
                {
                    otable.Rows.Add(dr["Guest_Id"], dr["Adult_Status"]);
                }
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetChairAllocatUserComapnion :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Reads one date for an occasion through ExecuteScalar. Returns the converted value on
        /// success, and the fixed fallback built in the catch block on failure.
        /// </summary>
        public DateTime GetOccDate(int vOccId)
        {
            try
            {
                ClearErrors();
                String lcStoreProc = "spGetOccDate";
                SqlParameter[] parameters = new SqlParameter[1];
                parameters[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parameters[0].Value = vOccId;
                // Convert.ToDateTime maps a null object to DateTime.MinValue instead of throwing,
                // while a DBNull or non-date value throws and leads to the catch. A missing value
                // can therefore come back as either MinValue or the fallback, depending on what
                // the scalar call yields.
                DateTime ldDate =Convert.ToDateTime(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lcStoreProc, parameters));
                return ldDate;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccDate :" + ex.Message;
                // Callers can spot this fallback only by comparing against the same constructed
                // value or by checking cErrorFlag.
                return new DateTime(1900, 1, 1);
            }
        }

        /// <summary>
        /// Lists chairs for an occasion and event as chair id and table id pairs.
        /// </summary>
        public DataTable GetEmptyChairList(int vOccId, int vEventId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                // Neither column is typed, so both ids are stored as strings; callers that need
                // numbers must convert them.
                otable.Columns.Add("ChairId");
                otable.Columns.Add("TableId");

                String lcStoreProc = "spGetEmptyChairList";
                SqlParameter[] parameters = new SqlParameter[2];
                parameters[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parameters[0].Value = vOccId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                while (dr.Read())
                {
                    // The procedure's Id field becomes ChairId and Table_Id becomes TableId,
                    // matched by position.
                    otable.Rows.Add(dr["Id"], dr["Table_Id"]);
                }
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEmptyChairList :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Same output as GetEmptyChairList, with a user id added to the procedure's filter.
        /// </summary>
        public DataTable GetEmptyChairListUserWise(int vOccId, int vEventId, int vUserId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                otable.Columns.Add("ChairId");
                otable.Columns.Add("TableId");

                String lcStoreProc = "spGetEmptyChairListUserWise";
                SqlParameter[] parameters = new SqlParameter[3];
                parameters[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parameters[0].Value = vOccId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;
                parameters[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[2].Value = vUserId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                while (dr.Read())
                {
                    otable.Rows.Add(dr["Id"], dr["Table_Id"]);
                }
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEmptyChairListUserWise :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Looks up accounts by mobile number; an empty table means the procedure found no match,
        /// and null means the call failed.
        /// </summary>
        public DataTable CheckMobileNumber(string vMobileNumber)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                // All five columns are untyped, so the id and role id arrive as strings.
                otable.Columns.Add("UserId");
                otable.Columns.Add("MobileNo");
                otable.Columns.Add("UserEmail");
                otable.Columns.Add("HashKey");
                otable.Columns.Add("UserRole");

                String lcStoreProc = "spCheckMobileNo";
                SqlParameter[] parameters = new SqlParameter[1];
                // The number is sent as NVarChar(50); a longer value is truncated to 50 characters
                // before it reaches the procedure.
                parameters[0] = new SqlParameter("@MobileNo", SqlDbType.NVarChar,50);
                parameters[0].Value = vMobileNumber;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                while (dr.Read())
                {
                    // PhoneNumber fills MobileNo and Role_Id fills UserRole; the other fields keep
                    // their names.
                    otable.Rows.Add(dr["Id"], dr["PhoneNumber"], dr["UserEmail"], dr["HashKey"],dr["Role_Id"]);
                }
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckMobileNumber :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Returns the link rows that spCheckUserEvent reports for a user and event; callers can
        /// test for an empty table to tell whether the link exists.
        /// </summary>
        public DataTable CheckUserEvent(int vUserId, int vEventId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                otable.Columns.Add("UsEveId");
                otable.Columns.Add("UserId");
                otable.Columns.Add("EventId");

                String lcStoreProc = "spCheckUserEvent";
                SqlParameter[] parameters = new SqlParameter[2];
                parameters[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[0].Value = vUserId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                while (dr.Read())
                {
                    // The procedure's Id field becomes UsEveId, and User_Id and Event_Id fill the
                    // other two columns.
                    otable.Rows.Add(dr["Id"], dr["User_Id"], dr["Event_Id"]);
                }
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckUserEvent :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }
        /// <summary>
        /// Takes the event id before the user id, the reverse of CheckUserEvent, so callers must
        /// watch the argument order; the call returns user, event and role columns.
        /// </summary>
        public DataTable CheckUserEventRole(int vEventId,int vUserId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable otable = new DataTable();
                otable.Columns.Add("UserId");
                otable.Columns.Add("EventId");
                otable.Columns.Add("RoleId");

                String lcStoreProc = "spCheckUserEventRole";
                SqlParameter[] parameters = new SqlParameter[2];
                // Bound by name, so the swapped argument order only matters at the C# call site,
                // not in the array.
                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[0].Value = vEventId;
                parameters[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[1].Value = vUserId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, lcStoreProc, parameters);
                while (dr.Read())
                {
                    // The EventId column is filled from the reader's Account_Id field, not from an
                    // Event_Id field.
                    otable.Rows.Add(dr["User_Id"], dr["Account_Id"], dr["Role_Id"]);
                }
                dr.Close();
                return otable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckUserEventRole :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Inserts or stores one guest for an event through spStoreEventGuest with eleven
        /// parameters: the ten arguments plus a creation time taken from the local clock.
        /// </summary>
        public bool StoreEventGuest(int vUserId,int vEventId,string vFirstName,string vLastName,string vUserAddress,
            int vGenderId, int vAdultStatus, int vCreatedBy, string vDialingCode, int vFavFlag)
        {
            try
            {
                ClearErrors();
                String lcStoreProc = "spStoreEventGuest";
                // The array has eleven slots because CreatedOn is added here rather than passed in
                // by the caller.
                SqlParameter[] parameters = new SqlParameter[11];
                parameters[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[0].Value = vUserId;
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;
                // The name and address parameters are capped at 100 characters; ADO.NET truncates
                // longer strings. A null string leaves Value null, which ADO.NET treats as a
                // parameter not supplied rather than as SQL NULL.
                parameters[2] = new SqlParameter("@FirstName", SqlDbType.NVarChar,100);
                parameters[2].Value = vFirstName;
                parameters[3] = new SqlParameter("@LastName", SqlDbType.NVarChar, 100);
                parameters[3].Value = vLastName;
                parameters[4] = new SqlParameter("@UserAddress", SqlDbType.NVarChar, 100);
                parameters[4].Value = vUserAddress;
                parameters[5] = new SqlParameter("@GenderId", SqlDbType.Int);
                parameters[5].Value = vGenderId;
                parameters[6] = new SqlParameter("@AdultStatus", SqlDbType.Int);
                parameters[6].Value = vAdultStatus;
                parameters[7] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parameters[7].Value = vCreatedBy;
                parameters[8] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The local time is formatted as text and then converted back for the DateTime
                // parameter, so fractional seconds are dropped; 14:05:09.873 is sent as 14:05:09.
                parameters[8].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                parameters[9] = new SqlParameter("@DialingCode", SqlDbType.NVarChar,50);
                parameters[9].Value = vDialingCode;
                parameters[10] = new SqlParameter("@FavFlag", SqlDbType.Int);
                // vFavFlag is already an int, so the conversion passes its value through
                // unchanged, for example 1 stays 1.
                parameters[10].Value = Convert.ToInt32(vFavFlag);
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lcStoreProc, parameters);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreEventGuest :" + ex.Message;
                return false;
            }
        }
    }
}
