/*
 * Writes guest records and guest images, and reads user details and guest occasions through stored
 * procedures, keeping its own ClsSQLHelper and error state. The write methods give ocSql a
 * connection string and return true on success, or false with ErrorLog set on any exception. The
 * read methods open a connection, copy reader rows into a DataTable with renamed columns, close
 * the connection in finally, and return null on failure. Each data method starts with ClearErrors,
 * so ErrorFlag and ErrorLog describe only the most recent call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

using Core;
using Event;
using ErrorHandler;
using Jayrock.Json;

namespace Guest
{
    public class GuestDBWeb
    {
        /// <summary>
        /// Created once in the constructor and used by every data method of the instance.
        /// </summary>
        ClsSQLHelper ocSql;

        /// <summary>
        /// Set to true only in a catch block; ClearErrors resets it along with cErrorLog.
        /// </summary>
        private bool cErrorFlag;
        private string cErrorLog;

        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }

        /// <summary>
        /// Has a setter, so a caller can also clear or raise the flag between calls.
        /// </summary>
        public bool ErrorFlag
        {
            set { cErrorFlag = value; }
            get { return cErrorFlag; }
        }

        public string ErrorLog
        {
            set { cErrorLog = value; }
            get { return cErrorLog; }
        }

        public GuestDBWeb()
        {
            ocSql = new ClsSQLHelper();
        }

        /// <summary>
        /// Created On : 21 th August 2019
        /// Comment : To Store Guest Event Details
        /// </summary>
        /// <param name="vUserId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vFirstName"></param>
        /// <param name="vLastName"></param>
        /// <param name="vUserAddress"></param>
        /// <param name="vGenderId"></param>
        /// <param name="vAdultStatus"></param>
        /// <param name="vCreatedBy"></param>
        /// <returns></returns>
        public bool StoreEventGuest(int vUserId, int vEventId, string vFirstName, string vLastName, string vUserAddress
            , int vGenderId, int vAdultStatus, int vCreatedBy, string vDialingCode, string userdetails)
        {
            // Sends eleven parameters. True only means no exception was thrown, because the
            // ExecuteNonQuery result is not checked.
            try
            {
                ClearErrors();
                string cSPName = "spStoreEventGuestWeb";

                SqlParameter[] ocParams = new SqlParameter[11];

                ocParams[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParams[0].Value = vUserId;

                ocParams[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParams[1].Value = vEventId;

                // With Size 100, SqlClient transmits at most 100 characters for each name and the
                // address.
                ocParams[2] = new SqlParameter("@FirstName", SqlDbType.NVarChar, 100);
                ocParams[2].Value = vFirstName;

                ocParams[3] = new SqlParameter("@LastName", SqlDbType.NVarChar, 100);
                ocParams[3].Value = vLastName;

                ocParams[4] = new SqlParameter("@UserAddress", SqlDbType.NVarChar, 100);
                ocParams[4].Value = vUserAddress;

                ocParams[5] = new SqlParameter("@GenderId", SqlDbType.Int);
                ocParams[5].Value = vGenderId;

                ocParams[6] = new SqlParameter("@AdultStatus", SqlDbType.Int);
                ocParams[6].Value = vAdultStatus;

                ocParams[7] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                ocParams[7].Value = vCreatedBy;

                // The timestamp comes from the web server's local clock and is formatted to whole
                // seconds, then SqlClient converts the string to a DateTime on send; 14:05:09.870
                // is stored as 14:05:09.
                ocParams[8] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                ocParams[8].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                ocParams[9] = new SqlParameter("@DialingCode", SqlDbType.NVarChar, 50);
                ocParams[9].Value = vDialingCode;

                // No size is given, so the parameter length follows the string passed in.
                ocParams[10] = new SqlParameter("@userdetails", SqlDbType.NVarChar);
                ocParams[10].Value = userdetails;

                // A connection string is passed instead of an open connection, so this method has
                // no finally block of its own.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSPName, ocParams);

                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreEventGuest :" + e.Message;
                return false;
            }
        }

        public bool StoreGuestImg(int vGuestId, string vGuestImg)
        {
            // Stores an image string of at most 100 characters against one guest id; as with
            // StoreEventGuest, true only means the call didn't throw.
            try
            {
                ClearErrors();
                string cSPName = "spStoreGuestImg";

                SqlParameter[] ocParams = new SqlParameter[2];

                ocParams[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                ocParams[0].Value = vGuestId;

                ocParams[1] = new SqlParameter("@GuestImg", SqlDbType.NVarChar, 100);
                ocParams[1].Value = vGuestImg;


                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSPName, ocParams);
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreGuestImg :" + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Created On : 22 Oct 2019
        /// Comment : Update user name
        /// </summary>
        /// <param name="vUserId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vFirstName"></param>
        /// <param name="vLastName"></param>
        /// <returns></returns>
        public bool UpdateEventGuestUserName(int vUserId, int vEventId, string vFirstName, string vLastName, string vDialingCode, string userDescr)
        {
            try
            {
                // Updates the name, dialing code and description stored for a user within an
                // event, with the same true/false contract as the other write methods.
                ClearErrors();
                string cSPName = "spUpdateEventGuestUserNameWeb";

                SqlParameter[] ocParams = new SqlParameter[6];

                ocParams[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParams[0].Value = vUserId;

                ocParams[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParams[1].Value = vEventId;

                ocParams[2] = new SqlParameter("@FirstName", SqlDbType.NVarChar, 100);
                ocParams[2].Value = vFirstName;

                ocParams[3] = new SqlParameter("@LastName", SqlDbType.NVarChar, 100);
                ocParams[3].Value = vLastName;

                ocParams[4] = new SqlParameter("@DialingCode", SqlDbType.NVarChar, 50);
                ocParams[4].Value = vDialingCode;


                // Unsized like @userdetails in StoreEventGuest, so its length follows the value.
                ocParams[5] = new SqlParameter("@UserDescr", SqlDbType.NVarChar);
                ocParams[5].Value = userDescr;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSPName, ocParams);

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
        /// Created On : 21 Oct 2019
        /// Comment : Get user details by id
        /// </summary>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public DataTable GetUserDetailsById(int vUserId)
        {
            SqlConnection ocConn = null;
            DataTable ocDT = new DataTable();

            try
            {
                ClearErrors();

                // All nine columns are untyped, so every value, the id included, is stored as a
                // string.
                ocDT.Columns.Add("UserId");
                ocDT.Columns.Add("UserName");
                ocDT.Columns.Add("FirstName");
                ocDT.Columns.Add("LastName"); 
                ocDT.Columns.Add("UserPhone");
                ocDT.Columns.Add("DialingCode");
                ocDT.Columns.Add("UserEmail");
                ocDT.Columns.Add("AdultStatus");
                ocDT.Columns.Add("Password");

                string cSPName = "spGetUserDetailsById";

                SqlParameter[] ocParams = new SqlParameter[1];

                ocParams[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParams[0].Value = vUserId;

                ocConn = ocSql.OpenDatabaseConnection();
                SqlDataReader ocDTR = ocSql.ExecuteReader(ocConn, CommandType.StoredProcedure, cSPName, ocParams);

                while (ocDTR.Read())
                {
                    // UserName joins FirstName and LastName with a space, and both parts are also
                    // copied to their own columns. The reader's Id, PhoneNumber, Dialing_Code and
                    // Adult_Status land in UserId, UserPhone, DialingCode and AdultStatus.
                    ocDT.Rows.Add(ocDTR["Id"], ocDTR["FirstName"] + " " + ocDTR["LastName"], ocDTR["FirstName"] , ocDTR["LastName"], ocDTR["PhoneNumber"], ocDTR["Dialing_Code"], ocDTR["UserEmail"], ocDTR["Adult_Status"], ocDTR["Password"]);
                }
                ocDTR.Close();

                return ocDT;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserDetailsById :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(ocConn);
            }
        }

        /// <summary>
        /// Created On : 21 Oct 2019
        /// Comment : Get Guest occassions
        /// </summary>
        /// <param name="vUserId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetGuestOccassion(int vUserId, int vEventId)
        {
            SqlConnection ocConn = null;
            DataTable ocDT = new DataTable();

            try
            {
                ClearErrors();

                ocDT.Columns.Add("UserId", typeof(int));
                ocDT.Columns.Add("OccId", typeof(int));
                ocDT.Columns.Add("OccName");
                // OccDate and OccTime are DateTime columns even though the loop adds formatted
                // strings, and the DataTable parses them back. OccDate then holds midnight of the
                // occasion's day, and OccTime holds the hour and minute on the current date.
                ocDT.Columns.Add("OccDate", typeof(DateTime));
                ocDT.Columns.Add("OccTime", typeof(DateTime));
                ocDT.Columns.Add("VenueId", typeof(int));
                ocDT.Columns.Add("VenueName");
                ocDT.Columns.Add("EventImage");
                // Untyped; filled from the reader's Id column.
                ocDT.Columns.Add("OccTableId");
                ocDT.Columns.Add("UserName");

                string cSPName = "spGetGuestOccassion";

                SqlParameter[] ocParams = new SqlParameter[2];

                ocParams[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParams[0].Value = vUserId;

                ocParams[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParams[1].Value = vEventId;

                ocConn = ocSql.OpenDatabaseConnection();
                SqlDataReader ocDTR = ocSql.ExecuteReader(ocConn, CommandType.StoredProcedure, cSPName, ocParams);

                while (ocDTR.Read())
                {
                    // Convert.ToDateTime throws on a database null, so one row lacking Occ_Date or
                    // Occ_Time sends the method to the catch and the whole result is null. An
                    // Occ_Time of 18:45:30 becomes "18:45", dropping the seconds.
                    ocDT.Rows.Add(ocDTR["User_Id"], ocDTR["Occ_Id"], ocDTR["Occ_Name"], Convert.ToDateTime(ocDTR["Occ_Date"]).ToString("yyyy-MM-dd"), Convert.ToDateTime(ocDTR["Occ_Time"]).ToString("HH:mm"), ocDTR["Venue_Id"], ocDTR["Venue_Name"], ocDTR["Event_Image"], ocDTR["Id"], ocDTR["FirstName"] + " " + ocDTR["LastName"]);
                }
                ocDTR.Close();

                return ocDT;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestOccassion :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(ocConn);
            }
        }
    }
}
