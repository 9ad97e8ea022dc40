/*
 * Reads and writes guest, user and event records through stored procedures, with one procedure
 * call per public method and the shared ocSql helper handling connections and execution. Each
 * method calls ClearErrors and builds a SqlParameter array whose names bind to the procedure's
 * parameters. It then does one of three things: reads rows into a DataTable, reads a single
 * scalar, or runs a non-query. Exceptions raised inside the try blocks never reach the caller. The
 * message goes into cErrorLog with a tag, cErrorFlag is set, and a sentinel comes back: a null
 * table, 0, false or an empty string. Because the next call overwrites the flag and log, a caller
 * must check them straight after the call whose result is in doubt.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Guest;
using Jayrock.Json.Conversion;
using System.Net.Http;
using System.Net.Http.Headers;
using Event;
using ErrorHandler;

namespace Guest
{
    public partial class GuestDBHelper
    {
        /// <summary>
        /// Returns every guest row the procedure yields for an event and mobile number as an
        /// eight-column table. An empty table means no match; null means a failure recorded in
        /// cErrorLog.
        /// </summary>
        public DataTable GetGuestByMnoEventId(int vEventId, string vMobileNo)
        {
            SqlConnection Conn = null;
            try
            {
                // ClearErrors runs first so that cErrorFlag and cErrorLog describe only this call;
                // every method here starts the same way.
                ClearErrors();

                // Columns are added without a type, so each defaults to string and every reader
                // value is stored as text, while a database NULL stays DBNull.
                DataTable oDt = new DataTable();
                oDt.Columns.Add("UserId");
                oDt.Columns.Add("FirstName");
                oDt.Columns.Add("LastName");
                oDt.Columns.Add("Address");
                oDt.Columns.Add("ContactNo");
                oDt.Columns.Add("Email");
                oDt.Columns.Add("AdultStatus");
                oDt.Columns.Add("DialingCode");

                string cStoreProc = "spGetGuestByMnoEventId";

                // For a stored procedure call the parameters bind by name, so array order does not
                // matter; the int event id widens to BigInt without loss.
                SqlParameter[] _arrPara = new SqlParameter[2];
                _arrPara[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                _arrPara[0].Value = vEventId;
                // Size 50 bounds the mobile number; a longer string is cut to 50 characters before
                // it is sent.
                _arrPara[1] = new SqlParameter("@MobileNo", SqlDbType.NVarChar, 50);
                _arrPara[1].Value = vMobileNo;

                // This path opens its own connection and hands it to ExecuteReader, which is why
                // Conn is declared outside the try so finally can close it.
                Conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(Conn, CommandType.StoredProcedure, cStoreProc, _arrPara);
                while (dr.Read())
                {
                    // Values are placed by position, so this order must follow the column order
                    // above: reader PhoneNumber lands in ContactNo and User_Address in Address. A
                    // missing reader column throws and the whole call returns null.
                    oDt.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["User_Address"], dr["PhoneNumber"], dr["UserEmail"],
                        dr["Adult_Status"], dr["Dialing_Code"]);
                }
                // The reader is closed before the finally block closes the connection it reads
                // from.
                dr.Close();
                return oDt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestByMnoEventId :" + ex.Message;
                // Null, rather than an empty table, tells the caller the lookup failed instead of
                // finding nothing.
                return null;
            }
            finally
            {
                // Runs on success and failure alike; Conn is still null here when
                // OpenDatabaseConnection itself threw.
                ocSql.CloseDatabaseConncetion(Conn);
            }
        }

        /// <summary>
        /// Looks up a user's adult status for an event, always through spGetUserAdultStatus, unlike
        /// GetUserAdultStatus, which picks the procedure by guest type.
        /// </summary>
        public int GetUserAdultStatus_New(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();

                string cStoreProc = "spGetUserAdultStatus";

                SqlParameter[] _arrPara = new SqlParameter[2];
                _arrPara[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                _arrPara[0].Value = vUserId;
                _arrPara[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                _arrPara[1].Value = vEventId;

                // Convert.ToInt32 turns a null result into 0, so 0 comes back both when the
                // procedure yields nothing and when the call fails; only cErrorFlag separates the
                // two. A database NULL or non-numeric value cannot be converted, throws, and is
                // logged as a failure.
                int cADstatus = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, _arrPara));

                return cADstatus;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserAdultStatus_New:" + ex.Message;
                return 0;
            }
        }

        public int GetUserAdultStatus(int vUserId, int vEventId, int vGuestType)
        {
            try
            {
                ClearErrors();

                // A guest type outside 1 to 4 matches neither branch below, and the call is then
                // made with this name still empty.
                string cStoreProc = "";

                if (vGuestType == 1 || vGuestType == 2)
                {
                    cStoreProc = "spGetUserAdultStatus";
                }

                if (vGuestType == 3 || vGuestType == 4)
                {
                    cStoreProc = "spGetNonUserAdultStatus";
                }

                SqlParameter[] _arrPara = new SqlParameter[2];
                _arrPara[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                _arrPara[0].Value = vUserId;
                _arrPara[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                _arrPara[1].Value = vEventId;

                // Same conversion rules as GetUserAdultStatus_New: a null result gives 0, and an
                // unconvertible value throws and is logged.
                int cADstatus = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, _arrPara));

                return cADstatus;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserAdultStatus :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Lists countries with dialing code and currency symbol as four text columns; an empty
        /// table means the procedure returned no rows.
        /// </summary>
        public DataTable GetCountryList()
        {
            SqlConnection Conn = null;
            try
            {
                ClearErrors();

                DataTable oDt = new DataTable();
                oDt.Columns.Add("CountryId");
                oDt.Columns.Add("CountryName");
                oDt.Columns.Add("CountryCode");
                oDt.Columns.Add("CurrencySymbol");

                string cStoreProc = "spGetCountryList";

                Conn = ocSql.OpenDatabaseConnection();
                // The procedure takes no parameters, so null is passed in place of a parameter
                // array.
                SqlDataReader dr = ocSql.ExecuteReader(Conn, CommandType.StoredProcedure, cStoreProc, null);
                while (dr.Read())
                {
                    // The reader's Dialing column is stored under CountryCode and its Id under
                    // CountryId, again by position.
                    oDt.Rows.Add(dr["Id"], dr["Country_Name"], dr["Dialing"], dr["Currency_Symbol"]);
                }
                dr.Close();
                return oDt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCountryList :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(Conn);
            }
        }

        /// <summary>
        /// Returns the user's dialing code as text from a single scalar.
        /// </summary>
        public string GetUserDialingCode(int vUserId)
        {
            try
            {
                ClearErrors();

                string cStoreProc = "spGetUserDialingCode";

                SqlParameter[] _arrPara = new SqlParameter[1];
                _arrPara[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                _arrPara[0].Value = vUserId;

                // Convert.ToString gives an empty string for a null or DBNull result. That is the
                // same value returned on failure, so an empty result needs cErrorFlag to tell a
                // missing code from an error.
                string cDC = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, _arrPara));
                return cDC;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserDialingCode :" + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads name, date and image for one event id; the date is returned as text rather than a
        /// DateTime.
        /// </summary>
        public DataTable GetEventInfoByEventId(int vEventId)
        {
            SqlConnection Conn = null;
            try
            {
                ClearErrors();

                DataTable dtWedInfo = new DataTable();
                dtWedInfo.Columns.Add("EventName");
                dtWedInfo.Columns.Add("EventDate");
                dtWedInfo.Columns.Add("EventImage");

                string cStoreProc = "spGetEventInfoByEventId";

                SqlParameter[] _arrPara = new SqlParameter[1];
                _arrPara[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                _arrPara[0].Value = vEventId;

                Conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(Conn, CommandType.StoredProcedure, cStoreProc, _arrPara);
                while (dr.Read())
                {
                    // Convert.ToDateTime throws on a NULL Event_Date, which turns the whole result
                    // into null. HH writes hours 00 to 23, so a 7:05 PM start ends in 19:05:00.
                    dtWedInfo.Rows.Add(dr["Event_Name"], Convert.ToDateTime(dr["Event_Date"]).ToString("yyyy-MM-dd HH:mm:ss"), dr["Event_Image"]);
                }
                dr.Close();
                return dtWedInfo;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventInfoByEventId :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(Conn);
            }
        }

        /// <summary>
        /// Lists the events the procedure links to a user, one row per event, including the user id
        /// and event id.
        /// </summary>
        public DataTable GetUserEvent(int vUserId)
        {
            SqlConnection Conn = null;
            try
            {
                ClearErrors();

                DataTable dtWedInfo = new DataTable();
                dtWedInfo.Columns.Add("UserId");
                dtWedInfo.Columns.Add("EventId");
                dtWedInfo.Columns.Add("EventName");
                dtWedInfo.Columns.Add("EventDate");
                dtWedInfo.Columns.Add("EventImage");

                string cStoreProc = "spGetUserEvent";

                SqlParameter[] _arrPara = new SqlParameter[1];
                _arrPara[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                _arrPara[0].Value = vUserId;

                Conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(Conn, CommandType.StoredProcedure, cStoreProc, _arrPara);
                while (dr.Read())
                {
                    // Dates here are dd-MM-yyyy with no time, a different layout from
                    // GetEventInfoByEventId, so code that parses EventDate must know which method
                    // filled the table.
                    dtWedInfo.Rows.Add(dr["User_Id"], dr["Event_Id"],
                        dr["Event_Name"], Convert.ToDateTime(dr["Event_Date"]).ToString("dd-MM-yyyy"), dr["Event_Image"]);
                }
                dr.Close();
                return dtWedInfo;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserEvent :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(Conn);
            }
        }

        /// <summary>
        /// Saves a new email for the user. The row count from ExecuteNonQuery is not checked, so
        /// true means only that no exception was raised.
        /// </summary>
        public bool UpdateUserEmail(int vUserId, string vEmail)
        {
            try
            {
                ClearErrors();

                string cStoreProc = "spUpdateUserEmail";

                SqlParameter[] _arrPara = new SqlParameter[2];
                _arrPara[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                _arrPara[0].Value = vUserId;
                // Size 50 bounds the value; a longer address is cut to 50 characters before it
                // reaches the procedure.
                _arrPara[1] = new SqlParameter("@Email", SqlDbType.NVarChar, 50);
                _arrPara[1].Value = vEmail;

                // ocSql receives a connection string rather than an open connection, so no finally
                // block is needed here; opening and closing happen inside the helper.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, _arrPara);
                return true;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateUserEmail :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Records a notification for a guest at an event occasion with a status code; as with the
        /// other writes, true means only that no exception was raised.
        /// </summary>
        public bool StoreSendNotification(int EventId, int OccId, int GuestId, int GuestStatus)
        {
            try
            {
                ClearErrors();

                string cStoreProc = "sp_StoreSendNottifi";

                SqlParameter[] _arrPara = new SqlParameter[4];
                _arrPara[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                _arrPara[0].Value = EventId;
                _arrPara[1] = new SqlParameter("@OccId", SqlDbType.Int);
                _arrPara[1].Value = OccId;
                _arrPara[2] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                _arrPara[2].Value = GuestId;
                _arrPara[3] = new SqlParameter("@Status", SqlDbType.Int);
                _arrPara[3].Value = GuestStatus;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, _arrPara);
                return true;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The log tag is DB_StoreSendNottifi rather than the method name, so search for
                // that tag when tracing failures from this method.
                cErrorLog = "DB_StoreSendNottifi :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Inserts an event record and returns success only, not the new id. GetEventInfoId takes
        /// the same nine values and returns an int from its own procedure.
        /// </summary>
        public bool StoreEventInfo(string vEventName, DateTime vEventDate,
            double vEventBudget, int vCreatedBy, string vOccName, int vEventTypeId,
            DateTime vCreatedOn, int vCurrencyId, int vEventSubTypeId)
        {
            try
            {
                ClearErrors();

                string cStoreProc = "spStoreEventInfo";

                SqlParameter[] _arrPara = new SqlParameter[9];
                _arrPara[0] = new SqlParameter("@EventName", SqlDbType.NVarChar, 100);
                _arrPara[0].Value = vEventName;
                _arrPara[1] = new SqlParameter("@EventDate", SqlDbType.DateTime);
                // Only the date part is sent: formatting as yyyy-MM-dd drops the time of day, so
                // the string converts back to midnight of that day.
                _arrPara[1].Value = vEventDate.ToString("yyyy-MM-dd");
                // Precision 18 and Scale 2 describe the parameter as decimal(18,2); the double
                // budget is converted to decimal when the command runs.
                _arrPara[2] = new SqlParameter("@EventBudget", SqlDbType.Decimal);
                _arrPara[2].Precision = 18;
                _arrPara[2].Scale = 2;
                _arrPara[2].Value = vEventBudget;
                _arrPara[3] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                _arrPara[3].Value = vCreatedBy;
                _arrPara[4] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Unlike the event date, the creation stamp keeps hours, minutes and seconds but
                // drops fractions of a second.
                _arrPara[4].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                _arrPara[5] = new SqlParameter("@OccName", SqlDbType.NVarChar, 100);
                _arrPara[5].Value = vOccName;
                _arrPara[6] = new SqlParameter("@EventTypeId", SqlDbType.Int);
                _arrPara[6].Value = vEventTypeId;
                _arrPara[7] = new SqlParameter("@CurrencyId", SqlDbType.BigInt);
                _arrPara[7].Value = vCurrencyId;
                _arrPara[8] = new SqlParameter("@EventSubTypeId", SqlDbType.Int);
                _arrPara[8].Value = vEventSubTypeId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, _arrPara);
                return true;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "db_StoreEventInfo :" + ex.Message;
                return false;
            }
        }

        public int GetEventInfoId(string vEventName, DateTime vEventDate,
            double vEventBudget, string vOccName, int vEventTypeId,
            int vCreatedBy, DateTime vCreatedOn, int vCurrencyId, int vEventSubTypeId)
        {
            try
            {
                ClearErrors();

                string cStoreProc = "spGetEventInfoId";

                SqlParameter[] _arrPara = new SqlParameter[9];
                _arrPara[0] = new SqlParameter("@EventName", SqlDbType.NVarChar, 100);
                _arrPara[0].Value = vEventName;
                _arrPara[1] = new SqlParameter("@EventDate", SqlDbType.DateTime);
                // Formatted exactly as in StoreEventInfo, so both methods send the same date and
                // time values for the same inputs.
                _arrPara[1].Value = vEventDate.ToString("yyyy-MM-dd");
                _arrPara[2] = new SqlParameter("@EventBudget", SqlDbType.Decimal);
                _arrPara[2].Precision = 18;
                _arrPara[2].Scale = 2;
                _arrPara[2].Value = vEventBudget;
                _arrPara[3] = new SqlParameter("@OccName", SqlDbType.NVarChar, 100);
                _arrPara[3].Value = vOccName;
                _arrPara[4] = new SqlParameter("@EventTypeId", SqlDbType.Int);
                _arrPara[4].Value = vEventTypeId;
                _arrPara[5] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                _arrPara[5].Value = vCreatedBy;
                _arrPara[6] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                _arrPara[6].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                _arrPara[7] = new SqlParameter("@CurrencyId", SqlDbType.BigInt);
                _arrPara[7].Value = vCurrencyId;
                _arrPara[8] = new SqlParameter("@EventSubId", SqlDbType.Int);
                _arrPara[8].Value = vEventSubTypeId;

                // An id above int.MaxValue makes Convert.ToInt32 throw an OverflowException, which
                // is logged and turned into 0.
                int cEventInfoId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, _arrPara));
                return cEventInfoId;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The log tag reads DB_GetWeddingInfoId, so search for that tag rather than the
                // method name.
                cErrorLog = "DB_GetWeddingInfoId :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Changes an event's date; the yyyy-MM-dd formatting discards any time of day carried by
        /// vEventDate.
        /// </summary>
        public bool UpdateEventDate(int vEventId, DateTime vEventDate)
        {
            try
            {
                ClearErrors();

                string cStoreProc = "spUpdateEventDate";

                SqlParameter[] _arrPara = new SqlParameter[2];
                _arrPara[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                _arrPara[0].Value = vEventId;
                _arrPara[1] = new SqlParameter("@EventDate", SqlDbType.DateTime);
                _arrPara[1].Value = vEventDate.ToString("yyyy-MM-dd");

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, _arrPara);
                return true;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateEventDate :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Stores an event entry under a venue with separate date and time, a main-entry flag and
        /// an optional reorder value that defaults to 0.
        /// </summary>
        public bool StoreEventMaster(int vVenueId, DateTime vEventDate, DateTime vEventTime,
            string vEventName, string vDiscription, int vCreatedBy, DateTime vCreatedOn, int vEventId, int vIsMain, int vReorder = 0)
        {
            try
            {
                ClearErrors();

                string cStoreProc = "spStoreEvent";

                SqlParameter[] _arrPara = new SqlParameter[10];
                _arrPara[0] = new SqlParameter("@VenueId", SqlDbType.BigInt);
                _arrPara[0].Value = vVenueId;
                _arrPara[1] = new SqlParameter("@EventDate", SqlDbType.DateTime);
                _arrPara[1].Value = vEventDate.ToString("yyyy-MM-dd");
                _arrPara[2] = new SqlParameter("@EventTime", SqlDbType.DateTime);
                // The time is sent on a fixed day: the digits and dashes of 1900-01-01 are copied
                // literally and only HH:mm are filled in, so 14:30:45 becomes 1900-01-01 14:30 and
                // the seconds are lost.
                _arrPara[2].Value = vEventTime.ToString("1900-01-01 HH:mm");
                // The event name is bounded at 50 characters here, while StoreEventInfo allows
                // 100.
                _arrPara[3] = new SqlParameter("@EventName", SqlDbType.NVarChar, 50);
                _arrPara[3].Value = vEventName;
                // No size is given, so the parameter size is taken from the description's length
                // when the command runs.
                _arrPara[4] = new SqlParameter("@Discription", SqlDbType.NVarChar);
                _arrPara[4].Value = vDiscription;
                _arrPara[5] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                _arrPara[5].Value = vCreatedBy;
                _arrPara[6] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                _arrPara[6].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                _arrPara[7] = new SqlParameter("@EventId", SqlDbType.BigInt);
                _arrPara[7].Value = vEventId;
                // TinyInt holds 0 to 255; an IsMain or Reorder value outside that range fails
                // conversion, is logged, and makes the method return false.
                _arrPara[8] = new SqlParameter("@IsMain", SqlDbType.TinyInt);
                _arrPara[8].Value = vIsMain;
                _arrPara[9] = new SqlParameter("@Reorder", SqlDbType.TinyInt);
                _arrPara[9].Value = vReorder;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, _arrPara);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "db_StoreEventMaster :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Sends the first eight values StoreEventMaster sends, without IsMain and Reorder, and
        /// returns the procedure's scalar as an int; 0 means a null result or a failure.
        /// </summary>
        public int GetEventMasterId(int vVenueId, DateTime vEventDate, DateTime vEventTime,
            string vEventName, string vDiscription, int vCreatedBy, DateTime vCreatedOn, int vEventId)
        {
            try
            {
                ClearErrors();

                string cStoreProc = "spGetEventIdByData";

                SqlParameter[] _arrPara = new SqlParameter[8];
                _arrPara[0] = new SqlParameter("@VenueId", SqlDbType.BigInt);
                _arrPara[0].Value = vVenueId;
                _arrPara[1] = new SqlParameter("@EventDate", SqlDbType.DateTime);
                _arrPara[1].Value = vEventDate.ToString("yyyy-MM-dd");
                _arrPara[2] = new SqlParameter("@EventTime", SqlDbType.DateTime);
                // Same fixed 1900-01-01 day and minute precision as StoreEventMaster, so equal
                // inputs give equal parameter values in both methods.
                _arrPara[2].Value = vEventTime.ToString("1900-01-01 HH:mm");
                _arrPara[3] = new SqlParameter("@EventName", SqlDbType.NVarChar, 50);
                _arrPara[3].Value = vEventName;
                _arrPara[4] = new SqlParameter("@Discription", SqlDbType.NVarChar);
                _arrPara[4].Value = vDiscription;
                _arrPara[5] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                _arrPara[5].Value = vCreatedBy;
                _arrPara[6] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                _arrPara[6].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                _arrPara[7] = new SqlParameter("@EventId", SqlDbType.BigInt);
                _arrPara[7].Value = vEventId;

                int cEventId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, _arrPara));

                return cEventId;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventMasterId :" + ex.Message;
                return 0;
            }
        }

        public bool StoreGuestEventAtten(int vEventId, int vUserId, int vTableId)
        {
            try
            {
                ClearErrors();

                string cStoreProc = "spStoreGuestEventAtten";

                SqlParameter[] _arrPara = new SqlParameter[3];
                _arrPara[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                _arrPara[0].Value = vEventId;
                _arrPara[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                _arrPara[1].Value = vUserId;
                _arrPara[2] = new SqlParameter("@TableId", SqlDbType.BigInt);
                _arrPara[2].Value = vTableId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, _arrPara);
                return true;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The log tag is DB_StoreGuestEventTable, not the method name, so search for that
                // tag when tracing this method.
                cErrorLog = "DB_StoreGuestEventTable :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns one row per record the procedure yields, covering name, address, gender,
        /// invitation status, adult status and dialing code. Unlike GetUserDetailsById, it has no
        /// user id column.
        /// </summary>
        public DataTable GetUserDetailsByUserId(int vUserId)
        {
            SqlConnection Conn = null;
            try
            {
                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");
                dt.Columns.Add("UserAddress");
                dt.Columns.Add("GenderId");
                dt.Columns.Add("InvitationStatus");
                dt.Columns.Add("AdultStatus");
                dt.Columns.Add("DialingCode");

                string cStoreProc = "spGetUserDetailsByUserId";

                SqlParameter[] _arrPara = new SqlParameter[1];
                _arrPara[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                _arrPara[0].Value = vUserId;

                Conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(Conn, CommandType.StoredProcedure, cStoreProc, _arrPara);
                while (dr.Read())
                {
                    // Reader User_Address and Invitation_Status fill UserAddress and
                    // InvitationStatus by position.
                    dt.Rows.Add(dr["FirstName"], dr["LastName"], dr["User_Address"], dr["GenderId"],
                        dr["Invitation_Status"], dr["Adult_Status"], dr["Dialing_Code"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserDetailsByUserId :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(Conn);
            }
        }

        /// <summary>
        /// Returns contact details for a user, with an extra UserName column built from the first
        /// and last name.
        /// </summary>
        public DataTable GetUserDetailsById(int vUserId)
        {
            SqlConnection Conn = null;
            try
            {
                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");
                dt.Columns.Add("UserName");
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");
                dt.Columns.Add("UserPhone");
                dt.Columns.Add("DialingCode");
                dt.Columns.Add("UserEmail");
                dt.Columns.Add("AdultStatus");
                dt.Columns.Add("UserImage");

                string cStoreProc = "spGetUserDetailsById";

                SqlParameter[] _arrPara = new SqlParameter[1];
                _arrPara[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                _arrPara[0].Value = vUserId;

                Conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(Conn, CommandType.StoredProcedure, cStoreProc, _arrPara);
                while (dr.Read())
                {
                    // UserName joins FirstName, a space and LastName; a database NULL adds an
                    // empty string, so first name A with a NULL last name gives "A " with a
                    // trailing space.
                    dt.Rows.Add(dr["Id"], dr["FirstName"] + " " + dr["LastName"], dr["FirstName"], dr["LastName"],
                        dr["PhoneNumber"], dr["Dialing_Code"], dr["UserEmail"], dr["Adult_Status"], dr["UserImage"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserDetailsById :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(Conn);
            }
        }

        /// <summary>
        /// Returns the user's role id as an int; 0 stands for a null result or a logged failure.
        /// </summary>
        public int GetUserRole(int vUserId)
        {
            try
            {
                ClearErrors();

                string cStoreProc = "spGetUserRole";

                SqlParameter[] _arrPara = new SqlParameter[1];
                _arrPara[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                _arrPara[0].Value = vUserId;

                int cRoleId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, _arrPara));
                return cRoleId;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserRole :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Returns the access rows the procedure yields for an event, user and group: the record's
        /// Id as GroupAccessId, its Access value, and AllowedCount. An empty table means no rows;
        /// null means the call failed.
        /// </summary>
        public DataTable CheckGroupAccess(int vEventId, int vUserId, int vGroupId)
        {
            SqlConnection Conn = null;
            try
            {
                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("GroupAccessId");
                dt.Columns.Add("Access");
                dt.Columns.Add("AllowedCount");

                string cStoreProc = "spCheckGroupAccess";

                SqlParameter[] _arrPara = new SqlParameter[3];
                _arrPara[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                _arrPara[0].Value = vEventId;
                _arrPara[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                _arrPara[1].Value = vUserId;
                _arrPara[2] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                _arrPara[2].Value = vGroupId;

                Conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(Conn, CommandType.StoredProcedure, cStoreProc, _arrPara);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["Id"], dr["Access"], dr["AllowedCount"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckGroupAccess :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(Conn);
            }
        }

        /// <summary>
        /// Lists the users the procedure returns for a user and event, each with its
        /// Companion_Count stored under CompCount.
        /// </summary>
        public DataTable GetUserWithCompCountAddByUser(int vUserId, int vEventId)
        {
            SqlConnection Conn = null;
            try
            {
                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");
                dt.Columns.Add("CompCount");

                string cStoreProc = "spGetUserWithCompCountAddByUser";

                SqlParameter[] _arrPara = new SqlParameter[2];
                _arrPara[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                _arrPara[0].Value = vUserId;
                _arrPara[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                _arrPara[1].Value = vEventId;

                Conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(Conn, CommandType.StoredProcedure, cStoreProc, _arrPara);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Companion_Count"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserWithCompCountAddByUser :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(Conn);
            }
        }

        /// <summary>
        /// Returns the user ids the procedure finds for a mobile number in an event. Callers can
        /// test Rows.Count, since an empty table means no match and null means the call failed.
        /// </summary>
        public DataTable CheckMobile(string vContactNo, int vEventId)
        {
            SqlConnection Conn = null;
            try
            {
                ClearErrors();

                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");

                string cStoreProc = "spCheckMobile";

                SqlParameter[] _arrPara = new SqlParameter[2];
                // Listing @MobileNo before @EventId, the reverse of GetGuestByMnoEventId, makes no
                // difference because the parameters bind by name.
                _arrPara[0] = new SqlParameter("@MobileNo", SqlDbType.NVarChar, 50);
                _arrPara[0].Value = vContactNo;
                _arrPara[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                _arrPara[1].Value = vEventId;

                Conn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(Conn, CommandType.StoredProcedure, cStoreProc, _arrPara);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["User_Id"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckMobile :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(Conn);
            }
        }
    }
}
