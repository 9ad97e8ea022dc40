/*
 * Wraps stored procedures that save and read guest, companion, event, table, menu and drink
 * records for the partial GuestDBHelper class. Each method fills a fixed-size SqlParameter array
 * and passes it to the shared ocSql helper. Writes go through ExecuteNonQuery and single-id
 * lookups through ExecuteScalar, both given connString(). Reads go through ExecuteReader on a
 * connection the method opens itself and closes in a finally block. Exceptions thrown inside each
 * try are caught: the catch sets the shared cErrorFlag and cErrorLog fields and returns false, 0
 * or null, so callers check the return value and then read cErrorLog for the cause.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Core;

namespace Guest
{
    public partial class GuestDBHelper
    {
        //method to store the user details, first/s, last name, gender, date of birth & address to the db.
        public bool StoreUserDetails(int vUserId, string vFirstName, string vLastName, string vUserAddress,
                                      int vGenderId, DateTime vDOB,int invitationStatus,int vParentId, 
                                      int vCreatedBy, DateTime vCreatedOn,int vAdultStatus,string vDialingCode)
        {

            // Sends the twelve user fields to spStoreUserDetails in one call. It returns true as
            // soon as ExecuteNonQuery finishes without throwing, so true does not tell whether any
            // row was inserted or changed.
            try
            {
                // ClearErrors is called before any parameter is built, so it runs even when a
                // later step throws.
                ClearErrors();
                string cStoredProc = "spStoreUserDetails";

                // Length 12 matches the assignments below to indexes 0 through 11. Adding a
                // parameter means growing this size too, or the new index throws
                // IndexOutOfRangeException, which the catch turns into a false return.
                SqlParameter[] loParameterArray = new SqlParameter[12];

                // The int id goes out as BigInt, and every int value fits in a bigint, so no range
                // check is needed on this side.
                loParameterArray[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                loParameterArray[0].Value = vUserId;

                // With an explicit size of 100, SqlClient truncates longer input rather than
                // failing: a 120-character first name reaches the procedure as its first 100
                // characters.
                loParameterArray[1] = new SqlParameter("@FirstName", SqlDbType.NVarChar, 100);
                loParameterArray[1].Value = vFirstName;

                loParameterArray[2] = new SqlParameter("@LastName", SqlDbType.NVarChar, 100);
                loParameterArray[2].Value = vLastName;

                // The address shares the 100-character cap, so a longer address is cut the same
                // way.
                loParameterArray[3] = new SqlParameter("@UserAddress", SqlDbType.NVarChar,100);
                loParameterArray[3].Value = vUserAddress;

                loParameterArray[4] = new SqlParameter("@GenderId", SqlDbType.Int);
                loParameterArray[4].Value = vGenderId;

                loParameterArray[5] = new SqlParameter("@DOB", SqlDbType.DateTime);
                // The date is formatted as a "yyyy-MM-dd" string, which drops the time of day. For
                // example, 5 March 1990 14:30 is sent as "1990-03-05", and the DateTime-typed
                // parameter turns it back into a DateTime at midnight.
                loParameterArray[5].Value = vDOB.ToString("yyyy-MM-dd");

                loParameterArray[6] = new SqlParameter("@InvitationStatus", SqlDbType.Int);
                // invitationStatus and vAdultStatus below are passed through as plain ints; no
                // range is enforced here.
                loParameterArray[6].Value =invitationStatus;

                loParameterArray[7] = new SqlParameter("@ParentId", SqlDbType.BigInt);
                loParameterArray[7].Value = vParentId;

                loParameterArray[8] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                loParameterArray[8].Value = vCreatedBy;

                loParameterArray[9] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Formatting to whole seconds drops fractions, so 10:15:30.750 arrives as
                // 10:15:30.
                loParameterArray[9].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");

                loParameterArray[10] = new SqlParameter("@AdultStatus", SqlDbType.Int);
                loParameterArray[10].Value = vAdultStatus;

                // The dialing code is capped at 50 characters by the parameter size.
                loParameterArray[11] = new SqlParameter("@DialingCode", SqlDbType.NVarChar,50);
                loParameterArray[11].Value = vDialingCode;

                // Only the connection string is passed and no connection is opened here, which is
                // why this method, unlike the reader methods, has no finally block.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProc, loParameterArray);

                return true;
            }
            catch (Exception ex)
            {
                // The "DB_StoreUserDetails" prefix tells a caller reading cErrorLog which call
                // failed when several run one after another.
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreUserDetails :" + ex.Message;
                return false;
            }
        }

        //method to store the user-EventId, relationId & userTypeId
        public bool StoreUserEvent(int vUserId, int vEventId, int vRelationId,int vUserTypeId,int vGuestGroupId)
        {
            // Links a user to an event with a relation, a user type and a guest group through
            // spStoreUserEvent. It uses the same true/false contract as StoreUserDetails.
            try
            {
                ClearErrors();
                string cStoredProc = "spStoreUserEvent";

                SqlParameter[] loParameterArray = new SqlParameter[5];

                loParameterArray[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                loParameterArray[0].Value = vUserId;

                // The event id widens from int to BigInt, while the relation, user type and group
                // ids below stay Int.
                loParameterArray[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[1].Value = vEventId;

                loParameterArray[2] = new SqlParameter("@RelationId", SqlDbType.Int);
                loParameterArray[2].Value =vRelationId;

                loParameterArray[3] = new SqlParameter("@UserTypeId", SqlDbType.Int);
                loParameterArray[3].Value = vUserTypeId;

                loParameterArray[4] = new SqlParameter("@GuestGroupId", SqlDbType.Int);
                loParameterArray[4].Value = vGuestGroupId;

                // Parameters of a stored-procedure command are matched by name, so each "@" name
                // must equal the procedure's declared name; their position in the array does not
                // matter.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProc, loParameterArray);

                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreUserEvent :" + ex.Message;
                return false;
            }
        }

         //method to store the user Companion
        public bool StoreUserCompanion(int vUserId, int vEventId, int vParentId)
        {
            // Records vUserId under vParentId for one event through spStoreUserCompanion. All
            // three ids are sent as BigInt, and the method returns false if the call throws.
            try
            {
                ClearErrors();
                string cStoredProc = "spStoreUserCompanion";

                SqlParameter[] loParameterArray = new SqlParameter[3];

                loParameterArray[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                loParameterArray[0].Value = vUserId;

                loParameterArray[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[1].Value = vEventId;

                loParameterArray[2] = new SqlParameter("@ParentId", SqlDbType.BigInt);
                loParameterArray[2].Value =vParentId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProc, loParameterArray);

                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreUserCompanion :" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Reads one guest's companions for an event into a new DataTable. It returns an empty
        /// table when the procedure yields no rows and null when anything in the try throws.
        /// </summary>
        public DataTable GetGuestCompanions(int vGuestId,int vEventId,int vGuestType)
        {
            // Declared outside the try so the finally can reach it. If the failure happens before
            // OpenDatabaseConnection runs, it is still null when CloseDatabaseConncetion receives
            // it.
            SqlConnection cnCon = null;
            try
            {


                ClearErrors();
                DataTable dtTmp = new DataTable();

                // Columns are added without a type, so each is a string column: ids and flags
                // copied in below are stored as text, and a database NULL stays DBNull.
                dtTmp.Columns.Add("UserId");
                dtTmp.Columns.Add("FirstName");
                dtTmp.Columns.Add("LastName");
                dtTmp.Columns.Add("GroupId");
                dtTmp.Columns.Add("GroupName");
                dtTmp.Columns.Add("AdultStatus");
                dtTmp.Columns.Add("GenderId");
                dtTmp.Columns.Add("Gender");
                
                string cStoredProc = "spGetGuestCompanions";

                SqlParameter[] loParameterArray = new SqlParameter[3];

                loParameterArray[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                loParameterArray[0].Value = vGuestId;

                loParameterArray[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[1].Value = vEventId;

                // The int guest type is sent as BigInt.
                loParameterArray[2] = new SqlParameter("@GuestType", SqlDbType.BigInt);
                loParameterArray[2].Value = vGuestType;

                // The connection is opened here and kept until the finally, because the reader
                // below needs it open for the whole loop.
                cnCon = ocSql.OpenDatabaseConnection();

                SqlDataReader dr = ocSql.ExecuteReader(cnCon, CommandType.StoredProcedure, cStoredProc, loParameterArray);

                // Each Read moves to the next row, and the loop stops when Read returns false.
                // Zero rows leave the table with its eight columns and no rows.
                while (dr.Read())
                {
                    // Values are passed by position, so their order must match the columns added
                    // above: User_Id fills UserId, Guest_Group_Id fills GroupId, Guest_Group fills
                    // GroupName and Adult_Status fills AdultStatus. A reader name the procedure
                    // does not return throws IndexOutOfRangeException, and the method then returns
                    // null.
                    dtTmp.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Guest_Group_Id"],
                                   dr["Guest_Group"],dr["Adult_Status"], dr["GenderId"], dr["Gender"]);
                }
                // If the loop throws, this Close is skipped and only the finally's connection
                // close runs.
                dr.Close();

                return dtTmp;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetGuestCompanions :" + ex.Message;
                // Failure returns null rather than an empty table, so callers must test for null
                // before touching Rows.
                return null;
            }
            finally
            {
                // Runs after the return value is chosen, on both the success and the failure path.
                ocSql.CloseDatabaseConncetion(cnCon);
            }
        }

        //method GetTableLike
        public DataTable GetTableLike(int vOccId, string vTableLike,int vEventId)
        {
            // Fetches id and name pairs for tables of one occasion and event through
            // spGetTableLike. The vTableLike text is passed to the procedure as its @TableName
            // parameter.
            SqlConnection cnCon = null;
            try
            {

                DataTable dtTmp = new DataTable();

                // Two untyped, and therefore string, columns: the table id is stored as text.
                dtTmp.Columns.Add("TableId");
                dtTmp.Columns.Add("TableName");

                string cStoredProc = "spGetTableLike";

                SqlParameter[] loParameterArray = new SqlParameter[3];
                loParameterArray[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                loParameterArray[0].Value = vOccId;

                // The name value is capped at 50 characters, so longer input is cut before the
                // procedure sees it.
                loParameterArray[1] = new SqlParameter("@TableName", SqlDbType.NVarChar, 50);
                loParameterArray[1].Value = vTableLike;

                loParameterArray[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[2].Value = vEventId;

                cnCon = ocSql.OpenDatabaseConnection();

                SqlDataReader dr = ocSql.ExecuteReader(cnCon, CommandType.StoredProcedure, cStoredProc, loParameterArray);

                while (dr.Read())
                {
                    // The reader's "Id" and "Table_Name" fill TableId and TableName, in that
                    // order.
                    dtTmp.Rows.Add(dr["Id"],dr["Table_Name"]);
                }
                dr.Close();

                return dtTmp;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTableLike :" + ex.Message;
                // As with the other reader methods, null marks failure and an empty table marks
                // "no matches".
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnCon);
            }
        }
        //method to store the DayOfAction UserTable - 1st chance
        public bool StoreTableMaster(int vEventTableId,string vTableName,
                                      int vEventId,int vTableChairs, 
                                      int vCreatedBy, DateTime vCreatedOn,int vTableTypeId)
        {
            // Passes a table definition to spStoreTableMaster: its name, chair count, type,
            // creator and creation time. It gets back only true or false, not the id of the stored
            // table; GetTableMasterId takes the same seven values and returns an int.
            try
            {
                ClearErrors();
                string cStoredProc = "spStoreTableMaster";

                SqlParameter[] loParameterArray = new SqlParameter[7];

                loParameterArray[0] = new SqlParameter("@EventTableId", SqlDbType.BigInt);
                loParameterArray[0].Value = vEventTableId;

                loParameterArray[1] = new SqlParameter("@TableName", SqlDbType.NVarChar,50);
                loParameterArray[1].Value = vTableName;

                loParameterArray[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[2].Value = vEventId;

                // The argument vTableChairs maps to the procedure parameter @Chairs_per_Table; the
                // name, not the argument's name, is what the procedure matches.
                loParameterArray[3] = new SqlParameter("@Chairs_per_Table", SqlDbType.Int);
                loParameterArray[3].Value = vTableChairs;

                loParameterArray[4] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                loParameterArray[4].Value = vCreatedBy;

                loParameterArray[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The creation time is sent to whole seconds, as in StoreUserDetails.
                loParameterArray[5].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");

                loParameterArray[6] = new SqlParameter("@TableTypeId", SqlDbType.Int);
                loParameterArray[6].Value = vTableTypeId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProc, loParameterArray);

                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreTableMaster :" + ex.Message;
                return false;
            }
        }

        //DB method to get the eventtableId from EventTable - 1st chance
        public int GetEventTableByEventId(int LEventId,int vEventId)
        {
            // Passes LEventId as @OccId and vEventId as @EventId and converts the procedure's
            // single scalar result to an int id.
            try
            {
                ClearErrors();
                string cStoredProc = "spGetEventTableByEventId";

                SqlParameter[] loParameterArray = new SqlParameter[2];

                loParameterArray[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                loParameterArray[0].Value = LEventId;

                loParameterArray[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[1].Value = vEventId;

                // Convert.ToInt32 turns a null scalar into 0. A DBNull scalar throws
                // InvalidCastException, and a bigint above 2147483647, for example 3000000000,
                // throws OverflowException; the catch turns both into 0. So 0 means either
                // "nothing found" or "failed", and only the failure path sets cErrorFlag.
                Int32 loResult = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), 
                                            CommandType.StoredProcedure, cStoredProc, 
                                            loParameterArray));
                return loResult;


            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventTableByEventId :" + ex.Message;
                // Returning 0 keeps the int signature, but it leaves 0 unusable as a real id for
                // callers of this method.
                return 0;
            }
        }

        //DB method to get the eventtableId from UserTable - 2st chance
        public int GetTableId(int LEveTableId, string LTableName, int vEventId)
        {
            // Looks up an id from an event-table id, a table name and an event id through
            // spGetTableId. It uses the same 0-on-null-or-failure rule as GetEventTableByEventId.
            try
            {
                ClearErrors();
                string cStoredProc = "spGetTableId";

                SqlParameter[] loParameterArray = new SqlParameter[3];

                loParameterArray[0] = new SqlParameter("@EventTableId", SqlDbType.BigInt);
                loParameterArray[0].Value = LEveTableId;

                // Because the name is cut to 50 characters, two names that share their first 50
                // characters reach the procedure as the same value.
                loParameterArray[1] = new SqlParameter("@TableName", SqlDbType.NVarChar, 50);
                loParameterArray[1].Value = LTableName;

                loParameterArray[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[2].Value = vEventId;

                // The scalar goes through Convert.ToInt32, so a null result, a DBNull or an
                // out-of-range bigint all end up as 0.
                Int32 loResult = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), 
                                            CommandType.StoredProcedure, cStoredProc, 
                                            loParameterArray));
                return loResult;


            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTableId :" + ex.Message;
                return 0;
            }
        }
        
        //DB method to get the TableId from UserTable - 3rd Chance
        public int GetTableMasterId(int vEventTableId, string vTableName,
                                      int vEventId, int vTableChairs,
                                      int vCreatedBy, DateTime vCreatedOn,int vTableTypeId)
        {
            // Sends the same seven parameters, under the same names and types, as
            // StoreTableMaster, but reads a scalar back instead of running a non-query. The
            // method's int result is that scalar converted to int.
            try
            {
                ClearErrors();
                string cStoredProc = "spGetTableMasterId";

                SqlParameter[] loParameterArray = new SqlParameter[7];

                loParameterArray[0] = new SqlParameter("@EventTableId", SqlDbType.BigInt);
                loParameterArray[0].Value = vEventTableId;

                loParameterArray[1] = new SqlParameter("@TableName", SqlDbType.NVarChar, 50);
                loParameterArray[1].Value = vTableName;

                loParameterArray[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[2].Value = vEventId;

                loParameterArray[3] = new SqlParameter("@Chairs_per_Table", SqlDbType.Int);
                loParameterArray[3].Value = vTableChairs;

                loParameterArray[4] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                loParameterArray[4].Value = vCreatedBy;

                loParameterArray[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The creation time is sent to whole seconds, so any comparison the procedure
                // makes on it sees no fraction of a second.
                loParameterArray[5].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");

                loParameterArray[6] = new SqlParameter("@TableTypeId", SqlDbType.Int);
                loParameterArray[6].Value = vTableTypeId;

                // The null and DBNull handling of Convert.ToInt32 applies here too, making 0 the
                // result for "no value" as well as for exceptions.
                Int32 loResult = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), 
                                            CommandType.StoredProcedure, cStoredProc, 
                                            loParameterArray));
                return loResult;


            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTableMasterId :" + ex.Message;
                return 0;
            }
        }


        //method to GuestEventTable
        public bool StoreGuestEventTable(int vEventId,int vUserId, int vTableId,int vGuestStatus)
        {
            // Assigns a guest to a table for an event, with a status, through
            // spStoreGuestEventTable. It returns false if the call throws.
            try
            {
                ClearErrors();
                string cStoredProc = "spStoreGuestEventTable";

                SqlParameter[] loParameterArray = new SqlParameter[4];

                loParameterArray[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[0].Value = vEventId;

                // The argument vUserId is sent under the name @GuestId.
                loParameterArray[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                loParameterArray[1].Value = vUserId;

                loParameterArray[2] = new SqlParameter("@TableId",SqlDbType.BigInt);
                loParameterArray[2].Value = vTableId;

                // GuestStatus is TinyInt, range 0 to 255. An int such as 300 or -1 fails
                // conversion when the command runs, and the method returns false.
                loParameterArray[3] = new SqlParameter("@GuestStatus", SqlDbType.TinyInt);
                loParameterArray[3].Value = vGuestStatus;
             
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProc, loParameterArray);

                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreGuestEventTable :" + ex.Message;
                return false;
            }
        }

        //Method to store the Default Attending Guest
        public bool StoreGuestEventDefAtten(int vEventId, int vUserId, int vTableId)
        {
            // Sends the event, guest and table ids to spStoreGuestEventDefAtten.
            try
            {
                ClearErrors();
                string cStoredProc = "spStoreGuestEventDefAtten";

                SqlParameter[] loParameterArray = new SqlParameter[3];

                loParameterArray[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[0].Value = vEventId;

                loParameterArray[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                loParameterArray[1].Value = vUserId;

                loParameterArray[2] = new SqlParameter("@TableId", SqlDbType.BigInt);
                loParameterArray[2].Value = vTableId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProc, loParameterArray);

                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreGuestEventDefAtten :" + ex.Message;
                return false;
            }
            
     
        }

        //Method to store the Default Not Attending Guest
        public bool StoreGuestEventDefNotAtten(int vEventId, int vUserId, int vTableId)
        {
            // Takes the same three ids, names and types as StoreGuestEventDefAtten and differs
            // only in the procedure it calls, spStoreGuestEventDefNotAtten.
            try
            {
                ClearErrors();
                string cStoredProc = "spStoreGuestEventDefNotAtten";

                SqlParameter[] loParameterArray = new SqlParameter[3];

                loParameterArray[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[0].Value = vEventId;

                loParameterArray[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                loParameterArray[1].Value = vUserId;

                loParameterArray[2] = new SqlParameter("@TableId", SqlDbType.BigInt);
                loParameterArray[2].Value = vTableId;

                // It has the same non-query contract: true means no exception, not that a row
                // changed.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProc, 
                                                          loParameterArray);

                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreGuestEventDefNotAtten :" + ex.Message;
                return false;
            }
            
     
        }
        //Method to get the Guest Event Table
        public DataTable  GetGuestEventTable(int vUserId,int vEventId)
        {
            // Reads a guest's rows for one event into a ten-column table, combining event, table,
            // status, menu and drink values.
            SqlConnection cnCon = null;
            try
            {

                
                ClearErrors();
                DataTable dtTmp = new DataTable();

                dtTmp.Columns.Add("GETId");
                dtTmp.Columns.Add("EventId");
                dtTmp.Columns.Add("EventName");
                dtTmp.Columns.Add("TableId");
                dtTmp.Columns.Add("TableName");
                dtTmp.Columns.Add("GuestStatus");

                // The last four columns hold menu and drink ids and their names, filled from the
                // reader's MenuId, Menu_Type, DrinkId and Drink_Type.
                dtTmp.Columns.Add("MenuId");
                dtTmp.Columns.Add("MenuName");
                dtTmp.Columns.Add("DrinkId");
                dtTmp.Columns.Add("DrinkName");

                
                string cStoredProc = "spGetGuestEventTable";

                SqlParameter[] loParameterArray = new SqlParameter[2];

                loParameterArray[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                loParameterArray[0].Value = vUserId;

                loParameterArray[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[1].Value = vEventId;

                cnCon = ocSql.OpenDatabaseConnection();

                // The reader uses the connection opened just above, which stays open until the
                // finally block.
                SqlDataReader dr = ocSql.ExecuteReader(cnCon, CommandType.StoredProcedure, cStoredProc, loParameterArray);

                while (dr.Read())
                {
                    // Reader names differ from column names: Id fills GETId, Occ_Id fills EventId,
                    // Occ_Name fills EventName and Guest_Status fills GuestStatus. The positional
                    // order must stay aligned with the ten Columns.Add calls.
                    dtTmp.Rows.Add(dr["Id"], dr["Occ_Id"],dr["Occ_Name"], dr["Table_Id"], dr["Table_Name"], 
                                   dr["Guest_Status"],dr["MenuId"],dr["Menu_Type"],dr["DrinkId"],dr["Drink_Type"]);
                }
                dr.Close();

                return dtTmp;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetGuestEventTable :" + ex.Message;
                // On failure the partly filled table is discarded and null is returned.
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnCon);
            }
        }
        //Method to change the Guest Event - Invaild
        public bool GuestInvalid(int vGuestId, int vEventId, int vCreatedby, DateTime vCreatedOn)
        {
            // Calls spGuestInvalid for one guest and event, passing who made the change and when,
            // to the second.
            try
            {
                ClearErrors();
                string cStoredProc = "spGuestInvalid";

                SqlParameter[] loParameterArray = new SqlParameter[4];

                loParameterArray[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                loParameterArray[0].Value = vGuestId;

                loParameterArray[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[1].Value = vEventId;

                loParameterArray[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                loParameterArray[2].Value = vCreatedby;

                loParameterArray[3] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The timestamp string keeps whole seconds only.
                loParameterArray[3].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");


                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProc, loParameterArray);

                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GuestInvalid :" + ex.Message;
                return false;
            }
        }
        //Method to change the Guest Table - Invaild
        public bool GuestTableInValid(int vGuestId)
        {
            // Calls spGuestTableInValid with a single parameter, the guest id; no event id is
            // sent, so the call is keyed on the guest alone.
            try
            {
                ClearErrors();
                string cStoredProc = "spGuestTableInValid";

                SqlParameter[] loParameterArray = new SqlParameter[1];

                // The one-element array matches the single @GuestId parameter.
                loParameterArray[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                loParameterArray[0].Value = vGuestId;
              

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProc, loParameterArray);

                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GuestTableInValid :" + ex.Message;
                return false;
            }
           
        }

        //Method to Change the Guest Companion Table - Invalid
        public bool GuestComTableInValid(int vGuestId,int vEventId)
        {
            // Calls spGuestComTableInValid with the guest id and the event id; it returns false if
            // the call throws.
            try
            {
                ClearErrors();
                string cStoredProc = "spGuestComTableInValid";

                SqlParameter[] loParameterArray = new SqlParameter[2];

                loParameterArray[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                loParameterArray[0].Value = vGuestId;

                loParameterArray[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[1].Value = vEventId;
               

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProc, loParameterArray);

                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GuestComTableInValid :" + ex.Message;
                return false;
            }
           
        }

        //Method to change the Guest Companion Event - Invaild
        public bool GuestComInValid(int vGuestId, int vEventId, int vCreatedby, DateTime vCreatedOn)
        {
            // Mirrors GuestInvalid with the same four parameters but calls spGuestComInValid.
            try
            {
                ClearErrors();
                string cStoredProc = "spGuestComInValid";

                SqlParameter[] loParameterArray = new SqlParameter[4];

                loParameterArray[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                loParameterArray[0].Value = vGuestId;

                loParameterArray[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[1].Value = vEventId;

                loParameterArray[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                loParameterArray[2].Value = vCreatedby;

                loParameterArray[3] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The creation time is again sent to whole seconds.
                loParameterArray[3].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");


                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProc, loParameterArray);

                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GuestComInValid :" + ex.Message;
                return false;
            }
        }
        //method to GetGuestOccMenuDrink
        public DataTable GetGuestOccMenuDrink(int vGuestId)
        {
            // Reads four values per row for one guest from spGetGuestOccMenuDrink: row id, user
            // id, menu id and menu type.
            SqlConnection cnCon = null;
            try
            {
               
                ClearErrors();
                DataTable dtTmp = new DataTable();

                dtTmp.Columns.Add("GuestOccId");
                dtTmp.Columns.Add("GuestId");
                dtTmp.Columns.Add("MenuId");
                dtTmp.Columns.Add("MenuType");
                
                string cStoredProc = "spGetGuestOccMenuDrink";

                SqlParameter[] loParameterArray = new SqlParameter[1];

                loParameterArray[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                loParameterArray[0].Value = vGuestId;


                cnCon = ocSql.OpenDatabaseConnection();

                SqlDataReader dr = ocSql.ExecuteReader(cnCon, CommandType.StoredProcedure, cStoredProc, loParameterArray);

                while (dr.Read())
                {
                    // Id fills GuestOccId and User_Id fills GuestId; all four values are stored as
                    // strings in the untyped columns.
                    dtTmp.Rows.Add(dr["Id"], dr["User_Id"], dr["MenuId"], dr["Menu_Type"]);
                }
                dr.Close();

                return dtTmp;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetGuestOccMenuDrink :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnCon);
            }
        }

        //Method to change the Guest Occassion Menu
        public bool ChangeGuestOccMenuStatus(int vGuestId, int vStatus)
        {
            // Sets a status value for one guest through spChangeGuestOccMenuStatus.
            try
            {
                ClearErrors();
                string cStoredProc = "spChangeGuestOccMenuStatus";

                SqlParameter[] loParameterArray = new SqlParameter[2];

                loParameterArray[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                loParameterArray[0].Value = vGuestId;

                // The procedure parameter is named @vStatus, prefix included, and the name must
                // match exactly. As a TinyInt it accepts 0 to 255, and any other int makes the
                // call return false.
                loParameterArray[1] = new SqlParameter("@vStatus", SqlDbType.TinyInt);
                loParameterArray[1].Value = vStatus;


                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProc, loParameterArray);

                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_ChangeGuestOccMenuStatus :" + ex.Message;
                return false;
            }
            
        }

        //Method to change the Guest Occassion Drink
        public bool ChengeGuestOccDrinkStatus(int vGuestId, int vStatus)
        {
            // Matches ChangeGuestOccMenuStatus parameter for parameter but calls
            // spChengeGuestOccDrinkStatus; the spelling must match the procedure's name as stored.
            try
            {
                ClearErrors();
                string cStoredProc = "spChengeGuestOccDrinkStatus";

                SqlParameter[] loParameterArray = new SqlParameter[2];

                loParameterArray[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                loParameterArray[0].Value = vGuestId;

                loParameterArray[1] = new SqlParameter("@vStatus", SqlDbType.TinyInt);
                // The same TinyInt range applies: values outside 0 to 255 fail when the command
                // runs.
                loParameterArray[1].Value = vStatus;


                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProc, loParameterArray);

                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_ChengeGuestOccDrinkStatus :" + ex.Message;
                return false;
            }
            
        }
        // Method to GetGuestOccDrink
        public DataTable GetGuestOccDrink(int vGuestId,int vOccId)
        {
            // Reads id, user id, drink id and drink type rows from spGetGuestOccDrink into a
            // four-column string table.
            SqlConnection cnCon = null;
            try
            {
                ClearErrors();
                DataTable dtTmp = new DataTable();

                dtTmp.Columns.Add("GuestOccId");
                dtTmp.Columns.Add("GuestId");
                dtTmp.Columns.Add("DrinkId");
                dtTmp.Columns.Add("DrinkType");
                
                string cStoredProc = "spGetGuestOccDrink";

                SqlParameter[] loParameterArray = new SqlParameter[1];

                // The guest id is the only value sent to the procedure.
                loParameterArray[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                loParameterArray[0].Value = vGuestId;


                cnCon = ocSql.OpenDatabaseConnection();

                SqlDataReader dr = ocSql.ExecuteReader(cnCon, CommandType.StoredProcedure, cStoredProc, loParameterArray);

                while (dr.Read())
                {
                    // Id fills GuestOccId and Drink_Type fills DrinkType; the order matches the
                    // columns added above.
                    dtTmp.Rows.Add(dr["Id"], dr["User_Id"], dr["DrinkId"], dr["Drink_Type"]);
                }
                dr.Close();

                return dtTmp;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetGuestOccDrink :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnCon);
            }
        }

        /// <summary>
        /// Reads a user's details for an event into a thirteen-column table, reformatting the two
        /// date values as text for display.
        /// </summary>
        public DataTable GetUserDetails(int vUserId,int vEventId)
        {
            SqlConnection cnCon = null;
            try
            {
                ClearErrors();
                DataTable dtTmp = new DataTable();

                // All thirteen columns are untyped strings, so DOB and UpdatedOn hold preformatted
                // text rather than DateTime values.
                dtTmp.Columns.Add("UserId");
                dtTmp.Columns.Add("FirstName");
                dtTmp.Columns.Add("LastName");
                dtTmp.Columns.Add("Address");
                dtTmp.Columns.Add("ContactNo");
                dtTmp.Columns.Add("Email");
                dtTmp.Columns.Add("GenderId");
                dtTmp.Columns.Add("Gender");
                dtTmp.Columns.Add("RoleId");
                dtTmp.Columns.Add("RoleName");
                dtTmp.Columns.Add("DOB");
                dtTmp.Columns.Add("AdultStatus");
                dtTmp.Columns.Add("UpdatedOn");
                

                string cStoredProc = "spGetUserDetails";

                SqlParameter[] loParameterArray = new SqlParameter[2];

                // The user id and event id are sent as BigInt.
                loParameterArray[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                loParameterArray[0].Value = vUserId;

                loParameterArray[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                loParameterArray[1].Value = vEventId;


                cnCon = ocSql.OpenDatabaseConnection();

                SqlDataReader dr = ocSql.ExecuteReader(cnCon, CommandType.StoredProcedure, cStoredProc, loParameterArray);

                while (dr.Read())
                {
                    // Reader names map to different column names: User_Address fills Address,
                    // PhoneNumber fills ContactNo, UserEmail fills Email and UpdateOn fills
                    // UpdatedOn. DOB is rewritten as "dd-MM-yyyy", so 1990-03-05 becomes
                    // "05-03-1990", and UpdateOn as "dd-MM-yyyy HH:mm:ss". A NULL in either date
                    // makes Convert.ToDateTime throw InvalidCastException, and the whole method
                    // returns null.
                    dtTmp.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"],
                                   dr["User_Address"], dr["PhoneNumber"],dr["UserEmail"], 
                                   dr["GenderId"],dr["Gender"], dr["Role_Id"], dr["RoleName"],
                                   Convert.ToDateTime(dr["DOB"]).ToString("dd-MM-yyyy"),
                                   dr["Adult_Status"],Convert.ToDateTime(dr["UpdateOn"]).ToString("dd-MM-yyyy HH:mm:ss"));
                }
                dr.Close();

                // Callers that parse DOB back must use "dd-MM-yyyy", not the "yyyy-MM-dd" form
                // that StoreUserDetails sends.
                return dtTmp;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetUserDetails :" + ex.Message;
                return null;
            }
            finally
            {
                // The connection is closed here whether the read succeeded, threw during the loop
                // or failed while opening.
                ocSql.CloseDatabaseConncetion(cnCon);
            }
            
        }

    }


}
