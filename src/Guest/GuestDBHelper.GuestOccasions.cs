/*
 * Data-access methods for guests and their occasions, each wrapping one stored procedure. Every
 * method has the same shape: it calls ClearErrors, builds a positional SqlParameter array and
 * calls ocSql. On any exception it does not throw; it sets cErrorFlag and writes a cErrorLog
 * message tagged with the method name. Row-returning methods open a connection, copy each reader
 * row by position into a DataTable whose columns are declared first, and close the connection in
 * finally; writes and scalar reads pass ocSql.connString() instead. Failure therefore shows as
 * false, null, 0 or an empty string, so callers must check cErrorFlag to tell an error from an
 * empty result.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Core;



namespace Guest
{
    public partial class GuestDBHelper
    {

        /// <summary>
        /// Sets a guest's status on one occasion, selecting the guest by occasion-table row id
        /// rather than by user id (compare UpdateGuestStatusUserId). Returns true once the
        /// procedure runs without throwing; the affected row count is not read, so an id that
        /// matches nothing still returns true.
        /// </summary>
        public bool UpdateGuestStatus(int vOccTableId, int vOccId, int vGuestSatus)
        {
            try
            {
                // ClearErrors runs before anything else, and the catch below is the only place in
                // this method that sets cErrorFlag and cErrorLog.
                ClearErrors();
                string cSPName = "spUpdateGuestStatus_New";
                // Parameters sit in the array by position but bind to the stored procedure by
                // name, so each name must match the procedure's declared parameter exactly.
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@OccTableId", SqlDbType.BigInt);
                param[0].Value = vOccTableId;

                param[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[1].Value = vOccId;

                // The status is sent as TinyInt, so the value must fit in 0 to 255.
                param[2] = new SqlParameter("@GuestStatus", SqlDbType.TinyInt);
                param[2].Value = vGuestSatus;

                // Runs without a reader and is given the connection string rather than an opened
                // connection, so this method has no connection of its own to close.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSPName, param);
                return true;
            }
            catch (Exception Ex)
            {
                // Any failure, including a database error, is absorbed here: the flag and a tagged
                // message are set and false is returned to the caller.
                cErrorFlag = true;
                cErrorLog = "DB_UpdateGuestStatus :" + Ex.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Same status update as UpdateGuestStatus, but the guest is selected by user id plus
        /// occasion id instead of by occasion-table row id; it follows the same true/false
        /// contract.
        /// </summary>
        public bool UpdateGuestStatusUserId(int vUserId, int vOccId, int vGuestSatus)
        {
            try
            {
                ClearErrors();
                string cSPName = "spUpdateGuestStatusUserId";
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;

                param[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[1].Value = vOccId;

                param[2] = new SqlParameter("@GuestStatus", SqlDbType.TinyInt);
                param[2].Value = vGuestSatus;

               
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSPName, param);
                return true;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateGuestStatusUserId :" + Ex.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Lists the occasions tied to a user within one event, one DataTable row per returned
        /// record. Returns an empty table when nothing matches and null on any error, including a
        /// null date or time in any row.
        /// </summary>
        public DataTable GetGuestOccassion(int vUserId, int vEventId)
        {
            SqlConnection ObjConnection = null;
            try
            {
                ClearErrors();
                
                // Rows.Add below fills these columns by position, so the column order here must
                // match the order of values in that object array; adding, removing or reordering a
                // column means editing both places. Columns added without a type are string
                // columns.
                DataTable dtbl = new DataTable();
                dtbl.Columns.Add("UserId", typeof(int));
                dtbl.Columns.Add("OccId", typeof(int));
                dtbl.Columns.Add("OccName");
                dtbl.Columns.Add("OccDate");
                dtbl.Columns.Add("OccTime");
                dtbl.Columns.Add("VenueId", typeof(int));
                dtbl.Columns.Add("VenueName");
                dtbl.Columns.Add("EventImage");
                dtbl.Columns.Add("OccTableId");
                dtbl.Columns.Add("UserName");


                string cSPName = "spGetGuestOccassion";

                SqlParameter[] param = new SqlParameter[2];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;

                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;


                // The connection is opened only after the parameters are built, and finally closes
                // it on every path, including when the reader throws.
                ObjConnection = ocSql.OpenDatabaseConnection();
                

                // Returns a reader over the procedure's results. Values are then read by
                // result-column name, so a renamed or missing result column throws
                // IndexOutOfRangeException at the first row and the method returns null.
                SqlDataReader Reader = ocSql.ExecuteReader(ObjConnection, CommandType.StoredProcedure, cSPName, param);
                

                // Every row is copied before returning because finally closes the connection as
                // the method leaves; the data must already sit in the DataTable by then.
                while (Reader.Read())
                {
                    
                    // Date and time become display strings: Occ_Date is formatted dd-MM-yyyy and
                    // Occ_Time as 24-hour HH:mm, so 2:05 PM gives "14:05". A DBNull in either
                    // makes Convert.ToDateTime throw InvalidCastException and the whole call
                    // returns null. The record's Id fills OccTableId. UserName joins FirstName, a
                    // space and LastName; a DBNull LastName concatenates as empty, leaving a
                    // trailing space.
                    dtbl.Rows.Add(new object[] { Reader["User_Id"], Reader["Occ_Id"], Reader["Occ_Name"], Convert.ToDateTime(Reader["Occ_Date"]).ToString("dd-MM-yyyy"),
                        Convert.ToDateTime(Reader["Occ_Time"]).ToString("HH:mm"), Reader["Venue_Id"], Reader["Venue_Name"], Reader["Event_Image"],Reader["Id"], 
                        Reader["FirstName"] + " " + Reader["LastName"]});

                }
                Reader.Close();


                return dtbl;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestOccassion :" + Ex.Message.ToString();
                // Failure is signalled by null, not by an empty table, so callers must test for
                // null before reading Rows.
                return null;
            }

            finally
            {
                // Receives null when the failure happened before OpenDatabaseConnection returned.
                ocSql.CloseDatabaseConncetion(ObjConnection);
            }
        }

        /// <summary>
        /// Returns one user's details for an occasion within an event: the occasion, its venue, the
        /// guest's status and adult flag, and seat data (chair number, table name, chair id).
        /// Follows the same empty-table/null contract as GetGuestOccassion.
        /// </summary>
        public DataTable GetGuestOccDetails(int vUserId, int vOccId, int vEventId)
        {
            SqlConnection ObjConnection = null;
            try
            {
                ClearErrors();
              
                // Fifteen columns, filled by position from the fifteen values in the Rows.Add call
                // below; the two lists must stay aligned.
                DataTable dtbl = new DataTable();
                dtbl.Columns.Add("UserId", typeof(int));
                dtbl.Columns.Add("OccId", typeof(int));
                dtbl.Columns.Add("OccName");
                dtbl.Columns.Add("OccDate");
                dtbl.Columns.Add("OccTime");
                dtbl.Columns.Add("EventImage");
                dtbl.Columns.Add("EventTableId");
                dtbl.Columns.Add("GuestStatus");
                dtbl.Columns.Add("VenueId", typeof(int));
                dtbl.Columns.Add("VenueName");
                dtbl.Columns.Add("Discription");
                dtbl.Columns.Add("AdultStatus");
                dtbl.Columns.Add("ChairNo");
                dtbl.Columns.Add("TableName");
                dtbl.Columns.Add("ChairId");

                                
                string cSPName = "spGetGuestOccDetails";
              
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;

                param[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[1].Value = vOccId;

                param[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[2].Value = vEventId;
                                
                ObjConnection = ocSql.OpenDatabaseConnection();

               
                SqlDataReader Reader = ocSql.ExecuteReader(ObjConnection, CommandType.StoredProcedure, cSPName, param);
                
                while (Reader.Read())
                {
                   
                    // Uses the same date and time formatting as GetGuestOccassion, so a DBNull
                    // date or time fails the whole call. The record's Id lands in EventTableId,
                    // Guest_Status in GuestStatus and Adult_Status in AdultStatus.
                    dtbl.Rows.Add(new object[] { Reader["User_Id"], Reader["Occ_Id"], Reader["Occ_Name"], Convert.ToDateTime(Reader["Occ_Date"]).ToString("dd-MM-yyyy"),
                    Convert.ToDateTime(Reader["Occ_Time"]).ToString("HH:mm"), Reader["Event_Image"],Reader["Id"], Reader["Guest_Status"], Reader["Venue_Id"], Reader["Venue_Name"],
                Reader["Discription"], Reader["Adult_Status"], Reader["ChairNo"], Reader["Table_Name"], Reader["ChairId"]});

                    
                }
                Reader.Close();


                return dtbl;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestOccDetails :" + Ex.Message.ToString();
                return null;
            }

            finally
            {
                ocSql.CloseDatabaseConncetion(ObjConnection);
            }
        }

        /// <summary>
        /// Reads account id, user id and OTP for an account and user pair. All three columns are
        /// untyped, so the values come back as strings.
        /// </summary>
        public DataTable GetAccIdUIdOTP(int vAccountId, int vUserId)
        {
            SqlConnection ObjConnection = null;
            try
            {
                ClearErrors();
                
                DataTable dtbl = new DataTable();
                dtbl.Columns.Add("AccountId");
                dtbl.Columns.Add("UserId");
                dtbl.Columns.Add("OTP");

                
                string cSPName = "spGetAccIdUIdOTP";
               
                // Here the connection is opened before the parameters are built. Either order
                // works, because ExecuteReader receives both together.
                ObjConnection = ocSql.OpenDatabaseConnection();                

               
                SqlParameter[] param = new SqlParameter[2];
                param[0] = new SqlParameter("@AccountId", SqlDbType.BigInt);
                param[0].Value = vAccountId;

                param[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[1].Value = vUserId;

                SqlDataReader Reader = ocSql.ExecuteReader(ObjConnection, CommandType.StoredProcedure, cSPName, param);
                                
                while (Reader.Read())
                {
                    
                    // Account_Id and User_Id fill AccountId and UserId; OTP is copied as it comes.
                    dtbl.Rows.Add(new object[] { Reader["Account_Id"], Reader["User_Id"], Reader["OTP"]});

                }
                Reader.Close();


                return dtbl;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAccIdUIdOTP :" + Ex.Message.ToString();
                return null;
            }

            finally
            {
                ocSql.CloseDatabaseConncetion(ObjConnection);
            }
        }

        /// <summary>
        /// Fetches contact details for a set of guests in one event. vGuestIds is a single string;
        /// how it lists ids is decided by the procedure, not by this method.
        /// </summary>
        public DataTable GetGuestEmail(string vGuestIds, int vEventId)
        {
            SqlConnection ObjConnection = null;
            try
            {
                ClearErrors();
              
                DataTable dtbl = new DataTable();
                dtbl.Columns.Add("UserId");
                dtbl.Columns.Add("FirstName");
                dtbl.Columns.Add("LastName");
                dtbl.Columns.Add("ContactNumber");
                dtbl.Columns.Add("Email");
                dtbl.Columns.Add("DialingCode");
               
                
                string cSPName = "spGetGuestEmail";
                ObjConnection = ocSql.OpenDatabaseConnection();               
                
                SqlParameter[] param = new SqlParameter[2];
                // A size of -1 makes the parameter nvarchar(max), so the id list is not cut at a
                // fixed length.
                param[0] = new SqlParameter("@GuestIds", SqlDbType.NVarChar, -1);
                param[0].Value = vGuestIds;

                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;

                SqlDataReader Reader = ocSql.ExecuteReader(ObjConnection, CommandType.StoredProcedure, cSPName, param);

                while (Reader.Read())
                {
                   
                    // Source and table names differ: PhoneNumber fills ContactNumber, UserEmail
                    // fills Email and Dialing_Code fills DialingCode.
                    dtbl.Rows.Add(new object[] { Reader["User_Id"], Reader["FirstName"], Reader["LastName"], Reader["PhoneNumber"], Reader["UserEmail"],Reader["Dialing_Code"]});

                }
                Reader.Close();


                return dtbl;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestEmail :" + Ex.Message.ToString();
                return null;
            }

            finally
            {
                ocSql.CloseDatabaseConncetion(ObjConnection);
            }
        }

        /// <summary>
        /// Lists occasion id, table id and table name for one guest id, one DataTable row per
        /// returned record, all as strings.
        /// </summary>
        public DataTable GetGuestOcc(int vGuestId)
        {
            SqlConnection ObjConnection = null;
            try
            {
                ClearErrors();
              
                DataTable dtbl = new DataTable();
                dtbl.Columns.Add("OccId");
                dtbl.Columns.Add("TableId");
                dtbl.Columns.Add("TableName");
               
                string cSPName = "spGetGuestOcc";

                ObjConnection = ocSql.OpenDatabaseConnection();              
                

                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                param[0].Value = vGuestId;
                 

                
                SqlDataReader Reader = ocSql.ExecuteReader(ObjConnection, CommandType.StoredProcedure, cSPName, param);
                

                while (Reader.Read())
                {
                    
                    // Occ_Id, Table_Id and Table_Name map to the three columns in that order.
                    dtbl.Rows.Add(new object[] { Reader["Occ_Id"], Reader["Table_Id"], Reader["Table_Name"]});

                }
                Reader.Close();


                return dtbl;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestOcc :" + Ex.Message.ToString();
                return null;
            }

            finally
            {
                ocSql.CloseDatabaseConncetion(ObjConnection);
            }
        }

        /// <summary>
        /// Returns the menu rows linked to an occasion. The record's Id becomes OccMenuId,
        /// Occasion_Id becomes OccId, and MenuId, Menu_Type and IsDefault are copied into string
        /// columns.
        /// </summary>
        public DataTable GetOccMenu(int vOccId)
        {
            SqlConnection ObjConnection = null;
            try
            {
                ClearErrors();
               
                DataTable dtbl = new DataTable();
                dtbl.Columns.Add("OccMenuId");
                dtbl.Columns.Add("OccId");
                dtbl.Columns.Add("MenuId");
                dtbl.Columns.Add("MenuType");
                dtbl.Columns.Add("IsDefault");


                string cSPName = "spGetOccMenu";
               

                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[0].Value = vOccId;

                ObjConnection = ocSql.OpenDatabaseConnection();
              
                SqlDataReader Reader = ocSql.ExecuteReader(ObjConnection, CommandType.StoredProcedure, cSPName, param);

                while (Reader.Read())
                {
                   
                    // The value order must track the five columns declared above; IsDefault is
                    // stored as text, not as a typed flag.
                    dtbl.Rows.Add(new object[] { Reader["Id"], Reader["Occasion_Id"], Reader["MenuId"], Reader["Menu_Type"], Reader["IsDefault"] });

                }
                Reader.Close();


                return dtbl;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccMenu :" + Ex.Message.ToString();
                return null;
            }

            finally
            {
                ocSql.CloseDatabaseConncetion(ObjConnection);
            }
        }

       
        /// <summary>
        /// Drink counterpart of GetOccMenu with the same layout: Id becomes OccDrinkId, Occasion_Id
        /// becomes OccId, then DrinkId, Drink_Type and IsDefault follow.
        /// </summary>
        public DataTable GetOccDrink(int vOccId)
        {
            SqlConnection ObjConnection = null;
            try
            {
                ClearErrors();
               
                DataTable dtbl = new DataTable();
                dtbl.Columns.Add("OccDrinkId");
                dtbl.Columns.Add("OccId");
                dtbl.Columns.Add("DrinkId");
                dtbl.Columns.Add("DrinkType");
                dtbl.Columns.Add("IsDefault");

               
                string cSPName = "spGetOccDrink";
               

                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[0].Value = vOccId;


                ObjConnection = ocSql.OpenDatabaseConnection();
               


                SqlDataReader Reader = ocSql.ExecuteReader(ObjConnection, CommandType.StoredProcedure, cSPName, param);
                

                while (Reader.Read())
                {
                    
                    dtbl.Rows.Add(new object[] { Reader["Id"], Reader["Occasion_Id"], Reader["DrinkId"], Reader["Drink_Type"], Reader["IsDefault"] });

                }
                Reader.Close();


                return dtbl;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccDrink :" + Ex.Message.ToString();
                return null;
            }

            finally
            {
                ocSql.CloseDatabaseConncetion(ObjConnection);
            }
        }

        /// <summary>
        /// Stores a companion count for a guest in an event. True means only that the procedure
        /// call did not throw.
        /// </summary>
        public bool StoreGuestCompCount(int vGuestId, int vCompCount, int vEventId)
        {
            try
            {
                ClearErrors();
                string cSPName = "spStoreGuestCompCount";
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                param[0].Value = vGuestId;

                // The count goes as a plain Int, unlike the ids, which go as BigInt.
                param[1] = new SqlParameter("@CompCount", SqlDbType.Int);
                param[1].Value = vCompCount;

                param[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[2].Value = vEventId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSPName, param);
                return true;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreGuestCompCount :" + Ex.Message.ToString();
                return false;
            }
        }
             
        /// <summary>
        /// Reads a companion count for a user on one occasion from the scalar that
        /// ocSql.ExecuteScalar returns. Convert.ToInt32 turns a null result into 0 and throws on
        /// DBNull or non-numeric text; the catch then also returns 0. So 0 can mean no result, a
        /// real zero or an error, and only cErrorFlag tells them apart.
        /// </summary>
        public int GetGuestCompCount(int vUserId, int vOccId)
        {
            try
            {
                ClearErrors();
                string cSPName = "spGetGuestCompCount";

                SqlParameter[] param = new SqlParameter[2];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;

                param[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[1].Value = vOccId;

                // The scalar call is given the connection string rather than an opened connection,
                // so unlike the reader methods there is no finally block.
                int iTot = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSPName, param));

                return iTot;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestCompCount :" + Ex.Message.ToString();
                return 0;
            }
        }

        /// <summary>
        /// Same scalar pattern as GetGuestCompCount, keyed by parent id and event id. It returns 0
        /// both for a zero or null result and on any error.
        /// </summary>
        public int GetParentCompCount(int vParentId, int vEventId)
        {
            try
            {
                ClearErrors();
                string cSPName = "spGetParentCompCount";

                SqlParameter[] param = new SqlParameter[2];
                param[0] = new SqlParameter("@ParentId", SqlDbType.BigInt);
                param[0].Value = vParentId;

                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;

                int iTot = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSPName, param));

                return iTot;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetParentCompCount :" + Ex.Message.ToString();
                return 0;
            }
        }

        /// <summary>
        /// Runs the guest delete procedure for a guest, occasion and parent id, passing along the
        /// acting user id and the change time. Returns true unless the call throws.
        /// </summary>
        public bool DeleteGuest(int vGuestId, int vOccId, int vParentId, int UpdatedBy,DateTime UpdatedOn)
        {
            try
            {
                ClearErrors();
                string cSPName = "spDeteleGuest";

                SqlParameter[] param = new SqlParameter[5];
                param[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                param[0].Value = vGuestId;

                param[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[1].Value = vOccId;

                param[2] = new SqlParameter("@ParentId", SqlDbType.BigInt);
                param[2].Value = vParentId;

                param[3] = new SqlParameter("@UpdateBy", SqlDbType.BigInt);
                param[3].Value = UpdatedBy;

                param[4] = new SqlParameter("@UpdateOn", SqlDbType.DateTime);
                // The time is sent as text in yyyy-MM-dd HH:mm:ss form, so fractional seconds are
                // dropped: a time of 09:30:15.750 goes out as 09:30:15. Convert.ToDateTime on a
                // DateTime returns the same value.
                param[4].Value = Convert.ToDateTime(UpdatedOn).ToString("yyyy-MM-dd HH:mm:ss");

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSPName, param);
                return true;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_DeleteGuest :" + Ex.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Lists the companions of a guest for one occasion in an event, each with gender, group,
        /// status, adult flag and seat data.
        /// </summary>
        public DataTable GetGuestCompanionsOccWise(int vGuestId, int vEventId, int vOccId)
        {
            SqlConnection ObjConnection = null;
            try
            {
                ClearErrors();

                DataTable dtbl = new DataTable();
                dtbl.Columns.Add("UserId");
                dtbl.Columns.Add("FirstName");
                dtbl.Columns.Add("LastName");
                dtbl.Columns.Add("GenderId");
                dtbl.Columns.Add("Gender");
                dtbl.Columns.Add("GroupId");
                dtbl.Columns.Add("GroupName");
                dtbl.Columns.Add("GuestStatus");
                dtbl.Columns.Add("AdultStatus");
                dtbl.Columns.Add("ChairNo");
                dtbl.Columns.Add("TableName");
                dtbl.Columns.Add("ChairId");
                
                string cSPName = "spGetGuestCompanionsOccWise";

                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                param[0].Value = vGuestId;

                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;

                param[2] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[2].Value = vOccId;

                ObjConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader = ocSql.ExecuteReader(ObjConnection, CommandType.StoredProcedure, cSPName, param);
                

                while (Reader.Read())
                {
                    
                    // Guest_Group_Id and Guest_Group fill GroupId and GroupName. The twelve values
                    // follow the twelve declared columns in order.
                    dtbl.Rows.Add(new object[] { Reader["User_Id"], Reader["FirstName"], Reader["LastName"],
                        Reader["GenderId"], Reader["Gender"], Reader["Guest_Group_Id"], Reader["Guest_Group"], Reader["Guest_Status"],
                    Reader["Adult_Status"],Reader["ChairNo"],Reader["Table_Name"],Reader["ChairId"] });

                }
                Reader.Close();


                return dtbl;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestCompanionsOccWise :" + Ex.Message.ToString();
                return null;
            }

            finally
            {
                ocSql.CloseDatabaseConncetion(ObjConnection);
            }
        }

        /// <summary>
        /// Returns first and last name for a user id as a table. An unknown user gives an empty
        /// table; an error gives null.
        /// </summary>
        public DataTable GetUserName(int vUserId)
        {
            SqlConnection ObjConnection = null;
            try
            {
                ClearErrors();
                
                DataTable dtbl = new DataTable();
                dtbl.Columns.Add("FirstName");
                dtbl.Columns.Add("LastName");

                
                string cSPName = "spGetUserName";

                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;

                ObjConnection = ocSql.OpenDatabaseConnection();              
                
                SqlDataReader Reader = ocSql.ExecuteReader(ObjConnection, CommandType.StoredProcedure, cSPName, param);
                
                while (Reader.Read())
                {
                    
                    dtbl.Rows.Add(new object[] { Reader["FirstName"], Reader["LastName"] });

                }
                Reader.Close();


                return dtbl;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserName :" + Ex.Message.ToString();
                return null;
            }

            finally
            {
                ocSql.CloseDatabaseConncetion(ObjConnection);
            }
        }

        /// <summary>
        /// Returns an occasion's name. Convert.ToString yields an empty string for both null and
        /// DBNull, and the catch also returns string.Empty, so an empty result is ambiguous without
        /// cErrorFlag.
        /// </summary>
        public string GetOccName(int vOccId)
        {
            try
            {
                ClearErrors();
                string cSPName = "spGetOccName";
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[0].Value = vOccId;

                string cOccName = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSPName, param));

                return cOccName;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccName :" + Ex.Message.ToString();
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns event-level rows for an event: each record's Id, Event_Name, Event_Date and
        /// Event_Budget fill the Wedding* columns, and Occassion_Name fills OccName. Event_Date is
        /// copied as it comes, not reformatted like the occasion dates in GetGuestOccassion.
        /// </summary>
        public DataTable GetWeddingInfo(int vEventId)
        {
            SqlConnection ObjConnection = null;
            try
            {
                ClearErrors();
               
                DataTable dtbl = new DataTable();
                dtbl.Columns.Add("WeddingInfoId");
                dtbl.Columns.Add("WeddingName");
                dtbl.Columns.Add("WeddingDate");
                dtbl.Columns.Add("WeddingBudget");
                dtbl.Columns.Add("OccName");
                

                
                string cSPName = "spGetWeddingInfo";
                

                
                ObjConnection = ocSql.OpenDatabaseConnection();               
                

                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[0].Value = vEventId;

                SqlDataReader Reader = ocSql.ExecuteReader(ObjConnection, CommandType.StoredProcedure, cSPName, param);
                

                while (Reader.Read())
                {
                    
                    dtbl.Rows.Add(new object[] { Reader["Id"], Reader["Event_Name"], Reader["Event_Date"], Reader["Event_Budget"], Reader["Occassion_Name"] });

                }
                Reader.Close();


                return dtbl;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetWeddingInfo :" + Ex.Message.ToString();
                return null;
            }

            finally
            {
                ocSql.CloseDatabaseConncetion(ObjConnection);
            }
        }

        /// <summary>
        /// Looks up an occasion id by name, date and event. Only the date part of vOccDate is sent,
        /// as yyyy-MM-dd, so its time of day never affects the match. Returns 0 for a null scalar
        /// and on error, like the count methods.
        /// </summary>
        public int GetOccIdByNameDate(string vOccName, DateTime vOccDate, int vEventId)
        {
            try
            {
                ClearErrors();
                string cSPName = "spGetOccIdByNameDate";
                SqlParameter[] param = new SqlParameter[3];
                // Size 100 limits how much of the name is sent to the procedure.
                param[0] = new SqlParameter("@OccName", SqlDbType.NVarChar, 100);
                param[0].Value = vOccName;

                param[1] = new SqlParameter("@OccDate", SqlDbType.DateTime);
                param[1].Value = vOccDate.ToString("yyyy-MM-dd");

                param[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[2].Value = vEventId;

                int iOccId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSPName, param));

                return iOccId;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccIdByNameDate :" + Ex.Message.ToString();
                return 0;
            }
        }

        /// <summary>
        /// Runs the procedure that marks a guest and occasion pair invalid. Returns true unless the
        /// call throws; whether any row matched is not checked.
        /// </summary>
        public bool UpdateGuestOccInvalid(int vGuestId, int vOccId)
        {
            try
            {
                ClearErrors();
                string cSPName = "spUpdateGuestOccInvalid";
                SqlParameter[] param = new SqlParameter[2];
                param[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                param[0].Value = vGuestId;

                param[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[1].Value = vOccId;
                                
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSPName, param);
                return true;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateGuestOccInvalid :" + Ex.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Returns the ids of records linking a guest to an occasion. An empty table means no
        /// record came back; null means the lookup itself failed.
        /// </summary>
        public DataTable CheckGuestOcc(int vGuestId, int vOccId)
        {
            SqlConnection ObjConnection = null;
            try
            {
                ClearErrors();
                
                DataTable dtbl = new DataTable();
                dtbl.Columns.Add("GuOccId");

                
                string cSPName = "spCheckGuestOcc";

                SqlParameter[] param = new SqlParameter[2];
                param[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                param[0].Value = vGuestId;

                param[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[1].Value = vOccId;


                
                ObjConnection = ocSql.OpenDatabaseConnection();
                

                
                SqlDataReader Reader = ocSql.ExecuteReader(ObjConnection, CommandType.StoredProcedure, cSPName, param);
                

                while (Reader.Read())
                {
                    
                    // Only the record's Id is kept, in GuOccId; any other returned columns are
                    // ignored.
                    dtbl.Rows.Add(new object[] { Reader["Id"] });

                }
                Reader.Close();

                return dtbl;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckGuestOcc :" + Ex.Message.ToString();
                return null;
            }

            finally
            {
                ocSql.CloseDatabaseConncetion(ObjConnection);
            }
        }

        /// <summary>
        /// Returns the table setup for an occasion in an event: record id, table type, number of
        /// tables and chairs per table, one row per returned record.
        /// </summary>
        public DataTable CheckEventTable(int vOccId, int vEventId)
        {
            SqlConnection ObjConnection = null;
            try
            {
                ClearErrors();
                

                DataTable dtbl = new DataTable();
                dtbl.Columns.Add("EventTableId");
                dtbl.Columns.Add("TableTypeId");
                dtbl.Columns.Add("NoOfTable");
                dtbl.Columns.Add("ChairPerTable");
                
                
                string cSPName = "spCheckEventTable";

                SqlParameter[] param = new SqlParameter[2];
                param[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[0].Value = vOccId;

                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;
                                
                ObjConnection = ocSql.OpenDatabaseConnection();
                

                SqlDataReader Reader = ocSql.ExecuteReader(ObjConnection, CommandType.StoredProcedure, cSPName, param);
                

                while (Reader.Read())
                {
                    
                    // Values map in the order Id, Table_Type_Id, NoOfTables, Chairs_per_Table, so
                    // Chairs_per_Table lands in ChairPerTable.
                    dtbl.Rows.Add(new object[] { Reader["Id"], Reader["Table_Type_Id"],
                        Reader["NoOfTables"], Reader["Chairs_per_Table"] });

                }
                Reader.Close();
                

                return dtbl;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckEventTable :" + Ex.Message.ToString();
                return null;
            }

            finally
            {
                ocSql.CloseDatabaseConncetion(ObjConnection);
            }

        }

        /// <summary>
        /// Returns the user ids that the procedure matches against a mobile number and an email
        /// within one event. An empty table means no match; null means an error.
        /// </summary>
        public DataTable CheckMobileEmail(string vMobileNo, string vEmail, int vEventId)
        {
            SqlConnection ObjConnection = null;
            try
            {
                ClearErrors();
                
                DataTable dtbl = new DataTable();                
                dtbl.Columns.Add("UserId");

                
                string cSPName = "spCheckMobileEmail";

                SqlParameter[] param = new SqlParameter[3];
                // Both the mobile number and the email are sent as nvarchar(50).
                param[0] = new SqlParameter("@MobileNo", SqlDbType.NVarChar, 50);
                param[0].Value = vMobileNo;

                param[1] = new SqlParameter("@Email", SqlDbType.NVarChar, 50);
                param[1].Value = vEmail;

                param[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[2].Value = vEventId;

                ObjConnection = ocSql.OpenDatabaseConnection();               
               
                SqlDataReader Reader = ocSql.ExecuteReader(ObjConnection, CommandType.StoredProcedure, cSPName, param);
                

                while (Reader.Read())
                {

                    // Only User_Id is kept, so several matches simply give several one-column
                    // rows.
                    dtbl.Rows.Add(new object[] { Reader["User_Id"]});

                }
                Reader.Close();




                return dtbl;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckMobileEmail :" + Ex.Message.ToString();
                return null;
            }

            finally
            {
                ocSql.CloseDatabaseConncetion(ObjConnection);
            }

        }

        /// <summary>
        /// Sets a user's guest type within an event. Unlike GuestStatus, the type goes out as
        /// BigInt, so the TinyInt range of 0 to 255 does not apply here.
        /// </summary>
        public bool UpdateUserGuestType(int vUserId, int vEventId, int vGuestType)
        {
            try
            {
                ClearErrors();
                string cSPName = "spUpdateUserGuestType";
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;

                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;

                param[2] = new SqlParameter("@GuestType", SqlDbType.BigInt);
                param[2].Value = vGuestType;

                // True means the procedure ran without throwing; the affected row count is not
                // read.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSPName, param);
                return true;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateUserGuestType :" + Ex.Message.ToString();
                return false;
            }
        }


    }
}
