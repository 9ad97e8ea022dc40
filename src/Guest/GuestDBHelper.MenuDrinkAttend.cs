/*
 * Reads SMS templates, menu and drink choices and occasion attendance lists from stored
 * procedures, and hands each back as a DataTable whose column names differ from the database's.
 * Every method follows one pattern. ClearErrors resets the shared error state, a table with fixed
 * columns is built and parameters are filled. ocSql then opens a connection and runs the procedure
 * as a reader, each row is copied across, and the finally block closes the connection. On any
 * exception the method sets cErrorFlag and a prefixed cErrorLog and returns null, so callers must
 * check for null or ErrorFlag before reading rows; an empty result gives an empty table with its
 * columns, not null.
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
    public partial class GuestDBHelper
    {
        /// <summary>
        /// Created On : 26 Nov 2019
        /// Comment : Get walkin guest sms message
        /// </summary>
        /// <returns></returns>
        public DataTable GetSMSTemplate()
        {
            // Declared outside the try so the finally block can reach it whether opening or
            // reading fails; if OpenDatabaseConnection throws, it is still null when passed to the
            // close helper.
            SqlConnection ocConn = null;
            DataTable ocDT = new DataTable();

            try
            {
                // Resets flag and log first, so an error left by an earlier call on the same
                // object is not reported as this call's.
                ClearErrors();

                // The output column is named SMSTemplate while the reader column is SMSTemplates,
                // so callers read the singular name. A column added without a type holds strings.
                ocDT.Columns.Add("SMSTemplate");

                string cSPName = "spGetSMSTemplate";

                ocConn = ocSql.OpenDatabaseConnection();
                // No parameters are passed, so every row the procedure returns becomes one table
                // row, in reader order.
                SqlDataReader ocDTR = ocSql.ExecuteReader(ocConn, CommandType.StoredProcedure, cSPName, null);

                while (ocDTR.Read())
                {
                    ocDT.Rows.Add(ocDTR["SMSTemplates"]);
                }
                // The reader is closed here, before the finally block closes the connection it
                // runs on.
                ocDTR.Close();

                return ocDT;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetSMSTemplate :" + e.Message;
                // Null rather than an empty table marks failure; the exception message is kept in
                // cErrorLog behind the DB_GetSMSTemplate prefix.
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(ocConn);
            }
        }

        /// <summary>
        /// Created On : 20 March 2020
        /// Comment : Get event menu
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vUserId"></param>
        /// <param name="vGuestType"></param>
        /// <returns></returns>
        public DataTable GetEventMenuUserAttend(int vEventId, int vUserId, int vGuestType)
        {
            SqlConnection ocConn = null;
            DataTable ocDT = new DataTable();

            try
            {
                ClearErrors();

                // Both columns are untyped and so hold strings, unlike GetUserEventMenu, which
                // types MenuId as int; a caller comparing MenuId with a number must convert it
                // first.
                ocDT.Columns.Add("MenuId");
                ocDT.Columns.Add("MenuType");

                string cSPName = "GetEventMenuUserAttend";

                SqlParameter[] ocParams = new SqlParameter[3];

                // Each int argument widens into a BigInt parameter, so any int value fits. The
                // drink and user-menu methods send the same three parameters.
                ocParams[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParams[0].Value = vEventId;

                ocParams[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParams[1].Value = vUserId;

                ocParams[2] = new SqlParameter("@GuestType", SqlDbType.Int);
                ocParams[2].Value = vGuestType;

                ocConn = ocSql.OpenDatabaseConnection();
                SqlDataReader ocDTR = ocSql.ExecuteReader(ocConn, CommandType.StoredProcedure, cSPName, ocParams);

                while (ocDTR.Read())
                {
                    // The reader's Menu_Type lands in MenuType. For example, a row with MenuId 4
                    // stores the string "4" in MenuId.
                    ocDT.Rows.Add(ocDTR["MenuId"], ocDTR["Menu_Type"]);
                }
                ocDTR.Close();

                return ocDT;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventMenuUserAttend :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(ocConn);
            }
        }

        /// <summary>
        /// Created On : 20 Dec 2019
        /// Comment : Get all the drink types for specific Event of a User
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vUserId"></param>
        /// <param name="vGuestType"></param>
        /// <returns></returns>
        public DataTable GetEventDrinkUserAttend(int vEventId, int vUserId, int vGuestType)
        {
            SqlConnection ocConn = null;
            DataTable ocDT = new DataTable();

            try
            {
                ClearErrors();

                // Mirrors GetEventMenuUserAttend for drinks: DrinkId and DrinkType are untyped, so
                // both hold strings.
                ocDT.Columns.Add("DrinkId");
                ocDT.Columns.Add("DrinkType");

                // This name carries the sp prefix while the menu counterpart's does not; each must
                // match its database procedure exactly.
                string cSPName = "spGetEventDrinkUserAttend";

                SqlParameter[] ocParams = new SqlParameter[3];

                ocParams[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParams[0].Value = vEventId;

                ocParams[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParams[1].Value = vUserId;

                ocParams[2] = new SqlParameter("@GuestType", SqlDbType.Int);
                ocParams[2].Value = vGuestType;

                ocConn = ocSql.OpenDatabaseConnection();
                SqlDataReader ocDTR = ocSql.ExecuteReader(ocConn, CommandType.StoredProcedure, cSPName, ocParams);

                while (ocDTR.Read())
                {
                    // The reader's Drink_Type is stored under DrinkType.
                    ocDT.Rows.Add(ocDTR["DrinkId"], ocDTR["Drink_Type"]);
                }
                ocDTR.Close();

                return ocDT;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventDrinkUserAttend :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(ocConn);
            }
        }

        /// <summary>
        /// Created On : 26 Nov 2019
        /// Comment : Get event menu
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vUserId"></param>
        /// <param name="vGuestType"></param>
        /// <returns></returns>
        public DataTable GetUserEventMenu(int vEventId, int vUserId, int vGuestType)
        {
            SqlConnection ocConn = null;
            DataTable ocDT = new DataTable();

            try
            {
                ClearErrors();

                // MenuId is typed int, so the DataTable converts each reader value on Rows.Add. A
                // value that can't convert throws, ending in the catch with a null result, while a
                // database null is kept as DBNull.
                ocDT.Columns.Add("MenuId", typeof(int));
                ocDT.Columns.Add("MenuName");

                string cSPName = "spGetUserEventMenu";

                SqlParameter[] ocParams = new SqlParameter[3];

                ocParams[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParams[0].Value = vEventId;

                ocParams[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParams[1].Value = vUserId;

                ocParams[2] = new SqlParameter("@GuestType", SqlDbType.Int);
                ocParams[2].Value = vGuestType;

                ocConn = ocSql.OpenDatabaseConnection();
                SqlDataReader ocDTR = ocSql.ExecuteReader(ocConn, CommandType.StoredProcedure, cSPName, ocParams);

                while (ocDTR.Read())
                {
                    // The reader's Menu_Type fills MenuName here, so callers find the menu text
                    // under a different column name than in GetEventMenuUserAttend.
                    ocDT.Rows.Add(ocDTR["MenuId"], ocDTR["Menu_Type"]);
                }
                ocDTR.Close();

                return ocDT;
            }
            catch (Exception e)
            {
                // The log prefix ends in a double colon, unlike the single colon used by most
                // methods here, so anything parsing ErrorLog must allow both.
                cErrorFlag = true; cErrorLog = "DB_GetUserEventMenu ::" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(ocConn);
            }
        }

        /// <summary>
        /// Created From :20-12-2019
        /// Comment : Get Rquired Users Drink Type ofa Event
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vUserId"></param>
        /// <param name="vGuestType"></param>
        /// <returns></returns>
        public DataTable GetUserEventDrink(int vEventId, int vUserId, int vGuestType)
        {
            SqlConnection ocConn = null;
            DataTable ocDT = new DataTable();

            try
            {
                ClearErrors();

                // Typed like GetUserEventMenu: DrinkId is an int column, and the reader's
                // Drink_Type fills DrinkName.
                ocDT.Columns.Add("DrinkId", typeof(int));
                ocDT.Columns.Add("DrinkName");

                string cSPName = "spGetUserEventDrink";

                SqlParameter[] ocParams = new SqlParameter[3];

                ocParams[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParams[0].Value = vEventId;

                ocParams[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParams[1].Value = vUserId;

                ocParams[2] = new SqlParameter("@GuestType", SqlDbType.Int);
                ocParams[2].Value = vGuestType;

                ocConn = ocSql.OpenDatabaseConnection();
                SqlDataReader ocDTR = ocSql.ExecuteReader(ocConn, CommandType.StoredProcedure, cSPName, ocParams);

                while (ocDTR.Read())
                {
                    ocDT.Rows.Add(ocDTR["DrinkId"], ocDTR["Drink_Type"]);
                }
                ocDTR.Close();

                return ocDT;
            }
            catch (Exception e)
            {
                cErrorFlag = true; cErrorLog = "DB_GetUserEventDrink ::" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(ocConn);
            }
        }

        /// <summary>
        /// Created On : 26 Nov 2019
        /// Comment : Get guest menu choise against occassion
        /// </summary>
        /// <param name="vOccId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetOccAttendUserMenu(int vOccId, int vEventId)
        {
            SqlConnection ocConn = null;
            DataTable ocDT = new DataTable();

            try
            {
                ClearErrors();

                // Five columns, three of them typed int; GuestName has no reader column of its own
                // and is built from two.
                ocDT.Columns.Add("GuestId", typeof(int));
                ocDT.Columns.Add("GuestName");
                ocDT.Columns.Add("OccId", typeof(int));
                ocDT.Columns.Add("MenuId", typeof(int));
                ocDT.Columns.Add("MenuName");

                string cSPName = "spGetOccAttendUserMenu";

                // No user parameter is sent, so unlike the per-user methods above, the rows are
                // not narrowed to a caller-given user.
                SqlParameter[] ocParams = new SqlParameter[2];

                ocParams[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                ocParams[0].Value = vOccId;

                ocParams[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParams[1].Value = vEventId;

                ocConn = ocSql.OpenDatabaseConnection();
                SqlDataReader ocDTR = ocSql.ExecuteReader(ocConn, CommandType.StoredProcedure, cSPName, ocParams);

                while (ocDTR.Read())
                {
                    // GuestName joins FirstName and LastName with one space, so "Sam" and "Ray"
                    // give "Sam Ray". A database null becomes an empty string in the join, leaving
                    // a stray leading or trailing space instead of an error.
                    ocDT.Rows.Add(ocDTR["Guest_Id"], ocDTR["FirstName"] + " " + ocDTR["LastName"], ocDTR["Occ_Id"], ocDTR["MenuId"], ocDTR["Menu_Type"]);
                }
                ocDTR.Close();

                return ocDT;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccAttendUserMenu :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(ocConn);
            }
        }

        /// <summary>
        /// Created On : 20 Dec2019  
        /// Comment : to get users and Occcassion for drink choices
        /// </summary>
        /// <param name="vOccId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetOccAttendUserDrink(int vOccId, int vEventId)
        {
            SqlConnection ocConn = null;
            DataTable ocDT = new DataTable();

            try
            {
                ClearErrors();

                // Same layout as GetOccAttendUserMenu, with DrinkId and DrinkName in place of the
                // menu columns.
                ocDT.Columns.Add("GuestId", typeof(int));
                ocDT.Columns.Add("GuestName");
                ocDT.Columns.Add("OccId", typeof(int));
                ocDT.Columns.Add("DrinkId", typeof(int));
                ocDT.Columns.Add("DrinkName");

                string cSPName = "spGetOccAttendUserDrink";

                SqlParameter[] ocParams = new SqlParameter[2];

                ocParams[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                ocParams[0].Value = vOccId;

                ocParams[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParams[1].Value = vEventId;

                ocConn = ocSql.OpenDatabaseConnection();
                SqlDataReader ocDTR = ocSql.ExecuteReader(ocConn, CommandType.StoredProcedure, cSPName, ocParams);

                while (ocDTR.Read())
                {
                    // Drink_Type fills DrinkName, and the name join behaves as in the menu
                    // variant.
                    ocDT.Rows.Add(ocDTR["Guest_Id"], ocDTR["FirstName"] + " " + ocDTR["LastName"], ocDTR["Occ_Id"], ocDTR["DrinkId"], ocDTR["Drink_Type"]);
                }
                ocDTR.Close();

                return ocDT;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccAttendUserDrink :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(ocConn);
            }
        }

        /// <summary>
        /// Created On : 26 Nov 2019
        /// Comment : Get user against occassion
        /// </summary>
        /// <param name="vOccId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetOccAttendUser(int vOccId, int vEventId)
        {
            SqlConnection ocConn = null;
            DataTable ocDT = new DataTable();

            try
            {
                ClearErrors();

                // Guest and occasion columns only, with no choice columns; this is the same
                // three-column shape GetOccAttendUserForDrink returns.
                ocDT.Columns.Add("GuestId", typeof(int));
                ocDT.Columns.Add("GuestName");
                ocDT.Columns.Add("OccId", typeof(int));

                string cSPName = "spGetOccAttendUser";

                SqlParameter[] ocParams = new SqlParameter[2];

                ocParams[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                ocParams[0].Value = vOccId;

                ocParams[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParams[1].Value = vEventId;

                ocConn = ocSql.OpenDatabaseConnection();
                SqlDataReader ocDTR = ocSql.ExecuteReader(ocConn, CommandType.StoredProcedure, cSPName, ocParams);

                while (ocDTR.Read())
                {
                    // Occ_Id is copied into the int-typed OccId column, so a value that can't
                    // convert throws and the method returns null.
                    ocDT.Rows.Add(ocDTR["Guest_Id"], ocDTR["FirstName"] + " " + ocDTR["LastName"], ocDTR["Occ_Id"]);
                }
                ocDTR.Close();

                return ocDT;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccAttendUser :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(ocConn);
            }
        }

        /// <summary>
        /// Created On : 20 Dec2019  
        /// Comment : to get users and Occcassion for drink choices
        /// </summary>
        /// <param name="vOccId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetOccAttendUserForDrink(int vOccId, int vEventId)
        {
            SqlConnection ocConn = null;
            DataTable ocDT = new DataTable();

            try
            {
                ClearErrors();

                // Builds the same table as GetOccAttendUser; only the stored procedure it calls
                // differs.
                ocDT.Columns.Add("GuestId", typeof(int));
                ocDT.Columns.Add("GuestName");
                ocDT.Columns.Add("OccId", typeof(int));

                // This name has no sp prefix and must match the database procedure exactly.
                string cSPName = "GetOccAttendUserForDrink";

                SqlParameter[] ocParams = new SqlParameter[2];

                ocParams[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                ocParams[0].Value = vOccId;

                ocParams[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParams[1].Value = vEventId;

                ocConn = ocSql.OpenDatabaseConnection();
                SqlDataReader ocDTR = ocSql.ExecuteReader(ocConn, CommandType.StoredProcedure, cSPName, ocParams);

                while (ocDTR.Read())
                {
                    ocDT.Rows.Add(ocDTR["Guest_Id"], ocDTR["FirstName"] + " " + ocDTR["LastName"], ocDTR["Occ_Id"]);
                }
                ocDTR.Close();

                return ocDT;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccAttendUserForDrink :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(ocConn);
            }
        }

    }
}
