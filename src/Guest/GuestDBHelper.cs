/*
 * Holds the shared state of the partial GuestDBHelper class: one ClsSQLHelper and an error flag
 * with a message. Also holds methods for companions, occasion locks, menu and drink assignment,
 * guest lists, sent times, allowed counts and occasion lists. Each data method calls ClearErrors
 * first, builds SqlParameter arrays for one stored procedure, and on an exception sets ErrorFlag
 * and ErrorLog and returns null, false, an empty string, 0 or -1. Reader methods open a connection
 * from ocSql, copy rows into a DataTable and close it in finally; scalar and write methods pass
 * ocSql.connString(). The error state lives on the instance, so it reflects only the latest call.
 */
#region "References"
using System;
using System.Data;
using System.Data.SqlClient;
using Core;
#endregion

namespace Guest
{
    public partial class GuestDBHelper
    {
        /// <summary>
        /// A single helper per GuestDBHelper instance. Every database method in both partial files
        /// uses it to open connections, get the connection string and run procedures.
        /// </summary>
        private ClsSQLHelper ocSql = new ClsSQLHelper();
        //Added for Error Handling
        private bool cErrorFlag;
        /// <summary>
        /// Holds the prefixed exception message of the last failed call, or an empty string after
        /// ClearErrors. On a fresh instance it is null until some method has run.
        /// </summary>
        private string cErrorLog;
        /// <summary>
        /// Resets both error fields. Each database method calls it first, so a failure left by an
        /// earlier call cannot show up after a later success.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }
        /// <summary>
        /// Gives public read and write access to cErrorFlag. Methods in this file set it through
        /// here, while the Groups partial file writes the field directly, with the same effect.
        /// </summary>
        public bool ErrorFlag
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
        /// <summary>
        /// Wraps cErrorLog. Callers read the last message here after a false, null or sentinel
        /// return, and they can also overwrite or clear it.
        /// </summary>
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

        #region "Common CRUD Method"

        //Get complete guest Details
        public DataTable GetCompDetails(int vGuestId, int vGuestType)
        {
            // Held outside the try so the finally block can close it whichever step fails. It
            // stays null if opening the connection throws.
            SqlConnection oConn = null;
            try
            {
                ClearErrors();
                DataTable oDt = new DataTable();

                // The first column is named CopmId, and callers must use that exact spelling. Its
                // value is read from the CompId column of the result below.
                oDt.Columns.Add("CopmId");
                oDt.Columns.Add("CompType");
                oDt.Columns.Add("FirstName");
                oDt.Columns.Add("LastName");
                oDt.Columns.Add("DialingCode");
                oDt.Columns.Add("Email");
                oDt.Columns.Add("PhoneNo");
                oDt.Columns.Add("UserStatus");
                oDt.Columns.Add("Adult_Status");

                // vGuestId is bound to @CompId and vGuestType to @CompType, so the guest id and
                // type select the record.
                string vStr = "spGetComDetails";
                SqlParameter[] vParam = new SqlParameter[2];
                vParam[0] = new SqlParameter("@CompId", SqlDbType.BigInt);
                vParam[0].Value = vGuestId;
                vParam[1] = new SqlParameter("@CompType", SqlDbType.Int);
                vParam[1].Value = vGuestType;

                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    // Nine values are added in the same order as the nine columns. Rows.Add places
                    // values by position, so reordering either list silently shifts data between
                    // columns. Dialing_Code, for example, fills DialingCode only because both are
                    // fifth.
                    oDt.Rows.Add(dr["CompId"],
                                 dr["CompType"],
                                 dr["FirstName"],
                                 dr["LastName"],
                                 dr["Dialing_Code"],
                                 dr["Email"],
                                 dr["PhoneNo"],
                                 dr["UserStatus"],
                                 dr["Adult_Status"]);
                }
                dr.Close();

                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetCompDetails :" + ex.Message;
                return null;
            }
            finally
            {
                // Runs on success and failure alike, closing the connection opened above or
                // receiving null if opening failed.
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }

        // Guest current Email
        public string GuestCurrEmail(int vUserId, int vUserType)
        {
            try
            {
                // Reads the current email for a user of the given type. Convert.ToString yields an
                // empty string when no row or a NULL comes back, which matches the failure return,
                // so only ErrorFlag tells them apart.
                ClearErrors();
                string vStr = "spGetGuestCurrEmail";
                SqlParameter[] vParam = new SqlParameter[2];


                vParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[0].Value = vUserId;

                vParam[1] = new SqlParameter("@UserType", SqlDbType.Int);
                vParam[1].Value = vUserType;
                
                string vEmail = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, vStr, vParam));
                return vEmail;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetEventName :" + ex.Message;
                return "";
            }
        }

        //Get Lock Flag value
        public Int32 GetLockFlag(int vOccId)
        {
            try
            {
                // Returns an occasion's lock flag as an int. A missing result converts to 0, while
                // a database NULL throws InvalidCastException and is reported as -1.
                ClearErrors();
                string vstr = "spGetLockFlag";
                SqlParameter[] vParam = new SqlParameter[1];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                int vReturn = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, vstr, vParam));
                return vReturn;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetLockFlag:" + ex.Message;
                // -1 marks a failure and is distinct from the 0 produced when no row comes back.
                return -1;
            }
        }

        //Get Menus for the Specific Occasion
        public DataTable GetMenuForLockFlag(int vOccId)
        {
            SqlConnection oConn = null;
            try
            {
                // Lists the menus of one occasion as OccId and MenuId strings. OccId is copied
                // from each row's Occasion_Id, not from the vOccId argument.
                ClearErrors();
                DataTable oDt = new DataTable();
                oDt.Columns.Add("OccId");
                oDt.Columns.Add("MenuId");

                string vStr = "spGetMenuForLockFlag";
                SqlParameter[] vParam = new SqlParameter[1];
                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    oDt.Rows.Add(dr["Occasion_Id"], dr["MenuId"]);
                }
                dr.Close();
                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetMenuForLockFlag :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }

        //Get Drinkss for the Specific Occasion
        public DataTable GetDrinkForLockFlag(int vOccId)
        {
            SqlConnection oConn = null;
            try
            {
                // The drink counterpart of GetMenuForLockFlag. It uses the same occasion parameter
                // and row shape, with DrinkId in place of MenuId.
                ClearErrors();
                DataTable oDt = new DataTable();
                oDt.Columns.Add("OccId");
                oDt.Columns.Add("DrinkId");

                string vStr = "spGetDrinkForLockFlag";
                SqlParameter[] vParam = new SqlParameter[1];
                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    oDt.Rows.Add(dr["Occasion_Id"], dr["DrinkId"]);
                }
                dr.Close();
                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetDrinkForLockFlag :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }

        //Get guest without DrinkId starts
        public DataTable GetRemainigGuestInDrink(int vOccId, int vEventId)
        {
            SqlConnection oConn = null;
            try
            {
                // Returns guests of an occasion in an event with their drink id, names, creator
                // and group. All seven columns are untyped, so ids arrive as strings.
                ClearErrors();
                DataTable oDt = new DataTable();

                oDt.Columns.Add("UserId");
                oDt.Columns.Add("DrinkId");
                oDt.Columns.Add("FirstName");
                oDt.Columns.Add("LastName");
                oDt.Columns.Add("CreatedById");
                oDt.Columns.Add("CreatedName");
                oDt.Columns.Add("GroupId");

                string vStr = "spGetRemainigGuestInDrink";
                SqlParameter[] vParam = new SqlParameter[2];
                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;
                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    // Columns are matched by position. createdBy fills CreatedById, and CFirstName
                    // and CLastName are joined with a space into CreatedName, where a NULL part
                    // becomes an empty string.
                    oDt.Rows.Add(dr["UserId"],
                                 dr["DrinkId"],
                                 dr["FirstName"],
                                 dr["LastName"],
                                 dr["createdBy"],
                                 dr["CFirstName"] + " " + dr["CLastName"],
                                 dr["Guest_Group_Id"]);
                }
                dr.Close();

                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetRemainigGuestInDrink :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }//Get guest without DrinkId Ends

        //Get guest without MenuId starts
        public DataTable GetRemainigGuestInMenu(int vOccId, int vEventId)
        {
            SqlConnection oConn = null;
            try
            {
                // The menu counterpart of GetRemainigGuestInDrink. It has the same seven columns
                // except MenuId in place of DrinkId, read from spGetRemainigGuestInMenu.
                ClearErrors();
                DataTable oDt = new DataTable();

                oDt.Columns.Add("UserId");
                oDt.Columns.Add("MenuId");
                oDt.Columns.Add("FirstName");
                oDt.Columns.Add("LastName");
                oDt.Columns.Add("CreatedById");
                oDt.Columns.Add("CreatedName");
                oDt.Columns.Add("GroupId");

                string vStr = "spGetRemainigGuestInMenu";
                SqlParameter[] vParam = new SqlParameter[2];
                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;
                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    oDt.Rows.Add(dr["UserId"],
                                 dr["MenuId"],
                                 dr["FirstName"],
                                 dr["LastName"],
                                 dr["createdBy"],
                                 dr["CFirstName"] + " " + dr["CLastName"],
                                 dr["Guest_Group_Id"]);
                }
                dr.Close();

                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetRemainigGuestInMenu :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }//Get guest without MenuId Ends

        //GetGuestWithMenuId
        public DataTable GetGuestWithMenu(int vOccId, int vEventId)
        {
            SqlConnection oConn = null;
            try
            {
                // Returns only user id and menu id pairs for an occasion in an event, one
                // DataTable row per reader row.
                ClearErrors();
                DataTable oDt = new DataTable();

                oDt.Columns.Add("UserId");
                oDt.Columns.Add("MenuId");

                string vStr = "spGetGuestWithMenu";
                SqlParameter[] vParam = new SqlParameter[2];
                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;
                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    oDt.Rows.Add(dr["UserId"],
                                 dr["MenuId"]);
                }
                dr.Close();
                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetGuestWithMenu :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }

        //GetGuestWithDrink
        public DataTable GetGuestWithDrink(int vOccId, int vEventId)
        {
            SqlConnection oConn = null;
            try
            {
                // The drink counterpart of GetGuestWithMenu. It returns user id and drink id pairs
                // from spGetGuestWithDrink.
                ClearErrors();
                DataTable oDt = new DataTable();

                oDt.Columns.Add("UserId");
                oDt.Columns.Add("DrinkId");

                string vStr = "spGetGuestWithDrink";
                SqlParameter[] vParam = new SqlParameter[2];
                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;
                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    oDt.Rows.Add(dr["UserId"],
                                 dr["DrinkId"]);
                }
                dr.Close();
                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetGuestWithDrink :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }

        //Store Lock Flag
        public bool StoreLockOcc(Int32 vOccId, Int32 vLockFlag, DateTime vFromDate, DateTime vToDate, Int32 vCreatedBy, DateTime vCreatedOn)
        {
            try
            {
                // Writes an occasion's lock flag, date range, creator and creation time through
                // spStoreLockOcc. Unlike most write methods here, the DateTime arguments go in as
                // DateTime objects rather than formatted text. Time of day and fractions are
                // therefore kept, as far as the SQL datetime type allows.
                ClearErrors();
                string vStr = "spStoreLockOcc";
                SqlParameter[] vParam = new SqlParameter[6];
                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;
                vParam[1] = new SqlParameter("@LockFlag", SqlDbType.Int);
                vParam[1].Value = vLockFlag;
                vParam[2] = new SqlParameter("@FromDate", SqlDbType.DateTime);
                vParam[2].Value = vFromDate;
                vParam[3] = new SqlParameter("@ToDate", SqlDbType.DateTime);
                vParam[3].Value = vToDate;
                // The creator and creation time bind to the abbreviated names @CBy and @COn, which
                // must match the procedure's parameters.
                vParam[4] = new SqlParameter("@CBy", SqlDbType.BigInt);
                vParam[4].Value = vCreatedBy;
                vParam[5] = new SqlParameter("@COn", SqlDbType.DateTime);
                vParam[5].Value = vCreatedOn;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vStr, vParam);
                return true;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_StoreLockOcc :" + ex.Message;
                return false;
            }
        }


        //Get guestlist based on eventId
        public DataTable GetGstListByEventId(int vEventId)
        {
            SqlConnection oConn = null;
            try
            {
                // Lists the guests of an event with names, a creator display name and group id.
                // The column order differs from GetGuestByRSVPSchId, where GroupId comes before
                // CreatedName.
                ClearErrors();
                DataTable oDt = new DataTable();

                oDt.Columns.Add("GuestId");
                oDt.Columns.Add("FirstName");
                oDt.Columns.Add("LastName");
                oDt.Columns.Add("CreatedName");
                oDt.Columns.Add("GroupId");

                string vStr = "spGetGstListByEventId";
                SqlParameter[] vParam = new SqlParameter[1];
                vParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[0].Value = vEventId;

                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    // The group value is read as Guest_group_id. SqlDataReader falls back to a
                    // case-insensitive match when an exact column name is not found, so a column
                    // spelled Guest_Group_Id is also found.
                    oDt.Rows.Add(dr["UserId"], dr["FirstName"], dr["LastName"], dr["CFirstName"] + " " + dr["CLastName"], dr["Guest_group_id"]);
                }
                dr.Close();

                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetGstListByEventId:" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }//get guestlist based on eventId ends

        //Get Guest from RSVPSchId
        public DataTable GetGuestByRSVPSchId(int vRSVPSchId)
        {
            SqlConnection oConn = null;
            try
            {
                // Looks up the guests tied to one RSVP schedule id through
                // spGetGuestByIdRSVPSchId, with names, group and creator name.
                ClearErrors();
                DataTable oDt = new DataTable();

                oDt.Columns.Add("GuestId");
                oDt.Columns.Add("FirstName");
                oDt.Columns.Add("LastName");
                oDt.Columns.Add("GroupId");
                oDt.Columns.Add("CreatedName");

                string vStr = "spGetGuestByIdRSVPSchId";
                SqlParameter[] vParam = new SqlParameter[1];
                vParam[0] = new SqlParameter("@RSVPSchId", SqlDbType.BigInt);
                vParam[0].Value = vRSVPSchId;

                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    oDt.Rows.Add(dr["GuestId"],
                                 dr["FirstName"],
                                 dr["LastName"],
                                 dr["Guest_Group_Id"],
                                 dr["CFirstName"] + " " + dr["CLastName"]);
                }
                dr.Close();

                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetGuestByRSVPSchId :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }

        //Get senttime based on templateId and guestId
        public DataTable GetSentTimeByTempIdAndGuestID(int vTempId, int vGuestId, int vSchType)
        {
            SqlConnection oConn = null;
            try
            {
                // Returns Id and the COn value for a template, guest and schedule type. COn is
                // placed in a column named DateTime, which is untyped, so the timestamp arrives as
                // text rather than as a DateTime.
                ClearErrors();
                DataTable oDt = new DataTable();

                oDt.Columns.Add("Id");
                oDt.Columns.Add("DateTime");

                string vStr = "spGetSentTime";
                SqlParameter[] vParam = new SqlParameter[3];
                vParam[0] = new SqlParameter("@TemplateId", SqlDbType.BigInt);
                vParam[0].Value = vTempId;
                vParam[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                vParam[1].Value = vGuestId;
                // @SchType is declared BigInt, so the int vSchType is widened, as are the two id
                // arguments.
                vParam[2] = new SqlParameter("@SchType", SqlDbType.BigInt);
                vParam[2].Value = vSchType;

                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    oDt.Rows.Add(dr["Id"],
                                 dr["COn"]);
                }
                dr.Close();

                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetSentTimeByTempIdAndGuestID :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }//Get senttime based on templateId and guestId Ends

        //Update Valid Occasion as Invalid
        public bool InvalidOccHostEvent(int vUserEventsId, Int32 vOccId, Int32 vCreatedBy)
        {
            try
            {
                // Sends vCreatedBy as @UpdatedBy and stamps @UpdatedOn with the local clock as
                // whole-second text. The first parameter is spelled @UserEventdId and must keep
                // that spelling to bind.
                ClearErrors();
                string vStr = "spInvalidOccHostEvents";
                SqlParameter[] vParam = new SqlParameter[4];
                vParam[0] = new SqlParameter("@UserEventdId", SqlDbType.BigInt);
                vParam[0].Value = vUserEventsId;
                vParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[1].Value = vOccId;
                vParam[2] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                vParam[2].Value = vCreatedBy;
                vParam[3] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                vParam[3].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vStr, vParam);
                return true;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_InvalidOccHostEvent :" + ex.Message;
                return false;
            }
        }

        //Get UserId and RoleId 
        public DataTable GetCreatedByRoleId(int vUserId, int vEventId)
        {
            SqlConnection oConn = null;
            try
            {
                // Returns, for a user in an event, rows of role id, the Id column as UserEventId,
                // and Guest_Id as UserId.
                ClearErrors();
                DataTable oDt = new DataTable();
                // RoleId and UserId are typed int, while UserEventId stays a string because it has
                // no type.
                oDt.Columns.Add("RoleId", typeof(int));
                oDt.Columns.Add("UserEventId");
                oDt.Columns.Add("UserId", typeof(int));

                string vStr = "spGetCreatedByRoleId";

                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[0].Value = vUserId;
                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    oDt.Rows.Add(dr["Role_Id"], dr["Id"], dr["Guest_Id"]);
                }
                dr.Close();

                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetGuestOccList :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }

        //Get AllowedGuest Count during during data entry
        public int GetGuestAllowedCountByOccId(int vUserId, int vOccId)
        {
            try
            {
                // Reads one allowed count for a user and occasion. 0 comes back for no row, and a
                // NULL result or any other failure is also reported as 0. A 0 alone therefore does
                // not prove a zero allowance without checking ErrorFlag.
                ClearErrors();
                string vstr = "spGetGuestAllowedCountByOccId";
                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[0].Value = vUserId;
                vParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[1].Value = vOccId;

                int vReturn = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, vstr, vParam));
                return vReturn;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetGuestAllowedCountByOccId:" + ex.Message;
                return 0;
            }
        }//Get AllowedGuest Count during during data entry ENDS

        //Get Allowed Occasion
        public DataTable GetEventOccOrderWise_New(int vEventId, int vUserId)
        {
            SqlConnection oConn = null;
            try
            {
                // Lists occasions for an event and user with name, date, time, image and venue,
                // one row per reader row.
                ClearErrors();
                DataTable oDt = new DataTable();
                oDt.Columns.Add("OccId");
                oDt.Columns.Add("OccName");
                // OccDate and OccTime are typed DateTime, so the formatted strings added below are
                // parsed back into DateTime values on insert.
                oDt.Columns.Add("OccDate", typeof(DateTime));
                oDt.Columns.Add("OccTime", typeof(DateTime));
                oDt.Columns.Add("ImageName");
                oDt.Columns.Add("VenueId");
                oDt.Columns.Add("VenueName");

                string vStr = "spGetEventOccOrderWise_New";
                SqlParameter[] vParam = new SqlParameter[2];
                vParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[0].Value = vEventId;
                vParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[1].Value = vUserId;

                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    // Occ_Date is cut to its day and Occ_Time to hour and minute before storing.
                    // Parsing "HH:mm" gives OccTime no date from the database, so only its time of
                    // day is meaningful. A NULL in either column makes Convert.ToDateTime throw,
                    // and the whole call returns null.
                    oDt.Rows.Add(dr["Id"],
                                 dr["Occ_Name"],
                                 Convert.ToDateTime(dr["Occ_Date"]).ToString("yyyy-MM-dd"),
                                 Convert.ToDateTime(dr["Occ_Time"]).ToString("HH:mm"),
                                 dr["Event_Image"],
                                 dr["Venue_Id"],
                                 dr["Venue_Name"]);
                }
                dr.Close();
                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetEventOccOrderWise_New :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }//Get Allowed Occasion ENDS
        #endregion

         #region "STORING GUEST COUNT"
        //Stores user group access - Based on UserID
        public bool StoreUserGroupAccess(int vUserId, int vGroupId, int vCreatedBy, int vStatus)
        {
            try
            {
                // Stores a user's access to a group with a status and the creator, stamping
                // @CreatedOn from the local clock as whole-second text. @Status is BigInt although
                // vStatus is an int.
                ClearErrors();
                string vStr = "spStoreUserGroupAccess";
                SqlParameter[] vParam = new SqlParameter[5];
                vParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[0].Value = vUserId;
                vParam[1] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                vParam[1].Value = vGroupId;
                vParam[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                vParam[2].Value = vCreatedBy;
                vParam[3] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                vParam[3].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                vParam[4] = new SqlParameter("@Status", SqlDbType.BigInt);
                vParam[4].Value = vStatus;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vStr, vParam);
                return true;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_StoreUserGroupAccess :" + ex.Message;
                return false;
            }
        }

        // Updates Bring guest count in Occ_Host_Events

        public bool StoreOccHstEvents(int vUserId, int vOccId, int vCount, int vCreatedBy)
        {
            try
            {
                // vUserId is bound to @UserEventsId, not to a parameter named UserId, and vCount
                // goes to @GuestCount. The creation time comes from the local clock, not from the
                // caller.
                ClearErrors();
                string vStr = "spStoreOccHstEvents";
                SqlParameter[] vParam = new SqlParameter[5];
                vParam[0] = new SqlParameter("@UserEventsId", SqlDbType.BigInt);
                vParam[0].Value = vUserId;
                vParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[1].Value = vOccId;
                vParam[2] = new SqlParameter("@GuestCount", SqlDbType.Int);
                vParam[2].Value = vCount;
                vParam[3] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                vParam[3].Value = vCreatedBy;
                vParam[4] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                vParam[4].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vStr, vParam);
                return true;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_StoreOccHstEvents :" + ex.Message;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Lists a user's occasions within an event with occasion name and guest status. OccId is
        /// typed int and the other two columns are strings. The procedure name GetGuestOccList has
        /// no sp prefix and must match the database object exactly.
        /// </summary>
        public DataTable GetGuestOccList(int vUserId, int vEventId)
        {
            SqlConnection oConn = null;
            try
            {
                ClearErrors();
                DataTable oDt = new DataTable();
                oDt.Columns.Add("OccId",typeof(int));
                oDt.Columns.Add("OccName");
                oDt.Columns.Add("GuestStatus");

                string vStr = "GetGuestOccList";

                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[0].Value = vUserId;
                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    oDt.Rows.Add(dr["Occ_Id"],dr["Occ_Name"],dr["Guest_Status"]);
                }
                dr.Close();
                
                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetGuestOccList :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }
        
        //Get AddedByCount
        public DataTable GetAddedByCount(int vUserId, int vEventId,Int32 vOccId)
        {
            SqlConnection oConn = null;
            try
            {
                // Returns rows of user id and companion count from spGetAddedByCount for a user,
                // event and occasion. UserId is typed int and CompCount stays text.
                ClearErrors();
                DataTable oDt = new DataTable();
                oDt.Columns.Add("UserId",typeof(int));
                oDt.Columns.Add("CompCount");

                string vStr = "spGetAddedByCount";
                SqlParameter[] vParam = new SqlParameter[3];
                vParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[0].Value = vUserId;
                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;
                vParam[2] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[2].Value = vOccId;


                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, vStr, vParam);
                while (dr.Read())
                {
                    oDt.Rows.Add(dr["User_Id"], dr["Comp_Count"]);
                }
                dr.Close();

                return oDt;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetAddedByCount :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }

        //Get AllowedCount
        public Int32 GetAllowCount(int vUserId, int vOccId)
        {
            try
            {
                // Reads a single allowed count for a user and occasion from spGetAllowCount. No
                // row gives 0 without an error. A NULL value or any other failure also returns 0
                // but sets ErrorFlag.
                ClearErrors();
                string vstr = "spGetAllowCount";
                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[0].Value = vUserId;
                vParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[1].Value = vOccId;

                int vReturn = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, vstr, vParam));
                return vReturn;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "DB_GetAllowCount :" + ex.Message;
                return 0;
            }
        }

    }
}
