/*
 * Wraps SQL Server stored procedures for event guests, occasions, seating, email templates, user
 * tokens and stored message texts. Each method fills a SqlParameter array and hands it to ocSql.
 * Reads open a connection with OpenDatabaseConnection, copy each reader row into a new DataTable
 * whose column names differ from the result columns, and close the connection in finally. Writes
 * go through ExecuteNonQuery with a connection string instead. Exceptions inside the try are
 * caught, set cErrorFlag and cErrorLog with a method label, and come back as false, null or 0, so
 * callers must test the return value or the flag.
 */
using Core;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Guest
{
    public partial class GuestDBHelper
    {
        /// <summary>
        /// Sends the edited fields for one user in one event to the UpdateEventGuest procedure. It
        /// returns true once the call finishes without an exception; the number of rows changed is
        /// not checked, so true does not prove that a row was updated.
        /// </summary>
        public Boolean UpdateEventGuest(int vUserId, int vEventId, string vFirstName, string vLastName, string vUserAddress, int vGenderId, int vAdultStatus, int vUpdatedBy, int vInvitationStatus, int vCompCount, string vDialingCode)
        {
            try
            {
                // Runs inside the try, before any parameter is built, for every method in this
                // class except UpdateUserTokonStatus.
                ClearErrors();
                string lSqlQuery = "UpdateEventGuest";
                // Twelve slots, one per procedure parameter. Stored-procedure parameters bind by
                // name, so the array order can differ from the argument order: DialingCode comes
                // before CompCount here.
                SqlParameter[] lSqlParam = new SqlParameter[12];
                // The int arguments go into BigInt parameters. Widening from int to long is
                // lossless, so every int value reaches the procedure unchanged.
                lSqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[0].Value = vUserId;
                lSqlParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[1].Value = vEventId;
                // With Size set to 100, SqlClient cuts a longer input string to 100 characters
                // before sending it. A 120-character first name is therefore stored as its first
                // 100 characters, and no error is raised.
                lSqlParam[2] = new SqlParameter("@FirstName", SqlDbType.NVarChar, 100);
                lSqlParam[2].Value = vFirstName;
                lSqlParam[3] = new SqlParameter("@LastName", SqlDbType.NVarChar, 100);
                lSqlParam[3].Value = vLastName;
                lSqlParam[4] = new SqlParameter("@UserAddress", SqlDbType.NVarChar, 100);
                lSqlParam[4].Value = vUserAddress;
                lSqlParam[5] = new SqlParameter("@GenderId", SqlDbType.Int);
                lSqlParam[5].Value = vGenderId;
                lSqlParam[6] = new SqlParameter("@AdultStatus", SqlDbType.Int);
                lSqlParam[6].Value = vAdultStatus;
                lSqlParam[7] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                lSqlParam[7].Value = vUpdatedBy;
                lSqlParam[8] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // The timestamp comes from the local clock of the machine running this code and is
                // formatted to whole seconds. SqlClient converts the string back to a DateTime for
                // the parameter, so fractions are lost: 14:05:09.870 is sent as 14:05:09.
                lSqlParam[8].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                lSqlParam[9] = new SqlParameter("@InvitationStatus", SqlDbType.Int);
                lSqlParam[9].Value = vInvitationStatus;
                lSqlParam[10] = new SqlParameter("@DialingCode", SqlDbType.NVarChar, 50);
                lSqlParam[10].Value = vDialingCode;
                lSqlParam[11] = new SqlParameter("@CompCount", SqlDbType.Int);
                lSqlParam[11].Value = vCompCount;
               

                // Takes a connection string rather than an opened connection, so this method has
                // no connection of its own to close in a finally block, unlike the reading
                // methods.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                // The flag and the log are set only in this catch. The label before the colon
                // names the method, and only the exception's message is kept, without its stack
                // trace.
                this.cErrorFlag = true;
                this.cErrorLog = "DB_UpdateEventGuest :" + ex.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Returns the rows of spGetUserAllOcc for one user and event, with Id, Occ_Id, Occ_Name
        /// and Guest_Status renamed to GETId, OccId, OccName and GuestStatus. An empty table means
        /// the procedure returned no rows; null means an exception occurred and cErrorLog holds its
        /// message.
        /// </summary>
        public DataTable GetUserAllOcc(int vUserId, int vEventId)
        {
            // Declared outside the try so the finally block can pass it to
            // CloseDatabaseConncetion. It is still null at that point if the exception came before
            // the connection was opened.
            SqlConnection sqlConnection = null;

            try
            {

                ClearErrors();

                // A column added without a type holds strings, so GETId comes back as text while
                // OccId and GuestStatus are int. Values are converted as each row is added; a
                // value that cannot convert throws and lands in the catch.
                DataTable dt = new DataTable();
                dt.Columns.Add("GETId");
                dt.Columns.Add("OccId", typeof(int));
                dt.Columns.Add("OccName");
                dt.Columns.Add("GuestStatus", typeof(int));


                string lSqlQuery = "spGetUserAllOcc";
                SqlParameter[] lSqlParam = new SqlParameter[2];
                lSqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[0].Value = vUserId;
                lSqlParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[1].Value = vEventId;

                sqlConnection = ocSql.OpenDatabaseConnection();
                // The reader runs on the connection opened just above, so every row must be read
                // before the finally block closes that connection.
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    // The object array fills the columns by position, so its order must match the
                    // Columns.Add calls above. Reading the reader by column name means a result
                    // column the procedure does not return throws IndexOutOfRangeException, which
                    // ends in the catch.
                    dt.Rows.Add(new object[] { myData["Id"], myData["Occ_Id"], myData["Occ_Name"], myData["Guest_Status"]});
                }
                // The reader is closed on the success path so the connection has no open reader
                // when finally closes it.
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetUserAllOcc :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                // Runs after a return value has been chosen, whether the call succeeded or failed;
                // sqlConnection may still be null here.
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        /// <summary>
        /// Returns the seating and meal choices of one user at one occasion of an event: chair,
        /// table, menu and drink ids with their names, all as strings. ChairId is read from the
        /// result column Id, and MenuName and DrinkName from Menu_Type and Drink_Type.
        /// </summary>
        public DataTable GetUserOccEventTable(int vUserId, int vEventId, int vOccId)
        {
            SqlConnection sqlConnection = null;

            try
            {
                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("ChairId");
                dt.Columns.Add("TableId");
                dt.Columns.Add("TableName");
                dt.Columns.Add("MenuId");
                dt.Columns.Add("MenuName");
                dt.Columns.Add("DrinkId");
                dt.Columns.Add("DrinkName");

                string lSqlQuery = "spGetUserOccEventTable";
                // The parameters go in as UserId, OccId, EventId, which differs from the argument
                // order; binding by name keeps each value on the right parameter.
                SqlParameter[] lSqlParam = new SqlParameter[3];
                lSqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[0].Value = vUserId;
                lSqlParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                lSqlParam[1].Value = vOccId;
                lSqlParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[2].Value = vEventId;


                sqlConnection = ocSql.OpenDatabaseConnection();
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    // Seven values fill the seven string columns in order. A DBNull from the
                    // procedure stays DBNull in the row instead of becoming an empty string.
                    dt.Rows.Add(new object[] { myData["Id"], myData["Table_Id"], myData["Table_Name"],
                        myData["MenuId"], myData["Menu_Type"], myData["DrinkId"], myData["Drink_Type"]});
                }
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetUserOccEventTable :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        /// <summary>
        /// Places a user on a chair at a table through spUpdateUserChair and records who made the
        /// change and when. True only means the call ran without an exception.
        /// </summary>
        public Boolean UpdateUserChair(int vTableId, int vChairId, int vUserId, int vCreatdBy)
        {
            try
            {
                ClearErrors();
                string lSqlQuery = "spUpdateUserChair";
                SqlParameter[] lSqlParam = new SqlParameter[5];

                lSqlParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                lSqlParam[0].Value = vTableId;
                lSqlParam[1] = new SqlParameter("@ChairId", SqlDbType.BigInt);
                lSqlParam[1].Value = vChairId;
                lSqlParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[2].Value = vUserId;
                // The string @CreatdBy must match the procedure's parameter name exactly, because
                // binding is by name and a name the procedure does not declare makes the call
                // fail.
                lSqlParam[3] = new SqlParameter("@CreatdBy", SqlDbType.BigInt);
                lSqlParam[3].Value = vCreatdBy;
                lSqlParam[4] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Uses the same local timestamp, precise to the second, as UpdateEventGuest.
                lSqlParam[4].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_UpdateUserChair :" + ex.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Collects the User_Id values that spCheckParentHost returns for vParentId in an event. A
        /// caller can check Rows.Count: zero rows means no match, while null means the call failed.
        /// </summary>
        public DataTable CheckParentHost(int vParentId, int vEventId)
        {
            SqlConnection sqlConnection = null;

            try
            {
                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");

                string lSqlQuery = "spCheckParentHost";
                SqlParameter[] lSqlParam = new SqlParameter[2];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                lSqlParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // vParentId is sent as @UserId; the procedure gets no separate parameter for the
                // parent.
                lSqlParam[1].Value = vParentId;

                sqlConnection = ocSql.OpenDatabaseConnection();
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    dt.Rows.Add(new object[] { myData["User_Id"] });
                }
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_CheckParentHost :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        /// <summary>
        /// Lists the users of an event that match a search string, with id, first name and last
        /// name as strings. How the matching works is decided by spGetEventUser.
        /// </summary>
        public DataTable GetEventUser(int vEventId, string vSearchStr)
        {
            SqlConnection sqlConnection = null;

            try
            {
                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");

                string lSqlQuery = "spGetEventUser";
                SqlParameter[] lSqlParam = new SqlParameter[2];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                lSqlParam[1] = new SqlParameter("@SearchStr", SqlDbType.NVarChar, 50);
                // Size 50 caps the search text, so a longer string is cut to its first 50
                // characters before it reaches the procedure.
                lSqlParam[1].Value = vSearchStr;

                sqlConnection = ocSql.OpenDatabaseConnection();
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    dt.Rows.Add(new object[] { myData["User_Id"], myData["FirstName"], myData["LastName"] });
                }
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventUser :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        /// <summary>
        /// Returns the same row layout as GetEventUserOrderBy and GetEventUserOrderBy_RSVP but
        /// calls spGetEventUserOrderBy_RSVPForHost. The three methods differ only in the procedure
        /// they call and, for the _RSVP one, an extra user id.
        /// </summary>
        public DataTable GetEventUserOrderBy_RSVPForHost(int vEventId, int vOrderBy, string vSearchStr)
        {
            SqlConnection sqlConnection = null;

            try
            {
                ClearErrors();

                DataTable dt = new DataTable();
                // UserId, GuestGroupId and CreatedBy are typed int so callers can compare and sort
                // them as numbers; the other five columns hold strings.
                dt.Columns.Add("UserId", typeof(int));
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");
                dt.Columns.Add("GuestGroupId", typeof(int));
                dt.Columns.Add("CreatedBy", typeof(int));
                dt.Columns.Add("CreatedName");
                dt.Columns.Add("FavoriteFlag");
                dt.Columns.Add("GuestType");



                string lSqlQuery = "spGetEventUserOrderBy_RSVPForHost";
                SqlParameter[] lSqlParam = new SqlParameter[3];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                // vOrderBy is passed through unchanged, and the procedure decides which sort it
                // means. The names @Orderby and @SerchStr must keep this exact spelling, because
                // binding is by name.
                lSqlParam[1] = new SqlParameter("@Orderby", SqlDbType.Int);
                lSqlParam[1].Value = vOrderBy;
                lSqlParam[2] = new SqlParameter("@SerchStr", SqlDbType.NVarChar, 50);
                lSqlParam[2].Value = vSearchStr;

                sqlConnection = ocSql.OpenDatabaseConnection();
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    // CreatedName is built here, not by the procedure. Adding an object to a
                    // string calls ToString on each reader value, so a DBNull name part becomes
                    // empty text: a null UFirstName with ULastName "Ray" gives " Ray", with a
                    // leading space.
                    dt.Rows.Add(new object[] { myData["User_Id"], myData["FirstName"], myData["LastName"],
                    myData["Guest_Group_Id"], myData["CreatedBy"], myData["UFirstName"] + " "+ myData["ULastName"], 
                    myData["FavoriteFlag"],myData["Guest_Type"]});
                }
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventUserOrderBy_RSVPForHost :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        public DataTable GetEventUserOrderBy_RSVP(int vEventId, int vOrderBy, string vSearchStr,int vLUserId)
        {
            SqlConnection sqlConnection = null;

            try
            {
                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("UserId", typeof(int));
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");
                dt.Columns.Add("GuestGroupId", typeof(int));
                dt.Columns.Add("CreatedBy", typeof(int));
                dt.Columns.Add("CreatedName");
                dt.Columns.Add("FavoriteFlag");
                dt.Columns.Add("GuestType");



                string lSqlQuery = "spGetEventUserOrderBy_RSVP";
                SqlParameter[] lSqlParam = new SqlParameter[4];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                lSqlParam[1] = new SqlParameter("@Orderby", SqlDbType.Int);
                lSqlParam[1].Value = vOrderBy;
                lSqlParam[2] = new SqlParameter("@SerchStr", SqlDbType.NVarChar, 50);
                lSqlParam[2].Value = vSearchStr;
                // vLUserId takes the fourth slot, after the search string, and is widened to
                // BigInt.
                lSqlParam[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[3].Value = vLUserId;

                sqlConnection = ocSql.OpenDatabaseConnection();
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    // Uses the same mapping as the ForHost variant, including the CreatedName
                    // concatenation, so a change to one of the three mappings has to be repeated
                    // in the other two.
                    dt.Rows.Add(new object[] { myData["User_Id"], myData["FirstName"], myData["LastName"],
                    myData["Guest_Group_Id"], myData["CreatedBy"], myData["UFirstName"] + " "+ myData["ULastName"], 
                    myData["FavoriteFlag"],myData["Guest_Type"]});
                }
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventUserOrderBy_RSVP :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        /// <summary>
        /// The plainest of the three sorted guest lists: it takes only the event, the sort code and
        /// the search text, with no user id.
        /// </summary>
        public DataTable GetEventUserOrderBy(int vEventId, int vOrderBy, string vSearchStr)
        {
            SqlConnection sqlConnection = null;

            try
            {
                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("UserId", typeof(int));
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");
                dt.Columns.Add("GuestGroupId", typeof(int));
                dt.Columns.Add("CreatedBy", typeof(int));
                dt.Columns.Add("CreatedName");
                dt.Columns.Add("FavoriteFlag");
                dt.Columns.Add("GuestType");



                // Uses the same parameter names and the same 50-character search cap as the two
                // variants above.
                string lSqlQuery = "spGetEventUserOrderBy";
                SqlParameter[] lSqlParam = new SqlParameter[3];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                lSqlParam[1] = new SqlParameter("@Orderby", SqlDbType.Int);
                lSqlParam[1].Value = vOrderBy;
                lSqlParam[2] = new SqlParameter("@SerchStr", SqlDbType.NVarChar, 50);
                lSqlParam[2].Value = vSearchStr;

                sqlConnection = ocSql.OpenDatabaseConnection();
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    dt.Rows.Add(new object[] { myData["User_Id"], myData["FirstName"], myData["LastName"],
                    myData["Guest_Group_Id"], myData["CreatedBy"], myData["UFirstName"] + " "+ myData["ULastName"], 
                    myData["FavoriteFlag"],myData["Guest_Type"]});
                }
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventUserOrderBy :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        /// <summary>
        /// Reads a single value from spGetGuestOccStatus as an int. A null result, meaning no row,
        /// becomes 0 through Convert.ToInt32. A DBNull value throws InvalidCastException, and the
        /// catch then also returns 0. So 0 alone cannot separate no row, a null value and a
        /// failure; check cErrorFlag.
        /// </summary>
        public int GetGuestOccStatus(int vOccId, int vUserId)
        {
            try
            {
                ClearErrors();
                string lSqlQuery = "spGetGuestOccStatus";
                SqlParameter[] lSqlParam = new SqlParameter[2];
                lSqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[0].Value = vUserId;
                lSqlParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                lSqlParam[1].Value = vOccId;

                // ExecuteScalar returns the first column of the first row. A value too large for
                // int, for example a bigint above 2147483647, throws OverflowException and ends in
                // the catch.
                int ReturnCount = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lSqlQuery, lSqlParam));

                return ReturnCount;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetGuestOccStatus :" + ex.Message.ToString();
                return 0;
            }
        }

        /// <summary>
        /// Calls spGetCompParentNameNonUser, whose name differs from the method's, and returns id,
        /// first name and last name as strings for the given user and event.
        /// </summary>
        public DataTable GetCompParentName(int vUserId, int vEventId)
        {
            SqlConnection sqlConnection = null;

            try
            {
                ClearErrors();
                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");

                // A mistyped procedure name only shows up when the call runs, as an exception
                // recorded in cErrorLog.
                string lSqlQuery = "spGetCompParentNameNonUser";
                SqlParameter[] lSqlParam = new SqlParameter[2];
                lSqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[0].Value = vUserId;
                lSqlParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[1].Value = vEventId;

                sqlConnection = ocSql.OpenDatabaseConnection();
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    dt.Rows.Add(new object[] { myData["User_Id"], myData["FirstName"], myData["LastName"] });
                }
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetCompParentName :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        /// <summary>
        /// Works like GetUserAllOcc but narrows the result with an occasion id passed as text and
        /// adds a GuestType column. Here OccId is a string column, while GetUserAllOcc types it as
        /// int.
        /// </summary>
        public DataTable GetUserAllOneOcc(int vUserId, int vEventId, string vOccId)
        {
            SqlConnection sqlConnection = null;

            try
            {

                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("GETId");
                dt.Columns.Add("OccId");
                dt.Columns.Add("OccName");
                dt.Columns.Add("GuestStatus", typeof(int));
                dt.Columns.Add("GuestType", typeof(int));


                string lSqlQuery = "spGetUserAllOneOcc";
                SqlParameter[] lSqlParam = new SqlParameter[3];
                lSqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[0].Value = vUserId;
                lSqlParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[1].Value = vEventId;
                // vOccId is sent as NVarChar(50), so the procedure receives text, and anything
                // over 50 characters is cut off.
                lSqlParam[2] = new SqlParameter("@OccId", SqlDbType.NVarChar, 50);
                lSqlParam[2].Value = vOccId;

                sqlConnection = ocSql.OpenDatabaseConnection();
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    // Maps five result columns in order, with Id becoming GETId as in
                    // GetUserAllOcc.
                    dt.Rows.Add(new object[] { myData["Id"], myData["Occ_Id"], myData["Occ_Name"], myData["Guest_Status"],myData["Guest_Type"]});
                }
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetUserAllOneOcc :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        /// <summary>
        /// Returns one row per guest and occasion of an event for the occasions given in vOccIds,
        /// with the guest's status and the occasion's date.
        /// </summary>
        public DataTable GetOccwiseGuest(int vEventId, string vOccIds)
        {
            SqlConnection sqlConnection = null;

            try
            {
                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("UserId", typeof(int));
                dt.Columns.Add("OccId", typeof(int));
                dt.Columns.Add("OccName");
                dt.Columns.Add("GuestStatus", typeof(int));
                dt.Columns.Add("OccDate", typeof(DateTime));


                string lSqlQuery = "spGetOccwiseGuest";
                SqlParameter[] lSqlParam = new SqlParameter[2];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                // Size 100 limits the whole vOccIds string, so a longer value is cut to its first
                // 100 characters before the procedure sees it.
                lSqlParam[1] = new SqlParameter("@OccIds", SqlDbType.NVarChar, 100);
                lSqlParam[1].Value = vOccIds;

                sqlConnection = ocSql.OpenDatabaseConnection();
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    // The date is formatted as yyyy-MM-dd text and then stored in a DateTime
                    // column, which parses it back, so the time of day is dropped: an occasion at
                    // 18:30 arrives as midnight of the same day. A DBNull Occ_Date makes
                    // Convert.ToDateTime throw, which sends the method to the catch.
                    dt.Rows.Add(new object[] { myData["Guest_Id"], myData["Occ_Id"], myData["Occ_Name"], myData["Guest_Status"], Convert.ToDateTime(myData["Occ_Date"]).ToString("yyyy-MM-dd") });                    
                }
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetOccwiseGuest :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        /// <summary>
        /// Fetches the id, first name and last name of one user in an event from
        /// spGetEventUserName. The fully qualified type names refer to the same SqlClient and
        /// DataTable types used in the other methods.
        /// </summary>
        public System.Data.DataTable GetEventUserName(int vUserId, int vEventId)
        {
            System.Data.SqlClient.SqlConnection sqlConnection = null;

            try
            {
                ClearErrors();

                System.Data.DataTable dt = new System.Data.DataTable();
                dt.Columns.Add("UserId");
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");

                string lSqlQuery = "spGetEventUserName";
                System.Data.SqlClient.SqlParameter[] lSqlParam = new System.Data.SqlClient.SqlParameter[2];
                lSqlParam[0] = new System.Data.SqlClient.SqlParameter("@UserId", System.Data.SqlDbType.BigInt);
                lSqlParam[0].Value = vUserId;
                lSqlParam[1] = new System.Data.SqlClient.SqlParameter("@EventId", System.Data.SqlDbType.BigInt);
                lSqlParam[1].Value = vEventId;

                sqlConnection = ocSql.OpenDatabaseConnection();
                System.Data.SqlClient.SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, System.Data.CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    dt.Rows.Add(new object[] { myData["User_Id"], myData["FirstName"], myData["LastName"] });
                }
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventUserName :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        /// <summary>
        /// Saves an email subject and body for an event through spStoreEmailTemplate. Whether it
        /// inserts a new template or replaces an old one is up to the procedure; true only means no
        /// exception occurred.
        /// </summary>
        public System.Boolean StoreEmailTemplate(int vEventId,string vESubject,string vEBody)
        {
            try
            {
                ClearErrors();
                string lSqlQuery = "spStoreEmailTemplate";
                System.Data.SqlClient.SqlParameter[] lSqlParam = new System.Data.SqlClient.SqlParameter[3];
                // No size is given, so SqlClient sizes the NVarChar from the string's length when
                // the call runs. Long subjects and bodies are therefore not cut the way the sized
                // parameters above are.
                lSqlParam[0] = new System.Data.SqlClient.SqlParameter("@EmailSubject", System.Data.SqlDbType.NVarChar);
                lSqlParam[0].Value = vESubject;
                lSqlParam[1] = new System.Data.SqlClient.SqlParameter("@EmailBody", System.Data.SqlDbType.NVarChar);
                lSqlParam[1].Value = vEBody;
                lSqlParam[2] = new System.Data.SqlClient.SqlParameter("@EventId", System.Data.SqlDbType.BigInt);
                lSqlParam[2].Value = vEventId;
                
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreEmailTemplate :" + ex.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Reads the templates for an event. The table can hold several rows, and TempId carries
        /// the procedure's Id column so a caller can tell the rows apart.
        /// </summary>
        public DataTable GetEmailTemplate(int vEventId)
        {
            SqlConnection sqlConnection = null;

            try
            {
                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("EventId");
                dt.Columns.Add("ESubject");
                dt.Columns.Add("EBody");
                dt.Columns.Add("TempId");

                string lSqlQuery = "spGetEmailTemplate";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;

                sqlConnection = ocSql.OpenDatabaseConnection();
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    // Event_Id, Email_Subject, Email_Body and Id map in order to EventId,
                    // ESubject, EBody and TempId, all stored as strings.
                    dt.Rows.Add(new object[] { myData["Event_Id"], myData["Email_Subject"], myData["Email_Body"], myData["Id"] });
                }
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEmailTemplate :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        #region SQLNotification




        /// <summary>
        /// Runs sp_UpdateUserTokonStatus for one token through ExecuteReader, ignores any rows it
        /// returns, and returns true as soon as that call comes back. The connection is closed only
        /// in finally.
        /// </summary>
        public Boolean UpdateUserTokonStatus(string UserToken)
        {
            SqlConnection sqlConnection = null;
            try
            {
                string lSqlQuery = "sp_UpdateUserTokonStatus";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                // The parameter has no size, so its length is taken from the token string.
                lSqlParam[0] = new SqlParameter("@UserToken", SqlDbType.NVarChar);
                lSqlParam[0].Value = UserToken;
                sqlConnection = ocSql.OpenDatabaseConnection();
                // The reader is never read, so only the procedure's side effects matter here.
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetUserToken :" + ex.Message.ToString();
                return false;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        public DataTable GetUserToken(string vUserId)
        {
            SqlConnection sqlConnection = null;

            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");
                dt.Columns.Add("UserToken");
                string lSqlQuery = "spGetUserToken";

                SqlParameter[] lSqlParam = new SqlParameter[1];
                // The parameter has no size, so the whole vUserId string is sent however long it
                // is.
                lSqlParam[0] = new SqlParameter("@UserIds", SqlDbType.NVarChar);
                lSqlParam[0].Value = vUserId;
                sqlConnection = ocSql.OpenDatabaseConnection();
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    dt.Rows.Add(new object[] { myData["User_Id"], myData["User_Token"] });
                }
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetUserToken :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        /// <summary>
        /// Looks up the title, text and type of the messages stored under a message type. A
        /// vMsgType longer than 50 characters is cut before the lookup.
        /// </summary>
        public DataTable GetFCMMSG(string vMsgType)
        {
            SqlConnection sqlConnection = null;

            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("FCMTitle");
                dt.Columns.Add("FCMMsg");
                dt.Columns.Add("FCMType");

                string lSqlQuery = "spGetFCMMSG";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@MsgType", SqlDbType.NVarChar, 50);
                lSqlParam[0].Value = vMsgType;

                sqlConnection = ocSql.OpenDatabaseConnection();
                SqlDataReader myData = ocSql.ExecuteReader(sqlConnection, CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                while (myData.Read())
                {
                    // FCM_Title, FCM_Msg and FCM_Type map in order to FCMTitle, FCMMsg and
                    // FCMType.
                    dt.Rows.Add(new object[] { myData["FCM_Title"], myData["FCM_Msg"], myData["FCM_Type"] });
                }
                myData.Close();
                return dt;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetFCMMSG :" + ex.Message.ToString();
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(sqlConnection);
            }
        }

        /// <summary>
        /// Stores a title and message under a type through spSaveFCMMsg. Title and message have no
        /// size and are sent whole, while the type is capped at 50 characters, the same cap
        /// GetFCMMSG uses when reading it back.
        /// </summary>
        public Boolean SaveFCMMsg(string vTitle, string vMsg, string vMsgType)
        {
            try
            {
                ClearErrors();

                string lSqlQuery = "spSaveFCMMsg";
                SqlParameter[] lSqlParam = new SqlParameter[3];
                lSqlParam[0] = new SqlParameter("@Title", SqlDbType.NVarChar);
                lSqlParam[0].Value = vTitle;
                lSqlParam[1] = new SqlParameter("@FCMMsg", SqlDbType.NVarChar);
                lSqlParam[1].Value = vMsg;
                lSqlParam[2] = new SqlParameter("@MsgType", SqlDbType.NVarChar, 50);
                lSqlParam[2].Value = vMsgType;

                // Like the other writes, it uses the connection-string overload, so there is no
                // connection here to close.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lSqlQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_SaveFCMMsg :" + ex.Message.ToString();
                return false;
            }
        }
        #endregion
    }
}
