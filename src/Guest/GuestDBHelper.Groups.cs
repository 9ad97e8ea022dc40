/*
 * Wraps stored procedures for tasks, guest groups, guest details, drink types and email checks.
 * Each method builds an array of SqlParameter objects, runs one procedure through the shared ocSql
 * helper, and turns the outcome into a bool, a scalar or a DataTable. Every method first calls
 * ClearErrors. On any exception it sets cErrorFlag, writes cErrorLog with a method-specific
 * prefix, and returns false, null, an empty string or 0 instead of throwing. Reader-based methods
 * open their own connection, copy each row into a DataTable with fixed column names, and close the
 * connection in a finally block. Write and scalar methods pass ocSql.connString() instead.
 */
using System;
using Core;
using System.Data.SqlClient;
using System.Data;
using Budgets;
using Event;

namespace Guest
{
    public partial class GuestDBHelper
    {
        /// <summary>
        /// Stores one task through spStoreTaskMgnt using fifteen parameters. The return value is
        /// true once the procedure runs without an exception and false after the exception text is
        /// logged. Because the count returned by ExecuteNonQuery is never read, true does not show
        /// how many rows changed.
        /// </summary>
        public bool StoreTaskMgnt(string vTaskName, int vTaskPriority, DateTime vTaskDate, int vTaskCatId, string vNote, int vAssignToId, int vIsDone,
                                    int vUserId, DateTime vCreatedOn, int vEventId, DateTime vRemindme, int vTaskDefId, DateTime vTaskTime, DateTime vRemindDate)
        {
            try
            {
                ClearErrors();
                string cSp = "spStoreTaskMgnt";
                // The array length must match the fifteen assignments below. Adding a parameter
                // without enlarging the array throws IndexOutOfRangeException, and the catch turns
                // that into a false return with a logged message.
                SqlParameter[] param = new SqlParameter[15];
                param[0] = new SqlParameter("@TaskName", SqlDbType.NVarChar);
                param[0].Value = vTaskName;
                param[1] = new SqlParameter("@TaskPriority", SqlDbType.TinyInt);
                param[1].Value = vTaskPriority;
                param[2] = new SqlParameter("@TaskDate", SqlDbType.DateTime);
                // Only the calendar day is sent. The yyyy-MM-dd text drops the time of day, so a
                // task date carrying any hour reaches the parameter as that day at midnight.
                param[2].Value = vTaskDate.ToString("yyyy-MM-dd");
                param[3] = new SqlParameter("@TaskCatId", SqlDbType.Int);
                param[3].Value = vTaskCatId;
                // @Note has an explicit size of 100 characters, so a longer note is cut to that
                // length when the command is sent.
                param[4] = new SqlParameter("@Note", SqlDbType.NVarChar,100);
                param[4].Value = vNote;
                param[5] = new SqlParameter("@AssignToId", SqlDbType.Int);
                param[5].Value = vAssignToId;
                param[6] = new SqlParameter("@IsDone", SqlDbType.TinyInt);
                param[6].Value = vIsDone;
                // @UserId is declared BigInt while vUserId is an int, so every value fits. The
                // same widening applies to the other BigInt parameters in this file.
                param[7] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[7].Value = vUserId;
                param[8] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // CreatedOn is turned into text with whole-second precision, so any fraction of a
                // second in vCreatedOn is not passed.
                param[8].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                param[9] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[9].Value = vEventId;
                param[10] = new SqlParameter("@RemindMe", SqlDbType.DateTime);
                // Only hour and minute text is passed for @RemindMe, so the date part and seconds
                // of vRemindme are dropped. The reminder's day travels separately in @RemindDate.
                // For example, a value at 14:05:30 on any day is sent as "14:05".
                param[10].Value = vRemindme.ToString("HH:mm");
                param[11] = new SqlParameter("@DefaultEntry", SqlDbType.TinyInt);
                // DefaultEntry is always the string "0", converted to TinyInt when the command
                // runs. Callers cannot set it through this method.
                param[11].Value = "0";
                param[12] = new SqlParameter("@TaskDefId", SqlDbType.Int);
                param[12].Value = vTaskDefId;
                param[13] = new SqlParameter("@TaskTime", SqlDbType.DateTime);
                // Like RemindMe, TaskTime carries only hours and minutes. The task's day comes
                // from @TaskDate and the reminder's day from @RemindDate below.
                param[13].Value = vTaskTime.ToString("HH:mm");
                param[14] = new SqlParameter("@RemindDate", SqlDbType.DateTime);
                param[14].Value = vRemindDate.ToString("yyyy-MM-dd");
                // The helper's return value is ignored, so the bool result only reports whether an
                // exception occurred.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSp, param);
                return true;
            }
            catch (Exception e)
            {
                // The flag and the prefixed message stay set until the next call on this instance
                // runs ClearErrors, so read them before making another call.
                cErrorFlag = true;
                cErrorLog = "DB_StoreTaskMgnt :" + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads one value from spGetGroupName for a group within an event. Convert.ToString turns
        /// both a missing result and a database NULL into an empty string. An empty return can
        /// therefore mean no group, an empty name, or a failure, and only ErrorFlag identifies the
        /// failure case.
        /// </summary>
        public string GetGroupName(int vGroupId, int vEventId)
        {
            try
            {
                ClearErrors();
                string cSp = "spGetGroupName";
                SqlParameter[] param = new SqlParameter[2];
                // Both int arguments are widened into BigInt parameters. Stored procedure
                // parameters bind by name, so the order of the array entries does not matter.
                param[0] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                param[0].Value = vGroupId;
                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;
                // ExecuteScalar returns only the first column of the first row. Any further rows
                // or columns the procedure produces are ignored.
                string name = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(),CommandType.StoredProcedure, cSp, param));
                return name;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGroupName :" + e.Message;
                return string.Empty;
            }
        }
        /// <summary>
        /// Lists drink types from spGetDrinkTypeJson as rows of DrinkId and DrinkType. The result
        /// is a DataTable; no JSON text is produced here.
        /// </summary>
        public DataTable GetDrinkTypeJson()
        {
            // Declared outside the try so the finally block can reach whatever connection was
            // opened, even when the reader or a column lookup throws.
            SqlConnection sqlConn = null;
            try
            {
                ClearErrors();
                DataTable dtDrink = new DataTable();
                dtDrink.Columns.Add("DrinkId");
                dtDrink.Columns.Add("DrinkType");
                string cSp = "spGetDrinkTypeJson";
                sqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(sqlConn, CommandType.StoredProcedure, cSp,null);

                while (dr.Read())
                {
                    // Both columns were added without a type, so the values are stored as strings.
                    // If the result set lacks an Id or Drink_Type column, the indexer throws
                    // IndexOutOfRangeException and the method returns null.
                    dtDrink.Rows.Add(dr["Id"], dr["Drink_Type"]);
                }
                dr.Close();
                return dtDrink;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetDrinkTypeJson :" + e.Message;
                // A null return signals failure, while an empty table means the procedure returned
                // no rows. Callers must test for null before touching Rows.
                return null;
            }
            finally
            {
                // Runs on both the success and the failure path. sqlConn is still null here if
                // OpenDatabaseConnection itself threw.
                ocSql.CloseDatabaseConncetion(sqlConn);
            }
        }
        /// <summary>
        /// Updates a guest's first and last name, adult status and dialing code for one event
        /// through spUpdateEventGuestDetails. It records vUpdatedBy and stamps the update with the
        /// current local time rather than a caller-supplied value.
        /// </summary>
        public bool UpdateEventGuestDetails(int vUserId, int vEventId, string vFirstName, string vLastName, int vAdultStatus,
                                            int vUpdatedBy, string vDialingCode)
        {
            try
            {
                ClearErrors();
                string cSp = "spUpdateEventGuestDetails";
                // There are eight slots for seven arguments. The eighth, @UpdatedOn, is filled
                // from the clock below.
                SqlParameter[] param = new SqlParameter[8];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;
                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;
                // Both names are sized at 100 characters and the dialing code at 50, so longer
                // strings are cut to those lengths when sent.
                param[2] = new SqlParameter("@FirstName", SqlDbType.NVarChar,100);
                param[2].Value = vFirstName;
                param[3] = new SqlParameter("@LastName", SqlDbType.NVarChar, 100);
                param[3].Value = vLastName;
                param[4] = new SqlParameter("@AdultStatus", SqlDbType.Int);
                param[4].Value = vAdultStatus;
                param[5] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                param[5].Value = vUpdatedBy;
                param[6] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // DateTime.Now reads the local clock of the machine running this code. The value
                // is formatted to whole seconds before it is sent.
                param[6].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                param[7] = new SqlParameter("@DialingCode", SqlDbType.NVarChar, 50);
                param[7].Value = vDialingCode;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSp, param);
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateEventGuestDetails :" + e.Message;
                return false;
            }
        }

          /// <summary>
          /// A narrower form of UpdateEventGuestDetails. It sends only the user, event, two name
          /// parts and dialing code to spUpdateEventGuestUserName, with no adult status, updater id
          /// or update time.
          /// </summary>
          public bool UpdateEventGuestUserName(int vUserId, int vEventId, string vFirstName, string vLastName, string vDialingCode)
          {
              try
              {
                  ClearErrors();
                  string cSp = "spUpdateEventGuestUserName";
                  SqlParameter[] param = new SqlParameter[5];
                  param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                  param[0].Value = vUserId;
                  param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                  param[1].Value = vEventId;
                  param[2] = new SqlParameter("@FirstName", SqlDbType.NVarChar, 100);
                  param[2].Value = vFirstName;
                  param[3] = new SqlParameter("@LastName", SqlDbType.NVarChar, 100);
                  param[3].Value = vLastName;
                  param[4] = new SqlParameter("@DialingCode", SqlDbType.NVarChar, 50);
                  param[4].Value = vDialingCode;
                  ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSp, param);
                  return true;
              }
              catch (Exception e)
              {
                  cErrorFlag = true;
                  cErrorLog = "DB_UpdateEventGuestUserName :" + e.Message;
                  return false;
              }
          }
        /// <summary>
        /// Sends the event, guest and group ids to spUpdateGuestGroup. It returns true whenever no
        /// exception is raised, including when the procedure changes no row.
        /// </summary>
        public bool UpdateGuestGroup(int vEventId, int vGuestId, int vGroupId)
        {
              try
              {
                  ClearErrors();
                  string cSp = "spUpdateGuestGroup";
                  SqlParameter[] param = new SqlParameter[3];
                  param[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                  param[0].Value = vEventId;
                  param[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                  param[1].Value = vGuestId;
                  param[2] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                  param[2].Value = vGroupId;
                  ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSp, param);
                  return true;
              }
              catch (Exception e)
              {
                  cErrorFlag = true;
                  cErrorLog = "DB_UpdateGuestGroup :" + e.Message;
                  return false;
              }
        }

        /// <summary>
        /// This method has no branching of its own. The five values go unchanged to
        /// spAddEditGuestGroupMaster, and the result is true whenever the call does not throw.
        /// </summary>
        public bool AddEditGuestGroupMaster(int EventGroupId, string Name,  int vCreatedBy, int vEventId, int vGroupId)
        {
            try
            {
                ClearErrors();
                string cSp = "spAddEditGuestGroupMaster";
                SqlParameter[] param = new SqlParameter[5];
                // EventGroupId binds to @Id and vCreatedBy binds to @UserId. Argument names and
                // parameter names differ, so keep this mapping intact when editing.
                param[0] = new SqlParameter("@Id", SqlDbType.BigInt);
                param[0].Value = EventGroupId;
                // No size is given, so the parameter length is taken from the Name value at send
                // time rather than capped.
                param[1] = new SqlParameter("@Name", SqlDbType.NVarChar);
                param[1].Value = Name;
                param[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[2].Value = vCreatedBy;
                param[3] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[3].Value = vEventId;
                // @GroupId is declared Int, while @Id and @EventId are BigInt.
                param[4] = new SqlParameter("@GroupId", SqlDbType.Int);
                param[4].Value = vGroupId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSp, param);
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_AddEditGuestGroupMaster:" + e.Message;
                return false;
            }
        }
        /// <summary>
        /// Sends the event group row id, user and event to spDeleteGuestGroupMaster. Like the
        /// add/edit call, it returns true whenever no exception is raised, even if nothing matched.
        /// </summary>
        public bool DeleteGuestGroupMaster(int EventGroupId, int vCreatedBy,int vEventId)
        {
            try
            {
                ClearErrors();
                string cSp = "spDeleteGuestGroupMaster";
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@Id", SqlDbType.BigInt);
                param[0].Value = EventGroupId;
                param[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[1].Value = vCreatedBy;
                param[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[2].Value = vEventId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSp, param);
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_DeleteGuestGroupMaster:" + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads event users from spGetEventUserAddLUser, filtered by vSearchStr and ordered
        /// according to vOrderBy as the procedure reads it. Each row carries the user's group,
        /// creator name, favourite flag and guest type.
        /// </summary>
        public DataTable GetEventUserAddLUser(int vEventId,int vOrderBy, string vSearchStr, int vUserId)
        {
            SqlConnection sqlConn = null;
            try
            {
                ClearErrors();
                DataTable dtUsers = new DataTable();
                dtUsers.Columns.Add("UserId");
                dtUsers.Columns.Add("FirstName");
                dtUsers.Columns.Add("LastName");
                // GuestGroupId is the only typed column (int), so callers can compare or sort it
                // numerically. A value that cannot convert to int makes Rows.Add throw, and the
                // method returns null. A database NULL is stored as DBNull.
                dtUsers.Columns.Add("GuestGroupId",typeof(int));
                dtUsers.Columns.Add("CreatedName");
                dtUsers.Columns.Add("FavoriteFlag");
                dtUsers.Columns.Add("GuestType");
                string cSp = "spGetEventUserAddLUser";
                SqlParameter[] param = new SqlParameter[4];
                param[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[0].Value = vEventId;
                param[1] = new SqlParameter("@Orderby", SqlDbType.Int);
                param[1].Value = vOrderBy;
                // The procedure parameter is spelled @SerchStr and must keep that spelling to
                // bind. The search text is capped at 50 characters.
                param[2] = new SqlParameter("@SerchStr", SqlDbType.NVarChar,50);
                param[2].Value = vSearchStr;
                param[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[3].Value = vUserId;
                sqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(sqlConn, CommandType.StoredProcedure, cSp, param);

                while (dr.Read())
                {
                    // Values are placed by position into the seven columns. CreatedName joins the
                    // creator's UFirstName and ULastName with a space. A NULL part converts to an
                    // empty string, so first name A with a NULL last name gives "A ".
                    dtUsers.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Guest_Group_Id"], dr["UFirstName"] + " " + dr["ULastName"],dr["FavoriteFlag"],dr["Guest_Type"]);
                }
                dr.Close();
                return dtUsers;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventUserAddLUser :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConn);
            }

        }

        /// <summary>
        /// Returns the groups of one event as GGroupId, GGroupName and GMasterId, all stored as
        /// strings because the columns are untyped.
        /// </summary>
        public DataTable GetEventGroupMaster(int vEventId)
        {
            SqlConnection sqlConn = null;
            try
            {
                ClearErrors();
                DataTable dtGroups = new DataTable();
                dtGroups.Columns.Add("GGroupId");
                dtGroups.Columns.Add("GGroupName");
                dtGroups.Columns.Add("GMasterId");
                string cSp = "spGetEventGroupMaster";
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[0].Value = vEventId;
                sqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(sqlConn, CommandType.StoredProcedure, cSp, param);

                while (dr.Read())
                {
                    // Id fills GGroupId and GroupMaster_Id fills GMasterId, so each row carries
                    // both identifiers for the group.
                    dtGroups.Rows.Add(dr["Id"], dr["Group_Name"],dr["GroupMaster_Id"]);
                }
                dr.Close();
                return dtGroups;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventGroupMaster :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConn);
            }

        }
        /// <summary>
        /// Reads one id from spGetEventGroupIdByGroupId. Convert.ToInt32 turns a missing result
        /// into 0. A database NULL throws InvalidCastException, which the catch also reports as 0,
        /// so only ErrorFlag tells the two apart.
        /// </summary>
        public int GetEventGroupIdByGroupId(int vEventId,int vGroupId)
        {
            try
            {
                ClearErrors();
                string cSp = "spGetEventGroupIdByGroupId";
                SqlParameter[] param = new SqlParameter[2];
                param[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[0].Value = vEventId;
                param[1] = new SqlParameter("@GroupId", SqlDbType.Int);
                param[1].Value = vGroupId;
                // A result larger than int.MaxValue would make Convert.ToInt32 throw
                // OverflowException, which is likewise returned as 0.
                int Id = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSp, param));
                return Id;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventGroupIdByGroupId :" + e.Message;
                return 0;
            }
        }

        /// <summary>
        /// Returns one row per id that spCheckEmailexits finds for the email. An empty table means
        /// no match and null means the call failed.
        /// </summary>
        public DataTable CheckEmailexits(string vUserEmail)
        {
            SqlConnection sqlConn = null;
            try
            {
                ClearErrors();
                DataTable dtEmail = new DataTable();
                dtEmail.Columns.Add("UserId");
                dtEmail.Columns.Add("Flag");
                string cSp = "spCheckEmailexits";
                SqlParameter[] param = new SqlParameter[1];
                // The email is sent as NVarChar with a size of 50, so a longer address is cut
                // before it reaches the procedure.
                param[0] = new SqlParameter("@UserEmail", SqlDbType.NVarChar,50);
                param[0].Value = vUserEmail;
               
                sqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(sqlConn, CommandType.StoredProcedure, cSp, param);

                while (dr.Read())
                {
                    // Flag is always 0 when the row is added. Any other value has to be set by the
                    // caller after the lookup.
                    dtEmail.Rows.Add(dr["Id"],0);
                }
                dr.Close();
                return dtEmail;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckEmailexits :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConn);
            }

        }

        /// <summary>
        /// Reports whether spCheckEmailOtherUser returns any row for the email and user id. Only
        /// the presence of rows is tested; no column is read.
        /// </summary>
        public bool CheckEmailOtherUser(string vUserEmail,int vUserId)
        {
            SqlConnection sqlConn = null;
            try
            {
                ClearErrors();
                string cSp = "spCheckEmailOtherUser";
                SqlParameter[] param = new SqlParameter[2];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;
                param[1] = new SqlParameter("@Email", SqlDbType.NVarChar, 50);
                param[1].Value = vUserEmail;

                sqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(sqlConn, CommandType.StoredProcedure, cSp, param);

                // HasRows is checked without calling Read, so the row contents never matter. The
                // reader is closed on both branches before returning.
                if (dr.HasRows)
                {
                    dr.Close();
                    return true;
                }
                dr.Close();
                return false;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckEmailOtherUser :" + e.Message;
                // Failure also returns false, the same value as "no rows". Callers relying on the
                // answer must check ErrorFlag so that an error is not read as a negative result.
                return false;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConn);
            }

        }

        /// <summary>
        /// Lists, for one user and event, the groups returned by spGetUserGroupAccess with their
        /// names and allowed counts.
        /// </summary>
        public DataTable GetUserGroupAccess(int userid, int eventid)
        {
            SqlConnection sqlConn = null;
            try
            {
                ClearErrors();
                DataTable dtGroup = new DataTable();
                // GroupId is typed int, while GroupName and AllowedCount are stored as strings.
                // Callers doing arithmetic on AllowedCount must convert it first.
                dtGroup.Columns.Add("GroupId", typeof(int));
                dtGroup.Columns.Add("GroupName");
                dtGroup.Columns.Add("AllowedCount");
                string cSp = "spGetUserGroupAccess";
                SqlParameter[] param = new SqlParameter[2];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = userid;
                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = eventid;
              
                sqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(sqlConn, CommandType.StoredProcedure, cSp, param);

                while (dr.Read())
                {
                    dtGroup.Rows.Add(dr["id"], dr["Guest_Group"],dr["AllowedCount"]);
                }
                dr.Close();
                return dtGroup;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserGroupAccess :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConn);
            }

        }

        /// <summary>
        /// Fetches the user id, status and guest type of group users for an event occasion, scoped
        /// by vUserId.
        /// </summary>
        public DataTable GetGroupUserOccStatus(int vGroupId, int vEventId, int vOccId, int vUserId)
        {
            SqlConnection sqlConn = null;
            try
            {
                ClearErrors();
                DataTable dtUser = new DataTable();
                // All three columns are typed int, so each source value must be numeric or NULL.
                // Anything else makes Rows.Add throw, and the method returns null.
                dtUser.Columns.Add("UserId", typeof(int));
                dtUser.Columns.Add("UserStatus", typeof(int));
                dtUser.Columns.Add("GuestType", typeof(int));

                string cSp = "spGetGroupUserOccStatus";
                SqlParameter[] param = new SqlParameter[4];
                param[0] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                param[0].Value = vGroupId;
                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;
                param[2] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[2].Value = vOccId;
                param[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[3].Value = vUserId;

                sqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(sqlConn, CommandType.StoredProcedure, cSp, param);

                while (dr.Read())
                {
                    dtUser.Rows.Add(dr["User_Id"],dr["Guest_Status"], dr["Guest_Type"]);
                }
                dr.Close();
                return dtUser;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGroupUserOccStatus :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConn);
            }

        }

        /// <summary>
        /// Takes the same four inputs as GetGroupUserOccStatus but returns only the user ids
        /// produced by spGetGroupUserNotInviteOcc, as a single int column.
        /// </summary>
        public DataTable GetGroupUserNotInviteOcc(int vGroupId, int vEventId, int vOccId, int vUserId)
        {
            SqlConnection sqlConn = null;
            try
            {
                ClearErrors();
                DataTable dtUser = new DataTable();
                dtUser.Columns.Add("UserId", typeof(int));
               
                string cSp = "spGetGroupUserNotInviteOcc";
                SqlParameter[] param = new SqlParameter[4];
                param[0] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                param[0].Value = vGroupId;
                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;
                param[2] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[2].Value = vOccId;
                param[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[3].Value = vUserId;

                sqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(sqlConn, CommandType.StoredProcedure, cSp, param);

                while (dr.Read())
                {
                    dtUser.Rows.Add(dr["User_Id"]);
                }
                dr.Close();
                return dtUser;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGroupUserNotInviteOcc :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConn);
            }

        }
        /// <summary>
        /// Returns the id and names of group users from spGetGroupUserAddByUser for the given user,
        /// group and event. The array lists group, event and user in a different order from the
        /// arguments; binding is by name, so only the names matter.
        /// </summary>
        public DataTable GetGroupUserAddByUser(int vUserId, int vGroupId, int vEventId)
        {
            SqlConnection sqlConn = null;
            try
            {
                ClearErrors();
                DataTable dtUser = new DataTable();
                dtUser.Columns.Add("UserId");
                dtUser.Columns.Add("FirstName");
                dtUser.Columns.Add("LastName");
                string cSp = "spGetGroupUserAddByUser";
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                param[0].Value = vGroupId;
                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;
                param[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[2].Value = vUserId;
                sqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(sqlConn, CommandType.StoredProcedure, cSp, param);

                while (dr.Read())
                {
                    dtUser.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"]);
                }
                dr.Close();
                return dtUser;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGroupUserAddByUser :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConn);
            }

        }
        /// <summary>
        /// Lists creator ids for an event with a display name. The first and last names are joined
        /// by a space, and a NULL part becomes an empty string.
        /// </summary>
        public DataTable GetUserCreatedName(int vEventId)
        {
            SqlConnection sqlConn = null;
            try
            {
                ClearErrors();
                DataTable dtCreatedBy = new DataTable();
                dtCreatedBy.Columns.Add("UserId");
                dtCreatedBy.Columns.Add("UserName");
                string cSp = "spGetUserCreatedName";
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[0].Value = vEventId;
                sqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(sqlConn, CommandType.StoredProcedure, cSp, param);

                while (dr.Read())
                {
                    // CreatedBy fills UserId, so the ids here identify creators rather than the
                    // guests they created.
                    dtCreatedBy.Rows.Add(dr["CreatedBy"], dr["FirstName"] + " " + dr["LastName"]);
                }
                dr.Close();
                return dtCreatedBy;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserCreatedName :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConn);
            }

        }
        /// <summary>
        /// Has the same shape as GetDrinkTypeJson, with two string columns DrinkId and DrinkType,
        /// but reads from spGetDrinkMaster.
        /// </summary>
        public DataTable GetDrinkMaster()
        {
            SqlConnection sqlConn = null;
            try
            {
                ClearErrors();
                DataTable dtDrink = new DataTable();
                dtDrink.Columns.Add("DrinkId");
                dtDrink.Columns.Add("DrinkType");
                string cSp = "spGetDrinkMaster";
                sqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(sqlConn, CommandType.StoredProcedure, cSp, null);

                while (dr.Read())
                {
                    dtDrink.Rows.Add(dr["Id"], dr["Drink_Type"]);
                }
                dr.Close();
                return dtDrink;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetDrinkTypeJson :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConn);
            }
        }

        /// <summary>
        /// Reads one id from spGetGroupIdByEventGroupId for an event group id. Returns 0 for no
        /// row, a NULL result or a failure, following the Convert.ToInt32 rules described for
        /// GetEventGroupIdByGroupId.
        /// </summary>
        public int GetGroupIdByEventGroupId(int vEventGroupId)
        {
            try
            {
                ClearErrors();
                string cSp = "spGetGroupIdByEventGroupId";
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@EventGroupId", SqlDbType.BigInt);
                param[0].Value = vEventGroupId;

                int Id = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSp, param));
                return Id;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGroupIdByEventGroupId :" + e.Message;
                return 0;
            }
        }

        /// <summary>
        /// Returns users for a user, event and group together with their Companion_Count. CompCount
        /// is stored as text because its column is untyped.
        /// </summary>
        public DataTable GetUserWithCompCountAddByUserGroupId(int vUserId, int vEventId, int vGroupId)
        {
            SqlConnection sqlConn = null;
            try
            {
                ClearErrors();
                DataTable dtUsers = new DataTable();
                dtUsers.Columns.Add("UserId");
                dtUsers.Columns.Add("FirstName");
                dtUsers.Columns.Add("LastName");
                dtUsers.Columns.Add("CompCount");
                string cSp = "spGetUserWithCompCountAddByUserGroupId";
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;
                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;
                param[2] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                param[2].Value = vGroupId;
                sqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(sqlConn, CommandType.StoredProcedure, cSp, param);

                while (dr.Read())
                {
                    // Values are placed by position, so Companion_Count must stay the fourth value
                    // to land in CompCount.
                    dtUsers.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"],dr["Companion_Count"]);
                }
                dr.Close();
                return dtUsers;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserWithCompCountAddByUserGroupId :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConn);
            }

        }
        /// <summary>
        /// Reads one id for a parent id in an event from spGetParentGroupId. Returns 0 when nothing
        /// comes back, when the value is NULL or on any failure.
        /// </summary>
        public int GetParentGroupId(int vParentId, int vEventId)
        {
            try
            {
                ClearErrors();
                string cSp = "spGetParentGroupId";
                SqlParameter[] param = new SqlParameter[2];
                param[0] = new SqlParameter("@ParentId", SqlDbType.BigInt);
                param[0].Value = vParentId;
                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;
                int Id = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSp, param));
                return Id;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetParentGroupId :" + e.Message;
                return 0;
            }
        }
    }
}
